/*
 * Channel dialog opened from the scope window: it creates its own view model, hands that model
 * this window and binds the markup to it.
 */
using MCTools.ViewModels;
using Telerik.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for AddChannelWindow.xaml
	/// </summary>
	public partial class AddChannelWindow : RadWindow
	{
		private AddChannelWindowViewModel _vm;

		public AddChannelWindow()
		{
			InitializeComponent();

			_vm = new AddChannelWindowViewModel();
			_vm.Window = this;
			DataContext = _vm;
		}
	}
}
