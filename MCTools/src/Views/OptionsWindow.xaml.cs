/*
 * Options window that builds its view model, gives it this window and binds to it; the model gets
 * no notice on close.
 */
using MCTools.ViewModels;
using Telerik.Windows.Controls;

namespace MCTools.Views
{
	/// <summary>
	/// Interaction logic for OptionsWindow.xaml
	/// </summary>
	public partial class OptionsWindow : RadWindow
	{
		private OptionsWindowViewModel _vm;

		public OptionsWindow()
		{
			InitializeComponent();

			_vm = new OptionsWindowViewModel();
			_vm.Window = this;
			DataContext = _vm;
		}
	}
}
