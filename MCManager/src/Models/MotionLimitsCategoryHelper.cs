/*
 * Keeps eleven motion-limit drive objects (position range, profiler velocity, acceleration and
 * deceleration, torque limits, quick stop settings) in step with the MotionLimitsSettings held in
 * two copies, ConfigHelper and ConfigHelperSync. GetMCObjects first resolves and caches the
 * objects by index and subindex, and the other overrides work only from those cached fields. Reads
 * from the drive and dictionary refreshes go through UpdateModelFromMCObjects, which copies each
 * object's Value into ConfigHelper and its SyncValue into ConfigHelperSync. Writes refresh only
 * the Sync copy, UpdateDictionaryFromApplicationModel pushes ConfigHelper values back into the
 * objects, and the review and summary methods show the two copies side by side in user units.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Category helper for motion limits; every override reaches the drive and both settings copies
    /// through the _motionController handed to the base constructor, and relies on the object
    /// fields filled by GetMCObjects.
    /// </summary>
    public class MotionLimitsCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// These texts serve both as row names in the review lists and as the keys
        /// WriteParametersToDrive matches against ReviewParameterInfo.Name, so editing one changes
        /// both sides at once. The torque and quick stop rows use label texts from
        /// MotionLimitsSettings instead of constants here.
        /// </summary>
        public const string MINIMUM_POSITION_FRIENDLY_TEXT = "Minimum position";
        public const string MAXIMUM_POSITION_FRIENDLY_TEXT = "Maximum position";
        public const string MAXIMUM_PROFILER_VELOCITY_FRIENDLY_TEXT = "Maximum profiler velocity";
        public const string MAXIMUM_PROFILER_ACCELERATION_TEXT = "Maximum profiler acceleration";
        public const string MAXIMUM_PROFILER_DECELERATION_TEXT = "Maximum profiler dceleration";

        #region Private attributes

        /// <summary>
        /// One cached dictionary object per limit; each stays null until GetMCObjects succeeds and
        /// is reset to null if any lookup throws. The read, dictionary and review methods skip a
        /// setting whose object is null.
        /// </summary>
        private MCObject _minimumPositionObject;
        private MCObject _maximumPositionObject;
        private MCObject _maximumProfilerVelocityObject;
        private MCObject _maximumProfilerAccelerationObject;
        private MCObject _maximumProfilerDecelerationObject;
        /// <summary>
        /// This object has no setting of its own: UpdateDictionaryFromApplicationModel derives its
        /// value from the two torque limits, and when parsed back it only caps the ConfigHelper
        /// torque values.
        /// </summary>
        private MCObject _maxTorqueObject;
        private MCObject _positiveTorqueObject;
        private MCObject _negativeTorqueObject;
        private MCObject _maximumTorqueCteSpeedObject;
        private MCObject _quickStopDecelerationObject;
        private MCObject _quickStopOptionObject;

        #endregion

        #region Public methods

        /// <summary>
        /// Only forwards the controller to the base class; all object fields remain null until
        /// GetMCObjects assigns them.
        /// </summary>
        public MotionLimitsCategoryHelper(MotionController motionController)
            : base(motionController)
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Parses each non-null object into the models: Value goes to ConfigHelper unless
        /// onlyUpdateDriveModel is set, and SyncValue always goes to ConfigHelperSync. Callers
        /// usually pass the single object they just handled, padding with positional nulls to reach
        /// its slot, so the parameter order must stay in step with every call site;
        /// UpdateModelsFromDictionary passes all eleven at once.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel,
            MCObject minimumPositionObject = null, MCObject maximumPositionObject = null, MCObject maximumProfilerVelocityObject = null,
            MCObject maximumProfilerAccelerationObject = null, MCObject maximumProfilerDecelerationObject = null,
            MCObject positiveTorqueObject = null, MCObject negativeTorqueObject = null, MCObject maxTorqueObject = null, MCObject maximumTorqueCteSpeedObject = null,
            MCObject quickStopDecelerationObject = null, MCObject quickStopOptionObject = null)
        {
            if (minimumPositionObject != null)
            {
                // With the flag set, ConfigHelper keeps whatever it already holds and only the
                // Sync copy follows the object; this is how the write path refreshes one copy
                // without touching the other.
                if (!onlyUpdateDriveModel)
                {
                    // Position limits go through getNumericValue32, whereas profiler velocity,
                    // acceleration, deceleration and quick stop deceleration below go through
                    // getNumericValueU32.
                    motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition = DataConverter.getNumericValue32(minimumPositionObject.Value);
                }

                // The Sync copy is filled from SyncValue, a separate field of the same object, so
                // the two copies can differ after one call when Value and SyncValue differ.
                motionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition = DataConverter.getNumericValue32(minimumPositionObject.SyncValue);
            }

            if (maximumPositionObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition = DataConverter.getNumericValue32(maximumPositionObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition = DataConverter.getNumericValue32(maximumPositionObject.SyncValue);
            }

            if (maximumProfilerVelocityObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity = DataConverter.getNumericValueU32(maximumProfilerVelocityObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity = DataConverter.getNumericValueU32(maximumProfilerVelocityObject.SyncValue);
            }

            if (maximumProfilerAccelerationObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration = DataConverter.getNumericValueU32(maximumProfilerAccelerationObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration = DataConverter.getNumericValueU32(maximumProfilerAccelerationObject.SyncValue);
            }

            if (maximumProfilerDecelerationObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration = DataConverter.getNumericValueU32(maximumProfilerDecelerationObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration = DataConverter.getNumericValueU32(maximumProfilerDecelerationObject.SyncValue);
            }

            // The negative torque object feeds MinimumTorque and the positive one feeds
            // MaximumTorque, both through getNumericValue16.
            if (negativeTorqueObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque = DataConverter.getNumericValue16(negativeTorqueObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.MinimumTorque = DataConverter.getNumericValue16(negativeTorqueObject.SyncValue);
            }

            if (positiveTorqueObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque = DataConverter.getNumericValue16(positiveTorqueObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.MaximumTorque = DataConverter.getNumericValue16(positiveTorqueObject.SyncValue);
            }

            // This block follows both torque limit blocks, so when all three objects are passed
            // together the cap works on the values just assigned above. It writes only
            // ConfigHelper; ConfigHelperSync is never set from this object, and with
            // onlyUpdateDriveModel true the block has no effect.
            if (maxTorqueObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Caps MaximumTorque at the object's value: a MaximumTorque of 1200 with an
                    // object value of 1000 becomes 1000, while 800 stays 800.
                    motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque = Math.Min(motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque, DataConverter.getNumericValueU16(maxTorqueObject.Value));
                    motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque = Math.Min(motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque, DataConverter.getNumericValueU16(maxTorqueObject.Value));
                }
            }

            if (maximumTorqueCteSpeedObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // MaxTorqueCtSpeed is parsed with getNumericValueU16, unlike the two torque
                    // limits, yet the review rows convert and label it with the torque helpers.
                    motionController.ConfigHelper.MotionLimitsSettings.MaxTorqueCtSpeed = DataConverter.getNumericValueU16(maximumTorqueCteSpeedObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.MaxTorqueCtSpeed = DataConverter.getNumericValueU16(maximumTorqueCteSpeedObject.SyncValue);
            }

            if (quickStopDecelerationObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionLimitsSettings.QuickStopDeceleration = DataConverter.getNumericValueU32(quickStopDecelerationObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.QuickStopDeceleration = DataConverter.getNumericValueU32(quickStopDecelerationObject.SyncValue);
            }

            if (quickStopOptionObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // QuickStopOption is stored as a plain 16-bit number; the review row later
                    // shows it without any unit conversion.
                    motionController.ConfigHelper.MotionLimitsSettings.QuickStopOption = DataConverter.getNumericValue16(quickStopOptionObject.Value);
                }

                motionController.ConfigHelperSync.MotionLimitsSettings.QuickStopOption = DataConverter.getNumericValue16(quickStopOptionObject.SyncValue);
            }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Resolves every object from hex index and subindex strings; the minimum and maximum
        /// position limits share one index and differ only by subindex.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                // Lookups run in a fixed sequence, so a throw part way leaves the earlier fields
                // assigned until the catch block clears them.
                _minimumPositionObject = _motionController.getObjectByIndex("0x607D", "0x01");
                _maximumPositionObject = _motionController.getObjectByIndex("0x607D", "0x02");
                _maximumProfilerVelocityObject = _motionController.getObjectByIndex("0x607F", "0x00");
                _maximumProfilerAccelerationObject = _motionController.getObjectByIndex("0x60C5", "0x00");
                _maximumProfilerDecelerationObject = _motionController.getObjectByIndex("0x60C6", "0x00");
                _maxTorqueObject = _motionController.getObjectByIndex("0x6072", "0x00");
                _positiveTorqueObject = _motionController.getObjectByIndex("0x60E0", "0x00");
                _negativeTorqueObject = _motionController.getObjectByIndex("0x60E1", "0x00");
                _maximumTorqueCteSpeedObject = _motionController.getObjectByIndex("0x2506", "0x00");
                _quickStopDecelerationObject = _motionController.getObjectByIndex("0x6085", "0x00");
                _quickStopOptionObject = _motionController.getObjectByIndex("0x605A", "0x00");
            }
            catch
            {
                // On any failure all eleven fields are cleared, so no mix of freshly found and
                // stale objects from an earlier call can survive into the other overrides.
                _minimumPositionObject = null;
                _maximumPositionObject = null;
                _maximumProfilerVelocityObject = null;
                _maximumProfilerAccelerationObject = null;
                _maximumProfilerDecelerationObject = null;
                _maxTorqueObject = null;
                _positiveTorqueObject = null;
                _negativeTorqueObject = null;
                _maximumTorqueCteSpeedObject = null;
                _quickStopDecelerationObject = null;
                _quickStopOptionObject = null;

                // The bare throw rethrows the original exception with its stack for the caller to
                // handle.
                throw;
            }
        }

        /// <summary>
        /// True when any of the ten tracked settings differs between ConfigHelperSync and
        /// ConfigHelper. It reads the settings directly without checking the object fields, so a
        /// setting whose object is null still counts whenever its two copies differ.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            return _motionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition != _motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition != _motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity != _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration != _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration != _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumTorque != _motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.MinimumTorque != _motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.MaxTorqueCtSpeed != _motionController.ConfigHelper.MotionLimitsSettings.MaxTorqueCtSpeed ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.QuickStopDeceleration != _motionController.ConfigHelper.MotionLimitsSettings.QuickStopDeceleration ||
                   _motionController.ConfigHelperSync.MotionLimitsSettings.QuickStopOption != _motionController.ConfigHelper.MotionLimitsSettings.QuickStopOption;
        }

        /// <summary>
        /// Reads each available object from the drive in turn and parses the returned object with
        /// onlyUpdateDriveModel false, so both copies take the drive's values. Results are
        /// collected in read order and returned; with no objects the collection comes back empty.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // A fresh collection per call, so results from earlier reads never carry over.
            var outputResults = new ObservableCollection<MCObjectIOResult>();

            if (_minimumPositionObject != null)
            {
                var minimumPosition = _motionController.readMCObjectFromNetworkConfirmed(_minimumPositionObject);
                // The parser is given the Object carried by the read result rather than the cached
                // field, and the whole result is kept for the caller.
                UpdateModelFromMCObjects(_motionController, false, minimumPosition.Object);
                outputResults.Add(minimumPosition);
            }

            if (_maximumPositionObject != null)
            {
                var maximumPosition = _motionController.readMCObjectFromNetworkConfirmed(_maximumPositionObject);
                // The leading null skips the minimum position slot; each later block adds one more
                // null to reach its own parameter.
                UpdateModelFromMCObjects(_motionController, false, null, maximumPosition.Object);
                outputResults.Add(maximumPosition);
            }

            if (_maximumProfilerVelocityObject != null)
            {
                var maximumVelocity = _motionController.readMCObjectFromNetworkConfirmed(_maximumProfilerVelocityObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, maximumVelocity.Object);
                outputResults.Add(maximumVelocity);
            }

            if (_maximumProfilerAccelerationObject != null)
            {
                var maximumProfilerAcceleration = _motionController.readMCObjectFromNetworkConfirmed(_maximumProfilerAccelerationObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, maximumProfilerAcceleration.Object);
                outputResults.Add(maximumProfilerAcceleration);
            }

            if (_maximumProfilerDecelerationObject != null)
            {
                var maximumProfilerDeceleration = _motionController.readMCObjectFromNetworkConfirmed(_maximumProfilerDecelerationObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, maximumProfilerDeceleration.Object);
                outputResults.Add(maximumProfilerDeceleration);
            }

            // Positive and negative torque are read before the max torque object so that its cap
            // in UpdateModelFromMCObjects applies to the newly read MaximumTorque.
            if (_positiveTorqueObject != null)
            {
                var maximunTorque = _motionController.readMCObjectFromNetworkConfirmed(_positiveTorqueObject);
                // The positive torque object sits in the sixth slot, the one the helper maps to
                // MaximumTorque.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, maximunTorque.Object);
                outputResults.Add(maximunTorque);
            }

            if (_negativeTorqueObject != null)
            {
                var minimumTorque = _motionController.readMCObjectFromNetworkConfirmed(_negativeTorqueObject);
                // The negative torque object sits in the seventh slot, mapped to MinimumTorque.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, minimumTorque.Object);
                outputResults.Add(minimumTorque);
            }

            if (_maxTorqueObject != null)
            {
                var maxTorque = _motionController.readMCObjectFromNetworkConfirmed(_maxTorqueObject);
                // Parsed with the flag false, so this read caps ConfigHelper MaximumTorque at the
                // drive's max torque value.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, maxTorque.Object);
                outputResults.Add(maxTorque);
            }

            // Slots nine to eleven are reached with eight to ten leading nulls; one null too many
            // or too few would route the value into a different setting.
            if (_maximumTorqueCteSpeedObject != null)
            {
                MCObjectIOResult maximumTorqueCteSpeed = _motionController.readMCObjectFromNetworkConfirmed(_maximumTorqueCteSpeedObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, maximumTorqueCteSpeed.Object);
                outputResults.Add(maximumTorqueCteSpeed);
            }

            if (_quickStopDecelerationObject != null)
            {
                MCObjectIOResult quickStopDeceleration = _motionController.readMCObjectFromNetworkConfirmed(_quickStopDecelerationObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, quickStopDeceleration.Object);
                outputResults.Add(quickStopDeceleration);
            }

            if (_quickStopOptionObject != null)
            {
                MCObjectIOResult quickStopOptionResult = _motionController.readMCObjectFromNetworkConfirmed(_quickStopOptionObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, null, quickStopOptionResult.Object);
                outputResults.Add(quickStopOptionResult);
            }

            // Every object that was read is reported, including its result as returned by
            // readMCObjectFromNetworkConfirmed.
            return outputResults;
        }

        /// <summary>
        /// Writes only the settings whose review entry is found by name and marked active,
        /// collecting each write result. After each write, UpdateModelFromMCObjects runs with
        /// onlyUpdateDriveModel true, so only ConfigHelperSync is refreshed from the object's
        /// SyncValue and ConfigHelper keeps its values.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            var outputResults = new ObservableCollection<MCObjectIOResult>();

            // FirstOrDefault takes the first entry with this name; when none exists the result is
            // null and the setting is not written, and later entries with the same name are
            // ignored.
            var minimumPosition = reviewValues.FirstOrDefault(value => value.Name == MINIMUM_POSITION_FRIENDLY_TEXT);
            // The explicit comparison with true makes the entry count only when IsActive is
            // exactly true.
            if (minimumPosition != null && minimumPosition.IsActive == true)
            {
                // The cached object is handed to the write as it stands; within this class,
                // setObjectValue in UpdateDictionaryFromApplicationModel is the step that stores
                // ConfigHelper values into these objects.
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_minimumPositionObject);
                UpdateModelFromMCObjects(_motionController, true, resultW.Object);
                outputResults.Add(resultW);
            }

            var maximumPosition = reviewValues.FirstOrDefault(value => value.Name == MAXIMUM_POSITION_FRIENDLY_TEXT);
            if (maximumPosition != null && maximumPosition.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_maximumPositionObject);
                UpdateModelFromMCObjects(_motionController, true, null, resultW.Object);
                outputResults.Add(resultW);
            }

            // Velocity, acceleration and deceleration follow the same lookup, write and Sync
            // refresh steps, each matched by its constant text.
            var profilerVelocity = reviewValues.FirstOrDefault(value => value.Name == MAXIMUM_PROFILER_VELOCITY_FRIENDLY_TEXT);
            if (profilerVelocity != null && profilerVelocity.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_maximumProfilerVelocityObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, resultW.Object);
                outputResults.Add(resultW);
            }

            var profilerAcceleration = reviewValues.FirstOrDefault(value => value.Name == MAXIMUM_PROFILER_ACCELERATION_TEXT);
            if (profilerAcceleration != null && profilerAcceleration.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_maximumProfilerAccelerationObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, resultW.Object);
                outputResults.Add(resultW);
            }

            var profilerDeceleration = reviewValues.FirstOrDefault(value => value.Name == MAXIMUM_PROFILER_DECELERATION_TEXT);
            if (profilerDeceleration != null && profilerDeceleration.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_maximumProfilerDecelerationObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, resultW.Object);
                outputResults.Add(resultW);
            }

            // Torque entries are matched by the label texts held in ConfigHelper's
            // MotionLimitsSettings, the same texts the review methods use as row names, so lookup
            // and display stay aligned.
            var negativeTorque = reviewValues.FirstOrDefault(value => value.Name == _motionController.ConfigHelper.MotionLimitsSettings.NegativeTorqueLimitText);
            if (negativeTorque != null && negativeTorque.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_negativeTorqueObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, resultW.Object);
                outputResults.Add(resultW);

                // A changed torque limit is followed by a write of the max torque object, whose
                // dictionary value UpdateDictionaryFromApplicationModel derives from both limits.
                // The helper call after it changes nothing, since the flag is true and that object
                // only ever updates ConfigHelper.
                var maxTorqueResult = _motionController.writeMCObjectToNetworkConfirmed(_maxTorqueObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, maxTorqueResult.Object);
                outputResults.Add(maxTorqueResult);
            }

            // When both torque entries are active, the max torque object is written here a second
            // time and its result is reported twice.
            var positiveTorque = reviewValues.FirstOrDefault(value => value.Name == _motionController.ConfigHelper.MotionLimitsSettings.PositiveTorqueLimitText);
            if (positiveTorque != null && positiveTorque.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_positiveTorqueObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, resultW.Object);
                outputResults.Add(resultW);

                var maxTorqueResult = _motionController.writeMCObjectToNetworkConfirmed(_maxTorqueObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, maxTorqueResult.Object);
                outputResults.Add(maxTorqueResult);
            }

            // Constant-speed torque, quick stop deceleration and quick stop option are matched by
            // their label texts from MotionLimitsSettings and written the same way.
            var maximumTorqueCteSpeed = reviewValues.FirstOrDefault(value => value.Name == _motionController.ConfigHelper.MotionLimitsSettings.MaxTorqueCtSpeedText);
            if (maximumTorqueCteSpeed != null && maximumTorqueCteSpeed.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_maximumTorqueCteSpeedObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, resultW.Object);
                outputResults.Add(resultW);
            }


            var quickStopDeceleration = reviewValues.FirstOrDefault(value => value.Name == _motionController.ConfigHelper.MotionLimitsSettings.QuickStopDecelerationText);
            if (quickStopDeceleration != null && quickStopDeceleration.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_quickStopDecelerationObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, resultW.Object);
                outputResults.Add(resultW);
            }

            var quickStopOption = reviewValues.FirstOrDefault(value => value.Name == _motionController.ConfigHelper.MotionLimitsSettings.QuickStopOptionText);
            if (quickStopOption != null && quickStopOption.IsActive == true)
            {
                var resultW = _motionController.writeMCObjectToNetworkConfirmed(_quickStopOptionObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, null, resultW.Object);
                outputResults.Add(resultW);
            }

            // Results come back in the fixed order of the blocks above, not in the order of
            // reviewValues.
            return outputResults;
        }

        /// <summary>
        /// Stores ConfigHelper values into the dictionary objects as strings through
        /// setObjectValue, skipping null objects; nothing is sent to the drive here.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_minimumPositionObject != null)
            {
                // Values are passed through their default ToString, so the raw model numbers, not
                // user-unit values, go into the dictionary.
                _motionController.setObjectValue(_minimumPositionObject, _motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition.ToString());
            }

            if (_maximumPositionObject != null)
            {
                _motionController.setObjectValue(_maximumPositionObject, _motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition.ToString());
            }

            if (_maximumProfilerVelocityObject != null)
            {
                _motionController.setObjectValue(_maximumProfilerVelocityObject, _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity.ToString());
            }

            if (_maximumProfilerAccelerationObject != null)
            {
                _motionController.setObjectValue(_maximumProfilerAccelerationObject, _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration.ToString());
            }

            if (_maximumProfilerDecelerationObject != null)
            {
                _motionController.setObjectValue(_maximumProfilerDecelerationObject, _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration.ToString());
            }

            if (_negativeTorqueObject != null)
            {
                // MinimumTorque goes into the negative torque object and MaximumTorque into the
                // positive one, mirroring the mapping in UpdateModelFromMCObjects.
                _motionController.setObjectValue(_negativeTorqueObject, _motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque.ToString());
            }

            if (_positiveTorqueObject != null)
            {
                _motionController.setObjectValue(_positiveTorqueObject, _motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque.ToString());
            }

            if (_maxTorqueObject != null)
            {
                // The max torque object gets the larger magnitude of the two limits: MaximumTorque
                // 800 and MinimumTorque -1000 give max(800, 1000) = 1000.
                _motionController.setObjectValue(_maxTorqueObject, Math.Max(Math.Abs(_motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque), Math.Abs(_motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque)).ToString());
            }

            if (_maximumTorqueCteSpeedObject != null)
            {
                // Constant-speed torque, quick stop deceleration and quick stop option are copied
                // as is, with no derivation.
                _motionController.setObjectValue(_maximumTorqueCteSpeedObject, _motionController.ConfigHelper.MotionLimitsSettings.MaxTorqueCtSpeed.ToString());
            }

            if (_quickStopDecelerationObject != null)
            {
                _motionController.setObjectValue(_quickStopDecelerationObject, _motionController.ConfigHelper.MotionLimitsSettings.QuickStopDeceleration.ToString());
            }

            if (_quickStopOptionObject != null)
            {
                _motionController.setObjectValue(_quickStopOptionObject, _motionController.ConfigHelper.MotionLimitsSettings.QuickStopOption.ToString());
            }
        }

        /// <summary>
        /// Re-parses all cached objects at once into both copies; null fields are skipped by the
        /// helper's own checks, and the max torque cap runs after both torque limits because of the
        /// block order inside the helper.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, _minimumPositionObject, _maximumPositionObject, _maximumProfilerVelocityObject, _maximumProfilerAccelerationObject, _maximumProfilerDecelerationObject,
                _positiveTorqueObject, _negativeTorqueObject, _maxTorqueObject, _maximumTorqueCteSpeedObject, _quickStopDecelerationObject, _quickStopOptionObject);
        }

        /// <summary>
        /// Builds one review row per available object: the name, the ConfigHelperSync value and the
        /// ConfigHelper value as strings, the unit, and whether the two raw values are equal. Up to
        /// ten rows appear, since the max torque object has no row of its own.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            var reviewParameterList = new ObservableCollection<ReviewParameterInfo>();

            if (_minimumPositionObject != null)
            {
                // Equality is tested on the raw stored values, not on the converted strings, so
                // two values that print the same after conversion can still show as different.
                reviewParameterList.Add(new ReviewParameterInfo(MINIMUM_POSITION_FRIENDLY_TEXT, _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition).ToString(), _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition).ToString(), _motionController.UnitsConverter.PositionUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition == _motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition));
            }

            if (_maximumPositionObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(MAXIMUM_POSITION_FRIENDLY_TEXT, _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition).ToString(), _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition).ToString(), _motionController.UnitsConverter.PositionUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition == _motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition));
            }

            if (_maximumProfilerVelocityObject != null)
            {
                // Velocity uses GetVelocityUserValue and VelocityUnit; acceleration, deceleration
                // and quick stop deceleration share GetAccelerationUserValue and AccelerationUnit.
                reviewParameterList.Add(new ReviewParameterInfo(MAXIMUM_PROFILER_VELOCITY_FRIENDLY_TEXT, _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity).ToString(), _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity).ToString(), _motionController.UnitsConverter.VelocityUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity == _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity));
            }

            if (_maximumProfilerAccelerationObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(MAXIMUM_PROFILER_ACCELERATION_TEXT, _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration).ToString(), _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration).ToString(), _motionController.UnitsConverter.AccelerationUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration == _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration));
            }

            if (_maximumProfilerDecelerationObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(MAXIMUM_PROFILER_DECELERATION_TEXT, _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration).ToString(), _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration).ToString(), _motionController.UnitsConverter.AccelerationUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration == _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration));
            }

            if (_negativeTorqueObject != null)
            {
                // Torque rows take their unit from the static UnitsConverter.GetTorqueUnits, while
                // position, velocity and acceleration rows read unit properties on the
                // controller's converter instance.
                reviewParameterList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotionLimitsSettings.NegativeTorqueLimitText, _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MinimumTorque).ToString(), _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque).ToString(), UnitsConverter.GetTorqueUnits(_motionController), _motionController.ConfigHelperSync.MotionLimitsSettings.MinimumTorque == _motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque));
            }

            if (_positiveTorqueObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotionLimitsSettings.PositiveTorqueLimitText, _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumTorque).ToString(), _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque).ToString(), UnitsConverter.GetTorqueUnits(_motionController), _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumTorque == _motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque));
            }

            if (_maximumTorqueCteSpeedObject != null)
            {
                // MaxTorqueCtSpeed is converted and labelled with the torque helpers, matching the
                // other torque rows.
                reviewParameterList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotionLimitsSettings.MaxTorqueCtSpeedText, _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaxTorqueCtSpeed).ToString(), _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaxTorqueCtSpeed).ToString(), UnitsConverter.GetTorqueUnits(_motionController), _motionController.ConfigHelperSync.MotionLimitsSettings.MaxTorqueCtSpeed == _motionController.ConfigHelper.MotionLimitsSettings.MaxTorqueCtSpeed));
            }

            if (_quickStopDecelerationObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotionLimitsSettings.QuickStopDecelerationText, _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.QuickStopDeceleration).ToString(), _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.MotionLimitsSettings.QuickStopDeceleration).ToString(), _motionController.UnitsConverter.AccelerationUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.QuickStopDeceleration == _motionController.ConfigHelper.MotionLimitsSettings.QuickStopDeceleration));
            }

            if (_quickStopOptionObject != null)
            {
                // QuickStopOption is shown as its raw number with a dash as the unit, since no
                // converter applies to it.
                reviewParameterList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotionLimitsSettings.QuickStopOptionText, _motionController.ConfigHelperSync.MotionLimitsSettings.QuickStopOption.ToString(), _motionController.ConfigHelper.MotionLimitsSettings.QuickStopOption.ToString(), "-", _motionController.ConfigHelperSync.MotionLimitsSettings.QuickStopOption == _motionController.ConfigHelper.MotionLimitsSettings.QuickStopOption));
            }

            return reviewParameterList;
        }

        /// <summary>
        /// Builds a text summary from ConfigHelper values alone, opening with the localized
        /// MotionLimits description; only the position limits, profiler velocity and the two torque
        /// limits are listed.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            // The header is followed by a blank line, so the first entry starts two lines below
            // it.
            var txt = Category.MotionLimits.GetLocalizedDescription() + " resume:" + "\n\n";

            if (_minimumPositionObject != null)
            {
                // Each line joins label, converted value, a space and the unit, then a newline;
                // the converter results are turned into text by string concatenation.
                txt = txt + "Minimum position = " + _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition) + " " + _motionController.UnitsConverter.PositionUnit + "\n";
            }

            if (_maximumPositionObject != null)
            {
                txt = txt + "Maximum position = " + _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition) + " " + _motionController.UnitsConverter.PositionUnit + "\n";
            }

            if (_maximumProfilerVelocityObject != null)
            {
                txt = txt + "Maximum profiler velocity = " + _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity) + " " + _motionController.UnitsConverter.VelocityUnit + "\n";
            }

            if (_negativeTorqueObject != null)
            {
                // Torque lines use the label texts from MotionLimitsSettings rather than fixed
                // strings.
                txt = txt + _motionController.ConfigHelper.MotionLimitsSettings.NegativeTorqueLimitText + " = " + _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque) + " " + UnitsConverter.GetTorqueUnits(_motionController) + "\n";
            }

            if (_positiveTorqueObject != null)
            {
                // This final line has no trailing newline, so the returned text ends right after
                // the torque unit.
                txt = txt + _motionController.ConfigHelper.MotionLimitsSettings.PositiveTorqueLimitText + " = " + _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque) + " " + UnitsConverter.GetTorqueUnits(_motionController);
            }

            return txt;
        }

        /// <summary>
        /// Produces the same rows as GetFriendlyCategoryInfo for the position limits, profiler
        /// velocity, acceleration, deceleration and both torque limits, without the constant-speed
        /// torque and quick stop rows, so at most seven rows.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            ObservableCollection<ReviewParameterInfo> reviewParameterList = new ObservableCollection<ReviewParameterInfo>();

            if (_minimumPositionObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(MINIMUM_POSITION_FRIENDLY_TEXT, _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition).ToString(), _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition).ToString(), _motionController.UnitsConverter.PositionUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MinimumPosition == _motionController.ConfigHelper.MotionLimitsSettings.MinimumPosition));
            }

            if (_maximumPositionObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(MAXIMUM_POSITION_FRIENDLY_TEXT, _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition).ToString(), _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition).ToString(), _motionController.UnitsConverter.PositionUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumPosition == _motionController.ConfigHelper.MotionLimitsSettings.MaximumPosition));
            }

            if (_maximumProfilerVelocityObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(MAXIMUM_PROFILER_VELOCITY_FRIENDLY_TEXT, _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity).ToString(), _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity).ToString(), _motionController.UnitsConverter.VelocityUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerVelocity == _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerVelocity));
            }

            if (_maximumProfilerAccelerationObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(MAXIMUM_PROFILER_ACCELERATION_TEXT, _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration).ToString(), _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration).ToString(), _motionController.UnitsConverter.AccelerationUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerAcceleration == _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerAcceleration));
            }

            if (_maximumProfilerDecelerationObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(MAXIMUM_PROFILER_DECELERATION_TEXT, _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration).ToString(), _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration).ToString(), _motionController.UnitsConverter.AccelerationUnit, _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumProfilerDeceleration == _motionController.ConfigHelper.MotionLimitsSettings.MaximumProfilerDeceleration));
            }

            if (_negativeTorqueObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotionLimitsSettings.NegativeTorqueLimitText, _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MinimumTorque).ToString(), _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque).ToString(), UnitsConverter.GetTorqueUnits(_motionController), _motionController.ConfigHelperSync.MotionLimitsSettings.MinimumTorque == _motionController.ConfigHelper.MotionLimitsSettings.MinimumTorque));
            }

            if (_positiveTorqueObject != null)
            {
                reviewParameterList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotionLimitsSettings.PositiveTorqueLimitText, _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.MotionLimitsSettings.MaximumTorque).ToString(), _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque).ToString(), UnitsConverter.GetTorqueUnits(_motionController), _motionController.ConfigHelperSync.MotionLimitsSettings.MaximumTorque == _motionController.ConfigHelper.MotionLimitsSettings.MaximumTorque));
            }

            // An empty collection is returned when none of these objects were found.
            return reviewParameterList;
        }
        #endregion Overridden methods
    }
}
