/*
 * Keeps seven motion and control-loop drive parameters in step between the drive's object
 * dictionary and two in-memory models: ConfigHelper holds the values being edited in the
 * application, and ConfigHelperSync holds the values last confirmed on the drive. GetMCObjects
 * must run first to look up the dictionary objects, and every other member skips any object that
 * lookup left null. Reads update both models from the returned objects. Writes send only the
 * parameters the user marked active and then update only the drive model. The review and summary
 * builders compare the two models entry by entry, so their entry names must match the names
 * WriteParametersToDrive searches for.
 */
using MCLocalization.Resources;
using MCManager.ViewModels.ViewHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{

    public class MotionCategoryHelper : BaseCategoryHelper
    {
        #region Constants
        /// <summary>
        /// Used as the review entry name in GetFriendlyCategoryInfo and as the lookup key in
        /// WriteParametersToDrive. Unlike the other entries it is a literal rather than a
        /// ResourceTexts value, so both uses must keep the identical text or the torque write is
        /// skipped without any error.
        /// </summary>
        private const string ENABLE_TORQUE_CONTROL_FRIENDLY_TEXT = "Enable torque control";
        /// <summary>
        /// Same pairing as the torque text above: GetFriendlyCategoryInfo publishes this name and
        /// WriteParametersToDrive matches it exactly before writing the velocity-mode object.
        /// </summary>
        private const string USE_POSITION_CONTROL_FOR_VELOCITY_MODES_FRIENDLY_TEXT = "Use position control for velocity modes";
        #endregion

        #region Fields
        // MCObjects
        private MCObject _operationModeObject;
        /// <summary>
        /// Each object field is null until GetMCObjects succeeds. All of them are reset to null
        /// together if any lookup throws, and every read, dictionary and review path checks for
        /// null before using one.
        /// </summary>
        private MCObject _systemPolarityObject;
        private MCObject _interpolationTimePeriodValueObject;
        private MCObject _interpolationTimePeriodIndexObject;
        private MCObject _bufferOrganizationObject;
        private MCObject _bypassTorqueLoopObject;
        /// <summary>
        /// Shares dictionary index 0x2507 with the torque-loop object and differs only in subindex
        /// (0x05 here, 0x01 for torque).
        /// </summary>
        private MCObject _velocityModeUsePositionLoop;
        #endregion //Fields

        #region Constructor
        /// <summary>
        /// Does no lookups itself, so every object field stays null until GetMCObjects runs.
        /// </summary>
        public MotionCategoryHelper(MotionController motionController)
            : base(motionController)
        {

        }
        #endregion //Constructor

        #region Methods
        /// <summary>
        /// Central conversion from dictionary objects to the two models. Each optional object
        /// argument that is non-null updates exactly one setting, and null arguments are ignored.
        /// That lets callers pass a single named argument to update one field, or pass all seven to
        /// refresh everything. The drive model always takes the object's SyncValue. The application
        /// model takes the object's Value only when onlyUpdateDriveModel is false.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject operationModeObject = null, MCObject systemPolarityObject = null, 
            MCObject interpolationTimePeriodValueObject = null, MCObject interpolationTimePeriodIndexObject = null, MCObject bufferOrganizationObject = null, MCObject bypassTorqueLoopObject = null
            , MCObject velocityModeUsePositionLoop = null)
        {
            if (operationModeObject != null)
            {
                // After a write the caller passes true, so ConfigHelper is left alone and keeps
                // whatever the user has edited. Only the confirmed drive state is refreshed.
                if (!onlyUpdateDriveModel)
                {
                    // Operation mode and interpolation index are decoded with getNumericValue8,
                    // while the other settings use getNumericValueU8. A new setting needs a
                    // converter that matches how UpdateDictionaryFromApplicationModel encodes it.
                    motionController.ConfigHelper.MotionSettings.OperationMode = SettingsMotion.getOpModeFromValue(DataConverter.getNumericValue8(operationModeObject.Value));
                }
                // Reads SyncValue rather than Value, so the drive model reflects the value the
                // object last held on the drive, not the pending edit.
                motionController.ConfigHelperSync.MotionSettings.OperationMode = SettingsMotion.getOpModeFromValue(DataConverter.getNumericValue8(operationModeObject.SyncValue));
                // The toolbar sensorless item depends on operation mode, so it is refreshed
                // whenever this object is processed, whichever model changed.
                Toolbar.Instance.UpdateToolbarSensorlessItem();
            }

            if (systemPolarityObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionSettings.SystemPolarity = SettingsMotion.getPolarityFromValue(DataConverter.getNumericValueU8(systemPolarityObject.Value));
                }
                motionController.ConfigHelperSync.MotionSettings.SystemPolarity = SettingsMotion.getPolarityFromValue(DataConverter.getNumericValueU8(systemPolarityObject.SyncValue));
            }

            if (interpolationTimePeriodValueObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionSettings.InterpolationPeriod = DataConverter.getNumericValueU8(interpolationTimePeriodValueObject.Value);
                }
                motionController.ConfigHelperSync.MotionSettings.InterpolationPeriod = DataConverter.getNumericValueU8(interpolationTimePeriodValueObject.SyncValue);
            }

            if (interpolationTimePeriodIndexObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex = SettingsMotion.GetInterpolationTimeIndexFromValue(DataConverter.getNumericValue8(interpolationTimePeriodIndexObject.Value));
                }
                motionController.ConfigHelperSync.MotionSettings.InterpolationPeriodIndex = SettingsMotion.GetInterpolationTimeIndexFromValue(DataConverter.getNumericValue8(interpolationTimePeriodIndexObject.SyncValue));
            }

            if (bufferOrganizationObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // The decoded number is cast straight to the enum. This is the inverse of the
                    // (byte) cast in UpdateDictionaryFromApplicationModel, so the two must change
                    // together.
                    motionController.ConfigHelper.MotionSettings.BufferOrganization = (MCManager.Models.Enums.BufferOrganization)DataConverter.getNumericValueU8(bufferOrganizationObject.Value);
                }
                motionController.ConfigHelperSync.MotionSettings.BufferOrganization = (MCManager.Models.Enums.BufferOrganization)DataConverter.getNumericValueU8(bufferOrganizationObject.SyncValue);
            }

            if (bypassTorqueLoopObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // getValueFromNativeTorque is paired with getNativeFromValueTorque in
                    // UpdateDictionaryFromApplicationModel. Changing one mapping without the other
                    // would make a round trip alter the torque-loop setting.
                    motionController.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue = SettingsLoopsConfig.getValueFromNativeTorque(DataConverter.getNumericValueU8(bypassTorqueLoopObject.Value));
                }
                motionController.ConfigHelperSync.LoopsConfigSettings.EnableTorqueLoopValue = SettingsLoopsConfig.getValueFromNativeTorque(DataConverter.getNumericValueU8(bypassTorqueLoopObject.SyncValue));
            }

            if (velocityModeUsePositionLoop != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Same pairing as torque: getValueFromNativeVelocity here,
                    // getNativeFromValueVelocity when writing back to the dictionary.
                    motionController.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue = SettingsLoopsConfig.getValueFromNativeVelocity(DataConverter.getNumericValueU8(velocityModeUsePositionLoop.Value));
                }
                motionController.ConfigHelperSync.LoopsConfigSettings.VelocityModeUsePositionLoopValue = SettingsLoopsConfig.getValueFromNativeVelocity(DataConverter.getNumericValueU8(velocityModeUsePositionLoop.SyncValue));
            }
        }
        #endregion // Methods

        #region Abstract Methods
        /// <summary>
        /// Looks up all seven objects by index and subindex, given as hex strings. The lookup is
        /// all or nothing: if any lookup throws, every field is cleared and the exception is
        /// rethrown. Fields already assigned before the failure are therefore not left
        /// half-populated.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                _operationModeObject = _motionController.getObjectByIndex("0x6060", "0x00");
                _systemPolarityObject = _motionController.getObjectByIndex("0x2400", "0x00");
                // Index 0x60C2 provides two objects: subindex 0x01 is the period value and 0x02 is
                // its index. The review code combines them into a single displayed time.
                _interpolationTimePeriodValueObject = _motionController.getObjectByIndex("0x60C2", "0x01");
                _interpolationTimePeriodIndexObject = _motionController.getObjectByIndex("0x60C2", "0x02");
                _bufferOrganizationObject = _motionController.getObjectByIndex("0x60C4", "0x03");
                _bypassTorqueLoopObject = _motionController.getObjectByIndex("0x2507", "0x01");
                _velocityModeUsePositionLoop = _motionController.getObjectByIndex("0x2507", "0x05");
            }
            catch
            {
                _operationModeObject = null;
                _systemPolarityObject = null;
                _interpolationTimePeriodValueObject = null;
                _interpolationTimePeriodIndexObject = null;
                _bufferOrganizationObject = null;
                _bypassTorqueLoopObject = null;
                _velocityModeUsePositionLoop = null;
                // A bare throw rethrows the original exception with its stack trace, so callers
                // still see the failure after the fields are cleared.
                throw;
            }
        }

        /// <summary>
        /// Reports a difference if any one of the seven settings differs between the drive model
        /// and the application model. It compares the models directly, so it runs even for settings
        /// whose object is null; those keep whatever defaults the models hold.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.MotionSettings.OperationMode != _motionController.ConfigHelper.MotionSettings.OperationMode ||
                _motionController.ConfigHelperSync.MotionSettings.SystemPolarity != _motionController.ConfigHelper.MotionSettings.SystemPolarity ||
                _motionController.ConfigHelperSync.MotionSettings.InterpolationPeriod != _motionController.ConfigHelper.MotionSettings.InterpolationPeriod ||
                _motionController.ConfigHelperSync.MotionSettings.InterpolationPeriodIndex != _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex ||
                _motionController.ConfigHelperSync.MotionSettings.BufferOrganization != _motionController.ConfigHelper.MotionSettings.BufferOrganization ||
                _motionController.ConfigHelperSync.LoopsConfigSettings.EnableTorqueLoopValue != _motionController.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue ||
                _motionController.ConfigHelperSync.LoopsConfigSettings.VelocityModeUsePositionLoopValue != _motionController.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads each available object from the drive with a confirmed read, in a fixed order. Each
        /// result immediately refreshes both models for that one setting and is then collected. A
        /// null object is skipped, so the returned collection can have fewer than seven entries, or
        /// none.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> readObjects = new ObservableCollection<MCObjectIOResult>();

            if (_operationModeObject != null)
            {
                MCObjectIOResult objMCObject = _motionController.readMCObjectFromNetworkConfirmed(_operationModeObject);
                // The third positional argument is operationModeObject. The later calls use named
                // arguments so that each one fills only its own parameter and leaves the rest
                // null.
                UpdateModelFromMCObjects(_motionController, false, objMCObject.Object);
                // The whole IO result is collected, not just its object, so callers can inspect
                // each read individually.
                readObjects.Add(objMCObject);
            }

            if (_systemPolarityObject != null)
            {
                MCObjectIOResult systemPolarityParameterReadObject = _motionController.readMCObjectFromNetworkConfirmed(_systemPolarityObject);
                UpdateModelFromMCObjects(_motionController, false, systemPolarityObject: systemPolarityParameterReadObject.Object);
                readObjects.Add(systemPolarityParameterReadObject);
            }

            if (_interpolationTimePeriodValueObject != null)
            {
                MCObjectIOResult interpolationTimePeriodParameterValueReadObject = _motionController.readMCObjectFromNetworkConfirmed(_interpolationTimePeriodValueObject);
                UpdateModelFromMCObjects(_motionController, false, interpolationTimePeriodValueObject: interpolationTimePeriodParameterValueReadObject.Object);
                readObjects.Add(interpolationTimePeriodParameterValueReadObject);
            }

            if (_interpolationTimePeriodIndexObject != null)
            {
                // Reuses the variable name from the period-value block, but this is the index
                // object at subindex 0x02.
                MCObjectIOResult interpolationTimePeriodParameterValueReadObject = _motionController.readMCObjectFromNetworkConfirmed(_interpolationTimePeriodIndexObject);
                UpdateModelFromMCObjects(_motionController, false, interpolationTimePeriodIndexObject: interpolationTimePeriodParameterValueReadObject.Object);
                readObjects.Add(interpolationTimePeriodParameterValueReadObject);
            }

            if (_bufferOrganizationObject != null)
            {
                MCObjectIOResult bufferOrganizationSynchronizationParameterReadObject = _motionController.readMCObjectFromNetworkConfirmed(_bufferOrganizationObject);
                UpdateModelFromMCObjects(_motionController, false, bufferOrganizationObject: bufferOrganizationSynchronizationParameterReadObject.Object);
                readObjects.Add(bufferOrganizationSynchronizationParameterReadObject);
            }

            if (_bypassTorqueLoopObject != null)
            {
                MCObjectIOResult bypassTorqueLoopParameterReadObject = _motionController.readMCObjectFromNetworkConfirmed(_bypassTorqueLoopObject);
                UpdateModelFromMCObjects(_motionController, false, bypassTorqueLoopObject: bypassTorqueLoopParameterReadObject.Object);
                readObjects.Add(bypassTorqueLoopParameterReadObject);
            }

            if (_velocityModeUsePositionLoop != null)
            {
                MCObjectIOResult velocityModeUsePositionLoopReadObject = _motionController.readMCObjectFromNetworkConfirmed(_velocityModeUsePositionLoop);
                UpdateModelFromMCObjects(_motionController, false, velocityModeUsePositionLoop: velocityModeUsePositionLoopReadObject.Object);
                readObjects.Add(velocityModeUsePositionLoopReadObject);
            }
            return readObjects;
        }

        /// <summary>
        /// Writes only the parameters whose review entry exists in reviewValues and is marked
        /// active. Entries are found by name, using ResourceTexts for most and the class constants
        /// for the two loop settings. After each confirmed write only the drive model is updated,
        /// so ConfigHelper and the new drive state can be compared again. The returned collection
        /// lists the write results in the order the blocks appear.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> writeObjects = new ObservableCollection<MCObjectIOResult>();

            ReviewParameterInfo operationMode = reviewValues.FirstOrDefault(value => (value.Name == ResourceTexts.MotionSettingsReviewOperationModeText));
            // GetValueOrDefault treats a null IsActive as false, so an entry whose flag was never
            // set is not written.
            if (operationMode != null && operationMode.IsActive.GetValueOrDefault() == true)
            {
                //Write operation mode
                MCObjectIOResult operationModeParameterWriteObjcts = _motionController.writeMCObjectToNetworkConfirmed(_operationModeObject);
                // Passes true so the drive model takes the written object's SyncValue while
                // ConfigHelper stays as the user left it.
                UpdateModelFromMCObjects(_motionController, true, operationModeObject: operationModeParameterWriteObjcts.Object);
                writeObjects.Add(operationModeParameterWriteObjcts);

                Toolbar.Instance.UpdateToolbarSensorlessItem();
            }

            ReviewParameterInfo systemPolarity = reviewValues.FirstOrDefault(value => (value.Name == ResourceTexts.MotionSettingsReviewSystemPolarityText));
            if (systemPolarity != null && systemPolarity.IsActive.GetValueOrDefault() == true)
            {
                //Write system polarity
                MCObjectIOResult systemPolarityParameterWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_systemPolarityObject);
                UpdateModelFromMCObjects(_motionController, true, systemPolarityObject: systemPolarityParameterWriteObject.Object);
                writeObjects.Add(systemPolarityParameterWriteObject);
            }

            // One review entry, the combined interpolation time, drives two writes. The period
            // value is written first, then the index, and each result is added separately, so a
            // single active entry adds two results.
            ReviewParameterInfo interpolationTimePeriod = reviewValues.FirstOrDefault(value => (value.Name == ResourceTexts.MotionSettingsInterpolationTimePeriodText));
            if (interpolationTimePeriod != null && interpolationTimePeriod.IsActive.GetValueOrDefault() == true)
            {
                //Write interpolation time period
                MCObjectIOResult timePeriodParameterValueWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_interpolationTimePeriodValueObject);
                UpdateModelFromMCObjects(_motionController, true, interpolationTimePeriodValueObject: timePeriodParameterValueWriteObject.Object);
                writeObjects.Add(timePeriodParameterValueWriteObject);

                // The index object is written even though the review row shows only the combined
                // product of the two values.
                MCObjectIOResult timePeriodParameterIndexWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_interpolationTimePeriodIndexObject);
                UpdateModelFromMCObjects(_motionController, true, interpolationTimePeriodIndexObject: timePeriodParameterIndexWriteObject.Object);
                writeObjects.Add(timePeriodParameterIndexWriteObject);
            }

            ReviewParameterInfo bufferOrganization = reviewValues.FirstOrDefault(value => (value.Name == ResourceTexts.MotionSettingsReviewBufferOrganizationText));
            if (bufferOrganization != null && bufferOrganization.IsActive.GetValueOrDefault() == true)
            {
                //Write buffer organization
                MCObjectIOResult bufferOrganizationParameterWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_bufferOrganizationObject);
                UpdateModelFromMCObjects(_motionController, true, bufferOrganizationObject: bufferOrganizationParameterWriteObject.Object);
                writeObjects.Add(bufferOrganizationParameterWriteObject);
            }

            // Matched by the literal constant rather than a resource text, because
            // GetFriendlyCategoryInfo names this entry with the same constant.
            ReviewParameterInfo bypassTorqueLoop = reviewValues.FirstOrDefault(value => (value.Name == MotionCategoryHelper.ENABLE_TORQUE_CONTROL_FRIENDLY_TEXT));
            if (bypassTorqueLoop != null && bypassTorqueLoop.IsActive.GetValueOrDefault() == true)
            {
                //Write bypass torque loop value
                MCObjectIOResult bypassTorqueLoopParameterWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_bypassTorqueLoopObject);
                UpdateModelFromMCObjects(_motionController, true, bypassTorqueLoopObject: bypassTorqueLoopParameterWriteObject.Object);
                writeObjects.Add(bypassTorqueLoopParameterWriteObject);
            }

            ReviewParameterInfo velocityModeUsePositionLoopParameters = reviewValues.FirstOrDefault(value => (value.Name == MotionCategoryHelper.USE_POSITION_CONTROL_FOR_VELOCITY_MODES_FRIENDLY_TEXT));
            if (velocityModeUsePositionLoopParameters != null && velocityModeUsePositionLoopParameters.IsActive.GetValueOrDefault() == true)
            {
                //Write velocity mode use position loop value
                MCObjectIOResult writeObject = _motionController.writeMCObjectToNetworkConfirmed(_velocityModeUsePositionLoop);
                UpdateModelFromMCObjects(_motionController, true, velocityModeUsePositionLoop: writeObject.Object);
                writeObjects.Add(writeObject);
            }

            // Inactive or missing entries contribute nothing, so an empty collection means nothing
            // was written.
            return writeObjects;
        }

        /// <summary>
        /// Inverse of UpdateModelsFromDictionary. It converts each ConfigHelper value back to its
        /// native form and stores it as text in the matching dictionary object, skipping null
        /// objects. Only the application model is used here; the drive model is never written back.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_operationModeObject != null)
            {
                // The converter result is turned into a string with ToString because
                // setObjectValue takes text here.
                _motionController.setObjectValue(_operationModeObject, SettingsMotion.getValueFromOpMode(_motionController.ConfigHelper.MotionSettings.OperationMode).ToString());
            }

            if (_systemPolarityObject != null)
            {
                _motionController.setObjectValue(_systemPolarityObject, SettingsMotion.getValueFromPolarity(_motionController.ConfigHelper.MotionSettings.SystemPolarity).ToString());
            }

            if (_interpolationTimePeriodValueObject != null)
            {
                // The interpolation period is stored as-is, with no converter, matching the direct
                // getNumericValueU8 read on the model side.
                _motionController.setObjectValue(_interpolationTimePeriodValueObject, _motionController.ConfigHelper.MotionSettings.InterpolationPeriod.ToString());
            }

            if (_interpolationTimePeriodIndexObject != null)
            {
                _motionController.setObjectValue(_interpolationTimePeriodIndexObject, SettingsMotion.GetValueFromInterpolationTimeIndex(_motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex).ToString());
            }

            if (_bufferOrganizationObject != null)
            {
                // The enum is cast to byte before ToString, so the dictionary receives the numeric
                // code rather than the enum name. For example, an enum member with numeric value 1
                // is stored as "1".
                _motionController.setObjectValue(_bufferOrganizationObject, ((byte)_motionController.ConfigHelper.MotionSettings.BufferOrganization).ToString());
            }

            if (_bypassTorqueLoopObject != null)
            {
                // getNativeFromValueTorque already returns text, so there is no ToString call
                // here, unlike the motion settings above.
                _motionController.setObjectValue(_bypassTorqueLoopObject, SettingsLoopsConfig.getNativeFromValueTorque(_motionController.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue));
            }

            if (_velocityModeUsePositionLoop != null)
            {
                _motionController.setObjectValue(_velocityModeUsePositionLoop, SettingsLoopsConfig.getNativeFromValueVelocity(_motionController.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue));
            }
        }

        /// <summary>
        /// Refreshes both models from the current dictionary objects in one call. Null objects are
        /// ignored by UpdateModelFromMCObjects, so missing parameters keep their previous model
        /// values.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, _operationModeObject, _systemPolarityObject, _interpolationTimePeriodValueObject, _interpolationTimePeriodIndexObject, _bufferOrganizationObject, _bypassTorqueLoopObject, _velocityModeUsePositionLoop);
        }

        /// <summary>
        /// Builds the review rows, each with a name, drive value, application value, unit and an
        /// equal flag. Rows are built in a fixed order: operation mode, polarity, torque loop,
        /// velocity loop, interpolation time, buffer organization. A row's name is the key
        /// WriteParametersToDrive uses to find it, so renaming a row changes which object gets
        /// written.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            var reviewParameters = new ObservableCollection<ReviewParameterInfo>();

            if (_operationModeObject != null)
            {
                // Both the drive and application operation modes are shown as localized
                // descriptions. The equal flag compares the enum values themselves, not the
                // display text.
                reviewParameters.Add(new ReviewParameterInfo(ResourceTexts.MotionSettingsReviewOperationModeText, _motionController.ConfigHelperSync.MotionSettings.OperationMode.GetLocalizedDescription(),
                    _motionController.ConfigHelper.MotionSettings.OperationMode.GetLocalizedDescription(), "-", (_motionController.ConfigHelperSync.MotionSettings.OperationMode == _motionController.ConfigHelper.MotionSettings.OperationMode)));
            }

            if (_systemPolarityObject != null)
            {
                reviewParameters.Add(new ReviewParameterInfo(ResourceTexts.MotionSettingsReviewSystemPolarityText, _motionController.ConfigHelperSync.MotionSettings.SystemPolarity, _motionController.ConfigHelper.MotionSettings.SystemPolarity, "-", (_motionController.ConfigHelperSync.MotionSettings.SystemPolarity == _motionController.ConfigHelper.MotionSettings.SystemPolarity)));
            }

            if (_bypassTorqueLoopObject != null)
            {
                reviewParameters.Add(new ReviewParameterInfo(ENABLE_TORQUE_CONTROL_FRIENDLY_TEXT, _motionController.ConfigHelperSync.LoopsConfigSettings.EnableTorqueLoopValue , _motionController.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue, "-", (_motionController.ConfigHelperSync.LoopsConfigSettings.EnableTorqueLoopValue == _motionController.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue)));
            }

            if (_velocityModeUsePositionLoop != null)
            {
                reviewParameters.Add(new ReviewParameterInfo(USE_POSITION_CONTROL_FOR_VELOCITY_MODES_FRIENDLY_TEXT, _motionController.ConfigHelperSync.LoopsConfigSettings.VelocityModeUsePositionLoopValue, _motionController.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue, "-", (_motionController.ConfigHelperSync.LoopsConfigSettings.VelocityModeUsePositionLoopValue == _motionController.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue)));
            }

            // The interpolation row appears only when cyclic settings are configurable and both
            // period objects exist. Otherwise it is absent and WriteParametersToDrive writes
            // neither object.
            if (_motionController.ConfigHelper.MotionSettings.CanConfigureCyclicSettings && _interpolationTimePeriodValueObject != null && _interpolationTimePeriodIndexObject != null)
            {
                // The displayed time is the product of period and index, computed in decimal. For
                // example, a period of 5 and an index of 2 display as "10". Different pairs can
                // give the same product, so the display alone does not show both values.
                decimal newValueSync = ((decimal)_motionController.ConfigHelperSync.MotionSettings.InterpolationPeriod * _motionController.ConfigHelperSync.MotionSettings.InterpolationPeriodIndex);
                decimal currentValue = ((decimal)_motionController.ConfigHelper.MotionSettings.InterpolationPeriod * _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex);
                // The equal flag requires both the period and the index to match separately. Two
                // pairs with the same product but different parts still count as different and can
                // be written.
                reviewParameters.Add(new ReviewParameterInfo(ResourceTexts.MotionSettingsInterpolationTimePeriodText,
                    newValueSync.ToString(),
                    currentValue.ToString(),
                    "s", _motionController.ConfigHelperSync.MotionSettings.InterpolationPeriodIndex == _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex &&
                    _motionController.ConfigHelperSync.MotionSettings.InterpolationPeriod == _motionController.ConfigHelper.MotionSettings.InterpolationPeriod)); ;
            }

            // The buffer organization row is included only when interpolated-position settings are
            // configurable and its object exists. Otherwise nothing named for it reaches
            // WriteParametersToDrive.
            if (_motionController.ConfigHelper.MotionSettings.CanConfigureInterpolatedPositionSettings && _bufferOrganizationObject != null)
            {
                reviewParameters.Add(new ReviewParameterInfo(ResourceTexts.MotionSettingsReviewBufferOrganizationText,
                    _motionController.ConfigHelperSync.MotionSettings.BufferOrganization.GetLocalizedDescription(),
                    _motionController.ConfigHelper.MotionSettings.BufferOrganization.GetLocalizedDescription(),
                    "s", _motionController.ConfigHelperSync.MotionSettings.BufferOrganization == _motionController.ConfigHelper.MotionSettings.BufferOrganization));
            }

            return reviewParameters;
        }

        /// <summary>
        /// Builds a plain-text summary from application-model values only. It starts with a header
        /// line and a blank line, then lists operation mode and polarity when their objects exist.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            // The category value is concatenated with " resume:" and followed by two newlines,
            // which leaves one blank line before the first entry.
            string motionResumeText = (Category.Motion + " resume:") + "\n\n";
            if (_operationModeObject != null)
            {
                motionResumeText += ResourceTexts.MotionSettingsReviewOperationModeText + " = " + _motionController.ConfigHelper.MotionSettings.OperationMode.GetLocalizedDescription() + "\n";
            }
            if (_systemPolarityObject != null)
            {
                // Unlike the operation-mode line, this one ends without a newline, so any text
                // appended after the summary continues on the same line.
                motionResumeText +=  ResourceTexts.MotionSettingsReviewSystemPolarityText + " = " + _motionController.ConfigHelper.MotionSettings.SystemPolarity;
            }

            return motionResumeText;
        }
        #endregion // Abstract Methods
        /// <summary>
        /// Builds a smaller review set with only the operation mode and the combined interpolation
        /// time. It uses the same names, formatting and equal-flag rules as the matching rows in
        /// GetFriendlyCategoryInfo.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            var reviewParameters = new ObservableCollection<ReviewParameterInfo>();

            if (_operationModeObject != null)
            {
                reviewParameters.Add(new ReviewParameterInfo(ResourceTexts.MotionSettingsReviewOperationModeText, _motionController.ConfigHelperSync.MotionSettings.OperationMode.GetLocalizedDescription(),
                    _motionController.ConfigHelper.MotionSettings.OperationMode.GetLocalizedDescription(), "-", (_motionController.ConfigHelperSync.MotionSettings.OperationMode == _motionController.ConfigHelper.MotionSettings.OperationMode)));
            }

            // Here the interpolation row depends only on both objects existing. The
            // CanConfigureCyclicSettings check used in GetFriendlyCategoryInfo is not applied.
            if (_interpolationTimePeriodValueObject != null && _interpolationTimePeriodIndexObject != null)
            {
                // Same product as the friendly review. For example, a period of 3 and an index of
                // 4 give "12" for that side.
                decimal newValueSync = ((decimal)_motionController.ConfigHelperSync.MotionSettings.InterpolationPeriod * _motionController.ConfigHelperSync.MotionSettings.InterpolationPeriodIndex);
                decimal currentValue = ((decimal)_motionController.ConfigHelper.MotionSettings.InterpolationPeriod * _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex);
                reviewParameters.Add(new ReviewParameterInfo(ResourceTexts.MotionSettingsInterpolationTimePeriodText,
                    newValueSync.ToString(),
                    currentValue.ToString(),
                    "s", _motionController.ConfigHelperSync.MotionSettings.InterpolationPeriodIndex == _motionController.ConfigHelper.MotionSettings.InterpolationPeriodIndex &&
                    _motionController.ConfigHelperSync.MotionSettings.InterpolationPeriod == _motionController.ConfigHelper.MotionSettings.InterpolationPeriod)); ;
            }

            // The collection is empty when neither the operation-mode object nor both
            // interpolation objects are available.
            return reviewParameters;
        }
    }
}
