/*
 * Holds one drive's object dictionary as a list of MCObject entries, each with an edited Value and
 * a SyncValue that mirrors the drive or file, and exposes it as a bindable view model and settings
 * tree root. Offline instances fill the list from XDC/XDD files and copy Value into SyncValue.
 * Online instances route reads and writes through a MotionControllerNetCommunicator and throw when
 * used offline. Configuration helpers created in initializeConfigHelpers feed
 * setTreeNodesVisibility and the Update*Warnings checks, which do nothing while
 * isReadingAllCategories is set. Two background workers apply state-machine changes and
 * periodically rewrite a status-word register as a watchdog.
 */
using MCLIB_NET;
using MCLocalization;
using MCManager.Models.Enums;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using MCManager.ViewModels;
using MCManager.ViewModels.ViewHelpers;
using MCManager.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    /// <summary>
    /// Serves both as the model for one drive and as the root node of its settings tree. Items
    /// holds the category nodes built by createModuleList, and ItemsBase holds a deep copy of them.
    /// Name carries the unique id, so two controllers of the same drive type still get distinct
    /// navigation and tree owner ids.
    /// </summary>
    public class MotionController : ViewModelBase, ITreeItem
    {
        // Motion controller properties

        // Name of the drive
        private string _sName;
        /// <summary>
        /// Error text placed on MCObjectErrorInfo entries by loadValuesFromXDCOnlineMC. It is used
        /// when a file entry has no counterpart in the current register list. It is also used as
        /// the parent-level marker when a subindex lookup throws.
        /// </summary>
        private const string OBJECT_DOES_NOT_EXIST_IN_CURRENT_DRIVE_TEXT = "Object does not exist in current Drive";
        /// <summary>
        /// Parent-level marker text. loadValuesFromXDCOnlineMC adds it at most once per file object
        /// whose subindexes are missing from the drive, ahead of the per-subindex errors.
        /// </summary>
        private const string SOME_SUBINDEXES_HAVE_BEEN_MODIFIED_TEXT = "Some subindexes have been modified, see below";

        // Constants regarding to H/W versions
        private const string REGISTER_BRAKE_OPTIONS_INDEX = "0x2A05";
        /// <summary>
        /// Holds the text "0x01". Besides its named purpose, it is passed as a plain subindex 1 to
        /// getObjectByIndex in ChangeNodeID, setTreeNodesVisibility and createModuleList, so
        /// editing it moves those lookups as well.
        /// </summary>
        private const string REGISTER_BRAKE_OPTIONS_SUBINDEX_AVAILABLE = "0x01";
        private const string REGISTER_BRAKE_OPTIONS_SUBINDEX_DIGITAL_OUTPUT_USED_DEPRECATED = "0x02";

        // Register and constants for watchdog
        private const string REGISTER_GPO_MAPPING_PARAMETER_INDEX = "0x2A11";
        /// <summary>
        /// Holds "0x00". EnableWatchDog and DisableWatchDog pass it as subindex 0 when looking up
        /// registers 0x100C and 0x100D. getObjectByIndex only returns an object without subindexes
        /// when the requested subindex parses to 0.
        /// </summary>
        private const string REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE = "0x00";

        /// <summary>
        /// Zero is the index the GPO and GPI mapping lookups yield for a function mapped to no pin.
        /// The brake, homing and enable/disable warning checks compare against it, the GPI-based
        /// checks included.
        /// </summary>
        private const byte NOT_CONFIGURED_TO_ANY_GPO = 0;
        private const byte MINIMUM_VALID_DIGITAL_OUTPUT_INDEX = 1;
        private const byte MAXIMUM_VALID_DIGITAL_OUTPUT_INDEX = 8;

        // Emergency error code: CAN in error passive mode
        private const ushort EMCYERRC_CAN_IN_ERROR_PASSIVE_MODE = 33056;

        // Number of available macros
        private const ushort u16CAvailableMacros = 60;

        // Type of Motion Controller (Offline, LIVE)
        private MotionControllerType _type;

        // Returns if motion controller is different to the one in file.
        // Condition is to be different
        private bool _bIsStateChanged;

        // Online data
        private MCOnlineInfo _onlineInfo;

        // Register values list (list of Object Dictionary objects)
        private ObservableCollection<MCObject> _objectsList;

        // True if values are decimal format
        // False if values are hexadecimal format
        private bool _bDecimalValues;

        // Deserializer
        private MotionControllerFileSerializer _serializer;

        // Net Communicator
        private MotionControllerNetCommunicator _netCommunicator;

        // Configuration helper for this object
        private MotionControllerConfigurationHelper _helper;

        // Configuration helper for the equivalent that has synchronized (if this an online MC)
        private MotionControllerConfigurationHelper _helperSync;

        // Configuration Saver for this object
        private MotionControllerConfigurationSaver _saver;

        // Units converter for this object
        private UnitsConverter _unitsConverter;

        // Information for navigation
        private NavigationInfo _navInfo;

        // Icon
        private string _sIconName;
        /// <summary>
        /// Icon path returned by IconName while the node is selected; the unselected path lives in
        /// _sIconName and is what the IconName setter replaces.
        /// </summary>
        private string _sIconNameSelected;

        // TreeView is selected
        private bool _bIsSelected;

        // TreeView node is expanded
        private bool _bIsExpanded;

        // TreeView items below this node
        private ObservableCollection<ITreeItem> _treeItems;
        /// <summary>
        /// Deep copy of _treeItems, produced by copyAllNodes at the end of createModuleList.
        /// updateTreeItemsInfo keeps its ObjectId values in step with the live tree when the
        /// controller is renamed, so the two trees never disagree on the owner id.
        /// </summary>
        private ObservableCollection<ITreeItem> _treeItemsBase;

        // Drive name changed dlegate
        private NameChangedDelegate _nameDelegate;

        // Window closed delegate
        private WindowClosedDelegate _windowClosedDelegate;

        // Close actual setting delegate
        private CloseSettingDelegate _closeSettingDelegate;

        // Selected mode in motion window
        private MotionModes _sMotionModeSelected;

        // True if Motion window is open
        private bool _bMotionWindowOpen;

        // Motion window close command
        private System.Windows.Input.ICommand _motionCloseCommand;

        // True if Scope window is open
        private bool _bScopeWindowOpen;

        // Scope window close command
        private System.Windows.Input.ICommand _scopeCloseCommand;

        // True if sensorless window is open
        private bool _bSensorlessWindowOpen;

        // Sensorless window close command
        private System.Windows.Input.ICommand _sensorlessCloseCommand;

        // True if Composer window is open
        private bool _bComposerWindowOpen;

        // Composer window close command
        private System.Windows.Input.ICommand _composerCloseCommand;

        // True if Units window is open
        private bool _bUnitsConverterWindowOpen;

        // Units window close command
        private System.Windows.Input.ICommand _unitsConverterCloseCommand;

        // True if Wizard window is open
        private bool _bWizardWindowOpen;

        // Wizard window close command
        private System.Windows.Input.ICommand _wizardCloseCommand;

        // True if Custom App 1 window is open
        private bool _bCustomApp1WindowOpen;

        // True if GuidedTuning window is open
        private bool _bGuidedTuningWindowOpen;

        // Custom App window close command
        private System.Windows.Input.ICommand _customApp1CloseCommand;

        // Guided tuning window close command
        private System.Windows.Input.ICommand _guidedTuningCloseCommand;

        // Object managing Raw Hardware configuration registers (brake, sensors, ...)
        private HWConfigRegisters _hwConfigRegisters;

        // If true, bios has already been downloaded. (Only the first time)
        private bool _bBiosDownloaded;

        // If true, registers related with macro commands information have been updated from the drive.
        private bool _bMacrosInfoUpdated;

        /// <summary>
        /// Information related with macro commands, it includes the header and the sent commands.
        /// </summary>
        private ObservableCollection<DriveMacroInfo> _macrosInfo;

        // True while all categories are being read
        private bool isReadingAllCategories;

        // Worker to change the state machine
        public BackgroundWorker _bWorkerStateMachine;

        // Worker to refresh the watchdog
        private BackgroundWorker _bWorkerWatchDog;

        // Delegate to refresh the registers grid
        public RefreshGridValuesDelegate _myRefreshGridDelegate;

        /// <summary>
        /// Last emergency error message
        /// </summary>
        public string LastEmergencyError { get; set; }

        /// <summary>
        /// Last emergency error code
        /// </summary>
        public uint U32LastEmergencyError { get; set; }

        // Constructor
        public MotionController(string name, MotionControllerType type, MCOnlineInfo online_info = null)
        {
            // Save unique id. This id is used to discriminate object when there are two or more
            // objects of the same drive, for example Digit1 and Digit11.
            this.uniqueID = MCManagerClass.GetNextUniqueID();

            // Create object to manage HW configuration.
            this._hwConfigRegisters = new HWConfigRegisters();

            // Save type and name
            this._sName = name;
            // The type is stored twice. _type drives the Online/Offline guards of every
            // communication method. _navInfo.type decides, a few lines below, which branch builds
            // the online info and communicator, and later which view initializeConfigHelpers
            // selects.
            this._type = type;
            // Name already appends the unique id assigned at the top of the constructor, so the id
            // must be set before this line. A drive named Axis with id 3 gets object_id "Axis -
            // Unique ID = 3".
            this._navInfo.object_id = this.Name;
            // NavigationInfo is a value type, so these field writes change the stored copy in
            // place and raise no notification; after construction, updateNavInfo replaces the
            // whole value through the NavInfo setter instead.
            this._navInfo.type = this._type;
            // Starts false so the Update*Warnings methods act. initSettingsValues and the two
            // UpdateSettingValues methods raise it around their bulk reads to keep half-loaded
            // settings from producing warnings.
            this.isReadingAllCategories = false;

            // 'Decimal Values' will be set when loading values
            this._bDecimalValues = false;

            // Create the list of register list
            this._objectsList = new ObservableCollection<MCObject>();

            // Create serializer from this object
            this._serializer = new MotionControllerFileSerializer(this);

            // ImageConverter turns the bare file name into the string stored as the icon path;
            // IconName switches between this path and the selected variant on the next line
            // depending on IsSelected.
            this._sIconName = (string)ResourceNames.ImageConverter.Convert(null, null, "drive_16.png", null);
            this._sIconNameSelected = (string)ResourceNames.ImageConverter.Convert(null, null, "drive_selected_16.png", null);

            // A new controller starts selected and expanded in the tree. The backing fields are
            // written directly, so no change notifications fire while the object is still being
            // constructed.
            _bIsSelected = true;
            _bIsExpanded = true;
            // Written to the field rather than through IsConnected, so constructing a controller
            // does not touch Statusbar.Instance.IsDriveConnected.
            this._bIsConnected = true;

            // Create net communicator and LIVE variables if Motion Controller is LIVE
            if (this._navInfo.type == MotionControllerType.Offline)
            {
                // Offline controllers get an empty MCOnlineInfo so NetworkID, StrNetworkID,
                // COMPort and LiteInfo have an object to read. Without a communicator,
                // ConnectionLost reports true for them.
                this._onlineInfo = new MCOnlineInfo(null);
                this._netCommunicator = null;
            }
            else if (this._navInfo.type == MotionControllerType.Online)
            {
                // Online controllers keep the caller's info. Because the parameter defaults to
                // null, an online caller has to supply it: NetworkID, DisplayName, Node and
                // createModuleList read it without a null check.
                this._onlineInfo = online_info;
                // Only Online controllers get a communicator. This is why each network method
                // first checks _type and throws for Offline instances instead of dereferencing a
                // null field.
                this._netCommunicator = new MotionControllerNetCommunicator(this);
            }

            // Set variable state changed = false
            _bIsStateChanged = false;

            // No delegate
            this._nameDelegate = null;

            // No window opened
            this._windowClosedDelegate = null;

            // Window flags start closed with no close command. The close*Window methods do nothing
            // until a view has set both the flag and its command.
            this._bMotionWindowOpen = false;
            this._motionCloseCommand = null;

            this._bScopeWindowOpen = false;
            this._scopeCloseCommand = null;

            this._bSensorlessWindowOpen = false;
            this._sensorlessCloseCommand = null;

            this._bUnitsConverterWindowOpen = false;
            this._unitsConverterCloseCommand = null;

            this._bWizardWindowOpen = false;
            this._wizardCloseCommand = null;

            this._bCustomApp1WindowOpen = false;
            this._bGuidedTuningWindowOpen = false;

            this._customApp1CloseCommand = null;
            this._guidedTuningCloseCommand = null;

            // If the configured value is text, Convert.ToBoolean accepts only true or false in any
            // letter case. Other text throws FormatException out of the constructor, before the
            // workers are wired.
            if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("DownloadBios")))
            {
                // With DownloadBios enabled, BiosDownloaded starts false to mark the download as
                // still pending. With it disabled, the flag starts true so nothing waits for a
                // download that will not happen.
                this._bBiosDownloaded = false;
            }
            else
            {
                this._bBiosDownloaded = true;
            }                       

            // Macro register data has not been read yet. The flag only changes later through the
            // MacrosInfoUpdated setter.
            this._bMacrosInfoUpdated = false;

            // Worker to change statemachine
            _bWorkerStateMachine = new BackgroundWorker();
            // DoWork runs WorkerDoWork on a thread-pool thread, which sends the requested state.
            // The completed handler then sets IsStateChanged, and setStateMachine's synchronous
            // path spins until that happens.
            _bWorkerStateMachine.DoWork += WorkerDoWork;
            // Cancellation support is switched on, but WorkerDoWork does not look at
            // CancellationPending, so a state request that has started runs to its end.
            _bWorkerStateMachine.WorkerSupportsCancellation = true;
            _bWorkerStateMachine.RunWorkerCompleted += WorkerWorkCompleted;
        }

        /// <summary>
        /// The field initializer runs before the constructor body, which then overwrites it with
        /// MCManagerClass.GetNextUniqueID().
        /// </summary>
        private uint uniqueID = 0;

        /// <summary>
        /// Get the unique id for the current motion controller.
        /// </summary>
        public uint UniqueID
        {
            // Read-only. It is assigned only in the constructor, so a controller keeps the same id
            // for its whole life, even when renamed.
            get { return this.uniqueID; }
        }

        #region LIVE properties
        private bool _bIsConnected;
        /// <summary>
        /// Unlike most properties here, setting IsConnected also pushes the value into the shared
        /// status bar. Whichever controller writes its flag last decides what the status bar shows.
        /// The setter has no equality check, so every write raises a notification.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _bIsConnected;
            }
            set
            {
                _bIsConnected = value;
                //Update statusbar
                Statusbar.Instance.IsDriveConnected = value;

                OnPropertyChanged(() => IsConnected);
            }
        }
        #endregion

        /// <summary>
        /// Name is the id used for navigation and tree items, not the plain drive name. The getter
        /// appends the unique id; DisplayOnlyName returns the bare name and DisplayName the
        /// user-facing title.
        /// </summary>
        public string Name
        {
            get
            {
                // For a drive named Axis with unique id 2 the result is "Axis - Unique ID = 2".
                return this._sName + " - Unique ID = " + this.UniqueID;
            }

            // The setter takes a bare name, not the decorated getter value. Writing back what the
            // getter returned would store the suffix inside _sName, and the next read would then
            // carry two suffixes.
            set
            {
                // Save old name        
                string old_name = this._sName;

                // No save if values are equal
                if (this._sName == value)
                {
                    // Compares against the stored bare name, so setting "Axis" on a controller
                    // already named Axis raises no notifications and calls no delegate.
                    return;
                }

                // Save username
                this._sName = value;
                OnPropertyChanged(() => Name);
                // DisplayName is built from _sName too, so it needs its own notification.
                OnPropertyChanged(() => DisplayName);

                // Trigger rename action
                this.updateNavInfo();

                // Raise delegate if not NULL
                if (this._nameDelegate != null)
                {
                    // Subscribers receive the previous bare name and the new bare name, not the
                    // decorated Name values. They run after NavInfo and every tree item already
                    // carry the new id, because updateNavInfo has finished by then.
                    this._nameDelegate(old_name, value);
                }
            }
        }

        /// <summary>
        /// Exposes the HWConfigRegisters created in the constructor. initSettingsValues fills it
        /// from the register list through InitializeOrUpdateRegisters once categories have been
        /// read.
        /// </summary>
        public HWConfigRegisters HardwareConfig 
        {
            get
            {
                return this._hwConfigRegisters;
            }
        }

        /// <summary>
        /// User-facing title: the bare name plus the node id in hex text taken from the online
        /// info. NetworkID's setter raises this property's notification because the title depends
        /// on the node id.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this._sName + " - Node " + this.StrNetworkID;
            }
        }

        /// <summary>
        /// Bare drive name without any suffix; the counterpart of the decorated Name.
        /// </summary>
        public string DisplayOnlyName
        {
            get
            {
                return this._sName;
            }
        }

        public MotionControllerType Type
        {
            get
            {
                return this._type;
            }
        }

        /// <summary>
        /// Handshake flag between setStateMachine and the state-machine worker. The caller clears
        /// it, WorkerDoWork clears it again when it starts, and WorkerWorkCompleted or
        /// StateChangedCompleted sets it.
        /// </summary>
        public bool IsStateChanged
        {
            get
            {
                return this._bIsStateChanged;
            }
            set
            {
                this._bIsStateChanged = value;
                this.OnPropertyChanged("IsStateChanged");
            }
        }

        /// <summary>
        /// Replacing the info object raises only "OnlineInfo". It does not notify NetworkID,
        /// StrNetworkID, DisplayName or LiteInfo, although all of them read from this object.
        /// </summary>
        public MCOnlineInfo OnlineInfo
        {
            get
            {
                return this._onlineInfo;
            }
            set
            {
                this._onlineInfo = value;
                this.OnPropertyChanged("OnlineInfo");
            }
        }

        /// <summary>
        /// Offline controllers have no communicator, so they report the connection as lost; online
        /// ones defer to the communicator's own flag.
        /// </summary>
        public bool ConnectionLost
        {
            get
            {
                if (this._netCommunicator == null)
                {
                    return true;
                }
                return this._netCommunicator.ConnectionLost;
            }
        }

        /// <summary>
        /// Reads and writes the node id inside the shared MCOnlineInfo. For offline controllers,
        /// that is the placeholder object created in the constructor.
        /// </summary>
        public byte NetworkID
        {
            get { return this._onlineInfo.NodeID; }
            set
            {
                this._onlineInfo.NodeID = value;
                // Three notifications are raised because StrNetworkID and DisplayName are both
                // derived from the same NodeID.
                this.OnPropertyChanged("NetworkID");
                this.OnPropertyChanged(() => StrNetworkID);
                this.OnPropertyChanged(() => DisplayName);
            }
        }

        /// <summary>
        /// The setter discards its value, so a two-way binding cannot change the node id through
        /// the hex text; NetworkID is the writable path.
        /// </summary>
        public string StrNetworkID
        {
            get { return this._onlineInfo.NodeIDHex; }
            set { return; }
        }

        /// <summary>
        /// COM port text from the online info; as with StrNetworkID, writes are ignored.
        /// </summary>
        public string COMPort
        {
            get { return this._onlineInfo.COMPort; }
            set { return; }
        }

        /// <summary>
        /// Records which format the register values are shown in. Setting it does not rewrite
        /// anything; convertValues does the actual text conversion.
        /// </summary>
        public bool DecimalValues
        {
            get { return this._bDecimalValues; }
            set
            {
                this._bDecimalValues = value;
                this.OnPropertyChanged("DecimalValues");
            }
        }

        /// <summary>
        /// One-line summary of product name and hex node id, both read from the online info at the
        /// time of the call.
        /// </summary>
        public string LiteInfo
        {
            get
            {
                return this._onlineInfo.ProductNameStr + ", Node: " + this._onlineInfo.NodeIDHex;
            }
        }

        /// <summary>
        /// Properties list of this Motion Controller
        /// </summary>
        public ObservableCollection<MCObject> RegisterList
        {
            // Live register list. The views bind to it, and nearly every lookup in this class
            // scans it linearly from the first entry.
            get
            {
                return this._objectsList;
            }

            set
            {
                // Replaces the whole list. MCObject references taken from the previous list are no
                // longer found by getObjectByIndex or updated by setControllerNetworkValues
                // afterwards.
                this._objectsList = value;
                this.OnPropertyChanged("RegisterList");
            }
        }

        /// <summary>
        /// Null until initializeConfigHelpers runs for an Online controller. setTreeNodesVisibility
        /// and the Update*Warnings methods dereference it without a null check.
        /// </summary>
        public MotionControllerConfigurationHelper ConfigHelper 
        {
            get
            {
                return this._helper;
            }        
        }

        /// <summary>
        /// Second, independent helper built from this same controller in initializeConfigHelpers.
        /// UpdateHomingSettingsWarnings reads its feedback and encoder settings while taking the
        /// homing method from ConfigHelper.
        /// </summary>
        public MotionControllerConfigurationHelper ConfigHelperSync
        {
            get
            {
                return this._helperSync;
            }
        }

        /// <summary>
        /// Null until initializeConfigHelpers creates it for an Online controller.
        /// </summary>
        public MotionControllerConfigurationSaver ConfigSaver
        {
            get
            {
                return this._saver;
            }
        }

        /// <summary>
        /// Created only for Online controllers in initializeConfigHelpers. ScopeWindowOpen's setter
        /// and UpdateMotionLimitsWarnings use it without a null check.
        /// </summary>
        public UnitsConverter UnitsConverter
        {
            get
            {
                return this._unitsConverter;
            }
        }

        /// <summary>
        /// NavigationInfo is a struct returned by value, so changing a field of the returned copy
        /// does not affect this controller. Assign a whole new value through this setter, as
        /// updateNavInfo does, so the notification fires.
        /// </summary>
        public NavigationInfo NavInfo
        {
            get
            {
                return this._navInfo;
            }

            set
            {
                this._navInfo = value;
                this.OnPropertyChanged(() => this.NavInfo);
            }
        }

        #region Tree view
        /// <summary>
        /// Category nodes shown under this controller, built by createModuleList. Replacing the
        /// collection here notifies the tree, whereas createModuleList assigns the field directly
        /// without a notification.
        /// </summary>
        public ObservableCollection<ITreeItem> Items
        {
            get
            {
                return this._treeItems;
            }

            set
            {
                this._treeItems = value;
                this.OnPropertyChanged("Items");
            }
        }

        //For searching in tree
        public ObservableCollection<ITreeItem> ItemsBase
        {
            get
            {
                return this._treeItemsBase;
            }

            // Normally the copy made by copyAllNodes. updateTreeItemsInfo iterates it on every
            // rename, so it must be non-null before Name is changed.
            set
            {
                this._treeItemsBase = value;
                this.OnPropertyChanged("ItemsBase");
            }
        }

        /// <summary>
        /// Returns the selected icon while IsSelected is true. The setter only replaces the
        /// unselected path, so the selected look is changed through IconNameSelected.
        /// </summary>
        public string IconName
        {
            get
            {
                if (this.IsSelected)
                {
                    return this._sIconNameSelected;
                }
                else
                {
                    return this._sIconName;
                }
            }

            set
            {
                this._sIconName = value;
                this.OnPropertyChanged("IconName");
            }
        }

        public string IconNameSelected
        {
            get
            {
                return this._sIconNameSelected;
            }

            set
            {
                this._sIconNameSelected = value;
                this.OnPropertyChanged("IconNameSelected");
            }
        }

        /// <summary>
        /// Also announces IconName and TextColor, since both depend on the selection state.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._bIsSelected;
            }

            set
            {
                this._bIsSelected = value;
                this.OnPropertyChanged("IsSelected");
                this.OnPropertyChanged("IconName");
                this.OnPropertyChanged("TextColor");
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this._bIsExpanded;
            }

            set
            {
                this._bIsExpanded = value;
                this.OnPropertyChanged("IsExpanded");
            }
        }
        #endregion

        public MotionModes MotionModeSelected
        {
            get
            {
                return this._sMotionModeSelected;
            }

            set
            {
                this._sMotionModeSelected = value;
                this.OnPropertyChanged("MotionModeSelected");
            }
        }

        /// <summary>
        /// Each *WindowOpen setter, except WizardWindowOpen, reports a true-to-false transition to
        /// the window-closed delegate with a fixed key and Name. Setting false twice reports once,
        /// and false-to-true reports nothing.
        /// </summary>
        public bool MotionWindowOpen
        {
            get
            {
                return this._bMotionWindowOpen;
            }

            set
            {
                bool old_value = this._bMotionWindowOpen;
                this._bMotionWindowOpen = value;
                this.OnPropertyChanged("MotionWindowOpen");

                // Only a real close is reported. With the flag already false, a repeated false
                // write raises the property notification but not the delegate.
                if ((value == false) && (old_value == true))
                {
                    if (this._windowClosedDelegate != null)
                    {
                        // Key "MOVE" identifies the motion window to subscribers. Name is the
                        // decorated id, e.g. "Axis - Unique ID = 2", so subscribers can tell two
                        // controllers of the same drive apart.
                        this._windowClosedDelegate("MOVE", this.Name);
                    }     
                }
            }
        }

        public bool SensorlessWindowOpen
        {
            get
            {
                return this._bSensorlessWindowOpen;
            }

            set
            {
                bool old_value = this._bSensorlessWindowOpen;
                this._bSensorlessWindowOpen = value;
                this.OnPropertyChanged("SensorlessWindowOpen");

                if ((value == false) && (old_value == true))
                {
                    if (this._windowClosedDelegate != null)
                    {
                        // Key "SENSORLESS" tells subscribers which of this controller's windows
                        // closed.
                        this._windowClosedDelegate("SENSORLESS", this.Name);
                    }
                }
            }
        }

        public bool ScopeWindowOpen
        {
            get
            {
                return this._bScopeWindowOpen;
            }

            set
            {
                bool old_value = this._bScopeWindowOpen;
                this._bScopeWindowOpen = value;
                this.OnPropertyChanged("ScopeWindowOpen");

                // Runs on every write, before the close check: while the scope is open the units
                // converter is disabled. Writing this flag before initializeConfigHelpers has
                // created UnitsConverter throws NullReferenceException.
                this.setSettingsEnabled();              

                // Scope window closed
                if ((value == false) && (old_value == true)) 
                {                    
                    // Delegate not NULL
                    if (this._windowClosedDelegate != null)
                    {
                        // Key "SCOPE" for the scope window; closeScopeWindow triggers this by
                        // clearing the flag after running the close command.
                        this._windowClosedDelegate("SCOPE", this.Name);
                    }
                }
            }
        }

        public bool ComposerWindowOpen
        {
            get
            {
                return this._bComposerWindowOpen;
            }

            set
            {
                bool old_value = this._bComposerWindowOpen;
                this._bComposerWindowOpen = value;
                this.OnPropertyChanged("ComposerWindowOpen");

                if( (value == false) && (old_value == true) )
                {
                    if (this._windowClosedDelegate != null)
                    {
                        // Key "COMPOSER". The composer flag and command are not assigned in the
                        // constructor, so they start from the field defaults, false and null.
                        this._windowClosedDelegate("COMPOSER", Name);
                    }
                }
            }
        }


        public bool UnitsConverterWindowOpen
        {
            get
            {
                return this._bUnitsConverterWindowOpen;
            }

            set
            {
                bool old_value = this._bUnitsConverterWindowOpen;
                this._bUnitsConverterWindowOpen = value;
                this.OnPropertyChanged("UnitsConverterWindowOpen");

                if ((value == false) && (old_value == true))
                {
                    if (this._windowClosedDelegate != null)
                    {
                        // Key "UNITSCONVERTER". closeUnitsWindow clears this flag after running
                        // the close command, and that write is what triggers this report.
                        this._windowClosedDelegate("UNITSCONVERTER", Name);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other window flags, the wizard flag reports no close to the delegate; only
        /// the property notification is raised.
        /// </summary>
        public bool WizardWindowOpen
        {
            get
            {
                return this._bWizardWindowOpen;
            }

            set
            {
                this._bWizardWindowOpen = value;
                this.OnPropertyChanged("WizardWindowOpen");
            }
        }

        public bool CustomApp1WindowOpen
        {
            get
            {
                return _bCustomApp1WindowOpen;
            }

            set
            {
                bool old_value = this._bCustomApp1WindowOpen;
                this._bCustomApp1WindowOpen = value;
                this.OnPropertyChanged("CustomApp1WindowOpen");

                if ((value == false) && (old_value == true))
                {
                    if (this._windowClosedDelegate != null)
                    {
                        // Key "CUSTOMAPP1" for the custom application window.
                        this._windowClosedDelegate("CUSTOMAPP1", Name);
                    }
                }
            }
        }

        public bool GuidedTuningWindowOpen
        {
            get
            {
                return this._bGuidedTuningWindowOpen;
            }

            set
            {
                bool old_value = this._bGuidedTuningWindowOpen;
                this._bGuidedTuningWindowOpen = value;
                this.OnPropertyChanged("GuidedTuningWindowOpen");

                if ((value == false) && (old_value == true))
                {
                    if (this._windowClosedDelegate != null)
                    {
                        // Key "TUNE" for the guided tuning window; closeGuidedTuningWindow relies
                        // on this setter to notify subscribers.
                        this._windowClosedDelegate("TUNE", Name);
                    }
                }
            }
        }

        /// <summary>
        /// Each *CloseCommand is supplied from outside this class. The close*Window methods run it
        /// with a null parameter and then clear the matching open flag, which in turn notifies the
        /// window-closed delegate.
        /// </summary>
        public System.Windows.Input.ICommand MotionCloseCommand
        {
            get
            {
                return this._motionCloseCommand;
            }

            set
            {
                this._motionCloseCommand = value;
                this.OnPropertyChanged("MotionCloseCommand");
            }
        }

        public System.Windows.Input.ICommand ScopeCloseCommand
        {
            get 
            {
                return this._scopeCloseCommand;
            }

            set
            {
                this._scopeCloseCommand = value;
                this.OnPropertyChanged("ScopeCloseCommand");
            }
        }

        public System.Windows.Input.ICommand SensorlessCloseCommand
        {
            get
            {
                return this._sensorlessCloseCommand;
            }

            set
            {
                this._sensorlessCloseCommand = value;
                this.OnPropertyChanged("SensorlessCloseCommand");
            }
        }

        public System.Windows.Input.ICommand ComposerCloseCommand
        {
            get
            {
                return this._composerCloseCommand;
            }

            set
            {
                this._composerCloseCommand = value;
                this.OnPropertyChanged("ComposerCloseCommand");
            }
        }


        public System.Windows.Input.ICommand UnitsConverterCloseCommand
        {
            get 
            {
                return this._unitsConverterCloseCommand;
            }

            set
            {
                this._unitsConverterCloseCommand = value;
                this.OnPropertyChanged("UnitsConverterCloseCommand");
            }
        }

        public System.Windows.Input.ICommand WizardCloseCommand
        {
            get
            {
                return this._wizardCloseCommand;
            }

            set
            {
                this._wizardCloseCommand = value;
                this.OnPropertyChanged("WizardCloseCommand");
            }
        }

        public System.Windows.Input.ICommand CustomApp1CloseCommand
        {
            get
            {
                return _customApp1CloseCommand;
            }

            set
            {
                this._customApp1CloseCommand = value;
                this.OnPropertyChanged("CustomApp1CloseCommand");
            }
        }

        public System.Windows.Input.ICommand GuidedTuningCloseCommand
        {
            get
            {
                return this._guidedTuningCloseCommand;
            }

            set
            {
                this._guidedTuningCloseCommand = value;
                this.OnPropertyChanged("GuidedTuningCloseCommand");
            }
        }

        /// <summary>
        /// Seeded in the constructor from the DownloadBios setting and changed afterwards only
        /// through this setter.
        /// </summary>
        public bool BiosDownloaded
        {
            get
            {
                return this._bBiosDownloaded;
            }

            set
            {
                this._bBiosDownloaded = value;
                this.OnPropertyChanged(() => this.BiosDownloaded);
            }
        }

        /// <summary>
        /// Marks whether the macro-related registers have been read from the drive. The constructor
        /// sets it false, and only this setter changes it.
        /// </summary>
        public bool MacrosInfoUpdated
        {
            get
            {
                return this._bMacrosInfoUpdated;
            }

            set
            {
                this._bMacrosInfoUpdated = value;
                this.OnPropertyChanged(() => this.MacrosInfoUpdated);
            }
        }

        /// <summary>
        /// Holds one DriveMacroInfo per macro slot. createMacrosInfoData fills it for Online
        /// controllers; for Offline ones it stays null unless set here.
        /// </summary>
        public ObservableCollection<DriveMacroInfo> MacrosInfoData
        {
            get
            {
                return this._macrosInfo;
            }

            set
            {
                this._macrosInfo = value;
                this.OnPropertyChanged(() => this.MacrosInfoData);
            }
        }

        #region ITreeItem Interface
        /// <summary>
        /// ITreeItem member. A controller node has no category, so the getter returns null and the
        /// setter ignores its value while still raising a notification.
        /// </summary>
        public Category? AssociatedCategory
        {
            get
            {
                return null;
            }

            set
            {          
                this.OnPropertyChanged(() => this.AssociatedCategory);
            }
        }

        /// <summary>
        /// The controller node has no read or write status text; both properties return empty
        /// strings.
        /// </summary>
        public string ReadCategoryText
        {
            get
            {
                return string.Empty;
            }
        }

        public string WriteCategoryText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The status icons do not apply to the controller node. These getters return Collapsed,
        /// and the setters only re-raise notifications.
        /// </summary>
        public System.Windows.Visibility NotSyncImageVisibility
        {
            get
            {
                return System.Windows.Visibility.Collapsed;
            }
            set
            {
                this.OnPropertyChanged(() => this.NotSyncImageVisibility);
            }
        }

        public System.Windows.Visibility ReadImageVisibility
        {
            get
            {
                return System.Windows.Visibility.Collapsed;
            }
            set
            {
                this.OnPropertyChanged(() => this.ReadImageVisibility);
            }
        }

        public System.Windows.Visibility WriteImageVisibility
        {
            get
            {
                return System.Windows.Visibility.Collapsed;
            }
            set
            {
                this.OnPropertyChanged(() => this.WriteImageVisibility);
            }
        }
        #endregion ITreeItem
        
        /// <summary>
        /// Summary text equals the decorated Name; the setter only raises a notification.
        /// </summary>
        public string ResumeText
        {
            get { return this.Name; }
            set { this.OnPropertyChanged("ResumeText"); }
        }

        /// <summary>
        /// Trigger for WatchDog-timeout feature (if activated).
        /// </summary>
        public void EnableWatchDog()
        {
            // Everything below sits in one try. Any failure, whether a malformed config value or a
            // failed read or write, ends in a single error dialog and leaves the watchdog worker
            // unstarted.
            try
            {
                // Both settings are read before the activation test, so a malformed WatchDogTime
                // fails even when the watchdog is off. Convert.ToUInt32 throws for negative or
                // non-numeric text.
                bool bWatchDogActivation = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsWatchDogActive"));
                uint u32WatchDogTime = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("WatchDogTime"));
                if (bWatchDogActivation)
                {
                    // A fresh worker is created on every call with activation on. DisableWatchDog
                    // cancels whichever worker this field holds at that time.
                    _bWorkerWatchDog = new BackgroundWorker();
                    _bWorkerWatchDog.DoWork += WorkerDoWatchDog;
                    _bWorkerWatchDog.RunWorkerCompleted += WorkerWatchDogCompleted;
                    _bWorkerWatchDog.WorkerSupportsCancellation = true;

                    // 0x100C and 0x100D are the CANopen guard-time and life-time-factor objects,
                    // looked up at subindex 0. The status-word register is only checked for
                    // presence here; WorkerDoWatchDog fetches it again when it starts.
                    MCObject oGuardTimeDrive = getObjectByIndex("0x100C", REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE);
                    MCObject oLifeTimeFactorDrive = getObjectByIndex("0x100D", REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE);
                    MCObject oStatusWordDrive = getObjectByIndex("0x2000", "0x07");

                    // If any of the three registers is missing from the register list, the method
                    // returns silently: nothing is written and no worker starts.
                    if ((null != oGuardTimeDrive) && (null != oLifeTimeFactorDrive) && (null != oStatusWordDrive))
                    {
                        // Both registers are read first, so a drive that does not answer is
                        // reported before anything is changed on it.
                        MCObjectIOResult lifeTimeRead = readMCObjectFromNetworkConfirmed(oLifeTimeFactorDrive);
                        if (lifeTimeRead.ErrorFound == true)
                        {
                            throw new Exception("Unable to read Life Time Factor");
                        }

                        MCObjectIOResult guardTimeRead = readMCObjectFromNetworkConfirmed(oGuardTimeDrive);
                        if (guardTimeRead.ErrorFound == true)
                        {
                            throw new Exception("Unable to read Guard Time");
                        }

                        // Write Guard Time value with the user-value
                        oGuardTimeDrive.Value = u32WatchDogTime.ToString();
                        // The guard time is the WatchDogTime setting written as decimal text, e.g.
                        // 500 becomes "500". A failure throws here and leaves the life time factor
                        // as it was.
                        MCObjectIOResult guardTimeWrite = writeMCObjectToNetworkConfirmed(oGuardTimeDrive);
                        if (guardTimeWrite.ErrorFound == true)
                        {
                            throw new Exception("Unable to set Guard Time");
                        }
                        // Copying the drive's answer into SyncValue makes getNotSyncObjects and
                        // haveAllValuesSynchronized treat the register as already in step, so a
                        // later WriteNotSyncRegisters does not send it again.
                        oGuardTimeDrive.SyncValue = guardTimeWrite.Object.SyncValue;

                        // Write 1 in Life Time Factor
                        oLifeTimeFactorDrive.Value = "1";
                        // Under CANopen node guarding, node lifetime is guard time times life time
                        // factor. With factor 1 and a guard time of 500, the drive's timeout is
                        // 500 ms.
                        MCObjectIOResult lifeTimeWrite = writeMCObjectToNetworkConfirmed(oLifeTimeFactorDrive);
                        if (lifeTimeWrite.ErrorFound == true)
                        {
                            throw new Exception("Unable to set Life Time Factor");
                        }
                        oLifeTimeFactorDrive.SyncValue = lifeTimeWrite.Object.SyncValue;

                        // Start the watchdog if needed
                        if (!this._bWorkerWatchDog.IsBusy)
                        {                            
                            // RunWorkerAsync throws on a worker that is already running, hence the
                            // IsBusy test before starting.
                            this._bWorkerWatchDog.RunWorkerAsync();
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                // Shows the exception message under the "Watch Dog Error" title. Registers written
                // before the failure keep their new values on the drive.
                MCManagerClass.ShowError("Watch Dog Error", exc.Message);
            }
        }

        /// <summary>
        /// Stop watch dog protection feature
        /// </summary>
        public void DisableWatchDog()
        {
            // Stop Feed Dog feature
            if ((this._bWorkerWatchDog != null) && (this._bWorkerWatchDog.WorkerSupportsCancellation == true))
            {
                // CancelAsync only sets CancellationPending. The worker notices it on its next
                // loop pass, within about 100 ms, and ends with e.Cancel set.
                this._bWorkerWatchDog.CancelAsync();
            }

            // _netCommunicator is dereferenced without a null check, so this method is for Online
            // controllers only. When the connection is already lost, the drive registers are left
            // untouched.
            if (this._netCommunicator.ConnectionLost == false)
            {            
                // Lower-case hex works here because getObjectByIndex compares parsed numbers, not
                // strings.
                MCObject oGuardTime = this.getObjectByIndex("0x100c", REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE);
                MCObject oLifeTimeFactor = this.getObjectByIndex("0x100d", REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE);

                if ((oGuardTime != null) && (oLifeTimeFactor != null))
                {
                    // Guard time 0 with factor 1 gives a node lifetime of 0 × 1 = 0, which under
                    // CANopen node guarding means no lifetime supervision.
                    this.writeMCObjectToNetworkConfirmed(oGuardTime.Index, oGuardTime.SubIndex, "0");
                    this.writeMCObjectToNetworkConfirmed(oLifeTimeFactor.Index, oLifeTimeFactor.SubIndex, "1");
                }
            }
        }

        /// <summary>
        /// Watch dog worker: periodically writes the status word register so that
        /// the Drive refreshes its watchdog timer while this thread goes ok.
        /// </summary>
        /// <param name="sender">Worker thread</param>
        /// <param name="e">Event handler</param>
        private void WorkerDoWatchDog(object sender, DoWorkEventArgs e)
        {
            // Looked up once per run. If the register is missing, the write below throws on every
            // period, and the catch keeps the loop alive until cancellation.
            MCObject StatusWordObj = this.getObjectByIndex("0x2000", "0x07");

            BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            // Sample rate in milliseconds, read once when the worker starts; a changed setting
            // takes effect only when EnableWatchDog starts a new worker.
            long u64WatchDogSampleRate = Convert.ToUInt32(ConfigurationManager.Instance.GetValue("WatchDogSampleRate"));
            Timer oTimer = new Timer();
            // The reference tick is taken at start, so the first write happens one sample period
            // after start, not immediately.
            long u64TimepointTosend = oTimer.getTick();

            // The CancellationPending check is the only exit from this loop, so DisableWatchDog
            // has to be called to stop the worker.
            while (true)
            {
                //Check if the watchdog thread has been cancelled
                if (worker.CancellationPending)
                {
                    // Setting e.Cancel marks the run as cancelled in RunWorkerCompletedEventArgs
                    // before the empty completed handler runs.
                    e.Cancel = true;
                    return;
                }

                //Wait sample rate
                System.Threading.Thread.Sleep(100);

                // The 100 ms sleep sets the resolution. With a sample rate of 250, the elapsed
                // check first passes at about 300 ms, so writes happen at the first 100 ms step
                // past the rate.
                try
                {
                    long timepoint = oTimer.getTick();
                    if (oTimer.getEllapsedMilliseconds(u64TimepointTosend, timepoint) > u64WatchDogSampleRate)
                    {
                        // The next period is measured from this tick, taken before the write, so
                        // time spent writing counts toward the next period.
                        u64TimepointTosend = oTimer.getTick();
                        // A confirmed write of "0" also stores "0" in the local object's Value
                        // each time. Any failure, including a lost connection, is swallowed by the
                        // catch below.
                        writeMCObjectToNetworkConfirmed(StatusWordObj.Index, StatusWordObj.SubIndex, "0");
                    }
                }
                catch (Exception)
                {
                    // Connection to drive was lost or error writing message
                    // Keep loop until SW stops this thread
                }
            }            
        }

        /// <summary>
        /// Called when the watchdog thread is completed.
        /// </summary>
        /// <param name="sender">Worker thread</param>
        /// <param name="e">Event handler</param>
        private void WorkerWatchDogCompleted(object sender, RunWorkerCompletedEventArgs e)
        {            
            
        }

        /// <summary>
        /// Change decimal values of object list to decimal/hexadecimal values depending of bConvert2Decimal
        /// value. False => Values convert to hexadecimal
        /// </summary>
        /// <param name="bConvert2Decimal"></param>
        /// <returns></returns>
        internal ObservableCollection<MCObject> convertValues(bool bConvert2Decimal)
        {
            // Convert values
            return this.convertValues(bConvert2Decimal, this._objectsList);
        }

        /// <summary>
        /// Change decimal values of object list to decimal/hexadecimal values depending of bConvert2Decimal
        /// value. False => Values convert to hexadecimal
        /// </summary>
        /// <param name="bConvert2Decimal"></param>
        /// <returns></returns>
        internal ObservableCollection<MCObject> convertValues(bool bConvert2Decimal, ObservableCollection<MCObject> valuesList)
        {
            // All values
            foreach (MCObject list_value in valuesList)
            {
                // Object does not have subindexes
                if (list_value.SubObjects == null)
                {
                    // Value and SyncValue are both parsed before either is written, so a parse
                    // failure, e.g. for a string-typed entry, leaves both texts unchanged. Data
                    // types without a case here are left untouched.
                    try
                    {
                        // Select depending of data type
                        switch (list_value.DataType)
                        {
                            // Output format example: 31 is written as "31" in decimal mode and as
                            // "0x1F" in hex mode.
                            case DataTypeValue.UInt8:
                                {
                                    // Get value
                                    byte rawValue = DataConverter.getNumericValueU8(list_value.Value);

                                    // A null SyncValue stays null. The 0 default is only a
                                    // placeholder and is written back only when SyncValue was
                                    // non-null.
                                    byte syncValue = 0;
                                    if (list_value.SyncValue != null)
                                    {
                                        syncValue = DataConverter.getNumericValueU8(list_value.SyncValue);
                                    }

                                    // Assign based on type selected
                                    if (bConvert2Decimal)
                                    {
                                        list_value.Value = rawValue.ToString();

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = syncValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        // ToString("X") gives upper-case digits without padding,
                                        // so 10 becomes "0xA", not "0x0A".
                                        list_value.Value = "0x" + rawValue.ToString("X");

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = "0x" + syncValue.ToString("X");
                                        }
                                    }

                                    break;
                                }

                            // UInt16 example: 4660 is written as "4660" or "0x1234".
                            case DataTypeValue.UInt16:
                                {
                                    // Get value
                                    UInt16 rawValue = DataConverter.getNumericValueU16(list_value.Value);

                                    UInt16 syncValue = 0;
                                    if (list_value.SyncValue != null)
                                    {
                                        syncValue = DataConverter.getNumericValueU16(list_value.SyncValue);
                                    }

                                    // Assign based on type selected
                                    if (bConvert2Decimal)
                                    {
                                        list_value.Value = rawValue.ToString();

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = syncValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        list_value.Value = "0x" + rawValue.ToString("X");

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = "0x" + syncValue.ToString("X");
                                        }
                                    }

                                    break;
                                }

                            // UInt32 example: 65536 becomes "0x10000" in hex mode.
                            case DataTypeValue.UInt32:
                                {
                                    // Get value
                                    UInt32 rawValue = DataConverter.getNumericValueU32(list_value.Value);

                                    UInt32 syncValue = 0;
                                    if (list_value.SyncValue != null)
                                    {
                                        syncValue = DataConverter.getNumericValueU32(list_value.SyncValue);
                                    }

                                    // Assign based on type selected
                                    if (bConvert2Decimal)
                                    {
                                        list_value.Value = rawValue.ToString();

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = syncValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        list_value.Value = "0x" + rawValue.ToString("X");

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = "0x" + syncValue.ToString("X");
                                        }
                                    }

                                    break;
                                }

                            // UInt64 values beyond the Int64 range convert as well, e.g.
                            // 18446744073709551615 becomes "0xFFFFFFFFFFFFFFFF".
                            case DataTypeValue.UInt64:
                                {
                                    // Get value
                                    UInt64 rawValue = DataConverter.getNumericValueU64(list_value.Value);

                                    UInt64 syncValue = 0;
                                    if (list_value.SyncValue != null)
                                    {
                                        syncValue = DataConverter.getNumericValueU64(list_value.SyncValue);
                                    }

                                    // Assign based on type selected
                                    if (bConvert2Decimal)
                                    {
                                        list_value.Value = rawValue.ToString();

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = syncValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        list_value.Value = "0x" + rawValue.ToString("X");

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = "0x" + syncValue.ToString("X");
                                        }
                                    }

                                    break;
                                }

                            // Signed types print in hex as the two's complement of their own
                            // width, so -1 as Int8 becomes "0xFF".
                            case DataTypeValue.Int8:
                                {
                                    // Get value
                                    SByte rawValue = DataConverter.getNumericValue8(list_value.Value);

                                    SByte syncValue = 0;
                                    if (list_value.SyncValue != null)
                                    {
                                        syncValue = DataConverter.getNumericValue8(list_value.SyncValue);
                                    }

                                    // Assign based on type selected
                                    if (bConvert2Decimal)
                                    {
                                        list_value.Value = rawValue.ToString();

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = syncValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        // For -2 this writes "0xFE"; in decimal mode the text
                                        // stays "-2".
                                        list_value.Value = "0x" + rawValue.ToString("X");

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = "0x" + syncValue.ToString("X");
                                        }
                                    }

                                    break;
                                }

                            // Int16 example: -2 becomes "0xFFFE" in hex mode.
                            case DataTypeValue.Int16:
                                {
                                    // Get value
                                    Int16 rawValue = DataConverter.getNumericValue16(list_value.Value);

                                    Int16 syncValue = 0;
                                    if (list_value.SyncValue != null)
                                    {
                                        syncValue = DataConverter.getNumericValue16(list_value.SyncValue);
                                    }

                                    // Assign based on type selected
                                    if (bConvert2Decimal)
                                    {
                                        list_value.Value = rawValue.ToString();

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = syncValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        list_value.Value = "0x" + rawValue.ToString("X");

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = "0x" + syncValue.ToString("X");
                                        }
                                    }

                                    break;
                                }

                            // Int32 example: -1 becomes "0xFFFFFFFF" in hex mode.
                            case DataTypeValue.Int32:
                                {
                                    // Get value
                                    Int32 rawValue = DataConverter.getNumericValue32(list_value.Value);

                                    Int32 syncValue = 0;
                                    if (list_value.SyncValue != null)
                                    {
                                        syncValue = DataConverter.getNumericValue32(list_value.SyncValue);
                                    }

                                    // Assign based on type selected
                                    if (bConvert2Decimal)
                                    {
                                        list_value.Value = rawValue.ToString();

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = syncValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        list_value.Value = "0x" + rawValue.ToString("X");

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = "0x" + syncValue.ToString("X");
                                        }
                                    }

                                    break;
                                }

                            // Int64 follows the same rule with 16 hex digits for negatives, e.g.
                            // -1 becomes "0xFFFFFFFFFFFFFFFF".
                            case DataTypeValue.Int64:
                                {
                                    // Get value
                                    Int64 rawValue = DataConverter.getNumericValue64(list_value.Value);

                                    Int64 syncValue = 0;
                                    if (list_value.SyncValue != null)
                                    {
                                        syncValue = DataConverter.getNumericValue64(list_value.SyncValue);
                                    }

                                    // Assign based on type selected
                                    if (bConvert2Decimal)
                                    {
                                        list_value.Value = rawValue.ToString();

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = syncValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        list_value.Value = "0x" + rawValue.ToString("X");

                                        if (list_value.SyncValue != null)
                                        {
                                            list_value.SyncValue = "0x" + syncValue.ToString("X");
                                        }
                                    }

                                    break;
                                }
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore errors (Data may be Visible String, Unicode ???)
                    }
                }
                else if (list_value.SubObjects.Count > 0) // Object has subindexes
                {
                    // Iterate subindex
                    foreach (MCObject subindex_object in list_value.SubObjects)
                    {
                        // When SubObjects has entries, only the subindexes are converted; the
                        // parent's own Value is left as is. A parent whose SubObjects is empty is
                        // skipped. Each subindex has its own try, so one unparsable subindex does
                        // not stop the rest.
                        try
                        {
                            // Select depending of data type
                            switch (subindex_object.DataType)
                            {
                                // The subindex cases repeat the top-level ones line for line. A
                                // change to a formatting rule has to be made in both switches, and
                                // in both the Value and SyncValue halves of each case.
                                case DataTypeValue.UInt8:
                                    {
                                        // Get value
                                        byte rawValue = DataConverter.getNumericValueU8(subindex_object.Value);

                                        byte syncValue = 0;
                                        if (subindex_object.SyncValue != null)
                                        {
                                            syncValue = DataConverter.getNumericValueU8(subindex_object.SyncValue);
                                        }

                                        // Assign based on type selected
                                        if (bConvert2Decimal)
                                        {
                                            subindex_object.Value = rawValue.ToString();

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = syncValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            subindex_object.Value = "0x" + rawValue.ToString("X");

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = "0x" + syncValue.ToString("X");
                                            }
                                        }

                                        break;
                                    }

                                case DataTypeValue.UInt16:
                                    {
                                        // Get value
                                        UInt16 rawValue = DataConverter.getNumericValueU16(subindex_object.Value);

                                        UInt16 syncValue = 0;
                                        if (subindex_object.SyncValue != null)
                                        {
                                            syncValue = DataConverter.getNumericValueU16(subindex_object.SyncValue);
                                        }

                                        // Assign based on type selected
                                        if (bConvert2Decimal)
                                        {
                                            subindex_object.Value = rawValue.ToString();

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = syncValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            subindex_object.Value = "0x" + rawValue.ToString("X");

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = "0x" + syncValue.ToString("X");
                                            }
                                        }

                                        break;
                                    }

                                case DataTypeValue.UInt32:
                                    {
                                        // Get value
                                        UInt32 rawValue = DataConverter.getNumericValueU32(subindex_object.Value);

                                        UInt32 syncValue = 0;
                                        if (subindex_object.SyncValue != null)
                                        {
                                            syncValue = DataConverter.getNumericValueU32(subindex_object.SyncValue);
                                        }

                                        // Assign based on type selected
                                        if (bConvert2Decimal)
                                        {
                                            subindex_object.Value = rawValue.ToString();

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = syncValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            subindex_object.Value = "0x" + rawValue.ToString("X");

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = "0x" + syncValue.ToString("X");
                                            }
                                        }

                                        break;
                                    }

                                case DataTypeValue.UInt64:
                                    {
                                        // Get value
                                        UInt64 rawValue = DataConverter.getNumericValueU64(subindex_object.Value);

                                        UInt64 syncValue = 0;
                                        if (subindex_object.SyncValue != null)
                                        {
                                            syncValue = DataConverter.getNumericValueU64(subindex_object.SyncValue);
                                        }

                                        // Assign based on type selected
                                        if (bConvert2Decimal)
                                        {
                                            subindex_object.Value = rawValue.ToString();

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = syncValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            subindex_object.Value = "0x" + rawValue.ToString("X");

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = "0x" + syncValue.ToString("X");
                                            }
                                        }

                                        break;
                                    }

                                case DataTypeValue.Int8:
                                    {
                                        // Get value
                                        SByte rawValue = DataConverter.getNumericValue8(subindex_object.Value);

                                        SByte syncValue = 0;
                                        if (subindex_object.SyncValue != null)
                                        {
                                            syncValue = DataConverter.getNumericValue8(subindex_object.SyncValue);
                                        }

                                        // Assign based on type selected
                                        if (bConvert2Decimal)
                                        {
                                            subindex_object.Value = rawValue.ToString();

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = syncValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            subindex_object.Value = "0x" + rawValue.ToString("X");

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = "0x" + syncValue.ToString("X");
                                            }
                                        }

                                        break;
                                    }

                                case DataTypeValue.Int16:
                                    {
                                        // Get value
                                        Int16 rawValue = DataConverter.getNumericValue16(subindex_object.Value);

                                        Int16 syncValue = 0;
                                        if (subindex_object.SyncValue != null)
                                        {
                                            syncValue = DataConverter.getNumericValue16(subindex_object.SyncValue);
                                        }

                                        // Assign based on type selected
                                        if (bConvert2Decimal)
                                        {
                                            subindex_object.Value = rawValue.ToString();

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = syncValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            subindex_object.Value = "0x" + rawValue.ToString("X");

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = "0x" + syncValue.ToString("X");
                                            }
                                        }

                                        break;
                                    }

                                case DataTypeValue.Int32:
                                    {
                                        // Get value
                                        Int32 rawValue = DataConverter.getNumericValue32(subindex_object.Value);

                                        Int32 syncValue = 0;
                                        if (subindex_object.SyncValue != null)
                                        {
                                            syncValue = DataConverter.getNumericValue32(subindex_object.SyncValue);
                                        }

                                        // Assign based on type selected
                                        if (bConvert2Decimal)
                                        {
                                            subindex_object.Value = rawValue.ToString();

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = syncValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            subindex_object.Value = "0x" + rawValue.ToString("X");

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = "0x" + syncValue.ToString("X");
                                            }
                                        }

                                        break;
                                    }

                                case DataTypeValue.Int64:
                                    {
                                        // Get value
                                        Int64 rawValue = DataConverter.getNumericValue64(subindex_object.Value);

                                        Int64 syncValue = 0;
                                        if (subindex_object.SyncValue != null)
                                        {
                                            syncValue = DataConverter.getNumericValue64(subindex_object.SyncValue);
                                        }

                                        // Assign based on type selected
                                        if (bConvert2Decimal)
                                        {
                                            subindex_object.Value = rawValue.ToString();

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = syncValue.ToString();
                                            }
                                        }
                                        else
                                        {
                                            subindex_object.Value = "0x" + rawValue.ToString("X");

                                            if (subindex_object.SyncValue != null)
                                            {
                                                subindex_object.SyncValue = "0x" + syncValue.ToString("X");
                                            }
                                        }

                                        break;
                                    }
                            }
                        }
                        catch (Exception)
                        {
                            // Ignore errors (Data may be Visible String, Unicode ???)
                        }
                    }
                }
            }
            // Returns the same collection it was given, modified in place. convertValues(true) on
            // the live list therefore leaves the registers in decimal form after the call.
            return valuesList;
        }

        /// <summary>
        /// Get the error information from the detailed result of an IO operation
        /// </summary>
        public ObservableCollection<MCObjectErrorInfo> getErrorsfromIOResult(ObservableCollection<MCObjectIOResult> result)
        {
            // Flattens the per-object results into one list of errors, kept in result order.
            ObservableCollection<MCObjectErrorInfo> errors = new ObservableCollection<MCObjectErrorInfo>();

            // The catch returns whatever was collected before a failure, so a partial list is
            // possible.
            try
            {
                // Get all objects with errors
                foreach (MCObjectIOResult object_result in result)
                {
                    // A result with SubObjects set is treated as a container: only its subindex
                    // results are checked, and the parent's own ErrorFound is not looked at.
                    if (object_result.SubObjects == null)
                    {
                        if (object_result.ErrorFound == true)
                        {
                            errors.Add(object_result.ErrorInfo);
                        }
                    }
                    else
                    {
                        foreach (MCObjectIOResult subindex_object_result in object_result.SubObjects)
                        {
                            if (subindex_object_result.ErrorFound == true)
                            {
                                errors.Add(subindex_object_result.ErrorInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Ignore errors
            }

            // Return list
            return errors;
        }

        /// <summary>
        /// Get IO operation results from list of errors
        /// </summary>
        public ObservableCollection<MCObject> getObjectsfromIOResult(ObservableCollection<MCObjectIOResult> result)
        {
            // Rebuilds plain MCObjects from the results. WriteAllRegisters and
            // WriteNotSyncRegisters hand this list to setControllerNetworkValues to refresh local
            // Value and SyncValue.
            ObservableCollection<MCObject> objects = new ObservableCollection<MCObject>();

            try
            {
                // Get all objects with errors
                foreach (MCObjectIOResult object_result in result)
                {
                    if (object_result.SubObjects == null)
                    {
                        objects.Add(object_result.Object);
                    }
                    else
                    {
                        // temp is the result's own MCObject, not a copy, so replacing SubObjects
                        // on the next line replaces it on that result object too.
                        MCObject temp = object_result.Object;
                        temp.SubObjects = new ObservableCollection<MCObject>();

                        foreach (MCObjectIOResult subindex_object_result in object_result.SubObjects)
                        {
                            // Subindex results are regrouped under their parent in result order.
                            temp.SubObjects.Add(subindex_object_result.Object);
                        }

                        objects.Add(temp);
                    }
                }
            }
            catch (Exception)
            {
                // Ignore errors
            }

            // Return list
            return objects;
        }

        /// <summary>
        /// Get all writable object (data and value)
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<MCObject> getAllObjects()
        {
            // Collects the leaf entries to write. Top-level objects without subindexes and the
            // subindexes of the others are kept only when their value is non-empty and
            // MCManagerClass reports them as writeable.
            ObservableCollection<MCObject> all_objects = new ObservableCollection<MCObject>();

            // All object
            foreach (MCObject list_object in this.RegisterList)
            {
                // Object with value
                if (list_object.Value != null)
                {
                    // The parent's Value must be non-null even for an object with subindexes;
                    // otherwise none of its subindexes are considered.
                    try
                    {
                        // Object does not have subindexes
                        if (list_object.SubNumber == 0)
                        {
                            if (list_object.Value != null && list_object.Value != string.Empty)
                            {
                                if (MCManagerClass.Instance.IsWriteable(list_object)) // List all object that cannot be written
                                {
                                    all_objects.Add(list_object);
                                }
                            }
                        }
                        else if (list_object.SubNumber > 0)
                        {
                            // A parent entry with subindexes is not added itself; only its
                            // subindex objects are.
                            foreach (MCObject subindex_object in list_object.SubObjects)
                            {
                                if (subindex_object.Value != null && subindex_object.Value != string.Empty)
                                {
                                    if (MCManagerClass.Instance.IsWriteable(subindex_object)) // List all object that cannot be written
                                    {
                                        all_objects.Add(subindex_object);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore errors
                    }
                }
            }

            // Return list
            return all_objects;
        }

        /// <summary>
        /// Get all writable object (data and sync value) filtering by read-only registers 
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<MCObject> getNotSyncObjects()
        {
            // An entry is kept when its Value and SyncValue parse to different numbers and
            // MCManagerClass reports it as writeable. WriteNotSyncRegisters passes the result to
            // saveNotSyncValuesToNetwork.
            ObservableCollection<MCObject> not_sync_objects = new ObservableCollection<MCObject>();

            // All object
            foreach (MCObject list_object in this.RegisterList)
            {
                // Object with value
                if (list_object.Value != null && list_object.SyncValue != null)
                {
                    // One try covers a parent and all of its subindexes, so a parse failure in one
                    // subindex skips the remaining subindexes of that parent.
                    try
                    {
                        bool bIsValueEqual;

                        // Object does not have subindexes
                        if (list_object.SubNumber == 0)
                        {
                            bIsValueEqual = false;

                            // Null or empty text on either side means there is nothing to compare,
                            // so such entries are not reported as out of sync.
                            if (list_object.Value != null && list_object.Value != string.Empty &&
                                list_object.SyncValue != null && list_object.SyncValue != string.Empty)
                            {
                                // Compare values depending of the format
                                switch (list_object.DataType)
                                {
                                    // Values are compared as parsed numbers rather than as text,
                                    // so two spellings that DataConverter reads as the same number
                                    // count as equal.
                                    case DataTypeValue.UInt8:
                                        byte rawValue1 = DataConverter.getNumericValueU8(list_object.Value);
                                        byte rawValue2 = DataConverter.getNumericValueU8(list_object.SyncValue);
                                        bIsValueEqual = rawValue1 == rawValue2;
                                        break;

                                    case DataTypeValue.UInt16:
                                        UInt16 rawValue3 = DataConverter.getNumericValueU16(list_object.Value);
                                        UInt16 rawValue4 = DataConverter.getNumericValueU16(list_object.SyncValue);
                                        bIsValueEqual = rawValue3 == rawValue4;
                                        break;

                                    case DataTypeValue.UInt32:
                                        UInt32 rawValue5 = DataConverter.getNumericValueU32(list_object.Value);
                                        UInt32 rawValue6 = DataConverter.getNumericValueU32(list_object.SyncValue);
                                        bIsValueEqual = rawValue5 == rawValue6;
                                        break;

                                    case DataTypeValue.UInt64:
                                        UInt64 rawValue7 = DataConverter.getNumericValueU64(list_object.Value);
                                        UInt64 rawValue8 = DataConverter.getNumericValueU64(list_object.SyncValue);
                                        bIsValueEqual = rawValue7 == rawValue8;
                                        break;

                                    case DataTypeValue.Int8:
                                        SByte rawValue9 = DataConverter.getNumericValue8(list_object.Value);
                                        SByte rawValue10 = DataConverter.getNumericValue8(list_object.SyncValue);
                                        bIsValueEqual = rawValue9 == rawValue10;
                                        break;

                                    case DataTypeValue.Int16:
                                        Int16 rawValue11 = DataConverter.getNumericValue16(list_object.Value);
                                        Int16 rawValue12 = DataConverter.getNumericValue16(list_object.SyncValue);
                                        bIsValueEqual = rawValue11 == rawValue12;
                                        break;

                                    case DataTypeValue.Int32:
                                        Int32 rawValue13 = DataConverter.getNumericValue32(list_object.Value);
                                        Int32 rawValue14 = DataConverter.getNumericValue32(list_object.SyncValue);
                                        bIsValueEqual = rawValue13 == rawValue14;
                                        break;

                                    case DataTypeValue.Int64:
                                        Int64 rawValue15 = DataConverter.getNumericValue64(list_object.Value);
                                        Int64 rawValue16 = DataConverter.getNumericValue64(list_object.SyncValue);
                                        bIsValueEqual = rawValue15 == rawValue16;
                                        break;

                                    // Types without a numeric case compare as exact,
                                    // case-sensitive strings.
                                    default:
                                        bIsValueEqual = list_object.Value == list_object.SyncValue;
                                        break;
                                }

                                // If not equal, list all object that cannot be written (read-only so far)
                                if (!bIsValueEqual)
                                {
                                    // Out-of-sync entries that are not writeable are dropped here,
                                    // so they are neither written nor reported.
                                    if (MCManagerClass.Instance.IsWriteable(list_object))
                                    {
                                        not_sync_objects.Add(list_object);
                                    }
                                }
                            }
                        }
                        else if (list_object.SubNumber > 0)
                        {
                            // The parent's own Value and SyncValue must both be non-null for its
                            // subindexes to be checked at all.
                            foreach (MCObject subindex_object in list_object.SubObjects)
                            {                               

                                bIsValueEqual = false;

                                if (subindex_object.Value != null && subindex_object.Value != string.Empty &&
                                    subindex_object.SyncValue != null && subindex_object.SyncValue != string.Empty)
                                {

                                    // Compare values depending of the format
                                    switch (subindex_object.DataType)
                                    {
                                        // Same comparison as the top-level switch, applied per
                                        // subindex.
                                        case DataTypeValue.UInt8:
                                            byte rawValue1 = DataConverter.getNumericValueU8(subindex_object.Value);
                                            byte rawValue2 = DataConverter.getNumericValueU8(subindex_object.SyncValue);
                                            bIsValueEqual = rawValue1 == rawValue2;
                                            break;

                                        case DataTypeValue.UInt16:
                                            UInt16 rawValue3 = DataConverter.getNumericValueU16(subindex_object.Value);
                                            UInt16 rawValue4 = DataConverter.getNumericValueU16(subindex_object.SyncValue);
                                            bIsValueEqual = rawValue3 == rawValue4;
                                            break;

                                        case DataTypeValue.UInt32:
                                            UInt32 rawValue5 = DataConverter.getNumericValueU32(subindex_object.Value);
                                            UInt32 rawValue6 = DataConverter.getNumericValueU32(subindex_object.SyncValue);
                                            bIsValueEqual = rawValue5 == rawValue6;
                                            break;

                                        case DataTypeValue.UInt64:
                                            UInt64 rawValue7 = DataConverter.getNumericValueU64(subindex_object.Value);
                                            UInt64 rawValue8 = DataConverter.getNumericValueU64(subindex_object.SyncValue);
                                            bIsValueEqual = rawValue7 == rawValue8;
                                            break;

                                        case DataTypeValue.Int8:
                                            SByte rawValue9 = DataConverter.getNumericValue8(subindex_object.Value);
                                            SByte rawValue10 = DataConverter.getNumericValue8(subindex_object.SyncValue);
                                            bIsValueEqual = rawValue9 == rawValue10;
                                            break;

                                        case DataTypeValue.Int16:
                                            Int16 rawValue11 = DataConverter.getNumericValue16(subindex_object.Value);
                                            Int16 rawValue12 = DataConverter.getNumericValue16(subindex_object.SyncValue);
                                            bIsValueEqual = rawValue11 == rawValue12;
                                            break;

                                        case DataTypeValue.Int32:
                                            Int32 rawValue13 = DataConverter.getNumericValue32(subindex_object.Value);
                                            Int32 rawValue14 = DataConverter.getNumericValue32(subindex_object.SyncValue);
                                            bIsValueEqual = rawValue13 == rawValue14;
                                            break;

                                        case DataTypeValue.Int64:
                                            Int64 rawValue15 = DataConverter.getNumericValue64(subindex_object.Value);
                                            Int64 rawValue16 = DataConverter.getNumericValue64(subindex_object.SyncValue);
                                            bIsValueEqual = rawValue15 == rawValue16;
                                            break;

                                        default:
                                            bIsValueEqual = subindex_object.Value == subindex_object.SyncValue;
                                            break;
                                    }


                                    // If not equal, list all object that cannot be written (read-only so far)
                                    if (!bIsValueEqual)
                                    {
                                        if (MCManagerClass.Instance.IsWriteable(subindex_object))
                                        {
                                            not_sync_objects.Add(subindex_object);
                                        }
                                    }
                                }                                
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore errors
                    }
                }
            }

            // Return list
            return not_sync_objects;
        }

        /// <summary>
        /// Return the name of a parent object (without subindexes) by Index
        /// </summary>
        public string getParentObjectName(string sIndex)
        {
            // Returns the name of the first entry whose index parses to the same number and whose
            // SubIndex is exactly empty. Any parse failure along the way gives an empty string.
            string name = string.Empty;

            try
            {
                // Get search index
                UInt16 search_index = DataConverter.getNumericValueU16(sIndex);

                for (int i = 0; i < _objectsList.Count; i++)
                {
                    // The comparison is numeric, so "0x2a05" and "0x2A05" match the same entry.
                    if (DataConverter.getNumericValueU16(_objectsList[i].Index) == search_index)
                    {
                        // An entry whose SubIndex is not empty is passed over, and the search
                        // continues with later entries of the same index.
                        if (_objectsList[i].SubIndex == "") // Object does not have subindexes
                        {
                            name = _objectsList[i].Name;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                name = string.Empty;
            }

            return (name);
        }

        /// <summary>
        /// Return the object by Index and Subindex. This object can also a sub-object if
        /// subindex does not exist. Object can be without subindex
        /// </summary>
        public MCObject getObjectByIndex(string sIndex, string sSubindex)
        {
            // Both arguments are parsed as numbers, so "0x7" and "0x07" find the same subindex. An
            // unparsable argument, or an unparsable entry met during the scan, makes the whole
            // lookup return null.
            MCObject obj = null;

            try
            {
                // Get search index and subindex
                UInt16 search_index = DataConverter.getNumericValueU16(sIndex);
                byte search_subindex = DataConverter.getNumericValueU8(sSubindex);

                // General object
                for (int i = 0; i < _objectsList.Count; i++)
                {
                    // The first entry with a matching index ends the search whatever the subindex
                    // outcome, so later entries with the same index are not examined.
                    if (DataConverter.getNumericValueU16(_objectsList[i].Index) == search_index)
                    {
                        // Object has subindices (search subindex inside object)
                        if (_objectsList[i].SubNumber > 0)
                        {
                            // Search inside subindices
                            for (int j = 0; j < _objectsList[i].SubObjects.Count; j++)
                            {
                                if (DataConverter.getNumericValueU8(_objectsList[i].SubObjects[j].SubIndex) == search_subindex)
                                {
                                    obj = _objectsList[i].SubObjects[j];
                                    break;
                                }
                            }

                            // A subindex missing inside the matched object yields null rather than
                            // falling back to the parent.
                            break;
                        }
                        else // Object does not have subindex, get object only if search subindex == 0
                        {
                            // An object without subindexes answers only to subindex 0. For example
                            // ("0x100C", "0x00") returns the object itself, and ("0x100C", "0x01")
                            // returns null.
                            if (search_subindex == 0)
                            {
                                obj = _objectsList[i];
                            }

                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                obj = null;
            }

            return (obj);
        }

        /// <summary>
        /// Gets the _object by name index and sub index.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">The sub index.</param>
        /// <returns></returns>
        public MCObject getObjectByNameIndexAndSubIndex(string name, string index, string subIndex)
        {
            // Unlike getObjectByIndex, this matches text while ignoring case: name, index and
            // subindex must all match as strings, so "0x7" and "0x07" differ. A parent is tested
            // before its own subindexes.
            foreach (MCObject obj in _objectsList)
            {
                if ((string.Equals(obj.Name, name, StringComparison.InvariantCultureIgnoreCase)) &&
                    (string.Equals(obj.Index, index, StringComparison.InvariantCultureIgnoreCase)) &&
                    (string.Equals(obj.SubIndex, subIndex, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return obj;
                }

                // Subindex entries are searched only inside objects that actually have
                // sub-objects.
                if (obj.SubObjects != null && obj.SubObjects.Count > 0)
                {
                    foreach (var subObj in obj.SubObjects)
                    {
                        if ((string.Equals(subObj.Name, name, StringComparison.InvariantCultureIgnoreCase)) &&
                            (string.Equals(subObj.Index, index, StringComparison.InvariantCultureIgnoreCase)) &&
                            (string.Equals(subObj.SubIndex, subIndex, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            return subObj;
                        }
                    }
                }
            }

            return (null);
        }


        /// <summary>
        /// Return the number of subindicies of object with index
        /// </summary>
        public byte getObjectSubNumber(string index)
        {
            // Matches only when the stored Index equals the lower-cased argument exactly, so it
            // relies on indexes being stored in lower case. An unknown index returns 0, the same
            // as an object without subindexes.
            foreach (MCObject obj in _objectsList)
            {
                if (obj.Index == index.ToLower())
                {
                    return (obj.SubNumber);
                }
            }

            return 0;
        }

        /// <summary>
        /// Check if all values are synchronized with controller values
        /// </summary>
        public bool haveAllValuesSynchronized()
        {
            // Get objects and subobjects
            foreach (MCObject object_to_check in _objectsList)
            {
                // Any exception, e.g. from a value DataConverter cannot parse, counts as a
                // mismatch and ends the check with false. An empty register list returns true.
                try
                {
                    // Object with values
                    if (object_to_check.SubNumber == 0)
                    {
                        // Check depending of data type
                        switch (object_to_check.DataType)
                        {
                            // The first mismatch returns false at once; the rest of the list is
                            // not checked.
                            case DataTypeValue.UInt8:
                                {
                                    byte valueSend = DataConverter.getNumericValueU8(object_to_check.Value);
                                    byte valueRcv = DataConverter.getNumericValueU8(object_to_check.SyncValue);
                                    if (valueSend != valueRcv)
                                        return false;

                                    break;
                                }

                            case DataTypeValue.UInt16:
                                {
                                    UInt16 valueSend = DataConverter.getNumericValueU16(object_to_check.Value);
                                    UInt16 valueRcv = DataConverter.getNumericValueU16(object_to_check.SyncValue);
                                    if (valueSend != valueRcv)
                                        return false;

                                    break;
                                }

                            case DataTypeValue.UInt32:
                                {
                                    UInt32 valueSend = DataConverter.getNumericValueU32(object_to_check.Value);
                                    UInt32 valueRcv = DataConverter.getNumericValueU32(object_to_check.SyncValue);
                                    if (valueSend != valueRcv)
                                        return false;

                                    break;
                                }

                            case DataTypeValue.UInt64:
                                {
                                    UInt64 valueSend = DataConverter.getNumericValueU64(object_to_check.Value);
                                    UInt64 valueRcv = DataConverter.getNumericValueU64(object_to_check.SyncValue);
                                    if (valueSend != valueRcv)
                                        return false;

                                    break;
                                }

                            case DataTypeValue.Int8:
                                {
                                    SByte valueSend = DataConverter.getNumericValue8(object_to_check.Value);
                                    SByte valueRcv = DataConverter.getNumericValue8(object_to_check.SyncValue);
                                    if (valueSend != valueRcv)
                                        return false;

                                    break;
                                }

                            case DataTypeValue.Int16:
                                {
                                    Int16 valueSend = DataConverter.getNumericValue16(object_to_check.Value);
                                    Int16 valueRcv = DataConverter.getNumericValue16(object_to_check.SyncValue);
                                    if (valueSend != valueRcv)
                                        return false;

                                    break;
                                }

                            case DataTypeValue.Int32:
                                {
                                    Int32 valueSend = DataConverter.getNumericValue32(object_to_check.Value);
                                    Int32 valueRcv = DataConverter.getNumericValue32(object_to_check.SyncValue);
                                    if (valueSend != valueRcv)
                                        return false;

                                    break;
                                }

                            case DataTypeValue.Int64:
                                {
                                    Int64 valueSend = DataConverter.getNumericValue64(object_to_check.Value);
                                    Int64 valueRcv = DataConverter.getNumericValue64(object_to_check.SyncValue);
                                    if (valueSend != valueRcv)
                                        return false;

                                    break;
                                }

                            // Other types compare text exactly, so "0x1F" and "31" stored for such
                            // a type count as different.
                            default:
                                {
                                    // Assume that value has been converted to string for comparison
                                    if (object_to_check.SyncValue != object_to_check.Value)
                                        return false;

                                    break;
                                }
                        }
                    }
                    else if (object_to_check.SubNumber > 0) // Object with subindices
                    {
                        // Unlike getNotSyncObjects, subindexes are checked even when the parent's
                        // Value or SyncValue is null, and writeability plays no part.
                        foreach (MCObject subobject_to_check in object_to_check.SubObjects)
                        {
                            // Check depending of data type
                            switch (subobject_to_check.DataType)
                            {
                                case DataTypeValue.UInt8:
                                    {
                                        byte valueSend = DataConverter.getNumericValueU8(subobject_to_check.Value);
                                        byte valueRcv = DataConverter.getNumericValueU8(subobject_to_check.SyncValue);
                                        if (valueSend != valueRcv)
                                            return false;

                                        break;
                                    }

                                case DataTypeValue.UInt16:
                                    {
                                        UInt16 valueSend = DataConverter.getNumericValueU16(subobject_to_check.Value);
                                        UInt16 valueRcv = DataConverter.getNumericValueU16(subobject_to_check.SyncValue);
                                        if (valueSend != valueRcv)
                                            return false;

                                        break;
                                    }

                                case DataTypeValue.UInt32:
                                    {
                                        UInt32 valueSend = DataConverter.getNumericValueU32(subobject_to_check.Value);
                                        UInt32 valueRcv = DataConverter.getNumericValueU32(subobject_to_check.SyncValue);
                                        if (valueSend != valueRcv)
                                            return false;

                                        break;
                                    }

                                case DataTypeValue.UInt64:
                                    {
                                        UInt64 valueSend = DataConverter.getNumericValueU64(subobject_to_check.Value);
                                        UInt64 valueRcv = DataConverter.getNumericValueU64(subobject_to_check.SyncValue);
                                        if (valueSend != valueRcv)
                                            return false;

                                        break;
                                    }

                                case DataTypeValue.Int8:
                                    {
                                        SByte valueSend = DataConverter.getNumericValue8(subobject_to_check.Value);
                                        SByte valueRcv = DataConverter.getNumericValue8(subobject_to_check.SyncValue);
                                        if (valueSend != valueRcv)
                                            return false;

                                        break;
                                    }

                                case DataTypeValue.Int16:
                                    {
                                        Int16 valueSend = DataConverter.getNumericValue16(subobject_to_check.Value);
                                        Int16 valueRcv = DataConverter.getNumericValue16(subobject_to_check.SyncValue);
                                        if (valueSend != valueRcv)
                                            return false;

                                        break;
                                    }

                                case DataTypeValue.Int32:
                                    {
                                        Int32 valueSend = DataConverter.getNumericValue32(subobject_to_check.Value);
                                        Int32 valueRcv = DataConverter.getNumericValue32(subobject_to_check.SyncValue);
                                        if (valueSend != valueRcv)
                                            return false;

                                        break;
                                    }

                                case DataTypeValue.Int64:
                                    {
                                        Int64 valueSend = DataConverter.getNumericValue64(subobject_to_check.Value);
                                        Int64 valueRcv = DataConverter.getNumericValue64(subobject_to_check.SyncValue);
                                        if (valueSend != valueRcv)
                                            return false;

                                        break;
                                    }

                                default:
                                    {
                                        // Assume that value has been converted to string for comparison
                                        if (subobject_to_check.SyncValue != subobject_to_check.Value)
                                            return false;

                                        break;
                                    }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Ignore errors, assume not equal
                    return false;
                }
            }

            return (true);
        }

        /// <summary>
        /// Map from one motion controller to another the network values
        /// </summary>
        public void mapToMC(MotionController mc)
        {
            // Copies from this controller into mc: mc's list is cleared and refilled with new
            // objects. SyncValue and SubIndex are not among the copied fields.
            this.copyRegisterValues(this._objectsList, mc.RegisterList);
        }

        /// <summary>
        /// Centralized function to set MCObjects
        /// </summary>
        public void setObjectValue(string index, string subindex, string value)
        {
            // Sets only Value and leaves SyncValue untouched, so the entry shows up in
            // getNotSyncObjects once the two differ. An unknown index or subindex is ignored
            // silently.
            MCObject myObj = this.getObjectByIndex(index, subindex);

            if (myObj != null)
                myObj.Value = value;
        }

        public void setObjectValue(MCObject obj, string value)
        {
            // Looks the object up again by its own Index and SubIndex, so the entry in this
            // controller's list is updated even if obj came from another list.
            this.setObjectValue(obj.Index, obj.SubIndex, value);
        }

        /// <summary>
        /// Centralized function to set MCObjects
        /// </summary>
        public void setObjectValueAndSync(string index, string subindex, string value)
        {
            // Matches Index and SubIndex as exact strings, unlike setObjectValue's numeric lookup,
            // and updates every matching entry rather than only the first.
            foreach (MCObject obj in _objectsList)
            {
                if (obj.Index == index)
                {
                    // For an object with subindexes, the subindex text has to match exactly;
                    // "0x07" does not match a stored "0x7".
                    if (obj.SubNumber > 0)
                    {
                        foreach (MCObject subobj in obj.SubObjects)
                        {
                            if (subobj.SubIndex == subindex)
                            {
                                subobj.Value = value;
                                // Writing both values marks the entry as synchronized, so
                                // getNotSyncObjects will not list it.
                                subobj.SyncValue = value;
                            }

                        }
                    }
                    else
                    {
                        // An object without subindexes is updated whatever subindex text was
                        // passed.
                        obj.Value = value;
                        obj.SyncValue = value;
                    }
                }
            }
        }

        public void setObjectValueAndSync(MCObject obj, string value)
        {
            this.setObjectValueAndSync(obj.Index, obj.SubIndex, value);
        }
        #region Functions for communication with MC and MCManager

        /// <summary>
        /// Connect to a real motion controller. This function will be used only in LIVE
        /// Motion Controllers
        /// </summary>
        public bool connect()
        {
            // Check controller type
            if (this._type != MotionControllerType.Online)
            {
                // Offline controllers have no communicator, so the network methods check _type
                // first and throw instead of dereferencing null.
                throw new Exception("MotionController.loadStatusWordFromNetwork: Error in Controller type");
            }

            // Returns the communicator's success flag unchanged.
            return this._netCommunicator.connectToDevice();
        }

        /// <summary>
        /// Disconnect from a real motion controller. This function will be used only in LIVE
        /// Motion Controllers
        /// </summary>
        public bool disconnect()
        {
            // Check controller type
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.loadStatusWordFromNetwork: Error in Controller type");
            }

            // Clear name drive
            Statusbar.Instance.DriveName = "N/A";

            System.Threading.Thread.Sleep(50); // Give time to repaint statusbar in libraries
          
            // Returns the communicator's result. The status bar name has already been reset to
            // "N/A" even if the disconnect fails.
            return this._netCommunicator.disconnectFromDevice();
        }

        /// <summary>
        /// Load all values from drive. Not StatusWord
        /// </summary>
        public ObservableCollection<MCObjectIOResult> loadValuesFromNetwork()
        {
            // Check controller type
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.loadValuesFromNetwork: Error in Controller type");
            }

            // Passes the live list to the communicator. The returned per-object results are the
            // input that getErrorsfromIOResult and getObjectsfromIOResult expect.
            return this._netCommunicator.loadFromNetwork(this._objectsList);          
        }

        /// <summary>
        /// Save all values to drive
        /// </summary>
        public ObservableCollection<MCObjectIOResult> saveValuesToNetwork()
        {
            // Check controller type
            if (this._type != MotionControllerType.Online)
            {
                // This variant sends the whole live list; saveObjectsToNetwork below sends only a
                // list chosen by the caller.
                throw new Exception("MotionController.saveValuesToNetwork: Error in Controller type");
            }

            // Save to network
            return this._netCommunicator.saveToNetwork(this._objectsList);
        }

        /// <summary>
        /// Save all values to drive
        /// </summary>
        public ObservableCollection<MCObjectIOResult> saveObjectsToNetwork(ObservableCollection<MCObject> objects)
        {
            // Check controller type
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.saveNotSyncValuesToNetwork: Error in Controller type");
            }

            // Save to network
            return this._netCommunicator.saveToNetwork(objects);
        }

        /// <summary>
        /// Save all values to drive
        /// </summary>
        public ObservableCollection<MCObjectIOResult> saveNotSyncValuesToNetwork(ObservableCollection<MCObject> objects)
        {
            // Check controller type
            if (this._type != MotionControllerType.Online)
            {
                // Uses the communicator's not-sync path. WriteNotSyncRegisters passes the output
                // of getNotSyncObjects here.
                throw new Exception("MotionController.saveNotSyncValuesToNetwork: Error in Controller type");
            }

            // Save to network
            return this._netCommunicator.saveNotSyncToNetwork(objects);
        }

        /// <summary>
        /// Set all controller network values to zero
        /// </summary>
        public void setControllerNetworkValuesUndefined()
        {
            // Clear values
            foreach (MCObject object_to_clear in this.RegisterList)
            {
                // SyncValue becomes the text "0" for every parent and subindex while Value is
                // kept, so any non-zero value afterwards counts as out of sync in
                // getNotSyncObjects.
                object_to_clear.SyncValue = "0";

                if (object_to_clear.SubNumber > 0)
                {
                    foreach (MCObject subobject_to_clear in object_to_clear.SubObjects)
                    {
                        subobject_to_clear.SyncValue = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Set all object values to registers using values from net_objects (from network)
        /// </summary>
        public void setControllerApplicationValues(ObservableCollection<MCObject> net_objects)
        {
            // Online-only. It copies Value from each matching network object through the numeric
            // index/subindex lookup and ignores objects that are not in the list.
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.setControllerNetworkValues: Error in Controller type");
            }

            // Copy Values
            foreach (MCObject net_obj in net_objects)
            {
                // Search values in list
                MCObject objList = this.getObjectByIndex(net_obj.Index, net_obj.SubIndex);
                if (objList != null)
                {
                    // SyncValue is left alone, so the copied values appear unsynchronized until a
                    // later read or write refreshes SyncValue.
                    objList.Value = net_obj.Value;
                }
            }
        }

        /// <summary>
        /// Set one object value and sync value using the value from net_object (from network)
        /// </summary>
        public void setControllerNetworkValue(MCObject net_object)
        {
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.setControllerNetworkValues: Error in Controller type");
            }

            // Search values in list
            MCObject objList = this.getObjectByIndex(net_object.Index, net_object.SubIndex);
            if (objList != null)
            {
                // Value and SyncValue both come from the network object, so the entry counts as
                // synchronized afterwards.
                objList.Value = net_object.Value;
                objList.SyncValue = net_object.SyncValue;
            }
        }

        /// <summary>
        /// Set all object values and sync values to registers using values from net_objects (from network)
        /// </summary>
        public void setControllerNetworkValues(ObservableCollection<MCObject> net_objects)
        {
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.setControllerNetworkValues: Error in Controller type");
            }

            // Entries whose index/subindex is not found in the live list are skipped without an
            // error.
            foreach (MCObject net_obj in net_objects)
            {
                // Search values in list
                MCObject objList = this.getObjectByIndex(net_obj.Index, net_obj.SubIndex);
                if (objList != null)
                {
                    objList.Value = net_obj.Value;
                    objList.SyncValue = net_obj.SyncValue;
                }
            }
        }

        /// <summary>
        /// Set object values to Motion Controller registers from net_objects (from network)
        /// </summary>
        /// <param name="net_objects"></param>
        public void setAllControllerNetworkValues(ObservableCollection<MCObject> net_objects)
        {
            if (this._type != MotionControllerType.Online)
            {
                // Online-only. The next line makes net_objects itself the RegisterList, so later
                // edits made through either reference are shared.
                throw new Exception("MotionController.setAllControllerNetworkValues: Error in Controller type");
            }

            // Copy values. It takes into account subindex
            this.RegisterList = net_objects;
        }

        /// <summary>
        /// Send frequent StatusWord message
        /// </summary>
        public void setStatusWordAutoSend()
        {
            // There is no Online check here. On an offline controller that has this register, the
            // write dereferences a null communicator and throws. A missing register means nothing
            // is sent.
            MCObject statusWord = this.getObjectByIndex("0x2000", "0x05");

            if (statusWord != null)
            {
                // "0x1" is stored in the local object's Value before the confirmed write sends it.
                statusWord.Value = "0x1"; // start sending
                this._netCommunicator.writeNetworkObjectConfirmed(statusWord);
            }
        }

        /// <summary>
        /// Unsend frequent StatusWord message
        /// </summary>
        public void unsetStatusWordAutoSend()
        {
            // Message to stop frequent StatusWord is not sent
            this.getObjectByIndex("0x2000", "0x05");
        }

        /// <summary>
        /// Read one MCObject from network - without confirmation
        /// </summary>
        /// <param name="mc_obj"></param>
        public MCObject readMCObjectFromNetwork(MCObject mc_obj)
        {
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.readMCObjectFromNetwork: Error in Controller type");
            }

            // Unconfirmed read that returns the communicator's MCObject; UpdateOnlineInfo tests
            // the returned object for null and decodes its SyncValue.
            return this._netCommunicator.readNetworkObject(mc_obj);
        }

        /// <summary>
        /// Read one MCObject from network - without confirmation
        /// </summary>
        public MCObject readMCObjectFromNetwork(string index, string subindex)
        {
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.readMCObjectFromNetwork: Error in Controller type");
            }

            // The lookup is numeric through getObjectByIndex, so "0x2000"/"0x07" and
            // "0x2000"/"0x7" find the same entry.
            MCObject mc_obj = this.getObjectByIndex(index, subindex);

            if (mc_obj == null)
            {
                // Throws instead of returning null, e.g. "Unable to get MCObject: 0x2000-0x07".
                throw new Exception("Unable to get MCObject: " + index + "-" + subindex);
            }

            return this._netCommunicator.readNetworkObject(mc_obj);
        }

        /// <summary>
        /// Read one MCObject from network - with confirmation
        /// </summary>
        /// <param name="mc_obj"></param>
        public MCObjectIOResult readMCObjectFromNetworkConfirmed(MCObject mc_obj)
        {
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.readMCObjectFromNetwork: Error in Controller type");
            }

            // The confirmed variant returns an MCObjectIOResult whose ErrorFound and Object the
            // caller inspects, as EnableWatchDog does.
            return this._netCommunicator.readNetworkObjectConfirmed(mc_obj);
        }

        /// <summary>
        /// Read one MCObject from network - with confirmation
        /// </summary>
        public MCObjectIOResult readMCObjectFromNetworkConfirmed(string index, string subindex)
        {
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.readMCObjectFromNetwork: Error in Controller type");
            }

            MCObject mc_obj = this.getObjectByIndex(index, subindex);

            if (mc_obj == null)
            {
                throw new Exception("Unable to get MCObject: " + index + "-" + subindex);
            }

            return this._netCommunicator.readNetworkObjectConfirmed(mc_obj);
        }

        /// <summary>
        /// Write one MCObject from network
        /// </summary>
        /// <param name="mc_obj"></param>
        public void writeMCObjectToNetwork(MCObject mc_obj)
        {
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.writeMCObjectToNetwork: Error in Controller type");
            }

            // Writes without a result: nothing is returned, so the caller does not learn whether
            // the write succeeded.
            this._netCommunicator.writeNetworkObject(mc_obj);
        }

        /// <summary>
        /// Write one MCObject from network
        /// </summary>
        /// <param name="mc_obj"></param>
        public void writeMCObjectToNetwork(MCObject mc_obj, string value)
        {
            // Online guard for the overload that first stores value into mc_obj.Value, so the
            // local object changes even if the network write then fails.
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.writeMCObjectToNetwork: Error in Controller type");
            }

            // Update value
            mc_obj.Value = value;

            // Write to network
            this._netCommunicator.writeNetworkObject(mc_obj);
        }

        /// <summary>
        /// Write one MCObject from network without confirmation
        /// </summary>        
        /// <param name="index"></param>
        /// <param name="subindex"></param>
        /// <param name="value"></param>
        public void writeMCObjectToNetwork(string index, string subindex, string value)
        {
            // Check mc type
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.writeMCObjectToNetwork: Error in Controller type");
            }

            // Get object
            MCObject mc_obj = this.getObjectByIndex(index, subindex);

            // An unknown index/subindex throws before the local Value is changed.
            if (mc_obj == null)
            {
                throw new Exception("Unable to get MCObject: " + index + "-" + subindex);
            }

            // Update value
            mc_obj.Value = value;

            // Write to network
            this._netCommunicator.writeNetworkObject(mc_obj);
        }

        /// <summary>
        /// Write one MCObject from network with confirmation
        /// </summary>
        /// <param name="mc_obj"></param>
        public MCObjectIOResult writeMCObjectToNetworkConfirmed(MCObject mc_obj)
        {
            // Check mc type
            if (this._type != MotionControllerType.Online)
            {
                // Returns the communicator's result as-is; callers such as EnableWatchDog copy its
                // Object.SyncValue back into the local entry.
                throw new Exception("MotionController.writeMCObjectToNetwork: Error in Controller type");
            }

            // Write to network
            return this._netCommunicator.writeNetworkObjectConfirmed(mc_obj);
        }

        /// <summary>
        /// Write one MCObject from network with confirmation
        /// </summary>
        public MCObjectIOResult writeMCObjectToNetworkConfirmed(string index, string subindex, string value)
        {
            // Check mc type
            if (this._type != MotionControllerType.Online)
            {
                throw new Exception("MotionController.writeMCObjectToNetwork: Error in Controller type");
            }

            // Get object
            MCObject mc_obj = this.getObjectByIndex(index, subindex);

            if (mc_obj == null)
            {
                throw new Exception("Unable to get MCObject: " + index + "-" + subindex);
            }

            // Update value
            mc_obj.Value = value;

            // Write to network
            return this._netCommunicator.writeNetworkObjectConfirmed(mc_obj);
        }

        public MCLIB_NET.INode Node
        {
            get
            {
                // Resolves the library node by NodeID on the first channel of the device. An empty
                // channel list makes the indexer throw.
                return _onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_onlineInfo.NodeID);
            }
        }

        /// <summary>
        /// Change the network ID of the current node
        /// </summary>
        /// <param name="u8NodeID">New network ID</param>
        /// <returns></returns>
        public MCObjectIOResult ChangeNodeID(byte u8NodeID)
        {
            // Check mc type
            if (this._type == MotionControllerType.Online)
            {
                MCObject node_id_object;
                // The node id register depends on the bus: CAN nodes use 0x2001 and serial nodes
                // 0x2000, both at subindex "0x01". Other node types throw.
                if (this._onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._onlineInfo.NodeID) is CANNode)
                {
                    node_id_object = this.getObjectByIndex("0x2001", REGISTER_BRAKE_OPTIONS_SUBINDEX_AVAILABLE);
                }
                else if (this._onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._onlineInfo.NodeID) is SerialNode)
                {
                    node_id_object = this.getObjectByIndex("0x2000", REGISTER_BRAKE_OPTIONS_SUBINDEX_AVAILABLE);
                }
                else
                {
                    throw new Exception("MotionController.ChangeNodeID: Node type not detected");
                }

                // Set new node id
                return this._netCommunicator.changeNodeID(node_id_object, u8NodeID);
            }
            else
            {
                throw new Exception("MotionController.ChangeNodeID: Error in Controller type");
            }
        }

        /// <summary>
        /// Change drive name
        /// </summary>
        public MCObjectIOResult ChangeDriveName(string newDriveName)
        {
            // New drive name will be a maximum of 8 char length for the 8 byte
            // array limitation.
            return this._netCommunicator.ChangeDriveName(BitConverter.ToUInt64(Encoding.Default.GetBytes(newDriveName), 0));
        }

        /// <summary>
        /// Change CANopen baud rate
        /// </summary>
        /// <param name="newBaudRate">New CANopen baud rate</param>
        public void ChangeCANopenBaudRate(BaudRate newBaudRate)
        {
            // Check mc type
            if (this._type == MotionControllerType.Online)
            {
                // Start change baud rate
                this._netCommunicator.changeCANopenBaudRate(newBaudRate);
            }
            else
            {
                throw new Exception("MotionController.ChangeCANopenBaudRate: Error in Controller type");
            }
        }

        /// <summary>
        /// Change UART baud rate
        /// </summary>
        /// <param name="newBaudRate">New UART baud rate</param>
        public void ChangeUARTBaudRate(UARTBaudRate newBaudRate)
        {
            // Check mc type
            if (this._type == MotionControllerType.Online)
            {
                // Start change baud rate
                this._netCommunicator.changeUARTBaudRate(newBaudRate);
            }
            else
            {
                throw new Exception("MotionController.ChangeUARTBaudRate: Error in Controller type");
            }
        }

        public void CommitParameters()
        {
            // Check mc type
            if (this._type == MotionControllerType.Online)
            {
                // WriteAllRegisters and WriteNotSyncRegisters call this after writing, and turn
                // any exception into a "Store parameters to non-volatile memory" dialog.
                this._netCommunicator.CommitParameters();
            }
            else
            {
                throw new Exception("MotionController.CommitParameters: Error in Controller type");
            }
        }

        public string GetErrorTooltip(uint u32ErrorCode)
        {
            return DriveErrorManager.GetFormattedErrorTooltip(u32ErrorCode);
        }

        /// <summary>
        /// Get the error description and store it as last emergency error
        /// </summary>
        public string GetErrorDescription(uint u32ErrorCode)
        {
            // CAN error passive mode is not stored as last emergency error
            if (u32ErrorCode == EMCYERRC_CAN_IN_ERROR_PASSIVE_MODE)
            {
                // The CAN error-passive code, 33056, is formatted but not stored, so
                // LastEmergencyError keeps the previous emergency text.
                return DriveErrorManager.GetFormattedErrorMessage(u32ErrorCode);
            }

            this.LastEmergencyError = DriveErrorManager.GetFormattedErrorMessage(u32ErrorCode);
            // Text and code are stored together so LastEmergencyError and U32LastEmergencyError
            // stay in step.
            this.U32LastEmergencyError = u32ErrorCode;
            return this.LastEmergencyError;
        }

        /// <summary>
        /// Stop movement of this axis
        /// </summary>
        public void StopMovement()
        {
            // Check mc type
            if (this._type == MotionControllerType.Online)
            {
                try
                {
                    this._netCommunicator.StopController();
                }
                catch (Exception exc)
                {
                    // Online errors become a dialog instead of an exception; offline use still
                    // throws below.
                    MCManagerClass.ShowError("Error stopping movement", exc.Message);
                }
            }
            else
            {
                throw new Exception("MotionController.StopMovement: Error in Controller type");
            }
        }

        public MCLIB_NET.EStateMachineStatusManaged getCurrentState()
        {
            // Check mc type
            if (this._type == MotionControllerType.Online)
            {
                return this._netCommunicator.getCurrentState();
            }
            else
            {
                throw new Exception("MotionController.getCurrentState: Error in Controller type");
            }
        }

        public void setStateMachine(MCLIB_NET.EStateMachineStatusManaged state, bool isAsync)
        {
            // Check mc type
            if (this._type == MotionControllerType.Online)
            {
                try
                {
                    // Synchronous mode clears IsStateChanged and spins until a completion handler
                    // sets it. If the worker is already busy, the new state is not started, and
                    // the spin ends when the running request completes.
                    if (!isAsync)
                    {
                        //Clear flag
                        this.IsStateChanged = false;

                        // Do by hand                        
                        if (!_bWorkerStateMachine.IsBusy)
                        {
                            // The state travels to WorkerDoWork as e.Argument.
                            _bWorkerStateMachine.RunWorkerAsync(state);
                        }

                        // Wait until state changed
                        while (this.IsStateChanged != true) ;
                    }
                    else
                    {
                        // Do in background                        
                        if (!_bWorkerStateMachine.IsBusy)
                        {
                            // Asynchronous mode returns at once; a request made while the worker
                            // is busy is dropped.
                            _bWorkerStateMachine.RunWorkerAsync(state);
                        }
                    }
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
            else
            {
                throw new Exception("MotionController.setStateMachine: Error in Controller type");
            }
        }
        #endregion Communication

        /// <summary>
        /// Handle State Changed by BackgroundWork        
        /// </summary>        
        public void StateChangedCompleted(object sender, EventArgs e)
        {            
            // Update statusbar flags
            Statusbar.Instance.IsEnableDisableMotorEnabled = true;            
            // Same effect as WorkerWorkCompleted: re-enables the motor button in the status bar
            // and sets IsStateChanged, which ends the spin in setStateMachine's synchronous mode.
            this.IsStateChanged = true;
        }

        #region Functions for loading from file

        /// <summary>
        /// Load all values from XDC file
        /// </summary>
        public void loadValuesFromXDC(string xdc_path, string xdc_filename)
        {
            // Load values
            this.RegisterList = this._serializer.loadXDC(xdc_path, xdc_filename, this._type == MotionControllerType.Online);

            // Create Sync values
            if (this._type == MotionControllerType.Offline)
            {
                // Offline controllers stand for a file, so each SyncValue is set to its Value and
                // the file counts as fully synchronized. Online controllers keep whatever
                // SyncValue the serializer produced.
                this.fixSyncValues();
            }
        }

        /// <summary>
        /// To do a warm start with values from XDC file into a drive (CCM or general)
        /// </summary>
        /// <param name="xdc_path"></param>
        /// <param name="xdc_filename"></param>
        /// <returns>Error with objects that cannot be set by values from file</returns>
        public ObservableCollection<MCObjectErrorInfo> loadValuesFromXDCOnlineMC(string xdc_path, string xdc_filename)
        {
            // Load values
            ObservableCollection<MCObject> fileXDCObjects = this._serializer.loadXDC(xdc_path, xdc_filename, this._type == MotionControllerType.Online);
            // Collects file entries that could not be applied. Entries that exist but are not
            // writeable from file are skipped without an error.
            ObservableCollection<MCObjectErrorInfo> objectsWithErrors = new ObservableCollection<MCObjectErrorInfo>();
            foreach (MCObject objFromFile in fileXDCObjects)
            {
                // Object does not have subindexes
                try
                {
                    // A non-empty SubIndex marks a single value. An empty SubIndex with SubNumber
                    // above 0 marks a container whose subindexes are applied one by one. Entries
                    // with an empty SubIndex and no subindexes are not applied.
                    if (objFromFile.SubIndex != "")
                    {
                        // General object, search by name, index and subindex
                        MCObject objectInDrive = this.getObjectByNameIndexAndSubIndex(objFromFile.Name, objFromFile.Index, objFromFile.SubIndex);

                        // Exact name, index and subindex match first. A match changes only Value,
                        // so the entry shows as not synchronized until it is written.
                        if (null != objectInDrive)
                        {
                            // Update value
                            if (MCManagerClass.Instance.IsWriteableFromFile(objectInDrive))
                            {
                                objectInDrive.Value = objFromFile.Value;
                            }
                        }
                        else
                        {
                            // Search by index and subindex, name could be different
                            // If object is found, value is updated since CCM cannot have different objects
                            objectInDrive = this.getObjectByIndex(objFromFile.Index, objFromFile.SubIndex);
                            // Fallback lookup by numeric index and subindex that ignores the name.
                            // A file entry whose name differs but whose index and subindex match
                            // still updates that register.
                            if (null != objectInDrive)
                            {
                                // Update value
                                if (MCManagerClass.Instance.IsWriteableFromFile(objectInDrive))
                                {
                                    objectInDrive.Value = objFromFile.Value;
                                }
                            }
                            else
                            {
                                // Neither lookup found it. The error records the file value, or an
                                // empty string when the file has none.
                                objectsWithErrors.Add(new MCObjectErrorInfo(objFromFile.Index, objFromFile.SubIndex, objFromFile.Name, 
                                    "", objFromFile.Value != null ? objFromFile.Value : "", OBJECT_DOES_NOT_EXIST_IN_CURRENT_DRIVE_TEXT, ReadErrorsActionTypes.None));
                            }
                        }
                    }
                    else if (objFromFile.SubNumber > 0) // Object with subindex
                    {
                        foreach (MCObject subObjFromFile in objFromFile.SubObjects)
                        {
                            try
                            {
                                // Search in device
                                MCObject subObjectInDrive = this.getObjectByNameIndexAndSubIndex(subObjFromFile.Name, subObjFromFile.Index, subObjFromFile.SubIndex);
                                // Subindexes are matched by name, index and subindex only; there
                                // is no numeric fallback as for single entries.
                                if (null != subObjectInDrive)
                                {
                                    // Update value
                                    if (MCManagerClass.Instance.IsWriteableFromFile(subObjectInDrive))
                                    {
                                        subObjectInDrive.Value = subObjFromFile.Value;
                                    }
                                }
                                else
                                {
                                    // Ensure error is not already added
                                    if (null == objectsWithErrors.Where(mcobjectErrorInfo =>
                                        string.Equals(mcobjectErrorInfo.Index, objFromFile.Index, StringComparison.InvariantCultureIgnoreCase) &&
                                        string.Equals(mcobjectErrorInfo.SubIndex, objFromFile.SubIndex, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault())
                                    {
                                        // The parent error is added at most once. The
                                        // Where/FirstOrDefault test looks for an existing entry
                                        // with the parent's index and subindex, compared ignoring
                                        // case.
                                        objectsWithErrors.Add(new MCObjectErrorInfo(objFromFile.Index, objFromFile.SubIndex, objFromFile.Name,
                                            "", objFromFile.Value != null ? objFromFile.Value : "", SOME_SUBINDEXES_HAVE_BEEN_MODIFIED_TEXT, ReadErrorsActionTypes.None));
                                    }

                                    // Add subindex object to error list, but the control will remain in this sub-index because
                                    // other object are not related with subindex modification
                                    objectsWithErrors.Add(new MCObjectErrorInfo(subObjFromFile.Index, subObjFromFile.SubIndex, subObjFromFile.Name, 
                                        "", subObjFromFile.Value != null ? subObjFromFile.Value : "", OBJECT_DOES_NOT_EXIST_IN_CURRENT_DRIVE_TEXT, ReadErrorsActionTypes.None));
                                }
                            }
                            catch(Exception exception)
                            {
                                // Ensure error is not already added
                                if (null == objectsWithErrors.Where(mcobjectErrorInfo =>
                                        string.Equals(mcobjectErrorInfo.Index, objFromFile.Index, StringComparison.InvariantCultureIgnoreCase) &&
                                        string.Equals(mcobjectErrorInfo.SubIndex, objFromFile.SubIndex, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault())
                                {
                                    // A lookup exception is reported the same way: the parent is
                                    // marked once, and the subindex entry carries the exception
                                    // message.
                                    objectsWithErrors.Add(new MCObjectErrorInfo(objFromFile.Index, objFromFile.SubIndex, objFromFile.Name,
                                        "", objFromFile.Value != null ? objFromFile.Value : "", OBJECT_DOES_NOT_EXIST_IN_CURRENT_DRIVE_TEXT, ReadErrorsActionTypes.None));
                                }

                                // Add subindex object to error list, but the control will remain in this sub-index because
                                // other object are not related with subindex modification
                                objectsWithErrors.Add(new MCObjectErrorInfo(subObjFromFile.Index, subObjFromFile.SubIndex, subObjFromFile.Name,
                                    "", subObjFromFile.Value != null ? subObjFromFile.Value : "", exception.Message, ReadErrorsActionTypes.None));
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any other failure for this file entry adds one error with the exception
                    // message and no value, and processing continues with the next entry.
                    objectsWithErrors.Add(new MCObjectErrorInfo(objFromFile.Index, objFromFile.SubIndex, objFromFile.Name, "", "", exc.Message, ReadErrorsActionTypes.None));
                }
            }            

            // Refresh registers grid
            if (this._myRefreshGridDelegate != null)
            {
                // The grid is refreshed once after all entries are applied, on the calling thread.
                this._myRefreshGridDelegate();
            }

            // Return list of object with errors
            return objectsWithErrors;
        }

        /// <summary>
        /// Load all values from XDD file
        /// </summary>
        public void loadValuesFromXDD(string xdd_filename)
        {
            // Save XDD file in online info
            this._onlineInfo.XddUsedFilename = System.IO.Path.GetFileName(xdd_filename);

            // Load values
            this._objectsList = this._serializer.loadXDD(xdd_filename);

            // Create Sync values
            if (this._type == MotionControllerType.Offline)
            {
                // Offline controllers treat the loaded values as synchronized. The list above was
                // assigned to the field directly, so no RegisterList notification is raised.
                this.fixSyncValues();
            }
        }

        /// <summary>
        /// Initialize config helpers
        /// </summary>
        public void initializeConfigHelpers()
        {
            // Chooses the view navigation opens. Offline controllers get OfflineMCView and no
            // helpers, so ConfigHelper, UnitsConverter and ConfigSaver stay null for them.
            if (this._navInfo.type == MotionControllerType.Offline)
            {
                this._navInfo.page_url = "OfflineMCView";                
            }
            else if (this._navInfo.type == MotionControllerType.Online)
            {
                this._navInfo.page_url = "OnlineMCView";

                // Create this motion controller helper
                this._unitsConverter = new UnitsConverter(this);
                // Each call creates new helpers, dropping the previous ones together with any
                // warnings they held.
                this._helper = new MotionControllerConfigurationHelper(this);

                // Create equivalent object to this motion controller to handled synchronized values
                this._helperSync = new MotionControllerConfigurationHelper(this);

                // Create helper configuration saver
                this._saver = new MotionControllerConfigurationSaver();

                // Create the information used to store the macros
                this.createMacrosInfoData();
            }            
        }

        /// <summary>
        /// Save all values to XDC file
        /// </summary>
        public void saveValuesToXDC(string xdc_path, string xdc_filename)
        {
            // Save every time we change the project in order to keep the consistency
            this._serializer.saveXDC(xdc_path, xdc_filename, this.convertValues(true));

            // Create Sync values
            if (this._type == MotionControllerType.Offline)
            {
                // convertValues(true) above rewrote the live list to decimal text in place before
                // saving. For offline controllers, SyncValue is then reset to those decimal
                // strings.
                this.fixSyncValues();
            }
        }

        /// <summary>
        /// Save all values off-line to a TXT file
        /// </summary>
        public void saveValuesToTXT(string path, string filename)
        {
            // Save values
            this._serializer.saveTXT(path, filename, this._objectsList);
        }


        #endregion

        /// <summary>
        /// Hard copy of tree items
        /// </summary>        
        public ObservableCollection<ITreeItem> copyAllNodes(ObservableCollection<ITreeItem> tree_items)
        {
            // Create new list
            ObservableCollection<ITreeItem> new_tree_items = new ObservableCollection<ITreeItem>();

            // Iterate all elements from tree items     
            foreach (TreeItem item in tree_items)
            {
                // Rebuilds three levels explicitly: category, sub-category and sub-sub-category.
                // Each item must be a TreeItem, or the foreach cast throws InvalidCastException.
                ObservableCollection<ITreeItem> new_tree_items2 = new ObservableCollection<ITreeItem>();

                // Any child
                foreach (TreeItem subitem in item.Items)
                {
                    // Copy childs in this level
                    ObservableCollection<ITreeItem> new_tree_items3 = new ObservableCollection<ITreeItem>();

                    foreach (TreeItem subsubitem in subitem.Items)
                    {
                        // The TreeItem copy constructor is used at each level, and IsExpanded and
                        // IsSelected are then set explicitly from the source item.
                        TreeItem new_tree_item3 = new TreeItem(subsubitem);
                        new_tree_item3.IsExpanded = subsubitem.IsExpanded;
                        new_tree_item3.IsSelected = subsubitem.IsSelected;
                        new_tree_items3.Add(new_tree_item3);
                    }

                    TreeItem new_tree_item = new TreeItem(subitem);
                    // The copied children replace the Items of the copy, so the copy holds new
                    // child items rather than the source's.
                    new_tree_item.Items = new_tree_items3;

                    // Create new item with items expafnded correctly
                    new_tree_item.IsExpanded = subitem.IsExpanded;
                    new_tree_item.IsSelected = subitem.IsSelected;

                    new_tree_items2.Add(new_tree_item);
                }

                // Create new parent tree item with items and information
                TreeItem new_tree_item2 = new TreeItem(item);                
                new_tree_item2.Items = new_tree_items2;

                new_tree_item2.IsExpanded = item.IsExpanded;
                new_tree_item2.IsSelected = item.IsSelected;

                new_tree_items.Add(new_tree_item2);
            }

            // Return new copy
            return (new_tree_items);
        }

        /// <summary>
        /// Update tree nodes visibility
        /// </summary>
        public void setTreeNodesVisibility()
        {
            #region Get all node paths and visibilities

            // Get node categories path
            String brakeCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.Brake, this);
            // All category paths are resolved for this controller before any node is toggled; the
            // category-to-path mapping belongs to CategoryHelper.
            String shuntCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.Shunt, this);
            String commutationCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.Commutation, this);
            String digitalEncoderCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.DigitalEncoder, this);
            String ssiAbsoluteEncoderCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.SSIAbsoluteEncoder, this);
            String sensorlessCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.Sensorless, this);
            String digitalHallsCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.DigitalHalls, this);
            String analogHallsCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.AnalogHalls, this);
            String sinCosEncoderCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.SinCosEncoder, this);
            String analogSignalCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.AnalogSignal, this);
            String analogTachometerCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.AnalogTachometer, this);
            String torqueCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.CurrentLoop, this);
            String positionCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.PositionLoop, this);
            String velocityCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.VelocityLoop, this);
            String thresholdsCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.MotionThresholds, this);
            String profilerCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.Profiler, this);
            String limitsCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.MotionLimits, this);
            String sourcesCategoryPath = CategoryHelper.GetNodeCategoryPath(Category.CommandSource, this);
            String frictioningCompensationPath = CategoryHelper.GetNodeCategoryPath(Category.FrictionCompensation, this);

            // Get node visibilities
            if (this.ConfigHelper.BrakeSettings.IsBrakeAvailable == "Automatic") // Only show if Brake is available
            {
                // The brake node appears only when IsBrakeAvailable is exactly "Automatic"; any
                // other text hides it.
                Tree.Instance.ShowNode(brakeCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(brakeCategoryPath);
            }

            // Shunt is available
            if (this.ConfigHelper.ShuntSettings.IsShuntAvailable == "Yes") // Only show if Shunt is available
            {
                // The shunt node is shown only for the exact text "Yes". createModuleList adds it
                // unconditionally, so this test is what hides it.
                Tree.Instance.ShowNode(shuntCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(shuntCategoryPath);
            }

            // Hide commutation settings if motor isn't Brushless
            if (SettingsMotor.IsBrushless(this.ConfigHelper.MotorSettings.MotorType))
            {
                Tree.Instance.ShowNode(commutationCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(commutationCategoryPath);
            }

            #endregion

            // First hide all sensors, then show them, to ensure only used sensors are show
            bool digitalEncoderVisibility = false;
            bool ssiAbsoluteEncoderVisibility = false;
            bool sensorlessVisibility = false;
            bool digitalHallsVisibility = false;
            bool analogHallsVisibility = false;
            bool sinCosEncoderVisibility = false;
            bool analogSignalEncoderVisibility = false;
            bool analogTachometerEncoderVisibility = false;

            // Check visibility of categories depending of motor and feedback sensors
            if (SettingsMotor.IsBrushless(this.ConfigHelper.MotorSettings.MotorType))
            {
                // For brushless motors the commutation sensor contributes first. The position
                // sensor, velocity sensor and reference sensor below can each turn further flags
                // on, and none of them turns a flag off again.
                switch (this.ConfigHelper.CommutationSettings.CommutationSensor)
                {
                    case PositionFeedbacks.DigitalEncoder:
                        {
                            digitalEncoderVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.SSIAbsoluteEncoder:
                        {
                            ssiAbsoluteEncoderVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.DigitalHalls:
                        {
                            digitalHallsVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.AnalogHalls:
                        {
                            analogHallsVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.SinCos:
                        {
                            sinCosEncoderVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.AnalogSignal:
                        {
                            analogSignalEncoderVisibility = true;
                            break;
                        }

                        // For other values, don't do anything
                }

                // Check if halls are required as initial angle method
                String sAuto = this.ConfigHelper.CommutationSettings.InitialAngleDetermination;
                // The initial-angle text has to match exactly. With "Digital halls transition
                // method", the halls node is shown even if halls are used nowhere else.
                if (sAuto == "Digital halls transition method")
                {
                    digitalHallsVisibility = true;
                }
            }

            // Add position sensors visibility
            switch (this.ConfigHelper.FeedbacksSettings.PositionSensor)
            {
                // The position sensor is considered for every motor type, not only brushless ones.
                case PositionFeedbacks.DigitalEncoder:
                    {
                        digitalEncoderVisibility = true;
                        break;
                    }

                case PositionFeedbacks.SSIAbsoluteEncoder:
                    {
                        ssiAbsoluteEncoderVisibility = true;
                        break;
                    }

                case PositionFeedbacks.DigitalHalls:
                    {
                        digitalHallsVisibility = true;
                        break;
                    }

                case PositionFeedbacks.AnalogHalls:
                    {
                        analogHallsVisibility = true;
                        break;
                    }

                case PositionFeedbacks.SinCos:
                    {
                        sinCosEncoderVisibility = true;
                        break;
                    }

                case PositionFeedbacks.AnalogSignal:
                    {
                        analogSignalEncoderVisibility = true;
                        break;
                    }

                    // For other values, don't do anything
            }

            // For the velocity sensor, sensorless, digital halls and tachometer each reveal their
            // node; other values add nothing.
            switch (this.ConfigHelper.FeedbacksSettings.VelocitySensor)
            {
                case VelocityFeedbacks.Sensorless:
                    {
                        sensorlessVisibility = true;
                        break;
                    }

                case VelocityFeedbacks.DigitalHalls:
                    {
                        digitalHallsVisibility = true;
                        break;
                    }

                case VelocityFeedbacks.Tachometer:
                    {
                        analogTachometerEncoderVisibility = true;
                        break;
                    }
            }

            // This test is not limited to brushless motors. With "Non incremental sensor used",
            // the reference sensor's node is shown as well.
            if (this.ConfigHelper.CommutationSettings.InitialAngleDetermination == "Non incremental sensor used")
            {
                switch (this.ConfigHelper.CommutationSettings.ReferenceSensor)
                {
                    case PositionFeedbacks.DigitalHalls:
                        {
                            digitalHallsVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.AnalogHalls:
                        {
                            analogHallsVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.AnalogSignal:
                        {
                            analogSignalEncoderVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.DigitalEncoder:
                        {
                            digitalEncoderVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.SSIAbsoluteEncoder:
                        {
                            ssiAbsoluteEncoderVisibility = true;
                            break;
                        }

                    case PositionFeedbacks.SinCos:
                        {
                            sinCosEncoderVisibility = true;
                            break;
                        }
                }
            }

            // Show or hide sensor nodes
            if (digitalEncoderVisibility)
            {
                // Each sensor node is set once, shown or hidden, from the combined flags, so a
                // node visible from an earlier call is hidden again when no rule wants it.
                Tree.Instance.ShowNode(digitalEncoderCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(digitalEncoderCategoryPath);
            }

            if (ssiAbsoluteEncoderVisibility)
            {
                Tree.Instance.ShowNode(ssiAbsoluteEncoderCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(ssiAbsoluteEncoderCategoryPath);
            }

            if (sensorlessVisibility)
            {
                Tree.Instance.ShowNode(sensorlessCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(sensorlessCategoryPath);
            }

            if (digitalHallsVisibility)
            {
                Tree.Instance.ShowNode(digitalHallsCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(digitalHallsCategoryPath);
            }

            if (analogHallsVisibility)
            {
                Tree.Instance.ShowNode(analogHallsCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(analogHallsCategoryPath);
            }

            if (sinCosEncoderVisibility)
            {
                Tree.Instance.ShowNode(sinCosEncoderCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(sinCosEncoderCategoryPath);
            }

            if (analogSignalEncoderVisibility)
            {
                Tree.Instance.ShowNode(analogSignalCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(analogSignalCategoryPath);
            }

            if (analogTachometerEncoderVisibility)
            {
                Tree.Instance.ShowNode(analogTachometerCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(analogTachometerCategoryPath);
            }

            // The motion sub-nodes follow MotionParametersHelper rules evaluated against this
            // controller's current settings.
            if (MotionParametersHelper.AreThresholdsConfigurable(this))
            {
                Tree.Instance.ShowNode(thresholdsCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(thresholdsCategoryPath);
            }

            if (MotionParametersHelper.IsProfilerConfigurable(this))
            {
                Tree.Instance.ShowNode(profilerCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(profilerCategoryPath);
            }

            if (MotionParametersHelper.AreLimitsConfigurable(this))
            {
                Tree.Instance.ShowNode(limitsCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(limitsCategoryPath);
            }

            if (MotionParametersHelper.IsTargetsSourceConfigurable(this))
            {
                Tree.Instance.ShowNode(sourcesCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(sourcesCategoryPath);
            }

            // Check visibility of torque short cut
            if (MotionParametersHelper.IsTorqueLoopConfigurable(this))
            {
                Tree.Instance.ShowNode(torqueCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(torqueCategoryPath);
            }

            // Check visibility of position short cut
            if (MotionParametersHelper.IsPositionLoopConfigurable(this))
            {
                Tree.Instance.ShowNode(positionCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(positionCategoryPath);
            }

            // Check visibility of velocity short cut
            if (MotionParametersHelper.IsVelocityLoopConfigurable(this))
            {
                Tree.Instance.ShowNode(velocityCategoryPath);
            }
            else
            {
                Tree.Instance.HideNode(velocityCategoryPath);
            }

            bool isCategoryFrictionCompensationAvailable = false;
            try
            {
                // Friction compensation is shown only when register 0x2800 subindex 0x01 exists in
                // the register list. A lookup exception is swallowed and leaves the node hidden.
                isCategoryFrictionCompensationAvailable = this.getObjectByIndex("0x2800", 
                    REGISTER_BRAKE_OPTIONS_SUBINDEX_AVAILABLE) != null;
            }
            catch
            {
            }

            if (isCategoryFrictionCompensationAvailable)
            {
                Tree.Instance.ShowNode(frictioningCompensationPath);
            }
            else
            {
                Tree.Instance.HideNode(frictioningCompensationPath);
            }
        }

        /// <summary>
        /// Synchronize the drive settings with the registers
        /// </summary>
        public void initSettingsValues()
        {
            // Order matters. Helpers are created first. The flag then suppresses warning updates
            // while every category is read and the models refreshed. Finally the hardware
            // registers are initialized and all warnings are evaluated once.
            try
            {
                // Initialize config helper
                this.initializeConfigHelpers();

                // Do not update registers during read operations
                this.isReadingAllCategories = true;

                // Copy information from registers
                CategoryHelper.ReadParametersFromAllCategories(this);
                
                // Update models
                CategoryHelper.UpdateModelsFromDictionaryFromAllCategories(this);

                // Restore read flag
                this.isReadingAllCategories = false;

                // Initialize registers (first time all are read).
                this._hwConfigRegisters.InitializeOrUpdateRegisters(this);
                // If anything above throws, the catch skips the remaining steps, including
                // clearing isReadingAllCategories, so warning updates stay suppressed until
                // another bulk update clears the flag.
                this.UpdateAllWarnings();
            }                       
            catch (Exception)
            {
                // Ignore, if notification delegate is not set                
            }
        }

        /// <summary>
        /// Check if updating read-status flag
        /// </summary>
        /// <returns>True, if reading from drive is in progress</returns>
        public bool IsReadingAllCategories()
        {
            // True only between the flag-setting and flag-clearing lines of initSettingsValues and
            // the two UpdateSettingValues methods.
            return this.isReadingAllCategories;
        }

        /// <summary>
        /// Read all categories from View Model
        /// </summary>
        public void UpdateSettingValuesFromModel()
        {
            try
            {
                // Read all categories
                this.isReadingAllCategories = true;
                // Pushes model values into the register dictionary with warnings suppressed, then
                // evaluates all warnings once at the end.
                CategoryHelper.UpdateDictionaryFromApplicationModelFromAllCategories(this);
                this.isReadingAllCategories = false;
                this.UpdateAllWarnings();
            }
            catch (Exception)
            {
                // Ignore, if notification delegate is not set                
            }
        }

        /// <summary>
        /// Read all categories from Dictionary
        /// </summary>
        public void UpdateSettingValuesFromDictionary()
        {
            try
            {
                // Read all categories
                this.isReadingAllCategories = true;
                // Reverse direction of UpdateSettingValuesFromModel: registers feed the models,
                // with warnings suppressed until the end.
                CategoryHelper.UpdateModelsFromDictionaryFromAllCategories(this);
                this.isReadingAllCategories = false;
                this.UpdateAllWarnings();
            }
            catch (Exception)
            {
                // Ignore, if notification delegate is not set                
            }
        }

        /// <summary>
        /// Update warnings in all configuration categories
        /// </summary>
        public void UpdateAllWarnings()
        {
            // Update warnings
            this.UpdateBrakeSettingsWarnings();
            // Each non-empty check returns early while isReadingAllCategories is set, so calling
            // this during a bulk read changes nothing. Every check sets or clears its own messages
            // on each pass, so repeated calls give the same result.
            this.UpdateShuntSettingsWarnings();
            this.UpdateHomingSettingsWarnings();
            this.UpdateSystemProtectionsWarnings();
            this.UpdateMotionLimitsWarnings();
            this.UpdateTargetsSourceWarnings();
            this.UpdateCommutationSettingsWarnings();
            this.UpdatePWMCaptureWarnings();
            this.UpdateProfilerSettingsWarnings();
            this.UpdateUnitSettingsWarnings();
            this.UpdateFeedbacksWarnings();
            this.UpdateEnableDisableWarnings();
            this.UpdateMotorWarnings();
            this.UpdateMotionSettingsWarnings();
            this.UpdateCommunicationsSettingsWarnings();
        }

        /// <summary>
        /// Update warnings from Motion Settings View model
        /// </summary>
        public void UpdateMotionSettingsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Check torque mode
                if (this.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue == "No")
                {
                    // The torque-loop option is text; only the exact value "No" raises the
                    // warning.
                    this.ConfigHelper.AddWarning(MessageContent.SkippingTorqueControlIsNotRecommended, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.SkippingTorqueControlIsNotRecommended);
                }

                // Check if position is available
                if (SettingsMotion.IsPositionOperationMode(this.ConfigHelper.MotionSettings.OperationMode) &&
                    this.ConfigHelper.FeedbacksSettings.PositionSensor == PositionFeedbacks.None && 
                    this.ConfigHelper.MotorSettings.MotorType != MotorTypes.Stepper)
                {
                    // Position modes without any position sensor warn, except when the motor is a
                    // stepper.
                    this.ConfigHelper.AddWarning(MessageContent.PositionModeWillNotWorkWithTheConfiguredFeedback, Category.Actuator);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.PositionModeWillNotWorkWithTheConfiguredFeedback);
                }

                // Check if velocity is available
                if ((SettingsMotion.IsVelocityOperationMode(this.ConfigHelper.MotionSettings.OperationMode) ||
                    (this.ConfigHelper.MotionSettings.OperationMode == OperationMode.Homing)) &&
                    (this.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue == "No" &&
                    this.ConfigHelper.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.None))
                {
                    // Velocity and homing modes need a velocity sensor unless they run through the
                    // position loop, i.e. VelocityModeUsePositionLoopValue is "Yes".
                    this.ConfigHelper.AddWarning(MessageContent.VelocityModeWillNotWorkWithTheConfiguredFeedback, Category.Actuator);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.VelocityModeWillNotWorkWithTheConfiguredFeedback);
                }

                // Check position loop
                if ((SettingsMotion.IsVelocityOperationMode(this.ConfigHelper.MotionSettings.OperationMode) ||
                    (this.ConfigHelper.MotionSettings.OperationMode == OperationMode.Homing)) &&
                    (this.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue == "Yes" &&
                    this.ConfigHelper.FeedbacksSettings.PositionSensor == PositionFeedbacks.None && 
                    this.ConfigHelper.MotorSettings.MotorType != MotorTypes.Stepper))
                {
                    // When velocity mode does use the position loop, the requirement moves to the
                    // position sensor, again waived for steppers.
                    this.ConfigHelper.AddWarning(MessageContent.VelocityModeWillNotWorkWithTheConfiguredPositionFeedback, Category.Actuator);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.VelocityModeWillNotWorkWithTheConfiguredPositionFeedback);
                }


                // Check targets source
                if (SettingsMotion.IsCyclicOperationMode(this.ConfigHelper.MotionSettings.OperationMode)
                    && MotionParametersHelper.IsSpecificTargetsSourceConfigurable(this, this.ConfigHelper.SourcesSettings.CommandSource))
                {
                    // Cyclic modes with a configurable command source always get the reminder that
                    // the interpolation period should match the source rate.
                    this.ConfigHelper.AddWarning(MessageContent.InterpolatePeriodShouldMatchTheCommandSourceUpdateRate, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.InterpolatePeriodShouldMatchTheCommandSourceUpdateRate);
                }
            }
        }

        /// <summary>
        /// Update warnings from Unit settings View model
        /// </summary>
        public void UpdateUnitSettingsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Position and acceleration sensors
                if (!this.ConfigHelper.FeedbacksSettings.IsPositionFeedBackActive())
                {
                    // Without active position feedback, both the position and the acceleration
                    // unit warnings are raised together.
                    this.ConfigHelper.AddWarning(MessageContent.PositionUnitsCannotBeEstimatedFromFeedback, Category.Actuator);
                    this.ConfigHelper.AddWarning(MessageContent.AccelerationUnitsCannotBeEstimatedFromFeedback, Category.Actuator);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.PositionUnitsCannotBeEstimatedFromFeedback);
                    this.ConfigHelper.RemoveWarning(MessageContent.AccelerationUnitsCannotBeEstimatedFromFeedback);
                }

                // Velocity sensors
                if (!this.ConfigHelper.FeedbacksSettings.IsVelocityFeedBackActive())
                {
                    // Missing Velocity Sensor
                    this.ConfigHelper.AddWarning(MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback, Category.Actuator);                    
                }
                else
                {
                    // Depends of the velocity sensor
                    if (this.ConfigHelper.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.Sensorless)
                    {
                        // Depends of the position sensor
                        if (!this.ConfigHelper.FeedbacksSettings.IsPositionFeedBackActive())
                        {                            
                            // Sensorless velocity needs position feedback to estimate velocity
                            // units; with position feedback present, the warning is cleared.
                            this.ConfigHelper.AddWarning(MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback, Category.Actuator);
                        }
                        else
                        {
                            this.ConfigHelper.RemoveWarning(MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback);
                        }
                    }
                    else
                    {
                        this.ConfigHelper.RemoveWarning(MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback);
                    }
                }
            }
        }

        /// <summary>
        /// Update warnings from Feedbacks settings View model
        /// </summary>
        public void UpdateFeedbacksWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Sensors
                if (this.ConfigHelper.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.Sensorless)
                {
                    if (!this.ConfigHelper.FeedbacksSettings.IsPositionFeedBackActive())
                    {
                        // Sensorless velocity without position feedback gets this warning; any
                        // other velocity sensor clears it below.
                        this.ConfigHelper.AddWarning(MessageContent.VelocityFeedbackCannotBeEstimatedFromPosition, Category.Actuator);
                    }
                    else
                    {
                        this.ConfigHelper.RemoveWarning(MessageContent.VelocityFeedbackCannotBeEstimatedFromPosition);
                    }
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.VelocityFeedbackCannotBeEstimatedFromPosition);
                }

                // Commutation
                if (this.ConfigHelper.FeedbacksSettings.PositionSensor == PositionFeedbacks.Simulated &&
                    this.ConfigHelper.MotorSettings.MotorType != MotorTypes.Stepper)
                {
                    // Simulated position feedback is accepted only with a stepper motor.
                    this.ConfigHelper.AddWarning(MessageContent.SimulatedOnlyWorksWithStepper, Category.Actuator);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.SimulatedOnlyWorksWithStepper);
                }

                // None but using stepper
                if (this.ConfigHelper.FeedbacksSettings.PositionSensor == PositionFeedbacks.None &&
                    this.ConfigHelper.MotorSettings.MotorType == MotorTypes.Stepper)
                {
                    // Conversely, a stepper with no position sensor is pointed toward Simulated.
                    this.ConfigHelper.AddWarning(MessageContent.SimulatedRecommendedInsteadOfNoneWhenUsingStepper, Category.Actuator);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.SimulatedRecommendedInsteadOfNoneWhenUsingStepper);
                }
            }
        }

        public void UpdateBrakeSettingsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // The warning needs three conditions: a brake reported as available, GPIO mapping
                // parameters present, and a brake mapping index of 0. Any other combination clears
                // it.
                if (this.ConfigHelper.BrakeSettings.getBoolValueFromAvailableBrake(this.ConfigHelper.BrakeSettings.IsBrakeAvailable))
                {
                    if (this.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                    {
                        if (SettingsIO.GetGPOMappingParameterIndex(this, GPOMappingParameter.Brake) == NOT_CONFIGURED_TO_ANY_GPO)
                        {
                            this.ConfigHelper.AddWarning(MessageContent.BrakeNotConfiguredToAnyGPO, Category.IO);
                        }
                        else
                        {
                            this.ConfigHelper.RemoveWarning(MessageContent.BrakeNotConfiguredToAnyGPO);
                        }
                    }
                    else
                    {
                        this.ConfigHelper.RemoveWarning(MessageContent.BrakeNotConfiguredToAnyGPO);
                    }
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.BrakeNotConfiguredToAnyGPO);
                }
            }
        }

        public void UpdateShuntSettingsWarnings()
        {
        }

        public void UpdateCommunicationsSettingsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // A UARTStatusWord of 0 raises the status-word-on-change warning; any non-zero
                // value clears it.
                if (this.ConfigHelper.CommunicationsSettings.UARTStatusWord == 0)
                {
                    this.ConfigHelper.AddWarning(MessageContent.StatusWordOnChangeDisabled, Category.Communications);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.StatusWordOnChangeDisabled);
                }
            }
        }

        /// <summary>
        /// Update warnings from Homing Settings View model
        /// </summary>
        public void UpdateHomingSettingsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Pos. lim switch method 
                if (SettingsHoming.HomingMethodUsesPositiveSwitch(this.ConfigHelper.HomingSettings.HomingMethod))
                {
                    // The switch checks use the synchronized GPI mapping index, and 0 means the
                    // switch is not mapped to any input.
                    if (SettingsIO.GetGPIMappingParameterSyncIndex(this, GPIMappingParameter.PositiveLimit) == NOT_CONFIGURED_TO_ANY_GPO)
                    {
                        this.ConfigHelper.AddWarning(MessageContent.PositiveSwitchNotConfiguredToAnyGPI, Category.Homing);
                    }
                    else
                    {
                        this.ConfigHelper.RemoveWarning(MessageContent.PositiveSwitchNotConfiguredToAnyGPI);
                    }
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.PositiveSwitchNotConfiguredToAnyGPI);
                }

                // Neg. lim switch method
                if (SettingsHoming.HomingMethodUsesNegativeSwitch(this.ConfigHelper.HomingSettings.HomingMethod))
                {
                    if (SettingsIO.GetGPIMappingParameterSyncIndex(this, GPIMappingParameter.NegativeLimit) == NOT_CONFIGURED_TO_ANY_GPO)
                    {
                        this.ConfigHelper.AddWarning(MessageContent.NegativeSwitchNotConfiguredToAnyGPI, Category.Homing);
                    }
                    else
                    {
                        this.ConfigHelper.RemoveWarning(MessageContent.NegativeSwitchNotConfiguredToAnyGPI);
                    }
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.NegativeSwitchNotConfiguredToAnyGPI);
                }

                // Homing switch method
                if (SettingsHoming.HomingMethodUsesHomeSwitch(this.ConfigHelper.HomingSettings.HomingMethod))
                {
                    if (SettingsIO.GetGPIMappingParameterSyncIndex(this, GPIMappingParameter.HomeLimit) == NOT_CONFIGURED_TO_ANY_GPO)
                    {
                        this.ConfigHelper.AddWarning(MessageContent.HomeSwitchNotConfiguredToAnyGPI, Category.Homing);
                    }
                    else
                    {
                        this.ConfigHelper.RemoveWarning(MessageContent.HomeSwitchNotConfiguredToAnyGPI);
                    }
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.HomeSwitchNotConfiguredToAnyGPI);
                }

                // Digital encoder
                if ((SettingsHoming.HomingMethodUsesIndexPulse(this.ConfigHelper.HomingSettings.HomingMethod) &&
                    (this.ConfigHelperSync.FeedbacksSettings.PositionSensor != PositionFeedbacks.DigitalEncoder &&
                    this.ConfigHelperSync.FeedbacksSettings.PositionSensor != PositionFeedbacks.SinCos)) ||
                    (SettingsHoming.HomingMethodUsesIndexPulse(this.ConfigHelper.HomingSettings.HomingMethod) &&
                    this.ConfigHelperSync.FeedbacksSettings.PositionSensor == PositionFeedbacks.DigitalEncoder &&
                    !SettingsSensors.EncoderTypeHasIndexPulse(this.ConfigHelperSync.SensorsSettings.DEncoderIncrementalEncoderType)))
                {
                    // Index-pulse homing warns when the synchronized position sensor is neither
                    // DigitalEncoder nor SinCos, or when it is a DigitalEncoder whose encoder type
                    // has no index pulse. SinCos passes without an encoder-type test.
                    this.ConfigHelper.AddWarning(MessageContent.NoDigitalEncoderWithIndexPulseConfigured, Category.Homing);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.NoDigitalEncoderWithIndexPulseConfigured);
                }
            }
        }

        /// <summary>
        /// Update warnings from PWM Capture settings View model
        /// </summary>
        public void UpdatePWMCaptureWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Command source is PWM but input is different to PWM
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.PWM &&
                    (SettingsIO.GetGPIMappingParameterSyncIndex(this, GPIMappingParameter.PWMCapture) != 10))
                {
                    // Raised when the command source is PWM and the synchronized PWM-capture
                    // mapping index is anything other than 10.
                    this.ConfigHelper.AddWarning(MessageContent.HS2GPIMustBeConfiguredBeforeCSInput, Category.IO);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.HS2GPIMustBeConfiguredBeforeCSInput);
                }

                // HS2 in PWM is incompatible with SW SD/PWM/EG
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.StepAndDirection && 
                        SettingsIO.GetGPIMappingParameterSyncIndex(this, GPIMappingParameter.PWMCapture) == 10)
                {
                    // With step-and-direction as command source, a PWM-capture index of 10
                    // triggers the incompatibility warning; electronic gearing below gets the same
                    // test.
                    this.ConfigHelper.AddWarning(MessageContent.HS2inPWMisIncompatibleWithSD, Category.IO);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.HS2inPWMisIncompatibleWithSD);
                }

                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.ElectronicGearing && 
                    SettingsIO.GetGPIMappingParameterSyncIndex(this, GPIMappingParameter.PWMCapture) == 10)
                {
                    this.ConfigHelper.AddWarning(MessageContent.HS2inPWMisIncompatibleWithElectronicGearing, Category.IO);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.HS2inPWMisIncompatibleWithElectronicGearing);
                }

                // Feedback in PWM
                if (this.ConfigHelper.FeedbacksSettings.PositionSensor == PositionFeedbacks.PWMSignal &&
                    (SettingsIO.GetGPIMappingParameterSyncIndex(this, GPIMappingParameter.PWMCapture) == 9))
                {
                    // Here the trigger is index 9 combined with PWM-signal position feedback.
                    this.ConfigHelper.AddWarning(MessageContent.HS1GPIMustBeConfiguredBeforeFBInput, Category.IO);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.HS1GPIMustBeConfiguredBeforeFBInput);
                }
            }
        }

        /// <summary>
        /// Update warnings from Commutation Settings View model
        /// </summary>        
        public void UpdateCommutationSettingsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Hide commutation settings if motor isn't Brushless
                if (SettingsMotor.IsBrushless(this.ConfigHelper.MotorSettings.MotorType))
                {
                    // Digital halls in brushless motors will not work
                    bool displayDigitalHallsWarning = false;
                    // Digital halls as the commutation sensor warn only for the two brushless AC
                    // motor types.
                    if (this.ConfigHelper.CommutationSettings.CommutationSensor == PositionFeedbacks.DigitalHalls)
                    {
                        var motorTypeValue = this.ConfigHelper.MotorSettings.MotorType;
                        if ((motorTypeValue == MotorTypes.RotaryBrushlessAC) || (motorTypeValue == MotorTypes.LinearBrushlessAC))
                        {
                            displayDigitalHallsWarning = true;
                        }
                    }

                    if (displayDigitalHallsWarning)
                    {
                        this.ConfigHelper.AddWarning(MessageContent.DigitalHallsNotRecommendedWithBrushlessAC, Category.Commutation);
                    }
                    else
                    {
                        this.ConfigHelper.RemoveWarning(MessageContent.DigitalHallsNotRecommendedWithBrushlessAC);
                    }

                    // This message and the BLDC message further down are cleared on every pass in
                    // the brushless branch; this method does not add either of them.
                    this.ConfigHelper.RemoveWarning(MessageContent.InitialAngleDeterminationShouldBeFixedIfUsingDigitalHalls);

                    // Resolver requires a non sensor initial angle determination
                    bool displayResolverWarning = false;
                    if (this.ConfigHelper.CommutationSettings.CommutationSensor == PositionFeedbacks.Resolver &&
                        this.ConfigHelper.CommutationSettings.InitialAngleDetermination != "Non incremental sensor used")
                    {
                        // A resolver needs the initial-angle text "Non incremental sensor used";
                        // any other method warns.
                        displayResolverWarning = true;
                    }

                    if (displayResolverWarning)
                    {
                        this.ConfigHelper.AddWarning(MessageContent.InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver, Category.Commutation);
                    }
                    else
                    {
                        this.ConfigHelper.RemoveWarning(MessageContent.InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver);
                    }

                    this.ConfigHelper.RemoveWarning(MessageContent.MotorShouldBeBLDCWhenUsingIncrementalCommutationSensorAndHallsForInitialAngle);
                }
                else
                {
                    // Non-brushless motors clear all four commutation warnings.
                    this.ConfigHelper.RemoveWarning(MessageContent.DigitalHallsNotRecommendedWithBrushlessAC);
                    this.ConfigHelper.RemoveWarning(MessageContent.InitialAngleDeterminationShouldBeFixedIfUsingDigitalHalls);
                    this.ConfigHelper.RemoveWarning(MessageContent.InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver);
                    this.ConfigHelper.RemoveWarning(MessageContent.MotorShouldBeBLDCWhenUsingIncrementalCommutationSensorAndHallsForInitialAngle);
                }
            }
        }

        /// <summary>
        /// Update warnings from Profile settings View model
        /// </summary>
        public void UpdateProfilerSettingsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Remove any previous warning for profiler
                this.ConfigHelper.RemoveWarning(MessageContent.ProfileVelocityOutOfLimits);
                // All three profiler warnings are cleared first and only re-added below. Modes
                // other than profile velocity and profile position therefore end with none of
                // them.
                this.ConfigHelper.RemoveWarning(MessageContent.ProfileAccelerationOutOfLimits);
                this.ConfigHelper.RemoveWarning(MessageContent.ProfileDecelerationOutOfLimits);

                // Only check for profile velocity and profile position
                if ((this.ConfigHelper.MotionSettings.OperationMode == OperationMode.ProfileVelocity) ||
                    (this.ConfigHelper.MotionSettings.OperationMode == OperationMode.ProfilePosition))
                {
                    // Check profiler velocity
                    if (this.ConfigHelper.MotionSettings.OperationMode == OperationMode.ProfilePosition)
                    {
                        // Velocity is checked only in profile position mode; profile velocity mode
                        // checks acceleration and deceleration only.
                        double profilerVelocity = this.ConfigHelper.ProfilerSettings.ProfileVelocity;

                        // Get limits
                        double motorLimitInRps = this.ConfigHelper.MotorSettings.MaxMotorSpeed;
                        double motionLimitInRps = this.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity;

                        // Use the smaller velocity
                        if (Math.Abs(motionLimitInRps) < Math.Abs(motorLimitInRps))
                        {
                            // The tighter of motor and motion limit wins by absolute value. With
                            // motor 50 and motion limit 40 the limit is 40, so a profile velocity
                            // of 45 warns and 35 does not.
                            motorLimitInRps = motionLimitInRps;
                        }

                        // Check conditions                        
                        if (Math.Abs(profilerVelocity) > Math.Abs(motorLimitInRps))
                        {
                            this.ConfigHelper.AddWarning(MessageContent.ProfileVelocityOutOfLimits, Category.Profiler);
                        }
                    }

                    // Check profiler acceleration
                    double profilerAcceleration = this.ConfigHelper.ProfilerSettings.ProfileAcceleration;
                    double profilerAccelerationMotionLimit = this.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration;

                    // Check conditions                        
                    if (Math.Abs(profilerAcceleration) > Math.Abs(profilerAccelerationMotionLimit))
                    {
                        // Acceleration compares magnitudes against the motion limit only. With
                        // limit 100, an acceleration of -120 warns.
                        this.ConfigHelper.AddWarning(MessageContent.ProfileAccelerationOutOfLimits, Category.Profiler);
                    }

                    // Check profiler deceleration
                    double profilerDeceleration = this.ConfigHelper.ProfilerSettings.ProfileDeceleration;
                    double profilerDecelerationMotionLimit = this.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration;

                    // Check conditions                        
                    if (Math.Abs(profilerDeceleration) > Math.Abs(profilerDecelerationMotionLimit))
                    {
                        // Deceleration is tested the same way as acceleration, against the maximum
                        // profiler deceleration.
                        this.ConfigHelper.AddWarning(MessageContent.ProfileDecelerationOutOfLimits, Category.Profiler);
                    }
                }
            }
        }
        
        /// <summary>
        /// Update warnings from Enable/Disable settings View model
        /// </summary>
        public void UpdateEnableDisableWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Check if motor enable is in GPI
                if (this.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                {
                    // Check if Enable/Disable is available                    
                    if (SettingsIO.GetGPIMappingParameterIndex(this, GPIMappingParameter.EnableDisable) == NOT_CONFIGURED_TO_ANY_GPO)
                    {
                        // An enable/disable GPI mapping index of 0 means not mapped and clears the
                        // warning. Any other index means motor enable is driven by an input and
                        // warns.
                        this.ConfigHelper.RemoveWarning(MessageContent.MotorEnableIsMappedToGPI);
                    }
                    else
                    {
                        this.ConfigHelper.AddWarning(MessageContent.MotorEnableIsMappedToGPI, Category.IO);
                    }
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MotorEnableIsMappedToGPI);
                }


                // Check if Enable/Disable motor is true
                if (this.ConfigHelper.EnableDisableSettings.MotorEnableAutomatic == true)
                {
                    // One of the two power-on messages is always present: checked adds the
                    // "checked" message and removes the other, and unchecked does the reverse.
                    this.ConfigHelper.AddWarning(MessageContent.MotorEnableAfterPowerOnChecked, Category.EnableDisable);
                    this.ConfigHelper.RemoveWarning(MessageContent.MotorEnableAfterPowerOnUnchecked);
                }
                else
                {
                    this.ConfigHelper.AddWarning(MessageContent.MotorEnableAfterPowerOnUnchecked, Category.EnableDisable);
                    this.ConfigHelper.RemoveWarning(MessageContent.MotorEnableAfterPowerOnChecked);
                }
            }
        }

        /// <summary>
        /// Update warnings from System Protection settings View model
        /// </summary>
        public void UpdateSystemProtectionsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Check drive limits (axes can have lower limits in motion limits)
                if (this.ConfigHelper.SystemProtectionSettings.MaxCurrent < this.ConfigHelper.MotorSettings.MotorRatedCurrent)
                {
                    // Maximum system current is compared with the motor's rated current here and
                    // with its peak current below. With max 5, rated 4 and peak 8, only the peak
                    // warning appears.
                    this.ConfigHelper.AddWarning(MessageContent.MaxSystemCurrentIsBelowMotorRatedCurrent, Category.SystemProtections);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MaxSystemCurrentIsBelowMotorRatedCurrent);
                }

                // Check drive peakl limits
                if (this.ConfigHelper.SystemProtectionSettings.MaxCurrent < this.ConfigHelper.MotorSettings.PeakCurrent)
                {
                    this.ConfigHelper.AddWarning(MessageContent.MaxSystemCurrentIsBelowMotorPeakCurrent, Category.SystemProtections);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MaxSystemCurrentIsBelowMotorPeakCurrent);
                }

                // Voltage limits
                if (this.ConfigHelper.SystemProtectionSettings.MaximumSWVoltage > this.ConfigHelper.SystemProtectionSettings.MaximumHWVoltage)
                {
                    // Software voltage and temperature limits must lie within the hardware range.
                    // A max above the hardware max, or a min below the hardware min, warns; equal
                    // values pass.
                    this.ConfigHelper.AddWarning(MessageContent.MaxVoltageProtectionsOutOfHWLimits, Category.SystemProtections);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MaxVoltageProtectionsOutOfHWLimits);
                }

                if (this.ConfigHelper.SystemProtectionSettings.MinimumSWVoltage < this.ConfigHelper.SystemProtectionSettings.MinimumHWVoltage)
                {
                    this.ConfigHelper.AddWarning(MessageContent.MinVoltageProtectionsOutOfHWLimits, Category.SystemProtections);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MinVoltageProtectionsOutOfHWLimits);
                }

                // Temperature limits
                if (this.ConfigHelper.SystemProtectionSettings.MaximumSWTemperature > this.ConfigHelper.SystemProtectionSettings.MaximumHWTemperature)
                {
                    this.ConfigHelper.AddWarning(MessageContent.MaxTemperatureProtectionsOutOfHWLimits, Category.SystemProtections);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MaxTemperatureProtectionsOutOfHWLimits);
                }

                if (this.ConfigHelper.SystemProtectionSettings.MinimumSWTemperature < this.ConfigHelper.SystemProtectionSettings.MinimumHWTemperature)
                {
                    this.ConfigHelper.AddWarning(MessageContent.MinTemperatureProtectionsOutOfHWLimits, Category.SystemProtections);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MinTemperatureProtectionsOutOfHWLimits);
                }
            }
        }

        /// <summary>
        /// Update warnings from Motion Limits settings View model
        /// </summary>
        public void UpdateMotionLimitsWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Check motion limits against the motor limits
                if (this.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity > this.ConfigHelper.MotorSettings.MaxMotorSpeed)
                {
                    // A plain comparison without absolute values, unlike the profiler velocity
                    // test.
                    this.ConfigHelper.AddWarning(MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed, Category.MotionLimits);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed);
                }

                // Check for torque limits
                // Max torque limit is greater than motor max torque
                if (this.UnitsConverter.GetTorqueUserValue(this.ConfigHelper.MotionLimitsSettings.MaximumTorque) > 
                    this.UnitsConverter.GetTorqueUserValue(this.UnitsConverter.torqueValueToRated((this.ConfigHelper.MotorSettings.PeakCurrent * this.ConfigHelper.MotorSettings.MotorRatedTorque) / this.ConfigHelper.MotorSettings.MotorRatedCurrent)))
                {
                    // Motor maximum torque is peak current × rated torque / rated current,
                    // converted to rated units and then to user units. Peak 10, rated torque 2 and
                    // rated current 5 give 4 before conversion. A rated current of 0 gives
                    // Infinity or NaN in double arithmetic.
                    this.ConfigHelper.AddWarning(MessageContent.MaxTorqueLimitIsAboveMaxMotorTorque, Category.MotionLimits);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MaxTorqueLimitIsAboveMaxMotorTorque);
                }

                // Min torque limit is lower than motor max torque (minimum has sign, so compare with absolute value)
                if (this.UnitsConverter.GetTorqueUserValue(Math.Abs(this.ConfigHelper.MotionLimitsSettings.MinimumTorque)) > 
                    this.UnitsConverter.GetTorqueUserValue(this.UnitsConverter.torqueValueToRated((this.ConfigHelper.MotorSettings.PeakCurrent * this.ConfigHelper.MotorSettings.MotorRatedTorque) / this.ConfigHelper.MotorSettings.MotorRatedCurrent)))
                {
                    // The minimum is signed, so its magnitude is compared against the same motor
                    // maximum torque.
                    this.ConfigHelper.AddWarning(MessageContent.MinTorqueLimitIsBelowMaxMotorTorque, Category.MotionLimits);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.MinTorqueLimitIsBelowMaxMotorTorque);
                }

                // Stepper specific checks
                if (this.ConfigHelper.MotorSettings.MotorType == MotorTypes.Stepper && this.ConfigHelper.MotionLimitsSettings.MinimumTorque < 0)
                {
                    // Torque must be positive for steppers
                    this.ConfigHelper.AddWarning(MessageContent.TorqueMustBePositiveForSteppers, Category.MotionLimits);
                }
                else
                {

                    this.ConfigHelper.RemoveWarning(MessageContent.TorqueMustBePositiveForSteppers);
                }
            }
        }

        /// <summary>
        /// Update warnings from Targets Source settings View model
        /// </summary>
        public void UpdateTargetsSourceWarnings()
        {            
            if (!this.isReadingAllCategories)
            {
                // Internal generator
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.InternalGenerator && !MotionParametersHelper.IsInternalSignalGeneratorConfigurable(this))
                {
                    // Each command source gets up to two checks: whether MotionParametersHelper
                    // allows it in the current mode at all, and, for some sources, a separate
                    // not-recommended warning for particular modes.
                    this.ConfigHelper.AddWarning(MessageContent.InternalGeneratorDoesNotWorkWithTheCurrentOperationMode, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.InternalGeneratorDoesNotWorkWithTheCurrentOperationMode);
                }

                // Internal generator
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.InternalGenerator && 
                    this.ConfigHelper.MotionSettings.OperationMode == OperationMode.ProfilePosition)
                {
                    // Internal generator with profile position is allowed but not recommended.
                    this.ConfigHelper.AddWarning(MessageContent.InternalGeneratorIsNotRecommendedCurrentOperationMode, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.InternalGeneratorIsNotRecommendedCurrentOperationMode);
                }

                // Electronic gearing
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.ElectronicGearing && !MotionParametersHelper.IsElectronicGearingConfigurable(this))
                {
                    this.ConfigHelper.AddWarning(MessageContent.ElectronicGearingDoesNotWorkWithTheCurrentOperationMode, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.ElectronicGearingDoesNotWorkWithTheCurrentOperationMode);
                }

                // Step and direction
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.StepAndDirection && !MotionParametersHelper.IsStepAndDirectionConfigurable(this))
                {
                    this.ConfigHelper.AddWarning(MessageContent.StepAndDirectionDoesNotWorkWithTheCurrentOperationMode, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.StepAndDirectionDoesNotWorkWithTheCurrentOperationMode);
                }

                // PWM
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.PWM && !MotionParametersHelper.IsPWMConfigurable(this))
                {
                    this.ConfigHelper.AddWarning(MessageContent.PWMDoesNotWorkWithTheCurrentOperationMode, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.PWMDoesNotWorkWithTheCurrentOperationMode);
                }

                // PWM
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.PWM && 
                    ( SettingsMotion.IsProfilerOperationMode(this.ConfigHelper.MotionSettings.OperationMode) || 
                     (this.ConfigHelper.MotionSettings.OperationMode == OperationMode.OpenLoopScalar)))
                {
                    // PWM and analog input are discouraged for profiler modes and for open-loop
                    // scalar.
                    this.ConfigHelper.AddWarning(MessageContent.PWMIsNotRecommendedCurrentOperationMode, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.PWMIsNotRecommendedCurrentOperationMode);
                }

                // Analog input
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.AnalogInput && !MotionParametersHelper.IsAnalogInputConfigurable(this))
                {
                    this.ConfigHelper.AddWarning(MessageContent.AnalogInputDoesNotWorkWithTheCurrentOperationMode, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.AnalogInputDoesNotWorkWithTheCurrentOperationMode);
                }

                // Analog input
                if (this.ConfigHelper.SourcesSettings.CommandSource == CommandSources.AnalogInput &&
                    ( SettingsMotion.IsProfilerOperationMode(this.ConfigHelper.MotionSettings.OperationMode) || 
                    (this.ConfigHelper.MotionSettings.OperationMode == OperationMode.OpenLoopScalar)))
                {
                    this.ConfigHelper.AddWarning(MessageContent.AnalogInputIsNotRecommendedCurrentOperationMode, Category.Motion);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.AnalogInputIsNotRecommendedCurrentOperationMode);
                }                
            }
        }

        /// <summary>
        /// Update warnings from Motor View model
        /// </summary>
        public void UpdateMotorWarnings()
        {
            if (!this.isReadingAllCategories)
            {
                // Check if pick current < motor rate current
                if (this.ConfigHelper.MotorSettings.PeakCurrent < this.ConfigHelper.MotorSettings.MotorRatedCurrent)
                {
                    // Equal peak and rated current pass; only a strictly lower peak current warns.
                    this.ConfigHelper.AddWarning(MessageContent.PeakCurrentIsLowerThanRatedCurrent, Category.Motor);
                }
                else
                {
                    this.ConfigHelper.RemoveWarning(MessageContent.PeakCurrentIsLowerThanRatedCurrent);
                }
            }
        }

        /// <summary>
        /// Write all registers
        /// </summary>
        public void WriteAllRegisters(bool commitParameters)
        {
            // Get list of objects with errors
            ObservableCollection<MCObjectIOResult> write_result = this.saveObjectsToNetwork(this.getAllObjects());
            // Writes every non-empty writeable entry, then splits the per-object results into
            // objects and errors. saveObjectsToNetwork throws for offline controllers before
            // anything is written.
            ObservableCollection<MCObject> write_objects = this.getObjectsfromIOResult(write_result);
            ObservableCollection<MCObjectErrorInfo> write_errors = this.getErrorsfromIOResult(write_result);

            // Show errors of write operations
            if (write_errors.Count > 0)
            {
                // Invoke runs printWriteErrors on the UI thread and waits for it. printWriteErrors
                // queues its dialog with BeginInvoke, so this call returns before the dialog
                // closes.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    this.printWriteErrors(write_errors);
                }));
            }

            // Update sync values in local object list
            this.setControllerNetworkValues(write_objects);


            // Commit parameters to NVM
            if (commitParameters)
            {
                // Sync values were refreshed from the write results before this commit, so a
                // failed commit still leaves the local list marked as written; the failure only
                // produces a dialog.
                try
                {
                    this.CommitParameters();
                }
                catch (Exception)
                {
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        MCManagerClass.ShowError("Store parameters to non-volatile memory", "Unable to store parameters to NVM in drive.");
                    }));
                }
            }
        }

        /// <summary>
        /// Write not sync registers
        /// </summary>
        public void WriteNotSyncRegisters(bool commitParameters)
        {
            // Get list of objects with errors
            ObservableCollection<MCObjectIOResult> write_result = this.saveNotSyncValuesToNetwork(this.getNotSyncObjects());
            // Same flow as WriteAllRegisters, except only the entries getNotSyncObjects reports as
            // differing are sent, through the communicator's not-sync path.
            ObservableCollection<MCObject> write_objects = this.getObjectsfromIOResult(write_result);
            ObservableCollection<MCObjectErrorInfo> write_errors = this.getErrorsfromIOResult(write_result);


            // Show errors of write operations
            if (write_errors.Count > 0)
            {
                // The write errors are formatted and shown exactly as in WriteAllRegisters.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    this.printWriteErrors(write_errors);
                }));
            }

            // Update sync values in local object list
            this.setControllerNetworkValues(write_objects);


            // Commit parameters to NVM
            if (commitParameters)
            {
                try
                {
                    this.CommitParameters();
                }
                catch (Exception)
                {
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        MCManagerClass.ShowError("Store parameters to non-volatile memory", "Unable to store parameters to NVM in drive.");
                    }));
                }
            }
        }

        /// <summary>
        /// Close Motion window
        /// </summary>
        public void closeMotionWindow()
        {
            if( (this.MotionWindowOpen == true) && (this.MotionCloseCommand != null) )
            {
                // The command runs before the flag is cleared, and clearing the flag sends "MOVE"
                // to the window-closed delegate. Without a command, the flag stays set.
                this.MotionCloseCommand.Execute(null);
                this.MotionWindowOpen = false;
            }
        }

        /// <summary>
        /// Close Sensorless window
        /// </summary>
        public void closeSensorlessWindow()
        {
            if ((this.SensorlessWindowOpen == true) && (this.SensorlessCloseCommand != null))
            {
                // Closing sensorless the same way ends in a "SENSORLESS" report.
                this.SensorlessCloseCommand.Execute(null);
                this.SensorlessWindowOpen = false;
            }
        }

        /// <summary>
        /// Close Scope window
        /// </summary>
        public void closeScopeWindow()
        {
            if ((this.ScopeWindowOpen == true) && (this.ScopeCloseCommand != null))
            {
                // Clearing ScopeWindowOpen also re-enables the units converter through
                // setSettingsEnabled.
                this.ScopeCloseCommand.Execute(null);
                this.ScopeWindowOpen = false;
            }
        }

        /// <summary>
        /// Close Composer window
        /// </summary>
        public void closeComposerWindow()
        {
            if ((this.ComposerWindowOpen == true) && (this.ComposerCloseCommand != null))
            {
                // Clearing the composer flag reports "COMPOSER" to the delegate.
                this.ComposerCloseCommand.Execute(null);
                this.ComposerWindowOpen = false;
            }
        }

        /// <summary>
        /// Close UnitsConverter window
        /// </summary>
        public void closeUnitsWindow()
        {
            if ((this.UnitsConverterWindowOpen == true) && (this.UnitsConverterCloseCommand != null))
            {
                this.UnitsConverterCloseCommand.Execute(null);
                this.UnitsConverterWindowOpen = false;
            }
        }

        /// <summary>
        /// Close Wizard window
        /// </summary>
        public void closeWizardWindow()
        {
            if ((this.WizardWindowOpen == true) && (this.WizardCloseCommand != null))
            {
                // Clearing WizardWindowOpen notifies no delegate, unlike the other close methods.
                this.WizardCloseCommand.Execute(null);
                this.WizardWindowOpen = false;
            }
        }

        /// <summary>
        /// Close CustomApp1 window
        /// </summary>
        public void closeCustomApp1Window()
        {
            if ((this.CustomApp1WindowOpen == true) && (this.CustomApp1CloseCommand != null))
            {
                this.CustomApp1CloseCommand.Execute(null);
                this.CustomApp1WindowOpen = false;
            }
        }

        /// <summary>
        /// Close GuidedTuning window
        /// </summary>
        public void closeGuidedTuningWindow()
        {
            if ((this.GuidedTuningWindowOpen == true) && (this.GuidedTuningCloseCommand != null))
            {
                // Clearing the flag reports "TUNE" to the window-closed delegate.
                this.GuidedTuningCloseCommand.Execute(null);
                this.GuidedTuningWindowOpen = false;
            }
        }

        #region Delegates in motion controller
        /// <summary>
        /// Add name and delegation delegate
        /// </summary>
        /// <param name="name_delegate"></param>
        public void addNameDelegate(NameChangedDelegate name_delegate)
        {
            // Removing before adding keeps a handler from being registered twice; calling
            // addNameDelegate twice with the same handler still leaves one subscription.
            this._nameDelegate -= name_delegate;
            this._nameDelegate += name_delegate;
        }

        /// <summary>
        /// Remove name and delegation delegate
        /// </summary>
        /// <param name="name_delegate"></param>
        public void removeNameDelegate(NameChangedDelegate name_delegate)
        {
            // Removing a handler that was never added leaves the delegate unchanged.
            this._nameDelegate -= name_delegate;
        }

        /// <summary>
        /// Add close setting delegation delegate
        /// </summary>
        /// <param name="close_setting_delegate"></param>
        public void addCloseSettingDelegate(CloseSettingDelegate close_setting_delegate)
        {
            // Same remove-then-add guard as addNameDelegate.
            this._closeSettingDelegate -= close_setting_delegate;
            this._closeSettingDelegate += close_setting_delegate;
        }

        /// <summary>
        /// Remove close setting delegation delegate
        /// </summary>
        /// <param name="close_setting_delegate"></param>
        public void removeCloseSettingDelegate(CloseSettingDelegate close_setting_delegate)
        {
            this._closeSettingDelegate -= close_setting_delegate;
        }

        /// <summary>
        /// Add window closed delegate
        /// </summary>
        public void addWindowClosedDelegate(WindowClosedDelegate wc_delegate)
        {
            // Same guard. With several handlers registered, each closed window is reported to all
            // of them in registration order.
            this._windowClosedDelegate -= wc_delegate;
            this._windowClosedDelegate += wc_delegate;
        }

        /// <summary>
        /// Remove window closed delegate
        /// </summary>
        public void removeWindowClosedDelegate(WindowClosedDelegate wc_delegate)
        {
            this._windowClosedDelegate -= wc_delegate;
        }

        /// <summary>
        /// Add event reader delegate for one MCObject
        /// </summary>
        public void addEventReaderDelegate(MCObject mc_obj, MCLIB_NET.INode.NodeEventHandlerDelegate evHandler)
        {
            // Check for valid MC
            if (this._type == MotionControllerType.Online)
            {
                // Event handlers are registered in the communicator per MCObject; offline
                // controllers throw because they have no communicator.
                this._netCommunicator.addEventReaderDelegate(mc_obj, evHandler);
            }
            else
            {
                throw new Exception("MotionController.addEventReaderDelegate: Error in Controller type");
            }
        }

        /// <summary>
        /// Delete event reader delegate for one MCObject
        /// </summary>
        public void deleteEventReaderDelegate(MCObject mc_obj, MCLIB_NET.INode.NodeEventHandlerDelegate evHandler)
        {
            // Check for valid MC
            if (this._type == MotionControllerType.Online)
            {
                this._netCommunicator.deleteEventReaderDelegate(mc_obj, evHandler);
            }
            else
            {
                throw new Exception("MotionController.deleteEventReaderDelegate: Error in Controller type");
            }
        }

        /// <summary>
        /// Execute CloseSetting delegate
        /// </summary>
        public void ExecuteCloseSettingDelegate()
        {
            if (this._closeSettingDelegate != null)
            {
                // Runs every registered close-setting handler; with none registered, nothing
                // happens.
                this._closeSettingDelegate();
            }
        }
        #endregion

        /// <summary>
        /// Print read error information. Read errors and interpretation
        /// </summary>
        public void printReadErrors(ObservableCollection<MCObjectErrorInfo> errors)
        {
            // Queued with BeginInvoke, so the caller returns immediately and the modal dialog
            // opens later on the UI thread. The errors reach the dialog through the MainRegion
            // context set first inside the queued action.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Show dialog with all problems
                ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainRegion"].Context = errors;

                ReadErrorsWindow read_errors_view = new ReadErrorsWindow();
                read_errors_view.SetMotionController(this);
                read_errors_view.Header = "Read Errors";
                read_errors_view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Owner plus CenterOwner centers the dialog on the main window, and MaxHeight 800
                // caps its height.
                read_errors_view.Owner = Application.Current.MainWindow;
                read_errors_view.ResizeMode = ResizeMode.NoResize;
                read_errors_view.MaxHeight = 800;

                read_errors_view.ShowDialog();

                // Show always parent window
                Application.Current.MainWindow.Activate();
            }));
        }

        /// <summary>
        /// Print read error information. Read errors and interpretation
        /// </summary>
        public void printReadErrorsSync(ObservableCollection<MCObjectErrorInfo> errors)
        {            
            // Show dialog with all problems
            ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainRegion"].Context = errors;

            // Unlike printReadErrors, the region context is set on the calling thread, and
            // Dispatcher.Invoke blocks until the modal dialog has been closed.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ReadErrorsWindow read_errors_view = new ReadErrorsWindow();
                read_errors_view.SetMotionController(this);
                read_errors_view.Header = "Read Errors";
                read_errors_view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                read_errors_view.Owner = Application.Current.MainWindow;
                read_errors_view.ResizeMode = ResizeMode.NoResize;
                read_errors_view.MaxHeight = 800;

                read_errors_view.ShowDialog();

                // Show always parent window
                Application.Current.MainWindow.Activate();
            }));
        }

        /// <summary>
        /// Print write error information. Write errors and interpretation
        /// </summary>
        public void printWriteErrors(ObservableCollection<MCObjectErrorInfo> errors)
        {
            // Messages are rewritten in place through ErrorManager before display, so the caller's
            // error objects hold the formatted text afterwards.
            if (errors != null)
            {
                // To translate or custom error messages
                foreach (MCObjectErrorInfo errorInfoItem in errors)
                {
                    errorInfoItem.ErrorInfo = ErrorManager.GetFormattedErrorMessage(errorInfoItem.ErrorInfo);
                }
            }

            // Show dialog with all problems
            ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainRegion"].Context = errors;


            // The dialog is queued only when an application dispatcher exists; the region context
            // is set even when it does not.
            if ((Application.Current != null) && (Application.Current.Dispatcher != null))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Unlike the read-errors dialog, no motion controller is passed to this
                    // window.
                    WriteErrorsWindow new_write_errors_view = new WriteErrorsWindow();
                    new_write_errors_view.Header = "Write Errors";
                    new_write_errors_view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    new_write_errors_view.Owner = Application.Current.MainWindow;
                    new_write_errors_view.ResizeMode = ResizeMode.NoResize;
                    new_write_errors_view.MaxHeight = 800;

                    new_write_errors_view.ShowDialog();

                    // Show always parent window
                    Application.Current.MainWindow.Activate();
                }));
            }
        }

        /// <summary>
        /// Updates the online information.
        /// </summary>
        public void UpdateOnlineInfo()
        {
            // Get HW Version value
            MCObject mcHwVersion = this.getObjectByIndex("0x2FF4", "0x01");
            // Each info field follows one pattern. A missing register leaves availability false. A
            // failed read or parse sets it true with "Error reading value". A successful read sets
            // it true with a decoded string. An all-ones value leaves it false.
            this._onlineInfo.IsHardwareVersionAvailable = false;
            if (mcHwVersion != null)
            {
                // Unconfirmed read; the decoded number is taken from the returned object's
                // SyncValue.
                mcHwVersion = readMCObjectFromNetwork(mcHwVersion);
                if (mcHwVersion != null)
                {
                    try
                    {
                        UInt32 hwToRead = DataConverter.getNumericValueU32(mcHwVersion.SyncValue);
                        // UInt32.MaxValue is treated as no value: availability stays false and
                        // HardwareVersion keeps its old text.
                        if (UInt32.MaxValue != hwToRead)
                        {
                            this._onlineInfo.IsHardwareVersionAvailable = true;
                            // The four bytes of the number, in BitConverter's machine order (low
                            // byte first on little-endian machines), are decoded as four
                            // characters with the system default code page.
                            string readHwVersion = Encoding.Default.GetString(BitConverter.GetBytes(hwToRead));
                            if (readHwVersion == "0000")
                            {
                                this._onlineInfo.HardwareVersion = "Not defined";
                            }
                            else
                            {
                                // Built as first character (dropped when "0"), second character,
                                // ".", third, ".", fourth. Characters "1234" give "12.3.4", and
                                // "0234" give "2.3.4".
                                this._onlineInfo.HardwareVersion = ((readHwVersion.Substring(0, 1) != "0") ? readHwVersion.Substring(0, 1) : "") + readHwVersion.Substring(1, 1) + "." + readHwVersion.Substring(2, 1) + "." + readHwVersion.Substring(3, 1);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        this._onlineInfo.IsHardwareVersionAvailable = true;
                        this._onlineInfo.HardwareVersion = "Error reading value";
                    }
                }
                else
                {
                    this._onlineInfo.IsHardwareVersionAvailable = true;
                    this._onlineInfo.HardwareVersion = "Error reading value";
                }
            }

            // Get HW Variant value
            MCObject mcHwVariant = this.getObjectByIndex("0x2FF4", "0x02");
            this._onlineInfo.IsHardwareVariantAvailable = false;
            if (mcHwVariant != null)
            {
                mcHwVariant = readMCObjectFromNetwork(mcHwVariant);
                if (mcHwVariant != null)
                {
                    try
                    {
                        UInt32 hwVariantToRead = DataConverter.getNumericValueU32(mcHwVariant.SyncValue);
                        if (UInt32.MaxValue != hwVariantToRead)
                        {
                            this._onlineInfo.IsHardwareVariantAvailable = true;
                            string readhwVariant = Encoding.Default.GetString(BitConverter.GetBytes(hwVariantToRead));
                            if (readhwVariant == "0000")
                            {
                                this._onlineInfo.HardwareVariant = "Not defined";
                            }
                            else
                            {
                                // Same layout without dots. "1234" stays "1234", while "0234"
                                // becomes "234", which then fails the four-character test below.
                                this._onlineInfo.HardwareVariant = ((readhwVariant.Substring(0, 1) != "0") ? readhwVariant.Substring(0, 1) : "") + readhwVariant.Substring(1, 1) + readhwVariant.Substring(2, 1) + readhwVariant.Substring(3, 1);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        this._onlineInfo.IsHardwareVariantAvailable = true;
                        this._onlineInfo.HardwareVariant = "Error reading value";
                    }
                }
                else
                {
                    this._onlineInfo.IsHardwareVariantAvailable = true;
                    this._onlineInfo.HardwareVariant = "Error reading value";
                }
            }

            // Get Drive Information from Hardware Information value
            if (this._onlineInfo.IsHardwareVariantAvailable == true)
            {
                // Drive information is looked up only for a four-character variant. Errors from
                // the database lookup are ignored, and DriveInfo keeps its previous value.
                if (this._onlineInfo.HardwareVariant.Length == 4)
                {
                    try
                    {
                        this._onlineInfo.DriveInfo = DriveInformationDatabase.Instance.FindByProdIdAndHWVariant(this._onlineInfo.ProductId, this._onlineInfo.HardwareVariant);
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            // Get Programming Date value
            MCObject mcProgrammingDate = this.getObjectByIndex("0x2FF4", "0x03");
            this._onlineInfo.IsProgrammingDateAvailable = false;
            if (mcProgrammingDate != null)
            {
                mcProgrammingDate = readMCObjectFromNetwork(mcProgrammingDate);
                if (mcProgrammingDate != null)
                {
                    try
                    {
                        // Two-byte value; UInt16.MaxValue means no value and leaves availability
                        // false.
                        UInt16 programmingDateToRead = DataConverter.getNumericValueU16(mcProgrammingDate.SyncValue);
                        if (UInt16.MaxValue != programmingDateToRead)
                        {
                            this._onlineInfo.IsProgrammingDateAvailable = true;

                            // 12336 is reported as "Not defined", both here and for the revision
                            // register below.
                            if (programmingDateToRead == 12336)
                            {
                                this._onlineInfo.ProgrammingDate = "Not defined";
                            }
                            else
                            {                               
                                        UInt16 yearMask = 65024;
                UInt16 monthMask = 480;
                                        UInt16 dayMask = 31;
                                // Packed date. Bits 0-4 give the day, bits 5-8 the month and bits
                                // 9-15 the year field, printed as day/month/year without padding.
                                // For example 6735 = 13·512 + 2·32 + 15 yields "15/2/13".
                                this._onlineInfo.ProgrammingDate =(programmingDateToRead & dayMask) + "/" + ((programmingDateToRead & monthMask) >> 5) + "/" + ((programmingDateToRead & yearMask) >> 9);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        this._onlineInfo.IsProgrammingDateAvailable = true;
                        this._onlineInfo.ProgrammingDate = "Error reading value";
                    }
                }
                else
                {
                    this._onlineInfo.IsProgrammingDateAvailable = true;
                    this._onlineInfo.ProgrammingDate = "Error reading value";
                }
            }

            // Get HWC Revision value
            MCObject mcHWCRevision = this.getObjectByIndex("0x2FF4", "0x04");
            this._onlineInfo.IsHardwareConfigRevisionAvailable = false;
            if (mcHWCRevision != null)
            {
                mcHWCRevision = readMCObjectFromNetwork(mcHWCRevision);
                if (mcHWCRevision != null)
                {
                    try
                    {
                        UInt16 hwcRevisionToRead = DataConverter.getNumericValueU16(mcHWCRevision.SyncValue);
                        if (UInt16.MaxValue != hwcRevisionToRead)
                        {
                            this._onlineInfo.IsHardwareConfigRevisionAvailable = true;

                            if (hwcRevisionToRead == 12336)
                            {
                                this._onlineInfo.HardwareConfigRevision = "Not defined";
                            }
                            else
                            {
                                // The revision is shown as its plain decimal number.
                                this._onlineInfo.HardwareConfigRevision = hwcRevisionToRead.ToString();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        this._onlineInfo.IsHardwareConfigRevisionAvailable = true;
                        this._onlineInfo.HardwareConfigRevision = "Error reading value";
                    }
                }
                else
                {
                    this._onlineInfo.IsHardwareConfigRevisionAvailable = true;
                    this._onlineInfo.HardwareConfigRevision = "Error reading value";
                }
            }
           
        }

        /// <summary>
        /// Creates the macros information data.
        /// </summary>
        private void createMacrosInfoData()
        {
            this._macrosInfo = new ObservableCollection<DriveMacroInfo>();
            // Creates one entry per slot, numbered 0 through 59 for the 60 slots in
            // u16CAvailableMacros; each call replaces the whole collection.
            for (UInt16 record = 0; record < u16CAvailableMacros; record++)
            {
                this._macrosInfo.Add(new DriveMacroInfo(record));
            }
        }

        /// <summary>
        /// Copy all register list values
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="destiny"></param>
        private void copyRegisterValues(ObservableCollection<MCObject> origin, ObservableCollection<MCObject> destiny)
        {
            // Clear destination list
            destiny.Clear();

            // List of objects
            foreach (MCObject origin_object in origin)
            {
                // Each copy is a new MCObject with only the listed fields copied. SyncValue and
                // SubIndex are not among them, so the copies start without those values.
                MCObject new_object = new MCObject();

                // Copy values
                new_object.Index = origin_object.Index;
                new_object.Name = origin_object.Name;
                new_object.ObjectType = origin_object.ObjectType;
                new_object.DataType = origin_object.DataType;
                new_object.AccessType = origin_object.AccessType;
                new_object.DefaultValue = origin_object.DefaultValue;
                new_object.Value = origin_object.Value;
                new_object.SubNumber = origin_object.SubNumber;

                // List of subobjects
                if (new_object.SubNumber <= 0)
                {
                    // A SubNumber of 0 or less gives null SubObjects, so code testing SubObjects
                    // for null treats the copy as a plain object.
                    new_object.SubObjects = null;
                }
                else
                {
                    new_object.SubObjects = new ObservableCollection<MCObject>();

                    // List of subobjects
                    foreach (MCObject origin_subobject in origin_object.SubObjects)
                    {
                        MCObject new_subobject = new MCObject();

                        // Copy values
                        new_subobject.Index = origin_subobject.Index;
                        new_subobject.Name = origin_subobject.Name;
                        new_subobject.ObjectType = origin_subobject.ObjectType;
                        new_subobject.DataType = origin_subobject.DataType;
                        new_subobject.AccessType = origin_subobject.AccessType;
                        new_subobject.DefaultValue = origin_subobject.DefaultValue;
                        new_subobject.Value = origin_subobject.Value;
                        new_subobject.SubNumber = origin_subobject.SubNumber;
                        // Copies are only two levels deep; each subindex copy's own SubObjects is
                        // set to null.
                        new_subobject.SubObjects = null;

                        // Add subobject
                        new_object.SubObjects.Add(new_subobject);
                    }
                }

                // Add object
                destiny.Add(new_object);
            }
        }

        /// <summary>
        /// Copy actual values into sync values, consists in fix all sync values
        /// for motion controllers that represent files.
        /// </summary>
        private void fixSyncValues()
        {
            // All objects
            foreach (MCObject object_to_fix in this._objectsList)
            {
                // The string references are copied, so Value "0x1F" makes SyncValue "0x1F".
                // haveAllValuesSynchronized and getNotSyncObjects then see every entry as equal.
                object_to_fix.SyncValue = object_to_fix.Value;

                // Has subindexes
                if (object_to_fix.SubNumber > 0)
                {
                    // Handle every subindex object
                    foreach (MCObject subobject_to_fix in object_to_fix.SubObjects)
                    {
                        subobject_to_fix.SyncValue = subobject_to_fix.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Set if settings are enabled
        /// </summary>
        private void setSettingsEnabled()
        {
            // Called from ScopeWindowOpen's setter after the new flag is stored, so the converter
            // is disabled while the scope is open and enabled otherwise.
            if (this.ScopeWindowOpen == true)
            {
                this.UnitsConverter.IsEnabled = false;
            }
            else
            {
                this.UnitsConverter.IsEnabled = true;
            }
        }

        /// <summary>
        /// Create node tree module list
        /// </summary>
        public void createModuleList()
        {
            // Feedback and capability flags start false. Network configuration and brake are the
            // exception: further down, a failed capability read sets them to true.
            bool composerVisible = false;
            bool canBrakeVisible = false;
            bool hasAnalogSignal = false;
            bool dEncoderVisible = false;
            bool canHallsVisible = false;
            bool hasAnalogHalls = false;
            bool hasSinCos = false;
            bool hasSSIAbsoluteEncoder = false;
            bool hasSensorless = false;
            bool hasAnalogTachometer = false;

            try
            {
                // The library node is resolved on the first channel by NodeID. Any failure in this
                // block, such as a missing device, leaves every feedback node hidden.
                List<EFeedbacksManaged> supportedFeedbacks = this._onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._onlineInfo.NodeID).DriveCapabilities.SupportedFeedbacks;
                // Iterates the enum rather than the supported list, so each feedback is considered
                // once in enum order and duplicates in the supported list have no effect.
                var enumValValuesFeedback = (EFeedbacksManaged[])Enum.GetValues(typeof(EFeedbacksManaged));
                foreach (EFeedbacksManaged s in enumValValuesFeedback)
                {
                    if (supportedFeedbacks.Contains(s))
                    {
                        switch (s)
                        {
                            // Resolver, PWMSignal, Sensorless and Simulated get no node of their
                            // own.
                            case EFeedbacksManaged.Resolver:
                                continue;
                            case EFeedbacksManaged.PWMSignal:
                                continue;
                            case EFeedbacksManaged.Sensorless:
                                continue;
                            case EFeedbacksManaged.Simulated:
                                continue;
                            case EFeedbacksManaged.DigitalEncoder:
                                // For digital encoder and digital halls, support alone is not
                                // enough: the node appears only if the drive capabilities also
                                // allow configuring them.
                                dEncoderVisible = this._onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._onlineInfo.NodeID).DriveCapabilities.CanConfigureDigitalEncoder;
                                continue;
                            case EFeedbacksManaged.SSIAbsoluteEncoder:
                                hasSSIAbsoluteEncoder = true;
                                continue;
                            case EFeedbacksManaged.DigitalHalls:
                                canHallsVisible = this._onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._onlineInfo.NodeID).DriveCapabilities.CanConfigureDigitalHalls;
                                continue;
                            case EFeedbacksManaged.SensorlessNCBF:
                                // The sensorless node needs the 0x2360 value, parsed as hex, to be
                                // above 7. Convert.ToInt32 with base 16 accepts an optional "0x",
                                // so "0x8" shows the node and "0x7" does not. If the register is
                                // absent, the node stays hidden.
                                if (this.getObjectByIndex("0x2360", "0x0") != null && Convert.ToInt32(this.getObjectByIndex("0x2360", "0x0").Value, 16) > 0x7)
                                {
                                    hasSensorless = true;
                                }
                                continue;
                            case EFeedbacksManaged.AnalogHalls:
                                hasAnalogHalls = true;
                                continue;
                            case EFeedbacksManaged.AnalogSignal:
                                hasAnalogSignal = true;
                                continue;
                            case EFeedbacksManaged.SinCos:
                                hasSinCos = true;
                                continue;
                            case EFeedbacksManaged.Tachometer:
                                hasAnalogTachometer = true;
                                continue;
                        }
                    }
                }
            }
            catch
            {
                // Ignore, supported feedbacks could not be read
            }

            // Check if composer is active
            if ((bool)ConfigParametersManager.Instance.GetValue("composer_active"))
            {
                // The composer_active setting gates the program-memory node. With it on, the node
                // also needs non-volatile memory, and a failed capability read hides it. The
                // (bool) cast throws if the stored value is not a boxed bool.
                try
                {
                    composerVisible = this._onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._onlineInfo.NodeID).DriveCapabilities.HasNonVolatileMemory;
                }
                catch
                {
                    composerVisible = false;
                }
            }
            else
            {
                composerVisible = false;
            }

            // Check only CAN for NetworkConfiguration
            bool networkConfigVisible;
            try
            {
                networkConfigVisible = this._onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._onlineInfo.NodeID).DriveCapabilities.SupportedCommunicationInterfaces.Contains(ECommunicationInterfacesManaged.CAN);
            }
            catch
            {
                // If the interface list cannot be read, the PDO node is shown rather than hidden.
                networkConfigVisible = true;
            }

            // Ensure CAN brake option
            try
            {
                canBrakeVisible = this._onlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this._onlineInfo.NodeID).DriveCapabilities.HasBrake;
            }
            catch
            {
                // Likewise, a failed capability read shows the brake node.
                canBrakeVisible = true;
            }

            // Shunt is always added here; setTreeNodesVisibility later hides it unless shunt
            // availability is "Yes".
            bool shuntVisible = true;

            // Add items
            ObservableCollection<ITreeItem> tree_items = new ObservableCollection<ITreeItem>();

            ConfigKeyToImageSourceConverter converter = new ConfigKeyToImageSourceConverter();
            // Only Online controllers get category nodes; for any other type, the tree becomes an
            // empty collection.
            switch (this._type)
            {
                case MotionControllerType.Online:

                    TreeItem para, subitem, subsubitem;                    

                    // Communications
                    para = new TreeItem(this.Name, "Communications", MotionControllerType.Online, "CommunicationsSettings", Category.Communications);
                    para.IconName = (string)converter.Convert(null, null, "communications_16.png", null);
                    para.IconNameSelected = (string)converter.Convert(null, null, "communications_selected_16.png", null);
                    // Position orders nodes among siblings. Motion, Friction Compensation and
                    // Program Memory all use 3 at the top level.
                    para.Position = 1;

                    // PDO is the only Communications child and exists only when the drive supports
                    // CAN; otherwise the Communications node gets no Items collection here.
                    if (networkConfigVisible)
                    {
                        // PDO
                        para.Items = new ObservableCollection<ITreeItem>();
                        // Each TreeItem gets the decorated Name as owner id, a display label, the
                        // view name to open, and its Category.
                        subitem = new TreeItem(this.Name, "PDO", MotionControllerType.Online, "PDOSettings", Category.PDO);
                        subitem.IconName = (string)converter.Convert(null, null, "pdo_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "pdo_selected_16.png", null);
                        subitem.Position = 1;
                        para.Items.Add(subitem);
                        para.IsExpanded = false;
                    }
                    tree_items.Add((ITreeItem)para);

                    // Actuator
                    para = new TreeItem(this.Name, "Actuator", MotionControllerType.Online, "ActuatorSettings", Category.Actuator);
                    para.IconName = (string)converter.Convert(null, null, "actuator_16.png", null);
                    para.IconNameSelected = (string)converter.Convert(null, null, "actuator_selected_16.png", null);
                    para.Position = 2;

                    // Motor 
                    subitem = new TreeItem(this.Name, "Motor", MotionControllerType.Online, "MotorSettings", Category.Motor);
                    subitem.IconName = (string)converter.Convert(null, null, "motor_16.png", null);
                    subitem.IconNameSelected = (string)converter.Convert(null, null, "motor_selected_16.png", null);
                    subitem.Position = 1;

                    // Commutation for Motor    
                    subsubitem = new TreeItem(this.Name, "Commutation", MotionControllerType.Online, "CommutationSettings", Category.Commutation);
                    subsubitem.IconName = (string)converter.Convert(null, null, "commutation_16.png", null);
                    subsubitem.IconNameSelected = (string)converter.Convert(null, null, "commutation_selected_16.png", null);
                    subsubitem.Position = 1;
                    subitem.Items = new ObservableCollection<ITreeItem>();
                    subitem.Items.Add(subsubitem);
                    // Motor is expanded so Commutation is visible beneath it, while the Actuator
                    // parent starts collapsed.
                    subitem.IsExpanded = true;
                    para.Items = new ObservableCollection<ITreeItem>();
                    para.Items.Add(subitem);

                    if (canBrakeVisible)
                    {
                        // Brake
                        subitem = new TreeItem(this.Name, "Brake", MotionControllerType.Online, "BrakeSettings", Category.Brake);
                        subitem.IconName = (string)converter.Convert(null, null, "brake_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "brake_selected_16.png", null);
                        subitem.Position = 2;
                        para.Items.Add(subitem);
                    }

                    if (shuntVisible)
                    {
                        // Shunt
                        subitem = new TreeItem(this.Name, "Shunt", MotionControllerType.Online, "ShuntSettings", Category.Shunt);
                        subitem.IconName = (string)converter.Convert(null, null, "shunt_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "shunt_selected_16.png", null);
                        subitem.Position = 3;
                        para.Items.Add(subitem);
                    }

                    // Sorting sensors
                    if (dEncoderVisible)
                    {
                        // Sensor nodes get fixed positions 4 to 11 whether or not earlier ones are
                        // present, so gaps in the numbering are possible.
                        subitem = new TreeItem(this.Name, "Digital Encoder", MotionControllerType.Online, "SensorDigitalEncoder", Category.DigitalEncoder);
                        subitem.IconName = (string)converter.Convert(null, null, "encoder_digital_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "encoder_digital_selected_16.png", null);
                        subitem.Position = 4;
                        para.Items.Add(subitem);
                    }

                    if (hasSSIAbsoluteEncoder)
                    {
                        subitem = new TreeItem(this.Name, "SSI Absolute Encoder", MotionControllerType.Online, "SensorAbsoluteEncoder", Category.SSIAbsoluteEncoder);
                        subitem.IconName = (string)converter.Convert(null, null, "encoder_digital_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "encoder_digital_selected_16.png", null);
                        subitem.Position = 5;
                        para.Items.Add(subitem);
                    }

                    if (hasSinCos)
                    {
                        subitem = new TreeItem(this.Name, "SinCos Encoder", MotionControllerType.Online, "SensorSinCos", Category.SinCosEncoder);
                        subitem.IconName = (string)converter.Convert(null, null, "sincos_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "sincos_selected_16.png", null);
                        subitem.Position = 6;
                        para.Items.Add(subitem);
                    }

                    if (canHallsVisible)
                    {
                        subitem = new TreeItem(this.Name, "Digital Halls", MotionControllerType.Online, "SensorDigitalHalls", Category.DigitalHalls);
                        subitem.IconName = (string)converter.Convert(null, null, "encoder_digital_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "encoder_digital_selected_16.png", null);
                        subitem.Position = 7;
                        para.Items.Add(subitem);
                    }

                    if (hasAnalogHalls)
                    {
                        subitem = new TreeItem(this.Name, "Analog Halls", MotionControllerType.Online, "SensorAnalogHalls", Category.AnalogHalls);
                        subitem.IconName = (string)converter.Convert(null, null, "analog_sensor_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "analog_sensor_selected_16.png", null);
                        subitem.Position = 8;
                        para.Items.Add(subitem);
                    }

                    if (hasAnalogSignal)
                    {
                        subitem = new TreeItem(this.Name, "Analog Signal", MotionControllerType.Online, "SensorAnalogSignalView", Category.AnalogSignal);
                        subitem.IconName = (string)converter.Convert(null, null, "analog_sensor_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "analog_sensor_selected_16.png", null);
                        subitem.Position = 9;
                        para.Items.Add(subitem);
                    }

                    if (hasAnalogTachometer)
                    {
                        subitem = new TreeItem(this.Name, "Analog Tachometer", MotionControllerType.Online, "SensorTachometer", Category.AnalogTachometer);
                        subitem.IconName = (string)converter.Convert(null, null, "tachometer_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "tachometer_selected_16.png", null);
                        subitem.Position = 10;
                        para.Items.Add(subitem);
                    }

                    if (hasSensorless)
                    {
                        subitem = new TreeItem(this.Name, "Sensorless", MotionControllerType.Online, "SensorSensorless", Category.Sensorless);
                        subitem.IconName = (string)converter.Convert(null, null, "sincos_16.png", null);
                        subitem.IconNameSelected = (string)converter.Convert(null, null, "sincos_selected_16.png", null);
                        subitem.Position = 11;
                        para.Items.Add(subitem);
                    }

                    para.IsExpanded = false;
                    tree_items.Add((ITreeItem)para);

                    // Motion                    
                    para = new TreeItem(this.Name, "Motion", MotionControllerType.Online, "MotionSettings", Category.Motion);
                    para.IconName = (string)converter.Convert(null, null, "motion_16.png", null);
                    para.IconNameSelected = (string)converter.Convert(null, null, "motion_selected_16.png", null);
                    para.Position = 3;

                    // Command Source for Motion
                    subitem = new TreeItem(this.Name, "Command Source", MotionControllerType.Online, "SourcesSettings", Category.CommandSource);
                    subitem.IconName = (string)converter.Convert(null, null, "sources_16.png", null);
                    subitem.IconNameSelected = (string)converter.Convert(null, null, "sources_selected_16.png", null);
                    subitem.Position = 1;

                    para.Items = new ObservableCollection<ITreeItem>();
                    para.Items.Add(subitem);

                    // Motion limits for Motion
                    subitem = new TreeItem(this.Name, "Limits", MotionControllerType.Online, "MotionLimitsSettings", Category.MotionLimits);
                    subitem.IconName = (string)converter.Convert(null, null, "motion_limits_16.png", null);
                    subitem.IconNameSelected = (string)converter.Convert(null, null, "motion_limits_selected_16.png", null);
                    subitem.Position = 2;
                    para.Items.Add(subitem);

                    // Motion thresholds for Motion
                    subitem = new TreeItem(this.Name, "Thresholds", MotionControllerType.Online, "ThresholdsSettings", Category.MotionThresholds);
                    subitem.IconName = (string)converter.Convert(null, null, "thresholds_16.png", null);
                    subitem.IconNameSelected = (string)converter.Convert(null, null, "thresholds_selected_16.png", null);
                    subitem.Position = 3;
                    para.Items.Add(subitem);

                    // Profiler for Motion
                    subitem = new TreeItem(this.Name, "Profiler", MotionControllerType.Online, "ProfilerSettings", Category.Profiler);
                    subitem.IconName = (string)converter.Convert(null, null, "profiler_16.png", null);
                    subitem.IconNameSelected = (string)converter.Convert(null, null, "profiler_selected_16.png", null);
                    subitem.Position = 4;
                    para.Items.Add(subitem);

                    // Position Loop if available
                    subitem = new TreeItem(this.Name, "Position Control", MotionControllerType.Online, "PositionLoop", Category.PositionLoop);
                    subitem.IconName = (string)converter.Convert(null, null, "loops_16.png", null);
                    subitem.IconNameSelected = (string)converter.Convert(null, null, "loops_selected_16.png", null);
                    subitem.Position = 5;
                    para.Items.Add(subitem);

                    // Velocity Loop if available
                    subitem = new TreeItem(this.Name, "Velocity Control", MotionControllerType.Online, "VelocityLoop", Category.VelocityLoop);
                    subitem.IconName = (string)converter.Convert(null, null, "loops_16.png", null);
                    subitem.IconNameSelected = (string)converter.Convert(null, null, "loops_selected_16.png", null);
                    subitem.Position = 6;
                    para.Items.Add(subitem);

                    // Torque Loop if available
                    subitem = new TreeItem(this.Name, "Torque Control", MotionControllerType.Online, "TorqueLoop", Category.CurrentLoop);
                    subitem.IconName = (string)converter.Convert(null, null, "loops_16.png", null);
                    subitem.IconNameSelected = (string)converter.Convert(null, null, "loops_selected_16.png", null);
                    subitem.Position = 7;
                    para.Items.Add(subitem);
                    
                    para.IsExpanded = false;
                    tree_items.Add((ITreeItem)para);

                    // Homing                    
                    para = new TreeItem(this.Name, "Homing", MotionControllerType.Online, "HomingSettings", Category.Homing);
                    para.IconName = (string)converter.Convert(null, null, "homing_16.png", null);
                    para.IconNameSelected = (string)converter.Convert(null, null, "homing_selected_16.png", null);
                    para.Position = 4;
                    tree_items.Add((ITreeItem)para);

                    // Enable-Disable                    
                    para = new TreeItem(this.Name, "Enable-Disable", MotionControllerType.Online, "EnableDisableSettings", Category.EnableDisable);
                    para.IconName = (string)converter.Convert(null, null, "enable_disable_16.png", null);
                    para.IconNameSelected = (string)converter.Convert(null, null, "enable_disable_selected_16.png", null);
                    para.Position = 6;
                    tree_items.Add((ITreeItem)para);

                    // Inputs - Outputs                    
                    para = new TreeItem(this.Name, "Inputs Outputs", MotionControllerType.Online, "IOSettings", Category.IO);
                    para.IconName = (string)converter.Convert(null, null, "io_16.png", null);
                    para.IconNameSelected = (string)converter.Convert(null, null, "io_selected_16.png", null);
                    para.Position = 7;
                    tree_items.Add((ITreeItem)para);

                    // Protections                    
                    para = new TreeItem(this.Name, "Protections", MotionControllerType.Online, "SystemProtectionsSettings", Category.SystemProtections);
                    para.IconName = (string)converter.Convert(null, null, "system_protections_16.png", null);
                    para.IconNameSelected = (string)converter.Convert(null, null, "system_protections_selected_16.png", null);
                    para.Position = 8;
                    tree_items.Add((ITreeItem)para);

                    // Same presence test on register 0x2800 subindex 0x01 as in
                    // setTreeNodesVisibility, so the node is only created when that register
                    // exists.
                    bool isCategoryFrictionCompensationAvailable = false;
                    try
                    {
                        isCategoryFrictionCompensationAvailable = this.getObjectByIndex("0x2800", 
                            REGISTER_BRAKE_OPTIONS_SUBINDEX_AVAILABLE) != null;
                    }
                    catch
                    {
                    }

                    if (isCategoryFrictionCompensationAvailable)
                    {
                        // Friction Compensation
                        para = new TreeItem(this.Name, "Friction Compensation", MotionControllerType.Online, "FrictionCompensationSettings", Category.FrictionCompensation);
                        para.IconName = (string)converter.Convert(null, null, "profiler_16.png", null);
                        para.IconNameSelected = (string)converter.Convert(null, null, "profiler_selected_16.png", null);
                        para.Position = 3;
                        tree_items.Add((ITreeItem)para);
                    }

                    if (composerVisible)
                    {                        
                        // Program Memory
                        para = new TreeItem(this.Name, "Program Memory", MotionControllerType.Online, "DriveMacrosView", null);
                        para.IconName = (string)converter.Convert(null, null, "program_memory_16.png", null);
                        para.IconNameSelected = (string)converter.Convert(null, null, "program_memory_selected_16.png", null);
                        para.Position = 3;
                        tree_items.Add((ITreeItem)para);
                    }
                    break;
            }

            // Assigned to the fields directly, so no Items or ItemsBase notification is raised
            // here. ItemsBase is a separate deep copy, not the same collection.
            this._treeItems = tree_items;
            this._treeItemsBase = this.copyAllNodes(this._treeItems);
        }

        /// <summary>
        /// Update nav info and all tree items info
        /// </summary>
        private void updateNavInfo()
        {
            // Update nav info
            NavigationInfo navigation_info;

            // A fresh struct value is built and assigned through NavInfo so the change
            // notification fires; page_url and type are carried over unchanged.
            navigation_info.object_id = this.Name;
            navigation_info.page_url = this._navInfo.page_url;
            navigation_info.type = this._navInfo.type;

            this.NavInfo = navigation_info;

            // Tree items store the owner id too, so they have to follow the new decorated Name.
            this.updateTreeItemsInfo();
        }

        /// <summary>
        /// Update all tree items with object info - Necessary because motion controller sends this item to TreeView
        /// </summary>
        private void updateTreeItemsInfo()
        {
            // Update all tree items with object info - Necessary because motion controller sends this item to TreeView
            foreach (TreeItem data_item in this.Items)
            {
                // Walks up to four levels and stamps the current decorated Name on each item.
                // Every item must be a TreeItem, and both Items and ItemsBase must be non-null.
                data_item.ObjectId = this.Name;

                if (data_item.Items != null && data_item.Items.Count > 0)
                {
                    foreach (TreeItem data_item2 in data_item.Items)
                    {
                        data_item2.ObjectId = this.Name;

                        if (data_item2.Items != null && data_item2.Items.Count > 0)
                        {
                            foreach (TreeItem data_item3 in data_item2.Items)
                            {
                                data_item3.ObjectId = this.Name;

                                // Update all tree items with object info - Necessary because motion controller sends this item to TreeView
                                if (data_item3.Items != null && data_item3.Items.Count > 0)
                                {
                                    foreach (TreeItem data_item4 in data_item3.Items)
                                    {
                                        data_item4.ObjectId = this.Name;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Update all basic tree items with object info - Necessary because motion controller sends this item to TreeView
            foreach (TreeItem data_item in this.ItemsBase)
            {
                // The search copy gets the same ids, keeping both trees consistent.
                data_item.ObjectId = this.Name;

                if (data_item.Items != null && data_item.Items.Count > 0)
                {
                    foreach (TreeItem data_item2 in data_item.Items)
                    {
                        data_item2.ObjectId = this.Name;

                        if (data_item2.Items != null && data_item2.Items.Count > 0)
                        {
                            foreach (TreeItem data_item3 in data_item2.Items)
                            {
                                data_item3.ObjectId = this.Name;

                                // Update all tree items with object info - Necessary because motion controller sends this item to TreeView
                                if (data_item3.Items != null && data_item3.Items.Count > 0)
                                {
                                    foreach (TreeItem data_item4 in data_item3.Items)
                                    {
                                        data_item4.ObjectId = this.Name;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #region Worker State Machine - ASYNC

        /// <summary>
        /// Execute if statemachine work        
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {            
            // Set flags
            Statusbar.Instance.IsEnableDisableMotorEnabled = false;
            // Runs on the worker thread. The motor button is disabled and the flag cleared before
            // the request, so both the status bar update and the property notification are raised
            // from this thread.
            this.IsStateChanged = false;

            // Get state
            EStateMachineStatusManaged state = (EStateMachineStatusManaged)e.Argument;

            // Try to set the state to the drive
            try
            {
                // Errors from the state change are swallowed. The completed handler still sets
                // IsStateChanged, so a synchronous setStateMachine caller returns without learning
                // that the request failed.
                this._netCommunicator.setStateMachine(state);
            }
            catch            
            {
                // Ignore any exception
            }                        
        }

        /// <summary>
        /// Execute when statemachine changed properly
        /// </summary>        
        private void WorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Enable button
            Statusbar.Instance.IsEnableDisableMotorEnabled = true;
            // Runs after DoWork finishes, whether it succeeded or not; setting IsStateChanged ends
            // the wait in setStateMachine's synchronous mode.
            this.IsStateChanged = true;            
        }
        #endregion
    }
}
