/*
 * Holds one motion controller's friction and voltage compensation settings as raw drive integers
 * for data binding, plus static helpers that convert between those integers and user-facing
 * values. Each setter stores its value and raises PropertyChanged, and the handler subscribed in
 * the constructor then asks CategoryHelper to refresh the not-synced indicator of the
 * FrictionCompensation category for the owning controller. The converters keep no state. Inertia
 * and viscous coefficients use a 2^32 fixed-point scale, voltages use a factor of 1000, and
 * Coulomb and breakaway coefficients go through the controller's units converter in Nm.
 */
using System;
using System.ComponentModel;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsFrictionCompensation: ViewModelBase
    {
        #region Variables
        private bool _isFrictionCompensationEnabled;
        private bool _isVoltageCompensationEnabled;

        private uint _u32MotorShaftRevolutionsValue;
        private uint _u32DrivingShaftRevolutionsValue;
        private uint _u32InertiaValue;
        private uint _u32ViscousFrictionCoeffValue;
        private uint _u32StartRampVoltageValue;
        private uint _u32EndRampVoltageValue;
        private ushort _u16CoulombFrictionCoeffValue;
        private ushort _u16BreakawayFrictionCoeffValue;
        private uint _u32InertiaAccelerationDeadbandValue;
        private uint _u32FrictionVelocityDeadbandValue;
        private uint _u32BreakawayVelocityThresholdValue;

        private MotionController _ownerMotionController;

        #endregion
        #region Methods
        //Constructor
        public SettingsFrictionCompensation(MotionController motionController)
        {
            _ownerMotionController         = motionController;
            // Both compensation switches start enabled and every numeric value starts at zero;
            // assigning fields rather than properties keeps construction from raising change
            // events.
            _isFrictionCompensationEnabled = true;
            _isVoltageCompensationEnabled  = true;

            _u32MotorShaftRevolutionsValue  = 0;
            _u32DrivingShaftRevolutionsValue  = 0;
            _u32InertiaValue                = 0;
            _u32ViscousFrictionCoeffValue   = 0;
            _u16CoulombFrictionCoeffValue   = 0;
            _u16BreakawayFrictionCoeffValue = 0;
            _u32StartRampVoltageValue       = 0;
            _u32EndRampVoltageValue         = 0;
            _u32InertiaAccelerationDeadbandValue = 0;
            _u32FrictionVelocityDeadbandValue    = 0;
            _u32BreakawayVelocityThresholdValue  = 0;

            this.PropertyChanged += SettingsFrictionCompensation_PropertyChanged;
        }

        private void SettingsFrictionCompensation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler ignores which property changed and refreshes the whole category on any
            // change.
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.FrictionCompensation, _ownerMotionController);
        }
        public static uint GetInertiaOrViscousFrictionCoeffDriveValue(double inertiaAppValue)
        {
            uint driveValue = 0;

            try
            {
                // Scales by 2^32 and rounds to the nearest integer, so 0.5 becomes 2147483648 and
                // 0.25 becomes 1073741824; Convert.ToUInt32 throws for results outside the UInt32
                // range, so only inputs from 0 up to just under 1 fit.
                driveValue = Convert.ToUInt32(inertiaAppValue * Math.Pow(2, 32));
            }
            catch (Exception )
            {
                // Out-of-range input is clamped: a negative value gives 0, and a value whose
                // scaled result exceeds UInt32.MaxValue, such as 1.0, gives UInt32.MaxValue; NaN
                // also lands here and, not being below zero, gives UInt32.MaxValue.
                driveValue = (inertiaAppValue < 0) ? ((UInt32)0) : UInt32.MaxValue;
            }      
            
            return driveValue;
        }
        public static double GetInertiaOrViscousFrictionCoeffAppValue(uint inertiaDriveValue)
        {
            // Reverses the scaling above: 2147483648 gives 0.5, and the largest drive value gives
            // a result just under 1.
            return inertiaDriveValue * Math.Pow(2, -32);
        }

        public static ushort GetCoulombAndBreakawayFrictionCoeffDriveValue(double coeffAppValue, MotionController motionController)
        {
            // Delegates the unit conversion to the owning controller's UnitsConverter, treating
            // the input as Nm, and narrows the result to UInt16.
            return (UInt16)motionController.UnitsConverter.torqueUserToNative(coeffAppValue, "Nm");
        }
        public static double GetCoulombAndBreakawayFrictionCoeffAppValue(UInt16 coeffDriveValue, MotionController motionController)
        {
            // Reverses the conversion above: the 16-bit drive value is turned back into Nm by the
            // same controller's UnitsConverter.
            return motionController.UnitsConverter.torqueNativeToUser(coeffDriveValue, "Nm");
        }

        public static uint GetVoltageDriveValue(double voltageAppValue)
        {
            // Multiplies volts by 1000, and the cast truncates any fraction, so 12.3456 gives
            // 12345 rather than a rounded value.
            return (uint)(voltageAppValue * (uint)1000) ;
        }

        public static double GetVoltageAppValue(uint voltageDriveValue)
        {
            // Divides by 1000.0 in floating point, so 12345 gives 12.345; the truncation above is
            // not undone.
            return voltageDriveValue / 1000.0;
        }
        #endregion

        #region Properties
        public bool IsFrictionCompensationEnabled
        {
            get
            {
                return _isFrictionCompensationEnabled;
            }

            set
            {
                _isFrictionCompensationEnabled = value;
                // Each setter raises PropertyChanged even when the new value equals the old one,
                // so every assignment reaches the category sync handler.
                OnPropertyChanged(() => IsFrictionCompensationEnabled);
            }
        }

        public bool IsVoltageCompensationEnabled
        {
            get
            {
                return _isVoltageCompensationEnabled;
            }

            set
            {
                _isVoltageCompensationEnabled = value;
                OnPropertyChanged(() => IsVoltageCompensationEnabled);
            }
        }

        #region ForDriveInformation
        //Friction Compensation
        public UInt32 MotorShaftRevolutionsValue
        {
            get
            {
                return _u32MotorShaftRevolutionsValue;
            }
            set
            {
                _u32MotorShaftRevolutionsValue = value;
                OnPropertyChanged(() => MotorShaftRevolutionsValue);
            }
        }

        public UInt32 DrivingShaftRevolutionsValue
        {
            get
            {
                return _u32DrivingShaftRevolutionsValue;
            }
            set
            {
                _u32DrivingShaftRevolutionsValue = value;
                OnPropertyChanged(() => DrivingShaftRevolutionsValue);
            }
        }

        public UInt32 InertiaValue
        {
            get
            {
                return _u32InertiaValue;
            }
            set
            {
                _u32InertiaValue = value;
                OnPropertyChanged(() => InertiaValue);
            }
        }

        public UInt32 ViscousFrictionCoeffValue
        {
            get
            {
                return _u32ViscousFrictionCoeffValue;
            }
            set
            {
                _u32ViscousFrictionCoeffValue = value;
                OnPropertyChanged(() => ViscousFrictionCoeffValue);
            }
        }

        /// <summary>
        /// UInt16 matches what GetCoulombAndBreakawayFrictionCoeffDriveValue returns and what
        /// GetCoulombAndBreakawayFrictionCoeffAppValue accepts.
        /// </summary>
        public UInt16 CoulombFrictionCoeffValue
        {
            get
            {
                return _u16CoulombFrictionCoeffValue;
            }
            set
            {
                _u16CoulombFrictionCoeffValue = value;
                OnPropertyChanged(() => CoulombFrictionCoeffValue);
            }
        }

        public UInt16 BreakawayFrictionCoeffValue
        {
            get
            {
                return _u16BreakawayFrictionCoeffValue;
            }
            set
            {
                _u16BreakawayFrictionCoeffValue = value;
                OnPropertyChanged(() => BreakawayFrictionCoeffValue);
            }
        }

        //Voltage Compensation
        public UInt32 StartRampVoltageValue
        {
            // UInt32 matches the output of GetVoltageDriveValue, which stores volts times 1000.
            get
            {
                return _u32StartRampVoltageValue;
            }
            set
            {
                _u32StartRampVoltageValue = value;
                OnPropertyChanged(() => StartRampVoltageValue);
            }
        }
        public UInt32 EndRampVoltageValue
        {
            get
            {
                return _u32EndRampVoltageValue;
            }
            set
            {
                _u32EndRampVoltageValue = value;
                OnPropertyChanged(() => EndRampVoltageValue);
            }
        }

        public UInt32 InertiaAccelerationDeadbandValue
        {
            get
            {
                return _u32InertiaAccelerationDeadbandValue;
            }
            set
            {
                _u32InertiaAccelerationDeadbandValue = value;
                OnPropertyChanged(() => InertiaAccelerationDeadbandValue);
            }
        }

        public uint FrictionVelocityDeadbandValue
        {
            get
            {
                return _u32FrictionVelocityDeadbandValue;
            }
            set
            {
                _u32FrictionVelocityDeadbandValue = value;
                OnPropertyChanged(() => FrictionVelocityDeadbandValue);
            }
        }

        public uint BreakawayVelocityThresholdValue
        {
            get
            {
                return _u32BreakawayVelocityThresholdValue;
            }
            set
            {
                _u32BreakawayVelocityThresholdValue = value;
                OnPropertyChanged(() => BreakawayVelocityThresholdValue);
            }
        }
        #endregion
        #endregion
    }
}
