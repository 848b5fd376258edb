/*
 * Drives a torque-mode motion view for one drive: it shows target and actual torque in user units,
 * exposes the drive's torque limits, thresholds, profiler slope and current-loop gains, and offers
 * commands to enable, disable and step the target. Enabling writes the ProfileTorque operation
 * mode and starts a background worker. That worker enables the drive and then, until cancelled,
 * writes the target torque each time _dTargetTorque changes. A second worker, started by Load and
 * cancelled by Unload, polls the actual torque about every 200 ms. Settings are read from
 * ConfigHelperSync but written to ConfigHelper and sent with
 * CategoryHelper.WriteParametersOfCategory. Their change events are forwarded as property
 * notifications only between Load and Unload, while statusword notifications feed the reached,
 * limit and following-error indicators.
 */
using MCManager;
using MCManager.Models;
using MCManager.ViewModels.ViewHelpers;
using MCTools.Models.Motion;
using Microsoft.Practices.Prism.Commands;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels
{
    /// <summary>
    /// The host works this class through Load, Unload, StopMotion, LoadConfiguration,
    /// SaveConfiguration and StatusWordNotificationReceived, and listens to the four events
    /// declared near the end.
    /// </summary>
    public class TorqueViewModel : ViewModelBase, IMotionViewModel
    {
        #region [CONSTANTS]
        /// <summary>
        /// Pause between two checks of the target field in the profile worker loop, so a changed
        /// target reaches the drive about 150 ms later at most, plus the extra wait
        /// SetNewTargetTorque adds on non-CAN drives.
        /// </summary>
        private const int PROFILE_TORQUE_POLLING_ms = 150;
        /// <summary>
        /// Extra wait after each target write on drives that are not CAN nodes; together with the
        /// polling pause, each target change there holds the loop for about 300 ms.
        /// </summary>
        private const int ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME = 150;

        /// <summary>
        /// Used in two ways: as the starting torque step in native units, and as the factor between
        /// the stored TorqueWindowTime and the shown value (a stored 25 shows as 2.5).
        /// </summary>
        private const double DEFAULT_TORQUE_INCREMENT = 10;
        #endregion

        #region [BIT MASK]
        /// <summary>
        /// Statusword bit 10 (value 1024); while the motor is enabled, a set bit turns on the
        /// target-reached indicator.
        /// </summary>
        private const long BIT_10_MASK = 1 << 10;

        /// <summary>
        /// Statusword bit 11 (value 2048); feeds the internal-limit indicator.
        /// </summary>
        private const long BIT_11_MASK = 1 << 11;

        /// <summary>
        /// Statusword bit 13 (value 8192); feeds the following-error indicator.
        /// </summary>
        private const long BIT_13_MASK = 1 << 13;
        #endregion

        #region [VARIABLES]
        /// <summary>
        /// Every drive object read or write and every configuration access in this class goes
        /// through this controller.
        /// </summary>
        private MotionController _motionController;
        private bool _isMotorEnabled;
        private bool _isDisableMotorEnabled;
        private bool _isEnableMotorEnabled;
        private BackgroundWorker _bWorkerProfileTorque;
        private BackgroundWorker _bWorkerActualTorque;
        /// <summary>
        /// Target torque in native drive units; TargetTorque converts it on each access, and the
        /// profile worker reads this field from its background thread to spot changes.
        /// </summary>
        private double _dTargetTorque;
        /// <summary>
        /// Actual torque in native units, written by the actual-torque worker and converted for
        /// display by ActualTorque.
        /// </summary>
        private double _dActualTorque;
        /// <summary>
        /// Step used by the increase and decrease commands, kept in native units so
        /// SaveConfiguration stores a value that does not depend on the current units.
        /// </summary>
        private double _dTorqueIncrement;
        private string _sActualPosition;
        /// <summary>
        /// Leading zeros shown beside the actual value; the sActualPosition getter rebuilds it on
        /// every read.
        /// </summary>
        private string _sZeros;
        private bool _isActualPositionNegative;
        /// <summary>
        /// Set when Load finds the actual-torque worker still busy; that worker's completed handler
        /// then starts it once more and clears the flag.
        /// </summary>
        private bool _mustStartActualTorquePolling;
        /// <summary>
        /// Read once in InitializeVariables; decides whether SetNewTargetTorque waits after each
        /// write.
        /// </summary>
        private bool _isCANNode;
        /// <summary>
        /// Last decoded statusword bits; the background brush properties read these three flags.
        /// </summary>
        private bool _isTargetReached;
        private bool _isInternalLimitActive;
        private bool _isFollowingErrorActive;
        private bool _isAdditionalTorqueParametetersExpanded;
        private MotionScopeModel _motionScopeModel;
        private string _targetReachText;
        /// <summary>
        /// While true, enabling the motor does not start the scope worker.
        /// </summary>
        private bool _scopePaused;
        private int _selectedIndex;

        /// <summary>
        /// Staging values for the real-valued gains between a KpValue or KiValue setter and
        /// convertRealTorquePIToMotionLab; the getters never read them and recompute from the
        /// stored drive values instead.
        /// </summary>
        private double _kpValue;
        private double _kiValue;

        /// <summary>
        /// Set to this instance in the constructor.
        /// </summary>
        public TorqueViewModel ScopeDataContext { get; set; }
        #endregion

        #region [CONSTRUCTORS]
        /// <summary>
        /// The status bar is a process-wide singleton; the constructor subscribes to its changes
        /// and forwards them as this object's own.
        /// </summary>
        public Statusbar Statusbar { get { return Statusbar.Instance; } }

        /// <summary>
        /// Wires commands and workers but starts nothing: actual-torque polling begins in Load and
        /// motion begins in OnEnableMotor.
        /// </summary>
        public TorqueViewModel(MotionController motionController)
        {
            _motionController = motionController;

            InitializeVariables();
            //CreateCommands
            EnableMotorCommand = new DelegateCommand<object>(OnEnableMotor);
            DisableMotorCommand = new DelegateCommand<object>(OnDisableMotor);
            IncreaseTorqueCommand = new DelegateCommand<object>(OnIncreaseTorque);
            DecreaseTorqueCommand = new DelegateCommand<object>(OnDecreaseTorque);
            ResetScopeCommand = new DelegateCommand<object>(OnResetScope);
            PauseScopeCommand = new DelegateCommand<object>(OnPauseScope);
            PlayScopeCommand = new DelegateCommand<object>(OnPlayScope);

            // Cancellation support lets OnDisableMotor end the target loop; the completed handler
            // resets the motor flags on the UI thread.
            _bWorkerProfileTorque = new BackgroundWorker();
            _bWorkerProfileTorque.DoWork += new DoWorkEventHandler(WorkerProfileTorqueDoWork);
            _bWorkerProfileTorque.WorkerSupportsCancellation = true;
            _bWorkerProfileTorque.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerProfileTorqueWorkCompleted);

            // Polls the actual torque; Load starts it and Unload cancels it.
            _bWorkerActualTorque = new BackgroundWorker();
            _bWorkerActualTorque.DoWork += new DoWorkEventHandler(WorkerActualTorqueDoWork);
            _bWorkerActualTorque.WorkerSupportsCancellation = true;
            _bWorkerActualTorque.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerActualTorqueWorkCompleted);

            _mustStartActualTorquePolling = false;

            _isTargetReached = false;
            _isInternalLimitActive = false;
            _isFollowingErrorActive = false;
            _isEnableMotorEnabled = true;
            _isActualPositionNegative = false;

            // The scope model gets the same controller, three object index strings and the torque
            // register type; its Worker is started and cancelled from TabSelectedIndex,
            // OnEnableMotor, OnDisableMotor and Unload.
            MotionScopeModel = new MotionScopeModel(_motionController, "0x6077", "0x6071", "0x6074", Models.RegisterType.Torque);

            _sActualPosition = "";
            _isActualPositionNegative = false;
            // Nine zeros until the first sActualPosition read recomputes the padding.
            _sZeros = "000000000";

            // Removing before adding keeps this instance's handler from being attached twice to
            // the long-lived singleton.
            Statusbar.PropertyChanged -= StatusBar_PropertyChanged;
            Statusbar.PropertyChanged += StatusBar_PropertyChanged;

            ScopeDataContext = this;

            _targetReachText = " TARGET TORQUE REACH";

            _scopePaused = false;

        }

        /// <summary>
        /// Set by the pause and play commands; OnEnableMotor checks it before starting the scope.
        /// </summary>
        public bool ScopePaused
        {
            get { return _scopePaused; }
            set
            {
                _scopePaused = value;
                OnPropertyChanged("ScopePaused");
            }
        }

        public string TargetReachText
        {
            get { return _targetReachText; }
            set
            {
                _targetReachText = value;
                OnPropertyChanged("TargetReachText");
            }
        }
        #endregion

        #region [PROPERTIES]
        public bool IsMotorEnabled
        {
            get { return _isMotorEnabled; }
            set
            {
                _isMotorEnabled = value;
                OnPropertyChanged("IsMotorEnabled");
            }
        }
        public bool IsDisableMotorEnabled
        {
            get { return _isDisableMotorEnabled; }
            set
            {
                _isDisableMotorEnabled = value;
                OnPropertyChanged("IsDisableMotorEnabled");
            }
        }
        public bool IsEnableMotorEnabled
        {
            get { return _isEnableMotorEnabled; }
            set
            {
                _isEnableMotorEnabled = value;
                OnPropertyChanged("IsEnableMotorEnabled");
            }
        }

        /// <summary>
        /// Stored natively and converted with the current TorqueUnits on both get and set, so a
        /// change of units re-expresses the same native target instead of changing it; no clamping
        /// happens here, the commands and limit setters clamp.
        /// </summary>
        public double TargetTorque
        {
            get { return _motionController.UnitsConverter.torqueNativeToUser(_dTargetTorque, TorqueUnits); }
            set
            {
                _dTargetTorque = _motionController.UnitsConverter.torqueUserToNative(value, TorqueUnits);
                OnPropertyChanged("TargetTorque");
            }
        }

        /// <summary>
        /// Selecting tab 0 starts the scope worker if it is idle, and any other tab cancels it;
        /// selecting the index already set returns early, so the worker is not started again.
        /// </summary>
        public int TabSelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }

                if (value == 0)
                {
                    if (!MotionScopeModel.Worker.IsBusy)
                    {
                        MotionScopeModel.Worker.RunWorkerAsync();
                    }
                }
                else if (MotionScopeModel.Worker.WorkerSupportsCancellation)
                {
                    MotionScopeModel.Worker.CancelAsync();
                }

                _selectedIndex = value;
                OnPropertyChanged("TabSelectedIndex");
            }
        }

        /// <summary>
        /// Upper bound for the target: the lower of the configured positive limit and the motor's
        /// peak torque, e.g. limit 5 and motor maximum 4 give 4.
        /// </summary>
        public double MaximumTargetTorque
        {
            get
            {
                return Math.Min(_motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumTorque),
                                MaximumMotorTorque);
            }

        }

        /// <summary>
        /// Lower bound for the target: the higher of the configured negative limit and
        /// NegativeMaximumMotorTorque; for steppers the latter is 0, so the bound is never below 0.
        /// </summary>
        public double MinimumTargetTorque
        {
            get
            {
                return Math.Max(_motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MinimumTorque),
                                 NegativeMaximumMotorTorque);
            }

        }

        public bool IsActualPositionNegative
        {
            get { return _isActualPositionNegative; }
            set
            {
                _isActualPositionNegative = value;
                OnPropertyChanged("IsActualPositionNegative");
            }
        }

        /// <summary>
        /// The actual-torque worker bypasses this setter; it writes _dActualTorque directly and
        /// raises the notification itself.
        /// </summary>
        public double ActualTorque
        {
            get { return _motionController.UnitsConverter.torqueNativeToUser(_dActualTorque, TorqueUnits); }
            set
            {
                _dActualTorque = _motionController.UnitsConverter.torqueUserToNative(value, TorqueUnits);
                OnPropertyChanged("ActualTorque");
            }
        }

        /// <summary>
        /// This is used to add the leading 0s on the actual position text box, 
        /// they are showed in a other text box
        /// </summary>
        public string sZeros
        {
            get { return _sZeros; }
            set
            {
                _sZeros = value;
                OnPropertyChanged("sZeros");
            }
        }

        /// <summary>
        /// This is used to add the negative value on the actual position text box 
        /// </summary>
        public string sActualPosition
        {
            // Formats the absolute actual torque and, as side effects, sets
            // IsActualPositionNegative and pads sZeros so digits plus zeros make ten characters;
            // e.g. -12.5 yields "12.5", the negative flag and six zeros, while text of ten
            // characters or more gets no zeros.
            get
            {
                string textValue = "";

                if (ActualTorque < 0)
                {
                    IsActualPositionNegative = true;
                    textValue = (ActualTorque * -1).ToString();

                }
                else
                {
                    IsActualPositionNegative = false;
                    textValue = ActualTorque.ToString();
                }

                if (textValue.Length < 10)
                {
                    sZeros = "";
                    // Counts down from the missing width, appending one zero per pass.
                    for (int zeros = 10 - textValue.Length; zeros > 0; zeros--)
                    {
                        sZeros += "0";
                    }
                }
                else
                {
                    sZeros = "";
                }

                return textValue;
            }
            set
            {
                _sActualPosition = value;
                OnPropertyChanged("sActualPosition");
            }
        }

        /// <summary>
        /// Returns the torque units string under this name.
        /// </summary>
        public string PositionUnit
        {
            get
            {
                return TorqueUnits;
            }
        }

        /// <summary>
        /// Green while the target-reached flag is set, default brush otherwise.
        /// </summary>
        public Brush TargetTorqueReachedBackground { get { return _isTargetReached ? LayoutValues.StatusBarBackgroundGreenBrush : LayoutValues.StatusBarBackgroundDefaultBrush; } }

        public double TorqueIncrement
        {
            get { return _motionController.UnitsConverter.torqueNativeToUser(_dTorqueIncrement, TorqueUnits); }
            set
            {
                _dTorqueIncrement = _motionController.UnitsConverter.torqueUserToNative(value, TorqueUnits);
                OnPropertyChanged("TorqueIncrement");
            }
        }

        public bool AdditionalTorqueParametetersExpanded
        {
            get { return _isAdditionalTorqueParametetersExpanded; }
            set
            {
                _isAdditionalTorqueParametetersExpanded = value;
                OnPropertyChanged("AdditionalTorqueParametetersExpanded");
            }
        }

        /// <summary>
        /// Comes from the static UnitsConverter.GetTorqueUnits; every user/native conversion in
        /// this class passes this string.
        /// </summary>
        public string TorqueUnits
        {
            get { return UnitsConverter.GetTorqueUnits(_motionController); }
        }

        public bool IsIntegerTorque
        {
            get { return _motionController.UnitsConverter.IsIntegerTorque(); }
        }

        public MotionScopeModel MotionScopeModel
        {
            get
            {
                return _motionScopeModel;
            }
            set
            {
                _motionScopeModel = value;
                OnPropertyChanged("MotionScopeModel");
            }
        }

        /// <summary>
        /// These brushes highlight with BaseHeaderColor: MotorDisabledBackground when the motor is
        /// not enabled, the others when their flag is set.
        /// </summary>
        public Brush MotorDisabledBackground { get { return _isMotorEnabled ? LayoutValues.StatusBarBackgroundDefaultBrush : LayoutValues.BaseHeaderColor; } }
        public Brush NegativeBackground { get { return _isActualPositionNegative ? LayoutValues.BaseHeaderColor : LayoutValues.StatusBarBackgroundDefaultBrush; } }
        public Brush TargetPositionReachedBackground { get { return _isTargetReached ? LayoutValues.BaseHeaderColor : LayoutValues.StatusBarBackgroundDefaultBrush; } }
        public Brush InternalLimitBackground { get { return _isInternalLimitActive ? LayoutValues.BaseHeaderColor : LayoutValues.StatusBarBackgroundDefaultBrush; } }
        public Brush FollowingErrorBackground { get { return _isFollowingErrorActive ? LayoutValues.BaseHeaderColor : LayoutValues.StatusBarBackgroundDefaultBrush; } }

        #region Profiler
        /// <summary>
        /// The getter reads ConfigHelperSync while the setter writes ConfigHelper and then sends
        /// the whole Profiler category; the setter raises no notification, so the shown value
        /// refreshes through ProfilerSettings_PropertyChanged.
        /// </summary>
        public double TorqueSlope
        {
            get { return _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.ProfilerSettings.TorqueSlope); }
            set
            {
                _motionController.ConfigHelper.ProfilerSettings.TorqueSlope
                    = _motionController.UnitsConverter.GetTorqueDriveValue(value);

                CategoryHelper.WriteParametersOfCategory(Category.Profiler, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Profiler, _motionController));
            }
        }
        #endregion

        #region Limits
        /// <summary>
        /// After writing the limit, the target is raised to at least the value MinimumTorque reads
        /// back, e.g. target -5 and limit -2 give a target of -2.
        /// </summary>
        public double MinimumTorque
        {
            get { return _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MinimumTorque); }
            set
            {
                _motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque
                    = _motionController.UnitsConverter.GetTorqueDriveValue(value);

                CategoryHelper.WriteParametersOfCategory(Category.MotionLimits, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionLimits, _motionController));

                TargetTorque = Math.Max(TargetTorque, MinimumTorque);
            }
        }

        /// <summary>
        /// After writing the limit, the target is lowered to at most the value MaximumTorque reads
        /// back, e.g. target 8 and limit 6 give 6.
        /// </summary>
        public double MaximumTorque
        {
            get { return _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumTorque); }
            set
            {
                _motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque
                    = _motionController.UnitsConverter.GetTorqueDriveValue(value);

                CategoryHelper.WriteParametersOfCategory(Category.MotionLimits, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionLimits, _motionController));

                TargetTorque = Math.Min(TargetTorque, MaximumTorque);
            }
        }

        /// <summary>
        /// Peak current times rated torque divided by rated current, then passed through
        /// torqueValueToRated and into user units; e.g. peak 10, rated torque 2 and rated current 5
        /// give 4 before the conversions.
        /// </summary>
        public double MaximumMotorTorque
        {
            get
            {
                return _motionController.UnitsConverter.GetTorqueUserValue(_motionController.UnitsConverter.torqueValueToRated((_motionController.ConfigHelperSync.MotorSettings.PeakCurrent * _motionController.ConfigHelperSync.MotorSettings.MotorRatedTorque) / _motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent));
            }
        }

        /// <summary>
        /// Steppers get 0, which closes the negative side of the target range through
        /// MinimumTargetTorque.
        /// </summary>
        public double NegativeMaximumMotorTorque
        {
            get
            {
                if (_motionController.ConfigHelper.MotorSettings.MotorType == MCManager.Models.Enums.MotorTypes.Stepper)
                    return 0;
                return -MaximumMotorTorque;
            }
        }

        /// <summary>
        /// Int16.MaxValue, 32767, in user units; with the negative counterpart below it spans the
        /// signed 16-bit range.
        /// </summary>
        public double MaximumValidMotorTorque
        {
            get
            {
                return _motionController.UnitsConverter.GetTorqueUserValue(Int16.MaxValue);
            }
        }

        /// <summary>
        /// Int16.MinValue, -32768, in user units.
        /// </summary>
        public double NegativeMaximumValidMotorTorque
        {
            get
            {
                return _motionController.UnitsConverter.GetTorqueUserValue(Int16.MinValue);
            }
        }

        public string PositiveTorqueWarningImage { get { return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MaxTorqueLimitIsAboveMaxMotorTorque); } }
        /// <summary>
        /// Visible when ConfigHelper.Warnings holds at least one message with this content,
        /// collapsed otherwise; the limit and motor handlers below re-raise it.
        /// </summary>
        public Visibility PositiveTorqueWarningVisibility
        {
            get
            {
                Visibility val = Visibility.Collapsed;
                if (_motionController.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MaxTorqueLimitIsAboveMaxMotorTorque).Count() > 0)
                    val = Visibility.Visible;

                return val;
            }
        }
        public string PositiveTorqueWarningMessage { get { return EnumExtender.GetLocalizedDescription(MessageContent.MaxTorqueLimitIsAboveMaxMotorTorque); } }

        public string NegativeTorqueWarningImage { get { return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MinTorqueLimitIsBelowMaxMotorTorque); } }
        /// <summary>
        /// Same test for the negative-limit warning content.
        /// </summary>
        public Visibility NegativeTorqueWarningVisibility
        {
            get
            {
                Visibility val = Visibility.Collapsed;
                if (_motionController.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.MinTorqueLimitIsBelowMaxMotorTorque).Count() > 0)
                    val = Visibility.Visible;

                return val;
            }
        }
        public string NegativeTorqueWarningMessage { get { return EnumExtender.GetLocalizedDescription(MessageContent.MinTorqueLimitIsBelowMaxMotorTorque); } }

        public string NegativeTorqueSteppersWarningImage { get { return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.TorqueMustBePositiveForSteppers); } }
        /// <summary>
        /// Same test for the stepper warning content.
        /// </summary>
        public Visibility NegativeTorqueSteppersWarningVisibility
        {
            get
            {
                Visibility val = Visibility.Collapsed;
                if (_motionController.ConfigHelper.Warnings.Where(message => message.MessageContent == MessageContent.TorqueMustBePositiveForSteppers).Count() > 0)
                    val = Visibility.Visible;

                return val;
            }
        }
        public string NegativeTorqueSteppersWarningMessage { get { return EnumExtender.GetLocalizedDescription(MessageContent.TorqueMustBePositiveForSteppers); } }
        #endregion

        #region Thresholds

        /// <summary>
        /// Same read-sync, write-config pattern as TorqueSlope, sending the MotionThresholds
        /// category; the refresh comes from ThresholdsSettings_PropertyChanged.
        /// </summary>
        public double TorqueWindow
        {
            get { return _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindow); }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.TorqueWindow
                    = _motionController.UnitsConverter.GetTorqueDriveValue(value);

                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        /// <summary>
        /// The getter divides the stored time by 10 and rounds to one decimal; the setter
        /// multiplies by 10, rounds, and clamps to 0..65535 before the ushort cast, e.g. 2.54
        /// stores 25, -3 stores 0, 10000 stores 65535.
        /// </summary>
        public double TorqueWindowTime
        {
            get { return Math.Round(_motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowTime / DEFAULT_TORQUE_INCREMENT, 1); }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.TorqueWindowTime
                    = (ushort)Math.Min(Math.Max(Math.Round(value * DEFAULT_TORQUE_INCREMENT, 0), 0), UInt16.MaxValue);

                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }
        #endregion

        #region Torque Loop

        #region [TORQUE PROPORTIONAL GAIN]
        /// <summary>
        /// Raw drive gain, not the real-valued KpValue; the Min and Max properties below give the
        /// range the settings object reports.
        /// </summary>
        public UInt16 TorqueProportionalGain
        {
            get { return _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain; }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));
            }
        }

        public UInt16 TorqueProportionalGainMinValue { get { return _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGainMinValue; } }

        public UInt16 TorqueProportionalGainMaxValue { get { return _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGainMaxValue; } }
        #endregion

        #region [TORQUE INTEGRAL GAIN]
        /// <summary>
        /// Raw integral gain; KiValue derives the real value from this and ConstantScaling.
        /// </summary>
        public UInt16 TorqueIntegralGain
        {
            get { return _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain; }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));
            }
        }

        public UInt16 TorqueIntegralGainMinValue { get { return _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGainMinValue; } }

        public UInt16 TorqueIntegralGainMaxValue { get { return _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGainMaxValue; } }

        #endregion

        #region [TORQUE CONSTANT SCALING]
        /// <summary>
        /// The power-of-two shift shared by both gains; changing it alone rescales both KpValue and
        /// KiValue.
        /// </summary>
        public Byte TorqueConstantScaling
        {
            get { return _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling; }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling = value;
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));
            }
        }

        public Byte TorqueConstantScalingMinValue { get { return _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScalingMinValue; } }

        public Byte TorqueConstantScalingMaxValue { get { return _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScalingMaxValue; } }
        #endregion

        #region [TORQUE DEMAND LOW PASS FILTER]
        /// <summary>
        /// Cutoff written to the CurrentLoop category; the maximum comes from the settings object.
        /// </summary>
        public UInt16 TorqueDemandLowPassFilterCutoffFrequency
        {
            get { return _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency; }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency = value;
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));
            }
        }

        public UInt16 TorqueDemandLowPassFilterMaximumCutoffFrequency
        {
            get { return _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterMaximumCutoffFrequency; }
        }

        /// <summary>
        /// Stored as a byte where any nonzero value reads as enabled; the setter writes exactly 1
        /// or 0.
        /// </summary>
        public bool TorqueDemandLowPassFilterEnabled
        {
            get { return _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled != 0; }
            set
            {
                _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled = (byte)(value == true ? 1 : 0);
                CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));
            }
        }

        /// <summary>
        /// Collapsed unless the settings report the filter can be configured.
        /// </summary>
        public Visibility TorqueDemandLowPassFilterVisibility
        {
            get
            {
                return _motionController.ConfigHelperSync.CurrentLoopSettings.CanConfigureTorqueDemandLowPassFilter ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region [REAL PI CONTROL LOOPS]
        /// <summary>
        /// Real Kp is 2^ConstantScaling times ProportionalGain divided by 2^15, rounded to six
        /// decimals; e.g. scaling 3 and gain 4096 give 8*4096/32768 = 1.0. The setter stages the
        /// new Kp with the current real Ki so both can be re-encoded with one shared scaling.
        /// </summary>
        public double KpValue
        {
            get
            {
                return Math.Round((Math.Pow(2, _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling) * _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain) / Math.Pow(2, 15), 6);
            }
            set
            {
                _kpValue = value;
                _kiValue = (Math.Pow(2, _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling) * _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain) / Math.Pow(2, 15);
                convertRealTorquePIToMotionLab();
            }
        }

        /// <summary>
        /// Mirror of KpValue: the getter uses IntegralGain, and the setter stages the new Ki with
        /// the current real Kp before re-encoding.
        /// </summary>
        public double KiValue
        {
            get
            {
                return Math.Round((Math.Pow(2, _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling) * _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain) / Math.Pow(2, 15), 6);
            }
            set
            {
                _kiValue = value;
                _kpValue = (Math.Pow(2, _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling) * _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain) / Math.Pow(2, 15);
                convertRealTorquePIToMotionLab();
            }
        }

        /// <summary>
        /// Picks the smallest shift i from 1 to 15 at which both staged gains, times 2^15/2^i, fit
        /// in 32767, then stores the truncated gains with i as ConstantScaling, sends the category
        /// and notifies. E.g. Kp 3.0 and Ki 0.5: i=1 gives 49152, which is too large, and i=2 gives
        /// 24576 and 4096, stored with scaling 2, reading back 3.0 and 0.5.
        /// </summary>
        private void convertRealTorquePIToMotionLab()
        {
            double kpValue, kiValue;
            for (int i = 1; i < 16; i++)
            {
                kpValue = (Math.Pow(2, 15) * _kpValue) / Math.Pow(2, i);
                kiValue = (Math.Pow(2, 15) * _kiValue) / Math.Pow(2, i);

                // Both gains must fit at the same shift because ConstantScaling is shared; if no
                // shift up to 15 fits, the loop ends without writing or notifying.
                if ((kpValue <= 32767) && (kiValue <= 32767))
                {
                    // The casts drop any fraction, so a read-back value can be slightly below what
                    // was entered.
                    _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain = (UInt16)kpValue;
                    _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain = (UInt16)kiValue;
                    _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling = (byte)i;

                    CategoryHelper.WriteParametersOfCategory(Category.CurrentLoop, _motionController, false, false, true,
                                                                    CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CurrentLoop, _motionController));

                    OnPropertyChanged("KpValue");
                    OnPropertyChanged("KiValue");
                    return;
                }
            }
        }
        #endregion REAL PI CONROL LOOPS

        /// <summary>
        /// Parsed from the configuration value with Convert.ToBoolean: null gives false, and text
        /// other than true or false throws FormatException.
        /// </summary>
        public bool IsNativeUnitsEnabled
        {
            get { return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units")); }
        }
        #endregion

        #region Text to show
        /// <summary>
        /// Linear motors get "force" wording and others get "torque"; the captions below use the
        /// same test, and UpdateTextUI refreshes them all when MotorType changes.
        /// </summary>
        public string ActualTorqueText
        {
            get { return SettingsMotor.IsLinear(_motionController.ConfigHelperSync.MotorSettings.MotorType) ? "Actual force" : "Actual torque"; }
        }

        public string TargetTorqueText
        {
            get { return SettingsMotor.IsLinear(_motionController.ConfigHelperSync.MotorSettings.MotorType) ? "Target force" : "Target torque"; }
        }

        public string AdditionalTorqueParametersText
        {
            get { return SettingsMotor.IsLinear(_motionController.ConfigHelperSync.MotorSettings.MotorType) ? "Additional force parameters" : "Additional torque parameters"; }
        }

        public string TorqueSlopeText
        {
            get { return SettingsMotor.IsLinear(_motionController.ConfigHelperSync.MotorSettings.MotorType) ? "Force slope" : "Torque slope"; }
        }

        public string PositiveTorqueLimitText
        {
            get { return SettingsMotor.IsLinear(_motionController.ConfigHelperSync.MotorSettings.MotorType) ? "Positive force limit" : "Positive torque limit"; }
        }

        public string NegativeTorqueLimitText
        {
            get { return SettingsMotor.IsLinear(_motionController.ConfigHelperSync.MotorSettings.MotorType) ? "Negative force limit" : "Negative torque limit"; }
        }

        public string TorqueWindowText
        {
            get { return SettingsMotor.IsLinear(_motionController.ConfigHelperSync.MotorSettings.MotorType) ? "Force window" : "Torque window"; }
        }

        public string TorqueWindowTimeText
        {
            get { return SettingsMotor.IsLinear(_motionController.ConfigHelperSync.MotorSettings.MotorType) ? "Force window time" : "Torque window time"; }
        }
        #endregion

        /// <summary>
        /// The status bar value "N/A" becomes empty, and any other value gets a glyph character and
        /// a space in front; it refreshes when the status bar raises this same name, through
        /// StatusBar_PropertyChanged.
        /// </summary>
        public string FaultMessage
        {
            get
            {
                string message = Statusbar.Instance.FaultMessage;
                if (message != "N/A")
                    message = "\uF071 " + message;
                else
                    message = "";
                return message;
            }
        }

        /// <summary>
        /// Taken from the manager's current drive info, not from _motionController.
        /// </summary>
        public string DriveName { get { return MCManagerClass.Instance.CurrentDriveInfo.Name; } }

        /// <summary>
        /// Uses the display name of the online controller with that name when one is found,
        /// otherwise the raw drive name.
        /// </summary>
        public string DisplayDriveName
        {
            get
            {
                String driveName = DriveName;
                MotionController mc = MCManagerClass.Instance.getOnlineMCByName(DriveName);
                if (mc != null)
                {
                    driveName = mc.DisplayName;
                }
                return driveName;
            }
        }
        #endregion

        #region [HELPERS]

        /// <summary>
        /// Initialize the common variables
        /// </summary>
        private void InitializeVariables()
        {
            //Check if drive is cannode
            _isCANNode = _motionController.OnlineInfo.IsCANNode;

            // The step starts at 10 native units until LoadConfiguration replaces it.
            _dTorqueIncrement = DEFAULT_TORQUE_INCREMENT;

            _isAdditionalTorqueParametetersExpanded = false;
        }

        /// <summary>
        /// Full refresh, called from Load, LoadConfiguration and every unit-converter change,
        /// because almost every shown value passes through a units conversion.
        /// </summary>
        private void UpdateUI()
        {
            OnPropertyChanged("IsMotorEnabled");
            OnPropertyChanged("IsEnableMotorEnabled");
            OnPropertyChanged("IsDisableMotorEnabled");
            OnPropertyChanged("TargetPosition");
            OnPropertyChanged("ActualTorque");
            OnPropertyChanged("TargetPositionReachedBackground");
            OnPropertyChanged("MotorDisabledBackground");
            OnPropertyChanged("InternalLimitBackground");

            OnPropertyChanged("TorqueIncrement");

            OnPropertyChanged("AdditionalTorqueParametetersExpanded");

            OnPropertyChanged("FollowingErrorBackground");
            OnPropertyChanged("TorqueUnits");
            OnPropertyChanged("IsIntegerTorque");

            UpdateProfilerUI();
            UpdateLimitUI();
            UpdateThresholdUI();
            UpdateTorqueLoopUI();

            UpdateTextUI();
        }

        private void UpdateProfilerUI()
        {
            OnPropertyChanged("TorqueSlope");
        }

        private void UpdateLimitUI()
        {
            OnPropertyChanged("MinimumTorque");
            OnPropertyChanged("MaximumTorque");
            OnPropertyChanged("MaximumMotorTorque");
            OnPropertyChanged("NegativeMaximumMotorTorque");
            OnPropertyChanged("MaximumTargetTorque");
            OnPropertyChanged("MinimumTargetTorque");
            OnPropertyChanged("MaximumValidMotorTorque");
            OnPropertyChanged("NegativeMaximumValidMotorTorque");
            OnPropertyChanged("PositiveTorqueWarningVisibility");
            OnPropertyChanged("NegativeTorqueWarningVisibility");
            OnPropertyChanged("NegativeTorqueSteppersWarningVisibility");
        }

        private void UpdateThresholdUI()
        {
            OnPropertyChanged("TorqueWindow");
            OnPropertyChanged("TorqueWindowTime");
        }

        private void UpdateTorqueLoopUI()
        {
            OnPropertyChanged("TorqueProportionalGain");
            OnPropertyChanged("TorqueIntegralGain");
            OnPropertyChanged("TorqueConstantScaling");
            OnPropertyChanged("TorqueDemandLowPassFilterVisibility");
            OnPropertyChanged("TorqueDemandLowPassFilterEnabled");
            OnPropertyChanged("TorqueDemandLowPassFilterMaximumCutoffFrequency");
            OnPropertyChanged("TorqueDemandLowPassFilterCutoffFrequency");
        }

        private void UpdateTextUI()
        {
            OnPropertyChanged("ActualTorqueText");
            OnPropertyChanged("TargetTorqueText");
            OnPropertyChanged("AdditionalTorqueParametersText");
            OnPropertyChanged("TorqueSlopeText");
            OnPropertyChanged("PositiveTorqueLimitText");
            OnPropertyChanged("NegativeTorqueLimitText");
            OnPropertyChanged("TorqueWindowText");
            OnPropertyChanged("TorqueWindowTimeText");
        }

        #region [PROPERTY CHANGED]
        /// <summary>
        /// Attached in Load and removed in Unload; calling Load twice without Unload attaches each
        /// handler twice.
        /// </summary>
        private void SubscribeToMotionControllerPropertiesChanged()
        {
            _motionController.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

            _motionController.ConfigHelperSync.MotionLimitsSettings.PropertyChanged += MotionLimitsSettings_PropertyChanged;
            _motionController.ConfigHelperSync.ProfilerSettings.PropertyChanged += ProfilerSettings_PropertyChanged;
            _motionController.ConfigHelperSync.ThresholdsSettings.PropertyChanged += ThresholdsSettings_PropertyChanged;
            _motionController.ConfigHelperSync.MotorSettings.PropertyChanged += MotorSettings_PropertyChanged;
            _motionController.ConfigHelperSync.CurrentLoopSettings.PropertyChanged += CurrentLoopSettings_PropertyChanged;
        }

        private void UnsubscribeToMotionControllerPropertiesChanged()
        {
            _motionController.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;

            _motionController.ConfigHelperSync.MotionLimitsSettings.PropertyChanged -= MotionLimitsSettings_PropertyChanged;
            _motionController.ConfigHelperSync.ProfilerSettings.PropertyChanged -= ProfilerSettings_PropertyChanged;
            _motionController.ConfigHelperSync.ThresholdsSettings.PropertyChanged -= ThresholdsSettings_PropertyChanged;
            _motionController.ConfigHelperSync.MotorSettings.PropertyChanged -= MotorSettings_PropertyChanged;
            _motionController.ConfigHelperSync.CurrentLoopSettings.PropertyChanged -= CurrentLoopSettings_PropertyChanged;
        }

        /// <summary>
        /// Any unit-converter change triggers the full refresh, which is skipped when the
        /// controller is null or its connection is lost.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_motionController != null && !_motionController.ConnectionLost)
                UpdateUI();
        }

        /// <summary>
        /// A changed limit refreshes the limit, the target bound derived from it and all three
        /// warning visibilities.
        /// </summary>
        private void MotionLimitsSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MaximumTorque")
            {
                OnPropertyChanged("MaximumTorque");
                OnPropertyChanged("MaximumTargetTorque");
                OnPropertyChanged("PositiveTorqueWarningVisibility");
                OnPropertyChanged("NegativeTorqueWarningVisibility");
                OnPropertyChanged("NegativeTorqueSteppersWarningVisibility");
            }
            else if (e.PropertyName == "MinimumTorque")
            {
                OnPropertyChanged("MinimumTorque");
                OnPropertyChanged("MinimumTargetTorque");
                OnPropertyChanged("PositiveTorqueWarningVisibility");
                OnPropertyChanged("NegativeTorqueWarningVisibility");
                OnPropertyChanged("NegativeTorqueSteppersWarningVisibility");
            }
        }

        /// <summary>
        /// Refreshes the slope only when that property is the one that changed.
        /// </summary>
        private void ProfilerSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TorqueSlope")
                OnPropertyChanged("TorqueSlope");
        }

        private void ThresholdsSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TorqueWindow")
                OnPropertyChanged("TorqueWindow");
            else if (e.PropertyName == "TorqueWindowTime")
                OnPropertyChanged("TorqueWindowTime");
        }

        /// <summary>
        /// Rating changes move the motor's peak torque and the target bounds and warnings derived
        /// from it; a MotorType change swaps captions and units and toggles the stepper zero bound
        /// and warning.
        /// </summary>
        private void MotorSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PeakCurrent" || e.PropertyName == "MotorRatedTorque" || e.PropertyName == "MotorRatedCurrent")
            {
                OnPropertyChanged("MaximumMotorTorque");
                OnPropertyChanged("NegativeMaximumMotorTorque");
                OnPropertyChanged("PositiveTorqueWarningVisibility");
                OnPropertyChanged("NegativeTorqueWarningVisibility");
                OnPropertyChanged("MaximumTargetTorque");
                OnPropertyChanged("MinimumTargetTorque");
            }
            else if (e.PropertyName == "MotorType")
            {
                UpdateTextUI();

                OnPropertyChanged("TorqueUnits");
                OnPropertyChanged("NegativeMaximumMotorTorque");
                OnPropertyChanged("NegativeTorqueSteppersWarningVisibility");
            }
        }

        /// <summary>
        /// Maps the settings' names to this class's property names; KpValue and KiValue are not
        /// raised here, so they refresh only through convertRealTorquePIToMotionLab or UpdateUI.
        /// </summary>
        private void CurrentLoopSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProportionalGain")
                OnPropertyChanged("TorqueProportionalGain");
            else if (e.PropertyName == "IntegralGain")
                OnPropertyChanged("TorqueIntegralGain");
            else if (e.PropertyName == "ConstantScaling")
                OnPropertyChanged("TorqueConstantScaling");
            else if (e.PropertyName == "TorqueDemandLowPassFilterEnabled")
                OnPropertyChanged("TorqueDemandLowPassFilterEnabled");
            else if (e.PropertyName == "TorqueDemandLowPassFilterCutoffFrequency")
                OnPropertyChanged("TorqueDemandLowPassFilterCutoffFrequency");
            else if (e.PropertyName == "CanConfigureTorqueDemandLowPassFilter")
                OnPropertyChanged("TorqueDemandLowPassFilterVisibility");
            else if (e.PropertyName == "TorqueDemandLowPassFilterMaximumCutoffFrequency")
                OnPropertyChanged("TorqueDemandLowPassFilterMaximumCutoffFrequency");
        }
        #endregion
        #endregion

        #region [COMMANDS]
        #region [ENABLE MOTOR]
        /// <summary>
        /// Bound to OnEnableMotor in the constructor.
        /// </summary>
        public ICommand EnableMotorCommand { get; private set; }

        /// <summary>
        /// BeforeMotionStart runs first, then the button flags flip before the drive is actually
        /// enabled; WorkerProfileTorqueWorkCompleted sets them back when the worker ends or fails.
        /// </summary>
        public void OnEnableMotor(object arg)
        {
            if (BeforeMotionStart != null)
                BeforeMotionStart();

            IsMotorEnabled = true;
            IsEnableMotorEnabled = false;
            IsDisableMotorEnabled = true;


            // While the worker is already running, only the flags and scope are touched, and the
            // operation mode is not rewritten.
            if (!_bWorkerProfileTorque.IsBusy)
            {
                // The mode is written before the worker starts, so the drive is already in profile
                // torque when the worker enables it.
                _motionController.ConfigHelper.MotionSettings.OperationMode = MCManager.Models.Enums.OperationMode.ProfileTorque;
                CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true,
                                                                CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                _bWorkerProfileTorque.RunWorkerAsync();
            }

            // The scope starts with the motor unless the user paused it.
            if (!ScopePaused)
            {
                if (!MotionScopeModel.Worker.IsBusy)
                {
                    MotionScopeModel.Worker.RunWorkerAsync();
                }
            }
        }
        #endregion

        #region [DISABLE MOTOR]
        public ICommand DisableMotorCommand { get; private set; }
        /// <summary>
        /// Only requests cancellation: the worker leaves its loop within one polling pause,
        /// switches the drive back on, and its completed handler clears IsMotorEnabled.
        /// </summary>
        public void OnDisableMotor(object arg)
        {
            IsEnableMotorEnabled = true;
            IsDisableMotorEnabled = false;


            if (_bWorkerProfileTorque.WorkerSupportsCancellation)
            {
                _bWorkerProfileTorque.CancelAsync();
            }

            if (MotionScopeModel.Worker.WorkerSupportsCancellation)
            {
                MotionScopeModel.Worker.CancelAsync();
            }
        }
        #endregion

        #region [INCREASE TORQUE]
        public ICommand IncreaseTorqueCommand { get; private set; }
        /// <summary>
        /// Clamps to MaximumTorque, the configured limit, e.g. target 20, step 10 and limit 25 give
        /// 25.
        /// </summary>
        public void OnIncreaseTorque(object arg)
        {
            TargetTorque = Math.Min(TargetTorque + TorqueIncrement, MaximumTorque);
        }
        #endregion

        #region [DECREASE TORQUE]
        public ICommand DecreaseTorqueCommand { get; private set; }
        /// <summary>
        /// Clamps to MinimumTorque, e.g. target -20, step 10 and limit -25 give -25.
        /// </summary>
        public void OnDecreaseTorque(object arg)
        {
            TargetTorque = Math.Max(TargetTorque - TorqueIncrement, MinimumTorque);
        }
        #endregion

        public ICommand ResetScopeCommand { get; private set; }
        public void OnResetScope(object arg)
        {
            // Only sets the flag on the scope model.
            MotionScopeModel.IsResetActive = true;
        }

        public ICommand PauseScopeCommand { get; private set; }
        /// <summary>
        /// Pausing cancels the scope model's _bWorkerScopePosition worker.
        /// </summary>
        public void OnPauseScope(object arg)
        {
            ScopePaused = true;

            MotionScopeModel._bWorkerScopePosition.CancelAsync();
        }

        public ICommand PlayScopeCommand { get; private set; }
        /// <summary>
        /// Playing restarts _bWorkerScopePosition only if it is idle.
        /// </summary>
        public void OnPlayScope(object arg)
        {
            ScopePaused = false;

            if (!MotionScopeModel._bWorkerScopePosition.IsBusy)
            {
                MotionScopeModel._bWorkerScopePosition.RunWorkerAsync();
            }
        }
        #endregion

        #region [WORKERS]

        #region [WORKER PROFILE POSITION]
        /// <summary>
        /// Runs on a background thread: a confirmed write, enabling the drive, then a loop that
        /// sends each new target until cancelled, and finally a drop back to switched on.
        /// </summary>
        private void WorkerProfileTorqueDoWork(object sender, DoWorkEventArgs e)
        {
            // The loop polls this worker's CancellationPending, which OnDisableMotor sets.
            BackgroundWorker bWorker = sender as BackgroundWorker;
            // Set once the drive is enabled, so that a failure after that point drops it back.
            bool isDriveEnabled = false;

            // Any exception outside the inner loop, including the one below, lands in the outer
            // catch.
            try
            {
                //IS DRIVE OPERATION MOTION
                if (_motionController.writeMCObjectToNetworkConfirmed("0x2430", "0x00", 0.ToString()).ErrorFound)
                {
                    // A failed confirmed write aborts before the drive is enabled; the exception
                    // has the default message, which is what the error dialog shows.
                    throw new Exception();
                }

                //CREATE NEEDED OBJECTS
                MCObject controlWordObject = _motionController.getObjectByIndex("0x6040", "0x00");
                // Both objects are fetched once and reused for every write in the loop.
                MCObject targetTorqueObject = _motionController.getObjectByIndex("0x6071", "0x00");

                // Status bar polling is suspended around the state change and resumed right after;
                // if setStateMachine throws, the catch resumes it.
                Statusbar.Instance.CanPoolDriveInformation = false;
                _motionController.setStateMachine(MCLIB_NET.EStateMachineStatusManaged.ValueEnabled, false);
                isDriveEnabled = true;
                Statusbar.Instance.CanPoolDriveInformation = true;

                // Invoke is synchronous, so AfterMotionStart handlers finish on the UI thread
                // before the first target is written.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    if (AfterMotionStart != null)
                        AfterMotionStart();
                }));

                // The first target is sent unconditionally, right after enabling.
                SetNewTargetTorque(controlWordObject, targetTorqueObject, _dTargetTorque);

                // Baseline for change detection in the loop.
                double previousTargetTorque = _dTargetTorque;

                while (!bWorker.CancellationPending)
                {
                    try
                    {
                        // The field is read once per pass, so the comparison and the write use the
                        // same value even if the UI changes it meanwhile.
                        double targetTorque = _dTargetTorque;

                        // Writes only on change, so pressing increase twice between two passes
                        // sends just the final value.
                        if (previousTargetTorque != targetTorque)
                        {
                            SetNewTargetTorque(controlWordObject, targetTorqueObject, targetTorque);

                            // Updated only after a successful write; if SetNewTargetTorque throws,
                            // the old baseline stays and the next pass retries.
                            previousTargetTorque = targetTorque;
                        }
                    }
                    catch
                    {

                    }

                    // Sleeps every pass, changed or not.
                    System.Threading.Thread.Sleep(PROFILE_TORQUE_POLLING_ms);
                }

                // After cancellation the drive is switched back on unless the status bar already
                // reports ReadyToSwitchOn or SwitchOnDisabled.
                if (Statusbar.Instance.DriveStatus != MCManager.Models.Enums.StateMachine.ReadyToSwitchOn && Statusbar.Instance.DriveStatus != MCManager.Models.Enums.StateMachine.SwitchOnDisabled)
                {
                    _motionController.setStateMachine(MCLIB_NET.EStateMachineStatusManaged.ValueSwitchedOn, false);
                }

                // Marks the run as cancelled for the completed handler.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                // Resumes status bar polling in case the exception came while it was suspended.
                Statusbar.Instance.CanPoolDriveInformation = true;
                // With the connection lost, no dialog is shown and no state change is tried.
                if (!_motionController.ConnectionLost)
                {
                    // BeginInvoke does not block the worker; the dialog appears only if a
                    // GetOwnerWindow handler is attached.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                    {
                        if (GetOwnerWindow != null)
                            MCManagerClass.ShowError(ex.Message, GetOwnerWindow());
                    }));

                    // The completed handler marks the motor disabled, so a drive enabled before the
                    // failure is dropped back to SWITCH_ON as on cancellation.
                    if (isDriveEnabled && Statusbar.Instance.DriveStatus != MCManager.Models.Enums.StateMachine.ReadyToSwitchOn && Statusbar.Instance.DriveStatus != MCManager.Models.Enums.StateMachine.SwitchOnDisabled)
                    {
                        _motionController.setStateMachine(MCLIB_NET.EStateMachineStatusManaged.ValueSwitchedOn, false);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the native target as text with the unconfirmed writeMCObjectToNetwork, unlike the
        /// confirmed write at the start of the worker.
        /// </summary>
        private void SetNewTargetTorque(MCObject controlWordObject, MCObject targetTorqueObject, double dTargetTorque)
        {
            targetTorqueObject.Value = dTargetTorque.ToString();
            _motionController.writeMCObjectToNetwork(targetTorqueObject);

            // Only non-CAN drives wait after each write.
            if (!_isCANNode)
            {
                System.Threading.Thread.Sleep(ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME);
            }
        }

        /// <summary>
        /// Runs whether the worker was cancelled or failed; on the UI thread it resets the button
        /// flags and the three indicators, re-raises their brushes, then raises AfterMotionStop.
        /// </summary>
        private void WorkerProfileTorqueWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                IsMotorEnabled = false;
                IsEnableMotorEnabled = true;
                IsDisableMotorEnabled = true;
                _isTargetReached = false;
                _isInternalLimitActive = false;
                _isFollowingErrorActive = false;

                OnPropertyChanged("TargetPositionReachedBackground");
                OnPropertyChanged("MotorDisabledBackground");
                OnPropertyChanged("InternalLimitBackground");
                OnPropertyChanged("FollowingErrorBackground");

                if (AfterMotionStop != null)
                    AfterMotionStop();
            }));
        }


        #endregion

        #region [WORKER ACTUAL TORQUE]
        /// <summary>
        /// Polls the object at "0x6077" into _dActualTorque; if getObjectByIndex finds no object,
        /// the worker ends at once and only the completed handler runs.
        /// </summary>
        private void WorkerActualTorqueDoWork(object sender, DoWorkEventArgs e)
        {
            MotionController motionController = MCManagerClass.Instance.getOnlineMCByName(DriveName);

            MCObject statusWordObject = _motionController.getObjectByIndex("0x6077", "0x0");

            if (statusWordObject != null)
            {
                //POLL FAST THE ACTUAL POSITION UNTILL STARTS
                try
                {
                    // One immediate read so the display updates without waiting a full interval;
                    // read errors are ignored.
                    statusWordObject = _motionController.readMCObjectFromNetwork(statusWordObject);
                    // The object's value goes through DataConverter.getNumericValue16 and is
                    // stored natively; ActualTorque converts it for display.
                    _dActualTorque = DataConverter.getNumericValue16(statusWordObject.Value);
                    OnPropertyChanged("ActualTorque");
                    OnPropertyChanged("sActualPosition");
                    OnPropertyChanged("IsActualPositionNegative");
                    OnPropertyChanged("NegativeBackground");
                }
                catch (Exception)
                {

                }


                //CREATE TIMERS
                Timer timer = new Timer();
                // Minimum gap between two reads in the loop.
                uint u32IntervalTime_ms = 200;

                timer.getTick();
                long previousTime = timer.getTick();


                // Leaves only through the cancellation check.
                while (true)
                {
                    if ((sender as BackgroundWorker).CancellationPending == true)
                    {
                        e.Cancel = true;
                        break;
                    }

                    long currentTime = timer.getTick();
                    double difference = timer.getEllapsedMilliseconds(previousTime, currentTime);

                    // Reads once more than 200 ms have passed; previousTime is taken after the
                    // read, so a slow read stretches the period.
                    if (difference > u32IntervalTime_ms)
                    {
                        try
                        {

                            statusWordObject = _motionController.readMCObjectFromNetwork(statusWordObject);
                            _dActualTorque = DataConverter.getNumericValue16(statusWordObject.Value);
                            OnPropertyChanged("ActualTorque");
                            OnPropertyChanged("sActualPosition");
                            OnPropertyChanged("IsActualPositionNegative");
                            OnPropertyChanged("NegativeBackground");

                        }
                        catch (Exception)
                        {

                        }
                        previousTime = timer.getTick();
                    }
                    else
                    {
                        // Otherwise sleeps for the rest of the interval, e.g. 50 ms elapsed gives
                        // a 150 ms sleep; difference is at most 200 here, so the subtraction
                        // cannot go negative.
                        System.Threading.Thread.Sleep(Math.Max((int)(u32IntervalTime_ms - (uint)difference), 0));
                    }

                }
            }
        }
        /// <summary>
        /// Restarts the poll once when Load asked for it while the previous run was still
        /// finishing.
        /// </summary>
        private void WorkerActualTorqueWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_mustStartActualTorquePolling)
            {
                _mustStartActualTorquePolling = false;
                _bWorkerActualTorque.RunWorkerAsync();
            }
        }
        #endregion

        #endregion

        #region [DELEGATES]
        /// <summary>
        /// Raised on the UI thread by OnEnableMotor before anything else.
        /// </summary>
        public event BeforeMotionStartDelegate BeforeMotionStart;

        /// <summary>
        /// Raised on the UI thread after the drive is enabled and before the first target is
        /// written.
        /// </summary>
        public event AfterMotionStartDelegate AfterMotionStart;

        /// <summary>
        /// Raised on the UI thread when the profile worker has ended.
        /// </summary>
        public event AfterMotionStopDelegate AfterMotionStop;

        /// <summary>
        /// Supplies the owner window for the error dialog; with no handler, failures show no
        /// dialog.
        /// </summary>
        public event GetOwnerWindowDelegate GetOwnerWindow;
        #endregion

        /// <summary>
        /// Allows to handle some statusword state changes of a specific motion.
        /// </summary>
        /// <param name="u8ID">Node Id of the transaction.</param>
        /// <param name="u32Index">Index of the transaction.</param>
        /// <param name="u8SubIndex">Sub-index of the transaction.</param>
        /// <param name="dwObjSize">Size of the transaction content.</param>
        /// <param name="i64Data">Information being sent.</param>
        /// <param name="isReadOperation">Flag to know if the received transaction comers from a reading instruction.</param>
        public void StatusWordNotificationReceived(byte u8ID, uint u32Index, byte u8SubIndex, uint dwObjSize, long i64Data, bool isReadOperation)
        {
            //ACTUALIZAR DATOS DE STATUS WORD
            if (_isMotorEnabled)
            {
                // Decoded only while the motor is enabled, so the indicators stay cleared after
                // the completed handler; e.g. 3072 sets bits 10 and 11, giving target reached and
                // internal limit but no following error.
                _isTargetReached = (i64Data & BIT_10_MASK) == BIT_10_MASK;
                _isInternalLimitActive = (i64Data & BIT_11_MASK) == BIT_11_MASK;
                _isFollowingErrorActive = (i64Data & BIT_13_MASK) == BIT_13_MASK;

                OnPropertyChanged("TargetPositionReachedBackground");
                OnPropertyChanged("MotorDisabledBackground");
                OnPropertyChanged("InternalLimitBackground");
                OnPropertyChanged("FollowingErrorBackground");
            }
        }

        public void LoadConfiguration(System.IO.StreamReader streamWriter)
        {
            // Reads two lines in the order SaveConfiguration writes them, the native step and then
            // the expander flag; Double.Parse throws on a malformed line and on a missing one,
            // since ReadLine then returns null.
            _dTorqueIncrement = Double.Parse(streamWriter.ReadLine());
            _isAdditionalTorqueParametetersExpanded = Boolean.Parse(streamWriter.ReadLine());

            // Refreshes the bindings because the fields were set without notifications.
            UpdateUI();
        }

        public void SaveConfiguration(System.IO.StreamWriter streamWriter)
        {
            // The native step is written first and the flag second, the same order
            // LoadConfiguration reads them.
            streamWriter.WriteLine(_dTorqueIncrement);
            streamWriter.WriteLine(_isAdditionalTorqueParametetersExpanded);
        }

        public void StopMotion()
        {
            // Takes the same path as the disable button, which only requests cancellation.
            DisableMotorCommand.Execute(null);
        }

        public void Load()
        {
            // Settings handlers are attached before the refresh so later changes are not missed.
            SubscribeToMotionControllerPropertiesChanged();

            UpdateUI();

            //INICIAR ACTUALIZACION DE POSICION ACTUAL
            if (!_bWorkerActualTorque.IsBusy)
            {
                _mustStartActualTorquePolling = false;
                // The previous run has finished, so the poll starts now.
                _bWorkerActualTorque.RunWorkerAsync();
            }
            else
            {
                // The previous run is still finishing its cancellation from Unload; its completed
                // handler restarts the poll.
                _mustStartActualTorquePolling = true;
            }


        }

        public void Unload()
        {
            // Detaches the settings handlers, then cancels the actual-torque poll and the scope;
            // the profile worker keeps running, and StopMotion is what cancels it.
            UnsubscribeToMotionControllerPropertiesChanged();

            //STOP THREAD
            if (_bWorkerActualTorque.WorkerSupportsCancellation)
            {
                _bWorkerActualTorque.CancelAsync();
            }

            if (MotionScopeModel.Worker.WorkerSupportsCancellation)
            {
                MotionScopeModel.Worker.CancelAsync();
            }
        }

        private void StatusBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards each status bar property name unchanged, so a binding here with the same
            // name, such as FaultMessage, refreshes.
            OnPropertyChanged(e.PropertyName);
        }

    }
}
