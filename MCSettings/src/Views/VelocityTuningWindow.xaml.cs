/*
 * Code-behind for a velocity tuning wizard window backed by a VelocityTuningViewModel. The
 * constructor creates the view model, makes it the DataContext and hands it the window. Numeric
 * boxes commit on Enter, and F1 or F12 trigger shared commands. Wizard completion and a
 * double-click on the icon image both close the window, and OnPreviewClosed tells the view model
 * first. A button closes this window and opens the torque tuning window, but only if the drive
 * node reports it can run the online multisine identification test.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;
using MCManager.Models;
using MCLIB_NET;
using System.Windows.Media.Animation;
using MCSettings.ViewModels.Autotuning;

namespace MCSettings.Views
{
    public partial class VelocityTuningWindow : RadWindow
    {
        private VelocityTuningViewModel viewModel;
        private MotionController motionController;
        public VelocityTuningWindow(MotionController myMC)
        {
            InitializeComponent();

            this.motionController = myMC;

            this.IconTemplate = this.Resources["WindowIconTemplate"] as DataTemplate;

            this.viewModel = new VelocityTuningViewModel();
            this.DataContext = this.viewModel;
            this.viewModel.Window = this;
        }

        /// <summary>
        /// Enter commits the box's text: empty text sets Value to null, other text goes through
        /// DataConverter, and then the inner TextBox is fully selected. An exception at any step,
        /// such as from a sender that is not a RadNumericUpDown, skips the remaining steps and is
        /// swallowed.
        /// </summary>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {

                    if (String.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                        (sender as RadNumericUpDown).Value = null;
                    else
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);

                    ((sender as RadNumericUpDown).ChildrenOfType<System.Windows.Controls.TextBox>().FirstOrDefault()).SelectAll();

                    e.Handled = true;

                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Calling the view model before the base method makes its cleanup run for every Close call
        /// made in this class.
        /// </summary>
        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            viewModel.OnWindowClose();
            base.OnPreviewClosed(args);
        }
        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
                Toolbar.Instance.DocumentationCommand.Execute(null);
            else if (e.Key == Key.F12)
                Statusbar.Instance.PanicCommand.Execute(null);
        }
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {

            if (e.ChangedButton == MouseButton.Left)
                if (e.ClickCount == 2)
                {
                    this.Close();
                }

        }
        private void wizard_Completed(object sender, Telerik.Windows.Controls.Wizard.WizardCompletedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Self-assignment runs each property's setter again on every wizard page load, so any
        /// effect of those setters repeats for the new page.
        /// </summary>
        private void wizard_PageLoaded(object sender, Telerik.Windows.Controls.Wizard.PageEventArgs e)
        {
            this.viewModel.DesiredBandwidth = this.viewModel.DesiredBandwidth;
            this.viewModel.VerificationSignalAmplitude = this.viewModel.VerificationSignalAmplitude;
            this.viewModel.SystemResponse = this.viewModel.SystemResponse;

        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing happens before the node check, so this window is gone even when the torque
            // window cannot be opened.
            this.Close();

            try
            {
                // Only the first channel is searched for the controller's NodeID. An empty channel
                // list or an unknown node throws, and the catch below reports it.
                var onlineIdentificationTest = this.motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this.motionController.OnlineInfo.NodeID).OnlineIdentificationMultisinusTest;
                if (onlineIdentificationTest != null && onlineIdentificationTest.CanTestRun())
                {
                    // The torque window is owned by the main window, is shown in the taskbar, and
                    // blocks here until it closes.
                    var TT = new TorqueTuningWindow(this.motionController) { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterScreen }; RadWindowInteropHelper.SetShowInTaskbar(TT, true); TT.ShowDialog();
                    TT.BringToFront();
                }
                else
                    MCManagerClass.ShowError("Unable to open wizard. The current Drive FW version does not support it.");

            }
            catch (Exception error)
            {
                MCManagerClass.ShowError("Unable to open Torque Loop Tuning window: " + error.Message);
            }
        }
    }
}
