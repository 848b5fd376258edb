/*
 * Keeps four motion-profile settings (profile velocity, acceleration, deceleration and torque
 * slope) consistent between the controller's object dictionary and two in-memory models:
 * ConfigHelper, which holds the application's values, and ConfigHelperSync, which holds the values
 * last read from or written to the drive. GetMCObjects must run first, because every other
 * override skips or relies on the four cached objects. ReadParametersFromDrive refreshes both
 * models from the drive, while WriteParametersToDrive sends only the parameters the user left
 * active and then updates only the sync model. AreNotSynchedValues, GetFriendlyCategoryInfo and
 * GetResumeCategoryInfo compare or present the two models.
 */
using MCLIB_NET;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{
    public class ProfilerCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// These display names are also lookup keys: GetFriendlyCategoryInfo creates review entries
        /// with them and WriteParametersToDrive finds entries by comparing Name to them, so
        /// changing a text here changes both sides together.
        /// </summary>
        public const string PROFILE_VELOCITY_FRIENDLY_TEXT = "Profile velocity";

        public const string PROFILE_ACCELERATION_FRIENDLY_TEXT = "Profile acceleration";

        public const string PROFILE_DECELERATION_FRIENDLY_TEXT = "Profile deceleration";

        public const string TORQUE_SLOPE_FRIENDLY_TEXT = "Torque slope";

        /// <summary>
        /// Cached by GetMCObjects. When it is null, the read, dictionary-update, review and resume
        /// methods leave this parameter out.
        /// </summary>
        private MCObject _profileVelocityObject;

        private MCObject _profileAccelerationObject;

        private MCObject _profileDecelerationObject;

        private MCObject _torqueSlopeObject;

        public ProfilerCategoryHelper(MotionController motionController) : base(motionController)
        {
        }

        /// <summary>
        /// The nullable object parameters choose which settings to update, so callers pass nulls by
        /// position to reach one slot. For example, (mc, false, null, obj) updates only
        /// acceleration. With onlyUpdateDriveModel false, the object's Value goes to ConfigHelper
        /// and its SyncValue goes to ConfigHelperSync. With true, only ConfigHelperSync changes, so
        /// values the user has edited in ConfigHelper are kept.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject profileVelocityObject = null, MCObject profileAccelerationObject = null, MCObject profileDecelerationObject = null, MCObject torqueSlopeObject = null)
        {
            if (profileVelocityObject != null)
            {
                // After a write this branch is skipped, so ConfigHelper still holds the value the
                // user asked for.
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.ProfilerSettings.ProfileVelocity = DataConverter.getNumericValueU32(profileVelocityObject.Value);
                motionController.ConfigHelperSync.ProfilerSettings.ProfileVelocity = DataConverter.getNumericValueU32(profileVelocityObject.SyncValue);
            }
            if (profileAccelerationObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration = DataConverter.getNumericValueU32(profileAccelerationObject.Value);
                motionController.ConfigHelperSync.ProfilerSettings.ProfileAcceleration = DataConverter.getNumericValueU32(profileAccelerationObject.SyncValue);
            }
            if (profileDecelerationObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration = DataConverter.getNumericValueU32(profileDecelerationObject.Value);
                motionController.ConfigHelperSync.ProfilerSettings.ProfileDeceleration = DataConverter.getNumericValueU32(profileDecelerationObject.SyncValue);
            }
            if (torqueSlopeObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.ProfilerSettings.TorqueSlope = DataConverter.getNumericValueU32(torqueSlopeObject.Value);
                motionController.ConfigHelperSync.ProfilerSettings.TorqueSlope = DataConverter.getNumericValueU32(torqueSlopeObject.SyncValue);
            }
        }

        protected override void GetMCObjects()
        {
            try
            {
                // Each setting is looked up by an index and subindex pair. Any failed lookup is
                // handled as a failure of the whole set.
                _profileVelocityObject = _motionController.getObjectByIndex("0x6081", "0x00");
                _profileAccelerationObject = _motionController.getObjectByIndex("0x6083", "0x00");
                _profileDecelerationObject = _motionController.getObjectByIndex("0x6084", "0x00");
                _torqueSlopeObject = _motionController.getObjectByIndex("0x6087", "0x00");
            }
            catch
            {
                // All four fields are cleared before the exception is rethrown, so a lookup that
                // fails partway never leaves a mix of valid and stale objects. The other methods
                // then treat every parameter as absent.
                _profileVelocityObject = null;
                _profileAccelerationObject = null;
                _profileDecelerationObject = null;
                _torqueSlopeObject = null;
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as any of the four settings differs between ConfigHelperSync and
        /// ConfigHelper. For example, an application velocity of 1000 against a synced velocity of
        /// 800 gives true. It compares the model values even for objects that GetMCObjects did not
        /// resolve.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.ProfilerSettings.ProfileVelocity != _motionController.ConfigHelper.ProfilerSettings.ProfileVelocity ||
                _motionController.ConfigHelperSync.ProfilerSettings.ProfileAcceleration != _motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration ||
                _motionController.ConfigHelperSync.ProfilerSettings.ProfileDeceleration != _motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration ||
                _motionController.ConfigHelperSync.ProfilerSettings.TorqueSlope != _motionController.ConfigHelper.ProfilerSettings.TorqueSlope)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads each resolved object from the network one at a time in a fixed order: velocity,
        /// acceleration, deceleration, then torque slope. Each read passes onlyUpdateDriveModel
        /// false, so what the drive returns overwrites both ConfigHelper and ConfigHelperSync. One
        /// IO result per read is collected for the caller.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> result = new ObservableCollection<MCObjectIOResult>();
            if (_profileVelocityObject != null)
            {
                MCObjectIOResult MCObjectIOResult = _motionController.readMCObjectFromNetworkConfirmed(_profileVelocityObject);
                // The returned object, not the cached field, feeds the models, so the values come
                // from this confirmed read.
                UpdateModelFromMCObjects(_motionController, false, MCObjectIOResult.Object);
                result.Add(MCObjectIOResult);
            }
            if (_profileAccelerationObject != null)
            {
                MCObjectIOResult MCObjectIOResult = _motionController.readMCObjectFromNetworkConfirmed(_profileAccelerationObject);
                UpdateModelFromMCObjects(_motionController, false, null, MCObjectIOResult.Object, null);
                result.Add(MCObjectIOResult);
            }
            if (_profileDecelerationObject != null)
            {
                MCObjectIOResult MCObjectIOResult = _motionController.readMCObjectFromNetworkConfirmed(_profileDecelerationObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, MCObjectIOResult.Object);
                result.Add(MCObjectIOResult);
            }
            if (_torqueSlopeObject != null)
            {
                MCObjectIOResult MCObjectIOResult = _motionController.readMCObjectFromNetworkConfirmed(_torqueSlopeObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, MCObjectIOResult.Object);
                result.Add(MCObjectIOResult);
            }
            return result;
        }

        /// <summary>
        /// Writes a parameter only when reviewValues has an entry whose Name equals that
        /// parameter's display text and whose IsActive is true. A missing entry skips the
        /// parameter. With duplicate names, FirstOrDefault uses the first one. The order matches
        /// ReadParametersFromDrive.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> result = new ObservableCollection<MCObjectIOResult>();

            ReviewParameterInfo reviewInfo = reviewValues.FirstOrDefault((ReviewParameterInfo value) => value.Name == PROFILE_VELOCITY_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult MCObjectIOResult = _motionController.writeMCObjectToNetworkConfirmed(_profileVelocityObject);
                // Passing true updates only ConfigHelperSync from the written object, so the sync
                // model follows the drive and ConfigHelper keeps the values that were sent.
                UpdateModelFromMCObjects(_motionController, true, MCObjectIOResult.Object);
                result.Add(MCObjectIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault((ReviewParameterInfo value) => value.Name == PROFILE_ACCELERATION_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult MCObjectIOResult = _motionController.writeMCObjectToNetworkConfirmed(_profileAccelerationObject);
                UpdateModelFromMCObjects(_motionController, true, null, MCObjectIOResult.Object);
                result.Add(MCObjectIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault((ReviewParameterInfo value) => value.Name == PROFILE_DECELERATION_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult MCObjectIOResult = _motionController.writeMCObjectToNetworkConfirmed(_profileDecelerationObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, MCObjectIOResult.Object);
                result.Add(MCObjectIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault((ReviewParameterInfo value) => value.Name == TORQUE_SLOPE_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult MCObjectIOResult = _motionController.writeMCObjectToNetworkConfirmed(_torqueSlopeObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, MCObjectIOResult.Object);
                result.Add(MCObjectIOResult);
            }

            return result;
        }

        /// <summary>
        /// Does the reverse of UpdateModelsFromDictionary. It takes each resolved setting from
        /// ConfigHelper, turns it into a string with ToString, and stores it in the matching object
        /// through setObjectValue. ConfigHelperSync is not used here.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_profileVelocityObject != null)
                _motionController.setObjectValue(_profileVelocityObject, _motionController.ConfigHelper.ProfilerSettings.ProfileVelocity.ToString());
            if (_profileAccelerationObject != null)
                _motionController.setObjectValue(_profileAccelerationObject, _motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration.ToString());
            if (_profileDecelerationObject != null)
                _motionController.setObjectValue(_profileDecelerationObject, _motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration.ToString());
            if (_torqueSlopeObject != null)
                _motionController.setObjectValue(_torqueSlopeObject, _motionController.ConfigHelper.ProfilerSettings.TorqueSlope.ToString());
        }

        protected override void UpdateModelsFromDictionary()
        {
            // Passes all four cached objects at once. Any that are null are skipped inside
            // UpdateModelFromMCObjects, and both models are updated from Value and SyncValue.
            UpdateModelFromMCObjects(_motionController, false, _profileVelocityObject, _profileAccelerationObject, _profileDecelerationObject, _torqueSlopeObject);
        }

        /// <summary>
        /// Builds one review entry for each resolved object. Each entry holds the synced value and
        /// the application value, both converted to user units, along with a unit text and a flag
        /// that is true only when the two raw model values are equal. This means a changed
        /// parameter shows up with its flag false.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> result = new ObservableCollection<ReviewParameterInfo>();
            if (_profileVelocityObject != null)
            {
                result.Add(
                    new ReviewParameterInfo(PROFILE_VELOCITY_FRIENDLY_TEXT, _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.ProfilerSettings.ProfileVelocity).ToString(),
                                         _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileVelocity).ToString(),
                                         _motionController.UnitsConverter.VelocityUnit, _motionController.ConfigHelperSync.ProfilerSettings.ProfileVelocity == _motionController.ConfigHelper.ProfilerSettings.ProfileVelocity));
            }
            if (_profileAccelerationObject != null)
            {
                // Acceleration and deceleration share the same conversion and AccelerationUnit.
                result.Add(
                    new ReviewParameterInfo(PROFILE_ACCELERATION_FRIENDLY_TEXT, _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.ProfilerSettings.ProfileAcceleration).ToString(),
                                         _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration).ToString(),
                                         _motionController.UnitsConverter.AccelerationUnit, _motionController.ConfigHelperSync.ProfilerSettings.ProfileAcceleration == _motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration));
            }
            if (_profileDecelerationObject != null)
            {
                result.Add(
                    new ReviewParameterInfo(PROFILE_DECELERATION_FRIENDLY_TEXT, _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.ProfilerSettings.ProfileDeceleration).ToString(),
                                         _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration).ToString(),
                                         _motionController.UnitsConverter.AccelerationUnit, _motionController.ConfigHelperSync.ProfilerSettings.ProfileDeceleration == _motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration));
            }
            if (_torqueSlopeObject != null)
            {
                // Torque slope uses the torque converter, but its unit text comes from
                // ProfilerSettings.TorqueSlopeUnits rather than UnitsConverter.
                result.Add(
                    new ReviewParameterInfo(TORQUE_SLOPE_FRIENDLY_TEXT, _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.ProfilerSettings.TorqueSlope).ToString(),
                                         _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.ProfilerSettings.TorqueSlope).ToString(),
                                         _motionController.ConfigHelper.ProfilerSettings.TorqueSlopeUnits, _motionController.ConfigHelperSync.ProfilerSettings.TorqueSlope == _motionController.ConfigHelper.ProfilerSettings.TorqueSlope));
            }
            return result;
        }

        /// <summary>
        /// Builds a plain-text summary from ConfigHelper values only, in user units, one line per
        /// resolved object under a heading made from the category name. Torque slope is the last
        /// line and is not followed by a newline.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            string resume = Category.Profiler + " resume:\n\n";
            if (_profileVelocityObject != null)
                resume += "Profile velocity = " + _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileVelocity).ToString() + " " + _motionController.UnitsConverter.VelocityUnit + "\n";
            if (_profileAccelerationObject != null)
                resume += "Profile acceleration = " + _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileAcceleration).ToString() + " " + _motionController.UnitsConverter.AccelerationUnit + "\n";
            if (_profileDecelerationObject != null)
                resume += "Profile deceleration = " + _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.ProfilerSettings.ProfileDeceleration).ToString() + " " + _motionController.UnitsConverter.AccelerationUnit + "\n";
            if (_torqueSlopeObject != null)
                resume += "Torque slope = " + _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.ProfilerSettings.TorqueSlope).ToString() + " " + _motionController.ConfigHelper.ProfilerSettings.TorqueSlopeUnits;
            return resume;
        }

        /// <summary>
        /// Motion parameters are the same list as the friendly review info, so both views show the
        /// same entries and flags.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return GetFriendlyCategoryInfo();
        }
    }
}
