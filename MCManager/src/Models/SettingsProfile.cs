/*
 * Bindable holder for motion profile values (velocity, acceleration, deceleration and torque
 * slope) plus an Initialized flag. Each setter stores the value and raises a change notification
 * named after its property. All values start at 0 and Initialized starts as false; nothing in this
 * class sets it to true.
 */
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsProfile : ViewModelBase
    {
        private double _dProfileVelocity;
        private double _dProfileAcceleration;
        private double _dProfileDeceleration;
        private double _dTorqueSlope;
        private bool _bInitialized;

        /// <summary>
        /// These values equal the type defaults, so the assignments only make the starting state
        /// explicit.
        /// </summary>
        public SettingsProfile()
        {
            _dProfileVelocity = 0;
            _dProfileAcceleration = 0;
            _dProfileDeceleration = 0;
            _dTorqueSlope = 0;
            _bInitialized = false;
        }

        public double ProfileVelocity
        {
            get { return _dProfileVelocity; }
            set
            {
                _dProfileVelocity = value;
                this.OnPropertyChanged("ProfileVelocity");
            }
        }

        public double ProfileAcceleration
        {
            get { return _dProfileAcceleration; }
            set
            {
                _dProfileAcceleration = value;
                this.OnPropertyChanged("ProfileAcceleration");
            }
        }

        public double ProfileDeceleration
        {
            get { return _dProfileDeceleration; }
            set
            {
                _dProfileDeceleration = value;
                this.OnPropertyChanged("ProfileDeceleration");
            }
        }

        public double TorqueSlope
        {
            get { return _dTorqueSlope; }
            set
            {
                _dTorqueSlope = value;
                this.OnPropertyChanged("TorqueSlope");
            }
        }

        public bool Initialized
        {
            get { return _bInitialized; }
            set
            {
                _bInitialized = value;
                this.OnPropertyChanged("Initialized");
            }
        }
    }
}
