/*
 * Maps nine settings held under object index 0x2360 of the motion controller's object dictionary
 * onto the SensorsSettings of two models: ConfigHelper takes each object's Value and
 * ConfigHelperSync takes its SyncValue. GetMCObjects must run first to look the objects up. Most
 * members then skip any object whose field is null, but AreNotSynchedValues compares all nine
 * model pairs regardless, and WriteParametersToDrive picks objects by review row name. Reads,
 * writes and dictionary refreshes all pass objects through the shared static
 * UpdateModelFromMCObjects, which routes each object by its argument position. Review rows and
 * write selection key on the same friendly-text constants.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MCManager.ViewModels.ViewHelpers;
using MCLocalization;

namespace MCManager.Models
{
    /// <summary>
    /// Overrides the base category hooks for the sensorless settings; _motionController, used by
    /// every member, is not declared here and comes from the base class through the constructor.
    /// </summary>
    class SensorlessCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// Each label is both the Name of a row built in GetFriendlyCategoryInfo and the key
        /// WriteParametersToDrive looks up with FirstOrDefault, so editing one text changes which
        /// review row selects which write. GetResumeCategoryInfo spells the same words as separate
        /// literals, so it does not follow these constants.
        /// </summary>
        const string LOCK_TIME_FRIENDLY_TEXT = "Lock time";
        const string LOCK_CURRENT_FRIENDLY_TEXT = "Lock current";
        const string OPEN_LOOP_FINAL_SPEED_FRIENDLY_TEXT = "Open loop final speed";
        const string OPEN_LOOP_CURRENT_FRIENDLY_TEXT = "Open loop current";
        const string OPEN_LOOP_TIME_FRIENDLY_TEXT = "Open loop time";
        const string OPEN_CLOSE_TRANSITION_ENABLED_FRIENDLY_TEXT = "Open close transition";
        const string SMO_GAIN_FRIENDLY_TEXT = "SMO Gain";
        const string SMO_LINEAR_ZONE_FRIENDLY_TEXT = "SMO Linear zone";
        const string INDUCTANCE_SCALING_FRIENDLY_TEXT = "Inductance Scaling";

        /// <summary>
        /// Dictionary objects for subindices of 0x2360. Each stays null until GetMCObjects runs,
        /// and all are reset to null if any lookup there throws. A null field hides its setting
        /// from reading, review rows, the summary and dictionary updates.
        /// </summary>
        MCObject _lockTimeObject;
        MCObject _lockCurrentObject;
        MCObject _openLoopFinalSpeedObject;
        MCObject _openLoopCurrentObject;
        MCObject _openLoopTimeObject;
        MCObject _openCloseTransitionEnabledObject;
        MCObject _smoGainObject;
        MCObject _smoLinearZoneObject;
        MCObject _inductanceScalingObject;

        /// <summary>
        /// Only forwards the controller; no objects are looked up here, so every field is null
        /// until GetMCObjects runs.
        /// </summary>
        public SensorlessCategoryHelper(MotionController motionController) : base(motionController) { }

        /// <summary>
        /// Copies decoded values from the given objects into both models, Value into ConfigHelper
        /// and SyncValue into ConfigHelperSync. Arguments are positional and optional, so a caller
        /// updates one setting by passing nulls up to its slot; lock current is the eighth slot and
        /// inductance scaling the ninth. For example, a result passed after three nulls lands in
        /// openLoopTimeObject. A null argument leaves that setting untouched in both models.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, 
            bool onlyUpdateDriveModel, 
            MCObject lockTimeObject = null, 
            MCObject openLoopFinalSpeedObject = null, 
            MCObject openLoopCurrentObject = null, 
            MCObject openLoopTimeObject = null, 
            MCObject openCloseTransitionEnabledObject = null,
            MCObject smoGainObject = null,
            MCObject smoLinearZoneObject = null,
            MCObject lockCurrentObject = null,
            MCObject inductanceScalingObject = null
            )
        {
            if (lockTimeObject != null)
            {
                // When onlyUpdateDriveModel is true, as after a write, ConfigHelper keeps its
                // current value and only the SyncValue side is refreshed.
                if (!onlyUpdateDriveModel)
                {
                    // Lock time, lock current, open loop speed, current and time, and inductance
                    // scaling use the 16-bit unsigned decoder; the transition flag, SMO gain and
                    // SMO linear zone below use the 8-bit one.
                    motionController.ConfigHelper.SensorsSettings.LockTime = DataConverter.getNumericValueU16(lockTimeObject.Value);
                }
                // The sync model is refreshed whether or not onlyUpdateDriveModel is set.
                motionController.ConfigHelperSync.SensorsSettings.LockTime = DataConverter.getNumericValueU16(lockTimeObject.SyncValue);
            }

            if (lockCurrentObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.LockCurrent = DataConverter.getNumericValueU16(lockCurrentObject.Value);
                }
                motionController.ConfigHelperSync.SensorsSettings.LockCurrent = DataConverter.getNumericValueU16(lockCurrentObject.SyncValue);
            }

            if (openLoopFinalSpeedObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed = DataConverter.getNumericValueU16(openLoopFinalSpeedObject.Value);
                }
                motionController.ConfigHelperSync.SensorsSettings.OpenLoopFinalSpeed = DataConverter.getNumericValueU16(openLoopFinalSpeedObject.SyncValue);
            }

            if (openLoopCurrentObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent = DataConverter.getNumericValueU16(openLoopCurrentObject.Value);
                }
                motionController.ConfigHelperSync.SensorsSettings.OpenLoopCurrent = DataConverter.getNumericValueU16(openLoopCurrentObject.SyncValue);
            }

            if (openLoopTimeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.OpenLoopTime = DataConverter.getNumericValueU16(openLoopTimeObject.Value);
                }
                motionController.ConfigHelperSync.SensorsSettings.OpenLoopTime = DataConverter.getNumericValueU16(openLoopTimeObject.SyncValue);
            }

            if (openCloseTransitionEnabledObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled = DataConverter.getNumericValueU8(openCloseTransitionEnabledObject.Value);
                }
                motionController.ConfigHelperSync.SensorsSettings.OpenCloseTransitionEnabled = DataConverter.getNumericValueU8(openCloseTransitionEnabledObject.SyncValue);
            }

            if (smoGainObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.SMOGain = DataConverter.getNumericValueU8(smoGainObject.Value);
                }
                motionController.ConfigHelperSync.SensorsSettings.SMOGain = DataConverter.getNumericValueU8(smoGainObject.SyncValue);
            }

            if (smoLinearZoneObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.SMOLinearZone = DataConverter.getNumericValueU8(smoLinearZoneObject.Value);
                }
                motionController.ConfigHelperSync.SensorsSettings.SMOLinearZone = DataConverter.getNumericValueU8(smoLinearZoneObject.SyncValue);
            }

            if (inductanceScalingObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.InductanceScaling = DataConverter.getNumericValueU16(inductanceScalingObject.Value);
                }
                motionController.ConfigHelperSync.SensorsSettings.InductanceScaling = DataConverter.getNumericValueU16(inductanceScalingObject.SyncValue);
            }
        }

        /// <summary>
        /// Looks up the nine objects under index 0x2360 by subindex string. Lock current comes from
        /// 0x0A and inductance scaling from 0x09, so the subindex order does not follow the field
        /// order. If a lookup throws, no field keeps a value from this call.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                _lockTimeObject = _motionController.getObjectByIndex("0x2360", "0x01");
                _openLoopFinalSpeedObject = _motionController.getObjectByIndex("0x2360", "0x02");
                _openLoopCurrentObject = _motionController.getObjectByIndex("0x2360", "0x03");
                _openLoopTimeObject = _motionController.getObjectByIndex("0x2360", "0x04");
                _openCloseTransitionEnabledObject = _motionController.getObjectByIndex("0x2360", "0x05");
                _smoGainObject = _motionController.getObjectByIndex("0x2360", "0x06");
                _smoLinearZoneObject = _motionController.getObjectByIndex("0x2360", "0x07");
                _lockCurrentObject = _motionController.getObjectByIndex("0x2360", "0x0A");
                _inductanceScalingObject =  _motionController.getObjectByIndex("0x2360", "0x09");
            }
            catch
            {
                // Clears every field, including those already assigned before the failing lookup,
                // so no partial set survives. The exception is then rethrown to the caller.
                _lockTimeObject = null;
                _openLoopFinalSpeedObject = null;
                _openLoopCurrentObject = null;
                _openLoopTimeObject = null;
                _openCloseTransitionEnabledObject = null;
                _smoGainObject = null;
                _smoLinearZoneObject = null;
                _lockCurrentObject = null;
                _inductanceScalingObject = null;
                throw;
            }
        }

        /// <summary>
        /// Reads each present object with a confirmed network read. Each returned object goes
        /// through UpdateModelFromMCObjects with onlyUpdateDriveModel false, so both models take
        /// the new values. Results are collected in the order 0x01 to 0x07, then 0x0A, then 0x09. A
        /// null field adds no entry, so if no objects were found the collection is empty.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> readMCObjects = new ObservableCollection<MCObjectIOResult>();

            if (_lockTimeObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_lockTimeObject);
                // The read result's Object, not the field, fills the first slot, which is the lock
                // time slot.
                UpdateModelFromMCObjects(_motionController, false, readResult.Object);
                readMCObjects.Add(readResult);
            }

            if (_openLoopFinalSpeedObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_openLoopFinalSpeedObject);
                // One leading null puts the result in the second slot, openLoopFinalSpeedObject.
                UpdateModelFromMCObjects(_motionController, false, null, readResult.Object);
                readMCObjects.Add(readResult);
            }

            if (_openLoopCurrentObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_openLoopCurrentObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, readResult.Object);
                readMCObjects.Add(readResult);
            }

            if (_openLoopTimeObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_openLoopTimeObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, readResult.Object);
                readMCObjects.Add(readResult);
            }

            if (_openCloseTransitionEnabledObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_openCloseTransitionEnabledObject);
                // Four nulls reach the fifth slot, openCloseTransitionEnabledObject.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, readResult.Object);
                readMCObjects.Add(readResult);
            }

            if (_smoGainObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_smoGainObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, readResult.Object);
                readMCObjects.Add(readResult);
            }

            if (_smoLinearZoneObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_smoLinearZoneObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, readResult.Object);
                readMCObjects.Add(readResult);
            }

            if (_lockCurrentObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_lockCurrentObject);
                // Seven nulls put the result in the eighth slot, lockCurrentObject, even though
                // lock current is the second setting in the model.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, readResult.Object);
                readMCObjects.Add(readResult);
            }

            if (_inductanceScalingObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_inductanceScalingObject);
                // Eight nulls reach the ninth slot, inductanceScalingObject.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, readResult.Object);
                readMCObjects.Add(readResult);
            }

            return readMCObjects;
        }


        /// <summary>
        /// Returns true if any of the nine settings differs between ConfigHelperSync and
        /// ConfigHelper; the || chain stops at the first difference. Unlike the other members, it
        /// does not check the object fields. Settings whose object was not found are still
        /// compared, using whatever values the two models hold.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if ( 
                _motionController.ConfigHelperSync.SensorsSettings.LockTime != _motionController.ConfigHelper.SensorsSettings.LockTime ||
                _motionController.ConfigHelperSync.SensorsSettings.LockCurrent != _motionController.ConfigHelper.SensorsSettings.LockCurrent ||
                _motionController.ConfigHelperSync.SensorsSettings.OpenLoopFinalSpeed != _motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed ||
                _motionController.ConfigHelperSync.SensorsSettings.OpenLoopCurrent != _motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent ||
                _motionController.ConfigHelperSync.SensorsSettings.OpenLoopTime != _motionController.ConfigHelper.SensorsSettings.OpenLoopTime ||
                _motionController.ConfigHelperSync.SensorsSettings.OpenCloseTransitionEnabled != _motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled ||
                _motionController.ConfigHelperSync.SensorsSettings.SMOGain != _motionController.ConfigHelper.SensorsSettings.SMOGain ||
                _motionController.ConfigHelperSync.SensorsSettings.SMOLinearZone != _motionController.ConfigHelper.SensorsSettings.SMOLinearZone ||
                _motionController.ConfigHelperSync.SensorsSettings.InductanceScaling != _motionController.ConfigHelper.SensorsSettings.InductanceScaling
            )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one review row per present object, in the order lock time, lock current, open
        /// loop final speed, open loop current, open loop time, transition, SMO gain, SMO linear
        /// zone, inductance scaling. Each row gets, in order: the friendly name, the
        /// ConfigHelperSync value as text, the ConfigHelper value as text, a literal "-", and
        /// whether the two values are equal.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> list = new ObservableCollection<ReviewParameterInfo>();

            if (_lockTimeObject != null)
            {
                // Example: ConfigHelperSync LockTime 200 and ConfigHelper LockTime 250 give a row
                // with "200", "250", "-" and false.
                list.Add(new ReviewParameterInfo(LOCK_TIME_FRIENDLY_TEXT,
                    Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.LockTime),
                    Convert.ToString(_motionController.ConfigHelper.SensorsSettings.LockTime),
                    "-",
                    _motionController.ConfigHelper.SensorsSettings.LockTime == _motionController.ConfigHelperSync.SensorsSettings.LockTime));
            }

            if (_lockCurrentObject != null)
            {
                list.Add(new ReviewParameterInfo(LOCK_CURRENT_FRIENDLY_TEXT,
                    Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.LockCurrent),
                    Convert.ToString(_motionController.ConfigHelper.SensorsSettings.LockCurrent),
                    "-",
                    _motionController.ConfigHelper.SensorsSettings.LockCurrent == _motionController.ConfigHelperSync.SensorsSettings.LockCurrent));
            }

            // The equality operands are written in the other order from the two rows above; the
            // result is the same.
            if (_openLoopFinalSpeedObject != null)
            {
                list.Add(new ReviewParameterInfo(OPEN_LOOP_FINAL_SPEED_FRIENDLY_TEXT,
                    Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.OpenLoopFinalSpeed),
                    Convert.ToString(_motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed),
                    "-",
                     _motionController.ConfigHelperSync.SensorsSettings.OpenLoopFinalSpeed == _motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed));
            }

            if (_openLoopCurrentObject != null)
            {
                list.Add(new ReviewParameterInfo(OPEN_LOOP_CURRENT_FRIENDLY_TEXT,
                    Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.OpenLoopCurrent),
                    Convert.ToString(_motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent),
                    "-",
                    _motionController.ConfigHelperSync.SensorsSettings.OpenLoopCurrent == _motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent));
            }

            if (_openLoopTimeObject != null)
            {
                list.Add(new ReviewParameterInfo(OPEN_LOOP_TIME_FRIENDLY_TEXT,
                    Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.OpenLoopTime),
                    Convert.ToString(_motionController.ConfigHelper.SensorsSettings.OpenLoopTime),
                    "-",
                    _motionController.ConfigHelperSync.SensorsSettings.OpenLoopTime == _motionController.ConfigHelper.SensorsSettings.OpenLoopTime));
            }

            if (_openCloseTransitionEnabledObject != null)
            {
                list.Add(new ReviewParameterInfo(OPEN_CLOSE_TRANSITION_ENABLED_FRIENDLY_TEXT,
                   Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.OpenCloseTransitionEnabled),
                   Convert.ToString(_motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled),
                   "-",
                    _motionController.ConfigHelperSync.SensorsSettings.OpenCloseTransitionEnabled == _motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled));
            }

            if (_smoGainObject != null)
            {
                list.Add(new ReviewParameterInfo(SMO_GAIN_FRIENDLY_TEXT,
                    Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.SMOGain),
                    Convert.ToString(_motionController.ConfigHelper.SensorsSettings.SMOGain),
                    "-",
                     _motionController.ConfigHelperSync.SensorsSettings.SMOGain == _motionController.ConfigHelper.SensorsSettings.SMOGain));
            }

            if (_smoLinearZoneObject != null)
            {
                list.Add(new ReviewParameterInfo(SMO_LINEAR_ZONE_FRIENDLY_TEXT,
                    Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.SMOLinearZone),
                    Convert.ToString(_motionController.ConfigHelper.SensorsSettings.SMOLinearZone),
                    "-",
                    _motionController.ConfigHelperSync.SensorsSettings.SMOLinearZone == _motionController.ConfigHelper.SensorsSettings.SMOLinearZone));
            }

            if (_inductanceScalingObject != null)
            {
                list.Add(new ReviewParameterInfo(INDUCTANCE_SCALING_FRIENDLY_TEXT,
                   Convert.ToString(_motionController.ConfigHelperSync.SensorsSettings.InductanceScaling),
                   Convert.ToString(_motionController.ConfigHelper.SensorsSettings.InductanceScaling),
                   "-",
                   _motionController.ConfigHelperSync.SensorsSettings.InductanceScaling == _motionController.ConfigHelper.SensorsSettings.InductanceScaling));
            }

            return list;
        }

        /// <summary>
        /// The sensorless category has no motion parameters, so the method returns an empty
        /// collection rather than null.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }

        /// <summary>
        /// Builds a plain-text summary from ConfigHelper values only. It starts with the localized
        /// Category.Sensorless description, " resume:" and a blank line, then adds one "label =
        /// value" line per present object. For example, if only the lock time object was found and
        /// LockTime is 300, the result is that header followed by "Lock time = 300\n".
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            string resume = EnumExtender.GetLocalizedDescription(Category.Sensorless) + " resume:\n\n";
            if (_lockTimeObject != null)
            {
                // Labels here are typed as literals, so renaming a FRIENDLY_TEXT constant does not
                // change the summary.
                resume += "Lock time = " + _motionController.ConfigHelper.SensorsSettings.LockTime + "\n";    
            }

            if (_lockCurrentObject != null)
            {
                resume += "Lock current = " + _motionController.ConfigHelper.SensorsSettings.LockCurrent + "\n";
            }

            if (_openLoopFinalSpeedObject != null)
            {
                resume += "Open loop final speed = " + _motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed + "\n";
            }

            if (_openLoopCurrentObject != null)
            {
                resume += "Open loop current = " + _motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent + "\n";
            }

            if (_openLoopTimeObject != null)
            {
                resume += "Open loop time = " + _motionController.ConfigHelper.SensorsSettings.OpenLoopTime + "\n";
            }

            if (_openCloseTransitionEnabledObject != null)
            {
                resume += "Open close transition = " + _motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled + "\n";
            }

            if (_smoGainObject != null)
            {
                resume += "SMO Gain = " + _motionController.ConfigHelper.SensorsSettings.SMOGain + "\n";
            }

            if (_smoLinearZoneObject != null)
            {
                resume += "SMO Linear zone = " + _motionController.ConfigHelper.SensorsSettings.SMOLinearZone + "\n";
            }

            if (_inductanceScalingObject != null)
            {
                resume += "Inductance Scaling = " + _motionController.ConfigHelper.SensorsSettings.InductanceScaling + "\n";
            }
            return resume;
        }

        /// <summary>
        /// Writes each present ConfigHelper setting into its dictionary object as a string through
        /// setObjectValue; nothing is sent to the drive here. WriteParametersToDrive sends what the
        /// objects hold and reads nothing from ConfigHelper, so ConfigHelper values reach the drive
        /// only if this has run before the write.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_lockTimeObject != null)
            {
                _motionController.setObjectValue(_lockTimeObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.LockTime));
            }

            if (_lockCurrentObject != null)
            {
                _motionController.setObjectValue(_lockCurrentObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.LockCurrent));
            }

            if (_openLoopFinalSpeedObject != null)
            {
                _motionController.setObjectValue(_openLoopFinalSpeedObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.OpenLoopFinalSpeed));
            }

            if (_openLoopCurrentObject != null)
            {
                _motionController.setObjectValue(_openLoopCurrentObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.OpenLoopCurrent));
            }

            if (_openLoopTimeObject != null)
            {
                _motionController.setObjectValue(_openLoopTimeObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.OpenLoopTime));
            }

            if (_openCloseTransitionEnabledObject != null)
            {
                _motionController.setObjectValue(_openCloseTransitionEnabledObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.OpenCloseTransitionEnabled));
            }

            if (_smoGainObject != null)
            {
                _motionController.setObjectValue(_smoGainObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.SMOGain));
            }

            if (_smoLinearZoneObject != null)
            {
                _motionController.setObjectValue(_smoLinearZoneObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.SMOLinearZone));
            }

            if (_inductanceScalingObject != null)
            {
                _motionController.setObjectValue(_inductanceScalingObject, Convert.ToString(_motionController.ConfigHelper.SensorsSettings.InductanceScaling));
            }
        }

        /// <summary>
        /// Refreshes both models from the dictionary objects as they stand, ConfigHelper from Value
        /// and ConfigHelperSync from SyncValue, with no network access. All nine fields are passed
        /// in the helper's positional order, which puts lock current and inductance scaling in the
        /// last two slots. The helper skips null fields.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, _lockTimeObject, _openLoopFinalSpeedObject, _openLoopCurrentObject, _openLoopTimeObject, _openCloseTransitionEnabledObject, _smoGainObject, _smoLinearZoneObject, _lockCurrentObject, _inductanceScalingObject);
        }

        /// <summary>
        /// Writes only the settings whose review row exists in reviewValues under its FRIENDLY_TEXT
        /// name and has IsActive true. Each write is confirmed, and the returned object updates
        /// ConfigHelperSync alone (onlyUpdateDriveModel true), leaving ConfigHelper unchanged.
        /// Results come back in the order checked here, which follows the review row order, lock
        /// time first.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> writtenMCObjects = new ObservableCollection<MCObjectIOResult>();

            // FirstOrDefault yields null when no row carries the name, and then the write is
            // skipped. If several rows share a name, only the first one is used.
            var reviewParam = reviewValues.FirstOrDefault(value => value.Name == LOCK_TIME_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_lockTimeObject);
                // With onlyUpdateDriveModel true, ConfigHelper keeps its value and only
                // ConfigHelperSync takes the written object's SyncValue.
                UpdateModelFromMCObjects(_motionController, true, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            reviewParam = reviewValues.FirstOrDefault(value => value.Name == LOCK_CURRENT_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_lockCurrentObject);
                // Seven nulls put the result in the lockCurrentObject slot.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            reviewParam = reviewValues.FirstOrDefault(value => value.Name == OPEN_LOOP_FINAL_SPEED_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_openLoopFinalSpeedObject);
                UpdateModelFromMCObjects(_motionController, true, null, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            reviewParam = reviewValues.FirstOrDefault(value => value.Name == OPEN_LOOP_CURRENT_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_openLoopCurrentObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            reviewParam = reviewValues.FirstOrDefault(value => value.Name == OPEN_LOOP_TIME_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_openLoopTimeObject);
                // Three nulls reach the fourth slot, openLoopTimeObject.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            reviewParam = reviewValues.FirstOrDefault(value => value.Name == OPEN_CLOSE_TRANSITION_ENABLED_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_openCloseTransitionEnabledObject);
                // Four nulls reach the fifth slot, openCloseTransitionEnabledObject.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            reviewParam = reviewValues.FirstOrDefault(value => value.Name == SMO_GAIN_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_smoGainObject);
                // Five nulls reach the sixth slot, smoGainObject.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            reviewParam = reviewValues.FirstOrDefault(value => value.Name == SMO_LINEAR_ZONE_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_smoLinearZoneObject);
                // Six nulls reach the seventh slot, smoLinearZoneObject.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            reviewParam = reviewValues.FirstOrDefault(value => value.Name == INDUCTANCE_SCALING_FRIENDLY_TEXT);
            if (reviewParam != null && reviewParam.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_inductanceScalingObject);
                // Eight nulls reach the ninth slot, inductanceScalingObject.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, writeResult.Object);
                writtenMCObjects.Add(writeResult);
            }

            // An empty collection means no row was both present and active.
            return writtenMCObjects;
        }
    }
}
