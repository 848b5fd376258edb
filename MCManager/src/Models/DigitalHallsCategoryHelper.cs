using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    ///     Provides operations and objects needed to update the configured parameters related to the Digital Halls. Also
    ///     inherits operations from BaseCategoryHelper.
    /// </summary>
    public class DigitalHallsCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        ///     Constant that has a text that will be shown to the user in the Review step of the Configuration
        /// </summary>
        private const string POLARITY_FRIENDLY_TEXT = "Polarity";

        /// <summary>
        ///     Constant that has a text that will be shown to the user in the Review step of the Configuration
        /// </summary>
        private const string HALLS_STEP_OFFSET_FRIENDLY_TEXT = "Halls step offset";

        /// <summary>
        ///     Objects that represent the parameters in the Motion Controller dictionary
        /// </summary>
        private MCObject _digitalHallsPolarityObject;

        private MCObject _digitalHallsStepOffsetObject;

        /// <summary>
        ///     Constructor that calls the base constructor
        /// </summary>
        /// <param name="motionController">An object that represents a Motion Controller</param>
        public DigitalHallsCategoryHelper(MotionController motionController) : base(motionController)
        {
        }

        /// <summary>
        ///     Updates the configured values from the values read from the drive
        /// </summary>
        /// <param name="motionController">An object that represents a Motion Controller</param>
        /// <param name="onlyUpdateDriveModel">Indicates whether the values to be updated are configured or from the drive</param>
        /// <param name="digitalHallsPolarityObject">An object that represents a Motion Controller dictionary object</param>
        /// <param name="digitalHallsStepOffsetObject">An object that represents a Motion Controller dictionary object</param>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel,
            MCObject digitalHallsPolarityObject = null, MCObject digitalHallsStepOffsetObject = null)
        {
            // Arguments left null are skipped, so a caller can refresh just the one object it has
            // read or written.
            if (digitalHallsPolarityObject != null)
            {
                // After a write the configured polarity is kept as the user set it. Only the
                // drive-side copy below is refreshed.
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.Polarity =
                        SettingsSensors.GetDigitalHallsPolarityFromValue(
                            DataConverter.getNumericValueU8(digitalHallsPolarityObject.Value));
                }

                // The drive-side model always comes from SyncValue and the configured model from
                // Value, so the two can differ for the same object.
                motionController.ConfigHelperSync.SensorsSettings.Polarity =
                    SettingsSensors.GetDigitalHallsPolarityFromValue(
                        DataConverter.getNumericValueU8(digitalHallsPolarityObject.SyncValue));
            }

            if (digitalHallsStepOffsetObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.HallsStepOffset =
                        SettingsSensors.GetDigitalHallsOffsetFromValue(
                            DataConverter.getNumericValueU8(digitalHallsStepOffsetObject.Value));
                }

                motionController.ConfigHelperSync.SensorsSettings.HallsStepOffset =
                    SettingsSensors.GetDigitalHallsOffsetFromValue(
                        DataConverter.getNumericValueU8(digitalHallsStepOffsetObject.SyncValue));
            }
        }

        /// <summary>
        ///     Gets the related objects from the MC
        /// </summary>
        protected override void GetMCObjects()
        {
            // Both objects are looked up together. If either lookup throws, both fields are reset,
            // so the category ends with both objects or neither.
            try
            {
                _digitalHallsPolarityObject = _motionController.getObjectByIndex("0x2321", "0x01");
                _digitalHallsStepOffsetObject = _motionController.getObjectByIndex("0x2321", "0x03");
            }
            catch
            {
                _digitalHallsPolarityObject = null;
                _digitalHallsStepOffsetObject = null;

                // A bare throw hands the original exception and stack trace to the caller.
                throw;
            }
        }

        /// <summary>
        ///     Informs if there are no synched values between the configured and read from the drive values
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            // A difference in either setting is enough to report the category as out of sync.
            if (_motionController.ConfigHelperSync.SensorsSettings.Polarity !=
                _motionController.ConfigHelper.SensorsSettings.Polarity ||
                _motionController.ConfigHelperSync.SensorsSettings.HallsStepOffset !=
                    _motionController.ConfigHelper.SensorsSettings.HallsStepOffset)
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
            // Results follow the order polarity, then step offset. An object that was not found
            // adds nothing, so the collection may be empty.
            var ioResults = new ObservableCollection<MCObjectIOResult>();

            if (_digitalHallsPolarityObject != null)
            {
                var read = _motionController.readMCObjectFromNetworkConfirmed(_digitalHallsPolarityObject);
                // The read object goes in the polarity slot. Passing false updates both the
                // configured and the drive-side value from it.
                UpdateModelFromMCObjects(_motionController, false, read.Object);
                ioResults.Add(read);
            }

            if (_digitalHallsStepOffsetObject != null)
            {
                var read = _motionController.readMCObjectFromNetworkConfirmed(_digitalHallsStepOffsetObject);
                // The null fills the polarity slot so the read object reaches the step offset
                // parameter.
                UpdateModelFromMCObjects(_motionController, false, null, read.Object);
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
            // Review rows are matched by the same name that GetFriendlyCategoryInfo gives them. A
            // missing row yields null and skips the write, and so does a row not marked active.
            var polarityFriendlyValue = reviewValues.FirstOrDefault(value => value.Name == POLARITY_FRIENDLY_TEXT);
            if (polarityFriendlyValue != null && polarityFriendlyValue.IsActive == true)
            {
                var write = _motionController.writeMCObjectToNetworkConfirmed(_digitalHallsPolarityObject);
                // Passing true keeps the configured polarity and only updates the drive-side copy
                // from the written object.
                UpdateModelFromMCObjects(_motionController, true, write.Object);
                ioResults.Add(write);
            }

            var stepOffsetFriendlyValue =
                reviewValues.FirstOrDefault(value => value.Name == HALLS_STEP_OFFSET_FRIENDLY_TEXT);
            if (stepOffsetFriendlyValue != null && stepOffsetFriendlyValue.IsActive == true)
            {
                var write = _motionController.writeMCObjectToNetworkConfirmed(_digitalHallsStepOffsetObject);
                // As above, the null moves the written object into the step offset slot.
                UpdateModelFromMCObjects(_motionController, true, null, write.Object);
                ioResults.Add(write);
            }

            return ioResults;
        }

        /// <summary>
        ///     Updates the values of the related objects from the ones configured in the application
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_digitalHallsPolarityObject != null)
            {
                // The enum settings are converted back to raw dictionary values, the reverse of
                // the conversion in UpdateModelFromMCObjects.
                _motionController.setObjectValue(_digitalHallsPolarityObject,
                    SettingsSensors.GetValueFromDigitalHallsPolarity(_motionController.ConfigHelper.SensorsSettings
                        .Polarity));
            }

            if (_digitalHallsStepOffsetObject != null)
            {
                _motionController.setObjectValue(_digitalHallsStepOffsetObject,
                    SettingsSensors.GetValueFromDigitalHallsOffset(
                        _motionController.ConfigHelper.SensorsSettings.HallsStepOffset));
            }
        }

        /// <summary>
        ///     Updates the values of the configured values from the ones related to the objects
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            // Both objects are passed at once with false, so configured and drive-side values are
            // both replaced. Null fields are skipped.
            UpdateModelFromMCObjects(_motionController, false, _digitalHallsPolarityObject,
                _digitalHallsStepOffsetObject);
        }

        /// <summary>
        ///     Gets the text values with user readable text related to the configured values related to the category
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            var friendlyValues = new ObservableCollection<ReviewParameterInfo>();
            if (_digitalHallsPolarityObject != null)
            {
                // Each row holds the drive value, the configured value, a "-" unit placeholder and
                // whether the two values match.
                friendlyValues.Add(new ReviewParameterInfo(POLARITY_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.SensorsSettings.Polarity,
                    _motionController.ConfigHelper.SensorsSettings.Polarity,
                    "-",
                    _motionController.ConfigHelperSync.SensorsSettings.Polarity ==
                        _motionController.ConfigHelper.SensorsSettings.Polarity));
            }

            if (_digitalHallsStepOffsetObject != null)
            {
                friendlyValues.Add(new ReviewParameterInfo(HALLS_STEP_OFFSET_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.SensorsSettings.HallsStepOffset,
                    _motionController.ConfigHelper.SensorsSettings.HallsStepOffset,
                    "-",
                    _motionController.ConfigHelperSync.SensorsSettings.HallsStepOffset ==
                        _motionController.ConfigHelper.SensorsSettings.HallsStepOffset));
            }

            return friendlyValues;
        }

        /// <summary>
        ///     Gets a text with user readable summary text related to the configured values related to the category
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            // The step offset line has no trailing newline, so with both objects found the text
            // ends with "Polarity = ...\nHalls step offset = ...".
            var resume = ((Category) Category.DigitalHalls).GetLocalizedDescription() + " resume:\n\n";
            if (_digitalHallsPolarityObject != null)
            {
                resume = resume + "Polarity = " + _motionController.ConfigHelper.SensorsSettings.Polarity + "\n";
            }

            if (_digitalHallsStepOffsetObject != null)
            {
                resume = resume + "Halls step offset = " +
                         _motionController.ConfigHelper.SensorsSettings.HallsStepOffset;
            }

            return resume;
        }

        /// <summary>
        ///     Gets the motion parameters related to the category, since Digital Halls PVT and SineCommutation does not affect the
        ///     motion settings in the Motion Controller, it returns a empty collection
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
