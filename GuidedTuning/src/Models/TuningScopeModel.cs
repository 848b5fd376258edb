/*
 * A view model for a live two-trace chart that plots an "actual" and a "demand" register read from
 * a motion controller. Once the exposed worker is started, its loop runs on a background thread.
 * About every 20 ms it reads both registers from the network, stamps them with elapsed chart time,
 * converts them to user units by register type, and appends them to the two channels' point
 * collections. It then trims points that fall left of a sliding window Duration seconds wide.
 * Every change to a point collection is marshalled through the WPF dispatcher. CancelAsync on the
 * worker stops the loop, and setting IsResetActive clears both traces and restarts chart time.
 */
using MCManager.Models;
using MCTools.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;

namespace GuidedTuning.Models
{
    /// <summary>
    /// Describes one chart trace: its colour and brush, a read-only display name, and the register,
    /// units and offset settings as strings.
    /// </summary>
    public interface ITuningMonitoringChannel
    {
        System.Windows.Media.Color Color { get; set; }
        System.Windows.Media.SolidColorBrush ChannelBrush { get; }
        string DisplayName { get; }

        string Register { get; set; }
        string Units { get; set; }
        string Offset { get; set; }
    }

    /// <summary>
    /// Holds the sampling state, the chart axis ranges and the annotation state that the chart
    /// binds to. Raises property changes through the Telerik view model base.
    /// </summary>
    class TuningScopeModel : Telerik.Windows.Controls.ViewModelBase
    {
        /// <summary>
        /// The controller every register lookup, network read, unit conversion and operation-mode
        /// query goes through.
        /// </summary>
        private MotionController _motionController;
        /// <summary>
        /// The same instance the Worker property returns. Its DoWork handler is
        /// WorkerScopePositionDoWork.
        /// </summary>
        public BackgroundWorker _bWorkerScopePosition;

        /// <summary>
        /// Trace for the actual register. Both channels are built once in the constructor, and each
        /// sample is added to their ChartPoints.
        /// </summary>
        private ScopeRegisterChannel _motionActualChannel;
        private ScopeRegisterChannel _motionDemandChannel;

        /// <summary>
        /// Register indices looked up again on every sample, always at subindex "0x0".
        /// </summary>
        private string _actualIndex;
        private string _demandIndex;

        private double _minX;
        private double _minY;
        private double _maxX;
        private double _maxY;
        private double _dPanZoomStart;
        private double _dPanZoomStop;
        /// <summary>
        /// Fixed by the constructor. It picks the vertical axis title and the unit conversion
        /// applied to both traces.
        /// </summary>
        private RegisterType registerType;
        /// <summary>
        /// Chart time in seconds, summed over the intervals between successful samples. Reset to 0
        /// when IsResetActive is handled.
        /// </summary>
        private double _dChartTime;
        /// <summary>
        /// "g1" after the loop stops or fails, "" on every pass while it runs.
        /// </summary>
        private string _annotationsGroup;
        private bool _bIsAnnotationsEnabled;
        private double _duration;
        /// <summary>
        /// Offset added to the stored MinY and MaxY when they are read, so the Y range can be
        /// shifted without being rebuilt.
        /// </summary>
        private double _initialY;
        /// <summary>
        /// Input for Current conversions. It stays 0 until a worker run has read it.
        /// </summary>
        private uint _u32RatedCurrentValue = 0;

        /// <summary>
        /// Started by the worker run. Its ticks give both the sample spacing and the chart time.
        /// </summary>
        public Stopwatch watch { get; set; }
        /// <summary>
        /// Tick counts from the stopwatch. last_loop_time marks the last successful sample, and the
        /// spacing test measures from it.
        /// </summary>
        public long start_time { get; set; }
        public long last_loop_time { get; set; }
        /// <summary>
        /// Used as a sample period in milliseconds, compared against the elapsed milliseconds since
        /// the last sample. Set to 20 at the start of a run and on reset.
        /// </summary>
        public uint sampleRate { get; set; }
        /// <summary>
        /// Set by a caller to request a clear. The worker checks it after every pass, and the
        /// UI-thread reset sets it back to false.
        /// </summary>
        public bool IsResetActive { get; set; }
        
        /// <summary>
        /// Raised from the worker thread with null event args, only when a cancellation request
        /// ends the loop. It is not raised when an exception ends the loop.
        /// </summary>
        public event EventHandler ScopeWorkerCancelled;

        /// <summary>
        /// Wires the sampling handler to the worker and enables cancellation, but does not start
        /// it. Each channel is built from the object found at its index and subindex "0x0", using
        /// the given register type.
        /// </summary>
        public TuningScopeModel(MotionController motionController, string actualIndex,
            string demandIndex, RegisterType registerType)
        {
            _bWorkerScopePosition = new BackgroundWorker();
            _bWorkerScopePosition.DoWork += WorkerScopePositionDoWork;
            _bWorkerScopePosition.WorkerSupportsCancellation = true;

            _motionController = motionController;

            _actualIndex = actualIndex;
            _demandIndex = demandIndex;

            MCObject actualObject = _motionController.getObjectByIndex(_actualIndex, "0x0");
            MCObject demandObject = _motionController.getObjectByIndex(_demandIndex, "0x0");

            this.registerType = registerType;

            _motionActualChannel = new ScopeRegisterChannel(actualObject, registerType, "c", "s");
            _motionDemandChannel = new ScopeRegisterChannel(demandObject, registerType, "c", "s");

            _annotationsGroup = "";

            IsResetActive = false;
            _bIsAnnotationsEnabled = true;
        }

        /// <summary>
        /// Lets the owner start and cancel sampling. This is the same object as the public field.
        /// </summary>
        public BackgroundWorker Worker
        {
            get { return _bWorkerScopePosition; }
        }

        /// <summary>
        /// The worker reads this property on every pass, so a replacement channel receives all
        /// later points. Setting it raises a change notification.
        /// </summary>
        public ScopeRegisterChannel MotionActualChannel
        {
            get { return _motionActualChannel; }
            set
            {
                _motionActualChannel = value;
                OnPropertyChanged("MotionActualChannel");
            }
        }

        public ScopeRegisterChannel MotionDemandChannel
        {
            get { return _motionDemandChannel; }
            set
            {
                _motionDemandChannel = value;
                OnPropertyChanged("MotionDemandChannel");
            }
        }

        /// <summary>
        /// Constant time-axis title. Chart time is measured in seconds.
        /// </summary>
        public string ChartHorizontalAxisTitle
        {
            get { return "Time (s)"; }
        }

        /// <summary>
        /// Builds the title from the register type and the controller's current unit name; for
        /// example, Velocity gives "Velocity (&lt;VelocityUnit&gt;)". The Acceleration, Current,
        /// Motion and Regular types get an empty string.
        /// </summary>
        public string ChartVerticalAxisTitle
        {
            get
            {
                string sChartVerticalAxisTitle = "";

                switch (registerType)
                {
                    case RegisterType.Position:
                        sChartVerticalAxisTitle = "Position" + " (" + _motionController.UnitsConverter.PositionUnit + ")";
                        break;
                    case RegisterType.Velocity:
                        sChartVerticalAxisTitle = "Velocity" + " (" + _motionController.UnitsConverter.VelocityUnit + ")";
                        break;
                    case RegisterType.Torque:
                        sChartVerticalAxisTitle = "Torque" + " (" + _motionController.UnitsConverter.RotaryTorqueUnit + ")";
                        break;
                }

                return sChartVerticalAxisTitle;
            }
        }

        /// <summary>
        /// Changing this takes effect on the next sample, because the worker looks the object up
        /// again each time. The channel built in the constructor is kept.
        /// </summary>
        public string ActualIndex
        {
            get { return _actualIndex; }
            set
            {
                _actualIndex = value;
                OnPropertyChanged("ActualIndex");
            }
        }

        public string DemandIndex
        {
            get { return _demandIndex; }
            set
            {
                _demandIndex = value;
                OnPropertyChanged("DemandIndex");
            }
        }

        /// <summary>
        /// Rewritten by the worker after each sample as the left edge of the visible window. It
        /// also sets which old points get trimmed.
        /// </summary>
        public double MinX
        {
            get { return _minX; }
            set
            {
                if (_minX != value)
                {
                    _minX = value;
                    OnPropertyChanged("MinX");
                }
            }
        }

        /// <summary>
        /// Width of the visible time window in seconds. While chart time is below it, the window is
        /// pinned to start at 0.
        /// </summary>
        public double Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
                    OnPropertyChanged("Duration");
                }
            }
        }

        public double MaxX
        {
            get { return _maxX; }
            set
            {
                if (_maxX != value)
                {
                    _maxX = value;
                    OnPropertyChanged("MaxX");
                }
            }
        }

        /// <summary>
        /// Raises MinY and MaxY as well, because both getters add this offset.
        /// </summary>
        public double InitialY
        {
            get { return _initialY; }
            set
            {
                if (_initialY != value)
                {
                    _initialY = value;
                    OnPropertyChanged("InitialY");
                    OnPropertyChanged("MinY");
                    OnPropertyChanged("MaxY");
                }
            }
        }

        /// <summary>
        /// The getter returns the stored value plus InitialY. The setter stores the value without
        /// the offset, and its equality check compares against the stored value.
        /// </summary>
        public double MinY
        {
            get { return _minY + _initialY; }
            set
            {
                if (_minY != value)
                {
                    _minY = value;
                    OnPropertyChanged("MinY");
                }
            }
        }

        /// <summary>
        /// Setting this makes the range symmetric and sets five major steps. For example, with MaxY
        /// = 100 and InitialY = 20, the stored bounds are ±100 and MajorStepY is 20, so the getters
        /// return MinY = -80 and MaxY = 120. MajorStepY does not include the offset.
        /// </summary>
        public double MaxY
        {
            get { return _maxY + _initialY; }
            set
            {
                if (_maxY != value)
                {
                    _maxY = value;
                    MinY = -value;
                    MajorStepY = value / 5;
                    OnPropertyChanged("MajorStepY");
                    OnPropertyChanged("MaxY");
                }
            }
        }

        /// <summary>
        /// Has no notification of its own. The MaxY setter raises MajorStepY after writing it.
        /// </summary>
        public double MajorStepY { get; set; }

        /// <summary>
        /// Pan and zoom range, stored and reported only. Nothing in this class reads it.
        /// </summary>
        public double PanZoomStart
        {
            get { return _dPanZoomStart; }
            set
            {
                if (_dPanZoomStart != value)
                {
                    _dPanZoomStart = value;
                    OnPropertyChanged("PanZoomStart");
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
                    OnPropertyChanged("PanZoomStop");
                }
            }
        }

        /// <summary>
        /// The setter raises a change on every assignment, even when the value is the same, so the
        /// running loop raises it on every pass. It is set from the worker thread.
        /// </summary>
        public string AnnotationsGroup
        {
            get { return _annotationsGroup; }
            set
            {
                _annotationsGroup = value;
                OnPropertyChanged("AnnotationsGroup");
            }
        }

        /// <summary>
        /// Starts true in the constructor. Only stored and reported here.
        /// </summary>
        public bool IsAnnotationsEnabled
        {
            get { return _bIsAnnotationsEnabled; }
            set
            {
                _bIsAnnotationsEnabled = value;
                OnPropertyChanged("IsAnnotationsEnabled");
            }
        }

        /// <summary>
        /// Sampling loop for the background worker. It runs until cancellation is requested. An
        /// exception outside the per-sample handler ends the loop and is shown.
        /// </summary>
        private void WorkerScopePositionDoWork(object sender, DoWorkEventArgs e)
        {
            // The worker that raised DoWork. Its CancellationPending flag ends the loop.
            var worker = sender as BackgroundWorker;

            try
            {
                // Each run starts with a 20 ms period. Both tick marks start at the fresh
                // stopwatch's zero point, so the first check waits out a full period.
                sampleRate = 20;
                watch = Stopwatch.StartNew();
                start_time = watch.ElapsedTicks;
                last_loop_time = watch.ElapsedTicks;

                // The rated current is read once per run and used by every Current
                // conversion. Before the worker has run it is 0.
                MCObject temp = _motionController.getObjectByIndex("0x6075", "0x0");
                temp = _motionController.readMCObjectFromNetwork(temp);
                _u32RatedCurrentValue = DataConverter.getNumericValueU32(temp.Value);

                // Each pass checks for cancellation first, then either takes a sample or sleeps
                // out the rest of the period, then handles a pending reset.
                while (true)
                {
                    // On cancellation the loop marks the stopped annotation group, flags the
                    // result as cancelled, and notifies listeners on this thread before leaving.
                    if (worker.CancellationPending)
                    {
                        AnnotationsGroup = "g1";
                        e.Cancel = true;

                        if (ScopeWorkerCancelled != null)
                            ScopeWorkerCancelled(this, null);
                        break;
                    }
                    else
                    {
                        AnnotationsGroup = "";
                    }

                    long ticks = watch.ElapsedTicks;
                    // Elapsed milliseconds since the last successful sample. For example, with
                    // Stopwatch.Frequency at 10,000,000, a gap of 250,000 ticks gives 25 ms, which
                    // is more than 20, so a sample is taken.
                    double last_loop = (double)(ticks - last_loop_time) / (double)Stopwatch.Frequency * 1000;
                    // The test is strictly greater, so a gap of exactly the period waits one more
                    // pass.
                    if (last_loop > sampleRate)
                    {
                        try
                        {
                            // Notifications stay suspended while points are added and trimmed, so
                            // the chart sees one batch per sample. The finally block resumes them,
                            // including when a sample fails.
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    this.MotionActualChannel.ChartPoints.SuspendNotifications();
                                    this.MotionDemandChannel.ChartPoints.SuspendNotifications();
                                }));

                            Tuple<int, MCObject, double, RegisterType> pointActualInfo = null;
                            Tuple<int, MCObject, double, RegisterType> pointDemandInfo = null;

                            // The objects are fetched again by the current index properties, so a
                            // changed index is used from this sample on.
                            MCObject objectActual = _motionController.getObjectByIndex(ActualIndex, "0x0");
                            MCObject objectDemand = _motionController.getObjectByIndex(DemandIndex, "0x0");
                            // The register type travels with each tuple and decides the conversion
                            // on the UI thread.
                            RegisterType registerTypeCopy = registerType;

                            // If the actual object is not found, no point is built and neither
                            // chart time nor last_loop_time moves. The gap stays above the period,
                            // so the next pass tries again at once.
                            if (objectActual != null)
                            {
                                // Both reads finish before the time is taken, so the timestamp
                                // includes the network read time.
                                MCObject tmpObjActual = _motionController.readMCObjectFromNetwork(objectActual);
                                MCObject tmpObjDemand = _motionController.readMCObjectFromNetwork(objectDemand);

                                ticks = watch.ElapsedTicks;
                                // For example, if 0.0253 s has passed since the last sample and
                                // chart time was 1.2, it becomes 1.2253, and the point is stamped
                                // 1.225 after rounding to milliseconds.
                                _dChartTime += (double)(ticks - last_loop_time) / (double)Stopwatch.Frequency;

                                // Item1 is always 0 and nothing here reads it. Item2 is the read
                                // object, Item3 the rounded time and Item4 the register type.
                                pointActualInfo = new Tuple<int, MCObject, double, RegisterType>(0,
                                    tmpObjActual, Math.Round(_dChartTime, 3), registerTypeCopy);

                                pointDemandInfo = new Tuple<int, MCObject, double, RegisterType>(0,
                                    tmpObjDemand, Math.Round(_dChartTime, 3), registerTypeCopy);

                                // Recorded only after a successful read, so the next gap and time
                                // step are measured from here.
                                last_loop_time = ticks;
                            }

                            // Conversion and insertion run on the UI thread. An exception in
                            // either comes back through Invoke to the per-sample handler, and the
                            // rest of the sample is dropped.
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    if (pointActualInfo != null)
                                    {
                                        var newValue = new ScopeChartPoint(ConvertValueToDecimal(pointActualInfo.Item2, pointActualInfo.Item4),
                                            pointActualInfo.Item3);

                                        // Verify if the chart contains at least two points
                                        if (this.MotionActualChannel.ChartPoints.Count > 1)
                                        {
                                            // Verify if the Items to be added have the same value as the last two items
                                            if (this.MotionActualChannel.ChartPoints.ElementAt(this.MotionActualChannel.ChartPoints.Count - 2).Value == newValue.Value &&
                                                this.MotionActualChannel.ChartPoints.ElementAt(this.MotionActualChannel.ChartPoints.Count - 1).Value == newValue.Value)
                                            {
                                                // Remove the last item
                                                this.MotionActualChannel.ChartPoints.RemoveAt(this.MotionActualChannel.ChartPoints.Count - 1);
                                            }
                                        }

                                        // In a flat run only the first and latest points are kept.
                                        // For example, with points (0.02, 5) and (0.04, 5), a new
                                        // 5 at 0.06 removes (0.04, 5) and adds (0.06, 5), which
                                        // still draws the same line. Two null values also count as
                                        // equal here.
                                        this.MotionActualChannel.ChartPoints.Add(newValue);
                                    }

                                    if (pointDemandInfo != null)
                                    {
                                        var newValue = new ScopeChartPoint(ConvertValueToDecimal(pointDemandInfo.Item2, pointDemandInfo.Item4),
                                            pointDemandInfo.Item3);

                                        // Verify if the chart contains at least two points
                                        if (this.MotionDemandChannel.ChartPoints.Count > 1)
                                        {
                                            // Verify if the Items to be added have the same value as the last two items
                                            if (this.MotionDemandChannel.ChartPoints.ElementAt(this.MotionDemandChannel.ChartPoints.Count - 2).Value == newValue.Value &&
                                                this.MotionDemandChannel.ChartPoints.ElementAt(this.MotionDemandChannel.ChartPoints.Count - 1).Value == newValue.Value)
                                            {
                                                // Remove the last item
                                                this.MotionDemandChannel.ChartPoints.RemoveAt(this.MotionDemandChannel.ChartPoints.Count - 1);
                                            }
                                        }

                                        // Same flat-run pruning as the actual trace, applied to
                                        // the demand points.
                                        this.MotionDemandChannel.ChartPoints.Add(newValue);
                                    }
                                }));

                            // For example, with Duration = 10: at t = 3 the window is 0 to 10, and
                            // at t = 14.5 it is 4.5 to 14.5. With Duration at its default of 0,
                            // both edges equal t.
                            MinX = Math.Max(_dChartTime - Duration, 0);
                            MaxX = Math.Max(_dChartTime, Duration);

                            // Remove items that lie before the displayed time range
                            List<ScopeChartPoint> itemsToBeRemoved = new List<ScopeChartPoint>();

                            // Points are appended in time order, so the scan stops at the first
                            // point at or after MinX. Only the leading points left of the window
                            // are collected. This scan runs on the worker thread.
                            foreach (ScopeChartPoint p in this.MotionActualChannel.ChartPoints)
                            {
                                if (p.Time >= MinX)
                                    break;

                                itemsToBeRemoved.Add(p);
                            }

                            // Invoke blocks until the removal is done, so the list can be cleared
                            // and reused for the demand trace afterward.
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    this.MotionActualChannel.ChartPoints.RemoveRange(itemsToBeRemoved);
                                }));
                            itemsToBeRemoved.Clear();

                            // The demand trace is trimmed separately, because its pruning may
                            // leave it with different points from the actual trace.
                            foreach (ScopeChartPoint p in this.MotionDemandChannel.ChartPoints)
                            {
                                if (p.Time >= MinX)
                                    break;

                                itemsToBeRemoved.Add(p);
                            }

                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    this.MotionDemandChannel.ChartPoints.RemoveRange(itemsToBeRemoved);
                                }));
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // Runs after a failed read or conversion too, so the chart does not
                            // stay frozen with notifications suspended.
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    // Resumed in the same order the notifications were suspended,
                                    // whether or not the sample succeeded.
                                    this.MotionActualChannel.ChartPoints.ResumeNotifications();
                                    this.MotionDemandChannel.ChartPoints.ResumeNotifications();
                                }));
                        }
                    }
                    else
                    {
                        // wait for the rest of the sample period
                        Thread.Sleep(Math.Max((int)(this.sampleRate - (uint)last_loop), 0));
                    }

                    // Checked after every pass, including passes that only slept. On the UI thread
                    // it empties both traces, returns the period to 20 ms, zeroes chart time and
                    // restarts the stopwatch so the next gap is measured from the reset. The flag
                    // is cleared last.
                    if (IsResetActive)
                    {
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(() =>
                                {
                                    this.MotionActualChannel.ChartPoints.Clear();
                                    this.MotionDemandChannel.ChartPoints.Clear();
                                    this.sampleRate = 20;
                                    _dChartTime = 0;
                                    watch.Restart();
                                    start_time = watch.ElapsedTicks;
                                    last_loop_time = watch.ElapsedTicks;
                                    IsResetActive = false;
                                }));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-sample handler, such as the rated current read, ends
                // the sampling: the stopped state is set as on cancellation and the error is shown.
                AnnotationsGroup = "g1";
                // Shown from the worker thread. The cancel flag is not set and
                // ScopeWorkerCancelled is not raised on this path, so the worker completes as if
                // it finished normally.
                MCManagerClass.ShowError(_motionController, ex.Message);
            }
        }

        /// <summary>
        /// Turns a read register into a value in user units, or null when the object or its
        /// SyncValue is null or its data type is not one of the integer types below. The text
        /// checked for a "0x" prefix is Value, but the text parsed is SyncValue, as hex in that
        /// case and as decimal otherwise. The parsed integer then goes through the unit conversion
        /// chosen by the register type.
        /// </summary>
        private decimal? ConvertValueToDecimal(MCObject tmpObj, RegisterType regType)
        {
            if (tmpObj != null && tmpObj.SyncValue != null)
            {
                switch (tmpObj.DataType)
                {
                    // All unsigned widths are parsed into a ulong, so the conversions below
                    // receive a ulong whatever the register's width.
                    case DataTypeValue.UInt8:
                    case DataTypeValue.UInt16:
                    case DataTypeValue.UInt32:
                    case DataTypeValue.UInt64:
                        ulong uValue;
                        // For example, a Value of "0x1A" with SyncValue "1A" parses as 26, while a
                        // SyncValue of "26" without the prefix parses as decimal 26.
                        if (tmpObj.Value.StartsWith("0x"))
                            uValue = Convert.ToUInt64(tmpObj.SyncValue, 16);
                        else
                            uValue = Convert.ToUInt64(tmpObj.SyncValue);

                        double udValue = 0;

                        switch (regType)
                        {
                            case RegisterType.Position:
                                udValue = this._motionController.UnitsConverter.positionNativeToUser(uValue,
                                    this._motionController.UnitsConverter.PositionUnit);
                                break;

                            case RegisterType.Velocity:
                                udValue = this._motionController.UnitsConverter.velocityNativeToUser(uValue,
                                    this._motionController.UnitsConverter.VelocityUnit);
                                break;

                            case RegisterType.Acceleration:
                                udValue = this._motionController.UnitsConverter.accelerationNativeToUser(uValue,
                                    this._motionController.UnitsConverter.AccelerationUnit);
                                break;

                            case RegisterType.Torque:
                                udValue = this._motionController.UnitsConverter.torqueNativeToUser(uValue,
                                    this._motionController.UnitsConverter.RotaryTorqueUnit);
                                break;

                            // Uses the rated current read when the worker run began. Before any
                            // run it is 0.
                            case RegisterType.Current:
                                udValue = this._motionController.UnitsConverter.currentRatedToValue(uValue, _u32RatedCurrentValue);
                                break;

                            // Motion follows the current operation mode: position, velocity or
                            // torque conversion. In any other mode the raw value is used.
                            case RegisterType.Motion:
                                // The operation mode is read again for every sample, so a mode
                                // change takes effect on the next point.
                                if (SettingsMotion.IsPositionOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    udValue = this._motionController.UnitsConverter.positionNativeToUser(uValue,
                                        this._motionController.UnitsConverter.PositionUnit);
                                }
                                else if (SettingsMotion.IsVelocityOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    udValue = this._motionController.UnitsConverter.velocityNativeToUser(uValue,
                                        this._motionController.UnitsConverter.VelocityUnit);
                                }
                                else if (SettingsMotion.IsTorqueOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    udValue = this._motionController.UnitsConverter.torqueNativeToUser(uValue,
                                        this._motionController.UnitsConverter.RotaryTorqueUnit);
                                }
                                else
                                {
                                    udValue = uValue;
                                }
                                break;

                            // Regular and any unlisted type keep the raw number unchanged.
                            case RegisterType.Regular:
                            default:
                                udValue = uValue;
                                break;
                        }

                        // Convert.ToDecimal throws for a double beyond decimal range or for NaN.
                        // The exception reaches the per-sample handler through Invoke, and that
                        // sample is lost.
                        return Convert.ToDecimal(udValue);

                    // Parsed as a signed byte. With a hex prefix, Convert reads the text as two's
                    // complement, so "FF" gives -1 and "7F" gives 127.
                    case DataTypeValue.Int8:
                        sbyte sBValue;
                        if (tmpObj.Value.StartsWith("0x"))
                            sBValue = Convert.ToSByte(tmpObj.SyncValue, 16);
                        else
                            sBValue = Convert.ToSByte(tmpObj.SyncValue);

                        double dBValue = 0;

                        // Same register-type conversion as the unsigned case, applied to the
                        // signed byte value.
                        switch (regType)
                        {
                            case RegisterType.Position:
                                dBValue = this._motionController.UnitsConverter.positionNativeToUser(sBValue,
                                    this._motionController.UnitsConverter.PositionUnit);
                                break;

                            case RegisterType.Velocity:
                                dBValue = this._motionController.UnitsConverter.velocityNativeToUser(sBValue,
                                    this._motionController.UnitsConverter.VelocityUnit);
                                break;

                            case RegisterType.Acceleration:
                                dBValue = this._motionController.UnitsConverter.accelerationNativeToUser(sBValue,
                                    this._motionController.UnitsConverter.AccelerationUnit);
                                break;

                            case RegisterType.Torque:
                                dBValue = this._motionController.UnitsConverter.torqueNativeToUser(sBValue,
                                    this._motionController.UnitsConverter.RotaryTorqueUnit);
                                break;

                            // Current is scaled against the rated current read at the start of the
                            // run.
                            case RegisterType.Current:
                                dBValue = this._motionController.UnitsConverter.currentRatedToValue(sBValue, _u32RatedCurrentValue);
                                break;

                            // Chooses position, velocity or torque conversion from the current
                            // operation mode, and falls back to the raw value.
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    dBValue = this._motionController.UnitsConverter.positionNativeToUser(sBValue,
                                        this._motionController.UnitsConverter.PositionUnit);
                                }
                                else if (SettingsMotion.IsVelocityOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    dBValue = this._motionController.UnitsConverter.velocityNativeToUser(sBValue,
                                        this._motionController.UnitsConverter.VelocityUnit);
                                }
                                else if (SettingsMotion.IsTorqueOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    dBValue = this._motionController.UnitsConverter.torqueNativeToUser(sBValue,
                                        this._motionController.UnitsConverter.RotaryTorqueUnit);
                                }
                                else
                                {
                                    dBValue = sBValue;
                                }
                                break;

                            case RegisterType.Regular:
                            default:
                                dBValue = sBValue;
                                break;
                        }

                        // The double result is changed to decimal. Values outside decimal range
                        // throw here, just as in the unsigned case.
                        return Convert.ToDecimal(dBValue);

                    // Parsed as a 16-bit signed value. Hex text is two's complement, so "FFFF"
                    // gives -1 and "8000" gives -32768.
                    case DataTypeValue.Int16:
                        short sValue;
                        if (tmpObj.Value.StartsWith("0x"))
                            sValue = Convert.ToInt16(tmpObj.SyncValue, 16);
                        else
                            sValue = Convert.ToInt16(tmpObj.SyncValue);

                        double dValue = 0;

                        // Chooses the conversion by register type. Regular and any type without a
                        // case keep the parsed number.
                        switch (regType)
                        {
                            case RegisterType.Position:
                                dValue = this._motionController.UnitsConverter.positionNativeToUser(sValue,
                                    this._motionController.UnitsConverter.PositionUnit);
                                break;

                            case RegisterType.Velocity:
                                dValue = this._motionController.UnitsConverter.velocityNativeToUser(sValue,
                                    this._motionController.UnitsConverter.VelocityUnit);
                                break;

                            case RegisterType.Acceleration:
                                dValue = this._motionController.UnitsConverter.accelerationNativeToUser(sValue,
                                    this._motionController.UnitsConverter.AccelerationUnit);
                                break;

                            case RegisterType.Torque:
                                dValue = this._motionController.UnitsConverter.torqueNativeToUser(sValue,
                                    this._motionController.UnitsConverter.RotaryTorqueUnit);
                                break;

                            // Uses the rated current stored by the worker run, or 0 before any
                            // run.
                            case RegisterType.Current:
                                dValue = this._motionController.UnitsConverter.currentRatedToValue(sValue, _u32RatedCurrentValue);
                                break;

                            // Depends on the operation mode read on this call.
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    dValue = this._motionController.UnitsConverter.positionNativeToUser(sValue,
                                        this._motionController.UnitsConverter.PositionUnit);
                                }
                                else if (SettingsMotion.IsVelocityOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    dValue = this._motionController.UnitsConverter.velocityNativeToUser(sValue,
                                        this._motionController.UnitsConverter.VelocityUnit);
                                }
                                else if (SettingsMotion.IsTorqueOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    dValue = this._motionController.UnitsConverter.torqueNativeToUser(sValue,
                                        this._motionController.UnitsConverter.RotaryTorqueUnit);
                                }
                                else
                                {
                                    dValue = sValue;
                                }
                                break;

                            case RegisterType.Regular:
                            default:
                                dValue = sValue;
                                break;
                        }

                        return Convert.ToDecimal(dValue);

                    // Parsed as a 32-bit signed value. Hex "FFFFFFFF" gives -1.
                    case DataTypeValue.Int32:
                        int iValue;
                        if (tmpObj.Value.StartsWith("0x"))
                            iValue = Convert.ToInt32(tmpObj.SyncValue, 16);
                        else
                            iValue = Convert.ToInt32(tmpObj.SyncValue);

                        double idValue = 0;

                        // Same conversion table as the narrower signed types, applied to the
                        // 32-bit value.
                        switch (regType)
                        {
                            case RegisterType.Position:
                                idValue = this._motionController.UnitsConverter.positionNativeToUser(iValue,
                                    this._motionController.UnitsConverter.PositionUnit);
                                break;

                            case RegisterType.Velocity:
                                idValue = this._motionController.UnitsConverter.velocityNativeToUser(iValue,
                                    this._motionController.UnitsConverter.VelocityUnit);
                                break;

                            case RegisterType.Acceleration:
                                idValue = this._motionController.UnitsConverter.accelerationNativeToUser(iValue,
                                    this._motionController.UnitsConverter.AccelerationUnit);
                                break;

                            case RegisterType.Torque:
                                idValue = this._motionController.UnitsConverter.torqueNativeToUser(iValue,
                                    this._motionController.UnitsConverter.RotaryTorqueUnit);
                                break;

                            // Scaled against the rated current from the current worker run.
                            case RegisterType.Current:
                                idValue = this._motionController.UnitsConverter.currentRatedToValue(iValue, _u32RatedCurrentValue);
                                break;

                            // The branch follows the operation mode at the moment of conversion.
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    idValue = this._motionController.UnitsConverter.positionNativeToUser(iValue,
                                        this._motionController.UnitsConverter.PositionUnit);
                                }
                                else if (SettingsMotion.IsVelocityOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    idValue = this._motionController.UnitsConverter.velocityNativeToUser(iValue,
                                        this._motionController.UnitsConverter.VelocityUnit);
                                }
                                else if (SettingsMotion.IsTorqueOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    idValue = this._motionController.UnitsConverter.torqueNativeToUser(iValue,
                                        this._motionController.UnitsConverter.RotaryTorqueUnit);
                                }
                                else
                                {
                                    idValue = iValue;
                                }
                                break;

                            case RegisterType.Regular:
                            default:
                                idValue = iValue;
                                break;
                        }

                        return Convert.ToDecimal(idValue);

                    // Parsed as a 64-bit signed value. Hex "FFFFFFFFFFFFFFFF" gives -1. The later
                    // change to double can lose precision above 2^53.
                    case DataTypeValue.Int64:
                        long lValue;
                        if (tmpObj.Value.StartsWith("0x"))
                            lValue = Convert.ToInt64(tmpObj.SyncValue, 16);
                        else
                            lValue = Convert.ToInt64(tmpObj.SyncValue);

                        double ldValue = 0;

                        // Same conversion table, applied to the 64-bit value.
                        switch (regType)
                        {
                            case RegisterType.Position:
                                ldValue = this._motionController.UnitsConverter.positionNativeToUser(lValue,
                                    this._motionController.UnitsConverter.PositionUnit);
                                break;

                            case RegisterType.Velocity:
                                ldValue = this._motionController.UnitsConverter.velocityNativeToUser(lValue,
                                    this._motionController.UnitsConverter.VelocityUnit);
                                break;

                            case RegisterType.Acceleration:
                                ldValue = this._motionController.UnitsConverter.accelerationNativeToUser(lValue,
                                    this._motionController.UnitsConverter.AccelerationUnit);
                                break;

                            case RegisterType.Torque:
                                ldValue = this._motionController.UnitsConverter.torqueNativeToUser(lValue,
                                    this._motionController.UnitsConverter.RotaryTorqueUnit);
                                break;

                            // Uses the rated current read at the start of the run.
                            case RegisterType.Current:
                                ldValue = this._motionController.UnitsConverter.currentRatedToValue(lValue, _u32RatedCurrentValue);
                                break;

                            // The conversion follows the live operation mode, with the raw value
                            // as fallback.
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    ldValue = this._motionController.UnitsConverter.positionNativeToUser(lValue,
                                        this._motionController.UnitsConverter.PositionUnit);
                                }
                                else if (SettingsMotion.IsVelocityOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    ldValue = this._motionController.UnitsConverter.velocityNativeToUser(lValue,
                                        this._motionController.UnitsConverter.VelocityUnit);
                                }
                                else if (SettingsMotion.IsTorqueOperationMode(this._motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                {
                                    ldValue = this._motionController.UnitsConverter.torqueNativeToUser(lValue,
                                        this._motionController.UnitsConverter.RotaryTorqueUnit);
                                }
                                else
                                {
                                    ldValue = lValue;
                                }
                                break;

                            case RegisterType.Regular:
                            default:
                                ldValue = lValue;
                                break;
                        }

                        return Convert.ToDecimal(ldValue);
                }
            }

            // Reached for a null object or SyncValue and for any data type without a case above.
            // The chart point then carries a null value.
            return null;
        }
    }
}
