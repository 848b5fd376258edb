/*
 * Guided tuning window: it builds and binds its view model, gives the model this window, and calls
 * the model's OnWindowClosed once closing begins.
 */
using MCTools.ViewModels;
using Telerik.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for GuidedTuningWindow.xaml
	/// </summary>
	public partial class GuidedTuningWindow : RadWindow
	{
		private GuidedTuningWindowViewModel _vm;

		public GuidedTuningWindow()
		{
			InitializeComponent();

			_vm = new GuidedTuningWindowViewModel();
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
