/*
 * Runs a drive-side digital halls auto-configuration test as a wizard step and turns its proposed
 * polarity and step offset into values the user can review. The commands run in a fixed order: the
 * initial command arms the step, the start command launches a BackgroundWorker that runs the test,
 * and the cancel command stops it. After the test, WorkerDoWork fills Results on the UI thread and
 * stores them in the controller's ConfigSaver. WorkerWorkCompleted reads them back and shows them.
 * If no usable proposal came back, it reruns the test with 20 percentage points more current, up
 * to 100.
 */
using MCLIB_NET;
using MCManager.Models;
using MCSettings.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class ConfigurationWizardDigitalHallsViewModel : ViewModelBase
    {
        /// <summary>
        /// Display texts for the two polarity values handled by getPolarityFromValue.
        /// </summary>
        private const string sCPolarityInverted = "Inverted";
        private const string sCPolarityStandard = "Standard";

        private const uint TEST_STATUS_FACILITY_MASK = 0xF0000000u;
        private const uint FACILITY_GENERIC_TEST_STATUS = 0x10000000u;
        /// <summary>
        /// The test status codes matched in WorkerDoWork are each a facility base plus one, so
        /// PREPARING is 0x10000001 and COLLECTING_SENSOR_DATA is 0x20000001.
        /// </summary>
        private const uint TEST_STATUS_PREPARING = FACILITY_GENERIC_TEST_STATUS + 1u;
        private const uint FACILITY_SINCOS_CALIBRATION_TEST_STATUS = 0x20000000u;
        private const uint SINCOS_CALIBRATION_TEST_STATUS_COLLECTING_SENSOR_DATA = FACILITY_SINCOS_CALIBRATION_TEST_STATUS + 1u;

        private string _polarity = "", _hallsStepOffset = "";
        private string _infoText = "";

        /// <summary>
        /// Percentage of rated voltage passed to the test. It starts at 60 and the retry path
        /// raises it in steps of 20.
        /// </summary>
        private byte _u8CurrentUsed = 60;

        /// <summary>
        /// Only one run can be active at a time. Both the start command and the retry path check
        /// IsBusy before calling RunWorkerAsync.
        /// </summary>
        private BackgroundWorker _bWorkerCheckDigitalHalls;

        private bool _bStartEnabled = false;
        private bool _bStopEnabled = false;
        private bool _bButonsEnabled = false;
        /// <summary>
        /// Set by OnCancel and cleared at each start. WorkerWorkCompleted checks it before anything
        /// else, so a cancelled run never triggers a retry.
        /// </summary>
        private bool _bCancelled = false;
        private bool _bInitialAutoConfigureEnabled = false;
        private bool _isConfiguringDigitalHalls = false;

        private ObservableCollection<WizardResults> _results;
        /// <summary>
        /// The success flag passed from WorkerDoWork to WorkerWorkCompleted. It is set true only
        /// when exactly two proposed objects came back, and set false when the run throws.
        /// </summary>
        private bool _bEnable;
        /// <summary>
        /// Test object for node NodeID on the first channel, resolved once in the constructor. The
        /// start and cancel commands look the node up again instead of using this field.
        /// </summary>
        private DigitalHallsTest _digitalHallsTest;
        private Brush _infoTextForeground = LayoutValues.WizardWarningBrush;
        private MotionController _motionController;

        public event EventHandler FieldsChanged;

        /// <summary>
        /// Needs an online controller. The node lookup dereferences OnlineInfo, the device instance
        /// and channel 0 without checks, so a missing link throws here.
        /// </summary>
        public ConfigurationWizardDigitalHallsViewModel(MotionController motionController) {
            _motionController = motionController;

            _polarity = "";
            _hallsStepOffset = "";

            InitialAutoConfigureCommand = new DelegateCommand<object>(OnInitialAutoConfigure);
            AutoConfigureCommand = new DelegateCommand<object>(OnAutoConfigure);
            CancelCommand = new DelegateCommand<object>(OnCancel);

            InitialAutoConfigureEnabled = true;
            StartEnabled = false;           
            StopEnabled = false;
            ButtonsEnabled = true;
            _bCancelled = false;

            _bWorkerCheckDigitalHalls = new BackgroundWorker();
            _bWorkerCheckDigitalHalls.DoWork += WorkerDoWork;
            _bWorkerCheckDigitalHalls.WorkerSupportsCancellation = true;
            _bWorkerCheckDigitalHalls.RunWorkerCompleted += WorkerWorkCompleted;

            // The first channel and the node with the controller's NodeID give the digital halls
            // test that the worker and MaxTestTime use.
            _digitalHallsTest = _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).DigitalHallsTest;

            _isConfiguringDigitalHalls = false;

            _infoText = "";
            _infoTextForeground = LayoutValues.WizardWarningBrush;
            _u8CurrentUsed = 60;
        }

        /// <summary>
        /// Unlike the other properties, setting Polarity also raises FieldsChanged, with null event
        /// arguments.
        /// </summary>
        public string Polarity {
            get { return _polarity; }
            set {
                _polarity = value;
                OnPropertyChanged("Polarity");

                if (FieldsChanged != null)
                    FieldsChanged.Invoke(this, null);
            } 
        }

        public string InfoText {
            get { return _infoText; }
            set {
                _infoText = value;
                OnPropertyChanged("InfoText");
            }
        }

        public bool IsConfiguringDigitalHalls {
            get { return _isConfiguringDigitalHalls; }
            set {
                _isConfiguringDigitalHalls = value;
                OnPropertyChanged("IsConfiguringDigitalHalls");
            }
        }

        public byte CurrentUsed {
            get { return _u8CurrentUsed; }
            set {
                _u8CurrentUsed = value;
                if (_u8CurrentUsed < 0)
                    _u8CurrentUsed = 0;
                OnPropertyChanged("CurrentUsed");
            }
        }

        public bool StartEnabled {
            get { return _bStartEnabled; } 
            set {
                _bStartEnabled = value;
                OnPropertyChanged("StartEnabled");
                OnPropertyChanged("StartButtonVisible");
            }
        }

        public bool InitialAutoConfigureEnabled {
            get { return _bInitialAutoConfigureEnabled; }
            set {
                _bInitialAutoConfigureEnabled = value;
                OnPropertyChanged("InitialAutoConfigureEnabled");
            }
        }

        /// <summary>
        /// Derived from the Start flag, so StartEnabled raises change notices for both names to
        /// keep the button's visibility in step with it.
        /// </summary>
        public Visibility StartButtonVisible {
            get {
                if (_bStartEnabled)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The getter asks the device on each read and caches nothing. If the setter fails, the
        /// error is swallowed but the change is still announced, so bindings read the device's
        /// current value again.
        /// </summary>
        public uint MaxTestTime {
            get {
                return _digitalHallsTest.GetTestDuration(); 
            }
            set {
                try {
                    _digitalHallsTest.SetTestDuration(value);
                }
                catch { }
                OnPropertyChanged("MaxTestTime");
            }
        }

        public bool StopEnabled {
            get { return _bStopEnabled; }
            set {
                _bStopEnabled = value;
                OnPropertyChanged("StopEnabled");
                OnPropertyChanged("StopButtonVisible");
            }
        }

        public bool ButtonsEnabled {
            get { return _bButonsEnabled; }
            set {
                _bButonsEnabled = value;
                OnPropertyChanged("ButtonsEnabled");
            }
        }

        public Brush InfoTextForeground {
            get { return _infoTextForeground; }
            set {   
                _infoTextForeground = value;
                OnPropertyChanged("InfoTextForeground");
            }
        }

        public ObservableCollection<WizardResults> Results {
            get { return _results; }
            set {
                    _results = value;
                OnPropertyChanged("Results");
            }
        }

        public string HallsStepOffset {
            get { return _hallsStepOffset; }
            set {
                _hallsStepOffset = value;
                OnPropertyChanged("HallsStepOffset");
            }
        }

        public bool Cancelled
        {
            get
            {
                return _bCancelled;
            }
            set
            {
                _bCancelled = value;
                OnPropertyChanged("Cancelled");
            }
        }

        /// <summary>
        /// Runs on the worker thread. It attaches a status handler, writes the current percentage
        /// and duration, and blocks in Run until the test ends. Result collections are built on the
        /// UI thread because Results is bound to the view.
        /// </summary>
        void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ((ITest)_digitalHallsTest).AttachTestStatusEventHandler((uint newTestStatus) =>
                {
                    // Status codes other than the two known ones only log "Unknown test state" and
                    // do not stop the test.
                    switch (newTestStatus)
                    {
                        case TEST_STATUS_PREPARING:
                            updateStatusMessage(null, "Preparing test ...");
                            break;

                        case SINCOS_CALIBRATION_TEST_STATUS_COLLECTING_SENSOR_DATA:
                            updateStatusMessage(null, "Collecting data from motor movements ...");
                            break;

                        default:
                            updateStatusMessage(true, "Unknown test state");
                            break;
                    }
                });

                _digitalHallsTest.SetRatedVoltagePercentageUsed(_u8CurrentUsed);

                // MaxTestTime reads the duration from the device, so this writes back whatever
                // value the device currently holds.
                _digitalHallsTest.SetTestDuration(MaxTestTime);

                ((ITest)_digitalHallsTest).Run();
                
                updateStatusMessage(false, "Test finished successfully!");
                
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // The collection is created on the first run and cleared on later runs, so a
                    // retry replaces the earlier rows instead of adding to them.
                    if(_results == null)
                        Results = new ObservableCollection<WizardResults>();
                    else
                        _results.Clear();

                    // Index 0 is read as the polarity object and index 1 as the halls step offset.
                    // Any count other than two adds no rows and leaves the success flag unchanged.
                    List<tProposedObjectManaged> aProposedObjects = ((IObjectsTest)_digitalHallsTest).ProposedObjects;
                    
                    if (aProposedObjects.Count == 2)
                    {
                        // Each row pairs the value currently synced on the drive for that index
                        // and subindex with the proposed value. The proposal is cast from 64 bits
                        // to a byte, which keeps only the low 8 bits.
                        MCObject polarityObject = _motionController.getObjectByIndex(aProposedObjects[0].u32ObjectIndex.ToString(), aProposedObjects[0].u8ObjectSubindex.ToString());
                        byte u8Polarity = DataConverter.getNumericValueU8(polarityObject.SyncValue);
                        byte u8ProposedPolarity = (byte)aProposedObjects[0].i64ObjectValue;

                        _results.Add(new WizardResults(getPolarityFromValue(u8Polarity), getPolarityFromValue(u8ProposedPolarity), polarityObject.Name));

                        MCObject offsetObject = _motionController.getObjectByIndex(aProposedObjects[1].u32ObjectIndex.ToString(), aProposedObjects[1].u8ObjectSubindex.ToString());
                        byte u8Offset = DataConverter.getNumericValueU8(offsetObject.SyncValue);
                        byte u8ProposedOffset = (byte)aProposedObjects[1].i64ObjectValue;

                        _results.Add(new WizardResults(getOffsetFromValue(u8Offset), getOffsetFromValue(u8ProposedOffset), offsetObject.Name));

                        _bEnable = true;
                    }

                    // The collection is saved even when it is empty. WorkerWorkCompleted later
                    // reads it back from ConfigSaver under this key.
                    _motionController.ConfigSaver.addSavedObject("DigHallsWizardResult", _results);
                }));
            }
            catch (Exception ex)
            {
                // On failure, the test is stopped on a freshly looked-up node. An error from Stop
                // is shown to the user, while the original exception message only goes to
                // updateStatusMessage.
                _bEnable = false;

                try
                {
                    ((ITest)_motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).DigitalHallsTest).Stop();
                }
                catch (Exception ex2) {
                    MCManagerClass.ShowError("Error", ex2.Message);
                }

                updateStatusMessage(true, ex.Message);

            }
        }

        /// <summary>
        /// Maps the drive's polarity byte: 0 gives "Inverted", 1 gives "Standard", and any other
        /// value gives an empty string.
        /// </summary>
        private string getPolarityFromValue(byte dh_polarity)
        {
            switch (dh_polarity)
            {
                case 0:
                    return sCPolarityInverted;
                case 1:
                    return sCPolarityStandard;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reduces the value by 6 until it is at most 6, then multiplies by 60 degrees. For
        /// example, 7 becomes 1 and gives "60º", 6 gives "360º", and 0 gives "0º".
        /// </summary>
        private string getOffsetFromValue(byte value)
        {
            while (value > 6)
                value -= 6;
            return (value * 60).ToString() + "º";
        }

        /// <summary>
        /// Raised on the UI thread once DoWork returns, at which point IsBusy is already false, so
        /// the retry branch can start the worker again from here.
        /// </summary>
        private void WorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                InitialAutoConfigureEnabled = true;              
                StopEnabled = false;
                StartEnabled = false;
                EnableButtons(true);

                // Cancellation is checked before the success flag, because a Stop during Run may
                // raise an exception that clears _bEnable. Without this check, a cancel would look
                // like a failure and start a retry.
                if (Cancelled)
                {
                    Console.WriteLine("Cancelled!");
                    return;
                }

                if (_bEnable)
                {
                    Console.WriteLine("It's OK!!");

                    IsConfiguringDigitalHalls = false;

                    ObservableCollection<WizardResults> results = (ObservableCollection<WizardResults>)_motionController.ConfigSaver.getSavedObject("DigHallsWizardResult");
                    // DoWork only adds rows in pairs, so the saved collection has zero or two
                    // entries, and Count > 0 means index 1 exists.
                    if (results != null && results.Count > 0)
                    {
                        Polarity = results.ElementAt(0).SuggestedValue;
                        HallsStepOffset = results.ElementAt(1).SuggestedValue;
                        
                        InfoTextForeground = LayoutValues.WizardCorporativeBrush;
                        InfoText = "\uF00C  Configuration finished succesfully";
                    }
                }
                else
                {
                    Console.WriteLine("ERRROOOORRRR");
                    // Retry ladder: a failure at 60 retries at 80, a failure at 80 retries at 100,
                    // and a failure at 100 shows the wiring error. The field is written directly,
                    // so the CurrentUsed setter is bypassed here.
                    if (_u8CurrentUsed < 100)
                    {
                        _u8CurrentUsed += 20;
                        StopEnabled = true;
                        
                        InfoTextForeground = LayoutValues.WizardWarningBrush;
                        InfoText = "Running Auto configuration. Applying " + _u8CurrentUsed.ToString() + "% current. Please wait.";

                        if (!_bWorkerCheckDigitalHalls.IsBusy)
                            _bWorkerCheckDigitalHalls.RunWorkerAsync();
                    }
                    else {
                        InfoTextForeground = LayoutValues.WizardErrorBrush;
                        InfoText = "\uF00D  Ooops, something went wrong. Please check your motor and digital halls wiring and try again.";

                        InitialAutoConfigureEnabled = true;
                        IsConfiguringDigitalHalls = false;
                        StopEnabled = false;
                        StartEnabled = false;
                        EnableButtons(true);
                            
                    }
                }
            }));
        }

        /// <summary>
        /// Only the message is written to the console. The error flag does not change what is
        /// printed.
        /// </summary>
        private void updateStatusMessage(bool? bErrorFound, string msg)
        {
            Console.WriteLine(msg);
        }

        private void EnableButtons(bool bButtonsEnabled)
        {
            ButtonsEnabled = bButtonsEnabled;
        }

        #region Commands
        public ICommand InitialAutoConfigureCommand { get; private set; }
        /// <summary>
        /// Arms the step: it shows the movement warning, enables Start, and resets the current to
        /// 60 so each new attempt starts again at the bottom of the retry ladder.
        /// </summary>
        public void OnInitialAutoConfigure(object arg)
        {
            InfoText = "\uF071  Motor will start moving to perform the configuration.";
            InfoTextForeground = LayoutValues.WizardWarningBrush;
            InitialAutoConfigureEnabled = false;

            IsConfiguringDigitalHalls = false;

            StartEnabled = true;
            StopEnabled = false;

            CurrentUsed = 60;
        }

        public ICommand AutoConfigureCommand { get; private set; }
        /// <summary>
        /// Checks that the node exposes a runnable digital halls test before changing any state. It
        /// then clears Cancelled, swaps the Start and Stop buttons, and starts the worker if it is
        /// idle.
        /// </summary>
        public void OnAutoConfigure(object arg)
        {
            try
            {
                DigitalHallsTest digitalHallsTest = _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).DigitalHallsTest;
                if ((digitalHallsTest == null) || (((ITest)digitalHallsTest).CanTestRun() == false))
                {
                    MCManagerClass.ShowError("Unable to open wizard. The current Drive FW version does not support it.");
                    return;
                }

                Cancelled = false;

                StartEnabled = false;
                StopEnabled = true;

                IsConfiguringDigitalHalls = true;
                
                InfoTextForeground = LayoutValues.WizardWarningBrush;
                InfoText = "Running Auto configuration. Applying " + _u8CurrentUsed.ToString() + "% current. Please wait.";

                if (!_bWorkerCheckDigitalHalls.IsBusy)
                    _bWorkerCheckDigitalHalls.RunWorkerAsync();
            }
            catch(Exception ex)
            {
                MCManagerClass.ShowError("Error running wizard: " + ex.Message);
            }
        }

        public ICommand CancelCommand { get; private set; }
        /// <summary>
        /// Stops the test on the drive first and reports any error from Stop. It then marks the run
        /// as cancelled so that WorkerWorkCompleted skips the retry, and returns the view to the
        /// armed state with Start enabled.
        /// </summary>
        public void OnCancel(object arg)
        {
            try
            {
                ((ITest)_motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).DigitalHallsTest).Stop();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Error", ex.Message);
            }
            
            Cancelled = true;
            InfoTextForeground = LayoutValues.WizardWarningBrush;
            InfoText = "\uF071  Motor will start moving to perform the configuration.";
            StartEnabled = true;
            StopEnabled = false;
            IsConfiguringDigitalHalls = false;

        }
        #endregion
    }
}
