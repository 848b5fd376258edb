/*
 * Backs a WPF screen for tuning a drive's velocity control loop in sensorless mode, exposing
 * velocity-loop and position-loop gains, profile acceleration and an internal oscillation
 * generator as bindable properties whose setters write the controller configuration and send that
 * category to the drive. The Enable command runs a background worker that configures the drive for
 * cyclic synchronous velocity with a network command source, switches it on, holds the target
 * velocity while watching the status word, and then switches it off. While that runs, either a
 * monitoring model or a scope model plots velocity, chosen by IsScopeSelected. The Step command
 * sets profile position mode and runs a second worker that issues one target position move.
 * Completion handlers run on the UI thread to cancel the plotting worker, re-enable buttons and
 * switch the drive off. RestoreToOriginalValues writes back gains captured at construction.
 */
using MCLIB_NET;
using MCManager.Models;
using MCManager.Models.Enums;
using MCTools.Models;
using MCTools.Models.Sensorless;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels.SensorlessViewModels.Velocity
{
    /// <summary>
    /// View model for the sensorless velocity fine-tuning screen. It raises property changes
    /// through ViewModelBase and holds one MotionController for its whole lifetime, looked up once
    /// in the constructor.
    /// </summary>
    class VelocityFineSensorlessViewModel : ViewModelBase
    {
        /// <summary>
        /// The drive that was named in the status bar when this instance was built. Every property
        /// and worker reads and writes through it, so a different drive needs a new instance.
        /// </summary>
        private MCManager.Models.MotionController _motionController;

        /// <summary>
        /// Monitoring channel for object 0x606C. Its Register is handed to the monitoring model as
        /// the first plotted signal.
        /// </summary>
        public MCTools.Models.Sensorless.SensorlessMonitoringRegisterChannel ChannelVelocityActual
        {
            get;
            set;
        }

        /// <summary>
        /// Monitoring channel for object 0x606B. Its Register is passed to the monitoring model as
        /// the second plotted signal.
        /// </summary>
        public MCTools.Models.Sensorless.SensorlessMonitoringRegisterChannel ChannelVelocityDemand
        {
            get;
            set;
        }

        private const int PROFILE_VELOCITY_POLLING_ms = 150;
        /// <summary>
        /// Pause, in milliseconds, between status word checks in WorkerFineTuningDoWork's wait
        /// loop.
        /// </summary>
        private const int ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME = 150;
        const double DEFAULT_VELOCITY_INCREMENT = 10.0;
        /// <summary>
        /// Equal to 1 &lt;&lt; 10. BIT_11_MASK and BIT_13_MASK are 1 &lt;&lt; 11 and 1 &lt;&lt; 13.
        /// </summary>
        private const long BIT_10_MASK = 1024;
        private const long BIT_11_MASK = 2048;
        private const long BIT_13_MASK = 8192;

        #region Fine Tuning Variables

        /// <summary>
        /// Runs WorkerFineTuningDoWork for the Enable command. Cancelling it ends the status word
        /// wait loop inside that method.
        /// </summary>
        BackgroundWorker _bWorkerFineTuning;
        /// <summary>
        /// Runs WorkerProfilePositionDoWork for the Step command. Its completion handler re-enables
        /// the Step button and switches the drive off.
        /// </summary>
        BackgroundWorker _bWorkerProfilePosition;
        private bool _bIsProEnabled;
        private MCTools.Models.Sensorless.SensorlessMonitoringModel _sensorlessMonitoringModel;
        /// <summary>
        /// Object 0x60FF, fetched in the constructor. TargetVelocity and the fine-tuning worker set
        /// its Value and write it to the network.
        /// </summary>
        private MCManager.Models.MCObject _targetVelocityObject;
        /// <summary>
        /// Target velocity in user units, as last set through TargetVelocity or by the constructor
        /// default of half the maximum motor speed.
        /// </summary>
        private double _targetVelocityValue;
        private bool _bIsEnableMotorEnabled;
        /// <summary>
        /// _kpSliderValue, _kiSliderValue and _kdSliderValue hold logarithmic slider positions.
        /// Only the scaled gain setters update them, so a register changed through the raw uint
        /// properties leaves its slider as it was until the scaled gain is reassigned.
        /// </summary>
        private double _kpSliderValue;
        private double _kiSliderValue;
        private double _kdSliderValue;
        /// <summary>
        /// Cached amplitude and frequency in user units. OnEnableMotor reapplies both to the drive
        /// before it starts a run.
        /// </summary>
        private double _oscillationAmplitude;
        private double _oscillationFrequency;
        private double _progressBarValue;
        private string _progressBarText;
        private double _progressBarLastValue;
        /// <summary>
        /// Latest status word. StatusWordDelegate writes it and the fine-tuning worker thread polls
        /// it. It stays 0 if object 0x6041 was not found at construction.
        /// </summary>
        private ushort _u16StatusWord;
        /// <summary>
        /// Holds the delegate instance that was registered for status word events.
        /// </summary>
        private INode.NodeEventHandlerDelegate _statusEvHandler;
        private bool _bIsMotorEnabled;
        /// <summary>
        /// Velocity-loop gains captured in the constructor. RestoreToOriginalValues writes them
        /// back when the position loop is not used.
        /// </summary>
        private uint _kpInitial;
        private uint _kiInitial;
        private uint _kdInitial;
        private uint _IntegralAntiWindupInitial;
        private uint _AccFeedForwardInitial;
        private uint _IntegralLimitInitial;
        /// <summary>
        /// Matching snapshot of the position-loop gains, restored when IsPositionLoopUsed is true.
        /// </summary>
        private uint _kpPositionInitial;
        private uint _kiPositionInitial;
        private uint _kdPositionInitial;
        private uint _IntegralAntiWindupPositionInitial;
        private uint _AccFeedForwardPositionInitial;
        private uint _IntegralLimitPositionInitial;
        /// <summary>
        /// Profiler settings read once in the constructor to seed Acceleration and Deceleration.
        /// </summary>
        private MCManager.Models.SettingsProfiler _profiler;
        private ObservableCollection<MCTools.Models.Sensorless.ISensorlessMonitoringChannel> _channels;
        private double _kpSliderPositionValue;
        private double _kiSliderPositionValue;
        private double _kdSliderPositionValue;
        /// <summary>
        /// Raised by the OscillationMode setter with the new mode string, before the backing field
        /// changes.
        /// </summary>
        public delegate void SignalTypeHandler(string value);
        public event SignalTypeHandler SignalTypeChanged;
        #endregion


        #region Fine Tuning

        /// <summary>
        /// Builds the view model for the drive named in the status bar. Order matters here. Both
        /// chart models must exist before OscillationAmplitude is read back, because its getter
        /// writes axis limits into them. The self-assignments of the gains and the amplitude push
        /// the current values back to the drive and set the slider fields.
        /// </summary>
        public VelocityFineSensorlessViewModel()
        {
            _motionController = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(MCManager.Models.Statusbar.Instance.DriveName);

            _profiler = _motionController.ConfigHelper.ProfilerSettings;

            _bWorkerFineTuning = new BackgroundWorker();
            _bWorkerFineTuning.DoWork += WorkerFineTuningDoWork;
            _bWorkerFineTuning.WorkerSupportsCancellation = true;
            _bWorkerFineTuning.RunWorkerCompleted += _bWorkerFineTuningCompleted;

            _bWorkerProfilePosition = new BackgroundWorker();
            _bWorkerProfilePosition.DoWork += WorkerProfilePositionDoWork;
            _bWorkerProfilePosition.WorkerSupportsCancellation = true;
            _bWorkerProfilePosition.RunWorkerCompleted += WorkerProfilePositionWorkCompleted;

            _channels = new ObservableCollection<MCTools.Models.Sensorless.ISensorlessMonitoringChannel>();

            // Both channels share one brush and one default Color instance.
            SolidColorBrush brush = new SolidColorBrush();
            Color color = new Color();
            ChannelVelocityActual = new MCTools.Models.Sensorless.SensorlessMonitoringRegisterChannel(brush, color, "Velocity Actual", "0x606C", "1 rpm", "0");
            ChannelVelocityDemand = new MCTools.Models.Sensorless.SensorlessMonitoringRegisterChannel(brush, color, "Velocity Demand", "0x606B", "1 rpm", "0");
            _channels.Add(ChannelVelocityActual);
            _channels.Add(ChannelVelocityDemand);

            // Assigning through the property raises change notifications for the model and for
            // both oscillation properties.
            SensorlessMonitoringModel = new SensorlessMonitoringModel(_motionController, ChannelVelocityActual.Register, ChannelVelocityDemand.Register, "", RegisterType.Velocity, "0x0", "0x0", 0);

            // The scope model watches objects 0x606C and 0x60FF. It must be assigned before the
            // OscillationAmplitude self-assignment below, because that runs the getter, which sets
            // MaxY on it.
            _sensorlessScopeModel = new SensorlessScopeModel(_motionController, "0x606C", "0x60FF", RegisterType.Velocity);

            // Scope is the initial chart. The fields are set directly, so the ChartType setter
            // logic and its notifications do not run here.
            _chartTypes = new ObservableCollection<string> { "Monitoring", "Scope" };
            _chartType = "Scope";
            _bIsScopeSelected = true;



            IsProEnabled = false;

            _bIsEnableMotorEnabled = true;
            // Each self-assignment reads the gain from its register, sets the slider field from
            // the logarithm, and writes the same register back with the VelocityLoop category. For
            // example, a ProportionalGain register of 65536 reads as 1.0 and gives a slider of
            // 8/19, about 0.421.
            KpValue = KpValue;
            KiValue = KiValue;
            KdValue = KdValue;
            // Writes 0.5 to the signal frequency and sends the CommandSource category. Later reads
            // of the getter then size the scope to a duration of 4.
            OscillationFrequency = 0.5;
            // Starts at half of MaxMotorSpeed converted by GetVelocityUserValue. The setter
            // converts this back to drive units and writes it.
            OscillationAmplitude = _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.MotorSettings.MaxMotorSpeed * 0.5);
            // The self-assignment runs the getter first, which sets both charts' MaxY to twice the
            // amplitude just written. The setter then writes the value again.
            OscillationAmplitude = OscillationAmplitude;
            // Round-trips the profiler values through user units. Each setter also sends the
            // Profiler category to the drive.
            Acceleration = _motionController.UnitsConverter.GetAccelerationUserValue(_profiler.ProfileAcceleration);
            Deceleration = _motionController.UnitsConverter.GetAccelerationUserValue(_profiler.ProfileDeceleration);

            EnableMotorCommand = new DelegateCommand<object>(OnEnableMotor);
            DisableMotorCommand = new DelegateCommand<object>(OnDisableMotor);
            DoStepCommand = new DelegateCommand<object>(OnDoStep);

            // Status word events update _u16StatusWord only if object 0x6041 exists in the
            // dictionary.
            MCObject statusWord = _motionController.getObjectByIndex("0x6041", "0x00");
            if(statusWord != null)
            {
                _statusEvHandler = StatusWordDelegate;
                _motionController.addEventReaderDelegate(statusWord, _statusEvHandler);
            }

            // Of these choices, only Square is written to the drive by the OscillationMode setter.
            // Step changes only the string and raises the event.
            _oscillationModeValues = new ObservableCollection<string> { "Square", "Step" };
            _oscillationMode = InternalGeneratorFunctionType.Square.ToString();

            _progressBarValue = 0d;
            _progressBarText = "";
            _progressBarLastValue = 0d;
            // The monitoring model reports progress and requests a stop through these events.
            // Their handlers are at the end of this class.
            _sensorlessMonitoringModel.RefreshProgressBar += monitoring_RefreshProgressBar;
            _sensorlessMonitoringModel.ResetProgressBar += monitoring_ResetProgressBar;
            _sensorlessMonitoringModel.RefreshProgressBarText += monitoring_RefreshProgressBarText;
            _sensorlessMonitoringModel.StopMonitoring += monitoring_StopMonitoring;
            _bIsMotorEnabled = false;
            _bIsStepEnabled = true;


            // Initial gains for RestoreToOriginalValues. Acceleration feed-forward and integral
            // limit are read from ConfigHelperSync, the other gains from ConfigHelper.
            _kpInitial = _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain;
            _kiInitial = _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain;
            _kdInitial = _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain;
            _IntegralAntiWindupInitial = _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain;
            _AccFeedForwardInitial = _motionController.ConfigHelperSync.VelocityLoopSettings.AccelerationFFGain;
            _IntegralLimitInitial = _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralLimit;

            _kpPositionInitial = _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain;
            _kiPositionInitial = _motionController.ConfigHelper.PositionLoopSettings.IntegralGain;
            _kdPositionInitial = _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain;
            _IntegralAntiWindupPositionInitial = _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain;
            _AccFeedForwardPositionInitial = _motionController.ConfigHelperSync.PositionLoopSettings.AccelerationFFGain;
            _IntegralLimitPositionInitial = _motionController.ConfigHelperSync.PositionLoopSettings.IntegralLimit;


            _targetVelocityObject = _motionController.getObjectByIndex("0x60FF", "0x00");
            // The default target is half of MaxMotorSpeed. It is used as is when the unit is rpm
            // and converted to user units otherwise. Only the field is set; nothing is sent to the
            // drive yet.
            _targetVelocityValue = (_motionController.UnitsConverter.VelocityUnit == "rpm")? _motionController.ConfigHelper.MotorSettings.MaxMotorSpeed / 2d : _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.MotorSettings.MaxMotorSpeed / 2d);
        }

        public bool IsProEnabled
        {
            get { return _bIsProEnabled; }
            set { _bIsProEnabled = value;  OnPropertyChanged("IsProEnabled");}
        }

        /// <summary>
        /// Bound to the Enable button. OnEnableMotor clears it; disabling the motor or stopping
        /// monitoring sets it again.
        /// </summary>
        public bool IsEnableMotorEnabled
        {
            get { return _bIsEnableMotorEnabled; }
            set { _bIsEnableMotorEnabled = value; OnPropertyChanged("IsEnableMotorEnabled"); }
        }


        /// <summary>
        /// Also notifies the two oscillation properties, so bound views re-read them and their
        /// getters recompute the chart axes.
        /// </summary>
        public SensorlessMonitoringModel SensorlessMonitoringModel
        {
            get { return _sensorlessMonitoringModel; }
            set
            {
                _sensorlessMonitoringModel = value;
                OnPropertyChanged("SensorlessMonitoringModel");
                OnPropertyChanged("OscillationAmplitude");
                OnPropertyChanged("OscillationFrequency");
            }
        }

        /// <summary>
        /// Target velocity in user units. The setter converts to drive units unless the unit is
        /// rpm, writes object 0x60FF, and extends one scope limit by 2000 rpm past the target. In
        /// rpm, 1500 gives MaxY 3500 and -1500 gives MinY -3500. The other limit keeps its previous
        /// value.
        /// </summary>
        public double TargetVelocity
        {
            get { return _targetVelocityValue; }
            set
            {
                _targetVelocityValue = value;
                _targetVelocityObject.Value = (_motionController.UnitsConverter.VelocityUnit == "rpm")? value.ToString() : _motionController.UnitsConverter.GetVelocityDriveValue(value).ToString();
                if (value >= 0)
                {
                    _sensorlessScopeModel.MaxY = value + ((_motionController.UnitsConverter.VelocityUnit == "rpm") ? 2000 : _motionController.UnitsConverter.GetVelocityUserValue(2000d));
                }
                else
                {
                    _sensorlessScopeModel.MinY = value + ((_motionController.UnitsConverter.VelocityUnit == "rpm") ? -2000 : -(_motionController.UnitsConverter.GetVelocityUserValue(2000d)));

                }
                // Sent whether or not the motor is on. The fine-tuning worker uses this setter to
                // reapply the target after zeroing it.
                _motionController.writeMCObjectToNetwork(_targetVelocityObject);
                OnPropertyChanged("TargetVelocity");
            }
        }

        public string VelocityUnits
        {
            get
            {
                return _motionController.UnitsConverter.VelocityUnit;
            }
        }

        /// <summary>
        /// Velocity-loop proportional gain as a real number. The register holds it in 16.16 fixed
        /// point, so a register value of 98304 reads as 1.5.
        /// </summary>
        public double KpValue
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain / 65536.0;

            }
            set
            {
                // The slider position is (log2(value) + 8) / 19, so values from 1/256 to 2048 map
                // onto 0 to 1, and 1.0 gives about 0.421. Zero is handled separately because its
                // logarithm is negative infinity.
                _kpSliderValue = (value == 0) ? 0 : Math.Log(256.0 * value) / (19 * Math.Log(2));

                _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain = (uint)Math.Round(65536.0 * value);

                // Sends the VelocityLoop category to the drive after the register change. Every
                // scaled and raw gain setter in this class does the same for its own loop
                // category.
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                // Only the slider is notified. KpValue reads straight from the register, so its
                // own binding is not refreshed by this setter.
                OnPropertyChanged("KpSliderValue");
            }
        }

        /// <summary>
        /// Logarithmic slider for the velocity Kp and the inverse of the KpValue mapping: gain =
        /// 2^(19 * slider - 8). Slider 0 gives gain 0, and slider 1 gives 2048, stored as
        /// 134,217,728 in the register.
        /// </summary>
        public double KpSliderValue
        {
            get
            {
                return _kpSliderValue;

            }
            set
            {
                _kpSliderValue = value;
                double kpVal = (value == 0) ? 0 : Math.Pow(2, value * 19 - 8);

                _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain = (uint)Math.Round(65536.0 * kpVal);

                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));

                OnPropertyChanged("KpValue");
            }
        }

        /// <summary>
        /// Position-loop counterpart of KpValue, with the same 16.16 scaling and slider mapping,
        /// writing the PositionLoop category.
        /// </summary>
        public double KpPositionValue
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain / 65536.0;

            }
            set
            {
                _kpSliderPositionValue = (value == 0) ? 0 : Math.Log(256.0 * value) / (19 * Math.Log(2));

                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = (uint)Math.Round(65536.0 * value);

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("KpSliderPositionValue");
            }
        }

        /// <summary>
        /// Position-loop counterpart of KpSliderValue.
        /// </summary>
        public double KpSliderPositionValue
        {
            get
            {
                return _kpSliderPositionValue;

            }
            set
            {
                _kpSliderPositionValue = value;
                double kpVal = (value == 0) ? 0 : Math.Pow(2, value * 19 - 8);

                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = (uint)Math.Round(65536.0 * kpVal);

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));

                OnPropertyChanged("KpPositionValue");
            }
        }

        /// <summary>
        /// Velocity Ki is shown multiplied by 1000 relative to the 16.16 register. A register value
        /// of 65536 reads as 1000, and setting 1000 stores 65536.
        /// </summary>
        public double KiValue
        {
            get
            {
                return (double)(_motionController.ConfigHelper.VelocityLoopSettings.IntegralGain) / 65536.0 * 1000d;
            }
            set
            {
                // The slider uses the same logarithmic mapping as Kp, applied to the displayed
                // value. So 1000 gives (log2(1000) + 8) / 19, about 0.945.
                _kiSliderValue = (value == 0) ? 0 : Math.Log(256.0 * value) / (19 * Math.Log(2));

                _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain = (uint)Math.Round(value / 1000d * 65536);

                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("KiSliderValue");
            }
        }


        /// <summary>
        /// Slider 1 gives a displayed Ki of 2048, stored as round(2048 / 1000 * 65536) = 134,218.
        /// </summary>
        public double KiSliderValue
        {
            get
            {
                return _kiSliderValue;
            }
            set
            {
                _kiSliderValue = value;
                double kiVal = (value == 0) ? 0 : Math.Pow(2, value * 19 - 8);

                _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain = (uint)Math.Round(kiVal / 1000d * 65536);

                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));

                OnPropertyChanged("KiValue");
            }
        }


        /// <summary>
        /// Position-loop counterpart of KiValue, with the same scaling by 1000.
        /// </summary>
        public double KiPositionValue
        {
            get
            {
                return (double)(_motionController.ConfigHelper.PositionLoopSettings.IntegralGain) / 65536.0 * 1000d;
            }
            set
            {
                _kiSliderPositionValue = (value == 0) ? 0 : Math.Log(256.0 * value) / (19 * Math.Log(2));

                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = (uint)Math.Round(value / 1000d * 65536);

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("KiSliderPositionValue");
            }
        }


        public double KiSliderPositionValue
        {
            get
            {
                return _kiSliderPositionValue;
            }
            set
            {
                _kiSliderPositionValue = value;
                double kiVal = (value == 0) ? 0 : Math.Pow(2, value * 19 - 8);

                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = (uint)Math.Round(kiVal / 1000d * 65536);

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));

                OnPropertyChanged("KiPositionValue");
            }
        }

        /// <summary>
        /// Velocity Kd is shown divided by 1000 relative to the 16.16 register. Setting 0.5 stores
        /// 32,768,000, which reads back as 0.5.
        /// </summary>
        public double KdValue
        {
            get
            {
                return (double)(_motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain) / 65536.0 / 1000d;
            }
            set
            {
                _kdSliderValue = (value == 0) ? 0 : Math.Log(256.0 * value) / (19 * Math.Log(2));

                // 1.0 already takes 65,536,000 of the 4,294,967,295 range, so larger values are
                // held at the top of the range instead of overflowing the uint cast.
                _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain = (uint)Math.Min(Math.Round(value * 1000d * 65536d), uint.MaxValue);

                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("KdSliderValue");
            }
        }


        /// <summary>
        /// Slider positions above about 0.74 give a gain over 65.536, which exceeds the register
        /// range and is held at uint.MaxValue. Slider 1, a gain of 2048, is such a case.
        /// </summary>
        public double KdSliderValue
        {
            get
            {
                return _kdSliderValue;
            }
            set
            {
                _kdSliderValue = value;
                double kdVal = (value == 0) ? 0 : Math.Pow(2, value * 19 - 8);

                _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain = (uint)Math.Min(Math.Round(65536 * kdVal * 1000d), uint.MaxValue);

                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("KdValue");
            }
        }

        /// <summary>
        /// Position-loop counterpart of KdValue, with the same clamp at uint.MaxValue.
        /// </summary>
        public double KdPositionValue
        {
            get
            {
                return (double)(_motionController.ConfigHelper.PositionLoopSettings.DerivativeGain) / 65536.0 / 1000d;
            }
            set
            {
                _kdSliderPositionValue = (value == 0) ? 0 : Math.Log(256.0 * value) / (19 * Math.Log(2));

                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = (uint)Math.Min(Math.Round(value * 1000d * 65536d), uint.MaxValue);

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("KdSliderPositionValue");
            }
        }


        /// <summary>
        /// Position-loop counterpart of KdSliderValue.
        /// </summary>
        public double KdSliderPositionValue
        {
            get
            {
                return _kdSliderPositionValue;
            }
            set
            {
                _kdSliderPositionValue = value;
                double kdVal = (value == 0) ? 0 : Math.Pow(2, value * 19 - 8);

                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = (uint)Math.Min(Math.Round(65536 * kdVal * 1000d), uint.MaxValue);

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("KdPositionValue");
            }
        }


        /// <summary>
        /// Velocity integral limit shown as the register times 32.768. The setter divides by 32.768
        /// and rounds, so 32768 stores 1000 and reads back as 32768. Small inputs lose precision:
        /// 10 stores 0.
        /// </summary>
        public double IntegralLimit
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit / 1000.0 * 32768.0;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit = (uint)Math.Round(value * 1000 / 32768);

                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("IntegralLimit");
            }
        }

        /// <summary>
        /// Raw anti-windup gain, written without scaling.
        /// </summary>
        public uint IntegralAntiWindup
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain = value;

                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("IntegralAntiWindup");
            }
        }


        public uint PositionIntegralAntiWindup
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = value;

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionIntegralAntiWindup");
            }
        }
        
        /// <summary>
        /// Velocity acceleration feed-forward in 16.16 fixed point, so 0.25 stores 16384.
        /// </summary>
        public double AccFeedForward
        {
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain / 65536.0;
            }
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain = (uint)Math.Round(value * 65536.0);

                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
                OnPropertyChanged("AccFeedForward");
            }
        }

        public double PositionAccFeedForward
        {
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain / 65536.0;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = (uint)Math.Round(value * 65536.0);

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionAccFeedForward");
            }
        }

        /// <summary>
        /// Profile acceleration in user units, converted both ways by UnitsConverter. The setter
        /// sends the Profiler category but raises no change notification, and Deceleration below
        /// works the same way.
        /// </summary>
        public double Acceleration
        {
            get
            {
                return _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration);
            }
            set
            {
                _motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration = _motionController.UnitsConverter.GetAccelerationDriveValue(value);

                CategoryHelper.WriteParametersOfCategory(Category.Profiler, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Profiler, _motionController));
            }
        }

        public double Deceleration
        {
            get
            {
                return _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration);
            }
            set
            {
                _motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration = _motionController.UnitsConverter.GetAccelerationDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.Profiler, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Profiler, _motionController));
            }
        }

        /// <summary>
        /// Choices offered to the view for OscillationMode.
        /// </summary>
        private ObservableCollection<string> _oscillationModeValues;
        public ObservableCollection<string> OscillationModeValues
        {
            get { return _oscillationModeValues; }
        }

        private string _oscillationMode;
        /// <summary>
        /// Name of the oscillation waveform. Only "Square" writes the generator function type and
        /// the CommandSource category; any other value just updates the field and notifies.
        /// SignalTypeChanged is invoked with the new value before the field changes.
        /// </summary>
        public string OscillationMode
        {
            get { return _oscillationMode; }
            set
            {
                if(value == InternalGeneratorFunctionType.Square.ToString())
                {
                    _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType = InternalGeneratorFunctionType.Square;

                    CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                }

                SignalTypeChanged(value);
                _oscillationMode = value;
                OnPropertyChanged("OscillationMode");
            }
        }

        /// <summary>
        /// Generator amplitude in user units. The getter also sets both charts' MaxY to twice the
        /// amplitude held in the drive settings rather than the cached field, so every read can
        /// rescale the charts.
        /// </summary>
        public double OscillationAmplitude
        {
            get {
                this._sensorlessMonitoringModel.MaxY = _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.SourcesSettings.ISignalAmplitude) * 2;
                this._sensorlessScopeModel.MaxY = _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.SourcesSettings.ISignalAmplitude) * 2;

                return _oscillationAmplitude; 
            }
            set
            {
                _oscillationAmplitude = value;
                // Stored in drive units in ISignalAmplitude and sent with the CommandSource
                // category.
                _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude = _motionController.UnitsConverter.GetVelocityDriveValue(value);

                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationAmplitude"); 
            }
        }

        /// <summary>
        /// Generator frequency. The getter sizes both charts to two periods: 2 / f times 1000 for
        /// the monitoring MaxX, and 2 / f for the scope Duration, so 0.5 gives 4000 and 4. At 0 the
        /// double division gives infinity rather than throwing.
        /// </summary>
        public double OscillationFrequency
        {
            get
            {
                this._sensorlessMonitoringModel.MaxX = 1 / _oscillationFrequency * 1000 * 2;
                this._sensorlessScopeModel.Duration = 1 / _oscillationFrequency * 2;
                return _oscillationFrequency; 
            }
            set
            {
                _oscillationFrequency = value;
                _motionController.ConfigHelper.SourcesSettings.ISignalFrequencyReal = value;
                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationFrequency");
            }
        }

        /// <summary>
        /// The progress bar value, text and last value are plain bindable values fed by the
        /// monitoring model's event handlers below.
        /// </summary>
        public double ProgressBarValue { 
            get { return _progressBarValue; }
            set { _progressBarValue = value; OnPropertyChanged("ProgressBarValue"); }
        }

        public string ProgressBarText
        {
            get { return _progressBarText; }
            set { _progressBarText = value; OnPropertyChanged("ProgressBarText"); }
        }

        public double ProgressBarLastValue
        {
            get { return _progressBarLastValue; }
            set { _progressBarLastValue = value; OnPropertyChanged("ProgressBarLastValue"); }
        }

        public bool IsMotorEnabled { 
            get { 
                return _bIsMotorEnabled; 
            }
            set { 
                _bIsMotorEnabled = value;
                OnPropertyChanged("IsMotorEnabled");
            }
        }

        private bool _bIsMotorDisabled;
        /// <summary>
        /// One-shot flag set when the motor is disabled. The next progress text update blanks the
        /// text and clears the flag.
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

        public string AccelerationUnits
        {
            get
            {
                return _motionController.UnitsConverter.AccelerationUnit;
            }
        }

        /// <summary>
        /// Event reader callback for the status word that keeps the low 16 bits of the reported
        /// value. The index and isReadOperation arguments are not checked, so every event on this
        /// registration updates the field.
        /// </summary>
        private void StatusWordDelegate(byte u8ID, uint u32Index, byte u8SubIndex, uint dwObjSize, long i64Data, bool isReadOperation)
        {
            try {
                ushort value = (ushort)i64Data;
                _u16StatusWord = value;
            }
            catch (Exception e) { }
        }

        /// <summary>
        /// Bound to the Step button. OnDoStep clears it and WorkerProfilePositionWorkCompleted sets
        /// it again.
        /// </summary>
        private bool _bIsStepEnabled;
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

        #region Scope

        /// <summary>
        /// Scope chart model, created in the constructor. OnEnableMotor starts its worker when the
        /// scope chart is selected.
        /// </summary>
        SensorlessScopeModel _sensorlessScopeModel;

        public SensorlessScopeModel SensorlessScopeModel
        {
            get { return _sensorlessScopeModel; }
            set { _sensorlessScopeModel = value; OnPropertyChanged("SensorlessScopeModel"); }
        }


        ObservableCollection<string> _chartTypes;
        public ObservableCollection<string> ChartTypes
        {
            get
            {
                return _chartTypes;
            }
            set
            {
                _chartTypes = value;
                OnPropertyChanged("ChartTypes");
            }
        }

        string _chartType;
        /// <summary>
        /// Name of the selected chart. "Scope" selects the scope; any other string selects
        /// monitoring through IsScopeSelected.
        /// </summary>
        public string ChartType
        {
            get
            {
                return _chartType;
            }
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
        }

        private bool _bIsScopeSelected;
        /// <summary>
        /// Read by the workers, the completion handler and the commands at the moment they run to
        /// decide which chart model to start or cancel. Switching charts during a run therefore
        /// changes which one gets cancelled.
        /// </summary>
        public bool IsScopeSelected
        {
            get
            {
                return _bIsScopeSelected;
            }
            set
            {
                _bIsScopeSelected = value;
                OnPropertyChanged("IsScopeSelected");
            }
        }

        /// <summary>
        /// Reads the Control Loop native units setting on every access. Convert.ToBoolean gives
        /// false for null and throws FormatException for text other than true or false.
        /// </summary>
        public bool IsNativeUnitsEnabled { get { return Convert.ToBoolean(MCManager.Models.ConfigurationManager.Instance.GetValue("Control Loop native units")); } }

        /// <summary>
        /// True only when the velocity-mode setting is exactly "Yes". Any other text counts as the
        /// velocity loop alone.
        /// </summary>
        public bool IsPositionLoopUsed
        {
            get { return _motionController.ConfigHelperSync.LoopsConfigSettings.VelocityModeUsePositionLoopValue == "Yes"; }
        }

        /// <summary>
        /// Raw register access to the velocity Kp, with no 16.16 scaling. Setting it leaves
        /// KpSliderValue unchanged until KpValue is reassigned.
        /// </summary>
        public uint VelocityProportionalGain
        {
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain;
            }
        }
        /// <summary>
        /// Raw register access to the position Kp, handled the same way as
        /// VelocityProportionalGain.
        /// </summary>
        public uint PositionProportionalGain
        {
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain;
            }
        }


        public uint VelocityIntegralGain
        {
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain;
            }
        }
        public uint PositionIntegralGain
        {
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.IntegralGain;
            }
        }


        public uint VelocityDerivativeGain
        {
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain;
            }
        }
        public uint PositionDerivativeGain
        {
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain;
            }
        }


        /// <summary>
        /// The getter reads ConfigHelperSync while the setter writes ConfigHelper. The raw integral
        /// limit and feed-forward properties below follow the same pattern.
        /// </summary>
        public uint VelocityIntegralLimit
        {
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralLimit;
            }
        }
        public uint PositionIntegralLimit
        {
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.IntegralLimit;
            }
        }


        public uint VelocityAccelerationFFGain
        {
            set
            {
                _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelperSync.VelocityLoopSettings.AccelerationFFGain;
            }
        }
        public uint PositionAccelerationFFGain
        {
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = (uint)value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
            }
            get
            {
                return _motionController.ConfigHelperSync.PositionLoopSettings.AccelerationFFGain;
            }
        }


        /// <summary>
        /// Writes back the gains captured in the constructor for the loop that IsPositionLoopUsed
        /// selects, then notifies every property that shows them. The other loop's gains are left
        /// as they are.
        /// </summary>
        public void RestoreToOriginalValues()
        {
            if (!IsPositionLoopUsed)
            {
                _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain = _kpInitial;
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain = _kiInitial;
                _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain = _kdInitial;
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit = _IntegralLimitInitial;
                _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain = _AccFeedForwardInitial;
                _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain = _IntegralAntiWindupInitial;
                CategoryHelper.WriteParametersOfCategory(Category.VelocityLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.VelocityLoop, _motionController));

                // These self-assignments recompute the slider fields from the restored registers.
                // Each one also sends the VelocityLoop category again.
                KpValue = KpValue;
                KiValue = KiValue;
                KdValue = KdValue;

                // Both the scaled and the raw properties are notified because they display the
                // same registers.
                OnPropertyChanged("KpValue");
                OnPropertyChanged("KiValue");
                OnPropertyChanged("KdValue");

                OnPropertyChanged("IntegralLimit");
                OnPropertyChanged("IntegralAntiWindup");
                OnPropertyChanged("AccFeedForward");

                OnPropertyChanged("VelocityProportionalGain");
                OnPropertyChanged("VelocityIntegralGain");
                OnPropertyChanged("VelocityDerivativeGain");
                OnPropertyChanged("VelocityIntegralLimit");
                OnPropertyChanged("IntegralAntiWindup");
                OnPropertyChanged("VelocityAccelerationFFGain");
            }
            else
            {
                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = _kpPositionInitial;
                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = _kiPositionInitial;
                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = _kdPositionInitial;
                _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = _IntegralLimitPositionInitial;
                _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = _AccFeedForwardPositionInitial;
                _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = _IntegralAntiWindupPositionInitial;

                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));

                // The same slider refresh for the position loop, where each call sends the
                // PositionLoop category again.
                KpPositionValue = KpPositionValue;
                KiPositionValue = KiPositionValue;
                KdPositionValue = KdPositionValue;

                OnPropertyChanged("KpPositionValue");
                OnPropertyChanged("KiPositionValue");
                OnPropertyChanged("KdPositionValue");

                OnPropertyChanged("PositionIntegralLimit");
                OnPropertyChanged("PositionIntegralAntiWindup");
                OnPropertyChanged("PositionAccFeedForward");


                OnPropertyChanged("PositionProportionalGain");
                OnPropertyChanged("PositionIntegralGain");
                OnPropertyChanged("PositionDerivativeGain");
                OnPropertyChanged("PositionIntegralLimit");
                OnPropertyChanged("PositionIntegralAntiWindup");
                OnPropertyChanged("PositionAccelerationFFGain");
            }
        }

        #endregion

        #region Workers

        
        /// <summary>
        /// Runs on the fine-tuning worker thread. It configures the drive through the UI thread,
        /// switches it on, reapplies the target velocity, and waits until cancelled or until the
        /// status word changes. It then switches the drive off and sets e.Cancel, so a run that
        /// reaches the end reports as cancelled.
        /// </summary>
        private void WorkerFineTuningDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            try
            {
                // Drive configuration and the monitoring start run on the UI thread and are
                // awaited, so they finish before the switch-on below is issued.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() => {
                    try
                    {
                        bool continueCalc = false;

                        // Turns on the open-close transition and sends the Sensorless category
                        // before the motion mode is changed.
                        _motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled = (byte)1;
                        CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _motionController, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, false));

                        _motionController.ConfigHelper.MotionSettings.OperationMode = OperationMode.CyclicSyncVelocity;
                        CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                        // Three confirmed writes to subindices 1 to 3 of object 0x2C55. The
                        // completion handlers later write 0x1 to subindex 1.
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x2");
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x02", "0x606B");
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x03", "0x0");

                        _motionController.ConfigHelper.SourcesSettings.CommandSource = CommandSources.Network;
                        CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                        // Sets an interpolation period of 1 with index 0.001, sent as part of the
                        // Motion category.
                        _motionController.ConfigHelper.MotionSettings.InterpolationPeriod = 1;
                        _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex = 0.001M;
                        CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                        // The progress bar covers 2.3 times two periods, so at 0.5 this gives (1 /
                        // 0.5 * 2) * 2.3 = 9.2 seconds. Reading OscillationFrequency here also
                        // resets the chart axes.
                        double seconds = ((1 / OscillationFrequency) * 2) * 2.3;
                        _sensorlessMonitoringModel.ProgressBarDuration = seconds;

                        _sensorlessMonitoringModel.AutoRearmEnabled = true;
                        _sensorlessMonitoringModel.IsStepMonitoring = false;

                        // Only the monitoring chart is started here. OnEnableMotor starts the
                        // scope worker itself.
                        if (IsScopeSelected == false)
                        {
                            if (_sensorlessMonitoringModel.Worker.IsBusy == false && continueCalc == false)
                            {
                                _sensorlessMonitoringModel.Worker.RunWorkerAsync();
                            }
                            else
                            {
                                MCManagerClass.ShowError("Monitoring is not able to run, please try again.");
                            }
                        }

                    }
                    catch (Exception ex) 
                    {
                        // Errors inside the UI-thread block are shown but not rethrown, so the
                        // drive is still switched on below.
                        MCManagerClass.ShowError("Monitoring is not able to run, please try again.");
                    }
                }));

                try
                {
                    // A failure to enable is swallowed. The wait loop then ends once the status
                    // word no longer matches.
                    _motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);
                }
                catch (Exception ex) { }


                // Writes a target of zero, waits 500 ms, then reapplies the saved value through
                // TargetVelocity. That setter also updates the scope range and writes 0x60FF
                // again.
                double targetVelocity = TargetVelocity;
                _targetVelocityObject.Value = "0";
                _motionController.writeMCObjectToNetwork(_targetVelocityObject);

                Thread.Sleep(500);
                TargetVelocity = targetVelocity;

                // The loop runs while the bits kept by mask 111 (0x6F: bits 0 to 3, 5 and 6) equal
                // 39. For example, a status word of 0x0237 masks to 0x27 = 39, so the loop keeps
                // waiting. With no status word events the field stays 0 and the loop exits at
                // once.
                ushort velocityAchievedWord = 39;

                while (!worker.CancellationPending && ((_u16StatusWord & 111) == velocityAchievedWord))
                {
                    Thread.Sleep(ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME);
                }


                // Voltage is disabled unless the drive is in quick stop or fault reaction, whose
                // own reaction is left to finish.
                if (MCManager.Models.Statusbar.Instance.DriveStatus != StateMachine.QuickStopActive && MCManager.Models.Statusbar.Instance.DriveStatus != StateMachine.FaultReactionActive)
                {
                    try
                    {
                        _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchOnDisabled, false);
                    }
                    catch (Exception ex) { }
                }

                // Marks the run as cancelled whether or not CancelAsync was called.
                e.Cancel = true;
            }
            catch (Exception ex) {
                // The message is not shown if the connection was lost; otherwise it is shown
                // asynchronously on the UI thread.
                if (!_motionController.ConnectionLost)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        MCManagerClass.ShowError(ex.Message);

                    }));
                }
            }
        }

        /// <summary>
        /// Runs after the fine-tuning worker ends and does all UI and drive cleanup synchronously
        /// on the dispatcher.
        /// </summary>
        private void _bWorkerFineTuningCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {

                    if(IsScopeSelected == false)
                    {
                        // Monitoring is only cancelled if its state is not already Idle;
                        // MotorDisabled is set in either case.
                        if (!_sensorlessMonitoringModel._monitoring.State.Equals(MCLIB_NET.EMonitoringStateManaged.Idle))
                        {
                                _sensorlessMonitoringModel.Worker.CancelAsync();
                                _sensorlessMonitoringModel.ProgressBarTimer.Stop();
                                IsEnableMotorEnabled = true;
                                try
                                {
                                    _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                                }
                                catch (System.Exception) { }
                                ProgressBarValue = 0;
                        }
                        _sensorlessMonitoringModel.MotorDisabled = true;
                    }
                    else
                    {
                        // Scope branch: always cancels the scope worker and writes 0x1 to subindex
                        // 1 of 0x2C55, ignoring write errors.
                        SensorlessScopeModel.Worker.CancelAsync();
                        IsEnableMotorEnabled = true;

                        try
                        {
                            _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                        }
                        catch (System.Exception) { }
                    }


                    // Makes the next progress text update blank the text.
                    IsMotorDisabled = true;

                    this.SensorlessScopeModel.IsAnnotationsEnabled = true;

                    // Lets the status bar poll the drive again.
                    MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = true;
                }));
        }

        /// <summary>
        /// Runs the Step command on a worker thread after OnDoStep has set profile position mode.
        /// It sends a network command source, enables the drive, starts step monitoring if the
        /// monitoring chart is selected, commands one target position, and waits 300 ms.
        /// WorkerProfilePositionWorkCompleted then switches the drive off.
        /// </summary>
        private void WorkerProfilePositionDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                _motionController.ConfigHelper.SourcesSettings.CommandSource = CommandSources.Network;
                // Unlike the other category writes in this class, the second flag is true here.
                // The dictionary is then updated from the application model for the same category.
                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, true, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.CommandSource, _motionController);

                MCManager.Models.MCObject controlword = _motionController.getObjectByIndex("0x6040", "0x00");
                MCManager.Models.MCObject modeOfOperation = _motionController.getObjectByIndex("0x607A", "0x00");


                // Status bar polling is paused only around the enable call and resumed before the
                // move. The catch block resumes it as well.
                MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = false;
                _motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);


                if (IsScopeSelected == false)
                {
                    // Step monitoring uses a fixed X range of 100 and no auto re-arm, and 0x1 is
                    // written to subindex 1 of 0x2C55 first.
                    _sensorlessMonitoringModel.MaxX = 100;
                    _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                    _sensorlessMonitoringModel.AutoRearmEnabled = false;
                    _sensorlessMonitoringModel.IsStepMonitoring = true;

                    // Monitoring starts only if its worker is idle; otherwise the step runs
                    // without a new monitoring run.
                    if (_sensorlessMonitoringModel.Worker.IsBusy == false)
                    {
                            _sensorlessMonitoringModel.Worker.RunWorkerAsync();
                    }
                }

                MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = true;
                Thread.Sleep(200);

                // Issued 200 ms after polling resumes. The value 2000 is passed without unit
                // conversion.
                _motionController.Node.MotionController.SetTargetPosition(2000, true, true);

                Thread.Sleep(300);
            }
            catch (Exception ex)
            {
                MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = true;

                if (!_motionController.ConnectionLost)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            MCManagerClass.ShowError(ex.Message);
                        }));
                }
            }
        }

        /// <summary>
        /// Re-enables the Step button, then switches the drive to switch-on disabled with the
        /// second argument set to true. Failures are reported against this controller.
        /// </summary>
        private void WorkerProfilePositionWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    IsStepEnabled = true;
                    // A lost connection makes this throw on the UI thread; the error is shown
                    // instead.
                    try
                    {
                        _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchOnDisabled, true);
                    }
                    catch (Exception ex)
                    {
                        MCManagerClass.ShowError(_motionController, ex.Message);
                    }
                }));
        }

        #endregion

        #region Commands
        public ICommand EnableMotorCommand { get; set; }

         /// <summary>
         /// Reapplies the cached oscillation settings, since each setter sends the CommandSource
         /// category to the drive. It then starts the fine-tuning worker and, if the scope chart is
         /// selected, the scope worker. A worker that is already running is not restarted.
         /// </summary>
         public void OnEnableMotor(object arg)
         {
            Thread.Sleep(10);
            this.OscillationFrequency = _oscillationFrequency;
            this.OscillationAmplitude = _oscillationAmplitude;
            // Reassigning the mode also raises SignalTypeChanged and, for Square, writes the
            // function type again.
            this.OscillationMode = _oscillationMode;

                IsEnableMotorEnabled = false;
                IsMotorDisabled = false;
                ProgressBarValue = 0;
                // Scope annotations are turned on both when a run starts and when it stops.
                this.SensorlessScopeModel.IsAnnotationsEnabled = true;
                if (_bWorkerFineTuning.IsBusy == false)
                {
                    _bWorkerFineTuning.RunWorkerAsync();
                }

                if (IsScopeSelected && this.SensorlessScopeModel.Worker.IsBusy == false)
                {
                    this.SensorlessScopeModel.Worker.RunWorkerAsync();
                }
        }

        public ICommand DisableMotorCommand { get; set; }

         /// <summary>
         /// Stops a run. If the fine-tuning worker is busy, it is cancelled and its completion
         /// handler switches the drive off. Then the selected chart's worker is cancelled. The last
         /// assignment re-enables the Enable button on every path.
         /// </summary>
         public void OnDisableMotor(object arg)
         {
            ProgressBarValue = 0;
            ProgressBarText = "";
            IsMotorDisabled = true;
            
            this.SensorlessScopeModel.IsAnnotationsEnabled = true;
            if (_bWorkerFineTuning.IsBusy)
            {
                _bWorkerFineTuning.CancelAsync();
            }
            else
            {
                IsEnableMotorEnabled = true;
            }

                if (IsScopeSelected == false)
                {
                    _sensorlessMonitoringModel.ProgressBarTimer.Stop();
                    if (_sensorlessMonitoringModel.Worker.WorkerSupportsCancellation == true)
                    {
                        _sensorlessMonitoringModel.Worker.CancelAsync();
                    }
                    else
                    {
                        IsEnableMotorEnabled = true;
                    }
                }
                else
                {
                    if (SensorlessScopeModel.Worker.WorkerSupportsCancellation == true)
                    {
                        SensorlessScopeModel.Worker.CancelAsync();
                    }
                    else
                    {
                        IsEnableMotorEnabled = true;
                    }
                }
            IsEnableMotorEnabled = true;
        }

        public ICommand DoStepCommand { get; set; }

        /// <summary>
        /// Disables the Step button. If the step worker is idle, it writes profile position mode to
        /// the drive and starts the worker. If the worker is busy, nothing starts and the button
        /// stays disabled until that run completes.
        /// </summary>
        public void OnDoStep(object arg)
        {
            IsStepEnabled = false;

            if(!_bWorkerProfilePosition.IsBusy)
            {
                _motionController.ConfigHelper.MotionSettings.OperationMode = OperationMode.ProfilePosition;
                CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                _bWorkerProfilePosition.RunWorkerAsync();
            }
        }

        #endregion

        /// <summary>
        /// Progress value pushed by the monitoring model.
        /// </summary>
        private void monitoring_RefreshProgressBar(double value)
        {
            ProgressBarValue = value;
        }

        /// <summary>
        /// The argument is ignored; the bar is always set to 0.
        /// </summary>
        private void monitoring_ResetProgressBar(double value)
        {
            ProgressBarValue = 0;
        }

        /// <summary>
        /// After a disable, the first text update blanks the text and clears the flag. Later
        /// updates show the text as given.
        /// </summary>
        private void monitoring_RefreshProgressBarText(string value)
        {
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
        /// Raised by the monitoring model to end monitoring. It does the same cleanup as the
        /// monitoring branch of the fine-tuning completion handler but does not cancel the
        /// fine-tuning worker.
        /// </summary>
        private void monitoring_StopMonitoring()
        {
            _sensorlessMonitoringModel.Worker.CancelAsync();
            _sensorlessMonitoringModel.ProgressBarTimer.Stop();
            IsEnableMotorEnabled = true;
            try
            {
                _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
            }
            catch (System.Exception) { }
            ProgressBarValue = 0;
        }

        public void Load()
        {
        }

        /// <summary>
        /// Cancels the fine-tuning worker if it is running, which ends its wait loop and lets its
        /// completion handler switch the drive off. Exceptions are swallowed, and the step and
        /// chart workers are left running.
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
            catch (Exception e) { }
        }
    }
}
