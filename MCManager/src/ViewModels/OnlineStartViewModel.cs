using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;
using Application = System.Windows.Application;
using System.Windows.Controls;
using MCLIB_NET;
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.Views;
using DataConverter = MCManager.Models.DataConverter;
using StateMachine = MCManager.Models.Enums.StateMachine;

namespace MCManager.ViewModels
{
    public class OnlineStartViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {    
        /// <summary>
        /// Static, so the selected CAN baud rate survives the view model being recreated on each
        /// navigation.
        /// </summary>
        private static BaudRate _eCANopenBaudRate = BaudRate.BaudRate_1M;
        private MCManagerClass _mcManager;
		private readonly IRegionManager _regionManager;
        /// <summary>
        /// This flag is static because KeepAlive is false and a new view model is built on every
        /// navigation. It makes the first scan happen once per process.
        /// </summary>
        private static bool _loadedForFirstTime = false;
        private ObservableCollection<MCOnlineInfo> _myOnlineInfo;

        private BackgroundWorker bWorkerCreate; // Background worker for creating a drive.
        private LoadingViewModel vmCreate; // View model for creation feedback.
        private LoadingWindow radWindowCreate; // Radwindow for creation feedback.
        
        private BackgroundWorker bWorkerRefresh; // Background worker for refreshing COM ports and drive list.
        private LoadingViewModel vmRefresh; // View model for refreshing feedback.
        private LoadingWindow radWindowRefresh; // Radwindow for refreshing feedback.
        
        private SplashWindow splashWindow = null; // Splash window to display when starting Moco2.
        private static bool _firstTimeSlides = true; // Indicates if the Getting Started slides need to be displayed, to only display in the first call to OnNavigatedTo.

        private string _LastSelectedCOMPort;
        private ObservableCollection<string> _comPortsList;

        private BackgroundWorker _bWorkerUpdateCOMPorts;
        
        /// <summary>
        /// Class constructor
        /// </summary>
        public OnlineStartViewModel()
        {
            _mcManager = MCManagerClass.Instance;
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();           
            Tree.Instance.SelectNode("Drives");

            CreateMCCommand = new DelegateCommand<object>(OnCreateMC);
            RefreshInfoCommand = new DelegateCommand<object>(OnRefreshInfo);
            DeleteControllerCommand = new DelegateCommand<object>(OnDeleteController);
            UpdateControllerCommand = new DelegateCommand<object>(OnUpdateController);
            AdvancedFWLoaderCommand = new DelegateCommand<object>(OnAdvancedFWLoader);
            UpdateHWConfigCommand = new DelegateCommand<object>(OnUpdateHWConfig);
            
            bWorkerCreate = new BackgroundWorker();
            bWorkerCreate.DoWork += WorkerDoCreate;
            bWorkerCreate.RunWorkerCompleted += WorkerCreateCompleted;
            
            bWorkerRefresh = new BackgroundWorker();
            bWorkerRefresh.DoWork += WorkerDoRefresh;
            bWorkerRefresh.RunWorkerCompleted += WorkerRefreshCompleted;
            
            // On the start page no drive is current, so the shared current-drive info is reset.
            MCManagerClass.Instance.CurrentDriveInfo.CurrentState = StateMachine.Unknown;
            MCManagerClass.Instance.CurrentDriveInfo.Name = "N/A";

            _comPortsList = new ObservableCollection<string>();

            _bWorkerUpdateCOMPorts = new BackgroundWorker();
            _bWorkerUpdateCOMPorts.DoWork += UpdateCOMPortsWorkerDoWork;
            _bWorkerUpdateCOMPorts.RunWorkerCompleted += UpdateCOMPortsWorkerWorkCompleted;

            // Launch a first scan action when the user has chose not to display the startup window.
            if (!_loadedForFirstTime)
            {
                // With this theme, the constructor starts the first scan while _loadedForFirstTime
                // is still false, so the splash window is used. Only after that is the flag set.
                // With other themes, the main window is shown here and Load performs the first
                // scan.
                if ((string)ConfigParametersManager.Instance.GetValue("theme") == "VisualStudio2013CustomJallanex")
                {
                    RefreshInfoCommand.Execute(null);
                    _loadedForFirstTime = true;
                }

                // If no startup window is displayed, display the main window.
                else
                    MCManagerClass.Instance.MainWindow.Visibility = Visibility.Visible;
            }

            // Analytics failures are ignored so they cannot stop the page from being built.
            try
            {
                AnalyticsManager.Instance.SendEvent("start");
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Gets or sets the collection of the detected online controllers in the system
        /// </summary>
        public ObservableCollection<MCOnlineInfo> OnlineControllersInfo
        {
            
            get
            {
                return _myOnlineInfo;
            }
            set
            {
                _myOnlineInfo = value;
                this.OnPropertyChanged("OnlineControllersInfo");
            }
        }
        
        /// <summary>
        /// Icon of the page. Used for hierarchical navigation.
        /// </summary>
        public string HeaderImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "online_drive_48.png", null); }
        }
        
        /// <summary>
        /// Gets the Icon of the New Motion Controller Icon button
        /// </summary>
        public string NewMCIcon
        {
            get{return "../Resources/controller_add.png";}
        }

        /// <summary>
        /// Gets the Icon of the Refresh Button
        /// </summary>
        public string RefreshIcon
        {
            get{return (string)ResourceNames.ImageConverter.Convert(null, null,"refresh_20.png", null);}
        }

        /// <summary>
        /// Gets or sets the selected CANopen rate
        /// </summary>
        public BaudRate CANopenBaudRate
        {
            get { return _eCANopenBaudRate; }
            set
            {
                _eCANopenBaudRate = value;
                this.OnPropertyChanged("CANopenBaudRate");
            }
        }
       
        /// <summary>
        /// Gets the visibility of the CANopen baud rate selection
        /// </summary>
        public Visibility CANopenBaudRateVisibility
        {
            get
            {
                Visibility value = Visibility.Collapsed;
                // The baud rate selector is shown when at least one CAN interface is enabled in
                // the configuration.
                if ((bool)ConfigParametersManager.Instance.GetValue("can_open_kvaser_active") ||
                    (bool)ConfigParametersManager.Instance.GetValue("can_open_peak_active") ||
                    (bool)ConfigParametersManager.Instance.GetValue("can_open_ixxat_active") ||
                    (bool)ConfigParametersManager.Instance.GetValue("can_open_vector_active") ||
                    (bool)ConfigParametersManager.Instance.GetValue("can_open_lawicel_active"))
                {
                    value = Visibility.Visible;
                }
                return value;
            }
        }
        
        /// <summary>
        /// Gets the hardware enabled visibility for the extra firmware loading button
        /// </summary>
        public Visibility FirmwareLoaderManufacturingVisibility
        {
            
            get
            {
                if (!(bool)ConfigurationManager.Instance.GetValue("HARDWARE_ENABLED"))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }              
            }
        }

        /// <summary>
        /// Gets the value of the "AutomaticallyScanDevices" configuration parameter
        /// </summary>
        public bool IsAutoScanEnabled
        {
            get { return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutomaticallyScanDevices")); }
        }

        /// <summary>
        /// Gets or sets the selected COM Port in the combobox
        /// </summary>
        public string SelectedCOMPort
        {
            get { return MCManagerClass.Instance.SelectedCOMPort; }
            set
            {
                // Only a real change is written and notified. A null value clears the selection
                // but keeps _LastSelectedCOMPort at the last non-null port, so the direct port
                // listing in WorkerDoRefresh is skipped from then on.
                if (MCManagerClass.Instance.SelectedCOMPort != value)
                {
                    MCManagerClass.Instance.SelectedCOMPort = value;


                    if (value != null)
                    {
                        _LastSelectedCOMPort = value;
                    }

                    this.OnPropertyChanged("SelectedCOMPort");
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of COM Ports available
        /// </summary>
        public ObservableCollection<string> COMPortsList
        {
            get
            {
                if (_comPortsList.Contains(MCManagerClass.Instance.SelectedCOMPort)) {
                    SelectedCOMPort = MCManagerClass.Instance.SelectedCOMPort;
                }

                return _comPortsList;
            }
            set
            {
                // Reference comparison: assigning the same collection instance raises no
                // notification.
                if (_comPortsList != value)
                {
                    _comPortsList = value;

                    this.OnPropertyChanged("COMPortsList");
                }
            }
        }

        /// <summary>
        /// Gets the value of the "EnableComSelection" configuration parameter
        /// </summary>
        public Visibility COMPortsVisibility
        {
            
            get {
                if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableComSelection")))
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
        /// Method called before the view is shown
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always reuse an existing instance for navigation requests.
            return true;
        }

        /// <summary>
        /// Method called before the view is shown
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        /// <returns></returns>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Set while this page is shown and cleared in OnNavigatedFrom.
            MCManagerClass.Instance.IsOnlineViewShown = true;

            // Notify of the Com Port Visibility value change everytime the OnlineStart view
            // is shown.
            //
            // This is a hackish situation and could be handled better, but it at least
            // alleviates the problem.
            // The problem occurred when hiding or showing the drive connections, and then 
            // navigating to the drive connections screen again, causing the tab to remain
            // hidden or visible wrongly.
            OnPropertyChanged("COMPortsVisibility");

            // With automatic scanning enabled, every navigation to this page rescans.
            if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutomaticallyScanDevices")))
            {
                RefreshInfoCommand.Execute(null);
            }
            
        }
        
        /// <summary>
        /// Launches mandatory actions for initialization of the start page. Called by main window once ready.
        /// </summary>
        public void Load()
        {
            if (!_loadedForFirstTime && !((string)ConfigParametersManager.Instance.GetValue("theme") == "VisualStudio2013CustomJallanex"))
            {
                // The flag is set before the refresh. This makes OnRefreshInfo use the modal
                // loading window instead of the splash window.
                _loadedForFirstTime = true;
                RefreshInfoCommand.Execute(null);               
            }
        }

        
        /// <summary>
        /// Method called when leaving current view
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        /// <returns></returns>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            MCManagerClass.Instance.IsOnlineViewShown = false;
        }

        /// <summary>
        /// Determines whether the object instance should remain in the region.
        /// </summary>
        public bool KeepAlive
        {
            // With false, Prism removes the view from the region when it is navigated away from.
            // State that must persist therefore lives in static fields or in MCManagerClass.
            get { return false; }
        }
        
        #region MC Actions

        /// <summary>
        /// Gets the command to create online motion controller
        /// </summary>
        /// <returns></returns>
        public ICommand CreateMCCommand { get; private set; }

        /// <summary>
        /// Creates command handler
        /// </summary>
        /// <param name="arg">The selected online information item</param>
        public void OnCreateMC(object arg)
        {
            if (arg != null)
            {
                MCOnlineInfo info = (MCOnlineInfo)arg;
                // For a connected drive, the open controller whose OnlineInfo matches is shown. If
                // none matches, nothing happens.
                if (info.IsConnected) // Go to controller
                {
                    MotionController mc = null;
                    if (_mcManager.OnlineMControllers != null)
                    {
                        foreach (MotionController oneMC in _mcManager.OnlineMControllers)
                        {
                            if (oneMC.OnlineInfo == info)
                            {
                                mc = oneMC;
                                break;
                            }
                        }
                    }
                    
                    if (mc != null)
                    {
                        NavigateToMotionControllerView(mc);
                    }
                }
                else // Create controller
                {
                    string xddFile = "";
                    bool autodetectXDD = Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutoDetectXDD"));
                    if (autodetectXDD)
                    {
                        // The file name reported by the drive is only used when it resolves inside
                        // the xdd folder. Otherwise xddFile stays empty, the path below becomes
                        // the folder itself, and File.Exists is false for it.
                        if (info.XddFilename != "" && IsInsideFolder(MCManagerClass.Instance.GetCurrentDirectory() + "\\xdd", info.XddFilename))
                        {
                            xddFile = info.XddFilename;
                        }

                        // For example, a name "drive.xdd" gives "<current
                        // directory>\xdd\drive.xdd".
                        xddFile = MCManagerClass.Instance.GetCurrentDirectory() + "\\xdd\\" + xddFile;
                    }
                    
                    // When no file is found, the user picks one, unless automatic detection is on.
                    // In that case the file is looked up in the drive database first.
                    if (!File.Exists(xddFile))
                    {
                        if (!autodetectXDD)
                        {
                            var selectXddWindow = new SelectXddView();
                            selectXddWindow.SetRecommendedXDDFileName(info.XddFilename);
                            selectXddWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            selectXddWindow.Owner = Application.Current.MainWindow;
                            selectXddWindow.HideMaximizeButton = true;
                            selectXddWindow.HideMinimizeButton = true;
                            selectXddWindow.ShowDialog();
                            // The selection dialog returns its result through the MainRegion
                            // context. "Retry" means the xdd folder is checked again; any other
                            // value is used as the file path.
                            var selectedXdd = (string)_regionManager.Regions["MainRegion"].Context;
                            if (selectedXdd == "Retry")
                            {
                                if (info.XddFilename != "" && IsInsideFolder(MCManagerClass.Instance.GetCurrentDirectory() + "\\xdd", info.XddFilename))
                                {
                                    xddFile = info.XddFilename;
                                }

                                xddFile = MCManagerClass.Instance.GetCurrentDirectory() + "\\xdd\\" + xddFile;
                                if (!File.Exists(xddFile))
                                {
                                    selectXddWindow.UpdateUI();
                                    selectXddWindow.ShowDialog();
                                    xddFile = (string)_regionManager.Regions["MainRegion"].Context;
                                }
                            }
                            else
                            {
                                xddFile = selectedXdd;
                            }
                        }
                        else
                        {
                            DriveInformationDatabase dataBase = DriveInformationDatabase.Instance;
                            dataBase.getXddByFilename(info.XddFilename);
                            
                            // The download runs only when the database knows the file name and the
                            // name stays inside ./xdd. A failed download is ignored, and the
                            // File.Exists check below decides what happens next.
                            if (dataBase.Xdd.filename != null && IsInsideFolder("./xdd", info.XddFilename))
                            {
                                try
                                {
                                    using (var client = new WebClient())
                                    {
                                        client.DownloadFile("https://db.drivedata.example/xdds/download/" + dataBase.Xdd.id, "./xdd/" + info.XddFilename);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                var selectXddWindow = new SelectXddView();
                                selectXddWindow.SetRecommendedXDDFileName(info.XddFilename);
                                selectXddWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                selectXddWindow.Owner = Application.Current.MainWindow;
                                selectXddWindow.HideMaximizeButton = true;
                                selectXddWindow.HideMinimizeButton = true;
                                selectXddWindow.ShowDialog();
                                var selectedXdd = (string)_regionManager.Regions["MainRegion"].Context;
                                if (selectedXdd == "Retry")
                                {
                                    if (info.XddFilename != "" && IsInsideFolder(MCManagerClass.Instance.GetCurrentDirectory() + "\\xdd", info.XddFilename))
                                    {
                                        xddFile = info.XddFilename;
                                    }

                                    xddFile = MCManagerClass.Instance.GetCurrentDirectory() + "\\xdd\\" + xddFile;
                                    if (!File.Exists(xddFile))
                                    {
                                        selectXddWindow.UpdateUI();
                                        selectXddWindow.ShowDialog();
                                        xddFile = (string)_regionManager.Regions["MainRegion"].Context;
                                    }
                                }
                                else
                                {
                                    xddFile = selectedXdd;
                                }
                            }
                        }
                    }
                    
                    // If there is still no file, no controller is created and no message is shown.
                    if (File.Exists(xddFile))
                    {
                        // The chosen description file path reaches the worker through the
                        // MainRegion context. WorkerDoCreate reads it back, and
                        // WorkerCreateCompleted clears it after the creation, successful or not.
                        _regionManager.Regions["MainRegion"].Context = xddFile;
                        
                        // The worker is started before the modal dialog is built.
                        // RunWorkerCompleted is posted back to the UI thread, so it cannot run
                        // until ShowDialog below pumps messages. By then vmCreate is already
                        // assigned for WorkerCreateCompleted to close.
                        if (!bWorkerCreate.IsBusy)
                        {
                            bWorkerCreate.RunWorkerAsync(info);
                        }

                        vmCreate = new LoadingViewModel();
                        vmCreate.IsBusy = true;
                        vmCreate.Message = "Reading parameters from drive...";
                        radWindowCreate = new LoadingWindow();
                        radWindowCreate.Height = 150;
                        radWindowCreate.Width = 250;
                        radWindowCreate.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        radWindowCreate.Owner = System.Windows.Application.Current.MainWindow;
                        radWindowCreate.Header = "Please wait";  
                        radWindowCreate.ResizeMode = ResizeMode.NoResize;
                        radWindowCreate.CanMove = false;
                        radWindowCreate.setDataContext(vmCreate);
                        radWindowCreate.Closed += (OnClosed);
                        radWindowCreate.ShowDialog();
                    }
                }
            }
        }
        
        /// <summary>
        /// Creates a new motion controller in background
        /// </summary>
        /// <param name="sender">The registered Handler</param>
        /// <param name="e">The event argument</param>
        private void WorkerDoCreate(object sender, DoWorkEventArgs e)
        {
            var xddFile = (string)_regionManager.Regions["MainRegion"].Context;
            MCOnlineInfo info = (MCOnlineInfo)e.Argument;
            // The name comes from the current controller count; with two open controllers, the new
            // one is "Drive2".
            string driveName = "Drive" + _mcManager.OnlineMControllers.Count;

            MotionController mc = _mcManager.createOnlineMC(driveName, info, xddFile);
            
            if (mc != null)
            {
                bool loadProgress = true;
                
                if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutoUploadParameters")))
                {
                    if (loadProgress)
                    {
                        ObservableCollection<MCObjectIOResult> ioresult = mc.loadValuesFromNetwork();
                        ObservableCollection<MCObject> objectResult = mc.getObjectsfromIOResult(ioresult);
                        ObservableCollection<MCObjectErrorInfo> errors = mc.getErrorsfromIOResult(ioresult);
                        
                        // Values read from the network are only kept while the device instance
                        // still exists. Otherwise the result is null, and the completed handler
                        // may rescan.
                        if (mc != null && mc.OnlineInfo != null && mc.OnlineInfo.Device != null &&
                            mc.OnlineInfo.Device.Instance != null)
                        {
                            if (errors.Count > 0)
                            {
                                // This method runs on the worker thread, so the read errors are
                                // shown through the dispatcher.
                                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => mc.printReadErrors(errors)));
                            }

                            mc.setAllControllerNetworkValues(objectResult);
                            mc.initSettingsValues();
                            e.Result = mc;
                        }
                        else
                        {
                            e.Result = null;
                        }
                    }
                    else
                    {
                        e.Result = null;
                    }
                }
                else
                {
                    // Without automatic upload, nothing is read from the drive and all network
                    // values start undefined.
                    mc.setControllerNetworkValuesUndefined();
                    mc.initSettingsValues();
                    e.Result = mc;
                }
            }
            else
            {
                e.Result = null;
            }
        }

        /// <summary>
        /// Handle the create background worker results
        /// </summary>
        /// <param name="sender">The registered Handler</param>
        /// <param name="e">The event argument</param>
        private void WorkerCreateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MotionController mc = e.Error == null ? (MotionController)e.Result : null;
            vmCreate.IsBusy = false;
            vmCreate.OnClose(null);
            if (e.Error != null)
            {
                MCManagerClass.ShowError(e.Error.Message);
            }
            
            if (mc != null)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // The controller is added and the region context cleared before navigating to
                    // the controller view.
                    _mcManager.addOnlineMC(mc);
                    _mcManager.updateDevice(mc.OnlineInfo.Device);
                    _regionManager.Regions["MainRegion"].Context = null;
                }));
                NavigateToMotionControllerView(mc);

                /* Display a message if a Macro is running */
                try
                {
                    // val stays 0 when the object is missing or the confirmed read reports an
                    // error, so no warning is shown then. Any exception during this check is
                    // ignored.
                    uint val = 0;
                    MCObject objectMacro = mc.getObjectByIndex("0x2C0A","0x03");
                    if (objectMacro != null)
                    {
                        MCObjectIOResult result = mc.readMCObjectFromNetworkConfirmed(objectMacro);
                        if (!result.ErrorFound)
                        {
                            val = DataConverter.getNumericValueU8(result.Object.Value);
                        }
                    }

                    // BeginInvoke queues the warning after the navigation that was already
                    // requested.
                    if (val != 0)
                        Application.Current.Dispatcher.BeginInvoke(new Action(
                            () => new UserInteractionWindow(UserWindowType.Warning, "Macro running",
                                "Some macro is running right now!", "", "")
                            { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog()));
                }
                catch { } 
            }
            else
            {
                // The path of the failed creation is cleared, so a later cancelled selection
                // dialog does not hand it to another drive.
                _regionManager.Regions["MainRegion"].Context = null;
                // A failed creation triggers a rescan only when automatic scanning is enabled.
                if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutomaticallyScanDevices")))
                {
                    RefreshInfoCommand.Execute(null);  
                }    
            }
        }
        
        /// <summary>
        /// Gets the command to delete online motion controller
        /// </summary>
        /// <returns></returns>
        public ICommand DeleteControllerCommand { get; private set; }

        /// <summary>
        /// Delete an Online MC
        /// </summary>
        /// <param name="arg">The selected online information item</param>
        public void OnDeleteController (object arg)
        {
            if (arg != null)
            {
                MCOnlineInfo info = (MCOnlineInfo)arg;
                // A rescan runs only when closeController reports success. A null argument is
                // ignored.
                if (_mcManager.closeController(info, MotionControllerType.Online, true))
                {
                    RefreshInfoCommand.Execute(null);
                }
            }
        }
        
        /// <summary>
        /// Gets the command to open the firmware loader
        /// </summary>
        /// <returns></returns>
        public ICommand AdvancedFWLoaderCommand { get; private set; }

        /// <summary>
        /// Opens the Firmware Loader Window for programer mode
        /// </summary>
        /// <param name="arg">The info of the selected drive</param>
        public void OnAdvancedFWLoader(object arg)
        {
            try
            {
                var w = new FirmwareLoaderWindow(_eCANopenBaudRate, false, true);
                w.Header = "Advanced Firmware Loader";
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                w.Owner = Application.Current.MainWindow;
                w.SetMCOnlineInfo((MCOnlineInfo)arg);
                w.EnableAdvancedMode();
                w.ShowDialog();
            }
            catch (Exception exc)
            {
                MCManagerClass.ShowError("Error opening firmware loader: " + Environment.NewLine + exc.Message);
            }
            // The rescan runs whether the window opened or failed, because the drive may have
            // changed state.
            RefreshInfoCommand.Execute(null);          
        }
        
        /// <summary>
        /// Gets the command to open the firmware loader
        /// </summary>
        /// <returns></returns>
        public ICommand UpdateControllerCommand { get; private set; }
        
        /// <summary>
        /// Opens the Firmware Loader Window (serial mode)
        /// </summary>
        /// <param name="onlineInfo">The info of the selected drive</param>
        public void OpenFWLoaderSerial(MCOnlineInfo onlineInfo)
        {
            try
            {
                var w = new FirmwareLoaderWindow(_eCANopenBaudRate, false, false);
                w.Header = "Update Firmware";
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                w.Owner = Application.Current.MainWindow;
                w.SetMCOnlineInfo(onlineInfo);
                w.ShowDialog();
            }
            catch (Exception exc)
            {
                MCManagerClass.ShowError("Error opening firmware loader: " + Environment.NewLine + exc.Message);
            }
            RefreshInfoCommand.Execute(null);
        }
        
        /// <summary>
        /// Opens the Firmware Loader Window (CAN mode)
        /// </summary>
        /// <param name="onlineInfo">The info of the selected drive</param>
        public void OpenFWLoaderCAN(MCOnlineInfo onlineInfo)
        {
            try
            {
                var w = new FirmwareLoaderWindow(_eCANopenBaudRate, true, false);
                w.Header = "Update Firmware";
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                w.Owner = Application.Current.MainWindow;
                w.SetMCOnlineInfo(onlineInfo);
                w.ShowDialog();
            }
            catch (Exception exc)
            {
                MCManagerClass.ShowError("Error opening firmware loader: " + Environment.NewLine + exc.Message);
            }
            RefreshInfoCommand.Execute(null);
        }

        /// <summary>
        /// Updates the firmware of a certain drive by detecting the connection type to that drive
        /// </summary>
        /// <param name="arg"></param>
        public void OnUpdateController(object arg)
        {
            /* Set masks */
            const ushort FLAG_SUPPORT_LEGACY_CAN_BOOT     = 0x0004;
            const ushort FLAG_SUPPORT_SERIAL_BOOTLOADER   = 0x0001;
            const ushort FLAG_SUPPORT_NEW_SERIAL_BOOT     = 0x0002;

            var onlineInfo = (MCOnlineInfo)arg;
            try
            {
                // Drives that report no bootloader value get the serial loader only through the
                // USB controller port or as that named product off CAN. All other drives are
                // refused.
                if (!onlineInfo.NewBootloaderValue.HasValue)
                {
                    if (onlineInfo.COMPort.ToUpperInvariant().Contains("JALLANEX USB CONTROLLER") || 
                        (onlineInfo.ProductNameStr == "RENTERO Driver" && !((MCOnlineInfo)arg).IsCANNode))
                    {
                        OpenFWLoaderSerial(onlineInfo);
                        return;
                    }

                    MCManagerClass.ShowError(@"Update Firmware", @"The firmware can't be updated using this communication.");
                    return;
                }
                
                // The branches are checked in order, so the CAN path wins. For example, a CAN node
                // with value 0x0006 has both the legacy CAN bit and the new serial bit set, and it
                // opens the CAN loader.
                if ((onlineInfo.NewBootloaderValue.Value & FLAG_SUPPORT_LEGACY_CAN_BOOT) != 0 && onlineInfo.NodeType == ENodeTypeManaged.LIVE)
                {
                    OpenFWLoaderCAN(onlineInfo);
                }
                else if ((onlineInfo.NewBootloaderValue.Value & FLAG_SUPPORT_NEW_SERIAL_BOOT) != 0 && 
                    onlineInfo.COMPort.ToUpperInvariant().Contains("JALLANEX USB CONTROLLER"))
                {
                    OpenFWLoaderSerial(onlineInfo);
                }
                else if ((onlineInfo.NewBootloaderValue.Value & FLAG_SUPPORT_NEW_SERIAL_BOOT) != 0 && 
                    (onlineInfo.COMPort.ToUpperInvariant().Contains("SERIAL PORT") || onlineInfo.COMPort.ToUpperInvariant().Contains("SERIAL COMM PORT")))
                {
                    OpenFWLoaderSerial(onlineInfo);
                }
                else if ((onlineInfo.NewBootloaderValue.Value & FLAG_SUPPORT_SERIAL_BOOTLOADER) != 0 && onlineInfo.NodeType == ENodeTypeManaged.NONE)
                {
                    OpenFWLoaderSerial(onlineInfo);
                }
                else
                {
                    MCManagerClass.ShowError(@"Update Firmware", @"The firmware can't be updated using this communication.");
                }
            }
            catch
            {
                MCManagerClass.ShowError(@"Update Firmware", @"The firmware can't be updated using this communication.");
            }
        }

        /// <summary>
        /// Gets the command to update the HW configuration
        /// </summary>
        /// <returns></returns>
        public ICommand UpdateHWConfigCommand { get; private set; }

        /// <summary>
        /// Opens the HW config update window
        /// </summary>
        /// <param name="arg"></param>
        public void OnUpdateHWConfig(object arg)
        {
            try
            {
                var w = new HWConfigWindow();
                w.Header = "Update HW Config";
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                w.Owner = Application.Current.MainWindow;
                w.SetMCOnlineInfo((MCOnlineInfo)arg);
                w.ShowDialog();
            }
            catch (Exception exc)
            {
                MCManagerClass.ShowError("Error opening HW config update window: " + Environment.NewLine + exc.Message);
            }
            RefreshInfoCommand.Execute(null);
        }
        #endregion


        /// <summary>
        /// Gets the command to refresh information
        /// </summary>
        /// <returns></returns>
        public ICommand RefreshInfoCommand { get; private set; }

        /// <summary>
        /// Refresh command handler
        /// </summary>
        /// <param name="arg">The selected online information item</param>
        private void OnRefreshInfo(object arg)
        {
            // The auto-scan setting may have changed since the last refresh, so its binding is
            // refreshed.
            OnPropertyChanged(() => IsAutoScanEnabled);

            // Before the first load, the scan runs behind the splash window; afterwards it runs
            // behind a modal loading window. In both cases the worker starts from the window's
            // start action, and the IsBusy check stops a second concurrent scan.
            if (_loadedForFirstTime)
            {
                vmRefresh = new LoadingViewModel();
                vmRefresh.IsBusy = true;
                vmRefresh.Message = "Searching for drives in the computer...";
                radWindowRefresh = new LoadingWindow();
                radWindowRefresh.Height = 150;
                radWindowRefresh.Width = 250;
                radWindowRefresh.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                radWindowRefresh.Owner = System.Windows.Application.Current.MainWindow;
                radWindowRefresh.Header = "Please wait";
                radWindowRefresh.ResizeMode = ResizeMode.NoResize;
                radWindowRefresh.CanMove = true;
                radWindowRefresh.setDataContext(vmRefresh);
                
                // Start the refresh act
                radWindowRefresh.SetStartAction(() =>
                {
                    // Start thread handling of COM ports refresh
                    if (!bWorkerRefresh.IsBusy)
                    {
                        bWorkerRefresh.RunWorkerAsync();
                    }
                });
                // ShowDialog blocks until WorkerRefreshCompleted closes the window through
                // vmRefresh.
                radWindowRefresh.ShowDialog();
            }
            else
            {
                splashWindow = new SplashWindow();
                splashWindow.Closed += splashWindow_Closed;

                // Start the refresh act
                splashWindow.SetStartAction(() =>
                {
                    // Start thread handling of COM ports refresh
                    if (!bWorkerRefresh.IsBusy)
                    {
                        bWorkerRefresh.RunWorkerAsync();
                    }
                });
                splashWindow.Show();
            }

        }

        /// <summary>
        /// Magane the refresh processes handled on a background thread
        /// </summary>
        /// <param name="sender">The registered Handler</param>
        /// <param name="e">The event argument</param>
        private void WorkerDoRefresh(object sender, DoWorkEventArgs e)
        {
            if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("EnableComSelection")))
            {

                // Until a port has ever been selected, the port list is built and the first port
                // chosen directly on this thread, before the scan. This lets the scan use a port.
                if (_LastSelectedCOMPort == null)
                {
                    UpdateCOMPortsWorkerDoWork(null, null);
                    UpdateCOMPortsWorkerWorkCompleted(null, null);
                }

                // Without a selected port, an empty port name is passed to the scan.
                string comPort = "";
                if (SelectedCOMPort != null)
                {
                    comPort = SelectedCOMPort;
                }

                // Rescan 
                OnlineControllersInfo = _mcManager.GetOnlineControllersInfo(CANopenBaudRate, comPort);
            }
            else
            {
                // Rescan 
                OnlineControllersInfo = _mcManager.GetOnlineControllersInfo(CANopenBaudRate, null);
            }

            // Collects the list positions of open controllers whose serial number no longer
            // appears in the fresh scan. These controllers are then removed, so the list only
            // keeps drives that are still detected.
            List<int> positions = new List<int>();
            int i = 0;
            foreach (MotionController mc in MCManagerClass.Instance.OnlineMControllers)
            {
                bool flag = false;
                foreach (MCOnlineInfo newOnlineInfo in OnlineControllersInfo)
                {
                    if (mc.OnlineInfo.SerialNumber == newOnlineInfo.SerialNumber)
                    {
                        flag = true;
                    }
                }

                if (!flag)
                {
                    positions.Add(i);
                }

                i++;
            }

            // The indices in positions are ascending, so removal runs from the last to the first.
            // Removing index 1 before index 3 would shift the later entry to index 2 and remove
            // the wrong controller. Invoke is synchronous, so the lambda reads j before the loop
            // changes it.
            for (int j = positions.Count - 1; j >= 0; j--)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => MCManagerClass.Instance.OnlineMControllers.RemoveAt(positions[j])));
            }
        }
        
        /// <summary>
        /// Handle the refresh background worker results
        /// </summary>
        /// <param name="sender">The registered Handler</param>
        /// <param name="e">The event argument</param>
        private void WorkerRefreshCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Close the splash window only after the refresh method has been completed
            if (splashWindow != null)
            {
                // A non-null splash window means this was the startup scan. Closing it runs
                // splashWindow_Closed, which clears the field, so later refreshes close the
                // loading window instead.
                splashWindow.CloseSplashWindow();
            }
            // If the startup window hasn't been displayed, close the loading popup window
            else
            {
                if (vmRefresh != null)
                {
                    vmRefresh.IsBusy = false;
                    vmRefresh.OnClose(null);
                }
                if (System.Windows.Application.Current != null && Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Activate();
                }
            }

            // Firmware version lookups are started for every detected drive except virtual ones.
            for (int itr = 0; itr < OnlineControllersInfo.Count; itr++)
            {
                if (OnlineControllersInfo[itr].ProductName != "Virtual Drive")
                {
                    MCOnlineInfo info = OnlineControllersInfo[itr];

                    DriveInformationDatabase.Instance.getLastFirmwareVersionAsync(info);
                }
            }
        }

        /// <summary>
        /// Getting Started startup window closed method.
        /// Displays the main window, and then shows the slides. This will guarantee that the slides
        /// are displayed on top of the main window (modal with the main window), but the main window
        /// is already maximized behind.
        /// 
        /// Called from refresh window.
        /// </summary>
        /// <param name="sender">The registered handler</param>
        /// <param name="e">The event argument</param>
        private void splashWindow_Closed(object sender, EventArgs e)
        {
            // Cleared so that later refreshes use the loading-window branch in
            // WorkerRefreshCompleted.
            splashWindow = null;
            MCManagerClass.Instance.MainWindow.Visibility = Visibility.Visible;

            // The getting started slides are only displayed if the app has been opened normally
            // and if the option is activated. Else, maintain the main window hidden.
            if (_firstTimeSlides)
            {
                // Static and reset here, so the slides are offered at most once per process even
                // though the view model is recreated.
                _firstTimeSlides = false;
                if (Convert.ToBoolean(ConfigurationManager.Instance.GetValue("ShowGettingStartSlides")))
                {
                    IntroductionSlidesWindow introductionWindow = new IntroductionSlidesWindow();

                    introductionWindow.Height = 680;
                    introductionWindow.Width = 1024;
                    introductionWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    // Owned by the main window, so the slides stay modal on top of the already
                    // visible main window.
                    introductionWindow.Owner = Window.GetWindow(Application.Current.MainWindow);
                    introductionWindow.ResizeMode = ResizeMode.NoResize;
                    introductionWindow.ShowDialog();
                }
            }
        }
        #region Helpers

        /// <summary>
        /// Navigate to the specified motion controller.
        /// </summary>
        /// <param name="motionController">The motion controller</param>
        private void NavigateToMotionControllerView(MotionController motionController)
        {
            // The controller's navigation type and id are kept, but the page is always the online
            // controller view. The tree path uses the controller name, for example
            // "Drives/Drive0".
            NavigationInfo info = new NavigationInfo() { type = motionController.NavInfo.type, object_id = motionController.NavInfo.object_id, page_url = "OnlineMCView" };
            Tree.Instance.RequestNavigate(info);
            Tree.Instance.SelectNode("Drives/" + motionController.Name);
        }

        /// <summary>
        /// Method called when the popup window that shows up during creation operation closes
        /// </summary>
        /// <param name="sender">The registered handler</param>
        /// <param name="e">The event argument</param>
        private void OnClosed(object sender, WindowClosedEventArgs e)
        {
        }

        /// <summary>
        /// Checks that a file name, combined with a folder, resolves to a location inside that folder.
        /// </summary>
        /// <param name="folder">The base folder</param>
        /// <param name="fileName">The file name relative to the folder</param>
        private static bool IsInsideFolder(string folder, string fileName)
        {
            try
            {
                // The base path always ends in one separator, so only true children match. For
                // example, "C:\app\xdd2\a.xdd" does not start with "C:\app\xdd\", and "..\a.xdd"
                // resolves to "C:\app\a.xdd", which is rejected.
                string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // Path.Combine returns fileName alone when it is rooted, so an absolute name is
                // checked as it stands. An empty name resolves to the folder itself, which lacks
                // the trailing separator and returns false.
                string fullPath = Path.GetFullPath(Path.Combine(folder, fileName));
                // The comparison ignores case because Windows paths are not case-sensitive.
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Null arguments, invalid path characters and too-long paths all make GetFullPath
                // throw. Each of these counts as outside the folder.
                return false;
            }
        }
        #endregion

        private void UpdateCOMPortsWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            UpdateCOMPortList();
        }
 

        private void UpdateCOMPortsWorkerWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // You should select a port at the start of the program if no port has been selected
            if ((MCManagerClass.Instance.SelectedCOMPort == null) && (COMPortsList.Count > 0))
            {
                SelectedCOMPort = COMPortsList[0];
            }
        }


        /// <summary>
        /// Background thread work item for updating the list of detected COM ports in the system.
        /// </summary>
        public void UpdateCOMPortList()
        {
            try
            {
                List<string> ports = MCManagerClass.Instance.GetCOMPorts();

                // The bound collection is changed on the dispatcher thread, because this method
                // runs on a background worker.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // Search for elements in the ObservableCollection that are no longer in the updated ports collection
                    foreach (string s in COMPortsList.ToList())
                    {
                        if (!ports.Contains(s))
                        {
                            COMPortsList.Remove(s);
                        }
                    }

                    // Search for new elements in the ObservableCollection
                    foreach (string port in ports)
                    {
                        if (!COMPortsList.Contains(port))
                        {
                            COMPortsList.Add(port);
                        }
                    }
                    OnPropertyChanged("COMPortsList");
                }));
            }
            catch
            {
                // Potentially throws an exception if some port was deleted during the GetComNames execution.
                // This exception is ignored, as it may not lead to any problems.
            }
        }
    }
}
