/*
 * Code-behind for a dialog that builds its view model from the motion controller, gives it a
 * reference to this window, binds it as data context and starts with focus on Cancel.
 */
using MCManager.Models;
using MCManager.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for ChangeUARTBaudRateWindow.xaml
    /// </summary>
    public partial class ChangeUARTBaudRateWindow : RadWindow
    {
        ChangeUARTBaudRateWindowViewModel _vm;

        public ChangeUARTBaudRateWindow(MotionController mc)
        {
            InitializeComponent();

            _vm = new ChangeUARTBaudRateWindowViewModel(mc);
            _vm.Window = this;

            DataContext = _vm;

            FocusManager.SetFocusedElement(this, CancelButton);
        }        
    }
}
