/*
 * Backs a window that lists the manager's online controllers and lets the user pick one to map to.
 * The result goes back through the Context of the region named MainRegion: the chosen
 * MotionController on mapping, or an empty string on cancel, and the window is then closed. Errors
 * in either command are shown in an error box and do not propagate.
 */
namespace MCManager.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using MCManager.Models;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using CommonServiceLocator;
    using Telerik.Windows.Controls;

    public class MapToOnlineViewModel : ViewModelBase
    {
        private readonly IRegionManager _regionManager;
        private MCManagerClass _mcManager;
        private RadWindow _window;

        public MapToOnlineViewModel()
        {
            this._regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            this._mcManager = MCManagerClass.Instance;
            this.CancelCommand = new DelegateCommand<object>(this.OnCancel);
            this.Map2DriveCommand = new DelegateCommand<object>(this.OnMap2Drive);
        }

        public RadWindow Window { get { return _window; } set { _window = value; OnPropertyChanged("Window"); } }

        /// <summary>
        /// Returns the manager's own collection, so changes to the online list appear here without
        /// copying.
        /// </summary>
        public ObservableCollection<ITreeItem> OnlineControllersList { get { return _mcManager.OnlineMControllers; } }

        #region CancelCommand

        public ICommand CancelCommand { get; private set; }

        public void OnCancel(object arg)
        {
            try
            {
                // An empty string marks a cancelled choice in the region context.
                _regionManager.Regions["MainRegion"].Context = "";
                this.Window.Close();
            }
            catch (Exception e) { MCManagerClass.ShowError("Error", e.Message); }
        }

        #endregion

        #region Map2DriveCommand

        public ICommand Map2DriveCommand { get; private set; }

        public void OnMap2Drive(object arg)
        {
            try
            {
                // The command parameter must be the list of selected items; any other type makes
                // the cast throw, and the catch reports it.
                IList<object> selectedToMap = (IList<object>)arg;

                if (selectedToMap.Count == 0)
                {
                    // With nothing selected the window stays open so the user can choose again.
                    MCManagerClass.ShowWarning("Warning", "No Controller selected");    
                }
                else
                {
                    // Only the first selected item is used; it must be a MotionController,
                    // otherwise the cast throws into the catch and the window stays open.
                    _regionManager.Regions["MainRegion"].Context = (MotionController)selectedToMap.ElementAt(0);
                    this.Window.Close();
                }
            }
            catch (Exception e) { MCManagerClass.ShowError("Error", e.Message); }
        }

        #endregion
    }
}
