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
		/// Reached only through WindowsManager.SendScopeCommand, which nothing calls, so no command
		/// words are known and the command is not acted on.
		/// </summary>
		public void SendCommand(string command)
		{
		}

		protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
		{
			base.OnPreviewClosed(args);
			_vm.OnWindowClosed();
		}
	}
}
