/*
 * Binds the hall polarity and the hall step offset of the edited sensors model to their page. Each
 * has its list of choices, a colour that turns to the modified brush while it differs from the
 * synchronized model, and a flag from the model telling whether it can be set.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using MCManager.Models;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the digital halls page: polarity and step offset of the halls.
    /// </summary>
    public class SensorDigitalHallsViewModel : SettingsPageViewModel
    {
        private SettingsSensors _sensors;
        private SettingsSensors _sensorsSynch;

        public SensorDigitalHallsViewModel() : base(Category.DigitalHalls)
        {
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _sensors = _myMC.ConfigHelper.SensorsSettings;
            _sensorsSynch = _myMC.ConfigHelperSync.SensorsSettings;
            return new INotifyPropertyChanged[] { _sensors, _sensorsSynch };
        }

        public string HeaderImage { get { return Image(HallsDigitalImage); } }

        /// <summary>
        /// Returns the model's own collection, so items the model adds or removes reach the view
        /// without another notification here.
        /// </summary>
        public ObservableCollection<string> PolarityValues { get { return _sensors.PolarityValues; } }
        public string Polarity { get { return _sensors.Polarity; } set { _sensors.Polarity = value; } }
        public Brush PolarityColor { get { return ColorOf(_sensors.Polarity != _sensorsSynch.Polarity); } }
        /// <summary>
        /// Read-only and taken straight from the model. It refreshes when the model raises this
        /// name, or on the full refresh after a read or write.
        /// </summary>
        public bool CanConfigureDigitalHallsPolarity { get { return _sensors.CanConfigureDigitalHallsPolarity; } }

        public ObservableCollection<string> HallsStepOffsetValues { get { return _sensors.HallsStepOffsetValues; } }
        /// <summary>
        /// Passed through as a string, with no conversion.
        /// </summary>
        public string HallsStepOffset { get { return _sensors.HallsStepOffset; } set { _sensors.HallsStepOffset = value; } }
        public Brush HallsStepOffsetColor { get { return ColorOf(_sensors.HallsStepOffset != _sensorsSynch.HallsStepOffset); } }
        public bool CanConfigureDigitalHallsStepOffset { get { return _sensors.CanConfigureDigitalHallsStepOffset; } }
    }
}
