/*
 * Runs a drive-side monitoring capture of two registers (an actual and a demand value) and turns
 * the samples into chart points for a WPF view. The constructor builds two ScopeRegisterChannel
 * objects, gets the MCLIB_NET Monitoring object for the controller's node, and maps the channels
 * to monitoring entries in list order. A BackgroundWorker starts the capture through the UI
 * dispatcher, polls the monitoring state to publish progress text, and then reads the samples and
 * converts them into user units for each channel type. It repeats while AutoRearmEnabled is set,
 * and its completion handler stops monitoring and sets status-bar polling back on. A
 * System.Timers.Timer drives the progress bar through events.
 */
using MCManager.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Linq.Expressions;
using Telerik.Windows.Data;
using System.Timers;
using MCTools.Models.Scope;
using MCTools.Models.Scope.Enums;

namespace MCTools.Models.Sensorless
{
    /// <summary>
    /// One instance holds the axis settings, progress events and capture loop for a view. Handlers
    /// for RefreshProgressBar, RefreshProgressBarText, ResetProgressBar and StopMonitoring must be
    /// attached before the worker runs, because the code invokes these events directly.
    /// </summary>
    internal class SensorlessMonitoringModel : Telerik.Windows.Controls.ViewModelBase
    {
        /// <summary>
        /// Every error dialog raised by the capture loop and its completion path shows this same
        /// text.
        /// </summary>
        private const string SENSORLESS_MONITORING_ERROR_MESSAGE = "There was a problem monitoring this operation.";

        /// <summary>
        /// Raised from the timer's Elapsed handler with a count from 1 to 100. With no
        /// SynchronizingObject set, handlers run on a thread-pool thread and not on the UI thread.
        /// </summary>
        public delegate void RefreshProgressBarHandler(double value);
        public event RefreshProgressBarHandler RefreshProgressBar;

        /// <summary>
        /// Raised only inside ScopeStateChanged's dispatcher call, so handlers run on the UI
        /// thread.
        /// </summary>
        public delegate void RefreshProgressBarTextHandler(string value);
        public event RefreshProgressBarTextHandler RefreshProgressBarText;

        /// <summary>
        /// Raised with 0 from the worker thread at the start of each pass that shows the progress
        /// bar.
        /// </summary>
        public event RefreshProgressBarHandler ResetProgressBar;

        /// <summary>
        /// Raised from the worker thread after a pass that finds MotorDisabled set.
        /// </summary>
        public delegate void StopMonitoringHandler();
        public event StopMonitoringHandler StopMonitoring;

        private MCManager.Models.MotionController _motionController;

        private BackgroundWorker _bWorkerMonitoring;

        /// <summary>
        /// The actual and demand channels are the two that the constructor maps to monitoring
        /// entries.
        /// </summary>
        private ScopeRegisterChannel _motionActualChannel;
        private ScopeRegisterChannel _motionDemandChannel;
        private ScopeRegisterChannel _voltageDemandChannel;

        /// <summary>
        /// List order fixes the entry numbers: the first channel goes to entry 1 and the second to
        /// entry 2. The chart-building loop reads samples back in the same order.
        /// </summary>
        private List<IScopeChannel> _channels;

        /// <summary>
        /// _minY and _maxY hold bounds relative to _initialY; the MinY and MaxY getters add the
        /// offset.
        /// </summary>
        private string _actualIndex, _demandIndex, _voltageDemandIndex;
        private double _minX, _maxX, _minY, _maxY;

        private double _dPanZoomStart, _dPanZoomStop;

        /// <summary>
        /// Chooses the vertical axis title and is also passed to both channels at construction.
        /// </summary>
        private RegisterType registerType;

        private bool _motorDisabled = false;
        public System.Timers.Timer ProgressBarTimer;
        private double _progressBarValue;
        private double _progressBarDuration;


        private string _annotationsGroup;

        /// <summary>
        /// When set, the chart points of both channels are cleared after the current pass is drawn,
        /// and the flag is then reset on the UI thread.
        /// </summary>
        public bool IsResetActive { get; set; }

        public MCLIB_NET.Monitoring _monitoring;
  
        /// <summary>
        /// The actual object is looked up with subindexMeasured and the demand object with
        /// subindexEstimated. No object is resolved for voltageDemandIndex; only the string is
        /// stored.
        /// </summary>
        public SensorlessMonitoringModel(MCManager.Models.MotionController motionController, string actualIndex, string demandIndex, string voltageDemandIndex, 
            RegisterType registerType, string subindexEstimated = "0x0", string subindexMeasured = "0x0", byte OpenCloseLoopIndex = 0)
        {
            // The worker can be cancelled. Cancellation ends the state-polling loop and the
            // auto-rearm loop, and it skips the chart update.
            _bWorkerMonitoring = new BackgroundWorker();
            _bWorkerMonitoring.DoWork += new DoWorkEventHandler(WorkerDoWorkMonitoring);
            _bWorkerMonitoring.WorkerSupportsCancellation = true;
            _bWorkerMonitoring.RunWorkerCompleted += _bWorkerMonitoringCompleted;

            _motionController = motionController;

            _actualIndex = actualIndex;
            _demandIndex = demandIndex;
            _voltageDemandIndex = voltageDemandIndex;

            MCObject actualObject = _motionController.getObjectByIndex(_actualIndex, subindexMeasured);
            MCObject demandObject = _motionController.getObjectByIndex(_demandIndex, subindexEstimated);

            this.registerType = registerType;

            _motionActualChannel = new ScopeRegisterChannel(actualObject, registerType, "c", "s");
            _motionDemandChannel = new ScopeRegisterChannel(demandObject, registerType, "c", "s");

            _channels = new List<IScopeChannel>() { _motionActualChannel, _motionDemandChannel };
           
            _annotationsGroup = "";

            // Uses the first channel of the device instance and picks the node whose ID matches
            // the controller's NodeID.
            this._monitoring = _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).Monitoring;
            // The entries are mapped right away, so the monitoring object is configured before the
            // first run.
            UpdateMonitoringChannels();

            // _maxX starts at 0, so this assignment passes the change check and also sets
            // MajorStepX to 1. MaxX later becomes the capture Duration.
            MaxX = 10;
            MinX = 0;
            _progressBarValue = 0;
            _progressBarDuration = 0;
            // The interval is set later by AnimateProgBar before the timer is enabled.
            ProgressBarTimer = new System.Timers.Timer();
            ProgressBarTimer.Elapsed += new ElapsedEventHandler(ProgressBarTimer_Tick);
            _motorDisabled = false;
        }

      

        /// <summary>
        /// Resets the monitoring object, sets the trigger delay to zero and clears entries 1 to 4,
        /// then maps each channel in _channels order to entries starting at 1. It is called from
        /// the constructor and again at the start of every worker run. With two channels, entries 3
        /// and 4 stay unmapped.
        /// </summary>
        public void UpdateMonitoringChannels()
        {
            _monitoring.Init();
            _monitoring.TriggerDelay = 0;
            _monitoring.UnmapRegisterFromEntry(1);
            _monitoring.UnmapRegisterFromEntry(2);
            _monitoring.UnmapRegisterFromEntry(3);
            _monitoring.UnmapRegisterFromEntry(4);
            byte i = 1;
            foreach (var channel in _channels)
            {
                MCLIB_NET.Register newRegister = new MCLIB_NET.Register();
                // The channel's index string is parsed to a 32-bit value and its subindex string
                // to an 8-bit value by DataConverter.
                newRegister.address = new MCLIB_NET.Address()
                {
                    index = DataConverter.getNumericValueU32(((ScopeRegisterChannel)channel).Object.Index),
                    subIndex = DataConverter.getNumericValueU8(((ScopeRegisterChannel)channel).Object.SubIndex)
                };
                newRegister.dataSize = GetDataSizeManagedFromDataType(((ScopeRegisterChannel)channel).Object.DataType);
                _monitoring.MapRegisterToEntry(i++, newRegister);
            }
        }

        /// <summary>
        /// Converts a register data type into the monitoring library's sample size. Seven types map
        /// one to one, and every other type, including UInt32, falls to Uint32.
        /// </summary>
        public static MCLIB_NET.EDataSizeManaged GetDataSizeManagedFromDataType(DataTypeValue dataTypeValue)
        {
            switch (dataTypeValue)
            {
                case DataTypeValue.Boolean:
                    return MCLIB_NET.EDataSizeManaged.Bool;
                case DataTypeValue.Int8:
                    return MCLIB_NET.EDataSizeManaged.Int8;
                case DataTypeValue.Int16:
                    return MCLIB_NET.EDataSizeManaged.Int16;
                case DataTypeValue.Int32:
                    return MCLIB_NET.EDataSizeManaged.Int32;
                case DataTypeValue.UInt8:
                    return MCLIB_NET.EDataSizeManaged.Uint8;
                case DataTypeValue.UInt16:
                    return MCLIB_NET.EDataSizeManaged.Uint16;
                case DataTypeValue.Float:
                    return MCLIB_NET.EDataSizeManaged.Float;
                default:
                    return MCLIB_NET.EDataSizeManaged.Uint32;
            }
        }

        /// <summary>
        /// Callers start and cancel the capture through this worker with RunWorkerAsync and
        /// CancelAsync.
        /// </summary>
        public BackgroundWorker Worker { get { return _bWorkerMonitoring; } }
        public ScopeRegisterChannel MotionActualChannel
        {
            get { return _motionActualChannel; }
            set { _motionActualChannel = value; this.OnPropertyChanged("MotionActualChannel"); }
        }

        public ScopeRegisterChannel MotionDemandChannel
        {
            get { return _motionDemandChannel; }
            set { _motionDemandChannel = value; this.OnPropertyChanged("MotionDemandChannel"); }
        }

        public ScopeRegisterChannel VoltageDemandChannel
        {
            get { return _voltageDemandChannel; }
            set { _voltageDemandChannel = value; this.OnPropertyChanged("VoltageDemandChannel"); }
        }

        public string ChartHorizontalAxisTitle
        {
            get
            {
                return "Time (ms)";
            }
        }

        /// <summary>
        /// Position and Velocity titles use the controller's current unit names, and Torque is
        /// shown in per mille. Any other register type gives an empty title.
        /// </summary>
        public string ChartVerticalAxisTitle
        {
            get
            {
                string strReturn = "";
                switch (registerType)
                {
                    case RegisterType.Position:
                        strReturn = "Position (" + _motionController.UnitsConverter.PositionUnit + ")";
                        break;
                    case RegisterType.Velocity:
                        strReturn = "Velocity (" + _motionController.UnitsConverter.VelocityUnit + ")";
                        break;
                    case RegisterType.Torque:
                        strReturn = "Torque (‰)";
                        break;
                }
                return strReturn;
            }
        }

        public string ActualIndex
        {
            get { return _actualIndex; }
            set { _actualIndex = value; this.OnPropertyChanged("ActualIndex"); }
        }

        public string DemandIndex
        {
            get { return _demandIndex; }
            set { _demandIndex = value; this.OnPropertyChanged("DemandIndex"); }
        }

        public string VoltageDemandIndex
        {
            get { return _voltageDemandIndex; }
            set { _voltageDemandIndex = value; this.OnPropertyChanged("VoltageDemandIndex"); }
        }

        public double MinX
        {
            get { return _minX; }
            set { if (_minX != value) { _minX = value; this.OnPropertyChanged("MinX"); } }
        }

        /// <summary>
        /// A change also sets ten major ticks across the axis: a value of 10 gives a step of 1, and
        /// 250 gives 25. The worker uses the value as the monitoring Duration, so the capture
        /// length follows the axis width.
        /// </summary>
        public double MaxX
        {
            get { return _maxX; }
            set
            {
                if (_maxX != value)
                {
                    _maxX = value;
                    MajorStepX = value / 10;
                    this.OnPropertyChanged("MajorStepX");
                    this.OnPropertyChanged("MaxX");
                }
            }
        }

        /// <summary>
        /// This property raises no notification of its own; the MaxX setter raises MajorStepX for
        /// it.
        /// </summary>
        public double MajorStepX { get; set; }

        private double _initialY;

        /// <summary>
        /// MinY and MaxY are announced as well, because both getters add this offset.
        /// </summary>
        public double InitialY
        {
            get { return _initialY; }
            set { if (_initialY != value) { _initialY = value; this.OnPropertyChanged("InitialY"); this.OnPropertyChanged("MinY"); this.OnPropertyChanged("MaxY"); } }
        }


        /// <summary>
        /// The setter compares and stores the raw bound without the offset; only the getter adds
        /// InitialY.
        /// </summary>
        public double MinY
        {
            get { return _minY + _initialY; }
            set { if (_minY != value) { _minY = value; this.OnPropertyChanged("MinY"); } }
        }
        public double MaxY
        {
            get { return _maxY + _initialY; }
            // The setter sets a symmetric range around InitialY with five major steps on each
            // side. For example, MaxY = 50 with InitialY = 20 makes MaxY read 70, MinY read -30,
            // and MajorStepY equal 10.
            set
            {
                if (_maxY != value)
                {
                    _maxY = value;
                    MinY = -value;
                    MajorStepY = value / 5;
                    this.OnPropertyChanged("MajorStepY");
                    this.OnPropertyChanged("MaxY");
                }
            }
        }
        public double MajorStepY { get; set; }

        public double PanZoomStart
        {
            get { return _dPanZoomStart; }
            set
            {
                if (_dPanZoomStart != value)
                {
                    _dPanZoomStart = value;
                    this.OnPropertyChanged("PanZoomStart");
                }
            }
        }

        public double PanZoomStop
        {
            get { return _dPanZoomStop; }
            set
            {
                if (_dPanZoomStop != value)
                {
                    _dPanZoomStop = value;
                    this.OnPropertyChanged("PanZoomStop");
                }
            }
        }

        public string AnnotationsGroup
        {
            get { return _annotationsGroup; }
            set { _annotationsGroup = value; this.OnPropertyChanged("AnnotationsGroup"); }
        }

        /// <summary>
        /// Read as seconds by the worker: 2.5 becomes 2500 ms, and AnimateProgBar turns that into a
        /// 25 ms tick, so 100 ticks take about 2.5 s.
        /// </summary>
        public double ProgressBarDuration
        {
            get { return _progressBarDuration; }
            set { _progressBarDuration = value; this.OnPropertyChanged("ProgressBarDuration"); }
        }
        
        /// <summary>
        /// Checked once per pass; when true, the worker raises StopMonitoring and clears the flag.
        /// </summary>
        public bool MotorDisabled
        {
            get { return _motorDisabled; }
            set { _motorDisabled = value; this.OnPropertyChanged("MotorDisabled"); }
        }

        /// <summary>
        /// Read at the end of each pass; while true and not cancelled, the worker starts another
        /// capture.
        /// </summary>
        public bool AutoRearmEnabled { get; set; }

        /// <summary>
        /// When true, the worker skips the progress bar and ScopeStateChanged blanks the progress
        /// text.
        /// </summary>
        public bool IsStepMonitoring { get; set; }

        /// <summary>
        /// Status-bar drive polling is turned off for the whole run and turned back on only in the
        /// completion handler. The first capture starts on the UI thread, and each later pass
        /// restarts it on the worker thread. Every pass polls the state, then builds the chart on
        /// the UI thread.
        /// </summary>
        private void WorkerDoWorkMonitoring(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = false;
            try
            {
                // Mapping again here makes each run pick up the current channel list before
                // capturing.
                UpdateMonitoringChannels();

                // The first capture is started in the dispatcher call below, so the first pass of
                // the loop must not start it again.
                bool firstRun = true;

                // Dispatcher.Invoke blocks the worker until this action completes. The wait loop
                // inside spins on the UI thread until the monitoring state reports Idle, and only
                // then sets the duration and starts the run.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        do
                        {
                            // Wait for any other monitoring process
                        } while (_monitoring.State != MCLIB_NET.EMonitoringStateManaged.Idle);

                        _monitoring.Duration = MaxX;
                        _monitoring.RunAsync();
                    }
                    catch (Exception)
                    {
                        MCManagerClass.ShowError(SENSORLESS_MONITORING_ERROR_MESSAGE);
                    }

                }));
              
                do
                {
                    try
                    {
                        // Initialize the progress bar using the IsStepMonitoring and ActualIndex properties
                        // Not a step monitoring and the objects are not 0x6077 or 0x2361
                        
                        try
                        {
                            // The progress bar is shown only for non-step monitoring when
                            // ActualIndex is neither of the two listed objects. It is reset to 0
                            // and then the timer is armed.
                            if (!IsStepMonitoring && ActualIndex != "0x6077" && ActualIndex != "0x2361")
                            {
                                _progressBarValue = 0;
                                this.ResetProgressBar(_progressBarValue);
                                // The cast truncates, so 1.2345 s becomes 1234 ms.
                                int miliseconds = (int) (ProgressBarDuration * 1000);
                                AnimateProgBar(miliseconds);
                                ProgressBarTimer.Start();
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Something went wrong with ProgressBar");
                        }
                        

                        // If the restart throws, this pass skips state polling and the chart
                        // update but still handles the reset and motor-disabled flags, and then it
                        // may rearm.
                        bool exception = false;
                        if (firstRun)
                        {
                            firstRun = false;
                        }
                        else
                        {
                            try
                            {
                                _monitoring.Duration = MaxX;
                                _monitoring.RunAsync();
                            }
                            catch (Exception)
                            {
                                exception = true;
                            }
                        }

                        if (!exception)
                        {

                            // Polls about every millisecond and reports only state transitions. It
                            // stops on Idle or on cancellation. If the state is already Idle, the
                            // loop is skipped and the data is read at once.
                            var lastState = _monitoring.State;
                            while (lastState != MCLIB_NET.EMonitoringStateManaged.Idle && !worker.CancellationPending)
                            {
                                var actualState = _monitoring.State;
                                if (actualState != lastState)
                                {
                                    switch (actualState)
                                    {
                                        case MCLIB_NET.EMonitoringStateManaged.Preparing:
                                            ScopeStateChanged(ScopeState.Preparing);
                                            break;
                                        case MCLIB_NET.EMonitoringStateManaged.WaitingForTrigger:
                                            ScopeStateChanged(ScopeState.WaitingForTrigger);
                                            break;
                                        case MCLIB_NET.EMonitoringStateManaged.FillingEntries:
                                            ScopeStateChanged(ScopeState.FillingEntries);
                                            break;
                                        case MCLIB_NET.EMonitoringStateManaged.CollectingData:
                                            ScopeStateChanged(ScopeState.CollectingData);
                                            break;
                                        case MCLIB_NET.EMonitoringStateManaged.Idle:
                                        default:
                                            ScopeStateChanged(ScopeState.IDLE);
                                            break;
                                    }
                                    lastState = actualState;
                                }
                                System.Threading.Thread.Sleep(1);
                            }
                            // Samples are read and the chart is rebuilt on the UI thread. A
                            // cancellation that arrives during polling skips the whole update.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                if (!worker.CancellationPending)
                                {
                                    // One time list is shared by all channels and indexed by
                                    // sample number, so it needs at least as many entries as each
                                    // channel's samples.
                                    List<double> times = _monitoring.GetTimeValues();
                                    byte indexChart = 1;
                                    foreach (var channel in _channels)
                                    {
                                        channel.ChartPoints.Clear();
                                        RadObservableCollection<ScopeChartPoint> newChartPoints = new RadObservableCollection<ScopeChartPoint>();
                                        // indexChart follows the same numbering that
                                        // UpdateMonitoringChannels used when mapping, so each
                                        // channel reads its own entry.
                                        List<int> values = _monitoring.GetSamplesForEntry(indexChart);
                                        for (int i = 0; i < values.Count; i++)
                                        {
                                            double value;
                                            // Raw native samples are converted by channel type. A
                                            // Motion channel picks position, velocity or torque
                                            // conversion from the current operation mode. Torque
                                            // and Regular channels, and Motion in any other mode,
                                            // keep the raw value.
                                            switch (channel.Type)
                                            {
                                                case RegisterType.Position:
                                                    value = _motionController.UnitsConverter.positionNativeToUser(values[i], _motionController.UnitsConverter.PositionUnit);
                                                    break;
                                                case RegisterType.Velocity:
                                                    value = _motionController.UnitsConverter.velocityNativeToUser(values[i], _motionController.UnitsConverter.VelocityUnit);
                                                    break;
                                                case RegisterType.Acceleration:
                                                    value = _motionController.UnitsConverter.accelerationNativeToUser(values[i], _motionController.UnitsConverter.AccelerationUnit);
                                                    break;
                                                case RegisterType.Torque:
                                                    value = values[i];
                                                    break;
                                                case RegisterType.Motion:
                                                    if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                    {
                                                        value = _motionController.UnitsConverter.positionNativeToUser(values[i], _motionController.UnitsConverter.PositionUnit);
                                                    }
                                                    else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                    {
                                                        value = _motionController.UnitsConverter.velocityNativeToUser(values[i], _motionController.UnitsConverter.VelocityUnit);
                                                    }
                                                    else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                    {
                                                        value = _motionController.UnitsConverter.torqueNativeToUser(values[i], _motionController.UnitsConverter.RotaryTorqueUnit);
                                                    }
                                                    else
                                                    {
                                                        value = values[i];
                                                    }
                                                    break;
                                                case RegisterType.Regular:
                                                default:
                                                    value = values[i];
                                                    break;
                                            }
                                            // Values are stored as decimal and times are rounded
                                            // to 4 places: 0.123456 becomes 0.1235.
                                            channel.ChartPoints.Add(new ScopeChartPoint((decimal)value, Math.Round(times[i], 4)));
                                        }
                                        indexChart++;
                                    }
                                }
                            }));
                        }

                        // Because this runs after the chart update, a reset requested during a
                        // pass wipes the points just drawn.
                        if (IsResetActive)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                try
                                {
                                    MotionActualChannel.ChartPoints.Clear();
                                    MotionDemandChannel.ChartPoints.Clear();
                                    IsResetActive = false;
                                }
                                catch (Exception)
                                {
                                    MCManagerClass.ShowError(SENSORLESS_MONITORING_ERROR_MESSAGE);
                                }
                            }));
                        }

                        if (MotorDisabled)
                        {
                            // This is invoked on the worker thread, and MotorDisabled's change
                            // notification is raised there too.
                            StopMonitoring();
                            MotorDisabled = false;
                        }
                    }
                    catch (Exception)
                    {
                        // An error in one pass is reported, and the loop still rearms if
                        // AutoRearmEnabled is set.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            MCManagerClass.ShowError(SENSORLESS_MONITORING_ERROR_MESSAGE);
                        }));
                    }
                       
                } while (AutoRearmEnabled && !worker.CancellationPending);
            }
            catch(Exception ex)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    MCManagerClass.ShowError(SENSORLESS_MONITORING_ERROR_MESSAGE);
                }));
            }


            // Runs after the loop ends normally, by cancellation or by error, so bindings to both
            // channels refresh.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this.OnPropertyChanged(() => this.MotionActualChannel);
                this.OnPropertyChanged(() => this.MotionDemandChannel);
            }));
        }

        /// <summary>
        /// Stopping here also halts a capture still running on the drive after cancellation, and it
        /// turns status-bar drive polling back on to match the start of WorkerDoWorkMonitoring.
        /// </summary>
        private void _bWorkerMonitoringCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _monitoring.Stop();
                MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = true;
            }));
        }

        /// <summary>
        /// Adds 1 per tick up to 100 and reports it only while monitoring is not Idle. The timer
        /// stops when monitoring reaches Idle or when the count hits 100.
        /// </summary>
        private void ProgressBarTimer_Tick(object sender, EventArgs e)
        {
            if (_progressBarValue < 100)
            {
                _progressBarValue += 1;
                try
                {
                    if (_monitoring.State != MCLIB_NET.EMonitoringStateManaged.Idle)
                    {
                        RefreshProgressBar(_progressBarValue);
                    }
                    else
                    {
                        ProgressBarTimer.Stop();
                    }
                }
                catch (Exception ex)
                {
                    
                }
            }
            else
            {
                ProgressBarTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Arms the timer only when it is not already running, so a pass that starts while the bar
        /// is still animating keeps the existing animation. Integer division spreads the duration
        /// over 100 ticks: 2500 ms gives a 25 ms interval.
        /// </summary>
        public void AnimateProgBar(Int32 milliSeconds)
        {
            if (!ProgressBarTimer.Enabled)
            {
                _progressBarValue = 0;
                ProgressBarTimer.Interval = milliSeconds/100;
                ProgressBarTimer.Enabled = true;
            }
        }

        private string _sEmptyContentText;
        /// <summary>
        /// Status text for the chart while it has no data; ScopeStateChanged updates it on each
        /// state transition.
        /// </summary>
        public string EmptyContentText
        {
            get { return _sEmptyContentText; }
            set
            {
                _sEmptyContentText = value;
                OnPropertyChanged(nameof(EmptyContentText));
            }
        }

        /// <summary>
        /// Marshals to the UI thread, maps the state to a status message, stores it in
        /// EmptyContentText and forwards it through RefreshProgressBarText. IDLE and FillingEntries
        /// share the same message. An unknown state sends empty text and leaves EmptyContentText
        /// unchanged. Step monitoring then overrides the forwarded text with an empty string.
        /// </summary>
        internal void ScopeStateChanged(ScopeState newScopeState)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                switch (newScopeState)
                {
                    case ScopeState.IDLE:
                        EmptyContentText = "Trigger activated, drive is recording data ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    case ScopeState.Preparing:
                        EmptyContentText = "Configuring monitoring ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    case ScopeState.WaitingForTrigger:
                        EmptyContentText = "Waiting for trigger to activate ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    case ScopeState.FillingEntries:
                        EmptyContentText = "Trigger activated, drive is recording data ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    case ScopeState.CollectingData:
                        EmptyContentText = "Monitoring finished, collecting data ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    default:
                        RefreshProgressBarText("");
                        break;
                }
                if (IsStepMonitoring)
                {
                    RefreshProgressBarText("");
                }
            }));
        }
    }
}
