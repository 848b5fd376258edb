using System;
using MCComposer.Models;
using MCManager.Models;
using Microsoft.Practices.Prism.Regions;
using Telerik.Windows.Controls;

namespace MCComposer.ViewModels
{
    /// <summary>
    /// The drive's "Program Memory" page: the macros of the drive's composer file (number, blocks,
    /// words used) and the file's memory totals, counted again on each navigation to the page.
    /// </summary>
    public class DriveMacrosViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        private MotionController _myMC;
        private ComposerFile _file;

        public ComposerFile File { get { return _file; } }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// "ID" names the drive, as for every page of the tree; its file is the one its composer
        /// window works on.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext.Parameters["ID"] != null)
            {
                string name = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = name;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(name);
                _file = ComposerFileManager.Instance.GetDriveFile(_myMC.Name);

                try
                {
                    foreach (ComposerMacro macro in _file.Macros)
                        macro.UpdateMemoryUsage();
                    _file.RecalcMemoryUsage();
                }
                catch (Exception ex)
                {
                    MCManagerClass.ShowError(ex.Message);
                }
                OnPropertyChanged("File");
            }
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        // The page is discarded from the region when navigated away from.
        public bool KeepAlive
        {
            get { return false; }
        }
    }
}
