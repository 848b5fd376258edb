/*
 * Runs a drive monitoring capture for a tuning chart and exposes the result as bindable chart
 * data. The constructor maps an actual and a demand register channel onto monitoring entries;
 * WorkerDoWorkMonitoring, run by the BackgroundWorker, starts the capture, polls its state, and
 * loads the samples into each channel's chart points in entry order on the UI thread. When auto
 * rearm is on, the capture repeats until cancellation. A System.Timers.Timer animates a percentage
 * progress bar through events while the capture is not Idle, and the completion handler stops the
 * monitoring and restores drive polling. A second class holds the display settings of one channel
 * as notifying properties.
 */
using MCLIB_NET;
using MCManager.Models;
using MCTools.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace GuidedTuning.Models
{
    /// <summary>
    /// View model for one monitoring session: chart axes, progress bar and the acquisition loop
    /// share the fields below, so the axis and channel properties should be set before the worker
    /// is started.
    /// </summary>
    class TuningMonitoringModel : Telerik.Windows.Controls.ViewModelBase
    {
        /// <summary>
        /// Progress callback; the value runs from 0 to 100, one step per timer tick.
        /// </summary>
        public delegate void RefreshProgressBarHandler(double value);
        public delegate void RefreshProgressBarTextHandler(String value);
        public delegate void StopMonitoringHandler();
        /// <summary>
        /// Raised from the timer thread with the new percentage while the capture is not Idle.
        /// </summary>
        public event RefreshProgressBarHandler RefreshProgressBar;
        public event RefreshProgressBarTextHandler RefreshProgressBarText;
        /// <summary>
        /// Reuses the double signature to send the starting value 0 before each capture.
        /// </summary>
        public event RefreshProgressBarHandler ResetProgressBar;
        /// <summary>
        /// Raised by the worker loop when MotorDisabled is found set after a capture.
        /// </summary>
        public event StopMonitoringHandler StopMonitoring;

        private readonly MotionController _motionController;
 
        /// <summary>
        /// Runs WorkerDoWorkMonitoring off the UI thread; cancellation is polled inside the capture
        /// loop.
        /// </summary>
        private readonly BackgroundWorker _bWorkerMonitoring;
        private ScopeRegisterChannel _motionActualChannel;
        private ScopeRegisterChannel _motionDemandChannel;
        private ScopeRegisterChannel _voltageDemandChannel;
        /// <summary>
        /// Order matters: the first channel goes to monitoring entry 1, the next to entry 2, both
        /// when mapping and when reading samples.
        /// </summary>
        private List<IScopeChannel> _channels;
        private string _actualIndex;
        private string _demandIndex;
        private string _voltageDemandIndex;
        private double _minX;
        private double _maxX;
        private double _minY;
        private double _maxY;
        private double _dPanZoomStart;
        private double _dPanZoomStop;
        private RegisterType registerType;
        private bool _motorDisabled;
        /// <summary>
        /// Ticks on a thread-pool thread, so the progress events it raises are not on the UI
        /// thread.
        /// </summary>
        public System.Timers.Timer ProgressBarTimer;
        private double _progressBarValue;
        private double _progressBarDuration;
        private string _annotationsGroup;

        /// <summary>
        /// Shared text for every error dialog shown by this class.
        /// </summary>
        private String TUNING_MONITORING_ERROR_MESSAGE = "There was a problem monitoring this operation.";
        /// <summary>
        /// Monitoring object of the drive node, taken from the first device channel by the
        /// controller's NodeID.
        /// </summary>
        public Monitoring _monitoring;
        /// <summary>
        /// Vertical offset added to both MinY and MaxY, so the chart range is centred on this
        /// value.
        /// </summary>
        private double _initialY;
        private string _sEmptyContentText;

        public bool IsResetActive { get; set; }

        /// <summary>
        /// Builds the actual and demand channels from object dictionary indices with subindex
        /// "0x0", then maps them onto the node's monitoring before any capture starts.
        /// </summary>
        public TuningMonitoringModel(MotionController motionController, string actualIndex, string demandIndex, string voltageDemandIndex, RegisterType registerType)
        {
            _bWorkerMonitoring = new BackgroundWorker();
            _bWorkerMonitoring.DoWork += WorkerDoWorkMonitoring;
            _bWorkerMonitoring.WorkerSupportsCancellation = true;
            _bWorkerMonitoring.RunWorkerCompleted += _bWorkerMonitoringCompleted;

            _motionController = motionController;
            _actualIndex = actualIndex;
            _demandIndex = demandIndex;
            _voltageDemandIndex = voltageDemandIndex;

            // Both objects are read at subindex "0x0"; the same registerType drives the unit
            // conversion of both channels.
            MCObject objectActual = _motionController.getObjectByIndex(_actualIndex, "0x0");
            MCObject objectDemand = _motionController.getObjectByIndex(_demandIndex, "0x0");
            this.registerType = registerType;
            _motionActualChannel = new ScopeRegisterChannel(objectActual, registerType, "c", "s");
            _motionDemandChannel = new ScopeRegisterChannel(objectDemand, registerType, "c", "s");

            _channels = new List<IScopeChannel> { _motionActualChannel, _motionDemandChannel };
            _annotationsGroup = "";

            // Must be resolved before UpdateMonitoringChannels, which calls Init and maps entries
            // on this object.
            _monitoring = _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).Monitoring;
            UpdateMonitoringChannels();


            // Setting MaxX to 10 also sets MajorStepX to 1; MinX is already 0, so its setter
            // returns without notifying.
            MaxX = 10;
            MinX = 0;
            _progressBarValue = 0;
            _progressBarDuration = 0;
            ProgressBarTimer = new System.Timers.Timer();
            ProgressBarTimer.Elapsed += ProgressBarTimer_Tick;
            _motorDisabled = false;
        }

        /// <summary>
        /// Resets the monitoring and maps each channel in _channels onto consecutive entries
        /// starting at 1, clearing entries 1 to 4 first so that no mapping from a previous run
        /// stays active.
        /// </summary>
        public void UpdateMonitoringChannels()
        {
            _monitoring.Init();
            // No delay between trigger and recording.
            _monitoring.TriggerDelay = 0;

            _monitoring.UnmapRegisterFromEntry((byte)1);
            _monitoring.UnmapRegisterFromEntry((byte)2);
            _monitoring.UnmapRegisterFromEntry((byte)3);
            _monitoring.UnmapRegisterFromEntry((byte)4);

            // Entry numbers follow list order: with the actual and demand channels, actual gets
            // entry 1 and demand entry 2, matching the read loop in WorkerDoWorkMonitoring.
            byte entryId = 1;
            foreach (ScopeRegisterChannel channel in _channels)
            {
                Register register = default(Register);
                // The string index and subindex of the channel object are turned into the numeric
                // address the monitoring expects.
                register.address = new Address
                {
                    index = DataConverter.getNumericValueU32(channel.Object.Index),
                    subIndex = DataConverter.getNumericValueU8(channel.Object.SubIndex)
                };
                register.dataSize = GetDataSizeManagedFromDataType(channel.Object.DataType);

                _monitoring.MapRegisterToEntry(entryId++, register);
            }
        }
        
        /// <summary>
        /// Translates a dictionary data type into the monitoring size enum; Boolean and any type
        /// not listed give Unknown, and String gives VisibleString.
        /// </summary>
        public static EDataSizeManaged GetDataSizeManagedFromDataType(DataTypeValue dataTypeValue)
        {
            switch (dataTypeValue)
            {
                case DataTypeValue.UInt8:
                    return EDataSizeManaged.Uint8;
                case DataTypeValue.UInt16:
                    return EDataSizeManaged.Uint16;
                case DataTypeValue.UInt32:
                    return EDataSizeManaged.Uint32;
                case DataTypeValue.Int8:
                    return EDataSizeManaged.Int8;
                case DataTypeValue.Int16:
                    return EDataSizeManaged.Int16;
                case DataTypeValue.Int32:
                    return EDataSizeManaged.Int32;
                case DataTypeValue.Boolean:
                // Case order has no effect in a C# switch, so String below still reaches its own
                // case.
                default:
                    return EDataSizeManaged.Unknown;
                case DataTypeValue.String:
                    return EDataSizeManaged.VisibleString;
            }
        }

        /// <summary>
        /// Exposed so callers can start and cancel the capture loop.
        /// </summary>
        public BackgroundWorker Worker => _bWorkerMonitoring;

        public ScopeRegisterChannel MotionActualChannel
        {
            get => _motionActualChannel;
            set
            {
                _motionActualChannel = value;
                OnPropertyChanged("MotionActualChannel");
            }
        }

        public ScopeRegisterChannel MotionDemandChannel
        {
            get => _motionDemandChannel;
            set
            {
                _motionDemandChannel = value;
                OnPropertyChanged("MotionDemandChannel");
            }
        }

        public ScopeRegisterChannel VoltageDemandChannel
        {
            get => _voltageDemandChannel;
            set
            {
                _voltageDemandChannel = value;
                OnPropertyChanged("VoltageDemandChannel");
            }
        }

        public string ChartHorizontalAxisTitle
        {
            get
            {
                return "Time (ms)";
            }
        }

        /// <summary>
        /// Builds the label from the registerType given to the constructor, using the controller's
        /// current position or velocity unit; any other type gives an empty title.
        /// </summary>
        public string ChartVerticalAxisTitle
        {
            get
            {
                string ret = "";
                switch (registerType)
                {
                    case RegisterType.Position:
                        ret = "Position (" + _motionController.UnitsConverter.PositionUnit + ")";
                        break;
                    case RegisterType.Velocity:
                        ret = "Velocity (" + _motionController.UnitsConverter.VelocityUnit + ")";
                        break;
                    case RegisterType.Torque:
                        ret = "Torque (‰)";
                        break;
                    default:
                        break;
                }
                return ret;
            }
        }

        public string ActualIndex
        {
            get => _actualIndex;

            set
            {
                _actualIndex = value;
                OnPropertyChanged("ActualIndex");
            }
        }

        public string DemandIndex
        {
            get => _demandIndex;

            set
            {
                _demandIndex = value;
                OnPropertyChanged("DemandIndex");
            }
        }

        public string VoltageDemandIndex
        {
            get => _voltageDemandIndex;

            set
            {
                _voltageDemandIndex = value;
                OnPropertyChanged("VoltageDemandIndex");
            }
        }

        public double MinX
        {
            get => _minX;
            set
            {
                if (_minX == value) return;
                _minX = value;
                OnPropertyChanged("MinX");
            }
        }

        /// <summary>
        /// Changing MaxX also sets the grid step to a tenth of the range, for example 20 gives
        /// MajorStepX 2; MaxX is also the capture duration passed to the monitoring.
        /// </summary>
        public double MaxX
        {
            get => _maxX;

            set
            {
                if (_maxX == value)
                    return;
                _maxX = value;
                MajorStepX = value / 10;
                OnPropertyChanged("MajorStepX");
                OnPropertyChanged("MaxX");
            }
        }

        /// <summary>
        /// Has no notification of its own; the MaxX setter raises it.
        /// </summary>
        public double MajorStepX { get; set; }

        /// <summary>
        /// Both Y limits are read relative to this offset, so changing it notifies MinY and MaxY as
        /// well.
        /// </summary>
        public double InitialY
        {
            get => _initialY;
            set
            {
                if (_initialY == value) return;
                _initialY = value;
                OnPropertyChanged("InitialY");
                OnPropertyChanged("MinY");
                OnPropertyChanged("MaxY");
            }
        }

        /// <summary>
        /// Reads the stored limit plus InitialY; the setter compares and stores the raw value
        /// without the offset.
        /// </summary>
        public double MinY
        {
            get => _minY + _initialY;
            set
            {
                if (_minY == value) return;
                _minY = value;
                OnPropertyChanged("MinY");
            }
        }

        /// <summary>
        /// Setting MaxY makes the range symmetric and sets five grid steps: with 50 and InitialY
        /// 200, MinY reads 150, MaxY reads 250 and MajorStepY is 10.
        /// </summary>
        public double MaxY {
            get => _maxY + _initialY;

            set
            {
                if (_maxY == value) return;
                _maxY = value;
                // Goes through the MinY setter, which raises its own notification.
                MinY = -value;
                MajorStepY = value /5;
                OnPropertyChanged("MajorStepY");
                OnPropertyChanged("MaxY");
            }
        }

        public double MajorStepY { get; set; }

        public double PanZoomStart
        {
            get => _dPanZoomStart;

            set
            {
                if (_dPanZoomStart == value) return;
                _dPanZoomStart = value;
                OnPropertyChanged("PanZoomStart");
            }
        }
        
        public double PanZoomStop
        {
            get => _dPanZoomStop;

            set
            {
                if (_dPanZoomStop == value) return;
                _dPanZoomStop = value;
                OnPropertyChanged("PanZoomStop");
            }
        }

        public string AnnotationsGroup
        {
            get => _annotationsGroup;

            set
            {
                _annotationsGroup = value;
                OnPropertyChanged("AnnotationsGroup");
            }
        }

        /// <summary>
        /// Expected capture length in seconds; the worker multiplies it by 1000 to time the
        /// progress bar.
        /// </summary>
        public double ProgressBarDuration
        {
            get => _progressBarDuration;

            set
            {
                _progressBarDuration = value;
                OnPropertyChanged("ProgressBarDuration");
            }
        }
        
        /// <summary>
        /// Set from outside to end an auto rearm series; the worker raises StopMonitoring after the
        /// current capture and clears the flag.
        /// </summary>
        public bool MotorDisabled
        {
            get => _motorDisabled;
            set
            {
                _motorDisabled = value;
                OnPropertyChanged("MotorDisabled");
            }
        }

        /// <summary>
        /// When true, the capture loop starts a new capture after each one until the worker is
        /// cancelled.
        /// </summary>
        public bool AutoRearmEnabled { get; set; }

        /// <summary>
        /// In step mode the progress bar is not animated and the state text is blanked.
        /// </summary>
        public bool IsStepMonitoring {get;set;}

        /// <summary>
        /// Capture loop of the BackgroundWorker. Drive information polling is switched off for the
        /// whole run and switched back on in the completion handler.
        /// </summary>
        private void WorkerDoWorkMonitoring(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
  
            MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = false;

            try
            {
                UpdateMonitoringChannels();

                // We need to run the monitoring once to be able to get the MothCycleIndex
                bool firstMonitoring = true;
                // The first capture is started through the UI dispatcher and is not restarted in
                // the first loop pass; a failure here only shows the error and the loop still
                // runs.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        _monitoring.Duration = MaxX;
                        _monitoring.RunAsync();
                    }
                    catch (Exception)
                    {
                        MCManagerClass.ShowError(TUNING_MONITORING_ERROR_MESSAGE);
                    }
                }));

                do
                {
                    try
                    {
                        try
                        {
                            // Initialize progress bar
                            if(!IsStepMonitoring && ActualIndex != "0x6077")
                            {
                                _progressBarValue = 0;
                                ResetProgressBar.Invoke(_progressBarValue);
                                // For example a duration of 2.5 s gives 2500 ms, so the timer
                                // ticks every 25 ms over its 100 steps.
                                int nMilliseconds = (int)(ProgressBarDuration * 1000);
                                AnimateProgBar(nMilliseconds);
                                ProgressBarTimer.Start();
                            }

                        }
                        catch (Exception)
                        {
                            System.Console.WriteLine("Something went wrong with ProgressBar");
                        }

                        // Set when a restart fails, so that polling and sample loading are skipped
                        // for this pass while the reset and motor checks below still run.
                        bool exception = false;
                        if(firstMonitoring)
                        {
                            firstMonitoring = false; // Already running
                        } 
                        else
                        {
                            try
                            {
                                // Later passes restart the capture on the worker thread with the
                                // current MaxX.
                                _monitoring.Duration = MaxX;
                                _monitoring.RunAsync(); // Run for subsequent itterations
                            }
                            catch (Exception)
                            {
                                exception = true;
                            }
                        }

                        if(!exception) {
                            // Polls every millisecond until the capture is Idle or the worker is
                            // cancelled; only changes of state are reported, not the state first
                            // read.
                            var scopeState = _monitoring.State;
                            while (scopeState != EMonitoringStateManaged.Idle && !worker.CancellationPending)
                            {
                                EMonitoringStateManaged _scopeState = _monitoring.State;
                                if (_scopeState != scopeState) // refresh text when state change
                                {
                                    switch (_scopeState)
                                    {
                                        case EMonitoringStateManaged.Preparing:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.Preparing);
                                            break;
                                        case EMonitoringStateManaged.WaitingForTrigger:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.WaitingForTrigger);
                                            break;               
                                        case EMonitoringStateManaged.FillingEntries:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.FillingEntries);
                                            break;
                                        case EMonitoringStateManaged.CollectingData:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.CollectingData);
                                            break;
                                        case EMonitoringStateManaged.Idle:
                                        default:
                                            ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState.IDLE);
                                            break;
                                    }
                                    scopeState = _scopeState;
                                }
                                Thread.Sleep(1);
                            }

                            // Samples are loaded on the UI thread because the chart points feed
                            // bound chart series; a cancellation arriving meanwhile discards the
                            // capture.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                if (!worker.CancellationPending)
                                {
                                    // One time value per sample index; the loop indexes these with
                                    // the same j as the samples of each entry.
                                    var TimeValues = _monitoring.GetTimeValues();

                                    // Load Samples from the first entry to the last entry.
                                    byte entryId = 1;
                                    foreach (ScopeRegisterChannel channel in _channels)
                                    {
                                        // Points from the previous capture are replaced, not
                                        // appended.
                                        channel.ChartPoints.Clear();
                                        List<int> samples = _monitoring.GetSamplesForEntry(entryId);

                                        for (int j = 0; j < samples.Count; j++)
                                        {
                                            double sample;
                                            // Raw samples are converted from native units to the
                                            // user's units according to the channel type.
                                            // Torque and Regular are plotted raw.
                                            switch (channel.Type)
                                            {
                                                case RegisterType.Position:
                                                    sample = _motionController.UnitsConverter.positionNativeToUser(samples[j],_motionController.UnitsConverter.PositionUnit);
                                                    break;
                                                case RegisterType.Velocity:
                                                    sample = _motionController.UnitsConverter.velocityNativeToUser(samples[j], _motionController.UnitsConverter.VelocityUnit);
                                                    break;
                                                case RegisterType.Acceleration:
                                                    sample = _motionController.UnitsConverter.accelerationNativeToUser(samples[j], _motionController.UnitsConverter.AccelerationUnit);
                                                    break;
                                                case RegisterType.Torque:
                                                    sample = samples[j];
                                                    break;
                                                case RegisterType.Motion:
                                                    // For Motion the conversion follows the
                                                    // current operation mode: position, velocity or
                                                    // torque units. Any other mode plots the raw value.
                                                    if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                    {
                                                        sample = _motionController.UnitsConverter.positionNativeToUser(samples[j], _motionController.UnitsConverter.PositionUnit);
                                                    }
                                                    else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                    {
                                                        sample = _motionController.UnitsConverter.velocityNativeToUser(samples[j], _motionController.UnitsConverter.VelocityUnit);
                                                    }
                                                    else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                                    {
                                                        sample = _motionController.UnitsConverter.torqueNativeToUser(samples[j], _motionController.UnitsConverter.RotaryTorqueUnit);
                                                    }
                                                    else
                                                    {
                                                        sample = samples[j];
                                                    }
                                                    break;
                                                case RegisterType.Regular:
                                                default:
                                                    sample = samples[j];
                                                    break;
                                            }

                                            // The time is rounded to 4 decimals and the value kept
                                            // as decimal for the chart point.
                                            var point = new ScopeChartPoint(Convert.ToDecimal(sample), Math.Round(TimeValues[j], 4)); //added rounding
                                            channel.ChartPoints.Add(point);
                                        }

                                        // Keeps the entry number in step with the mapping order
                                        // set in UpdateMonitoringChannels.
                                        entryId++; // step to next entry.
                                    }
                                }
                            }));
                        }

                        // reset monitoring channels if needed.
                        if (IsResetActive)
                        {
                            // Runs after the samples of this pass are loaded, so both channels end
                            // up empty and the flag is cleared until set again.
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
                                    MCManagerClass.ShowError(TUNING_MONITORING_ERROR_MESSAGE);
                                }
                            }));
                        }

                        // if auto rearm disabled then stop also the monitoring.
                        if (MotorDisabled)
                        {
                            // StopMonitoring is invoked directly, so a subscriber must be
                            // attached; if it throws, the catch below shows the error dialog.
                            StopMonitoring();
                            MotorDisabled = false;
                        }
                    }
                    catch (Exception)
                    {
                        // A failure in one pass shows the error but does not end the loop, so auto
                        // rearm continues with the next capture.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            MCManagerClass.ShowError(TUNING_MONITORING_ERROR_MESSAGE);
                        }));
                    }
                }
                while (AutoRearmEnabled && !worker.CancellationPending);
            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    MCManagerClass.ShowError(TUNING_MONITORING_ERROR_MESSAGE);
                }));
            }

            // Notifies both channels after the loop so bindings refresh even when no capture
            // produced points.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                OnPropertyChanged(() => MotionActualChannel);
                OnPropertyChanged(() => MotionDemandChannel);
            }));
        }

        /// <summary>
        /// Runs on completion, cancellation or error alike; stops the monitoring and re-enables
        /// drive information polling on the UI thread.
        /// </summary>
        private void _bWorkerMonitoringCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _monitoring.Stop();
                MCManager.Models.Statusbar.Instance.CanPoolDriveInformation = true;
            }));
        }

        // for progress bar animation
        private void ProgressBarTimer_Tick(object sender, EventArgs e)
        {
            if (_progressBarValue < 100)
            {
                _progressBarValue += 1;
                try
                {
                    // Reading the monitoring state or raising the event may throw from the timer
                    // thread; such exceptions are swallowed so the timer thread is not affected.
                    if (_monitoring.State != EMonitoringStateManaged.Idle)       //Stop animation when reaching state Not Active i.e acquisitition finish
                    {
                        RefreshProgressBar.Invoke(_progressBarValue);
                    }
                    else
                    {
                        ProgressBarTimer.Stop();
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                ProgressBarTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Arms the timer so its 100 ticks span the given time; a call while the timer is running
        /// changes nothing.
        /// </summary>
        public void AnimateProgBar(int milliSeconds)
        {
            if (!ProgressBarTimer.Enabled)
            {
                _progressBarValue = 0;
                // Integer division: 2500 ms gives 25 ms per tick, while anything under 100 ms
                // gives 0, which System.Timers.Timer rejects with an exception.
                ProgressBarTimer.Interval = milliSeconds / 100;
                ProgressBarTimer.Enabled = true;
            }
        }

        public string EmptyContentText
        {
            get => _sEmptyContentText;
            set
            {
                _sEmptyContentText = value;
                OnPropertyChanged("EmptyContentText");
            }
        }

        /// <summary>
        /// Maps the scope state to user text on the UI thread and forwards it to the progress bar
        /// text. IDLE and FillingEntries show the same message.
        /// </summary>
        internal void ScopeStateChanged(MCTools.Models.Scope.Enums.ScopeState newScopeState)
        {
            // Runs on the UI thread because EmptyContentText is bound; RefreshProgressBarText
            // needs a subscriber or Invoke throws.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                switch (newScopeState)
                {
                    case MCTools.Models.Scope.Enums.ScopeState.IDLE:
                        EmptyContentText = "Trigger activated, drive is recording data ...";
                        RefreshProgressBarText.Invoke(EmptyContentText);
                        break;
                    case MCTools.Models.Scope.Enums.ScopeState.Preparing:
                        EmptyContentText = "Configuring monitoring ...";
                        RefreshProgressBarText.Invoke(EmptyContentText);
                        break;
                    case MCTools.Models.Scope.Enums.ScopeState.WaitingForTrigger:
                        EmptyContentText = "Waiting for trigger to activate ...";
                        RefreshProgressBarText.Invoke(EmptyContentText);
                        break;
                    case MCTools.Models.Scope.Enums.ScopeState.FillingEntries:
                        EmptyContentText = "Trigger activated, drive is recording data ...";
                        RefreshProgressBarText.Invoke(EmptyContentText);
                        break;
                    case MCTools.Models.Scope.Enums.ScopeState.CollectingData:
                        EmptyContentText = "Monitoring finished, collecting data ...";
                        RefreshProgressBarText.Invoke(EmptyContentText);
                        break;
                    default:
                        // An unmapped state clears the progress text but leaves EmptyContentText
                        // unchanged.
                        RefreshProgressBarText.Invoke("");
                        break;
                }
                // In step mode the progress text is cleared after any state message, while
                // EmptyContentText keeps the message.
                if(IsStepMonitoring)
                {
                    RefreshProgressBarText.Invoke("");
                }
            }));
        }

    }

    /// <summary>
    /// Display description of one chart channel; the brush and display name are fixed at
    /// construction, while colour, register, units and offset notify bindings when changed.
    /// </summary>
    class TuningMonitoringRegisterChannel : Telerik.Windows.Controls.ViewModelBase, ITuningMonitoringChannel
    {
        private readonly System.Windows.Media.SolidColorBrush _channelBrush;

        private System.Windows.Media.Color _color;
        private string _displayName;
        private string _register;
        private string _units;
        /// <summary>
        /// The offset is kept as text and not parsed here.
        /// </summary>
        private string _offset;

        public TuningMonitoringRegisterChannel(System.Windows.Media.SolidColorBrush channelBrush, System.Windows.Media.Color color, string displayName,
            string register, string units, string offset)
        {
            _channelBrush = channelBrush;
            _color = color;
            _displayName = displayName;
            _register = register;
            _units = units;
            _offset = offset;
        }

        /// <summary>
        /// Read-only, so a brush change requires a new channel object; only Color can change
        /// afterwards.
        /// </summary>
        public System.Windows.Media.SolidColorBrush ChannelBrush => _channelBrush;

        public System.Windows.Media.Color Color
        {
            get => _color;

            set
            {
                _color = value;
                OnPropertyChanged("Color");
            }
        }

        public string DisplayName => _displayName;

        public string Register
        {
            get => _register;

            set
            {
                _register = value;
                OnPropertyChanged("Register");
            }
        }

        public string Units
        {
            get => _units;

            set {
                _units = value;
                OnPropertyChanged("Units");
            }
        }

        public string Offset {
            get => _offset;

            set {
                _offset = value;
                OnPropertyChanged("Offset");
            }
        }

    }
}
