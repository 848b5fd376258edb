/*
 * Sensorless window that creates its view model, hands it this window and binds the markup to it,
 * then calls OnWindowClosed when the window starts to close.
 */
using MCTools.ViewModels;
using Telerik.Windows.Controls;

namespace MCTools.Views.SensorlessViews
{
	/// <summary>
	/// Interaction logic for SensorlessWindow.xaml
	/// </summary>
	public partial class SensorlessWindow : RadWindow
	{
		private SensorlessWindowViewModel _vm;

		public SensorlessWindow()
		{
			InitializeComponent();

			_vm = new SensorlessWindowViewModel();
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
