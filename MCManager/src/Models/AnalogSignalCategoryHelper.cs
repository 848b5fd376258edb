/*
 * Keeps one analog signal setting, the object at index 0x23D0 sub-index 0x01, in step between the
 * drive and two string models: ConfigHelper holds the edited value and ConfigHelperSync holds the
 * value taken from the object's SyncValue. GetMCObjects resolves the object, and until it does, or
 * after a failed lookup, the field is null and the read, dictionary, review and resume steps skip
 * it. Reads update both models, writes update only the drive-side copy, and a write goes ahead
 * only when the review entry built here is found by its label.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MCManager.ViewModels.ViewHelpers;
using MCLIB_NET;
using Unity;
using static MCManager.Models.DataConverter;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace MCManager.Models
{
    /// <summary>
    /// Category 4 - Analogue Signal
    /// </summary>
    public class AnalogSignalCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// Public label used both as the review entry's Name and as the lookup key in
        /// WriteParametersToDrive; the resume text repeats the same words as its own literal.
        /// </summary>
        public const string ANALOG_INPUT_USED_FRIENDLY_TEXT = "Analog input used";

        #region Objects

        private MCObject _analogInputFeedbackObject;

        #endregion

        public AnalogSignalCategoryHelper(MotionController motionController) : base(motionController)
        {
        }

        /// <summary>
        /// Stores the object's Value, passed through getNumericValueU8 and turned into a string, in
        /// ConfigHelper unless onlyUpdateDriveModel is true. It always stores the SyncValue,
        /// converted the same way, in ConfigHelperSync, and a null object changes nothing.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject analogInputFeedbackObject = null)
        {
            if (analogInputFeedbackObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.ASignalInputUsed = getNumericValueU8(analogInputFeedbackObject.Value).ToString();
                }
                motionController.ConfigHelperSync.SensorsSettings.ASignalInputUsed = getNumericValueU8(analogInputFeedbackObject.SyncValue).ToString();
            }
        }

        /// <summary>
        /// If the lookup throws, the field is cleared to null and the original exception is
        /// rethrown.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                this._analogInputFeedbackObject = this._motionController.getObjectByIndex("0x23D0", "0x01");
            }
            catch
            {
                this._analogInputFeedbackObject = null;
                throw;
            }
        }

        /// <summary>
        /// True when the application and drive-side strings differ by ordinal comparison.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.SensorsSettings.ASignalInputUsed != _motionController.ConfigHelper.SensorsSettings.ASignalInputUsed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A confirmed read refreshes both models, so it replaces an unsaved edit; the list is
        /// empty when the object did not resolve.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> resultsOperationList = new ObservableCollection<MCObjectIOResult>();

            if (_analogInputFeedbackObject != null)
            {
                MCObjectIOResult aSignalInputUsed = _motionController.readMCObjectFromNetworkConfirmed(_analogInputFeedbackObject);
                UpdateModelFromMCObjects(_motionController, false, aSignalInputUsed.Object);

                resultsOperationList.Add(aSignalInputUsed);
            }

            return resultsOperationList;
        }

        /// <summary>
        /// Sends the object only when a review entry named ANALOG_INPUT_USED_FRIENDLY_TEXT exists
        /// and is active, then refreshes only ConfigHelperSync so the edited value in ConfigHelper
        /// stays.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> resultsOperationList = new ObservableCollection<MCObjectIOResult>();

            ReviewParameterInfo aSignalInputUsedParameter = reviewValues.FirstOrDefault(value => value.Name == ANALOG_INPUT_USED_FRIENDLY_TEXT);
            if (aSignalInputUsedParameter != null && aSignalInputUsedParameter.IsActive == true)
            {
                MCObjectIOResult aSignalInputUsed = _motionController.writeMCObjectToNetworkConfirmed(_analogInputFeedbackObject);
                UpdateModelFromMCObjects(_motionController, true, aSignalInputUsed.Object);

                resultsOperationList.Add(aSignalInputUsed);
            }

            return resultsOperationList;
        }

        /// <summary>
        /// Copies the application-model string into the object, which the write path later passes
        /// to writeMCObjectToNetworkConfirmed.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_analogInputFeedbackObject != null)
            {
                _motionController.setObjectValue(_analogInputFeedbackObject, _motionController.ConfigHelper.SensorsSettings.ASignalInputUsed);
            }
        }

        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, this._analogInputFeedbackObject);
        }

        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> reviewValues = new ObservableCollection<ReviewParameterInfo>();

            if (_analogInputFeedbackObject != null)
            {
                // The entry holds the drive-side value, then the application value, a "-" string
                // and whether the two strings match.
                reviewValues.Add(new ReviewParameterInfo(ANALOG_INPUT_USED_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.ASignalInputUsed, _motionController.ConfigHelper.SensorsSettings.ASignalInputUsed, "-", _motionController.ConfigHelperSync.SensorsSettings.ASignalInputUsed == _motionController.ConfigHelper.SensorsSettings.ASignalInputUsed));
            }

            return reviewValues;
        }

        protected override string GetResumeCategoryInfo()
        {
            // No trailing newline follows the value, so with value 1 the text ends with "Analog
            // input used = 1".
            string categoryInfo_AnalogSignal = Category.AnalogSignal.GetLocalizedDescription() + " resume:\n\n";

            if (_analogInputFeedbackObject != null)
            {
                categoryInfo_AnalogSignal += "Analog input used = " + _motionController.ConfigHelper.SensorsSettings.ASignalInputUsed;
            }

            return categoryInfo_AnalogSignal;
        }

        /// <summary>
        /// No motion parameters belong to this category, so this always returns a new empty
        /// collection.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
