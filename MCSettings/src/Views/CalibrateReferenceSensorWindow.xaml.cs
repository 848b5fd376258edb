using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCSettings.ViewModels;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for CalibrateReferenceSensorWindow.xaml
    /// </summary>
    public partial class CalibrateReferenceSensorWindow : RadWindow
    {
        CalibrateReferenceSensorViewModel _vm;

        public CalibrateReferenceSensorWindow()
        {
            InitializeComponent();
            this.HideMaximizeButton = true;
            this.HideMinimizeButton = true;
            _vm = new CalibrateReferenceSensorViewModel();
            this.DataContext = _vm;
            // The view model holds this window so it can act on the dialog.
            _vm.Window = this;

            //Weil Button Abbruch default Button ist, muss der auch beim Laden Focus bekommen
            FocusManager.SetFocusedElement(this, CancelButton);
        }

        /// <summary>
        /// Check for close, cancel window close if conditions are not met
        /// </summary>
        /// <param name="args"></param>
        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            // Closing is blocked while the view model reports its buttons as disabled.
            if (!_vm.ButtonsEnabled)
            {
                args.Cancel = true;
            }
            else
            {
                // Cleanup runs only on a close that is allowed to go ahead.
                _vm.OnClose();
            }

            base.OnPreviewClosed(args);
        }
    }
}
