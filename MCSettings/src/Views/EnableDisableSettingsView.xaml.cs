using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using MCManager;
using MCManager.Models;
using MCSettings.ViewModels;


namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for EnableDisableSettingsView.xaml
    /// </summary>
    public partial class EnableDisableSettingsView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// View model is created here and owned by the view; this view has no numeric Enter
        /// handling.
        /// </summary>
        private EnableDisableSettingsViewModel _vm;


        /// <summary>
        /// Define control behavior.
        /// </summary>
        public EnableDisableSettingsView()
        {
            InitializeComponent();

            _vm = new EnableDisableSettingsViewModel();
            DataContext = _vm;
        }

        /// <summary>
        /// Event handler for help link.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the enable and disable documentation with the shell's default handler.
            Process.Start(DocumentationLinks.sCEnableDisable);
        }

        /// <summary>
        /// Event handler for clicking IO configuration block.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Configure_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Jumps to I/O configuration, where the enable and disable signals are assigned.
            _vm.IONavigationCommand.Execute(null);
        }




    }


}
