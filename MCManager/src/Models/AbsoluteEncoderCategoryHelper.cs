/*
 * Keeps the ten SSI absolute encoder settings of a motion controller in step between the drive's
 * object dictionary entries and two in-memory models: ConfigHelper, which holds the values being
 * edited, and ConfigHelperSync, which holds the synced copy. GetMCObjects first looks up the
 * dictionary entries and caches them in fields, and every other method works from those fields, so
 * until it succeeds the null-checked methods skip every setting. Reads and writes go over the
 * network one entry at a time, and each returned object is passed through
 * UpdateModelFromMCObjects, which copies the entry's values into the models.
 * GetFriendlyCategoryInfo builds named review rows that compare the two models, and
 * WriteParametersToDrive later finds rows by those same names to decide which entries to send.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MCLocalization;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Implements the BaseCategoryHelper hooks for the SSI absolute encoder category; the
    /// _motionController used throughout is inherited from that base class.
    /// </summary>
    public class AbsoluteEncoderCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// Row names for the review list. GetFriendlyCategoryInfo uses them as ReviewParameterInfo
        /// names, and WriteParametersToDrive finds rows by exact string match on them. Because both
        /// sides read the same constant, editing the text here keeps them matched. Replacing one
        /// use with a literal would break the match, FirstOrDefault would return null, and that
        /// write would be skipped.
        /// </summary>
        private const string SSI_ABSOLUTE_ENCODER_TYPE_FRIENDLY_TEXT = "SSI absolute encoder type";
        private const string SSI_ABSOLUTE_ENCODER_NUMBER_OF_SINGLE_TURN_BITS_FRIENDLY_TEXT = "Number of single turn bits";
        private const string SSI_ABSOLUTE_ENCODER_NUMBER_OF_MULTI_TURN_BITS_FRIENDLY_TEXT = "Number of multi turn bits";
        /// <summary>
        /// Label for the entry held in _ssiAbsoluteEncoderSizeObject, subindex 0x02, and for the
        /// SSIAbsoluteEncoderSize setting.
        /// </summary>
        private const string SSI_ABSOLUTE_ENCODER_FRAME_SIZE_FRIENDLY_TEXT = "Frame size";
        private const string SSI_ABSOLUTE_ENCODER_CODIFICATION_FRIENDLY_TEXT = "Codification";
        private const string SSI_ABSOLUTE_ENCODER_MAX_CLOCK_RATE_FRIENDLY_TEXT = "Max. clock rate";
        /// <summary>
        /// The two start-bit labels belong to _ssiAbsoluteEncoderSingleTurnStartBitObject and
        /// _ssiAbsoluteEncoderMultiTurnStartBitObject. GetResumeCategoryInfo repeats the same text
        /// as separate literals.
        /// </summary>
        private const string SSI_ABSOLUTE_ENCODER_SINGLE_TURN_BITS_START_FRIENDLY_TEXT = "Single-turn start bit";
        private const string SSI_ABSOLUTE_ENCODER_MULTI_TURN_BITS_START_FRIENDLY_TEXT = "Multi-turn start bit";
        private const string SSI_ABSOLUTE_ENCODER_ENDIANNESS_FRIENDLY_TEXT = "Endianness";
        private const string SSI_ABSOLUTE_ENCODER_POLARITY_FRIENDLY_TEXT = "Polarity";

        /// <summary>
        /// Cached dictionary entries, one per setting, filled by GetMCObjects. A null field means
        /// the lookup has not run or the last attempt threw. The null-checked methods then leave
        /// that setting out of reads, dictionary updates, review rows and the resume text.
        /// </summary>
        private MCObject _ssiAbsoluteEncoderTypeObject;
        private MCObject _ssiAbsoluteEncoderSizeObject;
        private MCObject _ssiAbsoluteEncoderCodificationObject;
        private MCObject _ssiAbsoluteEncoderMaxClockRateObject;
        private MCObject _ssiAbsoluteEncoderNumberOfSingleTurnBitsObject;
        private MCObject _ssiAbsoluteEncoderSingleTurnStartBitObject;
        private MCObject _ssiAbsoluteEncoderNumberOfMultiTurnBitsObject;
        private MCObject _ssiAbsoluteEncoderMultiTurnStartBitObject;
        private MCObject _ssiAbsoluteEncoderEndiannessObject;
        /// <summary>
        /// Unlike the nine entries above, which are subindexes 0x01 to 0x09 of index 0x2380, the
        /// polarity entry is looked up at index 0x2383, subindex 0x00.
        /// </summary>
        private MCObject _ssiAbsoluteEncoderPolarityObject;

        //--------------------------------------------------------------------------

        public AbsoluteEncoderCategoryHelper(MotionController motionController)
            : base(motionController)
        {
        }

        //--------------------------------------------------------------------------

        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject ssiEncoderTypeObject = null, MCObject ssiEncoderSizeObject = null, MCObject ssiEncoderCodificationObject = null, MCObject ssiEncoderMaxClockRateObject = null, MCObject ssiAbsoluteEncoderNumberOfSingleTurnBitsObject = null, MCObject ssiAbsoluteEncoderSingleTurnStartBitObject = null, MCObject ssiAbsoluteEncoderNumberOfMultiTurnBitsObject = null, MCObject ssiAbsoluteEncoderMultiTurnStartBitObject = null, MCObject ssiAbsoluteEncoderEndiannessObject = null, MCObject ssiAbsoluteEncoderPolarityObject = null)
        {
            // Copies values from up to ten dictionary entries into the two models. Each parameter
            // slot is bound to one setting, so callers select a setting by position and pass null
            // for every earlier slot. For example, ReadParametersFromDrive passes
            // (_motionController, false, null, null, result.Object) to update only codification. A
            // null slot leaves both models untouched for that setting, so
            // UpdateModelsFromDictionary can pass all ten fields even after a failed lookup.
            if (ssiEncoderTypeObject != null)
            {
                // Value goes to ConfigHelper, the edited model. Writes pass onlyUpdateDriveModel
                // as true, so a confirmed write refreshes only the synced copy and leaves the
                // user's edit in ConfigHelper as it was.
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderType = DataConverter.getNumericValueU8(ssiEncoderTypeObject.Value);
                // Whenever this entry is given, its SyncValue is copied into ConfigHelperSync,
                // whatever the flag says.
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderType = DataConverter.getNumericValueU8(ssiEncoderTypeObject.SyncValue);
            }

            // The converter sets the value width. Frame size and max clock rate use
            // getNumericValueU16, while the other eight settings use getNumericValueU8.
            if (ssiEncoderSizeObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSize = DataConverter.getNumericValueU16(ssiEncoderSizeObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderSize = DataConverter.getNumericValueU16(ssiEncoderSizeObject.SyncValue);
            }

            if (ssiEncoderCodificationObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderCodification = DataConverter.getNumericValueU8(ssiEncoderCodificationObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderCodification = DataConverter.getNumericValueU8(ssiEncoderCodificationObject.SyncValue);
            }

            if (ssiEncoderMaxClockRateObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMaxClockRate = DataConverter.getNumericValueU16(ssiEncoderMaxClockRateObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderMaxClockRate = DataConverter.getNumericValueU16(ssiEncoderMaxClockRateObject.SyncValue);
            }

            if (ssiAbsoluteEncoderNumberOfSingleTurnBitsObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits = DataConverter.getNumericValueU8(ssiAbsoluteEncoderNumberOfSingleTurnBitsObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits = DataConverter.getNumericValueU8(ssiAbsoluteEncoderNumberOfSingleTurnBitsObject.SyncValue);
            }

            if (ssiAbsoluteEncoderSingleTurnStartBitObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit = DataConverter.getNumericValueU8(ssiAbsoluteEncoderSingleTurnStartBitObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit = DataConverter.getNumericValueU8(ssiAbsoluteEncoderSingleTurnStartBitObject.SyncValue);
            }

            if (ssiAbsoluteEncoderNumberOfMultiTurnBitsObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits = DataConverter.getNumericValueU8(ssiAbsoluteEncoderNumberOfMultiTurnBitsObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits = DataConverter.getNumericValueU8(ssiAbsoluteEncoderNumberOfMultiTurnBitsObject.SyncValue);
            }

            if (ssiAbsoluteEncoderMultiTurnStartBitObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit = DataConverter.getNumericValueU8(ssiAbsoluteEncoderMultiTurnStartBitObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit = DataConverter.getNumericValueU8(ssiAbsoluteEncoderMultiTurnStartBitObject.SyncValue);
            }

            if (ssiAbsoluteEncoderEndiannessObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderEndianness = DataConverter.getNumericValueU8(ssiAbsoluteEncoderEndiannessObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderEndianness = DataConverter.getNumericValueU8(ssiAbsoluteEncoderEndiannessObject.SyncValue);
            }

            if (ssiAbsoluteEncoderPolarityObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderPolarity = DataConverter.getNumericValueU8(ssiAbsoluteEncoderPolarityObject.Value);
                motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderPolarity = DataConverter.getNumericValueU8(ssiAbsoluteEncoderPolarityObject.SyncValue);
            }
        }

        //--------------------------------------------------------------------------

        protected override void GetMCObjects()
        {
            // Resolves each setting's dictionary entry by index and subindex strings. The lookups
            // run in subindex order, and the first one that throws stops the rest.
            try
            {
                _ssiAbsoluteEncoderTypeObject = _motionController.getObjectByIndex("0x2380", "0x01");
                _ssiAbsoluteEncoderSizeObject = _motionController.getObjectByIndex("0x2380", "0x02");
                _ssiAbsoluteEncoderCodificationObject = _motionController.getObjectByIndex("0x2380", "0x03");
                _ssiAbsoluteEncoderMaxClockRateObject = _motionController.getObjectByIndex("0x2380", "0x04");
                _ssiAbsoluteEncoderNumberOfSingleTurnBitsObject = _motionController.getObjectByIndex("0x2380", "0x05");
                _ssiAbsoluteEncoderSingleTurnStartBitObject = _motionController.getObjectByIndex("0x2380", "0x06");
                _ssiAbsoluteEncoderNumberOfMultiTurnBitsObject = _motionController.getObjectByIndex("0x2380", "0x07");
                _ssiAbsoluteEncoderMultiTurnStartBitObject = _motionController.getObjectByIndex("0x2380", "0x08");
                _ssiAbsoluteEncoderEndiannessObject = _motionController.getObjectByIndex("0x2380", "0x09");
                _ssiAbsoluteEncoderPolarityObject = _motionController.getObjectByIndex("0x2383", "0x00");
            }
            catch
            {
                // Clears every field, including ones already assigned in this attempt. After a
                // failure all ten are null together, so each null-checked method skips the whole
                // category instead of handling only part of it.
                _ssiAbsoluteEncoderTypeObject = null;
                _ssiAbsoluteEncoderSizeObject = null;
                _ssiAbsoluteEncoderCodificationObject = null;
                _ssiAbsoluteEncoderMaxClockRateObject = null;
                _ssiAbsoluteEncoderNumberOfSingleTurnBitsObject = null;
                _ssiAbsoluteEncoderSingleTurnStartBitObject = null;
                _ssiAbsoluteEncoderNumberOfMultiTurnBitsObject = null;
                _ssiAbsoluteEncoderMultiTurnStartBitObject = null;
                _ssiAbsoluteEncoderEndiannessObject = null;
                _ssiAbsoluteEncoderPolarityObject = null;

                // A bare throw rethrows the original exception with its stack trace, leaving the
                // caller to deal with the failed lookup.
                throw;
            }
        }

        //--------------------------------------------------------------------------

        protected override bool AreNotSynchedValues()
        {
            // Returns true as soon as any of the ten settings differs between the synced and the
            // edited model; the || chain stops at the first difference. For example, type 1 in
            // both models but size 24 synced and 25 edited returns true at the second comparison.
            // All ten model pairs are checked whether or not the matching dictionary entry was
            // found.
            if ((_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderType != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderType) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderSize != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSize) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderCodification != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderCodification) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderMaxClockRate != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMaxClockRate) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderEndianness != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderEndianness) ||
                (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderPolarity != _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderPolarity))
            {
                return true;
            }

            return false;
        }

        //--------------------------------------------------------------------------

        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // Collects the result of every attempted read in subindex order, whatever its outcome.
            // If no entry is cached, the collection comes back empty.
            ObservableCollection<MCObjectIOResult> errors = new ObservableCollection<MCObjectIOResult>();

            // Each block reads one entry with a confirmed network read, then copies the returned
            // object into both models with onlyUpdateDriveModel false. A read therefore overwrites
            // the user's edits in ConfigHelper as well as the synced copy.
            if (_ssiAbsoluteEncoderTypeObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderTypeObject);
                UpdateModelFromMCObjects(_motionController, false, result.Object);
                // The result is added only after the models are updated. Nothing here inspects it,
                // so the following reads still run whatever this one reports.
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderSizeObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderSizeObject);
                // The single leading null puts result.Object in the size slot. Each following
                // block adds one more null to reach its own slot, ending with nine nulls before
                // polarity.
                UpdateModelFromMCObjects(_motionController, false, null, result.Object);
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderCodificationObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderCodificationObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, result.Object);
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderMaxClockRateObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderMaxClockRateObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, result.Object);
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderNumberOfSingleTurnBitsObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderNumberOfSingleTurnBitsObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, result.Object);
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderSingleTurnStartBitObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderSingleTurnStartBitObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderNumberOfMultiTurnBitsObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderNumberOfMultiTurnBitsObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderMultiTurnStartBitObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderMultiTurnStartBitObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderEndiannessObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderEndiannessObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            if (_ssiAbsoluteEncoderPolarityObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_ssiAbsoluteEncoderPolarityObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            // Holds one result for each cached entry, at most ten.
            return errors;
        }

        //--------------------------------------------------------------------------

        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            // Unlike reads, the entries to send are chosen from the review rows and not from the
            // cached fields.
            ObservableCollection<MCObjectIOResult> errors = new ObservableCollection<MCObjectIOResult>();

            // Looks up the review row by its exact name. With no matching row, FirstOrDefault
            // returns null and this setting is not written.
            var absoluteEncoderType = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_TYPE_FRIENDLY_TEXT);
            // Only a row that exists and whose IsActive equals true causes a write.
            if (absoluteEncoderType != null && absoluteEncoderType.IsActive == true)
            {
                // The cached field is passed without a null check. GetFriendlyCategoryInfo creates
                // a row with this name only when the field is non-null, so rows built by it always
                // have an entry behind them.
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderTypeObject);
                // onlyUpdateDriveModel is true here, so only ConfigHelperSync takes the SyncValue
                // of the returned object, and ConfigHelper keeps what the user entered.
                UpdateModelFromMCObjects(_motionController, true, result.Object);
                errors.Add(result);
            }

            // Rows are handled in subindex order, whatever their order in reviewValues. Each name
            // is searched across the whole collection, so if two rows share a name only the first
            // one counts.
            var size = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_FRAME_SIZE_FRIENDLY_TEXT);
            if (size != null && size.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderSizeObject);
                UpdateModelFromMCObjects(_motionController, true, null, result.Object);
                errors.Add(result);
            }

            var codification = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_CODIFICATION_FRIENDLY_TEXT);
            if (codification != null && codification.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderCodificationObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, result.Object);
                errors.Add(result);
            }

            var maxClockRate = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_MAX_CLOCK_RATE_FRIENDLY_TEXT);
            if (maxClockRate != null && maxClockRate.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderMaxClockRateObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, result.Object);
                errors.Add(result);
            }

            var numberOfSingleTurnBits = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_NUMBER_OF_SINGLE_TURN_BITS_FRIENDLY_TEXT);
            if (numberOfSingleTurnBits != null && numberOfSingleTurnBits.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderNumberOfSingleTurnBitsObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, result.Object);
                errors.Add(result);
            }

            var singleTurnStartBit = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_SINGLE_TURN_BITS_START_FRIENDLY_TEXT);
            if (singleTurnStartBit != null && singleTurnStartBit.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderSingleTurnStartBitObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            var numberOfMultiTurnBits = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_NUMBER_OF_MULTI_TURN_BITS_FRIENDLY_TEXT);
            if (numberOfMultiTurnBits != null && numberOfMultiTurnBits.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderNumberOfMultiTurnBitsObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            var multiTurnStartBit = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_MULTI_TURN_BITS_START_FRIENDLY_TEXT);
            if (multiTurnStartBit != null && multiTurnStartBit.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderMultiTurnStartBitObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            var endianness = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_ENDIANNESS_FRIENDLY_TEXT);
            if (endianness != null && endianness.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderEndiannessObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            var polarity = reviewValues.FirstOrDefault(value => value.Name == SSI_ABSOLUTE_ENCODER_POLARITY_FRIENDLY_TEXT);
            if (polarity != null && polarity.IsActive == true)
            {
                // Polarity is written last, after the 0x2380 entries, in the same order as the
                // reads.
                var result = _motionController.writeMCObjectToNetworkConfirmed(_ssiAbsoluteEncoderPolarityObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, result.Object);
                errors.Add(result);
            }

            // Holds one result per active row whose name matches a constant. Rows with any other
            // name are ignored.
            return errors;
        }

        //--------------------------------------------------------------------------

        protected override void UpdateDictionaryFromApplicationModel()
        {
            // Pushes each edited value from ConfigHelper into its cached dictionary entry as
            // decimal text; an SSIAbsoluteEncoderSize of 25, for example, is passed as "25".
            // Entries whose lookup failed are skipped. ConfigHelperSync is neither read nor
            // changed here.
            if (_ssiAbsoluteEncoderTypeObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderTypeObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderType.ToString());
            }

            if (_ssiAbsoluteEncoderSizeObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderSizeObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSize.ToString());
            }

            if (_ssiAbsoluteEncoderCodificationObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderCodificationObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderCodification.ToString());
            }

            if (_ssiAbsoluteEncoderMaxClockRateObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderMaxClockRateObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMaxClockRate.ToString());
            }

            if (_ssiAbsoluteEncoderNumberOfSingleTurnBitsObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderNumberOfSingleTurnBitsObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits.ToString());
            }

            if (_ssiAbsoluteEncoderSingleTurnStartBitObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderSingleTurnStartBitObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit.ToString());
            }

            if (_ssiAbsoluteEncoderNumberOfMultiTurnBitsObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderNumberOfMultiTurnBitsObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits.ToString());
            }

            if (_ssiAbsoluteEncoderMultiTurnStartBitObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderMultiTurnStartBitObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit.ToString());
            }

            if (_ssiAbsoluteEncoderEndiannessObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderEndiannessObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderEndianness.ToString());
            }

            if (_ssiAbsoluteEncoderPolarityObject != null)
            {
                _motionController.setObjectValue(_ssiAbsoluteEncoderPolarityObject, _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderPolarity.ToString());
            }
        }

        //--------------------------------------------------------------------------

        protected override void UpdateModelsFromDictionary()
        {
            // Copies every cached entry back into both models in one call, filling all ten slots
            // in order. With onlyUpdateDriveModel false, ConfigHelper takes each entry's Value and
            // ConfigHelperSync its SyncValue. Null fields are skipped inside the callee.
            UpdateModelFromMCObjects(_motionController, false, _ssiAbsoluteEncoderTypeObject, _ssiAbsoluteEncoderSizeObject, _ssiAbsoluteEncoderCodificationObject, _ssiAbsoluteEncoderMaxClockRateObject, _ssiAbsoluteEncoderNumberOfSingleTurnBitsObject, _ssiAbsoluteEncoderSingleTurnStartBitObject, _ssiAbsoluteEncoderNumberOfMultiTurnBitsObject, _ssiAbsoluteEncoderMultiTurnStartBitObject, _ssiAbsoluteEncoderEndiannessObject, _ssiAbsoluteEncoderPolarityObject);
        }

        //--------------------------------------------------------------------------

        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            // Builds one review row per available setting, in subindex order. A setting whose
            // entry was not found gets no row, so WriteParametersToDrive cannot find it either.
            ObservableCollection<ReviewParameterInfo> reviewData = new ObservableCollection<ReviewParameterInfo>();

            if (_ssiAbsoluteEncoderTypeObject != null)
            {
                // Row arguments, in order: the constant name, the synced value as text, the edited
                // value as text, the literal "-", and a flag that is true when the two models
                // agree. For example, synced type 1 and edited type 2 give "1" and "2" with the
                // flag false.
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_TYPE_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderType.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderType.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderType == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderType)));
            }

            if (_ssiAbsoluteEncoderSizeObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_FRAME_SIZE_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderSize.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSize.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderSize == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSize)));
            }

            if (_ssiAbsoluteEncoderCodificationObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_CODIFICATION_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderCodification.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderCodification.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderCodification == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderCodification)));
            }

            if (_ssiAbsoluteEncoderMaxClockRateObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_MAX_CLOCK_RATE_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderMaxClockRate.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMaxClockRate.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderMaxClockRate == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMaxClockRate)));
            }

            if (_ssiAbsoluteEncoderNumberOfSingleTurnBitsObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_NUMBER_OF_SINGLE_TURN_BITS_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits)));
            }

            if (_ssiAbsoluteEncoderSingleTurnStartBitObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_SINGLE_TURN_BITS_START_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit)));
            }

            if (_ssiAbsoluteEncoderNumberOfMultiTurnBitsObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_NUMBER_OF_MULTI_TURN_BITS_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits)));
            }

            if (_ssiAbsoluteEncoderMultiTurnStartBitObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_MULTI_TURN_BITS_START_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit)));
            }

            if (_ssiAbsoluteEncoderEndiannessObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_ENDIANNESS_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderEndianness.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderEndianness.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderEndianness == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderEndianness)));
            }

            if (_ssiAbsoluteEncoderPolarityObject != null)
            {
                reviewData.Add(new ReviewParameterInfo(SSI_ABSOLUTE_ENCODER_POLARITY_FRIENDLY_TEXT,
                                                       _motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderPolarity.ToString(),
                                                       _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderPolarity.ToString(),
                                                       "-",
                                                       (_motionController.ConfigHelperSync.SensorsSettings.SSIAbsoluteEncoderPolarity == _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderPolarity)));
            }

            // Holds between zero and ten rows, depending on how many entries GetMCObjects found.
            return reviewData;
        }

        //--------------------------------------------------------------------------

        protected override string GetResumeCategoryInfo()
        {
            // Starts with the category's localized description, followed by " resume:" and a blank
            // line. The setting lines below show only the edited values from ConfigHelper, never
            // the synced ones.
            string sResumeString = "" + Category.SSIAbsoluteEncoder.GetLocalizedDescription() + " resume:\n\n";

            if (_ssiAbsoluteEncoderTypeObject != null)
            {
                // The labels here are literals with the same text as the friendly-text constants,
                // so changing a constant does not change these lines. Each value is appended in
                // its default string form; for example, a type of 1 gives "SSI absolute encoder
                // type = 1" followed by a newline.
                sResumeString += "SSI absolute encoder type = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderType + "\n";
            }

            if (_ssiAbsoluteEncoderSizeObject != null)
            {
                sResumeString += "Frame size = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSize + "\n";
            }

            if (_ssiAbsoluteEncoderCodificationObject != null)
            {
                sResumeString += "Codification = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderCodification + "\n";
            }

            if (_ssiAbsoluteEncoderMaxClockRateObject != null)
            {
                sResumeString += "Max. clock rate = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMaxClockRate + "\n";
            }

            if (_ssiAbsoluteEncoderNumberOfSingleTurnBitsObject != null)
            {
                sResumeString += "Number of single turn bits = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfSingleTurnBits + "\n";
            }

            if (_ssiAbsoluteEncoderSingleTurnStartBitObject != null)
            {
                sResumeString += "Single-turn start bit = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderSingleTurnStartBit + "\n";
            }

            if (_ssiAbsoluteEncoderNumberOfMultiTurnBitsObject != null)
            {
                sResumeString += "Number of multi turn bits = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderNumberOfMultiTurnBits + "\n";
            }

            if (_ssiAbsoluteEncoderMultiTurnStartBitObject != null)
            {
                sResumeString += "Multi-turn start bit = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderMultiTurnStartBit + "\n";
            }

            if (_ssiAbsoluteEncoderEndiannessObject != null)
            {
                sResumeString += "Endianness = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderEndianness + "\n";
            }

            if (_ssiAbsoluteEncoderPolarityObject != null)
            {
                sResumeString += "Polarity = " + _motionController.ConfigHelper.SensorsSettings.SSIAbsoluteEncoderPolarity + "\n";
            }

            // If no entry was found, the result is just the heading and the blank line.
            return sResumeString;
        }

        /// <summary>
        /// This category has no motion parameters. A new empty collection is returned on each call,
        /// so anything a caller adds to it does not carry over to later calls.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
