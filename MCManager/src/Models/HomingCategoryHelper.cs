/*
 * Keeps a drive's homing parameters in step between drive dictionary objects and two
 * HomingSettings models: ConfigHelper holds the application's values and ConfigHelperSync holds
 * what the drive last reported or confirmed. GetMCObjects first looks up the eight dictionary
 * objects. Reads, writes and dictionary refreshes then route every object through one shared
 * static routine, which decides which model each value lands in. The review methods compare the
 * two models field by field to show what differs. The write path picks parameters by matching
 * review row names against the class constants, so the rows it gets must come from
 * GetFriendlyCategoryInfo or carry the same names.
 */
using MCManager.Models.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;

using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Homing category helper over the base category workflow; all per-drive state lives in the
    /// eight object fields plus the controller's two HomingSettings models.
    /// </summary>
    public class HomingCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// Review row names; WriteParametersToDrive finds rows by exact string match against these
        /// same constants, so a changed text changes both the shown label and the lookup key
        /// together.
        /// </summary>
        public const string HOMING_METHOD_FRIENDLY_TEXT = "Homing method";
        public const string STARTUP_HOMING_SENSOR_FRIENDLY_TEXT = "Startup homing sensor";
        public const string HOMING_ACCELERATION_FRIENDLY_TEXT = "Homing acceleration";
        public const string HOMING_OFFSET_FRIENDLY_TEXT = "Homing offset";
        public const string HOMING_TIMEOUT_FRIENDLY_TEXT = "Homing timeout";
        public const string SPEED_SWITCH_SEARCH_FRIENDLY_TEXT = "Homing speed switch search";
        public const string SPEED_INDEX_SEARCH_FRIENDLY_TEXT = "Homing speed pulse search";
        public const string TORQUE_LIMIT_FRIENDLY_TEXT = "Homing torque limit";


        /// <summary>
        /// Dictionary objects for the eight homing parameters, null until GetMCObjects finds them
        /// and reset to null if any lookup fails; read, dictionary and review methods skip a
        /// parameter whose object is null.
        /// </summary>
        private MCObject _homingMethodObject = null;
        private MCObject _homingStartupSensorObject = null;
        private MCObject _homingAccelerationObject = null;
        private MCObject _homingOffsetObject = null;
        private MCObject _homingTimeoutObject = null;
        private MCObject _homingSpeedSwitchSearchObject = null;
        private MCObject _homingSpeedIndexSearchObject = null;
        private MCObject _homingTorqueLimitObject = null;

        /// <summary>
        /// Only hands the controller to the base class; the object fields stay null until
        /// GetMCObjects runs.
        /// </summary>
        public HomingCategoryHelper(MotionController motionController)
            : base(motionController)
        {
        }

        /// <summary>
        /// Copies values from dictionary objects into the two models: ConfigHelper takes each
        /// object's Value, ConfigHelperSync takes its SyncValue. With onlyUpdateDriveModel true
        /// only ConfigHelperSync changes and ConfigHelper keeps what it held. Arguments are
        /// positional and optional, and the startup sensor comes last, after torque limit, so a
        /// call that sets only it passes seven nulls first; shifting the order would silently route
        /// values into the wrong field.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController,
                                                     bool onlyUpdateDriveModel,
                                                     MCObject homingMethodObject = null,
                                                     MCObject homingAccelerationObject = null,
                                                     MCObject homingOffsetObject = null,
                                                     MCObject homingTimeoutObject = null,
                                                     MCObject homingSpeedSwitchSearchObject = null,
                                                     MCObject homingSpeedIndexSearchObject = null,
                                                     MCObject homingTorqueLimitObject = null,
                                                     MCObject homingStartupMethodObject = null)
        {
            // Each block is independent; a null argument leaves that parameter unchanged in both
            // models, which lets callers refresh one field at a time.
            if (homingMethodObject != null)
            {
                // update the other application model if needed
                if (!onlyUpdateDriveModel)
                {
                    // The 8-bit number is cast straight to HomingMethods; an enum cast does no
                    // range check, so a number with no named member is still stored as that
                    // number.
                    motionController.ConfigHelper.HomingSettings.HomingMethod = (HomingMethods)DataConverter.getNumericValue8(homingMethodObject.Value);
                }

                // update the drive model
                motionController.ConfigHelperSync.HomingSettings.HomingMethod = (HomingMethods)DataConverter.getNumericValue8(homingMethodObject.SyncValue);
            }

            // Maps the raw value through SettingsHoming; UpdateDictionaryFromApplicationModel uses
            // the inverse mapping, so the two must stay consistent for a value to survive a round
            // trip.
            if (homingStartupMethodObject != null)
            {
                // update the other application model if needed
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.HomingSettings.StartupHomingSensor = SettingsHoming.getStartupHomingSensorByValue(homingStartupMethodObject.Value);
                }

                // update the drive model
                motionController.ConfigHelperSync.HomingSettings.StartupHomingSensor = SettingsHoming.getStartupHomingSensorByValue(homingStartupMethodObject.SyncValue);
            }

            // Acceleration, timeout and both search speeds are read as unsigned 32-bit, torque
            // limit as unsigned 16-bit.
            if (homingAccelerationObject != null)
            {
                // update the other application model if needed
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.HomingSettings.HomingAcceleration = DataConverter.getNumericValueU32(homingAccelerationObject.Value);
                }

                // update the drive model
                motionController.ConfigHelperSync.HomingSettings.HomingAcceleration = DataConverter.getNumericValueU32(homingAccelerationObject.SyncValue);
            }
            
            if (homingOffsetObject != null)
            {
                // update the other application model if needed
                if (!onlyUpdateDriveModel)
                {
                    // Offset alone is read as a signed 32-bit number, so negative offsets come
                    // through with their sign.
                    motionController.ConfigHelper.HomingSettings.HomingOffset = DataConverter.getNumericValue32(homingOffsetObject.Value);
                }

                // update the drive model
                motionController.ConfigHelperSync.HomingSettings.HomingOffset = DataConverter.getNumericValue32(homingOffsetObject.SyncValue);
            }

            if (homingTimeoutObject != null)
            {
                // update the other application model if needed
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.HomingSettings.HomingTimeout = DataConverter.getNumericValueU32(homingTimeoutObject.Value);
                }
                
                // update the drive model
                motionController.ConfigHelperSync.HomingSettings.HomingTimeout = DataConverter.getNumericValueU32(homingTimeoutObject.SyncValue);
            }

            if (homingSpeedSwitchSearchObject != null)
            {
                // update the other application model if needed
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.HomingSettings.SpeedSwitchSearch = DataConverter.getNumericValueU32(homingSpeedSwitchSearchObject.Value);
                }

                // update the drive model
                motionController.ConfigHelperSync.HomingSettings.SpeedSwitchSearch = DataConverter.getNumericValueU32(homingSpeedSwitchSearchObject.SyncValue);
            }

            if (homingSpeedIndexSearchObject != null)
            {
                // update the other application model if needed
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.HomingSettings.SpeedIndexSearch = DataConverter.getNumericValueU32(homingSpeedIndexSearchObject.Value);
                }

                // update the drive model
                motionController.ConfigHelperSync.HomingSettings.SpeedIndexSearch = DataConverter.getNumericValueU32(homingSpeedIndexSearchObject.SyncValue);
            }

            if (homingTorqueLimitObject != null)
            {
                // update the other application model if needed
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.HomingSettings.TorqueLimit = DataConverter.getNumericValueU16(homingTorqueLimitObject.Value);
                }

                // update the drive model
                motionController.ConfigHelperSync.HomingSettings.TorqueLimit = DataConverter.getNumericValueU16(homingTorqueLimitObject.SyncValue);
            }
        }

        /// <summary>
        /// Looks up all eight objects by index and subindex strings; two share one index and three
        /// share another, told apart by subindex. If any lookup throws, every field is set back to
        /// null before the exception goes on, so no partly filled set is left for the other methods
        /// to use.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                // Lookup order here differs from the field order; only the pairing of each field
                // with its index and subindex matters.
                _homingMethodObject = _motionController.getObjectByIndex("0x6098", "0x00");
                _homingAccelerationObject = _motionController.getObjectByIndex("0x609A", "0x00");
                _homingOffsetObject = _motionController.getObjectByIndex("0x607C", "0x00");
                _homingTimeoutObject = _motionController.getObjectByIndex("0x2102", "0x01");
                _homingSpeedSwitchSearchObject = _motionController.getObjectByIndex("0x6099", "0x01");
                _homingSpeedIndexSearchObject = _motionController.getObjectByIndex("0x6099", "0x02");
                _homingTorqueLimitObject = _motionController.getObjectByIndex("0x2102", "0x02");
                _homingStartupSensorObject = _motionController.getObjectByIndex("0x2102", "0x03");
            }
            catch
            {
                // Cleared together, so later null checks treat the whole category as absent rather
                // than mixing objects from a failed lookup.
                _homingMethodObject = null;
                _homingAccelerationObject = null;
                _homingOffsetObject = null;
                _homingTimeoutObject = null;
                _homingSpeedSwitchSearchObject = null;
                _homingSpeedIndexSearchObject = null;
                _homingTorqueLimitObject = null;
                _homingStartupSensorObject = null;
                // A bare throw passes the original exception on with its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as any of the eight HomingSettings fields differs between
        /// ConfigHelperSync and ConfigHelper, and false only when all eight are equal. It compares
        /// raw model values, so it does not look at whether an object was found.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.HomingSettings.HomingMethod != _motionController.ConfigHelper.HomingSettings.HomingMethod ||
                _motionController.ConfigHelperSync.HomingSettings.StartupHomingSensor != _motionController.ConfigHelper.HomingSettings.StartupHomingSensor ||
                _motionController.ConfigHelperSync.HomingSettings.HomingAcceleration != _motionController.ConfigHelper.HomingSettings.HomingAcceleration ||
                _motionController.ConfigHelperSync.HomingSettings.HomingOffset != _motionController.ConfigHelper.HomingSettings.HomingOffset ||
                _motionController.ConfigHelperSync.HomingSettings.HomingTimeout != _motionController.ConfigHelper.HomingSettings.HomingTimeout ||
                _motionController.ConfigHelperSync.HomingSettings.SpeedSwitchSearch != _motionController.ConfigHelper.HomingSettings.SpeedSwitchSearch ||
                _motionController.ConfigHelperSync.HomingSettings.SpeedIndexSearch != _motionController.ConfigHelper.HomingSettings.SpeedIndexSearch ||
                _motionController.ConfigHelperSync.HomingSettings.TorqueLimit != _motionController.ConfigHelper.HomingSettings.TorqueLimit)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads each found object from the drive, one at a time in a fixed order, and passes the
        /// returned object on with onlyUpdateDriveModel false, so ConfigHelper takes the returned
        /// Value and ConfigHelperSync its SyncValue. Results come back in the same order; objects
        /// that were not found add no entry, and if none were found the collection is empty.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> ioResults = new ObservableCollection<MCObjectIOResult>();

            if (_homingMethodObject != null)
            {
                // The returned result's Object, not the field, is passed on, so the models take
                // whatever the confirmed read produced.
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_homingMethodObject);
                UpdateModelFromMCObjects(_motionController, false, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_homingStartupSensorObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_homingStartupSensorObject);
                // Seven nulls put the object in the last, startup-sensor slot.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_homingAccelerationObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_homingAccelerationObject);
                UpdateModelFromMCObjects(_motionController, false, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_homingOffsetObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_homingOffsetObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_homingTimeoutObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_homingTimeoutObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_homingSpeedSwitchSearchObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_homingSpeedSwitchSearchObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_homingSpeedIndexSearchObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_homingSpeedIndexSearchObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_homingTorqueLimitObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_homingTorqueLimitObject);
                // Six nulls put the object in the seventh slot, torque limit.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }
                
            return ioResults;
        }

        /// <summary>
        /// Writes only the parameters whose review row is found by name and marked active, in a
        /// fixed order, and returns one result per write. Each write updates only ConfigHelperSync,
        /// from the returned object's SyncValue, so ConfigHelper is left as it was.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> ioResults = new ObservableCollection<MCObjectIOResult>();

            // Example: a row named "Homing method" with IsActive true writes the method object and
            // refreshes ConfigHelperSync.HomingMethod; a row with IsActive false, or no such row,
            // skips it. If names repeat, FirstOrDefault uses only the first.
            ReviewParameterInfo homingMethodReviewValue = reviewValues.FirstOrDefault(value => value.Name == HOMING_METHOD_FRIENDLY_TEXT);
            if (homingMethodReviewValue != null && homingMethodReviewValue.IsActive == true)
            {
                // The object is written as it stands, so its value must already be set, for
                // example by UpdateDictionaryFromApplicationModel, before this runs.
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_homingMethodObject);
                UpdateModelFromMCObjects(_motionController, true, ioResult.Object);
                ioResults.Add(ioResult);
            }

            ReviewParameterInfo startupHomingSensorReviewValue = reviewValues.FirstOrDefault(value => value.Name == STARTUP_HOMING_SENSOR_FRIENDLY_TEXT);
            if (startupHomingSensorReviewValue != null && startupHomingSensorReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_homingStartupSensorObject);
                // Same positional rule as the read path: the startup sensor goes in the eighth
                // object slot.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            ReviewParameterInfo homingaccelerationReviewValue = reviewValues.FirstOrDefault(value => value.Name == HOMING_ACCELERATION_FRIENDLY_TEXT);
            if (homingaccelerationReviewValue != null && homingaccelerationReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_homingAccelerationObject);
                UpdateModelFromMCObjects(_motionController, true, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            ReviewParameterInfo homingOffsetReviewValue = reviewValues.FirstOrDefault(value => value.Name == HOMING_OFFSET_FRIENDLY_TEXT);
            if (homingOffsetReviewValue != null && homingOffsetReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_homingOffsetObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            ReviewParameterInfo homingTimeoutReviewValue = reviewValues.FirstOrDefault(value => value.Name == HOMING_TIMEOUT_FRIENDLY_TEXT);
            if (homingTimeoutReviewValue != null && homingTimeoutReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_homingTimeoutObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            ReviewParameterInfo homingSpeedSwitchSearchReviewValue = reviewValues.FirstOrDefault(value => value.Name == SPEED_SWITCH_SEARCH_FRIENDLY_TEXT);
            if (homingSpeedSwitchSearchReviewValue != null && homingSpeedSwitchSearchReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_homingSpeedSwitchSearchObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            // Lookup key is the pulse-search text, paired with the SpeedIndexSearch field and
            // object.
            ReviewParameterInfo HomingSpeedIndexSearchReviewValue = reviewValues.FirstOrDefault(value => value.Name == SPEED_INDEX_SEARCH_FRIENDLY_TEXT);
            if (HomingSpeedIndexSearchReviewValue != null && HomingSpeedIndexSearchReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_homingSpeedIndexSearchObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            ReviewParameterInfo homingTorqueLimitReviewValue = reviewValues.FirstOrDefault(value => value.Name == TORQUE_LIMIT_FRIENDLY_TEXT);
            if (homingTorqueLimitReviewValue != null && homingTorqueLimitReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_homingTorqueLimitObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            return ioResults;
        }

        /// <summary>
        /// Pushes every ConfigHelper homing value into its found dictionary object as text via
        /// setObjectValue; objects that were not found are skipped. This goes one way only and
        /// changes neither model.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            // Casting to sbyte first makes the text the signed number, for example an underlying
            // value of 35 becomes "35", instead of the enum member name that calling ToString on
            // the enum itself would give.
            if (_homingMethodObject != null)
            {
                // application model -> dictionary
                _motionController.setObjectValue(_homingMethodObject, ((sbyte)_motionController.ConfigHelper.HomingSettings.HomingMethod).ToString());
            }

            // Uses the inverse of the mapping applied on the read side, so a sensor choice turns
            // back into the raw value it came from.
            if (_homingStartupSensorObject != null)
            {
                // application model -> dictionary
                _motionController.setObjectValue(_homingStartupSensorObject, SettingsHoming.getValueByStartupHomingSensor(_motionController.ConfigHelper.HomingSettings.StartupHomingSensor));
            }

            // Plain numeric models are passed as ToString text of their raw value, with no unit
            // conversion.
            if (_homingAccelerationObject != null)
            {
                // application model -> dictionary
                _motionController.setObjectValue(_homingAccelerationObject, _motionController.ConfigHelper.HomingSettings.HomingAcceleration.ToString());
            }

            if (_homingOffsetObject != null)
            {
                // application model -> dictionary
                _motionController.setObjectValue(_homingOffsetObject, _motionController.ConfigHelper.HomingSettings.HomingOffset.ToString());
            }

            if (_homingTimeoutObject != null)
            {
                // application model -> dictionary
                _motionController.setObjectValue(_homingTimeoutObject, _motionController.ConfigHelper.HomingSettings.HomingTimeout.ToString());
            }

            if (_homingSpeedSwitchSearchObject != null)
            {
                // application model -> dictionary
                _motionController.setObjectValue(_homingSpeedSwitchSearchObject, _motionController.ConfigHelper.HomingSettings.SpeedSwitchSearch.ToString());
            }

            if (_homingSpeedIndexSearchObject != null)
            {
                // application model -> dictionary
                _motionController.setObjectValue(_homingSpeedIndexSearchObject, _motionController.ConfigHelper.HomingSettings.SpeedIndexSearch.ToString());
            }

            if (_homingTorqueLimitObject != null)
            {
                // application model -> dictionary
                _motionController.setObjectValue(_homingTorqueLimitObject, _motionController.ConfigHelper.HomingSettings.TorqueLimit.ToString());
            }
        }

        /// <summary>
        /// Passes all eight fields in the routine's positional order, with onlyUpdateDriveModel
        /// false, so both models are refreshed from the dictionary; any field still null is
        /// skipped.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false,
                                    _homingMethodObject, _homingAccelerationObject, _homingOffsetObject, _homingTimeoutObject, _homingSpeedSwitchSearchObject, _homingSpeedIndexSearchObject, _homingTorqueLimitObject, _homingStartupSensorObject);
        }

        /// <summary>
        /// Builds one review row per found object, each holding the label, the ConfigHelperSync
        /// value, the ConfigHelper value, a unit and an equality flag. Rows are added in this
        /// method's own order, not the read order, and the collection is new on every call.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> reviewCollection = new ObservableCollection<ReviewParameterInfo>();

            if (_homingMethodObject != null)
            {
                // Enum values are shown by their localized description, and these rows carry no
                // unit.
                reviewCollection.Add(
                    new ReviewParameterInfo(
                        HOMING_METHOD_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.HomingSettings.HomingMethod.GetLocalizedDescription(),
                        _motionController.ConfigHelper.HomingSettings.HomingMethod.GetLocalizedDescription(),
                        string.Empty,
                        _motionController.ConfigHelperSync.HomingSettings.HomingMethod == _motionController.ConfigHelper.HomingSettings.HomingMethod
                    )
                );
            }

            if (_homingStartupSensorObject != null)
            {
                reviewCollection.Add(
                    new ReviewParameterInfo(
                        STARTUP_HOMING_SENSOR_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.HomingSettings.StartupHomingSensor.GetLocalizedDescription(),
                        _motionController.ConfigHelper.HomingSettings.StartupHomingSensor.GetLocalizedDescription(),
                        string.Empty,
                        _motionController.ConfigHelperSync.HomingSettings.StartupHomingSensor == _motionController.ConfigHelper.HomingSettings.StartupHomingSensor
                    )
                );
            }

            // Offset comes before acceleration in the row order. Both values are shown in user
            // position units, but the equality flag compares the raw model numbers, so two values
            // that display alike after conversion can still be flagged as different.
            if (_homingOffsetObject != null)
            {
                reviewCollection.Add(
                    new ReviewParameterInfo(
                        HOMING_OFFSET_FRIENDLY_TEXT,
                        _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.HomingSettings.HomingOffset).ToString(),
                        _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.HomingSettings.HomingOffset).ToString(),
                        _motionController.UnitsConverter.PositionUnit,
                        _motionController.ConfigHelperSync.HomingSettings.HomingOffset == _motionController.ConfigHelper.HomingSettings.HomingOffset
                    )
                );
            }

            // Acceleration is converted for display only; as with offset, the equality flag uses
            // the raw unsigned values.
            if (_homingAccelerationObject != null)
            {
                reviewCollection.Add(
                    new ReviewParameterInfo(
                        HOMING_ACCELERATION_FRIENDLY_TEXT,
                        _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.HomingSettings.HomingAcceleration).ToString(),
                        _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.HomingSettings.HomingAcceleration).ToString(),
                        _motionController.UnitsConverter.AccelerationUnit,
                        _motionController.ConfigHelperSync.HomingSettings.HomingAcceleration == _motionController.ConfigHelper.HomingSettings.HomingAcceleration
                    )
                );
            }

            // Timeout has no conversion: the raw number is shown with a fixed "ms" unit string.
            if (_homingTimeoutObject != null)
            {
                reviewCollection.Add(
                    new ReviewParameterInfo(
                        HOMING_TIMEOUT_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.HomingSettings.HomingTimeout.ToString(),
                        _motionController.ConfigHelper.HomingSettings.HomingTimeout.ToString(),
                        "ms",
                        _motionController.ConfigHelperSync.HomingSettings.HomingTimeout == _motionController.ConfigHelper.HomingSettings.HomingTimeout
                    )
                );
            }

            // Both search speeds use the same velocity conversion and unit, so switch and pulse
            // search rows look alike apart from their labels.
            if (_homingSpeedSwitchSearchObject != null)
            {
                reviewCollection.Add(
                    new ReviewParameterInfo(
                        SPEED_SWITCH_SEARCH_FRIENDLY_TEXT,
                        _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.HomingSettings.SpeedSwitchSearch).ToString(),
                        _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.HomingSettings.SpeedSwitchSearch).ToString(),
                        _motionController.UnitsConverter.VelocityUnit,
                        _motionController.ConfigHelperSync.HomingSettings.SpeedSwitchSearch == _motionController.ConfigHelper.HomingSettings.SpeedSwitchSearch
                    )
                );
            }

            if (_homingSpeedIndexSearchObject != null)
            {
                reviewCollection.Add(
                    new ReviewParameterInfo(
                        SPEED_INDEX_SEARCH_FRIENDLY_TEXT,
                        _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.HomingSettings.SpeedIndexSearch).ToString(),
                        _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.HomingSettings.SpeedIndexSearch).ToString(),
                        _motionController.UnitsConverter.VelocityUnit,
                        _motionController.ConfigHelperSync.HomingSettings.SpeedIndexSearch == _motionController.ConfigHelper.HomingSettings.SpeedIndexSearch
                    )
                );
            }

            // The torque unit comes from a static UnitsConverter call that takes the controller,
            // unlike the other rows, which read unit properties from the controller's converter
            // instance.
            if (_homingTorqueLimitObject != null)
            {
                reviewCollection.Add(
                    new ReviewParameterInfo(
                        TORQUE_LIMIT_FRIENDLY_TEXT,
                        _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.HomingSettings.TorqueLimit).ToString(),
                        _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.HomingSettings.TorqueLimit).ToString(),
                        UnitsConverter.GetTorqueUnits(_motionController),
                        _motionController.ConfigHelperSync.HomingSettings.TorqueLimit == _motionController.ConfigHelper.HomingSettings.TorqueLimit
                    )
                );
            }
                
            return reviewCollection;
        }

        /// <summary>
        /// This category supplies no summary text; it always returns an empty string.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            return string.Empty;
        }

        /// <summary>
        /// Motion parameters are the same rows as the review list, built fresh by
        /// GetFriendlyCategoryInfo on every call.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return GetFriendlyCategoryInfo();
        }
    }
}
