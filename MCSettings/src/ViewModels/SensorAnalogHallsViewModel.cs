/*
 * Binds the offset and gain of each of the three linear halls to their page, passing the strings
 * to the edited sensors model unchanged. GetModels hands both the edited model and its
 * synchronized copy to the base class, whose handler re-raises each model property and its Color
 * companion. Each Color property shows the modified brush while the two strings differ. The
 * comparison is ordinal string equality, so "1.0" and "1" count as different.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using MCManager.Models;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the analog halls page: offset and gain of each of the three linear halls.
    /// </summary>
    public class SensorAnalogHallsViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Null until GetModels runs on navigation. The getters dereference it, so they need the
        /// page to have been navigated to first.
        /// </summary>
        private SettingsSensors _sensors;
        /// <summary>
        /// Synchronized copy, read only by the Color properties.
        /// </summary>
        private SettingsSensors _sensorsSynch;

        public SensorAnalogHallsViewModel() : base(Category.AnalogHalls)
        {
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _sensors = _myMC.ConfigHelper.SensorsSettings;
            _sensorsSynch = _myMC.ConfigHelperSync.SensorsSettings;
            return new INotifyPropertyChanged[] { _sensors, _sensorsSynch };
        }

        public string HeaderImage { get { return Image(HallsAnalogImage); } }

        /// <summary>
        /// No parsing or unit conversion: the text is stored exactly as entered. The colour
        /// refreshes when either model raises LinearHall1Offset.
        /// </summary>
        public string LinearHall1Offset { get { return _sensors.LinearHall1Offset; } set { _sensors.LinearHall1Offset = value; } }
        public Brush LinearHall1OffsetColor { get { return ColorOf(_sensors.LinearHall1Offset != _sensorsSynch.LinearHall1Offset); } }
        public string LinearHall2Offset { get { return _sensors.LinearHall2Offset; } set { _sensors.LinearHall2Offset = value; } }
        public Brush LinearHall2OffsetColor { get { return ColorOf(_sensors.LinearHall2Offset != _sensorsSynch.LinearHall2Offset); } }
        public string LinearHall3Offset { get { return _sensors.LinearHall3Offset; } set { _sensors.LinearHall3Offset = value; } }
        public Brush LinearHall3OffsetColor { get { return ColorOf(_sensors.LinearHall3Offset != _sensorsSynch.LinearHall3Offset); } }
        public string LinearGain1 { get { return _sensors.LinearGain1; } set { _sensors.LinearGain1 = value; } }
        public Brush LinearGain1Color { get { return ColorOf(_sensors.LinearGain1 != _sensorsSynch.LinearGain1); } }
        public string LinearGain2 { get { return _sensors.LinearGain2; } set { _sensors.LinearGain2 = value; } }
        public Brush LinearGain2Color { get { return ColorOf(_sensors.LinearGain2 != _sensorsSynch.LinearGain2); } }
        public string LinearGain3 { get { return _sensors.LinearGain3; } set { _sensors.LinearGain3 = value; } }
        public Brush LinearGain3Color { get { return ColorOf(_sensors.LinearGain3 != _sensorsSynch.LinearGain3); } }
    }
}
