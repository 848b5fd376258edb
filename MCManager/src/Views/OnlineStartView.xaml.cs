/*
 * Code-behind for the online start view. It builds its own view model, makes it the DataContext,
 * and waits until the control has loaded before calling Load. Each button handler reads an
 * MCOnlineInfo from the sender's Tag, passes it to the matching view model command, and marks the
 * event handled. Other handlers turn on automatic scanning in the configuration and then refresh,
 * rescan on demand, or rebuild the COM port list when the combo box drop-down opens.
 */
using MCManager.Models;
using MCManager.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for OnlineStartView.xaml
    /// </summary>
    public partial class OnlineStartView : UserControl
    {
        /// <summary>
        /// This view creates the view model itself rather than having it injected, and the handlers
        /// use this field instead of reading DataContext.
        /// </summary>
        private OnlineStartViewModel vm;

        public OnlineStartView()
        {
            InitializeComponent();
            vm = new OnlineStartViewModel();
            this.DataContext = vm;
            // Load waits for Loaded, not the constructor. WPF can raise Loaded again each time the
            // control re-enters the visual tree, so Load may run more than once.
            this.Loaded += OnlineStartView_Loaded;
        }

        private void OnlineStartView_Loaded(object sender, RoutedEventArgs e)
        {
            vm.Load();           
        }

        private void AddMCButton_Click(object sender, RoutedEventArgs e)
        {
            // The cast throws if Tag holds any other type. A null Tag passes null through to the
            // command.
            MCOnlineInfo info = (MCOnlineInfo)((Telerik.Windows.Controls.RadButton)sender).Tag;
            vm.CreateMCCommand.Execute(info);
            // Marking the routed Click as handled stops it from bubbling to parent elements.
            e.Handled = true;
        }

        private void RemoveMCButton_Click(object sender, RoutedEventArgs e)
        {
            MCOnlineInfo info = (MCOnlineInfo)((Telerik.Windows.Controls.RadButton)sender).Tag;
            vm.DeleteControllerCommand.Execute(info);
            e.Handled = true;
        }

        private void UpdateMCButton_Click(object sender, RoutedEventArgs e)
        {
            MCOnlineInfo info = (MCOnlineInfo)((Telerik.Windows.Controls.RadButton)sender).Tag;
            vm.UpdateControllerCommand.Execute(info);
            e.Handled = true;
        }

        private void UpdateHWConfigButton_Click(object sender, RoutedEventArgs e)
        {
            MCOnlineInfo info = (MCOnlineInfo)((Telerik.Windows.Controls.RadButton)sender).Tag;
            vm.UpdateHWConfigCommand.Execute(info);
            e.Handled = true;
        }

        private void EnableAutoScanButton_Click(object sender, RoutedEventArgs e)
        {
            // Update Configuration
            ConfigurationManager.Instance.SetValue("AutomaticallyScanDevices", true);
            // The setting is first set, then written to storage, and only after that is the device
            // info refreshed.
            ConfigurationManager.Instance.SaveConfiguration();
            vm.RefreshInfoCommand.Execute(null);
        }

        private void AdvancedFWLoaderButton_Click(object sender, RoutedEventArgs e)
        {
            // Here the sender is a TextBlock, not a RadButton, so this cast has to match the
            // element type that raises the event.
            MCOnlineInfo info = (MCOnlineInfo)((TextBlock)sender).Tag;
            vm.AdvancedFWLoaderCommand.Execute(info);
            e.Handled = true;
        }

        /// <summary>
        /// Unlike the button handlers, this handler leaves the event unhandled, so it keeps
        /// bubbling.
        /// </summary>
        private void ScanAgain_Click(object sender, MouseButtonEventArgs e)
        {
            vm.RefreshInfoCommand.Execute(null);
        }

        private void RadComboBox_DropDownOpened(object sender, System.EventArgs e)
        {
            // The port list is rebuilt every time the drop-down opens, so ports attached since the
            // last opening show up.
            vm.UpdateCOMPortList();
        }
    }
}
