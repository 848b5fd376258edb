/*
 * Holds one motion controller's profiler settings as bindable doubles that start at zero: profile
 * velocity, acceleration, deceleration and torque slope. Each setter rounds its input to a whole
 * number and passes it through DataConverter.checkBoundaries for the UInt32 type before storing
 * it. Any notification refreshes the owner's not-sync image for the Profiler category.
 */
using System;
using Telerik.Windows.Controls;
using System.ComponentModel;

namespace MCManager.Models
{
    public class SettingsProfiler : ViewModelBase
    {
        private double _profileVelocity_c_s;
        private double _profileAcceleration_c_s2;
        private double _profileDeceleration_c_s2;
        private double _torqueSlope;
        private MotionController _ownerMotionController;
        
        public SettingsProfiler(MotionController motionController)
        {
            _ownerMotionController = motionController;
            _profileVelocity_c_s = 0.0F;
            _profileAcceleration_c_s2 = 0.0F;
            _profileDeceleration_c_s2 = 0.0F;
            _torqueSlope = 0.0F;
            this.PropertyChanged += new PropertyChangedEventHandler(SettingsProfiler_PropertyChanged);
        }

        public double ProfileVelocity
        {
            get { return _profileVelocity_c_s; }
            set
            {
                // Math.Round defaults to banker's rounding, so 2.5 stores 2 and 3.5 stores 4.
                // Owner warnings are refreshed before the change is announced.
                _profileVelocity_c_s = DataConverter.checkBoundaries(Math.Round(value,0), DataTypeValue.UInt32);
                _ownerMotionController.UpdateProfilerSettingsWarnings();
                OnPropertyChanged("ProfileVelocity");
            }
        }

        public double ProfileAcceleration
        {
            get { return _profileAcceleration_c_s2; }
            set
            {
                _profileAcceleration_c_s2 = DataConverter.checkBoundaries(Math.Round(value,0), DataTypeValue.UInt32);
                _ownerMotionController.UpdateProfilerSettingsWarnings();
                OnPropertyChanged("ProfileAcceleration");
            }
        }

        public double ProfileDeceleration
        {
            get { return _profileDeceleration_c_s2; }
            set
            {
                _profileDeceleration_c_s2 = DataConverter.checkBoundaries(Math.Round(value,0), DataTypeValue.UInt32);
                _ownerMotionController.UpdateProfilerSettingsWarnings();
                OnPropertyChanged("ProfileDeceleration");
            }
        }
        public double TorqueSlope //Torque slope
        {
            get { return _torqueSlope; }
            set
            {
                // Unlike the three profile setters, this one does not refresh the owner's profiler
                // warnings.
                _torqueSlope = DataConverter.checkBoundaries(Math.Round(value,0), DataTypeValue.UInt32);
                OnPropertyChanged("TorqueSlope");
            }
        }
        /// <summary>
        /// Rebuilt on every read from the owner's current torque unit plus "/s". Nothing here
        /// raises a change for it, so bindings see a new unit only when they re-read.
        /// </summary>
        public string TorqueSlopeUnits
        {
            get { return UnitsConverter.GetTorqueUnits(_ownerMotionController) + "/s" ; }
        }
        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Profiler, _ownerMotionController);
        }
    }
}
