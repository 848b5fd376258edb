/*
 * Drives a motor in profile velocity mode from a WPF view and lets the user edit the drive's
 * velocity-related settings. Enabling the motor starts a background worker that brings the drive
 * into operation and writes the target velocity object again each time the UI value changes. A
 * second worker polls the actual velocity about every 200 ms. Status word notifications recolour
 * indicator brushes while the motor is enabled. Parameter properties convert between drive and
 * user units, write into the controller's configuration and push the whole category to the drive.
 * Load subscribes to settings changes and starts polling, and Unload undoes both.
 */
using System;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.ComponentModel;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Media;
using MCTools.Models.Motion;
using System.IO;
using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;
using MCTools.Models;
using System.Linq;
using System.Windows;
using MCManager;
using System.Threading;

namespace MCTools.ViewModels
{
    /// <summary>
    /// State is shared between the UI thread and two BackgroundWorkers. The profile velocity worker
    /// reads _dTargetVelocity, which the UI writes. The actual velocity worker writes
    /// _dActualVelocity, which bindings read. Both workers call into _motionController. The
    /// AfterMotionStart callback, the error dialog and the completion handler reach the UI through
    /// Application.Current.Dispatcher.
    /// </summary>
    public class VelocityViewModel : ViewModelBase, IMotionViewModel
    {
        #region Variables

        /// <summary>
        /// Pause between checks of the target velocity in the profile velocity loop. A value typed
        /// in the UI reaches the drive after up to this delay plus the time the write takes.
        /// </summary>
        private const int PROFILE_VELOCITY_POLLING_ms = 150;
        /// <summary>
        /// Extra wait after each target velocity write on a node that is not CAN. Together with the
        /// 150 ms loop pause, each change on such a node costs at least 300 ms per loop pass.
        /// </summary>
        private const int ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME = 150;

        /// <summary>
        /// Serves as the starting step of the increase and decrease commands, stored in native
        /// units by InitializeVariables. It is also the scale factor in both integral limit
        /// conversions below.
        /// </summary>
        private const double DEFAULT_VELOCITY_INCREMENT = 1000.0;

        /// <summary>
        /// Masks for status word bits 10 to 13, tested in StatusWordNotificationReceived. For
        /// example, a status word of 5120 (1024 + 4096) sets only the target reached and motor
        /// moving flags.
        /// </summary>
        private const long BIT_10_MASK = 1024; // bit 10
        private const long BIT_11_MASK = 2048; // bit 11
        private const long BIT_12_MASK = 4096; // bit 12
        private const long BIT_13_MASK = 8192; // bit 13

        private MotionController _motionController;

        /// <summary>
        /// Button-state flags start in the disabled-motor state. Only the enable button is active
        /// until OnEnableMotor runs.
        /// </summary>
        private bool _isMotorEnabled = false;
        private bool _isDisableMotorEnabled = false;
        private bool _isEnableMotorEnabled = true;
        private BackgroundWorker _bWorkerProfileVelocity;
        private BackgroundWorker _bWorkerActualVelocity;
        /// <summary>
        /// _dTargetVelocity, _dActualVelocity and _dVelocityIncrement hold drive-native values. The
        /// public properties convert to the current user unit on every read and write, so a unit
        /// change keeps the stored quantity and only changes how it is shown.
        /// </summary>
        private double _dTargetVelocity = 0.0;
        private double _dActualVelocity = 0.0;
        private string _sActualVelocity = "";
        /// <summary>
        /// Leading-zero padding shown next to the actual velocity text. The sActualPosition getter
        /// recomputes it each time so that digits plus zeros make ten characters.
        /// </summary>
        private string _sZeros = "000000000";
        private double _dVelocityIncrement;
        private bool _isActualVelocityNegative = false;
        /// <summary>
        /// Set by Load when the actual velocity worker is still busy from an earlier run.
        /// WorkerActualVelocityWorkCompleted then restarts polling once that run has ended.
        /// </summary>
        private bool _mustStartActualVelocityPolling = false;

        /// <summary>
        /// Read once from the controller's online info during construction. It decides whether
        /// SetNewTargetVelocity waits after each write.
        /// </summary>
        private bool _isCANNode;

        //Color flags
        private bool _isTargetReached = false;
        /// <summary>
        /// Indicator flags decoded from the status word, but only while the motor is enabled. The
        /// profile velocity completion handler clears them, and each one feeds one background
        /// brush.
        /// </summary>
        private bool _isInternalLimitActive = false;
        private bool _isMotorMoving = false;
        private bool _isFollowingErrorActive = false;

        //Visibilities
        bool _isAdditionalVelocityParametetersExpanded = false;

        /// <summary>
        /// Scope model built over three object indices with the velocity register type. Its Worker
        /// is started and cancelled by tab changes, by enable and disable, and by Unload.
        /// </summary>
        MotionScopeModel _motionScopeModel;

        /// <summary>
        /// Backing field for TabSelectedIndex, where index 0 is treated as the scope tab.
        /// </summary>
        private int _selectedIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// Wires up the commands and the two workers, then builds the scope model.
        /// InitializeVariables reads _motionController.OnlineInfo first, so the controller passed
        /// in must already carry it.
        /// </summary>
        public VelocityViewModel(MotionController motionController)
        {
            _motionController = motionController;

            InitializeVariables();

            EnableMotorCommand = new DelegateCommand<object>(this.OnEnableMotor);
            DisableMotorCommand = new DelegateCommand<object>(this.OnDisableMotor);
            IncreaseVelocityCommand = new DelegateCommand<object>(this.OnIncreaseVelocity);
            DecreaseVelocityCommand = new DelegateCommand<object>(this.OnDecreaseVelocity);
            ResetScopeCommand = new DelegateCommand<object>(this.OnResetScope);
            PauseScopeCommand = new DelegateCommand<object>(this.OnPauseScope);
            PlayScopeCommand = new DelegateCommand<object>(this.OnPlayScope);

            _bWorkerProfileVelocity = new BackgroundWorker();
            // The profile velocity worker runs the whole enable, track and disable sequence in one
            // DoWork call. Requesting cancellation is the normal way to end it.
            _bWorkerProfileVelocity.DoWork += new DoWorkEventHandler(WorkerProfileVelocityDoWork);
            _bWorkerProfileVelocity.WorkerSupportsCancellation = true;
            _bWorkerProfileVelocity.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerProfileVelocityWorkCompleted);

            // The actual velocity worker only reads. Load starts it and Unload cancels it; its
            // loop ends only on a cancellation request.
            _bWorkerActualVelocity = new BackgroundWorker();
            _bWorkerActualVelocity.DoWork += new DoWorkEventHandler(WorkerActualVelocityDoWork);
            _bWorkerActualVelocity.WorkerSupportsCancellation = true;
            _bWorkerActualVelocity.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerActualVelocityWorkCompleted);

            _mustStartActualVelocityPolling = false;
            _isTargetReached = false;
            _isInternalLimitActive = false;
            _isMotorMoving = false;
            _isFollowingErrorActive = false;
            _isEnableMotorEnabled = true;

            // Exposes this instance under a separate property so scope elements can bind to it.
            ScopeDataContext = this;

            _motionScopeModel = new MotionScopeModel(_motionController, "0x606C", "0x60FF", "0x606B", RegisterType.Velocity);
            // Removing before adding keeps at most one registration of this instance's handler on
            // the shared Statusbar singleton.
            Statusbar.Instance.PropertyChanged -= StatusBar_PropertyChanged;
            Statusbar.Instance.PropertyChanged += StatusBar_PropertyChanged;

            _sActualVelocity = "";
            _isActualVelocityNegative = false;
            _sZeros = "000000000";

            _targetReachText = " TARGET VELOCITY REACH";

            _scopePaused = false;

        }

        #endregion

        #region Properties
        private bool _scopePaused;
        /// <summary>
        /// True after the pause command. While it is set, OnEnableMotor leaves the scope worker
        /// stopped until the play command clears it.
        /// </summary>
        public bool ScopePaused
        {
            get
            {
                return _scopePaused;
            }
            set
            {
                _scopePaused = value;
                OnPropertyChanged("ScopePaused");
            }
        }

        public VelocityViewModel ScopeDataContext { get; set; }

        public Statusbar Statusbar
        {
            get { return Statusbar.Instance; }
        }

        private string _targetReachText;
        public string TargetReachText
        {
            get
            {
                return _targetReachText;
            }
            set
            {
                _targetReachText = value;
                OnPropertyChanged("TargetReachText");
            }
        }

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
        /// Stored in native units. The running profile velocity worker picks up a new value on its
        /// next 150 ms check and writes it to the drive. This setter does not clamp; the increase
        /// and decrease commands and the MaximumProfilerVelocity setter do.
        /// </summary>
        public double TargetVelocity
        {
            get { return _motionController.UnitsConverter.velocityNativeToUser(_dTargetVelocity, VelocityUnits); }
            set
            {
                _dTargetVelocity = _motionController.UnitsConverter.velocityUserToNative(value, VelocityUnits);
                OnPropertyChanged("TargetVelocity");
            }
        }

        /// <summary>
        /// Shows the sign of the actual velocity. The sActualPosition getter sets it as a side
        /// effect.
        /// </summary>
        public bool IsActualPositionNegative
        {
            get
            {
                return _isActualVelocityNegative;
            }
            set
            {
                _isActualVelocityNegative = value;
                OnPropertyChanged("IsActualPositionNegative");
            }
        }


        /// <summary>
        /// Method to do something when the tabSelectedIndex is changed
        /// </summary>
        public int TabSelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Acts only when the index really changes. Index 0 starts the scope worker if it
                // is idle; any other index asks it to cancel, which the scope worker must notice
                // itself. The index is stored only after the worker call, so an exception from
                // RunWorkerAsync leaves the old index in place.
                if (_selectedIndex != value)
                {
                    //If we are in the tab of the scope, start the scope if it is not started yet
                    if (value == 0)
                    {
                        if (!MotionScopeModel.Worker.IsBusy)
                            MotionScopeModel.Worker.RunWorkerAsync();
                    }
                    else
                    {
                        //We are exiting the scope tab, so we need to send a cancel async if it is started
                        if (MotionScopeModel.Worker.WorkerSupportsCancellation)
                            MotionScopeModel.Worker.CancelAsync();
                    }

                    //Setup the new selected index
                    _selectedIndex = value;
                    OnPropertyChanged("TabSelectedIndex");
                }
            }
        }

        /// <summary>
        /// Also raises sActualPosition and IsActualPositionNegative, because both are derived from
        /// this value each time they are read.
        /// </summary>
        public double ActualVelocity
        {
            get { return _motionController.UnitsConverter.velocityNativeToUser(_dActualVelocity, VelocityUnits); }
            set
            {
                _dActualVelocity = _motionController.UnitsConverter.velocityUserToNative(value, VelocityUnits);
                OnPropertyChanged("ActualVelocity");
                OnPropertyChanged("sActualPosition");
                OnPropertyChanged("IsActualPositionNegative");
            }
        }

        public string sZeros
        {
            get { return _sZeros; }
            set
            {
                _sZeros = value;
                OnPropertyChanged("sZeros");
            }
        }

        public string FaultMessage
        {
            get
            {
                string faultMessage = Statusbar.Instance.FaultMessage;
                if (faultMessage == "N/A")
                    faultMessage = "";
                else
                    faultMessage = "\uF071" + " " + faultMessage;
                return faultMessage;
            }
        }

        /// <summary>
        /// Returns the absolute actual velocity as text and records its sign in
        /// IsActualPositionNegative. Reading it therefore raises notifications and changes sZeros.
        /// For -1234.5 the flag becomes true and the text is "1234.5".
        /// </summary>
        public string sActualPosition
        {
            get
            {
                string result = "";
                if (ActualVelocity < 0)
                {
                    IsActualPositionNegative = true;
                    result = (ActualVelocity * -1).ToString();
                }
                else
                {
                    IsActualPositionNegative = false;
                    result = ActualVelocity.ToString();
                }

                // Pads to ten characters. "1234.5" has length 6, so the loop adds four zeros. A
                // text of ten or more characters gets no padding.
                if (result.Length < 10)
                {
                    sZeros = "";
                    for (int i = 10 - result.Length; i > 0; i--)
                    {
                        sZeros += "0";
                    }
                }
                else
                {
                    sZeros = "";
                }

                return result;
            }
            // The setter only stores the text and raises the notification. The getter always
            // rebuilds the text from ActualVelocity.
            set
            {
                _sActualVelocity = value;
                OnPropertyChanged("sActualPosition");
            }
        }

        /// <summary>
        /// Despite its name, returns the velocity unit text shown next to the velocity readout.
        /// </summary>
        public string PositionUnit
        {
            get { return VelocityUnits; }
        }

        /// <summary>
        /// Each indicator brush uses the header colour when its flag is set and the default status
        /// bar brush otherwise. MotorMovingBackground is the one exception and uses the red brush
        /// instead.
        /// </summary>
        public Brush TargetPositionReachedBackground
        {
            get
            {
                if (_isTargetReached)
                {
                    return LayoutValues.BaseHeaderColor;
                }

                return LayoutValues.StatusBarBackgroundDefaultBrush;
            }
        }


        /// <summary>
        /// Highlighted whenever the motor is not enabled, including before the first enable.
        /// </summary>
        public Brush MotorDisabledBackground
        {
            get
            {
                if (!_isMotorEnabled)
                {
                    return LayoutValues.BaseHeaderColor;
                }

                return LayoutValues.StatusBarBackgroundDefaultBrush;
            }
        }

        /// <summary>
        /// Follows the flag that the sActualPosition getter sets. It is current only after that
        /// getter has run for the latest reading.
        /// </summary>
        public Brush NegativeBackground
        {
            get
            {
                if (_isActualVelocityNegative)
                {
                    return LayoutValues.BaseHeaderColor;
                }

                return LayoutValues.StatusBarBackgroundDefaultBrush;
            }
        }

        public Brush InternalLimitBackground
        {
            get
            {
                if (_isInternalLimitActive)
                {
                    return LayoutValues.BaseHeaderColor;
                }

                return LayoutValues.StatusBarBackgroundDefaultBrush;
            }
        }

        public Brush MotorMovingBackground
        {
            get
            {
                if (_isMotorMoving)
                {
                    return LayoutValues.StatusBarBackgroundRedBrush;
                }

                return LayoutValues.StatusBarBackgroundDefaultBrush;
            }
        }

        public Brush FollowingErrorBackground
        {
            get
            {
                if (_isFollowingErrorActive)
                {
                    return LayoutValues.BaseHeaderColor;
                }

                return LayoutValues.StatusBarBackgroundDefaultBrush;
            }
        }

        /// <summary>
        /// The step used by the increase and decrease commands. It is stored natively and saved and
        /// loaded by the configuration methods.
        /// </summary>
        public double VelocityIncrement
        {
            get
            {
                return _motionController.UnitsConverter.velocityNativeToUser(_dVelocityIncrement, VelocityUnits);
            }
            set
            {
                _dVelocityIncrement = _motionController.UnitsConverter.velocityUserToNative(value, VelocityUnits);
                OnPropertyChanged("VelocityIncrement");
            }
        }

        public bool AdditionalVelocityParametetersExpanded
        {
            get
            {
                return _isAdditionalVelocityParametetersExpanded;
            }
            set
            {
                _isAdditionalVelocityParametetersExpanded = value;
                OnPropertyChanged("AdditionalVelocityParametetersExpanded");
            }
        }

        public string VelocityUnits
        {
            get { return _motionController.UnitsConverter.VelocityUnit; }
        }

        public bool IsIntegerVelocity
        {
            get
            {
                return _motionController.UnitsConverter.IsIntegerVelocity();
            }
        }

        /// <summary>
        /// The smaller of the profiler velocity limit and the motor's maximum speed, compared in
        /// drive units before conversion. With a limit of 6000 and a motor maximum of 5000, the
        /// result is 5000 converted to user units.
        /// </summary>
        public double MaximumValidProfilerVelocity
        {
            get
            {
                return _motionController.UnitsConverter.GetVelocityUserValue(Math.Min(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity, _motionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed));
            }
        }

        public double NegativeMaximumValidProfilerVelocity
        {
            get
            {
                return -MaximumValidProfilerVelocity;
            }
        }

        public string DriveName
        {
            get
            {
                return MCManagerClass.Instance.CurrentDriveInfo.Name;
            }
        }

        public string DisplayDriveName
        {
            get
            {
                string displayDrive = DriveName;
                MotionController mc = MCManagerClass.Instance.getOnlineMCByName(DriveName);
                if (mc != null)
                {
                    displayDrive = mc.DisplayName;
                }
                return displayDrive;
            }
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
        /// Getters read the synced configuration. The setter writes the converted drive value into
        /// ConfigHelper and pushes the whole Profiler category. The setter raises no notification
        /// itself; a refresh arrives through ProfilerSettings_PropertyChanged when the synced
        /// settings report the change.
        /// </summary>
        public double ProfileAcceleration
        {
            get
            {
                return _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.ProfilerSettings.ProfileAcceleration);
            }
            set
            {
                _motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration = _motionController.UnitsConverter.GetAccelerationDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.Profiler, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Profiler, _motionController));
            }
        }

        public string AccelerationUnits
        {
            get { return _motionController.UnitsConverter.AccelerationUnit; }
        }

        public bool IsIntegerAcceleration
        {
            get
            {
                return _motionController.UnitsConverter.IsIntegerAcceleration();
            }
        }

        public double MaximumAcceleration
        {
            get
            {
                return _motionController.UnitsConverter.accelerationNativeToUser(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration, AccelerationUnits);
            }
        }

        public double MaximumDeceleration
        {
            get
            {
                return _motionController.UnitsConverter.accelerationNativeToUser(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration, AccelerationUnits);
            }
        }

        public double ProfileDeceleration
        {
            get
            {
                return _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.ProfilerSettings.ProfileDeceleration);
            }
            set
            {
                _motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration = _motionController.UnitsConverter.GetAccelerationDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.Profiler, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Profiler, _motionController));
            }
        }

        /// <summary>
        /// Writing this pushes the MotionLimits category and then pulls the target velocity down if
        /// it now exceeds the limit. For example, a target of 4000 becomes 3000 when the limit is
        /// set to 3000. A negative target is not raised by that step.
        /// </summary>
        public double MaximumProfilerVelocity
        {
            get
            {
                return _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity);
            }
            set
            {
                _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity = _motionController.UnitsConverter.GetVelocityDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.MotionLimits, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionLimits, _motionController));

                TargetVelocity = Math.Min(TargetVelocity, MaximumProfilerVelocity);
            }
        }

        /// <summary>
        /// Mirror for a negative-side editor. Setting -3000 stores a limit of 3000.
        /// </summary>
        public double NegativeMaximumProfilerVelocity
        {
            get
            {
                return -MaximumProfilerVelocity;
            }
            set
            {
                MaximumProfilerVelocity = -value;
            }
        }

        public double MaximumMotorSpeed
        {
            get
            {
                return _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed);
            }
        }

        /// <summary>
        /// The user-unit value of uint.MaxValue, which is the largest raw speed the editors accept.
        /// </summary>
        public double MaximumMotorSpeedValue
        {
            get
            {
                return _motionController.UnitsConverter.GetVelocityUserValue(uint.MaxValue);
            }
        }

        public double NegativeMaximumMotorSpeed
        {
            get
            {
                return -MaximumMotorSpeed;
            }
        }

        public string MaxVelocityWarningImage
        {
            get
            {
                return DriveConfigurationMessage.GetSeverityImageFromMessageContent(MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed);
            }
        }

        /// <summary>
        /// Visible when ConfigHelper.Warnings holds at least one warning about the maximum
        /// permissible speed being above the motor's maximum speed. The limit and motor-speed
        /// handlers re-raise it when either of those values changes.
        /// </summary>
        public Visibility MaxVelocityWarningVisibility
        {
            get
            {
                Visibility returnVisibility;

                if (_motionController.ConfigHelper.Warnings.Where((message) => message.MessageContent == MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed).Count() > 0)
                {
                    returnVisibility = Visibility.Visible;
                }
                else
                {
                    returnVisibility = Visibility.Collapsed;
                }

                return returnVisibility;
            }
        }

        public string MaxVelocityWarningMessage
        {
            get
            {
                return EnumExtender.GetLocalizedDescription(MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed);
            }
        }

        /// <summary>
        /// Threshold values are converted between user and drive velocity units, and each write
        /// pushes the whole MotionThresholds category.
        /// </summary>
        public double VelocityWindow
        {
            get
            {
                return _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindow);
            }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.VelocityWindow = _motionController.UnitsConverter.GetVelocityDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        /// <summary>
        /// A raw ushort that passes through unconverted, in both directions.
        /// </summary>
        public ushort VelocityWindowTime
        {
            get
            {
                return _motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindowTime;
            }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.VelocityWindowTime = value;
                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        public double VelocityThreshold
        {
            get
            {
                return _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.VelocityThreshold);
            }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.VelocityThreshold = _motionController.UnitsConverter.GetVelocityDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        public ushort VelocityThresholdTime
        {
            get
            {
                return _motionController.ConfigHelperSync.ThresholdsSettings.VelocityThresholdTime;
            }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.VelocityThresholdTime = value;
                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        /// <summary>
        /// Each raw position loop gain has a companion maximum of uint.MaxValue, which bounds its
        /// editor.
        /// </summary>
        public uint MaximumPositionProportionalGain
        {
            get { return uint.MaxValue; }
        }

        /// <summary>
        /// Raw position loop gains are read from ConfigHelperSync and written to ConfigHelper,
        /// followed by a push of the PositionLoop category. PositionLoopSettings_PropertyChanged
        /// refreshes them when the synced settings report a change.
        /// </summary>
        public uint PositionProportionalGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.ProportionalGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public uint MaximumPositionIntegralGain
        {
            get { return uint.MaxValue; }
        }

        public uint PositionIntegralGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.IntegralGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public uint MaximumPositionDerivativeGain
        {
            get { return uint.MaxValue; }
        }

        public uint PositionDerivativeGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.DerivativeGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public uint MaximumPositionIntegralAWGain
        {
            get { return uint.MaxValue; }
        }

        public uint PositionIntegralAWGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.IntegralAWGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public uint MaximumPositionVelocityFFGain
        {
            get { return uint.MaxValue; }
        }

        public uint PositionVelocityFFGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.VelocityFFGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public uint MaximumPositionAccelerationFFGain
        {
            get { return uint.MaxValue; }
        }

        public uint PositionAccelerationFFGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.AccelerationFFGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public uint MaximumPositionIntegralLimit
        {
            get { return uint.MaxValue; }
        }

        public uint PositionIntegralLimit
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.IntegralLimit;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        /// <summary>
        /// Integer division before widening: 4294967295 / 65536 gives 65535.
        /// </summary>
        public double MaximumPositionRealKpValue
        {
            get { return uint.MaxValue / 65536; }
        }

        /// <summary>
        /// The raw gain divided by 65536. A raw value of 131072 reads as 2.0, and writing 1.5
        /// stores Math.Round(98304.0) = 98304. Unlike the raw properties, this one reads
        /// ConfigHelper and raises its own notification.
        /// </summary>
        public double PositionRealKpValue
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain / 65536.0;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = (uint) Math.Round(65536.0 * value);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealKpValue");
            }
        }

        /// <summary>
        /// Integer division by 65: 4294967295 / 65 gives 66076419.
        /// </summary>
        public double MaximumPositionRealKiValue
        {
            get { return uint.MaxValue / 65; }
        }

        /// <summary>
        /// The raw gain divided by 65.536. A raw value of 65536 reads as 1000, and writing 1000
        /// stores 65536.
        /// </summary>
        public double PositionRealKiValue
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.IntegralGain / 65.536;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = (uint)Math.Round(value * 65.536);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealKiValue");
            }
        }

        /// <summary>
        /// Integer divisions: 4294967295 / 65536 / 1000 gives 65.
        /// </summary>
        public double MaximumPositionRealKdValue
        {
            get { return uint.MaxValue / 65536 / 1000; }
        }

        /// <summary>
        /// The raw gain divided by 65536 and by 1000. Writing 0.001 stores Math.Round(0.001 * 1000
        /// * 65536) = 65536.
        /// </summary>
        public double PositionRealKdValue
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain / 65536.0 / 1000.0;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = (uint)Math.Round(value * 1000.0 * 65536.0);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealKdValue");
            }
        }

        /// <summary>
        /// 4294967295 / 32768 * 1000, which is about 131071999.97.
        /// </summary>
        public double MaximumPositionRealIntegralLimit
        {
            get { return ((uint.MaxValue / 32768.0) * DEFAULT_VELOCITY_INCREMENT); }
        }

        /// <summary>
        /// Read as raw / 1000 * 32768 and written as value * 1000 / 32768. A raw value of 1000
        /// reads as 32768, and writing 32768 stores 1000 again.
        /// </summary>
        public double PositionRealIntegralLimit
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit / DEFAULT_VELOCITY_INCREMENT * 32768.0;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = (uint)Math.Round(value * DEFAULT_VELOCITY_INCREMENT / 32768.0);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealIntegralLimit");
            }
        }

        public double MaximumPositionRealIntegralAntiWindup
        {
            get { return uint.MaxValue; }
        }

        /// <summary>
        /// Shown without scaling. The setter's cast to uint drops any fraction, so 12.9 is stored
        /// as 12.
        /// </summary>
        public double PositionRealIntegralAntiWindup
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealIntegralAntiWindup");
            }
        }

        public double MaximumPositionRealAccFeedForward
        {
            get { return uint.MaxValue / 65536; }
        }

        /// <summary>
        /// Same 65536 scaling as Kp. A raw value of 32768 reads as 0.5.
        /// </summary>
        public double PositionRealAccFeedForward
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain / 65536.0;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = (uint)Math.Round(value * 65536.0);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealAccFeedForward");
            }
        }

        public double MaximumPositionRealVelFeedForward
        {
            get { return uint.MaxValue / 65536; }
        }

        public double PositionRealVelFeedForward
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain / 65536.0;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain = (uint)Math.Round(value * 65536.0);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealVelFeedForward");
            }
        }

        /// <summary>
        /// Raw velocity loop gains follow the same pattern as the position loop, using
        /// VelocityLoopSettings and the VelocityLoop category.
        /// </summary>
        public uint VelocityProportionalGain
        {
            get
            {
                return _motionController.ConfigHelperSync.VelocityLoopSettings.ProportionalGain;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
        }

        public uint VelocityIntegralGain
        {
            get
            {
                return _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralGain;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
        }

        public uint VelocityDerivativeGain
        {
            get
            {
                return _motionController.ConfigHelperSync.VelocityLoopSettings.DerivativeGain;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
        }

        public uint VelocityIntegralAWGain
        {
            get
            {
                return _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralAWGain;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
        }

        public uint VelocityAccelerationFFGain
        {
            get
            {
                return _motionController.ConfigHelperSync.VelocityLoopSettings.AccelerationFFGain;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
        }

        public uint VelocityIntegralLimit
        {
            get
            {
                return _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralLimit;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit = value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
        }

        /// <summary>
        /// 4294967295 / 65536 gives 65535.
        /// </summary>
        public uint MaximumVelocityRealKpValue
        {
            get { return uint.MaxValue / 65536; }
        }

        /// <summary>
        /// Same scaling as PositionRealKpValue, applied to the velocity loop proportional gain.
        /// </summary>
        public double VelocityRealKpValue
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain / 65536.0;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain = (uint) Math.Round(65536.0 * value);
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("VelocityRealKpValue");
            }
        }

        /// <summary>
        /// Floating division: 4294967295 / 65.536 is about 65535999.98.
        /// </summary>
        public double MaximumVelocityRealKiValue
        {
            get { return uint.MaxValue / 65.536; }
        }

        /// <summary>
        /// A raw value of 65536 reads as 1000, and writing 1000 stores 65536.
        /// </summary>
        public double VelocityRealKiValue
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain / 65.536;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain = (uint)Math.Round(65.536 * value);
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("VelocityRealKiValue");
            }
        }


        /// <summary>
        /// Integer divisions give 65.
        /// </summary>
        public uint MaximumVelocityRealKdValue
        {
            get { return uint.MaxValue / 65536 / 1000; }
        }

        /// <summary>
        /// Writing 0.002 stores Math.Round(0.002 * 1000 * 65536) = 131072.
        /// </summary>
        public double VelocityRealKdValue
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain / 65536.0 / 1000.0;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain = (uint)Math.Round(65536.0 * value * 1000.0);
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("VelocityRealKdValue");
            }
        }

        /// <summary>
        /// 4294967295 * 32768 / 1000, which is about 140737488322.56.
        /// </summary>
        public double MaximumVelocityRealIntegralLimit
        {
            get { return ((uint.MaxValue * 32768.0) / DEFAULT_VELOCITY_INCREMENT); }
        }

        /// <summary>
        /// The same conversion pair as PositionRealIntegralLimit. A raw value of 2000 reads as
        /// 65536.
        /// </summary>
        public double VelocityRealIntegralLimit
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit / DEFAULT_VELOCITY_INCREMENT * 32768.0;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit = (uint)Math.Round(value * DEFAULT_VELOCITY_INCREMENT / 32768.0);
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("VelocityRealIntegralLimit");
            }
        }

        public uint MaximumVelocityRealIntegralAntiWindup
        {
            get { return uint.MaxValue; }
        }

        /// <summary>
        /// Raw anti-windup gain, kept as uint in both directions.
        /// </summary>
        public uint VelocityRealIntegralAntiWindup
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("VelocityRealIntegralAntiWindup");
            }
        }

        public uint MaximumVelocityRealAccFeedForward
        {
            get { return uint.MaxValue / 65536; }
        }

        public double VelocityRealAccFeedForward
        {
            get { return _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain / 65536.0; }
            set
            {
                // Negative values, and values whose scaled result reaches uint.MaxValue, are
                // dropped with no write and no notification. Writing 1.0 stores 65536.
                if (value >= 0 && Math.Round(value * 65536) < uint.MaxValue)
                {
                    _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain = (uint)Math.Round(value * 65536);
                    CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                    OnPropertyChanged("VelocityRealAccFeedForward");
                }
            }
        }

        /// <summary>
        /// Read from the application's configuration on every access and converted with
        /// Convert.ToBoolean, so the stored text must be a boolean literal such as "True".
        /// </summary>
        public bool IsNativeUnitsEnabled
        {
            get
            {
                return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units"));
            }
        }

        /// <summary>
        /// A case-sensitive comparison with "Yes". Any other text, including "yes", counts as not
        /// used.
        /// </summary>
        public bool IsPositionLoopUsed
        {
            get { return _motionController.ConfigHelperSync.LoopsConfigSettings.VelocityModeUsePositionLoopValue == "Yes"; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Reads the CAN flag and sets the default increment of 1000 native units before any
        /// command can run.
        /// </summary>
        private void InitializeVariables()
        {
            _isCANNode = _motionController.OnlineInfo.IsCANNode;

            _dVelocityIncrement = DEFAULT_VELOCITY_INCREMENT;
            _isAdditionalVelocityParametetersExpanded = false;
        }

        /// <summary>
        /// Re-raises every display property so bindings read fresh values. Load, LoadConfiguration
        /// and a units change call it.
        /// </summary>
        private void UpdateUI()
        {
            OnPropertyChanged("IsMotorEnabled");
            OnPropertyChanged("IsDisableMotorEnabled");
            OnPropertyChanged("IsEnableMotorEnabled");
            OnPropertyChanged("TargetVelocity");
            OnPropertyChanged("MaximumValidProfilerVelocity");
            OnPropertyChanged("NegativeMaximumValidProfilerVelocity");
            OnPropertyChanged("ActualVelocity");
            OnPropertyChanged("TargetPositionReachedBackground");
            OnPropertyChanged("InternalLimitBackground");
            OnPropertyChanged("MotorDisabledBackground");
            OnPropertyChanged("MotorMovingBackground");
            OnPropertyChanged("VelocityIncrement");
            OnPropertyChanged("AdditionalVelocityParametetersExpanded");

            OnPropertyChanged("VelocityUnits");
            OnPropertyChanged("IsIntegerVelocity");
            // The grouped updaters cover the settings sections separately, and the settings
            // handlers below refresh individual entries of the same groups.
            UpdateProfilerUI();
            UpdateLimitUI();
            UpdateThresholdUI();
            UpdatePositionLoopUI();
            UpdateVelocityLoopUI();
        }

        private void UpdateProfilerUI()
        {
            OnPropertyChanged("ProfileAcceleration");
            OnPropertyChanged("AccelerationUnits");
            OnPropertyChanged("IsIntegerAcceleration");
            OnPropertyChanged("MaximumAcceleration");
            OnPropertyChanged("MaximumDeceleration");
            OnPropertyChanged("ProfileDeceleration");
        }

        private void UpdateLimitUI()
        {
            OnPropertyChanged("MaximumProfilerVelocity");
            OnPropertyChanged("NegativeMaximumProfilerVelocity");
            OnPropertyChanged("MaximumMotorSpeed");
            OnPropertyChanged("MaximumMotorSpeedValue");
            OnPropertyChanged("NegativeMaximumMotorSpeed");
            OnPropertyChanged("MaxVelocityWarningVisibility");
        }

        private void UpdateThresholdUI()
        {
            OnPropertyChanged("VelocityWindow");
            OnPropertyChanged("VelocityWindowTime");
            OnPropertyChanged("VelocityThreshold");
            OnPropertyChanged("VelocityThresholdTime");
        }

        private void UpdatePositionLoopUI()
        {
            OnPropertyChanged("PositionProportionalGain");
            OnPropertyChanged("PositionIntegralGain");
            OnPropertyChanged("PositionDerivativeGain");
            OnPropertyChanged("PositionIntegralAWGain");
            OnPropertyChanged("PositionVelocityFFGain");
            OnPropertyChanged("PositionAccelerationFFGain");
            OnPropertyChanged("PositionIntegralLimit");
        }

        private void UpdateVelocityLoopUI()
        {
            OnPropertyChanged("VelocityProportionalGain");
            OnPropertyChanged("VelocityIntegralGain");
            OnPropertyChanged("VelocityDerivativeGain");
            OnPropertyChanged("VelocityIntegralAWGain");
            OnPropertyChanged("VelocityAccelerationFFGain");
            OnPropertyChanged("VelocityIntegralLimit");
        }

        /// <summary>
        /// Each call adds one more registration of every handler, so it must be paired with an
        /// Unsubscribe call. Otherwise each settings change raises duplicate notifications.
        /// </summary>
        private void SubscribeToMotionControllerPropertiesChanged()
        {
            _motionController.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

            _motionController.ConfigHelperSync.MotionLimitsSettings.PropertyChanged += MotionLimitsSettings_PropertyChanged;
            _motionController.ConfigHelperSync.ProfilerSettings.PropertyChanged += ProfilerSettings_PropertyChanged;
            _motionController.ConfigHelperSync.ThresholdsSettings.PropertyChanged += ThresholdsSettings_PropertyChanged;
            _motionController.ConfigHelperSync.LoopsConfigSettings.PropertyChanged += LoopsConfigSettings_PropertyChanged;
            _motionController.ConfigHelperSync.MotorSettings.PropertyChanged += MotorSettings_PropertyChanged;
            _motionController.ConfigHelperSync.PositionLoopSettings.PropertyChanged += PositionLoopSettings_PropertyChanged;
            _motionController.ConfigHelperSync.VelocityLoopSettings.PropertyChanged += VelocityLoopSettings_PropertyChanged;
        }

        /// <summary>
        /// Reads the same ConfigHelperSync members as the subscribe method. It detaches the
        /// handlers only if those members still return the objects that were subscribed.
        /// </summary>
        private void UnsubscribeToMotionControllerPropertiesChanged()
        {
            _motionController.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;

            _motionController.ConfigHelperSync.MotionLimitsSettings.PropertyChanged -= MotionLimitsSettings_PropertyChanged;
            _motionController.ConfigHelperSync.ProfilerSettings.PropertyChanged -= ProfilerSettings_PropertyChanged;
            _motionController.ConfigHelperSync.ThresholdsSettings.PropertyChanged -= ThresholdsSettings_PropertyChanged;
            _motionController.ConfigHelperSync.LoopsConfigSettings.PropertyChanged -= LoopsConfigSettings_PropertyChanged;
            _motionController.ConfigHelperSync.MotorSettings.PropertyChanged -= MotorSettings_PropertyChanged;
            _motionController.ConfigHelperSync.PositionLoopSettings.PropertyChanged -= PositionLoopSettings_PropertyChanged;
            _motionController.ConfigHelperSync.VelocityLoopSettings.PropertyChanged -= VelocityLoopSettings_PropertyChanged;
        }

        #endregion

        #region Events
        /// <summary>
        /// A unit change alters every converted value, so the whole view is refreshed. This is
        /// skipped while the connection is lost.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(_motionController != null && !_motionController.ConnectionLost)
            {
                UpdateUI();
            }
        }

        /// <summary>
        /// Maps configuration property names to the view properties derived from them. The profiler
        /// velocity limit also feeds the valid maximum and the warning visibility.
        /// </summary>
        private void MotionLimitsSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MaximumProfilerVelocity":
                    OnPropertyChanged("MaximumProfilerVelocity");
                    OnPropertyChanged("NegativeMaximumProfilerVelocity");
                    OnPropertyChanged("MaximumValidProfilerVelocity");
                    OnPropertyChanged("NegativeMaximumValidProfilerVelocity");
                    OnPropertyChanged("MaxVelocityWarningVisibility");
                    break;
                case "MaximumProfilerAcceleration":
                    OnPropertyChanged("MaximumAcceleration");
                    break;
                case "MaximumProfilerDeceleration":
                    OnPropertyChanged("MaximumDeceleration");
                    break;
            }
        }

        private void ProfilerSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ProfileAcceleration":
                    OnPropertyChanged("ProfileAcceleration");
                    break;
                case "ProfileDeceleration":
                    OnPropertyChanged("ProfileDeceleration");
                    break;
            }
        }

        private void ThresholdsSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "VelocityWindow":
                    OnPropertyChanged("VelocityWindow");
                    break;
                case "VelocityWindowTime":
                    OnPropertyChanged("VelocityWindowTime");
                    break;
                case "VelocityThreshold":
                    OnPropertyChanged("VelocityThreshold");
                    break;
                case "VelocityThresholdTime":
                    OnPropertyChanged("VelocityThresholdTime");
                    break;
            }
        }

        /// <summary>
        /// The motor's maximum speed feeds MaximumValidProfilerVelocity through Math.Min, so that
        /// value and its negative are refreshed too.
        /// </summary>
        private void MotorSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MaxMotorSpeed":
                    OnPropertyChanged("MaximumMotorSpeed");
                    OnPropertyChanged("NegativeMaximumMotorSpeed");
                    OnPropertyChanged("MaximumValidProfilerVelocity");
                    OnPropertyChanged("NegativeMaximumValidProfilerVelocity");
                    OnPropertyChanged("MaxVelocityWarningVisibility");
                    break;
            }
        }

        private void LoopsConfigSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "VelocityModeUsePositionLoopValue":
                    OnPropertyChanged("IsPositionLoopUsed");
                    break;
            }
        }

        /// <summary>
        /// Only the raw-gain properties are re-raised here. The Real* properties refresh through
        /// their own setters or through UpdateUI.
        /// </summary>
        private void PositionLoopSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ProportionalGain":
                    OnPropertyChanged("PositionProportionalGain");
                    break;
                case "IntegralGain":
                    OnPropertyChanged("PositionIntegralGain");
                    break;
                case "DerivativeGain":
                    OnPropertyChanged("PositionDerivativeGain");
                    break;
                case "IntegralAWGain":
                    OnPropertyChanged("PositionIntegralAWGain");
                    break;
                case "VelocityFFGain":
                    OnPropertyChanged("PositionVelocityFFGain");
                    break;
                case "AccelerationFFGain":
                    OnPropertyChanged("PositionAccelerationFFGain");
                    break;
                case "IntegralLimit":
                    OnPropertyChanged("PositionIntegralLimit");
                    break;
            }
        }

        private void VelocityLoopSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ProportionalGain":
                    OnPropertyChanged("VelocityProportionalGain");
                    break;
                case "IntegralGain":
                    OnPropertyChanged("VelocityIntegralGain");
                    break;
                case "DerivativeGain":
                    OnPropertyChanged("VelocityDerivativeGain");
                    break;
                case "IntegralAWGain":
                    OnPropertyChanged("VelocityIntegralAWGain");
                    break;
                case "AccelerationFFGain":
                    OnPropertyChanged("VelocityAccelerationFFGain");
                    break;
                case "IntegralLimit":
                    OnPropertyChanged("VelocityIntegralLimit");
                    break;
            }
        }

        #endregion

        #region Commands
        public ICommand EnableMotorCommand { get; private set; }

        /// <summary>
        /// Raises BeforeMotionStart first, then marks the motor enabled so status word
        /// notifications start updating the indicators. The profile velocity worker starts only if
        /// it is idle, so a second click while it runs leaves the running sequence alone.
        /// </summary>
        public void OnEnableMotor(object arg)
        {
            if (BeforeMotionStart != null)
                BeforeMotionStart();

            IsMotorEnabled = true;
            IsEnableMotorEnabled = false;
            IsDisableMotorEnabled = true;

            if (!_bWorkerProfileVelocity.IsBusy)
            {
                // The operation mode is set and the Motion category is written before the worker
                // starts, so the drive is enabled in profile velocity mode.
                _motionController.ConfigHelper.MotionSettings.OperationMode = MCManager.Models.Enums.OperationMode.ProfileVelocity;
                CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));
                _bWorkerProfileVelocity.RunWorkerAsync();
            }

            // A paused scope stays paused across enable.
            if (!ScopePaused)
            {
                if (!MotionScopeModel.Worker.IsBusy)
                    MotionScopeModel.Worker.RunWorkerAsync();
            }
        }

        public ICommand DisableMotorCommand { get; private set; }

        /// <summary>
        /// Only requests cancellation. IsMotorEnabled stays true until the worker's loop exits and
        /// the completion handler runs, which can take up to one loop pass plus the disable step.
        /// </summary>
        public void OnDisableMotor(object arg)
        {
            IsEnableMotorEnabled = true;
            IsDisableMotorEnabled = false;

            if (_bWorkerProfileVelocity.WorkerSupportsCancellation)
            {
                _bWorkerProfileVelocity.CancelAsync();
            }

            if (MotionScopeModel.Worker.WorkerSupportsCancellation)
                MotionScopeModel.Worker.CancelAsync();
        }

        public ICommand IncreaseVelocityCommand { get; private set; }

        /// <summary>
        /// Adds one increment and caps the result at the profiler velocity limit. A target of 4500
        /// with an increment of 1000 and a limit of 5000 gives 5000.
        /// </summary>
        public void OnIncreaseVelocity(object arg)
        {
            TargetVelocity = Math.Min(TargetVelocity + VelocityIncrement, MaximumProfilerVelocity);
        }

        public ICommand DecreaseVelocityCommand { get; private set; }

        /// <summary>
        /// Subtracts one increment and stops at the negative limit. A target of -4500 with an
        /// increment of 1000 and a limit of 5000 gives -5000.
        /// </summary>
        public void OnDecreaseVelocity(object arg)
        {
            TargetVelocity = Math.Max(TargetVelocity - VelocityIncrement, NegativeMaximumProfilerVelocity);
        }

        public ICommand ResetScopeCommand { get; private set; }

        /// <summary>
        /// Only sets a flag on the scope model; the scope model acts on it.
        /// </summary>
        public void OnResetScope(object arg)
        {
            MotionScopeModel.IsResetActive = true;
        }

        public ICommand PauseScopeCommand { get; private set; }

        /// <summary>
        /// Cancels the scope's position worker and records the pause so that OnEnableMotor does not
        /// restart the scope.
        /// </summary>
        public void OnPauseScope(object arg)
        {
            ScopePaused = true;
            MotionScopeModel._bWorkerScopePosition.CancelAsync();
        }

        public ICommand PlayScopeCommand { get; private set; }

        public void OnPlayScope(object arg)
        {
            ScopePaused = false;
            if (!MotionScopeModel._bWorkerScopePosition.IsBusy)
                MotionScopeModel._bWorkerScopePosition.RunWorkerAsync();
        }

        #endregion

        #region Worker

        /// <summary>
        /// Writes 0 to object 0x2430 with confirmation, enables the drive, then loops every 150 ms
        /// writing the target velocity whenever it changes. On cancellation it switches the drive
        /// off unless it is faulted. Any exception before or after the loop goes to the outer
        /// catch.
        /// </summary>
        private void WorkerProfileVelocityDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bWorker = sender as BackgroundWorker;
            // Set once the drive is enabled, so that a failure after that point drops it back.
            bool isDriveEnabled = false;

            try
            {
                // An error flag on the confirmed write becomes a plain Exception, which stops the
                // sequence before the drive is touched.
                if (_motionController.writeMCObjectToNetworkConfirmed("0x2430", "0x00", ((ushort)0).ToString()).ErrorFound)
                    throw new Exception();

                MCObject controlWordObject = _motionController.getObjectByIndex("0x6040", "0x00");
                MCObject targetVelocityObject = _motionController.getObjectByIndex("0x60FF", "0x00");

                // Status bar polling is paused only for the state change. If setStateMachine
                // throws, the catch turns polling back on.
                Statusbar.Instance.CanPoolDriveInformation = false;
                _motionController.setStateMachine(MCLIB_NET.EStateMachineStatusManaged.ValueEnabled, false);
                isDriveEnabled = true;
                Statusbar.Instance.CanPoolDriveInformation = true;
                // Invoke blocks until the AfterMotionStart subscribers have run on the UI thread,
                // so they finish before the first target write.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate()
                    {
                        if (AfterMotionStart != null)
                            AfterMotionStart();
                    }));

                // The first write happens before the loop. oldTargetVelocity then records the
                // value that was sent.
                SetNewTargetVelocity(controlWordObject, targetVelocityObject, _dTargetVelocity);
                double oldTargetVelocity = _dTargetVelocity;

                while (!bWorker.CancellationPending)
                {
                    try
                    {
                        // Reads the field once per pass. If the write throws, oldTargetVelocity is
                        // not updated, so the next pass tries again.
                        double newTargetValue = _dTargetVelocity;
                        if(oldTargetVelocity != newTargetValue)
                        {
                            SetNewTargetVelocity(controlWordObject, targetVelocityObject, newTargetValue);
                            oldTargetVelocity = newTargetValue;
                        }
                    }
                    catch { }

                    Thread.Sleep(PROFILE_VELOCITY_POLLING_ms);
                }

                //If the mc is in operation_enabled state, we can iniihibit it, but if it is in fault state, we can not, and we need to let it be, so we know what is the error condition
                if (Statusbar.Instance.DriveStatus != MCManager.Models.Enums.StateMachine.Fault && Statusbar.Instance.DriveStatus != MCManager.Models.Enums.StateMachine.FaultReactionActive)
                {
                    _motionController.setStateMachine(MCLIB_NET.EStateMachineStatusManaged.ValueSwitchOnDisabled, false);
                }

                // Marks the run as cancelled in the arguments given to the completion handler.
                e.Cancel = true;
            }
            catch (Exception exception)
            {
                // Restores status bar polling in case the exception came while it was paused.
                Statusbar.Instance.CanPoolDriveInformation = true;
                //If the error was detected due to a timeout we should not show the message (get the controller inside the worker thread)
                if (!_motionController.ConnectionLost)
                {
                    // Show the error message to the user
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            if (GetOwnerWindow != null)
                            {
                                MCManagerClass.ShowError(exception.Message, GetOwnerWindow());
                            }
                           }));

                    // The completed handler marks the motor disabled, so a drive enabled before the
                    // failure leaves operation enabled as on cancellation.
                    if (isDriveEnabled && Statusbar.Instance.DriveStatus != MCManager.Models.Enums.StateMachine.Fault && Statusbar.Instance.DriveStatus != MCManager.Models.Enums.StateMachine.FaultReactionActive)
                    {
                        _motionController.setStateMachine(MCLIB_NET.EStateMachineStatusManaged.ValueSwitchOnDisabled, false);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current _dTargetVelocity field as text to the target velocity object without
        /// confirmation. On a non-CAN node it then waits 150 ms before returning.
        /// </summary>
        private void SetNewTargetVelocity(MCObject controlWordObject, MCObject targetVelocityObject, double dTargetVelocity)
        {
            targetVelocityObject.Value = _dTargetVelocity.ToString();
            _motionController.writeMCObjectToNetwork(targetVelocityObject);
            if (!_isCANNode)
            {
                Thread.Sleep(ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME);
            }
        }

        /// <summary>
        /// Runs after every end of the profile velocity worker, whether cancelled or failed. It
        /// resets the button states, clears the indicator flags and raises AfterMotionStop on the
        /// UI thread.
        /// </summary>
        private void WorkerProfileVelocityWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate()
                {
                    IsMotorEnabled = false;
                    IsEnableMotorEnabled = true;
                    IsDisableMotorEnabled = true;
                    _isTargetReached = false;
                    _isInternalLimitActive = false;
                    _isFollowingErrorActive = false;
                    _isMotorMoving = false;
                    OnPropertyChanged("TargetPositionReachedBackground");
                    OnPropertyChanged("InternalLimitBackground");
                    OnPropertyChanged("MotorDisabledBackground");
                    OnPropertyChanged("MotorMovingBackground");

                    if (AfterMotionStop != null)
                        AfterMotionStop();
                }));
        }

        /// <summary>
        /// Reads the actual velocity object once, then keeps reading it about every 200 ms until
        /// cancelled. If the object is not found, the worker ends at once and never sets e.Cancel.
        /// Read errors are ignored and the next tick tries again.
        /// </summary>
        private void WorkerActualVelocityDoWork(object sender, DoWorkEventArgs e)
        {
            MCObject objectToRead = _motionController.getObjectByIndex("0x606C", "0x0");
            if (objectToRead != null)
            {
                try
                {
                    objectToRead = _motionController.readMCObjectFromNetwork(objectToRead);
                    // The drive value is stored natively, and the public property converts it on
                    // each read.
                    _dActualVelocity = DataConverter.getNumericValue32(objectToRead.Value);
                    OnPropertyChanged("ActualVelocity");
                    OnPropertyChanged("sActualPosition");
                    OnPropertyChanged("IsActualPositionNegative");
                    OnPropertyChanged("NegativeBackground");
                }
                // We discard any possible exception here
                catch (Exception) { }

                MCManager.Models.Timer timer = new MCManager.Models.Timer();
                // The actual velocity polling period is separate from the 150 ms profile velocity
                // constant.
                uint pollingTime = 200;
                timer.getTick();
                long oldTicks = timer.getTick();
                while (true)
                {
                    if ((sender as BackgroundWorker).CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    long newTicks = timer.getTick();
                    double diffInMilliseconds = timer.getEllapsedMilliseconds(oldTicks, newTicks);

                    // Reads only once more than 200 ms have passed since the last read. Otherwise
                    // it sleeps for the remainder; with 50 ms elapsed, it sleeps 150 ms.
                    if (diffInMilliseconds > pollingTime)
                    {
                        try
                        {
                            objectToRead = _motionController.readMCObjectFromNetwork(objectToRead);
                            _dActualVelocity = DataConverter.getNumericValue32(objectToRead.Value);
                            OnPropertyChanged("ActualVelocity");
                            OnPropertyChanged("sActualPosition");
                            OnPropertyChanged("IsActualPositionNegative");
                            OnPropertyChanged("NegativeBackground");
                        }
                        // We discard any possible exception here
                        catch (Exception) { }
                        oldTicks = timer.getTick();
                    }
                    else
                    {
                        Thread.Sleep(Math.Max((int)(pollingTime - (uint)diffInMilliseconds), 0));
                    }
                }
            }
            
        }

        /// <summary>
        /// Restarts polling if Load asked for it while the earlier run was still ending. The flag
        /// is cleared first so only one restart happens.
        /// </summary>
        private void WorkerActualVelocityWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_mustStartActualVelocityPolling)
            {
                _mustStartActualVelocityPolling = false;
                _bWorkerActualVelocity.RunWorkerAsync();
            }
        }

        #endregion

        #region IMotionViewModel Members
        public event BeforeMotionStartDelegate BeforeMotionStart;

        public event AfterMotionStartDelegate AfterMotionStart;

        public event AfterMotionStopDelegate AfterMotionStop;

        public event GetOwnerWindowDelegate GetOwnerWindow;

        /// <summary>
        /// Ignored while the motor is not enabled, so the indicators keep the state the completion
        /// handler left. Each of bits 10 to 13 sets one flag, and all five indicator brushes are
        /// re-raised.
        /// </summary>
        public void StatusWordNotificationReceived(byte u8ID, uint u32Index, byte u8SubIndex, uint dwObjSize, Int64 i64Data, bool isReadOperation)
        {
            if(_isMotorEnabled)
            {
                _isTargetReached = ((i64Data & BIT_10_MASK) == BIT_10_MASK);
                _isInternalLimitActive = ((i64Data & BIT_11_MASK) == BIT_11_MASK);
                _isMotorMoving = ((i64Data & BIT_12_MASK) == BIT_12_MASK);
                _isFollowingErrorActive = ((i64Data & BIT_13_MASK) == BIT_13_MASK);

                OnPropertyChanged("TargetPositionReachedBackground");
                OnPropertyChanged("InternalLimitBackground");
                OnPropertyChanged("MotorMovingBackground");
                OnPropertyChanged("MotorDisabledBackground");
                OnPropertyChanged("FollowingErrorBackground");
            }
        }

        /// <summary>
        /// Reads two lines in the order SaveConfiguration writes them: the increment in native
        /// units, then the expanded flag. A missing or malformed line makes Parse throw before
        /// UpdateUI runs.
        /// </summary>
        public void LoadConfiguration(StreamReader streamWriter)
        {
            _dVelocityIncrement = Double.Parse(streamWriter.ReadLine());
            _isAdditionalVelocityParametetersExpanded = Boolean.Parse(streamWriter.ReadLine());

            UpdateUI();
        }

        /// <summary>
        /// Writes the native increment and the expanded flag, one per line. LoadConfiguration
        /// depends on this order.
        /// </summary>
        public void SaveConfiguration(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(_dVelocityIncrement);
            streamWriter.WriteLine(_isAdditionalVelocityParametetersExpanded);
        }

        /// <summary>
        /// Goes through the command, so stopping behaves exactly like OnDisableMotor.
        /// </summary>
        public void StopMotion()
        {
            DisableMotorCommand.Execute(null);
        }

        /// <summary>
        /// Subscribes to settings changes and refreshes the view. It then starts actual velocity
        /// polling, or defers the start until the previous run has completed.
        /// </summary>
        public void Load()
        {
            SubscribeToMotionControllerPropertiesChanged();
            UpdateUI();

            if (!_bWorkerActualVelocity.IsBusy)
            {
                _mustStartActualVelocityPolling = false;
                _bWorkerActualVelocity.RunWorkerAsync();
            }
            else
            {
                // We have to wait until the polling finishes and then start it
                _mustStartActualVelocityPolling = true;
            }      
        }

        /// <summary>
        /// Detaches the settings handlers and asks the actual velocity and scope workers to cancel.
        /// The profile velocity worker is not touched here.
        /// </summary>
        public void Unload()
        {
            UnsubscribeToMotionControllerPropertiesChanged();

            if (_bWorkerActualVelocity.WorkerSupportsCancellation)
                _bWorkerActualVelocity.CancelAsync();

            if (MotionScopeModel.Worker.WorkerSupportsCancellation)
                MotionScopeModel.Worker.CancelAsync();
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Forwards every property name the status bar raises, so a binding here whose name matches
        /// a status bar property refreshes too.
        /// </summary>
        private void StatusBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }
        #endregion
    }
}
