/*
 * Code-behind for a Telerik window that creates and binds its own view model. Callers can pass it
 * a recommended file name and ask it to refresh the UI. Return in the list passes the selection to
 * the view model's create command.
 */
using Telerik.Windows.Controls;
using MCManager.ViewModels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;


namespace MCManager.Views
{
    public partial class SelectXddView : RadWindow
    {
        private SelectXddViewModel _vm;

        public SelectXddView()
        {
            this.InitializeComponent();

            _vm = new SelectXddViewModel();
            _vm.Window = this;

            this.DataContext = _vm;
            radListBox.Focus();

            this.MinWidth = 300;
            this.MinHeight = 200;
        }

        public void SetRecommendedXDDFileName(string xddFileName)
        {
            _vm.RecommendedXDDFileName = xddFileName;
        }

        public void UpdateUI()
        {
            _vm.UpdateUI();
        }

        /// <summary>
        /// Double-click is left empty, so only the Return key triggers the create command from the
        /// list.
        /// </summary>
        private void radListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void radListBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _vm.CreateMCFromXDDCommand.Execute(radListBox.SelectedItems);
            }
        }
    }
}
