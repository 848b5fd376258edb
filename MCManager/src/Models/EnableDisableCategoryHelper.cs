/*
 * Keeps two drive settings, the GPDI1 enable signal and the automatic enable after Power On, in
 * step between dictionary objects and two models: ConfigHelper holds the user's values and
 * ConfigHelperSync the values last confirmed on the drive. GetMCObjects looks up both objects
 * first, and most later steps skip an object that is still null. Reads copy each object's Value
 * into the user model and SyncValue into the sync model, while writes refresh only the sync model.
 * Review rows compare the two models, and a row's friendly text decides whether the matching
 * object is written.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{
    public class EnableDisableCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// These texts are both the review row names and the keys WriteParametersToDrive searches
        /// for, so changing one changes which rows trigger a write.
        /// </summary>
        const string MOTOR_ENABLE_GPDI1_FRIENDLY_TEXT = "Use GPDI1 as enable signal";
        const string MOTOR_ENABLE_AUTOMATIC_FRIENDLY_TEXT = "Enable automatic after Power On";

        /// <summary>
        /// Null until GetMCObjects succeeds, and set back to null if either lookup throws.
        /// </summary>
        MCObject _enableDisableObject;
        MCObject _localRemoteObject;
        
        public EnableDisableCategoryHelper(MotionController motionController) : base (motionController)
        { }

        /// <summary>
        /// This function updates the given model passed with the value stored in the given list of communication objects.
        /// </summary>
        static void UpdateModelFromMCObjects(MotionController motionController,  bool onlyUpdateDriveModel, MCObject enableDisableObject = null, MCObject localRemoteObject = null)
        {
            // Each object is handled only when non-null, so callers pass null for the setting they
            // did not touch and that model field stays as it was.
            if (enableDisableObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.EnableDisableSettings.MotorEnableGPDI1 = SettingsEnableDisable.GetMotorEnableGPDI1FromValue(enableDisableObject.Value);
                }
                // The sync model is refreshed from SyncValue whatever the flag says, so a
                // confirmed write still records the drive's new state.
                motionController.ConfigHelperSync.EnableDisableSettings.MotorEnableGPDI1 = SettingsEnableDisable.GetMotorEnableGPDI1FromValue(enableDisableObject.SyncValue);
            }

            if (localRemoteObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.EnableDisableSettings.MotorEnableAutomatic = SettingsSources.GetMotorEnableAutomaticFromValue(localRemoteObject.Value);
                }
                motionController.ConfigHelperSync.EnableDisableSettings.MotorEnableAutomatic = SettingsSources.GetMotorEnableAutomaticFromValue(localRemoteObject.SyncValue);
            }
        }

        protected override void GetMCObjects()
        {
            // Gets the communication dictionary object
            try
            {
                _enableDisableObject = _motionController.getObjectByIndex("0x2A07", "0x01");
                _localRemoteObject = _motionController.getObjectByIndex("0x2431", "0x00");        // Enable automatic after Power On
            }
            catch
            {
                // Both fields are cleared even when the first lookup succeeded, so a half-found
                // pair never remains before the exception is rethrown.
                _enableDisableObject = null;
                _localRemoteObject = null;
                throw;
            }
        }

        protected override bool AreNotSynchedValues()
        {
            // Returns true as soon as either setting differs between the drive model and the user
            // model.
            if (_motionController.ConfigHelperSync.EnableDisableSettings.MotorEnableGPDI1 != _motionController.ConfigHelper.EnableDisableSettings.MotorEnableGPDI1 ||
                _motionController.ConfigHelperSync.EnableDisableSettings.MotorEnableAutomatic != _motionController.ConfigHelper.EnableDisableSettings.MotorEnableAutomatic)
            {
                return true;
            }

            return false;
        }

        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> results = new ObservableCollection<MCObjectIOResult>();

            if (_enableDisableObject != null)
            {
                // Each object is read on its own, and the other argument is null so that setting
                // is left unchanged; flag false updates both models from the read result.
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_enableDisableObject);
                UpdateModelFromMCObjects(_motionController, false, readResult.Object, null);

                results.Add(readResult);
            }

            if (_localRemoteObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_localRemoteObject);
                UpdateModelFromMCObjects(_motionController, false, null, readResult.Object);

                results.Add(readResult);
            }

            return results;
        }

        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> results = new ObservableCollection<MCObjectIOResult>();
            // FirstOrDefault takes only the first row with this name; with no such row, or an
            // inactive one, nothing is written.
            var reviewMotorEnableGPDI1 = reviewValues.FirstOrDefault(value => value.Name == MOTOR_ENABLE_GPDI1_FRIENDLY_TEXT);
            if (reviewMotorEnableGPDI1 != null && reviewMotorEnableGPDI1.IsActive == true) 
            {
                // Sends whatever value the object currently holds;
                // UpdateDictionaryFromApplicationModel is what fills it from the user model.
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_enableDisableObject);
                // Flag true refreshes only the sync model, so the user's edited value is kept as
                // entered.
                UpdateModelFromMCObjects(_motionController, true, writeResult.Object);

                results.Add(writeResult);
            }

            var reviewMotorEnableAutomatic = reviewValues.FirstOrDefault(value => value.Name == MOTOR_ENABLE_AUTOMATIC_FRIENDLY_TEXT);
            if (reviewMotorEnableAutomatic != null && reviewMotorEnableAutomatic.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_localRemoteObject);
                UpdateModelFromMCObjects(_motionController, true, null, writeResult.Object);

                results.Add(writeResult);
            }

            return results;
        }

        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_enableDisableObject != null)
            {
                // The FromUser conversion turns the model setting into a raw object value, the
                // reverse of the FromValue conversion used on reads.
                _motionController.setObjectValue(_enableDisableObject, SettingsEnableDisable.GetMotorEnableGPDI1FromUser(_motionController.ConfigHelper.EnableDisableSettings.MotorEnableGPDI1));
            }

            if (_localRemoteObject != null)
            {
                _motionController.setObjectValue(_localRemoteObject, SettingsSources.GetMotorEnableAutomaticFromUser(_motionController.ConfigHelper.EnableDisableSettings.MotorEnableAutomatic));
            }
        }

        protected override void UpdateModelsFromDictionary()
        {
            // Reloads both models from the objects' current values, Value into the user model and
            // SyncValue into the sync model.
            UpdateModelFromMCObjects(_motionController, false, _enableDisableObject, _localRemoteObject);
        }
        
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> reviewInfo = new ObservableCollection<ReviewParameterInfo>();
            // The GPDI1 row is left out when GPIO mapping parameters are available, and with no
            // row WriteParametersToDrive never writes this object.
            if (_enableDisableObject != null && !_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                // The row carries the name, the drive value, the user value, a "-" placeholder and
                // whether the two values match.
                reviewInfo.Add(new ReviewParameterInfo(MOTOR_ENABLE_GPDI1_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.EnableDisableSettings.MotorEnableGPDI1.ToString(),
                    _motionController.ConfigHelper.EnableDisableSettings.MotorEnableGPDI1.ToString(),
                    "-",
                    _motionController.ConfigHelperSync.EnableDisableSettings.MotorEnableGPDI1 == _motionController.ConfigHelper.EnableDisableSettings.MotorEnableGPDI1));
            }

            if (_localRemoteObject != null)
            {
                reviewInfo.Add(new ReviewParameterInfo(MOTOR_ENABLE_AUTOMATIC_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.EnableDisableSettings.MotorEnableAutomatic.ToString(),
                    _motionController.ConfigHelper.EnableDisableSettings.MotorEnableAutomatic.ToString(),
                    "-",
                    _motionController.ConfigHelperSync.EnableDisableSettings.MotorEnableAutomatic == _motionController.ConfigHelper.EnableDisableSettings.MotorEnableAutomatic));
            }

            return reviewInfo; 
        }

        protected override string GetResumeCategoryInfo()
        {
            // Only the automatic-enable setting is listed, taken from the user model; with no
            // local/remote object only the heading is returned.
            string resume = "Enable-Disable resume:\n\n";

            if (_localRemoteObject != null)
            {
                resume += "Enable automatic after Power On = " + _motionController.ConfigHelper.EnableDisableSettings.MotorEnableAutomatic.ToString();
            }

            return resume;
        }

        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            // It doesn't have motion parameters.
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
