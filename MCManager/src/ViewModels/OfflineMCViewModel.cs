/*
 * Backs the view of one offline motion controller, chosen by name when the view is navigated to.
 * It offers commands to load or save its register values as .xdc files, copy them to an online
 * controller, and delete it. OnNavigatedTo fills _myMC through LoadMotionController, and every
 * property and command afterwards reads that field, so navigation must come first. Loading a file
 * can span OnLoadFile and OnClosed, which share the chosen folder and file name through two fields
 * whenever a confirmation dialog is needed. MapToOnlineView returns its choice through the
 * MainRegion Context rather than a return value.
 */
using System;
using Microsoft.Win32;
using CommonServiceLocator;
using MCManager.Views;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;

using MCManager.Models;

using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    public class OfflineMCViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        #region constructors

        /// <summary>
        /// Resolves the shared region manager and takes the singleton manager and toolbar; _myMC
        /// stays null until OnNavigatedTo runs.
        /// </summary>
        public OfflineMCViewModel()
        {
            // Get a reference to the global Region Manager
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

            _mcManager = MCManagerClass.Instance;
            _toolbar = Toolbar.Instance;
            
            // Initialize action commands
            LoadFileCommand = new DelegateCommand<object>(this.OnLoadFile, this.CanLoadFile);
            SaveFileCommand = new DelegateCommand<object>(this.OnSaveFile, this.CanSaveFile);
            MapToOnlineCommand = new DelegateCommand<object>(this.OnMapToOnline);
            DeleteControllerCommand = new DelegateCommand<object>(this.OnDeleteController,this.CanDeleteController);

        }

        #endregion //constructors

        #region public properties

        public String Name
        {
            get
            {
                return _myMC.Name;
            }

            // Renames the controller and mirrors the new name into CurrentDriveInfo so both stay
            // equal, then notifies the bound name box.
            set
            {
                _myMC.Name = value;
                _mcManager.CurrentDriveInfo.Name = value; 
                OnPropertyChanged("Name");
            }
        }

        public bool Map2OnlineEnabled
        {
            get
            {
                // True once at least one online controller exists, which is what the map-to-online
                // action needs.
                return (_mcManager.OnlineMControllers.Count > 0);
            }
        }

        public string HeaderImage
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "drive_48.png", null); }
        }

        public string LoadFileIcon
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "load_config_24.png", null); }
        }

        public string SaveFileIcon
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "save_config_24.png", null); }
        }

        public string Map2OnlineIcon
        {
            get
            {
                return "../Resources/map.png";
            }
        }

        public string DeleteDriveIcon
        {
            get
            {
                return "../Resources/controller_remove.png";
            }
        }

        #endregion

        #region INavigationAware Interface Methods

        /// <summary>
        /// Prism asks this to decide whether this existing instance can serve a navigation request;
        /// it matches only when the ID parameter equals the loaded controller's name,
        /// case-sensitively.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            string name = navigationContext.Parameters["ID"];
            return _myMC.Name.Equals(name);

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext.Parameters["ID"] != null)
            {
                //Transform parameters into correct types                
                String id_name = navigationContext.Parameters["ID"];

                // This view handles offline controllers only, so an Online type is rejected before
                // anything is loaded.
                if (navigationContext.Parameters["Type"].Equals("Online"))
                    throw new Exception("MCManagerOfflineMCViewModel. Error in controller type received.");


                // The type is fixed to Offline here, so the check inside LoadMotionController
                // always passes on this path.
                MotionControllerType type = MotionControllerType.Offline;

                    //LoadMotionController
                    LoadMotionController(id_name, type);

                    // Keeps CurrentDriveInfo naming the drive now shown.
                    _mcManager.CurrentDriveInfo.Name = id_name;
      
                    // The name box was bound before the drive was loaded.
                    OnPropertyChanged("Name");
            }            
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning false through IRegionMemberLifetime makes Prism remove this view from its
        /// region once navigated away, so each navigation to a controller builds a fresh instance.
        /// </summary>
        public bool KeepAlive
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Load File CMD

        public ICommand LoadFileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Asks for an .xdc file, then loads it into _myMC. When every value is already
        /// synchronized the file is loaded at once; otherwise local changes would be lost, so a
        /// confirmation dialog is shown and OnClosed does the load.
        /// </summary>
        public void OnLoadFile(object arg)
        {
            #region OpenFileBlock
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = ".xdc"; // Default file extension
            dialog.Filter = "Xml Device Configuration (.xdc)|*.xdc"; // Filter files by extension

            bool? result = dialog.ShowDialog();
            // Cleared before the result is checked so no name from an earlier run survives; a
            // cancelled dialog returns with both empty.
            tmp_xdc_path = "";
            tmp_xdc_filename = "";

            if (result == true)
            {
                // Process open file dialog box results
                String[] splits = dialog.FileName.Split('\\');

                // Rebuilds the folder, with a trailing backslash, from every segment but the last,
                // which is the file name. For C:\cfg\a.xdc the segments are C:, cfg and a.xdc,
                // giving path C:\cfg\ and name a.xdc.
                for (int i = 0; i < splits.Length - 1; i++)
                {
                    tmp_xdc_path += (splits[i] + "\\");
                }

                tmp_xdc_filename = splits[splits.Length - 1];
            }
            else
            {
                return;
            }
            #endregion

            if (_myMC.haveAllValuesSynchronized())
            {
                this._myMC.loadValuesFromXDC(tmp_xdc_path, tmp_xdc_filename);
                return;
            }


            UserInteractionWindow window = new UserInteractionWindow(UserWindowType.Confirm, 
                                                                     "Load from file",
                                                                     "Actual local configuration will be lost.\nContinue anyway?",
                                                                     "","")
                                                                    {
                                                                        Owner = Application.Current.MainWindow,
                                                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                                    };

            // The handler is attached before ShowDialog, which blocks until the window closes, so
            // OnClosed runs within this call.
            window.Closed += OnClosed;
            window.ShowDialog();
            
        }

        public bool CanLoadFile(object arg)
        {
            return true;
        }

        /// <summary>
        /// Reads the fields set by OnLoadFile and loads only when the user confirmed.
        /// </summary>
        private void OnClosed(object sender, WindowClosedEventArgs e)
        {
            if (e.DialogResult == true)
            {
                this._myMC.loadValuesFromXDC(tmp_xdc_path, tmp_xdc_filename);
            }
        }
        #endregion LoadFile

        #region Save File CMD
        public ICommand SaveFileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Suggests the controller's name as the file name, splits the chosen path the same way
        /// OnLoadFile does, and saves without asking; cancelling leaves the controller untouched.
        /// </summary>
        public void OnSaveFile(object arg)
        {


            String path_to_file = "";
            String filename = "";

            // Configure save file dialog box
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = this._myMC.Name; // Default file name
            dialog.DefaultExt = ".xdc"; // Default file extension
            dialog.Filter = "Xml Device Configuration (.xdc)|*.xdc"; // Filter files by extension

            

            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                // Process save file dialog box results
                String[] splits = dialog.FileName.Split('\\');

                for (int i = 0; i < splits.Length - 1; i++)
                {
                    path_to_file += (splits[i] + "\\");
                }

                filename = splits[splits.Length - 1];
            }
            else
            {
                return;
            }
            

            // Save document

            this._myMC.saveValuesToXDC(path_to_file, filename);
        }


        public bool CanSaveFile(object arg)
        {
            return true;
        }

        #endregion Save File

        #region Map to online drive CMD

        public ICommand MapToOnlineCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// MapToOnlineView hands back the chosen online controller through the MainRegion Context,
        /// with "" meaning none. Only a MotionController in the Context has this controller's
        /// register list copied onto it.
        /// </summary>
        public void OnMapToOnline(object arg)
        {

            MapToOnlineView window = new MapToOnlineView()
            {
                Header = "Map to online drive",
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                HideMaximizeButton = true,
                HideMinimizeButton = true,
                Height = 310,
                Width = 340,
                MaxWidth = 360,
            };


            // ShowDialog blocks until the mapping window closes, so the Context is read only after
            // the user has chosen.
            window.ShowDialog();

            if (_regionManager.Regions["MainRegion"].Context is MotionController)
            {
                MotionController selected_online = (MotionController)_regionManager.Regions["MainRegion"].Context;
                // Reset so a later call does not map again to the same controller without a new
                // choice.
                _regionManager.Regions["MainRegion"].Context = "";

                try
                {
                    selected_online.setControllerApplicationValues(this._myMC.RegisterList);
                }
                catch (Exception ex)
                {
                    // A failure while copying the register list is shown to the user and not
                    // rethrown.
                    MCManagerClass.ShowError(ex.Message);
                }
            }
        }

        #endregion
        #region Delete controller CMD
        public ICommand DeleteControllerCommand
        {
            get;
            private set;
        }

        public void OnDeleteController(object arg)
        {
            // Returns to the start view only when removal reports success; otherwise this view
            // stays on the controller.
            bool removed = _mcManager.removeController(_myMC, MotionControllerType.Offline, true, false);

            if (removed == true)
            {
                _regionManager.Regions["MainRegion"].RequestNavigate("OfflineStartView");
            }
        }

        public bool CanDeleteController(object arg)
        {
            return true;
        }
        #endregion

        #region private members
        /// <summary>
        /// Only Offline is accepted and any other type throws; the controller is looked up by name
        /// in the manager.
        /// </summary>
        private void LoadMotionController(String name, MotionControllerType type)
        {
            if (type == MotionControllerType.Offline)
            {
                _myMC = _mcManager.getOfflineMCByName(name);
            }
            else
            {
                throw new Exception("MCManagerOfflineMCViewModel. Error in controller type received.");
            }
        }

        private readonly IRegionManager _regionManager;
        private MCManagerClass _mcManager;
        private MotionController _myMC;
        private Toolbar _toolbar;
        /// <summary>
        /// Folder and file name chosen in OnLoadFile, kept for OnClosed.
        /// </summary>
        private String tmp_xdc_path;
        private String tmp_xdc_filename;

        #endregion// private members


    }
}
