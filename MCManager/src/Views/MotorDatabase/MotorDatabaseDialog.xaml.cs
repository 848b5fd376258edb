/*
 * Code-behind for a Telerik dialog that builds its view model around itself and binds it.
 * GetViewModel returns that same instance to callers.
 */
using MCManager.ViewModels.MotorDatabase;
using Telerik.Windows.Controls;

namespace MCManager.Views.MotorDatabase
{
    public partial class MotorDatabaseDialog : RadWindow
    {
        MotorDatabaseDialogViewModel _vm;

        public MotorDatabaseDialog()
        {
            InitializeComponent();

            _vm = new MotorDatabaseDialogViewModel(this);
            DataContext = _vm;
        }

        public MotorDatabaseDialogViewModel GetViewModel()
        {
            return _vm;
        }
    }
}
