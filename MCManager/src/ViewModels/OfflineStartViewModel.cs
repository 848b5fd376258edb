/*
 * Serves the offline start page: constructing it selects the "Offline Drives" tree node and resets
 * the shared manager's current drive info, and its two commands each register a new offline motion
 * controller. The XDD command shows a selection dialog and reads the chosen path back from the
 * MainRegion context. The XDC command uses a standard file dialog and splits the chosen path into
 * folder and file name. Both add the controller to the shared manager's offline list, then
 * navigate MainRegion to OfflineMCView with the controller's name as ID and Type set to Offline.
 */
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    public class OfflineStartViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        /// <summary>
        /// Shared singleton that holds the offline controller list and the current drive info used
        /// by both commands.
        /// </summary>
        MCManagerClass _mcManager;

        private readonly IRegionManager _regionManager;
        private Tree _tree;

        public OfflineStartViewModel(IRegionManager regionManager)
        {
            _mcManager = MCManagerClass.Instance;
            if (regionManager == null)
            {
                throw new ArgumentNullException("regionManager");
            }
            _regionManager = regionManager;
            _tree = Tree.Instance;
            _tree.SelectNode("Offline Drives");

            CreateMCFromXDDCommand = new DelegateCommand<object>(OnCreateMCFromXDD, CanCreateMCFromXDD);
            CreateMCFromXDCCommand = new DelegateCommand<object>(OnCreateMCFromXDC, CanCreateMCFromXDC);
            // Runs on every construction, so the singleton's current drive shows a placeholder
            // name and Unknown state whenever this page is created.
            _mcManager.CurrentDriveInfo.Name = "N/A";
            _mcManager.CurrentDriveInfo.CurrentState = StateMachine.Unknown;
        }

        /// <summary>
        /// Header image
        /// </summary>
        public string HeaderImage
        {
            get { return "../Resources/offline_big.png"; }
        }


        /// <summary>
        /// New MC icon
        /// </summary>
        public String NewMCIcon
        {
            get { return (String)ResourceNames.ImageConverter.Convert(null, null, "drive_48.png", null); }
        }
        
        /// <summary>
        /// Load File icon
        /// </summary>
        public String LoadFileIcon
        {
            get { return (String)ResourceNames.ImageConverter.Convert(null, null, "load_config_24.png", null); }
        }

        #region Region Navigation


        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
        /// <summary>
        /// Returning false makes Prism drop this view when it is navigated away from, so returning
        /// to the page builds a new instance and reruns the constructor's resets.
        /// </summary>
        public bool KeepAlive
        {
            get { return false; }
        }

        #endregion

        #region Add MotionController from XDD

        /// <summary>
        /// Gets the command to add a new 'offline' MC from XDD file
        /// </summary>
        public ICommand CreateMCFromXDDCommand { get; private set; }

        public void OnCreateMCFromXDD(object arg)
        {
            SelectXddView dlg = new SelectXddView()
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                HideMaximizeButton = true,
                HideMinimizeButton = true
            };
            dlg.Height = 410;
            dlg.Width = 340;
            dlg.MaxWidth = 360;
            dlg.ShowDialog();
            
            // The dialog returns its chosen path through the region's Context, not a return value;
            // clearing it right after keeps a later call from reading the same path again. If
            // nothing was stored, File.Exists gets null and returns false, so no controller is
            // added.
            string xdd_filename = (string)_regionManager.Regions["MainRegion"].Context;
            _regionManager.Regions["MainRegion"].Context = null;
            if (File.Exists(xdd_filename))
            {
                string name = this.addOfflineMCFromXDD(xdd_filename);
                UriQuery query = new UriQuery();
                query.Add("ID", name);
                query.Add("Type", MotionControllerType.Offline.ToString());
                // The ID sent is the name the created controller reports, which OfflineMCView uses
                // to find it.
                _regionManager.RequestNavigate("MainRegion", new Uri("OfflineMCView" + query.ToString(), UriKind.Relative));
            }
        }

        public bool CanCreateMCFromXDD(object arg)
        {
            return true;
        }
        #endregion

        #region Add MotionController from XDC

        /// <summary>
        /// Gets the command to add a new 'offline' MC from XDC file
        /// </summary>
        public ICommand CreateMCFromXDCCommand { get; private set; }

        public void OnCreateMCFromXDC(object arg)
        {
            OpenFileDialog op = new OpenFileDialog();
            op.DefaultExt = ".xdc";
            op.Filter = "Xml Device Configuration (.xdc)|*.xdc";
            if (op.ShowDialog() != true)
                return;
            string file_path = "";
            string file_name = "";
            // Example: "C:\cfg\drive.xdc" gives tokens "C:", "cfg", "drive.xdc"; the loop rebuilds
            // "C:\cfg\" with a trailing backslash and stops with i at the last token, so file_name
            // is "drive.xdc".
            var tokens = op.FileName.Split('\\');
            int i;
            for (i = 0; i < tokens.Length-1; i++)
            {
                file_path += tokens[i] + "\\";
            }
            file_name = tokens[i];

            string name = this.addOfflineMCFromXDC(file_path, file_name);
            UriQuery query = new UriQuery();
            query.Add("ID", name);
            query.Add("Type", MotionControllerType.Offline.ToString());
            _regionManager.RequestNavigate("MainRegion", new Uri("OfflineMCView" + query.ToString(), UriKind.Relative));
        }

        public bool CanCreateMCFromXDC(object arg)
        {
            return true;
        }

        #endregion

        #region MotionController function parts

        /// <summary>
        /// Numbers names by the current offline count: with two offline controllers already
        /// present, the new one is named "Offline Drive2".
        /// </summary>
        private string addOfflineMCFromXDD(string xdd_filename)
        {
            // All offline nodes get a name beginning with Offline Drive
            string name = "Offline Drive" + _mcManager.OfflineMControllers.Count.ToString();
            MotionController mc = _mcManager.createOfflineMCFromXDD(name, xdd_filename);
            _mcManager.addOfflineMC(mc);
            return mc.Name;
        }

        private string addOfflineMCFromXDC(string xdc_path, string xdc_filename)
        {
            // Strips only the last extension for the name: "my.drive.xdc" becomes "my.drive".
            int index_xdc = xdc_filename.LastIndexOf('.');
            string name = xdc_filename.Substring(0, index_xdc);
            MotionController mc = _mcManager.createOfflineMCFromXDC(name, xdc_path, xdc_filename);
            _mcManager.addOfflineMC(mc);

            return mc.Name;
        }

        #endregion

    }
}
