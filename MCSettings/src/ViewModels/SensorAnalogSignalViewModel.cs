/*
 * Binds the analog input used as feedback to its page. The value lives in the edited sensors
 * model, and its colour shows whether it differs from the synchronized copy.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using MCManager.Models;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the analog signal page: the analog input used as feedback.
    /// </summary>
    public class SensorAnalogSignalViewModel : SettingsPageViewModel
    {
        private SettingsSensors _sensors;
        private SettingsSensors _sensorsSynch;

        public SensorAnalogSignalViewModel() : base(Category.AnalogSignal)
        {
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _sensors = _myMC.ConfigHelper.SensorsSettings;
            _sensorsSynch = _myMC.ConfigHelperSync.SensorsSettings;
            return new INotifyPropertyChanged[] { _sensors, _sensorsSynch };
        }

        public string HeaderImage { get { return Image(EncoderAnalogSignalImage); } }

        /// <summary>
        /// The choices come from the edited I/O settings, which GetModels does not hook, so changes
        /// to this list are not re-raised by this page.
        /// </summary>
        public ObservableCollection<string> ASignalInputUsedValues { get { return _myMC.ConfigHelper.IOSettings.AnalogInputNameValues; } }
        public string ASignalInputUsed { get { return _sensors.ASignalInputUsed; } set { _sensors.ASignalInputUsed = value; } }
        public Brush ASignalInputUsedColor { get { return ColorOf(_sensors.ASignalInputUsed != _sensorsSynch.ASignalInputUsed); } }
    }
}
