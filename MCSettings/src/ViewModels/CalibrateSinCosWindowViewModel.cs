using System.Windows.Input;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Telerik.Windows.Controls;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model of the SinCos calibration window: the offsets and gains of the sine and cosine
    /// signals are edited in the controller's sensor settings. As in the encoder polarity wizard,
    /// only OK keeps them; any other close gives back the values the window opened with.
    /// </summary>
    public class CalibrateSinCosWindowViewModel : ViewModelBase
    {
        private readonly SettingsSensors _sensors;
        private readonly string[] _openedWith;
        private bool _bApplyValues;
        private bool _bButtonsEnabled = true;

        public CalibrateSinCosWindowViewModel()
        {
            MCManagerClass mcManager = MCManagerClass.Instance;
            _sensors = mcManager.getOnlineMCByName(mcManager.CurrentDriveInfo.Name).ConfigHelper.SensorsSettings;
            _openedWith = new[] { _sensors.SinusOffset, _sensors.CosinusOffset, _sensors.SinusGain, _sensors.CosinusGain };
            OkCommand = new DelegateCommand<object>(arg => { _bApplyValues = true; Window.Close(); });
            CancelCommand = new DelegateCommand<object>(arg => { _bApplyValues = false; Window.Close(); });
        }

        public RadWindow Window { get; set; }

        /// <summary>
        /// While false the window refuses to close.
        /// </summary>
        public bool ButtonsEnabled
        {
            get { return _bButtonsEnabled; }
            set { _bButtonsEnabled = value; OnPropertyChanged("ButtonsEnabled"); }
        }

        public string SinusOffset { get { return _sensors.SinusOffset; } set { _sensors.SinusOffset = value; } }
        public string CosinusOffset { get { return _sensors.CosinusOffset; } set { _sensors.CosinusOffset = value; } }
        public string SinusGain { get { return _sensors.SinusGain; } set { _sensors.SinusGain = value; } }
        public string CosinusGain { get { return _sensors.CosinusGain; } set { _sensors.CosinusGain = value; } }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public void OnClose()
        {
            if (!_bApplyValues)
            {
                _sensors.SinusOffset = _openedWith[0];
                _sensors.CosinusOffset = _openedWith[1];
                _sensors.SinusGain = _openedWith[2];
                _sensors.CosinusGain = _openedWith[3];
            }
        }
    }
}
