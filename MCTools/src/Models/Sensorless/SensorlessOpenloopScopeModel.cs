/*
 * Samples two drive registers, an actual value and a demand value, on a BackgroundWorker and plots
 * both against time as a scrolling chart. The constructor wires the worker to
 * WorkerScopePositionDoWork and builds one ScopeRegisterChannel per register. On each pass the
 * loop reads both objects from the network about every 20 ms, converts them to user units with
 * ConvertValueToDecimal and appends points to each channel's ChartPoints on the UI thread through
 * the Dispatcher. MinX and MaxX slide with the chart time, while MinY and MaxY come from the
 * open-loop final speed, shifted by InitialY. The worker and the UI share _dChartTime, the
 * stopwatch fields and the IsResetActive flag that the loop polls to clear the chart.
 */
using MCManager;
using MCManager.Models;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace MCTools.Models.Sensorless
{
    /// <summary>
    /// The base class supplies OnPropertyChanged, and every setter here raises it by property name
    /// so bound chart axes and series refresh. Most numeric setters compare first and stay silent
    /// on an equal value, while the channel, index, annotation and flag setters notify on every
    /// assignment.
    /// </summary>
    internal class SensorlessOpenloopScopeModel : ViewModelBase
    {
        /// <summary>
        /// Used for object lookup by index and subindex, for network reads, for unit conversion and
        /// for configuration such as the open-loop final speed and the operation mode.
        /// </summary>
        private MotionController _motionController;
        /// <summary>
        /// This is the same instance returned by Worker. It supports cancellation, and only DoWork
        /// is wired here, so no progress or completion handler is attached in this class.
        /// </summary>
        public BackgroundWorker _bWorkerScopePosition;
        /// <summary>
        /// Raised from the worker thread, not the UI thread, with null event arguments. Handlers
        /// that touch UI elements must marshal back to the Dispatcher themselves.
        /// </summary>
        public event EventHandler ScopeWorkerCancelled;

        /// <summary>
        /// Holds the actual-value series. Its ChartPoints collection is changed only inside
        /// Dispatcher.Invoke calls on the UI thread.
        /// </summary>
        private ScopeRegisterChannel _motionActualChannel;
        private ScopeRegisterChannel _motionDemandChannel;
        /// <summary>
        /// Index strings used as lookup keys on every worker pass, so a new value through
        /// ActualIndex or DemandIndex takes effect on the next sample.
        /// </summary>
        private string _actualIndex;
        private string _demandIndex;
        /// <summary>
        /// X limits in seconds of chart time. The worker recomputes them on each sampled pass.
        /// </summary>
        private double _minX;
        /// <summary>
        /// Stored without the InitialY offset. The getters add the offset each time they are read.
        /// </summary>
        private double _minY;
        private double _maxX;
        private double _maxY;
        /// <summary>
        /// Pan and zoom limits are only stored and announced here. Nothing in this class reads them
        /// back.
        /// </summary>
        private double _dPanZoomStart;
        private double _dPanZoomStop;

        /// <summary>
        /// A single register type is applied to both channels when their values are converted.
        /// </summary>
        private RegisterType registerType;

        /// <summary>
        /// Seconds of chart time accumulated since the worker started or since the last reset. The
        /// worker thread advances it, and the reset delegate on the UI thread sets it back to zero.
        /// </summary>
        private double _dChartTime = 0.0;
        /// <summary>
        /// Empty while sampling, and "g1" once the loop is cancelled or ends on an error.
        /// </summary>
        private string _annotationsGroup;
        private bool _bIsAnnotationsEnabled;

        /// <summary>
        /// Width of the visible time window in seconds. While it is 0, MinX and MaxX both equal the
        /// current chart time, so the window has no width.
        /// </summary>
        private double _duration;

        private double _initialY = 0.0;

        /// <summary>
        /// Stays 0 until the worker reads it at start. It is used only by the Current conversions.
        /// </summary>
        private UInt32 _u32RatedCurrentValue;

        /// <summary>
        /// Stopwatch created when the worker starts and restarted on reset. Its ticks are converted
        /// to seconds with Stopwatch.Frequency.
        /// </summary>
        public Stopwatch watch { get; set; }
        /// <summary>
        /// Tick count at start or reset. It is written but never read back in this class.
        /// </summary>
        public long start_time { get; set; }
        /// <summary>
        /// Tick count of the last successful sample. Both the sampling interval and the chart-time
        /// step are measured from it.
        /// </summary>
        public long last_loop_time { get; set; }
        /// <summary>
        /// Despite the name this is a period in milliseconds, not a rate. At 20 it allows roughly
        /// 50 samples per second at most.
        /// </summary>
        public uint sampleRate { get; set; }

        /// <summary>
        /// Polled once per loop pass, after the sampling step. The reset delegate clears it back to
        /// false.
        /// </summary>
        public bool IsResetActive { get; set; }

        /// <summary>
        /// Both channels share one register type and the "c"/"s" labels. The objects are looked up
        /// once here for the channels, while the worker looks up ActualIndex and DemandIndex again
        /// with subindex 0x0 on every pass.
        /// </summary>
        public SensorlessOpenloopScopeModel(MotionController motionController, string actualIndex, string demandIndex, RegisterType registerType, string actualSubIndex = "0x0", string demandSubIndex = "0x0")
        {
            // Created once per model. Running it again after completion calls
            // WorkerScopePositionDoWork anew, which restarts the stopwatch and rereads the rated
            // current.
            _bWorkerScopePosition = new BackgroundWorker();
            _bWorkerScopePosition.DoWork += new DoWorkEventHandler(WorkerScopePositionDoWork);
            _bWorkerScopePosition.WorkerSupportsCancellation = true;

            // Kept for the lifetime of the model and used from both the worker thread and the UI
            // thread.
            _motionController = motionController;

            _actualIndex = actualIndex;
            _demandIndex = demandIndex;
            
            // These lookups use the subindices passed in. The objects found here only seed the
            // channels and are not the ones read during sampling.
            MCObject mcObjectActual = _motionController.getObjectByIndex(_actualIndex, actualSubIndex);
            MCObject mcObjectDemand = _motionController.getObjectByIndex(_demandIndex, demandSubIndex);

            this.registerType = registerType;

            // Both channels get the same register type and labels and differ only in the object
            // they wrap.
            _motionActualChannel = new ScopeRegisterChannel(mcObjectActual, registerType, "c", "s");
            _motionDemandChannel = new ScopeRegisterChannel(mcObjectDemand, registerType, "c", "s");

            // Starts empty so the chart begins in the running state, with no "g1" group set.
            _annotationsGroup = "";
            IsResetActive = false;
            _bIsAnnotationsEnabled = true;

            // The Y range is symmetric around InitialY and set to twice the open-loop final speed.
            // Setting MaxY also sets MinY and MajorStepY.
            MaxY = _motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed * 2;
        }

        /// <summary>
        /// Gives the caller access to the worker so it can be started or cancelled. It returns the
        /// same object as the public field.
        /// </summary>
        public BackgroundWorker Worker { get { return _bWorkerScopePosition; } }

        /// <summary>
        /// The setter replaces the channel and notifies on every assignment. The worker reads this
        /// property on each pass, so a swap takes effect on the next sample.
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

        /// <summary>
        /// Same pattern as MotionActualChannel, for the demand series.
        /// </summary>
        public ScopeRegisterChannel MotionDemandChannel
        {
            get { return _motionDemandChannel; }
            set
            {
                _motionDemandChannel = value;
                OnPropertyChanged("MotionDemandChannel");
            }
        }

        public string ChartHorizontalAxisTitle { get { return "Time (s)"; } }

        /// <summary>
        /// Built from the velocity unit each time it is read. No setter raises a change for it, so
        /// a bound title shows the unit that was current when the view last read it.
        /// </summary>
        public string ChartVerticalAxisTitle
        {
            get
            {
                return "Velocity (" + _motionController.UnitsConverter.VelocityUnit + ")";
            }
        }

        /// <summary>
        /// A change here is picked up by the worker on its next lookup, which uses subindex 0x0
        /// whatever subindex was given to the constructor.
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
        /// Always the empty string, so a bound empty-content placeholder shows no text.
        /// </summary>
        public string EmptyContentText { get { return ""; } }

        /// <summary>
        /// Assigned on the worker thread on each sampled pass, so its PropertyChanged is raised
        /// from that thread.
        /// </summary>
        public double MinX
        {
            get
            {
                return _minX;
            }
            set
            {
                // The equality check keeps an unchanged limit from raising a notification, which
                // matters while the window stays fixed during the first Duration seconds.
                if (_minX != value)
                {
                    _minX = value;
                    OnPropertyChanged("MinX");
                }
            }
        }

        /// <summary>
        /// Plain auto property with no change notification. Nothing in this class assigns it.
        /// </summary>
        public double MajorStepX { get; set; }

        /// <summary>
        /// Read by the worker on each sampled pass, so a new value resizes the window on the next
        /// sample.
        /// </summary>
        public double Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
                    OnPropertyChanged("Duration");
                }
            }
        }

        /// <summary>
        /// Grows with chart time once it passes Duration, and never falls below Duration.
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
                    OnPropertyChanged("MaxX");
                }
            }
        }

        /// <summary>
        /// Shifts the whole Y window without changing its span.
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
                    // MinY and MaxY are computed from the offset, so they are announced here as
                    // well. Example: MaxY 1000 with InitialY 200 gives a window from -800 to 1200.
                    OnPropertyChanged("InitialY");
                    OnPropertyChanged("MinY");
                    OnPropertyChanged("MaxY");
                }
            }
        }

        public double MinY
        {
            get
            {
                // MinY and MaxY are stored without the offset, and InitialY is added on read. A
                // change to InitialY raises notifications for both limits.
                return _minY + _initialY;
            }
            set
            {
                // The stored value excludes the offset. Example: setting MinY to -1000 while
                // InitialY is 200 makes MinY read back as -800.
                if (_minY != value)
                {
                    _minY = value;
                    OnPropertyChanged("MinY");
                }
            }
        }

        public double MaxY
        {
            get
            {
                return _maxY + _initialY;
            }
            set
            {
                // An equal value changes nothing. With an OpenLoopFinalSpeed of 0 the
                // constructor's assignment matches the initial 0, so MinY and MajorStepY stay 0.
                if (_maxY != value)
                {
                    _maxY = value;
                    // MinY is the negative of MaxY, and the axis is split into 5 major steps.
                    // Example: a final speed of 500 gives MaxY 1000, MinY -1000 and a step of 200.
                    MinY = -value;
                    MajorStepY = value / 5;
                    // MajorStepY is an auto property without notification, so its change is
                    // announced here by hand once the new step is stored.
                    OnPropertyChanged("MajorStepY");
                    OnPropertyChanged("MaxY");
                }
            }
        }
        /// <summary>
        /// Assigned only through the MaxY setter, which raises its change notification.
        /// </summary>
        public double MajorStepY { get; set; }

        public double PanZoomStart
        {
            // Stored and announced only.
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
            get
            {
                return _dPanZoomStop;
            }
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
        /// Notifies on every assignment, so the worker's per-pass reset to "" raises
        /// PropertyChanged on every loop pass, even when the value does not change.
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
        /// Set true in the constructor. This class never changes it afterward.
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
        /// This is the sampling loop on the worker thread. It runs until cancelled; a reset
        /// restarts the chart clock. Any exception outside the per-sample try ends the loop
        /// and is shown.
        /// </summary>
        private void WorkerScopePositionDoWork(object sender, DoWorkEventArgs e)
        {
            // Get the BackgroundWorker that raised this event.
            var bgWorker = sender as BackgroundWorker;

            // Any exception from the setup reads or from code outside the per-sample try lands in
            // the outer catch and ends the worker.
            try
            {
                // Restored to 20 ms on every worker run and on every reset.
                sampleRate = 20;

                // The stopwatch and both tick marks are set before the first pass, so the first
                // sample waits for a full period.
                watch = Stopwatch.StartNew();
                start_time = watch.ElapsedTicks;
                last_loop_time = watch.ElapsedTicks;

                // The value read from 0x6075 is kept as the rated-current base for
                // RegisterType.Current conversions. It is read once per worker run, so a later
                // change on the drive is not seen until the worker is started again.
                MCObject mcObjCurrent = _motionController.getObjectByIndex("0x6075", "0x0");
                // Replaces the looked-up object with the one returned by the network read. That
                // returned object's Value is the one parsed next.
                mcObjCurrent = _motionController.readMCObjectFromNetwork(mcObjCurrent);
                // Parsed as an unsigned 32-bit number and passed as the base for every
                // RegisterType.Current conversion in ConvertValueToDecimal.
                _u32RatedCurrentValue = DataConverter.getNumericValueU32(mcObjCurrent.Value);

                // Leaves the loop only through the cancellation break or through an exception that
                // reaches the outer catch. Exceptions inside the per-sample try do not end the
                // loop.
                while (true)
                {
                    
                    // Cancellation sets AnnotationsGroup before raising ScopeWorkerCancelled, so
                    // handlers already see "g1". On every other pass the group is reset to empty.
                    if (bgWorker.CancellationPending)
                    {
                        AnnotationsGroup = "g1";
                        e.Cancel = true;
                        // The null check skips the call when no handler is attached. The event
                        // fires on the worker thread before DoWork returns.
                        if (ScopeWorkerCancelled != null)
                            ScopeWorkerCancelled(this, null);
                        // Because e.Cancel is set, the BackgroundWorker reports the run as
                        // cancelled once DoWork returns.
                        break;
                    }

                    AnnotationsGroup = "";
                    // Milliseconds since the last successful sample. Example: with
                    // Stopwatch.Frequency at 10,000,000 and 250,000 ticks elapsed, delayMs is 25,
                    // which is more than 20, so a sample is taken.
                    long now = watch.ElapsedTicks;
                    double delayMs = ((double)(now - last_loop_time) / Stopwatch.Frequency) * 1000;

                    // Samples are taken only after more than sampleRate milliseconds have passed
                    // since the last one. Otherwise the thread sleeps for the remainder. Example:
                    // a delay of 7 ms gives a sleep of 13 ms.
                    if (delayMs > sampleRate)
                    {
                        // An exception anywhere in this block skips the rest of the pass without a
                        // message, and the loop continues. If it is thrown before last_loop_time
                        // is updated, the next pass measures from the older sample.
                        try
                        {
                            // ChartPoints is bound to the Telerik chart, so it is changed only on
                            // the UI thread through the Dispatcher. Notifications are suspended so
                            // that the adds and removes of one pass redraw once, when they are
                            // resumed in the finally block.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // Both series are suspended before any change, so the adds and
                                // range removals of this pass reach the chart together when they
                                // are resumed.
                                MotionActualChannel.ChartPoints.SuspendNotifications();
                                MotionDemandChannel.ChartPoints.SuspendNotifications();
                            }));


                            // Tuple fields: Item1 is always 0, Item2 is the object read, Item3 is
                            // the rounded chart time and Item4 is the register type. Both stay
                            // null when the actual object is not found, so nothing is added on
                            // that pass.
                            Tuple<int, MCObject, double, RegisterType> pointActualInfo = null;
                            Tuple<int, MCObject, double, RegisterType> pointDemandInfo = null;

                            // Looked up again on every pass with subindex 0x0, using the current
                            // ActualIndex and DemandIndex values.
                            MCObject readRegisterActual = _motionController.getObjectByIndex(ActualIndex, "0x0");
                            MCObject readRegisterReference = _motionController.getObjectByIndex(DemandIndex, "0x0");
                            // The value is copied once per pass, so both points of the pass are
                            // converted with the same type.
                            RegisterType readRegisterType = registerType;

                            if (readRegisterActual != null)
                            {
                                // The two reads run one after the other, and the time is taken
                                // only after both, so the actual and demand points of a pass share
                                // one X value.
                                MCObject mcObject = _motionController.readMCObjectFromNetwork(readRegisterActual);
                                MCObject mcObjectRef = _motionController.readMCObjectFromNetwork(readRegisterReference);
                                now = watch.ElapsedTicks;
                                // Chart time grows by the real time between reads, including the
                                // network read itself, not by a fixed 20 ms step. X values
                                // therefore follow wall-clock time even when reads are slow.
                                _dChartTime += ((double)(now - last_loop_time) / Stopwatch.Frequency);

                                // Rounding to 3 decimals gives millisecond resolution on the X
                                // axis. Example: 1.23456 s becomes 1.235.
                                pointActualInfo = new Tuple<int, MCObject, double, RegisterType>(0,
                                        mcObject,
                                        Math.Round(_dChartTime, 3),
                                        readRegisterType);

                                pointDemandInfo = new Tuple<int, MCObject, double, RegisterType>(0,
                                        mcObjectRef,
                                        Math.Round(_dChartTime, 3),
                                        readRegisterType);

                                // last_loop_time moves forward only after a successful read. If
                                // the actual object lookup returns null, the next pass measures
                                // from the last real sample, and the elapsed time is counted once
                                // that sample arrives.
                                last_loop_time = now;
                            }

                            // Dispatcher.Invoke blocks the worker until the delegate has run on
                            // the UI thread. As a result, ConvertValueToDecimal also runs on the
                            // UI thread for both points.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {

                                if (pointActualInfo != null)
                                {
                                    // The conversion may return null for a missing SyncValue or an
                                    // unlisted data type. That null is passed straight into the
                                    // point.
                                    var value = new ScopeChartPoint(
                                        ConvertValueToDecimal(pointActualInfo.Item2, pointActualInfo.Item4), pointActualInfo.Item3);
                                    if (MotionActualChannel.ChartPoints.Count > 1)
                                    {
                                        // Drops the newest point when it and the one before it
                                        // both equal the incoming value, so a flat run keeps only
                                        // its first and last points. Example: values 5, 5, 5, 5
                                        // arrive; after each add the list holds 5 (first) and 5
                                        // (latest), so a constant signal never grows past two
                                        // points.
                                        if (MotionActualChannel.ChartPoints.ElementAt(MotionActualChannel.ChartPoints.Count - 2).Value == value.Value &&
                                            MotionActualChannel.ChartPoints.ElementAt(MotionActualChannel.ChartPoints.Count - 1).Value == value.Value)
                                        {
                                            MotionActualChannel.ChartPoints.RemoveAt(MotionActualChannel.ChartPoints.Count - 1);
                                        }
                                    }
                                    // Added after any trimming, so the list keeps its time order,
                                    // which the window pruning below depends on.
                                    MotionActualChannel.ChartPoints.Add(value);
                                }
                                if (pointDemandInfo != null)
                                {
                                    var value = new ScopeChartPoint(
                                        ConvertValueToDecimal(pointDemandInfo.Item2, pointDemandInfo.Item4), pointDemandInfo.Item3);
                                    // The demand series follows the same flat-run rule as the
                                    // actual series. A constant demand stays at two points.
                                    if (MotionDemandChannel.ChartPoints.Count > 1)
                                    {
                                        if (MotionDemandChannel.ChartPoints.ElementAt(MotionDemandChannel.ChartPoints.Count - 2).Value == value.Value &&
                                            MotionDemandChannel.ChartPoints.ElementAt(MotionDemandChannel.ChartPoints.Count - 1).Value == value.Value)
                                        {
                                            MotionDemandChannel.ChartPoints.RemoveAt(MotionDemandChannel.ChartPoints.Count - 1);
                                        }
                                    }
                                    MotionDemandChannel.ChartPoints.Add(value);
                                }
                            }));

                        


                            // Window rule: before Duration seconds have passed, MinX stays 0 and
                            // MaxX stays Duration, so the axis is fixed. After that it slides.
                            // Example: Duration 10, chart time 14.2 gives MinX 4.2 and MaxX 14.2.
                            MinX = Math.Max(_dChartTime - Duration, 0);
                            // Before the window fills, MaxX stays at Duration. Example: Duration
                            // 10 and chart time 3 give the range 0 to 10.
                            MaxX = Math.Max(_dChartTime, Duration);

                            // A single list collects the expired points of both series in turn. It
                            // is emptied between the two uses.
                            var itemsToBeRemoved = new System.Collections.Generic.List<ScopeChartPoint>();
                            // Collects the leading points whose Time is below MinX. Example: MinX
                            // 4.2 with times 4.0, 4.1 and 4.3 collects the first two.
                            foreach (ScopeChartPoint item in MotionActualChannel.ChartPoints)
                            {
                                // Points are appended in time order, so the scan stops at the
                                // first point inside the window.
                                if (item.Time >= MinX)
                                    break;

                                itemsToBeRemoved.Add(item);
                            }
                            // The expired points are removed in one call on the UI thread while
                            // notifications are still suspended, so the removal redraws together
                            // with this pass's adds.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                MotionActualChannel.ChartPoints.RemoveRange(itemsToBeRemoved);
                            }));
                            // Clearing here is safe for the list's reuse because Invoke has
                            // already finished the removal on the UI thread.
                            itemsToBeRemoved.Clear();

                            // The demand series is pruned against the same MinX as the actual
                            // series, so both series start at the same time.
                            foreach (ScopeChartPoint item in MotionDemandChannel.ChartPoints)
                            {
                                if (item.Time >= MinX)
                                    break;

                                itemsToBeRemoved.Add(item);
                            }
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // Removes the expired demand points in one call, under the same
                                // suspended notifications.
                                MotionDemandChannel.ChartPoints.RemoveRange(itemsToBeRemoved);
                            }));
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // This resume must run on every pass where suspend ran, so it also
                            // runs when an exception is thrown earlier in the block.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // Resumes the two series in the same order they were suspended, so
                                // the chart redraws once for this pass.
                                MotionActualChannel.ChartPoints.ResumeNotifications();
                                MotionDemandChannel.ChartPoints.ResumeNotifications();

                            }));
                        }
                    }
                    else
                        System.Threading.Thread.Sleep(Math.Max((int)(sampleRate - (uint)delayMs), 0));

                    // Reset runs on the UI thread so that clearing the points cannot interleave
                    // with the Dispatcher work above. The chart clock and watch restart from zero,
                    // and the flag is cleared last.
                    if (IsResetActive)
                    {
                        // Runs synchronously, so the worker does not start another pass until the
                        // points are cleared and the clock is reset.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            MotionActualChannel.ChartPoints.Clear();
                            MotionDemandChannel.ChartPoints.Clear();
                            // Restores the 20 ms period together with the clock.
                            sampleRate = 20;
                            // Setting chart time back to zero makes new points start at X 0. Once
                            // MinX and MaxX are recomputed, the window starts at 0 again.
                            _dChartTime = 0.0;

                            // After Restart, ElapsedTicks is near zero, so both tick marks start
                            // over and the next sample waits a full period.
                            watch.Restart();
                            start_time = watch.ElapsedTicks;
                            last_loop_time = watch.ElapsedTicks;
                            // Cleared last, so a reset requested during the delegate is not lost
                            // before the clear it triggers.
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
                // Runs on the worker thread. DoWork then returns without setting e.Cancel and
                // without raising ScopeWorkerCancelled.
                MCManagerClass.ShowError(_motionController, ex.Message);
            }
        }

        /// <summary>
        /// Returns the register value converted to user units as a decimal. It returns null for a
        /// missing object, a null SyncValue or a data type not listed here. The text is parsed as
        /// hexadecimal when Value starts with "0x".
        /// </summary>
        private decimal? ConvertValueToDecimal(MCObject tmpObj, RegisterType regType)
        {

            // A null object or a null SyncValue yields null before the data type is checked.
            if (tmpObj == null || tmpObj.SyncValue == null)
                return null;


            // Each listed data type parses the text into its own width and then converts by
            // register type. A type not listed here skips the switch and reaches the final return
            // null.
            switch (tmpObj.DataType)
            {
                // All four unsigned widths share one branch and are parsed as UInt64. With hex
                // text, "0xFF" gives 255.
                case DataTypeValue.UInt64:
                case DataTypeValue.UInt32:
                case DataTypeValue.UInt16:
                case DataTypeValue.UInt8:
                    UInt64 u64;

                    // The hex check looks at Value, but the parse is done on SyncValue, so both
                    // strings are expected to share the same format.
                    if (tmpObj.Value.StartsWith("0x"))
                        u64 = Convert.ToUInt64(tmpObj.SyncValue, 16);
                    else
                        u64 = Convert.ToUInt64(tmpObj.SyncValue);

                    // Unsigned values of every width are read as UInt64 before conversion.
                    double dValue_uint = 0.0;

                    // Each register type picks a UnitsConverter method. The unit is read from the
                    // converter on every call, so a unit change applies to the next sample.
                    switch (regType)
                    {
                        case RegisterType.Position:
                            // The cast to double keeps integers exactly only up to 2^53. Larger
                            // raw values are rounded before conversion.
                            dValue_uint = _motionController.UnitsConverter.positionNativeToUser((double)u64, _motionController.UnitsConverter.PositionUnit);
                            break;

                        case RegisterType.Velocity:
                            dValue_uint = _motionController.UnitsConverter.velocityNativeToUser((double)u64, _motionController.UnitsConverter.VelocityUnit);
                            break;

                        case RegisterType.Acceleration:
                            dValue_uint = _motionController.UnitsConverter.accelerationNativeToUser((double)u64, _motionController.UnitsConverter.AccelerationUnit);
                            break;

                        case RegisterType.Torque:
                            dValue_uint = _motionController.UnitsConverter.torqueNativeToUser((double)u64, _motionController.UnitsConverter.RotaryTorqueUnit);
                            break;
                        // Current is scaled against the rated current read when the worker
                        // started.
                        case RegisterType.Current:
                            // If the worker's rated-current read has not happened yet, the base
                            // passed here is 0.
                            dValue_uint = _motionController.UnitsConverter.currentRatedToValue((double)u64, _u32RatedCurrentValue);
                            break;

                        // A Motion register is converted by the drive's current operation mode:
                        // position, velocity or torque units. Any other mode gives the raw number.
                        case RegisterType.Motion:
                            // The operation mode is read from ConfigHelperSync on every sample, so
                            // a mode change on the drive applies to the next point.
                            if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_uint = _motionController.UnitsConverter.positionNativeToUser((double)u64, _motionController.UnitsConverter.PositionUnit);
                                break;
                            }
                            else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_uint = _motionController.UnitsConverter.velocityNativeToUser((double)u64, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            }
                            else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_uint = _motionController.UnitsConverter.torqueNativeToUser((double)u64, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            }
                            else
                            {
                                // For an unrecognised mode, the raw number is plotted unscaled.
                                dValue_uint = u64;
                                break;
                            }

                        // Regular registers and any register type not named here are plotted
                        // unscaled.
                        case RegisterType.Regular:
                        default:
                            dValue_uint = u64;
                            break;
                    }

                    // Convert.ToDecimal throws OverflowException for a double outside the decimal
                    // range or for NaN. The exception passes through Dispatcher.Invoke into the
                    // worker's per-sample catch.
                    return Convert.ToDecimal(dValue_uint);

                // Hex text is parsed as two's complement in this width. Example: "0xFF" gives -1,
                // while decimal text must lie between -128 and 127.
                case DataTypeValue.Int8:

                    SByte i8;

                    if (tmpObj.Value.StartsWith("0x"))
                        i8 = Convert.ToSByte(tmpObj.SyncValue, 16);
                    else
                        i8 = Convert.ToSByte(tmpObj.SyncValue);

                    // Starts at 0.0 and is overwritten by exactly one branch of the switch below.
                    double dValue_int8 = 0.0;

                    // Uses the same mapping from register type to converter as the unsigned
                    // branch, applied to the signed 8-bit value.
                    switch (regType)
                    {
                        case RegisterType.Position:
                            dValue_int8 = _motionController.UnitsConverter.positionNativeToUser((double)i8, _motionController.UnitsConverter.PositionUnit);
                            break;
                        case RegisterType.Velocity:
                            dValue_int8 = _motionController.UnitsConverter.velocityNativeToUser((double)i8, _motionController.UnitsConverter.VelocityUnit);
                            break;
                        case RegisterType.Acceleration:
                            dValue_int8 = _motionController.UnitsConverter.accelerationNativeToUser((double)i8, _motionController.UnitsConverter.AccelerationUnit);
                            break;
                        case RegisterType.Torque:
                            dValue_int8 = _motionController.UnitsConverter.torqueNativeToUser((double)i8, _motionController.UnitsConverter.RotaryTorqueUnit);
                            break;
                        case RegisterType.Current:
                            dValue_int8 = _motionController.UnitsConverter.currentRatedToValue((double)i8, _u32RatedCurrentValue);
                            break;

                        // Uses the same mode-based choice as the unsigned branch.
                        case RegisterType.Motion:
                            if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int8 = _motionController.UnitsConverter.positionNativeToUser((double)i8, _motionController.UnitsConverter.PositionUnit);
                                break;
                            }
                            else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int8 = _motionController.UnitsConverter.velocityNativeToUser((double)i8, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            }
                            else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int8 = _motionController.UnitsConverter.torqueNativeToUser((double)i8, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            }
                            else
                            {
                                dValue_int8 = i8;
                                break;
                            }

                        case RegisterType.Regular:
                        default:
                            dValue_int8 = i8;
                            break;
                    }
                    // The same decimal range rule applies here as in the unsigned branch.
                    return Convert.ToDecimal(dValue_int8);

                // Hex text is parsed as a signed 16-bit two's complement value. Example: "0xFFFF"
                // gives -1 and "0x7FFF" gives 32767.
                case DataTypeValue.Int16:
                    Int16 i16;

                    if (tmpObj.Value.StartsWith("0x"))
                        i16 = Convert.ToInt16(tmpObj.SyncValue, 16);
                    else
                        i16 = Convert.ToInt16(tmpObj.SyncValue);

                    double dValue_int16 = 0.0;

                    // Uses the same conversion mapping as the other widths, so only the parse
                    // width differs.
                    switch (regType)
                    {
                        case RegisterType.Position:
                            dValue_int16 = _motionController.UnitsConverter.positionNativeToUser((double)i16, _motionController.UnitsConverter.PositionUnit);
                            break;
                        case RegisterType.Velocity:
                            dValue_int16 = _motionController.UnitsConverter.velocityNativeToUser((double)i16, _motionController.UnitsConverter.VelocityUnit);
                            break;
                        case RegisterType.Acceleration:
                            dValue_int16 = _motionController.UnitsConverter.accelerationNativeToUser((double)i16, _motionController.UnitsConverter.AccelerationUnit);
                            break;
                        case RegisterType.Torque:
                            dValue_int16 = _motionController.UnitsConverter.torqueNativeToUser((double)i16, _motionController.UnitsConverter.RotaryTorqueUnit);
                            break;
                        case RegisterType.Current:
                            dValue_int16 = _motionController.UnitsConverter.currentRatedToValue((double)i16, _u32RatedCurrentValue);
                            break;

                        case RegisterType.Motion:
                            if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int16 = _motionController.UnitsConverter.positionNativeToUser((double)i16, _motionController.UnitsConverter.PositionUnit);
                                break;
                            }
                            else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int16 = _motionController.UnitsConverter.velocityNativeToUser((double)i16, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            }
                            else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int16 = _motionController.UnitsConverter.torqueNativeToUser((double)i16, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            }
                            else
                            {
                                dValue_int16 = i16;
                                break;
                            }

                        case RegisterType.Regular:
                        default:
                            dValue_int16 = i16;
                            break;
                    }
                    // The result is a decimal copy of the double, so any rounding from the unit
                    // conversion is kept.
                    return Convert.ToDecimal(dValue_int16);

                // Hex text is parsed as a signed 32-bit value. Example: "0xFFFFFFFF" gives -1,
                // while the unsigned branch would give 4294967295 for the same text.
                case DataTypeValue.Int32:
                    Int32 i32;

                    if (tmpObj.Value.StartsWith("0x"))
                        i32 = Convert.ToInt32(tmpObj.SyncValue, 16);
                    else
                        i32 = Convert.ToInt32(tmpObj.SyncValue);

                    double dValue_int32 = 0.0;

                    // Uses the same register-type mapping as the other widths.
                    switch (regType)
                    {
                        case RegisterType.Position:
                            dValue_int32 = _motionController.UnitsConverter.positionNativeToUser((double)i32, _motionController.UnitsConverter.PositionUnit);
                            break;
                        case RegisterType.Velocity:
                            dValue_int32 = _motionController.UnitsConverter.velocityNativeToUser((double)i32, _motionController.UnitsConverter.VelocityUnit);
                            break;
                        case RegisterType.Acceleration:
                            dValue_int32 = _motionController.UnitsConverter.accelerationNativeToUser((double)i32, _motionController.UnitsConverter.AccelerationUnit);
                            break;
                        case RegisterType.Torque:
                            dValue_int32 = _motionController.UnitsConverter.torqueNativeToUser((double)i32, _motionController.UnitsConverter.RotaryTorqueUnit);
                            break;
                        case RegisterType.Current:
                            dValue_int32 = _motionController.UnitsConverter.currentRatedToValue((double)i32, _u32RatedCurrentValue);
                            break;

                        case RegisterType.Motion:
                            if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int32 = _motionController.UnitsConverter.positionNativeToUser((double)i32, _motionController.UnitsConverter.PositionUnit);
                                break;
                            }
                            else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int32 = _motionController.UnitsConverter.velocityNativeToUser((double)i32, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            }
                            else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int32 = _motionController.UnitsConverter.torqueNativeToUser((double)i32, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            }
                            else
                            {
                                dValue_int32 = i32;
                                break;
                            }

                        case RegisterType.Regular:
                        default:
                            dValue_int32 = i32;
                            break;
                    }
                    // The same range rule as the other returns applies before the point reaches
                    // the chart.
                    return Convert.ToDecimal(dValue_int32);

                // Hex text is parsed as a signed 64-bit value. The later cast to double rounds
                // magnitudes above 2^53.
                case DataTypeValue.Int64:
                    Int64 i64;

                    if (tmpObj.Value.StartsWith("0x"))
                        i64 = Convert.ToInt64(tmpObj.SyncValue, 16);
                    else
                        i64 = Convert.ToInt64(tmpObj.SyncValue);

                    double dValue_int64 = 0.0;

                    // Uses the same register-type mapping as the other widths, including the
                    // rated-current base for Current.
                    switch (regType)
                    {
                        case RegisterType.Position:
                            dValue_int64 = _motionController.UnitsConverter.positionNativeToUser((double)i64, _motionController.UnitsConverter.PositionUnit);
                            break;
                        case RegisterType.Velocity:
                            dValue_int64 = _motionController.UnitsConverter.velocityNativeToUser((double)i64, _motionController.UnitsConverter.VelocityUnit);
                            break;
                        case RegisterType.Acceleration:
                            dValue_int64 = _motionController.UnitsConverter.accelerationNativeToUser((double)i64, _motionController.UnitsConverter.AccelerationUnit);
                            break;
                        case RegisterType.Torque:
                            dValue_int64 = _motionController.UnitsConverter.torqueNativeToUser((double)i64, _motionController.UnitsConverter.RotaryTorqueUnit);
                            break;
                        case RegisterType.Current:
                            dValue_int64 = _motionController.UnitsConverter.currentRatedToValue((double)i64, _u32RatedCurrentValue);
                            break;

                        case RegisterType.Motion:
                            if (SettingsMotion.IsPositionOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int64 = _motionController.UnitsConverter.positionNativeToUser((double)i64, _motionController.UnitsConverter.PositionUnit);
                                break;
                            }
                            else if (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int64 = _motionController.UnitsConverter.velocityNativeToUser((double)i64, _motionController.UnitsConverter.VelocityUnit);
                                break;
                            }
                            else if (SettingsMotion.IsTorqueOperationMode(_motionController.ConfigHelperSync.MotionSettings.OperationMode))
                            {
                                dValue_int64 = _motionController.UnitsConverter.torqueNativeToUser((double)i64, _motionController.UnitsConverter.RotaryTorqueUnit);
                                break;
                            }
                            else
                            {
                                dValue_int64 = i64;
                                break;
                            }

                        case RegisterType.Regular:
                        default:
                            dValue_int64 = i64;
                            break;
                    }
                    // Returning from inside each case means only the types listed in this switch
                    // produce a number.
                    return Convert.ToDecimal(dValue_int64);
            }

            // Error decimals value
            return null;
        }
    }
}
