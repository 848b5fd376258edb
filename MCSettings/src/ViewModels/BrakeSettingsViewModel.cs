/*
 * Edits the controller's brake settings and the output mapped to the brake. Each value comes in a
 * pair: the editable one from ConfigHelper and a color from ColorOf, which is told whether that
 * value differs from the ConfigHelperSync copy. Every property reads _brake or _brakeSynch, and
 * GetModels is what sets those fields. Until GetModels has run, reading a property throws a
 * NullReferenceException.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MCManager;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the brake page: brake mode, delays, duty cycle and full release time of the
    /// controller's brake settings, and the output the brake is mapped to.
    /// </summary>
    public class BrakeSettingsViewModel : SettingsPageViewModel
    {
        private SettingsBrake _brake;
        private SettingsBrake _brakeSynch;

        public BrakeSettingsViewModel() : base(Category.Brake)
        {
            // The brake output is assigned on the IO page, so this command only moves there.
            IONavigationCommand = new DelegateCommand<object>(arg => NavigateTo(Category.IO));
        }

        /// <summary>
        /// Both fields are set again from the current ConfigHelper and ConfigHelperSync on every
        /// call, and both models are returned.
        /// </summary>
        protected override INotifyPropertyChanged[] GetModels()
        {
            _brake = _myMC.ConfigHelper.BrakeSettings;
            _brakeSynch = _myMC.ConfigHelperSync.BrakeSettings;
            return new INotifyPropertyChanged[] { _brake, _brakeSynch };
        }

        public string HeaderImage { get { return Image(BrakeImage); } }
        public string IOImage { get { return Image(IOSmallImage); } }

        public ObservableCollection<string> BrakeModeValues { get { return _brake.BrakeModeValues; } }
        public string BrakeMode { get { return _brake.BrakeMode; } set { _brake.BrakeMode = value; } }
        /// <summary>
        /// Example: if BrakeMode is changed here but ConfigHelperSync still has the old mode,
        /// ColorOf gets true. Once the two strings match again, it gets false.
        /// </summary>
        public Brush BrakeModeColor { get { return ColorOf(_brake.BrakeMode != _brakeSynch.BrakeMode); } }
        public bool IsBrakeModeConfigurationAvailable { get { return _brake.IsBrakeModeConfigurationAvailable; } }

        public string DelayBefore { get { return _brake.DelayBefore; } set { _brake.DelayBefore = value; } }
        public Brush DelayBeforeColor { get { return ColorOf(_brake.DelayBefore != _brakeSynch.DelayBefore); } }

        public string DelayAfter { get { return _brake.DelayAfter; } set { _brake.DelayAfter = value; } }
        public Brush DelayAfterColor { get { return ColorOf(_brake.DelayAfter != _brakeSynch.DelayAfter); } }

        /// <summary>
        /// Only variable voltage lets the duty cycle be edited; constant voltage holds it at 100 %.
        /// </summary>
        public double DutyCycle { get { return _brake.DutyCycle; } set { _brake.DutyCycle = value; } }
        public Brush DutyCycleColor { get { return ColorOf(_brake.DutyCycle != _brakeSynch.DutyCycle); } }
        /// <summary>
        /// This is true only when the mode string equals SettingsBrake.sCVariableBrake. Any other
        /// mode keeps the duty cycle read-only.
        /// </summary>
        public bool IsDutyCycleEditable { get { return _brake.BrakeMode == SettingsBrake.sCVariableBrake; } }

        public string FullReleaseBrakeTime { get { return _brake.FullReleaseBrakeTime; } set { _brake.FullReleaseBrakeTime = value; } }
        public Brush FullReleaseBrakeTimeColor { get { return ColorOf(_brake.FullReleaseBrakeTime != _brakeSynch.FullReleaseBrakeTime); } }

        public string BrakeGPO
        {
            // This is read-only. The brake's GPO mapping index is turned into the output name
            // shown in the IO lists.
            get { return SettingsIO.GetOutputByValue(SettingsIO.GetGPOMappingParameterIndex(_myMC, GPOMappingParameter.Brake)); }
        }

        /// <summary>
        /// Collapsed while no output is mapped to the brake (index 0), checked only where the
        /// device has GPIO mapping parameters.
        /// </summary>
        public Visibility IsBrakeOutputConfiguredVisibility
        {
            get
            {
                // If the device has no GPIO mapping parameters, the && stops before the mapping
                // index is read, and the output stays visible.
                if (_myMC.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters &&
                    SettingsIO.GetGPOMappingParameterIndex(_myMC, GPOMappingParameter.Brake) == SettingsIO.NOT_CONFIGURED_TO_ANY_GPO)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public ICommand IONavigationCommand { get; set; }
    }
}
