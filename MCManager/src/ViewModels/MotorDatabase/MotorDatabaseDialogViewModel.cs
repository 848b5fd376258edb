using Telerik.Windows.Controls;

namespace MCManager.ViewModels.MotorDatabase
{
    /// <summary>
    /// View model of the motor database dialog; it keeps the dialog it belongs to.
    /// </summary>
    public class MotorDatabaseDialogViewModel : ViewModelBase
    {
        private RadWindow _window;

        public MotorDatabaseDialogViewModel(RadWindow window)
        {
            _window = window;
        }
    }
}
