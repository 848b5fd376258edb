/*
 * Runs a repeating capture of four sensorless current registers through the drive's monitoring
 * engine and turns the samples into chart points for a WPF view bound to this model's properties.
 * The constructor builds the four register channels, takes the monitoring object of the drive's
 * node, and maps the channels onto monitoring entries 1 to 4 through UpdateMonitoringChannels.
 * Starting Worker runs WorkerDoWorkMonitoring on a background thread. That method re-maps the
 * entries, starts a capture, polls the monitoring state and reports it through ScopeStateChanged,
 * then converts each entry's samples on the UI dispatcher and rescales the Y axis; with
 * AutoRearmEnabled it repeats until cancelled. A System.Timers.Timer moves a 0–100 progress value
 * in parallel, and the completion handler stops monitoring and lets the status bar poll the drive
 * again. Entry numbers follow the order of the channel list, so mapping and reading must walk that
 * same list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Timers;
using Telerik.Windows.Controls;

namespace MCTools.Models.Sensorless
{
    /// <summary>
    /// View model for the sensorless monitoring chart; ViewModelBase supplies OnPropertyChanged,
    /// which every bindable setter here raises so the view refreshes.
    /// </summary>
    class SensorlessSMOMonitoringModel : ViewModelBase
    {
        /// <summary>
        /// Drive model that supplies the object dictionary lookups, unit conversion, sensor and
        /// motor settings, and the online node used for monitoring.
        /// </summary>
        private MCManager.Models.MotionController _motionController;

        /// <summary>
        /// Runs WorkerDoWorkMonitoring off the UI thread; it supports cancellation, and its
        /// completed handler stops monitoring.
        /// </summary>
        private BackgroundWorker _bWorkerMonitoring;

        // Monitoring channels
        private ScopeRegisterChannel _motionMeasuredIAlphaChannel;
        /// <summary>
        /// These channel fields are also the items of _channels, so a chart bound to a property
        /// reads the same ChartPoints that the worker fills.
        /// </summary>
        private ScopeRegisterChannel _motionEstimatedIAlphaChannel;
        private ScopeRegisterChannel _motionMeasuredIBetaChannel;
        private ScopeRegisterChannel _motionEstimatedIBetaChannel;
        private ScopeRegisterChannel _voltageDemandChannel;
        /// <summary>
        /// Order matters: the position in this list is the monitoring entry number, starting at 1,
        /// both when mapping in UpdateMonitoringChannels and when reading samples in the worker.
        /// </summary>
        private List<IScopeChannel> _channels;

        // Indexes
        private string _measuredIAlphaIndex;
        /// <summary>
        /// The index strings are only stored and exposed; the channel objects themselves are looked
        /// up with fixed index and subindex pairs in the constructor.
        /// </summary>
        private string _estimatedIAlphaIndex;
        private string _measuredIBetaIndex;
        private string _estimatedIBetaIndex;
        private string _voltageDemandIndex;

        #region Charting
        /// <summary>
        /// Chart axis limits; the Y limits are stored relative to _initialY, and the public getters
        /// add that offset.
        /// </summary>
        private double _minX;
        private double _maxX;
        private double _minY;
        private double _maxY;

        /// <summary>
        /// Backing values for the chart's pan and zoom range; nothing in this class changes them
        /// except their own setters.
        /// </summary>
        private double _dPanZoomStart;
        private double _dPanZoomStop;
        #endregion

        /// <summary>
        /// Selects the vertical axis title; each channel's own Type, not this field, decides how
        /// its samples are converted.
        /// </summary>
        private RegisterType registerType;

        private bool _firstSample;
        private bool _motorDisabled;
        #region REFRESH_PROGRESS_BAR
        //declare a Delegate
        public delegate void RefreshProgressBarHandler(double value);
        //declare an event using the delegate
        public event RefreshProgressBarHandler RefreshProgressBar;

        //declare a Delegate
        public delegate void RefreshProgressBarTextHandler(string value);
        //declare an event using the delegate
        public event RefreshProgressBarTextHandler RefreshProgressBarText;

        /// <summary>
        /// Raised by the worker with 0 before each timed progress animation, so the bar restarts
        /// from empty on every re-armed capture.
        /// </summary>
        public event RefreshProgressBarHandler ResetProgressBar;
        /// <summary>
        /// When set, the worker clears the four channels' chart points on the dispatcher after the
        /// current capture and then sets this back to false.
        /// </summary>
        public bool IsResetActive { get; set; }

        /// <summary>
        /// Public timer that steps _progressBarValue once per interval; AnimateProgBar sets the
        /// interval so 100 ticks span the requested duration.
        /// </summary>
        public System.Timers.Timer ProgressBarTimer;
        /// <summary>
        /// Progress in percent, from 0 to 100; changed only by AnimateProgBar, the worker reset,
        /// and ProgressBarTimer_Tick.
        /// </summary>
        private double _progressBarValue;
        /// <summary>
        /// Duration of one capture in seconds, as used by the progress animation; the worker
        /// multiplies it by 1000 to get milliseconds.
        /// </summary>
        private double _progressBarDuration;
        #endregion

        /// <summary>
        /// Raised from the worker thread when MotorDisabled is found true after a capture;
        /// subscribers are expected to react to the motor being off.
        /// </summary>
        public delegate void StopMonitoringHandler();
        public event StopMonitoringHandler StopMonitoring;

        private string _annotationsGroup;

        /// <summary>
        /// Monitoring engine of the connected node; all register mapping, running, state polling
        /// and sample reads go through this single instance.
        /// </summary>
        public MCLIB_NET.Monitoring _monitoring;

        /// <summary>
        /// Offset added to both stored Y limits, so changing it shifts the visible Y window without
        /// changing its height.
        /// </summary>
        private double _initialY;

        /// <summary>
        /// Status text shown in the chart while no data is displayed; ScopeStateChanged sets it
        /// from the monitoring state.
        /// </summary>
        private string _sEmptyContentText;

        #region ERROR_MESSAGES
        /// <summary>
        /// Single message shown for every failure caught during monitoring; the exception details
        /// are not displayed.
        /// </summary>
        private string SENSORLESS_MONITORING_ERROR_MESSAGE = "There was a problem monitoring this operation.";
        #endregion

        /// <summary>
        /// The indices passed in are only stored, while the channels are always built from the
        /// fixed register pairs below. The order of steps matters: _channels and _monitoring must
        /// both exist before UpdateMonitoringChannels maps the entries.
        /// </summary>
        public SensorlessSMOMonitoringModel(MCManager.Models.MotionController motionController, String measuredIAlphaIndex, String estimatedIAlphaIndex,
                            String measuredIBetaIndex, String estimatedIBetaIndex, String voltageDemandIndex, RegisterType registerType)
        {
            // The worker is wired before anything else, so Worker can be started as soon as
            // construction returns.
            _bWorkerMonitoring = new BackgroundWorker();
            _bWorkerMonitoring.DoWork += WorkerDoWorkMonitoring;
            _bWorkerMonitoring.WorkerSupportsCancellation = true;
            _bWorkerMonitoring.RunWorkerCompleted += _bWorkerMonitoringCompleted;

            _motionController = motionController;
            _measuredIAlphaIndex = measuredIAlphaIndex;
            _estimatedIAlphaIndex = estimatedIAlphaIndex;
            _measuredIBetaIndex = measuredIBetaIndex;
            _estimatedIBetaIndex = estimatedIBetaIndex;
            _voltageDemandIndex = voltageDemandIndex;

            // Fixed object dictionary entries; the estimated and measured pairs become the four
            // monitored channels.
            MCManager.Models.MCObject measuredIAlphaObject = _motionController.getObjectByIndex("0x2361", "0x03");
            MCManager.Models.MCObject estimatedIAlphaObject = _motionController.getObjectByIndex("0x2361", "0x01");
            MCManager.Models.MCObject measuredIBetaObject = _motionController.getObjectByIndex("0x2361", "0x04");
            MCManager.Models.MCObject estimatedIBetaObject = _motionController.getObjectByIndex("0x2361", "0x02");

            this.registerType = registerType;
            _motionMeasuredIAlphaChannel = new ScopeRegisterChannel(measuredIAlphaObject, this.registerType, "c", "s");
            _motionEstimatedIAlphaChannel = new ScopeRegisterChannel(estimatedIAlphaObject, this.registerType, "c", "s");
            _motionMeasuredIBetaChannel = new ScopeRegisterChannel(measuredIBetaObject, this.registerType, "c", "s");
            _motionEstimatedIBetaChannel = new ScopeRegisterChannel(estimatedIBetaObject, this.registerType, "c", "s");

            // Estimated before measured for each axis, so the entries become 1 estimated alpha, 2
            // measured alpha, 3 estimated beta, and 4 measured beta.
            _channels = new List<IScopeChannel> { _motionEstimatedIAlphaChannel, _motionMeasuredIAlphaChannel, _motionEstimatedIBetaChannel, _motionMeasuredIBetaChannel };

            _annotationsGroup = "";

            // Uses the first channel of the device and the node matching the controller's NodeID;
            // this throws if the device reports no channels or the node is not found.
            _monitoring = _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0]
               .GetNodeByID(_motionController.OnlineInfo.NodeID).Monitoring;
            // Maps the entries and computes MaxX from the open-loop settings, but the next line
            // overwrites MaxX with 10 until the worker calls UpdateMonitoringChannels again.
            UpdateMonitoringChannels();

            MaxX = 10;
            MinX = 0;
            #region PROGRESS_BAR_INIT
            _progressBarValue = 0;
            _progressBarDuration = 0;

            // Only the tick handler is attached here; the interval is set later by AnimateProgBar,
            // before the timer is enabled.
            ProgressBarTimer = new System.Timers.Timer();
            ProgressBarTimer.Elapsed += ProgressBarTimer_Tick;
            #endregion
            _firstSample = true;
            _motorDisabled = false;
        }

        /// <summary>
        /// Re-initialises the monitoring engine and maps every channel in _channels, in list order,
        /// to entries 1, 2, 3 and so on, with each entry enabled from the channel's ChannelEnabled
        /// flag. It blocks the calling thread for at least 1.5 s, so the constructor and each
        /// worker run pay that delay. It also sets the capture window MaxX, which the worker later
        /// writes to _monitoring.Duration.
        /// </summary>
        public void UpdateMonitoringChannels()
        {

            // Init comes first and is followed by a fixed 1.5 s pause before the engine is
            // configured.
            _monitoring.Init();
            System.Threading.Thread.Sleep(1500);

            var lockTime = _motionController.ConfigHelper.SensorsSettings.LockTime;
            var openLoopTime = _motionController.ConfigHelper.SensorsSettings.OpenLoopTime;
            // A trigger delay of 0 starts sampling as soon as the trigger fires, with no offset.
            _monitoring.TriggerDelay = 0;
            // Entries 1 to 4 are cleared before mapping, so registers left from an earlier
            // configuration do not stay attached.
            _monitoring.UnmapRegisterFromEntry(1);
            _monitoring.UnmapRegisterFromEntry(2);
            _monitoring.UnmapRegisterFromEntry(3);
            _monitoring.UnmapRegisterFromEntry(4);

            // A byte counter that runs from 1 to the number of channels; the worker's read loop
            // uses the same numbering.
            byte i = 1;
            foreach (IScopeChannel scopeChannel in _channels)
            {
                MCLIB_NET.Register inputRegister = new MCLIB_NET.Register();
                // The channel object's hex index and subindex strings become the numeric address
                // that the monitoring library expects.
                inputRegister.address = new MCLIB_NET.Address
                {
                    index = MCManager.Models.DataConverter.getNumericValueU32(((ScopeRegisterChannel)scopeChannel).Object.Index),
                    subIndex = MCManager.Models.DataConverter.getNumericValueU8(((ScopeRegisterChannel)scopeChannel).Object.SubIndex)
                };
                // Types outside the mapped list fall back to the eight-byte size; see
                // GetDataSizeManagedFromDataType.
                inputRegister.dataSize = GetDataSizeManagedFromDataType(((ScopeRegisterChannel)scopeChannel).Object.DataType);

                _monitoring.MapRegisterToEntry(i, inputRegister);
                _monitoring.SetEnableForEntry(i, scopeChannel.ChannelEnabled);

                i++;
            }


            // Divides the open-loop final speed by 60, multiplies by the pole-pair count, inverts,
            // and scales by 1000. For example, speed 600 and PairPoles "4" give 600/60 = 10, 10*4
            // = 40, 1/40 = 0.025, and 0.025*1000 = 25, so MaxX is 25 and MajorStepX is 2.5. A
            // speed of 0 gives Infinity, and a PairPoles value that is not numeric makes
            // UInt16.Parse throw.
            MaxX = (1 / (_motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed / 60.0 * UInt16.Parse(_motionController.ConfigHelper.MotorSettings.PairPoles)) * 1000);
        }

        /// <summary>
        /// Maps the drive's data type to the monitoring library's size enum. Boolean and the signed
        /// and unsigned 8, 16 and 32-bit types map one to one; every other value falls to
        /// EightBytes.
        /// </summary>
        public static MCLIB_NET.EDataSizeManaged GetDataSizeManagedFromDataType(MCManager.Models.DataTypeValue dataTypeValue)
        {
            switch (dataTypeValue)
            {
                case MCManager.Models.DataTypeValue.Boolean: return MCLIB_NET.EDataSizeManaged.Bool;
                case MCManager.Models.DataTypeValue.Int8: return MCLIB_NET.EDataSizeManaged.Int8;
                case MCManager.Models.DataTypeValue.Int16: return MCLIB_NET.EDataSizeManaged.Int16;
                case MCManager.Models.DataTypeValue.Int32: return MCLIB_NET.EDataSizeManaged.Int32;
                case MCManager.Models.DataTypeValue.UInt8: return MCLIB_NET.EDataSizeManaged.Uint8;
                case MCManager.Models.DataTypeValue.UInt16: return MCLIB_NET.EDataSizeManaged.Uint16;
                case MCManager.Models.DataTypeValue.UInt32: return MCLIB_NET.EDataSizeManaged.Uint32;
                default: return MCLIB_NET.EDataSizeManaged.EightBytes;
            }
        }


        #region Controls

        /// <summary>
        /// Exposes the worker so callers can start it and request cancellation, which the capture
        /// loop checks between steps.
        /// </summary>
        public BackgroundWorker Worker
        {
            get
            {
                return _bWorkerMonitoring;
            }
        }
        #endregion
        public ScopeRegisterChannel MotionMeasuredIAlphaChannel
        {
            get
            {
                return _motionMeasuredIAlphaChannel;
            }
            set
            {
                _motionMeasuredIAlphaChannel = value;
                OnPropertyChanged(nameof(MotionMeasuredIAlphaChannel));
            }
        }

        public ScopeRegisterChannel MotionEstimatedIAlphaChannel
        {
            get
            {
                return _motionEstimatedIAlphaChannel;
            }
            set
            {
                _motionEstimatedIAlphaChannel = value;
                OnPropertyChanged(nameof(MotionEstimatedIAlphaChannel));
            }
        }

        public ScopeRegisterChannel MotionMeasuredIBetaChannel
        {
            get
            {
                return _motionMeasuredIBetaChannel;
            }
            set
            {
                _motionMeasuredIBetaChannel = value;
                OnPropertyChanged(nameof(MotionMeasuredIBetaChannel));
            }
        }

        public ScopeRegisterChannel MotionEstimatedIBetaChannel
        {
            get
            {
                return _motionEstimatedIBetaChannel;
            }
            set
            {
                _motionEstimatedIBetaChannel = value;
                OnPropertyChanged(nameof(MotionEstimatedIBetaChannel));
            }
        }

        public ScopeRegisterChannel VoltageDemandChannel
        {
            get
            {
                return _voltageDemandChannel;
            }
            set
            {
                _voltageDemandChannel = value;
                OnPropertyChanged(nameof(VoltageDemandChannel));
            }
        }

        /// <summary>
        /// Always milliseconds, matching the time values read from the monitoring engine and the
        /// MaxX formula.
        /// </summary>
        public String ChartHorizontalAxisTitle
        {
            get
            {
                return "Time (ms)";
            }
        }

        /// <summary>
        /// Built from registerType on each read. Position and velocity titles take their unit from
        /// the units converter, and torque is shown in per mille. Any other register type gives an
        /// empty title.
        /// </summary>
        public String ChartVerticalAxisTitle
        {
            get
            {
                String axisTitle = "";
                switch (registerType)
                {
                    case RegisterType.Position:
                        axisTitle = "Position (" + _motionController.UnitsConverter.PositionUnit + ")";
                        break;
                    case RegisterType.Velocity:
                        axisTitle = "Velocity (" + _motionController.UnitsConverter.VelocityUnit + ")";
                        break;
                    case RegisterType.Torque:
                        axisTitle = "Torque (‰)";
                        break;
                } return axisTitle;
            }
        }

        /// <summary>
        /// Reads and writes the measured alpha index field. The worker compares it with two fixed
        /// indices to decide whether the progress bar animation runs.
        /// </summary>
        public String ActualIndex
        {
            get
            {
                return _measuredIAlphaIndex;
            }
            set
            {
                _measuredIAlphaIndex = value;
                OnPropertyChanged(nameof(ActualIndex));
            }
        }

        /// <summary>
        /// Backed by the estimated alpha index field.
        /// </summary>
        public String DemandIndex
        {
            get
            {
                return _estimatedIAlphaIndex;
            }
            set
            {
                _estimatedIAlphaIndex = value;
                OnPropertyChanged(nameof(DemandIndex));
            }
        }

        public String VoltageDemandIndex
        {
            get
            {
                return _voltageDemandIndex;
            }
            set
            {
                _voltageDemandIndex = value;
                OnPropertyChanged(nameof(VoltageDemandIndex));
            }
        }

        public double MinX
        {
            get
            {
                return _minX;
            }
            set
            {
                if (_minX != value)
                {
                    _minX = value;
                    OnPropertyChanged(nameof(MinX));
                }
            }
        }
        /// <summary>
        /// Changing MaxX also sets the X grid step to a tenth of the range. MajorStepX is an
        /// auto-property with no notification, so the setter raises its change here.
        /// </summary>
        public double MaxX
        {
            get
            {
                return _maxX;
            }
            set
            {
                if (_maxX != value)
                {
                    _maxX = value;
                    MajorStepX = value / 10.0;
                    OnPropertyChanged(nameof(MajorStepX));
                    OnPropertyChanged(nameof(MaxX));
                }
            }
        }

        public double MajorStepX
        {
            get;
            set;
        }

        /// <summary>
        /// Raises MinY and MaxY as well, because both getters add this offset and their bound
        /// values shift with it.
        /// </summary>
        public double InitialY
        {
            get
            {
                return _initialY;
            }
            set
            {
                if (_initialY != value)
                {
                    _initialY = value;
                    OnPropertyChanged(nameof(InitialY));
                    OnPropertyChanged(nameof(MinY));
                    OnPropertyChanged(nameof(MaxY));
                }
            }
        }
        /// <summary>
        /// Returns the stored lower limit plus _initialY. The equality check compares against the
        /// stored value, not the offset one.
        /// </summary>
        public double MinY
        {
            get
            {
                return _minY + _initialY;
            }
            set
            {
                if (_minY != value)
                {
                    _minY = value;
                    OnPropertyChanged(nameof(MinY));
                }
            }
        }
        /// <summary>
        /// Setting MaxY makes the Y range symmetric around _initialY and sets a Y grid step of a
        /// fifth of the stored value. For example, 2000 gives MinY -2000 and MajorStepY 400, both
        /// before the offset is added.
        /// </summary>
        public double MaxY
        {
            get
            {
                return _maxY + _initialY;
            }
            set
            {
                if (_maxY != value)
                {
                    _maxY = value;
                    MinY = -value;
                    MajorStepY = value / 5.0;
                    OnPropertyChanged(nameof(MajorStepY));
                    OnPropertyChanged(nameof(MaxY));
                }
            }
        }

        public double MajorStepY
        {
            get;
            set;
        }





        public double PanZoomStart
        {
            get 
            {
                return _dPanZoomStart;
            }
            set
            {
                if(_dPanZoomStart != value)
                {
                    _dPanZoomStart = value;
                    OnPropertyChanged(nameof(PanZoomStart)); 
                }
            }
        }

        public double PanZoomStop
        {
            get
            {
                return _dPanZoomStop;
            }
            set
            {
                if (_dPanZoomStop != value)
                {
                    _dPanZoomStop = value;
                    OnPropertyChanged(nameof(PanZoomStop));
                }
            }
        }

        public String AnnotationsGroup
        {
            get
            {
                return _annotationsGroup;
            }
            set
            {
                _annotationsGroup = value;
                OnPropertyChanged(nameof(AnnotationsGroup));
            }
        }

        public double ProgressBarDuration
        {
            get
            {
                return _progressBarDuration;
            }
            set
            {
                _progressBarDuration = value;
                OnPropertyChanged(nameof(ProgressBarDuration));
            }
        }

        /// <summary>
        /// Checked by the worker after each capture; when true, the worker raises StopMonitoring
        /// and sets it back to false.
        /// </summary>
        public bool MotorDisabled
        {
            get
            {
                return _motorDisabled;
            }
            set
            {
                _motorDisabled = value;
                OnPropertyChanged(nameof(MotorDisabled));
            }
        }

        /// <summary>
        /// When true, the worker loops and starts a new capture after each one finishes, until
        /// cancellation is requested.
        /// </summary>
        public bool AutoRearmEnabled { get; set; }

        /// <summary>
        /// When true, the timed progress animation is skipped, and ScopeStateChanged blanks the
        /// progress text after every state change.
        /// </summary>
        public bool IsStepMonitoring { get; set; }

        #region Monitoring worker
        /// <summary>
        /// Background body of Worker. It disables status-bar polling of the drive, re-maps the
        /// entries, starts the first capture on the UI dispatcher, then loops through progress,
        /// wait, read, reset and motor checks while AutoRearmEnabled is set and no cancellation is
        /// pending. Errors inside one pass show a message and let the loop continue. Errors in
        /// setup end the run. A final dispatcher call re-raises the four channel properties.
        /// </summary>
        private void WorkerDoWorkMonitoring(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // Turns off periodic drive information polling for the whole run;
            // _bWorkerMonitoringCompleted turns it back on.
            MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = false;
            
            try
            {
                // Re-mapping on every start picks up changed channel enable flags and recomputes
                // MaxX from the current settings.
                UpdateMonitoringChannels();
                Boolean isFirstMonitoringSample = true;

                // The first capture is started on the UI thread with Invoke, so the worker waits
                // until the engine is Idle and RunAsync has been called before it polls.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                {
                    // Wait for previous monitoring to finish
                    try
                    {
                        while (_monitoring.State != MCLIB_NET.EMonitoringStateManaged.Idle) { };
                        //Needs a duration to not crash the drive
                        _monitoring.Duration = MaxX;
                        // Failures here show the error message; the worker then still enters its
                        // loop.
                        _monitoring.RunAsync();
                    }
                    catch (Exception ex)
                    {
                        MCManager.Models.MCManagerClass.ShowError(SENSORLESS_MONITORING_ERROR_MESSAGE);
                    }
                });

                // Do until worker is cancelled or program exited abruptly without monitoring before
                do
                {
                    try
                    {
                        // Update monitoring Progress Bar
                        try
                        {
                            // The timed animation is skipped during step monitoring and when the
                            // measured index is one of the two listed values. Exceptions here,
                            // including a missing ResetProgressBar subscriber, are caught and only
                            // logged to the console.
                            if (!IsStepMonitoring && ActualIndex != "0x6077" && ActualIndex != "0x2361")
                            {
                                _progressBarValue = 0.0;
                                ResetProgressBar(_progressBarValue);
                                // Seconds to milliseconds: 2.5 s gives 2500 ms, and AnimateProgBar
                                // turns that into a 25 ms tick.
                                int msDuration = (int)(ProgressBarDuration * 1000);//seconds
                                AnimateProgBar(msDuration);
                                ProgressBarTimer.Start();
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Something went wrong with ProgressBar");
                        }
                        // Start monitoring
                        Boolean resetMonitoringExceptionFlag = false;
                        // The first pass does not start a capture because the dispatcher call
                        // above already did; later passes re-arm here on the worker thread.
                        if (isFirstMonitoringSample)
                        {
                            isFirstMonitoringSample = false;
                        }
                        else
                        {
                            try
                            {
                                //Needs a duration to not crash the drive
                                _monitoring.Duration = MaxX;
                                _monitoring.RunAsync();
                            }
                            catch (Exception excep)
                            {
                                // If RunAsync fails, this pass skips the state wait and the chart
                                // update, but the reset and motor checks below still run.
                                resetMonitoringExceptionFlag = true;
                            }
                        }

                        if (!resetMonitoringExceptionFlag)
                        {
                            // Holds the last state reported, so ScopeStateChanged fires only when
                            // the engine's state actually changes, not on every poll.
                            MCLIB_NET.EMonitoringStateManaged monitoringStateManagedValue = _monitoring.State;

                            // The loop ends when the recorded state reaches Idle or cancellation
                            // is requested. Reaching Idle always goes through the change branch
                            // first, so IDLE is reported before the loop ends.
                            while (monitoringStateManagedValue != MCLIB_NET.EMonitoringStateManaged.Idle && !worker.CancellationPending)
                            {
                                MCLIB_NET.EMonitoringStateManaged stateFromMonitoring = _monitoring.State;

                                if (stateFromMonitoring != monitoringStateManagedValue)
                                {
                                    // Maps the library's state to the scope state used for the
                                    // status text; any value not listed is reported as IDLE.
                                    switch (stateFromMonitoring)
                                    {
                                        case MCLIB_NET.EMonitoringStateManaged.Preparing:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.Preparing);
                                            break;
                                        case MCLIB_NET.EMonitoringStateManaged.WaitingForTrigger:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.WaitingForTrigger);
                                            break;
                                        case MCLIB_NET.EMonitoringStateManaged.FillingEntries:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.FillingEntries);
                                            break;
                                        case MCLIB_NET.EMonitoringStateManaged.CollectingData:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.CollectingData);
                                            break;
                                        case MCLIB_NET.EMonitoringStateManaged.Idle:
                                        default:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.IDLE);
                                            break;
                                    }

                                    monitoringStateManagedValue = stateFromMonitoring;
                                }
                                // Needed a busyLoop here, otherwise the monitoring state is "corrupted" in the monitoring lib and this loop only works
                                // after monitoring twice.
                                System.Threading.Thread.Sleep(1);
                            }

                            // Chart points are bound to the view, so they are cleared and refilled
                            // on the UI thread. After cancellation the old points are left in
                            // place.
                            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                            {
                                if (!worker.CancellationPending)
                                {
                                    List<double> timeValues = _monitoring.GetTimeValues();
                                    // k walks _channels in the order UpdateMonitoringChannels
                                    // mapped them, so entry k's samples land in the matching
                                    // channel.
                                    byte k = 1;
                                    // Starts at 0, so if every sample is negative MaxY becomes
                                    // 500.
                                    double maxChartValue = 0;
                                    foreach (IScopeChannel modelChannel in _channels)
                                    {
                                        modelChannel.ChartPoints.Clear();

                                        List<Int32> samplesForP0Entry = _monitoring.GetSamplesForEntry(k);
                                        // Sample n is paired with timeValues[n], so both lists are
                                        // read by the same position.
                                        for (int n = 0; n < samplesForP0Entry.Count; n++)
                                        {
                                            double sampleValue;

                                            // Each channel's own Type picks the conversion from
                                            // native drive units to the user unit; torque and
                                            // unknown types are plotted raw.
                                            switch (modelChannel.Type)
                                            {
                                                case RegisterType.Position:
                                                    sampleValue = _motionController.UnitsConverter.positionNativeToUser(samplesForP0Entry[n],
                                                        _motionController.UnitsConverter.PositionUnit);
                                                    break;
                                                case RegisterType.Velocity:
                                                    sampleValue = _motionController.UnitsConverter.velocityNativeToUser(samplesForP0Entry[n],
                                                        _motionController.UnitsConverter.VelocityUnit);
                                                    break;
                                                case RegisterType.Acceleration:
                                                    sampleValue = _motionController.UnitsConverter.accelerationNativeToUser(samplesForP0Entry[n],
                                                        _motionController.UnitsConverter.AccelerationUnit);
                                                    break;
                                                case RegisterType.Torque:
                                                    sampleValue = samplesForP0Entry[n];
                                                    break;
                                                // The Motion type follows the drive's current
                                                // operation mode: position, velocity or torque
                                                // conversion, or the raw value if no mode matches.
                                                case RegisterType.Motion:
                                                {
                                                        if (MCManager.Models.SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                        {
                                                            sampleValue = _motionController.UnitsConverter.positionNativeToUser(
                                                                samplesForP0Entry[n],
                                                                _motionController.UnitsConverter.PositionUnit);
                                                        }
                                                        else if (MCManager.Models.SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                        {
                                                            sampleValue = _motionController.UnitsConverter.velocityNativeToUser(
                                                                samplesForP0Entry[n],
                                                                _motionController.UnitsConverter.VelocityUnit);
                                                        }
                                                        else if (MCManager.Models.SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                        {
                                                            sampleValue = _motionController.UnitsConverter.torqueNativeToUser(
                                                                samplesForP0Entry[n],
                                                                _motionController.UnitsConverter.RotaryTorqueUnit);
                                                        }
                                                        else
                                                        {
                                                            sampleValue = samplesForP0Entry[n];
                                                        }

                                                    break;
                                                }
                                                default:
                                                    sampleValue = samplesForP0Entry[n];
                                                    break;
                                            }
                                            if (sampleValue > maxChartValue)
                                            {
                                                maxChartValue = sampleValue;
                                            }
                                            // Time is rounded to 4 decimal places. The value goes
                                            // through Decimal, which throws for NaN or infinite
                                            // values; the per-pass catch shows the error.
                                            modelChannel.ChartPoints.Add(new ScopeChartPoint(new Decimal(sampleValue), Math.Round(timeValues[n], 4)));
                                        }

                                        k++;
                                    }
                                    // Sets a 500-unit margin above the largest converted sample,
                                    // and through the MaxY setter a symmetric MinY. For example, a
                                    // peak of 1500 gives a range of -2000 to 2000.
                                    MaxY = maxChartValue + 500;
                                }
                            });
                        }

                        // The flag is handled once per pass, after the new points are drawn, so a
                        // requested reset clears the points from the capture that just finished.
                        if (IsResetActive)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                            {
                                try
                                {
                                    MotionMeasuredIAlphaChannel.ChartPoints.Clear();
                                    MotionEstimatedIAlphaChannel.ChartPoints.Clear();
                                    MotionMeasuredIBetaChannel.ChartPoints.Clear();
                                    MotionEstimatedIBetaChannel.ChartPoints.Clear();
                                    IsResetActive = false;
                                }
                                catch
                                {
                                    MCManager.Models.MCManagerClass.ShowError(SENSORLESS_MONITORING_ERROR_MESSAGE);
                                }
                            });
                        }

                        if (MotorDisabled)
                        {
                            // Raised on the worker thread, not the dispatcher; it throws if nobody
                            // subscribed, which the per-pass catch turns into the error message.
                            StopMonitoring();
                            MotorDisabled = false;
                        }
                    }
                    catch (Exception loopException)
                    {
                        // Shows the error and lets the do-while decide whether to re-arm, so one
                        // failed pass does not end an auto-rearm run.
                        System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                        {
                            MCManager.Models.MCManagerClass.ShowError(SENSORLESS_MONITORING_ERROR_MESSAGE);
                        });
                    }
                } while (AutoRearmEnabled && !worker.CancellationPending);
            }
            catch (Exception exception)
            {
                // Errors outside the loop, such as a failure while re-mapping entries, end the run
                // after the message is shown.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                {
                    MCManager.Models.MCManagerClass.ShowError(SENSORLESS_MONITORING_ERROR_MESSAGE);
                });
            }

            // Runs after the loop ends, normal or not, so the bound chart series re-read their
            // channels.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
            {
                OnPropertyChanged(nameof(MotionEstimatedIAlphaChannel));
                OnPropertyChanged(nameof(MotionMeasuredIAlphaChannel));
                OnPropertyChanged(nameof(MotionEstimatedIBetaChannel));
                OnPropertyChanged(nameof(MotionMeasuredIBetaChannel));
            });

        }

        /// <summary>
        /// Runs after WorkerDoWorkMonitoring returns. On the dispatcher it stops the monitoring
        /// engine and lets the status bar poll the drive again, undoing the flag set at the start
        /// of the run.
        /// </summary>
        private void _bWorkerMonitoringCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
            {
                _monitoring.Stop();
                MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = true;
            });
        }

        /// <summary>
        /// Adds one to the progress value per tick, up to 100. It raises RefreshProgressBar only
        /// while the engine is not Idle and stops the timer once the engine is Idle. After 100 it
        /// disables the timer. Exceptions from the state read or the event, including a missing
        /// subscriber, are swallowed.
        /// </summary>
        private void ProgressBarTimer_Tick(object sender, EventArgs e)
        {
            if (_progressBarValue < 100)
            {
                _progressBarValue++;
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
                catch (Exception excep) { }
            }
            else
            {
                ProgressBarTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Restarts the animation only if the timer is not already running, so a call during a
        /// running animation changes nothing. The interval is milliSeconds/100 in integer division,
        /// so 100 ticks roughly span the duration. A duration under 100 ms gives an interval of 0,
        /// which System.Timers.Timer rejects with an exception.
        /// </summary>
        public void AnimateProgBar(int milliSeconds)
        {
            if (!ProgressBarTimer.Enabled)
            {
                _progressBarValue = 0;
                ProgressBarTimer.Interval = milliSeconds / 100;
                ProgressBarTimer.Enabled = true;
            }
        }

        #endregion Monitoring worker
        #region Empty text box

        public String EmptyContentText
        {
            get
            {
                return _sEmptyContentText;
            }
            set
            {
                _sEmptyContentText = value;
                OnPropertyChanged(nameof(EmptyContentText));
            }
        }

        /// <summary>
        /// Sets EmptyContentText for the new state and raises RefreshProgressBarText with it, all
        /// on the dispatcher, since the worker calls this method from its own thread. The IDLE and
        /// FillingEntries states share the same text. A state not listed sends an empty string
        /// without changing EmptyContentText. During step monitoring the text is sent and then
        /// immediately replaced by an empty one.
        /// </summary>
        internal void ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState newScopeState)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
            {
                switch (newScopeState)
                {
                    case MCTools.Models.Scope.Enums.ScopeState.IDLE:
                        EmptyContentText = "Trigger activated, drive is recording data ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    case MCTools.Models.Scope.Enums.ScopeState.Preparing:
                        EmptyContentText = "Configuring monitoring ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    case MCTools.Models.Scope.Enums.ScopeState.WaitingForTrigger:
                        EmptyContentText = "Waiting for trigger to activate ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    case MCTools.Models.Scope.Enums.ScopeState.FillingEntries:
                        EmptyContentText = "Trigger activated, drive is recording data ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    case MCTools.Models.Scope.Enums.ScopeState.CollectingData:
                        EmptyContentText = "Monitoring finished, collecting data ...";
                        RefreshProgressBarText(EmptyContentText);
                        break;
                    default:
                        RefreshProgressBarText("");
                        break;
                }
                // Step monitoring has no timed progress bar, so its progress text is always
                // cleared after the state text is sent.
                if (IsStepMonitoring)
                {
                    RefreshProgressBarText("");
                }
            });
        }

        #endregion Empty text box
    }
}
