/*
 * Bindable store for system limit values: max current, a position range, max profile velocity,
 * acceleration and deceleration, several torque figures, and an Initialized flag. Each setter
 * stores the value and then raises PropertyChanged through the Telerik ViewModelBase, passing a
 * name string that matches the property. No setter checks ranges or how values relate to each
 * other. A minimum above a maximum, or a negative limit, is stored as given.
 */
using Telerik.Windows.Controls;
using System.Windows;


namespace MCManager.Models
{
    public class SettingsLimits : ViewModelBase
    {
        private double _dMaxCurrent;
        private double _dMinPositionLimit;
        private double _dMaxPositionLimit;
        private double _dMaxProfVelocity;
        private double _dMaxAcceleration;
        private double _dMaxDeceleration;
        private double _dMaxTorque;
        private double _dMaxTorqueCteSpeed;
        private double _dPositiveTorque;
        private double _dNegativeTorque;
        /// <summary>
        /// The constructor sets this to false, and only the Initialized property changes it. The
        /// class never reads it itself, so it is state for whoever fills in the limits.
        /// </summary>
        private bool   _bInitialized;

        /// <summary>
        /// All limits start at zero, and any comparison against them sees zero until real values
        /// are assigned.
        /// </summary>
        public SettingsLimits()
        {
            _dMaxCurrent        = 0;
            _dMinPositionLimit  = 0;
            _dMaxPositionLimit  = 0;
            _dMaxProfVelocity   = 0;
            _dMaxAcceleration   = 0;
            _dMaxDeceleration   = 0;
            _dMaxTorque         = 0;
            _dMaxTorqueCteSpeed = 0;
            _dPositiveTorque    = 0;
            _dNegativeTorque    = 0;

            _bInitialized       = false;
        }

        /// <summary>
        /// The setter raises PropertyChanged even when the new value equals the old one, so
        /// assigning the same value again still notifies listeners.
        /// </summary>
        public double MaxCurrent
        { 
            get
            {
                return _dMaxCurrent;
            }
            set
            {
                _dMaxCurrent = value;
                // This string must match the property name exactly, because bound views look up
                // the change by that name. A rename that misses it leaves those bindings stale.
                OnPropertyChanged("MaxCurrent");
            }
        }
        public double MinPositionLimit
        {
            get
            {
                return _dMinPositionLimit;
            }
            set
            {
                _dMinPositionLimit = value;
                OnPropertyChanged("MinPositionLimit");
            }
        }
        /// <summary>
        /// There is no ordering enforced between this and MinPositionLimit.
        /// </summary>
        public double MaxPositionLimit
        {
            get
            {
                return _dMaxPositionLimit;
            }
            set
            {
                _dMaxPositionLimit = value;
                OnPropertyChanged("MaxPositionLimit");
            }
        }
        public double MaxProfVelocity
        {
            get
            {
                return _dMaxProfVelocity;
            }
            set
            {
                _dMaxProfVelocity = value;
                OnPropertyChanged("MaxProfVelocity");
            }
        }
        public double MaxAcceleration
        {
            get
            {
                return _dMaxAcceleration;
            }
            set
            {
                _dMaxAcceleration = value;
                OnPropertyChanged("MaxAcceleration");
            }
        }
        public double MaxDeceleration
        {
            get
            {
                return _dMaxDeceleration;
            }
            set
            {
                _dMaxDeceleration = value;
                OnPropertyChanged("MaxDeceleration");
            }
        }
        public double MaxTorque
        {
            get
            {
                return _dMaxTorque;
            }
            set
            {
                _dMaxTorque = value;
                OnPropertyChanged("MaxTorque");
            }
        }
        public double MaxTorqueCteSpeed
        {
            get
            {
                return _dMaxTorqueCteSpeed;
            }
            set
            {
                _dMaxTorqueCteSpeed = value;
                OnPropertyChanged("MaxTorqueCteSpeed");
            }
        }
        public double PositiveTorque
        {
            get
            {
                return _dPositiveTorque;
            }
            set
            {
                _dPositiveTorque = value;
                OnPropertyChanged("PositiveTorque");
            }
        }
        public double NegativeTorque
        {
            get
            {
                return _dNegativeTorque;
            }
            set
            {
                _dNegativeTorque = value;
                OnPropertyChanged("NegativeTorque");
            }
        }
        /// <summary>
        /// A plain flag with no link to the numeric values; setting a limit does not set it.
        /// </summary>
        public bool Initialized
        {
            get
            {
                 return _bInitialized;
            }
            set
            {
                _bInitialized=value;
                OnPropertyChanged("Initialized");
            }
        }


    }
}
