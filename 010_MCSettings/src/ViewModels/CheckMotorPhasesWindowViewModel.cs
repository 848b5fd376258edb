using System.Windows.Input;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model of the motor phases check of the motor page. The caller's window cannot be
    /// closed by its title bar, so Close is the way out. The pole pairs are shown for the check,
    /// since one mechanical turn of the motor passes as many electrical turns.
    /// </summary>
    public class CheckMotorPhasesWindowViewModel : ViewModelBase
    {
        private readonly MotionController _myMC;

        public CheckMotorPhasesWindowViewModel()
        {
            _myMC = MCManagerClass.Instance.getOnlineMCByName(MCManagerClass.Instance.CurrentDriveInfo.Name);
            CloseCommand = new DelegateCommand<object>(arg => Window.Close());
        }

        public RadWindow Window { get; set; }

        public string PairPoles
        {
            get { return _myMC.ConfigHelper.MotorSettings.PairPoles; }
            set { _myMC.ConfigHelper.MotorSettings.PairPoles = value; OnPropertyChanged("PairPoles"); }
        }

        public ICommand CloseCommand { get; private set; }
    }
}
