/*
 * Wizard step that finds the polarity of a digital encoder by running a test on the drive that
 * makes the motor move. The user first runs OnInitialDetectPolarity, which writes the
 * DigitalEncoder settings and enables Start. OnDetectPolarity then launches a BackgroundWorker,
 * and WorkerDoWork runs the blocking test and builds a row comparing the current swap mode with
 * the one the test proposes. WorkerWorkCompleted either copies that proposal into Polarity or,
 * after a failure, reruns the test at a percentage raised by 20 until it reaches 100. The worker
 * and the completion handler communicate through _bEnable, _u8CurrentUsed and the
 * "DigEncoderWizardResult" entry in ConfigSaver, while OnCancel stops a running test.
 */
using MCManager.Models;
using MCSettings.Models;
using MCLIB_NET;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;


namespace MCManager.ViewModels.ConfigurationWizard
{
    public class ConfigurationWizardDigitalEncoderViewModel : ViewModelBase
    {

        /// <summary>
        /// Raised with null event args whenever Polarity, RotaryResolution or LinearResolution is
        /// set.
        /// </summary>
        public event EventHandler FieldsChanged;

        private MotionController _motionController;

        /// <summary>
        /// Passed to SetRatedVoltagePercentageUsed right before each run; a new detection starts at
        /// 60 and each automatic retry adds 20.
        /// </summary>
        private byte _u8CurrentUsed;

        /// <summary>
        /// The top four bits of a test status hold a facility; generic test statuses use facility
        /// 1, so TEST_STATUS_RUNNING is 0x10000002 and TEST_STATUS_PREPARING is 0x10000001.
        /// </summary>
        private const uint TEST_STATUS_FACILITY_MASK = (0xFu << 28);
        private const uint FACILITY_GENERIC_TEST_STATUS = (1 << 28);
        private const uint TEST_STATUS_PREPARING = (FACILITY_GENERIC_TEST_STATUS | 1);
        private const uint TEST_STATUS_RUNNING = (FACILITY_GENERIC_TEST_STATUS | 2);

        private bool _isRotary;
        public bool IsRotary { get { return _isRotary; } set { _isRotary = value; OnPropertyChanged("IsRotary"); } }




        public String Polarity { get { return _polarity; } set { _polarity = value; OnPropertyChanged("Polarity"); if (FieldsChanged != null) { FieldsChanged(this, null); } } }

        public Byte CurrentUsed { get { return _u8CurrentUsed; } set { _u8CurrentUsed = value; if (_u8CurrentUsed < 0) _u8CurrentUsed = 0; OnPropertyChanged("CurrentUsed"); } }

        /// <summary>
        /// Has no backing field: reads and writes go straight to the test object, and a setter
        /// error is swallowed so the change notification still fires.
        /// </summary>
        public UInt32 MaxTestTime
        {
            get
            {
                return _encoderPolarityTest.GetTestDuration();
            }
            set
            {
                try
                {
                    _encoderPolarityTest.SetTestDuration(value);
                }
                catch
                {
                    //ignored
                }

                OnPropertyChanged("MaxTestTime");
            }
        }
        private Boolean _bStartEnabled;
        /// <summary>
        /// Also notifies StartButtonVisible so bindings on that derived name refresh together with
        /// this one.
        /// </summary>
        public Boolean StartEnabled{ get { return _bStartEnabled; } set { _bStartEnabled = value; OnPropertyChanged("StartEnabled"); OnPropertyChanged("StartButtonVisible"); } }

        private Boolean _bStopEnabled;
        public Boolean StopEnabled { get { return _bStopEnabled; } set { _bStopEnabled = value; OnPropertyChanged("StopEnabled"); OnPropertyChanged("StopButtonVisible"); } }

        private Boolean _bInitialAutoConfigureEnabled;
        public Boolean InitialAutoConfigureEnabled { get { return _bInitialAutoConfigureEnabled; } set { _bInitialAutoConfigureEnabled = value; OnPropertyChanged("InitialAutoConfigureEnabled"); } }

        private Boolean _bButonsEnabled;
        public Boolean ButtonsEnabled { get { return _bButonsEnabled; } set { _bButonsEnabled = value; OnPropertyChanged("ButtonsEnabled"); } }
        private Boolean? _bErrorFound;
        /// <summary>
        /// Null means no outcome yet or still in progress, true means error and false means
        /// success; StatusColor is notified as well because it depends on this value.
        /// </summary>
        public Boolean? ErrorFound { get { return _bErrorFound; } set { _bErrorFound = value; OnPropertyChanged("ErrorFound"); OnPropertyChanged("StatusColor"); } }

        private String _sStatusMessage;
        public String StatusMessage { get { return _sStatusMessage; } set { _sStatusMessage = value; OnPropertyChanged("StatusMessage"); } }

        private decimal _rotaryResolution;
        private decimal _linearResolution;

        public decimal RotaryResolution { get { return _rotaryResolution; } set { _rotaryResolution = value; OnPropertyChanged("RotaryResolution"); if (FieldsChanged != null) { FieldsChanged(this, null); } } }
        public decimal LinearResolution { get { return _linearResolution; } set { _linearResolution = value; OnPropertyChanged("LinearResolution"); if (FieldsChanged != null) { FieldsChanged(this, null); } } }

        private ObservableCollection<WizardResults> _results;
        public ObservableCollection<WizardResults> Results { get { return _results; } set { _results = value; OnPropertyChanged("Results"); } }
        /// <summary>
        /// Runs the blocking test off the UI thread; its completion handler drives the retry loop.
        /// </summary>
        private BackgroundWorker _bWorkerSwapMode;
        /// <summary>
        /// Set to true by the worker when exactly one proposed object produced a result row and to
        /// false when the run throws; WorkerWorkCompleted reads it to choose between the success
        /// path and the retry path.
        /// </summary>
        private Boolean _bEnable;
        //Polarity Detection
        private String _polarity = "";

        private EncoderPolarityTest _encoderPolarityTest;
        
        private Brush _infoTextForeground;
        public Brush InfoTextForeground { get { return _infoTextForeground; } set { _infoTextForeground = value; OnPropertyChanged("InfoTextForeground"); } }
        private String _infoText;
        public String InfoText { get { return _infoText; } set { _infoText = value; OnPropertyChanged("InfoText"); } }

        private Boolean _isConfiguringDigitalHalls;
        public Boolean IsConfiguringDigitalHalls { get { return _isConfiguringDigitalHalls; } set { _isConfiguringDigitalHalls = value; OnPropertyChanged("IsConfiguringDigitalHalls"); } }

        private bool _bCancelled;
        public Boolean Cancelled { get { return _bCancelled; } set { _bCancelled = value; OnPropertyChanged("Cancelled"); } }

        private Boolean _bDriveSetupDone;
        public Boolean DriveSetupDone { get { return _bDriveSetupDone; } set { _bDriveSetupDone = value; OnPropertyChanged("DriveSetupDone"); } }

        public ICommand DetectPolarityCommand { get; private set; }
        /// <summary>
        /// Resets Cancelled and the percentage to 60, swaps the Start and Stop states, then starts
        /// the worker; if the worker is already busy, the click changes only the UI state.
        /// </summary>
        public void OnDetectPolarity(object arg)
        {
            try
            {
                StartEnabled = false;
                StopEnabled = true;

                Cancelled = false;
                CurrentUsed = 60;
                InfoText = "Running encoder polarity detection. Please wait.";
                InfoTextForeground = LayoutValues.WizardWarningBrush;
                IsConfiguringDigitalHalls = true;
                if (!_bWorkerSwapMode.IsBusy) { _bWorkerSwapMode.RunWorkerAsync(); }

            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Error running wizard: " + ex.Message);
            }
        }


        public ICommand InitialDetectPolarityCommand { get; private set; }
        /// <summary>
        /// The constructor leaves Start disabled, so this step must run first: it writes the
        /// DigitalEncoder category to the device and refreshes the dictionary, then enables Start.
        /// </summary>
        public void OnInitialDetectPolarity(object arg)
        {
            CategoryHelper.WriteParametersOfCategory(Category.DigitalEncoder, _motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.DigitalEncoder, _motionController, true));
            CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.DigitalEncoder, _motionController);
            InfoText = "\uF071  Motor will start moving to detect encoder polarity.";
            InfoTextForeground = LayoutValues.WizardWarningBrush;
            InitialAutoConfigureEnabled = false;

            StartEnabled = true;
            StopEnabled = false;
        }

        public ICommand CancelCommand { get; private set; }
        /// <summary>
        /// Cancelled is set before Stop so that, when the blocked Run returns and the worker
        /// completes, WorkerWorkCompleted takes the cancelled branch and neither shows results nor
        /// retries.
        /// </summary>
        public void OnCancel(object arg)
        {
            IsConfiguringDigitalHalls = false;
            Cancelled = true;
            InfoTextForeground = LayoutValues.WizardWarningBrush;
            InfoText = "\uF071  Motor will start moving to detect encoder polarity.";


            StartEnabled = true;
            StopEnabled = false;
            
                // Runs on the UI thread while Run is blocking the worker thread; errors from Stop
                // are shown to the user instead of being thrown.
                try
            {
                (_encoderPolarityTest as ITest).Stop();
            }
            catch (Exception ex)
            {
              MCManagerClass.ShowError(ex.Message);
            }
        }

        public ConfigurationWizardDigitalEncoderViewModel(MotionController motionController, Boolean DriveSetupDone)
        {
            _motionController = motionController;
            _bDriveSetupDone = DriveSetupDone;

            if (_bDriveSetupDone == false)
            {
                LinearResolution = 0;
                RotaryResolution = 0;
            }
            else
            {
                // Example: a total resolution of 4000 with MotorRevolution 1 gives 4000 / (4 × 1)
                // = 1000; a MotorRevolution of 0 makes the decimal division throw
                // DivideByZeroException.
                RotaryResolution = _motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution/((decimal)4.0*(_motionController.ConfigHelper.SensorsSettings.MotorRevolution));
                LinearResolution = SettingsSensors.GetLinearResolutionFromEncoderResolution(motionController, RotaryResolution);

            }
       
            // Takes the test object from the node on the first channel that matches the
            // controller's NodeID; getParameters depends on it being set first.
            _encoderPolarityTest = _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).EncoderPolarityTest;
            getParameters();

            ErrorFound = null;
            StatusMessage = "Not started";

            InitialAutoConfigureEnabled = true;
            StartEnabled = false;
            StopEnabled = false;
            ButtonsEnabled = true;

            _bWorkerSwapMode = new BackgroundWorker();
            _bWorkerSwapMode.DoWork += this.WorkerDoWork;
            _bWorkerSwapMode.WorkerSupportsCancellation = true;
            _bWorkerSwapMode.RunWorkerCompleted += this.WorkerWorkCompleted;

            DetectPolarityCommand = new DelegateCommand<object>(OnDetectPolarity);
            CancelCommand = new DelegateCommand<object>(OnCancel);
            InitialDetectPolarityCommand = new DelegateCommand<object>(OnInitialDetectPolarity);
            // These are assigned to the fields directly, so no notification fires; _u8CurrentUsed
            // becomes 60 here, replacing the 25 set by getParameters.
            _infoText = "";
            _infoTextForeground = LayoutValues.WizardWarningBrush;
            _u8CurrentUsed = 60;
            _isConfiguringDigitalHalls = false;

            _bCancelled = false;
        }

        /// <summary>
        /// Sets CurrentUsed to 25 and reads the duration from the device; assigning it to
        /// MaxTestTime writes it back through SetTestDuration and raises the notification.
        /// </summary>
        private void getParameters()
        {
            try
            {
                CurrentUsed = 25;
                MaxTestTime = _encoderPolarityTest.GetTestDuration();

            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError(ex.Message);
            }

        }

        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                (_encoderPolarityTest as ITest).AttachTestStatusEventHandler((u32NewTestStatus) =>
                {
                    // Called by the test while it runs; any status other than preparing or running
                    // is shown as an error reading "Unknown test state".
                    switch (u32NewTestStatus)
                    {
                        case TEST_STATUS_PREPARING:
                            updateStatusMessage(null, "Preparing test ...");
                            break;

                        case TEST_STATUS_RUNNING:
                            updateStatusMessage(null, "Collecting data from motor movements ...");
                            break;

                        default:
                            updateStatusMessage(true, "Unknown test state");
                            break;
                    }

                });

                // The percentage and duration are applied just before Run, which blocks until the
                // test finishes or is stopped.
                _encoderPolarityTest.SetRatedVoltagePercentageUsed(_u8CurrentUsed);
                _encoderPolarityTest.SetTestDuration(MaxTestTime);

                (_encoderPolarityTest as ITest).Run();

                // Reached only when Run returned without throwing.
                updateStatusMessage(false, "Test finished successfully!");

                // The result collection is bound to the view, so it is built on the dispatcher
                // thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // The first run creates the collection through the property so the view is
                    // notified; later runs clear the existing collection in place.
                    if (_results == null)
                    {
                        Results = new ObservableCollection<WizardResults>();
                    }
                    else
                    {
                        _results.Clear();
                    }

                    List<tProposedObjectManaged> encoderPoleSwapObjects = (_encoderPolarityTest as IObjectsTest).ProposedObjects; 

                    // Only a single proposed object produces a row; zero or several leave _results
                    // empty and do not change _bEnable.
                    if (encoderPoleSwapObjects.Count == 1) 
                    {
                        // The device object is looked up by index and subindex given as decimal
                        // strings.
                        MCObject EncoderPoleSwapObject = _motionController.getObjectByIndex(encoderPoleSwapObjects[0].u32ObjectIndex.ToString(), encoderPoleSwapObjects[0].u8ObjectSubindex.ToString());

                        var EncoderPoleSwapObjectCurrentValue = DataConverter.getNumericValueU8(EncoderPoleSwapObject.SyncValue);//parameter current value
                        // The proposed 64-bit value is cast to a byte for the swap-mode mapping.
                        var EncoderPoleSwapObjectValueChangeTo = (Byte)(encoderPoleSwapObjects[0].i64ObjectValue);//Value to change



                        var currentResult = new WizardResults(
                            getSwapModeString(EncoderPoleSwapObjectCurrentValue),
                            getSwapModeString(EncoderPoleSwapObjectValueChangeTo),
                            EncoderPoleSwapObject.Name
                            );
                        _results.Add(currentResult);
                        _bEnable = true;
                    }
                    // Stored under this key so that WorkerWorkCompleted can read the rows back.
                    _motionController.ConfigSaver.addSavedObject("DigEncoderWizardResult", _results);

                }));
            }
            catch (Exception ex)
            {
                // Any exception, including one from a stopped test, sends the completion handler
                // to the retry or failure path, and the message is flagged as an error.
                _bEnable = false;
                updateStatusMessage(true, ex.Message);
            }

        }

        /// <summary>
        /// Runs once per worker run and resets the Start and Stop states before branching on
        /// Cancelled and then on _bEnable.
        /// </summary>
        private void WorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
               
                StopEnabled = false;
                StartEnabled = true;

                EnableButtons(true);

                if (Cancelled)
                {
                    Console.WriteLine("Cancelled");
                }
                else
                {
                    if (_bEnable)
                    {
                      

                        ShowResults();
                        Console.WriteLine("It's OK!");
                        IsConfiguringDigitalHalls = false;

                        var AutoConfigureResults = (ObservableCollection<WizardResults>)_motionController.ConfigSaver.getSavedObject("DigEncoderWizardResult");

                        // Polarity comes from the first row's SuggestedValue, for example
                        // "Inverted", and setting it also raises FieldsChanged.
                        if (AutoConfigureResults != null && AutoConfigureResults.Count > 0) 
                        {
                            Polarity = AutoConfigureResults.ElementAt(0).SuggestedValue;
                            InfoTextForeground = LayoutValues.WizardCorporativeBrush;
                            InfoText = "\uF00C  Polarity detection finished succesfully.";
                        }

                        
                    }
                    else
                    {
                        Console.WriteLine("ERRROOOORRRR");
                        // Trace: a detection starts at 60, a failure reruns at 80, another failure
                        // reruns at 100, and a failure at 100 falls through to the error branch,
                        // giving three attempts in all.
                        if (_u8CurrentUsed < 100)
                        {
                            _u8CurrentUsed += 20;

                            InfoTextForeground = LayoutValues.WizardWarningBrush;
                            // The worker is idle by the time this handler runs, so the rerun
                            // starts; it skips OnDetectPolarity, so Cancelled and the percentage
                            // are not reset.
                            InfoText = "Running Auto configuration. Applying " + _u8CurrentUsed.ToString() + "% current. Please wait.";  
                            if (!_bWorkerSwapMode.IsBusy) { _bWorkerSwapMode.RunWorkerAsync(); }
                            InitialAutoConfigureEnabled = false;

                            StartEnabled = false;
                            StopEnabled = true;
                        }
                        else
                        {
                            // Final failure: Start stays disabled and the initial step is enabled
                            // again, so the user has to repeat it before another detection.
                            InfoTextForeground = LayoutValues.WizardErrorBrush;
                            InfoText = "\uF00D  Ooops, something went wrong. Please check your motor and digital encoders wiring and try again.";
                            InitialAutoConfigureEnabled = true;
                            IsConfiguringDigitalHalls = false;

                            StopEnabled = false;
                            StartEnabled = false;
                            EnableButtons(true);
                        }
                    }

                }


            }));

        }

        /// <summary>
        /// Called from the worker thread and from the test status callback as well as from the UI;
        /// the message goes through ErrorManager formatting.
        /// </summary>
        private void updateStatusMessage(Boolean? bErrorFound, String msg)
        {
            ErrorFound = bErrorFound;
            StatusMessage = ErrorManager.GetFormattedErrorMessage(msg);
        }

        private void EnableButtons(Boolean bButtonsEnabled)
        {
            ButtonsEnabled = bButtonsEnabled;
        }

        /// <summary>
        /// Any string other than "Standard", including "Inverted" and unknown text, maps to 1.
        /// </summary>
        private Byte getSwapModeByte(String sSwapMode)
        {
            if (sSwapMode == "Standard")
            {
                return 0;
            }
            else if (sSwapMode == "Inverted")
            {
                return 1;
            }

            return 1;
        }

        /// <summary>
        /// Bytes other than 0 and 1 produce text such as "Invalid value: 2", which then appears in
        /// the result row.
        /// </summary>
        private String getSwapModeString(Byte swap_mode)
        {
            if (swap_mode == 0)
            {
                return "Standard";
            }
            else if (swap_mode == 1)
            {
                return "Inverted";

            }

            return "Invalid value: " + swap_mode;
        }

        private void ShowResults()
        {

        }

    }
}
