/*
 * Options dialog view model: the constructor copies each option from ConfigurationManager into a
 * backing field through its property setter, and the dialog's controls then edit only those
 * fields. OkCommand writes every loaded key back, saves the configuration once, refreshes the
 * status bar and toolbar, and pushes the two timeouts to each node of each online controller.
 * CancelCommand only restores the language, which is applied as soon as it is chosen. CurrentItem
 * holds a section name, and five visibility properties compare against it so that one section at a
 * time is shown. The view must set Window before either command runs, because both close it
 * without a null check.
 */
using System;
using System.Collections.Generic;
using Unity;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Telerik.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using MCManager.Models;
using MCLocalization;
using MCTools.Models;


namespace MCTools.ViewModels
{
    /// <summary>
    /// View model for the options dialog. Edits stay in fields until OK writes them to the
    /// configuration; the language is the exception.
    /// </summary>
    public class OptionsWindowViewModel : ViewModelBase
    {
        private readonly IRegionManager _regionManager;
        /// <summary>
        /// Cached singleton; the constructor uses it to find the controller for the current drive.
        /// </summary>
        private MCManagerClass _mcManager;
        /// <summary>
        /// Null when the current drive is not among the online controllers.
        /// </summary>
        private MotionController _myMC;
        private string _sWindowHeader;
        private RadWindow _window;

        /// <summary>
        /// Section name compared by exact, case-sensitive string equality in the five visibility
        /// getters, so "general" would show nothing.
        /// </summary>
        string _sCurrentItem;

        /// <summary>
        /// Text brushes for the watchdog controls, taken from the configured theme colours.
        /// </summary>
        SolidColorBrush _active;
        /// <summary>
        /// Returned by WatchDogColor when the watchdog is off; _active is returned when it is on.
        /// </summary>
        SolidColorBrush _inactive;

        /// <summary>
        /// Each of these fields mirrors a configuration key. InitSettings fills them through the
        /// property setters, and SaveSettings writes them back on OK.
        /// </summary>
        bool _bAutoDetectXDD;
        bool _bAutoUploadParameters;
        bool _bAutoActivateBinary;
        bool _bAutoScanDevices;
        bool _bEnableMotorInStatusBar;

        bool _bShowGettingStartSlides;
        bool _bShowRemoteConfiguration;
        bool _bEnableTooltips;
        bool _bEnableComSelection;
        /// <summary>
        /// Unsigned, so a negative timeout cannot be held. On OK it is saved and also applied to
        /// every node of the online controllers.
        /// </summary>
        uint _u32IOTimeout;
        uint _u32ChangeStateTimeout;

        bool _bBlackListEnabled;

        /// <summary>
        /// Stored in the form SetNewLanguage accepts, not as a friendly name, so OnCancel can pass
        /// it back without converting it.
        /// </summary>
        string _sInitialLanguage;

        bool _bGeneralPurposeRegistersWriteEnabled;
        bool _isSaveToNonVolatileCheckedInWriteWindow;
        bool _isStatusWordOnRequestWhenSerialCommunicationEnabled;

        bool _bWatchDogActive;
        uint _u32WatchDogTime;
        uint _u32WatchDogSampleRate;
        bool _bControlLoopsNativeUnits;
        uint _u32MotionPollingTime;
        bool _bDownloadBios;
        uint _u32MacrosPollingTime;
        /// <summary>
        /// Value of DownloadBios when the dialog opened, used to detect whether the user changed
        /// it.
        /// </summary>
        bool _bDownloadBiosBK;

        bool _bAskConfigurationWizard;
        bool _bFullLogConfigurationWizard;
        bool _bComboBoxConfigurationWizard;
        bool _bEnableMotorDatabaseConfigurationWizard;
        bool _bVelocityTuning;
        bool _bPositionTuning;
        bool _bElectricalCompatibilityTest;

        bool _bEnableVersionUpdater;

        /// <summary>
        /// Runs once per dialog: it looks up services, sets the header and the first section,
        /// builds the watchdog brushes, loads the settings, creates the commands and remembers the
        /// starting language.
        /// </summary>
        public OptionsWindowViewModel()
        {
            // Get Region Manager
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            // Get Motion Controller
            _mcManager = MCManagerClass.Instance;
            // Only the drive name is used to look up the online controller.
            string current_drive_name = _mcManager.CurrentDriveInfo.Name;
            _myMC = _mcManager.getOnlineMCByName(current_drive_name);

            // The header is fixed text and does not include the drive name.
            WindowHeader = "OPTIONS";

            // Must match one of the section names tested by the visibility properties, or no
            // section is shown.
            _sCurrentItem = "General";

            // The unboxing casts to Color throw if either theme key holds something other than a
            // Color. The brushes are built before InitSettings, so WatchDogColor already has a
            // brush when IsWatchDogActive is loaded and notified.
            _active = new SolidColorBrush((Color)ConfigParametersManager.Instance.GetValue("base_enabled_text_color"));
            _inactive = new SolidColorBrush((Color)ConfigParametersManager.Instance.GetValue("base_disabled_text_color"));

            // Every setter called here raises PropertyChanged, so each loaded value is announced
            // as it is stored.
            InitSettings();

            // Both commands take an unused argument and end by closing Window.
            OkCommand = new DelegateCommand<object>(OnOk);
            CancelCommand = new DelegateCommand<object>(OnCancel);
            // The language is applied as soon as it is chosen, so this value is kept to undo it on
            // Cancel.
            _sInitialLanguage = LanguageManager.GetNewLanguage();
        }

        /// <summary>
        /// Supplied from outside after construction; nothing else in this class assigns it.
        /// </summary>
        public RadWindow Window
        {
            get
            {
                return _window;
            }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
            }
        }

        public string WindowHeader
        {
            get
            {
                return _sWindowHeader;
            }
            set
            {
                _sWindowHeader = value;
                OnPropertyChanged("WindowHeader");
            }
        }

        /// <summary>
        /// The setter accepts any string, and a value that matches no section collapses all five
        /// sections.
        /// </summary>
        public string CurrentItem
        {
	        get
	        {
		        return _sCurrentItem;
	        }
	        set
	        {
                _sCurrentItem = value;
                OnPropertyChanged("CurrentItem");
                // Every section's visibility depends on CurrentItem, so all of them are refreshed
                // together.
                updateOptionsVisibility();
	        }
        }

        public bool IsBlackListEnabled
        {
            get
            {
                return _bBlackListEnabled;
            }
            set
            {
                _bBlackListEnabled = value;
                OnPropertyChanged("IsBlackListEnabled");
            }
        }

        /// <summary>
        /// Loaded and saved under a key with the same name as the property.
        /// </summary>
        public bool IsGeneralPurposeRegistersWriteEnabled
        {
            get
            {
                return _bGeneralPurposeRegistersWriteEnabled;
            }
            set
            {
                _bGeneralPurposeRegistersWriteEnabled = value;
                OnPropertyChanged("IsGeneralPurposeRegistersWriteEnabled");
            }
        }

        /*
         *  Settings
         */

        public bool AutoDetectXDD
        {
            get
            {
                return _bAutoDetectXDD;
            }
            set
            {
                _bAutoDetectXDD = value;
                OnPropertyChanged("AutoDetectXDD");
            }
        }

        /// <summary>
        /// Saved even when hardware is disabled, so the forced true value from InitSettings is then
        /// written back to the configuration.
        /// </summary>
        public bool AutoUploadParameters
        {
            get
            {
                return _bAutoUploadParameters;
            }
            set
            {
                _bAutoUploadParameters = value;
                OnPropertyChanged("AutoUploadParameters");
            }
        }

        /// <summary>
        /// Hidden when hardware is disabled; InitSettings then forces the value to true.
        /// </summary>
        public Visibility AutoUploadParametersVisibility
        {
            // HARDWARE_ENABLED is read on every get and unboxed as bool, so a non-bool value
            // throws here as well as in InitSettings.
            get
            {
                if ((bool)ConfigurationManager.Instance.GetValue("HARDWARE_ENABLED"))
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public bool AutoActivateBinary
        {
            get
            {
                return _bAutoActivateBinary;
            }
            set
            {
                _bAutoActivateBinary = value;
                OnPropertyChanged("AutoActivateBinary");
            }
        }

        public bool EnableMotorInStatusBar
        {
            get
            {
                return _bEnableMotorInStatusBar;
            }
            set
            {
                _bEnableMotorInStatusBar = value;
                OnPropertyChanged("EnableMotorInStatusBar");
            }
        }

        public bool ShowGettingStartSlides
        {
            get
            {
                return _bShowGettingStartSlides;
            }
            set
            {
                _bShowGettingStartSlides = value;
                OnPropertyChanged("ShowGettingStartSlides");
            }
        }

        public bool ShowRemoteConfiguration
        {
            get
            {
                return _bShowRemoteConfiguration;
            }
            set
            {
                _bShowRemoteConfiguration = value;
                OnPropertyChanged("ShowRemoteConfiguration");
            }
        }

        public bool EnableTooltips
        {
            get
            {
                return _bEnableTooltips;
            }
            set
            {
                _bEnableTooltips = value;
                OnPropertyChanged("EnableTooltips");
            }
        }

        public bool EnableComSelection
        {
            get
            {
                return _bEnableComSelection;
            }
            set
            {
                _bEnableComSelection = value;
                OnPropertyChanged("EnableComSelection");
            }
        }

        /// <summary>
        /// Reads ConfigParametersManager rather than ConfigurationManager and raises no change
        /// notification, so a binding sees a new value only when it reads the property again.
        /// </summary>
        public Visibility BinarySettingVisibility
        {
            get
            {
                if ((bool)ConfigParametersManager.Instance.GetValue("serial_rs232_active"))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The expression form of OnPropertyChanged takes the property name from the lambda, giving
        /// the same notification as passing "AutoScanDevices".
        /// </summary>
        public bool AutoScanDevices
        {
            get
            {
                return _bAutoScanDevices;
            }

            set
            {
                _bAutoScanDevices = value;
                OnPropertyChanged(() => AutoScanDevices);
            }
        }

        public uint IOTimeout
        {
            get
            {
                return _u32IOTimeout;
            }
            set
            {
                _u32IOTimeout = value;
                OnPropertyChanged("IOTimeout");
            }
        }

        /// <summary>
        /// Stored under the key ChangeStateMachineStatusTimeout1 and passed to each node's state
        /// machine as the status transition timeout.
        /// </summary>
        public uint ChangeStateTimeout
        {
            get
            {
                return _u32ChangeStateTimeout;
            }
            set
            {
                _u32ChangeStateTimeout = value;
                OnPropertyChanged("ChangeStateTimeout");
            }
        }

        public bool IsSaveToNonVolatileCheckedInWriteWindow
        {
            get { return _isSaveToNonVolatileCheckedInWriteWindow; }
            set
            {
                _isSaveToNonVolatileCheckedInWriteWindow = value;
                OnPropertyChanged("IsSaveToNonVolatileCheckedInWriteWindow");
            }
        }

        public bool IsStatusWordOnRequestWhenSerialCommunicationEnabled
        {
            get { return _isStatusWordOnRequestWhenSerialCommunicationEnabled; }
            set 
            {
                _isStatusWordOnRequestWhenSerialCommunicationEnabled = value; 
                OnPropertyChanged("IsStatusWordOnRequestWhenSerialCommunicationEnabled"); 
            }
        }

        public bool AskConfigurationWizard
        {
            get
            {
                return _bAskConfigurationWizard;
            }
            set
            {
                _bAskConfigurationWizard = value;
                OnPropertyChanged("AskConfigurationWizard");
            }
        }

        public bool FullLogConfigurationWizard
        {
            get
            {
                return _bFullLogConfigurationWizard;
            }
            set
            {
                _bFullLogConfigurationWizard = value;
                OnPropertyChanged("FullLogConfigurationWizard");
            }
        }

        public bool ComboBoxConfigurationWizard
        {
            get
            {
                return _bComboBoxConfigurationWizard;
            }
            set
            {
                _bComboBoxConfigurationWizard = value;
                OnPropertyChanged("ComboBoxConfigurationWizard");
            }
        }

        public bool EnableMotorDatabaseConfigurationWizard
        {
            get
            {
                return _bEnableMotorDatabaseConfigurationWizard;
            }
            set
            {
                _bEnableMotorDatabaseConfigurationWizard = value;
                OnPropertyChanged("EnableMotorDatabaseConfigurationWizard");
            }
        }

        /// <summary>
        /// Queried from UpdatesManager on every read; it is never saved, unlike
        /// EnableVersionUpdater.
        /// </summary>
        public bool IsUpdaterAvailable
        {
            get
            {
                return UpdatesManager.Instance.IsUpdaterAvailable();
            }
        }

        public bool EnableVersionUpdater
        {
            get
            {
                return _bEnableVersionUpdater;
            }
            set
            {
                _bEnableVersionUpdater = value;
                OnPropertyChanged("EnableVersionUpdater");
            }
        }

        public bool IsWatchDogActive
        {
            get
            {
                return _bWatchDogActive;
            }
            set
            {
                _bWatchDogActive = value;
                OnPropertyChanged("IsWatchDogActive");
                // WatchDogColor is derived from this flag and has no setter, so it is notified
                // here.
                OnPropertyChanged("WatchDogColor");
            }
        }

        /// <summary>
        /// Chooses between the two theme brushes built in the constructor; the setter of
        /// IsWatchDogActive is what makes the view read it again.
        /// </summary>
        public Brush WatchDogColor
        {
            get
            {
                if (_bWatchDogActive)
                {
                    return _active;
                }
                else
                {
                    return _inactive;
                }
            }
        }

        public uint WatchDogTime
        {
            get
            {
                return _u32WatchDogTime;
            }
            set
            {
                _u32WatchDogTime = value;
                OnPropertyChanged("WatchDogTime");
            }
        }

        public uint WatchDogSampleRate
        {
            get
            {
                return _u32WatchDogSampleRate;
            }
            set
            {
                _u32WatchDogSampleRate = value;
                OnPropertyChanged("WatchDogSampleRate");
            }
        }

        public bool EnableControlLoopsNativeUnits
        {
            get
            {
                return _bControlLoopsNativeUnits;
            }
            set
            {
                _bControlLoopsNativeUnits = value;
                OnPropertyChanged("EnableControlLoopsNativeUnits");
            }
        }

        public bool EnableVelocityTuning
        {
            get
            {
                return _bVelocityTuning;
            }
            set
            {
                _bVelocityTuning = value;
                OnPropertyChanged("EnableVelocityTuning");
            }
        }

        public bool EnablePositionTuning
        {
            get
            {
                return _bPositionTuning;
            }
            set
            {
                _bPositionTuning = value;
                OnPropertyChanged("EnablePositionTuning");
            }
        }

        public bool EnableElectricalCompatibilityTest
        {
            get
            {
                return _bElectricalCompatibilityTest;
            }
            set
            {
                _bElectricalCompatibilityTest = value;
                OnPropertyChanged("EnableElectricalCompatibilityTest");
            }
        }

        public uint MotionPollingTime
        {
            get
            {
                return _u32MotionPollingTime;
            }
            set
            {
                _u32MotionPollingTime = value;
                OnPropertyChanged("MotionPollingTime");
            }
        }

        /// <summary>
        /// SaveSettings compares this value with the one captured at load time to decide whether
        /// controllers must be updated.
        /// </summary>
        public bool DownloadBios
        {
            get
            {
                return _bDownloadBios;
            }
            set
            {
                _bDownloadBios = value;
                OnPropertyChanged("DownloadBios");
            }
        }

        public uint MacrosPollingTime
        {
            get
            {
                return _u32MacrosPollingTime;
            }
            set
            {
                _u32MacrosPollingTime = value;
                OnPropertyChanged("MacrosPollingTime");
            }
        }

        /// <summary>
        /// Friendly names are shown; CurrentLanguage converts them back when a choice is made.
        /// </summary>
        public List<string> LanguageList
        {
            // A new list is built on every read from supported_languages, which must be stored as
            // a List<String> or the cast throws.
            get
            {
                return LanguageManager.GetFriendlyLanguageNameList((List<String>)ConfigParametersManager.Instance.GetValue("supported_languages")); 
            }
        }

        /// <summary>
        /// The getter converts the current language to its friendly name, so it matches an entry of
        /// LanguageList.
        /// </summary>
        public string CurrentLanguage
        {
            get
            {
                return LanguageManager.GetFriendlyLanguageName(LanguageManager.GetNewLanguage());
            }
            // Applies immediately, not on OK, which is why OnCancel restores the initial language.
            set
            {
                // The friendly name from the combo box is converted back before it is applied;
                // SetNewLanguage never receives the display text.
                LanguageManager.SetNewLanguage(LanguageManager.GetNonFriendlyLanguageName(value));
                OnPropertyChanged("CurrentLanguage");
                // The restart hint depends on the language just set.
                OnPropertyChanged("RestartApplicationMessageVisibility");
            }
        }

        public Visibility LanguageComboBoxVisibility
        {
            get
            {
                // Builds the same list as LanguageList. For example, two supported languages give
                // a count of 2 and a visible box, while one language gives 1 and a collapsed box.
                List<string> sLanguageList = LanguageManager.GetFriendlyLanguageNameList((List<String>)ConfigParametersManager.Instance.GetValue("supported_languages"));

                Visibility visibility;

                // With one or no supported languages there is nothing to choose, so the box is
                // hidden.
                if (sLanguageList.Count > 1)
                {
                    visibility = Visibility.Visible;
                }
                else
                {
                    visibility = Visibility.Collapsed;
                }

                return visibility;
            }
        }

        public Visibility RestartApplicationMessageVisibility
        {
            get
            {
                // True only when LanguageManager reports that the chosen language needs a restart;
                // otherwise the hint stays hidden.
                if (LanguageManager.MustRestartApplication() == false)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }


        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Settings are saved before closing; the chosen language is kept as already applied.
        /// </summary>
        public void OnOk(object arg)
        {
            // If SaveSettings throws, for example from SaveConfiguration, Close is never reached
            // and the dialog stays open.
            SaveSettings();
            Window.Close();
        }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Only the language needs undoing; the other edits were never written out.
        /// </summary>
        public void OnCancel(object arg)
        {
            //Restore the initial language
            LanguageManager.SetNewLanguage(_sInitialLanguage);
            // The restore runs even if the language was never changed, in which case it sets the
            // same value again.
            Window.Close();
        }

        // Internal

        private void InitSettings()
        {
            // Convert.ToBoolean turns a null value into false and a "True" string into true, but
            // throws FormatException for other text; Convert.ToUInt32 likewise turns null into 0
            // and throws on non-numeric text.
            AutoDetectXDD = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutoDetectXDD"));
            AutoUploadParameters = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutoUploadParameters"));
            // Without hardware the stored value is overridden and its control is hidden, so the
            // user cannot change it.
            if (!(bool)ConfigurationManager.Instance.GetValue("HARDWARE_ENABLED"))
            {
                // Replaces whatever was just loaded, so the stored value is ignored while hardware
                // is disabled.
                AutoUploadParameters = true;
            }
            AutoActivateBinary = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutomaticallyActivateBinary"));
            EnableMotorInStatusBar = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableMotorInStatusBar"));
            ShowGettingStartSlides = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("ShowGettingStartSlides"));
            ShowRemoteConfiguration = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("ShowRemoteConfiguration"));
            EnableTooltips = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableTooltips"));
            EnableComSelection = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableComSelection"));
            AutoScanDevices = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutomaticallyScanDevices"));
            IOTimeout = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("IOTimeout"));
            // The property name and the configuration key differ; SaveSettings uses the same key.
            ChangeStateTimeout = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("ChangeStateMachineStatusTimeout1"));

            IsGeneralPurposeRegistersWriteEnabled = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsGeneralPurposeRegistersWriteEnabled"));
            IsSaveToNonVolatileCheckedInWriteWindow = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsSaveToNonVolatileCheckedInWriteWindow"));
            IsStatusWordOnRequestWhenSerialCommunicationEnabled = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsStatusWordOnRequestWhenSerialCommunicationEnabled"));

            IsWatchDogActive = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsWatchDogActive"));
            WatchDogTime = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("WatchDogTime"));
            WatchDogSampleRate = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("WatchDogSampleRate"));
            // This key contains spaces, and the same spelling must be used in SaveSettings.
            EnableControlLoopsNativeUnits = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("Control Loop native units"));
            DownloadBios = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("DownloadBios"));
            MacrosPollingTime = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("MacrosPollingTime"));
            // Taken after DownloadBios is loaded so SaveSettings can compare against the starting
            // value.
            _bDownloadBiosBK = _bDownloadBios;
            AskConfigurationWizard = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AskConfigurationWizard"));
            FullLogConfigurationWizard = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("FullLogConfigurationWizard"));
            ComboBoxConfigurationWizard = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("ComboBoxConfigurationWizard"));

            EnableVelocityTuning = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("VelocityTuningEnabled"));
            EnablePositionTuning = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("PositionTuningEnabled"));
            EnableElectricalCompatibilityTest = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("ElectricalCompatibilityTestEnabled"));

            EnableMotorDatabaseConfigurationWizard = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableMotorDatabaseConfigurationWizard"));

            EnableVersionUpdater = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("VersionUpdaterEnabled"));
        }

        private void SaveSettings()
        {
            // Writes the same keys that InitSettings reads, though in a different order;
            // MotionPollingTime and IsBlackListEnabled are not among them.
            ConfigurationManager configuration_manager = ConfigurationManager.Instance;
            configuration_manager.SetValue("AutoDetectXDD", AutoDetectXDD);
            configuration_manager.SetValue("AutomaticallyActivateBinary", AutoActivateBinary);
            configuration_manager.SetValue("EnableMotorInStatusBar", EnableMotorInStatusBar);
            // Status bar and toolbar are updated directly so the change shows without a restart.
            Statusbar.Instance.IsEnableVisibility = EnableMotorInStatusBar;
            configuration_manager.SetValue("ShowGettingStartSlides", ShowGettingStartSlides);
            configuration_manager.SetValue("ShowRemoteConfiguration", ShowRemoteConfiguration);
            // Changes the remote toolbar button directly through the Toolbar singleton's field.
            Toolbar.Instance._remoteToolbarButton.ButtonVisibility = ShowRemoteConfiguration ? Visibility.Visible : Visibility.Collapsed;
            configuration_manager.SetValue("EnableTooltips", EnableTooltips);
            configuration_manager.SetValue("EnableComSelection", EnableComSelection);
            configuration_manager.SetValue("AutomaticallyScanDevices", AutoScanDevices);
            configuration_manager.SetValue("AutoUploadParameters", AutoUploadParameters);
            configuration_manager.SetValue("IOTimeout", IOTimeout);
            configuration_manager.SetValue("ChangeStateMachineStatusTimeout1", ChangeStateTimeout);

            configuration_manager.SetValue("IsGeneralPurposeRegistersWriteEnabled", IsGeneralPurposeRegistersWriteEnabled);
            configuration_manager.SetValue("IsSaveToNonVolatileCheckedInWriteWindow", IsSaveToNonVolatileCheckedInWriteWindow);
            configuration_manager.SetValue("IsStatusWordOnRequestWhenSerialCommunicationEnabled", IsStatusWordOnRequestWhenSerialCommunicationEnabled);

            configuration_manager.SetValue("IsWatchDogActive", IsWatchDogActive);
            configuration_manager.SetValue("WatchDogTime", WatchDogTime);
            configuration_manager.SetValue("WatchDogSampleRate", WatchDogSampleRate);
            configuration_manager.SetValue("Control Loop native units", EnableControlLoopsNativeUnits);
            configuration_manager.SetValue("DownloadBios", DownloadBios);
            configuration_manager.SetValue("MacrosPollingTime", MacrosPollingTime);
            // Only when the option changed: each online controller's BiosDownloaded is set to the
            // opposite of the new value.
            if (_bDownloadBiosBK != _bDownloadBios)
            {
                // Example: DownloadBios opened as false and was switched to true, so every online
                // controller gets BiosDownloaded = false. Switched from true to false, it gets
                // true. A setting toggled and then restored compares equal and changes nothing.
                foreach (MotionController MC in MCManagerClass.Instance.OnlineMControllers)
                {
                    MC.BiosDownloaded = !DownloadBios;
                }
            }
            configuration_manager.SetValue("AskConfigurationWizard", AskConfigurationWizard);
            configuration_manager.SetValue("FullLogConfigurationWizard", FullLogConfigurationWizard);
            configuration_manager.SetValue("ComboBoxConfigurationWizard", ComboBoxConfigurationWizard);
            configuration_manager.SetValue("EnableMotorDatabaseConfigurationWizard", EnableMotorDatabaseConfigurationWizard);

            configuration_manager.SetValue("PositionTuningEnabled", EnablePositionTuning);
            configuration_manager.SetValue("VelocityTuningEnabled", EnableVelocityTuning);
            configuration_manager.SetValue("ElectricalCompatibilityTestEnabled", EnableElectricalCompatibilityTest);

            configuration_manager.SetValue("VersionUpdaterEnabled", EnableVersionUpdater);

            // Everything is written in one go after all keys are set.
            configuration_manager.SaveConfiguration();

            // New timeouts are pushed to every node of every online controller. A failure leaves
            // the remaining nodes untouched and is ignored, though the values are already saved.
            try
            {
                // Walks controllers, then channels, then nodes. An exception at any level stops
                // the whole walk, and the catch below hides it.
                foreach (MotionController MC in MCManagerClass.Instance.OnlineMControllers)
                {
                    foreach (MCLIB_NET.Channel chnl in MC.OnlineInfo.Device.Instance.ChannelsGet())
                    {
                        foreach (MCLIB_NET.INode inode in chnl.NodesGet())
                        {
                            // The IOTimeout value is passed unchanged to each node, with the same
                            // uint value that was saved.
                            inode.SetCommunicationTimeout(IOTimeout);
                            inode.MotionController.StateMachine.SetStatusTransitionTimeout(ChangeStateTimeout);
                        }
                    }
                }
            }
            catch
            { }

        }

        /*
         *  Visibility
         */

        private void updateOptionsVisibility()
        {
            // These five names must match the visibility properties below, or a section would not
            // refresh when CurrentItem changes.
            OnPropertyChanged("GeneralVisibility");
            OnPropertyChanged("SettingsVisibility");
            OnPropertyChanged("MotionVisibility");
            OnPropertyChanged("MacrosVisibility");
            OnPropertyChanged("CWVisibility");
        }

        public Visibility GeneralVisibility
        {
            get
            {
                // These section names are the values CurrentItem is expected to take.
                if (_sCurrentItem == "General")
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility SettingsVisibility
        {
            get
            {
                // Visible only when CurrentItem is exactly "Settings".
                if (_sCurrentItem == "Settings")
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility CWVisibility
        {
            get
            {
                // This section name contains a space, unlike the others, and must be matched
                // exactly.
                if (_sCurrentItem == "Configuration Wizard")
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility MotionVisibility
        {
            get
            {
                // Visible only when CurrentItem is exactly "Motion".
                if (_sCurrentItem == "Motion")
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility MacrosVisibility
        {
            get
            {
                // Visible only when CurrentItem is exactly "Macros".
                if (_sCurrentItem == "Macros")
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

    }
}
