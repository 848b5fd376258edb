/*
 * Edits the controller's homing settings. Torque, velocities, acceleration and offset are shown in
 * user units: each getter converts through the controller's UnitsConverter and each setter
 * converts back. The timeout and startup sensor are passed through as stored. Each Color property
 * tells ColorOf whether the editable copy from ConfigHelper differs from the synchronized copy
 * from ConfigHelperSync, compared as drive values. Changing the homing method also raises
 * HomingVideo. Two commands navigate to the IO and actuator pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using MCManager;
using MCManager.Models;
using MCManager.Models.Enums;
using Microsoft.Practices.Prism.Commands;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the homing page: homing method with its video, speeds, acceleration, offset,
    /// torque limit, timeout and startup sensor of the controller's homing settings; the model's
    /// drive values are shown in the controller's user units.
    /// </summary>
    public class HomingSettingsViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Editable homing settings; set only by GetModels.
        /// </summary>
        private SettingsHoming _homing;
        /// <summary>
        /// Synchronized copy, read only to compare against.
        /// </summary>
        private SettingsHoming _homingSynch;

        public HomingSettingsViewModel() : base(Category.Homing)
        {
            // The commands only navigate by category; they read no homing value.
            IONavigationCommand = new DelegateCommand<object>(arg => NavigateTo(Category.IO));
            ActuatorNavigationCommand = new DelegateCommand<object>(arg => NavigateTo(Category.Actuator));
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _homing = _myMC.ConfigHelper.HomingSettings;
            _homingSynch = _myMC.ConfigHelperSync.HomingSettings;
            return new INotifyPropertyChanged[] { _homing, _homingSynch };
        }

        public string HeaderImage { get { return Image(MotionHomingImage); } }

        public IEnumerable<HomingMethods> HomingMethodValues
        {
            // Lists every member of HomingMethods in the order Enum.GetValues returns them, sorted
            // by underlying value. The list is not filtered by what the drive supports.
            get { return Enum.GetValues(typeof(HomingMethods)).Cast<HomingMethods>(); }
        }

        /// <summary>
        /// A new method changes the video too, which the view restarts.
        /// </summary>
        public HomingMethods HomingMethod
        {
            get { return _homing.HomingMethod; }
            // HomingVideo has no setter and is derived from HomingMethod, so it is raised here.
            // Only HomingVideo is raised by this setter.
            set { _homing.HomingMethod = value; OnPropertyChanged("HomingVideo"); }
        }
        public Brush HomingMethodColor { get { return ColorOf(_homing.HomingMethod != _homingSynch.HomingMethod); } }
        /// <summary>
        /// The video path is looked up from the current method on each read and then resolved
        /// through Image.
        /// </summary>
        public string HomingVideo { get { return Image(SettingsHoming.GetHomingMethodVideo(_homing.HomingMethod)); } }

        /// <summary>
        /// The Color comparison uses the stored drive values, so a typed value that converts back
        /// to the synchronized drive value shows unchanged.
        /// </summary>
        public double TorqueLimit { get { return _myMC.UnitsConverter.GetTorqueUserValue(_homing.TorqueLimit); } set { _homing.TorqueLimit = _myMC.UnitsConverter.GetTorqueDriveValue(value); } }
        public Brush TorqueLimitColor { get { return ColorOf(_homing.TorqueLimit != _homingSynch.TorqueLimit); } }

        public double SpeedSwitchSearch { get { return _myMC.UnitsConverter.GetVelocityUserValue(_homing.SpeedSwitchSearch); } set { _homing.SpeedSwitchSearch = _myMC.UnitsConverter.GetVelocityDriveValue(value); } }
        public Brush SpeedSwitchSearchColor { get { return ColorOf(_homing.SpeedSwitchSearch != _homingSynch.SpeedSwitchSearch); } }

        public double SpeedIndexSearch { get { return _myMC.UnitsConverter.GetVelocityUserValue(_homing.SpeedIndexSearch); } set { _homing.SpeedIndexSearch = _myMC.UnitsConverter.GetVelocityDriveValue(value); } }
        public Brush SpeedIndexSearchColor { get { return ColorOf(_homing.SpeedIndexSearch != _homingSynch.SpeedIndexSearch); } }

        public double HomingAcceleration { get { return _myMC.UnitsConverter.GetAccelerationUserValue(_homing.HomingAcceleration); } set { _homing.HomingAcceleration = _myMC.UnitsConverter.GetAccelerationDriveValue(value); } }
        public Brush HomingAccelerationColor { get { return ColorOf(_homing.HomingAcceleration != _homingSynch.HomingAcceleration); } }

        /// <summary>
        /// The position offset uses the same user/drive conversion pair as PositionUnits below
        /// describes.
        /// </summary>
        public double HomingOffset { get { return _myMC.UnitsConverter.GetPositionUserValue(_homing.HomingOffset); } set { _homing.HomingOffset = _myMC.UnitsConverter.GetPositionDriveValue(value); } }
        public Brush HomingOffsetColor { get { return ColorOf(_homing.HomingOffset != _homingSynch.HomingOffset); } }

        /// <summary>
        /// Stored and compared as a raw uint, with no unit conversion.
        /// </summary>
        public uint HomingTimeout { get { return _homing.HomingTimeout; } set { _homing.HomingTimeout = value; } }
        public Brush HomingTimeoutColor { get { return ColorOf(_homing.HomingTimeout != _homingSynch.HomingTimeout); } }

        /// <summary>
        /// The choices come from the model, not from an enum listing as with the homing methods.
        /// </summary>
        public IEnumerable<PositionFeedbacks> StartupHomingSensorValues { get { return _homing.StartupHomingSensorValues; } }
        public PositionFeedbacks StartupHomingSensor { get { return _homing.StartupHomingSensor; } set { _homing.StartupHomingSensor = value; } }
        public Brush StartupHomingSensorColor { get { return ColorOf(_homing.StartupHomingSensor != _homingSynch.StartupHomingSensor); } }

        public string PositionUnits { get { return _myMC.UnitsConverter.PositionUnit; } }
        public string VelocityUnits { get { return _myMC.UnitsConverter.VelocityUnit; } }
        public string AccelerationUnits { get { return _myMC.UnitsConverter.AccelerationUnit; } }
        /// <summary>
        /// Torque units come from a static helper that takes the controller. The other three unit
        /// strings are properties of its UnitsConverter.
        /// </summary>
        public string TorqueUnits { get { return UnitsConverter.GetTorqueUnits(_myMC); } }

        public ICommand IONavigationCommand { get; set; }
        public ICommand ActuatorNavigationCommand { get; set; }
    }
}
