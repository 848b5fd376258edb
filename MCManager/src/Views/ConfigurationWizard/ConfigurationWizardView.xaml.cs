/*
 * Code-behind for the wizard's main window and two dialog windows. The main window intercepts
 * closing. Unless the view model marks the close as coming from the report page, a close not made
 * by a wizard button asks for confirmation in a modal dialog. A declined confirmation cancels the
 * close, and any close that goes ahead disables the motor. Pressing F12 in the window runs the
 * auto-tuning view model's disable-motor command. The pole-pair and polarity windows hand
 * themselves to their view models, and the polarity window runs the motor only while its button is
 * held down.
 */
namespace MCManager.Views.ConfigurationWizard
{
    using MCLIB_NET;
    using MCManager.Models;
    using MCManager.ViewModels;
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConfigurationWizardView.xaml
    /// </summary>
    public partial class ConfigurationWizardView : RadWindow
    {
        ConfigurationWizardViewModel _vm;
        /// <summary>
        /// Written by OnExitClosed while the modal dialog runs and read right after ShowDialog
        /// returns; reset at the start of each close attempt so a previous refusal cannot block a
        /// later close.
        /// </summary>
        bool bCancelCloseWindow;

        public ConfigurationWizardView(MotionController motionController)
        {
            // The view model receives this window, so it can close the wizard itself and set
            // ClosedByButton or IsClosedFromReport beforehand.
            _vm = new ConfigurationWizardViewModel(motionController, this);
            this.DataContext = _vm;
            InitializeComponent(); // InitializeComponent needs to be called after DataContext is set.
        }

        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            // Example: a close from the report clears the flag and skips both confirmation and
            // motor disabling once; the next close is handled normally.
            if (!_vm.IsClosedFromReport)
            {
                bCancelCloseWindow = false;

                // Button-initiated closes skip the question, leave bCancelCloseWindow false, and
                // so still reach the motor disable below.
                if (!_vm.ClosedByButton)
                {
                    this.BringToFront();
                    string strTitle = "Exit Configuration Wizard";
                    string strQuestion = "Are you sure you want to exit Configuration Wizard?";
                    UserInteractionWindow win = new UserInteractionWindow(UserWindowType.ExitWindow, strTitle, strQuestion, "", "") { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                    win.Closed += OnExitClosed;
                    // ShowDialog blocks until the dialog closes, and by then OnExitClosed has set
                    // bCancelCloseWindow, so the next line copies the user's answer into
                    // args.Cancel.
                    win.ShowDialog();
                    args.Cancel = bCancelCloseWindow;
                    base.OnPreviewClosed(args);
                }
                // The motor is disabled only when the close is really going ahead, so a declined
                // exit keeps the motor state unchanged.
                if (!bCancelCloseWindow)
                    _vm._cVAT.DisableMotorOnClose();
            }
            else
                _vm.IsClosedFromReport = false;
        }

        private void OnExitClosed(object sender, WindowClosedEventArgs e)
        {
            // A dialog closed without a result counts as declining; true lets the close proceed
            // and false cancels it.
            if (e.DialogResult == null)
                bCancelCloseWindow = true;
            else
                bCancelCloseWindow = !(bool)e.DialogResult;
        }

        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled in the preview (tunnelling) key event, so F12 reaches this window before any
            // focused child control can handle it.
            if (Key.F12 == e.Key)
                _vm.CWATVM.DisableMotorCommand.Execute(null);
        }

        private void RadWindow_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {

        }
    }
}

namespace MCManager.Views.ConfigurationWizard
{
    using MCManager.Models;
    using MCManager.ViewModels;
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Controls;
    using MCLIB_NET;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConfigurationWizardWelcomeView.xaml
    /// </summary>
    public partial class ConfigurationWizardWelcomeView : UserControl
    {
        public ConfigurationWizardWelcomeView()
        {
            InitializeComponent();
        }
    }
}

namespace MCManager.Views.ConfigurationWizard
{
    using MCLIB_NET;
    using MCManager.Models;
    using MCManager.ViewModels;
    using MCManager.ViewModels.ConfigurationWizard;
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for PairPolesAndResolutionWindow.xaml
    /// </summary>
    public partial class PairPolesAndResolutionWindow : RadWindow
    {
        PairPolesAndResolutionViewModel _vm;

        public PairPolesAndResolutionWindow(ConfigurationWizardAutoTuningViewModel cwVM, MotionController motionController, EFeedbacksManaged feedback)
        {
            InitializeComponent();
            // The window passes itself and the feedback type, together with the parent auto-tuning
            // view model, to its own view model.
            _vm = new PairPolesAndResolutionViewModel(cwVM, motionController, this, feedback);
            this.DataContext = _vm;
        }
    }
}

namespace MCManager.Views.ConfigurationWizard
{
    using MCManager.Models;
    using MCManager.ViewModels.ConfigurationWizard;
    using System.Windows;
    using System.Windows.Input;
    using Telerik.Windows.Controls;
    using MCLIB_NET;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for SystemPolarityWindow.xaml
    /// </summary>
    public partial class SystemPolarityWindow : RadWindow
    {
        SystemPolarityViewModel _vm;

        public SystemPolarityWindow(ConfigurationWizardAutoTuningViewModel cwAutoTuningViewModel, MotionController mc, IObjectsTest test)
        {
            InitializeComponent();
            _vm = new SystemPolarityViewModel(cwAutoTuningViewModel, this, mc, test);
            this.DataContext = _vm;
        }

        /// <summary>
        /// Mouse down starts the motor and the matching mouse up stops it, so the motor moves only
        /// while the button is held.
        /// </summary>
        private void RadButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _vm.MoveMotor();
        }

        private void RadButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.StopMotor();
        }
    }
}
