/*
 * Represents one auto-tuning test row in the configuration wizard: its name, the MCLIB_NET test
 * object, a status and a dot animation for the view. The constructor resets the display state and
 * creates the timer through Initialize, then attaches message and status handlers to the test.
 * Messages the test raises are appended to the parent wizard's shared FullLogText. Setting Status
 * drives the running, success and failure flags the view binds to, keeping success and failure
 * exclusive. StartTimer and StopTimer begin and end the once-a-second dot animation in
 * TestRunningText.
 */
using System;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using MCLIB_NET;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Schema;
using MCManager.Models;
using Telerik.Windows.Controls;
using System.Threading;
using Microsoft.Practices.Prism.Regions;

namespace MCManager.ViewModels.ConfigurationWizard
{
    public class TestItemViewModel : ViewModelBase
    {
        public enum TestStatus
        {
            Waiting = 0,
            Running = 1,
            Success = 2,
            Failed = 3
        }
        
        /// <summary>
        /// The delegates are held in fields, so they stay referenced for as long as this view model
        /// exists, not only during the attach calls.
        /// </summary>
        MCLIB_NET.ITest.TestMessageEventHandlerDelegate _testMessageEventHandler;
        MCLIB_NET.ITest.TestStatusEventHandlerDelegate _testStatusEventHandler;
        private ConfigurationWizardAutoTuningViewModel _cwVM;
        private System.Timers.Timer aTimer;

        public TestStatus Status { 
            get { 
                    return _status;
                } 
                // Raises no notification for Status itself; the view is updated through the flag
                // setters. The order keeps the flags consistent: Success leaves only
                // TestFinishedSuccess true, Failed only TestFinishedFailed, and Waiting or Running
                // clears both.
                set { 
                    TestFinishedSuccess = value == TestStatus.Success; 
                    TestFinishedFailed = value == TestStatus.Failed;
                    IsRunning = value == TestStatus.Running;
                    _status = value;
                } 
            }

        private bool _isRunning;

        public bool IsRunning
        {
            get { return _isRunning; }
            set { _isRunning = value; this.OnPropertyChanged("IsRunning"); }
        }

        public TestItemViewModel(string name, MCLIB_NET.IObjectsTest test, ConfigurationWizardAutoTuningViewModel cwVM)
        {
            this.TestName = name;
            this.Test = test;
            _cwVM = cwVM;

            // Runs before the handlers are attached, so the timer and TestRunningText exist before
            // any test event can arrive.
            Initialize();

            _testMessageEventHandler = new MCLIB_NET.ITest.TestMessageEventHandlerDelegate(TestMessageEventHandler);
            _testStatusEventHandler = new MCLIB_NET.ITest.TestStatusEventHandlerDelegate(TestStatusEventHandler);

            test.AttachTestMessageEventHandler(_testMessageEventHandler);
            test.AttachTestStatusEventHandler(_testStatusEventHandler);
        }

        public void Initialize()
        {
            // Foreground starts gray, parsed from the color name through ColorConverter.
            this.TextForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));
            this.TestFinishedSuccess = false;
            this.TestFinishedFailed = false;
            this.TestRunningText = "";
            // A new timer with no interval set yet; StartTimer sets the one-second interval when
            // it enables it.
            this.aTimer = new System.Timers.Timer();
            this.aTimer.Elapsed += OnTimedEvent;
        }

        #region Properties

        public string TestName
        {
            get;
            set;
        }

        /// <summary>
        /// Derived from the two flags, so both of their setters raise its notification.
        /// </summary>
        public bool TestFinished
        {
            get
            {
                return TestFinishedSuccess || TestFinishedFailed;
            }
        }

        private bool _bTestFinishedSuccess;
        public bool TestFinishedSuccess
        {
            get { return _bTestFinishedSuccess; }
            set 
            { 
                _bTestFinishedSuccess = value;

                // Clears the other backing field directly, without its setter. The notifications
                // below cover all three properties, so the view still sees the change.
                if (_bTestFinishedSuccess)
                    _bTestFinishedFailed = false;

                OnPropertyChanged("TestFinished");
                OnPropertyChanged("TestFinishedSuccess");
                OnPropertyChanged("TestFinishedFailed");
            }
        }

        private bool _bTestFinishedFailed;
        public bool TestFinishedFailed 
        {
            get { return _bTestFinishedFailed; }
            set 
            { 
                _bTestFinishedFailed = value;

                if (_bTestFinishedFailed)
                    _bTestFinishedSuccess = false;

                OnPropertyChanged("TestFinished");
                OnPropertyChanged("TestFinishedSuccess");
                OnPropertyChanged("TestFinishedFailed");
            }
        }

        private Brush _textForeground;
        public Brush TextForeground
        {
            get { return _textForeground; }
            set { _textForeground = value; this.OnPropertyChanged("TextForeground");  }
        }

        private MCLIB_NET.IObjectsTest _test;

        public MCLIB_NET.IObjectsTest Test 
        {
            get { return _test; }
            set { _test = value; this.OnPropertyChanged("AnalogHallsPolarityTest");  }
        }

        private string _testRunningText;
        public string TestRunningText
        {
            get
            {
                return _testRunningText;
            }
            set
            {
                _testRunningText = value;
                OnPropertyChanged("TestRunningText");
            }
        }

        public void TestMessageEventHandler(string s)
        {
            // Each message becomes its own line in the wizard's log text, shared by every test row
            // that belongs to the same wizard.
            _cwVM.FullLogText += s + "\n";
        }


        /// <summary>
        /// Each status code keeps a facility in its top four bits, isolated by this mask, and a
        /// step number in the lower bits. For example, 0x20000002 &amp; 0xF0000000 = 0x20000000.
        /// </summary>
        private const UInt32 TEST_STATUS_FACILITY_MASK = (UInt32)0xF0000000;
        private const UInt32 FACILITY_GENERIC_TEST_STATUS = (UInt32)0x10000000;
        private const UInt32 TEST_STATUS_PREPARING = (UInt32)0x10000001;
        private const UInt32 TEST_STATUS_RUNNING = (UInt32)0x10000002;

        private const UInt32 FACILITY_SINCOS_CALIBRATION_TEST_STATUS = (UInt32)0x20000000;
        private const UInt32 SINCOS_CALIBRATION_TEST_STATUS_COLLECTING_SENSOR_DATA = (UInt32)0x20000001;
        private const UInt32 SINCOS_CALIBRATION_TEST_STATUS_PROCESSING_SENSOR_DATA = (UInt32)0x20000002;
        private const UInt32 SINCOS_CALIBRATION_TEST_STATUS_VERIFYING_CALCULATED_VALUES = (UInt32)0x20000003;

        private const UInt32 FACILITY_ONLINE_IDENTIFICATION_MULTISINUS_TEST_STATUS = (UInt32)0x30000000;
        private const UInt32 ONLINE_IDENTIFICATION_MULTISINUS_TEST_STATUS_PREPARING_MONITORING = (UInt32)0x30000001;
        private const UInt32 ONLINE_IDENTIFICATION_MULTISINUS_TEST_STATUS_COLLECTING_MOTOR_DATA = (UInt32)0x30000002;
        private const UInt32 ONLINE_IDENTIFICATION_MULTISINUS_TEST_STATUS_PROCESSING_COLLECTED_DATA = (UInt32)0x30000003;

        private const UInt32 FACILITY_AUTOTUNING_VELOCITY_TEST_STATUS = (UInt32)0x40000000;
        private const UInt32 AUTOTUNING_VELOCITY_TEST_PHASE_1 = (UInt32)0x40000001;
        private const UInt32 AUTOTUNING_VELOCITY_TEST_PHASE_2 = (UInt32)0x40000002;
        private const UInt32 AUTOTUNING_VELOCITY_TEST_PHASE_3 = (UInt32)0x40000003;

        private const UInt32 FACILITY_AUTOTUNING_TORQUE_TEST_STATUS = (UInt32)0x50000000;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_1_PREPARING_MONITORING = (UInt32)0x50000001;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_1__COLLECTING_MONITOR_DATA = (UInt32)0x50000002;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_1_PROCESSING_COLLECTED_DATA = (UInt32)0x50000003;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_1_HIGH_OSCILLATION_DETECTED = (UInt32)0x50000004;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_1_COMPLETED = (UInt32)0x50000005;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_1_UNEXPECTED_ERROR_OCCURED = (UInt32)0x50000006;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_1_INCREASING_KP = (UInt32)0x50000007;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_2_HIGH_OSCILLATION_DETECTED = (UInt32)0x50000008;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_2_COMPLETED = (UInt32)0x50000009;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_2_UNEXPECTED_ERROR_OCCURED = (UInt32)0x50000010;
        private const UInt32 AUTOTUNING_TORQUE_TEST_PHASE_2_INCREASING_KI = (UInt32)0x50000011;

        TestStatus _status;

        /// <summary>
        /// Attached to the test in the constructor and receives the raw 32-bit status codes laid
        /// out as described above.
        /// </summary>
        public void TestStatusEventHandler(UInt32 u32Status)
        {
        }

        public void StartTimer()
        {
            // Interval is in milliseconds, so the dots change once a second. Elapsed is raised on
            // a thread-pool thread, because no SynchronizingObject is set.
            aTimer.Interval = 1000;
            aTimer.Enabled = true;
        }

        public void StopTimer()
        {
            aTimer.Enabled = false;
            // Also clears the dots, so a stopped row shows no running text.
            aTimer.Stop();
            TestRunningText = "";
        }

        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {

            // Cycles the text "" → " ." → " . ." → " . . ." and, once it reaches 6 characters,
            // back to " .". TestRunningText must not be null; Initialize and StopTimer set it to
            // "".
            if (TestRunningText.Length < 6)
            {
                TestRunningText += " .";
            }
            else
            {
                TestRunningText = " .";
            }
        }

        #endregion
    }
}
