/*
 * Keeps a motion controller's brake settings in step across three places: the device objects under
 * index 0x2A05, the application model in ConfigHelper and the sync model in ConfigHelperSync.
 * GetMCObjects looks up the objects, choosing subindices by whether GPIO mapping parameters are
 * available. The other methods use those fields and mostly skip any left null. Reads and
 * dictionary refreshes fill both models, while confirmed writes refresh only the sync model, so
 * differences between the two mark pending edits. Brake mode is not stored in any object; it is
 * derived from the duty cycle and decides which review rows appear and what a brake mode write
 * sends.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Category helper for the brake, implementing the base-class steps of lookup, read, write,
    /// dictionary sync, review rows and summary.
    /// </summary>
    public class BrakeCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// These texts are also the review row names. WriteParametersToDrive finds rows by exact
        /// match against them, so each must equal the name given in GetFriendlyCategoryInfo.
        /// </summary>
        private const string DELAY_BEFORE_RELEASE_BRAKE_FRIENDLY_TEXT = "Delay before release break";
        private const string DELAY_AFTER_ENABLE_BREAK_FRIENDLY_TEXT = "Delay after enable break";
        private const string DUTY_CYCLE_FRIENDLY_TEXT = "Voltage % rest of the time";
        private const string FULL_RELEASE_BRAKE_TIME_FRIENDLY_TEXT = "Time at full voltage";
        private const string BRAKE_MODE_FRIENDLY_TEXT = "Brake mode";

        /// <summary>
        /// The delay subindices depend on the layout: the new layout (GPIO mapping parameters
        /// available) uses 0x02 and 0x03, the old layout 0x03 and 0x04.
        /// </summary>
        private const string DELAY_BEFORE_RELEASE_BRAKE_NEW_SUBINDEX = "0x02";
        private const string DELAY_AFTER_RELEASE_BRAKE_NEW_SUBINDEX = "0x03";
        private const string DELAY_BEFORE_RELEASE_BRAKE_OLD_SUBINDEX = "0x03";
        private const string DELAY_AFTER_RELEASE_BRAKE_OLD_SUBINDEX = "0x04";

        private const string DEFAULT_TIME_UNITS_TEXT = "ms";
        private const string PERCENTAGE_UNITS_TEXT = "%";

        /// <summary>
        /// GetMCObjects never reads brake mode from the drive. UpdateModelsFromDictionary picks one
        /// of these texts from the duty cycle, and WriteParametersToDrive and
        /// GetFriendlyCategoryInfo branch on them by exact comparison.
        /// </summary>
        private const string BRAKE_MODE_CONSTANT_TEXT = "Constant voltage";
        private const string BRAKE_MODE_VARIABLE_TEXT = "Variable voltage";

        /// <summary>
        /// Set by GetMCObjects. A null field drops that parameter from reads, dictionary updates,
        /// review rows and the summary.
        /// </summary>
        private MCObject _delayBeforeReleaseBrakeObject;
        private MCObject _delayAfterEnableBrakeObject;
        private MCObject _dutyCycleObject;
        private MCObject _fullReleaseBrakeObject;

        public BrakeCategoryHelper(MotionController motionController) : base(motionController)
        {

        }

        /// <summary>
        /// Copies each non-null object into the models. Value goes to the application model unless
        /// onlyUpdateDriveModel is set, and SyncValue always goes to the sync model. Delays and
        /// full-release time are decoded as 16-bit unsigned numbers and stored as strings. The duty
        /// cycle raw value is turned into a percentage by SettingsBrake. Callers pass only the
        /// object just transferred and null for the rest, so the other model fields stay as they
        /// were.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject delayBeforeReleaseBrakeObject = null,
                                                     MCObject delayAfterEnableBrakeObject = null, MCObject dutyCycleObject = null, MCObject fullReleaseBrakeObject = null)
        {
            if (delayBeforeReleaseBrakeObject != null)
            {
                // Writes pass true here, so the application model that supplied the written value
                // is left alone and only the sync copy follows the drive.
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.BrakeSettings.DelayBefore = DataConverter.getNumericValueU16(delayBeforeReleaseBrakeObject.Value).ToString();
                }
                motionController.ConfigHelperSync.BrakeSettings.DelayBefore = DataConverter.getNumericValueU16(delayBeforeReleaseBrakeObject.SyncValue).ToString();
            }
            if (delayAfterEnableBrakeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.BrakeSettings.DelayAfter = DataConverter.getNumericValueU16(delayAfterEnableBrakeObject.Value).ToString();
                }
                motionController.ConfigHelperSync.BrakeSettings.DelayAfter = DataConverter.getNumericValueU16(delayAfterEnableBrakeObject.SyncValue).ToString();
            }
            if (dutyCycleObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.BrakeSettings.DutyCycle = SettingsBrake.GetDutyCyclePercentageFromValue(DataConverter.getNumericValueU16(dutyCycleObject.Value));
                }
                motionController.ConfigHelperSync.BrakeSettings.DutyCycle = SettingsBrake.GetDutyCyclePercentageFromValue(DataConverter.getNumericValueU16(dutyCycleObject.SyncValue));
            }
            if (fullReleaseBrakeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.BrakeSettings.FullReleaseBrakeTime = DataConverter.getNumericValueU16(fullReleaseBrakeObject.Value).ToString();
                }
                motionController.ConfigHelperSync.BrakeSettings.FullReleaseBrakeTime = DataConverter.getNumericValueU16(fullReleaseBrakeObject.SyncValue).ToString();
            }
        }

        /// <summary>
        /// Fills the four object fields. It reads IsAvailableGPIOMappingParameters from the IO
        /// settings, so that flag must already be set when this runs.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                // With the flag false (old layout), _dutyCycleObject ends up null. Brake mode
                // configuration is then reported as unavailable in UpdateModelsFromDictionary.
                if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                {
                    _delayBeforeReleaseBrakeObject = _motionController.getObjectByIndex("0x2A05", DELAY_BEFORE_RELEASE_BRAKE_NEW_SUBINDEX);
                    _delayAfterEnableBrakeObject = _motionController.getObjectByIndex("0x2A05", DELAY_AFTER_RELEASE_BRAKE_NEW_SUBINDEX);
                }
                else
                {
                    _delayBeforeReleaseBrakeObject = _motionController.getObjectByIndex("0x2A05", DELAY_BEFORE_RELEASE_BRAKE_OLD_SUBINDEX);
                    _delayAfterEnableBrakeObject = _motionController.getObjectByIndex("0x2A05", DELAY_AFTER_RELEASE_BRAKE_OLD_SUBINDEX);
                }

                // In the old layout subindex 0x04 holds the after-enable delay, so no duty cycle object is used there.
                _dutyCycleObject = _motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters
                    ? _motionController.getObjectByIndex("0x2A05", DELAY_AFTER_RELEASE_BRAKE_OLD_SUBINDEX)
                    : null;
                // The full-release time object uses subindex 0x05 in both layouts.
                _fullReleaseBrakeObject = _motionController.getObjectByIndex("0x2A05", "0x05");
            }
            catch
            {
                // If any lookup throws, all four fields are cleared before rethrowing, so no mix
                // of old and new objects is left behind.
                _delayBeforeReleaseBrakeObject = null;
                _delayAfterEnableBrakeObject = null;
                _dutyCycleObject = null;
                _fullReleaseBrakeObject = null;
                throw;
            }

        }

        /// <summary>
        /// Returns true when any of the four stored brake values differs between the sync and
        /// application models. Delays and full-release time are compared as strings. BrakeMode is
        /// not compared on its own because it follows from DutyCycle.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.BrakeSettings.DelayBefore != _motionController.ConfigHelper.BrakeSettings.DelayBefore
                || _motionController.ConfigHelperSync.BrakeSettings.DelayAfter != _motionController.ConfigHelper.BrakeSettings.DelayAfter
                || _motionController.ConfigHelperSync.BrakeSettings.DutyCycle != _motionController.ConfigHelper.BrakeSettings.DutyCycle
                || _motionController.ConfigHelperSync.BrakeSettings.FullReleaseBrakeTime != _motionController.ConfigHelper.BrakeSettings.FullReleaseBrakeTime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads each present object from the drive with confirmation and updates both models from
        /// the returned object immediately. Results come back in the order: delay before, delay
        /// after, duty cycle, full release.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> results = new ObservableCollection<MCObjectIOResult>();

            if (_delayBeforeReleaseBrakeObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_delayBeforeReleaseBrakeObject);
                UpdateModelFromMCObjects(_motionController, false, ioResult.Object, null, null, null);
                results.Add(ioResult);
            }
            if (_delayAfterEnableBrakeObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_delayAfterEnableBrakeObject);
                UpdateModelFromMCObjects(_motionController, false, null, ioResult.Object, null, null);
                results.Add(ioResult);
            }
            if (_dutyCycleObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_dutyCycleObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, ioResult.Object, null);
                results.Add(ioResult);
            }
            if (_fullReleaseBrakeObject != null)
            {
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(_fullReleaseBrakeObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, ioResult.Object);
                results.Add(ioResult);
            }

            return results;
        }

        /// <summary>
        /// Writes only the objects whose review row exists and is active, matching rows by friendly
        /// text. Each write sends the value the object holds, which
        /// UpdateDictionaryFromApplicationModel sets from the application model. Afterwards only
        /// the sync model is refreshed from the returned object.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> results = new ObservableCollection<MCObjectIOResult>();

            var valueToWrite = reviewValues.FirstOrDefault(value => value.Name == DELAY_BEFORE_RELEASE_BRAKE_FRIENDLY_TEXT);
            if (valueToWrite != null && valueToWrite.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_delayBeforeReleaseBrakeObject);
                UpdateModelFromMCObjects(_motionController, true, ioResult.Object);
                results.Add(ioResult);
            }

            valueToWrite = reviewValues.FirstOrDefault(value => value.Name == DELAY_AFTER_ENABLE_BREAK_FRIENDLY_TEXT);
            if (valueToWrite != null && valueToWrite.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_delayAfterEnableBrakeObject);
                UpdateModelFromMCObjects(_motionController, true, null, ioResult.Object, null, null);
                results.Add(ioResult);
            }

            valueToWrite = reviewValues.FirstOrDefault(value => value.Name == BRAKE_MODE_FRIENDLY_TEXT);
            if (valueToWrite != null && valueToWrite.IsActive == true)
            {
                // In constant mode GetFriendlyCategoryInfo shows no duty cycle or full-release
                // rows. The brake mode row therefore carries both objects to the drive here, and
                // the duty cycle object holds the converted maximum percentage. A variable-mode
                // change writes nothing in this branch.
                if (_motionController.ConfigHelper.BrakeSettings.BrakeMode == BRAKE_MODE_CONSTANT_TEXT)
                {
                    if (_dutyCycleObject != null)
                    {
                        MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_dutyCycleObject);
                        UpdateModelFromMCObjects(_motionController, true, null, null, ioResult.Object, null);
                        results.Add(ioResult);
                    }
                    if (_fullReleaseBrakeObject != null)
                    {
                        MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_fullReleaseBrakeObject);
                        UpdateModelFromMCObjects(_motionController, true, null, null, null, ioResult.Object);
                        results.Add(ioResult);
                    }
                }
            }

            // GetFriendlyCategoryInfo builds this row and the full-release row only while the
            // application model is in variable mode.
            valueToWrite = reviewValues.FirstOrDefault(value => value.Name == DUTY_CYCLE_FRIENDLY_TEXT);
            if (valueToWrite != null && valueToWrite.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_dutyCycleObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, ioResult.Object, null);
                results.Add(ioResult);
            }

            valueToWrite = reviewValues.FirstOrDefault(value => value.Name == FULL_RELEASE_BRAKE_TIME_FRIENDLY_TEXT);
            if (valueToWrite != null && valueToWrite.IsActive == true)
            {
                MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(_fullReleaseBrakeObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, ioResult.Object);
                results.Add(ioResult);
            }

            return results;
        }

        /// <summary>
        /// Pushes application-model values into the dictionary objects before they are written. The
        /// duty cycle percentage is converted back to a raw value by SettingsBrake, the opposite
        /// direction of the conversion in UpdateModelFromMCObjects.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_delayBeforeReleaseBrakeObject != null)
            {
                _motionController.setObjectValue(_delayBeforeReleaseBrakeObject, _motionController.ConfigHelper.BrakeSettings.DelayBefore);
            }
            if (_delayAfterEnableBrakeObject != null)
            {
                _motionController.setObjectValue(_delayAfterEnableBrakeObject, _motionController.ConfigHelper.BrakeSettings.DelayAfter);
            }
            if (_dutyCycleObject != null)
            {
                _motionController.setObjectValue(_dutyCycleObject, SettingsBrake.GetDutyCycleValueFromPercentage(_motionController.ConfigHelper.BrakeSettings.DutyCycle).ToString());
            }
            if (_fullReleaseBrakeObject != null)
            {
                _motionController.setObjectValue(_fullReleaseBrakeObject, _motionController.ConfigHelper.BrakeSettings.FullReleaseBrakeTime);
            }
        }

        /// <summary>
        /// Refreshes both models from the dictionary objects, then sets the derived availability
        /// flags and the brake mode, which depend on those values.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, _delayBeforeReleaseBrakeObject, _delayAfterEnableBrakeObject, _dutyCycleObject, _fullReleaseBrakeObject);

            // Brake availability comes from the drive capabilities of this node on the first
            // channel. If that chain throws, the application model assumes a brake is present and
            // the sync model keeps its earlier value.
            try
            {
                _motionController.ConfigHelper.BrakeSettings.IsBrakeModuleAvailable = _motionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_motionController.OnlineInfo.NodeID).DriveCapabilities.HasBrake;
                _motionController.ConfigHelperSync.BrakeSettings.IsBrakeModuleAvailable = _motionController.ConfigHelper.BrakeSettings.IsBrakeModuleAvailable;
            }
            catch
            {
                _motionController.ConfigHelper.BrakeSettings.IsBrakeModuleAvailable = true;
            }
            // Mode configuration needs both the duty cycle and full-release objects. With the
            // lookup above, that requires the new layout.
            _motionController.ConfigHelper.BrakeSettings.IsBrakeModeConfigurationAvailable = _dutyCycleObject != null && _fullReleaseBrakeObject != null;
            _motionController.ConfigHelperSync.BrakeSettings.IsBrakeModeConfigurationAvailable = _motionController.ConfigHelper.BrakeSettings.IsBrakeModeConfigurationAvailable;
            // Each model's mode is judged from its own duty cycle. A duty cycle equal to the
            // percentage of the maximum raw value gives constant voltage, and any other value
            // gives variable voltage. An edited duty cycle below that maximum therefore also shows
            // up as a mode change.
            _motionController.ConfigHelper.BrakeSettings.BrakeMode = _motionController.ConfigHelper.BrakeSettings.DutyCycle == SettingsBrake.GetDutyCyclePercentageFromMaxValue() ? BRAKE_MODE_CONSTANT_TEXT : BRAKE_MODE_VARIABLE_TEXT;
            _motionController.ConfigHelperSync.BrakeSettings.BrakeMode = _motionController.ConfigHelperSync.BrakeSettings.DutyCycle == SettingsBrake.GetDutyCyclePercentageFromMaxValue() ? BRAKE_MODE_CONSTANT_TEXT : BRAKE_MODE_VARIABLE_TEXT;
        }

        /// <summary>
        /// Builds one review row per shown parameter from name, sync value, application value,
        /// units and whether the two values match. WriteParametersToDrive later reads these rows
        /// back by name.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            var categoryInfo = new ObservableCollection<ReviewParameterInfo>();

            if (_delayBeforeReleaseBrakeObject != null)
            {
                categoryInfo.Add(new ReviewParameterInfo(DELAY_BEFORE_RELEASE_BRAKE_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.BrakeSettings.DelayBefore,
                                                            _motionController.ConfigHelper.BrakeSettings.DelayBefore,
                                                            DEFAULT_TIME_UNITS_TEXT, _motionController.ConfigHelperSync.BrakeSettings.DelayBefore == _motionController.ConfigHelper.BrakeSettings.DelayBefore));
            }
            if (_delayAfterEnableBrakeObject != null)
            {
                categoryInfo.Add(new ReviewParameterInfo(DELAY_AFTER_ENABLE_BREAK_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.BrakeSettings.DelayAfter,
                                                            _motionController.ConfigHelper.BrakeSettings.DelayAfter,
                                                            DEFAULT_TIME_UNITS_TEXT, _motionController.ConfigHelperSync.BrakeSettings.DelayAfter == _motionController.ConfigHelper.BrakeSettings.DelayAfter));
            }
            // This flag was set by UpdateModelsFromDictionary, so the brake mode row appears only
            // when both the duty cycle and full-release objects were found.
            if (_motionController.ConfigHelper.BrakeSettings.IsBrakeModeConfigurationAvailable)
            {
                categoryInfo.Add(new ReviewParameterInfo(BRAKE_MODE_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.BrakeSettings.BrakeMode,
                                                            _motionController.ConfigHelper.BrakeSettings.BrakeMode,
                                                            "-", _motionController.ConfigHelperSync.BrakeSettings.BrakeMode == _motionController.ConfigHelper.BrakeSettings.BrakeMode));
            }
            // The duty cycle and full-release rows are listed only when the application model is
            // in variable mode. In constant mode they are written through the brake mode row
            // instead.
            if (_motionController.ConfigHelper.BrakeSettings.BrakeMode == BRAKE_MODE_VARIABLE_TEXT)
            {
                if (_fullReleaseBrakeObject != null)
                {
                    categoryInfo.Add(new ReviewParameterInfo(FULL_RELEASE_BRAKE_TIME_FRIENDLY_TEXT,
                                                                 _motionController.ConfigHelperSync.BrakeSettings.FullReleaseBrakeTime,
                                                                 _motionController.ConfigHelper.BrakeSettings.FullReleaseBrakeTime,
                                                                 DEFAULT_TIME_UNITS_TEXT, _motionController.ConfigHelperSync.BrakeSettings.FullReleaseBrakeTime == _motionController.ConfigHelper.BrakeSettings.FullReleaseBrakeTime));
                }
                if (_dutyCycleObject != null)
                {
                    categoryInfo.Add(new ReviewParameterInfo(DUTY_CYCLE_FRIENDLY_TEXT,
                                                                 _motionController.ConfigHelperSync.BrakeSettings.DutyCycle.ToString(),
                                                                 _motionController.ConfigHelper.BrakeSettings.DutyCycle.ToString(),
                                                                 PERCENTAGE_UNITS_TEXT, _motionController.ConfigHelperSync.BrakeSettings.DutyCycle == _motionController.ConfigHelper.BrakeSettings.DutyCycle));
                }
            }
            return categoryInfo;
        }

        /// <summary>
        /// Plain-text summary built from the application model only. Brake mode is always listed;
        /// each delay appears only if its object exists.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            string frieldlyCategoryResume = Category.Brake.GetLocalizedDescription() + " resume:\n\n";
            frieldlyCategoryResume += "Brake mode = " + _motionController.ConfigHelper.BrakeSettings.BrakeMode + "\n";
            if (_delayBeforeReleaseBrakeObject != null)
            {
                frieldlyCategoryResume += "Delay before release break = " + _motionController.ConfigHelper.BrakeSettings.DelayBefore + "ms\n";
            }
            if (_delayAfterEnableBrakeObject != null)
            {
                frieldlyCategoryResume += "Delay after enable break = " + _motionController.ConfigHelper.BrakeSettings.DelayAfter + DEFAULT_TIME_UNITS_TEXT;
            }
            return frieldlyCategoryResume;
        }

        /// <summary>
        /// The brake category contributes no motion parameters, so an empty list is returned.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
