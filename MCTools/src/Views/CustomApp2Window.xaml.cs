/*
 * Window that creates its view model, passes it this window and binds the markup to it; when
 * closing begins, the model is told through OnWindowClosed.
 */
using MCTools.ViewModels;
using Telerik.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for CustomApp2Window.xaml
	/// </summary>
	public partial class CustomApp2Window : RadWindow
	{
		private CustomApp2WindowViewModel _vm;

		public CustomApp2Window()
		{
			InitializeComponent();

			_vm = new CustomApp2WindowViewModel();
			_vm.Window = this;
			DataContext = _vm;
		}

		protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
		{
			base.OnPreviewClosed(args);
			_vm.OnWindowClosed();
		}
	}
}
