/*
 * Holds the feedback-sensor choice for one motion controller and keeps the controller's warnings,
 * units resolution and tree view in step whenever that choice changes. The constructor builds the
 * lists of selectable position and velocity sensors from the node's reported capabilities, or from
 * every known feedback when they can't be read. The static helpers convert between the device's
 * numeric sensor codes and the enums in both directions. The two activity checks read the sensor
 * settings through the owner controller's ConfigHelper rather than this instance's fields. Any
 * property change marks the Actuator category's node as not in sync.
 */
using MCLIB_NET;
using MCManager.Models.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class SettingsFeedbacks : ViewModelBase
    {
        private PositionFeedbacks _positionSensor;
        private ObservableCollection<PositionFeedbacks> _positionSensorValues;

        private VelocityFeedbacks _velocitySensor;
        private ObservableCollection<VelocityFeedbacks> _velocitySensorValues;
        
        private MotionController _ownerMotionController;

        /// <summary>
        /// The owner must be stored before createAvailableValues runs, because that method queries
        /// it. The defaults are written to the backing fields rather than through the setters, so
        /// construction fires no warning updates or change events. The PropertyChanged handler is
        /// attached last, so building the value lists does not trigger it either.
        /// </summary>
        public SettingsFeedbacks(MotionController motionController) : base() 
        {
            _ownerMotionController = motionController;

            createAvailableValues();

            _positionSensor = PositionFeedbacks.None;
            _velocitySensor = VelocityFeedbacks.None;

            PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        public PositionFeedbacks PositionSensor
        { 
            get
            { 
                return _positionSensor;
            }
            // There is no equality check, so assigning the current value again still reruns every
            // update below. The warnings are refreshed before listeners are notified, while the
            // resolution and tree visibility are recomputed after. Unlike the velocity setter,
            // this one also refreshes the homing and PWM capture warnings.
            set
            { 
                _positionSensor = value;
                _ownerMotionController.UpdateUnitSettingsWarnings();
                _ownerMotionController.UpdateFeedbacksWarnings();
                _ownerMotionController.UpdateHomingSettingsWarnings();
                _ownerMotionController.UpdateMotionSettingsWarnings();
                _ownerMotionController.UpdatePWMCaptureWarnings();
                OnPropertyChanged("PositionSensor");
                _ownerMotionController.UnitsConverter.CalculateResolution();
                _ownerMotionController.setTreeNodesVisibility();
            }
        }

        public ObservableCollection<PositionFeedbacks> PositionSensorValues
        {
            get
            {
                return _positionSensorValues;
            }
            // Replacing the list raises PropertyChanged, so it also triggers the Actuator
            // not-in-sync refresh through SettingsProfiler_PropertyChanged.
            set
            {
                _positionSensorValues = value;
                OnPropertyChanged("PositionSensorValues");
            }
        }
        public VelocityFeedbacks VelocitySensor
        {
            get
            {
                return _velocitySensor;
            }
            // Uses the same sequence as PositionSensor but refreshes only the unit, feedback and
            // motion warnings.
            set
            {
                _velocitySensor = value;
                _ownerMotionController.UpdateUnitSettingsWarnings();
                _ownerMotionController.UpdateFeedbacksWarnings();
                _ownerMotionController.UpdateMotionSettingsWarnings();
                OnPropertyChanged("VelocitySensor");
                _ownerMotionController.UnitsConverter.CalculateResolution();
                _ownerMotionController.setTreeNodesVisibility();
            }
        }
        public ObservableCollection<VelocityFeedbacks> VelocitySensorValues
        {
            get
            {
                return _velocitySensorValues;
            }
            set
            {
                _velocitySensorValues = value;
                OnPropertyChanged("VelocitySensorValues");
            }
        }


        /// <summary>
        /// The string is reduced to a byte by DataConverter.getNumericValueU8 before the switch.
        /// Codes that are not listed, such as 0x03, 0x0A and 0x0C, fall to None, just as 0x09 does.
        /// For example, a parsed value of 13 (0x0D) gives Panasonic, and
        /// getValueFromPositionSensor(Panasonic) returns "0xD", so known codes survive a round
        /// trip.
        /// </summary>
        public static PositionFeedbacks getPositionSensorFromValue(string value_str)
        {
            PositionFeedbacks positionSensor;
            byte value = DataConverter.getNumericValueU8(value_str);
            switch (value)
            {
                case 0x00:
                    positionSensor = PositionFeedbacks.DigitalEncoder;
                    break;
                case 0x01:
                    positionSensor = PositionFeedbacks.DigitalHalls;
                    break;
                case 0x02:
                    positionSensor = PositionFeedbacks.AnalogHalls;
                    break;
                case 0x04:
                    positionSensor = PositionFeedbacks.AnalogSignal;
                    break;
                case 0x05:
                    positionSensor = PositionFeedbacks.SSIAbsoluteEncoder;
                    break;
                case 0x06:
                    positionSensor = PositionFeedbacks.SinCos;
                    break;
                case 0x07:
                    positionSensor = PositionFeedbacks.PWMSignal;
                    break;
                case 0x08:
                    positionSensor = PositionFeedbacks.Resolver;
                    break;
                case 0x0B:
                    positionSensor = PositionFeedbacks.Simulated;
                    break;
                case 0x09:
                    positionSensor = PositionFeedbacks.None;
                    break;
                case 0x0D:
                    positionSensor = PositionFeedbacks.Panasonic;
                    break;
                default:
                    positionSensor = PositionFeedbacks.None;
                    break;
            }
            return positionSensor;
        }

        /// <summary>
        /// Code 0x02 and every unlisted byte both map to None. Code 0x03 is Sensorless and 0x04 is
        /// DigitalHalls, so the order here does not follow the enum order.
        /// </summary>
        public static VelocityFeedbacks getVelocitySensorFromValue(string value_str)
        {
            VelocityFeedbacks velocitySensor;
            byte value = DataConverter.getNumericValueU8(value_str);
            switch (value)
            {
                case 0x00:
                    velocitySensor = VelocityFeedbacks.EstimateFromPosition;
                    break;
                case 0x01:
                    velocitySensor = VelocityFeedbacks.Tachometer;
                    break;
                case 0x02:
                    velocitySensor = VelocityFeedbacks.None;
                    break;
                case 0x04:
                    velocitySensor = VelocityFeedbacks.DigitalHalls;
                    break;
                case 0x03:
                    velocitySensor = VelocityFeedbacks.Sensorless;
                    break;
                default:
                    velocitySensor = VelocityFeedbacks.None;
                    break;
            }
            return velocitySensor;
        }

        /// <summary>
        /// This is the inverse of getPositionSensorFromValue. It returns short hex text without
        /// leading zeros, so Resolver becomes "0x8" and None becomes "0x9". Enum values that are
        /// not listed give an empty string.
        /// </summary>
        public static string getValueFromPositionSensor(PositionFeedbacks positionFeedback)
        {
            string value_str;
            switch (positionFeedback)
            {
                case PositionFeedbacks.DigitalEncoder:
                    value_str = "0x0";
                    break;
                case PositionFeedbacks.DigitalHalls:
                    value_str = "0x1";
                    break;
                case PositionFeedbacks.AnalogHalls:
                    value_str = "0x2";
                    break;
                case PositionFeedbacks.AnalogSignal:
                    value_str = "0x4";
                    break;
                case PositionFeedbacks.SSIAbsoluteEncoder:
                    value_str = "0x5";
                    break;
                case PositionFeedbacks.SinCos:
                    value_str = "0x6";
                    break;
                case PositionFeedbacks.PWMSignal:
                    value_str = "0x7";
                    break;
                case PositionFeedbacks.Resolver:
                    value_str = "0x8";
                    break;
                case PositionFeedbacks.Simulated:
                    value_str = "0xB";
                    break;
                case PositionFeedbacks.None:
                    value_str = "0x9";
                    break;
                case PositionFeedbacks.Panasonic:
                    value_str = "0xD";
                    break;

                default:
                    value_str = "";
                    break;
            }
            return value_str;
        }

        /// <summary>
        /// This is the inverse of getVelocitySensorFromValue: None is written as "0x2" and
        /// Sensorless as "0x3". Unlisted enum values give an empty string.
        /// </summary>
        public static string getValueFromVelocitySensor(VelocityFeedbacks velocityFeedback)
        {
            string value_str;
            switch (velocityFeedback)
            {
                case VelocityFeedbacks.EstimateFromPosition:
                    value_str = "0x0";
                    break;
                case VelocityFeedbacks.Tachometer:
                    value_str = "0x1";
                    break;
                case VelocityFeedbacks.None:
                    value_str = "0x2";
                    break;
                case VelocityFeedbacks.DigitalHalls:
                    value_str = "0x4";
                    break;
                case VelocityFeedbacks.Sensorless:
                    value_str = "0x3";
                    break;
                default:
                    value_str = "";
                    break;
            }
            return value_str;
        }

        public bool IsPositionFeedBackActive() 
        {
            // Because && binds tighter than ||, this reads as "sensor is not None" OR ("sensor is
            // Simulated" AND "motor is Stepper").
            return (_ownerMotionController.ConfigHelper.FeedbacksSettings.PositionSensor != PositionFeedbacks.None || (_ownerMotionController.ConfigHelper.FeedbacksSettings.PositionSensor == PositionFeedbacks.Simulated) && _ownerMotionController.ConfigHelper.MotorSettings.MotorType == MotorTypes.Stepper);
        }

        public bool IsVelocityFeedBackActive()
        {
            // Sensorless counts as active on its own, and None counts as inactive. For example,
            // with Tachometer selected and the position sensor set to None, active starts true but
            // the check below replaces it with false.
            bool active = (_ownerMotionController.ConfigHelper.FeedbacksSettings.VelocitySensor != VelocityFeedbacks.None);
            // These three velocity sources depend on position feedback, so for them the result
            // becomes whatever IsPositionFeedBackActive returns.
            if ((_ownerMotionController.ConfigHelper.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.EstimateFromPosition) || (_ownerMotionController.ConfigHelper.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.DigitalHalls) || (_ownerMotionController.ConfigHelper.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.Tachometer))
                active = IsPositionFeedBackActive();
            return active;
        }

        #region Helper
        /// <summary>
        /// Every property change on this object, including replacing a value list, refreshes the
        /// not-in-sync marker for the Actuator category.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Actuator, _ownerMotionController);
        }
        #endregion

        #region Private helper
        private void createAvailableValues()
        {
            _positionSensorValues = new ObservableCollection<PositionFeedbacks>();

            // Get the node capabilities (if any)
            List<EFeedbacksManaged> temp;
            try
            {
                // The capabilities come from the first channel of the online device. Any exception
                // thrown along this chain, for example when there is no device or node, is
                // swallowed and treated as "capabilities unknown".
                temp = _ownerMotionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_ownerMotionController.OnlineInfo.NodeID).DriveCapabilities.SupportedFeedbacks;
            }
            catch
            {
                temp = null;
            }

            // With no capability list, every EFeedbacksManaged value is treated as supported, so
            // the full set of choices is offered.
            if (temp == null)
            {
                // Add all values
                temp = new List<EFeedbacksManaged>();
                foreach (EFeedbacksManaged value in Enum.GetValues(typeof(EFeedbacksManaged)))
                    temp.Add(value);
            }

            // The loop walks the enum rather than the capability list, so the entries come out in
            // the enum's declaration order and a code repeated in the capability list is still
            // added once. Velocity-only codes such as Tachometer fall to the default case and are
            // skipped here.
            foreach (EFeedbacksManaged e in Enum.GetValues(typeof(EFeedbacksManaged)))
            {
                // Verify if is supported
                if (temp.Contains(e))
                {
                    switch (e)
                    {
                        case EFeedbacksManaged.DigitalEncoder:
                            _positionSensorValues.Add(PositionFeedbacks.DigitalEncoder);
                            break;
                        case EFeedbacksManaged.DigitalHalls:
                            _positionSensorValues.Add(PositionFeedbacks.DigitalHalls);
                            break;
                        case EFeedbacksManaged.AnalogHalls:
                            _positionSensorValues.Add(PositionFeedbacks.AnalogHalls);
                            break;
                        case EFeedbacksManaged.AnalogSignal:
                            _positionSensorValues.Add(PositionFeedbacks.AnalogSignal);
                            break;
                        case EFeedbacksManaged.SinCos:
                            _positionSensorValues.Add(PositionFeedbacks.SinCos);
                            break;
                        case EFeedbacksManaged.SSIAbsoluteEncoder:
                            _positionSensorValues.Add(PositionFeedbacks.SSIAbsoluteEncoder);
                            break;
                        case EFeedbacksManaged.PWMSignal:
                            _positionSensorValues.Add(PositionFeedbacks.PWMSignal);
                            break;
                        case EFeedbacksManaged.Resolver:
                            _positionSensorValues.Add(PositionFeedbacks.Resolver);
                            break;
                        case EFeedbacksManaged.Simulated:
                            _positionSensorValues.Add(PositionFeedbacks.Simulated);
                            break;
                        case EFeedbacksManaged.Panasonic:
                            _positionSensorValues.Add(PositionFeedbacks.Panasonic);
                            break;
                        default:
                            break;
                    }
                }
            }
            // None is always offered, and always as the last position choice, whatever the device
            // reports.
            _positionSensorValues.Add(PositionFeedbacks.None);

            
            _velocitySensorValues = new ObservableCollection<VelocityFeedbacks>();
            // EstimateFromPosition and DigitalHalls are always offered. Tachometer depends on the
            // capability list.
            _velocitySensorValues.Add(VelocityFeedbacks.EstimateFromPosition);
            if (temp.Contains(EFeedbacksManaged.Tachometer))
                _velocitySensorValues.Add(VelocityFeedbacks.Tachometer);
            _velocitySensorValues.Add(VelocityFeedbacks.DigitalHalls);
            // Sensorless is offered only when SensorlessNCBF is supported, object 0x2360 sub-index
            // 0x00 exists, and its value read as base-16 is above 7. For example, "0x8" gives 8
            // and passes, while "0x7" does not.
            if (temp.Contains(EFeedbacksManaged.SensorlessNCBF) && _ownerMotionController.getObjectByIndex("0x2360", "0x00") != null && Convert.ToInt32(_ownerMotionController.getObjectByIndex("0x2360", "0x00").Value, 16) > 7)
                _velocitySensorValues.Add(VelocityFeedbacks.Sensorless);
            _velocitySensorValues.Add(VelocityFeedbacks.None);
        }
        #endregion
    }
}
