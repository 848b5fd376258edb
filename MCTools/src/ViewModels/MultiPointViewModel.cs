/*
 * Drives a motor through a sequence of up to 15 stored positions and exposes the drive's motion
 * settings for data binding. Positions are captured from a polled actual-position value into
 * MultiPoint slots, and the slots are kept compacted so configured points lead the list. Enabling
 * the motor sets profile-position mode and starts a background worker that sends each configured
 * point as a target in turn, optionally repeating the sequence after a pause once the status word
 * reports the target reached. Settings properties read the synchronized configuration, write
 * changes back to the drive by category, and re-raise change notifications forwarded from the
 * configuration objects. Load subscribes to those notifications and starts position polling,
 * Unload reverses both, and SaveConfiguration and LoadConfiguration persist the sequence as lines
 * of text.
 */
using MCManager;
using MCManager.Models;
using MCManager.Models.Chart;
using MCManager.Models.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Telerik.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.IO;
using System.Windows;
using System.Windows.Media;
using MCLIB_NET;
using Timer = MCManager.Models.Timer;

namespace MCTools.ViewModels
{
    /// <summary>
    /// StatusWordNotificationReceived is the only place that sets the target-reached,
    /// internal-limit and following-error flags; the sequence worker's completion handler only
    /// clears them.
    /// </summary>
    public class MultiPointViewModel : ViewModelBase, IMotionViewModel
    {
        #region Private Attributes

        /// <summary>
        /// Sleep in milliseconds between checks of the target-reached flag while the sequence
        /// worker waits; the worker falls back to 200 ms if this is zero or less.
        /// </summary>
        private const int PROFILE_POSITION_POLLING_ms = 150;
        /// <summary>
        /// Extra wait in milliseconds after the targets are sent, applied only when the node is not
        /// a CAN node.
        /// </summary>
        private const int ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME = 150;
        private const long BIT_10_MASK = (long)0x00000400; //Target reached
        private const long BIT_11_MASK = (long)0x00000800; //Internal limit active
        private const long BIT_13_MASK = (long)0x00002000; //Following error
        /// <summary>
        /// Default pause in milliseconds between repetitions of the sequence; the worker passes it
        /// straight to Thread.Sleep.
        /// </summary>
        private const uint DEFAULT_PAUSE_BEFORE_REPEATING = 2000;
        /// <summary>
        /// Fixed number of MultiPoint slots: the list is created with exactly this many, and the
        /// sequence worker indexes it up to this size.
        /// </summary>
        private const int MAX_NUMBER_OF_POINTS = 15;

        /// <summary>
        /// Drive connection used for all object reads and writes, unit conversion and
        /// configuration; it must be non-null, since InitializeVariables dereferences it during
        /// construction.
        /// </summary>
        private MotionController _motionController;
        /// <summary>
        /// True from OnEnableMotor until the sequence worker completes; while it is false, status
        /// word notifications are ignored.
        /// </summary>
        private bool _isMotorEnabled;
        /// <summary>
        /// Enable state of the disable button: cleared when a disable is requested, set again by
        /// enable and by worker completion.
        /// </summary>
        private bool _isDisableMotorEnabled;
        private BackgroundWorker _bWorkerMultiPoint;
        /// <summary>
        /// Polls the actual position about every 200 ms between Load and Unload.
        /// </summary>
        private BackgroundWorker _bWorkerActualPosition;
        /// <summary>
        /// Last actual position in native units; written by the polling thread and converted to
        /// user units on each read of ActualPosition.
        /// </summary>
        private double _dActualPosition;
        /// <summary>
        /// Always holds MAX_NUMBER_OF_POINTS items; multiPoint_PropertyChanged keeps configured
        /// points at the front.
        /// </summary>
        private RadObservableCollection<MultiPoint> _multiPointList;
        /// <summary>
        /// Set when Load finds the polling worker still busy, so WorkerActualPositionWorkCompleted
        /// restarts polling once the cancelled run has ended.
        /// </summary>
        private bool _mustStartActualPositionPolling;
        /// <summary>
        /// Read once at construction; it decides whether the worker waits after sending the
        /// targets.
        /// </summary>
        private bool _isCANNode;
        /// <summary>
        /// Written from status word notifications and read by the sequence worker thread to decide
        /// when to repeat.
        /// </summary>
        private bool _isTargetReached;
        private bool _isInternalLimitActive;
        private bool _isFollowingErrorActive;
        private bool _isAdditionalPositionParametetersExpanded;
        private bool _isRepeatSequenceChecked;
        private uint _u32PauseBeforeRepeating;
        /// <summary>
        /// Re-entrancy guard for multiPoint_PropertyChanged, so notifications that points raise
        /// while the list is being reshuffled are ignored.
        /// </summary>
        private bool _isUpdatingMultipointList;
        /// <summary>
        /// Set when a chart refresh is requested while one is already running, so the completion
        /// handler runs one more.
        /// </summary>
        private bool _mustRefreshChart;
        private BackgroundWorker _bWorkerRefreshChart;
        /// <summary>
        /// Chart data bound through MotionChannel; RemoveMotionChannelPoints changes it on the UI
        /// thread.
        /// </summary>
        private RadObservableCollection<MCManager.Models.Chart.ChartPoint> _motionChannel;

        #endregion

        /// <summary>
        /// Stores the controller before InitializeVariables, which reads its online info and unit
        /// converter. The three workers are only wired here; none starts until Load or a command
        /// runs.
        /// </summary>
        public MultiPointViewModel(MotionController motionController)
        {
            this._motionController = motionController;
            InitializeVariables();

            EnableMotorCommand = new DelegateCommand<object>(OnEnableMotor);
            DisableMotorCommand = new DelegateCommand<object>(OnDisableMotor);
            RefreshChartCommand = new DelegateCommand<object>(OnRefreshChart);

            _bWorkerMultiPoint = new BackgroundWorker();
            _bWorkerMultiPoint.DoWork += new DoWorkEventHandler(WorkerProfilePositionDoWork);
            _bWorkerMultiPoint.WorkerSupportsCancellation = true;
            _bWorkerMultiPoint.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerProfilePositionWorkCompleted);

            this._bWorkerActualPosition = new BackgroundWorker();
            _bWorkerActualPosition.DoWork += new DoWorkEventHandler(WorkerActualPositionDoWork);
            _bWorkerActualPosition.WorkerSupportsCancellation = true;
            _bWorkerActualPosition.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerActualPositionWorkCompleted);
            this._mustStartActualPositionPolling = false;

            this._isTargetReached = false;
            this._isInternalLimitActive = false;
            this._isFollowingErrorActive = false;

            this._bWorkerRefreshChart = new BackgroundWorker();
            this._bWorkerRefreshChart.DoWork += new DoWorkEventHandler(WorkerRefreshChartDoWork);
            this._bWorkerRefreshChart.WorkerSupportsCancellation = true;
            this._bWorkerRefreshChart.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerRefreshChartWorkCompleted);

            this._motionChannel = new RadObservableCollection<ChartPoint>();
            this._mustRefreshChart = false;
        }

        #region Properties

        public bool IsMotorEnabled
        {
            get
            {
                return _isMotorEnabled;
            }
            set
            {
                _isMotorEnabled = value;

                OnPropertyChanged("IsMotorEnabled");
            }
        }

        public bool IsDisableMotorEnabled
        {
            get
            {
                return _isDisableMotorEnabled;
            }
            set
            {
                _isDisableMotorEnabled = value;
                OnPropertyChanged("IsDisableMotorEnabled");
            }
        }

        public string PositionUnit
        {
            get
            {
                return _motionController.UnitsConverter.PositionUnit;
            }
        }

        /// <summary>
        /// Exposed as ObservableCollection; the RadObservableCollection behind it supplies the
        /// RemoveRange and AddRange used for reordering.
        /// </summary>
        public ObservableCollection<MultiPoint> MultiPointList
        {
            get
            {
                return _multiPointList;
            }
        }

        /// <summary>
        /// Converts between the native position held in _dActualPosition and the user unit shown;
        /// the setter stores the native equivalent, so a round trip goes through both conversions.
        /// </summary>
        public double ActualPosition
        {
            get
            {
                return _motionController.UnitsConverter.positionNativeToUser(_dActualPosition, this.PositionUnit);
            }
            set
            {
                _dActualPosition = _motionController.UnitsConverter.positionUserToNative(value, this.PositionUnit);
                OnPropertyChanged("ActualPosition");
            }
        }

        public bool IsPositionInteger
        {
            get
            {
                return _motionController.UnitsConverter.IsIntegerPosition();
            }
        }

        /// <summary>
        /// Brush chosen from _isTargetReached; it is re-read whenever its name is raised after a
        /// status word notification or worker completion.
        /// </summary>
        public Brush TargetPositionReachedBackground
        {
            get
            {
                if (!this._isTargetReached)
                {
                    return LayoutValues.StatusBarBackgroundDefaultBrush;
                }
                else
                {
                    return LayoutValues.StatusBarBackgroundGreenBrush;
                }
            }
        }

        /// <summary>
        /// Uses the same green brush as target reached whenever _isInternalLimitActive is set.
        /// </summary>
        public Brush InternalLimitBackground
        {
            get
            {
                if (!this._isInternalLimitActive)
                {
                    return LayoutValues.StatusBarBackgroundDefaultBrush;
                }
                else
                {
                    return LayoutValues.StatusBarBackgroundGreenBrush;
                }
            }
        }

        /// <summary>
        /// Turns red while the following-error flag is set.
        /// </summary>
        public Brush FollowingErrorBackground
        {
            get
            {
                if (!this._isFollowingErrorActive)
                {
                    return LayoutValues.StatusBarBackgroundDefaultBrush;
                }
                else
                {
                    return LayoutValues.StatusBarBackgroundRedBrush;
                }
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
                this._isAdditionalPositionParametetersExpanded = value;
                OnPropertyChanged("AdditionalPositionParametetersExpanded");
            }
        }

        public bool IsRepeatSequenceChecked
        {
            get
            {
                return this._isRepeatSequenceChecked;
            }
            set
            {
                this._isRepeatSequenceChecked = value;
                OnPropertyChanged("IsRepeatSequenceChecked");
            }
        }

        public uint PauseBeforeRepeating
        {
            get
            {
                return _u32PauseBeforeRepeating;
            }
            set
            {
                _u32PauseBeforeRepeating = value;
                OnPropertyChanged("PauseBeforeRepeating");
            }
        }

        /// <summary>
        /// Reads the drive value from ConfigHelperSync and converts it to user units. The setter
        /// converts back, stores the value in ConfigHelper and writes the whole Profiler category
        /// to the drive. It raises no change itself; the view refreshes through
        /// ProfilerSettings_PropertyChanged when the synchronized settings report the value.
        /// </summary>
        public double ProfileVelocity
        {
            get
            {
                return _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.ProfilerSettings.ProfileVelocity);
            }
            set
            {
                _motionController.ConfigHelper.ProfilerSettings.ProfileVelocity = _motionController.UnitsConverter.GetVelocityDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.Profiler, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Profiler, _motionController));
            }
        }

        public string VelocityUnits
        {
            get
            {
                return _motionController.UnitsConverter.VelocityUnit;
            }
        }

        public bool IsIntegerVelocity
        {
            get
            {
                return _motionController.UnitsConverter.IsIntegerVelocity();
            }
        }

        /// <summary>
        /// Upper bound for the velocity editor, taken from the motion limits and converted to the
        /// current velocity unit.
        /// </summary>
        public double MaximumVelocity
        {
            get
            {
                return _motionController.UnitsConverter.velocityNativeToUser(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity, this.VelocityUnits);
            }
        }

        /// <summary>
        /// Same read-convert and write-category pattern as ProfileVelocity, for acceleration.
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
            get
            {
                return _motionController.UnitsConverter.AccelerationUnit;
            }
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
                return _motionController.UnitsConverter.accelerationNativeToUser(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration, this.AccelerationUnits);
            }
        }

        public double MaximumDeceleration
        {
            get
            {
                return _motionController.UnitsConverter.accelerationNativeToUser(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration, this.AccelerationUnits);
            }
        }

        /// <summary>
        /// Same pattern as ProfileAcceleration, for deceleration, using the acceleration unit.
        /// </summary>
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
        /// Same pattern as ProfileVelocity, but writes the MotionLimits category; also exposed as
        /// MotionMinSystemLimit for the chart.
        /// </summary>
        public double MinimumPosition
        {
            get
            {
                return _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition);
            }
            set
            {
                _motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition = _motionController.UnitsConverter.GetPositionDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.MotionLimits, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionLimits, _motionController));
            }
        }

        /// <summary>
        /// Counterpart of MinimumPosition, also exposed as MotionMaxSystemLimit.
        /// </summary>
        public double MaximumPosition
        {
            get
            {
                return _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition);
            }
            set
            {
                _motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition = _motionController.UnitsConverter.GetPositionDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.MotionLimits, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionLimits, _motionController));
            }
        }

        /// <summary>
        /// Lowest native 32-bit position converted to the current unit, the widest range a native
        /// position can take.
        /// </summary>
        public double MinimumPositionValue
        {
            get
            {
                return _motionController.UnitsConverter.positionNativeToUser(Int32.MinValue, this.PositionUnit);
            }
        }

        public double MaximumPositionValue
        {
            get
            {
                return _motionController.UnitsConverter.positionNativeToUser(Int32.MaxValue, this.PositionUnit);
            }
        }

        /// <summary>
        /// Absolute value of MinimumPositionValue; with an identity conversion this is 2147483648.
        /// </summary>
        public double PositionTickFrecuency
        {
            get
            {
                return Math.Abs(MinimumPositionValue);
            }
        }

        /// <summary>
        /// Threshold values are read from ConfigHelperSync in user units and written back by
        /// converting to drive units and sending the MotionThresholds category.
        /// </summary>
        public double PositionWindow
        {
            get
            {
                return _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.PositionWindow);
            }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.PositionWindow = _motionController.UnitsConverter.GetPositionDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        /// <summary>
        /// Passed through without unit conversion, unlike PositionWindow and ErrorWindow.
        /// </summary>
        public UInt16 PositionWindowTime
        {
            get
            {
                return _motionController.ConfigHelperSync.ThresholdsSettings.PositionWindowTime;
            }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.PositionWindowTime = value;
                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        public double ErrorWindow
        {
            get
            {
                return _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.ErrorWindow);
            }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.ErrorWindow = _motionController.UnitsConverter.GetPositionDriveValue(value);
                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        public UInt16 ErrorTimeout
        {
            get
            {
                return _motionController.ConfigHelperSync.ThresholdsSettings.ErrorTimeout;
            }
            set
            {
                _motionController.ConfigHelper.ThresholdsSettings.ErrorTimeout = value;
                CategoryHelper.WriteParametersOfCategory(Category.MotionThresholds, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.MotionThresholds, _motionController));
            }
        }

        /// <summary>
        /// Raw position-loop gains, passed through without scaling; each setter stores into
        /// ConfigHelper and writes the whole PositionLoop category.
        /// </summary>
        public UInt32 PositionProportionalGain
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

        public UInt32 PositionIntegralGain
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

        public UInt32 PositionDerivativeGain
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

        public UInt32 PositionIntegralAWGain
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

        public UInt32 PositionVelocityFFGain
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

        public UInt32 PositionAccelerationFFGain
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

        public UInt32 PositionIntegralLimit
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
        /// Kp as a real number, the raw gain divided by 65536. A raw 98304 reads as 1.5, and
        /// setting 1.5 stores round(1.5 × 65536) = 98304. These scaled properties read
        /// ConfigHelper, while the raw ones read ConfigHelperSync.
        /// </summary>
        public double PositionRealKpValue
        {
            get
            {
                return (double)_motionController.ConfigHelper.PositionLoopSettings.ProportionalGain / 65536;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = (UInt32)Math.Round(65536 * value);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController)); 
                OnPropertyChanged("PositionRealKpValue");
            }
        }

        /// <summary>
        /// Ki scales by 65.536: setting 2 stores round(131.072) = 131, which reads back as 131 /
        /// 65.536 ≈ 1.999, so values are quantised in steps of about 0.0153.
        /// </summary>
        public double PositionRealKiValue
        {
            get
            {
                return (double)_motionController.ConfigHelper.PositionLoopSettings.IntegralGain / 65.536;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralGain = (UInt32)Math.Round(value * 65.536);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController)); 
                OnPropertyChanged("PositionRealKiValue");
            }
        }

        /// <summary>
        /// Kd scales by 65536 × 1000: setting 0.001 stores 65536, and a raw 1 reads as about
        /// 1.53e-8.
        /// </summary>
        public double PositionRealKdValue
        {
            get
            {
                return (double)_motionController.ConfigHelper.PositionLoopSettings.DerivativeGain / 65536 / 1000;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = (UInt32)Math.Round(value * 65536 * 1000);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController)); 
                OnPropertyChanged("PositionRealKdValue");
            }
        }

        /// <summary>
        /// Scaled the other way, raw × 32768 / 1000. A raw 3 reads as 98.304, and setting 100
        /// stores round(3.0518) = 3, so the editable value moves in steps of 32.768.
        /// </summary>
        public double PositionRealIntegralLimit
        {
            get
            {
                return (double)_motionController.ConfigHelper.PositionLoopSettings.IntegralLimit / 1000 * 32768;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = (UInt32)Math.Round(value * 1000 / 32768);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController)); 
                OnPropertyChanged("PositionRealIntegralLimit");
            }
        }

        /// <summary>
        /// No scaling; the setter's cast truncates toward zero, so 2.7 is stored as 2.
        /// </summary>
        public double PositionRealIntegralAntiWindup
        {
            get
            {
                return (double)_motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = (UInt32)value;
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealIntegralAntiWindup");
            }
        }

        /// <summary>
        /// Feed-forward gains share Kp's 1/65536 scale; setting 0.25 stores 16384.
        /// </summary>
        public double PositionRealAccFeedForward
        {
            get
            {
                return (double)_motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain / 65536;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = (UInt32)Math.Round(value * 65536);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealAccFeedForward");
            }
        }

        public double PositionRealVelFeedForward
        {
            get
            {
                return (double)_motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain / 65536;
            }
            set
            {
                _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain = (UInt32)Math.Round(value * 65536);
                CategoryHelper.WriteParametersOfCategory(Category.PositionLoop, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.PositionLoop, _motionController));
                OnPropertyChanged("PositionRealVelFeedForward");
            }
        }

        /// <summary>
        /// Read from the application configuration on every access and converted with
        /// Convert.ToBoolean, which gives false for null.
        /// </summary>
        public bool IsNativeUnitsEnabled
        {
            get
            {
                return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units"));
            }
        }
        
        /// <summary>
        /// The setter replaces the whole collection and raises MotionChannel so the chart rebinds.
        /// </summary>
        public RadObservableCollection<ChartPoint> MotionChannel
        {
            get
            {
                return _motionChannel;
            }
            set
            {
                _motionChannel = value;
                OnPropertyChanged("MotionChannel");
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
        /// Rebuilt from PositionUnit on each read, so a unit change shows up once UpdateUI raises
        /// the titles' sources.
        /// </summary>
        public string ChartVerticalAxisTitle
        {
            get
            {
                return "Position (" + this.PositionUnit + ")";
            }
        }

        /// <summary>
        /// Chart limit lines follow the drive's configured position limits.
        /// </summary>
        public double MotionMaxSystemLimit
        {
            get
            {
                return this.MaximumPosition;
            }
        }

        public double MotionMinSystemLimit
        {
            get
            {
                return this.MinimumPosition;
            }
        }
        
        /// <summary>
        /// Creates a new brush on every read, at 70 % opacity, in the color stored under
        /// chart_overlay_background_color; the cast throws if that setting is not a Color.
        /// </summary>
        public Brush LegendBackground
        {
            get
            {
                SolidColorBrush solidColorBrush = new SolidColorBrush();
                solidColorBrush.Opacity = 0.7;
                solidColorBrush.Color = (Color)ConfigParametersManager.Instance.GetValue("chart_overlay_background_color");
                return solidColorBrush;
            }
        }

        /// <summary>
        /// Always collapsed for this view.
        /// </summary>
        public Visibility MotionLimitedWarningVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the fixed list of empty points, each given the two unit-conversion callbacks.
        /// Only slot 0 starts able to capture, in line with the rule that the first empty slot
        /// after the configured ones can capture.
        /// </summary>
        private void InitializeVariables()
        {
            this._isCANNode = _motionController.OnlineInfo.IsCANNode;
            this._isAdditionalPositionParametetersExpanded = false;
            this._isRepeatSequenceChecked = false;
            this._u32PauseBeforeRepeating = DEFAULT_PAUSE_BEFORE_REPEATING;
            this._isUpdatingMultipointList = false;

            this._multiPointList = new RadObservableCollection<MultiPoint>();

            for (int i = 0; i < MAX_NUMBER_OF_POINTS; i++)
            {
                MultiPoint multiPoint = new MultiPoint(null, new GetUserPositionValueDelegate(this.GetUserPositionValue), new GetNativePositionValueDelegate(this.GetNativePositionValue));
                // The handler is attached before the point is added, so every slot takes part in
                // recompaction.
                multiPoint.PropertyChanged += new PropertyChangedEventHandler(this.multiPoint_PropertyChanged);
                this._multiPointList.Add(multiPoint);
            }

            this._multiPointList[0].CanCapturePosition = true;
            this.OnPropertyChanged("MultiPointList");
            
        }

        /// <summary>
        /// Callback handed to each MultiPoint to convert a native value to the user unit;
        /// LoadConfiguration also uses it on saved values.
        /// </summary>
        private double GetUserPositionValue(double nativePostionValue)
        {
            return _motionController.UnitsConverter.GetPositionUserValue(nativePostionValue);
        }

        /// <summary>
        /// Inverse callback; SaveConfiguration uses it so files hold native values whatever unit is
        /// shown.
        /// </summary>
        private double GetNativePositionValue(double userPostionValue)
        {
            return _motionController.UnitsConverter.GetPositionDriveValue(userPostionValue);
        }

        /// <summary>
        /// Stores the current actual position in user units; the sequence worker converts it back
        /// to drive units when it sends targets.
        /// </summary>
        public void CapturePositionToMultipoint(MultiPoint multiPoint)
        {
            // Save the actual position in the multipoint
            multiPoint.Position = this.ActualPosition;
        }

        /// <summary>
        /// A null position marks the slot empty, so the next recompaction moves it behind the
        /// configured points.
        /// </summary>
        public void DeletePositionFromMultipoint(MultiPoint multiPoint)
        {
            // Remove the position from the multipoint
            multiPoint.Position = null;
        }

        /// <summary>
        /// Raises a change for every bound property so the view re-reads them all; called on Load,
        /// after a unit change and after LoadConfiguration.
        /// </summary>
        private void UpdateUI()
        {
            OnPropertyChanged("IsMotorEnabled");
            OnPropertyChanged("IsDisableMotorEnabled");
            OnPropertyChanged("TargetPosition");
            OnPropertyChanged("IsPositionInteger");
            OnPropertyChanged("PositionUnit");
            OnPropertyChanged("ActualPosition");
            OnPropertyChanged("TargetPositionReachedBackground");
            OnPropertyChanged("InternalLimitBackground");
            OnPropertyChanged("MovingToNewPositionBackground");
            OnPropertyChanged("FollowingErrorBackground");
            OnPropertyChanged("PositionIncrement");
            OnPropertyChanged("MultiPointList");
            OnPropertyChanged("AdditionalPositionParametetersExpanded");
            OnPropertyChanged("IsRepeatSequenceChecked");
            OnPropertyChanged("PauseBeforeRepeating");
            UpdateProfilerUI();
            UpdateLimitUI();
            UpdateThresholdUI();
            UpdatePositionLoopUI();
        }

        private void UpdateProfilerUI()
        {
            OnPropertyChanged("ProfileVelocity");
            OnPropertyChanged("VelocityUnits");
            OnPropertyChanged("IsIntegerVelocity");
            OnPropertyChanged("MaximumVelocity");
            OnPropertyChanged("IsIntegerAcceleration");
            OnPropertyChanged("ProfileAcceleration");
            OnPropertyChanged("AccelerationUnits");
            OnPropertyChanged("MaximumAcceleration");
            OnPropertyChanged("ProfileDeceleration");
            OnPropertyChanged("MaximumDeceleration");
        }

        /// <summary>
        /// The Int32-based bounds depend on the unit, so they are raised together with the limits.
        /// </summary>
        private void UpdateLimitUI()
        {
            OnPropertyChanged("MinimumPosition");
            OnPropertyChanged("MaximumPosition");
            OnPropertyChanged("MinimumPositionValue");
            OnPropertyChanged("MaximumPositionValue");
            OnPropertyChanged("PositionTickFrecuency");
        }

        private void UpdateThresholdUI()
        {
            OnPropertyChanged("PositionWindow");
            OnPropertyChanged("PositionWindowTime");
            OnPropertyChanged("ErrorWindow");
            OnPropertyChanged("ErrorTimeout");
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

        /// <summary>
        /// Responds to any change on any point, whatever the property name. It moves every empty
        /// point to the end, keeping the relative order of both groups, then lets each configured
        /// point and only the first empty one capture. For example, slots [A, empty, B, empty, …]
        /// become [A, B, empty, empty, …], with capture allowed on A, B and the third slot only.
        /// </summary>
        private void multiPoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The guard makes notifications raised by the points during the reshuffle below return
            // at once.
            if (!this._isUpdatingMultipointList)
            {
                this._isUpdatingMultipointList = true;

                RadObservableCollection<MultiPoint> multiPointListToMove = new RadObservableCollection<MultiPoint>();

                for (int i = 0; i < _multiPointList.Count; i++)
                {
                    if (!_multiPointList[i].Position.HasValue)
                    {
                        multiPointListToMove.Add(_multiPointList[i]);
                    }
                }

                // Removing and re-adding the empty points appends them in their existing order.
                this._multiPointList.RemoveRange(multiPointListToMove);
                this._multiPointList.AddRange(multiPointListToMove);

                bool firstNonConfigured = false;

                for (int i = 0; i < _multiPointList.Count; i++)
                {
                    if (_multiPointList[i].Position.HasValue)
                    {
                        _multiPointList[i].CanCapturePosition = true;
                    }
                    else if (!firstNonConfigured)
                    {
                        _multiPointList[i].CanCapturePosition = true;
                        firstNonConfigured = true;
                    }
                    else
                    {
                        _multiPointList[i].CanCapturePosition = false;
                    }
                }

                this.OnPropertyChanged("MultiPointList");
                this._isUpdatingMultipointList = false;
            }
        }

        /// <summary>
        /// Handlers on the controller's unit converter and synchronized settings. Load and Unload
        /// must pair these calls, since subscribing twice makes every handler run twice.
        /// </summary>
        private void SubscribeToMotionControllerPropertiesChanged()
        {
            _motionController.UnitsConverter.PropertyChanged += new PropertyChangedEventHandler(UnitsConverter_PropertyChanged);
            _motionController.ConfigHelperSync.MotionLimitsSettings.PropertyChanged += new PropertyChangedEventHandler(MotionLimitsSettings_PropertyChanged);
            _motionController.ConfigHelperSync.ProfilerSettings.PropertyChanged += new PropertyChangedEventHandler(ProfilerSettings_PropertyChanged);
            _motionController.ConfigHelperSync.ThresholdsSettings.PropertyChanged += new PropertyChangedEventHandler(ThresholdsSettings_PropertyChanged);
            _motionController.ConfigHelperSync.PositionLoopSettings.PropertyChanged += new PropertyChangedEventHandler(PositionLoopSettings_PropertyChanged);
        }

        /// <summary>
        /// New delegate instances still remove the earlier handlers, because delegates compare
        /// equal by target and method.
        /// </summary>
        private void UnsubscribeToMotionControllerPropertiesChanged()
        {
            _motionController.UnitsConverter.PropertyChanged -= new PropertyChangedEventHandler(UnitsConverter_PropertyChanged);
            _motionController.ConfigHelperSync.MotionLimitsSettings.PropertyChanged -= new PropertyChangedEventHandler(MotionLimitsSettings_PropertyChanged);
            _motionController.ConfigHelperSync.ProfilerSettings.PropertyChanged -= new PropertyChangedEventHandler(ProfilerSettings_PropertyChanged);
            _motionController.ConfigHelperSync.ThresholdsSettings.PropertyChanged -= new PropertyChangedEventHandler(ThresholdsSettings_PropertyChanged);
            _motionController.ConfigHelperSync.PositionLoopSettings.PropertyChanged -= new PropertyChangedEventHandler(PositionLoopSettings_PropertyChanged);
        }

        /// <summary>
        /// Ignored once the connection is lost. Otherwise every property is re-raised, and every
        /// point is removed and re-added in the same order so bound items redraw their positions in
        /// the new unit.
        /// </summary>
        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_motionController != null && !_motionController.ConnectionLost)
            {
                UpdateUI();
                
                // Refresh the units shown for the points
                RadObservableCollection<MultiPoint> multiPointListToUpdate = new RadObservableCollection<MultiPoint>(_multiPointList);
                _multiPointList.RemoveRange(multiPointListToUpdate);
                _multiPointList.AddRange(multiPointListToUpdate);
            }
        }

        /// <summary>
        /// Maps the settings object's property names to this view model's names; any name not
        /// listed is ignored.
        /// </summary>
        private void MotionLimitsSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MinimumPosition")
            {
                this.OnPropertyChanged("MinimumPosition");
            }
            else if (e.PropertyName == "MaximumPosition")
            {
                this.OnPropertyChanged("MaximumPosition");
            }
            else if (e.PropertyName == "MaximumProfilerVelocity")
            {
                this.OnPropertyChanged("MaximumVelocity");
            }
            else if (e.PropertyName == "MaximumProfilerAcceleration")
            {
                this.OnPropertyChanged("MaximumAcceleration");
            }
            else if (e.PropertyName == "MaximumProfilerDeceleration")
            {
                this.OnPropertyChanged("MaximumDeceleration");
            }
        }

        /// <summary>
        /// Forwards the three profile values by the same name.
        /// </summary>
        private void ProfilerSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProfileVelocity")
            {
                this.OnPropertyChanged("ProfileVelocity");
            }
            else if (e.PropertyName == "ProfileAcceleration")
            {
                this.OnPropertyChanged("ProfileAcceleration");
            }
            else if (e.PropertyName == "ProfileDeceleration")
            {
                this.OnPropertyChanged("ProfileDeceleration");
            }
        }

        /// <summary>
        /// Forwards the four threshold values by the same name.
        /// </summary>
        private void ThresholdsSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PositionWindow")
            {
                this.OnPropertyChanged("PositionWindow");
            }
            else if (e.PropertyName == "PositionWindowTime")
            {
                this.OnPropertyChanged("PositionWindowTime");
            }
            else if (e.PropertyName == "ErrorWindow")
            {
                this.OnPropertyChanged("ErrorWindow");
            }
            else if (e.PropertyName == "ErrorTimeout")
            {
                this.OnPropertyChanged("ErrorTimeout");
            }
        }

        /// <summary>
        /// Only the raw gain properties are raised here; for example, a change to ProportionalGain
        /// raises PositionProportionalGain.
        /// </summary>
        private void PositionLoopSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProportionalGain")
            {
                this.OnPropertyChanged("PositionProportionalGain");
            }
            else if (e.PropertyName == "IntegralGain")
            {
                this.OnPropertyChanged("PositionIntegralGain");
            }
            else if (e.PropertyName == "DerivativeGain")
            {
                this.OnPropertyChanged("PositionDerivativeGain");
            }
            else if (e.PropertyName == "IntegralAWGain")
            {
                this.OnPropertyChanged("PositionIntegralAWGain");
            }
            else if (e.PropertyName == "VelocityFFGain")
            {
                this.OnPropertyChanged("PositionVelocityFFGain");
            }
            else if (e.PropertyName == "AccelerationFFGain")
            {
                this.OnPropertyChanged("PositionAccelerationFFGain");
            }
            else if (e.PropertyName == "IntegralLimit")
            {
                this.OnPropertyChanged("PositionIntegralLimit");
            }
        }

        #endregion

        #region IMotionViewModel Implementation

        /// <summary>
        /// BeforeMotionStart is raised on the caller's thread before enabling, AfterMotionStart
        /// through the dispatcher once the drive is enabled, and AfterMotionStop in the sequence
        /// worker's completion handler.
        /// </summary>
        public event BeforeMotionStartDelegate BeforeMotionStart;
        public event AfterMotionStartDelegate AfterMotionStart;
        public event AfterMotionStopDelegate AfterMotionStop;
        /// <summary>
        /// Parents the error dialogs raised by the sequence worker; with no handler the error is
        /// not shown.
        /// </summary>
        public event GetOwnerWindowDelegate GetOwnerWindow;

        #region Control Commands

        public ICommand EnableMotorCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Raises BeforeMotionStart and marks the motor enabled even if the worker is still
        /// running. Only when the worker is idle does it switch the operation mode to profile
        /// position, write the Motion category and start the sequence.
        /// </summary>
        public void OnEnableMotor(object arg)
        {
            if (this.BeforeMotionStart != null)
            {
                this.BeforeMotionStart();
            }

            IsMotorEnabled = true;
            IsDisableMotorEnabled = true;

            if (!_bWorkerMultiPoint.IsBusy)
            {
                _motionController.ConfigHelper.MotionSettings.OperationMode = OperationMode.ProfilePosition;
                CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, false, true, CategoryHelper.GetMotionFriendlyCategoryInfo(Category.Motion, _motionController));
                _bWorkerMultiPoint.RunWorkerAsync();
            }
        }

        public ICommand DisableMotorCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Requests cancellation only; the worker notices it between sleeps, and
        /// WorkerProfilePositionWorkCompleted clears IsMotorEnabled afterwards. The constructor
        /// sets WorkerSupportsCancellation to true, so the check always passes.
        /// </summary>
        public void OnDisableMotor(object arg)
        {
            IsDisableMotorEnabled = false;

            if (_bWorkerMultiPoint.WorkerSupportsCancellation == true)
            {
                _bWorkerMultiPoint.CancelAsync();
            }
        }

        public ICommand RefreshChartCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Coalesces requests: a call while the refresh worker is busy only sets _mustRefreshChart,
        /// and the completion handler then runs one more refresh however many calls arrived.
        /// </summary>
        public void OnRefreshChart(object arg)
        {
            if (!this._bWorkerRefreshChart.IsBusy)
            {
                this._mustRefreshChart = false;
                _bWorkerRefreshChart.RunWorkerAsync();
            }
            else
            {
                this._mustRefreshChart = true;
            }
        }

        #endregion

        #region Background Workers

        /// <summary>
        /// Runs on a worker thread. It writes 0 to object 0x2430 with confirmation, enables the
        /// drive with drive-information polling suspended, and raises AfterMotionStart. Each pass
        /// sends the enable-operation control word, then every configured point in order as a new
        /// target. It then waits until cancelled or, when repeating, until the target is reached
        /// and the pause has elapsed. Afterwards the drive is returned to ready to switch on unless
        /// it is operation enabled or in quick stop.
        /// </summary>
        private void WorkerProfilePositionDoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            try
            {
                // A failed confirmed write throws a plain Exception, which the catch below reports
                // by its default message.
                if (_motionController.writeMCObjectToNetworkConfirmed("0x2430", "0x00", "0").ErrorFound)
                {
                    throw new Exception();
                }

                MCObject controlWord = _motionController.getObjectByIndex("0x6040", "0x00");
                MCObject targetPosition = _motionController.getObjectByIndex("0x607A", "0x00");

                // Drive-information polling is paused around the state change and resumed right
                // after; the catch resumes it too if setStateMachine throws.
                Statusbar.Instance.CanPoolDriveInformation = false;
                _motionController.setStateMachine(EStateMachineStatusManaged.ValueEnabled, false);
                Statusbar.Instance.CanPoolDriveInformation = true;

                // Invoke blocks the worker until the AfterMotionStart handlers finish on the UI
                // thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (this.AfterMotionStart != null)
                    {
                        this.AfterMotionStart();
                    }
                }));

                // First enable and wait for the target
                do
                {
                    // The control word is written as hex text; 0x0F formats as "0xF".
                    const UInt16 ENABLE_OPERATION_CONTROL_WORD = 0x0F;

                    // Go to normal operation
                    controlWord.Value = "0x" + ENABLE_OPERATION_CONTROL_WORD.ToString("X");
                    _motionController.writeMCObjectToNetwork(controlWord);

                    // Holds the most recent configured point so it can be sent again when the list
                    // runs out.
                    MultiPoint lastPosition = null;

                    //We take all the positions in the same move
                    for (int i = 0; i < MAX_NUMBER_OF_POINTS; i++)
                    {
                        if (_multiPointList[i].Position.HasValue)
                        {
                            // Point positions are in user units and are converted to drive units
                            // for each target.
                            SetNewTargetPosition(controlWord, targetPosition, _motionController.UnitsConverter.GetPositionDriveValue(_multiPointList[i].Position.Value));
                            lastPosition = _multiPointList[i];
                        }
                        else
                        {
                            // At the first empty slot the last configured point is sent once more
                            // and the loop ends. With all 15 slots configured nothing is resent,
                            // and with slot 0 empty no target is sent at all.
                            if (lastPosition != null)
                            {
                                SetNewTargetPosition(controlWord, targetPosition, _motionController.UnitsConverter.GetPositionDriveValue(lastPosition.Position.Value));
                            }
                            break;
                        }
                    }

                    // The constant is positive, so this sleep applies to every non-CAN node.
                    if (!_isCANNode && ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME > 0)
                    {
                        Thread.Sleep(ENOUGH_TIME_TO_RECEIVE_THE_NEXT_STATUSWORD_CHANGE_AFTER_INHIBIT_TIME);
                    }

                    // Without repeat, this loop ends only on cancellation, so the motor stays
                    // enabled after the last point until it is disabled. With repeat, it ends once
                    // _isTargetReached, set by status word notifications on another thread, is
                    // true, and the pause is slept before the next pass.
                    while (!worker.CancellationPending)
                    {
                        if (IsRepeatSequenceChecked && _isTargetReached)
                        {
                            // A pause above Int32.MaxValue turns negative in the int cast and is
                            // clamped to 0, so no wait happens.
                            Thread.Sleep(Math.Max(0, (int)PauseBeforeRepeating));
                            break;
                        }

                        // Falls back to 200 ms if the polling constant is zero or below.
                        Thread.Sleep((PROFILE_POSITION_POLLING_ms > 0) ? PROFILE_POSITION_POLLING_ms : 200);
                    }
                }
                while (!worker.CancellationPending && IsRepeatSequenceChecked);
                
                // Leaves the drive as it is when it is operation enabled or in quick stop; any
                // other state is brought to ready to switch on.
                if (Statusbar.Instance.DriveStatus != StateMachine.OperationEnabled && Statusbar.Instance.DriveStatus != StateMachine.QuickStopActive)
                {
                    _motionController.setStateMachine(EStateMachineStatusManaged.ValueReadyToSwitchOn, false);
                }

                // Marks every normal exit as cancelled, so RunWorkerCompletedEventArgs.Cancelled
                // is true.
                e.Cancel = true;
            }
            catch (Exception ex)
            {
                // Errors skip the state restoration above. Drive-information polling is resumed
                // and, unless the connection was lost, the message is shown asynchronously on the
                // UI thread so the worker can finish.
                Statusbar.Instance.CanPoolDriveInformation = true;
                if (!_motionController.ConnectionLost)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        if (this.GetOwnerWindow != null)
                        {
                            MCManagerClass.ShowError(ex.Message, this.GetOwnerWindow());
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Writes the target, then the control word with set-point active and again with it
        /// inactive. The two values differ only in bit 0x10, so each call produces one pulse of
        /// that bit for the new target.
        /// </summary>
        private void SetNewTargetPosition(MCObject controlWordObject, MCObject targetPositionObject, double newPosition)
        {
            targetPositionObject.Value = newPosition.ToString();
            _motionController.writeMCObjectToNetwork(targetPositionObject);

            const UInt16 ABS_SET_POINT_ACTIVE = 0x1F;

            controlWordObject.Value = "0x" + ABS_SET_POINT_ACTIVE.ToString("X");
            _motionController.writeMCObjectToNetwork(controlWordObject);

            const UInt16 ABS_SET_POINT_NOT_ACTIVE = 0x0F;
            controlWordObject.Value = "0x" + ABS_SET_POINT_NOT_ACTIVE.ToString("X");
            _motionController.writeMCObjectToNetwork(controlWordObject);
        }

        /// <summary>
        /// Runs through the dispatcher whether or not the worker succeeded; clears the three status
        /// flags and the enable state, refreshes their brushes and raises AfterMotionStop.
        /// </summary>
        private void WorkerProfilePositionWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsMotorEnabled = false;
                IsDisableMotorEnabled = true;
                this._isTargetReached = false;
                this._isInternalLimitActive = false;
                this._isFollowingErrorActive = false;
                OnPropertyChanged("TargetPositionReachedBackground");
                OnPropertyChanged("InternalLimitBackground");
                OnPropertyChanged("FollowingErrorBackground");
                if (this.AfterMotionStop != null)
                {
                    this.AfterMotionStop();
                }
            }));
        }

        /// <summary>
        /// Reads the actual position once straight away, then about every 200 ms until cancelled;
        /// read errors are swallowed and the last value is kept. OnPropertyChanged is raised from
        /// this worker thread. If the position object is not found, the worker ends at once.
        /// </summary>
        private void WorkerActualPositionDoWork(object sender, DoWorkEventArgs e)
        {
            // Get the actual position value
            BackgroundWorker worker = sender as BackgroundWorker;

            MCObject actPos = _motionController.getObjectByIndex("0x6064", "0x0");
            if (actPos != null)
            {
                try
                {
                    actPos = _motionController.readMCObjectFromNetwork(actPos);
                    _dActualPosition = DataConverter.getNumericValue32(actPos.Value);
                    OnPropertyChanged("ActualPosition");
                }
                catch (Exception)
                {

                }

                // The Timer measures elapsed milliseconds from ticks; the loop sleeps for the rest
                // of each 200 ms period rather than spinning.
                Timer timer = new Timer();
                UInt32 timeout = 200;

                timer.getTick();
                long initialTick = timer.getTick();

                while (true)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        long actualTick = timer.getTick();
                        double ellapsedTime = timer.getEllapsedMilliseconds(initialTick, actualTick);

                        // After a read the period restarts from when the read ended, so reads are
                        // 200 ms plus the read time apart.
                        if (ellapsedTime > timeout)
                        {
                            try
                            {
                                actPos = _motionController.readMCObjectFromNetwork(actPos);
                                _dActualPosition = DataConverter.getNumericValue32(actPos.Value);
                                OnPropertyChanged("ActualPosition");
                            }
                            catch (Exception)
                            {

                            }

                            initialTick = timer.getTick();
                        }
                        else
                        {
                            // Cancellation is therefore noticed within about one period.
                            Thread.Sleep((int)Math.Max(timeout - ellapsedTime, 0));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restarts polling when Load arrived while the previous, cancelled run was still
        /// finishing.
        /// </summary>
        private void WorkerActualPositionWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this._mustStartActualPositionPolling)
            {
                this._mustStartActualPositionPolling = false;
                this._bWorkerActualPosition.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Copies the current chart points into a list on the worker thread.
        /// </summary>
        private void WorkerRefreshChartDoWork(object sender, DoWorkEventArgs e)
        {
            List<ChartPoint> pointsToRemove = new List<ChartPoint>(this._motionChannel);
        }

        /// <summary>
        /// Runs the pending refresh recorded by OnRefreshChart; OnRefreshChart clears the flag
        /// before it starts, so only one extra run follows.
        /// </summary>
        private void WorkerRefreshChartWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this._mustRefreshChart)
            {
                this.RefreshChartCommand.Execute(null);
            }
        }

        /// <summary>
        /// Removes the points on the UI thread, since the collection is bound to the chart, and
        /// blocks the caller until this is done.
        /// </summary>
        private void RemoveMotionChannelPoints(IEnumerable<ChartPoint> pointsToRemove)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                this._motionChannel.RemoveRange(pointsToRemove);
                OnPropertyChanged("MotionChannel");
            }));
        }

        #endregion

        #region Status Word Notifications

        /// <summary>
        /// Updates the three indicator flags from the status word only while the motor is enabled;
        /// the other arguments are ignored. For example, 0x0437 sets target reached and clears
        /// internal limit and following error, since only 0x0400 of the three masks is present.
        /// </summary>
        public void StatusWordNotificationReceived(byte u8ID, UInt32 u32Index, byte u8SubIndex, UInt32 dwObjSize, Int64 i64Data, bool isReadOperation)
        {
            if (this._isMotorEnabled)
            {
                this._isTargetReached = ((i64Data & BIT_10_MASK) == BIT_10_MASK);
                this._isInternalLimitActive = ((i64Data & BIT_11_MASK) == BIT_11_MASK);
                this._isFollowingErrorActive = ((i64Data & BIT_13_MASK) == BIT_13_MASK);
                OnPropertyChanged("TargetPositionReachedBackground");
                OnPropertyChanged("InternalLimitBackground");
                OnPropertyChanged("FollowingErrorBackground");
            }
        }

        #endregion

        /// <summary>
        /// Reads lines in exactly the order SaveConfiguration writes them: expanded flag, repeat
        /// flag, pause, point count, then one native position per point. A malformed line throws. A
        /// count above 15 throws when indexing the list. Slots beyond the count are left empty.
        /// </summary>
        public void LoadConfiguration(StreamReader streamWriter)
        {
            this._isAdditionalPositionParametetersExpanded = bool.Parse(streamWriter.ReadLine());
            this._isRepeatSequenceChecked = bool.Parse(streamWriter.ReadLine());
            this._u32PauseBeforeRepeating = UInt32.Parse(streamWriter.ReadLine());

            int totalPoints = int.Parse(streamWriter.ReadLine());
            // A copy is iterated so that any reordering caused by the points' change notifications
            // cannot disturb the loop.
            foreach (MultiPoint point in this._multiPointList.ToList())
            {
                point.Position = null;
            }
            for (int i = 0; i < totalPoints; i++)
            {
                // Saved values are native and are converted to the current user unit. Filling from
                // slot 0 upward keeps the order even if the list is recompacted after each set,
                // since configured points already lead the list.
                this._multiPointList[i].Position = this.GetUserPositionValue(double.Parse(streamWriter.ReadLine()));
            }

            // Re-raises every property so the restored flags and pause, which were set on the
            // fields directly, appear in the view.
            this.UpdateUI();
        }

        /// <summary>
        /// Writes what LoadConfiguration reads: the two Booleans as True or False, the pause, the
        /// count of leading configured points, then each position converted to native units.
        /// Counting stops at the first empty slot, which relies on configured points being
        /// compacted to the front. Numbers are formatted with the writer's culture, so reading them
        /// back assumes the same culture.
        /// </summary>
        public void SaveConfiguration(StreamWriter streamWriter)
        {
            streamWriter.WriteLine(this._isAdditionalPositionParametetersExpanded);
            streamWriter.WriteLine(this._isRepeatSequenceChecked);
            streamWriter.WriteLine(this._u32PauseBeforeRepeating);

            int totalConfiguredPoints = 0;
            foreach (MultiPoint point in this._multiPointList)
            {
                if (!point.Position.HasValue)
                {
                    break;
                }
                totalConfiguredPoints++;
            }
            streamWriter.WriteLine(totalConfiguredPoints);

            for (int i = 0; i < totalConfiguredPoints; i++)
            {
                streamWriter.WriteLine(this.GetNativePositionValue(_multiPointList[i].Position.Value));
            }
        }

        /// <summary>
        /// Stops the motion by the same path as the disable button: cancelling the sequence worker.
        /// </summary>
        public void StopMotion()
        {
            this.DisableMotorCommand.Execute(null);
        }

        /// <summary>
        /// Subscribes to controller notifications, refreshes every binding and starts position
        /// polling; if a cancelled polling run is still finishing, the restart is deferred to its
        /// completion handler.
        /// </summary>
        public void Load()
        {
            SubscribeToMotionControllerPropertiesChanged();
            UpdateUI();

            if (!this._bWorkerActualPosition.IsBusy)
            {
                this._mustStartActualPositionPolling = false;
                this._bWorkerActualPosition.RunWorkerAsync();
            }
            else
            {
                this._mustStartActualPositionPolling = true;
            }
        }

        /// <summary>
        /// Unsubscribes and asks the polling worker to stop. It does not touch the sequence worker;
        /// StopMotion does that.
        /// </summary>
        public void Unload()
        {
            UnsubscribeToMotionControllerPropertiesChanged();
            if (this._bWorkerActualPosition.WorkerSupportsCancellation)
            {
                this._bWorkerActualPosition.CancelAsync();
            }
        }

        #endregion
    }
}
