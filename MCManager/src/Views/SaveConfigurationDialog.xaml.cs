/*
 * Code-behind for a save-configuration dialog that passes itself, the motion controller and an
 * application-closing flag into its view model.
 */
using MCManager.Models;
using MCManager.ViewModels;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    public partial class SaveConfigurationDialog : RadWindow
    {
        SaveConfigurationDialogViewModel _vm;

        public SaveConfigurationDialog(MotionController mc, bool isApplicationClosing = false)
        {
            InitializeComponent();
            _vm = new SaveConfigurationDialogViewModel(this, mc, isApplicationClosing);
            this.DataContext = _vm;
        }
    }
}
