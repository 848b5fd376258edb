/*
 * Keeps the shunt settings (duty used and hysteresis, under index 0x2103) in step between the
 * device objects, the application model in ConfigHelper and the sync model in ConfigHelperSync. It
 * works like the brake helper: GetMCObjects finds the objects, reads and dictionary refreshes fill
 * both models, and confirmed writes refresh only the sync model. The review rows and summary then
 * show or compare the two values. Unlike the brake helper, it derives no extra flags or modes from
 * the values.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    public class ShuntCategoryHelper : BaseCategoryHelper
    {
        private const string SHUNT_AVAILABLE_FRIENDLY_TEXT = "Available";
        /// <summary>
        /// WriteParametersToDrive matches review row names against these texts, so each must equal
        /// the name used in GetFriendlyCategoryInfo.
        /// </summary>
        private const string SHUNT_DUTY_USED_FRIENDLY_TEXT = "Duty used";
        private const string SHUNT_HYSTERESIS_FRIENDLY_TEXT = "Hysteresis";

        private const string SHUNT_AVAILABLE_SUBINDEX = "0x01";
        private const string SHUNT_DUTY_USED_SUBINDEX = "0x02";
        private const string SHUNT_HYSTERESIS_SUBINDEX = "0x03";

        /// <summary>
        /// Set by GetMCObjects. A null field drops that parameter from reads, dictionary updates,
        /// review rows and the summary.
        /// </summary>
        private MCObject _dutyUsedShuntObject;
        private MCObject _hysteresisShuntObject;

        public ShuntCategoryHelper(MotionController motionController) : base(motionController)
        {

        }

        /// <summary>
        /// Duty used is decoded as a 16-bit unsigned number and hysteresis as an 8-bit unsigned
        /// number, both stored as numbers rather than strings. Value goes to the application model
        /// unless onlyUpdateDriveModel is set, and SyncValue always goes to the sync model.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject shuntDutyUsedObject = null, MCObject shuntHysteresisObject = null)
        {
            if (shuntDutyUsedObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ShuntSettings.DutyUsed = DataConverter.getNumericValueU16(shuntDutyUsedObject.Value);
                }
                motionController.ConfigHelperSync.ShuntSettings.DutyUsed = DataConverter.getNumericValueU16(shuntDutyUsedObject.SyncValue);
            }
            if (shuntHysteresisObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.ShuntSettings.Hysteresis = DataConverter.getNumericValueU8(shuntHysteresisObject.Value);
                }
                motionController.ConfigHelperSync.ShuntSettings.Hysteresis = DataConverter.getNumericValueU8(shuntHysteresisObject.SyncValue);
            }
        }

        /// <summary>
        /// Looks up both shunt objects. If either lookup throws, both fields are cleared before
        /// rethrowing.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                _dutyUsedShuntObject = _motionController.getObjectByIndex("0x2103", SHUNT_DUTY_USED_SUBINDEX);
                _hysteresisShuntObject = _motionController.getObjectByIndex("0x2103", SHUNT_HYSTERESIS_SUBINDEX);
            }
            catch
            {
                _dutyUsedShuntObject = null;
                _hysteresisShuntObject = null;
                throw;
            }

        }

        /// <summary>
        /// Returns true when duty used or hysteresis differs between the sync and application
        /// models. These are numeric comparisons, unlike the string comparisons in the brake
        /// helper.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.ShuntSettings.DutyUsed != _motionController.ConfigHelper.ShuntSettings.DutyUsed
                || _motionController.ConfigHelperSync.ShuntSettings.Hysteresis != _motionController.ConfigHelper.ShuntSettings.Hysteresis)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads each present object with confirmation and updates both models right away. Results
        /// are returned duty used first, then hysteresis.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> results = new ObservableCollection<MCObjectIOResult>();

            if (_dutyUsedShuntObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_dutyUsedShuntObject);
                UpdateModelFromMCObjects(_motionController, false, ioResult.Object, null);
                results.Add(ioResult);
            }
            if (_hysteresisShuntObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_hysteresisShuntObject);
                UpdateModelFromMCObjects(_motionController, false, null, ioResult.Object);
                results.Add(ioResult);
            }

            return results;
        }

        /// <summary>
        /// Writes only objects whose review row exists and is active, matched by friendly text.
        /// Each write sends the value UpdateDictionaryFromApplicationModel placed in the object,
        /// then refreshes only the sync model.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> results = new ObservableCollection<MCObjectIOResult>();

            var valueToWrite = reviewValues.FirstOrDefault(value => value.Name == SHUNT_DUTY_USED_FRIENDLY_TEXT);
            if (valueToWrite != null && valueToWrite.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_dutyUsedShuntObject);
                UpdateModelFromMCObjects(_motionController, true, ioResult.Object, null);
                results.Add(ioResult);
            }

            valueToWrite = reviewValues.FirstOrDefault(value => value.Name == SHUNT_HYSTERESIS_FRIENDLY_TEXT);
            if (valueToWrite != null && valueToWrite.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_hysteresisShuntObject);
                UpdateModelFromMCObjects(_motionController, true, null, ioResult.Object);
                results.Add(ioResult);
            }

            return results;
        }

        /// <summary>
        /// Converts the numeric application-model values to strings for setObjectValue.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_dutyUsedShuntObject != null)
            {
                _motionController.setObjectValue(_dutyUsedShuntObject, _motionController.ConfigHelper.ShuntSettings.DutyUsed.ToString());
            }
            if (_hysteresisShuntObject != null)
            {
                _motionController.setObjectValue(_hysteresisShuntObject, _motionController.ConfigHelper.ShuntSettings.Hysteresis.ToString());
            }
        }

        /// <summary>
        /// Refreshes both models from the dictionary objects. There are no derived flags to set
        /// afterwards.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, _dutyUsedShuntObject, _hysteresisShuntObject);
        }

        /// <summary>
        /// Builds review rows from name, sync value, application value, units and whether the two
        /// values match. Duty used is shown with no unit and hysteresis with a percent sign.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            var categoryInfo = new ObservableCollection<ReviewParameterInfo>();

            if (_dutyUsedShuntObject != null)
            {
                categoryInfo.Add(new ReviewParameterInfo(SHUNT_DUTY_USED_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.ShuntSettings.DutyUsed.ToString(),
                                                            _motionController.ConfigHelper.ShuntSettings.DutyUsed.ToString(),
                                                            "", _motionController.ConfigHelperSync.ShuntSettings.DutyUsed == _motionController.ConfigHelper.ShuntSettings.DutyUsed));
            }
            if (_hysteresisShuntObject != null)
            {
                categoryInfo.Add(new ReviewParameterInfo(SHUNT_HYSTERESIS_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.ShuntSettings.Hysteresis.ToString(),
                                                            _motionController.ConfigHelper.ShuntSettings.Hysteresis.ToString(),
                                                            "%", _motionController.ConfigHelperSync.ShuntSettings.Hysteresis == _motionController.ConfigHelper.ShuntSettings.Hysteresis));
            }
            return categoryInfo;
        }

        /// <summary>
        /// Plain-text summary from the application model; each value appears only if its object
        /// exists.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            string frieldlyCategoryResume = Category.Shunt.GetLocalizedDescription() + " resume:\n\n";
            if (_dutyUsedShuntObject != null)
            {
                frieldlyCategoryResume += "Duty used = " + _motionController.ConfigHelper.ShuntSettings.DutyUsed + "\n";
            }
            if (_hysteresisShuntObject != null)
            {
                frieldlyCategoryResume += "Hysteresis = " + _motionController.ConfigHelper.ShuntSettings.Hysteresis + "%";
            }
            return frieldlyCategoryResume;
        }

        /// <summary>
        /// The shunt category contributes no motion parameters, so an empty list is returned.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
