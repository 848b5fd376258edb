using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using MCManager.Models;
using Microsoft.Win32;
using Telerik.Windows.Controls;
using ResourceNames = MCManager.ResourceNames;
using MCManager.Views;
using System.Windows;

namespace MCManager.ViewModels
{
    /// <summary>
    /// View model for the start view.
    /// </summary>
    public class StartViewModel : ViewModelBase, IRegionMemberLifetime
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="regionManager">IRegion Manager object  <see cref="IRegionManager"/></param>
        public StartViewModel(IRegionManager regionManager)
        {
            // Fails at construction so navigation never runs without a region manager.
            if (regionManager == null)
            {
                throw new ArgumentNullException("regionManager");
            }
            _regionManager = regionManager;

            // Create commands
            OfflineStartCommand = new DelegateCommand<object>(OnOfflineStart);
            OnlineStartCommand = new DelegateCommand<object>(OnOnlineStart);
        }

        public string Version
        {
            get { return CommonValues.sCSoftwareVersion;  }
        }

        public string OfflineIcon
        {
            get { return ("../Resources/offline_button.png"); }
        }

        public string OnlineIcon
        {
            get { return (string)ResourceNames.ImageConverter.Convert(null, null, "online_drive_24.png", null); }
        }

        public Visibility WorkOfflinePanelVisibility
        {
            get
            {
                // A direct unboxing cast: a missing setting throws NullReferenceException and a
                // non-bool value throws InvalidCastException.
                if ((bool)ConfigParametersManager.Instance.GetValue("offline_mode_active"))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        #region IRegionMemberLifetime
        /// <summary>Defines whether a view is destroyed when a user navigates to another view.</summary>
        public bool KeepAlive
        {
            // With false, Prism removes the view when the user navigates away. Each visit builds a
            // new instance, which re-reads the version and the offline setting.
            get { return false; }
        }
        #endregion

        public ICommand OfflineStartCommand { get; private set; }

        /// <summary>
        /// Method to switch to offline start.
        /// </summary>
        /// <param name="arg">Generic parameter</param>
        public void OnOfflineStart(object arg)
        {
            // The target must be registered under this exact view name. The indexer throws if
            // "MainRegion" does not exist.
            _regionManager.Regions["MainRegion"].RequestNavigate("OfflineStartView");
        }

        public ICommand OnlineStartCommand { get; private set; }

        /// <summary>
        /// Method to switch to online start.
        /// </summary>
        /// <param name="arg">Generic parameter</param>
        public void OnOnlineStart(object arg)
        {
            _regionManager.Regions["MainRegion"].RequestNavigate("OnlineStartView");
        }

        /// <summary>
        /// Variable to access the RegionManager.
        /// </summary>
        private readonly IRegionManager _regionManager;
    }
}
