/*
 * Exposes the motion thresholds of the drive configuration for editing, using two models that
 * GetModels fetches: the editable ConfigHelper thresholds and the ConfigHelperSync thresholds.
 * Window values are stored in drive units and converted through the controller's UnitsConverter on
 * every get and set. The window times pass through unchanged as ushort. Each Color property
 * compares the edited drive value with the synchronised one and passes the result to ColorOf, so a
 * field that differs from its synchronised copy is marked.
 */
using System.ComponentModel;
using System.Windows.Media;
using MCManager.Models;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the thresholds page: following error, position, velocity, standstill and
    /// torque windows with their times. The model's drive values are shown in user units.
    /// </summary>
    public class ThresholdsSettingsViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Edited copy that every getter and setter below reads, so GetModels must have run before
        /// the view binds.
        /// </summary>
        private SettingsThresholds _thresholds;
        /// <summary>
        /// Synchronised copy, read only for the comparisons in the Color properties.
        /// </summary>
        private SettingsThresholds _thresholdsSynch;

        public ThresholdsSettingsViewModel() : base(Category.MotionThresholds)
        {
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            // Both models are read from the helpers on each call, so the fields follow whatever
            // the helpers hold at that moment.
            _thresholds = _myMC.ConfigHelper.ThresholdsSettings;
            _thresholdsSynch = _myMC.ConfigHelperSync.ThresholdsSettings;
            return new INotifyPropertyChanged[] { _thresholds, _thresholdsSynch };
        }

        /// <summary>
        /// Read through the controller on each access rather than cached.
        /// </summary>
        private UnitsConverter Units { get { return _myMC.UnitsConverter; } }

        public string HeaderImage { get { return Image(ThresholdsImage); } }
        public string PositionUnits { get { return Units.PositionUnit; } }
        public string VelocityUnits { get { return Units.VelocityUnit; } }
        /// <summary>
        /// Torque units come from a static helper given the controller, not from the Units
        /// converter used for the other units.
        /// </summary>
        public string TorqueUnits { get { return UnitsConverter.GetTorqueUnits(_myMC); } }

        /// <summary>
        /// The setter converts the user entry back to drive units before storing it, so the model
        /// only holds drive values, and the getter converts again on each read.
        /// </summary>
        public double ErrorWindow { get { return Units.GetPositionUserValue(_thresholds.ErrorWindow); } set { _thresholds.ErrorWindow = Units.GetPositionDriveValue(value); } }
        /// <summary>
        /// Compares the drive values of both models, not the converted user values, so the marker
        /// depends only on what is stored.
        /// </summary>
        public Brush ErrorWindowColor { get { return ColorOf(_thresholds.ErrorWindow != _thresholdsSynch.ErrorWindow); } }
        /// <summary>
        /// Times are stored as entered, with no unit conversion.
        /// </summary>
        public ushort ErrorTimeout { get { return _thresholds.ErrorTimeout; } set { _thresholds.ErrorTimeout = value; } }
        public Brush ErrorTimeoutColor { get { return ColorOf(_thresholds.ErrorTimeout != _thresholdsSynch.ErrorTimeout); } }

        public double PositionWindow { get { return Units.GetPositionUserValue(_thresholds.PositionWindow); } set { _thresholds.PositionWindow = Units.GetPositionDriveValue(value); } }
        public Brush PositionWindowColor { get { return ColorOf(_thresholds.PositionWindow != _thresholdsSynch.PositionWindow); } }
        public ushort PositionWindowTime { get { return _thresholds.PositionWindowTime; } set { _thresholds.PositionWindowTime = value; } }
        public Brush PositionWindowTimeColor { get { return ColorOf(_thresholds.PositionWindowTime != _thresholdsSynch.PositionWindowTime); } }

        public double VelocityWindow { get { return Units.GetVelocityUserValue(_thresholds.VelocityWindow); } set { _thresholds.VelocityWindow = Units.GetVelocityDriveValue(value); } }
        public Brush VelocityWindowColor { get { return ColorOf(_thresholds.VelocityWindow != _thresholdsSynch.VelocityWindow); } }
        public ushort VelocityWindowTime { get { return _thresholds.VelocityWindowTime; } set { _thresholds.VelocityWindowTime = value; } }
        public Brush VelocityWindowTimeColor { get { return ColorOf(_thresholds.VelocityWindowTime != _thresholdsSynch.VelocityWindowTime); } }

        public double VelocityThreshold { get { return Units.GetVelocityUserValue(_thresholds.VelocityThreshold); } set { _thresholds.VelocityThreshold = Units.GetVelocityDriveValue(value); } }
        public Brush VelocityThresholdColor { get { return ColorOf(_thresholds.VelocityThreshold != _thresholdsSynch.VelocityThreshold); } }
        public ushort VelocityThresholdTime { get { return _thresholds.VelocityThresholdTime; } set { _thresholds.VelocityThresholdTime = value; } }
        public Brush VelocityThresholdTimeColor { get { return ColorOf(_thresholds.VelocityThresholdTime != _thresholdsSynch.VelocityThresholdTime); } }

        /// <summary>
        /// These read-only texts come straight from the edited model.
        /// </summary>
        public string TorqueWindowText { get { return _thresholds.TorqueWindowText; } }
        public string TorqueWindowTimeText { get { return _thresholds.TorqueWindowTimeText; } }
        public double TorqueWindow { get { return Units.GetTorqueUserValue(_thresholds.TorqueWindow); } set { _thresholds.TorqueWindow = Units.GetTorqueDriveValue(value); } }
        public Brush TorqueWindowColor { get { return ColorOf(_thresholds.TorqueWindow != _thresholdsSynch.TorqueWindow); } }
        public ushort TorqueWindowTime { get { return _thresholds.TorqueWindowTime; } set { _thresholds.TorqueWindowTime = value; } }
        public Brush TorqueWindowTimeColor { get { return ColorOf(_thresholds.TorqueWindowTime != _thresholdsSynch.TorqueWindowTime); } }
    }
}
