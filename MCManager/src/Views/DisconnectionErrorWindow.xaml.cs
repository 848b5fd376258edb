/*
 * Builds a fixed-size drive-connection error dialog, composing the message here and giving the
 * retry count to the view model. The view model also receives a reference to this window, and the
 * title-bar close button is turned off.
 */
using System.Windows;
using Telerik.Windows.Controls;
using MCManager.ViewModels;
using System.Windows.Input;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for DisconnectionErrorWindow.xaml
    /// </summary>
    public partial class DisconnectionErrorWindow : RadWindow
    {
        private DisconnectionErrorWindowViewModel _vm;
        public DisconnectionErrorWindow(int numberOfTriesLeft, string sErrorInfo)
        {
            InitializeComponent();
            _vm = new DisconnectionErrorWindowViewModel(numberOfTriesLeft);
            // With numberOfTriesLeft at 0 an extra line says recovery is impossible; for example,
            // 'timeout' with 2 tries left gives "Drive communication failed: 'timeout'." followed
            // only by the prompt.
            _vm.Text = "Drive communication failed: '" + sErrorInfo + "'." + (numberOfTriesLeft == 0 ? "\nToo many errors occurred, the connection cannot be recovered." : "") + "\n\nPlease specify next action:";
            _vm.Window = this;
            this.Header = "Error with Drive connection";
            this.HideMaximizeButton = true;
            this.HideMinimizeButton = true;
            this.CanClose = false;
            this.ResizeMode = ResizeMode.NoResize;
            this.MaxWidth = 600;
            this.MaxHeight = 600;
            this.DataContext = _vm;
            // Gives SaveButton the initial keyboard focus within this window's focus scope.
            FocusManager.SetFocusedElement(this, SaveButton);
        }
    }
}
