/*
 * Code-behind for a Telerik window that creates its own view model, gives it a reference to the
 * window and binds it. Double-click and Return in the list both hand the current selection to the
 * view model's mapping command.
 */
using Telerik.Windows.Controls;
using MCManager.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace MCManager.Views
{
    public partial class MapToOnlineView : RadWindow
    {
        private MapToOnlineViewModel _vm;

        public MapToOnlineView()
        {
            this.InitializeComponent();

            _vm = new MapToOnlineViewModel();
            _vm.Window = this;
            this.DataContext = _vm;

            radListBox.Focus();

            this.MinWidth = 300;
            this.MinHeight = 200;
        }

        private void radListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectedItems is passed as the whole collection, so the command receives every
            // selected item, not only the first.
            _vm.Map2DriveCommand.Execute(radListBox.SelectedItems);
        }

        private void radListBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _vm.Map2DriveCommand.Execute(radListBox.SelectedItems);
            }
        }
    }
}
