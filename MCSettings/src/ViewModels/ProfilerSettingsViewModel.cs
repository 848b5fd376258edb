/*
 * Shows the profiler settings of the current controller on their page, converting between the
 * drive values kept in the model and the user units shown on screen. On navigation the base class
 * calls GetModels, which takes the edited model and its synchronized copy. Each value property
 * reads and writes the edited model, and each Color property compares the two models to mark
 * values not yet synchronized. The base handler re-raises every model change under the same name
 * and under that name plus "Color", so these properties must keep the model's property names.
 */
using System.ComponentModel;
using System.Windows.Media;
using MCManager.Models;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the profiler page: profile velocity, acceleration, deceleration and torque
    /// slope, shown in user units.
    /// </summary>
    public class ProfilerSettingsViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Edited model. It is null until GetModels runs on navigation, so the value getters below
        /// only work after the page has been navigated to.
        /// </summary>
        private SettingsProfiler _profiler;
        /// <summary>
        /// Synchronized copy. It is only read, to choose the colours.
        /// </summary>
        private SettingsProfiler _profilerSynch;

        public ProfilerSettingsViewModel() : base(Category.Profiler)
        {
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _profiler = _myMC.ConfigHelper.ProfilerSettings;
            _profilerSynch = _myMC.ConfigHelperSync.ProfilerSettings;
            return new INotifyPropertyChanged[] { _profiler, _profilerSynch };
        }

        private UnitsConverter Units { get { return _myMC.UnitsConverter; } }

        public string HeaderImage { get { return Image(ProfilerImage); } }
        public string VelocityUnits { get { return Units.VelocityUnit; } }
        public string AccelerationUnits { get { return Units.AccelerationUnit; } }
        public string TorqueSlopeUnits { get { return _profiler.TorqueSlopeUnits; } }

        /// <summary>
        /// The getter converts the stored drive value into user units and the setter converts back,
        /// so the colour comparison is made on drive values, not on what is displayed.
        /// </summary>
        public double ProfileVelocity { get { return Units.GetVelocityUserValue(_profiler.ProfileVelocity); } set { _profiler.ProfileVelocity = Units.GetVelocityDriveValue(value); } }
        public Brush ProfileVelocityColor { get { return ColorOf(_profiler.ProfileVelocity != _profilerSynch.ProfileVelocity); } }

        public double ProfileAcceleration { get { return Units.GetAccelerationUserValue(_profiler.ProfileAcceleration); } set { _profiler.ProfileAcceleration = Units.GetAccelerationDriveValue(value); } }
        public Brush ProfileAccelerationColor { get { return ColorOf(_profiler.ProfileAcceleration != _profilerSynch.ProfileAcceleration); } }

        /// <summary>
        /// Deceleration shares the acceleration conversion and units.
        /// </summary>
        public double ProfileDeceleration { get { return Units.GetAccelerationUserValue(_profiler.ProfileDeceleration); } set { _profiler.ProfileDeceleration = Units.GetAccelerationDriveValue(value); } }
        public Brush ProfileDecelerationColor { get { return ColorOf(_profiler.ProfileDeceleration != _profilerSynch.ProfileDeceleration); } }

        public double TorqueSlope { get { return Units.GetTorqueUserValue(_profiler.TorqueSlope); } set { _profiler.TorqueSlope = Units.GetTorqueDriveValue(value); } }
        public Brush TorqueSlopeColor { get { return ColorOf(_profiler.TorqueSlope != _profilerSynch.TorqueSlope); } }
    }
}
