using GuidedTuning.Models;
using MCManager.Models;
using MCManager.Models.Enums;
using MCLIB_NET;
using MCTools.Models;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

using System.Threading;

namespace GuidedTuning.ViewModels.Position
{
    /// <summary>
    /// All drive access goes through the one MotionController fetched in the constructor. The class
    /// does not look it up again, so the instance stays tied to the drive that was online when it
    /// was created.
    /// </summary>
    internal class PositionFineTuningViewModel : ViewModelBase
    {
        #region CONSTANTS

        /// <summary>
        /// Sleep between status-word checks in the fine tuning worker's polling loop. The profile
        /// position worker does not use it; it sleeps for fixed literals instead.
        /// </summary>
        private const int PROFILE_POSITION_POLLING_ms = 150;
        private const int ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME = 150;
        /// <summary>
        /// Starting value of _dPositionIncrement, stored unconverted. InitializeVariables applies
        /// it before the controller is fetched.
        /// </summary>
        private const double DEFAULT_POSITION_INCREMENT = 10;
        /// <summary>
        /// Starting value of _dPositionTurns, applied by InitializeVariables.
        /// </summary>
        private const double DEFAULT_POSITION_TURNS = 1;
        private const Int64 BIT_10_MASK = (0x0001 << 10);
        private const Int64 BIT_11_MASK = (0x0001 << 11);
        private const Int64 BIT_13_MASK = (0x0001 << 13);

        #endregion

        #region VARIABLES

        /// <summary>
        /// Set once in the constructor from MCManagerClass. Members use it without a null check, so
        /// the drive named in the status bar must be online when the view model is built.
        /// </summary>
        MotionController _motionController;

        /// <summary>
        /// Runs the enable and poll sequence. It is cancelled by OnDisableMotor or Unload and
        /// finished by _bWorkerFineTuningCompleted.
        /// </summary>
        private BackgroundWorker _bWorkerFineTuning;
        /// <summary>
        /// Runs one step move per OnDoStep call. WorkerProfilePositionWorkCompleted switches the
        /// stage off afterwards.
        /// </summary>
        private BackgroundWorker _bWorkerProfilePosition;
        private bool _bIsProEnabled;
        private bool _bIsEnableMotorEnabled;
        private TuningMonitoringModel _tuningMonitoringModel;
        private bool _bIsStepEnabled;
        /// <summary>
        /// Slider positions are kept here rather than read from the drive. Only the Kp, Ki and Kd
        /// value setters and the slider setters change them.
        /// </summary>
        private double _kpSliderValue;
        private double _kiSliderValue;
        private double _kdSliderValue;
        private double _oscillationFrequency;
        private double _oscillationAmplitude;
        private double _velocity;
        private double _acceleration;
        private double _progressBarValue;
        private string _progressBarText;
        /// <summary>
        /// Last status word seen. It is written by StatusWordDelegate on the controller's event
        /// thread and by the read right after enabling, and the polling loop in
        /// WorkerFineTuningDoWork reads it.
        /// </summary>
        private UInt16 _u16StatusWord;
        /// <summary>
        /// Holds the delegate instance that is registered with addEventReaderDelegate for object
        /// 0x6041.
        /// </summary>
        private INode.NodeEventHandlerDelegate _statusEvHandler;
        private string _oscillationMode;
        private ObservableCollection<string> _oscillationModeValues;
        /// <summary>
        /// Stored in native units. TargetPosition converts it on every get and set.
        /// </summary>
        private double _dTargetPosition;
        private double _dPositionIncrement;
        private double _dPositionTurns;
        private bool _isAdditionalPositionParametetersExpanded;
        /// <summary>
        /// Set when the motor is stopped. The next progress-bar text update clears the text and
        /// resets this flag instead of showing the text.
        /// </summary>
        private bool _bIsMotorDisabled;
        private TuningScopeModel _tuningScopeModel;
        private ObservableCollection<string> _chartTypes;
        private string _chartType;
        private bool _bIsScopeSelected;
        /// <summary>
        /// Raw drive values of the seven position-loop settings, captured in the constructor.
        /// RestoreToOriginalValues writes them back.
        /// </summary>
        private uint _kpInitial;
        private uint _kiInitial;
        private uint _kdInitial;
        private uint _IntegralLimitInitial;
        private uint _IntegralAntiWindupInitial;
        private uint _AccFeedForwardInitial;
        private uint _VelFeedForwardInitial;

        #endregion

        #region EVENTS

        /// <summary>
        /// Raised by the OscillationMode setter with the new mode string, before the backing field
        /// changes.
        /// </summary>
        public event GuidedTuning.ViewModels.Position.PositionFineTuningViewModel.SignalTypeHandler SignalTypeChanged;
        #endregion
        /// <summary>
        /// Construction order matters. The defaults come first, then the controller, the workers
        /// and the chart models, and only then the setters that write to the drive. The amplitude
        /// and frequency getters dereference both models, so the models must exist before anything
        /// reads those properties.
        /// </summary>
        public PositionFineTuningViewModel()
        {
            InitializeVariables();

            // The controller is looked up by the drive name the status bar holds at this moment.
            _motionController = MCManagerClass.Instance.getOnlineMCByName(Statusbar.Instance.DriveName);

            _bWorkerFineTuning = new BackgroundWorker();
            _bWorkerFineTuning.DoWork += WorkerFineTuningDoWork;
            _bWorkerFineTuning.WorkerSupportsCancellation = true;
            _bWorkerFineTuning.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_bWorkerFineTuningCompleted);

            _bWorkerProfilePosition = new BackgroundWorker();
            _bWorkerProfilePosition.DoWork += WorkerProfilePositionDoWork;
            _bWorkerProfilePosition.WorkerSupportsCancellation = true;
            _bWorkerProfilePosition.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerProfilePositionWorkCompleted);

            // Both chart models receive the same two object indices. The monitoring model also
            // takes an empty string argument. The 0x6062 index is written again into 0x2C55 sub
            // 0x02 when fine tuning starts.
            TuningMonitoringModel = new TuningMonitoringModel(_motionController, "0x6064", "0x6062", "", RegisterType.Position);
            _tuningScopeModel = new TuningScopeModel(_motionController, "0x6064", "0x6062", RegisterType.Position);

            // Scope is the default chart. The fields are set directly, so no change notification
            // is raised during construction.
            _chartTypes = new ObservableCollection<string> { "Monitoring", "Scope" };
            _chartType = "Scope";
            _bIsScopeSelected = true;

            _bIsProEnabled = false;
            _bIsEnableMotorEnabled = true;

            // Each self-assignment runs the full setter. It recomputes the slider position from
            // the stored gain and also calls WriteParametersOfCategory for PositionLoop, so
            // constructing the view model writes that category to the drive three times.
            KpValue = KpValue;      //To update slider value in the percentage
            KiValue = KiValue;      //To update slider value in the percentage
            KdValue = KdValue;      //To update slider value in the percentage

            //Variables to store original values
            _kpInitial = _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain;
            // These are captured after the self-assignments above. Kp round-trips exactly
            // (raw/65536 then ×65536), and Ki and Kd are rounded back to the same raw value, so
            // the captured values equal what the drive held before.
            _kiInitial = _motionController.ConfigHelper.PositionLoopSettings.IntegralGain;
            _kdInitial = _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain;
            _IntegralLimitInitial = _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit;
            _IntegralAntiWindupInitial = _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain;
            _AccFeedForwardInitial = _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain;
            _VelFeedForwardInitial = _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain;

            // The default amplitude is one revolution, CountsPerRevolution converted to user
            // position units. The setter writes the CommandSource category to the drive.
            OscillationAmplitude = _motionController.UnitsConverter.GetPositionUserValue(_motionController.Node.Actuator.CountsPerRevolution);
            // A frequency of 0.5 gives a 2 s period, so the frequency getter sets the monitoring
            // MaxX to 4000 ms and the scope Duration to 4 s.
            OscillationFrequency = 0.5;

            //Load Commands
            EnableMotorCommand = new DelegateCommand<object>(OnEnableMotor);
            DisableMotorCommand = new DelegateCommand<object>(OnDisableMotor);
            DoStepCommand = new DelegateCommand<object>(OnDoStep);

            #region REGISTER EVENT HANDLERS AFTER WRITE MOTION PARAMETERS
            //Register event reader delegate for Status Word 0x6041
            MCObject mcField = _motionController.getObjectByIndex("0x6041", "0x00");
            // If the status word object is not found, no handler is registered. The polling loop
            // then only sees the value read right after enabling.
            if (mcField != null)
            {
                _statusEvHandler = new INode.NodeEventHandlerDelegate(StatusWordDelegate);
                _motionController.addEventReaderDelegate(mcField, _statusEvHandler);
            }
            #endregion

            // This sets the field only, so nothing is written to the drive here. OnEnableMotor
            // later runs the value through the setter, which writes it and raises
            // SignalTypeChanged.
            _oscillationMode = InternalGeneratorFunctionType.Square.ToString();
            _progressBarValue = 0;
            _progressBarText = "";

            // The monitoring model drives the progress bar and can end a run by itself through
            // StopMonitoring.
            _tuningMonitoringModel.RefreshProgressBar += monitoring_RefreshProgressBar;
            _tuningMonitoringModel.ResetProgressBar += monitoring_ResetProgressBar;
            _tuningMonitoringModel.RefreshProgressBarText += monitoring_RefreshProgressBarText;
            _tuningMonitoringModel.StopMonitoring += monitoring_StopMonitoring;

            // "Square" matches InternalGeneratorFunctionType.Square.ToString(), which the
            // OscillationMode setter tests for. "Step" has no branch there and only raises
            // SignalTypeChanged.
            _oscillationModeValues = new ObservableCollection<string>
            {
                "Square",
                "Step"
            };

            _bIsStepEnabled = true;
            // The value is in native units. The step worker does not read it; it passes its own
            // literal target.
            _dTargetPosition = 2000;
            _bIsMotorDisabled = false;
        }
        //CONTROL
        #region Control PRO controls
        public bool IsProEnabled
        {
            get
            {
                return _bIsProEnabled;
            }
            set
            {
                _bIsProEnabled = value;
                OnPropertyChanged("IsProEnabled");
            }
        }
        public bool IsEnableMotorEnabled
        {
            get
            {
                return _bIsEnableMotorEnabled;
            }
            set
            {
                _bIsEnableMotorEnabled = value;
                OnPropertyChanged("IsEnableMotorEnabled");
            }
        }

        public TuningMonitoringModel TuningMonitoringModel
        {
            get
            {
                return _tuningMonitoringModel;
            }
            // Besides replacing the model, the setter raises notifications for
            // OscillationAmplitude and OscillationFrequency. When bound views re-read them, those
            // getters copy the axis limits onto the models.
            set
            {
                _tuningMonitoringModel = value;
                OnPropertyChanged("TuningMonitoringModel");
                OnPropertyChanged("OscillationAmplitude");
                OnPropertyChanged("OscillationFrequency");
            }
        }
        #endregion

        #region Motion Parameters
        public bool IsNativeUnitsEnabled
        {
            // The value is read from ConfigurationManager on every get and no change notification
            // exists for it, so views only see a new value when they re-read it.
            get
            {
                return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units"));
            }
        }
        public bool IsNativeUnitsDisabled
        {
            get
            {
                return !IsNativeUnitsEnabled;
            }
        }

        // Position control / Current Gain Scheduling

        public UInt32 PositionProportionalGain
        {
            // This group of raw-gain properties reads from ConfigHelperSync but writes into
            // ConfigHelper, then calls WriteParametersOfCategory for PositionLoop. The setters
            // raise no notification; RestoreToOriginalValues notifies these names explicitly.
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.ProportionalGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }
        public UInt32 PositionIntegralGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.IntegralGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public UInt32 PositionDerivativeGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.DerivativeGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public UInt32 PositionIntegralAWGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.IntegralAWGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public UInt32 PositionVelocityFFGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.VelocityFFGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public UInt32 PositionAccelerationFFGain
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.AccelerationFFGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        public UInt32 PositionIntegralLimit
        {
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.IntegralLimit;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
        }

        // Position control2

        #region regular access

        public double KpValue
        {
            // The raw proportional gain is fixed point, with 65536 standing for 1.0. For example,
            // a raw value of 163840 reads as 2.5.
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain / 65536.0;
            }
            set
            {
                // The slider position is (log2(value) + 8) / 19, so the slider runs from gain 2^-8
                // at 0 to gain 2^11 at 1. A value of 1.0 gives 8/19 ≈ 0.421. A value of 0 is
                // mapped straight to slider 0 instead of taking log(0).
                _kpSliderValue = value != 0 ? Math.Log(256 * value) / (19 * Math.Log(2)) : 0;
                // The cast truncates and does not round, unlike the Ki and Kd setters. For
                // example, 2.5 is stored as 163840.
                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = (UInt32)(65536 * value);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                // Both names are raised because this setter changed the slider field as well as
                // the gain.
                OnPropertyChanged("KpValue");
                OnPropertyChanged("KpSliderValue");
            }

        }

        public double KpSliderValue
        {
            get
            {
                return _kpSliderValue;
            }
            set
            {
                // This is the inverse of the mapping in KpValue: gain = 2^(19·s − 8). For example,
                // s = 0.5 gives 2^1.5 ≈ 2.8284, which is stored as 185363 after truncation. A
                // slider value of 0 gives gain 0, not 2^-8.
                _kpSliderValue = value;
		double tmpVal = (value != 0) ? (Math.Pow(2, value * 19 - 8)) : 0;
                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = (UInt32)(65536 * tmpVal);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                // Only KpValue is raised; the slider field was set directly from the incoming
                // value.
                OnPropertyChanged("KpValue");
            }
        }

        public double KiValue
        {
            get
            {
                // The raw integral gain is scaled by 65.536, not 65536. For example, a raw value
                // of 6554 reads as about 100.006.
                return _motionController.ConfigHelper.PositionLoopSettings.IntegralGain / 65.536;
            }
            set
            {
                // The slider uses the same logarithmic mapping as Kp, so one slider position gives
                // the same value for all three gains, even though each gain is stored with its own
                // scale.
                _kiSliderValue = value != 0 ? Math.Log(256 * value) / (19 * Math.Log(2)) : 0;
                // The value is rounded to the nearest raw unit. For example, 100 becomes
                // round(6553.6) = 6554.
                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = (UInt32)Math.Round(value * 65.536);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("KiValue");
                OnPropertyChanged("KiSliderValue");
            }

        }

        public double KiSliderValue
        {
            get
            {
                return _kiSliderValue;
            }
            set
            {
                _kiSliderValue = value;
		double tmpVal = (value != 0) ? (Math.Pow(2, value * 19 - 8)) : 0;
                // The value from the slider mapping is scaled by 65.536 and rounded, matching the
                // KiValue setter.
                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = (UInt32)Math.Round(65.536 * tmpVal);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("KiValue");
            }
        }

        public double KdValue
        {
            get
            {
                // The raw derivative gain is scaled by 65536 × 1000. For example, a raw value of
                // 655360 reads as 0.01.
                return _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain / (65536.0 * 1000.0);
            }
            set
            {
                _kdSliderValue = value != 0 ? Math.Log(256 * value) / (19 * Math.Log(2)) : 0;
                // Values above about 65.536 would exceed UInt32, so the product is clamped to
                // UInt32.MaxValue before the cast.
                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = (UInt32)Math.Min(Math.Round(value * (65536.0 * 1000.0)), UInt32.MaxValue);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("KdValue");
                OnPropertyChanged("KdSliderValue");
            }
        }

        public double KdSliderValue
        {
            get
            {
                return _kdSliderValue;
            }
            set
            {
                _kdSliderValue = value;
		double tmpVal = (value != 0) ? (Math.Pow(2, value * 19 - 8)) : 0;
                // Example: s = 8/19 gives 1.0 and is stored as 65,536,000. Above about s = 0.74 the
                // product exceeds the UInt32 range, so it is held at UInt32.MaxValue.
                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = (UInt32)Math.Min(Math.Round(65536.0 * 1000.0 * tmpVal), UInt32.MaxValue);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("KdValue");
            }
        }

        public double IntegralLimit
        {
            get
            {
                // The raw limit is multiplied by 32.768 on read. For example, a raw value of 1000
                // reads as 32768.
                return _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit / 1000.0 * 32768.0;
            }
            set
            {
                // This is the inverse scale, rounded, so only multiples of 32.768 survive a round
                // trip. For example, 100 is stored as round(3.05) = 3 and reads back as 98.304.
                _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = (UInt32)Math.Round(value * 1000.0 / 32768.0);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));

                OnPropertyChanged("IntegralLimit");
            }
        }

        public double IntegralAntiWindup
        {
            get
            {
                // The anti-windup gain is passed through unscaled.
                return _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain;
            }
            set
            {
                // The cast drops any fraction. For example, 2.9 is stored as 2.
                _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = (UInt32)value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("IntegralAntiWindup");
            }
        }

        public double AccFeedForward
        {
            get
            {
                // The acceleration feed-forward uses the same 65536-per-unit fixed point as Kp,
                // but the setter rounds. For example, 0.5 is stored as 32768.
                return _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain / 65536.0;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = (UInt32)Math.Round(value * 65536.0);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("AccFeedForward");
            }
        }

        public double VelFeedForward
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain / 65536.0;
            }
            set
            {
                // The velocity feed-forward uses the same 65536-per-unit scale, rounded. For
                // example, 0.25 is stored as 16384.
                _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain = (UInt32)Math.Round(value * 65536.0);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("VelFeedForward");
            }
        }
        #endregion

        //    Position Profiler limits
        public double Velocity
        {
            get
            {
                // The getter returns the last value set through this property in user units, not a
                // value read from the drive. It stays 0 until it is first set.
                return _velocity;
            }
            set
            {
                _velocity = value;
                // The value is converted to drive units before it is stored, and the whole
                // Profiler category is then written.
                _motionController.ConfigHelper.ProfilerSettings.ProfileVelocity = _motionController.UnitsConverter.GetVelocityDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(MCManager.Models.Category.Profiler,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(MCManager.Models.Category.Profiler, _motionController));
                OnPropertyChanged("Velocity");
            }
        }
        public double Acceleration
        {
            get
            {
                return _acceleration;
            }
            set
            {
                // The user value is cached in the field like Velocity's; the drive-unit value goes
                // into ProfileAcceleration.
                _acceleration = value;
                _motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration = _motionController.UnitsConverter.GetAccelerationDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(MCManager.Models.Category.Profiler,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(MCManager.Models.Category.Profiler, _motionController));
                OnPropertyChanged("Acceleration");
            }
        }

        public double Deceleration
        {
            get
            {
                // Unlike Velocity and Acceleration, the value is read back from ConfigHelper and
                // converted to user units on every get. The setter raises no notification.
                return _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration);
            }
            set
            {
                _motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration = _motionController.UnitsConverter.GetAccelerationDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.Profiler,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Profiler, _motionController));
            }
        }


        public string VelocityUnits
        {
            get
            {
                // The unit labels come from the UnitsConverter on every get and have no change
                // notification.
                return _motionController.UnitsConverter.VelocityUnit;
            }
        }

        public string AccelerationUnits
        {
            get
            {
                return _motionController.UnitsConverter.AccelerationUnit;
            }
        }

        public string DecelerationUnits
        {
            get
            {
                // Deceleration shares the acceleration unit label.
                return _motionController.UnitsConverter.AccelerationUnit;
            }
        }

        public string PositionUnits
        {
            get
            {
                return _motionController.UnitsConverter.PositionUnit;
            }
        }
        #endregion

        #region Scope

        public ObservableCollection<string> OscillationModeValues
        {
            get
            {
                return _oscillationModeValues;
            }
        }

        public string OscillationMode
        {
            get
            {
                return _oscillationMode;
            }
            set
            {
                // Only the Square mode writes a generator function type to the drive. Any other
                // string leaves ISignalFunctionType as it was and is only stored and announced.
                if (value == InternalGeneratorFunctionType.Square.ToString())
                {

                    _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType = InternalGeneratorFunctionType.Square;
                    CategoryHelper.WriteParametersOfCategory(Category.CommandSource,
                                                       _motionController,
                                                       false,
                                                       false,
                                                       true,
                                                       CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                }

                // The event fires before _oscillationMode changes, so a handler that reads
                // OscillationMode sees the previous mode.
                SignalTypeChanged(value);

                _oscillationMode = value;
                OnPropertyChanged("OscillationMode");

            }
        }

        public double OscillationAmplitude
        {
            // Reading the amplitude also sets the Y range of both charts to four times the
            // amplitude held in ConfigHelper, converted to user units. For example, an amplitude
            // of 1000 gives a MaxY of 4000. The returned value is the cached field, not the drive
            // value.
            get
            {
                //units in counts
                _tuningMonitoringModel.MaxY = _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.SourcesSettings.ISignalAmplitude) * 4.0;
                _tuningScopeModel.MaxY = _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.SourcesSettings.ISignalAmplitude) * 4.0;
                return _oscillationAmplitude;
            }
            set
            {
                _oscillationAmplitude = value;
                // The user value is converted to drive units, stored as ISignalAmplitude, and the
                // CommandSource category is written.
                _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude = _motionController.UnitsConverter.GetPositionDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.CommandSource,
                                           _motionController,
                                           false,
                                           false,
                                           true,
                                           CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationAmplitude");
            }
        }

        public double OscillationFrequency
        {
            // Reading the frequency also sizes both charts to two periods: the monitoring MaxX in
            // milliseconds and the scope Duration in seconds. At 0.5 Hz these are 4000 and 4.
            get
            {
                //Period is in ms
                _tuningMonitoringModel.MaxX = (1 / _oscillationFrequency) * 1000 * 2;
                _tuningScopeModel.Duration = (1 / _oscillationFrequency) * 2;
                return _oscillationFrequency;
            }
            set
            {
                _oscillationFrequency = value;
                // The frequency is stored without unit conversion, and the CommandSource category
                // is written.
                _motionController.ConfigHelper.SourcesSettings.ISignalFrequencyReal = value;
                CategoryHelper.WriteParametersOfCategory(Category.CommandSource,
                                                       _motionController,
                                                       false,
                                                       false,
                                                       true,
                                                       CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationFrequency");
            }
        }

        #endregion

        #region Actuator
        public double ProgressBarValue
        {
            get
            {
                return _progressBarValue;
            }
            set
            {
                _progressBarValue = value;
                OnPropertyChanged("ProgressBarValue");
            }
        }

        public string ProgressBarText
        {
            get
            {
                return _progressBarText;
            }
            set
            {
                _progressBarText = value;
                OnPropertyChanged("ProgressBarText");
            }
        }

        /// <summary>
        /// Returns the same converter label as PositionUnits. TargetPosition and PositionIncrement
        /// pass it to the unit conversion calls.
        /// </summary>
        public string PositionUnit => _motionController.UnitsConverter.PositionUnit;

        public double TargetPosition
        {
            get
            {
                // The stored native value is converted with the current unit on each read, so
                // after a unit change the same target shows in the new unit.
                return _motionController.UnitsConverter.positionNativeToUser(_dTargetPosition,PositionUnit);
            }
            set
            {
                // The user value is converted to native units with the current unit before it is
                // stored.
                _dTargetPosition = _motionController.UnitsConverter.positionUserToNative(value, PositionUnit);
                OnPropertyChanged("TargetPosition");
            }
        }

        public double PositionIncrement
        {
            get
            {
                return _motionController.UnitsConverter.positionNativeToUser(_dPositionIncrement,PositionUnit);
            }
            set
            {
                _dPositionIncrement = _motionController.UnitsConverter.positionUserToNative(value,PositionUnit);
                OnPropertyChanged("PositionIncrement");
            }
        }

        public double PositionTurns
        {
            get
            {
                // Turns are stored and returned as entered, with no unit conversion.
                return _dPositionTurns;
            }
            set
            {
                _dPositionTurns = value;              
                OnPropertyChanged("PositionTurns");
            }
        }

        public bool AdditionalPositionParametetersExpanded
        {
            get
            {
                return _isAdditionalPositionParametetersExpanded;
            }
            set
            {
                _isAdditionalPositionParametetersExpanded = value;
                OnPropertyChanged("AdditionalPositionParametetersExpanded");
            }
        }
        /// <summary>
        /// It is private but still raises change notifications. It is set by both stop paths and
        /// cleared by monitoring_RefreshProgressBarText.
        /// </summary>
        private bool IsMotorDisabled
        {
            get
            {
                return _bIsMotorDisabled;
            }
            set
            {
                _bIsMotorDisabled = value;
                OnPropertyChanged("IsMotorDisabled");
            }
        }
        #region Step
        /// <summary>
        /// Cleared by OnDoStep and set again by WorkerProfilePositionWorkCompleted, so the Step
        /// button stays disabled while a step runs.
        /// </summary>
        public bool IsStepEnabled
        {
            get
            {
                return _bIsStepEnabled;
            }
            set
            {
                _bIsStepEnabled = value;
                OnPropertyChanged("IsStepEnabled");
            }
        }

        #endregion
        #endregion

        #region Chart Type

        public TuningScopeModel TuningScopeModel
        {
            set
            {
                _tuningScopeModel = value;
                OnPropertyChanged("TuningScopeModel");
            }
            get
            {
                return _tuningScopeModel;
            }
        }

        public ObservableCollection<string> ChartTypes
        {
            set
            {
                _chartTypes = value;
                OnPropertyChanged("ChartTypes");
            }
            get
            {
                return _chartTypes;
            }
        }

        /// <summary>
        /// Any value other than "Scope" selects the monitoring chart.
        /// </summary>
        public string ChartType
        {
            set
            {
                _chartType = value;
                if (_chartType == "Scope")
                {
                    IsScopeSelected = true;
                }
                else
                {
                    IsScopeSelected = false;
                }
                OnPropertyChanged("ChartType");
            }
            get
            {
                return _chartType;
            }
        }

        /// <summary>
        /// Selects which chart worker the enable, disable and completion paths start or cancel. The
        /// value is read at each of those points, not fixed when a run starts.
        /// </summary>
        public bool IsScopeSelected
        {
            set
            {
                _bIsScopeSelected = value;
                OnPropertyChanged("IsScopeSelected");
            }
            get
            {
                return _bIsScopeSelected;
            }
        }

        #endregion
        #region Status Word

        /// <summary>
        /// Runs on the controller's event thread for every reported change of object 0x6041. Only
        /// the low 16 bits of i64Data are kept, and the other arguments are ignored.
        /// </summary>
        private void StatusWordDelegate(byte u8ID, uint u32Index, byte u8SubIndex, uint dwObjSize, Int64 i64Data, bool isReadOperation)
        {
            try
            {
                UInt16 u16StatusWord = (UInt16)i64Data;

                _u16StatusWord = u16StatusWord;


            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Puts the seven position-loop values captured by the constructor back into ConfigHelper
        /// and notifies every binding that shows them.
        /// </summary>
        public void RestoreToOriginalValues()
        {
            //Back to initial values
            _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = _kpInitial;
            // No write call follows these direct assignments. The Kp, Ki and Kd self-assignments
            // below are what invoke WriteParametersOfCategory for PositionLoop after the restore.
            _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = _kiInitial;
            _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = _kdInitial;
            _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = _IntegralLimitInitial;
            _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = _IntegralAntiWindupInitial;
            _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = _AccFeedForwardInitial;
            _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain = _VelFeedForwardInitial;

            // Besides writing the category, the self-assignments recompute the three slider
            // positions from the restored raw gains.
            KpValue = KpValue;
            KiValue = KiValue;
            KdValue = KdValue;

            // The value setters already raised their own names. The raw Position* properties and
            // the four settings that were not self-assigned only refresh through these explicit
            // calls.
            OnPropertyChanged("KpValue");
            OnPropertyChanged("KiValue");
            OnPropertyChanged("KdValue");
            OnPropertyChanged("IntegralLimit");
            OnPropertyChanged("IntegralAntiWindup");
            OnPropertyChanged("AccFeedForward");
            OnPropertyChanged("VelFeedForward");
            OnPropertyChanged("PositionProportionalGain");
            OnPropertyChanged("PositionIntegralGain");
            OnPropertyChanged("PositionDerivativeGain");
            OnPropertyChanged("PositionIntegralLimit");
            OnPropertyChanged("PositionIntegralAWGain");
            OnPropertyChanged("PositionAccelerationFFGain");
            OnPropertyChanged("PositionVelocityFFGain");

        }

        

        #region BACKGROUND WORKER

        #region FINE TUNING

        /// <summary>
        /// Runs on a worker thread. Setup is pushed to the UI thread, then the worker enables the
        /// stage and waits on the status word until it changes or the worker is cancelled, and
        /// finally tries to step the drive back to switched on.
        /// </summary>
        private void WorkerFineTuningDoWork(object sender, DoWorkEventArgs e)
        {
            // The worker is needed to check CancellationPending in the polling loop.
            var worker = sender as BackgroundWorker;
            try
            {
                // Invoke waits, so the mode, source and interpolation writes below run on the UI
                // thread before the worker requests ENABLE_OPERATION. The order inside this block
                // is: operation mode first, then command source, then interpolation period, then
                // reading the position that the monitoring start value is taken from.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        _motionController.ConfigHelper.MotionSettings.OperationMode = OperationMode.CyclicSyncPosition;
                        CategoryHelper.WriteParametersOfCategory(Category.Motion,
                                                                  _motionController,
                                                                  false,
                                                                  false,
                                                                  true,
                                                                  CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                        // This write passes true as the fourth argument, unlike the other category
                        // writes in the class, and is followed by a dictionary update for the same
                        // category.
                        _motionController.ConfigHelper.SourcesSettings.CommandSource = CommandSources.InternalGenerator;
                        CategoryHelper.WriteParametersOfCategory(MCManager.Models.Category.CommandSource,
                                                   _motionController,
                                                   false,
                                                   true,
                                                   true,
                                                   CategoryHelper.GetMotionFriendlyCategoryInfo(MCManager.Models.Category.CommandSource, _motionController));

                        CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.CommandSource, _motionController);

                        //set Interpolation Time Period = 1 ms
                        _motionController.ConfigHelper.MotionSettings.InterpolationPeriod = 1;
                        // InterpolationPeriod of 1 and InterpolationPeriodIndex of 0.001 are set
                        // together before the Motion category is written.
                        _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex = 0.001m;
                        CategoryHelper.WriteParametersOfCategory(Category.Motion,
                                                           _motionController,
                                                           false,
                                                           false,
                                                           true,
                                                           CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                        // If the object is missing or the read throws, dCurrentPosition stays 0.
                        // Both charts then start at 0, and 0 is also written into 0x2C55 sub 0x03.
                        MCObject o = _motionController.getObjectByIndex("0x6064", "0x0");
                        double dCurrentPosition = 0;

                        if (o != null)
                        {
                            try
                            {
                                o = _motionController.readMCObjectFromNetwork(o);
                                dCurrentPosition = DataConverter.getNumericValue32(o.Value);

                                OnPropertyChanged("ActualPosition");
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        // Both charts get the current position in user units as their starting Y
                        // value.
                        _tuningMonitoringModel.InitialY = _motionController.UnitsConverter.GetPositionUserValue(dCurrentPosition);
                        _tuningScopeModel.InitialY = _motionController.UnitsConverter.GetPositionUserValue(dCurrentPosition);
                   
                        // Sub 0x01 receives 0x2 here, and every stop path writes 0x1 back to it.
                        // Sub 0x02 receives the same 0x6062 index given to the chart models. Sub
                        // 0x03 receives the position just read, formatted with double.ToString.
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x2");
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x02", "0x6062");
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x03", dCurrentPosition.ToString());

                        // The duration is 2.3 times two periods. At 0.5 Hz that is 2 × 2 × 2.3 =
                        // 9.2.
                        double dProgressBarDuration = (1 / OscillationFrequency) * 2 * 2.3;
                        _tuningMonitoringModel.ProgressBarDuration = dProgressBarDuration;

                        //start Monitoring
                        _tuningMonitoringModel.AutoRearmEnabled = true;
                        // Auto rearm is on and step monitoring is off here. The step worker sets
                        // both the other way round.
                        _tuningMonitoringModel.IsStepMonitoring = false;


                        // Only the monitoring worker starts here. The scope worker is started by
                        // OnEnableMotor on the UI thread.
                        if (!IsScopeSelected)
                        {
                            if (!_tuningMonitoringModel.Worker.IsBusy)
                            {
                                _tuningMonitoringModel.Worker.RunWorkerAsync();
                            }
                            else
                            {
                                MCManagerClass.ShowError("Monitoring is not able to run, please try again.");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MCManagerClass.ShowError("Monitoring is not able to run, please try again.");
                    }
                }));

                //Enter power stage state
                try
                {
                    // Failures here are swallowed. The polling loop below then decides from the
                    // status word whether the stage is on; it is read from the drive here, so the
                    // loop starts from the state the enable reached.
                    _motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);
                    _u16StatusWord = DataConverter.getNumericValueU16(_motionController.readMCObjectFromNetwork("0x6041", "0x00").Value);
                }
                catch (Exception ex)
                {
                }


                // This is the masked status-word pattern the loop below keeps waiting on.
                UInt16 command = 0x27;

                // Polls every 150 ms while the status word, masked with 0x6F, still equals 0x27,
                // and stops as soon as any other pattern arrives or cancel is requested. After the
                // read above the value is refreshed by StatusWordDelegate on the event thread.
                while (!worker.CancellationPending && (_u16StatusWord & 0x6F) == command)
                {
                    Thread.Sleep(PROFILE_POSITION_POLLING_ms);
                }

                //change status to DISABLE OPERATION is FAULT REACTION ACTIVE not exit, or SWITCH ON DISABLED does not exist

                if (Statusbar.Instance.DriveStatus != StateMachine.FaultReactionActive && Statusbar.Instance.DriveStatus != StateMachine.Fault)
                {
                    // The drive is asked to go back to switched on only when the status bar shows
                    // neither a fault nor a fault reaction in progress. Errors from the request
                    // are ignored.
                    try
                    {
                        _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchedOn, false);
                    }
                    catch (Exception ex)
                    {
                    }
                }

                // Cancel is set even when the loop ended on its own, so the completed event always
                // reports Cancelled for a run that reaches this line.
                e.Cancel = true;

            }
            catch (Exception th)
            {
                // Errors are only shown while the connection is up. BeginInvoke is used because
                // this code runs on the worker thread.
                if (!_motionController.ConnectionLost)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                   new Action(() =>
                   {
                       MCManagerClass.ShowError(th.Message);
                   })); ;
                }
            }

        }
        /// <summary>
        /// Runs through Dispatcher.Invoke because the flags and models touched here are bound to
        /// the view. If monitoring is not Idle, it stops the monitoring worker and
        /// timer and makes the same 0x2C55 sub 0x01 write that monitoring_StopMonitoring makes, so
        /// both stop paths leave the drive alike.
        /// </summary>
        private void _bWorkerFineTuningCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {

                if (!IsScopeSelected)
                {
                    if (!_tuningMonitoringModel._monitoring.State.Equals(EMonitoringStateManaged.Idle))
                    {
                        _tuningMonitoringModel.Worker.CancelAsync();
                        _tuningMonitoringModel.ProgressBarTimer.Stop();
                        IsEnableMotorEnabled = true;
                        try
                        {
                            _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                        }
                        catch (Exception ex)
                        {
                        }
                        ProgressBarValue = 0;
                    }
                    // The monitoring model is marked motor-disabled whether or not monitoring was
                    // still running.
                    _tuningMonitoringModel.MotorDisabled = true;

                }

                else
                {
                    // In scope mode the scope worker is cancelled unconditionally, and the same
                    // 0x2C55 sub 0x01 write is made.
                    TuningScopeModel.Worker.CancelAsync();
                    IsEnableMotorEnabled = true;
                    try
                    {
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                    }
                    catch (Exception ex)
                    {
                    }
                }

                // These flags are reset on both branches. IsMotorDisabled makes the next progress
                // text update blank, and drive information polling in the status bar is turned
                // back on.
                IsMotorDisabled = true;
                TuningScopeModel.IsAnnotationsEnabled = true;
                Statusbar.Instance.CanPoolDriveInformation = true;
            }));
        }
        #endregion

        #region PROFILE POSITION

        /// <summary>
        /// Runs on a worker thread. The category writes here are not dispatched to the UI thread,
        /// unlike those in WorkerFineTuningDoWork.
        /// </summary>
        private void WorkerProfilePositionDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The command source is switched to Network before enabling, so the target set
                // below does not compete with the internal generator used by fine tuning.
                _motionController.ConfigHelper.SourcesSettings.CommandSource = CommandSources.Network;
                CategoryHelper.WriteParametersOfCategory(Category.CommandSource,
                                       _motionController,
                                       false,
                                       true,
                                       true,
                                       CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.CommandSource, _motionController);

                //new setpoint
                _motionController.getObjectByIndex("0x6040", "0x00");
                //change setpoint
                _motionController.getObjectByIndex("0x607A", "0x00");

                // The stage is enabled before the chart is armed and the target is set.
                _motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);
                

                if (!IsScopeSelected)
                {
                    // Both chart paths set MaxX to 100 and write 0x1 into 0x2C55 sub 0x01. Only
                    // the monitoring path also starts a worker, with auto rearm off and step
                    // monitoring on.
                    _tuningMonitoringModel.MaxX = 100;
                    _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                    _tuningMonitoringModel.AutoRearmEnabled = false;
                    _tuningMonitoringModel.IsStepMonitoring = true;
                    if (!_tuningMonitoringModel.Worker.IsBusy)
                    {
                        _tuningMonitoringModel.Worker.RunWorkerAsync();
                    }
                }
                else
                {
                    _tuningScopeModel.MaxX = 100;
                    _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                }

                // The 200 ms pause separates arming the chart from the move. The target passed
                // next is the literal 2000, and neither TargetPosition nor _dTargetPosition is
                // read here.
                Thread.Sleep(200);

                //move +2000 counts
                _motionController.Node.MotionController.SetTargetPosition(2000, true, true);
                // Keeps the worker alive 300 ms after the target is set. The completed handler
                // switches the stage off as soon as DoWork returns, so this is the time the move
                // gets while the stage is enabled.
                Thread.Sleep(300);
               
                

            }

            catch (Exception th)
            {
                // As in the fine tuning worker, errors are shown only while the connection is up,
                // through BeginInvoke.
                if (!_motionController.ConnectionLost)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                     new Action(() =>
                     {
                         MCManagerClass.ShowError(th.Message);
                     }));
                }
            }
        }
        private void WorkerProfilePositionWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // The Step button is re-enabled before the disable is attempted, so it comes back
                // even if the disable throws.
                IsStepEnabled = true;

                // Runs on the UI thread after every step, including one that failed, so the power
                // stage is always disabled and the Step button re-enabled. A lost connection makes
                // the disable throw; the error is shown instead.
                try
                {
                    _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchedOn, true);
                }
                catch (Exception ex)
                {
                    MCManagerClass.ShowError(_motionController, ex.Message);
                }
                
            }));
        }

        #endregion

        #endregion

        #endregion

        #region COMMANDS

        #region enable motor

        public ICommand EnableMotorCommand { get; set; }
        /// <summary>
        /// Prepares the signal generator and starts the enable sequence. A second call while the
        /// fine tuning worker is busy does not start it again.
        /// </summary>
        public void OnEnableMotor(object arg)
        {
            // Only ConfigHelper is changed here. The fine tuning worker writes the CommandSource
            // category to the drive.
            _motionController.ConfigHelper.SourcesSettings.CommandSource = CommandSources.InternalGenerator;
            //update oscillation values
            OscillationAmplitude = _oscillationAmplitude;
            OscillationFrequency = _oscillationFrequency;
            OscillationMode = _oscillationMode;

            // The Enable button stays disabled until a stop path sets IsEnableMotorEnabled again.
            IsEnableMotorEnabled = false;
            IsMotorDisabled = false;
            ProgressBarValue = 0;
            TuningScopeModel.IsAnnotationsEnabled = false;

            if (!_bWorkerFineTuning.IsBusy)
            {
                _bWorkerFineTuning.RunWorkerAsync();
            }

            // In scope mode the scope worker runs next to the fine tuning worker. In monitoring
            // mode the fine tuning worker starts monitoring itself.
            if (IsScopeSelected)
            {
                if (!TuningScopeModel.Worker.IsBusy)
                {
                    TuningScopeModel.Worker.RunWorkerAsync();
                }
            }
        }

        #endregion
        #region disable motor

        public ICommand DisableMotorCommand { get; set; }
        /// <summary>
        /// Requests a stop of the enable sequence and the chart worker. Cancellation only sets
        /// CancellationPending, so the polling loop notices within about one 150 ms sleep, and
        /// _bWorkerFineTuningCompleted then does the drive-side cleanup.
        /// </summary>
        public void OnDisableMotor(object arg)
        {
            ProgressBarValue = 0;
            ProgressBarText = "";
            IsMotorDisabled = true;
            _tuningMonitoringModel.ProgressBarTimer.Stop();
            // If the worker is idle, nothing will call the completed handler, so the Enable button
            // is re-enabled here instead.
            if (_bWorkerFineTuning.IsBusy)
            {
                _bWorkerFineTuning.CancelAsync();
            }
            else
            {
                IsEnableMotorEnabled = true;
            }

            // The chart worker cancelled is the one for the current chart type, checked at the
            // time of the click.
            if (!IsScopeSelected)
            {
                _tuningMonitoringModel.ProgressBarTimer.Stop();
                if (_tuningMonitoringModel.Worker.WorkerSupportsCancellation)
                {
                    _tuningMonitoringModel.Worker.CancelAsync();
                }
                else
                {
                    IsEnableMotorEnabled = true;
                }
            }
            else
            {
                if (TuningScopeModel.Worker.WorkerSupportsCancellation)
                {
                    TuningScopeModel.Worker.CancelAsync();
                }
                else
                {
                    IsEnableMotorEnabled = true;
                }
            }

            // Set unconditionally, so the Enable button returns right away whatever the branches
            // above did.
            IsEnableMotorEnabled = true;

        }
        #endregion
        #region step

        public ICommand DoStepCommand { get; set; }
        /// <summary>
        /// Switches the drive to profile position on the UI thread and then starts the step worker.
        /// </summary>
        public void OnDoStep(object arg)
        {

            // Disabled before the busy check. If a step is still running, the button stays off
            // until that step's completed handler re-enables it.
            IsStepEnabled = false;

            if (!_bWorkerProfilePosition.IsBusy)
            {
                // The operation mode is written before the worker starts, so the worker's enable
                // and target calls run in profile position mode.
                _motionController.ConfigHelper.MotionSettings.OperationMode = OperationMode.ProfilePosition;
                CategoryHelper.WriteParametersOfCategory(Category.Motion,
                                                          _motionController,
                                                          false,
                                                          false,
                                                          true,
                                                          CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));
                _bWorkerProfilePosition.RunWorkerAsync();
            }
        }
        #endregion
        #endregion

        #region OTHER METHODS

        /// <summary>
        /// Called first in the constructor, before the controller is fetched, so these defaults do
        /// not depend on the drive.
        /// </summary>
        void InitializeVariables()
        {
            _dPositionIncrement = DEFAULT_POSITION_INCREMENT;
            _dPositionTurns = DEFAULT_POSITION_TURNS;
            _isAdditionalPositionParametetersExpanded = false;
        }

        #region EVENT HANDLERS
        /// <summary>
        /// Mirrors the monitoring model's progress value into the bound property.
        /// </summary>
        private void monitoring_RefreshProgressBar(double value)
        {
            ProgressBarValue = value;
        }

        /// <summary>
        /// The passed value is ignored; the bar is always reset to 0.
        /// </summary>
        private void monitoring_ResetProgressBar(double value)
        {
            ProgressBarValue = 0;
        }

        private void monitoring_RefreshProgressBarText(string value)
        {

            // The first text update after a stop is discarded and the flag cleared, so stale text
            // from the run that just ended is not shown.
            if (IsMotorDisabled)
            {
                ProgressBarText = "";
                IsMotorDisabled = false;
            }
            else
            {
                ProgressBarText = value;
            }

        }
        /// <summary>
        /// Called when the monitoring model ends a run by itself. It makes the same 0x2C55 sub 0x01
        /// write as the completed handler and ignores any error from it.
        /// </summary>
        private void monitoring_StopMonitoring()
        {
            _tuningMonitoringModel.Worker.CancelAsync();
            _tuningMonitoringModel.ProgressBarTimer.Stop();
            IsEnableMotorEnabled = true;
            try
            {
                _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
            }
            catch (Exception ex)
            {
            }
            ProgressBarValue = 0;
        }
        #endregion

        #region LOAD METHODS

        public void Load() 
        { 
        }

        #endregion



        #region UNLOAD METHODS
        /// <summary>
        /// Only the fine tuning worker is cancelled. Its completed handler still runs afterwards on
        /// the dispatcher and performs the usual stop writes.
        /// </summary>
        public void Unload()
        {
            try
            {
                if (_bWorkerFineTuning.IsBusy)
                {
                    _bWorkerFineTuning.CancelAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Signature of SignalTypeChanged; the argument is the new oscillation mode string.
        /// </summary>
        public delegate void SignalTypeHandler(string value);
        #endregion
    }
}
