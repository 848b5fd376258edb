using MCTools.ViewModels;
using Telerik.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for ScopeWindow.xaml
	/// </summary>
	public partial class ScopeWindow : RadWindow
	{
		private ScopeWindowViewModel _vm;

		public ScopeWindow()
		{
			InitializeComponent();

			_vm = new ScopeWindowViewModel();
			_vm.Window = this;
			DataContext = _vm;
		}

		/// <summary>
		/// Passes a command from outside (see ScopeWindowViewModel.SendCommand) to the scope.
		/// </summary>
		public void SendCommand(string command)
		{
			_vm.SendCommand(command);
		}

		protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
		{
			base.OnPreviewClosed(args);
			_vm.OnWindowClosed();
		}
	}
}
