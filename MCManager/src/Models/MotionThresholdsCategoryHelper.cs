/*
 * Maps ten motion threshold settings between drive objects, which are looked up by index, and two
 * in-memory copies of those settings. One copy is the application copy that the user edits and the
 * other is the drive copy that mirrors what the drive reports. GetMCObjects must resolve the ten
 * object references first, because the read, dictionary, review and summary paths act only on
 * references that are not null. Reads pull values into both copies,
 * UpdateDictionaryFromApplicationModel pushes the application copy back into the objects, and
 * WriteParametersToDrive sends the objects whose review entries are active and then refreshes only
 * the drive copy from each confirmed write. AreNotSynchedValues and the review and summary
 * builders compare or display the two copies, converting position, velocity and torque into user
 * units, while every model update goes through the private UpdateModelFromMCObjects and its
 * positional slots.
 */
using MCManager.ViewModels.ViewHelpers;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{
    /// <summary>
    /// Model side of the motion thresholds category. It keeps ConfigHelper (values being edited)
    /// and ConfigHelperSync (values last read from or confirmed by the drive) in step with the
    /// drive objects through the base class steps.
    /// </summary>
    public class MotionThresholdsCategoryHelper : BaseCategoryHelper
    {
        #region TEXTS

        /// <summary>
        /// Display names for the eight non-torque settings, used as row labels by
        /// GetFriendlyCategoryInfo. The two torque rows have no constant here; their names come
        /// from TorqueWindowText and TorqueWindowTimeText in ConfigHelperSync.
        /// </summary>
        private const string FOLLOWING_ERROR_WINDOW_FRIENDLY_TEXT = "Following error window";
        private const string FOLLOWING_ERROR_TIMEOUT_FRIENDLY_TEXT = "Following error timeout";
        private const string POSITION_WINDOW_FRIENDLY_TEXT = "Position window";
        private const string POSITION_WINDOW_TIME_FRIENDLY_TEXT = "Position window time";
        private const string VELOCITY_WINDOW_FRIENDLY_TEXT = "Velocity window";
        private const string VELOCITY_WINDOW_TIME_FRIENDLY_TEXT = "Velocity window time";
        private const string VELOCITY_THRESHOLD_FRIENDLY_TEXT = "Velocity threshold";
        private const string VELOCITY_THRESHOLD_TIME_FRIENDLY_TEXT = "Velocity threshold time";

        #endregion

        #region UNITS

        private const string DEFAULT_TIME_UNITS_ms = "ms";

        #endregion

        #region MCOBJECTS

        /// <summary>
        /// One reference per threshold object. Each one starts null and stays null until
        /// GetMCObjects assigns it, and a lookup that throws sets all ten back to null. The read,
        /// dictionary, review and summary methods skip a setting whose reference is null, while
        /// WriteParametersToDrive chooses what to write from the review entries instead.
        /// </summary>
        MCObject _followingErrorWindowObject;
        MCObject _followingErrorWindowTimeObject;
        MCObject _positionWindowObject;
        MCObject _positionWindowTimeObject;
        MCObject _velocityWindowObject;
        MCObject _velocityWindowTimeObject;
        MCObject _velocityThresholdObject;
        MCObject _velocityThresholdTimeObject;
        /// <summary>
        /// The two torque objects complete the set of ten. Unlike the other eight, they have no
        /// name constant, and their review label is read from ConfigHelperSync.
        /// </summary>
        MCObject _torqueWindowObject;
        MCObject _torqueWindowTimeObject;

        #endregion

        /// <summary>
        /// Only forwards the controller to the base class. Every method here reaches it through the
        /// inherited _motionController, and no object lookup happens until GetMCObjects is called.
        /// </summary>
        public MotionThresholdsCategoryHelper(MotionController motionController)
            : base(motionController)
        { }

        /// <summary>
        /// Copies the ten threshold values from their objects into the model. Arguments are
        /// positional, so each caller passes nulls to reach the right slot. Reordering these
        /// parameters would silently route values into the wrong settings. A null object leaves its
        /// setting untouched. When onlyUpdateDriveModel is true, only ConfigHelperSync (the drive
        /// copy, taken from SyncValue) changes. When it is false, ConfigHelper also takes the
        /// object's Value.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject followingErrorWindowObject = null, MCObject followingErrorWindowTimeObject = null, MCObject positionWindowObject = null, MCObject positionWindowTimeObject = null, MCObject velocityWindowObject = null, MCObject velocityWindowTimeObject = null, MCObject velocityThresholdObject = null, MCObject velocityThresholdTimeObject = null, MCObject torqueWindowObject = null, MCObject torqueWindowTimeObject = null)
        {
            // Each of the ten blocks is independent. A caller that passes exactly one non-null
            // object in its slot, as the read and write loops do, changes only that setting and
            // leaves the other nine as they were.
            if (followingErrorWindowObject != null)
            {
                // The write path passes true for this flag, while the read path and
                // UpdateModelsFromDictionary pass false.
                if (!onlyUpdateDriveModel)
                {
                    // ErrorWindow and PositionWindow are read as 32-bit unsigned values. All other
                    // settings here are read as 16-bit.
                    motionController.ConfigHelper.ThresholdsSettings.ErrorWindow = DataConverter.getNumericValueU32(followingErrorWindowObject.Value);
                }
                // The drive copy is assigned on both paths, and only the application copy depends
                // on the flag. For example, with onlyUpdateDriveModel true and a SyncValue that
                // converts to 400, ConfigHelperSync's ErrorWindow becomes 400 while ConfigHelper
                // keeps its edited value.
                motionController.ConfigHelperSync.ThresholdsSettings.ErrorWindow = DataConverter.getNumericValueU32(followingErrorWindowObject.SyncValue);
            }
            if (followingErrorWindowTimeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ThresholdsSettings.ErrorTimeout = DataConverter.getNumericValueU16(followingErrorWindowTimeObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.ErrorTimeout = DataConverter.getNumericValueU16(followingErrorWindowTimeObject.SyncValue);
            }
            if (positionWindowObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ThresholdsSettings.PositionWindow = DataConverter.getNumericValueU32(positionWindowObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.PositionWindow = DataConverter.getNumericValueU32(positionWindowObject.SyncValue);
            }
            if (positionWindowTimeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ThresholdsSettings.PositionWindowTime = DataConverter.getNumericValueU16(positionWindowTimeObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.PositionWindowTime = DataConverter.getNumericValueU16(positionWindowTimeObject.SyncValue);
            }
            if (velocityWindowObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ThresholdsSettings.VelocityWindow = DataConverter.getNumericValueU16(velocityWindowObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindow = DataConverter.getNumericValueU16(velocityWindowObject.SyncValue);
            }
            if (velocityWindowTimeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ThresholdsSettings.VelocityWindowTime = DataConverter.getNumericValueU16(velocityWindowTimeObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindowTime = DataConverter.getNumericValueU16(velocityWindowTimeObject.SyncValue);
            }
            if (velocityThresholdObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Velocity threshold is the seventh slot, so callers reach it with six leading
                    // nulls after the flag.
                    motionController.ConfigHelper.ThresholdsSettings.VelocityThreshold = DataConverter.getNumericValueU16(velocityThresholdObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.VelocityThreshold = DataConverter.getNumericValueU16(velocityThresholdObject.SyncValue);
            }
            if (velocityThresholdTimeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ThresholdsSettings.VelocityThresholdTime = DataConverter.getNumericValueU16(velocityThresholdTimeObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.VelocityThresholdTime = DataConverter.getNumericValueU16(velocityThresholdTimeObject.SyncValue);
            }
            // The torque pair fills the ninth and tenth slots of the parameter list. Every caller
            // counts its leading nulls against this order.
            if (torqueWindowObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ThresholdsSettings.TorqueWindow = DataConverter.getNumericValueU16(torqueWindowObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindow = DataConverter.getNumericValueU16(torqueWindowObject.SyncValue);
            }
            if (torqueWindowTimeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // The stored value is copied without scaling. The division by ten happens only
                    // when GetFriendlyCategoryInfo builds display strings, so the model and the
                    // object always hold the undivided number.
                    motionController.ConfigHelper.ThresholdsSettings.TorqueWindowTime = DataConverter.getNumericValueU16(torqueWindowTimeObject.Value);
                }
                motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowTime = DataConverter.getNumericValueU16(torqueWindowTimeObject.SyncValue);
            }

        }
        /// <summary>
        /// Resolves the ten threshold objects by index and subindex. This must run before any read,
        /// write or review, since every other method tests these fields for null.
        /// </summary>
        protected override void GetMCObjects()
        {

            // All ten lookups run inside one try block. A failure on, for example, the ninth
            // lookup therefore also discards the eight references already assigned before it.
            try
            {
                // Index and subindex are passed as hex-formatted strings, and every object here
                // sits at subindex "0x00".
                _followingErrorWindowObject = _motionController.getObjectByIndex("0x6065", "0x00");
                _followingErrorWindowTimeObject = _motionController.getObjectByIndex("0x6066", "0x00");
                _positionWindowObject = _motionController.getObjectByIndex("0x6067", "0x00");
                _positionWindowTimeObject = _motionController.getObjectByIndex("0x6068", "0x00");
                _velocityWindowObject = _motionController.getObjectByIndex("0x606d", "0x00");
                _velocityWindowTimeObject = _motionController.getObjectByIndex("0x606e", "0x00");
                _velocityThresholdObject = _motionController.getObjectByIndex("0x606f", "0x00");
                _velocityThresholdTimeObject = _motionController.getObjectByIndex("0x6070", "0x00");
                // The torque objects come from a different index range than the other eight. Their
                // order here matches the ninth and tenth parameter slots of
                // UpdateModelFromMCObjects.
                _torqueWindowObject = _motionController.getObjectByIndex("0x2508", "0x00");
                _torqueWindowTimeObject = _motionController.getObjectByIndex("0x2509", "0x00");
            }
            catch
            {
                // Any lookup failure clears all ten references so no partial set survives. Every
                // other method skips null objects, so after the exception is rethrown the category
                // acts as empty.
                _followingErrorWindowObject = null;
                _followingErrorWindowTimeObject = null;
                _positionWindowObject = null;
                _positionWindowTimeObject = null;
                _velocityWindowObject = null;
                _velocityWindowTimeObject = null;
                _velocityThresholdObject = null;
                _velocityThresholdTimeObject = null;
                _torqueWindowObject = null;
                _torqueWindowTimeObject = null;
                // A bare throw rethrows the original exception with its stack trace. The caller
                // still sees why the lookup failed, after the fields have already been cleared.
                throw;
            }
        }

        /// <summary>
        /// Reports whether the application copy differs from the drive copy in any of the ten
        /// settings. The || chain stops at the first differing pair. For example, with
        /// ConfigHelper.ErrorWindow at 500 and ConfigHelperSync.ErrorWindow at 400, the first
        /// comparison is already true and the other nine are not evaluated.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            // All ten pairs are compared even when their object was not found. A setting without
            // an object keeps whatever both copies already hold.
            if (
                _motionController.ConfigHelperSync.ThresholdsSettings.ErrorWindow != _motionController.ConfigHelper.ThresholdsSettings.ErrorWindow ||
                _motionController.ConfigHelperSync.ThresholdsSettings.ErrorTimeout != _motionController.ConfigHelper.ThresholdsSettings.ErrorTimeout ||
                _motionController.ConfigHelperSync.ThresholdsSettings.PositionWindow != _motionController.ConfigHelper.ThresholdsSettings.PositionWindow ||
                _motionController.ConfigHelperSync.ThresholdsSettings.PositionWindowTime != _motionController.ConfigHelper.ThresholdsSettings.PositionWindowTime ||
                _motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindow != _motionController.ConfigHelper.ThresholdsSettings.VelocityWindow ||
                _motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindowTime != _motionController.ConfigHelper.ThresholdsSettings.VelocityWindowTime ||
                _motionController.ConfigHelperSync.ThresholdsSettings.VelocityThreshold != _motionController.ConfigHelper.ThresholdsSettings.VelocityThreshold ||
                _motionController.ConfigHelperSync.ThresholdsSettings.VelocityThresholdTime != _motionController.ConfigHelper.ThresholdsSettings.VelocityThresholdTime ||
                _motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindow != _motionController.ConfigHelper.ThresholdsSettings.TorqueWindow ||
                _motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowTime != _motionController.ConfigHelper.ThresholdsSettings.TorqueWindowTime
                )
            {
                // True means at least one edited value has not yet been matched by the drive copy.
                return true;
            }
            // Reached only when all ten pairs are equal, including the pairs for settings whose
            // object is absent.
            return false;
        }

        /// <summary>
        /// Reads each available object from the drive and copies the confirmed values into both
        /// model copies. Objects that were not found are skipped without an entry.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // Despite its name, this collection gathers every read result in the fixed order
            // below. Its count equals the number of objects present, which is zero if GetMCObjects
            // found none.
            ObservableCollection<MCObjectIOResult> readErrors = new ObservableCollection<MCObjectIOResult>();

            if (_followingErrorWindowObject != null)
            {
                // The model is updated from ioRes.Object rather than from the field, so the value
                // that arrived with this read is what lands in the model.
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_followingErrorWindowObject);
                // Passing false updates both the application and drive copies, so a fresh read
                // leaves them equal.
                UpdateModelFromMCObjects(_motionController, false, ioRes.Object);
                // Every result is added, successful or not. Callers get one entry per object
                // present, not only failures.
                readErrors.Add(ioRes);
            }
            if (_followingErrorWindowTimeObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_followingErrorWindowTimeObject);
                // Leading nulls move ioRes.Object into the matching slot: one null for the second
                // slot here, four for the velocity window in the fifth, and nine for the torque
                // window time in the tenth. Adding or dropping a null would copy this value into a
                // different setting.
                UpdateModelFromMCObjects(_motionController, false, null, ioRes.Object);
                readErrors.Add(ioRes);
            }
            if (_positionWindowObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_positionWindowObject);
                // The model is updated from ioRes.Object whatever the outcome of the read. Only a
                // null ioRes.Object leaves the setting as it was, because UpdateModelFromMCObjects
                // skips nulls.
                UpdateModelFromMCObjects(_motionController, false, null, null, ioRes.Object);
                readErrors.Add(ioRes);
            }
            if (_positionWindowTimeObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_positionWindowTimeObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, ioRes.Object);
                readErrors.Add(ioRes);
            }
            if (_velocityWindowObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_velocityWindowObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, ioRes.Object);
                readErrors.Add(ioRes);
            }
            if (_velocityWindowTimeObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_velocityWindowTimeObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, ioRes.Object);
                readErrors.Add(ioRes);
            }
            if (_velocityThresholdObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_velocityThresholdObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, ioRes.Object);
                readErrors.Add(ioRes);
            }
            if (_velocityThresholdTimeObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_velocityThresholdTimeObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, ioRes.Object);
                readErrors.Add(ioRes);
            }
            if (_torqueWindowObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_torqueWindowObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, ioRes.Object);
                readErrors.Add(ioRes);
            }
            if (_torqueWindowTimeObject != null)
            {
                MCObjectIOResult ioRes = _motionController.readMCObjectFromNetworkConfirmed(_torqueWindowTimeObject);
                // Nine nulls precede ioRes.Object here, so this read updates TorqueWindowTime and
                // nothing else.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, ioRes.Object);
                readErrors.Add(ioRes);
            }

            // Result order follows the fixed sequence of the blocks above, because each confirmed
            // read call returns its result before the next one starts.
            return readErrors;
        }

        /// <summary>
        /// Writes the active reviewed parameters to the drive in a fixed order, one confirmed write
        /// per parameter. Returns one result per write attempted.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            // Holds one result per write actually attempted. It stays empty when no matching
            // review entry is active. A null reviewValues would throw at the first FirstOrDefault
            // call.
            ObservableCollection<MCObjectIOResult> writeErrors = new ObservableCollection<MCObjectIOResult>();

            // Entries are found by display name. The FRIENDLY_TEXT constants therefore serve both
            // as labels and as lookup keys, and renaming one changes which object gets written. If
            // two entries share a name, only the first is used.
            ReviewParameterInfo followingErrorWindowRPI = reviewValues.FirstOrDefault(value => value.Name == FOLLOWING_ERROR_WINDOW_FRIENDLY_TEXT);
            // Only parameters the user left active in the review are written. Missing or inactive
            // ones keep their drive value.
            if ((followingErrorWindowRPI != null) && (followingErrorWindowRPI.IsActive == true))
            {
                // The review entry only decides whether a write happens. The value sent is
                // whatever the object currently holds, not the strings in the review entry, so the
                // objects must already carry the intended values when this method runs.
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_followingErrorWindowObject);
                // Passing true refreshes only the drive copy from the write result. The
                // application copy keeps the user's edits, so AreNotSynchedValues reports whatever
                // the write did not settle.
                UpdateModelFromMCObjects(_motionController, true, ioRes.Object);
                // Results are added whether the write succeeded or not. Callers must inspect each
                // entry rather than treat the count as a number of failures.
                writeErrors.Add(ioRes);
            }
            ReviewParameterInfo followingErrorWindowTimeRPI = reviewValues.FirstOrDefault(value => value.Name == FOLLOWING_ERROR_TIMEOUT_FRIENDLY_TEXT);
            if ((followingErrorWindowTimeRPI != null) && (followingErrorWindowTimeRPI.IsActive == true))
            {
                // Slot counting mirrors the read method: one leading null reaches ErrorTimeout.
                // Keeping the same counts in both methods ties each write result to the setting it
                // came from.
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_followingErrorWindowTimeObject);
                UpdateModelFromMCObjects(_motionController, true, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }
            ReviewParameterInfo positionWindowRPI = reviewValues.FirstOrDefault(value => value.Name == POSITION_WINDOW_FRIENDLY_TEXT);
            // Any IsActive value other than true skips the write, exactly as a missing entry does.
            if ((positionWindowRPI != null) && (positionWindowRPI.IsActive == true))
            {
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_positionWindowObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }
            ReviewParameterInfo positionWindowTimeRPI = reviewValues.FirstOrDefault(value => value.Name == POSITION_WINDOW_TIME_FRIENDLY_TEXT);
            if ((positionWindowTimeRPI != null) && (positionWindowTimeRPI.IsActive == true))
            {
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_positionWindowTimeObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }
            ReviewParameterInfo velocityWindowRPI = reviewValues.FirstOrDefault(value => value.Name == VELOCITY_WINDOW_FRIENDLY_TEXT);
            if ((velocityWindowRPI != null) && (velocityWindowRPI.IsActive == true))
            {
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_velocityWindowObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }
            ReviewParameterInfo velocityWindowTimeRPI = reviewValues.FirstOrDefault(value => value.Name == VELOCITY_WINDOW_TIME_FRIENDLY_TEXT);
            if ((velocityWindowTimeRPI != null) && (velocityWindowTimeRPI.IsActive == true))
            {
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_velocityWindowTimeObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }
            ReviewParameterInfo velocityThresholdRPI = reviewValues.FirstOrDefault(value => value.Name == VELOCITY_THRESHOLD_FRIENDLY_TEXT);
            if ((velocityThresholdRPI != null) && (velocityThresholdRPI.IsActive == true))
            {
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_velocityThresholdObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }
            ReviewParameterInfo velocityThresholdTimeRPI = reviewValues.FirstOrDefault(value => value.Name == VELOCITY_THRESHOLD_TIME_FRIENDLY_TEXT);
            if ((velocityThresholdTimeRPI != null) && (velocityThresholdTimeRPI.IsActive == true))
            {
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_velocityThresholdTimeObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }
            // The torque entries are matched by the text held in ConfigHelperSync, not by a
            // constant. This works only while that text equals the name used when the review list
            // was built in GetFriendlyCategoryInfo.
            ReviewParameterInfo torqueWindowRPI = reviewValues.FirstOrDefault(value => value.Name == _motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowText);
            if ((torqueWindowRPI != null) && (torqueWindowRPI.IsActive == true))
            {
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_torqueWindowObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }
            ReviewParameterInfo torqueWindowTimeRPI = reviewValues.FirstOrDefault(value => value.Name == _motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowTimeText);
            if ((torqueWindowTimeRPI != null) && (torqueWindowTimeRPI.IsActive == true))
            {
                // Writes the raw tenths value held in the object. The division by ten seen in the
                // review display is never applied on the write path.
                MCObjectIOResult ioRes = _motionController.writeMCObjectToNetworkConfirmed(_torqueWindowTimeObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, ioRes.Object);
                writeErrors.Add(ioRes);
            }

            // Results come back in the fixed sequence above, whatever the order of the entries in
            // reviewValues.
            return writeErrors;
        }

        /// <summary>
        /// Pushes the application copy into the objects as decimal strings. This is the reverse of
        /// UpdateModelsFromDictionary. Objects that were not found are skipped.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            // Sends raw model numbers, not the user-unit values shown in review, so the position,
            // velocity and torque objects receive unconverted values. For example, an ErrorWindow
            // of 1500 is passed as the string "1500".
            if (_followingErrorWindowObject != null)
            {
                _motionController.setObjectValue(_followingErrorWindowObject, _motionController.ConfigHelper.ThresholdsSettings.ErrorWindow.ToString());
            }

            if (_followingErrorWindowTimeObject != null)
            {
                _motionController.setObjectValue(_followingErrorWindowTimeObject, _motionController.ConfigHelper.ThresholdsSettings.ErrorTimeout.ToString());
            }

            if (_positionWindowObject != null)
            {
                _motionController.setObjectValue(_positionWindowObject, _motionController.ConfigHelper.ThresholdsSettings.PositionWindow.ToString());
            }

            if (_positionWindowTimeObject != null)
            {
                _motionController.setObjectValue(_positionWindowTimeObject, _motionController.ConfigHelper.ThresholdsSettings.PositionWindowTime.ToString());
            }


            if (_velocityWindowObject != null)
            {
                // The velocity window goes in unconverted, even though its review row shows it
                // through GetVelocityUserValue.
                _motionController.setObjectValue(_velocityWindowObject, _motionController.ConfigHelper.ThresholdsSettings.VelocityWindow.ToString());
            }

            if (_velocityWindowTimeObject != null)
            {
                _motionController.setObjectValue(_velocityWindowTimeObject, _motionController.ConfigHelper.ThresholdsSettings.VelocityWindowTime.ToString());
            }

            if (_velocityThresholdObject != null)
            {
                _motionController.setObjectValue(_velocityThresholdObject, _motionController.ConfigHelper.ThresholdsSettings.VelocityThreshold.ToString());
            }

            if (_velocityThresholdTimeObject != null)
            {
                _motionController.setObjectValue(_velocityThresholdTimeObject, _motionController.ConfigHelper.ThresholdsSettings.VelocityThresholdTime.ToString());
            }
            if (_torqueWindowObject != null)
            {
                _motionController.setObjectValue(_torqueWindowObject, _motionController.ConfigHelper.ThresholdsSettings.TorqueWindow.ToString());
            }
            if (_torqueWindowTimeObject != null)
            {
                // TorqueWindowTime is passed unscaled, so the object holds the same tenths count
                // that the model stores.
                _motionController.setObjectValue(_torqueWindowTimeObject, _motionController.ConfigHelper.ThresholdsSettings.TorqueWindowTime.ToString());
            }
        }

        /// <summary>
        /// Refreshes both model copies from the current objects in one call. Null objects leave
        /// their settings unchanged.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            // All ten references are passed in slot order. With the flag false, the application
            // copy takes each object's Value and the drive copy takes its SyncValue. The two
            // copies therefore end up equal only where those two object values convert to the same
            // number.
            UpdateModelFromMCObjects(_motionController, false, _followingErrorWindowObject, _followingErrorWindowTimeObject, _positionWindowObject, _positionWindowTimeObject, _velocityWindowObject, _velocityWindowTimeObject, _velocityThresholdObject, _velocityThresholdTimeObject, _torqueWindowObject, _torqueWindowTimeObject);
        }

        /// <summary>
        /// Builds one review entry per available object, in a fixed order. That order decides the
        /// display order.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            // Rows are added in the same order as the slots of UpdateModelFromMCObjects. A missing
            // object omits its row rather than showing an empty one, so the collection holds
            // between zero and ten rows.
            ObservableCollection<ReviewParameterInfo> reviewValues = new ObservableCollection<ReviewParameterInfo>();

            if (_followingErrorWindowObject != null)
            {
                // The arguments are name, drive value, application value, unit suffix, and whether
                // the two copies are equal. Position values pass through the units converter. The
                // equality flag compares raw values, so two raw values that convert to the same
                // text still count as different.
                reviewValues.Add(new ReviewParameterInfo(
                    FOLLOWING_ERROR_WINDOW_FRIENDLY_TEXT,
                    _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.ErrorWindow).ToString(),
                    _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.ThresholdsSettings.ErrorWindow).ToString(),
                    " " + _motionController.UnitsConverter.PositionUnit,
                    (_motionController.ConfigHelperSync.ThresholdsSettings.ErrorWindow == _motionController.ConfigHelper.ThresholdsSettings.ErrorWindow)
                    ));
            }
            // Time values are shown as stored, with a fixed " ms" suffix.
            if (_followingErrorWindowTimeObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(
                    FOLLOWING_ERROR_TIMEOUT_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.ThresholdsSettings.ErrorTimeout.ToString(),
                    _motionController.ConfigHelper.ThresholdsSettings.ErrorTimeout.ToString(),
                    " ms",
                    (_motionController.ConfigHelperSync.ThresholdsSettings.ErrorTimeout == _motionController.ConfigHelper.ThresholdsSettings.ErrorTimeout)
                    ));
            }
            // The position window uses the same position converter and unit as the following error
            // window, so a change of position units affects both rows together.
            if (_positionWindowObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(
                    POSITION_WINDOW_FRIENDLY_TEXT,
                    _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.PositionWindow).ToString(),
                    _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.ThresholdsSettings.PositionWindow).ToString(),
                    " " + _motionController.UnitsConverter.PositionUnit,
                    (_motionController.ConfigHelperSync.ThresholdsSettings.PositionWindow == _motionController.ConfigHelper.ThresholdsSettings.PositionWindow)
                    ));
            }
            if (_positionWindowTimeObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(
                    POSITION_WINDOW_TIME_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.ThresholdsSettings.PositionWindowTime.ToString(),
                    _motionController.ConfigHelper.ThresholdsSettings.PositionWindowTime.ToString(),
                    " ms",
                    (_motionController.ConfigHelperSync.ThresholdsSettings.PositionWindowTime == _motionController.ConfigHelper.ThresholdsSettings.PositionWindowTime)
                    ));
            }
            // The velocity rows use GetVelocityUserValue and VelocityUnit, and the velocity
            // threshold row below shares them. Their time rows stay in unconverted milliseconds.
            if (_velocityWindowObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(
                    VELOCITY_WINDOW_FRIENDLY_TEXT,
                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindow).ToString(),
                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.ThresholdsSettings.VelocityWindow).ToString(),
                    " " + _motionController.UnitsConverter.VelocityUnit,
                    (_motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindow == _motionController.ConfigHelper.ThresholdsSettings.VelocityWindow)
                    ));
            }
            if (_velocityWindowTimeObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(
                    VELOCITY_WINDOW_TIME_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindowTime.ToString(),
                    _motionController.ConfigHelper.ThresholdsSettings.VelocityWindowTime.ToString(),
                    " ms",
                    (_motionController.ConfigHelperSync.ThresholdsSettings.VelocityWindowTime == _motionController.ConfigHelper.ThresholdsSettings.VelocityWindowTime)
                    ));
            }
            if (_velocityThresholdObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(
                    VELOCITY_THRESHOLD_FRIENDLY_TEXT,
                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.VelocityThreshold).ToString(),
                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.ThresholdsSettings.VelocityThreshold).ToString(),
                    " " + _motionController.UnitsConverter.VelocityUnit,
                    (_motionController.ConfigHelperSync.ThresholdsSettings.VelocityThreshold == _motionController.ConfigHelper.ThresholdsSettings.VelocityThreshold)
                    ));
            }
            if (_velocityThresholdTimeObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(
                    VELOCITY_THRESHOLD_TIME_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.ThresholdsSettings.VelocityThresholdTime.ToString(),
                    _motionController.ConfigHelper.ThresholdsSettings.VelocityThresholdTime.ToString(),
                    " ms",
                    (_motionController.ConfigHelperSync.ThresholdsSettings.VelocityThresholdTime == _motionController.ConfigHelper.ThresholdsSettings.VelocityThresholdTime)
                    ));
            }
            // The label comes from ConfigHelperSync rather than a constant. WriteParametersToDrive
            // looks the entry up by this same text.
            if (_torqueWindowObject != null)
            {
                // The torque unit comes from the static UnitsConverter.GetTorqueUnits with the
                // controller as its argument. Position and velocity instead read a unit property
                // on _motionController.UnitsConverter.
                reviewValues.Add(new ReviewParameterInfo(
                    _motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowText,
                    _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindow).ToString(),
                    _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.ThresholdsSettings.TorqueWindow).ToString(),
                    " " + UnitsConverter.GetTorqueUnits(_motionController),
                    (_motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindow == _motionController.ConfigHelper.ThresholdsSettings.TorqueWindow)
                    ));
            }
            // The division is done in double, so an odd tenths count keeps its fraction.
            // Double.ToString uses the current culture, so the decimal separator may be a comma.
            if (_torqueWindowTimeObject != null)
            {
                // The torque window time is stored in tenths and shown in ms. For example, a
                // stored 25 displays as "2.5". The other time values are shown unscaled.
                reviewValues.Add(new ReviewParameterInfo(
                    _motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowTimeText,
                    ((double)_motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowTime / 10d).ToString(),
                    ((double)_motionController.ConfigHelper.ThresholdsSettings.TorqueWindowTime / 10d).ToString(),
                    " ms",
                    (_motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowTime == _motionController.ConfigHelper.ThresholdsSettings.TorqueWindowTime)
                    ));
            }

            // A new collection is built on every call, so callers may add or remove rows without
            // affecting later calls.
            return reviewValues;
        }

        /// <summary>
        /// Builds a plain-text summary of the category. The header is the localized description of
        /// Category.MotionThresholds followed by " resume:" and two newlines. With only the
        /// position window present, the result is the header, a blank line, then "Position window =
        /// " with the converted value, the unit and a final newline.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            // The summary lists only the position, velocity and torque windows, using the
            // application copy. Each line ends with "\n" except the torque line, which is always
            // last.
            string resumeCategoryText = EnumExtender.GetLocalizedDescription(Category.MotionThresholds) + " resume:" + "\n" + "\n";

            // Edits not yet written to the drive already appear here, because the value is taken
            // from ConfigHelper rather than ConfigHelperSync.
            if (_positionWindowObject != null)
            {
                resumeCategoryText = resumeCategoryText +
                    "Position window = " + _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.ThresholdsSettings.PositionWindow).ToString() + " " + _motionController.UnitsConverter.PositionUnit + "\n";
            }
            // The velocity line uses the same converter and unit as the velocity window review
            // row.
            if (_velocityWindowObject != null)
            {
                resumeCategoryText = resumeCategoryText +
                    "Velocity window = " + _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.ThresholdsSettings.VelocityWindow).ToString() + " " + _motionController.UnitsConverter.VelocityUnit + "\n";
            }
            // The torque label is read from ConfigHelperSync while its value comes from
            // ConfigHelper.
            if (_torqueWindowObject != null)
            {
                // Without a torque window object, the text ends with the last "\n" added above.
                // With one, it ends directly after the torque unit.
                resumeCategoryText = resumeCategoryText +
                    _motionController.ConfigHelperSync.ThresholdsSettings.TorqueWindowText + " = " + _motionController.UnitsConverter.GetTorqueUserValue(_motionController.ConfigHelper.ThresholdsSettings.TorqueWindow).ToString() + " " + UnitsConverter.GetTorqueUnits(_motionController);
            }

            // Always returns at least the header, even when none of the three objects was found.
            return resumeCategoryText;
        }

        /// <summary>
        /// The motion parameter list is the same list as the review list.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            // Each call builds a new list through GetFriendlyCategoryInfo, so results from
            // separate calls never share row instances.
            return GetFriendlyCategoryInfo();
        }
    }
}
