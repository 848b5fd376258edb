/*
 * Runs a repeated open-loop start test for a sensorless motor and keeps the sensorless start
 * parameters in step with the drive. The constructor finds the online controller named in the
 * status bar, takes a snapshot of the sensorless settings, subscribes to statusword updates and
 * sets the target velocity object one above the open-loop final speed. Each parameter setter
 * writes the whole Sensorless or CommandSource category to the drive as soon as it changes.
 * OnEnableMotor starts a background worker that first sets up profile velocity mode, the pulse
 * generator and the scope on the UI thread, then cycles the drive between enabled and switched-on
 * until cancelled. OnDisableMotor and Unload ask for cancellation, and the completion handler
 * restores the UI and scope state.
 */
using MCLIB_NET;
using MCManager;
using MCManager.Models;
using MCManager.Models.Enums;
using MCTools.Models;
using MCTools.Models.Sensorless;
using Microsoft.Practices.Prism.Commands;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels.SensorlessViewModels.Openloop
{
    class OpenloopFineSensorlessViewModel : ViewModelBase
    {
        #region Constants
        /// <summary>
        /// Sleep step for the wait loop in WorkerFineTuningDoWork. The loop counter grows by this
        /// value on each sleep, so every wait is rounded up to a multiple of 150.
        /// </summary>
        private const int PROFILE_VELOCITY_POLLING_ms = 150;
        private const int ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME = 150;
        private const double DEFAULT_VELOCITY_INCREMENT = 10.0;
        private const long BIT_10_MASK = 0x400; // Target reached.
        private const long BIT_11_MASK = 0x800; // Internal limit active.
        private const long BIT_13_MASK = 0x2000; // Following error bit mask.
        #endregion

        #region Attributes
        private MotionController _motionController;
        /// <summary>
        /// Runs the enable and stop cycle off the UI thread. Cancellation is the only way its loop
        /// ends, so WorkerSupportsCancellation must stay true.
        /// </summary>
        private BackgroundWorker _bWorkerFineTuning;
        /// <summary>
        /// Target velocity object (60FFh, per the comment in the worker). Its Value string holds
        /// the velocity that the worker restores on each cycle, in drive units unless the unit is
        /// rpm.
        /// </summary>
        private MCObject _targetVelocityObject;
        private bool _bIsProEnabled;
        private bool _bIsEnableMotorEnabled;
        private double _oscillationAmplitude;
        private double _oscillationFrequency;
        /// <summary>
        /// Latest statusword received by StatusWordDelegate.
        /// </summary>
        private ushort _u16StatusWord = 0;
        private MCLIB_NET.INode.NodeEventHandlerDelegate _statusEvHandler;

        private bool _bIsMotorEnabled;
        private bool _bIsMotorDisabled;
        private SensorlessOpenloopScopeModel _sensorlessOpenloopScopeModel;

        //Private variables to keep same user values
        private UInt16 _lockTimeInitial;
        private UInt16 _lockCurrentInitial;
        private UInt16 _openLoopFinalSpeedInitial;
        private UInt16 _openLoopCurrentInitial;
        private UInt16 _openLoopTimeInitial;
        private UInt16 _openCloseTransitionEnabledInitial;
        //Private variables to keep same user values
        private UInt16 _lockTimeValue;
        private UInt16 _lockCurrentValue;
        private UInt16 _openLoopFinalSpeedValue;
        private UInt16 _openLoopCurrentValue;
        private UInt16 _openLoopTimeValue;
        private byte _openCloseTransitionEnabledValue;

        private SettingsProfiler _profiler;
        #endregion

        #region Constructor
        public OpenloopFineSensorlessViewModel()
        {
            // Looks up the controller by the drive name the status bar shows now. Every later call
            // in this class goes through this one instance.
            _motionController = MCManagerClass.Instance.getOnlineMCByName(Statusbar.Instance.DriveName);
            _profiler = _motionController.ConfigHelper.ProfilerSettings; // Added due Jump to Bootloader

            _bWorkerFineTuning = new BackgroundWorker();
            _bWorkerFineTuning.DoWork += new DoWorkEventHandler(WorkerFineTuningDoWork);
            _bWorkerFineTuning.WorkerSupportsCancellation = true;
            _bWorkerFineTuning.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_bWorkerFineTuningCompleted);

            // The scope model gets the controller plus the indices it plots. Its MaxY and Duration
            // are later set from the final speed and the oscillation frequency.
            _sensorlessOpenloopScopeModel = new SensorlessOpenloopScopeModel(_motionController, "0x606C", "0x606B", RegisterType.Velocity, "0x00", "0x00");

            IsProEnabled = false;
            _bIsEnableMotorEnabled = true;

            //Generator Signal default values
            OscillationFrequency = 0.5;
            // The default amplitude is half of MaxMotorSpeed before unit conversion, so a maximum
            // of 3000 gives 1500. The setter writes it to the generator straight away.
            OscillationAmplitude = _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.MotorSettings.MaxMotorSpeed * 0.5);
            // Reading the property runs its getter first, which sets the scope's MaxY from the
            // drive's final speed. Assigning the value back writes the CommandSource category
            // again.
            OscillationAmplitude = OscillationAmplitude;

            EnableMotorCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.OnEnableMotor);
            DisableMotorCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.OnDisableMotor);

            MCObject obj = _motionController.getObjectByIndex("0x6041", "0x00"); //Statusword
            // The statusword handler is registered only when the controller has that object.
            // Without it, no status updates arrive.
            if (obj != null)
            {
                _statusEvHandler = new MCLIB_NET.INode.NodeEventHandlerDelegate(this.StatusWordDelegate);
                _motionController.addEventReaderDelegate(obj, _statusEvHandler);
            }
            _bIsMotorEnabled = false;

            // Snapshot of the drive's sensorless settings, taken at construction.
            _lockTimeInitial = _motionController.ConfigHelper.SensorsSettings.LockTime;
            _lockCurrentInitial = _motionController.ConfigHelper.SensorsSettings.LockCurrent;
            _openLoopFinalSpeedInitial = _motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed;
            _openLoopCurrentInitial = _motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent;
            _openLoopTimeInitial = _motionController.ConfigHelper.SensorsSettings.OpenLoopTime;
            _openCloseTransitionEnabledInitial = _motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled;

            _lockTimeValue = _motionController.ConfigHelper.SensorsSettings.LockTime;
            _lockCurrentValue = _motionController.ConfigHelper.SensorsSettings.LockCurrent;
            // The drive stores the final speed in drive units. With rpm it is used as it is; with
            // any other unit it is converted to user units, then narrowed to 16 bits.
            _openLoopFinalSpeedValue = (ushort)(_motionController.UnitsConverter.VelocityUnit == "rpm" ? _motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed : _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed));
            _openLoopCurrentValue = _motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent;
            _openLoopTimeValue = _motionController.ConfigHelper.SensorsSettings.OpenLoopTime;
            _openCloseTransitionEnabledValue = _motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled;

            _targetVelocityObject = _motionController.getObjectByIndex("0x60FF", "0x00");
            // Primes the target velocity one above the final speed: a final speed of 1000 rpm
            // gives "1001". For other units, the user value plus one is converted back to drive
            // units, the same rule the OpenLoopFinalSpeedValue setter applies.
            string _targetVelocity = _motionController.UnitsConverter.VelocityUnit == "rpm" ? (_openLoopFinalSpeedValue + 1).ToString() : _motionController.UnitsConverter.GetVelocityDriveValue((_openLoopFinalSpeedValue + 1)).ToString();
            _targetVelocityObject.Value = _targetVelocity;
        }
        #endregion

        #region Properties
        public UInt16 LockTimeValue
        {
            get
            {
                return _lockTimeValue;
            }
            // Each sensorless setter updates the config model and then writes the whole Sensorless
            // category to the drive at once, so every edit costs one category write.
            set
            {
                _lockTimeValue = value;
                _motionController.ConfigHelper.SensorsSettings.LockTime = _lockTimeValue;
                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _motionController, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, false));
                OnPropertyChanged("LockTimeValue");
            }
        }
        public UInt16 LockCurrentValue
        {
            get
            {
                return _lockCurrentValue;
            }
            set
            {
                _lockCurrentValue = value;
                _motionController.ConfigHelper.SensorsSettings.LockCurrent = _lockCurrentValue;
                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _motionController, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, false));
                OnPropertyChanged("LockCurrentValue");
            }
        }
        public UInt16 OpenLoopFinalSpeedValue
        {
            get
            {
                return _openLoopFinalSpeedValue;
            }
            set
            {
                _openLoopFinalSpeedValue = value;
                // The scope's Y range is twice the final speed, so a value of 1000 gives a MaxY of
                // 2000.
                SensorlessOpenloopScopeModel.MaxY = value * 2;
                string _targetVelocity = _motionController.UnitsConverter.VelocityUnit == "rpm" ? (value + 1).ToString() : _motionController.UnitsConverter.GetVelocityDriveValue(value + 1).ToString();
                _targetVelocityObject.Value = _targetVelocity;
                // The config holds drive units: the value is converted from user units unless the
                // unit is rpm, then cast to 16 bits.
                _motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed = (UInt16)(_motionController.UnitsConverter.VelocityUnit == "rpm" ? value : _motionController.UnitsConverter.GetVelocityDriveValue(value));
                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _motionController, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, false));
                OnPropertyChanged("OpenLoopFinalSpeedValue");
            }
        }
        public UInt16 OpenLoopCurrentValue
        {
            get
            {
                return _openLoopCurrentValue;
            }
            set
            {
                _openLoopCurrentValue = value;
                _motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent = _openLoopCurrentValue;
                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _motionController, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, false));
                OnPropertyChanged("OpenLoopCurrentValue");
            }
        }
        public UInt16 OpenLoopTimeValue
        {
            get
            {
                return _openLoopTimeValue;
            }
            set
            {
                _openLoopTimeValue = value;
                _motionController.ConfigHelper.SensorsSettings.OpenLoopTime = _openLoopTimeValue;
                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _motionController, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, false));
                OnPropertyChanged("OpenLoopTimeValue");
            }
        }
        public byte OpenCloseTransitionEnabledValue
        {
            get
            {
                return _openCloseTransitionEnabledValue;
            }
            set
            {
                _openCloseTransitionEnabledValue = value;
                _motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled = _openCloseTransitionEnabledValue;
                CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _motionController, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, false));
                OnPropertyChanged("OpenCloseTransitionEnabledValue");
            }
        }

        public bool IsProEnabled
        {
            get { return _bIsProEnabled; }
            set
            {
                _bIsProEnabled = value;
                OnPropertyChanged("IsProEnabled");
            }
        }
        public bool IsEnableMotorEnabled
        {
            get { return _bIsEnableMotorEnabled; }
            set
            {
                _bIsEnableMotorEnabled = value;
                OnPropertyChanged("IsEnableMotorEnabled");
            }
        }

        public string VelocityUnits
        {
            get { return _motionController.UnitsConverter.VelocityUnit; }
        }

        public double FinalSpeedMaximum
        {
            get { return _motionController.ConfigHelper.MotorSettings.MaxMotorSpeed; }
        }

        public double OscillationAmplitude
        {
            // Reading has a side effect: each read resets the scope's MaxY to twice the drive's
            // final speed in user units. Every binding read therefore keeps the scale in step with
            // OpenLoopFinalSpeedValue.
            get
            {
                SensorlessOpenloopScopeModel.MaxY = (_motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed) * 2);
                return _oscillationAmplitude;
            }
            set
            {
                _oscillationAmplitude = value;
                // The amplitude is held in user units here and written to the generator in drive
                // units.
                _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude = _motionController.UnitsConverter.GetVelocityDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationAmplitude");
            }
        }

        public double OscillationFrequency
        {
            get
            {
                // The scope window spans two periods: 0.5 Hz gives 1 / 0.5 * 2 = 4.
                SensorlessOpenloopScopeModel.Duration = ((1 / _oscillationFrequency) * 2);
                return _oscillationFrequency;
            }
            set
            {
                _oscillationFrequency = value;
                // The frequency goes to the generator unconverted.
                _motionController.ConfigHelper.SourcesSettings.ISignalFrequencyReal = value;
                CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));
                OnPropertyChanged("OscillationFrequency");
            }
        }

        public bool IsMotorEnabled
        {
            get { return _bIsMotorEnabled; }
            set
            {
                _bIsMotorEnabled = value;
                OnPropertyChanged("IsMotorEnabled");
            }
        }
        private bool IsMotorDisabled
        {
            get { return _bIsMotorDisabled; }
            set
            {
                _bIsMotorDisabled = value;
                OnPropertyChanged("IsMotorDisabled");
            }
        }
        public string AccelerationUnits
        {
            get { return _motionController.UnitsConverter.AccelerationUnit; }
        }
        /// <summary>
        /// The controller's event reader calls this for the statusword. It keeps only the low 16
        /// bits of the value, and any exception is ignored.
        /// </summary>
        private void StatusWordDelegate(byte u8ID, UInt32 u32Index, byte u8SubIndex, UInt32 dwObjSize, Int64 i64Data, bool isReadOperation)
        {
            try
            {
                UInt16 newStatusWord = (UInt16)i64Data;
                _u16StatusWord = newStatusWord;
            }
            catch (Exception )
            {            }
        }

        public SensorlessOpenloopScopeModel SensorlessOpenloopScopeModel
        {
            get { return _sensorlessOpenloopScopeModel; }
            set
            {
                _sensorlessOpenloopScopeModel = value;
                OnPropertyChanged("SensorlessOpenloopScopeModel");
            }
        }

        public bool IsNativeUnitsEnabled
        {
            // Read fresh from the configuration on every access and converted with
            // Convert.ToBoolean.
            get { return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units")); }
        }
        #endregion

        #region User methods
        public void RestoreToOriginalValues()
        {
        }

        /// <summary>
        /// Runs on the worker thread. Setup happens once, then the cycle loop repeats until
        /// CancelAsync is called. Afterwards the drive is switched on unless the status bar reports
        /// a fault. Setup errors are shown inside the UI callback; other errors are shown only
        /// while the connection is up.
        /// </summary>
        private void WorkerFineTuningDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            try
            {
                // Drive setup and scope start run on the UI thread and are awaited, so the cycle
                // loop below begins after this setup has run.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        // Writes 0x02 to the transition setting and sends the Sensorless category
                        // before the operation mode is changed.
                        _motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled = 0x02;
                        CategoryHelper.WriteParametersOfCategory(Category.Sensorless, _motionController, false, false, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Sensorless, _motionController, false));

                        _motionController.ConfigHelper.MotionSettings.OperationMode = OperationMode.ProfileVelocity;
                        CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                        //See PulseGenerator.pdf document and PDO object dictionary
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x01"); // Bit0 = Enable Pulse Gen
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x02", "0x606B"); // Connect to Velocity Demand (606Bh)
                        _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x03", "0x0"); //Sub-source of Mux register

                        // The internal generator is chosen as the command source only after the
                        // pulse generator has been wired up above.
                        _motionController.ConfigHelper.SourcesSettings.CommandSource = CommandSources.InternalGenerator;
                        CategoryHelper.WriteParametersOfCategory(Category.CommandSource, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.CommandSource, _motionController));

                        _motionController.ConfigHelper.MotionSettings.InterpolationPeriod = 0x1;
                        _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex = 0.0001m; // Default value
                        CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));

                        SensorlessOpenloopScopeModel.Duration = ((1 / _oscillationFrequency) * 2);
                        SensorlessOpenloopScopeModel.IsAnnotationsEnabled = false;
                        // The scope worker starts last, after every category write, so it records
                        // the cycles that follow.
                        SensorlessOpenloopScopeModel.Worker.RunWorkerAsync();
                    }
                    catch (System.Exception)
                    {
                        MCManagerClass.ShowError("Monitoring is not able to run, please try again.");
                    }
                }));
                try
                {
                    // The first enable happens here and its failure is ignored; each cycle enables
                    // the drive again anyway.
                    _motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);
                }
                catch (System.Exception) { }
                double firtcount = 0;
                // firtcount adds up the time waited in a cycle; timeExtended adds 100 on top of
                // the lock and open-loop times.
                double timeExtended = 100;
                // Each pass is one start and stop cycle: enable, set the target velocity,
                // wait for lock plus open-loop time, then drop back to switch-on. The loop ends
                // only on cancellation.
                while (!worker.CancellationPending)
                {
                    // Captures the current target before it is overwritten with "0" below, so the
                    // value set through OpenLoopFinalSpeedValue survives every cycle.
                    string velocityRegValue = _targetVelocityObject.Value;
                    // Read from the config on every pass, so edits take effect on the next cycle.
                    // Example: a LockTime of 500 and an OpenLoopTime of 1000 give 1600. The loop
                    // below sleeps while the count is under 1600, which is 11 steps of 150, about
                    // 1650, before the drive drops to switched-on.
                    double Forecasting_TimeBeTweenBeginMove_Timestop = _motionController.ConfigHelper.SensorsSettings.LockTime + _motionController.ConfigHelper.SensorsSettings.OpenLoopTime + timeExtended;
                    {
                        _motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);
                        _targetVelocityObject.Value = "0";
                        _motionController.writeMCObjectToNetwork(_targetVelocityObject); // this is to ensure that Pulse Gen is reset to 0 velocity at start
                        Thread.Sleep(10);
                        _targetVelocityObject.Value = velocityRegValue; // So we asure Command Velocity (60FFh) will be 0 before Pulse Gen (2C55h)
                        _motionController.writeMCObjectToNetwork(_targetVelocityObject);

                        // Also checks cancellation, so a disable request ends the wait within one
                        // 150 step.
                        for (; firtcount < Forecasting_TimeBeTweenBeginMove_Timestop && !worker.CancellationPending; firtcount += PROFILE_VELOCITY_POLLING_ms)
                        {
                            System.Threading.Thread.Sleep(PROFILE_VELOCITY_POLLING_ms);
                        }
                        // Reset so that the next cycle waits the full time again.
                        firtcount = 0;
                        _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchedOn, false);
                    }
                }
                // The drive is switched on only when the status bar shows neither fault nor fault
                // reaction.
                if (Statusbar.Instance.DriveStatus != StateMachine.Fault && Statusbar.Instance.DriveStatus != StateMachine.FaultReactionActive) //SW Statis
                {
                    try
                    {
                        _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchedOn, false);
                    }
                    catch (Exception)
                    { }
                }
                // Marks the run as cancelled in the completion arguments;
                // _bWorkerFineTuningCompleted does not read this flag.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                // When the link is lost, the error is not shown. Otherwise it is shown on the UI
                // thread without waiting.
                if (!_motionController.ConnectionLost)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        MCManagerClass.ShowError(ex.Message);
                    }));
                }
            }
        }

        /// <summary>
        /// Runs after the worker ends by cancellation or error. It stops the scope, enables the
        /// enable button, writes 0x1 to pulse generator sub-index 0x01 (failures ignored), then
        /// turns annotations and status bar polling back on.
        /// </summary>
        private void _bWorkerFineTuningCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SensorlessOpenloopScopeModel.Worker.CancelAsync();
                IsEnableMotorEnabled = true;
                //See PulseGenerator.pdf document and PDO object dictionary
                try
                {
                    _motionController.writeMCObjectToNetworkConfirmed("0x2C55", "0x01", "0x1");
                }
                catch (System.Exception)
                { }
                IsMotorDisabled = true;
                SensorlessOpenloopScopeModel.IsAnnotationsEnabled = true;
                Statusbar.Instance.CanPoolDriveInformation = true;
            }));
        }
        #endregion

        #region Commands
        public ICommand EnableMotorCommand { get; set; }
        public void OnEnableMotor(object arg)
        {
            // Assigning each field to itself reruns both setters, so frequency and amplitude are
            // written to the CommandSource category again before the test starts.
            OscillationFrequency = _oscillationFrequency;
            OscillationAmplitude = _oscillationAmplitude;

            IsEnableMotorEnabled = false;
            // Another click while the test runs starts nothing, because the worker is started only
            // when idle.
            if (!_bWorkerFineTuning.IsBusy)
            {
                _bWorkerFineTuning.RunWorkerAsync();
            }
        }

        public ICommand DisableMotorCommand { get; set; }
        public void OnDisableMotor(object arg)
        {
            IsMotorDisabled = true;
            if (_bWorkerFineTuning.IsBusy)
            {
                _bWorkerFineTuning.CancelAsync();
            }
            // Cancels the scope worker only when it supports cancellation.
            if (SensorlessOpenloopScopeModel.Worker.WorkerSupportsCancellation == true)
            {
                SensorlessOpenloopScopeModel.Worker.CancelAsync();
            }
            IsEnableMotorEnabled = true;
            // Switches the drive on at once from the UI thread, without waiting for the worker
            // loop to see the cancellation. The worker does the same on exit unless the drive is
            // faulted.
            _motionController.setStateMachine(EStateMachineStatusManaged.ValueSwitchedOn, true);
        }
        #endregion
        #region Generic methods

        public void Load()
        {
        }

        public void Unload()
        {
            // Only asks for cancellation. The worker stops after its current 150 step, and then
            // the completion handler runs.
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

        #region Delegates

        public delegate void SignalTypeHandler(string value);
        #endregion
    }
}
