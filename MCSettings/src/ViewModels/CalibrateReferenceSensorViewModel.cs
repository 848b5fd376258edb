/*
 * Drives a wizard dialog that runs the reference-sensor calibration test on the current drive and
 * writes its single proposed result back to the drive. The constructor binds to the online motion
 * controller for the current drive and to the calibration test object on its node, then sets the
 * starting button and status state. OnStart hands the work to a BackgroundWorker. WorkerDoWork
 * sets the target torque, runs the test, reports status and, on the UI dispatcher, writes the
 * proposed object through BackupRegister. WorkerWorkCompleted then restores the buttons and shows
 * results only when _bEnable records success. OK and Cancel set _bApplyValues before closing, and
 * OnClose uses that flag to keep or clear the results.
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
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Windows.Controls;
using MCLIB_NET;

namespace MCSettings.ViewModels
{
    public class CalibrateReferenceSensorViewModel : Telerik.Windows.Controls.ViewModelBase
    {
        #region Private Members 

        // Test status flags
        private const uint TEST_STATUS_FACILITY_MASK = 0xF0000000;  //bits 31-28
        /// <summary>
        /// A status code puts this facility value in the top four bits and a small code in the low
        /// bits, e.g. TEST_STATUS_PREPARING = 0x10000000 | 0x0001 = 0x10000001.
        /// </summary>
        private const uint FACILITY_GENERIC_TEST_STATUS = 0x10000000;
        private const uint TEST_STATUS_PREPARING = (FACILITY_GENERIC_TEST_STATUS | 0x0001);
        private const uint TEST_STATUS_RUNNING = (FACILITY_GENERIC_TEST_STATUS | 0x0002);

        private readonly Microsoft.Practices.Prism.Regions.IRegionManager _regionManager;

        // Local attributes
        private MCManagerClass _mcManager;
        /// <summary>
        /// Looked up by the current drive's name; its Node is where the proposed result is written,
        /// and its WizardCloseCommand is pointed at CancelCommand.
        /// </summary>
        private MotionController _myMC;

        private bool _bStartEnabled;
        private bool _bStopEnabled;
        private bool _bButonsEnabled;
        /// <summary>
        /// Tri-state: null means neutral and selects the base brush, true means error, false means
        /// success; see StatusColor.
        /// </summary>
        private bool? _bErrorFound;

        private string _sStatusMessage;
        private SolidColorBrush _baseBrush;
        private ObservableCollection<WizardResults> _results;
        private Visibility _resultsVisible;
        /// <summary>
        /// Runs the test off the UI thread so the dialog stays responsive while Run blocks the
        /// worker.
        /// </summary>
        private BackgroundWorker _bWorkerSwapMode;
        private RadWindow _window;
        /// <summary>
        /// Set true once Run returns without throwing and false in the catch; WorkerWorkCompleted
        /// reads it to decide whether to show results.
        /// </summary>
        private bool _bEnable;
        private Int16 _i16TorqueUsed;
        private CalibrateReferenceSensorTest _calibrateReferenceSensorTest;

        /// <summary>
        /// Holds one drive object's index, subindex and data type together with a raw 64-bit value,
        /// so an object of any supported width can be stored in the same field.
        /// </summary>
        private class BackupRegister
        {
            public BackupRegister(UInt32 index, Byte subindex, DataTypeValue dataType)
            {
                this.index = index;
                this.subindex = subindex;
                this.dataType = dataType;
            }
            public UInt32 index { get; set; }
            public Byte subindex { get; set; }
            public UInt64 value { get; set; }
            public DataTypeValue dataType { get; set; }

            public void ReadFromDrive(INode node)
            {
                // Reads into the 64-bit field regardless of dataType; narrowing to the object's
                // width happens only on write.
                value = node.Read<UInt64>(index, subindex);
            }

            public void WriteToDrive(INode node)
            {
                // Narrows the stored value by cast to the object's own width; in the default
                // unchecked context only the low bits survive, so -1 stored as 0xFFFFFFFFFFFFFFFF
                // writes as -1 for Int16. A data type not listed here matches no case and nothing
                // is written.
                switch (dataType)
                {
                    case DataTypeValue.UInt16: node.Write<UInt16>(index, subindex, (UInt16)value); break;
                    case DataTypeValue.UInt32: node.Write<UInt32>(index, subindex, (UInt32)value); break;
                    case DataTypeValue.Int8:
                    // Int8 and UInt8 are both written as a single byte.
                    case DataTypeValue.UInt8: node.Write<Byte>(index, subindex, (Byte)value); break;
                    case DataTypeValue.Int16: node.Write<Int16>(index, subindex, (Int16)value); break;
                    case DataTypeValue.Int32: node.Write<Int32>(index, subindex, (Int32)value); break;
                }
            }
        }
        /// <summary>
        /// Set true by OnOk and false by OnCancel; OnClose keeps the results only when it is true.
        /// </summary>
        private bool _bApplyValues;
        #endregion



        /// <summary>
        /// ViewModel Constructor
        /// </summary>
        public CalibrateReferenceSensorViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // Get Motion Controller
            _mcManager = MCManagerClass.Instance;
            // The test object below comes from the first channel's node with this controller's
            // NodeID, so the controller must already be online with OnlineInfo filled in.
            _myMC = _mcManager.getOnlineMCByName(_mcManager.CurrentDriveInfo.Name);
            _myMC.WizardWindowOpen = true;
            _calibrateReferenceSensorTest = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).CalibrateReferenceSensorTest;
            

            ResultsVisible = System.Windows.Visibility.Collapsed;
            // Neutral brush that StatusColor returns while ErrorFound is null.
            _baseBrush = new BrushConverter().ConvertFrom("#575859") as SolidColorBrush;

            ErrorFound = null;
            StatusMessage = "";

            StartEnabled = true;
            StopEnabled = false;
            ButtonsEnabled = true;

            // Seeds the torque from the test's current target; the setter turns a negative value
            // into 0.
            TorqueUsed = _calibrateReferenceSensorTest.TargetTorque;

            // Initialise Background Worker for swapping modes
            _bWorkerSwapMode = new BackgroundWorker();
            // DoWork runs the calibration; RunWorkerCompleted restores the buttons after both
            // success and failure.
            _bWorkerSwapMode.DoWork += new System.ComponentModel.DoWorkEventHandler(WorkerDoWork);
            _bWorkerSwapMode.WorkerSupportsCancellation = true;
            _bWorkerSwapMode.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerWorkCompleted);


            StartCommand = new DelegateCommand<object>(OnStart);
            StopCommand = new DelegateCommand<object>(OnStop);
            OkCommand = new DelegateCommand<object>(OnOk);
            CancelCommand = new DelegateCommand<object>(OnCancel);
            // Close window when app closes in upper layers
            _myMC.WizardCloseCommand = CancelCommand;
        }

        public RadWindow Window
        {
            get { return _window; }
            set { _window = value; }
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
                OnPropertyChanged("StartEnabled");
                // StartButtonVisible is computed from StartEnabled and has no setter, so its
                // change must be raised here for the bound visibility to refresh.
                OnPropertyChanged("StartButtonVisible");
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
                OnPropertyChanged("StopEnabled");
                OnPropertyChanged("StopButtonVisible");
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
        /// Enable/disable buttons
        /// </summary>
        public bool ButtonsEnabled
        {
            get { return _bButonsEnabled; }
            set
            {
                _bButonsEnabled = value;
                OnPropertyChanged("ButtonsEnabled");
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
                OnPropertyChanged("ErrorFound");
                // StatusColor is derived from this flag, so its change is raised together with it.
                OnPropertyChanged("StatusColor");
            }
        }

        public string StatusMessage
        {
            get { return _sStatusMessage; }

            set { _sStatusMessage = value; OnPropertyChanged("StatusMessage"); }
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

        /// <summary>
        /// List of algoritjm parameters
        /// </summary>
        public ObservableCollection<WizardResults> Results
        {
            get { return _results; }
            set { _results = value; OnPropertyChanged("Results"); }
        }

        /// <summary>
        /// Visibility of test results
        /// </summary>
        public System.Windows.Visibility ResultsVisible
        {
            get { return _resultsVisible; }
            set { _resultsVisible = value; OnPropertyChanged("ResultsVisible"); }
        }

        /// <summary>
        /// Torque used in the test
        /// </summary>
        public short TorqueUsed
        { 
            get { return _i16TorqueUsed; }
            // Negative input is clamped: setting -5 stores 0, while 0 and positive values are kept
            // as given.
            set { _i16TorqueUsed = value < 0 ? (short)0 : value; OnPropertyChanged("TorqueUsed"); }
        }

        ////////////////////////////////////////////////////////////////
        // Commands

        public ICommand StartCommand { get; private set; }
        /// <summary>
        /// Stop becomes available before the worker starts, and pressing Start while the worker is
        /// still busy starts no second run.
        /// </summary>
        public void OnStart(object arg)
        {
            StartEnabled = false;
            StopEnabled = true;
            ResultsVisible = System.Windows.Visibility.Collapsed;

            if (!_bWorkerSwapMode.IsBusy)
                _bWorkerSwapMode.RunWorkerAsync();
        }

        public ICommand StopCommand { get; private set; }
        public void OnStop(object arg)
        {
            try
            {
                // Asks the running test to stop; any exception is passed to
                // MCManagerClass.ShowError instead of escaping the command.
                _calibrateReferenceSensorTest.Stop();
            }
            catch (Exception Ex)
            {
                MCManagerClass.ShowError(Ex.Message);
            }
        }

        public ICommand OkCommand { get; private set; }
        public void OnOk(object arg)
        {
            _bApplyValues = true;
            Window.Close();
        }
        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            _bApplyValues = false;
            Window.Close();
        }
        /// <summary>
        /// Runs when the window closes. Results survive only after OK. After Cancel, or any close
        /// that did not go through OnOk, they are cleared. A wizard that never ran gets an empty
        /// collection, so Results is not null afterwards.
        /// </summary>
        public void OnClose()
        {
            if (_results == null)
                _results = new ObservableCollection<WizardResults>();
            else
                if (!_bApplyValues)
                    _results.Clear();
        }
        #region Background Worker for testing with US Open Mode activated
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread; the torque is copied into the test just before Run,
                // so edits made after the constructor are used.
                _calibrateReferenceSensorTest.TargetTorque = TorqueUsed;
                _calibrateReferenceSensorTest.Run();
                _bEnable = true;
                // Reached only when Run returned without throwing.
                updateStatusMessage(false, "Test finished successfully!");

                // Apply test results to drive and application
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // This block runs on the UI thread through Dispatcher.Invoke because _results
                    // is bound to the view; the collection is emptied before each run's write.
                    if (_results == null)
                        _results = new ObservableCollection<WizardResults>();
                    else
                        _results.Clear();

                    List<tProposedObjectManaged> toList = _calibrateReferenceSensorTest.ProposedObjects;
                    // Only a test that proposes exactly one object is applied; zero or several
                    // proposals leave the drive unchanged.
                    if (toList.Count == 1)
                    {
                        // The object is looked up by its index and subindex strings to learn its
                        // data type, which picks the write width in BackupRegister.
                        MCObject proposedMCObject = _myMC.getObjectByIndex(toList[0].u32ObjectIndex.ToString(), toList[0].u8ObjectSubindex.ToString());

                        // The signed proposed value is reinterpreted as UInt64 for storage and
                        // narrowed again in WriteToDrive.
                        BackupRegister br = new BackupRegister(toList[0].u32ObjectIndex, toList[0].u8ObjectSubindex, proposedMCObject.DataType)
                        {
                            value = (UInt64)toList[0].i64ObjectValue
                        };
                        br.WriteToDrive(_myMC.Node);
                    }
                }));
            }
            catch (Exception Ex)
            {
                // A failed run clears _bEnable so results stay hidden, and the exception text
                // becomes the error status.
                _bEnable = false;
                updateStatusMessage(true, Ex.Message);
            }
        }
        /// <summary>
        /// Marshalled to the UI thread; re-enables Start and the buttons whether the run succeeded
        /// or failed.
        /// </summary>
        private void WorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                StopEnabled = false;
                StartEnabled = true;
                EnableButtons(true);

                // ShowResults runs only while _bEnable is true; it is set true on success and false on failure.
                if (_bEnable)
                    ShowResults();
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

        private void EnableButtons(bool bButtonsEnabled)
        {
            ButtonsEnabled = bButtonsEnabled;
        }

        /// <summary>
        /// Results is raised explicitly because the collection was changed through the field, which
        /// raises no notification.
        /// </summary>
        private void ShowResults()
        {
            ResultsVisible = System.Windows.Visibility.Visible;
            OnPropertyChanged("Results");
        }
    }
}
