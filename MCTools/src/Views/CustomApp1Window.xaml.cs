/*
 * Window that builds its view model, gives the model this window and binds to it, then tells the
 * model when the window starts to close.
 */
using MCTools.ViewModels;
using Telerik.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for CustomApp1Window.xaml
	/// </summary>
	public partial class CustomApp1Window : RadWindow
	{
		private CustomApp1WindowViewModel _vm;

		public CustomApp1Window()
		{
			InitializeComponent();

			_vm = new CustomApp1WindowViewModel();
			_vm.Window = this;
			DataContext = _vm;
		}

		/// <summary>
		/// RadWindow calls this before the window closes; the base handling runs first, then the
		/// view model's OnWindowClosed.
		/// </summary>
		protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
		{
			base.OnPreviewClosed(args);
			_vm.OnWindowClosed();
		}
	}
}
