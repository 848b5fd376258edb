/*
 * Motion window that creates and binds its view model, hands the model this window, and notifies
 * it through OnWindowClosed when closing begins.
 */
using MCTools.ViewModels;
using Telerik.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for MotionWindow.xaml
	/// </summary>
	public partial class MotionWindow : RadWindow
	{
		private MotionWindowViewModel _vm;

		public MotionWindow()
		{
			InitializeComponent();

			_vm = new MotionWindowViewModel();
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
