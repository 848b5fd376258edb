/*
 * Links the settings of a sine/cosine encoder on a motion controller to two settings models:
 * ConfigHelper holds the values being edited, and ConfigHelperSync holds the values last taken
 * from the drive. GetMCObjects first looks up the drive objects by index and subindex and caches
 * them in fields. The other overrides then move values between those objects and the two models,
 * read or write them over the network, compare the models, and build review rows and summary text.
 * UpdateModelFromMCObjects is the one place that turns raw object values into model values, so
 * reads, writes and dictionary refreshes share the same conversions. Reading, writing, dictionary
 * updates, the sync check and the review rows do nothing when the sensor settings report that
 * sin/cos configuration is unavailable.
 */
using MCManager.ViewModels.ViewHelpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{
    /// <summary>
    /// Gets _motionController from BaseCategoryHelper through the constructor, and uses it for
    /// object lookup, network I/O and both settings models.
    /// </summary>
    public class SinCosEncoderCategoryHelper : BaseCategoryHelper
    {
        #region constants

        /// <summary>
        /// These texts serve as the review row names in GetFriendlyCategoryInfo and as the keys
        /// that WriteParametersToDrive looks up with FirstOrDefault. Both sides must keep using the
        /// same constant, or a write finds no row and skips that parameter. The resolution text
        /// covers two objects, and the polarity text covers the encoder swap object.
        /// </summary>
        private const string SINUS_OFFSET_FRIENDLY_TEXT = "Sinus signal offset";

        private const string COSINUS_OFFSET_FRIENDLY_TEXT = "Cosinus signal offset";

        private const string SINUS_GAIN_FRIENDLY_TEXT = "Sinus signal gain";

        private const string COSINUS_GAIN_FRIENDLY_TEXT = "Cosinus signal gain";

        private const string MULTIPLIER_FACTOR_FRIENDLY_TEXT = "Multiplier factor";

        private const string SINCOS_RESOLUTION_FRIENDLY_TEXT = "Sensor resolution";

        private const string SINCOS_POLARITY_FRIENDLY_TEXT = "Polarity";

        private const string GLITCH_FILTER_FRIENDLY_TEXT = "Noise filter";

        #endregion constants

        #region fields

        /// <summary>
        /// The cached drive objects are set by GetMCObjects and cleared together if any lookup
        /// throws. The read, dictionary, model-refresh and review methods skip any field that is
        /// null.
        /// </summary>
        private MCObject _sinusGainObject;

        private MCObject _cosinusGainObject;

        private MCObject _sinusOffsetObject;

        private MCObject _cosinusOffsetObject;

        /// <summary>
        /// The swap mode is read as an 8-bit value and appears in the review under the "Polarity"
        /// name.
        /// </summary>
        private MCObject _encoderSwapModeObject;

        /// <summary>
        /// Resolution and motor revolutions are subindexes 1 and 2 of the same index. They are
        /// shown together as one ratio, so the resolution row appears only when both are present.
        /// </summary>
        private MCObject _encoderResolutionObject;

        private MCObject _motorRevolutionsObject;

        /// <summary>
        /// The multiplier object appears in the review as "Multiplier factor", in counts per cycle.
        /// </summary>
        private MCObject _multiplierFactorObject;

        /// <summary>
        /// The glitch filter object appears in the review under the "Noise filter" name, with MHz
        /// as the unit.
        /// </summary>
        private MCObject _glitchFilterObject;

        #endregion fields

        #region constructors

        /// <summary>
        /// Does no setup of its own; the object fields stay null until GetMCObjects fills them.
        /// </summary>
        public SinCosEncoderCategoryHelper(MotionController motionController) : base(motionController)
        {
        }

        #endregion constructors

        #region private methods

        /// <summary>
        /// Every non-null object argument updates its matching property, and null arguments are
        /// skipped. When onlyUpdateDriveModel is false, the object's Value goes into ConfigHelper.
        /// In both cases its SyncValue goes into ConfigHelperSync. The read and write paths pass
        /// one object at a time, taken from the I/O result. UpdateModelsFromDictionary passes all
        /// cached fields at once.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject sinusGainObject = null, MCObject cosinusGainObject = null, MCObject sinusOffsetObject = null, MCObject cosinusOffsetObject = null, MCObject encoderSwapModeObject = null, MCObject encoderResolutionObject = null, MCObject motorRevolutionsObject = null, MCObject multiplierFactorObject = null, MCObject glitchFilterObject = null)
        {
            if (sinusGainObject != null)
            {
                // Gains and offsets are stored as text in percent with one decimal. The raw 16-bit
                // value is scaled to tenths of a percent over the full range, rounded, then
                // divided by ten. For example, 32768 gives 500.0076, which rounds to 500 and
                // becomes "50". A value of 65535 gives "100", and 100 gives 1.526, which rounds to
                // 2 and becomes "0.2".
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SinusGain = (Math.Round(DataConverter.getNumericValueU16(sinusGainObject.Value) * 1000.0 / 65535.0) / 10.0).ToString();
                        // As in the other branches, this sync assignment runs whenever the object
                        // is given, whatever the value of onlyUpdateDriveModel.
                        motionController.ConfigHelperSync.SensorsSettings.SinusGain = (Math.Round(DataConverter.getNumericValueU16(sinusGainObject.SyncValue) * 1000.0 / 65535.0) / 10.0).ToString();
            }
            if (cosinusGainObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.CosinusGain = (Math.Round(DataConverter.getNumericValueU16(cosinusGainObject.Value) * 1000.0 / 65535.0) / 10.0).ToString();
                motionController.ConfigHelperSync.SensorsSettings.CosinusGain = (Math.Round(DataConverter.getNumericValueU16(cosinusGainObject.SyncValue) * 1000.0 / 65535.0) / 10.0).ToString();
            }
            if (sinusOffsetObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SinusOffset = (Math.Round(DataConverter.getNumericValueU16(sinusOffsetObject.Value) * 1000.0 / 65535.0) / 10.0).ToString();
                motionController.ConfigHelperSync.SensorsSettings.SinusOffset = (Math.Round(DataConverter.getNumericValueU16(sinusOffsetObject.SyncValue) * 1000.0 / 65535.0) / 10.0).ToString();
            }
            if (cosinusOffsetObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.CosinusOffset = (Math.Round(DataConverter.getNumericValueU16(cosinusOffsetObject.Value) * 1000.0 / 65535.0) / 10.0).ToString();
                motionController.ConfigHelperSync.SensorsSettings.CosinusOffset = (Math.Round(DataConverter.getNumericValueU16(cosinusOffsetObject.SyncValue) * 1000.0 / 65535.0) / 10.0).ToString();
            }
            // The swap mode is read as an unsigned 8-bit number and mapped to its model value by
            // SettingsSensors.GetEncoderSwapFromValue. UpdateDictionaryFromApplicationModel uses
            // GetValueFromEncoderSwap for the reverse mapping.
            if (encoderSwapModeObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode = SettingsSensors.GetEncoderSwapFromValue(DataConverter.getNumericValueU8(encoderSwapModeObject.Value));
                motionController.ConfigHelperSync.SensorsSettings.DEncoderSwapMode = SettingsSensors.GetEncoderSwapFromValue(DataConverter.getNumericValueU8(encoderSwapModeObject.SyncValue));
            }
            // Resolution and motor revolutions are kept as raw unsigned 32-bit numbers with no
            // scaling. Their ratio is formed only for display.
            if (encoderResolutionObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SinCosResolution = DataConverter.getNumericValueU32(encoderResolutionObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SinCosResolution = DataConverter.getNumericValueU32(encoderResolutionObject.SyncValue);
            }
            if (motorRevolutionsObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.MotorRevolution = DataConverter.getNumericValueU32(motorRevolutionsObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.MotorRevolution = DataConverter.getNumericValueU32(motorRevolutionsObject.SyncValue);
            }
            // The multiplier and glitch filter take the raw object value straight into conversion
            // helpers on ConfigHelper's SensorsSettings. This holds for both the edited and the
            // sync model.
            if (multiplierFactorObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SinCosMultiplierFactor = motionController.ConfigHelper.SensorsSettings.GetMultiplierFactorFromValue(multiplierFactorObject.Value, false);
                motionController.ConfigHelperSync.SensorsSettings.SinCosMultiplierFactor = motionController.ConfigHelper.SensorsSettings.GetMultiplierFactorFromValue(multiplierFactorObject.SyncValue, false);
            }
            if (glitchFilterObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.GlitchFilter = motionController.ConfigHelper.SensorsSettings.GetGlitchFilterFromValue(glitchFilterObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.GlitchFilter = motionController.ConfigHelper.SensorsSettings.GetGlitchFilterFromValue(glitchFilterObject.SyncValue);
            }
        }

        #endregion private methods

        #region protected methods

        /// <summary>
        /// Looks up nine objects on the controller. If any lookup throws, all nine fields are set
        /// to null before the exception is rethrown, so no partial set of objects stays cached.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                // Sine and cosine gain share one index, and so do the sine and cosine offsets on
                // the next block. Subindex 1 is sine and subindex 2 is cosine in both pairs.
                _sinusGainObject = _motionController.getObjectByIndex("0x2352", "0x01");
                _cosinusGainObject = _motionController.getObjectByIndex("0x2352", "0x02");
                _sinusOffsetObject = _motionController.getObjectByIndex("0x2351", "0x01");
                _cosinusOffsetObject = _motionController.getObjectByIndex("0x2351", "0x02");
                _encoderSwapModeObject = _motionController.getObjectByIndex("0x2311", "0x00");
                _encoderResolutionObject = _motionController.getObjectByIndex("0x608F", "0x01");
                _motorRevolutionsObject = _motionController.getObjectByIndex("0x608F", "0x02");
                _multiplierFactorObject = _motionController.getObjectByIndex("0x2354", "0x00");
                _glitchFilterObject = _motionController.getObjectByIndex("0x2313", "0x00");
            }
            catch
            {
                _sinusGainObject = null;
                _cosinusGainObject = null;
                _sinusOffsetObject = null;
                _cosinusOffsetObject = null;
                _encoderSwapModeObject = null;
                _encoderResolutionObject = null;
                _glitchFilterObject = null;
                _motorRevolutionsObject = null;
                _multiplierFactorObject = null;
                // A bare throw passes the original exception and its stack trace on to the caller
                // after the fields are cleared.
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as any compared property differs between the edited and sync
        /// models. It returns false when sin/cos configuration is unavailable.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            bool result = false;
            if (_motionController.ConfigHelper.SensorsSettings.IsAvailableSinCosConfiguration)
            {
                // The comparison also covers ReferenceOffset and ReferenceGain, which this class
                // neither reads nor writes. A difference in either one still makes the method
                // return true.
                if (_motionController.ConfigHelperSync.SensorsSettings.SinusOffset != _motionController.ConfigHelper.SensorsSettings.SinusOffset
                    || _motionController.ConfigHelperSync.SensorsSettings.CosinusOffset != _motionController.ConfigHelper.SensorsSettings.CosinusOffset
                    || _motionController.ConfigHelperSync.SensorsSettings.ReferenceOffset != _motionController.ConfigHelper.SensorsSettings.ReferenceOffset
                    || _motionController.ConfigHelperSync.SensorsSettings.SinusGain != _motionController.ConfigHelper.SensorsSettings.SinusGain
                    || _motionController.ConfigHelperSync.SensorsSettings.CosinusGain != _motionController.ConfigHelper.SensorsSettings.CosinusGain
                    || _motionController.ConfigHelperSync.SensorsSettings.ReferenceGain != _motionController.ConfigHelper.SensorsSettings.ReferenceGain
                    || _motionController.ConfigHelperSync.SensorsSettings.SinCosMultiplierFactor != _motionController.ConfigHelper.SensorsSettings.SinCosMultiplierFactor
                    || _motionController.ConfigHelperSync.SensorsSettings.SinCosResolution != _motionController.ConfigHelper.SensorsSettings.SinCosResolution
                    || _motionController.ConfigHelperSync.SensorsSettings.MotorRevolution != _motionController.ConfigHelper.SensorsSettings.MotorRevolution
                    || _motionController.ConfigHelperSync.SensorsSettings.DEncoderSwapMode != _motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode
                    || _motionController.ConfigHelperSync.SensorsSettings.GlitchFilter != _motionController.ConfigHelper.SensorsSettings.GlitchFilter)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads each cached object with a confirmed network read, one at a time in a fixed order.
        /// Each value is converted into the models right after it is read, and each I/O result is
        /// collected. The collection is empty when sin/cos is unavailable or every field is null.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> result = new ObservableCollection<MCObjectIOResult>();
            if (_motionController.ConfigHelper.SensorsSettings.IsAvailableSinCosConfiguration)
            {
                if (_sinusGainObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_sinusGainObject);
                    // Uses the object returned in the result rather than the cached field. Passing
                    // false updates both models, so an unsaved edit of this parameter is replaced
                    // by the value just read from the drive.
                    UpdateModelFromMCObjects(_motionController, false, sinusGainObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
                if (_cosinusGainObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_cosinusGainObject);
                    UpdateModelFromMCObjects(_motionController, false, cosinusGainObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
                if (_sinusOffsetObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_sinusOffsetObject);
                    UpdateModelFromMCObjects(_motionController, false, sinusOffsetObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
                if (_cosinusOffsetObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_cosinusOffsetObject);
                    UpdateModelFromMCObjects(_motionController, false, cosinusOffsetObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
                if (_encoderSwapModeObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_encoderSwapModeObject);
                    UpdateModelFromMCObjects(_motionController, false, encoderSwapModeObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
                if (_encoderResolutionObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_encoderResolutionObject);
                    UpdateModelFromMCObjects(_motionController, false, encoderResolutionObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
                if (_motorRevolutionsObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_motorRevolutionsObject);
                    UpdateModelFromMCObjects(_motionController, false, motorRevolutionsObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
                if (_multiplierFactorObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_multiplierFactorObject);
                    UpdateModelFromMCObjects(_motionController, false, multiplierFactorObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
                if (_glitchFilterObject != null)
                {
                    MCObjectIOResult resultReadObject = _motionController.readMCObjectFromNetworkConfirmed(_glitchFilterObject);
                    UpdateModelFromMCObjects(_motionController, false, glitchFilterObject: resultReadObject.Object);
                    result.Add(resultReadObject);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes only the parameters whose review row is present and marked active, in a fixed
        /// order, and collects each result. After each write, only ConfigHelperSync is refreshed
        /// from the returned object. ConfigHelper therefore keeps the user's values, and later
        /// comparisons set them against what the drive returned.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> result = new ObservableCollection<MCObjectIOResult>();
            if (_motionController.ConfigHelper.SensorsSettings.IsAvailableSinCosConfiguration)
            {
                ReviewParameterInfo updateSinusGainInfo = reviewValues.FirstOrDefault(value => value.Name == SINUS_GAIN_FRIENDLY_TEXT);
                // A missing row, or one that is not marked active, leaves that object unwritten
                // and both models untouched.
                if (updateSinusGainInfo != null && updateSinusGainInfo.IsActive == true)
                {
                    MCObjectIOResult resultWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_sinusGainObject);
                    UpdateModelFromMCObjects(_motionController, true, sinusGainObject: resultWriteObject.Object);
                    result.Add(resultWriteObject);
                }
                ReviewParameterInfo updateCosinusGainInfo = reviewValues.FirstOrDefault(value => value.Name == COSINUS_GAIN_FRIENDLY_TEXT);
                if (updateCosinusGainInfo != null && updateCosinusGainInfo.IsActive == true)
                {
                    MCObjectIOResult resultWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_cosinusGainObject);
                    UpdateModelFromMCObjects(_motionController, true, cosinusGainObject: resultWriteObject.Object);
                    result.Add(resultWriteObject);
                }
                ReviewParameterInfo updateSinusOffsetInfo = reviewValues.FirstOrDefault(value => value.Name == SINUS_OFFSET_FRIENDLY_TEXT);
                if (updateSinusOffsetInfo != null && updateSinusOffsetInfo.IsActive == true)
                {
                    MCObjectIOResult resultWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_sinusOffsetObject);
                    UpdateModelFromMCObjects(_motionController, true, sinusOffsetObject: resultWriteObject.Object);
                    result.Add(resultWriteObject);
                }
                ReviewParameterInfo updateCosinusOffsetInfo = reviewValues.FirstOrDefault(value => value.Name == COSINUS_OFFSET_FRIENDLY_TEXT);
                if (updateCosinusOffsetInfo != null && updateCosinusOffsetInfo.IsActive == true)
                {
                    MCObjectIOResult resultWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_cosinusOffsetObject);
                    UpdateModelFromMCObjects(_motionController, true, cosinusOffsetObject: resultWriteObject.Object);
                    result.Add(resultWriteObject);
                }
                // The polarity row drives the encoder swap object.
                ReviewParameterInfo updatePolarityInfo = reviewValues.FirstOrDefault(value => value.Name == SINCOS_POLARITY_FRIENDLY_TEXT);
                if (updatePolarityInfo != null && updatePolarityInfo.IsActive == true)
                {
                    MCObjectIOResult resultWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_encoderSwapModeObject);
                    UpdateModelFromMCObjects(_motionController, true, encoderSwapModeObject: resultWriteObject.Object);
                    result.Add(resultWriteObject);
                }
                // One review row leads to two writes: resolution first, then motor revolutions.
                // Both results are added, because the displayed ratio depends on both values.
                ReviewParameterInfo updateSensorResoultionInfo = reviewValues.FirstOrDefault(value => value.Name == SINCOS_RESOLUTION_FRIENDLY_TEXT);
                if (updateSensorResoultionInfo != null && updateSensorResoultionInfo.IsActive == true)
                {
                    MCObjectIOResult resultWriteObject1 = _motionController.writeMCObjectToNetworkConfirmed(_encoderResolutionObject);
                    UpdateModelFromMCObjects(_motionController, true, encoderResolutionObject: resultWriteObject1.Object);
                    result.Add(resultWriteObject1);
                    MCObjectIOResult resultWriteObject2 = _motionController.writeMCObjectToNetworkConfirmed(_motorRevolutionsObject);
                    UpdateModelFromMCObjects(_motionController, true, motorRevolutionsObject: resultWriteObject2.Object);
                    result.Add(resultWriteObject2);
                }
                ReviewParameterInfo updateMultiplierInfo = reviewValues.FirstOrDefault(value => value.Name == MULTIPLIER_FACTOR_FRIENDLY_TEXT);
                if (updateMultiplierInfo != null && updateMultiplierInfo.IsActive == true)
                {
                    MCObjectIOResult resultWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_multiplierFactorObject);
                    UpdateModelFromMCObjects(_motionController, true, multiplierFactorObject: resultWriteObject.Object);
                    result.Add(resultWriteObject);
                }
                ReviewParameterInfo updateNoiseFilterInfo = reviewValues.FirstOrDefault(value => value.Name == GLITCH_FILTER_FRIENDLY_TEXT);
                if (updateNoiseFilterInfo != null && updateNoiseFilterInfo.IsActive == true)
                {
                    MCObjectIOResult resultWriteObject = _motionController.writeMCObjectToNetworkConfirmed(_glitchFilterObject);
                    UpdateModelFromMCObjects(_motionController, true, glitchFilterObject: resultWriteObject.Object);
                    result.Add(resultWriteObject);
                }
            }
            return result;
        }

        /// <summary>
        /// Pushes the edited model into the cached objects as text through setObjectValue,
        /// reversing the conversions in UpdateModelFromMCObjects. Null fields are skipped.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_motionController.ConfigHelper.SensorsSettings.IsAvailableSinCosConfiguration)
            {
                if (_encoderResolutionObject != null)
                    _motionController.setObjectValue(_encoderResolutionObject, _motionController.ConfigHelper.SensorsSettings.SinCosResolution.ToString());
                if (_motorRevolutionsObject != null)
                    _motionController.setObjectValue(_motorRevolutionsObject, _motionController.ConfigHelper.SensorsSettings.MotorRevolution.ToString());
                // The model's multiplier factor is turned into its numeric value, then rounded to
                // a whole number before it is converted to text.
                if (_multiplierFactorObject != null)
                    _motionController.setObjectValue(_multiplierFactorObject, Math.Round(SettingsSensors.GetValueFromMultiplierFactor(_motionController.ConfigHelper.SensorsSettings.SinCosMultiplierFactor), 0).ToString());
                // Parses the stored percent text and scales it back to the 16-bit range. For
                // example, "50" times 655.35 is 32767.5, which Math.Round rounds to the even
                // 32768, and that reads back as "50". The round trip is lossy below one tenth of a
                // percent: a raw 100 reads as "0.2" and writes back as 131. Text that double.Parse
                // cannot read makes it throw.
                if (_sinusOffsetObject != null)
                    _motionController.setObjectValue(_sinusOffsetObject, (Math.Round(double.Parse(_motionController.ConfigHelper.SensorsSettings.SinusOffset) * 65535.0 / 100.0, 0)).ToString());
                if (_cosinusOffsetObject != null)
                    _motionController.setObjectValue(_cosinusOffsetObject, (Math.Round(double.Parse(_motionController.ConfigHelper.SensorsSettings.CosinusOffset) * 65535.0 / 100.0, 0)).ToString());
                if (_sinusGainObject != null)
                    _motionController.setObjectValue(_sinusGainObject, (Math.Round(double.Parse(_motionController.ConfigHelper.SensorsSettings.SinusGain) * 65535.0 / 100.0, 0)).ToString());
                if (_cosinusGainObject != null)
                    _motionController.setObjectValue(_cosinusGainObject, (Math.Round(double.Parse(_motionController.ConfigHelper.SensorsSettings.CosinusGain) * 65535.0 / 100.0, 0)).ToString());
                // The swap mode goes through SettingsSensors.GetValueFromEncoderSwap, the reverse
                // of the mapping used on read.
                if (_encoderSwapModeObject != null)
                    _motionController.setObjectValue(_encoderSwapModeObject, SettingsSensors.GetValueFromEncoderSwap(_motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode));
                // The glitch filter is mapped to its numeric value by
                // SettingsSensors.GetValueFromGlitchFilter, then converted to text.
                if (_glitchFilterObject != null)
                    _motionController.setObjectValue(_glitchFilterObject, SettingsSensors.GetValueFromGlitchFilter(_motionController.ConfigHelper.SensorsSettings.GlitchFilter).ToString());
            }
        }

        /// <summary>
        /// Refreshes both models from the cached objects' Value and SyncValue in a single call.
        /// UpdateModelFromMCObjects skips any field that is null.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            if (_motionController.ConfigHelper.SensorsSettings.IsAvailableSinCosConfiguration)
            {
                UpdateModelFromMCObjects(_motionController, false,
                    sinusGainObject: _sinusGainObject,
                    cosinusGainObject: _cosinusGainObject,
                    sinusOffsetObject: _sinusOffsetObject,
                    cosinusOffsetObject: _cosinusOffsetObject,
                    encoderSwapModeObject: _encoderSwapModeObject,
                    encoderResolutionObject: _encoderResolutionObject,
                    motorRevolutionsObject: _motorRevolutionsObject,
                    multiplierFactorObject: _multiplierFactorObject,
                    glitchFilterObject: _glitchFilterObject);
            }
        }

        /// <summary>
        /// Builds one review row per available object. Each row gets the row name, the sync value,
        /// the edited value, a unit, and whether the two are equal. The row order is resolution,
        /// multiplier, polarity, sine gain, cosine gain, sine offset, cosine offset, then noise
        /// filter. The row names are what WriteParametersToDrive later matches on.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> reviewInfo = new ObservableCollection<ReviewParameterInfo>();

            if (_motionController.ConfigHelper.SensorsSettings.IsAvailableSinCosConfiguration)
            {
                // The resolution row needs both objects, because its value is the ratio of the
                // two.
                if (_encoderResolutionObject != null && _motorRevolutionsObject != null)
                {
                    // For motor types that SettingsMotor.IsLinear does not report as linear, the
                    // row shows resolution divided by revolutions in cycles per revolution. For
                    // example, 4096 and 2 show "2048". The division uses decimal, so a zero
                    // revolution count throws DivideByZeroException.
                    if (!SettingsMotor.IsLinear(_motionController.ConfigHelper.MotorSettings.MotorType))
                    {
                        reviewInfo.Add(new ReviewParameterInfo(SINCOS_RESOLUTION_FRIENDLY_TEXT, ((decimal)_motionController.ConfigHelperSync.SensorsSettings.SinCosResolution / (decimal)_motionController.ConfigHelperSync.SensorsSettings.MotorRevolution).ToString(), ((decimal)_motionController.ConfigHelper.SensorsSettings.SinCosResolution / (decimal)_motionController.ConfigHelper.SensorsSettings.MotorRevolution).ToString(), "cycles / revolution", _motionController.ConfigHelperSync.SensorsSettings.SinCosResolution == _motionController.ConfigHelper.SensorsSettings.SinCosResolution && _motionController.ConfigHelperSync.SensorsSettings.MotorRevolution == _motionController.ConfigHelper.SensorsSettings.MotorRevolution));
                    }
                    else
                    {
                        // For linear motors, the same ratio goes through
                        // SettingsSensors.GetLinearResolutionFromEncoderResolution and is shown in
                        // nm per cycle. The match flag compares the raw numbers, not the ratio. So
                        // a sync value of 2048/1 and an edited 4096/2 show equal text but count as
                        // different.
                        reviewInfo.Add(new ReviewParameterInfo(SINCOS_RESOLUTION_FRIENDLY_TEXT, SettingsSensors.GetLinearResolutionFromEncoderResolution(_motionController, (decimal)_motionController.ConfigHelperSync.SensorsSettings.SinCosResolution / (decimal)_motionController.ConfigHelperSync.SensorsSettings.MotorRevolution).ToString(), SettingsSensors.GetLinearResolutionFromEncoderResolution(_motionController, (decimal)_motionController.ConfigHelper.SensorsSettings.SinCosResolution / (decimal)_motionController.ConfigHelper.SensorsSettings.MotorRevolution).ToString(), "nm / cycle", _motionController.ConfigHelperSync.SensorsSettings.SinCosResolution == _motionController.ConfigHelper.SensorsSettings.SinCosResolution && _motionController.ConfigHelperSync.SensorsSettings.MotorRevolution == _motionController.ConfigHelper.SensorsSettings.MotorRevolution));
                    }
                }
                // The multiplier, polarity, gain, offset and filter rows pass the model values
                // through as they are stored, without converting them again.
                if (_multiplierFactorObject != null)
                    reviewInfo.Add(new ReviewParameterInfo(MULTIPLIER_FACTOR_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.SinCosMultiplierFactor, _motionController.ConfigHelper.SensorsSettings.SinCosMultiplierFactor, "counts / cycle", _motionController.ConfigHelperSync.SensorsSettings.SinCosMultiplierFactor == _motionController.ConfigHelper.SensorsSettings.SinCosMultiplierFactor));
                if (_encoderSwapModeObject != null)
                    reviewInfo.Add(new ReviewParameterInfo(SINCOS_POLARITY_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.DEncoderSwapMode, _motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode, "-", _motionController.ConfigHelperSync.SensorsSettings.DEncoderSwapMode == _motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode));
                if (_sinusGainObject != null)
                    reviewInfo.Add(new ReviewParameterInfo(SINUS_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.SinusGain, _motionController.ConfigHelper.SensorsSettings.SinusGain, "%", _motionController.ConfigHelperSync.SensorsSettings.SinusGain == _motionController.ConfigHelper.SensorsSettings.SinusGain));
                if (_cosinusGainObject != null)
                    reviewInfo.Add(new ReviewParameterInfo(COSINUS_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.CosinusGain, _motionController.ConfigHelper.SensorsSettings.CosinusGain, "%", _motionController.ConfigHelperSync.SensorsSettings.CosinusGain == _motionController.ConfigHelper.SensorsSettings.CosinusGain));
                if (_sinusOffsetObject != null)
                    reviewInfo.Add(new ReviewParameterInfo(SINUS_OFFSET_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.SinusOffset, _motionController.ConfigHelper.SensorsSettings.SinusOffset, "%", _motionController.ConfigHelperSync.SensorsSettings.SinusOffset == _motionController.ConfigHelper.SensorsSettings.SinusOffset));
                if (_cosinusOffsetObject != null)
                    reviewInfo.Add(new ReviewParameterInfo(COSINUS_OFFSET_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.CosinusOffset, _motionController.ConfigHelper.SensorsSettings.CosinusOffset, "%", _motionController.ConfigHelperSync.SensorsSettings.CosinusOffset == _motionController.ConfigHelper.SensorsSettings.CosinusOffset));
                if (_glitchFilterObject != null)
                    reviewInfo.Add(new ReviewParameterInfo(GLITCH_FILTER_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.GlitchFilter, _motionController.ConfigHelper.SensorsSettings.GlitchFilter, "MHz", _motionController.ConfigHelperSync.SensorsSettings.GlitchFilter == _motionController.ConfigHelper.SensorsSettings.GlitchFilter));
            }
            return reviewInfo;
        }

        /// <summary>
        /// Builds a plain-text summary from the edited model only. Unlike the other methods, it is
        /// not gated on sin/cos availability. It includes resolution, multiplier, polarity and
        /// noise filter, but not gains or offsets, and each line is added only when its objects
        /// were found.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            // The header is the localized description of the SinCosEncoder category, followed by "
            // resume:" and a blank line.
            string result = $"{Category.SinCosEncoder.GetLocalizedDescription()} resume:\n\n";

            // Uses the same rotary or linear choice and decimal ratio as the review row. Here too,
            // a zero revolution count makes the division throw.
            if (_encoderResolutionObject != null && _motorRevolutionsObject != null)
            {
                if (!SettingsMotor.IsLinear(_motionController.ConfigHelper.MotorSettings.MotorType))
                {
                    result += $"Sensor resolution = {((decimal)_motionController.ConfigHelper.SensorsSettings.SinCosResolution / (decimal)_motionController.ConfigHelper.SensorsSettings.MotorRevolution).ToString()} cycles / revolution\n";
                }
                else
                {
                    result += $"Sensor resolution = {SettingsSensors.GetLinearResolutionFromEncoderResolution(_motionController, (decimal)_motionController.ConfigHelper.SensorsSettings.SinCosResolution / (decimal)_motionController.ConfigHelper.SensorsSettings.MotorRevolution).ToString()} nm / cycle\n";
                }
            }
            if (_multiplierFactorObject != null)
                result += $"Multiplier factor = {_motionController.ConfigHelper.SensorsSettings.SinCosMultiplierFactor} counts / cycle\n";
            if (_encoderSwapModeObject != null)
                result += $"Polarity = {_motionController.ConfigHelper.SensorsSettings.DEncoderSwapMode}\n";
            // The noise filter line has no trailing newline, so the text ends without one whenever
            // this line is present.
            if (_glitchFilterObject != null)
                result += $"Noise filter = {_motionController.ConfigHelper.SensorsSettings.GlitchFilter}";

            return result;
        }

        /// <summary>
        /// This category contributes no motion parameters, so the method returns a new, empty
        /// collection.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }

        #endregion protected methods
    }
}
