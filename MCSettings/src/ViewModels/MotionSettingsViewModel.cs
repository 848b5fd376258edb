/*
 * Edits the controller's motion page. The operation mode and interpolation period come from the
 * motion settings, and the two loop selectors from the loops configuration. Each has an editable
 * copy from ConfigHelper and a synchronized copy from ConfigHelperSync, and each Color property
 * passes ColorOf whether the two differ. Nine commands navigate from the motion diagram to the
 * pages of its blocks. The configurability flags are computed from the controller by
 * MotionParametersHelper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using MCManager.Models;
using MCManager.Models.Enums;
using Microsoft.Practices.Prism.Commands;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the motion page: operation mode and interpolation period of the motion
    /// settings, the two loop selectors of the loops configuration, and the links of the
    /// motion diagram to the pages of its blocks.
    /// </summary>
    public class MotionSettingsViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Editable motion settings; set only by GetModels.
        /// </summary>
        private SettingsMotion _motion;
        private SettingsMotion _motionSynch;
        /// <summary>
        /// Editable loops configuration, holding both loop selectors and their choice lists.
        /// </summary>
        private SettingsLoopsConfig _loops;
        private SettingsLoopsConfig _loopsSynch;

        public MotionSettingsViewModel() : base(Category.Motion)
        {
            // The command names do not all match their targets. NavigateTargetsSource opens
            // CommandSource, NavigateFeedbacks opens Actuator, and NavigateTorqueControl opens
            // CurrentLoop.
            NavigateTargetsSource = new DelegateCommand<object>(arg => NavigateTo(Category.CommandSource));
            NavigateLimits = new DelegateCommand<object>(arg => NavigateTo(Category.MotionLimits));
            NavigateThresholds = new DelegateCommand<object>(arg => NavigateTo(Category.MotionThresholds));
            NavigateCommutation = new DelegateCommand<object>(arg => NavigateTo(Category.Commutation));
            NavigateFeedbacks = new DelegateCommand<object>(arg => NavigateTo(Category.Actuator));
            NavigatePositionControl = new DelegateCommand<object>(arg => NavigateTo(Category.PositionLoop));
            NavigateVelocityControl = new DelegateCommand<object>(arg => NavigateTo(Category.VelocityLoop));
            NavigateTorqueControl = new DelegateCommand<object>(arg => NavigateTo(Category.CurrentLoop));
            NavigateProfiler = new DelegateCommand<object>(arg => NavigateTo(Category.Profiler));
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _motion = _myMC.ConfigHelper.MotionSettings;
            _motionSynch = _myMC.ConfigHelperSync.MotionSettings;
            _loops = _myMC.ConfigHelper.LoopsConfigSettings;
            _loopsSynch = _myMC.ConfigHelperSync.LoopsConfigSettings;
            // All four models are returned, editable and synchronized for both settings groups, so
            // the base class receives the loops configuration as well as the motion settings.
            return new INotifyPropertyChanged[] { _motion, _motionSynch, _loops, _loopsSynch };
        }

        /// <summary>
        /// The view lists the modes again when SupportedDriveModes is raised.
        /// </summary>
        protected override void AfterReadWriteParameters()
        {
            base.AfterReadWriteParameters();
            OnPropertyChanged("SupportedDriveModes");
        }

        public string HeaderImage { get { return Image(MotionSettingImage); } }

        public IEnumerable<OperationMode> SupportedDriveModesGet()
        {
            // Returns null instead of throwing while GetModels has not yet set _motion. The
            // properties below dereference _motion and _loops directly.
            return _motion != null ? _motion.OperationModeValues : null;
        }

        public OperationMode OperationMode { get { return _motion.OperationMode; } set { _motion.OperationMode = value; } }
        public Brush OperationModeColor { get { return ColorOf(_motion.OperationMode != _motionSynch.OperationMode); } }

        /// <summary>
        /// Read-only capability flag taken from the editable model, with no Color property.
        /// </summary>
        public bool CanConfigureCyclicSettings { get { return _motion.CanConfigureCyclicSettings; } }
        /// <summary>
        /// Stored and compared as a byte, with no unit conversion.
        /// </summary>
        public byte InterpolationPeriod { get { return _motion.InterpolationPeriod; } set { _motion.InterpolationPeriod = value; } }
        public Brush InterpolationPeriodColor { get { return ColorOf(_motion.InterpolationPeriod != _motionSynch.InterpolationPeriod); } }

        /// <summary>
        /// The choice lists come from the loops configuration. The selected values are strings, so
        /// the Color comparison below is string value equality.
        /// </summary>
        public ObservableCollection<string> VelocityModeUsePositionLoopValues { get { return _loops.VelocityModeUsePositionLoopValues; } }
        public string VelocityModeUsePositionLoopValue { get { return _loops.VelocityModeUsePositionLoopValue; } set { _loops.VelocityModeUsePositionLoopValue = value; } }
        public Brush VelocityModeUsePositionLoopValueColor { get { return ColorOf(_loops.VelocityModeUsePositionLoopValue != _loopsSynch.VelocityModeUsePositionLoopValue); } }

        public ObservableCollection<string> EnableTorqueLoopValues { get { return _loops.EnableTorqueLoopValues; } }
        public string EnableTorqueLoopValue { get { return _loops.EnableTorqueLoopValue; } set { _loops.EnableTorqueLoopValue = value; } }
        public Brush EnableTorqueLoopValueColor { get { return ColorOf(_loops.EnableTorqueLoopValue != _loopsSynch.EnableTorqueLoopValue); } }

        /// <summary>
        /// Each flag is recomputed by the helper on every read, and none of them is raised by this
        /// class.
        /// </summary>
        public bool IsPositionControlConfigurable { get { return MotionParametersHelper.IsPositionLoopConfigurable(_myMC); } }
        public bool IsVelocityControlConfigurable { get { return MotionParametersHelper.IsVelocityLoopConfigurable(_myMC); } }
        public bool IsTorqueControlConfigurable { get { return MotionParametersHelper.IsTorqueLoopConfigurable(_myMC); } }

        public ICommand NavigateTargetsSource { get; set; }
        public ICommand NavigateLimits { get; set; }
        public ICommand NavigateThresholds { get; set; }
        public ICommand NavigateCommutation { get; set; }
        public ICommand NavigateFeedbacks { get; set; }
        public ICommand NavigatePositionControl { get; set; }
        public ICommand NavigateVelocityControl { get; set; }
        public ICommand NavigateTorqueControl { get; set; }
        public ICommand NavigateProfiler { get; set; }
    }
}
