/*
 * Keeps the application toolbar as one shared view model. It builds three collections of
 * ToolbarButton items (upper bar, lower bar and context menu) and wires the parameter-related
 * buttons to Prism DelegateCommands. It switches each button's IsEnabled on or off as the selected
 * drive changes. Setting CurrentDrive is the main trigger: it recomputes every button state
 * according to whether the name matches an online drive, an offline drive, or neither. Most
 * command handlers open a modal window and move parameter data between the selected drive and .xdc
 * files or its non-volatile memory, often through a confirmation window whose Closed handler does
 * the actual work. Buttons without a command can be passed to an externally registered click
 * callback through the Simulate methods.
 */
using MCLIB_NET;
using MCLocalization.Resources;
using MCManager.Views;
using MCManager.Views.ConfigurationWizard;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;
using System.IO.Compression;

namespace MCManager.Models
{
    /// <summary>
    /// Derives from ViewModelBase for OnPropertyChanged. The constructor is private, so every
    /// caller goes through Instance and shares one set of collections, buttons and CurrentDrive
    /// value.
    /// </summary>
    public class Toolbar: ViewModelBase
    {
        #region =====|Members|====================================================
        // Items collections
        private ObservableCollection<IToolbarElement> _upperItems;
        /// <summary>
        /// Lower bar items for the file and parameter actions. Unlike the upper collection,
        /// RestoreLowerItems can swap this one for another instance, and it then raises the
        /// LowerItems change notification.
        /// </summary>
        private ObservableCollection<IToolbarElement> _lowerItems;
        /// <summary>
        /// Context menu items. The public setter can replace the whole collection, and replacing it
        /// raises the ContextMenuItems notification.
        /// </summary>
        private ObservableCollection<IToolbarElement> _contextMenuItems;


        // Buttons for Motion Controller
        private ToolbarButton _motionToolbarButton;
        private ToolbarButton _scopeToolbarButton;
        private ToolbarButton _composerToolbarButton;
        private ToolbarButton _sensorlessToolbarButton;
        private ToolbarButton _unitsConverterToolbarButton;
        /// <summary>
        /// These are public fields rather than properties. UpdateToolbarItems and
        /// UpdateToolbarItemsOnConnectionLost still recompute their IsEnabled, so a change made
        /// from outside is overwritten on the next drive change.
        /// </summary>
        public ToolbarButton _guidedTuningToolbarButton;
        public ToolbarButton _configurationWizardToolbarButton;
        public ToolbarButton _drivesToolbarButton;
        
        // Buttons for custom apps
        private ToolbarButton _customApp1ToolbarButton;
        private ToolbarButton _customApp2ToolbarButton;

        // Common and / or Manager Buttons
        private ToolbarButton _optionsToolbarButton;
        private ToolbarButton _aboutToolbarButton;
        private ToolbarButton _recoveryToolbarButton;
        /// <summary>
        /// This button is reassigned only in InitButtons. Its visibility comes from the
        /// ShowRemoteConfiguration setting.
        /// </summary>
        public ToolbarButton _remoteToolbarButton;
        private ToolbarButton _loadConfigurationToolbarButton;
        private ToolbarButton _saveConfigurationToolbarButton;
        private ToolbarButton _readParametersToolbarButton;
        private ToolbarButton _writeParametersToolbarButton;
        private ToolbarButton _commitParametersToolbarButton;
        private ToolbarButton _parameterListToolbarButton;

        /// <summary>
        /// Name of the selected drive. The literal "N/A" means no drive is selected, and it is the
        /// value IsValidMotionController and UpdateToolbarSensorlessItem test against.
        /// </summary>
        private string _sCurrentDrive;

        /// <summary>
        /// Resolved once in the constructor and used for the navigations in OnRecovery and
        /// OnDrivesCall. OnWriteParameters resolves its own copy from the service locator.
        /// </summary>
        private readonly IRegionManager _regionManager;

        // Singleton instance
        private static Toolbar instance;
         
        // Visibility of the property _lowerItems (Visible / Hidden / Collapsed)
        private Visibility _lowerItemsVisibility = Visibility.Visible;
        private bool _bIsUpperVisible = true;

        // Callback used to simulate a click on a toolbar item
        private Action<ToolbarButton> _simulateClickCallback;
        #endregion


        #region Private members
        /// <summary>
        /// Directory (with a trailing backslash) and file name of the .xdc file chosen in
        /// OnLoadFile. They are fields because OnClosedLoadFile reads them, and that handler may
        /// run later from a window's Closed event. Each OnLoadFile call resets both before
        /// splitting the path.
        /// </summary>
        string tmp_xdc_path = "", tmp_xdc_filename = "";
        #endregion


        #region =====|Constructor|============================================
        /// <summary>
        /// Private constructor for singleton pattern.
        /// </summary>
        private Toolbar()
        {
            // Assigned to the field rather than the CurrentDrive property, because the setter
            // calls UpdateToolbarItems. That method would dereference buttons that InitButtons has
            // not created yet.
            _sCurrentDrive = "N/A";

            // Initializing commands and delegates
            AboutCommand = new DelegateCommand<object>(OnAbout);
            RecoveryCommand = new DelegateCommand<object>(OnRecovery);
            DocumentationCommand = new DelegateCommand<object>(OnDocumentation);
            CommitParametersCommand = new DelegateCommand<object>(OnCommitParameters);
            SaveFileCommand = new DelegateCommand<object>(OnSaveFile);
            LoadFileCommand = new DelegateCommand<object>(OnLoadFile);
            ReadParametersCommand = new DelegateCommand<object>(OnReadParameters);
            WriteParametersCommand = new DelegateCommand<object>(OnWriteParameters);
            ConfigurationWizardCommand = new DelegateCommand<object>(OnConfigurationWizard);
            DrivesCommand = new DelegateCommand<object>(OnDrivesCall);
            ErnestCommand = new DelegateCommand<object>(OnErnest);
            // Resolved through the service locator, so the first read of Instance must come after
            // the container has registered IRegionManager.
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // Must run after the commands above are created, because each ToolbarButton receives
            // its command object at construction and a button built earlier would hold a null
            // command. ConfirmWriteParametersCommand is not created here; OnWriteParameters builds
            // a new one on every use.
            InitButtons();
        }
        #endregion


        #region =====|Instance|======================================================
        /// <summary>
        /// Singleton patter instance property.
        /// </summary>
        public static Toolbar Instance
        {
            get
            {
                // Created on the first read of Instance and returned unchanged afterwards, so the
                // constructor and InitButtons run once per process.
                return instance == null ? instance = new Toolbar() : instance;
            }
        }
        #endregion


        #region =====|Properties|=====================================================
        public ObservableCollection<IToolbarElement> UpperItems
        {
            get { return _upperItems; }
        }
        public ObservableCollection<IToolbarElement> LowerItems
        {
            get { return _lowerItems; }
        }
        public Visibility LowerItemsVisibility
        {
            get { return _lowerItemsVisibility; }
            set
            {
                _lowerItemsVisibility = value;
                OnPropertyChanged("LowerItemsVisibility");
            }
        }

        /// <summary>
        /// Flag that tells if the upper toolbar is visible (the View menu's toolbar entry).
        /// </summary>
        public bool IsUpperVisible
        {
            get { return _bIsUpperVisible; }
            set
            {
                _bIsUpperVisible = value;
                OnPropertyChanged("IsUpperVisible");
            }
        }

        public ObservableCollection<IToolbarElement> ContextMenuItems
        {
            get { return _contextMenuItems; }
            set
            {
                _contextMenuItems = value;
                OnPropertyChanged("ContextMenuItems");
            }
        }

        /// <summary>
        /// Read Only Property of type Brush that set the Foreground Color of all Icons.
        /// </summary>
        public Brush ForegroundIconColor
        {
            // Read-only and raises no change notification. A change to
            // LayoutValues.ToolbarIconColor reaches a binding only when the binding reads the
            // property again.
            get { return LayoutValues.ToolbarIconColor; }
        }
        /// <summary>
        /// Every assignment, even of the same name, raises CurrentDrive and recomputes all button
        /// states through UpdateToolbarItems.
        /// </summary>
        public string CurrentDrive {
            get { return _sCurrentDrive; }
            set { 
                _sCurrentDrive = value;
                OnPropertyChanged("CurrentDrive");
                UpdateToolbarItems();
            }
        }
        #endregion


        #region ====| Delegates |===================================================
        /// <summary>
        /// Method to hold a callback just read the parameters.
        /// </summary>
        public AfterReadParametersDelegate AfterReadParametersDelegate { get; set; }

        /// <summary>
        /// Method to hold a callback just after write parameters.
        /// </summary>
        public AfterWriteParametersDelegate AfterWriteParametersDelegate { get; set; }
        #endregion

        #region =====| CanExecute conditions |===========================================
        /// <summary>
        /// Each CanOpen check requires the button to exist, to be Visible (not Hidden or Collapsed)
        /// and to be enabled, and the Simulate methods use these checks as guards. Example: with
        /// composer_active false the composer button is Collapsed, so CanOpenComposer is false even
        /// while the button is enabled.
        /// </summary>
        public bool CanOpenMotion
        {
            get { return _motionToolbarButton != null && _motionToolbarButton.ButtonVisibility == Visibility.Visible && _motionToolbarButton.IsEnabled; }
        }

        public bool CanOpenScope
        {
            get { return _scopeToolbarButton != null && _scopeToolbarButton.ButtonVisibility == Visibility.Visible && _scopeToolbarButton.IsEnabled; }
        }

        public bool CanOpenComposer
        {
            get { return _composerToolbarButton != null && _composerToolbarButton.ButtonVisibility == Visibility.Visible && _composerToolbarButton.IsEnabled; }
        }

        public bool CanOpenUnits
        {
            get { return _unitsConverterToolbarButton != null && _unitsConverterToolbarButton.ButtonVisibility == Visibility.Visible && _unitsConverterToolbarButton.IsEnabled; }
        }

        public bool CanOpenOptions
        {
            get { return _optionsToolbarButton != null && _optionsToolbarButton.ButtonVisibility == Visibility.Visible && _optionsToolbarButton.IsEnabled; }
        }

        public bool CanOpenAbout
        {
            get { return _aboutToolbarButton != null && _aboutToolbarButton.ButtonVisibility == Visibility.Visible && _aboutToolbarButton.IsEnabled; }
        }

        public bool CanOpenRemoteConfiguration
        {
            // Unlike the other checks, this one ignores ButtonVisibility. Remote configuration can
            // therefore be simulated even when ShowRemoteConfiguration has collapsed the button.
            get { return _remoteToolbarButton != null && _remoteToolbarButton.IsEnabled; }
        }
        #endregion


        #region =====|Toolbar items commands and methods|==================
        /// <summary>
        /// Command and method for the About button command
        /// </summary>
        public ICommand AboutCommand { get; private set; }
        /// <summary>
        /// Builds the header from the localized About prefix, a space and app_window_header_text.
        /// The direct (string) cast requires that setting to hold a string or null. The window is
        /// owned by the main window, centered on it and not resizable.
        /// </summary>
        private void OnAbout(Object arg)
        {

            AboutWindow window = new AboutWindow
            {
                Header = ResourceTexts.AboutWindowHeaderText + " " + (string)ConfigParametersManager.Instance.GetValue("app_window_header_text"), 
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                ResizeMode = ResizeMode.NoResize
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Command and method for the Recovery button command
        /// </summary>
        public ICommand RecoveryCommand { get; private set; }
        /// <summary>
        /// The command parameter must be an MCOnlineInfo or null. Any other object makes the cast
        /// throw, and the catch turns that into an error message.
        /// </summary>
        private void OnRecovery(Object arg)
        {
            try
            {
                // Opens the firmware loader at the 1M baud rate, then the calls below pass the
                // online info to it and switch it to advanced mode before showing it.
                var window = new FirmwareLoaderWindow(Models.Enums.BaudRate.BaudRate_1M , false, true)
                {
                    Header = "Advanced Firmware Loader",
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow
                };

                window.SetMCOnlineInfo((MCOnlineInfo)arg);
                window.EnableAdvancedMode();
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Error opening firmware loader: " + Environment.NewLine + ex.Message);
            }

            // Runs after the try/catch, so the main region is sent to OnlineStartView whether the
            // loader opened or failed.
            _regionManager.RequestNavigate("MainRegion", new Uri("OnlineStartView", UriKind.Relative));
           
        }

        /// <summary>
        /// Command and method for the Remote configuration button command
        /// </summary>
        public ICommand ErnestCommand { get; private set; }

        /// <summary>
        /// Opens the remote configuration window for whatever getOnlineMCByName returns for
        /// CurrentDrive, which may be null. Any exception thrown while building or showing the
        /// window goes to ShowError.
        /// </summary>
        private void OnErnest(Object arg)
        {
            try
            {
                var window = new RemoteConfigurationWindow()
                {
                    Header = "Remote configuration",
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow
                };

                window.SetMotionController(MCManagerClass.Instance.getOnlineMCByName(this.CurrentDrive));
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Error opening firmware loader: " + Environment.NewLine + ex.Message);
            }
        }


        /// <summary>
        /// Command and method for the Documentation button command
        /// </summary>
        public ICommand DocumentationCommand { get; private set; }

        private void OnDocumentation(Object arg)
        {
            // Process.Start with a single string lets the shell open it with its associated
            // handler. An exception here is not caught in this method.
            Process.Start(DocumentationLinks.sCGenericAppDocumentation);
           
        }

        /// <summary>
        /// Command and method for the Commit parameters button command
        /// </summary>
        public ICommand CommitParametersCommand { get; private set; }

        /// <summary>
        /// Commit parameters Method. It show a confirm dialog.
        /// </summary>
        /// <param name="arg">Not used</param>
        private void OnCommitParameters(Object arg)
        {

            string sMessageBoxHeader = "Store drive parameters to non-volatile memory";
            string sMessageBoxBody = "This will store the current drive configuration to the non-volatile memory.\n\nEvery time the drive is powered up it will start with these values.\n\nDo you want to continue?";
            // The commit itself happens in OnClosedCommit. The handler is attached before the
            // window is shown so the Closed event cannot be missed.
            UserInteractionWindow window = new UserInteractionWindow(UserWindowType.Confirm, sMessageBoxHeader, sMessageBoxBody, "", "");
            window.Closed += OnClosedCommit;
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowDialog();
        }

        /// <summary>
        /// Callback to confirmation window of CommitParameters method.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Contains de DialogResult received from the confirm window</param>
        private void OnClosedCommit(object sender, WindowClosedEventArgs e)
        {
            // Only an explicit confirmation continues. A false or null DialogResult (window closed
            // without choosing) leaves the drive untouched.
            if (e.DialogResult == true)
            {
                try
                {
                    // Any failure, including the case where no online drive is named CurrentDrive,
                    // ends in the generic error message instead of propagating.
                    MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).CommitParameters();
                }
                catch (Exception)
                {
                    MCManagerClass.ShowError("Error", "Unable to store parameters to non-volatile memory.");
                }
            }
        }

        /// <summary>
        /// Command and method for the Save file button command
        /// </summary>
        public ICommand SaveFileCommand { get; private set; }

        /// <summary>
        /// Save file Method. If called directly, show save file dialog. If filename is given,
        /// save parameters to this file.
        /// </summary>
        /// <param name="arg">If null, show save file dialog to select destination of file. Else, 
        /// use arg as filename</param>
        private void OnSaveFile(Object arg)
        {
           
            // Every exception, including the rethrow from the concatenation step below, is caught
            // by the outer handler and reduced to one error message.
            try
            {
                // There are two modes. A null arg means an interactive save to a new .xdc file. A
                // string arg is the path of an existing file that gets the drive values appended,
                // by way of a temporary ".aux" file.
                bool isFilenameGiven = (arg != null);
                string filename = string.Empty;

                if (!isFilenameGiven)
                {

                    SaveFileDialog sfd = new SaveFileDialog();

                    string filenameToShow;
                    MotionController selectedMC = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive);

                    // Suggests the last loaded XDD file name unless it is the "-" placeholder.
                    // Otherwise it suggests the drive's display name, or the raw CurrentDrive
                    // string when no online drive matches.
                    if (selectedMC != null && selectedMC.OnlineInfo.LastLoadedXDDFileName != "-")
                    {
                        filenameToShow = selectedMC.OnlineInfo.LastLoadedXDDFileName;
                    }
                    else
                    {
                        // Get the current drive model (or UnknownModelProduct{ID} if model is unknown. If CurrentDrive is N/A, default
                        // will be N/A
                        filenameToShow = selectedMC != null ? selectedMC.DisplayName : CurrentDrive;

                        // Remove whitespaces at the end of filename (if any)
                        char charToDelete = ' ';
                        // Strips trailing spaces but keeps at least one character: "Drive A  "
                        // becomes "Drive A", and a name made of a single space stays " ". The last
                        // character is read before the length test, so the name must not be empty.
                        while (filenameToShow[filenameToShow.Length - 1] == charToDelete && filenameToShow.Length > 1)
                        {
                            filenameToShow = filenameToShow.Substring(0, filenameToShow.Length - 1);
                        }
                    }

                    sfd.FileName = filenameToShow;
                    sfd.DefaultExt = ".xdc";

                    sfd.Filter = "Xml Device Configuration (.xdc)|*.xdc";

                    // Cancelling or closing the dialog returns early, before any drive access or
                    // file write.
                    bool? result = sfd.ShowDialog();

                    if (result == true)
                    {
                        filename = sfd.FileName;
                    }
                    else
                    {
                         return;
                    }
                }
                else
                {
                    // Example: arg "C:\cfg\drive.xdc" gives "C:\cfg\drive.xdc.aux", the temporary
                    // file that receives the drive values first.
                    filename = (arg as string) + ".aux";
                }


                if (filename != string.Empty)
                {
                    // String splitting
                    string[] file_path_components_array = filename.Split('\\');
                    string _tmp_xdc_path = "", _tmp_xdc_filename = "";
                    int idx = 0;
                    // Rebuilds the directory with a trailing backslash and keeps the last segment
                    // as the file name: "C:\cfg\drive.xdc" yields path "C:\cfg\" and name
                    // "drive.xdc". A name without any backslash yields an empty path.
                    for (; idx < file_path_components_array.Length - 1; idx++)
                    {
                        _tmp_xdc_path += file_path_components_array[idx] + "\\";
                    }
                    _tmp_xdc_filename = file_path_components_array[idx];

                    // Writes the drive's values as XDC to that path and name. This requires an
                    // online drive named CurrentDrive; otherwise the call throws and the outer
                    // catch reports it.
                    MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).saveValuesToXDC(_tmp_xdc_path, _tmp_xdc_filename);
                }

                if (isFilenameGiven)
                {
                    string finalPath = arg as string;
                    bool renamed = false;
                    try
                    {
                        // Moves the existing file aside instead of overwriting it, so the original
                        // can be recovered. File.Move throws if finalPath does not exist or the
                        // ".oldFile" name is already taken, and in that case nothing has been
                        // renamed.
                        File.Move(finalPath, finalPath + ".oldFile");
                        renamed = true;

                        // The new file holds the old contents followed by the aux contents, in the
                        // order of this array. For example, a 2 KB original plus a 5 KB aux file
                        // gives a 7 KB result.
                        using (var outputStream = System.IO.File.Create(finalPath))
                        {
                            foreach (var fileName in new[] { finalPath + ".oldFile", finalPath + ".aux" })
                            {
                                using (var inputStream = File.OpenRead(fileName))
                                {
                                    inputStream.CopyTo(outputStream);
                                }
                            }
                        }
                        File.Delete(finalPath + ".oldFile");
                    }
                    catch
                    {
                        // Rolls back only if the rename happened: it deletes the partly written
                        // new file and moves the original back to its name.
                        if (renamed)
                        {
                            File.Delete(finalPath);
                            File.Move(finalPath + ".oldFile", finalPath);
                        }
                        // The rethrow reaches the outer catch, so the user sees "Unable to save
                        // parameters." after the rollback and after the aux file is deleted.
                        throw;
                    }
                    finally
                    {
                        // Runs on success and on failure alike. File.Delete does not throw for a
                        // missing file.
                        File.Delete(finalPath + ".aux");
                    }
                }

            }
            catch (Exception)
            {
                MCManagerClass.ShowError("Save parameters", "Unable to save parameters.");
            }
        }

        /// <summary>
        /// Command and method for the Load file button command
        /// </summary>
        public ICommand LoadFileCommand { get; private set; }

        /// <summary>
        /// Load file Method. If called directly, show open file dialog. If filename is given,
        /// load parameters from this file.
        /// </summary>
        /// <param name="arg">If null, show open file dialog to select source of file. Else, 
        /// use arg as filename</param>
        private void OnLoadFile(Object arg)
        {
            // If called directly, we show the open file dialog
            string sPathFile = arg == null ? string.Empty : arg as string;

            // An empty string argument is treated like null and opens the dialog. Any other
            // argument is expected to be a string path.
            if (sPathFile == string.Empty)
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.DefaultExt = ".xdc";

                ofd.Filter = "Xml Device Configuration (.xdc)|*.xdc";

                // A cancelled dialog leaves sPathFile empty, and the split step below then
                // returns.
                Nullable<bool> result = ofd.ShowDialog();
                if (result == true)
                {
                    sPathFile = ofd.FileName;
                }
            }
            // Reset before splitting, so a cancelled dialog cannot leave values from an earlier
            // load behind.
            tmp_xdc_path = "" ; tmp_xdc_filename = "";

            // String splitting
            if (sPathFile != string.Empty) { 
                string[] file_path_components_array = sPathFile.Split('\\');
                int idx = 0;
                // Same split as in OnSaveFile: "C:\cfg\a.xdc" gives tmp_xdc_path "C:\cfg\" and
                // tmp_xdc_filename "a.xdc".
                for (; idx < file_path_components_array.Length-1; idx++)
                {
                    tmp_xdc_path += file_path_components_array[idx] + "\\";
                }
                tmp_xdc_filename = file_path_components_array[idx];
            }
            else
                return;

            // Load and Write
            if (arg == null)
            {
                // Interactive loads ask for confirmation first. The two checkboxes choose storing
                // to non-volatile memory and loading to every online drive, and OnClosedLoadFile
                // reads both back from the window.
                string sMessageBoxHeader = "Load and Write configuration";
                string sMessageBoxBody = "Loaded configuration from XDC file will be written to the drive.\n\nActual configuration will be lost.\n\nIf you want to save the actual configuration, click 'Cancel' and select 'SAVE' in the menu.\n\nContinue anyway?";
                UserInteractionWindow window = new UserInteractionWindow(UserWindowType.Confirm, sMessageBoxHeader, sMessageBoxBody, "Store to non-volatile memory", "Load to all connected drives (EXPERIMENTAL)");
                window.Closed += OnClosedLoadFile;
                window.Owner = System.Windows.Application.Current.MainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The first checkbox starts from the IsSaveToNonVolatileCheckedInWriteWindow
                // setting, converted with Convert.ToBoolean. The second always starts unchecked.
                window.IsCheckboxChecked = System.Convert.ToBoolean(ConfigurationManager.Instance.GetValue("IsSaveToNonVolatileCheckedInWriteWindow"));
                window.IsCheckbox2Checked = false;
                window.ShowDialog();
            }
            else
            {
                // A given path skips confirmation. Passing null as the sender makes
                // OnClosedLoadFile load only to the current drive and not store to non-volatile
                // memory.
                OnClosedLoadFile(null, null);
            }
        }

        /// <summary>
        /// Callback to confirmation window of LoadFile method.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Contains de DialogResult received from the confirm window</param>
        private void OnClosedLoadFile(object sender, WindowClosedEventArgs e)
        {
            // A null sender marks a direct call. With a real sender, only a confirmed close from a
            // UserInteractionWindow continues. e is read only when the sender is non-null.
            if (sender != null)
            {
                if (!(e.DialogResult == true && sender is UserInteractionWindow)) { return; }
            }

            bool storeToNonVolatileChecked = (sender != null ? ((UserInteractionWindow)sender).IsCheckboxChecked : false);
            bool allConnectedDrivesChecked = (sender != null ? ((UserInteractionWindow)sender).IsCheckbox2Checked : false);

            // Wait cursor for the whole run. The finally block below clears it even if an
            // exception escapes.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                List<MotionController> motionControllers = new List<MotionController>();

                // With the second checkbox set, every drive in OnlineMControllers is processed in
                // that collection's order. Otherwise only the drive named CurrentDrive is added,
                // and a failed lookup there surfaces as errors inside the per-drive try blocks.
                if (allConnectedDrivesChecked)
                {
                    foreach (MotionController motionController in MCManagerClass.Instance.OnlineMControllers)
                    {
                        motionControllers.Add(motionController);
                    }
                }
                else
                {
                    MotionController loadToMotionController = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive);
                    motionControllers.Add(loadToMotionController);
                }

                // Load, write and refresh each have their own try/catch. A failure in one stage is
                // reported, and the next stage and the next drive still run.
                foreach (MotionController motionController in motionControllers)
                {

                    // Load operation
                    try
                    {
                        // Reads the file named by tmp_xdc_path and tmp_xdc_filename, which
                        // OnLoadFile set before this handler ran.
                        var loadParametersErrors = motionController.loadValuesFromXDCOnlineMC(tmp_xdc_path, tmp_xdc_filename);

                        if (loadParametersErrors.Count > 0)
                        {
                            // Load errors are shown on the UI thread through a synchronous Invoke.
                            // The wait cursor is dropped while the error list is displayed and
                            // restored afterwards for the remaining steps.
                            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate
                            {
                                Mouse.OverrideCursor = null;
                                motionController.printReadErrorsSync(loadParametersErrors);
                                Mouse.OverrideCursor = Cursors.Wait;
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        MCManagerClass.ShowError("Load parameters", "Error loading parameters: " + ex.Message);
                    }

                    // Write operation
                    try
                    {
                        // Units are updated before the registers are written. The write honours
                        // storeToNonVolatileChecked, and the settings are then refreshed from the
                        // dictionary before the review passes.
                        motionController.UnitsConverter.UpdateUnits();
                        motionController.WriteAllRegisters(storeToNonVolatileChecked);
                        motionController.UpdateSettingValuesFromDictionary();

                        // Get the review parameters info and write them all
                        // Need to do this two times
                        // We doing this because sometimes not all parameters are well written in a first try
                        ObservableCollection<ReviewParameterInfo> reviewParameters = CategoryHelper.GetReviewParametersInfo(motionController);
                        // The review list is read again before the second pass, so that pass works
                        // from the state the first one left. Each call receives its own copy of
                        // the collection.
                        CategoryHelper.WriteParametersOfAllCategories(motionController, false, true, false, new ObservableCollection<ReviewParameterInfo>(reviewParameters));

                        reviewParameters = CategoryHelper.GetReviewParametersInfo(motionController);
                        CategoryHelper.WriteParametersOfAllCategories(motionController, false, true, false, new ObservableCollection<ReviewParameterInfo>(reviewParameters));
                    }
                    catch (Exception ex)
                    {
                        MCManagerClass.ShowError("Write parameters", "Error writing parameters: " + ex.Message);
                    }

                    // Visibility / Update operation after every drive
                    try
                    {
                        // Refreshes the settings and the tree from the values now on the drive,
                        // including the not-synchronised markers.
                        motionController.UpdateSettingValuesFromDictionary();
                        motionController.setTreeNodesVisibility();

                        CategoryHelper.UpdateNodeNotSyncImageVisibilityFromAllCategories(motionController);
                    }
                    catch (Exception ex)
                    {
                        MCManagerClass.ShowError("Load and Write parameters", "Error updating application with new values: " + ex.Message);
                    }


                    // Runs once per processed drive, so loading to three drives fires it three
                    // times.
                    if (AfterReadParametersDelegate != null)
                    {
                        AfterReadParametersDelegate();
                    }
                }
            }
            finally
            {

                // Clears the cursor override however the loop ended.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Command and method for the Read parameters button command
        /// </summary>
        public ICommand ReadParametersCommand { get; private set; }

        /// <summary>
        /// Read parameters method. If actual values are modified, first will confirm.
        /// </summary>
        /// <param name="arg">Not used</param>
        private void OnReadParameters(Object arg)
        {
            // First check if some modification has not be written in drive
            if (CategoryHelper.AreNotSynchedAllCategoryValues(MCManagerClass.Instance.getOnlineMCByName(CurrentDrive)))
            {
                // Confirmation appears only when some category values differ from the drive.
                // Otherwise the read runs at once through the call with null, null.
                string sMessageBoxHeader = "Read parameters from drive";
                string sMessageBoxBody = "Actual modified parameter values will be lost.\n\nContinue anyway?";
                UserInteractionWindow window = new UserInteractionWindow(UserWindowType.Confirm, sMessageBoxHeader, sMessageBoxBody, "", "") { Owner = System.Windows.Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                window.Closed += OnReadParametersClosedConfirm;
                window.ShowDialog();
            }
            else
            {
                OnReadParametersClosedConfirm(null, null);
            }

            // Invoked here whether the user confirmed, cancelled, or no confirmation was needed.
            if (AfterReadParametersDelegate != null)
            {
                AfterReadParametersDelegate();
            }
        }

        /// <summary>
        /// Callback to confirmation window of ReadParameters method.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Contains de DialogResult received from the confirm window</param>
        private void OnReadParametersClosedConfirm(object sender, WindowClosedEventArgs e)
        {
            // A null e marks a direct call. Otherwise only a DialogResult of true performs the
            // read.
            if (e == null || e.DialogResult == true)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // There is no catch here. An exception, for example from a missing online
                    // drive, leaves this method after the finally block resets the cursor.
                    MotionController motionController = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive);

                    // Read values from registers
                    CategoryHelper.ReadParametersFromAllCategories(motionController);
                    // Order matters: the registers are read first, the values are pushed into the
                    // settings, and only then are the tree visibility and the not-synchronised
                    // icons updated from them.
                    motionController.UpdateSettingValuesFromDictionary();

                    // Visibility and update operations   
                    motionController.setTreeNodesVisibility();
                    CategoryHelper.UpdateNodeNotSyncImageVisibilityFromAllCategories(motionController);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Command and method for the Write parameters button command
        /// </summary>
        public ICommand WriteParametersCommand { get; private set; }

        /// <summary>
        /// Write paramters method. Navigate to review parameters window and set there context to this one and be able
        /// to comunicate a confirm or cancel with the UserInteractionWindow just displayed
        /// </summary>
        /// <param name="arg"></param>
        private void OnWriteParameters(Object arg)
        {
            // Navigate to the review parameters and set this window context 
            ConfirmWriteParametersCommand = new DelegateCommand<object>(OnConfirmWriteParameters);

            // A new ConfirmWriteParametersCommand is handed to the review model, which becomes
            // MainRegion's Context. That command is how the review side reports a confirmed write
            // back to OnConfirmWriteParameters.
            WriteParametersReview reviewParameters = new WriteParametersReview(MCManagerClass.Instance.getOnlineMCByName(CurrentDrive), ConfirmWriteParametersCommand);
            IRegionManager regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            regionManager.Regions["MainRegion"].Context = reviewParameters;

            WriteParametersWindow window = new WriteParametersWindow()
            {
                Header = "Write parameters",
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                ResizeMode = ResizeMode.NoResize
            };

            window.ShowDialog();
        }

        /// <summary>
        /// Command and method for the Confirm write parameters button command
        /// </summary>
        public ICommand ConfirmWriteParametersCommand { get; private set; }

        /// <summary>
        /// Confirmed write call to update values method.
        /// </summary>
        /// <param name="arg"></param>
        private void OnConfirmWriteParameters(Object arg)
        {
            // A null argument does nothing. Otherwise arg must be a List<object> holding, in
            // order, the store-to-non-volatile bool, the reload-before-write bool and the
            // ObservableCollection<ReviewParameterInfo>; any other shape throws on the casts.
            if (arg != null)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    // Get parameters
                    MotionController motionController = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive);
                    List<object> objeto = (List<object>)arg;
                    bool storeToNonVolatile = (bool)objeto.ElementAt(0);
                    bool reloadValuesBeforeWrite = (bool)objeto.ElementAt(1);
                    ObservableCollection<ReviewParameterInfo> reviewParameters = (ObservableCollection<ReviewParameterInfo>)objeto.ElementAt(2);

                    // Write parameters
                    CategoryHelper.WriteParametersOfAllCategories(motionController, storeToNonVolatile, reloadValuesBeforeWrite, true, new ObservableCollection<ReviewParameterInfo>(reviewParameters));
                    // After the write, the settings, the tree visibility and the not-synchronised
                    // icons are refreshed in the same order as after a read.
                    motionController.UpdateSettingValuesFromDictionary();

                    // Visivility and update operations   
                    motionController.setTreeNodesVisibility();
                    CategoryHelper.UpdateNodeNotSyncImageVisibilityFromAllCategories(motionController);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Registers the handler that the Simulate methods pass buttons to. A later call replaces
        /// the earlier handler.
        /// </summary>
        public void SetSimulateToolbarItemClickCallback(Action<ToolbarButton> callback)
        {
            _simulateClickCallback = callback;
        }

        public Action<ToolbarButton> GetSimulateToolbarItemClickCallback()
        {
            return _simulateClickCallback;
        }

        public void SimulateMotionToolbarItemClick()
        {
            // The event is sent only when both the CanOpen guard passes and a callback exists.
            // Analytics failures are swallowed so they never stop the simulated click.
            if (CanOpenMotion)
            {
                if (_simulateClickCallback != null)
                {
                    try
                    {
                        AnalyticsManager.Instance.SendEvent("launch-motion");
                    }
                    catch (Exception) { }

                    _simulateClickCallback(_motionToolbarButton);
                }
            }
        }

        public void SimulateScopeToolbarItemClick()
        {
            if (CanOpenScope)
            {
                if (_simulateClickCallback != null)
                {
                    try
                    {
                        AnalyticsManager.Instance.SendEvent("launch-scope");
                    }
                    catch (Exception) { }

                    _simulateClickCallback(_scopeToolbarButton);
                }
            }
        }

        public void SimulateConfigurationWizardToolbarItemClick()
        {
            // There is no CanOpen guard here, so the wizard button is passed to the callback even
            // when it is disabled or hidden. The tune and sensorless methods below work the same
            // way.
            if (_simulateClickCallback != null )
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("cw-launch");
                }
                catch (Exception) { }

                _simulateClickCallback(_configurationWizardToolbarButton);
            }
        }

        public void SimulateTuneToolbarItemClick()
        {
            if (_simulateClickCallback != null)
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("launch-tune");
                }
                catch (Exception) { }

                _simulateClickCallback(_guidedTuningToolbarButton);
            }
        }

        public void SimulateSensorlessToolbarItemClick()
        {
            if (_simulateClickCallback != null)
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("launch-sensorless");
                }
                catch (Exception) { }

                _simulateClickCallback(_sensorlessToolbarButton);
            }
        }

        public void SimulateComposerToolbarItemClick()
        {
            // Guarded by CanOpenComposer only. The callback is invoked without a null check, so
            // SetSimulateToolbarItemClickCallback must have run first. The units, options, about
            // and remote methods follow the same pattern.
            if (CanOpenComposer)
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("launch-composer");
                }
                catch (Exception) { }

                _simulateClickCallback(_composerToolbarButton);
            }
        }

        public void SimulateUnitsToolbarItemClick()
        {
            if (CanOpenUnits)
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("launch-units");
                }
                catch (Exception) { }

                _simulateClickCallback(_unitsConverterToolbarButton);
            }
        }

        public void SimulateOptionsToolbarItemClick()
        {
            if (CanOpenOptions)
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("launch-options");
                }
                catch (Exception) { }

                _simulateClickCallback(_optionsToolbarButton);
            }
        }

        public void SimulateAboutToolbarItemClick()
        {
            if (CanOpenAbout)
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("launch-about");
                }
                catch (Exception) { }

                _simulateClickCallback(_aboutToolbarButton);
            }
        }

        public void SimulateRemoteConfigurationToolbarItemClick()
        {
            if (CanOpenRemoteConfiguration)
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("launch-remote-configuration");
                }
                catch (Exception) { }

                _simulateClickCallback(_remoteToolbarButton);
            }
        }
        #endregion


        #region =====|Toolbar items commands and methods v1.8.2|=====================
        public ICommand DrivesCommand { get; private set; }
        /// <summary>
        /// Sends the main region to OnlineStartView, the same target OnRecovery navigates to.
        /// </summary>
        public void OnDrivesCall(Object arg)
        {
            _regionManager.RequestNavigate("MainRegion", new Uri("OnlineStartView", UriKind.Relative));
        }

        public ICommand ConfigurationWizardCommand { get; private set; }

        /// <summary>
        /// The wizard gets the drive named by MCManagerClass.Instance.CurrentDriveInfo.Name, not by
        /// this class's CurrentDrive. The two must agree for the wizard to open the drive shown on
        /// the toolbar.
        /// </summary>
        public void OnConfigurationWizard(Object arg)
        {
            try
            {
                AnalyticsManager.Instance.SendEvent("cw-launch");
            }
            catch (Exception) { }

            var configurationWizardView = new ConfigurationWizardView(MCManagerClass.Instance.getOnlineMCByName(MCManagerClass.Instance.CurrentDriveInfo.Name))
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            configurationWizardView.ShowDialog();
        }
        #endregion


        #region =====| UnitsConverter |======================================
        private bool IsValidMotionController(string motionControllerName)
        {
            // Only the literal "N/A" is rejected. Empty or unknown names pass this test and are
            // filtered by the lookups in the callers.
            return motionControllerName != "N/A";
        }

        private bool IsValidOnlineMotionController(string motionControllerName)
        {
                // Short-circuit chain: the name must be valid and an online drive with that name
                // must exist, then channel 0 of the drive's device must hold a node for its
                // NodeID. The later lookups use CurrentDrive, and UpdateToolbarItems passes
                // CurrentDrive, so there both refer to the same drive.
                return IsValidMotionController(motionControllerName)
                && MCManagerClass.Instance.getOnlineMCByName(motionControllerName) != null
                && MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.Device.Instance.ChannelsGet() != null
                && MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.Device.Instance.ChannelsGet()[0] != null
                && MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.NodeID) != null;
        }

        private bool IsValidOfflineMotionController(string motionControllerName)
        {
            // Valid only when the name is not "N/A" and an offline drive with that name is
            // registered.
            return IsValidMotionController(motionControllerName)
                && MCManagerClass.Instance.getOfflineMCByName(motionControllerName) != null;
        }

        /// <summary>
        /// Sets enablement from the connection flag alone. The recovery, remote, save,
        /// parameter-list and custom app buttons keep their previous state.
        /// </summary>
        public void UpdateToolbarItemsOnConnectionLost(bool bDriveConnected)
        {
            _motionToolbarButton.IsEnabled = bDriveConnected;
            _scopeToolbarButton.IsEnabled = bDriveConnected;
            if (bDriveConnected)
            {
                // When connected, the program button follows the node's HasNonVolatileMemory
                // capability. This lookup has no try/catch, so a missing drive or node throws to
                // the caller.
                _composerToolbarButton.IsEnabled = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.NodeID).DriveCapabilities.HasNonVolatileMemory;
            }
            else
            {
                _composerToolbarButton.IsEnabled = bDriveConnected;
            }
            _unitsConverterToolbarButton.IsEnabled = bDriveConnected;
            _readParametersToolbarButton.IsEnabled = bDriveConnected;
            _writeParametersToolbarButton.IsEnabled = bDriveConnected;
            _loadConfigurationToolbarButton.IsEnabled = bDriveConnected;
            _commitParametersToolbarButton.IsEnabled = bDriveConnected;
            _sensorlessToolbarButton.IsEnabled = bDriveConnected;
            try
            {
                // Enabled only if the drive reports HasConfigurationWizardAndTune and the
                // connection is up. Any exception, for example when no online drive matches
                // CurrentDrive, disables both buttons.
                _configurationWizardToolbarButton.IsEnabled = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.HasConfigurationWizardAndTune == true ? bDriveConnected : false;
                _guidedTuningToolbarButton.IsEnabled = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.HasConfigurationWizardAndTune == true ? bDriveConnected : false;
            }
            catch (Exception)
            {
                _configurationWizardToolbarButton.IsEnabled = false;
                _guidedTuningToolbarButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sensorless is enabled only for a rotary brushless AC motor with sensorless commutation
        /// running profile velocity, profile torque or cyclic sync velocity. The result is also
        /// stored in OnlineInfo.IsSensorlessWindowEnabled, which UpdateToolbarItems reads in the
        /// online case.
        /// </summary>
        public void UpdateToolbarSensorlessItem()
        {
            if (CurrentDrive != "N/A") { 
                // Assumes CurrentDrive names an online drive, because mc is used without a null
                // check.
                MotionController mc = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive);
                if (mc.ConfigHelper.MotorSettings.MotorType == Enums.MotorTypes.RotaryBrushlessAC && mc.ConfigHelper.CommutationSettings.CommutationSensor == Enums.PositionFeedbacks.Sensorless)
                {
                    if (mc.ConfigHelper.MotionSettings.OperationMode == Enums.OperationMode.ProfileVelocity ||
                        mc.ConfigHelper.MotionSettings.OperationMode == Enums.OperationMode.ProfileTorque ||
                        mc.ConfigHelper.MotionSettings.OperationMode == Enums.OperationMode.CyclicSyncVelocity)
                    {
                        mc.OnlineInfo.IsSensorlessWindowEnabled = true;
                        _sensorlessToolbarButton.IsEnabled = true;
                    }
                    else
                    {
                        mc.OnlineInfo.IsSensorlessWindowEnabled = false;
                        _sensorlessToolbarButton.IsEnabled = false;
                    }
                }
                else
                {
                    mc.OnlineInfo.IsSensorlessWindowEnabled = false;
                    _sensorlessToolbarButton.IsEnabled = false;
                }
            }
            else
            {
                _sensorlessToolbarButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// The three cases are tested in order. The online test comes first, so a name known both
        /// online and offline gets the online states.
        /// </summary>
        private void UpdateToolbarItems()
        {

            /* ONLINE MOTION CONTROLLER */
            if (IsValidOnlineMotionController(CurrentDrive))
            {
                _motionToolbarButton.IsEnabled = true;
                _scopeToolbarButton.IsEnabled = true;
                _composerToolbarButton.IsEnabled = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.NodeID).DriveCapabilities.HasNonVolatileMemory;
                _unitsConverterToolbarButton.IsEnabled = true;
                _customApp1ToolbarButton.IsEnabled = true;
                _customApp2ToolbarButton.IsEnabled = true;
                _recoveryToolbarButton.IsEnabled = false;
                _remoteToolbarButton.IsEnabled = true;
                // Takes the value UpdateToolbarSensorlessItem last stored for this drive; nothing
                // is recomputed here.
                _sensorlessToolbarButton.IsEnabled = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.IsSensorlessWindowEnabled;
                var read = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).getObjectByIndex("0x2360", "0x00");
                // The object's Value is parsed in base 16: "0x8" or "8" gives 8, and 8 > 7 is
                // true, while "0x7" gives false. A missing object gives false, and a value that is
                // not hex throws.
                bool hasTSDriveFunctions = read != null && (Convert.ToInt32(read.Value, 16) > 7);
                bool hasTraceabilitySupport = (MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.NodeID).DriveCapabilities.SupportedFeedbacks.Contains(EFeedbacksManaged.Sensorless_ZeroSpeedObserver));
                // The sensorless button is shown only when both tests pass. Hidden, unlike
                // Collapsed, keeps the button's slot in the bar.
                if (hasTSDriveFunctions && hasTraceabilitySupport)
                {
                    _sensorlessToolbarButton.ButtonVisibility = Visibility.Visible;
                }
                else
                {
                    _sensorlessToolbarButton.ButtonVisibility = Visibility.Hidden;
                }

                // The wizard and tune buttons follow the drive's HasConfigurationWizardAndTune
                // flag directly.
                _configurationWizardToolbarButton.IsEnabled = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.HasConfigurationWizardAndTune;
                _guidedTuningToolbarButton.IsEnabled = MCManagerClass.Instance.getOnlineMCByName(CurrentDrive).OnlineInfo.HasConfigurationWizardAndTune;
                _loadConfigurationToolbarButton.IsEnabled = true;
                _saveConfigurationToolbarButton.IsEnabled = true;
                _readParametersToolbarButton.IsEnabled = true;
                _writeParametersToolbarButton.IsEnabled = true;
                _commitParametersToolbarButton.IsEnabled = true;
                _parameterListToolbarButton.IsEnabled = true;
            }
            /* OFFLINE MOTION CONTROLLER */
            else if (IsValidOfflineMotionController(CurrentDrive))
            {
                // Offline drive: the tools that need a live connection are disabled. The program,
                // recovery, custom app, file and parameter buttons are enabled.
                _motionToolbarButton.IsEnabled = false;
                _scopeToolbarButton.IsEnabled = false;
                _composerToolbarButton.IsEnabled = true;
                _unitsConverterToolbarButton.IsEnabled = false;
                _guidedTuningToolbarButton.IsEnabled = false;
                _configurationWizardToolbarButton.IsEnabled = false;
                _customApp1ToolbarButton.IsEnabled = true;
                _customApp2ToolbarButton.IsEnabled = true;
                _remoteToolbarButton.IsEnabled = false;
                _sensorlessToolbarButton.IsEnabled = false;
                _recoveryToolbarButton.IsEnabled = true;
                _loadConfigurationToolbarButton.IsEnabled = true;
                _saveConfigurationToolbarButton.IsEnabled = true;
                _readParametersToolbarButton.IsEnabled = true;
                _writeParametersToolbarButton.IsEnabled = true;
                _commitParametersToolbarButton.IsEnabled = true;
                _parameterListToolbarButton.IsEnabled = true;
            }
            /* NOT RECOGNIZED OR N/A */
            else
            {
                // Also covers "N/A": only custom app 2 and recovery remain enabled.
                _motionToolbarButton.IsEnabled = false;
                _scopeToolbarButton.IsEnabled = false;
                _composerToolbarButton.IsEnabled = false;
                _unitsConverterToolbarButton.IsEnabled = false;
                _guidedTuningToolbarButton.IsEnabled = false;
                _configurationWizardToolbarButton.IsEnabled = false;
                _customApp1ToolbarButton.IsEnabled = false;
                _customApp2ToolbarButton.IsEnabled = true;
                _remoteToolbarButton.IsEnabled = false;
                _sensorlessToolbarButton.IsEnabled = false;
                _recoveryToolbarButton.IsEnabled = true;
                _loadConfigurationToolbarButton.IsEnabled = false;
                _saveConfigurationToolbarButton.IsEnabled = false;
                _readParametersToolbarButton.IsEnabled = false;
                _writeParametersToolbarButton.IsEnabled = false;
                _commitParametersToolbarButton.IsEnabled = false;
                _parameterListToolbarButton.IsEnabled = false;
            }
        }

        private ObservableCollection<IToolbarElement> _lowerBackupItems;

        /// <summary>
        /// Copies the current items into a new collection and then empties the live one. The lower
        /// bar shows nothing until RestoreLowerItems runs.
        /// </summary>
        public void BackupLowerItems()
        {
            _lowerBackupItems = new ObservableCollection<IToolbarElement>(_lowerItems);
            _lowerItems.Clear();
        }

        public void RestoreLowerItems()
        {
            // Empties the live collection and replaces it with the backup, then raises LowerItems
            // so bindings switch to that instance. BackupLowerItems must have run first; otherwise
            // LowerItems becomes null.
            _lowerItems.Clear();
            _lowerItems = _lowerBackupItems;

            OnPropertyChanged("LowerItems");
        }
        #endregion
        #region ====| Initialization |==============================================
        /// <summary>
        /// Builds every button once, and the order of the Add calls is the display order. Upper
        /// bar: custom app 1 (if available), drives, wizard, tune, move, scope, program,
        /// sensorless, custom app 2 (if available). Context menu: units, options, about, recovery,
        /// remote. Lower bar: load, save, read, write, store, parameters.
        /// </summary>
        private void InitButtons()
        {
            // Upper Items in toolbar
            _upperItems = new ObservableCollection<IToolbarElement>();

            // Context Menu items in toolbar
            _contextMenuItems = new ObservableCollection<IToolbarElement>();


            // CustomApp 1 Button
            string sAppKey1 = (string)ConfigParametersManager.Instance.GetValue("custom_app_1");
            // Always created, even when it is not added to the bar, so UpdateToolbarItems can set
            // its IsEnabled without a null check.
            _customApp1ToolbarButton = new ToolbarButton("CustomApp1Button",
                CustomAppsLoader.GetButtonTextFromKey(sAppKey1),
                CustomAppsLoader.GetButtonImageFromKey(sAppKey1),
                CustomAppsLoader.GetButtonTooltipTextFromKey(sAppKey1),
                null);
            if (CustomAppsLoader.IsCustomAppAvailableForKey(sAppKey1))
            {
                _upperItems.Add(_customApp1ToolbarButton);
            }


            // Drives x/Route
            _drivesToolbarButton = new ToolbarButton("DrivesButton", "Drives", "mail-reply", "Drives", DrivesCommand);
            _upperItems.Add(_drivesToolbarButton);

            // Configuration Wizard
            _configurationWizardToolbarButton = new ToolbarButton("ConfigurationWizardButton", "Configuration Wizard", "magic", "Configuration Wizard", ConfigurationWizardCommand);
            _upperItems.Add(_configurationWizardToolbarButton);

            // Guided Tuning Button
            _guidedTuningToolbarButton = new ToolbarButton("GuidedTuningButton", "Tune", "sliders",
                "Tune", null);
            _upperItems.Add(_guidedTuningToolbarButton);


            // Motion Button
            _motionToolbarButton = new ToolbarButton("MotionButton", "Move", "arrows",
                "Move", null);
            _upperItems.Add(_motionToolbarButton);

            // Scope Button
            _scopeToolbarButton = new ToolbarButton("ScopeButton", "Scope", "area-chart",
                "Open Scope for Current Drive", null);
            _upperItems.Add(_scopeToolbarButton);

            // Composer / Text Editor Button
            _composerToolbarButton = new ToolbarButton("ComposerButton", "Program", "code",
                "Open Composer for Current Drive", null);
            // Unboxing cast, so composer_active must be stored as a bool or construction throws
            // here. A false value collapses the button.
            _composerToolbarButton.ButtonVisibility = (bool)ConfigParametersManager.Instance.GetValue("composer_active") ? Visibility.Visible : Visibility.Collapsed;
            _upperItems.Add(_composerToolbarButton);

            _sensorlessToolbarButton = new ToolbarButton("SensorlessButton", "Sensorless", "bullseye",
                "Sensorless for Current Drive", null);
            _upperItems.Add(_sensorlessToolbarButton);

            // UNITS Button
            _unitsConverterToolbarButton = new ToolbarButton("UnitsButton", "UNITS", "calculator",
                "Convert values between different units", null);
            _contextMenuItems.Add(_unitsConverterToolbarButton);

            // Another (bool) unboxing cast. When GTUNING_ENABLED is false the tune button is set
            // Visible; otherwise its visibility stays at whatever ToolbarButton gives it.
            if(!(bool)ConfigurationManager.Instance.GetValue("GTUNING_ENABLED"))
            {
            _guidedTuningToolbarButton.ButtonVisibility = Visibility.Visible;
            }

            // CustomApp 2 Button
            string sAppKey2 = (string)ConfigParametersManager.Instance.GetValue("custom_app_2");
            _customApp2ToolbarButton = new ToolbarButton("CustomApp2Button",
                CustomAppsLoader.GetButtonTextFromKey(sAppKey2),
                CustomAppsLoader.GetButtonImageFromKey(sAppKey2),
                CustomAppsLoader.GetButtonTooltipTextFromKey(sAppKey2),
                null);
            if (CustomAppsLoader.IsCustomAppAvailableForKey(sAppKey2))
            {
                _upperItems.Add(_customApp2ToolbarButton);
            }

            // Options Button
            _optionsToolbarButton = new ToolbarButton("OptionsButton", "OPTIONS", "wrench",
                "Open application options", null);
            _contextMenuItems.Add(_optionsToolbarButton);
            
            // About Button
            _aboutToolbarButton = new ToolbarButton("AboutButton", "ABOUT", "info",
                 ResourceTexts.AboutWindowHeaderText + " " + (string)ConfigParametersManager.Instance.GetValue("app_name_text") + "...", AboutCommand);
            _contextMenuItems.Add(_aboutToolbarButton);

            // Recovery Button
            _recoveryToolbarButton = new ToolbarButton("RecoveryButton", "RECOVERY", "refresh",
                 ResourceTexts.AboutWindowHeaderText + " " + (string)ConfigParametersManager.Instance.GetValue("app_name_text") + "...", RecoveryCommand);
            _contextMenuItems.Add(_recoveryToolbarButton);

            // Remote configuration
            _remoteToolbarButton = new ToolbarButton("SupportButton", "REMOTE CONFIG", "user",
                 ResourceTexts.AboutWindowHeaderText + " " + (string)ConfigParametersManager.Instance.GetValue("app_name_text") + "...", ErnestCommand);
            // Convert.ToBoolean accepts a bool or text such as "True". False collapses the remote
            // button, although CanOpenRemoteConfiguration does not test visibility.
            _remoteToolbarButton.ButtonVisibility = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("ShowRemoteConfiguration")) ? Visibility.Visible : Visibility.Collapsed;
            _contextMenuItems.Add(_remoteToolbarButton);


            // Lower Items in toolbar
            _lowerItems = new ObservableCollection<IToolbarElement>();

            // Load Button
            _loadConfigurationToolbarButton = new ToolbarButton("LoadConfigButton", "Load", "folder-open-o",
                "Load configuration from file and write it to drive", LoadFileCommand);
            // The first five lower buttons carry the commands built in the constructor, so
            // clicking them runs the load, save, read, write and commit handlers directly.
            _lowerItems.Add(_loadConfigurationToolbarButton);

            // Save Button
            _saveConfigurationToolbarButton = new ToolbarButton("SaveConfigButton", "Save", "save",
                "Save drive configuration to file", SaveFileCommand);
            _lowerItems.Add(_saveConfigurationToolbarButton);

            // Read Button
            _readParametersToolbarButton = new ToolbarButton("ReadParamsButton", "Read", "upload",
                "Read parameters from drive", ReadParametersCommand);
            _lowerItems.Add(_readParametersToolbarButton);

            // Write Button
            _writeParametersToolbarButton = new ToolbarButton("WriteParamsButton", "Write", "download",
                "Write parameters to drive", WriteParametersCommand);
            _lowerItems.Add(_writeParametersToolbarButton);

            // Commit Button
            _commitParametersToolbarButton = new ToolbarButton("CommitParamsButton", "Store", "check-circle",
                "Store drive parameters to non-volatile memory (NVM)", CommitParametersCommand);
            _lowerItems.Add(_commitParametersToolbarButton);

            // Parameters Button
            _parameterListToolbarButton = new ToolbarButton("ParametersButton", "Parameters", "list-ul",
                "Show all drive parameters", null);
            // Created with a null command. Its IsEnabled follows the same online, offline and none
            // cases as the file buttons in UpdateToolbarItems.
            _lowerItems.Add(_parameterListToolbarButton);
        }
        #endregion


    }
}
