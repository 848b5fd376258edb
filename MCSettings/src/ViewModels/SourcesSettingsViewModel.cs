/*
 * Binds the command source settings to their page and lets the user preview the motion a given
 * input value would command. CommandSource decides which source section is visible. Offsets and
 * ranges are stored as drive values and converted by ToUser and ToNative using the operation
 * mode's magnitude: velocity, torque, or position for any other mode. Each quick test maps an
 * input value linearly to the offset plus a signed share of the range. The setters that change any
 * term of that map raise the result by name, because the result is not a model property. The
 * navigation commands reuse the base NavigateTo to reach the I/O, motion and motion limits pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.ViewModels.ViewHelpers;
using Microsoft.Practices.Prism.Commands;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the targets source page: the command source and the settings of each source
    /// (analog input, PWM, step and direction, electronic gearing, internal generator). Offsets and
    /// ranges of the motion are shown in the units of the current operation mode. The two quick
    /// tests show the motion target that an input value would give.
    /// </summary>
    public class SourcesSettingsViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Edited and synchronized source models. Both are null until GetModels runs on navigation,
        /// so any getter that dereferences them needs the page to have been navigated to.
        /// </summary>
        private SettingsSources _sources;
        private SettingsSources _sourcesSynch;
        /// <summary>
        /// The quick-test inputs live only in this view model. No model holds them, so they have no
        /// colour, and they start at 0 in each new instance.
        /// </summary>
        private double _analogInputQuickTestValue;
        private double _pwmQuickTestValue;

        public SourcesSettingsViewModel() : base(Category.CommandSource)
        {
            // These lambdas call NavigateTo, which reads _myMC, so the commands only work after
            // navigation.
            IONavigationCommand = new DelegateCommand<object>(arg => NavigateTo(Category.IO));
            MotionSettingNavigationCommand = new DelegateCommand<object>(arg => NavigateTo(Category.Motion));
            SystemLimitsSettingNavigationCommand = new DelegateCommand<object>(arg => NavigateTo(Category.MotionLimits));
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _sources = _myMC.ConfigHelper.SourcesSettings;
            _sourcesSynch = _myMC.ConfigHelperSync.SourcesSettings;
            return new INotifyPropertyChanged[] { _sources, _sourcesSynch };
        }

        /// <summary>
        /// The view lists the sources again when SupportedCommandSources is raised.
        /// </summary>
        protected override void AfterReadWriteParameters()
        {
            base.AfterReadWriteParameters();
            OnPropertyChanged("SupportedCommandSources");
        }

        public string HeaderImage { get { return Image(SourcesImage); } }
        public string IOImage { get { return Image(IOSmallImage); } }
        public string MotionUnits { get { return SettingsMotion.GetMotionUnits(_myMC); } }

        /// <summary>
        /// Returns null before the models are set. Otherwise it returns a deferred LINQ filter over
        /// the model's CommandSourceValues that keeps only the sources MotionParametersHelper
        /// reports as configurable for this controller, and it is evaluated again each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<CommandSources> SupportedCommandSourcesGet()
        {
            if (_sources == null)
                return null;
            return _sources.CommandSourceValues.Where(source => MotionParametersHelper.IsSpecificTargetsSourceConfigurable(_myMC, source));
        }

        /// <summary>
        /// A new source shows its own settings, so every visibility is raised again.
        /// </summary>
        public CommandSources CommandSource
        {
            get { return _sources.CommandSource; }
            // The model is written before the full refresh, so every visibility is read against
            // the new source.
            set { _sources.CommandSource = value; OnPropertyChanged(string.Empty); }
        }
        public Brush CommandSourceColor { get { return ColorOf(_sources.CommandSource != _sourcesSynch.CommandSource); } }

        public Visibility AnalogInputVisibility { get { return SourceVisibility(CommandSources.AnalogInput); } }
        public Visibility PWMVisibility { get { return SourceVisibility(CommandSources.PWM); } }
        public Visibility StepAndDirectionVisibility { get { return SourceVisibility(CommandSources.StepAndDirection); } }
        public Visibility ElectronicGearingVisibility { get { return SourceVisibility(CommandSources.ElectronicGearing); } }
        public Visibility InternalGeneratorVisibility { get { return SourceVisibility(CommandSources.InternalGenerator); } }

        /// <summary>
        /// At most one of the five sections is visible: the one matching the selected source. A
        /// source outside these five hides all of them.
        /// </summary>
        private Visibility SourceVisibility(CommandSources source)
        {
            return _sources.CommandSource == source ? Visibility.Visible : Visibility.Collapsed;
        }

        // Motion offsets and ranges are drive values of the operation mode's magnitude.
        private double ToUser(double nativeValue)
        {
            // The mode is read on each call, not cached. A velocity mode uses velocity conversion,
            // a torque mode uses torque conversion, and every other mode falls back to position.
            OperationMode mode = _myMC.ConfigHelper.MotionSettings.OperationMode;
            if (SettingsMotion.IsVelocityOperationMode(mode))
                return _myMC.UnitsConverter.GetVelocityUserValue(nativeValue);
            if (SettingsMotion.IsTorqueOperationMode(mode))
                return _myMC.UnitsConverter.GetTorqueUserValue(nativeValue);
            return _myMC.UnitsConverter.GetPositionUserValue(nativeValue);
        }

        /// <summary>
        /// Rounds to the nearest whole drive value because the method returns int, so a value read
        /// back may differ slightly from what was typed. For example, a conversion result of 123.6
        /// becomes 124, and with the default rounding midpoints go to the even neighbour, so 2.5
        /// becomes 2.
        /// </summary>
        private int ToNative(double userValue)
        {
            OperationMode mode = _myMC.ConfigHelper.MotionSettings.OperationMode;
            if (SettingsMotion.IsVelocityOperationMode(mode))
                return (int)Math.Round(_myMC.UnitsConverter.GetVelocityDriveValue(userValue));
            if (SettingsMotion.IsTorqueOperationMode(mode))
                return (int)Math.Round(_myMC.UnitsConverter.GetTorqueDriveValue(userValue));
            return (int)Math.Round(_myMC.UnitsConverter.GetPositionDriveValue(userValue));
        }

        #region Analog input
        public ObservableCollection<string> AnalogInputUsedValues { get { return _myMC.ConfigHelper.IOSettings.AnalogInputNameValues; } }
        /// <summary>
        /// A different input has its own minimum and maximum, so the bounds and the quick-test
        /// result are raised again after the model is set.
        /// </summary>
        public string AnalogInputUsed { get { return _sources.AnalogInputUsed; } set { _sources.AnalogInputUsed = value; UpdateAnalogInputQuickTest(); } }
        public Brush AnalogInputUsedColor { get { return ColorOf(_sources.AnalogInputUsed != _sourcesSynch.AnalogInputUsed); } }

        /// <summary>
        /// Shown in the operation mode's user units and stored as a rounded drive value. The
        /// quick-test result depends on it, so it is raised again.
        /// </summary>
        public double AnalogInputMotionOffset { get { return ToUser(_sources.AnalogInputMotionOffset); } set { _sources.AnalogInputMotionOffset = ToNative(value); UpdateAnalogInputQuickTest(); } }
        public Brush AnalogInputMotionOffsetColor { get { return ColorOf(_sources.AnalogInputMotionOffset != _sourcesSynch.AnalogInputMotionOffset); } }

        public double AnalogInputMotionRange { get { return ToUser(_sources.AnalogInputMotionRange); } set { _sources.AnalogInputMotionRange = ToNative(value); UpdateAnalogInputQuickTest(); } }
        public Brush AnalogInputMotionRangeColor { get { return ColorOf(_sources.AnalogInputMotionRange != _sourcesSynch.AnalogInputMotionRange); } }

        /// <summary>
        /// Reversal flips the sign of the range term in the quick-test result.
        /// </summary>
        public bool IsAnalogInputMotionRangeReverse { get { return _sources.IsAnalogInputMotionRangeReverse; } set { _sources.IsAnalogInputMotionRangeReverse = value; UpdateAnalogInputQuickTest(); } }
        public Brush IsAnalogInputMotionRangeReverseColor { get { return ColorOf(_sources.IsAnalogInputMotionRangeReverse != _sourcesSynch.IsAnalogInputMotionRangeReverse); } }

        /// <summary>
        /// Passed through with no unit conversion, unlike the offsets and ranges.
        /// </summary>
        public uint VelocityDeadband { get { return _sources.VelocityDeadband; } set { _sources.VelocityDeadband = value; } }
        public Brush VelocityDeadbandColor { get { return ColorOf(_sources.VelocityDeadband != _sourcesSynch.VelocityDeadband); } }

        /// <summary>
        /// Minimum, maximum and units are looked up in the edited I/O settings by the name of the
        /// selected input.
        /// </summary>
        public double AnalogInputMinimum { get { return _myMC.ConfigHelper.IOSettings.GetAnalogInputMinValue(_sources.AnalogInputUsed); } }
        public double AnalogInputMaximum { get { return _myMC.ConfigHelper.IOSettings.GetAnalogInputMaxValue(_sources.AnalogInputUsed); } }
        public string AnalogInputUnits { get { return _myMC.ConfigHelper.IOSettings.GetAnalogInputUnits(_sources.AnalogInputUsed); } }

        public double AnalogInputQuickTestValue
        {
            get { return _analogInputQuickTestValue; }
            set { _analogInputQuickTestValue = value; OnPropertyChanged("AnalogInputQuickTestValue"); }
        }

        /// <summary>
        /// The offset is the motion at the lowest input and the range the motion over the whole
        /// input range, in the reverse direction when so chosen.
        /// </summary>
        public double AnalogInputQuickTestMotion
        {
            get
            {
                // With a -10 to 10 input, test value 5, offset 100 and range 200: span is 20,
                // fraction is 0.75 and motion is 250, or -50 when reversed. A span of 0 gives
                // fraction 0, so the motion equals the offset. A test value outside the input's
                // bounds is not clamped, so 15 gives fraction 1.25.
                double span = AnalogInputMaximum - AnalogInputMinimum;
                double fraction = span == 0 ? 0 : (_analogInputQuickTestValue - AnalogInputMinimum) / span;
                return AnalogInputMotionOffset + (_sources.IsAnalogInputMotionRangeReverse ? -1 : 1) * AnalogInputMotionRange * fraction;
            }
        }

        /// <summary>
        /// Called by each setter that changes a term of the analog quick-test formula, so the
        /// displayed bounds and result follow the edit.
        /// </summary>
        public void UpdateAnalogInputQuickTest()
        {
            OnPropertyChanged("AnalogInputMinimum");
            OnPropertyChanged("AnalogInputMaximum");
            OnPropertyChanged("AnalogInputQuickTestMotion");
        }

        /// <summary>
        /// Visible only while the analog input is the selected source and the system-limits warning
        /// is present.
        /// </summary>
        public Visibility AnalogInputMotionWarningVisibility { get { return MotionWarningVisibility(CommandSources.AnalogInput); } }
        #endregion

        #region PWM
        public ObservableCollection<string> PwmModeValues { get { return _sources.PwmModeValues; } }
        public string PwmMode { get { return _sources.PwmMode; } set { _sources.PwmMode = value; } }
        public Brush PwmModeColor { get { return ColorOf(_sources.PwmMode != _sourcesSynch.PwmMode); } }

        /// <summary>
        /// Uses the same mode-based conversion and rounding as the analog offset. Only the PWM
        /// result is raised, because the duty cycle has fixed bounds.
        /// </summary>
        public double PWMMotionOffset { get { return ToUser(_sources.PWMMotionOffset); } set { _sources.PWMMotionOffset = ToNative(value); UpdatePWMQuickTest(); } }
        public Brush PWMMotionOffsetColor { get { return ColorOf(_sources.PWMMotionOffset != _sourcesSynch.PWMMotionOffset); } }

        public double PWMMotionRange { get { return ToUser(_sources.PWMMotionRange); } set { _sources.PWMMotionRange = ToNative(value); UpdatePWMQuickTest(); } }
        public Brush PWMMotionRangeColor { get { return ColorOf(_sources.PWMMotionRange != _sourcesSynch.PWMMotionRange); } }

        public bool IsPWMMotionRangeReverse { get { return _sources.IsPWMMotionRangeReverse; } set { _sources.IsPWMMotionRangeReverse = value; UpdatePWMQuickTest(); } }
        public Brush IsPWMMotionRangeReverseColor { get { return ColorOf(_sources.IsPWMMotionRangeReverse != _sourcesSynch.IsPWMMotionRangeReverse); } }

        public uint PWMVelocityDeadband { get { return _sources.PWMVelocityDeadband; } set { _sources.PWMVelocityDeadband = value; } }
        public Brush PWMVelocityDeadbandColor { get { return ColorOf(_sources.PWMVelocityDeadband != _sourcesSynch.PWMVelocityDeadband); } }

        /// <summary>
        /// Duty cycle of the quick test, 0 to 100 %.
        /// </summary>
        public double PWMQuickTestValue
        {
            get { return _pwmQuickTestValue; }
            set { _pwmQuickTestValue = value; OnPropertyChanged("PWMQuickTestValue"); }
        }

        public double PWMQuickTestMotion
        {
            // Linear in the duty cycle: offset 0, range 1000 and 25 % give 250, or -250 when
            // reversed. Nothing is clamped, so a value above 100 goes past the range.
            get { return PWMMotionOffset + (_sources.IsPWMMotionRangeReverse ? -1 : 1) * PWMMotionRange * _pwmQuickTestValue / 100.0; }
        }

        public void UpdatePWMQuickTest()
        {
            OnPropertyChanged("PWMQuickTestMotion");
        }

        public Visibility PWMMotionWarningVisibility { get { return MotionWarningVisibility(CommandSources.PWM); } }
        #endregion

        #region Step and direction, electronic gearing
        /// <summary>
        /// Step values are passed through with no unit conversion.
        /// </summary>
        public double StepValue { get { return _sources.StepValue; } set { _sources.StepValue = value; } }
        public Brush StepValueColor { get { return ColorOf(_sources.StepValue != _sourcesSynch.StepValue); } }
        public double StepInValue { get { return _sources.StepInValue; } set { _sources.StepInValue = value; } }
        public Brush StepInValueColor { get { return ColorOf(_sources.StepInValue != _sourcesSynch.StepInValue); } }

        /// <summary>
        /// Gear values are strings, compared ordinally for the colour.
        /// </summary>
        public string InputGear { get { return _sources.InputGear; } set { _sources.InputGear = value; } }
        public Brush InputGearColor { get { return ColorOf(_sources.InputGear != _sourcesSynch.InputGear); } }
        public string OutputGear { get { return _sources.OutputGear; } set { _sources.OutputGear = value; } }
        public Brush OutputGearColor { get { return ColorOf(_sources.OutputGear != _sourcesSynch.OutputGear); } }
        #endregion

        #region Internal generator
        /// <summary>
        /// Function type, amplitude and frequency go straight to the model. The amplitude is not
        /// converted by operation mode.
        /// </summary>
        public ObservableCollection<InternalGeneratorFunctionType> ISignalFunctionTypeValues { get { return _sources.ISignalFunctionTypeValues; } }
        public InternalGeneratorFunctionType ISignalFunctionType { get { return _sources.ISignalFunctionType; } set { _sources.ISignalFunctionType = value; } }
        public Brush ISignalFunctionTypeColor { get { return ColorOf(_sources.ISignalFunctionType != _sourcesSynch.ISignalFunctionType); } }
        public double ISignalAmplitude { get { return _sources.ISignalAmplitude; } set { _sources.ISignalAmplitude = value; } }
        public Brush ISignalAmplitudeColor { get { return ColorOf(_sources.ISignalAmplitude != _sourcesSynch.ISignalAmplitude); } }
        public double ISignalFrequencyReal { get { return _sources.ISignalFrequencyReal; } set { _sources.ISignalFrequencyReal = value; } }
        public Brush ISignalFrequencyRealColor { get { return ColorOf(_sources.ISignalFrequencyReal != _sourcesSynch.ISignalFrequencyReal); } }
        #endregion

        #region Motion warning
        /// <summary>
        /// Shown next to the quick test of the selected source while the system limits cut the
        /// motion it commands.
        /// </summary>
        private Visibility MotionWarningVisibility(CommandSources source)
        {
            // Both conditions must hold: the source is the selected one, and the edited
            // configuration's warnings contain the system-limits message. The warning list is
            // scanned on every read.
            return _sources.CommandSource == source && _myMC.ConfigHelper.Warnings.Any(message => message.MessageContent == MessageContent.MotionMovementLimitedBySystemLimits)
                ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Text and image are fixed, both taken for that one message content.
        /// </summary>
        public string MotionWarningMessage { get { return MessageContent.MotionMovementLimitedBySystemLimits.GetLocalizedDescription(); } }
        public string MotionWarningImage { get { return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MotionMovementLimitedBySystemLimits); } }
        #endregion

        /// <summary>
        /// Assigned in the constructor. The public setters let a caller replace them.
        /// </summary>
        public ICommand IONavigationCommand { get; set; }
        public ICommand MotionSettingNavigationCommand { get; set; }
        public ICommand SystemLimitsSettingNavigationCommand { get; set; }
    }
}
