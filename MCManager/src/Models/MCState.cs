/*
 * Describes one named controller state for a WPF view. It holds a mask/value pair given at
 * construction, an Active flag, and six flags for which operations the state permits, such as
 * brake, power, drive functions, configuration and shunt control. Properties wrap the fields and
 * raise OnPropertyChanged from Telerik's ViewModelBase. SetOperations writes the operation flags
 * directly, without notifications.
 */
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class MCState : ViewModelBase
    {
        private string _sName;
        private bool _bIsActive;
        /// <summary>
        /// Mask and value are stored exactly as passed; this class does not compare them against
        /// any status word itself.
        /// </summary>
        private ushort _u16Mask;
        private ushort _u16Value;
        /// <summary>
        /// These flags are public fields as well as backing stores for the properties below.
        /// Writing a field directly, or through SetOperations, changes the value without notifying
        /// bindings.
        /// </summary>
        public bool _bBrake;
        public bool _bLowPow;
        public bool _bHighPow;
        public bool _bDriveFunctions;
        public bool _bConfigAllow;
        public bool _bShuntControl;

        /// <summary>
        /// Active and all six operation flags start false, the bool default, until set.
        /// </summary>
        public MCState(string sName, ushort u16Mask, ushort u16Value)
        {
            this._sName    = sName;
            this._u16Mask  = u16Mask;
            this._u16Value = u16Value;
        }
        public bool Active
        {
            get { return _bIsActive; }
            set
            {
                _bIsActive = value;
                OnPropertyChanged("Active");
            }
        }
        public ushort Mask
        {
            get { return _u16Mask; }
            set
            {
                _u16Mask = value;
                OnPropertyChanged("Mask");
            }
        }
        /// <summary>
        /// Exposes the name given at construction under the property name State.
        /// </summary>
        public string State
        {
            get { return _sName; }
            set
            {
                _sName = value;
                OnPropertyChanged("State");
            }
        }

        public ushort Value
        {
            get { return _u16Value; }
            set
            {
                _u16Value = value;
                OnPropertyChanged("Value");
            }
        }
        public string SuccessIcon
        {
            get
            {
                // Fixed relative resource path, the same for every state.
                return "../Resources/success.ico";
            }
        }
        public bool BrakeApplied
        {
            get { return _bBrake; }
            set
            {
                _bBrake = value;
                OnPropertyChanged("BrakeApplied");
            }
        }
        public bool LowPowerApplied
        {
            get { return _bLowPow; }
            set
            {
                _bLowPow = value;
                OnPropertyChanged("LowPowerApplied");
            }
        }
        public bool HighPowerApplied
        {
            get { return _bHighPow; }
            set
            {
                _bHighPow = value;
                OnPropertyChanged("HighPowerApplied");
            }
        }
        public bool DriveFunctionsEnabled
        {
            get { return _bDriveFunctions; }
            set
            {
                _bDriveFunctions = value;
                OnPropertyChanged("DriveFunctionsEnabled");
            }
        }
        public bool ConfigurationAllowed
        {
            get { return _bConfigAllow; }
            set
            {
                _bConfigAllow = value;
                OnPropertyChanged("ConfigurationAllowed");
            }
        }
        public bool ShuntControlEnabled
        {
            get { return _bShuntControl; }
            set
            {
                _bShuntControl = value;
                OnPropertyChanged("ShuntControlEnabled");
            }
        }
        /// <summary>
        /// Sets all six operation flags in one call but raises no notifications. Bindings that
        /// already read these properties keep their old values until each property is set again
        /// through its setter.
        /// </summary>
        public void SetOperations(bool bBrake, bool bLowPow, bool bHighPow, bool bDriveFunctions, bool bConfigAllow, bool bShuntControl)
        {
            _bBrake = bBrake;
            _bLowPow = bLowPow;
            _bHighPow = bHighPow;
            _bDriveFunctions = bDriveFunctions;
            _bConfigAllow = bConfigAllow;
            _bShuntControl = bShuntControl;
        }
    }
}
