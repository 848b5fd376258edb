/*
 * Shows a small wait dialog that cannot be closed from its title bar, whose cancel button runs a
 * caller-supplied command and then asks the view model to close. The message and command go into
 * the view model. OnClose is a separate way to close that clears the busy flag first.
 */
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCManager.ViewModels;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for LoadingViewWithCancelWindow.xaml
    /// </summary>
    public partial class LoadingViewWithCancelWindow : RadWindow
    {
        private LoadingViewWithCancelWindowViewModel _vm;
		
		public LoadingViewWithCancelWindow(string sMessage, ICommand cancelCommand) {
			InitializeComponent();
			this.Header = "Please wait";
            this.Width = 250;
            this.HideMaximizeButton = true;
            this.HideMinimizeButton = true;
            this.CanClose = false;
            this.ResizeMode = ResizeMode.NoResize;
            _vm = new LoadingViewWithCancelWindowViewModel(sMessage, cancelCommand);
            this.DataContext = _vm;
            _vm.Window = this;
		}
		
		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			// The command may be null, and then the button only closes the dialog.
			if (_vm.CancelCommand != null)
				_vm.CancelCommand.Execute(null);
            _vm.CloseWindow();
        }
        public void OnClose(object param)
        {
            _vm.IsBusy = false;
            _vm.CloseWindow();
        }
    }
}
