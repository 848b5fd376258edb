/*
 * Hosts the torque tuning wizard in a RadWindow. The constructor keeps the motion controller,
 * creates the view model and gives it a reference back to the window. Every close path runs
 * through OnPreviewClosed, so the view model's OnWindowClose runs first. These paths are wizard
 * completion, a double-click on the image and the button. The button also closes this window and
 * then opens the velocity tuning dialog when the drive's node reports that the test can run. F1
 * and F12 are passed to the shared toolbar and status bar commands.
 */
namespace MCSettings.Views
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.Wizard;
    using MCManager.Models;
    using MCSettings.ViewModels.Autotuning;

    using static MCManager.Models.MCManagerClass;

    // Interaction logic for TorqueTuningWindow.xaml
    public partial class TorqueTuningWindow : RadWindow, IComponentConnector
    {
        private TorqueTuningViewModel viewModel = null;
        /// <summary>
        /// Needed only by the button handler, to find the online node and to build the velocity
        /// tuning window.
        /// </summary>
        private MotionController motionController = null;
        public TorqueTuningWindow(MotionController myMC)
        {
            this.InitializeComponent();
            this.motionController = myMC;
            this.IconTemplate = this.Resources["WindowIconTemplate"] as DataTemplate;
            this.viewModel = new TorqueTuningViewModel();
            this.DataContext = this.viewModel;
            // The back-reference lets the view model act on the window it is shown in.
            this.viewModel.Window = this;
        }

        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // Same Return handling as the numeric editors elsewhere: empty text gives
                    // null, and an exception leaves the key unhandled.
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

        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            // Runs before base handling, so the view model's close logic runs whichever path
            // closed the window.
            this.viewModel.OnWindowClose();

            base.OnPreviewClosed(args);
        }

        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                // PreviewKeyDown tunnels, so F1 and F12 work whichever child has focus, and
                // neither key is marked handled.
                Toolbar.Instance.DocumentationCommand.Execute(null);
            }
            if (e.Key == Key.F12)
            {
                Statusbar.Instance.PanicCommand.Execute(null);
            }
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left double-click closes; single clicks and other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                this.Close();
            }
        }

        private void wizard_Completed(object sender, WizardCompletedEventArgs e)
        {
            this.Close();
        }

        private void wizard_PageLoaded(object sender, PageEventArgs e)
        {
            // Each property is assigned its own value, so its setter runs again every time a
            // wizard page loads.
            viewModel.DesiredBandwidth = viewModel.DesiredBandwidth;
            viewModel.VerificationSignalAmplitude = viewModel.VerificationSignalAmplitude;
            viewModel.SystemResponse = viewModel.SystemResponse; 
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // This window closes first, so OnWindowClose has run before the velocity dialog
            // appears.
            this.Close();
            try
            {
                // Takes the first channel of the online device and looks up the node by ID; a
                // missing channel throws and is reported below.
                var nd = this.motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this.motionController.OnlineInfo.NodeID);
                MCLIB_NET.VelocityTuningTest test = nd.VelocityTuningTest;
                
                // A null test or CanTestRun returning false gives the firmware message instead of
                // a dialog.
                if (test != null && test.CanTestRun())
                {
                    VelocityTuningWindow window = new VelocityTuningWindow(this.motionController);
                    window.Owner = Application.Current.MainWindow;
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(window, true);
                    // ShowDialog blocks until the velocity window closes, so BringToFront runs
                    // only after that.
                    window.ShowDialog();
                    window.BringToFront();
                }
                else
                {
                    ShowError("Unable to open wizard. The current Drive FW version does not support it.");
                }
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Unable to open Velocity Loop Tuning window: " + ex.Message);
            }
        }
    }
}
