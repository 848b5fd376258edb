/*
 * Keeps five actuator settings (motor type, brake mode, shunt availability, position sensor and
 * velocity sensor) consistent across three places: the controller's dictionary objects, the
 * application model (ConfigHelper) and the drive-side model (ConfigHelperSync). GetMCObjects finds
 * the objects once per controller. Reads copy drive values into both models. Writes send
 * dictionary objects and refresh only the drive-side model. UpdateDictionaryFromApplicationModel
 * and UpdateModelsFromDictionary move values between the objects and the application model. The
 * review and resume methods compare or print the two models, and the shared helper
 * UpdateModelFromMCObjects also decides whether the sensorless window is enabled.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;
using MCManager.Models.Enums;

namespace MCManager.Models
{
    public class ActuatorCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// These texts are both display names and lookup keys. WriteParametersToDrive finds each
        /// review entry by matching its Name to one of them, so renaming a constant changes which
        /// entries get written.
        /// </summary>
        public const string MOTOR_TYPE_FRIENDLY_TEXT = "Motor type";
        public const string BRAKE_AVAILABLE_FRIENDLY_TEXT = "Brake mode";
        public const string SHUNT_AVAILABLE_FRIENDLY_TEXT = "Shunt available";
        private const string POSITION_SENSOR_FRIENDLY_TEXT = "Position sensor";
        private const string VELOCITY_SENSOR_FRIENDLY_TEXT = "Velocity sensor";

        /// <summary>
        /// Filled by GetMCObjects and set back to null if any lookup throws. Every method except
        /// WriteParametersToDrive skips a setting whose object is null.
        /// </summary>
        private MCObject _motorTypeObject;
        private MCObject _brakeAvailableObject;
        private MCObject _shuntAvailableObject;
        private MCObject _positionSensorObject;
        private MCObject _velocitySensorObject;

        public ActuatorCategoryHelper(MotionController motionController) : base(motionController)
        {
        }

        /// <summary>
        /// Turns each non-null object into model values. Value feeds ConfigHelper and SyncValue
        /// feeds ConfigHelperSync. With onlyUpdateDriveModel true, only ConfigHelperSync changes,
        /// so values the user has edited but not written survive a write. Each object is a separate
        /// optional argument, so callers name the one they pass; the positional call in
        /// UpdateModelsFromDictionary must follow this parameter order, where shunt comes last.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject motorTypeObject = null, MCObject brakeAvailableObject = null, MCObject positionSensorObject = null, MCObject velocitySensorObject = null, MCObject shuntAvailableObject = null)
        {
            if (motorTypeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // The object value is read as an unsigned 16-bit number and cast straight to
                    // MotorTypes.
                    motionController.ConfigHelper.MotorSettings.MotorType = (MotorTypes)DataConverter.getNumericValueU16(motorTypeObject.Value);
                    // This sensorless decision follows the application model's motor type. A
                    // velocity sensor object handled later in the same call can override it.
                    if (motionController.ConfigHelper.MotorSettings.MotorType == MotorTypes.RotaryBrushlessAC)
                    {
                        motionController.OnlineInfo.IsSensorlessWindowEnabled = true;
                    }
                    else
                    {
                        motionController.OnlineInfo.IsSensorlessWindowEnabled = false;
                    }
                }
                // The drive-side model is refreshed even when onlyUpdateDriveModel is false.
                motionController.ConfigHelperSync.MotorSettings.MotorType = (MotorTypes)DataConverter.getNumericValueU16(motorTypeObject.SyncValue);
            }

            if (brakeAvailableObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.BrakeSettings.IsBrakeAvailable = SettingsBrake.getAvailableBrakeFromValue(brakeAvailableObject.Value);
                }
                motionController.ConfigHelperSync.BrakeSettings.IsBrakeAvailable = SettingsBrake.getAvailableBrakeFromValue(brakeAvailableObject.SyncValue);
            }

            if (shuntAvailableObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ShuntSettings.IsShuntAvailable = SettingsShunt.getAvailableShuntFromValue(shuntAvailableObject.Value);
                }
                motionController.ConfigHelperSync.ShuntSettings.IsShuntAvailable = SettingsShunt.getAvailableShuntFromValue(shuntAvailableObject.SyncValue);
            }

            if (positionSensorObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.FeedbacksSettings.PositionSensor = SettingsFeedbacks.getPositionSensorFromValue(positionSensorObject.Value);
                }
                motionController.ConfigHelperSync.FeedbacksSettings.PositionSensor = SettingsFeedbacks.getPositionSensorFromValue(positionSensorObject.SyncValue);
            }

            if (velocitySensorObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.FeedbacksSettings.VelocitySensor = SettingsFeedbacks.getVelocitySensorFromValue(velocitySensorObject.Value);
                }
                motionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor = SettingsFeedbacks.getVelocitySensorFromValue(velocitySensorObject.SyncValue);

                // This decision uses the drive-side models. For example, if motor type
                // RotaryBrushlessAC first enabled the window, and the velocity sensor and
                // commutation sensor are both not Sensorless, the window ends up disabled. If the
                // velocity sensor is not Sensorless but the commutation sensor is, the flag keeps
                // whatever it had before.
                if (motionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor == VelocityFeedbacks.Sensorless)
                {
                    motionController.OnlineInfo.IsSensorlessWindowEnabled = true;
                }
                else if (motionController.ConfigHelperSync.CommutationSettings.CommutationSensor != PositionFeedbacks.Sensorless)
                {
                    motionController.OnlineInfo.IsSensorlessWindowEnabled = false;
                }
                // The toolbar is refreshed every time a velocity sensor object is passed, whether
                // or not the flag changed.
                Toolbar.Instance.UpdateToolbarSensorlessItem();
            }
        }

        protected override void GetMCObjects()
        {
            try
            {
                // Objects are found by index and subindex strings. The two sensor objects share
                // one index and differ only in subindex.
                _motorTypeObject = _motionController.getObjectByIndex("0x6402", "0x00");
                _brakeAvailableObject = _motionController.getObjectByIndex("0x2a05", "0x01");
                _shuntAvailableObject = _motionController.getObjectByIndex("0x2103", "0x01");
                _positionSensorObject = _motionController.getObjectByIndex("0x2310", "0x03");
                _velocitySensorObject = _motionController.getObjectByIndex("0x2310", "0x02");
            }
            catch
            {
                // All five are cleared so no partly filled set stays behind. The rethrow lets the
                // base class show the error.
                _motorTypeObject = null;
                _brakeAvailableObject = null;
                _shuntAvailableObject = null;
                _positionSensorObject = null;
                _velocitySensorObject = null;
                throw;
            }
        }

        protected override bool AreNotSynchedValues()
        {
            // Compares the two models directly, not the dictionary objects. A setting whose object
            // is null is still compared.
            if (_motionController.ConfigHelperSync.MotorSettings.MotorType != _motionController.ConfigHelper.MotorSettings.MotorType
                || _motionController.ConfigHelperSync.BrakeSettings.IsBrakeAvailable != _motionController.ConfigHelper.BrakeSettings.IsBrakeAvailable
                || _motionController.ConfigHelperSync.ShuntSettings.IsShuntAvailable != _motionController.ConfigHelper.ShuntSettings.IsShuntAvailable
                || _motionController.ConfigHelperSync.FeedbacksSettings.PositionSensor != _motionController.ConfigHelper.FeedbacksSettings.PositionSensor
                || _motionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor != _motionController.ConfigHelper.FeedbacksSettings.VelocitySensor)
            {
                return true;
            }
            return false;
        }

        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // Holds every read result, successful or failed. The base class later splits them into
            // success objects and errors.
            ObservableCollection<MCObjectIOResult> ioObjectsErrors = new ObservableCollection<MCObjectIOResult>();

            if (_motorTypeObject != null)
            {
                // A confirmed read is followed by passing false, so both models take the values
                // just read from the drive.
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_motorTypeObject);
                UpdateModelFromMCObjects(_motionController, false, ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }

            if (_brakeAvailableObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_brakeAvailableObject);
                UpdateModelFromMCObjects(_motionController, false, brakeAvailableObject: ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }

            if (_shuntAvailableObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_shuntAvailableObject);
                UpdateModelFromMCObjects(_motionController, false, shuntAvailableObject: ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }

            if (_positionSensorObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_positionSensorObject);
                UpdateModelFromMCObjects(_motionController, false, positionSensorObject: ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }

            if (_velocitySensorObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_velocitySensorObject);
                // Velocity is read last, so its sensorless decision overrides the one made from
                // motor type earlier in this loop.
                UpdateModelFromMCObjects(_motionController, false, velocitySensorObject: ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }

            return ioObjectsErrors;
        }

        // The exceptions are not catched to be caught by the calling method
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> ioObjectsErrors = new ObservableCollection<MCObjectIOResult>();

            // Motor type
            ReviewParameterInfo motorTypeValue = reviewValues.FirstOrDefault(value => value.Name == MOTOR_TYPE_FRIENDLY_TEXT);
            // FirstOrDefault takes the first entry with this name if several share it. A missing
            // entry, or one whose IsActive is not true, skips the write.
            if (motorTypeValue != null && motorTypeValue.IsActive == true)
            {
                // Sends the object as it stands in the dictionary. The value must already be
                // there, for example from UpdateDictionaryFromApplicationModel when the base
                // caller asks for it before writing.
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_motorTypeObject);
                // Passing true updates only ConfigHelperSync from the written object, leaving the
                // application model as the user set it.
                UpdateModelFromMCObjects(_motionController, true, ioResult.Object);
                ioObjectsErrors.Add(ioResult);
                // The toolbar is refreshed here for motor type, which UpdateModelFromMCObjects
                // does not do for that object.
                Toolbar.Instance.UpdateToolbarSensorlessItem();
            }

            // Brake available
            ReviewParameterInfo brakeAvailableValue = reviewValues.FirstOrDefault(value => value.Name == BRAKE_AVAILABLE_FRIENDLY_TEXT);
            if (brakeAvailableValue != null && brakeAvailableValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_brakeAvailableObject);
                UpdateModelFromMCObjects(_motionController, true, brakeAvailableObject: ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }
            
            // Shunt availabel
            ReviewParameterInfo shuntAvailableValue = reviewValues.FirstOrDefault(value => value.Name == SHUNT_AVAILABLE_FRIENDLY_TEXT);
            if (shuntAvailableValue != null && shuntAvailableValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_shuntAvailableObject);
                UpdateModelFromMCObjects(_motionController, true, shuntAvailableObject: ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }

            // Position sensor
            ReviewParameterInfo positionSensorValue = reviewValues.FirstOrDefault(value => value.Name == POSITION_SENSOR_FRIENDLY_TEXT);
            if (positionSensorValue != null && positionSensorValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_positionSensorObject);
                UpdateModelFromMCObjects(_motionController, true, positionSensorObject: ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }

            // Velocity sensor
            ReviewParameterInfo velocitySensorvalue = reviewValues.FirstOrDefault(value => value.Name == VELOCITY_SENSOR_FRIENDLY_TEXT);
            if (velocitySensorvalue != null && velocitySensorvalue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_velocitySensorObject);
                UpdateModelFromMCObjects(_motionController, true, velocitySensorObject: ioResult.Object);
                ioObjectsErrors.Add(ioResult);
            }

            return ioObjectsErrors;
        }

        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_motorTypeObject != null)
            {
                // The enum is cast to UInt16 and written as decimal text; an enum value of 3
                // becomes "3". This is the reverse of the U16 read in UpdateModelFromMCObjects.
                _motionController.setObjectValue(_motorTypeObject, ((UInt16)_motionController.ConfigHelper.MotorSettings.MotorType).ToString());
            }

            if (_brakeAvailableObject != null)
            {
                _motionController.setObjectValue(_brakeAvailableObject, SettingsBrake.getValueFromAvailableBrake(_motionController.ConfigHelper.BrakeSettings.IsBrakeAvailable));
            }

            if (_shuntAvailableObject != null)
            {
                _motionController.setObjectValue(_shuntAvailableObject, SettingsShunt.getValueFromAvailableShunt(_motionController.ConfigHelper.ShuntSettings.IsShuntAvailable));
            }

            if (_positionSensorObject != null)
            {
                _motionController.setObjectValue(_positionSensorObject, SettingsFeedbacks.getValueFromPositionSensor(_motionController.ConfigHelper.FeedbacksSettings.PositionSensor));
            }

            if (_velocitySensorObject != null)
            {
                _motionController.setObjectValue(_velocitySensorObject, SettingsFeedbacks.getValueFromVelocitySensor(_motionController.ConfigHelper.FeedbacksSettings.VelocitySensor));
            }
        }

        protected override void UpdateModelsFromDictionary()
        {
            // All present objects are applied in one call, in the order motor, brake, shunt,
            // position, velocity. Null objects are skipped inside.
            UpdateModelFromMCObjects(_motionController, 
                false,
                _motorTypeObject, 
                _brakeAvailableObject, 
                _positionSensorObject, 
                _velocitySensorObject,
                _shuntAvailableObject);
        }

        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> modifiedValues = new ObservableCollection<ReviewParameterInfo>();

            if (_motorTypeObject != null)
            {
                // The arguments are the name, the drive-side value, the application value, units
                // "-" (no units shown) and whether the two agree. Base methods filter on that last
                // flag and print Name, UserValue and Units.
                modifiedValues
                    .Add(new ReviewParameterInfo(MOTOR_TYPE_FRIENDLY_TEXT,
                                                MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(
                                                _motionController.ConfigHelperSync.MotorSettings.MotorType),
                                                MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(
                                                _motionController.ConfigHelper.MotorSettings.MotorType),
                                                "-",
                                                _motionController.ConfigHelperSync.MotorSettings.MotorType == _motionController.ConfigHelper.MotorSettings.MotorType));
            }

            // The brake entry is offered only when a device instance exists, the node with this
            // NodeID is found on the first channel, and that node reports brake capability.
            if (_brakeAvailableObject != null && 
                _motionController.OnlineInfo.Device.Instance != null &&
                _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID) != null &&
                _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).DriveCapabilities.HasBrake)
            {
                modifiedValues
                    .Add(new ReviewParameterInfo(BRAKE_AVAILABLE_FRIENDLY_TEXT,
                                                _motionController.ConfigHelperSync.BrakeSettings.IsBrakeAvailable,
                                                _motionController.ConfigHelper.BrakeSettings.IsBrakeAvailable,
                                                "-",
                                                _motionController.ConfigHelperSync.BrakeSettings.IsBrakeAvailable == _motionController.ConfigHelper.BrakeSettings.IsBrakeAvailable));
            }

            if (_shuntAvailableObject != null)
            {
                modifiedValues
                    .Add(new ReviewParameterInfo(SHUNT_AVAILABLE_FRIENDLY_TEXT,
                                                _motionController.ConfigHelperSync.ShuntSettings.IsShuntAvailable,
                                                _motionController.ConfigHelper.ShuntSettings.IsShuntAvailable,
                                                "-",
                                                _motionController.ConfigHelperSync.ShuntSettings.IsShuntAvailable == _motionController.ConfigHelper.ShuntSettings.IsShuntAvailable));
            }

            if (_positionSensorObject != null)
            {
                // Agreement for the position sensor is decided by comparing the localized
                // description texts of the two values, not the enum values themselves.
                modifiedValues
                    .Add(new ReviewParameterInfo(POSITION_SENSOR_FRIENDLY_TEXT,
                                                MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(
                                                _motionController.ConfigHelperSync.FeedbacksSettings.PositionSensor),
                                                MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(
                                                _motionController.ConfigHelper.FeedbacksSettings.PositionSensor),
                                                "-",
                                                MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(
                                                _motionController.ConfigHelperSync.FeedbacksSettings.PositionSensor) 
                                                == MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(
                                                _motionController.ConfigHelper.FeedbacksSettings.PositionSensor)));
            }

            if (_velocitySensorObject != null)
            {
                modifiedValues
                    .Add(new ReviewParameterInfo(VELOCITY_SENSOR_FRIENDLY_TEXT,
                                                MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(
                                                _motionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor),
                                                MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(
                                                _motionController.ConfigHelper.FeedbacksSettings.VelocitySensor),
                                                "-",
                                                _motionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor
                                                == _motionController.ConfigHelper.FeedbacksSettings.VelocitySensor));
            }

            return modifiedValues;
        }

        protected override string GetResumeCategoryInfo()
        {
            // The summary prints application-model values only, under a header built from the
            // localized Actuator category name.
            string categoryInfoAsText = (MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(Category.Actuator) + " resume:\n\n");

            if (_motorTypeObject != null)
            {
                categoryInfoAsText += "Motor type = " + MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(_motionController.ConfigHelper.MotorSettings.MotorType) + "\n";
            }

            if (_brakeAvailableObject != null &&
                _motionController.OnlineInfo.Device.Instance != null &&
                _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID) != null &&
                _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).DriveCapabilities.HasBrake)
            {
                // The brake value is joined with its ToString text. The same device and capability
                // checks as in GetFriendlyCategoryInfo apply.
                categoryInfoAsText += "Brake mode = " + _motionController.ConfigHelper.BrakeSettings.IsBrakeAvailable + "\n";
            }

            if (_shuntAvailableObject != null)
            {
                categoryInfoAsText += "Shunt available = " + _motionController.ConfigHelper.ShuntSettings.IsShuntAvailable + "\n";
            }

            if (_positionSensorObject != null)
            {
                categoryInfoAsText += "Position sensor = " + MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(_motionController.ConfigHelper.FeedbacksSettings.PositionSensor) + "\n";
            }

            if (_velocitySensorObject != null)
            {
                // This last line has no trailing newline, so the text ends right after the
                // velocity sensor description.
                categoryInfoAsText += "Velocity sensor = " + MCManager.ViewModels.ViewHelpers.EnumExtender.GetLocalizedDescription(_motionController.ConfigHelper.FeedbacksSettings.VelocitySensor);
            }

            return categoryInfoAsText;
        }

        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            // This category contributes no motion parameters.
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
