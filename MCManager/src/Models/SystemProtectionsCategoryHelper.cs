/*
 * Keeps five drive protection limits (maximum current, under- and over-voltage, under- and
 * over-temperature) in step between the drive's object dictionary and two copies of the settings
 * model: ConfigHelper, the values the user edits, and ConfigHelperSync, the values last known to
 * be on the drive. GetMCObjects must run first, because every other method checks the cached
 * object fields and skips any that are null. Reads update both models, while writes refresh only
 * the synced model, so the user's edits stay as they are. The review list and the summary text are
 * built from the two models, and AreNotSynchedValues reports whether the two models differ for any
 * of the five limits.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace MCManager.Models
{
    public class SystemProtectionsCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// These texts are display labels and also the keys that WriteParametersToDrive uses to
        /// find review entries, since GetFriendlyCategoryInfo builds those entries with the same
        /// constants; changing a text only keeps the match if both sides still use the constant.
        /// </summary>
        public const string MAX_SYSTEM_CURRENT_FRIENDLY_TEXT = "Maximum system current";
        public const string OVER_VOLTAGE_FRIENDLY_TEXT = "Over voltage warning level";
        public const string UNDER_VOLTAGE_FRIENDLY_TEXT = "Under voltage warning level";
        public const string OVER_TEMPERATURE_FRIENDLY_TEXT = "Over temperature fault level";
        public const string UNDER_TEMPERATURE_FRIENDLY_TEXT = "Under temperature fault level";

        /// <summary>
        /// Cached dictionary objects set by GetMCObjects; all five are null after a failed lookup,
        /// and each method then skips every null entry.
        /// </summary>
        private MCObject _maxCurrentObject;
        private MCObject _minSWVoltageObject;
        private MCObject _maxSWVoltageObject;
        private MCObject _minSWTemperatureObject;
        private MCObject _maxSWTemperatureObject;

        public SystemProtectionsCategoryHelper(MotionController motionController) : base(motionController)
        {
        }

        /// <summary>
        /// Converts raw object values into the model. The synced model always takes SyncValue, and
        /// the application model takes Value only when onlyUpdateDriveModel is false. Each optional
        /// argument is handled on its own, so callers can pass just one object (as the per-object
        /// read and write loops do) or all five at once.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject maxCurrentObject = null, MCObject minSWVoltageObject = null,
            MCObject maxSWVoltageObject = null, MCObject minSWTemperatureObject = null, MCObject maxSWTemperatureObject = null)
        {
            if (maxCurrentObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Maximum current is decoded as an unsigned 16-bit number and then scaled by
                    // the motor's rated current, so the model holds the user value shown in mA.
                    // Both models are scaled with the rated current from ConfigHelper, even when
                    // the synced model is updated.
                    motionController.ConfigHelper.SystemProtectionSettings.MaxCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(maxCurrentObject.Value));
                }
                motionController.ConfigHelperSync.SystemProtectionSettings.MaxCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(maxCurrentObject.SyncValue));
            }
            if (minSWVoltageObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Voltage limits are stored as raw unsigned 32-bit drive values; they are
                    // converted for display only later, through GetVoltageUserValue.
                    motionController.ConfigHelper.SystemProtectionSettings.MinimumSWVoltage = DataConverter.getNumericValueU32(minSWVoltageObject.Value);
                }
                motionController.ConfigHelperSync.SystemProtectionSettings.MinimumSWVoltage = DataConverter.getNumericValueU32(minSWVoltageObject.SyncValue);
            }
            if (maxSWVoltageObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SystemProtectionSettings.MaximumSWVoltage = DataConverter.getNumericValueU32(maxSWVoltageObject.Value);
                }
                motionController.ConfigHelperSync.SystemProtectionSettings.MaximumSWVoltage = DataConverter.getNumericValueU32(maxSWVoltageObject.SyncValue);
            }
            if (minSWTemperatureObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Temperature limits use the signed 32-bit decoder, so values below zero
                    // survive. As with voltage, the model keeps the drive value and converts it
                    // only for display.
                    motionController.ConfigHelper.SystemProtectionSettings.MinimumSWTemperature = DataConverter.getNumericValue32(minSWTemperatureObject.Value);
                }
                motionController.ConfigHelperSync.SystemProtectionSettings.MinimumSWTemperature = DataConverter.getNumericValue32(minSWTemperatureObject.SyncValue);
            }
            if (maxSWTemperatureObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SystemProtectionSettings.MaximumSWTemperature = DataConverter.getNumericValue32(maxSWTemperatureObject.Value);
                }
                motionController.ConfigHelperSync.SystemProtectionSettings.MaximumSWTemperature = DataConverter.getNumericValue32(maxSWTemperatureObject.SyncValue);
            }

        }

        /// <summary>
        /// Each lookup takes an index and subindex pair as hex strings.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                _maxCurrentObject = _motionController.getObjectByIndex("0x6073", "0x00");
                _minSWVoltageObject = _motionController.getObjectByIndex("0x2101", "0x03");
                _maxSWVoltageObject = _motionController.getObjectByIndex("0x2101", "0x02");
                _minSWTemperatureObject = _motionController.getObjectByIndex("0x20C2", "0x03");
                _maxSWTemperatureObject = _motionController.getObjectByIndex("0x20C2", "0x02");
            }
            catch
            {
                // If any lookup throws, all five fields are cleared, even those that resolved
                // before the failure, so the category is treated as having no objects rather than
                // a partial set. The exception is then rethrown to the caller.
                _maxCurrentObject = null;
                _minSWVoltageObject = null;
                _maxSWVoltageObject = null;
                _minSWTemperatureObject = null;
                _maxSWTemperatureObject = null;
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as any of the five limits differs between the application model and
        /// the synced model. The comparison runs on model values, not on raw dictionary values, so
        /// the current is compared in its scaled user units.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.SystemProtectionSettings.MaxCurrent != _motionController.ConfigHelper.SystemProtectionSettings.MaxCurrent ||
                _motionController.ConfigHelperSync.SystemProtectionSettings.MaximumSWVoltage != _motionController.ConfigHelper.SystemProtectionSettings.MaximumSWVoltage ||
                _motionController.ConfigHelperSync.SystemProtectionSettings.MinimumSWVoltage != _motionController.ConfigHelper.SystemProtectionSettings.MinimumSWVoltage ||
                _motionController.ConfigHelperSync.SystemProtectionSettings.MaximumSWTemperature != _motionController.ConfigHelper.SystemProtectionSettings.MaximumSWTemperature ||
                _motionController.ConfigHelperSync.SystemProtectionSettings.MinimumSWTemperature != _motionController.ConfigHelper.SystemProtectionSettings.MinimumSWTemperature)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads each present object from the drive with a confirmed read, in this order: current,
        /// minimum voltage, maximum voltage, minimum temperature, maximum temperature. Each result
        /// is collected whether or not it succeeded, so the caller can inspect it.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> _readObjectsResult = new ObservableCollection<MCObjectIOResult>();

            if (_maxCurrentObject != null)
            {
                var readObject = _motionController.readMCObjectFromNetworkConfirmed(_maxCurrentObject);
                // The object returned by the read, not the cached field, is decoded into both
                // models. This overwrites any unsaved user edit for that limit with the drive's
                // value.
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: false, maxCurrentObject: readObject.Object);
                _readObjectsResult.Add(readObject);
            }
            if (_minSWVoltageObject != null)
            {
                var readObject = _motionController.readMCObjectFromNetworkConfirmed(_minSWVoltageObject);
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: false, minSWVoltageObject: readObject.Object);
                _readObjectsResult.Add(readObject);
            }
            if (_maxSWVoltageObject != null)
            {
                var readObject = _motionController.readMCObjectFromNetworkConfirmed(_maxSWVoltageObject);
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: false, maxSWVoltageObject: readObject.Object);
                _readObjectsResult.Add(readObject);
            }
            if (_minSWTemperatureObject != null)
            {
                var readObject = _motionController.readMCObjectFromNetworkConfirmed(_minSWTemperatureObject);
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: false, minSWTemperatureObject: readObject.Object);
                _readObjectsResult.Add(readObject);
            }
            if (_maxSWTemperatureObject != null)
            {
                var readObject = _motionController.readMCObjectFromNetworkConfirmed(_maxSWTemperatureObject);
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: false, maxSWTemperatureObject: readObject.Object);
                _readObjectsResult.Add(readObject);
            }

            return _readObjectsResult;
        }

        /// <summary>
        /// Writes only the limits whose review entry is marked active. Entries are matched by their
        /// exact display name, and the first match wins if a name appears twice. A limit with no
        /// matching entry is not written.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> _writeObjectHelperResult = new ObservableCollection<MCObjectIOResult>();

            ReviewParameterInfo _maxCurrentReview = reviewValues.FirstOrDefault(value => value.Name == MAX_SYSTEM_CURRENT_FRIENDLY_TEXT);

            if (_maxCurrentReview != null && _maxCurrentReview.IsActive == true)
            {
                // The cached object already holds the value to send;
                // UpdateDictionaryFromApplicationModel puts it there from the application model.
                var writtenObject = _motionController.writeMCObjectToNetworkConfirmed(_maxCurrentObject);
                // Only the synced model is refreshed here. After a successful write it should then
                // match the application model, and AreNotSynchedValues turns false for that limit.
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: true, maxCurrentObject: writtenObject.Object);
                _writeObjectHelperResult.Add(writtenObject);
            }
            ReviewParameterInfo _minVoltageReview = reviewValues.FirstOrDefault(value => value.Name == UNDER_VOLTAGE_FRIENDLY_TEXT);
            if (_minVoltageReview != null && _minVoltageReview.IsActive == true)
            {
                var writtenObject = _motionController.writeMCObjectToNetworkConfirmed(_minSWVoltageObject);
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: true, minSWVoltageObject: writtenObject.Object);
                _writeObjectHelperResult.Add(writtenObject);

            }
            ReviewParameterInfo _maxVoltageReview = reviewValues.FirstOrDefault(value => value.Name == OVER_VOLTAGE_FRIENDLY_TEXT);
            if (_maxVoltageReview != null && _maxVoltageReview.IsActive == true)
            {
                var writtenObject = _motionController.writeMCObjectToNetworkConfirmed(_maxSWVoltageObject);
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: true, maxSWVoltageObject: writtenObject.Object);
                _writeObjectHelperResult.Add(writtenObject);

            }
            ReviewParameterInfo _minTemperatureReview = reviewValues.FirstOrDefault(value => value.Name == UNDER_TEMPERATURE_FRIENDLY_TEXT);
            if (_minTemperatureReview != null && _minTemperatureReview.IsActive == true)
            {
                var writtenObject = _motionController.writeMCObjectToNetworkConfirmed(_minSWTemperatureObject);
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: true, minSWTemperatureObject: writtenObject.Object);
                _writeObjectHelperResult.Add(writtenObject);

            }
            ReviewParameterInfo _maxTemperatureReview = reviewValues.FirstOrDefault(value => value.Name == OVER_TEMPERATURE_FRIENDLY_TEXT);
            if (_maxTemperatureReview != null && _maxTemperatureReview.IsActive == true)
            {
                var writtenObject = _motionController.writeMCObjectToNetworkConfirmed(_maxSWTemperatureObject);
                UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: true, maxSWTemperatureObject: writtenObject.Object);
                _writeObjectHelperResult.Add(writtenObject);

            }

            return _writeObjectHelperResult;
        }

        /// <summary>
        /// Copies the application model into the dictionary objects as strings so that a later
        /// write sends the user's values.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_maxCurrentObject != null)
            {
                // The current goes through GetCurrentDriveValue with the motor rated current,
                // which is the reverse of the scaling applied when reading. The voltage and
                // temperature values are already in drive units and are passed through unchanged.
                _motionController.setObjectValue(_maxCurrentObject, SettingsSystemProtections.GetCurrentDriveValue(_motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, _motionController.ConfigHelper.SystemProtectionSettings.MaxCurrent).ToString());
            }
            if (_minSWVoltageObject != null)
            {
                _motionController.setObjectValue(_minSWVoltageObject, _motionController.ConfigHelper.SystemProtectionSettings.MinimumSWVoltage.ToString());
            }
            if (_maxSWVoltageObject != null)
            {
                _motionController.setObjectValue(_maxSWVoltageObject, _motionController.ConfigHelper.SystemProtectionSettings.MaximumSWVoltage.ToString());
            }
            if (_minSWTemperatureObject != null)
            {
                _motionController.setObjectValue(_minSWTemperatureObject, _motionController.ConfigHelper.SystemProtectionSettings.MinimumSWTemperature.ToString());
            }
            if (_maxSWTemperatureObject != null)
            {
                _motionController.setObjectValue(_maxSWTemperatureObject, _motionController.ConfigHelper.SystemProtectionSettings.MaximumSWTemperature.ToString());
            }
        }

        /// <summary>
        /// Refreshes both models from the values already held in the dictionary objects, with no
        /// drive access. Null fields are skipped inside UpdateModelFromMCObjects.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, onlyUpdateDriveModel: false, _maxCurrentObject, _minSWVoltageObject, _maxSWVoltageObject, _minSWTemperatureObject, _maxSWTemperatureObject);
        }

        /// <summary>
        /// Builds one review row per present limit from four values: the drive-side (synced) value,
        /// the user-side (application) value, a unit, and a flag that is true when the two match.
        /// Rows appear in the order current, under voltage, over voltage, under temperature, over
        /// temperature.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> _reviewParameterInfo = new ObservableCollection<ReviewParameterInfo>();
            if (_maxCurrentObject != null)
            {
                // The current is shown without conversion because the model already holds it in
                // mA.
                _reviewParameterInfo.Add(new ReviewParameterInfo(MAX_SYSTEM_CURRENT_FRIENDLY_TEXT,
                                                                 _motionController.ConfigHelperSync.SystemProtectionSettings.MaxCurrent.ToString(),
                                                                 _motionController.ConfigHelper.SystemProtectionSettings.MaxCurrent.ToString(), 
                                                                 "mA",
                                                                 _motionController.ConfigHelperSync.SystemProtectionSettings.MaxCurrent == _motionController.ConfigHelper.SystemProtectionSettings.MaxCurrent));
            }

            if (_minSWVoltageObject != null)
            {
                // The matching flag compares raw model values, while the two displayed strings are
                // converted. The flag is therefore exact even if two different raw values happen
                // to convert to the same displayed text.
                _reviewParameterInfo.Add(new ReviewParameterInfo(UNDER_VOLTAGE_FRIENDLY_TEXT,
                                                                 SettingsSystemProtections.GetVoltageUserValue(_motionController.ConfigHelperSync.SystemProtectionSettings.MinimumSWVoltage).ToString(),
                                                                 SettingsSystemProtections.GetVoltageUserValue(_motionController.ConfigHelper.SystemProtectionSettings.MinimumSWVoltage).ToString(),
                                                                 "V",
                                                                 _motionController.ConfigHelperSync.SystemProtectionSettings.MinimumSWVoltage == _motionController.ConfigHelper.SystemProtectionSettings.MinimumSWVoltage));

            }
            if (_maxSWVoltageObject != null)
            {
                _reviewParameterInfo.Add(new ReviewParameterInfo(OVER_VOLTAGE_FRIENDLY_TEXT,
                                                                 SettingsSystemProtections.GetVoltageUserValue(_motionController.ConfigHelperSync.SystemProtectionSettings.MaximumSWVoltage).ToString(),
                                                                 SettingsSystemProtections.GetVoltageUserValue(_motionController.ConfigHelper.SystemProtectionSettings.MaximumSWVoltage).ToString(),
                                                                 "V",
                                                                 _motionController.ConfigHelperSync.SystemProtectionSettings.MaximumSWVoltage == _motionController.ConfigHelper.SystemProtectionSettings.MaximumSWVoltage));

            }
            if (_minSWTemperatureObject != null)
            {
                _reviewParameterInfo.Add(new ReviewParameterInfo(UNDER_TEMPERATURE_FRIENDLY_TEXT,
                                                                 SettingsSystemProtections.GetTemperatureUserValue(_motionController.ConfigHelperSync.SystemProtectionSettings.MinimumSWTemperature).ToString(),
                                                                 SettingsSystemProtections.GetTemperatureUserValue(_motionController.ConfigHelper.SystemProtectionSettings.MinimumSWTemperature).ToString(),
                                                                 "ºC",
                                                                 _motionController.ConfigHelperSync.SystemProtectionSettings.MinimumSWTemperature == _motionController.ConfigHelper.SystemProtectionSettings.MinimumSWTemperature));

            }
            if (_maxSWTemperatureObject != null)
            {
                _reviewParameterInfo.Add(new ReviewParameterInfo(OVER_TEMPERATURE_FRIENDLY_TEXT,
                                                                 SettingsSystemProtections.GetTemperatureUserValue(_motionController.ConfigHelperSync.SystemProtectionSettings.MaximumSWTemperature).ToString(),
                                                                 SettingsSystemProtections.GetTemperatureUserValue(_motionController.ConfigHelper.SystemProtectionSettings.MaximumSWTemperature).ToString(),
                                                                 "ºC",
                                                                 _motionController.ConfigHelperSync.SystemProtectionSettings.MaximumSWTemperature == _motionController.ConfigHelper.SystemProtectionSettings.MaximumSWTemperature));
            }

            return _reviewParameterInfo;
        }

        /// <summary>
        /// Produces a plain-text summary of the application model only; synced values do not appear
        /// in it.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            string categoryResume = "Protections resume:\n\n";

            if (_maxCurrentObject != null)
            {
                // Each present limit adds a line that ends in a newline, except the
                // over-temperature line. The text therefore ends with a newline only when that
                // last object is missing.
                categoryResume += "Maximum system current = " + _motionController.ConfigHelper.SystemProtectionSettings.MaxCurrent.ToString() + " mA" + '\n';
            }
            if (_minSWVoltageObject != null)
            {
                categoryResume += "Under voltage warning level = " + SettingsSystemProtections.GetVoltageUserValue(_motionController.ConfigHelper.SystemProtectionSettings.MinimumSWVoltage).ToString() + " V" + '\n';
            }
            if (_maxSWVoltageObject != null)
            {
                categoryResume += "Over voltage warning level = " + SettingsSystemProtections.GetVoltageUserValue(_motionController.ConfigHelper.SystemProtectionSettings.MaximumSWVoltage).ToString() + " V" + '\n';
            }
            if (_minSWTemperatureObject != null)
            {
                categoryResume += "Under temperature fault level = " + SettingsSystemProtections.GetTemperatureUserValue(_motionController.ConfigHelper.SystemProtectionSettings.MinimumSWTemperature).ToString() + " ºC" + '\n';
            }
            if (_maxSWTemperatureObject != null)
            {
                categoryResume += "Over temperature fault level = " + SettingsSystemProtections.GetTemperatureUserValue(_motionController.ConfigHelper.SystemProtectionSettings.MaximumSWTemperature).ToString() + " ºC";
            }
            return categoryResume;
        }

        /// <summary>
        /// Always returns an empty collection, so this category contributes no motion parameters.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            var _motionParametersInfo = new ObservableCollection<ReviewParameterInfo>();
            return _motionParametersInfo;
        }
    }
}
