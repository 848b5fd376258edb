/*
 * Runs a step-by-step setup wizard for a motion controller. It builds one page per step, keeps an
 * ordered list of those pages and an index into it, and moves the index forward or back through
 * ContinueCommand and BackCommand. On Continue, the view model of the page being left is read, and
 * its choices can reshape the rest of the list: the brake page, the feedback pages and an
 * operation sub-page. IsContinueEnabled checks the current page and picks the tooltip text, and it
 * is re-read whenever a page view model raises FieldsChanged. SaveConfiguration copies the
 * gathered values into the controller's settings objects and writes each category. Leaving the
 * auto-tuning page starts a background worker that commits the parameters and reads them back, and
 * updateWizardPosition maps the new page to a progress value and marker brushes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Controls;
using System.Windows.Input;
using MCManager.Views.ConfigurationWizard;
using MCManager.Models;
using MCManager.Models.Enums;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using System.Threading;

namespace MCManager.ViewModels
{
    /// <summary>
    /// Every bound property below raises OnPropertyChanged with a literal name string, so renaming
    /// a property without changing its string breaks the matching binding notification.
    /// </summary>
    public class ConfigurationWizardViewModel : ViewModelBase
    {
        /// <summary>
        /// Page now shown. IsContinueEnabled, OnContinue and updateWizardPosition choose their
        /// branch by comparing this reference with the page fields, so each page must stay the same
        /// instance for the whole wizard.
        /// </summary>
        private UserControl _currentView;

        /// <summary>
        /// Ordered pages the wizard walks through. It starts as welcome, the optional motor source
        /// page, actuator, motor, brake and selection, and OnContinue removes or inserts the later
        /// entries as choices are made.
        /// </summary>
        private List<UserControl> _stepsList;

        /// <summary>
        /// Position of CurrentView in _stepsList, starting at 0 for the welcome page. OnContinue
        /// inserts pages at offsets +1 and +2 from it, so it must still point at the current page
        /// when those inserts run.
        /// </summary>
        private int _currentStepIndex;

        /// <summary>
        /// Every page is created once in the constructor and reused, so values typed on a page
        /// survive going back and coming forward again.
        /// </summary>
        private ConfigurationWizardWelcomeView configurationWizardWelcomeView;
        private ConfigurationWizardActuatorView configurationWizardActuatorView;
        private ConfigurationWizardBrakeView configurationWizardBrakeView;
        private ConfigurationWizardMotorView configurationWizardMotorView;
        private ConfigurationWizardSelectionView configurationWizardSelectionView;
        private ConfigurationWizardDigitalEncoderView configurationWizardDigitalEncoderView;
        private ConfigurationWizardDigitalHallsView configurationWizardDigitalHallsView;
        private ConfigurationWizardAnalogHallsView configurationWizardAnalogHallsView;
        private ConfigurationWizardSinCosView configurationWizardSinCosView;
        private ConfigurationWizardSSIView configurationWizardSSIView;
        private ConfigurationWizardTachometerView configurationWizardTachometerView;
        private ConfigurationWizardPWMView configurationWizardPWMView;
        private ConfigurationWizardAnalogSignalView configurationWizardAnalogSignalView;
        private ConfigurationWizardOperationView configurationWizardOperationView;
        private ConfigurationWizardOperationVelocityView configurationWizardOperationVelocityView;
        private ConfigurationWizardOperationPositionView configurationWizardOperationPositionView;
        private ConfigurationWizardOperationTorqueView configurationWizardOperationTorqueView;
        private ConfigurationWizardOperationCommandView configurationWizardOperationCommandView;
        private ConfigurationWizardLimitsProtectionsView configurationWizardLimitsProtectionsView;
        private ConfigurationWizardAutoTuningView configurationWizardAutoTuningView;
        private ConfigurationWizardReportView configurationWizardReportView;
        /// <summary>
        /// Shortcuts to the pages' view models, taken from each page's DataContext with an as-cast.
        /// If a DataContext is not of the expected type the field is null, and the constructor's
        /// event subscriptions would then throw.
        /// </summary>
        public ViewModels.ConfigurationWizard.ConfigurationWizardMotorViewModel _cVM;
        private ViewModels.ConfigurationWizard.ConfigurationWizardBrakeViewModel _cVB;
        public MCManager.ViewModels.ConfigurationWizard.ConfigurationWizardDigitalEncoderViewModel _cVDE;
        private ViewModels.ConfigurationWizard.ConfigurationWizardDigitalHallsViewModel _cVDH;
        public MCManager.ViewModels.ConfigurationWizard.ConfigurationWizardSinCosViewModel _cVSE;
        private ViewModels.ConfigurationWizard.ConfigurationWizardOperationPositionViewModel _cVOP;
        private ViewModels.ConfigurationWizard.ConfigurationWizardOperationVelocityViewModel _cVOV;
        private ViewModels.ConfigurationWizard.ConfigurationWizardOperationTorqueViewModel _cVOT;
        public ViewModels.ConfigurationWizard.ConfigurationWizardAutoTuningViewModel _cVAT;
        /// <summary>
        /// Refers to the same auto-tuning view model instance as _cVAT; the constructor assigns
        /// both.
        /// </summary>
        public ViewModels.ConfigurationWizard.ConfigurationWizardAutoTuningViewModel CWATVM { get; set; }
        public ViewModels.ConfigurationWizard.ConfigurationWizardActuatorViewModel _cVA;
        public ViewModels.ConfigurationWizard.ConfigurationWizardSelectionViewModel _cVS;
        private ViewModels.ConfigurationWizard.ConfigurationWizardSSIViewModel _cVSSI;
        private ViewModels.ConfigurationWizard.ConfigurationWizardTachometerViewModel _cVTAC;
        private ViewModels.ConfigurationWizard.ConfigurationWizardAnalogSignalViewModel _cVAS;
        private ViewModels.ConfigurationWizard.ConfigurationWizardReportViewModel _cVR;

        //Data from application
        private MotionController _motionController;
        /// <summary>
        /// Backing value for WizardStep. updateWizardPosition sets it to values between 0 and 100
        /// depending on the page.
        /// </summary>
        private double _wizardStep;
        /// <summary>
        /// Number of feedback pages added the last time the selection page was left. It is reset to
        /// 0 on every pass and only written to the console here.
        /// </summary>
        private int _numFeedbacks;

        /// <summary>
        /// Settings objects taken from the controller's ConfigHelper by GetParameters.
        /// SaveConfiguration writes into them before each category is written to the device;
        /// _motorSynch comes from ConfigHelperSync instead.
        /// </summary>
        private SettingsMotor _motor;
        private SettingsMotor _motorSynch;
        private SettingsBrake _brake;
        private SettingsProfiler _profiler;
        private SettingsMotion _motion;
        private SettingsIO _io;
        private SettingsFeedbacks _feedbacks;
        private SettingsSensors _sensors;
        private SettingsMotionLimits _limits;
        private SettingsSystemProtections _protections;
        /// <summary>
        /// Host window. It supplies the accent brush resource in the constructor and is closed when
        /// Continue is pressed on the report page.
        /// </summary>
        public RadWindow _window;

        /// <summary>
        /// Step-marker brushes. updateWizardPosition either resets them to a new #FF363636 brush or
        /// sets them to ellipseColor.
        /// </summary>
        private System.Windows.Media.Brush _ellipseMotor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
        private System.Windows.Media.Brush _ellipseFeedbacks = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
        private System.Windows.Media.Brush _ellipseAutoTuning = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
        private System.Windows.Media.Brush _ellipseTest = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));

        private bool _bIsBackEnabled;
        private bool _bIsWelcomeWindow;
        private bool _bIsContinueDisabled;
        private bool _bIsReportWindow;
        private bool _bIsAutotuningStep;
        /// <summary>
        /// Caption of the Continue button. updateWizardPosition resets it to "Continue" on every
        /// move and sets "Finish" on the report page.
        /// </summary>
        private string _contiuneText = "Continue";
        private string _continueTooltip = "eeee";
        private string _nextButtonTooltip = "";

        /// <summary>
        /// Set to true only in OnContinue on the report page, just before the window is closed, so
        /// code handling the close can tell that path apart from other ways of closing.
        /// </summary>
        public bool IsClosedFromReport { get; set; }

        //Drive Setup.
        private MCObject _driveSetupObject;
        /// <summary>
        /// Read from the device once in the constructor. Its value at that moment is passed to the
        /// page constructors, so later changes through DriveSetupDone do not reach those pages.
        /// </summary>
        private bool _bDriveSetupDone;
        /// <summary>
        /// Brush looked up from the window's "MainCorporativeColor" resource. It is null if that
        /// resource is not a SolidColorBrush, and FindResource throws if the key is not found.
        /// </summary>
        private SolidColorBrush ellipseColor;
        private bool _bClosedByButton;
        /// <summary>
        /// False at construction. It takes the auto-tuning result when the auto-tuning page is
        /// left, and the commit worker forces it back to false if the commit throws.
        /// </summary>
        private bool _bWizardSuccess;
        /// <summary>
        /// Created in the constructor with only DoWork attached, so nothing runs on completion; the
        /// outcome is reported only through the catch block inside DoWork.
        /// </summary>
        private BackgroundWorker _backgroundWorkerCommitParameters;
        /// <summary>
        /// Still false when the report page is constructed, because the report view receives this
        /// value at that point.
        /// </summary>
        private bool _bIsSensorless;

        //Constructor
        public ConfigurationWizardViewModel(MotionController motionController, RadWindow window)
        {
            // The controller and window must be set first, because the resource lookup, the device
            // read and every page constructor below use them.
            _motionController = motionController;
            _window = window;
            // The resource is resolved through the window, so the window must be able to reach the
            // application resources when this view model is created.
            ellipseColor = _window.FindResource("MainCorporativeColor") as SolidColorBrush;

            _bIsBackEnabled = true;

            IsClosedFromReport = false;


            //Drive Setup value readed
            _driveSetupObject = new MCObject();
            // The object at index 0x2290, subindex 0x00 holds the drive-setup flag. If the lookup
            // returns null, _bDriveSetupDone keeps its default of false and DoWork later writes to
            // that null object.
            _driveSetupObject = _motionController.getObjectByIndex("0x2290", "0x00");
            if (_driveSetupObject != null)
            {
                // Confirmed network read of the flag. A value of 0 means setup has not been done;
                // any other value, such as the 1 that DoWork writes, counts as done.
                if (DataConverter.getNumericValueU8(_motionController.readMCObjectFromNetworkConfirmed(_driveSetupObject).Object.Value) == 0)
                {
                    _bDriveSetupDone = false;
                }
                else
                {
                    _bDriveSetupDone = true;
                }
            }

            // Both flags are set before the report view is built, because its constructor receives
            // them by value.
            _bWizardSuccess=false;
            _bIsSensorless = false;
            //Pages
            configurationWizardWelcomeView = new ConfigurationWizardWelcomeView();

            // Pages that take _bDriveSetupDone get a snapshot of the value read above and can use
            // it to decide whether to show the device's current values.
            configurationWizardActuatorView = new ConfigurationWizardActuatorView(_motionController, _bDriveSetupDone);

            configurationWizardMotorView = new ConfigurationWizardMotorView(_motionController, _bDriveSetupDone);

            configurationWizardBrakeView = new ConfigurationWizardBrakeView(_motionController, _bDriveSetupDone);

            configurationWizardSelectionView = new ConfigurationWizardSelectionView(_motionController, _bDriveSetupDone);

            configurationWizardDigitalEncoderView = new ConfigurationWizardDigitalEncoderView(_motionController, _bDriveSetupDone);

            configurationWizardDigitalHallsView = new ConfigurationWizardDigitalHallsView(_motionController);

            configurationWizardAnalogHallsView = new ConfigurationWizardAnalogHallsView();

            configurationWizardSinCosView = new ConfigurationWizardSinCosView(_motionController, _bDriveSetupDone);

            configurationWizardSSIView = new ConfigurationWizardSSIView(_motionController, _bDriveSetupDone);

            configurationWizardTachometerView = new ConfigurationWizardTachometerView(_motionController, _bDriveSetupDone);

            configurationWizardAnalogSignalView = new ConfigurationWizardAnalogSignalView(_motionController, _bDriveSetupDone);

            configurationWizardPWMView = new ConfigurationWizardPWMView();

            configurationWizardOperationView = new ConfigurationWizardOperationView(_motionController);

            configurationWizardOperationVelocityView = new ConfigurationWizardOperationVelocityView(_motionController);

            configurationWizardOperationPositionView = new ConfigurationWizardOperationPositionView(_motionController);

            configurationWizardOperationTorqueView = new ConfigurationWizardOperationTorqueView(_motionController);

            configurationWizardOperationCommandView = new ConfigurationWizardOperationCommandView();

            configurationWizardLimitsProtectionsView = new ConfigurationWizardLimitsProtectionsView(_motionController);

            configurationWizardAutoTuningView = new ConfigurationWizardAutoTuningView(_motionController);

            // The report view receives this wizard view model as well as the current success and
            // sensorless flags.
            configurationWizardReportView = new ConfigurationWizardReportView(_motionController, _bWizardSuccess, this,_bIsSensorless);


            //ViewModels for quick access.
            _cVM = configurationWizardMotorView.DataContext as ConfigurationWizard.ConfigurationWizardMotorViewModel;

            _cVB = configurationWizardBrakeView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardBrakeViewModel;

            _cVDE = configurationWizardDigitalEncoderView.DataContext as ConfigurationWizard.ConfigurationWizardDigitalEncoderViewModel;

            _cVDH = configurationWizardDigitalHallsView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardDigitalHallsViewModel;

            _cVOP = configurationWizardOperationPositionView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardOperationPositionViewModel;

            _cVOV = configurationWizardOperationVelocityView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardOperationVelocityViewModel;

            _cVOT = configurationWizardOperationTorqueView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardOperationTorqueViewModel;

            _cVAT = configurationWizardAutoTuningView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardAutoTuningViewModel;
            // Gives the auto-tuning view model a reference back to this wizard, and exposes it
            // through CWATVM.
            _cVAT._cwVM = this;
            this.CWATVM = _cVAT;

            _cVA = configurationWizardActuatorView.DataContext as MCManager.ViewModels.ConfigurationWizard.ConfigurationWizardActuatorViewModel;

            _cVS = configurationWizardSelectionView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardSelectionViewModel;

            _cVSE = configurationWizardSinCosView.DataContext as ConfigurationWizard.ConfigurationWizardSinCosViewModel;

            _cVSSI = configurationWizardSSIView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardSSIViewModel;

            _cVTAC = configurationWizardTachometerView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardTachometerViewModel;

            _cVAS = configurationWizardAnalogSignalView.DataContext as ConfigurationWizard.ConfigurationWizardAnalogSignalViewModel;

            _cVR = configurationWizardReportView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardReportViewModel;

            //Events for each view
            _cVM.FieldsChanged += FieldsChanged;
            _cVB.FieldsChanged += FieldsChanged;
            _cVDE.FieldsChanged += FieldsChanged;
            _cVDH.FieldsChanged += FieldsChanged;
            _cVOP.FieldsChanged += FieldsChanged;
            _cVOV.FieldsChanged += FieldsChanged;
            _cVOT.FieldsChanged += FieldsChanged;
            _cVAT.FieldsChanged += FieldsChanged;
            _cVA.FieldsChanged += FieldsChanged;
            _cVS.FieldsChanged += FieldsChanged;
            _cVAS.FieldsChanged += FieldsChanged;
            _cVTAC.FieldsChanged += FieldsChanged;
            // Lets the auto-tuning view model switch the Back button on or off through
            // IsBackEnabled.
            _cVAT.BackEnabled += BackEnabled;

            // The wizard opens on the welcome page, matching _currentStepIndex 0 and
            // _stepsList[0].
            _currentView = configurationWizardWelcomeView;
            //Creation of the steps list that configuration wizard will follow
            _stepsList = new List<UserControl>();
            // Without the motor database the initial list is welcome, actuator, motor, brake,
            // selection at indices 0 to 4. With it, the motor source page sits at index 1 and the
            // others shift up by one.
            _stepsList.Add(configurationWizardWelcomeView);

            // With the motor database enabled, the motor source step follows the welcome step.
            if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableMotorDatabaseConfigurationWizard")))
                _stepsList.Add(new ConfigurationWizardMotorSourceView(_motionController, _bDriveSetupDone));

            _stepsList.Add(configurationWizardActuatorView);
            _stepsList.Add(configurationWizardMotorView);
            // The brake page starts in the list, but leaving the actuator page removes it and
            // inserts it again only when a brake was chosen.
            _stepsList.Add(configurationWizardBrakeView);
            _stepsList.Add(configurationWizardSelectionView);

            // Progress starts at 0; updateWizardPosition sets it on each move.
            _wizardStep = 0;

            _bClosedByButton = false;

            // Back is hidden on the welcome page and shown once the welcome page is left.
            IsBackVisible = System.Windows.Visibility.Collapsed;

            //Initialization of the commands
            ContinueCommand = new DelegateCommand<object>(OnContinue);
            BackCommand = new DelegateCommand<object>(OnBack);

            _ellipseMotor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));

            // Must run before SaveConfiguration, which writes into the settings objects cached
            // here.
            GetParameters();

            // The initial page flags match the welcome page being shown.
            this._bIsWelcomeWindow = true;
            this._bIsReportWindow = false;
            this._bIsAutotuningStep = false;
            this._bIsContinueDisabled = false;
            this._nextButtonTooltip = "";

            this._backgroundWorkerCommitParameters = new BackgroundWorker();

            // DoWork is attached once here. OnContinue checks IsBusy before starting the worker,
            // so a second start while it is running is skipped.
            this._backgroundWorkerCommitParameters.DoWork += new DoWorkEventHandler(_backgroundWorkerCommitParameters_DoWork);
        }

        /// <summary>
        /// Runs on a worker thread. The drive-setup flag is written only if it was not already set.
        /// The parameters are then committed, and after a pause every category is read back so the
        /// application model and tree match the device. On any exception the remaining steps are
        /// skipped, the wizard and report are marked unsuccessful and the message is shown.
        /// </summary>
        void _backgroundWorkerCommitParameters_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                // DriveSetupDone is read on the worker thread. The flag is written as 1 with a
                // confirmed write, then read back and printed to the console.
                if (!DriveSetupDone)
                {
                    _motionController.setObjectValue(_driveSetupObject, "1");
                    _motionController.writeMCObjectToNetworkConfirmed(_driveSetupObject);

                    Console.WriteLine((int)DataConverter.getNumericValueU8(_motionController.readMCObjectFromNetworkConfirmed(_driveSetupObject).Object.Value));
                }

                // Commits the parameters already written by SaveConfiguration and the pages.
                _motionController.CommitParameters();

                // Blocks only the worker thread, for 700 ms, between the commit and the read-back.
                Thread.Sleep(700);
                // Reads every category back from the device. The three calls after it work from
                // that fresh data, so their order must be kept.
                CategoryHelper.ReadParametersFromAllCategories(_motionController);

                // Copies the read values into the settings objects, then refreshes tree node
                // visibility and the not-synchronised markers from the updated model.
                _motionController.UpdateSettingValuesFromDictionary();

                _motionController.setTreeNodesVisibility();

                CategoryHelper.UpdateNodeNotSyncImageVisibilityFromAllCategories(_motionController);

            }
            catch (Exception ex)
            {
                // UI-bound state and the error dialog are touched through the dispatcher because
                // this block runs on the worker thread. BeginInvoke queues the work without
                // waiting.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    WizardSuccess = false;
                    _cVR.IsSuccess = false;
                    MCManagerClass.ShowError(ex.Message);
                }));
            }
        }

        /// <summary>
        /// Caches references to the controller's settings objects. If any access throws, the
        /// message is shown and the fields not yet reached keep their previous values, which is
        /// null on the first call.
        /// </summary>
        private void GetParameters()
        {
            //Data from application 
            try
            {
                _motor = _motionController.ConfigHelper.MotorSettings;
                _profiler = _motionController.ConfigHelper.ProfilerSettings;
                _motorSynch = _motionController.ConfigHelperSync.MotorSettings;
                _brake = _motionController.ConfigHelper.BrakeSettings;
                _io = _motionController.ConfigHelper.IOSettings;
                _feedbacks = _motionController.ConfigHelper.FeedbacksSettings;
                _sensors = _motionController.ConfigHelper.SensorsSettings;
                _motion = _motionController.ConfigHelper.MotionSettings;
                _limits = _motionController.ConfigHelper.MotionLimitsSettings;
                _protections = _motionController.ConfigHelper.SystemProtectionSettings;
            }
            catch (Exception e)
            {

                MCManagerClass.ShowError(e.Message);
            }
        }

        public string ContinueText
        {
            get
            {
                return this._contiuneText;
            }

            set
            {
                this._contiuneText = value;
                OnPropertyChanged("ContinueText");
            }
        }
        /// <summary>
        /// The setter does not move _currentStepIndex; OnContinue and OnBack update both together.
        /// </summary>
        public UserControl CurrentView
        {
            get { return _currentView; }
            set
            {
                _currentView = value;
                OnPropertyChanged("CurrentView");
            }
        }
        public double WizardStep
        {
            get { return _wizardStep; }
            set
            {
                _wizardStep = value;
                OnPropertyChanged("WizardStep");
            }
        }
        public System.Windows.Media.Brush EllipseMotor
        {
            get { return _ellipseMotor; }
            set
            {
                _ellipseMotor = value;
                OnPropertyChanged("EllipseMotor");
            }
        }
        public System.Windows.Media.Brush EllipseFeedbacks
        {
            get { return _ellipseFeedbacks; }
            set
            {
                _ellipseFeedbacks = value;
                OnPropertyChanged("EllipseFeedbacks");
            }
        }
        /// <summary>
        /// Also copied into the report view model's IsSuccess by OnContinue and by the worker's
        /// error path.
        /// </summary>
        public bool WizardSuccess
        {
            get { return _bWizardSuccess; }
            set
            {
                _bWizardSuccess = value;
                OnPropertyChanged("WizardSuccess");
            }
        }

        /// <summary>
        /// Bindable flag. OnContinue passes the sensorless state to the report from the auto-tuning
        /// view model, not from this property.
        /// </summary>
        public bool IsSensorless
        {
            get { return _bIsSensorless; }
            set
            {
                _bIsSensorless = value;
                OnPropertyChanged("IsSensorless");
            }
        }

        public System.Windows.Media.Brush EllipseAutoTuning
        {
            get { return _ellipseAutoTuning; }
            set
            {
                _ellipseAutoTuning = value;
                OnPropertyChanged("EllipseAutoTuning");
            }
        }
        public System.Windows.Media.Brush EllipseTest
        {
            get { return _ellipseTest; }
            set
            {
                _ellipseTest = value;
                OnPropertyChanged("EllipseTest");
            }
        }

        /// <summary>
        /// Stored as a bool. IsBackVisible turns it into a Visibility on read.
        /// </summary>
        private bool _isBackVisible = false;

        public bool IsWelcomeWindow
        {
            get { return _bIsWelcomeWindow; }

            set
            {
                _bIsWelcomeWindow = value;
                OnPropertyChanged("IsWelcomeWindow");
            }
        }

        /// <summary>
        /// Raises a change only when the value really changes. updateWizardPosition sets it on
        /// every move, so repeated equal values cause no notifications.
        /// </summary>
        public bool IsReportWindow
        {
            get
            {
                return this._bIsReportWindow;
            }

            set
            {
                if (value != this._bIsReportWindow)
                {
                    this._bIsReportWindow = value;
                    this.OnPropertyChanged("IsReportWindow");
                }
            }
        }

        /// <summary>
        /// Same change-only notification as IsReportWindow, and also set on every move by
        /// updateWizardPosition.
        /// </summary>
        public bool IsAutotuningStep
        {
            get
            {
                return this._bIsAutotuningStep;
            }

            set
            {
                if (value != this._bIsAutotuningStep)
                {
                    this._bIsAutotuningStep = value;
                    this.OnPropertyChanged("IsAutotuningStep");
                }
            }
        }

        /// <summary>
        /// Visible maps to true and any other value, including Hidden, to false. For example,
        /// setting Hidden reads back as Collapsed.
        /// </summary>
        public Visibility IsBackVisible
        {
            get
            {
                return _isBackVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            set
            {
                _isBackVisible = (value == Visibility.Visible ? true : false);
                OnPropertyChanged("IsBackVisible");
            }
        }
        //Slide image
        public ObservableCollection<string> DriveImages
        {
            // Returns a new, empty collection on every read.
            get
            {
                return new ObservableCollection<string>();
            }
        }
        /// <summary>
        /// Always Visible; no other value is produced.
        /// </summary>
        public Visibility DriveImagesVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }
        //Extra
        public string ContinueTooltip
        {
            get
            {
                return this._continueTooltip;
            }
            set
            {
                this._continueTooltip = value;
                OnPropertyChanged("ContinueTooltip");
            }
        }
        /// <summary>
        /// Set through BackEnabled by the auto-tuning view model's event.
        /// </summary>
        public bool IsBackEnabled
        {
            get
            {
                return this._bIsBackEnabled;
            }
            set
            {
                this._bIsBackEnabled = value;
                OnPropertyChanged("IsBackEnabled");
            }
        }
        /// <summary>
        /// Reading this getter has side effects: it updates NextButtonTooltip and
        /// IsContinueDisabled for the current page. b starts true and each check ANDs into it, so
        /// once false it stays false. Most messages are written only while the tooltip is empty, so
        /// the first failing check decides the text. Pages with no branch here, such as welcome,
        /// SinCos, SSI and report, always return true.
        /// </summary>
        public bool IsContinueEnabled
        {
            get
            {
                bool b = true;

                // On the actuator page, only an unbalanced vertical load blocks Continue.
                if (CurrentView == configurationWizardActuatorView)
                {
                    b &= ((!this._cVA.UnbalancedVerticalLoad));
                    if (!b)
                    {
                        NextButtonTooltip = "Unbalanced Vertical Load is not supported.";
                    }
                }
                else if (CurrentView == configurationWizardMotorView)
                {
                    // The tooltip is cleared first so that the "only if empty" checks below keep
                    // the first failure. For example, a Rotary Brushless motor with a continuous
                    // current of 0 and a max speed of 0 shows only the continuous-current message.
                    NextButtonTooltip = "";

                    // A null motor type fails the same way as an empty one and takes the Motor
                    // Type message.
                    if (_cVM.MotorType != null)
                    {
                        b &= (_cVM.MotorType.Length > 0);
                    }
                    else
                    {
                        b &= false;
                    }
                    if (!b)
                    {
                        NextButtonTooltip = "Motor Type field was not set correctly.";
                    }
                    
                    b &= _cVM.MotorContCurrent > 0;
                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Motor Continuous field was not set correctly.";
                        }
                    }
                    // Peak current and peak time are checked only while their fields are visible
                    // on the motor page; hidden fields are never checked.
                    if (_cVM.PeakCurrentVisible)
                    {
			b &= _cVM.MotorPeakCurrent > 0;
                    }
                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Motor Peak Current field was not set correctly.";
                        }
                    }
                    if (_cVM.PeakTimeVisible)
                    {
                        b &= _cVM.MotorPeakTime > 0;
                    }
                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Motor Peak Time field was not set correctly.";
                        }
                    }
                    b &= _cVM.TorqueConstant > 0;
                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Motor Torque Constant field was not set correctly.";
                        }
                    }
                    b &= (_cVM.MotorMaxSpeed > 0);
                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Motor Max Speed field was not set correctly.";
                        }
                    }
                    // Validations before marking motor as correctly set-up
                    if (_cVM.MotorType == "Rotary Brushless")
                    {
                        // The pole-pair count is checked only for "Rotary Brushless". Other motor
                        // types skip this check.
                        b &= (_cVM.RotaryBrushlessPairPoles > 0);
                        if (!b)
                        {
                            if (NextButtonTooltip.Length == 0)
                            {
                                NextButtonTooltip = "Pair poles was not set correctly.";
                            }
                        }
                    }
                }

                else if (CurrentView == configurationWizardSelectionView)
                {
                    // The selection page has no requirement here, so Continue is enabled there.
                    b = true;
                }

                else if (CurrentView == configurationWizardBrakeView)
                {
                    NextButtonTooltip = "";

                    // Both the brake output and the brake mode must be non-empty strings. If the
                    // output is missing, its message wins over the mode message.
                    b &= (_cVB.ConnectedToValue.Length > 0);

                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Select which GPO is connected to.";
                        }
                    }

                    b &= (_cVB.BrakeMode.Length > 0);

                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Select a Brake Mode.";
                        }
                    }
                }

                else if (CurrentView == configurationWizardDigitalEncoderView)
                {
                    NextButtonTooltip = "";

                    // Only the resolution that matches the page's current rotary or linear setting
                    // has to be positive.
                    if (_cVDE.IsRotary)
                    {
                        b &= _cVDE.RotaryResolution > 0;
                    }
                    else
                    {
                        b &= _cVDE.LinearResolution > 0;
                    }

                    if (!b)
                    {
                        NextButtonTooltip = "Resolution field was not set correctly.";
                    }
                }

                else if (CurrentView == configurationWizardDigitalHallsView)
                {
                    NextButtonTooltip = "";

                    // Requires a non-empty Polarity value on the Halls page.
                    b &= (_cVDH.Polarity.Length > 0);
                    if (!b)
                    {
                        NextButtonTooltip = "Polarity field was not set correctly.";
                    }
                }

                else if (CurrentView == configurationWizardTachometerView)
                {
                    NextButtonTooltip = "";

                    // The input must be non-empty. The voltage range and the offset are compared
                    // as text with "0", so only the exact string "0" blocks them.
                    b &= (_cVTAC.AnalogInputUsed.Length > 0);
                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Analog signal input was not set correctly.";
                        }
                    }

                    b &= ((_cVTAC.AnalogInputVoltageRange) != "0");
                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Analog input voltage was not set correctly.";
                        }
                    }

                    b &= ((_cVTAC.AnalogInputOffset) != "0");
                    if (!b)
                    {
                        if (NextButtonTooltip.Length == 0)
                        {
                            NextButtonTooltip = "Analog input offset was not set correctly.";
                        }
                    }
                }

                else if (CurrentView == configurationWizardAnalogSignalView)
                {
                    NextButtonTooltip = "";

                    // A null or empty input fails, and the null check runs first so Length is not
                    // read on null.
                    b &= (_cVAS.ASignalInputUsed != null && _cVAS.ASignalInputUsed.Length > 0);
                    if (!b)
                    {
                        NextButtonTooltip = "Analog signal input was not set correctly.";
                    }
                }
                else if (CurrentView == configurationWizardOperationPositionView)
                {
                    // All three profile values must be positive. These operation pages set no
                    // tooltip, so NextButtonTooltipShown keeps whatever text was there before.
                    b &= _cVOP.ProfileAcceleration > 0;
                    b &= _cVOP.ProfileDeceleration > 0;
                    b &= _cVOP.ProfileVelocity > 0;
                }
                else if (CurrentView == configurationWizardOperationVelocityView)
                {
                    b &= _cVOV.ProfileAcceleration > 0;
                    b &= _cVOV.ProfileDeceleration > 0;
                }

                else if (CurrentView == configurationWizardOperationTorqueView)
                {
                    b &= _cVOT.TorqueSlope > 0;
                }

                else if (CurrentView == configurationWizardAutoTuningView)
                {
                    // Continue stays disabled on the auto-tuning page until the auto-tuning view
                    // model reports that it has finished.
                    b &= _cVAT.AutoTuningFinished;
                }


                // Keeps IsContinueDisabled as the inverse of the result, which
                // NextButtonTooltipShown depends on.
                IsContinueDisabled = !b;
                return b;
            }

        }
        /// <summary>
        /// Also raises NextButtonTooltipShown, because that property is derived from this value.
        /// </summary>
        public bool IsContinueDisabled
        {
            get
            {
                return this._bIsContinueDisabled;
            }
            set
            {
                this._bIsContinueDisabled = value;
                this.OnPropertyChanged("IsContinueDisabled");
                this.OnPropertyChanged("NextButtonTooltipShown");
            }
        }
        public string NextButtonTooltip
        {
            get
            {
                return this._nextButtonTooltip;
            }
            set
            {
                this._nextButtonTooltip = value;
                this.OnPropertyChanged("NextButtonTooltip");
                this.OnPropertyChanged("NextButtonTooltipShown");
            }
        }
        /// <summary>
        /// True only when there is a message and Continue is disabled. For example, on the motor
        /// page with a continuous current of 0 it is true and shows "Motor Continuous field was not
        /// set correctly."
        /// </summary>
        public bool NextButtonTooltipShown
        {
            get
            {
                return this.NextButtonTooltip != "" && this.IsContinueDisabled;
            }
        }
        /// <summary>
        /// Read by OnContinue and by the worker. Setting it raises a notification only; nothing is
        /// written to the device.
        /// </summary>
        public bool DriveSetupDone
        {
            get
            {
                return this._bDriveSetupDone;
            }
            set
            {
                this._bDriveSetupDone = value;
                OnPropertyChanged("DriveSetupDone");
            }
        }
        public bool ClosedByButton
        {
            get
            {
                return this._bClosedByButton;
            }
            set
            {
                this._bClosedByButton = value;
                OnPropertyChanged("ClosedByButton");
            }
        }
        /// <summary>
        /// Raising IsContinueEnabled makes bindings read the getter again, which re-runs the checks
        /// and refreshes the tooltip state.
        /// </summary>
        public void FieldsChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("IsContinueEnabled");
        }
        public void BackEnabled(Boolean b)
        {
            IsBackEnabled = b;
        }
        //If configuration wizard finished succesfully, it saves the new configuration
        public void SaveConfiguration(bool isSensorless)
        {
            //Operation mode
            if (_cVA.CurrentModeOperation.Equals("Position"))
            {
                // "Position", "Torque" and "Velocity" map to the matching profile mode. Any other
                // text leaves OperationMode as it was.
                _motion.OperationMode = OperationMode.ProfilePosition;
            }
            else
            {
                if (_cVA.CurrentModeOperation.Equals("Torque"))
                {
                    _motion.OperationMode = OperationMode.ProfileTorque;
                }
                else
                {
                    if (_cVA.CurrentModeOperation.Equals("Velocity"))
                    {
                        _motion.OperationMode = OperationMode.ProfileVelocity;
                    }
                }
            }


            // Max Profile Velocity  limits to max_motor_spd parameter
            _limits.MaximumProfilerVelocity = _motor.MaxMotorSpeed;
            // Motor Rated Torque - Batch mode
            try
            {
                // The torque constant is scaled by 1000 and the continuous current is converted to
                // thousandths. For example, a torque constant of 0.05 and a current of 2 give 50
                // and 2000, and 2000 × 50 / 1000 rounds to a rated torque of 100.
                uint torque_ct = DataConverter.getNumericValueU32(((_cVM.TorqueConstant) * 1000).ToString());
                _motor.MotorRatedTorque = (uint)System.Math.Round(((uint)(_cVM.MotorContCurrent*1000) * torque_ct) / 1000.0, 0);
                if (Double.IsNaN(_motor.MotorRatedTorque))
                {
                    _motor.MotorRatedTorque = 0;
                }
            }
            catch (Exception)
            {
                // Any exception while parsing or computing the rated torque sets it to 0, and
                // saving continues.
                _motor.MotorRatedTorque = 0;
            }

            // These three limits are set to fixed values of 1000, 1000 and -1000 whatever was
            // entered.
            _limits.MaxTorqueCtSpeed = 1000;
            _limits.MaximumTorque = 1000;
            _limits.MinimumTorque = -1000;

            // Only the fields of the chosen motor type are written. Rotary Brushed and Rotary
            // Voice Coil fall to the default case and add nothing.
            switch (_cVM.MotorType)
            {
                case "Stepper":
                    _motor.StepperStepsPerRevolution = _cVM.StepperStepsPerRevolution.ToString();
                    _motor.StepperMicrostepBits = SettingsMotor.getValueFromStepperMicroStepBits(_cVM.StepperMicrostepBits);
                    _motor.StepperRunCurrent = _cVM.StepperRunCurrent.ToString();
                    _motor.StepperStandByCurrent = _cVM.StepperStandbyCurrent.ToString();
                    break;
                case "Rotary Brushless":
                    _motor.PairPoles = _cVM.RotaryBrushlessPairPoles.ToString();
                    break;
                case "Linear Brushless":
                    _motor.LinearPolePitch = _cVM.LinearBrushlessPolePitch;
                    break;
                case "Linear Voice Coil":
                    _motor.Stroke = _cVM.LinearVoiceCoilStroke;
                    break;
                default:
                    break;
            }
            //BRAKE
            if (_cVA.Brake)
            {
                // A brake turns on the brake I/O and stores the chosen output name before the
                // device object is enabled.
                _brake.IsBrakeAvailable = "Yes";
                _io.IsBrakeActive = true;
                _io.Brake = _cVB.ConnectedToValue;
                
                try
                {
                    // The object subindex comes from the last character of ConnectedToValue. For
                    // example, a value ending in "3" gives byte 3 and subindex "0x3". Any
                    // exception here, such as a non-digit last character, is swallowed, and the
                    // brake settings below are still written.
                    byte connectedToValue = (byte)int.Parse(_cVB.ConnectedToValue[_cVB.ConnectedToValue.Length - 1].ToString());
                    // Enable Brake.
                    var obj = _motionController.getObjectByIndex("0x2A11", "0x" + (connectedToValue).ToString("X"));
                    // The value 1 is set both through the controller and directly on the object,
                    // then sent with a confirmed write.
                    _motionController.setObjectValue(obj, ((ushort)1).ToString());
                    obj.Value = ((ushort)1).ToString();
                    _motionController.writeMCObjectToNetworkConfirmed(obj);
                }
                catch (Exception)
                {
                }
                
                _brake.BrakeMode = _cVB.BrakeMode;
                _brake.DelayBefore = _cVB.DelayBeforeRelease.ToString();
                _brake.DelayAfter = _cVB.DelayAfterEnable.ToString();

                // The full-voltage time and the duty cycle are written only for a variable brake;
                // otherwise those settings keep their previous values.
                if (_cVB.IsVariableBrake)
                {
                    _brake.FullReleaseBrakeTime = _cVB.TimeFullVoltage.ToString();
                    _brake.DutyCycle = _cVB.VoltagePercentRestTime;
                }
            }
            else
            {
                // Without a brake only the availability flag changes, and the other brake settings
                // stay as they were.
                _brake.IsBrakeAvailable = "No";
            }

            //FEEDBACKS
            if (_cVS.IsDigitalEncoder)
            {
                // The starting value is the rotary resolution; a linear resolution is converted
                // into encoder counts instead.
                decimal dEncoderResolution = _cVDE.RotaryResolution;

                // check if it is linear
                if (!_cVSE.IsRotary)
                {
                    dEncoderResolution = SettingsSensors.GetEncoderResolutionFromLinearResolution(_motionController, _cVDE.LinearResolution);
                }
                // n is the scale byte of resolution × 4.0m, which is the decimal's count of
                // fractional digits, or 0 when motor revolutions can't be used. The loop then
                // lowers n until 10^n fits in UInt32 and resolution × 4 × 10^n stays within int.
                // For example, 1024 with no decimals gives 4096.0 (scale 1), so n is 1, the total
                // resolution is 40960 and MotorRevolution is 10.
                int n = _motionController.ConfigHelper.SensorsSettings.CanUseMotorRevolutions ? BitConverter.GetBytes(decimal.GetBits(dEncoderResolution * 4.0m)[3])[2] : 0;
                while (n > 0 && (System.Math.Pow(10, n) > UInt32.MaxValue || dEncoderResolution * 4.0m > int.MaxValue / (decimal)System.Math.Pow(10, n))) n--;

                // The result is rounded to a whole count and capped at int.MaxValue.
                // MotorRevolution holds the matching power of ten and is never below 1.
                _motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution =
                    (uint)System.Math.Min(System.Math.Round(dEncoderResolution * 4.0m * (decimal)System.Math.Max(1, System.Math.Pow(10, n)), 0), int.MaxValue);
                _motionController.ConfigHelper.SensorsSettings.MotorRevolution = (uint)System.Math.Max(1, System.Math.Pow(10, n));

                // Each category is written to the device and then copied from the model into the
                // dictionary; every feedback block below repeats this pair.
                CategoryHelper.WriteParametersOfCategory(Category.DigitalEncoder, _motionController, false, true, true,
                    CategoryHelper.GetFriendlyCategoryInfo(Category.DigitalEncoder, _motionController, true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.DigitalEncoder, _motionController);
            }

            if (_cVS.IsSinCos)
            {
                decimal dSensorResolution = _cVSE.SensorResolution;

                // check if it is linear
                if (!_cVSE.IsRotary)
                {
                    // The linear sensor resolution is multiplied by 1000 before it is converted to
                    // encoder counts.
                    dSensorResolution = SettingsSensors.GetEncoderResolutionFromLinearResolution(_motionController, _cVSE.LinearSensorResolution * 1000);
                }

                // Same scaling as the digital encoder, but here the ×4 is used only to find n. The
                // stored value is resolution × 10^n, so 2048 gives n 1, SinCosResolution 20480 and
                // MotorRevolution 10, before OptimizeSincosResolution runs.
                int n = _sensors.CanUseMotorRevolutions ? BitConverter.GetBytes(decimal.GetBits(dSensorResolution * 4.0m)[3])[2] : 0;
                while (n > 0 && (System.Math.Pow(10, n) > UInt32.MaxValue || dSensorResolution > int.MaxValue / (decimal)System.Math.Pow(10, n))) n--;
                _sensors.SinCosResolution = (uint)System.Math.Min(System.Math.Round(dSensorResolution * (decimal)System.Math.Max(1, System.Math.Pow(10, n)), 0), int.MaxValue);
                _sensors.MotorRevolution = (uint)System.Math.Max(1, System.Math.Pow(10, n));

                _sensors.SinCosMultiplierFactor = _cVSE.CurrentMultiplierFactor.ToString();
                _sensors.OptimizeSincosResolution();

                CategoryHelper.WriteParametersOfCategory(Category.SinCosEncoder, _motionController, false, true, true,
                    CategoryHelper.GetFriendlyCategoryInfo(Category.SinCosEncoder, _motionController, true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.SinCosEncoder, _motionController);
            }

            if (_cVS.IsSSI)
            {
                // The encoder type is always 0. "Binary" codification maps to 0 and any other text
                // to 1.
                _sensors.SSIAbsoluteEncoderType = 0;
                _sensors.SSIAbsoluteEncoderSize = (ushort)_cVSSI.Size;

                if (_cVSSI.Codification == "Binary")
                {
                    _sensors.SSIAbsoluteEncoderCodification = 0;
                }
                else
                {
                    _sensors.SSIAbsoluteEncoderCodification = 1;
                }

                // MaxClockRate must parse as a UInt16. A FormatException or OverflowException
                // leaves SaveConfiguration here, and the categories after this point are not
                // written.
                _sensors.SSIAbsoluteEncoderMaxClockRate = (ushort)UInt16.Parse(_cVSSI.MaxClockRate);

                _sensors.SSIAbsoluteEncoderNumberOfSingleTurnBits = (byte)_cVSSI.SingleTurnBits;

                _sensors.SSIAbsoluteEncoderSingleTurnStartBit = (byte)_cVSSI.SingleTurnStartBit;

                _sensors.SSIAbsoluteEncoderNumberOfMultiTurnBits = (byte)_cVSSI.MultiTurnBits;

                _sensors.SSIAbsoluteEncoderMultiTurnStartBit = (byte)_cVSSI.MultiTurnStartBit;

                // Only the exact text "Most significant bit (MSB)" maps to 0; any other endianness
                // text maps to 1.
                if (_cVSSI.Endianness == "Most significant bit (MSB)")
                {
                    _sensors.SSIAbsoluteEncoderEndianness = 0;
                }
                else
                {
                    _sensors.SSIAbsoluteEncoderEndianness = 1;
                }

                CategoryHelper.WriteParametersOfCategory(Category.SSIAbsoluteEncoder, _motionController, false, true, true,
                    CategoryHelper.GetFriendlyCategoryInfo(Category.SSIAbsoluteEncoder, _motionController, true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.SSIAbsoluteEncoder, _motionController);
            }
            if (_cVS.IsAnalogSignal)
            {
                // Copies the chosen analog input before the AnalogSignal category is written.
                _sensors.ASignalInputUsed = _cVAS.ASignalInputUsed;
	    
                CategoryHelper.WriteParametersOfCategory(Category.AnalogSignal, _motionController, false, true, true,
                    CategoryHelper.GetFriendlyCategoryInfo(Category.AnalogSignal, _motionController, true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.AnalogSignal, _motionController);
            }
	    
            if (_cVS.IsTachometer)
            {
                // Copies the three tachometer values as they are before the AnalogTachometer
                // category is written.
                _sensors.AnalogInputUsed = _cVTAC.AnalogInputUsed;
                _sensors.VoltagePerRpm = _cVTAC.VoltagePerRpm;
                _sensors.AnalogInputOffset = _cVTAC.AnalogInputOffset;
	    
                CategoryHelper.WriteParametersOfCategory(Category.AnalogTachometer, _motionController, false, true, true,
                    CategoryHelper.GetFriendlyCategoryInfo(Category.AnalogTachometer, _motionController, true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.AnalogTachometer, _motionController);
            }

            // Set Peak Time from Motor view
            _motor.PeakCurrent = _cVM.MotorPeakCurrent*1000;
            _protections.MaxCurrent = _motor.PeakCurrent;
            _motor.MotorRatedCurrent = (uint)(_cVM.MotorContCurrent*1000);
            _motor.PeakTime = Math.Round(_cVM.MotorPeakTime*1000, MidpointRounding.AwayFromZero).ToString();
            // CalculateResolution runs after the feedback resolutions above are written and before
            // the two velocity conversions below.
            _motionController.UnitsConverter.CalculateResolution();
            // The max speed is converted from the motor page's chosen units. The same converted
            // value replaces the MaximumProfilerVelocity set earlier from the old MaxMotorSpeed.
            _motor.MaxMotorSpeed = _motionController.UnitsConverter.velocityUserToNative(_cVM.MotorMaxSpeed, _cVM.VelocityUnitsTo);
            _limits.MaximumProfilerVelocity = _motionController.UnitsConverter.velocityUserToNative(_cVM.MotorMaxSpeed, _cVM.VelocityUnitsTo);
            // Stored as text scaled by 1000, matching the scaling used for the rated torque above.
            _motor.TorqueConstant = ((_cVM.TorqueConstant) * 1000).ToString();

            // Brake, Motor, Motion, MotionLimits and SystemProtections are written in this order,
            // each followed by a dictionary update from the model.
            CategoryHelper.WriteParametersOfCategory(Category.Brake, _motionController, false, true, true,
                CategoryHelper.GetFriendlyCategoryInfo(Category.Brake, _motionController, true));

            CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Brake, _motionController);

            CategoryHelper.WriteParametersOfCategory(Category.Motor, _motionController, false, true, true,
                CategoryHelper.GetFriendlyCategoryInfo(Category.Motor, _motionController, true));

            CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Motor, _motionController);

            CategoryHelper.WriteParametersOfCategory(Category.Motion, _motionController, false, true, true,
                CategoryHelper.GetFriendlyCategoryInfo(Category.Motion, _motionController, true));

            CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Motion, _motionController);

            CategoryHelper.WriteParametersOfCategory(Category.MotionLimits, _motionController, false, true, true,
                CategoryHelper.GetFriendlyCategoryInfo(Category.MotionLimits, _motionController, true));

            CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.MotionLimits, _motionController);

            CategoryHelper.WriteParametersOfCategory(Category.SystemProtections, _motionController, false, true, true,
                CategoryHelper.GetFriendlyCategoryInfo(Category.SystemProtections, _motionController, true));

            CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.SystemProtections, _motionController);

        }
        //COMMAND -> CONTINUE
        public ICommand ContinueCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// The view model of the page being left is read first, which may change _stepsList. Then
        /// the index moves forward unless it is already on the last page, and updateWizardPosition
        /// refreshes the state that depends on the page.
        /// </summary>
        public void OnContinue(object arg)
        {
            // Leaving the welcome page shows the Back button. This check stands apart from the
            // chain below, so the actuator checks still run after it.
            if (CurrentView == configurationWizardWelcomeView)
            {
                IsWelcomeWindow = false;
                IsBackVisible = System.Windows.Visibility.Visible;
            }
            //Get the data of the actuator view
            if (CurrentView == configurationWizardActuatorView)
            {
                // previousDriveMotorType is the drive's current motor type name. When setup was
                // already done it selects the matching display text, for example
                // "RotaryBrushlessAC" becomes "Rotary Brushless". A name with no case leaves
                // MotorType unchanged.
                bool isRotary = false;
                string previousDriveMotorType = this._cVM.Motor.MotorType.ToString();


                // Only the exact text "Rotary Motor with Rotary Load" counts as rotary; any other
                // choice takes the linear branch with its two motor types.
                if (this._cVA.CurrentElectroMechanical == "Rotary Motor with Rotary Load")
                {
                    this._cVM.IsRotary = true;
                    this._cVM.MotorTypes = new ObservableCollection<string>()
                    {
                        "Rotary Brushless",
                        "Rotary Brushed",
                        "Rotary Voice Coil",
                        "Stepper"
                    };

                    if (DriveSetupDone)
                    {
                        switch (previousDriveMotorType)
                        {
                            case "RotaryBrushlessAC":
                                this._cVM.MotorType = "Rotary Brushless";
                                break;
                            case "RotaryBrushlessDC":
                                this._cVM.MotorType = "Rotary Brushless";
                                break;
                            case "RotaryBrushedDC":
                                this._cVM.MotorType = "Rotary Brushed";
                                break;
                            case "RotaryVoiceCoil":
                                this._cVM.MotorType = "Rotary Voice Coil";
                                break;
                            case "Stepper":
                                this._cVM.MotorType = "Stepper";
                                break;
                            default:
                                break;
                        }
                    }
                    else {
                        // Without a completed setup, rotary drives default to Rotary Brushless.
                        this._cVM.MotorType = "Rotary Brushless";
                    }

                    isRotary = true;

                    // Rotary drives get single-turn and multi-turn labels and enable the
                    // multi-turn fields on the SSI page.
                    this._cVSSI.SingleTurnBitTitleText = "Single-turn bits:";
                    this._cVSSI.SingleTurnStartBitTitleText = "Single-turn start bit:";
                    this._cVSSI.IsMultiTurnBitsEnabled = true;
                    this._cVSSI.IsMultiTurnStartBitEnabled = true;
                    this._cVSSI.SingleTurnStartBitCaptionText = "Single Turn bit";
                    this._cVSSI.IsMultiTurnMessageVisible = false;
                }
                else
                {
                    this._cVM.IsRotary = false;
                    this._cVM.MotorTypes = new ObservableCollection<string>()
                    {
                        "Linear Brushless",
                        "Linear Voice Coil"
                    };

                    if (DriveSetupDone)
                    {
                        switch (previousDriveMotorType)
                        {
                            case "LinearBrushlessAC":
                                this._cVM.MotorType = "Linear Brushless";
                                break;
                            case "LinearBrushlessDC":
                                this._cVM.MotorType = "Linear Brushless";
                                break;
                            case "LinearVoiceCoil":
                                this._cVM.MotorType = "Linear Voice Coil";
                                break;
                            default:
                                break;
                        }
                    }
                    else {
                        this._cVM.MotorType = "Linear Brushless";
                    }

                    // Linear drives relabel the SSI fields as encoder bits, zero the multi-turn
                    // values and disable them.
                    this._cVSSI.SingleTurnBitTitleText = "Encoder bits:";
                    this._cVSSI.SingleTurnStartBitTitleText = "Encoder start bit:";
                    this._cVSSI.IsMultiTurnBitsEnabled = false;
                    this._cVSSI.MultiTurnBits = 0;
                    this._cVSSI.IsMultiTurnStartBitEnabled = false;
                    this._cVSSI.MultiTurnStartBit = 0;
                    this._cVSSI.SingleTurnStartBitCaptionText = "Encoder bit";
                    this._cVSSI.IsMultiTurnMessageVisible = true;
                }

                // The motor list is loaded and the manufacturer reset to "Generic" before any part
                // number is handed over from the motor source page.
                this._cVM.LoadDBMotors();
                this._cVM.Manufacturer = "Generic";
                // A motor picked in the motor source step is handed to the motor step by its part
                // number, after the reset above.
                var motorSource = this._stepsList.OfType<ConfigurationWizardMotorSourceView>().FirstOrDefault()?.DataContext as ConfigurationWizard.ConfigurationWizardMotorSourceViewModel;
                // A part number is passed on only when the database option is checked and a motor
                // is actually selected.
                if (motorSource != null && motorSource.IsMotorDatabaseChecked && motorSource.MotorSelected != null)
                    this._cVM.PartNumber = motorSource.MotorSelected.reference;
                // Passes the rotary or linear choice on to the SinCos and digital encoder pages.
                this._cVSE.InitializeSinCos(isRotary);
                this._cVDE.IsRotary = isRotary;

                // Removing the brake page first stops it appearing twice when the actuator page is
                // passed again. Inserting at the current index + 2 puts it right after the motor
                // page. For example, [welcome, actuator, motor, brake, selection] with index 1
                // becomes [welcome, actuator, motor, selection] and then gets the brake back at
                // index 3.
                this._stepsList.Remove(this.configurationWizardBrakeView);

                if (this._cVA.Brake)
                {
                    this._stepsList.Insert(this._currentStepIndex + 2, this.configurationWizardBrakeView);
                }
            }
            //Get the data of the Motor Selection view
            else if (CurrentView == configurationWizardMotorView)
            {
                // The stepper choice is passed to both the selection and auto-tuning view models;
                // any other motor type clears it.
                if (_cVM.MotorType == "Stepper")
                {
                    _cVS.IsStepper = true;
                    _cVAT.IsStepper = true;
                }
                else
                {
                    _cVS.IsStepper = false;
                    _cVAT.IsStepper = false;
                }
            }
            else if (CurrentView == configurationWizardBrakeView)
            {

            }

            //Get the data of the Selection view 
            else if (CurrentView == configurationWizardSelectionView)
            {
                // Every optional later page is removed first; Remove does nothing for a page that
                // is absent. The chosen feedback pages are then added in a fixed order: encoder,
                // SinCos, analog signal, tachometer, SSI. Auto-tuning and report follow. For
                // example, encoder plus SSI gives selection, encoder, SSI, auto-tuning, report,
                // with _numFeedbacks 2.
                this._stepsList.Remove(this.configurationWizardDigitalEncoderView);
                this._stepsList.Remove(this.configurationWizardDigitalHallsView);
                this._stepsList.Remove(this.configurationWizardAnalogHallsView);
                this._stepsList.Remove(this.configurationWizardSinCosView);
                this._stepsList.Remove(this.configurationWizardPWMView);
                this._stepsList.Remove(this.configurationWizardSSIView);
                this._stepsList.Remove(this.configurationWizardAnalogSignalView);
                this._stepsList.Remove(this.configurationWizardTachometerView);
                this._stepsList.Remove(this.configurationWizardOperationView);
                this._stepsList.Remove(this.configurationWizardLimitsProtectionsView);
                this._stepsList.Remove(this.configurationWizardAutoTuningView);
                this._stepsList.Remove(this.configurationWizardReportView);
                this._numFeedbacks = 0;

                if (this._cVS.IsDigitalEncoder)
                {
                    this._stepsList.Add(this.configurationWizardDigitalEncoderView);
                    this._numFeedbacks++;
                }

                if (this._cVS.IsSinCos)
                {
                    this._stepsList.Add(this.configurationWizardSinCosView);
                    this._numFeedbacks++;
                }

                if (this._cVS.IsAnalogSignal)
                {
                    this._stepsList.Add(this.configurationWizardAnalogSignalView);
                    this._numFeedbacks++;
                }

                if (this._cVS.IsTachometer)
                {
                    this._stepsList.Add(this.configurationWizardTachometerView);
                    this._numFeedbacks++;
                }
                if (this._cVS.IsSSI)
                {
                    this._stepsList.Add(this.configurationWizardSSIView);
                    this._numFeedbacks++;
                }
                this._stepsList.Add(this.configurationWizardAutoTuningView);
                this._stepsList.Add(this.configurationWizardReportView);
                Console.WriteLine("numFeedbacks: " + _numFeedbacks);
            }
            //Get the data of the Operation view
            else if (CurrentView == configurationWizardOperationView)
            {
                // Reads the chosen motion mode from the operation page's view model.
                ViewModels.ConfigurationWizard.ConfigurationWizardOperationViewModel cw = configurationWizardOperationView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardOperationViewModel;
                
                // A mode sub-page already right after this page is removed, so changing the mode
                // replaces it instead of stacking a second one. A mode with no case inserts
                // nothing.
                if (this._stepsList[this._currentStepIndex+1]==this.configurationWizardOperationVelocityView ||
                    this._stepsList[this._currentStepIndex + 1] == this.configurationWizardOperationPositionView ||
                    this._stepsList[this._currentStepIndex + 1] == this.configurationWizardOperationTorqueView )
                {
                    this._stepsList.RemoveAt(this._currentStepIndex + 1);
                }
                switch (cw.MotionModeValue)
                {
                    case OperationMode.ProfileVelocity:
                        this._stepsList.Insert(this._currentStepIndex + 1, this.configurationWizardOperationVelocityView);
                        break;
                    case OperationMode.ProfilePosition:
                        this._stepsList.Insert(this._currentStepIndex + 1, this.configurationWizardOperationPositionView);
                        break;
                    case OperationMode.ProfileTorque:
                        this._stepsList.Insert(this._currentStepIndex + 1, this.configurationWizardOperationTorqueView);
                        break;
                    default:
                        break;
                }
            }
            //Get the data of the Operation-Position view
            else if (CurrentView == configurationWizardOperationPositionView)
            {
                ViewModels.ConfigurationWizard.ConfigurationWizardOperationPositionViewModel cw = configurationWizardOperationPositionView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardOperationPositionViewModel;
                // Copies the position profile values into the profiler settings.
                this._profiler.ProfileAcceleration = cw.ProfileAcceleration;
                this._profiler.ProfileDeceleration = cw.ProfileDeceleration;
                this._profiler.ProfileVelocity = cw.ProfileVelocity;
            }
            //Get the data of the Operation Velocity view
            else if (CurrentView == configurationWizardOperationVelocityView)
            {
                // The velocity page supplies only acceleration and deceleration; ProfileVelocity
                // is left as it was.
                ViewModels.ConfigurationWizard.ConfigurationWizardOperationVelocityViewModel cw = configurationWizardOperationVelocityView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardOperationVelocityViewModel;
                this._profiler.ProfileAcceleration = cw.ProfileAcceleration;
                this._profiler.ProfileDeceleration = cw.ProfileDeceleration;
            }
            //Get the data of the Operation Torque view
            else if (CurrentView == configurationWizardOperationTorqueView)
            {
                ViewModels.ConfigurationWizard.ConfigurationWizardOperationTorqueViewModel cw = configurationWizardOperationTorqueView.DataContext as ViewModels.ConfigurationWizard.ConfigurationWizardOperationTorqueViewModel;
                this._profiler.TorqueSlope = cw.TorqueSlope;
            }
            //Get the data of the Autotuning view
            else if (CurrentView == configurationWizardAutoTuningView)
            {
                // The commit starts in the background. Success is taken from auto-tuning right
                // away, so a commit error can later switch WizardSuccess and the report to
                // unsuccessful after the report is already shown.
                if (!this._backgroundWorkerCommitParameters.IsBusy)
                {
                    this._backgroundWorkerCommitParameters.RunWorkerAsync();
                }
                if (this._cVAT.AutoTuningSucceed)
                {
                    WizardSuccess = true;
                }
                else
                {
                    WizardSuccess = false;
                }

                // The report receives the success result and the sensorless state from auto-tuning
                // before it is shown.
                this._cVR.IsSuccess = WizardSuccess;
                this._cVR.IsSensorless = _cVAT.isSensorless;
            }
            //Get the data of the Report view
            else if (CurrentView == configurationWizardReportView)
            {
                // The flag is set before Close so that it is already true when the window's
                // closing code runs.
                this.IsClosedFromReport = true;
                this._window.Close();
            }
            //FOR SSI VIEW

            else if (CurrentView == configurationWizardSSIView)
            {
                // Only "Linear Motor with Linear Load" zeroes the multi-turn values; other choices
                // keep them.
                switch (_cVA.CurrentElectroMechanical)
                {
                    case "Linear Motor with Linear Load":
                        _cVSSI.MultiTurnBits = 0;
                        _cVSSI.MultiTurnStartBit = 0;
                        break;
                    default:
                        break;
                }
            }
            // On the last page the index stays put, so pressing Continue again only re-runs the
            // branch for the page being left.
            if (this._currentStepIndex < this._stepsList.Count - 1)
            {
                this._currentStepIndex = this._currentStepIndex + 1;
                CurrentView = this._stepsList[this._currentStepIndex];

                if (CurrentView == configurationWizardAutoTuningView)
                {
                    // The tests are initialised every time the auto-tuning page is entered going
                    // forward, including after coming back to it.
                    _cVAT.InitializeTests();
                }
            }
            updateWizardPosition();
        }

        //COMMAND -> BACK
        public ICommand BackCommand
        {
            get;
            private set;
        }
        public void OnBack(object arg)
        {
            // Leaving index 1 returns to the welcome page, so the welcome state and the hidden
            // Back button are restored here.
            if (_currentStepIndex == 1)
            {
                IsWelcomeWindow = true;
                IsBackVisible = System.Windows.Visibility.Collapsed;
            }
            if (_currentStepIndex > 0)
            {
                // Going back only moves the index. Pages inserted or removed by OnContinue stay as
                // they are until the page that changed them is left going forward again.
                this._currentStepIndex = (this._currentStepIndex > 0) ? this._currentStepIndex - 1 : this._currentStepIndex;
                CurrentView = _stepsList[this._currentStepIndex];
            }

            updateWizardPosition();
        }

        /// <summary>
        /// Sets the progress value and marker brushes for the new page. Pages with no branch, such
        /// as welcome or the motor source page, keep the previous values. The report and
        /// auto-tuning flags and the Continue check are refreshed on every move.
        /// </summary>
        private void updateWizardPosition()
        {

            IsReportWindow = (CurrentView == configurationWizardReportView);
            IsAutotuningStep = (CurrentView == configurationWizardAutoTuningView);
            // Makes bindings re-run the checks for the new page, which also resets the tooltip
            // state.
            OnPropertyChanged("IsContinueEnabled");
            ContinueText = "Continue";

            // The actuator page is progress 0 and resets the motor marker.
            if (CurrentView == configurationWizardActuatorView)
            {
                WizardStep = 0;
                EllipseMotor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
            }
            
            else if (CurrentView == configurationWizardActuatorView)
            {
                WizardStep = 0;
                EllipseMotor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
            }
            else if (CurrentView == configurationWizardMotorView)
            {
                // The motor page is progress 35, marks the motor step with ellipseColor and resets
                // the feedback marker.
                WizardStep = 35;
                EllipseMotor = ellipseColor;
                EllipseFeedbacks = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
            }
            else if (CurrentView == configurationWizardBrakeView)
            {

                // The brake page is progress 50 and resets the feedback marker.
                WizardStep = 50;
                EllipseFeedbacks = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
            }

            else if (CurrentView == configurationWizardSelectionView)
            {
                // The selection page is progress 65 and marks the feedback step.
                WizardStep = 65;
                EllipseFeedbacks = ellipseColor;
                EllipseAutoTuning = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
            }
            else if (CurrentView == configurationWizardDigitalEncoderView || CurrentView == configurationWizardDigitalHallsView || CurrentView == configurationWizardAnalogHallsView || CurrentView == configurationWizardSinCosView ||
                CurrentView == configurationWizardSSIView || CurrentView == configurationWizardPWMView || CurrentView == configurationWizardAnalogSignalView || CurrentView == configurationWizardTachometerView)
            {
                // Every feedback page shares progress 80 and keeps the feedback step marked.
                WizardStep = 80;
                EllipseFeedbacks = ellipseColor;
                EllipseAutoTuning = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
            }
            else if (CurrentView == configurationWizardOperationView)
            {
                // The operation pages use 75 and 85, and the command page uses 69, each with its
                // own value.
                WizardStep = 75;
                EllipseFeedbacks = ellipseColor;
            }
            else if (CurrentView == configurationWizardOperationVelocityView)
            {
                WizardStep = 85;
                EllipseFeedbacks = ellipseColor;
            }
            else if (CurrentView == configurationWizardOperationPositionView)
            {
                WizardStep = 85;
                EllipseFeedbacks = ellipseColor;
            }
            else if (CurrentView == configurationWizardOperationTorqueView)
            {
                WizardStep = 85;
                EllipseFeedbacks = ellipseColor;
            }
            else if (CurrentView == configurationWizardOperationCommandView)
            {
                WizardStep = 69;
            }
            else if (CurrentView == configurationWizardLimitsProtectionsView)
            {
                // The limits page is progress 75 and resets the auto-tuning marker.
                WizardStep = 75;
                EllipseAutoTuning = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
            }
            else if (CurrentView == configurationWizardAutoTuningView)
            {
                // The auto-tuning page is progress 100, marks the auto-tuning step and resets the
                // test marker.
                WizardStep = 100;
                EllipseAutoTuning = ellipseColor;
                EllipseTest = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363636"));
                ContinueText = "Continue";
            }
            else if (CurrentView == configurationWizardReportView)
            {
                // Only the report page changes the caption to "Finish"; pressing it there closes
                // the window in OnContinue.
                ContinueText = "Finish";
            }
        }
    }
}
