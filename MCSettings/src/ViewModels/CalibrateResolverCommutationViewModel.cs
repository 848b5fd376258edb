/*
 * Drives a wizard dialog that runs the resolver commutation test on the current drive. When the
 * test proposes exactly one object, the dialog writes that value to the drive with confirmation.
 * The constructor binds to the online controller and to the test object on its node. CurrentUsed,
 * TestTime and TestTolerance read and write the test's parameters directly, while their Min and
 * Max properties expose its limits. OnStartTimer starts a BackgroundWorker whose WorkerDoWork
 * attaches a status handler, runs the test and applies the result on the UI dispatcher.
 * WorkerWorkCompleted then restores the Start and Stop buttons, and status text and colour flow
 * through updateStatusMessage into ErrorFound and StatusMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using MCSettings.Models;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;

using MCManager;
using MCManager.Models;
using Telerik.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Controls;
using MCLIB_NET;

namespace MCSettings.ViewModels
{
    public class CalibrateResolverCommutationViewModel : Telerik.Windows.Controls.ViewModelBase
    {
        #region Private Members 

        // Test status flags
        private const uint TEST_STATUS_FACILITY_MASK = 0xF0000000;  //bits 31-28
        /// <summary>
        /// A status code puts this facility value in the top four bits and a small code in the low
        /// bits, e.g. TEST_STATUS_RUNNING = 0x10000000 | 0x0002 = 0x10000002.
        /// </summary>
        private const uint FACILITY_GENERIC_TEST_STATUS = 0x10000000;
        private const uint TEST_STATUS_PREPARING = (FACILITY_GENERIC_TEST_STATUS | 0x0001);
        private const uint TEST_STATUS_RUNNING = (FACILITY_GENERIC_TEST_STATUS | 0x0002);

        private readonly Microsoft.Practices.Prism.Regions.IRegionManager _regionManager;

        // Local attributes
        private MCManagerClass _mcManager;
        private MotionController _myMC;

        private bool _bStartEnabled;
        private bool _bStopEnabled;
        /// <summary>
        /// Tri-state: null means neutral progress, true means error, false means success;
        /// StatusColor picks the brush from it.
        /// </summary>
        private bool? _bErrorFound;

        private string _sStatusMessage;
        private SolidColorBrush _baseBrush;

        /// <summary>
        /// Runs the test off the UI thread; its completion handler puts the Start and Stop buttons
        /// back.
        /// </summary>
        private BackgroundWorker _bWorkerSwapMode;
        private RadWindow _window;
        /// <summary>
        /// Every parameter property reads from and writes to this object, so it is the only store
        /// of those values.
        /// </summary>
        private ResolverCommutationTest _resolverCommutationTest;

        #endregion



        /// <summary>
        /// ViewModel Constructor
        /// </summary>
        public CalibrateResolverCommutationViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // Get Motion Controller
            _mcManager = MCManagerClass.Instance;
            _myMC = _mcManager.getOnlineMCByName(_mcManager.CurrentDriveInfo.Name);
            _myMC.WizardWindowOpen = true;
            // The test is taken from the first channel's node with this controller's NodeID, so
            // the controller must already be online with OnlineInfo filled in.
            _resolverCommutationTest = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).ResolverCommutationTest;
            

            _baseBrush = new BrushConverter().ConvertFrom("#575859") as SolidColorBrush;

            ErrorFound = null;
            // Neutral starting text; ErrorFound being null selects the base brush.
            StatusMessage = "Not started";

            StartEnabled = true;
            StopEnabled = false;

            // Initialise Background Worker for swapping modes
            _bWorkerSwapMode = new BackgroundWorker();
            _bWorkerSwapMode.DoWork += new System.ComponentModel.DoWorkEventHandler(WorkerDoWork);
            _bWorkerSwapMode.WorkerSupportsCancellation = true;
            _bWorkerSwapMode.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerWorkCompleted);

            StartTimerCommand = new DelegateCommand<object>(OnStartTimer);
            StopTimerCommand = new DelegateCommand<object>(OnStopTimer);


            // Cancel is the only close command, and it is also handed to the controller as
            // WizardCloseCommand.
            CancelCommand = new DelegateCommand<object>(OnCancel);
            // Close window when app closes in upper layers
            _myMC.WizardCloseCommand = CancelCommand;
        }

        public RadWindow Window
        {
            get { return _window; }
            set { _window = value; }
        }

        public double CurrentUsed
        {
            // The test holds the current in rated units; the getter converts that to display units
            // through the controller's UnitsConverter.
            get { return _myMC.UnitsConverter.currentRatedToValue((double)_resolverCommutationTest.GetRatedCurrentUsed()); }
            set
            {
                // Converts back to rated units and rounds to the nearest whole number before the
                // UInt16 cast, e.g. 1234.6 becomes 1235; any exception from conversion or from the
                // test is ignored.
                try { _resolverCommutationTest.SetRatedCurrentUsed((UInt16)(Math.Round(_myMC.UnitsConverter.currentValueToRated(value)))); }
                catch { }
                // Raised even when the set failed, so the binding re-reads the getter and shows
                // the value the test actually holds.
                OnPropertyChanged(() => CurrentUsed);
            }
        }
        public double MaxCurrentUsed
        {
            // The limits come from the test in rated units and are converted the same way as
            // CurrentUsed.
            get { return _myMC.UnitsConverter.currentRatedToValue((double)_resolverCommutationTest.MaxRatedCurrentUsed); }
        }
        public double MinCurrentUsed
        {
            get { return _myMC.UnitsConverter.currentRatedToValue((double)_resolverCommutationTest.MinRatedCurrentUsed); }
        }


        public uint TestTime
        {
            get { return _resolverCommutationTest.GetTestDuration(); }
            set
            {
                // The value is already whole, so the round trip through double and Math.Round
                // leaves it unchanged; a value the test rejects is ignored.
                try { _resolverCommutationTest.SetTestDuration((UInt32)Math.Round((double)value)); }
                catch { }
                // Raised even after a rejected value, so the view re-reads the duration the test
                // kept.
                OnPropertyChanged(() => TestTime);
            }
        }
        public uint MaxTestTime
        {
            get { return _resolverCommutationTest.MaxTestDuration; }
        }
        public uint MinTestTime
        {
            get { return _resolverCommutationTest.MinTestDuration; }
        }


        public byte TestTolerance
        {
            get { return _resolverCommutationTest.GetTestTolerance(); }
            set
            {
                // Passed through unchanged; if the test rejects it, the notification below makes
                // the view show the stored tolerance again.
                try { _resolverCommutationTest.SetTestTolerance(value); }
                catch { }
                OnPropertyChanged(() => TestTolerance);
            }
        }
        public byte MaxTestTolerance
        {
            get { return _resolverCommutationTest.MaxTestTolerance; }
        }
        public byte MinTestTolerance
        {
            get { return _resolverCommutationTest.MinTestTolerance; }
        }


        /// <summary>
        /// Enable/disable start button
        /// </summary>
        public bool StartEnabled
        {
            get { return _bStartEnabled; }
            set
            {
                _bStartEnabled = value;
                OnPropertyChanged(() => StartEnabled);
                // StartButtonVisible is computed from StartEnabled, so it is raised together with
                // it.
                OnPropertyChanged(() => StartButtonVisible);
            }
        }
        /// <summary>
        /// to start button
        /// </summary>
        public System.Windows.Visibility StartButtonVisible
        {
            get
            {
                return StartEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Enable/disable stop button
        /// </summary>
        public bool StopEnabled
        {
            get { return _bStopEnabled; }
            set
            {
                _bStopEnabled = value;
                OnPropertyChanged(() => StopEnabled);
                OnPropertyChanged(() => StopButtonVisible);
            }
        }
        /// <summary>
        /// to stop button
        /// </summary>
        public System.Windows.Visibility StopButtonVisible
        {
            get
            {
                return StopEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Verify status
        /// </summary>
        public bool? ErrorFound
        {
            get { return _bErrorFound; }
            set 
            { 
                _bErrorFound = value;
                OnPropertyChanged(() => ErrorFound);
                // StatusColor depends on this flag, so its change is raised here.
                OnPropertyChanged(() => StatusColor);
            }
        }

        public string StatusMessage
        {
            get { return _sStatusMessage; }

            set { _sStatusMessage = value; OnPropertyChanged(() => StatusMessage); }
        }
        
        public Brush StatusColor
        {
            get 
            {
                // null gives the base brush, true gives the error brush and false gives the
                // success brush.
                if (_bErrorFound != null)
                    return (_bErrorFound == true) ? LayoutValues.WizardErrorBrush : LayoutValues.WizardSuccessBrush;
                return _baseBrush;
            }
        }

        ////////////////////////////////////////////////////////////////
        // Commands

        public ICommand StartTimerCommand { get; private set; }
        public void OnStartTimer(object arg)
        {
            StartEnabled = false;
            StopEnabled = true;

            // Stop becomes available before the worker starts, and a second start while the worker
            // is still busy starts no second run.
            if (!_bWorkerSwapMode.IsBusy)
                _bWorkerSwapMode.RunWorkerAsync();
        }

        public ICommand StopTimerCommand { get; private set; }
        public void OnStopTimer(object arg)
        {
            try
            {
                // Asks the running test to stop; any exception is passed to
                // MCManagerClass.ShowError.
                _resolverCommutationTest.Stop();
            }
            catch (Exception Ex)
            {
                MCManagerClass.ShowError(Ex.Message);
            }
        }

        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            Window.Close();
        }
        #region Background Worker for testing with US Open Mode activated
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Attached before Run so status reports during the run are caught. PREPARING
                // (0x10000001) and RUNNING (0x10000002) give neutral progress text, and any other
                // code sets the error state.
                _resolverCommutationTest.AttachTestStatusEventHandler((UInt32 newTestStatus) =>
                {
                    switch (newTestStatus)
                    {
                        case TEST_STATUS_PREPARING: updateStatusMessage(null, "Preparing test ..."); break;
                        case TEST_STATUS_RUNNING: updateStatusMessage(null, "Calibrating resolver ..."); break;
                        default: updateStatusMessage(true, "Unknown test state"); break;
                    }
                });

                //enable test
                _resolverCommutationTest.Run();
                // Reached only when Run returns without throwing; the write below can still
                // replace this with an error.
                updateStatusMessage(false, "Test finished successfully!");

                // Apply test results to drive and application
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // Runs on the UI thread. Only exactly one proposed object is applied; with
                    // zero or several the drive is not written.
                    List<tProposedObjectManaged> toList = _resolverCommutationTest.ProposedObjects;
                    if (toList.Count == 1)
                    {
                        MCObject proposedMCObject = _myMC.getObjectByIndex(toList[0].u32ObjectIndex.ToString(), toList[0].u8ObjectSubindex.ToString());
                        // The value is stored as its decimal string and sent through
                        // writeMCObjectToNetworkConfirmed; a result with ErrorFound replaces the
                        // success message with an error.
                        proposedMCObject.Value = toList[0].i64ObjectValue.ToString();
                        if (_myMC.writeMCObjectToNetworkConfirmed(proposedMCObject).ErrorFound)
                            updateStatusMessage(true, "Error sending the calibration settings to drive. Repeat the test please.");
                    }
                }));
            }
            catch (Exception Ex)
            {
                // Any exception from attaching the handler or running the test becomes the error
                // status.
                updateStatusMessage(true, Ex.Message);
            }
        }
        private void WorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Marshalled to the UI thread; puts Start back and hides Stop after success or
            // failure.
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                StopEnabled = false;
                StartEnabled = true;
            }));
        }
        #endregion


        /// <summary>
        /// Sets the tri-state flag, which recolours the status, and stores the message after
        /// ErrorManager formats it.
        /// </summary>
        private void updateStatusMessage(bool? bErrorFound, string msg)
        {
            ErrorFound = bErrorFound;
            StatusMessage = ErrorManager.GetFormattedErrorMessage(msg);
        }
    }
}
