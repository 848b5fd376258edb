/*
 * Binds the tachometer settings of the edited sensors model to their page: volts per rpm, the
 * analog input used and that input's offset. Each has a colour that turns to the modified brush
 * while it differs from the synchronized model.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using MCManager.Models;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the analog tachometer page: volts per rpm, the analog input used and its offset.
    /// </summary>
    public class SensorTachometerViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Null until GetModels runs on navigation, so the getters need the page to have been
        /// navigated to first.
        /// </summary>
        private SettingsSensors _sensors;
        private SettingsSensors _sensorsSynch;

        public SensorTachometerViewModel() : base(Category.AnalogTachometer)
        {
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _sensors = _myMC.ConfigHelper.SensorsSettings;
            _sensorsSynch = _myMC.ConfigHelperSync.SensorsSettings;
            return new INotifyPropertyChanged[] { _sensors, _sensorsSynch };
        }

        public string HeaderImage { get { return Image(DCTachometerImage); } }

        /// <summary>
        /// Passed through as a string, with no unit conversion.
        /// </summary>
        public string VoltagePerRpm { get { return _sensors.VoltagePerRpm; } set { _sensors.VoltagePerRpm = value; } }
        public Brush VoltagePerRpmColor { get { return ColorOf(_sensors.VoltagePerRpm != _sensorsSynch.VoltagePerRpm); } }
        /// <summary>
        /// The choices come from the edited I/O settings, which GetModels does not hook, so changes
        /// to this list are not re-raised by this page.
        /// </summary>
        public ObservableCollection<string> AnalogInputUsedValues { get { return _myMC.ConfigHelper.IOSettings.AnalogInputNameValues; } }
        public string AnalogInputUsed { get { return _sensors.AnalogInputUsed; } set { _sensors.AnalogInputUsed = value; } }
        public Brush AnalogInputUsedColor { get { return ColorOf(_sensors.AnalogInputUsed != _sensorsSynch.AnalogInputUsed); } }
        public string AnalogInputOffset { get { return _sensors.AnalogInputOffset; } set { _sensors.AnalogInputOffset = value; } }
        public Brush AnalogInputOffsetColor { get { return ColorOf(_sensors.AnalogInputOffset != _sensorsSynch.AnalogInputOffset); } }
    }
}
