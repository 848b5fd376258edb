/*
 * Update-version window whose view model is set as DataContext before InitializeComponent, so
 * bindings resolve as the markup loads. The cancel button only closes the window.
 */
using System.Windows;
using Telerik.Windows.Controls;
using MCManager.ViewModels;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for UpdateVersionWindow.xaml
    /// </summary>
    public partial class UpdateVersionWindow : RadWindow
	{
		private UpdateVersionViewModel _vm;

		public UpdateVersionWindow() {
			_vm = new UpdateVersionViewModel();
			this.DataContext = _vm;
			InitializeComponent();
		}
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
	}
}
