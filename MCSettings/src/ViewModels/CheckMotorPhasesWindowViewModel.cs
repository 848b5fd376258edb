using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model of the motor phases check of the motor page. The caller's window cannot be
    /// closed by its title bar, so Close is the way out.
    /// </summary>
    public class CheckMotorPhasesWindowViewModel : ViewModelBase
    {
        public CheckMotorPhasesWindowViewModel()
        {
            CloseCommand = new DelegateCommand<object>(arg => Window.Close());
        }

        public RadWindow Window { get; set; }

        public ICommand CloseCommand { get; private set; }
    }
}
