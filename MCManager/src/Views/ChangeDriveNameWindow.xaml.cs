/*
 * Code-behind for a dialog that registers a custom masked-input token if needed, then binds a view
 * model built from the motion controller and focuses Cancel.
 */
using MCManager.Models;
using MCManager.ViewModels;
using MCManager.ViewModels.ViewHelpers;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.MaskedInput.Tokens;

namespace MCManager.Views
{
    public partial class ChangeDriveNameWindow : RadWindow
    {
        ChangeDriveNameWindowViewModel _vm;

        public ChangeDriveNameWindow(MotionController mc)
        {
            // The '$' rule is added only when none is registered yet, so reopening the window adds
            // no duplicate, and it runs before InitializeComponent so it exists when the XAML
            // loads.
            if(TokenLocator.GetTokenRule('$', TokenTypes.Static) is null)
            {
                TokenLocator.AddCustomValidationRule(new DriveNameToken());
            }

            InitializeComponent();

            _vm = new ChangeDriveNameWindowViewModel(mc);
            _vm.Window = this;

            DataContext = _vm;

            FocusManager.SetFocusedElement(this, CancelButton);            
        }
    }
}
