using System.Linq;
using System.Windows.Input;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model of the analog signal check: the analog input the drive uses as feedback and
    /// its last value read.
    /// </summary>
    public class CheckAnalogSignalWindowViewModel : ViewModelBase
    {
        private readonly MotionController _myMC;

        public CheckAnalogSignalWindowViewModel()
        {
            _myMC = MCManagerClass.Instance.getOnlineMCByName(MCManagerClass.Instance.CurrentDriveInfo.Name);
            CloseCommand = new DelegateCommand<object>(arg => Window.Close());
        }

        public RadWindow Window { get; set; }

        public string AnalogInputUsed { get { return _myMC.ConfigHelper.SensorsSettings.ASignalInputUsed; } }

        /// <summary>
        /// The analog input row whose name is the input used; null when none is.
        /// </summary>
        public IOTypeValue AnalogInput
        {
            get { return _myMC.ConfigHelper.IOSettings.AnalogInputs.FirstOrDefault(input => input.Name == AnalogInputUsed); }
        }

        public ICommand CloseCommand { get; private set; }
    }
}
