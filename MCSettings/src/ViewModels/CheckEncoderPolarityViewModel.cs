/*
 * Runs a digital-encoder feedback polarity test on the current online motion controller and shows
 * the current and proposed swap mode of the affected object as a wizard result. The constructor
 * takes the node's FeedbackPolarityTest, switches it to the digital encoder and wires the
 * commands. Start runs the test on a BackgroundWorker, and the worker then rebuilds the result
 * list on the UI dispatcher from the test's proposed objects. When the worker completes, the
 * buttons are restored and results are shown if a row was made. Ok or Cancel closes the window,
 * and OnClose saves the kept or cleared list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;
using MCManager;
using MCSettings.Models;
using MCManager.Models;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using MCLIB_NET;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// The hosting code must set Window before Ok or Cancel, which both close it.
    /// </summary>
    public class CheckEncoderPolarityViewModel : ViewModelBase
    {
        private const uint TEST_STATUS_FACILITY_MASK = 0xFFu << 28;
        private const uint FACILITY_GENERIC_TEST_STATUS = 0x1 << 28;
        private const uint TEST_STATUS_PREPARING = FACILITY_GENERIC_TEST_STATUS | 0x1;
        private const uint TEST_STATUS_RUNNING = FACILITY_GENERIC_TEST_STATUS | 0x2;

        private readonly IRegionManager _regionManager;
        private MCManagerClass          _mcManager;
        private MotionController        _myMC;

        private Boolean                 _bStartEnabled;
        private Boolean                 _bStopEnabled;
        private Boolean                 _bButonsEnabled;
        /// <summary>
        /// null before any run, false after success, true after an exception; drives StatusColor.
        /// </summary>
        private Boolean?                _bErrorFound;
        private String                  _sStatusMessage;
        private SolidColorBrush         _baseBrush;
        /// <summary>
        /// Filled on the UI thread from the test's proposed objects; stays null until a run reaches
        /// the result step or OnClose runs.
        /// </summary>
        private ObservableCollection<WizardResults> _results;
        private Visibility              _resultsVisible;

        /// <summary>
        /// A single worker reused across runs; it executes WorkerDoWork and then
        /// WorkerWorkCompleted.
        /// </summary>
        private BackgroundWorker        _bWorkerSwapMode;
        private RadWindow               _window;
        /// <summary>
        /// True once a run yields exactly one proposed object and false after a failed run; decides
        /// whether results are shown on completion.
        /// </summary>
        private Boolean                 _bEnable;

        /// <summary>
        /// Torque applied to the test at each run start, never below zero because of the TorqueUsed
        /// setter.
        /// </summary>
        private Int16                   _i16TorqueUsed;
        private FeedbackPolarityTest    _encoderPolarityTest;
        /// <summary>
        /// Set by Ok (true) or Cancel (false); OnClose clears the results when it is false.
        /// </summary>
        private Boolean                 _bApplyValues;

        public RadWindow Window
        {
            get { return _window; }
            set { _window = value; }
        }

        /// <summary>
        /// Requires an online controller named after the current drive. The test is taken from the
        /// node on the device's first channel, and Run and Stop later act on this same instance.
        /// </summary>
        public CheckEncoderPolarityViewModel()
        {
            this._regionManager         = ServiceLocator.Current.GetInstance<IRegionManager>();
            this._mcManager             = MCManagerClass.Instance;
            this._myMC                  = this._mcManager.getOnlineMCByName(this._mcManager.CurrentDriveInfo.Name);

            this._myMC.WizardWindowOpen = true;

            this._encoderPolarityTest   = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID( _myMC.OnlineInfo.NodeID ).FeedbackPolarityTest;
            // Chooses the digital encoder as the feedback under test before its target torque is
            // read.
            this._encoderPolarityTest.SetFeedback(EFeedbacksManaged.DigitalEncoder);

            this.ResultsVisible         = Visibility.Collapsed;
            this._baseBrush             = (SolidColorBrush)new BrushConverter().ConvertFrom("#575859");
            this.ErrorFound             = null;
            this.StatusMessage          = "";
            this.StartEnabled           = true;
            this.StopEnabled            = false;
            this.ButtonsEnabled         = true;


            // Starts the torque at the test's TargetTorque via the setter, so a negative default
            // appears as 0.
            this.TorqueUsed = this._encoderPolarityTest.TargetTorque;
            
            this._bWorkerSwapMode                       = new BackgroundWorker();
            this._bWorkerSwapMode.DoWork                += new DoWorkEventHandler(WorkerDoWork);
            this._bWorkerSwapMode.WorkerSupportsCancellation = true;
            this._bWorkerSwapMode.RunWorkerCompleted    += new RunWorkerCompletedEventHandler(WorkerWorkCompleted);

           this.StartCommand               = new DelegateCommand<object>(this.OnStart);
            this.StopCommand                = new DelegateCommand<object>(this.OnStop);
            this.OkCommand                  = new DelegateCommand<object>(this.OnOk);
            this.CancelCommand              = new DelegateCommand<object>(this.OnCancel);
            // Closing requested by the controller goes through Cancel, the same path as the Cancel
            // button.
            this._myMC.WizardCloseCommand   = this.CancelCommand;
        }
            
        public Boolean StartEnabled
        {
            get { return this._bStartEnabled; }
            set
            {
                this._bStartEnabled = value;
                OnPropertyChanged("StartEnabled");
                // The visibility property depends on this flag, so its change is announced as
                // well.
                OnPropertyChanged("StartButtonVisible");
            }
        }

        /// <summary>
        /// Collapsed while a run is active, because OnStart clears StartEnabled until completion.
        /// </summary>
        public Visibility StartButtonVisible
        {
            get
            {
                if (this._bStartEnabled)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        
        public Boolean StopEnabled
        {
            get { return this._bStopEnabled; }
            set
            {
                this._bStopEnabled = value;
                OnPropertyChanged("StopEnabled");
                OnPropertyChanged("StopButtonVisible");
            }
        }
        public Visibility StopButtonVisible
        {
            get
            {
                if (this._bStopEnabled)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }
        
        public Boolean ButtonsEnabled
        {
            get { return this._bButonsEnabled; }
            set 
            { 
                this._bButonsEnabled = value;
                OnPropertyChanged("ButtonsEnabled");
            }
        }
        

        public Boolean? ErrorFound
        {
            get { return this._bErrorFound; }
            set
            {
                this._bErrorFound = value;
                this.OnPropertyChanged("ErrorFound");
                // StatusColor is computed from this flag, so it is refreshed with it.
                OnPropertyChanged("StatusColor");
            }
        }

        public String StatusMessage
        {
            get { return this._sStatusMessage; }
            set 
            { 
                this._sStatusMessage = value;
                this.OnPropertyChanged("StatusMessage");
            }
        }

        /// <summary>
        /// A null flag gives the base brush, true gives the error brush and false gives the success
        /// brush.
        /// </summary>
        public Brush StatusColor
        {
            get
            {
                if(this._bErrorFound != null)
                {
                    if(true == this._bErrorFound)
                        return LayoutValues.WizardErrorBrush;
                    else
                        return LayoutValues.WizardSuccessBrush;
                }
                return this._baseBrush;
            }
        }

        public ObservableCollection<WizardResults> Results
        {
            get{ return this._results; }
            set{
                this._results = value;
                this.OnPropertyChanged("Results");
            }
        }

        public Visibility ResultsVisible
        {
            get { return this._resultsVisible; }
            set
            {
                this._resultsVisible = value;
                this.OnPropertyChanged("ResultsVisible");
            }
        }
        public Int16 TorqueUsed
        {
            get
            {
                return _i16TorqueUsed;
            }
            set
            {
                // Clamps negative values: -1 is stored as 0, and 80 stays 80.
                _i16TorqueUsed = value;
                if (_i16TorqueUsed < 0)
                    _i16TorqueUsed = 0;

                this.OnPropertyChanged("TorqueUsed");
            }
        }

        public ICommand    StartCommand { get; private set; }
        /// <summary>
        /// Swaps Start for Stop and hides stale results, then starts the worker only if it is idle,
        /// so repeated clicks during a run do nothing more.
        /// </summary>
        public void OnStart(Object arg)
        {
            this.StartEnabled   = false;
            this.StopEnabled    = true;

            this.ResultsVisible = Visibility.Collapsed;

            if( false == this._bWorkerSwapMode.IsBusy)
            {
                this._bWorkerSwapMode.RunWorkerAsync();
            }
        }

        public ICommand    StopCommand { get; private set; }
        /// <summary>
        /// Calls Stop on the same test instance the worker is running; an exception is shown
        /// through MCManagerClass.ShowError instead of propagating.
        /// </summary>
        public void OnStop(Object arg)
        {
            try
            {
                this._encoderPolarityTest.Stop();
            }
            catch (Exception e)
            {
                MCManagerClass.ShowError(e.Message);
            }
        }

        public ICommand OkCommand { get; private set; }
        /// <summary>
        /// Flags the results to be kept, then closes; OnClose acts on the flag.
        /// </summary>
        public void OnOk(Object arg)
        {
            this._bApplyValues = true;
            this.Window.Close();
        }

        public ICommand CancelCommand { get; private set; }
        /// <summary>
        /// Flags the results to be discarded, then closes the window.
        /// </summary>
        public void OnCancel(Object arg)
        {
            this._bApplyValues = false;
            this.Window.Close();
        }

        /// <summary>
        /// Stores a collection under the key on every call: it creates an empty list if none
        /// exists, or clears the existing one when Cancel was used. For example, Ok after a good
        /// run saves one swap-mode row, and Cancel saves an empty list.
        /// </summary>
        public void OnClose()
        {
            if(this._results == null)
            {
                this._results = new ObservableCollection<WizardResults>();
            }
            else if (false == this._bApplyValues)
            {
                this._results.Clear();
            }

            this._myMC.ConfigSaver.addSavedObject("DigEncoderWizardResult", this._results);
        }

        /// <summary>
        /// Executes on the worker thread while Run blocks for the test's duration. An exception
        /// from configuring or running the test is caught, flagged as an error, and clears
        /// _bEnable.
        /// </summary>
        private void WorkerDoWork(Object sender, DoWorkEventArgs e)
        {
            try
            {
                // Pushes the torque currently shown in the view to the test right before it runs.
                this._encoderPolarityTest.TargetTorque = TorqueUsed;

                this._encoderPolarityTest.Run();

                // Success is reported before the result rows are built.
                UpdateStatusMessage(false, "Test finished successfully!");

                // Builds the bound result collection on the UI thread; Invoke blocks the worker
                // until this step finishes.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                        new Action
                                                            (
                                                                delegate()
                                                                {
                                                                    // Drops the previous run's row so that only the
                                                                    // latest result is listed.
                                                                    if (this._results == null)
                                                                    {
                                                                        this._results = new ObservableCollection<WizardResults>();
                                                                    }
                                                                    else
                                                                    {
                                                                        this._results.Clear();
                                                                    }

                                                                    List<tProposedObjectManaged> dataCollection = this._encoderPolarityTest.ProposedObjects;

                                                                    // A row is produced only for exactly one proposed
                                                                    // object; otherwise the list stays empty and
                                                                    // _bEnable is left unchanged.
                                                                    if (dataCollection.Count == 1)
                                                                    {
                                                                        // Finds the affected object on the controller by its
                                                                        // index and subindex, given as decimal strings, to
                                                                        // read its current synchronized value.
                                                                        MCObject obj = this._myMC.getObjectByIndex(dataCollection[0].u32ObjectIndex.ToString(), dataCollection[0].u8ObjectSubindex.ToString());
                                                                        Byte swapMode = DataConverter.getNumericValueU8(obj.SyncValue);
                                                                        // The proposed value is a 64-bit integer, narrowed
                                                                        // to a byte for the swap-mode text.
                                                                        Byte newValue = (Byte)dataCollection[0].i64ObjectValue;
                                                                        // Adds one row with the current and proposed
                                                                        // swap-mode texts and the object's name; for
                                                                        // example, current 1 and proposed 0 read Inverted
                                                                        // and Standard.
                                                                        this._results.Add(new WizardResults(this.getSwapModeString(swapMode), this.getSwapModeString(newValue), obj.Name));
                                                                        this._bEnable = true;
                                                                    }
                                                                }
                                                            )
                                                    );
            }
            catch(Exception ex)
            {
                this._bEnable = false;
                UpdateStatusMessage(true, ex.Message);
            }
        }

        /// <summary>
        /// Runs after WorkerDoWork ends, on success or failure. On the UI thread it hides Stop,
        /// shows Start, re-enables the buttons and shows results only when _bEnable is set.
        /// </summary>
        private void WorkerWorkCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, 
                                                new Action
                                                    (
                                                        delegate()
                                                        {
                                                            this.StopEnabled    = false;
                                                            this.StartEnabled   = true;

                                                            EnableButtons(true);

                                                            if (this._bEnable)
                                                            {
                                                                this.ShowResults();
                                                            }
                                                        }
                                                    )
                                                );
        }

        /// <summary>
        /// Setting ErrorFound first also updates StatusColor, and the message is formatted by
        /// ErrorManager before it is shown.
        /// </summary>
        private void UpdateStatusMessage(Boolean? bErrorFound, String msg)
        {
            this.ErrorFound = bErrorFound;
            this.StatusMessage = ErrorManager.GetFormattedErrorMessage(msg);
        }

        private void EnableButtons(Boolean bButtonsEnabled)
        {
            this.ButtonsEnabled = bButtonsEnabled;
        }

        private Byte getSwapModeByte(String sSwapMode)
        {
            if (sSwapMode == "Standard")
                return 0;
            else if (sSwapMode == "Inverted")
                return 1;
            else
                return 1;
        }

        /// <summary>
        /// Maps 0 to Standard and 1 to Inverted; any other byte is shown with its number, so 3
        /// gives "Invalid value: 3".
        /// </summary>
        private String getSwapModeString(Byte swap_mode)
        {
            if (swap_mode == 0)
                return "Standard";
            else if (swap_mode == 1)
                return "Inverted";
            else
                return "Invalid value: " + swap_mode;
        }

        /// <summary>
        /// Raises Results explicitly because the collection may have been replaced through the
        /// field in WorkerDoWork without notification.
        /// </summary>
        private void ShowResults()
        {
            this.ResultsVisible = Visibility.Visible;
            OnPropertyChanged("Results");
        }
    }
}
