/*
 * Runs a digital-halls feedback polarity test on the current online motion controller and shows
 * the current and proposed polarity as a wizard result. The constructor takes the node's
 * FeedbackPolarityTest, switches it to digital halls and wires the commands. Start launches a
 * BackgroundWorker that sets the torque, runs the test and, on the UI dispatcher, rebuilds the
 * result list from the test's proposed objects. The completion handler restores the buttons and
 * reveals results only when a row was produced. Ok or Cancel closes the window, and OnClose then
 * saves the kept or emptied result list into the controller's config saver.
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
    /// The hosting code must assign Window before Ok or Cancel run, because both call Window.Close
    /// on it.
    /// </summary>
    public class CheckDigitalHallsViewModel : ViewModelBase
    {
        /// <summary>
        /// Display strings returned by getPolarityFromValue for raw polarity values 0 and 1.
        /// </summary>
        private const string   sCPolarityStandard   = "Standard";
        private const string   sCPolarityInverted   = "Inverted";

        private const uint TEST_STATUS_FACILITY_MASK = 0xFFu << 28;
        private const uint FACILITY_GENERIC_TEST_STATUS = 0x1 << 28;
        private const uint TEST_STATUS_PREPARING = FACILITY_GENERIC_TEST_STATUS | 0x1;
        private const uint FACILITY_SINCOS_CALIBRATION_TEST_STATUS = 0x2 << 28;
        private const uint SINCOS_CALIBRATION_TEST_STATUS_COLLECTING_SENSOR_DATA = FACILITY_SINCOS_CALIBRATION_TEST_STATUS | 0x1;

        private readonly IRegionManager _regionManager;
        private MCManagerClass          _mcManager;
        private MotionController        _myMC;
        
        /// <summary>
        /// Torque copied to the test as TargetTorque when a run starts; the TorqueUsed setter keeps
        /// it at zero or above.
        /// </summary>
        private Int16                   _i16TorqueUsed;
        private Boolean                 _bStartEnabled;
        private Boolean                 _bStopEnabled;
        private Boolean                 _bButonsEnabled;
        /// <summary>
        /// Tri-state outcome: null before any run, false after a successful run, true after an
        /// exception; StatusColor is computed from it.
        /// </summary>
        private Boolean?                _bErrorFound;
        private String                  _sStatusMessage;
        private SolidColorBrush         _baseBrush;
        /// <summary>
        /// Holds at most one row, built on the UI thread in WorkerDoWork; stays null until a run
        /// reaches the result step or OnClose runs.
        /// </summary>
        private ObservableCollection<WizardResults> _results;
        private Visibility              _resultsVisible;

        private BackgroundWorker        _bWorkerCheckDigitalHalls;
        private RadWindow               _window;
        /// <summary>
        /// Set true when a run yields exactly one proposed object and false when the run throws;
        /// WorkerWorkCompleted reads it to decide whether to show results.
        /// </summary>
        private Boolean                 _bEnable;                
        private FeedbackPolarityTest    _digitalHallsTest;
        /// <summary>
        /// True only after Ok; OnClose uses it to decide whether the collected results are kept or
        /// cleared before saving.
        /// </summary>
        private Boolean                 _bApplyValues;

        public RadWindow Window
        {
            get { return _window; }
            set { _window = value; }
        }

        /// <summary>
        /// Needs an online controller whose name matches the current drive. The test object comes
        /// from the node on the device's first channel, and the worker later configures and runs
        /// this same instance.
        /// </summary>
        public CheckDigitalHallsViewModel()
        {
            this._regionManager         = ServiceLocator.Current.GetInstance<IRegionManager>();
            this._mcManager             = MCManagerClass.Instance;
            this._myMC                  = this._mcManager.getOnlineMCByName( this._mcManager.CurrentDriveInfo.Name );

            this._myMC.WizardWindowOpen = true;

            this._digitalHallsTest      = _myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID( _myMC.OnlineInfo.NodeID ).FeedbackPolarityTest;

            // Selects digital halls as the feedback under test before the default target torque is
            // read below.
            this._digitalHallsTest.SetFeedback(EFeedbacksManaged.DigitalHalls);

            this.ResultsVisible = Visibility.Collapsed;
            this._baseBrush     = (SolidColorBrush)new BrushConverter().ConvertFrom("#575859");
            this.ErrorFound     = null;
            this.StatusMessage  = "";
            this.StartEnabled   = true;
            this.StopEnabled    = false;
            this.ButtonsEnabled = true;
            // Seeds the torque from the test's current TargetTorque through the setter, so a
            // negative value is shown as 0.
            this.TorqueUsed     = this._digitalHallsTest.TargetTorque;
            
            this._bWorkerCheckDigitalHalls                      = new BackgroundWorker();
            this._bWorkerCheckDigitalHalls.DoWork               += new DoWorkEventHandler(WorkerDoWork);
            this._bWorkerCheckDigitalHalls.WorkerSupportsCancellation = true;
            this._bWorkerCheckDigitalHalls.RunWorkerCompleted      += new RunWorkerCompletedEventHandler(WorkerWorkCompleted);

            this.StartTimerCommand          = new DelegateCommand<object>(this.OnStartTimer);
            this.StopCommand                = new DelegateCommand<object>(this.OnStop);
            this.OkCommand                  = new DelegateCommand<object>(this.OnOk);
            this.CancelCommand              = new DelegateCommand<object>(this.OnCancel);
            // Routes the controller's wizard-close request to Cancel, so closing from there
            // behaves like the Cancel button.
            this._myMC.WizardCloseCommand   = this.CancelCommand;
        }

        public Int16 TorqueUsed
        {
            get { return _i16TorqueUsed; }
            // Negative input is clamped: setting -20 stores 0, while 150 is stored unchanged.
            set 
            {
                _i16TorqueUsed = value;
                if(_i16TorqueUsed < 0)
                    _i16TorqueUsed = 0;

                this.OnPropertyChanged("TorqueUsed");
            }
        }
        
        public Boolean StartEnabled
        {
            get { return this._bStartEnabled; }
            set 
            { 
                this._bStartEnabled = value;
                OnPropertyChanged("StartEnabled");
                // The button's visibility is derived from the same flag, so its change is raised
                // here too.
                OnPropertyChanged("StartButtonVisible");
            }
        }

        /// <summary>
        /// Collapses the Start button while a run is in progress, since OnStartTimer clears
        /// StartEnabled until the worker completes.
        /// </summary>
        public Visibility StartButtonVisible
        {
            get
            {
                if ( this._bStartEnabled)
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
        

        /// <summary>
        /// Also raises StatusColor, because that brush is computed from this flag.
        /// </summary>
        public Boolean? ErrorFound
        {
            get { return this._bErrorFound; }
            set
            {
                this._bErrorFound   = value;
                this.OnPropertyChanged("ErrorFound");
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
        /// null gives the base brush, true the wizard error brush and false the success brush.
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

        public ICommand    StartTimerCommand { get; private set; }
        /// <summary>
        /// Disables Start, enables Stop and hides old results before launching the worker. The
        /// IsBusy check stops a second request from starting another run while one is active.
        /// </summary>
        public void OnStartTimer(Object arg)
        {
            this.StartEnabled   = false;
            this.StopEnabled    = true;

            this.ResultsVisible = Visibility.Collapsed;

            if( false == this._bWorkerCheckDigitalHalls.IsBusy)
            {
                this._bWorkerCheckDigitalHalls.RunWorkerAsync();
            }
        }

        public ICommand    StopCommand { get; private set; }
        /// <summary>
        /// Looks up the node's FeedbackPolarityTest again through the first channel and calls Stop
        /// on it. An exception is shown in an error dialog instead of propagating.
        /// </summary>
        public void OnStop(Object arg)
        {
            try
            {
                this._myMC.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_myMC.OnlineInfo.NodeID).FeedbackPolarityTest.Stop();
            }
            catch (Exception e)
            {
                MCManagerClass.ShowError("Error", e.Message);
            }
        }

        public ICommand OkCommand { get; private set; }
        /// <summary>
        /// Marks the results to be kept before closing; OnClose reads the flag.
        /// </summary>
        public void OnOk(Object arg)
        {
            this._bApplyValues = true;
            this.Window.Close();
        }

        public ICommand CancelCommand { get; private set; }
        /// <summary>
        /// Marks the results to be discarded before closing the window.
        /// </summary>
        public void OnCancel(Object arg)
        {
            this._bApplyValues = false;
            this.Window.Close();
        }

        /// <summary>
        /// Always stores a collection under the key: a missing one is replaced by an empty list,
        /// and after Cancel an existing list is cleared. Example: Ok after a successful run saves
        /// the single polarity row; Cancel after the same run saves an empty list.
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

            this._myMC.ConfigSaver.addSavedObject("DigHallsWizardResult", this._results);
        }

        /// <summary>
        /// Runs on the worker thread, and Run blocks until the test ends. An exception from
        /// configuring or running the test lands in the catch, which reports an error and clears
        /// _bEnable.
        /// </summary>
        private void WorkerDoWork(Object sender, DoWorkEventArgs e)
        {
            try
            {
                // Copies the torque from the view just before Run, so edits made after
                // construction take effect.
                this._digitalHallsTest.TargetTorque = this.TorqueUsed;

                this._digitalHallsTest.Run();

                // Reports success before the result rows are built.
                UpdateStatusMessage(false, "Test finished successfully!");

                // The result collection is bound to the view, so it is rebuilt on the UI thread.
                // Invoke waits for that step before the worker continues.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                        new Action
                                                            (
                                                                delegate()
                                                                {
                                                                    // Removes the previous run's row so that only the
                                                                    // latest result remains.
                                                                    if (this._results == null)
                                                                    {
                                                                        this._results = new ObservableCollection<WizardResults>();
                                                                    }
                                                                    else
                                                                    {
                                                                        this._results.Clear();
                                                                    }

                                                                    List<tProposedObjectManaged> dataCollection = this._digitalHallsTest.ProposedObjects;
                                                                    // Only a single proposed object produces a row. With
                                                                    // zero or several objects the list stays empty and
                                                                    // _bEnable keeps its earlier value.
                                                                    if (dataCollection.Count == 1)
                                                                    {
                                                                        // Looks up the proposed object on the controller by
                                                                        // index and subindex, both passed as decimal
                                                                        // strings, to read its current synchronized value.
                                                                        MCObject obj        = this._myMC.getObjectByIndex(dataCollection[0].u32ObjectIndex.ToString(), dataCollection[0].u8ObjectSubindex.ToString());
                                                                        Byte     dh_polarity= DataConverter.getNumericValueU8(obj.SyncValue);
                                                                        // The proposed value arrives as a 64-bit integer and
                                                                        // is narrowed to a byte for the polarity mapping.
                                                                        Byte     newValue   = (Byte) dataCollection[0].i64ObjectValue;
                                                                        // The row holds the current polarity text, the
                                                                        // proposed polarity text and the object's name; for
                                                                        // example, current 0 and proposed 1 give Standard
                                                                        // and Inverted.
                                                                        this._results.Add(new WizardResults(this.getPolarityFromValue(dh_polarity), this.getPolarityFromValue(newValue), obj.Name));
                                                                        this._bEnable = true;
                                                                    }
                                                                }
                                                            )
                                                    );
            }
            catch (Exception ex)
            {
                this._bEnable = false;
                UpdateStatusMessage(true, ex.Message);
            }
        }

        /// <summary>
        /// Maps 0 to Standard and 1 to Inverted; any other value gives an empty string.
        /// </summary>
        private String getPolarityFromValue(Byte dh_polarity)
        {
            switch (dh_polarity)
            {
                case 0:
                    return sCPolarityStandard;
                case 1:
                    return sCPolarityInverted;
                default:
                    return "";
            }

        }

        private String getOffsetFromValue(Byte value)
        {
            while (value > 6)
                value -= 6;
            return ((value * 60) + "º");
        }

        /// <summary>
        /// Raised after WorkerDoWork returns, whether it succeeded or failed. Restores Start, hides
        /// Stop and re-enables the buttons on the UI thread, and shows results only if _bEnable is
        /// set.
        /// </summary>
        private void WorkerWorkCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                new Action
                                                    (
                                                        delegate()
                                                        {
                                                            this.StopEnabled = false;
                                                            this.StartEnabled = true;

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
        /// Sets ErrorFound first, which also raises StatusColor, then passes the message through
        /// ErrorManager's formatter before display.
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

        /// <summary>
        /// Raises Results explicitly because WorkerDoWork may have created the collection through
        /// the field, bypassing the setter's notification.
        /// </summary>
        private void ShowResults()
        {
            this.ResultsVisible = Visibility.Visible;
            OnPropertyChanged("Results");
        }
    }
}
