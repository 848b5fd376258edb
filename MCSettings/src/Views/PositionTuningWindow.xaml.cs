/*
 * Code-behind for a velocity tuning wizard window. The constructor builds a
 * PositionTuningViewModel, makes it the DataContext and gives it a back-reference to the window.
 * Enter commits a numeric box's text, and F1 or F12 reach shared toolbar and status bar commands.
 * Wizard completion and a double-click on the icon image both close the window, and
 * OnPreviewClosed tells the view model first. A button hands off to the torque tuning window when
 * the drive node supports the online multisine identification test.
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
    public partial class PositionTuningWindow : RadWindow
    {
        private PositionTuningViewModel viewModel;
        private MotionController motionController;
        public PositionTuningWindow(MotionController myMC)
        {
            InitializeComponent();

            this.motionController = myMC;

            this.IconTemplate = this.Resources["WindowIconTemplate"] as DataTemplate;

            this.viewModel = new PositionTuningViewModel();
            this.DataContext = this.viewModel;
            this.viewModel.Window = this;
        }

        /// <summary>
        /// On Enter the typed text is committed at once: empty text sets Value to null, any other
        /// text is parsed by DataConverter, and the inner TextBox is reselected. If any step
        /// throws, for example because sender is not a RadNumericUpDown, the rest is skipped and
        /// the exception is swallowed.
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
        /// The view model is notified before the base close logic runs, so its cleanup runs on each
        /// Close call in this class.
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
        private void wizard_PageLoaded(object sender, Telerik.Windows.Controls.Wizard.PageEventArgs e)
        {
            // Assigning each property its own value re-runs its setter on every page load, so
            // whatever that setter does happens again for the page just shown.
            this.viewModel.DesiredBandwidth = this.viewModel.DesiredBandwidth;
            this.viewModel.VerificationSignalAmplitude = this.viewModel.VerificationSignalAmplitude;
            this.viewModel.SystemResponse = this.viewModel.SystemResponse;

        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // This window closes first, so its view model cleanup runs before the torque window
            // opens.
            this.Close();

            try
            {
                // The node is looked up by the controller's NodeID on the first channel only. An
                // empty channel list or a missing node throws into the catch below.
                var onlineIdentificationTest = this.motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(this.motionController.OnlineInfo.NodeID).OnlineIdentificationMultisinusTest;
                if (onlineIdentificationTest != null && onlineIdentificationTest.CanTestRun())
                {
                    // ShowDialog blocks until the torque window closes.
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
