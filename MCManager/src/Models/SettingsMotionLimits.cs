/*
 * Holds one motion controller's motion limits for data binding, together with display labels that
 * depend on the configured motor type. The limits cover position, profiler velocity, acceleration
 * and deceleration, torque or force, and quick stop. Numeric limit setters round to a whole number
 * and pass the value through DataConverter.checkBoundaries for a target integer type before
 * storing it. Where relevant they then ask the owning controller to refresh its warnings, and they
 * raise PropertyChanged. The handler subscribed in the constructor refreshes the not-synced
 * indicator of the MotionLimits category. The torque limit setters also cap MaxTorqueCtSpeed, so
 * each change of one limit raises a MaxTorqueCtSpeed change event as well.
 */
using MCManager.Models.Enums;
using System;
using System.ComponentModel;
using System.Linq;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsMotionLimits: ViewModelBase
    {
        #region Variables
        private Double _minPosition_c;
        private Double _maxPosition_c;
        private Double _maxProfilerVelocity_c_s;
        private Double _maxProfilerAcceleration_c_s2;
        private Double _maxProfilerDeceleration_c_s2;
        private Double _minTorque_perThousandsRatedTorque;
        private Double _maxTorque_perThousandsRatedTorque;
        private Double _maxTorqueCteSpeed_perThousandsRatedTorque;
        private Double _quickStopDeceleration;
        private Int32 _quickStopOption;

        private MotionController _ownerMotionController;

        #endregion
        #region Methods
        //Constructor
        public SettingsMotionLimits(MotionController motionController)
        {
            _ownerMotionController = motionController;

            // The fields keep their default of zero until they are assigned through the setters.
            this.PropertyChanged += SettingsProfiler_PropertyChanged;
        }
        #endregion

        #region Properties
        //Quick Stop deceleration
        public double QuickStopDeceleration
        {
            get { return _quickStopDeceleration; }
            // Quick stop values are stored as given, with no rounding, no bounds check and no
            // warning refresh.
            set { _quickStopDeceleration = value; OnPropertyChanged("QuickStopDeceleration"); }
        }

        //Quick Stop option
        public int QuickStopOption
        {
            get { return _quickStopOption; }
            // Stored as an integer code; this class does not interpret its meaning.
            set { _quickStopOption = value; OnPropertyChanged("QuickStopOption"); }
        }

        public Double MinimumPosition
        {
            get { return _minPosition_c; }
            // Math.Round uses round-half-to-even, so 12.5 becomes 12 and 13.5 becomes 14 before
            // the Int32 bounds check.
            set { _minPosition_c = DataConverter.checkBoundaries( Math.Round(value, 0), DataTypeValue.Int32); OnPropertyChanged("MinimumPosition"); }
        }

        public Double MaximumPosition
        {
            get { return _maxPosition_c; }
            set { _maxPosition_c = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.Int32); OnPropertyChanged("MaximumPosition"); }
        }
        
        public Double MaximumProfilerVelocity
        {
            get { return _maxProfilerVelocity_c_s; }
            // Velocity refreshes both the profiler settings warnings and the motion limits
            // warnings, and both refreshes run before listeners hear of the change.
            set { _maxProfilerVelocity_c_s = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.UInt32); _ownerMotionController.UpdateProfilerSettingsWarnings(); _ownerMotionController.UpdateMotionLimitsWarnings(); OnPropertyChanged("MaximumProfilerVelocity"); }
        }

        public Double MaximumProfilerAcceleration
        {
            get { return _maxProfilerAcceleration_c_s2; }
            // Acceleration and deceleration refresh only the profiler settings warnings.
            set { _maxProfilerAcceleration_c_s2 = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.UInt32); _ownerMotionController.UpdateProfilerSettingsWarnings(); OnPropertyChanged("MaximumProfilerAcceleration"); }
        }

        public Double MaximumProfilerDeceleration
        {
            get { return _maxProfilerDeceleration_c_s2; }
            set { _maxProfilerDeceleration_c_s2 = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.UInt32); _ownerMotionController.UpdateProfilerSettingsWarnings(); OnPropertyChanged("MaximumProfilerDeceleration"); }
        }

        public Double MinimumTorque
        {
            get { return _minTorque_perThousandsRatedTorque; }
            // After the new minimum is stored, MaxTorqueCtSpeed is lowered to the larger magnitude
            // of the two limits if it exceeds it; limits of -800 and 500 cap a value of 1000 at
            // 800, while a value of 600 stays. The cap runs through the property setter, so the
            // result is rounded, bounds-checked and announced, and it happens before the warning
            // refresh so the warnings see the capped value.
            set { _minTorque_perThousandsRatedTorque = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.Int16); MaxTorqueCtSpeed = Math.Min(MaxTorqueCtSpeed, Math.Max(Math.Abs(_minTorque_perThousandsRatedTorque), Math.Abs(_maxTorque_perThousandsRatedTorque))); _ownerMotionController.UpdateMotionLimitsWarnings(); OnPropertyChanged("MinimumTorque"); }
        }

        public Double MaximumTorque
        {
            get { return _maxTorque_perThousandsRatedTorque; }
            // Applies the same cap as the minimum setter once the new maximum is stored: with a
            // minimum of -200, setting the maximum to 300 caps a MaxTorqueCtSpeed of 1000 at 300.
            set { _maxTorque_perThousandsRatedTorque = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.Int16); MaxTorqueCtSpeed = Math.Min(MaxTorqueCtSpeed, Math.Max(Math.Abs(_minTorque_perThousandsRatedTorque), Math.Abs(_maxTorque_perThousandsRatedTorque))); _ownerMotionController.UpdateMotionLimitsWarnings(); OnPropertyChanged("MaximumTorque"); }
        }

        public Double MaxTorqueCtSpeed
        {
            get { return _maxTorqueCteSpeed_perThousandsRatedTorque; }
            // No warnings are refreshed here, and setting this value does not touch the minimum or
            // maximum limits.
            set { _maxTorqueCteSpeed_perThousandsRatedTorque = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.UInt16); OnPropertyChanged("MaxTorqueCtSpeed"); }
        }

        public string TorqueLimitText
        {
            get
            {
                // Rotary motor types, and any type not listed, get torque wording, while linear
                // types get force wording; the label is re-read from the motor settings on each
                // get, and this class raises no change event for it.
                switch (_ownerMotionController.ConfigHelper.MotorSettings.MotorType)
                {
                    case MotorTypes.SquirrelCageInduction:
                    case MotorTypes.Stepper:
                    case MotorTypes.RotaryBrushlessAC:
                    case MotorTypes.RotaryBrushlessDC:
                    case MotorTypes.RotaryBrushedDC:
                    case MotorTypes.RotaryVoiceCoil:
                        // Only this heading is upper-cased, and it uses the invariant culture so
                        // the result does not depend on the user's locale.
                        return "Torque Limits".ToUpperInvariant();
                    case MotorTypes.LinearBrushlessAC:
                    case MotorTypes.LinearBrushlessDC:
                    case MotorTypes.LinearVoiceCoil:
                    case MotorTypes.LinearBrushedDC:
                        return "Force Limits".ToUpperInvariant();
                }
                return "Torque Limits".ToUpperInvariant();
            }
        }

        public string PositiveTorqueLimitText
        {
            get
            {
                // The wording follows the motor type as in the heading above, but stays in mixed
                // case.
                switch (_ownerMotionController.ConfigHelper.MotorSettings.MotorType)
                {
                    case MotorTypes.SquirrelCageInduction:
                    case MotorTypes.Stepper:
                    case MotorTypes.RotaryBrushlessAC:
                    case MotorTypes.RotaryBrushlessDC:
                    case MotorTypes.RotaryBrushedDC:
                    case MotorTypes.RotaryVoiceCoil:
                        return "Maximum torque limit";
                    case MotorTypes.LinearBrushlessAC:
                    case MotorTypes.LinearBrushlessDC:
                    case MotorTypes.LinearVoiceCoil:
                    case MotorTypes.LinearBrushedDC:
                        return "Maximum force limit";
                }
                return "Maximum torque limit";
            }
        }

        public string NegativeTorqueLimitText
        {
            get
            {
                switch (_ownerMotionController.ConfigHelper.MotorSettings.MotorType)
                {
                    case MotorTypes.SquirrelCageInduction:
                    case MotorTypes.Stepper:
                    case MotorTypes.RotaryBrushlessAC:
                    case MotorTypes.RotaryBrushlessDC:
                    case MotorTypes.RotaryBrushedDC:
                    case MotorTypes.RotaryVoiceCoil:
                        return "Minimum torque limit";
                    case MotorTypes.LinearBrushlessAC:
                    case MotorTypes.LinearBrushlessDC:
                    case MotorTypes.LinearVoiceCoil:
                    case MotorTypes.LinearBrushedDC:
                        return "Minimum force limit";
                }
                return "Minimum torque limit";
            }
        }

        public string MaxTorqueCtSpeedText
        {
            get
            {
                switch (_ownerMotionController.ConfigHelper.MotorSettings.MotorType)
                {
                    case MotorTypes.SquirrelCageInduction:
                    case MotorTypes.Stepper:
                    case MotorTypes.RotaryBrushlessAC:
                    case MotorTypes.RotaryBrushlessDC:
                    case MotorTypes.RotaryBrushedDC:
                    case MotorTypes.RotaryVoiceCoil:
                        return "Maximum torque @ const speed";
                    case MotorTypes.LinearBrushlessAC:
                    case MotorTypes.LinearBrushlessDC:
                    case MotorTypes.LinearVoiceCoil:
                    case MotorTypes.LinearBrushedDC:
                        return "Maximum force @ const speed";
                }
                return "Maximum torque @ const speed";
            }
        }
        public string QuickStopDecelerationText
        {
            get
            {
                // These labels are fixed and do not depend on the motor type.
                return "Quick Stop Deceleration";
            }
        }

        public string QuickStopOptionText
        {
            get
            {
                return "Quick Stop Option";
            }
        }

        public string MaxMotorTorqueText
        {
            get
            {
                switch (_ownerMotionController.ConfigHelper.MotorSettings.MotorType)
                {
                    case MotorTypes.SquirrelCageInduction:
                    case MotorTypes.Stepper:
                    case MotorTypes.RotaryBrushlessAC:
                    case MotorTypes.RotaryBrushlessDC:
                    case MotorTypes.RotaryBrushedDC:
                    case MotorTypes.RotaryVoiceCoil:
                        return "Maximum motor torque";
                    case MotorTypes.LinearBrushlessAC:
                    case MotorTypes.LinearBrushlessDC:
                    case MotorTypes.LinearVoiceCoil:
                    case MotorTypes.LinearBrushedDC:
                        return "Maximum motor force";
                }
                return "Maximum motor torque";
            }
        } 
        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name of the changed property is ignored; any change refreshes the whole
            // category's sync indicator.
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.MotionLimits, _ownerMotionController);
        }
        #endregion
    }
}
