/*
 * Code-behind that creates a parameterless drive setup view model, binds it as data context and
 * gives it a reference to this window.
 */
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.ViewModels;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MCManager.Views
{
    public partial class DriveSetupWindow : RadWindow
    {
        private DriveSetupViewModel _vm;

        public DriveSetupWindow()
        {
            InitializeComponent();
            _vm = new DriveSetupViewModel();
            this.DataContext = _vm;
            _vm.Window = this;
        }
    }
}
