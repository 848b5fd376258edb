/*
 * Window code-behind that builds its own view model, gives it a reference back to the window and
 * makes it the data context. Edits to the text or the unit selection in any of the five quantity
 * groups run the view model's convert command with that group's name. Closing the window notifies
 * the view model after the base close handling. Key presses are forwarded to the shared toolbar
 * instance, or bring the main window back to the front.
 */
using System.Windows;
using System.Windows.Input;

using Telerik.Windows.Controls;
using MCManager.ViewModels;
using System.Windows.Controls;
using MCManager.Models;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for UnitsConverterView.xaml
    /// </summary>
    public partial class UnitsConverterView : RadWindow
    {
        /// <summary>
        /// Created once in the constructor, and every handler below relies on it already being set.
        /// </summary>
        private UnitsConverterViewModel _vm;

        public UnitsConverterView()
        {
            InitializeComponent();

            // If the resource is missing or is not a DataTemplate, the `as` cast yields null and
            // no icon template is applied.
            this.IconTemplate = this.Resources["WindowIconTemplate"] as DataTemplate;

            // The view model is created after InitializeComponent and becomes the DataContext only
            // after its Window reference is set.
            _vm         = new UnitsConverterViewModel();
            _vm.Window  = this;
            DataContext = _vm;
        }

        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            // The base handling runs first, so PreviewClosed handlers are raised before the view
            // model's close hook.
            base.OnPreviewClosed(args);
            _vm.onWindowClosed();
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click with the left button closes the window; single clicks and other
            // buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    this.Close();
                }
            }
        }

        private void PositionTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged fires on every keystroke, so the Position conversion reruns on each
            // edit.
            _vm.ConvertCommand.Execute("Position");
        }

        private void VelocityTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _vm.ConvertCommand.Execute("Velocity");
        }

        private void AccelerationTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _vm.ConvertCommand.Execute("Acceleration");
        }

        private void TorqueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _vm.ConvertCommand.Execute("Torque");
        }

        private void ForceTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _vm.ConvertCommand.Execute("Force");
        }

        private void RadWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the documentation. While Alt is held, WPF reports Key.System and puts the
            // letter in SystemKey, so each later branch checks both and also requires the left Alt
            // key; right Alt alone does not match.
            if (e.Key == Key.F1)
            {
                Toolbar.Instance.DocumentationCommand.Execute(null);
            }
            else if (e.SystemKey == Key.M && e.Key == Key.System && e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
            {
                Toolbar.Instance.SimulateMotionToolbarItemClick();
            }
            else if (e.SystemKey == Key.S && e.Key == Key.System && e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
            {
                Toolbar.Instance.SimulateScopeToolbarItemClick();
            }
            else if (e.SystemKey == Key.C && e.Key == Key.System && e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
            {
                Toolbar.Instance.SimulateComposerToolbarItemClick();
            }
            else if (e.SystemKey == Key.U && e.Key == Key.System && e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
            {
                Toolbar.Instance.SimulateUnitsToolbarItemClick();
            }
            else if (e.SystemKey == Key.O && e.Key == Key.System && e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
            {
                Toolbar.Instance.SimulateOptionsToolbarItemClick();
            }
            else if (e.SystemKey == Key.A && e.Key == Key.System && e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
            {
                Toolbar.Instance.SimulateAboutToolbarItemClick();
            }
            else if (e.SystemKey == Key.I && e.Key == Key.System && e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
            {
                Application.Current.MainWindow.Activate();
            }
        }

        private void PositionCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing a unit selection reconverts the same group, just as typing does.
            _vm.ConvertCommand.Execute("Position");
        }

        private void VelocityCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _vm.ConvertCommand.Execute("Velocity");
        }

        private void AccelerationCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _vm.ConvertCommand.Execute("Acceleration");
        }

        private void TorqueTextCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Despite the handler's name, this runs the Torque conversion, the same one as the
            // torque text box.
            _vm.ConvertCommand.Execute("Torque");
        }

        private void ForceCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _vm.ConvertCommand.Execute("Force");
        }
    }
}
