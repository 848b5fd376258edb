/*
 * Samples an actual and a demand object of a motion controller on a background worker and feeds
 * the readings into two chart channels, with axis ranges and titles exposed as bindable
 * properties. The constructor builds both channels and seeds the vertical range from the demand
 * object's value. The worker loop reads the rated current once, and each time more than 20 ms have
 * passed since the last sample it reads both objects over the network, converts each raw value to
 * user units through ConvertValueToDecimal, and appends points on the UI dispatcher. After each
 * sample the horizontal window [MinX, MaxX] slides to keep the last Duration seconds and older
 * points are trimmed. Setting IsResetActive clears the plot and the time base without stopping the
 * loop; cancelling the worker stops it.
 */
using MCManager.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace MCTools.Models.Sensorless
{
    /// <summary>
    /// Property setters raise change notifications for bindings, and MinX, MaxX and
    /// AnnotationsGroup are also set from the sampling thread, not only from the UI thread.
    /// </summary>
    internal class SensorlessScopeModel : ViewModelBase
    {
        /// <summary>
        /// Used for object lookups, network reads, unit conversion and the current operation mode,
        /// both at construction and on every sample.
        /// </summary>
        private readonly MotionController _motionController;

        /// <summary>
        /// The same instance that the Worker property returns; its DoWork handler is the sampling
        /// loop.
        /// </summary>
        public BackgroundWorker _bWorkerScopePosition;

        /// <summary>
        /// Each channel owns the ChartPoints collection the loop appends to, trims and clears,
        /// always through the UI dispatcher.
        /// </summary>
        private ScopeRegisterChannel _motionActualChannel;
        private ScopeRegisterChannel _motionDemandChannel;

        /// <summary>
        /// Restarted at each worker start and on every reset, so its ticks measure time since the
        /// latest of the two.
        /// </summary>
        public Stopwatch watch { get; set; }
        public long start_time { get; set; }
        /// <summary>
        /// Ticks at the last taken sample. It advances only when both objects were read, so an
        /// interval with no read makes the next pass sample again at once.
        /// </summary>
        public long last_loop_time { get; set; }

        /// <summary>
        /// Compared against elapsed milliseconds in the loop, so it acts as the minimum gap in ms
        /// between samples; the loop sets it to 20 on start and on reset.
        /// </summary>
        public uint sampleRate { get; set; }

        /// <summary>
        /// Looked up again on every sample, so a new index applies from the next sample onward.
        /// </summary>
        private string _actualIndex;
        private string _demandIndex;

        /// <summary>
        /// The Y fields hold bounds before the InitialY offset; the MinY and MaxY getters add it.
        /// </summary>
        private double _minX;
        private double _minY;
        private double _maxX;
        private double _maxY;

        private double _dPanZoomStart;
        private double _dPanZoomStop;

        /// <summary>
        /// Drives both the vertical axis title and the unit conversion of every sampled value.
        /// </summary>
        private RegisterType registerType;

        /// <summary>
        /// Chart time in seconds, accumulated from stopwatch ticks sample by sample. Only a reset
        /// zeroes it, so a restarted worker continues from the previous value.
        /// </summary>
        private double _dChartTime;

        private string _annotationsGroup;
        private bool _bIsAnnotationsEnabled;

        private double _duration;
        private double _initialY;
        /// <summary>
        /// Read from object 0x6075 at the start of each run of the worker and used to scale
        /// Current-type readings.
        /// </summary>
        private uint _u32RatedCurrentValue;

        /// <summary>
        /// Polled once per loop pass, sample or not; the loop clears it on the UI thread after the
        /// reset work is done.
        /// </summary>
        public bool IsResetActive { get; set; }

        /// <summary>
        /// Raised from the worker thread just before the loop exits on cancellation, with null
        /// event args.
        /// </summary>
        public event EventHandler ScopeWorkerCancelled;

        /// <summary>
        /// Needs both indices to resolve at subindex "0x0" and the demand object's Value to parse
        /// as hex or as a number. Only getObjectByIndex is used here, whereas the loop additionally
        /// calls readMCObjectFromNetwork.
        /// </summary>
        public SensorlessScopeModel(
            MotionController motionController,
            string actualIndex, string demandIndex,
            RegisterType registerType
        )
        {
            // Register events.
            _bWorkerScopePosition = new BackgroundWorker();
            // This handler is the only entry into the sampling loop; nothing runs until the worker
            // is started.
            _bWorkerScopePosition.DoWork += WorkerScopePositionDoWork;
            // Without this, a cancellation request on the worker would not be accepted, and the
            // loop's CancellationPending check would never become true.
            _bWorkerScopePosition.WorkerSupportsCancellation = true;

            _motionController = motionController;
            _actualIndex = actualIndex;
            _demandIndex = demandIndex;

            // Both objects are taken at subindex "0x0", the same subindex the loop uses for each
            // sample.
            var motionActual = _motionController.getObjectByIndex(_actualIndex, "0x0");
            var motionDemand = _motionController.getObjectByIndex(_demandIndex, "0x0");
            this.registerType = registerType;

            // Both channels get the same register type, so actual and demand values are converted
            // into the same unit.
            _motionActualChannel = new ScopeRegisterChannel(motionActual, registerType, "c", "s");
            _motionDemandChannel = new ScopeRegisterChannel(motionDemand, registerType, "c", "s");
            // The empty group and the annotations flag set here are the running state; the loop
            // sets the group to "g1" only when it stops.
            _annotationsGroup = "";
            IsResetActive = false;
            _bIsAnnotationsEnabled = true;

            // The vertical range starts from the demand object's current value, which may be hex
            // text. Its magnitude is taken, since setting MaxY also sets MinY to its negative and
            // MajorStepY.
            string demandValue = _motionDemandChannel.Object.Value;
            // Example: a demand value of "-1500" gives MaxY 1500, MinY -1500 and MajorStepY 300. A
            // value of 0 changes nothing, because _maxY already holds 0, so MinY and MajorStepY
            // also stay 0.
            MaxY = Math.Abs(demandValue.StartsWith("0x") ? DataConverter.getNumericValue32(demandValue) : double.Parse(demandValue));
        }

        /// <summary>
        /// Callers start and cancel sampling through this worker; a cancel takes effect at the next
        /// loop pass.
        /// </summary>
        public BackgroundWorker Worker
        {
            get { return _bWorkerScopePosition; }
        }

        /// <summary>
        /// The loop reads this property on every pass, so a replacement channel receives points
        /// from the next sample. The values still come from ActualIndex, not from the channel's
        /// object.
        /// </summary>
        public ScopeRegisterChannel MotionActualChannel
        {
            get { return _motionActualChannel; }
            set
            {
                _motionActualChannel = value;
                OnPropertyChanged(() => MotionActualChannel);
            }
        }

        public ScopeRegisterChannel MotionDemandChannel
        {
            get { return _motionDemandChannel; }
            set
            {
                _motionDemandChannel = value;
                OnPropertyChanged(() => MotionDemandChannel);
            }
        }

        public string ChartHorizontalAxisTitle
        {
            get { return "Time (s)"; }
        }

        /// <summary>
        /// Only Position, Velocity and Torque produce a title; any other register type yields an
        /// empty string. The unit names are read from the converter on each get, but this class
        /// raises no notification for this property.
        /// </summary>
        public string ChartVerticalAxisTitle
        {
            get
            {
                var label = "";
                switch (registerType)
                {
                    case RegisterType.Position:
                        label = "Position (" + _motionController.UnitsConverter.PositionUnit + ")";
                        break;
                    case RegisterType.Velocity:
                        label = "Velocity (" + _motionController.UnitsConverter.VelocityUnit + ")";
                        break;
                    case RegisterType.Torque:
                        label = "Torque (" + _motionController.UnitsConverter.RotaryTorqueUnit + ")";
                        break;
                }
                return label;
            }
        }

        /// <summary>
        /// Changing the index does not rebuild MotionActualChannel; the loop simply reads the new
        /// object at the next sample.
        /// </summary>
        public string ActualIndex
        {
            get { return _actualIndex; }
            set
            {
                _actualIndex = value;
                OnPropertyChanged(() => ActualIndex);
            }
        }

        /// <summary>
        /// As with ActualIndex, the loop picks up a new value at its next sample and the demand
        /// channel itself stays the same.
        /// </summary>
        public string DemandIndex
        {
            get { return _demandIndex; }
            set
            {
                _demandIndex = value;
                OnPropertyChanged(() => DemandIndex);
            }
        }

        public string EmptyContentText
        {
            get { return ""; }
        }

        public double MajorStepX { get; set; }

        /// <summary>
        /// Set by the loop after every sample, and also the cut-off time for trimming old points,
        /// so raising it from outside has no lasting effect while sampling runs.
        /// </summary>
        public double MinX
        {
            get { return _minX; }
            set
            {
                if (_minX != value)
                {
                    _minX = value;
                    OnPropertyChanged(() => MinX);
                }
            }
        }

        /// <summary>
        /// Width of the visible time window in seconds. Example: with Duration 10, a chart time of
        /// 4 gives MinX 0 and MaxX 10, and 13.5 gives MinX 3.5 and MaxX 13.5. With Duration 0 both
        /// bounds equal the chart time and every older point is trimmed.
        /// </summary>
        public double Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
                    OnPropertyChanged(() => Duration);
                }
            }
        }

        /// <summary>
        /// Never below Duration, so the axis shows a full window width from zero until the chart
        /// time passes Duration.
        /// </summary>
        public double MaxX
        {
            get { return _maxX; }
            set
            {
                if (_maxX != value)
                {
                    _maxX = value;
                    OnPropertyChanged(() => MaxX);
                }
            }
        }

        /// <summary>
        /// Shifts both vertical bounds without changing their spread or step, and notifies MinY and
        /// MaxY because both getters add this offset.
        /// </summary>
        public double InitialY
        {
            get { return _initialY; }
            set
            {
                if (_initialY != value)
                {
                    _initialY = value;
                    OnPropertyChanged(() => InitialY);
                    OnPropertyChanged(() => MinY);
                    OnPropertyChanged(() => MaxY);
                }
            }
        }

        /// <summary>
        /// The setter stores the value before the offset and the getter adds InitialY. Example:
        /// MinY = -100 with InitialY 20 reads back as -80.
        /// </summary>
        public double MinY
        {
            get { return _minY+_initialY; }
            set
            {
                if (_minY != value)
                {
                    _minY = value;
                    OnPropertyChanged(() => MinY);
                }
            }
        }

        /// <summary>
        /// Sets the symmetric lower bound and a step of one fifth of the value. Example: MaxY = 100
        /// with InitialY 20 stores 100, sets MinY to -100 and MajorStepY to 20, and reads back MaxY
        /// 120 and MinY -80.
        /// </summary>
        public double MaxY
        {
            get { return _maxY+_initialY; }
            set
            {
                if (_maxY != value)
                {
                    _maxY = value;
                    MinY = -value;
                    MajorStepY = (double) value/5;
                    OnPropertyChanged(() => MajorStepY);
                    OnPropertyChanged(() => MaxY);
                }
            }
        }

        /// <summary>
        /// A plain auto property with no notification of its own; the MaxY setter raises the
        /// notification after assigning it.
        /// </summary>
        public double MajorStepY { get; set; }

        /// <summary>
        /// Like PanZoomStop, this setter notifies only when the value actually changes.
        /// </summary>
        public double PanZoomStart
        {
            get { return _dPanZoomStart; }
            set
            {
                if (_dPanZoomStart != value)
                {
                    _dPanZoomStart = value;
                    OnPropertyChanged(() => PanZoomStart);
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
                    OnPropertyChanged(() => PanZoomStop);
                }
            }
        }

        /// <summary>
        /// "g1" after the loop stops, by cancellation or by an exception, and "" on every running
        /// pass. The setter has no equality check, so each pass raises a change notification.
        /// </summary>
        public string AnnotationsGroup
        {
            get { return _annotationsGroup; }
            set
            {
                _annotationsGroup = value;
                OnPropertyChanged(() => AnnotationsGroup);
            }
        }
        
        /// <summary>
        /// Starts true from the constructor; the setter notifies on every assignment, changed or
        /// not.
        /// </summary>
        public bool IsAnnotationsEnabled
        {
            get { return _bIsAnnotationsEnabled; }
            set
            {
                _bIsAnnotationsEnabled = value;
                OnPropertyChanged(() => IsAnnotationsEnabled);
            }
        }
        
        /// <summary>
        /// Runs on the worker thread. Each pass either samples, sleeps for the rest of the
        /// interval, or exits on cancellation; chart collections are touched only through
        /// synchronous Dispatcher.Invoke calls.
        /// </summary>
        private void WorkerScopePositionDoWork(object sender, DoWorkEventArgs e)
        {
            // The loop reads CancellationPending from this sender rather than from the field.
            var wokerObj = sender as BackgroundWorker;
            // Any exception that escapes the inner per-sample handler ends the loop and is shown.
            // ScopeWorkerCancelled is then not raised.
            try
            {
                // A restart of the worker resets the interval and stopwatch here, but not
                // _dChartTime, so chart time carries on from the previous run.
                sampleRate = 20;
                watch = Stopwatch.StartNew();
                start_time = watch.ElapsedTicks;
                last_loop_time = watch.ElapsedTicks;
                
                // Read once per run, so a changed rated current applies only after the worker is
                // restarted.
                MCObject NominalCurrentObj = _motionController.getObjectByIndex("0x6075", "0x0");
                NominalCurrentObj = _motionController.readMCObjectFromNetwork(NominalCurrentObj);
                _u32RatedCurrentValue = DataConverter.getNumericValueU32(NominalCurrentObj.Value);
                
                // The loop is left only by the cancellation break or by an exception escaping to
                // the outer catch.
                while (true)
                {
                    // Checked once per pass, so after a cancel request the loop finishes the
                    // current sample or sleep (at most about 20 ms plus read time) before exiting.
                    if (wokerObj.CancellationPending)
                    {
                        AnnotationsGroup = "g1";

                        e.Cancel = true;

                        if (ScopeWorkerCancelled != null)
                        {
                            // Handlers run on the worker thread and get null args, so they must
                            // not use the args and must marshal any UI work themselves.
                            ScopeWorkerCancelled(this, null);
                        }

                        break;
                    }
                    else
                    {
                        AnnotationsGroup = "";

                        long current_time = watch.ElapsedTicks;

                        // Milliseconds since the last sample. Example: with Stopwatch.Frequency
                        // 10,000,000, a gap of 250,000 ticks gives 25 ms, which is above 20, so a
                        // sample is taken; 150,000 ticks give 15 ms, and the pass sleeps instead.
                        double tmp = (double)(current_time - last_loop_time) / (double)Stopwatch.Frequency * 1000;
                        if (tmp > sampleRate)
                        {
                            try
                            {
                                // Notifications are suspended so that the add, trim and remove
                                // steps of one sample reach the chart as a single update. They are
                                // resumed in the finally block.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    MotionActualChannel.ChartPoints.SuspendNotifications();
                                    MotionDemandChannel.ChartPoints.SuspendNotifications();
                                }));

                                // Item1 is always 0, Item2 the object read, Item3 the time in
                                // seconds and Item4 the register type. They stay null when no read
                                // happened, and then the dispatcher step adds nothing.
                                Tuple<int, MCObject, double, RegisterType> pointActualInfo = null;
                                Tuple<int, MCObject, double, RegisterType> pointDemandInfo = null;

                                // Looked up by the current index properties on every sample, which
                                // is how index changes take effect while running.
                                MCObject m_actual = _motionController.getObjectByIndex(ActualIndex, "0x0");
                                MCObject m_demand = _motionController.getObjectByIndex(DemandIndex, "0x0");
                                RegisterType reg_type = registerType;

                                // Only the actual object is checked. If it is missing, neither
                                // point is built and last_loop_time stays put, so the next pass
                                // tries again without sleeping.
                                if (m_actual != null)
                                {
                                    MCObject tmpObj_actual = _motionController.readMCObjectFromNetwork(m_actual);
                                    MCObject tmpObj_demand = _motionController.readMCObjectFromNetwork(m_demand);

                                    // Time is taken again after both network reads, so each step
                                    // of chart time includes read latency. Example: 22 ms elapsed
                                    // at the check plus 8 ms of reads advance the chart by 0.030
                                    // s.
                                    current_time = watch.ElapsedTicks;
                                    _dChartTime += (double)((current_time - last_loop_time)) / (double)Stopwatch.Frequency;

                                    // Rounded to milliseconds, e.g. 1.23456 s becomes 1.235; both
                                    // points share this timestamp.
                                    pointActualInfo = new Tuple<int, MCObject, double, RegisterType>(0,
                                        tmpObj_actual, Math.Round(_dChartTime, 3), reg_type);

                                    pointDemandInfo = new Tuple<int, MCObject, double, RegisterType>(0,
                                        tmpObj_demand, Math.Round(_dChartTime, 3), reg_type);

                                    // The next interval is measured from after the reads, not from
                                    // the check at the top of the pass.
                                    last_loop_time = current_time;
                                }

                                // Adding runs on the UI thread while notifications are suspended;
                                // because Invoke waits for it, the trim below only sees points
                                // that are already added.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    if (pointActualInfo != null)
                                    {
                                        // The conversion runs inside the dispatcher call. An
                                        // exception thrown here comes back through Invoke to the
                                        // worker, lands in the empty catch, and drops the whole
                                        // sample.
                                        var p = new ScopeChartPoint(ConvertValueToDecimal(pointActualInfo.Item2, pointActualInfo.Item4), pointActualInfo.Item3);

                                        // Runs of equal values are collapsed to their first and
                                        // latest point. Example: ending [.., 5, 5] with a new 5
                                        // removes the last 5 and appends the new one, still [..,
                                        // 5, 5] but later in time; ending [.., 4, 5] with a new 5
                                        // just appends. Two null values count as equal too.
                                        if (MotionActualChannel.ChartPoints.Count > 1)
                                            if (MotionActualChannel.ChartPoints.ElementAt(MotionActualChannel.ChartPoints.Count - 2).Value 
                                            == p.Value)
                                            {
                                                if (MotionActualChannel.ChartPoints.ElementAt(MotionActualChannel.ChartPoints.Count - 1).Value 
                                                    == p.Value)
                                                {
                                                    MotionActualChannel.ChartPoints.RemoveAt(MotionActualChannel.ChartPoints.Count - 1);
                                                }
                                            }
                                        
                                        MotionActualChannel.ChartPoints.Add(p);
                                    }

                                    if (pointDemandInfo != null)
                                    {
                                        // The demand channel gets the same collapsing of equal
                                        // runs as the actual channel above.
                                        var p = new ScopeChartPoint(ConvertValueToDecimal(pointDemandInfo.Item2, pointDemandInfo.Item4), pointDemandInfo.Item3);

                                        if (MotionDemandChannel.ChartPoints.Count > 1)
                                            if (MotionDemandChannel.ChartPoints.ElementAt(MotionDemandChannel.ChartPoints.Count - 2).Value
                                                == p.Value)
                                            {
                                                if (MotionDemandChannel.ChartPoints.ElementAt(MotionDemandChannel.ChartPoints.Count - 1).Value
                                                    == p.Value)
                                                {
                                                    MotionDemandChannel.ChartPoints.RemoveAt(MotionDemandChannel.ChartPoints.Count - 1);
                                                }
                                            }

                                        MotionDemandChannel.ChartPoints.Add(p);
                                    }
                                }));

                                
                                // Set from the worker thread after every sample, so the visible
                                // window follows the newest point; see Duration for worked values.
                                MinX = Math.Max(_dChartTime - Duration, 0);
                                MaxX = Math.Max(_dChartTime, Duration);

                                // Points are enumerated on the worker thread, and the removal
                                // happens on the UI thread.
                                List<ScopeChartPoint> itemsToBeRemoved = new List<ScopeChartPoint>();
                                foreach (ScopeChartPoint item in MotionActualChannel.ChartPoints)
                                {
                                    // Stopping at the first point at or after MinX relies on
                                    // points being in time order. This holds because chart time
                                    // only grows between resets and points are only appended.
                                    if (item.Time >= MinX)
                                        break;
                                    itemsToBeRemoved.Add(item);
                                }
                                // Dispatcher.Invoke returns only after the removal has run, so the
                                // list can be cleared and reused for the demand channel right
                                // after.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    MotionActualChannel.ChartPoints.RemoveRange(itemsToBeRemoved);
                                }));
                                itemsToBeRemoved.Clear();

                                // The demand channel is trimmed against the same MinX, so both
                                // series cover the same time span.
                                foreach (ScopeChartPoint item in MotionDemandChannel.ChartPoints)
                                {
                                    if (item.Time >= MinX)
                                        break;
                                    itemsToBeRemoved.Add(item);
                                }
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    MotionDemandChannel.ChartPoints.RemoveRange(itemsToBeRemoved);
                                }));
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                // This runs on every path through the try block, a failed read or
                                // conversion too. Otherwise the chart stays frozen with
                                // notifications suspended.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    MotionActualChannel.ChartPoints.ResumeNotifications();
                                    MotionDemandChannel.ChartPoints.ResumeNotifications();
                                }));
                            }
                        }
                        else
                        {
                            // Sleeps for the rest of the interval, truncated to whole
                            // milliseconds: 15.7 ms elapsed gives a 5 ms sleep. Here tmp is at
                            // most 20, so the sleep lies between 0 and 20 ms.
                            Thread.Sleep(Math.Max((int)(sampleRate - (int)tmp), 0));
                        }

                        // Checked after each pass, sampled or not. All reset work runs on the UI
                        // thread, and Invoke blocks the loop until it is done.
                        if (IsResetActive == true)
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // MinX and MaxX are not reset here; the next sample moves them
                                // back to 0 and Duration.
                                MotionActualChannel.ChartPoints.Clear();
                                MotionDemandChannel.ChartPoints.Clear();

                                sampleRate = 20;
                                _dChartTime = 0;

                                // After the restart, elapsed time is near zero, so the next pass
                                // sleeps about 20 ms before the first point after the reset.
                                watch.Restart();
                                start_time = watch.ElapsedTicks;
                                last_loop_time = watch.ElapsedTicks;
                                // Cleared inside the same dispatcher call, so the loop never sees
                                // the flag still set once the reset has been done.
                                IsResetActive = false;
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-sample handler, such as the rated current read, ends
                // the sampling: the stopped state is set as on cancellation and the error is shown.
                AnnotationsGroup = "g1";
                MCManagerClass.ShowError(_motionController, ex.Message);
            }
        }

        /// <summary>
        /// Picks a CLR integer type from the object's DataType, parses SyncValue into it, then
        /// scales by regType into user units. Returns null for a null object, a null SyncValue, or
        /// a data type outside the eight integer types handled.
        /// </summary>
        private decimal? ConvertValueToDecimal(MCObject tmpObj, RegisterType regType)
        {
            decimal? res = null;

            // A null result still becomes a chart point, with a null value, when the caller builds
            // one.
            if (tmpObj == null || tmpObj.SyncValue == null)
                return res;

            // Each case repeats the same parse-then-scale steps; only the integer type used for
            // parsing differs.
            switch (tmpObj.DataType)
            {
                case DataTypeValue.UInt8:
                case DataTypeValue.UInt16:
                case DataTypeValue.UInt32:
                case DataTypeValue.UInt64:
                    {
                        ulong val;
                        // The radix is chosen from Value's "0x" prefix, while the digits are
                        // parsed from SyncValue.
                        if (tmpObj.Value.StartsWith("0x"))
                        {
                            // Converting the ulong to double is exact only up to 2^53, so larger
                            // raw values lose their low digits before scaling.
                            val = Convert.ToUInt64(tmpObj.SyncValue, 16);
                        }
                        else
                        {
                            val = Convert.ToUInt64(tmpObj.SyncValue);
                        }

							// Stays 0 only until one of the branches below assigns it; every
							// branch assigns it.
							double conv_val = 0;
                        switch (regType)
                        {
                            case RegisterType.Position:
                                conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                break;
                            case RegisterType.Velocity:
                                conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            case RegisterType.Acceleration:
                                conv_val = _motionController.UnitsConverter.accelerationNativeToUser((double)val, _motionController.UnitsConverter.AccelerationUnit);
                                break;
                            case RegisterType.Torque:
                                conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            case RegisterType.Current:
                                // Uses the rated current read at the start of the worker run, so
                                // Current values scale by the value read then.
                                conv_val = _motionController.UnitsConverter.currentRatedToValue((double)val, _u32RatedCurrentValue);
                                break;
                            // The operation mode is checked for every value, so a mode change
                            // while sampling changes the scaling of later points. A mode matching
                            // none of the three tests keeps the raw value.
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                else
                                    conv_val = val;
                                break;
                            // Regular and any register type not listed above plot the raw integer
                            // unchanged.
                            case RegisterType.Regular:
                            default:
                                conv_val = val;
                                break;
                        }

                        // Convert.ToDecimal throws for NaN, infinity or a magnitude beyond
                        // decimal's range; in the sampling loop that exception drops the sample.
                        res = Convert.ToDecimal(conv_val);
                        break;
                    }
                // Same steps as the unsigned case. Base-16 parsing reads the digits as two's
                // complement, so "FF" becomes -1.
                case DataTypeValue.Int8:
                    {
                        sbyte val;
                        if (tmpObj.Value.StartsWith("0x"))
                        {
                            val = Convert.ToSByte(tmpObj.SyncValue, 16);
                        }
                        else
                        {
                            val = Convert.ToSByte(tmpObj.SyncValue);
                        }

                        double conv_val = 0;
                        switch (regType)
                        {
                            case RegisterType.Position:
                                conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                break;
                            case RegisterType.Velocity:
                                conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            case RegisterType.Acceleration:
                                conv_val = _motionController.UnitsConverter.accelerationNativeToUser((double)val, _motionController.UnitsConverter.AccelerationUnit);
                                break;
                            case RegisterType.Torque:
                                conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            case RegisterType.Current:
                                conv_val = _motionController.UnitsConverter.currentRatedToValue((double)val, _u32RatedCurrentValue);
                                break;
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                else
                                    conv_val = val;
                                break;
                            case RegisterType.Regular:
                            default:
                                conv_val = val;
                                break;
                        }

                        res = Convert.ToDecimal(conv_val);
                        break;
                    }
                // As with Int8, hex text is read as two's complement: "FFFE" parses to -2.
                case DataTypeValue.Int16:
                    {
                        short val;
                        if (tmpObj.Value.StartsWith("0x"))
                        {
                            val = Convert.ToInt16(tmpObj.SyncValue, 16);
                        }
                        else
                        {
                            val = Convert.ToInt16(tmpObj.SyncValue);
                        }

                        double conv_val = 0;
                        switch (regType)
                        {
                            case RegisterType.Position:
                                conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                break;
                            case RegisterType.Velocity:
                                conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            case RegisterType.Acceleration:
                                conv_val = _motionController.UnitsConverter.accelerationNativeToUser((double)val, _motionController.UnitsConverter.AccelerationUnit);
                                break;
                            case RegisterType.Torque:
                                conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            case RegisterType.Current:
                                conv_val = _motionController.UnitsConverter.currentRatedToValue((double)val, _u32RatedCurrentValue);
                                break;
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                else
                                    conv_val = val;
                                break;
                            case RegisterType.Regular:
                            default:
                                conv_val = val;
                                break;
                        }

                        res = Convert.ToDecimal(conv_val);
                        break;
                    }
                // Same parse-then-scale steps with a 32-bit signed value; hex text above 7FFFFFFF
                // comes out negative.
                case DataTypeValue.Int32:
                    {
                        int val;
                        if (tmpObj.Value.StartsWith("0x"))
                        {
                            val = Convert.ToInt32(tmpObj.SyncValue, 16);
                        }
                        else
                        {
                            val = Convert.ToInt32(tmpObj.SyncValue);
                        }

                        double conv_val = 0;
                        switch (regType)
                        {
                            case RegisterType.Position:
                                conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                break;
                            case RegisterType.Velocity:
                                conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            case RegisterType.Acceleration:
                                conv_val = _motionController.UnitsConverter.accelerationNativeToUser((double)val, _motionController.UnitsConverter.AccelerationUnit);
                                break;
                            case RegisterType.Torque:
                                conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            case RegisterType.Current:
                                conv_val = _motionController.UnitsConverter.currentRatedToValue((double)val, _u32RatedCurrentValue);
                                break;
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                else
                                    conv_val = val;
                                break;
                            case RegisterType.Regular:
                            default:
                                conv_val = val;
                                break;
                        }

                        res = Convert.ToDecimal(conv_val);
                        break;
                    }
                // Same steps with a 64-bit signed value; converting it to double is exact only up
                // to 2^53 in magnitude.
                case DataTypeValue.Int64:
                    {
                        long val;
                        if (tmpObj.Value.StartsWith("0x"))
                        {
                            val = Convert.ToInt64(tmpObj.SyncValue, 16);
                        }
                        else
                        {
                            val = Convert.ToInt64(tmpObj.SyncValue);
                        }

                        double conv_val = 0;
                        switch (regType)
                        {
                            case RegisterType.Position:
                                conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                break;
                            case RegisterType.Velocity:
                                conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            case RegisterType.Acceleration:
                                conv_val = _motionController.UnitsConverter.accelerationNativeToUser((double)val, _motionController.UnitsConverter.AccelerationUnit);
                                break;
                            case RegisterType.Torque:
                                conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            case RegisterType.Current:
                                conv_val = _motionController.UnitsConverter.currentRatedToValue((double)val, _u32RatedCurrentValue);
                                break;
                            case RegisterType.Motion:
                                if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.positionNativeToUser((double)val, _motionController.UnitsConverter.PositionUnit);
                                else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.velocityNativeToUser((double)val, _motionController.UnitsConverter.VelocityUnit);
                                else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                                    conv_val = _motionController.UnitsConverter.torqueNativeToUser((double)val, _motionController.UnitsConverter.RotaryTorqueUnit);
                                else
                                    conv_val = val;
                                break;
                            case RegisterType.Regular:
                            default:
                                conv_val = val;
                                break;
                        }

                        res = Convert.ToDecimal(conv_val);
                        break;
                    }

            }

            // Still null for any data type the switch does not handle.
            return res;
        }
    }
}
