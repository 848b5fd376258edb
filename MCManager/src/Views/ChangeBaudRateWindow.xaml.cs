/*
 * Code-behind for a dialog that builds its view model from a motion controller and two CAN baud
 * rates, binds it as data context, and opens with focus on the Cancel button.
 */
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.ViewModels;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    public partial class ChangeBaudRateWindow : RadWindow
    {
        ChangeBaudRateWindowViewModel _vm;

        public ChangeBaudRateWindow(MotionController mc, BaudRate eCANopenBaudRate, BaudRate eCurrentCANopenBaudRate)
        {
            InitializeComponent();

            _vm = new ChangeBaudRateWindowViewModel(mc, eCANopenBaudRate, eCurrentCANopenBaudRate);
            _vm.Window = this;

            DataContext = _vm;

            FocusManager.SetFocusedElement(this, CancelButton);
        }
    }
}
