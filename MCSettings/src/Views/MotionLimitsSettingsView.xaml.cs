/*
 * Code-behind for the motion limits settings view: the constructor creates its view model and
 * binds it as DataContext, and the handlers forward user actions to it. Pressing Enter in a
 * numeric box turns its text into the box's value. The help link opens the limits documentation,
 * and the motor configuration block runs the view model's motor navigation command.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Diagnostics;
using MCManager;
using MCManager.Models;
using MCSettings.ViewModels;


namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for MotionLimitsSettingsView.xaml
    /// </summary>
    public partial class MotionLimitsSettingsView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Created in the constructor and used here only to reach the navigation command.
        /// </summary>
        private MotionLimitsSettingsViewModel _vm;



        /// <summary>
        /// Define control behavior.
        /// </summary>
        public MotionLimitsSettingsView()
        {
            InitializeComponent();

            _vm = new MotionLimitsSettingsViewModel();
            DataContext = _vm;
        }


        /// <summary>
        /// Use enter key to trigger value change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Empty text sets Value to null. Any other text is parsed by
                    // DataConverter.getNumericValueDouble and written back, and then all text is
                    // selected for the next entry.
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
            catch(Exception) { }
        }

        /// <summary>
        /// Open help docs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCLimits);
        }


        /// <summary>
        /// Open Motor Control window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigureMotor_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The command runs with a null parameter and without a CanExecute check.
            _vm.MotorNavigationCommand.Execute(null);
        }
    }


}
