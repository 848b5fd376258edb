/*
 * Sets up the torque control view with its own view model as data context, then forwards user
 * input to that view model. Pressing Return in a numeric editor commits the typed text. Mouse-ups
 * on labels run the view model's navigation commands or flip the low-pass filter flag. The help
 * label starts a documentation target through the shell.
 */
namespace MCSettings.Views
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using MCManager;
    using MCManager.Models;
    using MCSettings.ViewModels;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Data;

    // Interaction logic for TorqueControlView.xaml
    public partial class TorqueControlView : UserControl
    {
        /// <summary>
        /// Kept in a field so the mouse handlers can reach the view model's commands and properties
        /// without casting DataContext.
        /// </summary>
        private TorqueControlViewModel _vm= null;
        public TorqueControlView()
        {
            this.InitializeComponent();
            this._vm = new TorqueControlViewModel();
            this.DataContext = this._vm;
        }

        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Empty text clears the value to null; other text is parsed to a double by
                    // DataConverter. Selecting all afterwards lets the user type over the
                    // committed number. Any exception is swallowed, so Return then stays
                    // unhandled.
                    if (string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }
                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    // Marking Return handled stops it from reaching later handlers once the value
                    // is committed.
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCLoopsCurrent);
        }

        private void ConfigureLimits_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this._vm.LimitsNavigationCommand.Execute(null);
        }

        private void ConfigureSystemProtections_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this._vm.SystemProtectionsNavigationCommand.Execute(null);
        }

        private void shapeSelector_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Each click flips the filter flag, so a second click restores the earlier state.
            this._vm.TorqueDemandLowPassFilterEnabled = !this._vm.TorqueDemandLowPassFilterEnabled;
        }
    }
}
