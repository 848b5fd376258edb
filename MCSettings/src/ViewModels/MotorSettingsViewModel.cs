/*
 * Backs the motor settings page. It shows the connected controller's working motor settings to the
 * view and marks each value that differs from the last synchronized copy. It keeps rated torque,
 * torque constant and rated current consistent with each other, and it draws a two-line current
 * chart. OnNavigatedTo finds the controller from the "ID" parameter, attaches change handlers to
 * both settings copies and to the units converter, and reads the hardware peak limit.
 * OnNavigatedFrom writes the models back and detaches everything, and properties that read the
 * settings then fail until the next navigation. Changes on the settings objects flow through
 * _settings_PropertyChanged, which relays notifications and reruns the derivation and the chart.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MCManager;
using MCManager.Models;
using MCManager.Models.Chart;
using MCLocalization;
using MCManager.ViewModels.ViewHelpers;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls;
using System.ComponentModel;
using MCSettings.Views;
using MCManager.Models.Enums;
using System.Windows.Media;

namespace MCSettings.ViewModels
{
    public class MotorSettingsViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        /// <summary>
        /// Selects which of the three linked quantities is derived from the other two. None means
        /// all three are edited independently. Its integer value is what gets stored under
        /// "ParameterAutomaticallyCalculated" in the configuration.
        /// </summary>
        public enum CalculateAutomatically
        {
            RatedTorque,
            TorqueConstant,
            RatedCurrent,
            None
        }

        /// <summary>
        /// Resolved once in the constructor through the service locator. It is not read again in
        /// this class.
        /// </summary>
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// The controller chosen by the navigation "ID". It is null until OnNavigatedTo runs, so
        /// every property that reaches through it fails before then.
        /// </summary>
        private MotionController _myMC;
        /// <summary>
        /// _motor is the working copy the page edits, and _motorSynch is the copy last synchronized
        /// with the drive. Each "Color" property compares the two, and both copies feed
        /// _settings_PropertyChanged.
        /// </summary>
        private SettingsMotor _motor, _motorSynch;
        /// <summary>
        /// Re-entrancy flag for CalculateAutomaticallyParameters. Writing a derived value back into
        /// _motor can raise a change event that calls that method again, and this flag makes such a
        /// nested call return at once.
        /// </summary>
        private bool _isCalculatingAutomaticallyParameters;
        /// <summary>
        /// Chart cycle length. It is held only on this view model and is never stored in the motor
        /// settings.
        /// </summary>
        private uint _u32CycleTime;

        private ObservableCollection<ColouredChartChannel> _channels;
        private double _dMaxX;
        private double _dMinX;
        private double _dMaxY;
        private double _dMinY;

        /// <summary>
        /// The mode in force now, which is None while the parameters are unlinked.
        /// _eLastCalculatedAutomatically keeps the most recent non-None mode, so relinking can
        /// restore it.
        /// </summary>
        private CalculateAutomatically _eCalculateAutomatically;
        private CalculateAutomatically _eLastCalculatedAutomatically;
        /// <summary>
        /// Backing text for the formula tooltip. None of these five strings is assigned inside this
        /// class.
        /// </summary>
        private string _leftHandSideText;
        private string _rightHandSideTopText;
        private string _rightHandSideBottomText;
        private string _rightHandSideLeftText;
        private string _rightHandSideRightText;
        private Visibility _isDivisionOperation;
        private Visibility _isProductOperation;

        /// <summary>
        /// Hardware peak limit after the product-dependent scaling in GetParameters.
        /// PeakCurrentEnabled and the MotorRatedCurrent setter use it as an upper clamp.
        /// </summary>
        private double _peakCurrentRMS;
        /// <summary>
        /// Receives the raw user entry in the PeakCurrent setter. The getter reads _motor instead.
        /// </summary>
        private double _peakCurrent;
        private bool _bPeakCurrentEnabled;

        /// <summary>
        /// The order here matters. InitI2tChart runs before the commands exist, so it must not
        /// trigger CalculateI2tCommand. The mode is read from the configuration before it is forced
        /// to None.
        /// </summary>
        public MotorSettingsViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            ResetLocalModelSettingsVariables();
            InitI2tChart();

            CheckMotorCommand = new DelegateCommand<object>(OnCheckMotor);
            CalculateI2tCommand = new DelegateCommand<object>(OnCalculateI2t);
            CommutationNavigationCommand = new DelegateCommand<object>(OnCommutationNavigate);

            // Casts the stored integer straight to the enum with no range check. Both the current
            // mode and the remembered mode start from that stored value.
            _eCalculateAutomatically = (CalculateAutomatically)ConfigurationManager.Instance.GetValue("ParameterAutomaticallyCalculated");
            _eLastCalculatedAutomatically = _eCalculateAutomatically;
            _isCalculatingAutomaticallyParameters = false;
            // Unlinks the parameters for now. Moving to None skips
            // CalculateAutomaticallyParameters, so the still-null _motor is not touched.
            // _eLastCalculatedAutomatically keeps the stored mode for a later relink.
            AreParameterValuesRelated = false;

            _bPeakCurrentEnabled = false;
        }

        #region View Exposed Properties
        //View
        public Visibility AreSectionLinksAvailable
        {
            get
            {
                if (DocumentationLinks.AreSectionLinksAvailable == false)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Passes the image file name to the converter as its parameter, with null value and null
        /// target type, and casts the result to a string for binding.
        /// </summary>
        public String HeaderImage
        {
            get { return (String)ResourceNames.ImageConverter.Convert(null, null, "motor_48.png", null); }
        }

        /// <summary>
        /// Acts as the "link parameters" checkbox, derived from the mode. Checking it restores the
        /// remembered mode through ParameterCalculatedAutomatically, which recalculates and saves.
        /// Unchecking it sets None. OperatorSign is re-notified because it depends on the same
        /// mode.
        /// </summary>
        public bool AreParameterValuesRelated
        {
            get { return (ParameterCalculatedAutomatically != CalculateAutomatically.None); }
            set
            {
                if (value != false)  //Link Parameters checkbox is checked
                    ParameterCalculatedAutomatically = _eLastCalculatedAutomatically;
                else
                    ParameterCalculatedAutomatically = CalculateAutomatically.None;

                OnPropertyChanged("AreParameterValuesRelated");
                OnPropertyChanged("OperatorSign");
            }
        }

        public CalculateAutomatically LastParameterCalculatedAutomatically
        {
            get { return _eLastCalculatedAutomatically; }
        }

        /// <summary>
        /// The setter only acts on a real change. A non-None value is remembered, applied at once
        /// through CalculateAutomaticallyParameters and saved to the configuration. None is not
        /// saved, so the stored value keeps the last non-None mode.
        /// </summary>
        public CalculateAutomatically ParameterCalculatedAutomatically
        {
            get { return _eCalculateAutomatically; }
            set
            {
                if (this._eCalculateAutomatically != value)
                {
                    this._eCalculateAutomatically = value;

                    if (_eCalculateAutomatically != CalculateAutomatically.None)
                    {
                        _eLastCalculatedAutomatically = _eCalculateAutomatically;
                        CalculateAutomaticallyParameters();
                        SaveCalculateAutomaticallyValue();
                    }

                    OnPropertyChanged("ParameterCalculatedAutomatically");
                }
            }
        }

        /// <summary>
        /// Shows "=" when the three values are linked and "≠" when they are not, padded with a
        /// space on each side.
        /// </summary>
        public string OperatorSign
        {
            get
            {
                return " " + (ParameterCalculatedAutomatically != CalculateAutomatically.None ? "=" : "≠") + " ";
            }
        }

        /// <summary>
        /// These seven tooltip setters store their value and then go through
        /// UpdateToolTipsRelatedProperties. That call re-notifies all seven properties, not only
        /// the one that changed.
        /// </summary>
        public string LeftHandSideText
        {
            get { return _leftHandSideText; }
            set
            {
                _leftHandSideText = value;
                UpdateToolTipsRelatedProperties();
            }
        }

        public string RightHandSideTopText
        {
            get { return _rightHandSideTopText; }
            set
            {
                _rightHandSideTopText = value;
                UpdateToolTipsRelatedProperties();
            }
        }

        public string RightHandSideBottomText
        {
            get { return _rightHandSideBottomText; }
            set
            {
                _rightHandSideBottomText = value;
                UpdateToolTipsRelatedProperties();
            }
        }

        public string RightHandSideLeftText
        {
            get { return _rightHandSideLeftText; }
            set
            {
                _rightHandSideLeftText = value;
                UpdateToolTipsRelatedProperties();
            }
        }

        public string RightHandSideRightText
        {
            get { return _rightHandSideRightText; }
            set
            {
                _rightHandSideRightText = value;
                UpdateToolTipsRelatedProperties();
            }
        }

        public Visibility IsDivisionOperation
        {
            get { return _isDivisionOperation; }
            set
            {
                _isDivisionOperation = value;
                UpdateToolTipsRelatedProperties();
            }
        }

        public Visibility IsProductOperation
        {
            get { return _isProductOperation; }
            set
            {
                _isProductOperation = value;
                UpdateToolTipsRelatedProperties();
            }
        }

        public string AlertMessage
        {
            get { return "Some units do not match with current selected motor type"; }
        }

        /// <summary>
        /// Visible when at least one of the position, velocity or acceleration units is of the
        /// wrong kind for the motor. Linear motors need all three linear, and any other type needs
        /// all three rotary. It reads the motor type through _myMC.ConfigHelper.MotorSettings, the
        /// same object as _motor.
        /// </summary>
        public Visibility AlertMessageVisibility
        {
            get
            {
                Visibility eVisibility;

                if (SettingsMotor.IsLinear(_myMC.ConfigHelper.MotorSettings.MotorType))
                {
                    if (UnitsConverter.isLinearUnits(PositionUnits) && UnitsConverter.isLinearUnits(VelocityUnits) && UnitsConverter.isLinearUnits(AccelerationUnits))
                        eVisibility = Visibility.Collapsed;
                    else
                        eVisibility = Visibility.Visible;
                }
                else  //Rotary
                {
                    if (UnitsConverter.isRotaryUnits(PositionUnits) && UnitsConverter.isRotaryUnits(VelocityUnits) && UnitsConverter.isRotaryUnits(AccelerationUnits))
                        eVisibility = Visibility.Collapsed;
                    else
                        eVisibility = Visibility.Visible;
                }

                return eVisibility;
            }
        }

        //Motor Rated Current
        public string MotorRatedCurrentText { get { return _motor.MotorRatedCurrentText; } }
        /// <summary>
        /// After storing the rating, the setter reruns the linked-parameter derivation and redraws
        /// the chart. The derivation may overwrite torque or, in RatedCurrent mode, this same
        /// value.
        /// </summary>
        public uint MotorRatedCurrent
        {
            get { return _motor.MotorRatedCurrent; }
            set
            {
                _motor.MotorRatedCurrent = value;

                // When the peak current is tied to the rated current, it follows it at twice the
                // value, clamped to PeakCurrentRMS as in PeakCurrentEnabled.
                if (PeakCurrentEnabled == true)
                    PeakCurrent = Math.Min(value * 2, PeakCurrentRMS);

                CalculateAutomaticallyParameters();
                CalculateI2tCommand.Execute(null);
                OnPropertyChanged("MotorRatedCurrent");
            }
        }
        /// <summary>
        /// The NominalCurrent of the hardware is multiplied by √2 for every product except the one
        /// matched by name, where it passes unchanged. For example, 10 becomes about 14.14.
        /// </summary>
        public double MotorMaxRatedCurrent
        {
            get
            {
                if (_myMC.OnlineInfo.ProductName != "Titan")
                    return _myMC.HardwareConfig.NominalCurrent * Math.Sqrt(2);
                else
                    return _myMC.HardwareConfig.NominalCurrent;
            }
        }
        /// <summary>
        /// Each "Color" property works the same way: it returns ModifiedBrush when the working
        /// value differs from the synchronized value, and BaseBrush otherwise.
        /// </summary>
        public Brush MotorRatedCurrentColor { get { return (_motor.MotorRatedCurrent != _motorSynch.MotorRatedCurrent) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        //Motor Rated Torque
        public string MotorRatedTorqueText { get { return _motor.MotorRatedTorqueText; } }
        /// <summary>
        /// Unlike MotorRatedCurrent, this setter does not redraw the chart, because the chart uses
        /// only currents and times.
        /// </summary>
        public uint MotorRatedTorque
        {
            get { return _motor.MotorRatedTorque; }
            set
            {
                _motor.MotorRatedTorque = value;
                CalculateAutomaticallyParameters();
            }
        }
        /// <summary>
        /// Returns uint.MaxValue, so rated torque has no upper bound beyond the type's own range.
        /// </summary>
        public uint MotorMaxRatedTorque
        {
            get { return uint.MaxValue; }
        }
        public Brush MotorRatedTorqueColor { get { return (_motor.MotorRatedTorque != _motorSynch.MotorRatedTorque) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        //Peak Current
        public string PeakCurrentText { get { return _motor.PeakCurrentText; } }
        /// <summary>
        /// The entry is converted to the drive representation and back, relative to the current
        /// motor rating. What gets stored is the round-tripped value, which may differ from what
        /// was typed. The warning visibility and the chart are then refreshed.
        /// </summary>
        public double PeakCurrent
        {
            get { return _motor.PeakCurrent; }
            set
            {
                _peakCurrent = value;

                var driveValue = SettingsSystemProtections.GetCurrentDriveValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, _peakCurrent);
                var userValue = SettingsSystemProtections.GetCurrentUserValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, driveValue);
                _motor.PeakCurrent = userValue;

                OnPropertyChanged("PeakCurrentWarningVisibility");

                CalculateI2tCommand.Execute(null);
            }
        }
        public Brush PeakCurrentColor { get { return (_motor.PeakCurrent != _motorSynch.PeakCurrent) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        // Peak Current Warning
        public Visibility PeakCurrentWarningVisibility
        {
            get
            {
                if (_myMC.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.PeakCurrentIsLowerThanRatedCurrent).Count() > 0)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public string PeakCurrentWarningMessage
        {
            get
            {
                return ((MessageContent)MessageContent.PeakCurrentIsLowerThanRatedCurrent).GetLocalizedDescription();
            }
        }

        public string PeakCurrentWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.PeakCurrentIsLowerThanRatedCurrent);
            }
        }

        //Peak Time
        public uint PeakTime
        {
            // Peak time is stored as text in the settings. UInt32.Parse throws if that text is
            // empty, negative or not a number.
            get { return UInt32.Parse(_motor.PeakTime); }
            set
            {
                _motor.PeakTime = value.ToString();
                CalculateI2tCommand.Execute(null);
            }
        }
        public Brush PeakTimeColor { get { return (_motor.PeakTime != _motorSynch.PeakTime) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }
        /// <summary>
        /// Converts the hardware peak time from seconds by multiplying by 1000 and truncating the
        /// result. For example, 1.5 becomes 1500.
        /// </summary>
        public uint MotorMaxPeakTime
        {
            get { return (uint)(_myMC.HardwareConfig.PeakTime_s * 1000); }
        }

        //Motor Inductance
        public string InductanceText { get { return _motor.InductanceText; } }
        public double Inductance
        {
            get { return _motor.Inductance; }
            set { _motor.Inductance = value; }
        }
        public Brush InductanceColor { get { return (_motor.Inductance != _motorSynch.Inductance) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        //Motor Resistance
        public string MotorResistanceText { get { return _motor.MotorResistanceText; } }
        public UInt16 MotorResistance
        {
            get { return _motor.MotorResistance; }
            set { _motor.MotorResistance = value; }
        }
        public Brush MotorResistanceColor { get { return (_motor.MotorResistance != _motorSynch.MotorResistance) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        //Max Motor Speed
        public double MaxMotorSpeed
        {
            get { return _myMC.UnitsConverter.GetVelocityUserValue(_motor.MaxMotorSpeed); }
            set { _motor.MaxMotorSpeed = _myMC.UnitsConverter.GetVelocityDriveValue(value); }
        }
        public Brush MaxMotorSpeedColor { get { return (_motor.MaxMotorSpeed != _motorSynch.MaxMotorSpeed) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        //Stroke
        public double Stroke
        {
            get { return _motor.Stroke; }
            set { _motor.Stroke = value; }
        }
        public Brush StrokeColor { get { return (_motor.Stroke != _motorSynch.Stroke) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        //Torque Constant
        public string TorqueConstantText { get { return _motor.TorqueConstantText; } }
        /// <summary>
        /// The torque constant is held as text. Editing it reruns the derivation, which may then
        /// replace rated torque or rated current, depending on the mode.
        /// </summary>
        public string TorqueConstant
        {
            get { return _motor.TorqueConstant; }
            set
            {
                _motor.TorqueConstant = value;
                CalculateAutomaticallyParameters();
            }
        }
        public Brush TorqueConstantColor { get { return (_motor.TorqueConstant != _motorSynch.TorqueConstant) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        //Pair Poles
        public string PairPoles
        {
            get { return _motor.PairPoles; }
            set { _motor.PairPoles = value; }
        }

        public Brush PairPolesColor { get { return (_motor.PairPoles != _motorSynch.PairPoles) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        //Linear Pole Pitch
        public double LinearPolePitch
        {
            get { return _motor.LinearPolePitch; }
            set { _motor.LinearPolePitch = value; }
        }
        public Brush LinearPolePitchColor { get { return (_motor.LinearPolePitch != _motorSynch.LinearPolePitch) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        // Peak Current RMS
        public double PeakCurrentRMS
        {
            get { return _peakCurrentRMS; }
            set
            {
                _peakCurrentRMS = value;
                OnPropertyChanged("PeakCurrentRMS");
            }
        }

        //Help
        public string PeakCurrentHelp
        {
            get { return MCLocalization.Resources.ResourceTexts.PeakCurrentHelp; }
        }

        public string ContinuousCurrentHelp
        {
            get { return MCLocalization.Resources.ResourceTexts.ContinuousCurrentHelp; }
        }

        public string CommutationResume
        {
            get
            {
                return CategoryHelper.GetResumeCategoryInfo(Category.Commutation, _myMC);
            }
        }

        /// <summary>
        /// Shows the commutation link only for brushless motor types. _settings_PropertyChanged
        /// re-notifies it when MotorType changes.
        /// </summary>
        public Visibility ConfigureCommutationVisibility
        {
            get
            {
                if (SettingsMotor.IsBrushless(_myMC.ConfigHelper.MotorSettings.MotorType) == false)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// The view shows a text label while the settings store a value, so both directions go
        /// through the SettingsMotor conversion helpers.
        /// </summary>
        public string StepperMicrostepBits
        {
            get { return SettingsMotor.getStepperMicroStepBitsFromValue(_motor.StepperMicrostepBits); }
            set { _motor.StepperMicrostepBits = SettingsMotor.getValueFromStepperMicroStepBits(value); }
        }

        public ObservableCollection<String> StepperMicrostepBitsValues
        {
            get { return _motor.StepperMicrostepBitsValues; }
            set { _motor.StepperMicrostepBitsValues = value; }
        }

        public Brush StepperMicrostepBitsColor { get { return (_motor.StepperMicrostepBits != _motorSynch.StepperMicrostepBits) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        public bool UseEnhancedCurrentMode
        {
            get { return _motor.UseEnhancedCurrentMode; }
            set { _motor.UseEnhancedCurrentMode = value; }
        }
        public Brush UseEnhancedCurrentModeColor { get { return (_motor.UseEnhancedCurrentMode != _motorSynch.UseEnhancedCurrentMode) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        /// <summary>
        /// Hidden while the first entry of the option list is selected, or when the settings report
        /// that enhanced mode can't be configured. Index 0 must exist for the check to run.
        /// </summary>
        public bool IsUseEnhancedCurrentModeVisible
        {
            get { return ((StepperMicrostepBits != StepperMicrostepBitsValues[0]) && _motor.CanConfigureEnhancedCurrentMode); }
        }

        /// <summary>
        /// double.Parse uses the current culture and throws on text that isn't a number, in which
        /// case nothing is stored. Like PeakCurrent, the value is round-tripped through the drive
        /// representation against the rated current before it is saved as text.
        /// </summary>
        public string StepperRunCurrent
        {
            get { return _motor.StepperRunCurrent; }
            set
            {
                var fValue = double.Parse(value);
                var driveValue = SettingsSystemProtections.GetCurrentDriveValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, fValue);
                var userValue = SettingsSystemProtections.GetCurrentUserValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, driveValue);
                _motor.StepperRunCurrent = userValue.ToString(); }
        }

        public Brush StepperRunCurrentColor { get { return (_motor.StepperRunCurrent != _motorSynch.StepperRunCurrent) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        /// <summary>
        /// Same parse and round trip as StepperRunCurrent, applied to the standby current.
        /// </summary>
        public string StepperStandByCurrent
        {
            get { return _motor.StepperStandByCurrent; }
            set
            {
                var fValue = double.Parse(value);
                var driveValue = SettingsSystemProtections.GetCurrentDriveValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, fValue);
                var userValue = SettingsSystemProtections.GetCurrentUserValue(_myMC.ConfigHelper.MotorSettings.MotorRatedCurrent, driveValue);
                _motor.StepperStandByCurrent = userValue.ToString();
            }
        }

        public Brush StepperStandByCurrentColor { get { return (_motor.StepperStandByCurrent != _motorSynch.StepperStandByCurrent) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }


        public string StepperStepsPerRevolution
        {
            get { return _motor.StepperStepsPerRevolution; }
            set { _motor.StepperStepsPerRevolution = value; }
        }

        public Brush StepperStepsPerRevolutionColor { get { return (_motor.StepperStepsPerRevolution != _motorSynch.StepperStepsPerRevolution) ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush; } }

        /// <summary>
        /// Divides a full turn by the step count and rounds to two places. For example, 200 steps
        /// gives "1.8º/step". A count of 0 divides a double by zero and yields infinity rather than
        /// throwing.
        /// </summary>
        public string StepperDegreesPerStepValue
        {
            get { return Math.Round(360.0 / DataConverter.getNumericValueU16(StepperStepsPerRevolution), 2).ToString() + "º/step"; }
        }



        //Cycle Time
        public uint CycleTime
        {
            get { return _u32CycleTime; }
            set
            {
                _u32CycleTime = value;
                OnPropertyChanged("CycleTime");
                CalculateI2tCommand.Execute(null);
            }
        }

        //I2t Chart Bars
        public ObservableCollection<ColouredChartChannel> I2tChannels
        {
            get { return _channels; }
            set
            {
                _channels = value;
                OnPropertyChanged("I2tChannels");
            }
        }

        //I2t Chart Axis
        public double MaxX
        {
            get { return _dMaxX; }
            set
            {
                _dMaxX = value;
                OnPropertyChanged("MaxX");
            }
        }

        public double MinX
        {
            get { return _dMinX; }
            set
            {
                _dMinX = value;
                OnPropertyChanged("MinX");
            }
        }

        public double MaxY
        {
            get { return _dMaxY; }
            set
            {
                _dMaxY = value;
                OnPropertyChanged("MaxY");
            }
        }

        public double MinY
        {
            get { return _dMinY; }
            set
            {
                _dMinY = value;
                OnPropertyChanged("MinY");
            }
        }

        //Motors Parameters
        public Visibility IsLinear
        {
            get
            {
                if (SettingsMotor.IsLinear(_motor.MotorType) == false)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public Visibility IsNotLinear
        {
            get
            {
                if (SettingsMotor.IsLinear(_motor.MotorType) == false)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        public Visibility IsRotaryBrushless
        {
            get
            {
                if (SettingsMotor.IsRotaryBrushless(_motor.MotorType) == false)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public Visibility IsLinearBrushless
        {
            get
            {
                if (SettingsMotor.IsLinearBrushless(_motor.MotorType) == false)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public Visibility IsStepper
        {
            get
            {
                if (_motor.MotorType != MotorTypes.Stepper)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        public string PositionUnits
        {
            get { return _myMC.UnitsConverter.PositionUnit; }
        }

        public string VelocityUnits
        {
            get { return _myMC.UnitsConverter.VelocityUnit; }
        }

        public string AccelerationUnits
        {
            get { return _myMC.UnitsConverter.AccelerationUnit; }
        }

        public string TorqueUnits
        {
            get { return UnitsConverter.GetTorqueUnits(_myMC); }
        }

        public string RatedTorqueUnits
        {
            get { return UnitsConverter.GetRatedTorqueUnits(_myMC); }
        }

        public string TorqueConstantUnits
        {
            get { return UnitsConverter.GetRatedTorqueUnits(_myMC) + "/A"; }
        }

        public bool IsIntegerVelocity
        {
            get { return _myMC.UnitsConverter.IsIntegerVelocity(); }
        }

        /// <summary>
        /// Ties peak current to rated current. Turning it on sets PeakCurrent to twice the rating,
        /// capped at PeakCurrentRMS. For example, a rating of 3000 and a limit of 5000 give
        /// min(6000, 5000) = 5000. Turning it off leaves PeakCurrent where it is.
        /// </summary>
        public bool PeakCurrentEnabled
        {
            get { return _bPeakCurrentEnabled; }
            set
            {
                _bPeakCurrentEnabled = value;

                if (value == true)
                    PeakCurrent = Math.Min(2 * MotorRatedCurrent, PeakCurrentRMS);
                
                OnPropertyChanged("PeakCurrentEnabled");
            }
        }

        #endregion

        #region INavigationAware

        /// <summary>
        /// Returning true lets Prism reuse this same instance for every navigation to the view, so
        /// OnNavigatedTo must fully rebind to whichever drive the new "ID" names.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without an "ID" parameter nothing is bound, and _myMC keeps its previous value,
            // which may be null.
            if (navigationContext.Parameters["ID"] != null)
            {
                string strDriveID = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = strDriveID;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(strDriveID);

                // Removing the handler before adding it keeps one subscription when the same
                // converter is bound again, so each units change refreshes the page once.
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

                GetParameters();

                // Hands both toolbar callbacks to AfterReadWriteParameters, so every read from the
                // drive and every write to it re-notifies this page. OnNavigatedFrom clears them
                // again.
                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                // Runs after GetParameters has attached the handlers, so any change events this
                // update raises on the motor settings reach _settings_PropertyChanged.
                CategoryHelper.UpdateModelsFromDictionaryFromCategory(Category.Motor, _myMC);

                AfterReadWriteParameters();

                // The peak current is tied to the rated current only when it sits at the value
                // that PeakCurrentEnabled itself produces: twice the rated current, clamped to
                // the hardware peak.
                PeakCurrentEnabled = PeakCurrent == Math.Min(2 * MotorRatedCurrent, PeakCurrentRMS);

                // The mode is first forced to None so the chart and the relation check see the
                // values as read. CheckIfParametersAreRelated then relinks only if the stored
                // numbers already satisfy the formula, and relinking reapplies the remembered
                // mode. Any exception is reported to the user.
                try
                {
                    AreParameterValuesRelated = false;
                    CalculateI2tCommand.Execute(null);
                    CheckIfParametersAreRelated();                    
                    CalculateAutomaticallyParameters();
                }
                catch (Exception ex)
                {
                    MCManagerClass.ShowError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Model values are written back to the shared dictionary only while the connection is up.
        /// The units handler and both toolbar callbacks are removed in every case, and the settings
        /// handlers are detached last.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_myMC != null)
            {
                if(_myMC.ConnectionLost == false)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Motor, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(Category.Motor, _myMC), _myMC);
                }

                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }

            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            ResetLocalModelSettingsVariables();
        }

        /// <summary>
        /// Returning false tells Prism to drop this view from the region when it is navigated away
        /// from, rather than keeping it alive.
        /// </summary>
        public bool KeepAlive
        {
            get { return false; }
        }
        #endregion

        #region Exposed Commands

        #region Check Motor
        public System.Windows.Input.ICommand CheckMotorCommand { get; private set; }
        /// <summary>
        /// Opens the phase-check window as a modal dialog centred on the main window, without
        /// minimize or maximize buttons and with CanClose set to false. ShowDialog blocks until
        /// that window closes.
        /// </summary>
        public void OnCheckMotor(object arg)
        {
            MotorPhasesWindow motorPhasesWindow = new MotorPhasesWindow();
            motorPhasesWindow.Header = "Verify motor phases connection";
            motorPhasesWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            motorPhasesWindow.Owner = Application.Current.MainWindow;
            motorPhasesWindow.HideMaximizeButton = true;
            motorPhasesWindow.HideMinimizeButton = true;
            motorPhasesWindow.CanClose = false;
            motorPhasesWindow.ShowDialog();
        }
        #endregion

        #region Calculate I2t
        public System.Windows.Input.ICommand CalculateI2tCommand { get; private set; }

        /// <summary>
        /// Draws two channels. Channel 0 is a step: peak current from 0 to the peak time, then a
        /// reduced level up to the cycle time. Channel 1 is a flat line at the rated current. Any
        /// exception is swallowed, which can leave the chart cleared.
        /// </summary>
        public void OnCalculateI2t(object arg)
        {
            try
            {
                ClearI2tChannels();

                // The reduced level keeps the cycle average at the rated current. For example,
                // cycle 2000, peak time 500, rating 1000 and peak 2000 give (2000·1000 − 500·2000)
                // / 1500 ≈ 666.7. A peak time at or beyond the cycle length leaves the level at 0,
                // and a negative result is clamped to 0.
                double d32I2TBarTime = CycleTime - DataConverter.getNumericValueDouble(_motor.PeakTime);
                double d32I2TBarValue = 0;
                if (d32I2TBarTime > 0)
                {
                    d32I2TBarValue = (CycleTime * _motor.MotorRatedCurrent - DataConverter.getNumericValueDouble(_motor.PeakTime) * _motor.PeakCurrent) / d32I2TBarTime;
                    if (d32I2TBarValue < 0)
                        d32I2TBarValue = 0;
                }

                // ElementAt(0) and ElementAt(1) rely on InitI2tChart adding exactly these two
                // channels in this order.
                _channels.ElementAt(0).ChartPoints.Add(new ChartPoint(0.0, _motor.PeakCurrent));
                _channels.ElementAt(0).ChartPoints.Add(new ChartPoint(DataConverter.getNumericValueDouble(_motor.PeakTime), _motor.PeakCurrent));
                _channels.ElementAt(0).ChartPoints.Add(new ChartPoint(DataConverter.getNumericValueDouble(_motor.PeakTime), d32I2TBarValue));
                _channels.ElementAt(0).ChartPoints.Add(new ChartPoint(CycleTime, d32I2TBarValue));

                _channels.ElementAt(1).ChartPoints.Add(new ChartPoint(0.0, _motor.MotorRatedCurrent));
                _channels.ElementAt(1).ChartPoints.Add(new ChartPoint(CycleTime, _motor.MotorRatedCurrent));

                OnPropertyChanged("I2tChannels");

                MaxX = _u32CycleTime;
                MinX = 0;

                // The Y axis runs 100 above the largest of the three levels. Its floor is 0 unless
                // some level is lower, in which case the floor drops to that level.
                double dMaxValue = Math.Max(_motor.PeakCurrent, _motor.MotorRatedCurrent);
                dMaxValue = Math.Max(dMaxValue, d32I2TBarValue);
                MaxY = dMaxValue + 100;

                double dMinValue = Math.Min(_motor.PeakCurrent, _motor.MotorRatedCurrent);
                dMinValue = Math.Min(dMinValue, d32I2TBarValue);
                MinY = Math.Min(0, dMinValue);
            }
            catch (Exception)
            {
            }
        }
        #endregion
                
        #region Commutation Navigate

        public System.Windows.Input.ICommand CommutationNavigationCommand { get; set; }
        /// <summary>
        /// Navigates to the commutation page for the same tree object, then selects its tree node
        /// so the tree matches the page shown.
        /// </summary>
        public void OnCommutationNavigate(object arg)
        {
            NavigationInfo navInfo = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(Category.Commutation)
            };
            Tree.Instance.RequestNavigate(navInfo);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(Category.Commutation, _myMC));
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes every binding group: values, visibilities, tooltip texts, chart axes and
        /// modified-state colours. It runs after each toolbar read or write and during navigation.
        /// </summary>
        private void AfterReadWriteParameters()
        {
            UpdateParameterValues();
            UpdateVisibilities();
            UpdateToolTipsRelatedProperties();
            UpdateI2tProperties();
            UpdateParameterColors();
        }

        /// <summary>
        /// Attached to both the working and the synchronized settings. It relays each change as the
        /// same-named property and its "Color" companion, which relies on the settings class and
        /// this view model using the same property names. It also reruns the derivation or the
        /// chart when an input of either one changes.
        /// </summary>
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");

            if (e.PropertyName == "MotorRatedTorque" || e.PropertyName == "TorqueConstant" || e.PropertyName == "MotorRatedCurrent")
            {
                CalculateAutomaticallyParameters();
            }
            if (e.PropertyName == "MotorRatedCurrent" || e.PropertyName == "PeakCurrent" || e.PropertyName == "PeakTime")
            {
                CalculateI2tCommand.Execute(null);
            }
            if (e.PropertyName == "MotorRatedCurrent")
            {
                OnPropertyChanged("PeakCurrentWarningImage");
                OnPropertyChanged("PeakCurrentWarningVisibility");
                OnPropertyChanged("PeakCurrentWarningMessage");
            }
            if (e.PropertyName == "PeakCurrent")
            {
                OnPropertyChanged("PeakCurrentWarningImage");
                OnPropertyChanged("PeakCurrentWarningVisibility");
                OnPropertyChanged("PeakCurrentWarningMessage");
            }
            if (e.PropertyName == "MotorType")
            {
                OnPropertyChanged("ConfigureCommutationVisibility");
            }
            if (e.PropertyName == "StepperMicrostepBits")
            {
                OnPropertyChanged("IsUseEnhancedCurrentModeVisible");
            }

            if (e.PropertyName == "StepperStepsPerRevolution")
            {
                OnPropertyChanged("StepperDegreesPerStepValue");
            }
        }

        /// <summary>
        /// Units changes alter displayed values, unit labels and chart bindings. Nothing is
        /// refreshed while the connection is lost.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((_myMC != null) && (_myMC.ConnectionLost == false))
            {
                UpdateParameterValues();
                UpdateToolTipsRelatedProperties();
                UpdateI2tProperties();
            }
        }

        /// <summary>
        /// Detaches the relay from both settings objects before dropping them, so an old drive's
        /// changes no longer reach this page. Afterwards every getter that reads _motor fails until
        /// GetParameters runs again.
        /// </summary>
        private void ResetLocalModelSettingsVariables()
        {
            if (_motor != null)
            {
                _motor.PropertyChanged -= _settings_PropertyChanged;
            }

            if (_motorSynch != null)
            {
                _motorSynch.PropertyChanged -= _settings_PropertyChanged;
            }

            _motor = null;
            _motorSynch = null;
        }

        /// <summary>
        /// Raises change notifications for every value, text and unit property, so bindings read
        /// them again from the current settings object.
        /// </summary>
        private void UpdateParameterValues()
        {
            OnPropertyChanged("AreParameterValuesRelated");
            OnPropertyChanged("LastParameterCalculatedAutomatically");
            OnPropertyChanged("ParameterCalculatedAutomatically");
            OnPropertyChanged("OperatorSign");

            OnPropertyChanged("MotorRatedCurrentText");
            OnPropertyChanged("MotorRatedCurrent");
            OnPropertyChanged("MotorRatedTorqueText");
            OnPropertyChanged("MotorRatedTorque");
            OnPropertyChanged("PeakCurrentText");
            OnPropertyChanged("PeakCurrent");
            OnPropertyChanged("PeakTime");
            OnPropertyChanged("InductanceText");
            OnPropertyChanged("Inductance");
            OnPropertyChanged("MotorResistanceText");
            OnPropertyChanged("MotorResistance");
            OnPropertyChanged("MaxMotorSpeed");
            OnPropertyChanged("Stroke");
            OnPropertyChanged("TorqueConstantText");
            OnPropertyChanged("TorqueConstant");
            OnPropertyChanged("PairPoles");
            OnPropertyChanged("LinearPolePitch");
            OnPropertyChanged("StepperMicrostepBits");
            OnPropertyChanged("StepperMicrostepBitsValues");
            OnPropertyChanged("UseEnhancedCurrentMode");
            OnPropertyChanged("StepperRunCurrent");
            OnPropertyChanged("StepperStandByCurrent");
            OnPropertyChanged("StepperStepsPerRevolution");
            OnPropertyChanged("StepperDegreesPerStepValue");

            OnPropertyChanged("PositionUnits");
            OnPropertyChanged("VelocityUnits");
            OnPropertyChanged("AccelerationUnits");
            OnPropertyChanged("TorqueUnits");
            OnPropertyChanged("RatedTorqueUnits");
            OnPropertyChanged("TorqueConstantUnits");
            OnPropertyChanged("IsIntegerVelocity");

            OnPropertyChanged("PeakCurrentWarningMessage");
            OnPropertyChanged("PeakCurrentWarningImage");
        }

        private void UpdateVisibilities()
        {
            OnPropertyChanged("IsUseEnhancedCurrentModeVisible");
            OnPropertyChanged("ConfigureCommutationVisibility");
            OnPropertyChanged("AlertMessageVisibility");
            OnPropertyChanged("VelocityUnitsWarningVisibility");
            OnPropertyChanged("PeakCurrentWarningVisibility");
            OnPropertyChanged("IsLinear");
            OnPropertyChanged("IsNotLinear");
            OnPropertyChanged("IsRotaryBrushless");
            OnPropertyChanged("IsLinearBrushless");
            OnPropertyChanged("IsStepper");
            OnPropertyChanged("PeakCurrentWarningVisibility");
        }

        private void UpdateParameterColors()
        {
            OnPropertyChanged("MotorRatedCurrentColor");
            OnPropertyChanged("MotorRatedTorqueColor");
            OnPropertyChanged("TorqueConstantColor");
            OnPropertyChanged("PeakCurrentColor");
            OnPropertyChanged("PeakTimeColor");
            OnPropertyChanged("InductanceColor");
            OnPropertyChanged("MotorResistanceColor");
            OnPropertyChanged("MaxMotorSpeedColor");
            OnPropertyChanged("StrokeColor");
            OnPropertyChanged("PairPolesColor");
            OnPropertyChanged("LinearPolePitchColor");
            OnPropertyChanged("StepperMicrostepBitsColor");
            OnPropertyChanged("UseEnhancedCurrentModeColor");
            OnPropertyChanged("StepperRunCurrentColor");
            OnPropertyChanged("StepperStandByCurrentColor");
            OnPropertyChanged("StepperStepsPerRevolutionColor");
        }

        private void UpdateToolTipsRelatedProperties()
        {
            OnPropertyChanged("LeftHandSideText");
            OnPropertyChanged("RightHandSideTopText");
            OnPropertyChanged("RightHandSideBottomText");
            OnPropertyChanged("RightHandSideLeftText");
            OnPropertyChanged("RightHandSideRightText");
            OnPropertyChanged("IsDivisionOperation");
            OnPropertyChanged("IsProductOperation");
        }

        private void UpdateI2tProperties()
        {
            OnPropertyChanged("CycleTime");
            OnPropertyChanged("I2tChannels");
            OnPropertyChanged("MaxX");
            OnPropertyChanged("MinX");
            OnPropertyChanged("MaxY");
            OnPropertyChanged("MinY");
        }

        /// <summary>
        /// Binds both settings copies and attaches the relay to each. It then refreshes the
        /// bindings and sets the peak limit, scaled by √2 for every product except the one matched
        /// by name. Any failure is shown to the user rather than thrown.
        /// </summary>
        private void GetParameters()
        {
            try
            {
                _motor = _myMC.ConfigHelper.MotorSettings;
                _motor.PropertyChanged += _settings_PropertyChanged;

                _motorSynch = _myMC.ConfigHelperSync.MotorSettings;
                _motorSynch.PropertyChanged += _settings_PropertyChanged;

                AfterReadWriteParameters();

                if (_myMC.OnlineInfo.ProductName != "Titan")
                    _peakCurrentRMS = _myMC.HardwareConfig.PeakCurrentRMS * Math.Sqrt(2);
                else
                    _peakCurrentRMS = _myMC.HardwareConfig.PeakCurrentRMS;
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// The three values count as related when the torque constant equals round(1000 × torque /
        /// current). For example, torque 100 and current 2000 need a constant of 50. A zero current
        /// gives a non-finite ratio that matches no constant, and a parse failure also counts as
        /// unrelated.
        /// </summary>
        private void CheckIfParametersAreRelated()
        {
            bool bRelated;

            try
            {
                uint tco = DataConverter.getNumericValueU32(TorqueConstant);
                uint rto = MotorRatedTorque;
                uint rcu = MotorRatedCurrent;

                bRelated = tco == Math.Round(1000.0 * rto / rcu, 0);
            }
            catch (Exception)
            {
                bRelated = false;
            }

            // Setting this to true reapplies the remembered mode, which recalculates and saves.
            // Setting it to false moves the mode to None.
            AreParameterValuesRelated = bRelated;
        }

        /// <summary>
        /// Derives one of the three linked values from the other two, as the current mode selects,
        /// and writes it into _motor. Failures in a case store 0 for the derived value.
        /// </summary>
        private void CalculateAutomaticallyParameters()
        {
            if (_isCalculatingAutomaticallyParameters == false)
            {
                _isCalculatingAutomaticallyParameters = true;
                switch(_eCalculateAutomatically)
                {
                    case CalculateAutomatically.RatedTorque:
                        try
                        {
                            uint tco = DataConverter.getNumericValueU32(_motor.TorqueConstant);
                            // Rated torque is current × constant / 1000, rounded. For example,
                            // current 2000 and constant 50 give 100.
                            _motor.MotorRatedTorque = (uint)Math.Round(_motor.MotorRatedCurrent * tco / 1000.0, 0);
                            if (double.IsNaN(_motor.MotorRatedTorque))
                                _motor.MotorRatedTorque = 0;
                        }
                        catch (Exception)
                        {
                            _motor.MotorRatedTorque = 0;
                        }

                        OnPropertyChanged("MotorRatedTorque");
                        OnPropertyChanged("MotorRatedTorqueColor");
                        break;

                    case CalculateAutomatically.TorqueConstant:
                        try
                        {
                            uint rto = _motor.MotorRatedTorque;
                            // The torque constant is 1000 × torque / current, rounded and stored
                            // as text. For example, torque 100 and current 2000 give "50". A NaN
                            // result, which comes from 0 torque over 0 current, is stored as "0".
                            _motor.TorqueConstant = Math.Round((1000.0 * rto / _motor.MotorRatedCurrent),0).ToString();
                            if (_motor.TorqueConstant == "NaN" || _motor.TorqueConstant == "")
                                _motor.TorqueConstant = "0";
                        }
                        catch (Exception)
                        {
                            _motor.TorqueConstant = "0";
                        }

                        OnPropertyChanged("TorqueConstant");
                        OnPropertyChanged("TorqueConstantColor");
                        break;

                    case CalculateAutomatically.RatedCurrent:
                        try
                        {
                            uint tco = DataConverter.getNumericValueU32(_motor.TorqueConstant);
                            uint rto = _motor.MotorRatedTorque;

                            // With tco 0, 1000.0 * rto / 0 would be infinity or NaN, and the uint
                            // cast would not throw but give an unspecified value, so a zero
                            // constant gives a current of 0. Example: torque 100 and constant 50
                            // give current round(100000 / 50) = 2000.
                            _motor.MotorRatedCurrent = tco == 0 ? 0 : (uint)Math.Round((1000.0 * rto / tco), 0);
                            if (double.IsNaN(_motor.MotorRatedCurrent))
                                _motor.MotorRatedCurrent = 0;

                        }
                        catch (Exception)
                        {
                            _motor.MotorRatedCurrent = 0;
                        }

                        OnPropertyChanged("MotorRatedCurrent");
                        OnPropertyChanged("MotorRatedCurrentColor");

                        // Only this case changes a current, so only this case redraws the chart.
                        CalculateI2tCommand.Execute(null);
                        break;

                    case CalculateAutomatically.None:
                        break;
                }
                // Clears the guard so later edits can derive again. It is cleared only when this
                // method set it.
                _isCalculatingAutomaticallyParameters = false;
            }
        }

        /// <summary>
        /// Persists the remembered mode as its integer value and saves the configuration at once,
        /// so the choice survives a restart.
        /// </summary>
        private void SaveCalculateAutomaticallyValue()
        {
            ConfigurationManager.Instance.SetValue("ParameterAutomaticallyCalculated", (int)_eLastCalculatedAutomatically);
            ConfigurationManager.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Sets the cycle time through its field rather than through CycleTime, because that setter
        /// runs CalculateI2tCommand, which the constructor creates only after this call. It then
        /// creates the two chart channels, each with its own brush.
        /// </summary>
        private void InitI2tChart()
        {
            _u32CycleTime = 2000;
            MaxX = _u32CycleTime;
            MinX = 0;
            MaxY = 10;
            MinY = 0;

            _channels = new ObservableCollection<ColouredChartChannel>();
            ColouredChartChannel cert1bar = new ColouredChartChannel(null);
            cert1bar.ChannelBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF1B9DDE"));
            _channels.Add(cert1bar);

            ColouredChartChannel certcont = new ColouredChartChannel(null);
            certcont.ChannelBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFE01414"));
            _channels.Add(certcont);

            OnPropertyChanged("I2tChannels");
        }

        /// <summary>
        /// Empties the point lists but keeps both channels, so the index-based access in
        /// OnCalculateI2t stays valid. A channel with no point list is skipped.
        /// </summary>
        private void ClearI2tChannels()
        {
            foreach (ColouredChartChannel channel in _channels)
            {
                if (channel.ChartPoints != null)
                {
                    channel.ChartPoints.Clear();
                }
            }
        }
        #endregion
    }
}
