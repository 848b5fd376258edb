/*
 * Backs the system protections page: it creates its view model as data context, opens the help
 * link, runs the motor navigation command, and commits numeric input when Return is pressed.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

using Telerik.Windows.Controls;

using MCSettings.ViewModels;
using MCManager;
using MCManager.Models;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for SystemProtectionsSettingsView.xaml
    /// </summary>
    public partial class SystemProtectionsSettingsView : UserControl
    {
        private SystemProtectionsSettingsViewModel _vm;

        public SystemProtectionsSettingsView()
        {
            this.InitializeComponent();

            _vm = new SystemProtectionsSettingsViewModel();
            this.DataContext = _vm;
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCSystemProtections);
        }

        /// <summary>
        /// This is a handler for any numeric textboxes within the ProtectionsView
        /// </summary>
        /// <param name="sender">The numeric textbox</param>
        /// <param name="e">Info about the event</param>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            // Any exception, such as a sender that is not a RadNumericUpDown, one thrown by
            // DataConverter, or a missing inner TextBox, is caught and ignored, leaving the key
            // unhandled.
            try
            {
                // An empty box becomes a null Value. Selecting all text afterwards lets the next
                // typing overwrite the entry.
                if (e.Key == Key.Return)
                {
                    // Force the value to update and then move focus
                    if (string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }
                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();

                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes null to the view model's motor navigation command on mouse-up.
        /// </summary>
        private void ConfigureMotor_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.MotorNavigationCommand.Execute(null);
        }
    }
}
