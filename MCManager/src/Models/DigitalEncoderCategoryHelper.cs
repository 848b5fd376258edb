/*
 * Maps five digital encoder registers (encoder type, swap mode, total resolution, motor
 * revolutions and noise filter) onto the sensor settings held in two models of a MotionController.
 * ConfigHelper is fed from each object's Value, and ConfigHelperSync is fed from its SyncValue.
 * GetMCObjects must run first, because the overrides that touch registers either skip the cached
 * object fields it fills or use them directly. Confirmed reads and writes pass the returned object
 * to UpdateModelFromMCObjects, the one place in this class where raw register values become model
 * values. Review rows built here are matched back by their friendly name when writing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Category helper whose cached register objects belong to each instance and are refreshed only
    /// by GetMCObjects.
    /// </summary>
    public class DigitalEncoderCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// The friendly names also serve as lookup keys: GetFriendlyCategoryInfo labels review rows
        /// with them and WriteParametersToDrive finds rows by the same strings, so renaming one
        /// changes both the display and which rows get written.
        /// </summary>
        private const string INCREMENTAL_ENCODER_TYPE_FRIENDLY_TEXT = "Encoder type";

        private const string SWAP_MODE_FRIENDLY_TEXT = "Swap mode";

        private const string RESOLUTION_FRIENDLY_TEXT = "Sensor resolution";

        private const string GLITCH_FILTER_FRIENDLY_TEXT = "Noise filter";

        /// <summary>
        /// Cached register objects stay null until GetMCObjects succeeds, and they are reset to
        /// null if any lookup in it throws.
        /// </summary>
        private MCObject _encoderTypeObject;

        private MCObject _encoderSwapObject;

        private MCObject _encoderResolutionObject;

        private MCObject _motorRevolutionsObject;

        private MCObject _glitchFilterObject;

        /// <summary>
        /// Only hands the controller to the base class; no objects are fetched here, GetMCObjects
        /// does that.
        /// </summary>
        public DigitalEncoderCategoryHelper(MotionController motionController)
            : base(motionController)
        {

        }

        /// <summary>
        /// Updates the application model and the drive model for this category from the given MC objects.
        /// </summary>
        /// <param name="motionController">MotionController object holding the models to update.</param>
        /// <param name="onlyUpdateDriveModel">boolean. If true, only the drive model will be updated.</param>
        /// <param name="encoderTypeObject">Encoder type object to read from.</param>
        /// <param name="encoderSwapObject">Encoder swap object to read from.</param>
        /// <param name="encoderResolutionObject">Encoder resolution object to read from.</param>
        /// <param name="motorRevolutionsObject">Motor revolutions object to read from.</param>
        /// <param name="glitchFilterObject">Noise filter object to read from.</param>
        private static void UpdateModelFromMCObjects(MotionController motionController,
            bool onlyUpdateDriveModel,
            MCObject encoderTypeObject = null,
            MCObject encoderSwapObject = null,
            MCObject encoderResolutionObject = null,
            MCObject motorRevolutionsObject = null,
            MCObject glitchFilterObject = null
            )
        {
            // Each object is optional; a null argument leaves that setting untouched in both
            // models, so callers can refresh one register at a time.
            if (encoderTypeObject != null)
            {
                // Value goes to the application model and SyncValue to the drive model; when
                // onlyUpdateDriveModel is true the application model keeps whatever the user
                // edited.
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.DEncoderIncrementalEncoderType = SettingsSensors.GetEncoderTypeFromValue(DataConverter.getNumericValueU8(encoderTypeObject.Value));

                // Type and swap are read as unsigned 8-bit numbers and turned into setting values
                // through SettingsSensors before storing.
                motionController.ConfigHelperSync.SensorsSettings.DEncoderIncrementalEncoderType = SettingsSensors.GetEncoderTypeFromValue(DataConverter.getNumericValueU8(encoderTypeObject.SyncValue));
            }

            if (encoderSwapObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode = SettingsSensors.GetEncoderSwapFromValue(DataConverter.getNumericValueU8(encoderSwapObject.Value));

                motionController.ConfigHelperSync.SensorsSettings.DEncoderSwapMode = SettingsSensors.GetEncoderSwapFromValue(DataConverter.getNumericValueU8(encoderSwapObject.SyncValue));
            }

            if (encoderResolutionObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution = DataConverter.getNumericValueU32(encoderResolutionObject.Value);

                motionController.ConfigHelperSync.SensorsSettings.DigitalEncoderTotalResolution = DataConverter.getNumericValueU32(encoderResolutionObject.SyncValue);
            }

            if (motorRevolutionsObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.MotorRevolution = Math.Max(1, DataConverter.getNumericValueU32(motorRevolutionsObject.Value));

                motionController.ConfigHelperSync.SensorsSettings.MotorRevolution  = Math.Max(1, DataConverter.getNumericValueU32(motorRevolutionsObject.SyncValue));
            }

            if (glitchFilterObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.GlitchFilter = motionController.ConfigHelper.SensorsSettings.GetGlitchFilterFromValue(glitchFilterObject.Value);

                motionController.ConfigHelperSync.SensorsSettings.GlitchFilter = motionController.ConfigHelper.SensorsSettings.GetGlitchFilterFromValue(glitchFilterObject.SyncValue);
            }
        }

        #region IConfigHelper

        /// <summary>
        /// Looks up the five objects by index and subindex; resolution and revolutions are two
        /// subindexes of the same index.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                _encoderTypeObject = _motionController.getObjectByIndex("0x2312", "0x00");
                _encoderSwapObject = _motionController.getObjectByIndex("0x2311", "0x00");

                _encoderResolutionObject = _motionController.getObjectByIndex("0x608F", "0x01");
                _motorRevolutionsObject = _motionController.getObjectByIndex("0x608F", "0x02");

                _glitchFilterObject = _motionController.getObjectByIndex("0x2313", "0x00");
            }
            catch
            {
                // Clears all five fields so a failure part way through does not leave some objects
                // from this call cached beside nulls, then rethrows the exception to the caller.
                _encoderTypeObject = null;
                _encoderSwapObject = null;
                _encoderResolutionObject = null;
                _motorRevolutionsObject = null;
                _glitchFilterObject = null;
                throw;
            }
        }

        protected override bool AreNotSynchedValues()
        {
            // Returns true as soon as any of the five settings differs between the drive model and
            // the application model; it compares the models only, so it reflects the last read,
            // write or edit rather than the drive itself.
            if (_motionController.ConfigHelperSync.SensorsSettings.DEncoderIncrementalEncoderType != _motionController.ConfigHelper.SensorsSettings.DEncoderIncrementalEncoderType ||
                _motionController.ConfigHelperSync.SensorsSettings.DEncoderSwapMode != _motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode ||
                _motionController.ConfigHelperSync.SensorsSettings.DigitalEncoderTotalResolution != _motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution ||
                _motionController.ConfigHelperSync.SensorsSettings.MotorRevolution != _motionController.ConfigHelper.SensorsSettings.MotorRevolution ||
                _motionController.ConfigHelperSync.SensorsSettings.GlitchFilter != _motionController.ConfigHelper.SensorsSettings.GlitchFilter)
                return true;

            return false;
        }

        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> ioResults = new ObservableCollection<MCObjectIOResult>();

            // Each present object is read with a confirmed request and both models are refreshed
            // from the returned object; absent objects are skipped and add no result, so the
            // collection holds zero to five entries.
            if (_encoderTypeObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_encoderTypeObject);
                UpdateModelFromMCObjects(_motionController,
                    false,
                    encoderTypeObject: ioResult.Object);
                
                // Results are appended in the order type, swap, resolution, revolutions, filter.
                ioResults.Add(ioResult);
            }

            if (_encoderSwapObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_encoderSwapObject);
                UpdateModelFromMCObjects(_motionController,
                    false,
                    encoderSwapObject: ioResult.Object);

                ioResults.Add(ioResult);
            }

            if (_encoderResolutionObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_encoderResolutionObject);
                UpdateModelFromMCObjects(_motionController,
                    false,
                    encoderResolutionObject: ioResult.Object);

                ioResults.Add(ioResult);
            }

            if (_motorRevolutionsObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_motorRevolutionsObject);
                UpdateModelFromMCObjects(_motionController,
                    false,
                    motorRevolutionsObject: ioResult.Object);

                ioResults.Add(ioResult);
            }

            if (_glitchFilterObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_glitchFilterObject);
                UpdateModelFromMCObjects(_motionController,
                    false,
                    glitchFilterObject: ioResult.Object);

                ioResults.Add(ioResult);
            }

            return ioResults;
        }

        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> ioResults = new ObservableCollection<MCObjectIOResult>();

            // A parameter is written only if its review row exists and is active; the write sends
            // the cached object, whose Value UpdateDictionaryFromApplicationModel sets from the
            // application model.
            ReviewParameterInfo encoderTypeReviewValue = reviewValues.FirstOrDefault(value => value.Name == INCREMENTAL_ENCODER_TYPE_FRIENDLY_TEXT);
            if (encoderTypeReviewValue != null && encoderTypeReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_encoderTypeObject);
                // Passing true refreshes only the drive model from the confirmed object, so the
                // application model is left as edited.
                UpdateModelFromMCObjects(_motionController,
                    true,
                    encoderTypeObject: ioResult.Object);

                ioResults.Add(ioResult);
            }

            ReviewParameterInfo encoderSwapReviewValue = reviewValues.FirstOrDefault(value => value.Name == SWAP_MODE_FRIENDLY_TEXT);
            if (encoderSwapReviewValue != null && encoderSwapReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_encoderSwapObject);
                UpdateModelFromMCObjects(_motionController,
                    true,
                    encoderSwapObject: ioResult.Object);

                ioResults.Add(ioResult);
            }

            ReviewParameterInfo resolutionReviewValue = reviewValues.FirstOrDefault(value => value.Name == RESOLUTION_FRIENDLY_TEXT);
            // One review row stands for two registers, so when it is active both resolution and
            // revolutions are written and two results are added.
            if (resolutionReviewValue != null && resolutionReviewValue.IsActive == true)
            {
                MCObjectIOResult resolutionIOResult = _motionController.writeMCObjectToNetworkConfirmed(_encoderResolutionObject);
                UpdateModelFromMCObjects(_motionController,
                   true,
                   encoderResolutionObject: resolutionIOResult.Object);

                ioResults.Add(resolutionIOResult);

                MCObjectIOResult revolutionIOResult = _motionController.writeMCObjectToNetworkConfirmed(_motorRevolutionsObject);
                UpdateModelFromMCObjects(_motionController,
                   true,
                   motorRevolutionsObject: revolutionIOResult.Object);

                ioResults.Add(revolutionIOResult);
                
            }

            ReviewParameterInfo glitchFilterReviewValue = reviewValues.FirstOrDefault(value => value.Name == GLITCH_FILTER_FRIENDLY_TEXT);
            if (glitchFilterReviewValue != null && glitchFilterReviewValue.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_glitchFilterObject);
                UpdateModelFromMCObjects(_motionController,
                    true,
                    glitchFilterObject: ioResult.Object);

                ioResults.Add(ioResult);
            }

            return ioResults;
        }

        protected override void UpdateDictionaryFromApplicationModel()
        {
            // Pushes application model values into the cached objects: enum settings are turned
            // back into raw values through SettingsSensors and numbers are set as their decimal
            // strings; absent objects are skipped.
            if(_encoderTypeObject != null)
                _motionController.setObjectValue(_encoderTypeObject, SettingsSensors.GetValueFromEncoderType(_motionController.ConfigHelper.SensorsSettings.DEncoderIncrementalEncoderType));

            if(_encoderSwapObject != null)
                _motionController.setObjectValue(_encoderSwapObject, SettingsSensors.GetValueFromEncoderSwap(_motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode));

            if(_encoderResolutionObject != null)
                _motionController.setObjectValue(_encoderResolutionObject, _motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution.ToString());

            if(_motorRevolutionsObject != null)
                _motionController.setObjectValue(_motorRevolutionsObject, _motionController.ConfigHelper.SensorsSettings.MotorRevolution.ToString());

            // The noise filter setting is converted to its raw value first, then that value is set
            // as a string.
            if(_glitchFilterObject != null)
                _motionController.setObjectValue(_glitchFilterObject, SettingsSensors.GetValueFromGlitchFilter(_motionController.ConfigHelper.SensorsSettings.GlitchFilter).ToString());
        }

        protected override void UpdateModelsFromDictionary()
        {
            // Refreshes both models from all five cached objects at once; nulls among them are
            // skipped inside UpdateModelFromMCObjects.
            UpdateModelFromMCObjects(_motionController,
                false,
                _encoderTypeObject,
                _encoderSwapObject,
                _encoderResolutionObject,
                _motorRevolutionsObject,
                _glitchFilterObject);
        }

        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            // Each row carries the name, the drive model value, the application model value, a
            // unit and whether the two agree; a row is added only when its object was found.
            ObservableCollection<ReviewParameterInfo> info = new ObservableCollection<ReviewParameterInfo>();

            if (_encoderTypeObject != null)
                info.Add(new ReviewParameterInfo(INCREMENTAL_ENCODER_TYPE_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.DEncoderIncrementalEncoderType, _motionController.ConfigHelper.SensorsSettings.DEncoderIncrementalEncoderType, "-", (_motionController.ConfigHelperSync.SensorsSettings.DEncoderIncrementalEncoderType == _motionController.ConfigHelper.SensorsSettings.DEncoderIncrementalEncoderType)));
            
            if (_encoderSwapObject != null)
                info.Add(new ReviewParameterInfo(SWAP_MODE_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.DEncoderSwapMode, _motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode, "-", (_motionController.ConfigHelperSync.SensorsSettings.DEncoderSwapMode == _motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode)));

            // The resolution row needs both registers. Shown value = total resolution / (4 ×
            // revolutions); for example, 4000 / (4 × 1) = 1000 channel counts per revolution. The
            // in-sync flag compares both the total resolution and the revolutions.
            if (_encoderResolutionObject != null && _motorRevolutionsObject != null)
            {
                // Rotary motors show the per-revolution count directly; linear motors pass it
                // through SettingsSensors.GetLinearResolutionFromEncoderResolution and show the
                // result in nm.
                if (!SettingsMotor.IsLinear(_motionController.ConfigHelper.MotorSettings.MotorType))
                    info.Add(new ReviewParameterInfo(RESOLUTION_FRIENDLY_TEXT, ((decimal)_motionController.ConfigHelperSync.SensorsSettings.DigitalEncoderTotalResolution / (4.0m * _motionController.ConfigHelperSync.SensorsSettings.MotorRevolution)).ToString(), ((decimal)_motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution / (4.0m * _motionController.ConfigHelper.SensorsSettings.MotorRevolution)).ToString(), "channel counts / revolution", (_motionController.ConfigHelperSync.SensorsSettings.DigitalEncoderTotalResolution == _motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution && _motionController.ConfigHelperSync.SensorsSettings.MotorRevolution == _motionController.ConfigHelper.SensorsSettings.MotorRevolution)));
                else
                    info.Add(new ReviewParameterInfo(RESOLUTION_FRIENDLY_TEXT, SettingsSensors.GetLinearResolutionFromEncoderResolution(_motionController, ((decimal)_motionController.ConfigHelperSync.SensorsSettings.DigitalEncoderTotalResolution / (4.0m * _motionController.ConfigHelperSync.SensorsSettings.MotorRevolution))).ToString(), SettingsSensors.GetLinearResolutionFromEncoderResolution(_motionController, ((decimal)_motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution / (4.0m * _motionController.ConfigHelper.SensorsSettings.MotorRevolution))).ToString(), "nm", (_motionController.ConfigHelperSync.SensorsSettings.DigitalEncoderTotalResolution == _motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution && _motionController.ConfigHelperSync.SensorsSettings.MotorRevolution == _motionController.ConfigHelper.SensorsSettings.MotorRevolution)));
            }

            // The noise filter row compares the drive and application settings directly and is
            // shown in MHz.
            if (_glitchFilterObject != null)
                info.Add(new ReviewParameterInfo(GLITCH_FILTER_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.GlitchFilter, _motionController.ConfigHelper.SensorsSettings.GlitchFilter, "MHz", (_motionController.ConfigHelperSync.SensorsSettings.GlitchFilter == _motionController.ConfigHelper.SensorsSettings.GlitchFilter)));
            
            return info;
        }

        protected override string GetResumeCategoryInfo()
        {
            // Builds a plain-text summary from the application model only; resolution is not
            // included and the noise filter line has no trailing newline.
            string info = Category.DigitalEncoder.GetLocalizedDescription() + " resume:\n\n";

            if (_encoderTypeObject != null)
                info += "Encoder type = " + _motionController.ConfigHelper.SensorsSettings.DEncoderIncrementalEncoderType + "\n";

            if (_encoderSwapObject != null)
                info += "Swap mode = " + _motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode + "\n";

            if(_glitchFilterObject != null)
                info += "Noise filter = " + _motionController.ConfigHelper.SensorsSettings.GlitchFilter;

            return info;
        }

        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            //Not relevant in this category

            return new ObservableCollection<ReviewParameterInfo>();
        }

        #endregion
    }
}
