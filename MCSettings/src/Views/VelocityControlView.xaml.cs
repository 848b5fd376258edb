using MCManager;
using MCManager.Models;
using MCSettings.ViewModels;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for VelocityControlView.xaml
    /// </summary>
    public partial class VelocityControlView : UserControl
    {
        /// <summary>
        /// The view keeps its own reference to the view model it creates, so the mouse handlers can
        /// run its navigation commands without casting DataContext.
        /// </summary>
        private VelocityControlViewModel _vm;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public VelocityControlView()
        {
            // Create and assign view model to view 
            InitializeComponent();
            // The view model is built after InitializeComponent, so XAML bindings resolve when
            // DataContext is set on the next line.
            _vm = new VelocityControlViewModel();
            DataContext = _vm;
        }

        /// <summary>
		/// Event Handler which fires when a key is pressed in the numeric up down
		/// </summary>
		/// <param name="sender">The numeric up down</param>
		/// <param name="e">Event args about the key pressed</param>
		private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            // Any exception here is swallowed, for example a failed cast or conversion, or a
            // missing inner TextBox. The key press then falls through unhandled and the value is
            // left unchanged.
            try
            {
                // What to do when a generic key is pressed
                if (e.Key == Key.Return)
                {
                    // If the text block is empty or null, set the value of the nud to null
                    if (string.IsNullOrEmpty(((RadNumericUpDown)sender).ContentText))
                        ((RadNumericUpDown)sender).Value = null;
                    // Otherwise, convert the user input to a double, formatted properly for mcmanager and assign that as the value
                    else
                        ((RadNumericUpDown)sender).Value = DataConverter.getNumericValueDouble(((RadNumericUpDown)sender).ContentText);

                    // Highlight all
                    ((RadNumericUpDown)sender).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();

                    // Suppress the propogation so parent events don't fire
                    e.Handled = true;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Event handler which fires when the user releases the mouse pointer after clicking on the help text block
        /// inside the view.
        /// </summary>
        /// <param name="sender">The text block inside the view which is clicked</param>
        /// <param name="e">Event args about the mouse used</param>
        /// ///<remarks>Event type: MouseUp</remarks>
        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // This opens the velocity-loop help target through the shell, so the default handler
            // for that link or file decides what opens.
            Process.Start(DocumentationLinks.sCLoopVelocity);
        }

        /// <summary>
        /// Navigate to the torque control settings
        /// </summary>
        private void Configure_TorqueControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Torque navigation runs without a capability check, unlike the two sensor links
            // below.
            _vm.TorqueControlNavigationCommand.Execute(null);
        }

        /// <summary>
        /// Navigate to the velocity sensor settings
        /// </summary>
        private void Configure_VelocityFeedbackMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks on the velocity feedback part of the diagram do nothing unless the view model
            // allows configuring the sensor.
            if (_vm.CanConfigureVelocitySensor)
            {
                // Navigate to the sub-param-page view for setting the velocity sensor
                _vm.VelocitySensorNavigationCommand.Execute(null);
            }
        }

        /// <summary>
        /// Navigate to the position sensor settings
        /// </summary>
        private void Configure_PositionFeedbackMouseUp(object sender, MouseButtonEventArgs e)
        {
            // This is the same guard as the velocity sensor link, but it uses the position-sensor
            // flag and command.
            if (_vm.CanConfigurePositionSensor)
            {
                // Navigate to the sub-param-page view for setting the position sensor
                _vm.PositionSensorNavigationCommand.Execute(null);
            }
        }
    }
}
