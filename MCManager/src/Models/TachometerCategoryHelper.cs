using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    ///     Provides operations and objects needed to update the configured parameters related to the analog tachometer. Also
    ///     inherits operations from BaseCategoryHelper.
    /// </summary>
    public class TachometerCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        ///     Constants that have a text that will be shown to the user in the Review step of the Configuration
        /// </summary>
        private const string VOLTAGE_PER_RPM_FRIENDLY_TEXT = "Voltage per 1000 rpm";

        private const string ANALOG_INPUT_USED_FRIENDLY_TEXT = "Analog input used";
        /// <summary>
        /// These names are also the keys WriteParametersToDrive searches for. Each must stay
        /// distinct and match the row built in GetFriendlyCategoryInfo, or the write for that
        /// setting never happens.
        /// </summary>
        private const string ANALOG_INPUT_OFFSET_FRIENDLY_TEXT = "Zero speed offset";

        /// <summary>
        ///     Objects that represent the parameters in the Motion Controller dictionary
        /// </summary>
        private MCObject _voltagePerRPMObject;

        private MCObject _analogInputUsedObject;
        private MCObject _analogInputOffsetObject;

        /// <summary>
        ///     Constructor that calls the base constructor
        /// </summary>
        /// <param name="motionController">An object that represents a Motion Controller</param>
        public TachometerCategoryHelper(MotionController motionController) : base(motionController)
        {
        }

        /// <summary>
        ///     Updates the configured values from the values read from the drive
        /// </summary>
        /// <param name="motionController">An object that represents a Motion Controller</param>
        /// <param name="onlyUpdateDriveModel">Indicates whether the values to be updated are configured or from the drive</param>
        /// <param name="voltagePerRPMObject">An object that represents a Motion Controller dictionary object</param>
        /// <param name="analogInputUsedObject">An object that represents a Motion Controller dictionary object</param>
        /// <param name="analogInputOffsetObject">An object that represents a Motion Controller dictionary object</param>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel,
            MCObject voltagePerRPMObject = null, MCObject analogInputUsedObject = null,
            MCObject analogInputOffsetObject = null)
        {
            // Settings are kept as the decimal text of the raw number. For example, a raw U16 of
            // 1500 is stored as "1500". Null arguments are skipped.
            if (voltagePerRPMObject != null)
            {
                // After a write the configured text is left as the user entered it. Only the
                // drive-side copy is refreshed.
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.VoltagePerRpm =
                        DataConverter.getNumericValueU16(voltagePerRPMObject.Value).ToString();
                }

                // The drive-side model always comes from SyncValue and the configured model from
                // Value.
                motionController.ConfigHelperSync.SensorsSettings.VoltagePerRpm =
                    DataConverter.getNumericValueU16(voltagePerRPMObject.SyncValue).ToString();
            }

            if (analogInputUsedObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // The input number is read as U8, so its text is 0 to 255. The voltage and
                    // offset are read as U16, 0 to 65535.
                    motionController.ConfigHelper.SensorsSettings.AnalogInputUsed =
                        DataConverter.getNumericValueU8(analogInputUsedObject.Value).ToString();
                }

                motionController.ConfigHelperSync.SensorsSettings.AnalogInputUsed =
                    DataConverter.getNumericValueU8(analogInputUsedObject.SyncValue).ToString();
            }

            if (analogInputOffsetObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.AnalogInputOffset =
                        DataConverter.getNumericValueU16(analogInputOffsetObject.Value).ToString();
                }

                motionController.ConfigHelperSync.SensorsSettings.AnalogInputOffset =
                    DataConverter.getNumericValueU16(analogInputOffsetObject.SyncValue).ToString();
            }
        }

        /// <summary>
        ///     Gets the related objects from the MC
        /// </summary>
        protected override void GetMCObjects()
        {
            // All three objects are looked up together. On any failure all three fields are reset,
            // so the category ends with all of them or none.
            try
            {
                _voltagePerRPMObject = _motionController.getObjectByIndex("0x23f0", "0x01");
                _analogInputUsedObject = _motionController.getObjectByIndex("0x23f0", "0x02");
                _analogInputOffsetObject = _motionController.getObjectByIndex("0x23f0", "0x03");
            }
            catch
            {
                _voltagePerRPMObject = null;
                _analogInputUsedObject = null;
                _analogInputOffsetObject = null;

                // A bare throw hands the original exception and stack trace to the caller.
                throw;
            }
        }

        /// <summary>
        ///     Informs if there are no synched values between the configured and read from the drive values
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            // A difference in any one of the three stored settings marks the category as out of
            // sync.
            if (_motionController.ConfigHelperSync.SensorsSettings.VoltagePerRpm !=
                _motionController.ConfigHelper.SensorsSettings.VoltagePerRpm ||
                _motionController.ConfigHelperSync.SensorsSettings.AnalogInputUsed !=
                    _motionController.ConfigHelper.SensorsSettings.AnalogInputUsed ||
                _motionController.ConfigHelperSync.SensorsSettings.AnalogInputOffset !=
                    _motionController.ConfigHelper.SensorsSettings.AnalogInputOffset)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Reads the parameters from the drive and informs the result of this operation
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // Results follow the order voltage, input used, offset. Objects that were not found
            // add nothing, so the collection may be empty.
            var ioResults = new ObservableCollection<MCObjectIOResult>();

            if (_voltagePerRPMObject != null)
            {
                var read = _motionController.readMCObjectFromNetworkConfirmed(_voltagePerRPMObject);
                // The read object goes in the first slot. Passing false updates both the
                // configured and the drive-side value.
                UpdateModelFromMCObjects(_motionController, false, read.Object);
                ioResults.Add(read);
            }

            if (_analogInputUsedObject != null)
            {
                var read = _motionController.readMCObjectFromNetworkConfirmed(_analogInputUsedObject);
                // The null fills the voltage slot so the read object reaches the input-used
                // parameter.
                UpdateModelFromMCObjects(_motionController, false, null, read.Object);
                ioResults.Add(read);
            }

            if (_analogInputOffsetObject != null)
            {
                var read = _motionController.readMCObjectFromNetworkConfirmed(_analogInputOffsetObject);
                // Two nulls skip the voltage and input-used slots so the object reaches the offset
                // parameter.
                UpdateModelFromMCObjects(_motionController, false, null, null, read.Object);
                ioResults.Add(read);
            }

            return ioResults;
        }

        /// <summary>
        ///     Uses the values given in the Review step of the Configuration to update the configured parameters and informs the
        ///     result of the operation
        /// </summary>
        /// <param name="reviewValues">
        ///     Values and metadata about a parameter in the Motion Controller that appear in the Review
        ///     step of the Configuration
        /// </param>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(
            ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            var ioResults = new ObservableCollection<MCObjectIOResult>();
            // A missing review row yields null and skips the write, and so does a row not marked
            // active.
            var voltageFriendlyValue = reviewValues.FirstOrDefault(value => value.Name == VOLTAGE_PER_RPM_FRIENDLY_TEXT);
            if (voltageFriendlyValue != null && voltageFriendlyValue.IsActive == true)
            {
                var write = _motionController.writeMCObjectToNetworkConfirmed(_voltagePerRPMObject);
                // Passing true keeps the configured text and only refreshes the drive-side copy
                // from the written object.
                UpdateModelFromMCObjects(_motionController, true, write.Object);
                ioResults.Add(write);
            }

            var activeInputFriendlyValue =
                reviewValues.FirstOrDefault(value => value.Name == ANALOG_INPUT_USED_FRIENDLY_TEXT);
            if (activeInputFriendlyValue != null && activeInputFriendlyValue.IsActive == true)
            {
                var write = _motionController.writeMCObjectToNetworkConfirmed(_analogInputUsedObject);
                UpdateModelFromMCObjects(_motionController, true, null, write.Object);
                ioResults.Add(write);
            }

            var offsetFriendlyValue =
                reviewValues.FirstOrDefault(value => value.Name == ANALOG_INPUT_OFFSET_FRIENDLY_TEXT);
            if (offsetFriendlyValue != null && offsetFriendlyValue.IsActive == true)
            {
                var write = _motionController.writeMCObjectToNetworkConfirmed(_analogInputOffsetObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, write.Object);
                ioResults.Add(write);
            }

            return ioResults;
        }

        /// <summary>
        ///     Updates the values of the related objects from the ones configured in the application
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_voltagePerRPMObject != null)
            {
                // The stored text is passed on as it is. Unlike the Hall settings, no converter is
                // applied before setting the object value.
                _motionController.setObjectValue(_voltagePerRPMObject,
                    _motionController.ConfigHelper.SensorsSettings.VoltagePerRpm);
            }

            if (_analogInputUsedObject != null)
            {
                _motionController.setObjectValue(_analogInputUsedObject,
                    _motionController.ConfigHelper.SensorsSettings.AnalogInputUsed);
            }

            if (_analogInputOffsetObject != null)
            {
                _motionController.setObjectValue(_analogInputOffsetObject,
                    _motionController.ConfigHelper.SensorsSettings.AnalogInputOffset);
            }
        }

        /// <summary>
        ///     Updates the values of the configured values from the ones related to the objects
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            // All three objects are passed with false, so configured and drive-side values are
            // both replaced. Null fields are skipped.
            UpdateModelFromMCObjects(_motionController, false, _voltagePerRPMObject, _analogInputUsedObject,
                _analogInputOffsetObject);
        }

        /// <summary>
        ///     Gets the text values with user readable text related to the configured values related to the category
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            var friendlyValues = new ObservableCollection<ReviewParameterInfo>();
            if (_voltagePerRPMObject != null)
            {
                // Only the voltage row carries a unit, mV, which matches the " mV" suffix in the
                // summary. The other rows use "-".
                friendlyValues.Add(new ReviewParameterInfo(VOLTAGE_PER_RPM_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.SensorsSettings.VoltagePerRpm,
                    _motionController.ConfigHelper.SensorsSettings.VoltagePerRpm,
                    "mV",
                    _motionController.ConfigHelperSync.SensorsSettings.VoltagePerRpm ==
                        _motionController.ConfigHelper.SensorsSettings.VoltagePerRpm));
            }

            if (_analogInputUsedObject != null)
            {
                friendlyValues.Add(new ReviewParameterInfo(ANALOG_INPUT_USED_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.SensorsSettings.AnalogInputUsed,
                    _motionController.ConfigHelper.SensorsSettings.AnalogInputUsed,
                    "-",
                    _motionController.ConfigHelperSync.SensorsSettings.AnalogInputUsed ==
                        _motionController.ConfigHelper.SensorsSettings.AnalogInputUsed));
            }

            if (_analogInputOffsetObject != null)
            {
                friendlyValues.Add(new ReviewParameterInfo(ANALOG_INPUT_OFFSET_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.SensorsSettings.AnalogInputOffset,
                    _motionController.ConfigHelper.SensorsSettings.AnalogInputOffset,
                    "-",
                    _motionController.ConfigHelperSync.SensorsSettings.AnalogInputOffset ==
                        _motionController.ConfigHelper.SensorsSettings.AnalogInputOffset));
            }

            return friendlyValues;
        }

        /// <summary>
        ///     Gets a text with user readable summary text related to the configured values related to the category
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            // The summary lists the voltage and the input used only. The zero speed offset appears
            // in the review rows but not here, and the last line has no trailing newline.
            var resume = ((Category) Category.AnalogTachometer).GetLocalizedDescription() + " resume:\n\n";
            if (_voltagePerRPMObject != null)
            {
                resume = resume + "Voltage per 1000 rpm = " +
                         _motionController.ConfigHelper.SensorsSettings.VoltagePerRpm + " mV\n";
            }

            if (_analogInputUsedObject != null)
            {
                resume = resume + "Analog input used = " +
                         _motionController.ConfigHelper.SensorsSettings.AnalogInputUsed;
            }

            return resume;
        }

        /// <summary>
        ///     Gets the motion parameters related to the category, since Tachometer does not affect the motion settings in the
        ///     Motion Controller, it returns a empty collection
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
