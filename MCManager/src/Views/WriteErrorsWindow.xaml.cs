/*
 * Code-behind for a Telerik window that creates, binds and back-references its view model, then
 * gives initial keyboard focus to the OK button.
 */
using MCManager.ViewModels;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    public partial class WriteErrorsWindow : RadWindow
    {
        private WriteErrorsWindowViewModel _vm;

        public WriteErrorsWindow()
        {
            InitializeComponent();

            _vm = new WriteErrorsWindowViewModel();

            DataContext = _vm;

            _vm.Window = this;

            // Set Focus at "OK" button
            FocusManager.SetFocusedElement(this, OkButton);
        }
    }
}
