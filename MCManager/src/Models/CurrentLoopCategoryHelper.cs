/*
 * Keeps a motion controller's current loop settings in step between the drive's object dictionary,
 * a user-edited model (ConfigHelper) and a model of what the drive holds (ConfigHelperSync).
 * GetMCObjects finds the dictionary entries first, and every later method skips any entry it could
 * not find. Reads copy drive values into both models. Writes send only the parameters whose review
 * rows are active, then refresh just the drive-side model. The review rows built by
 * GetFriendlyCategoryInfo carry the same friendly names that WriteParametersToDrive later looks
 * up, so the two methods rely on each other's names.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Base-class overrides map each current loop setting onto one or two dictionary objects. The
    /// proportional gain, integral gain and constant scaling settings each have a torque object and
    /// a flux object that get the same value.
    /// </summary>
    public class CurrentLoopCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// These names label the review rows and also act as lookup keys in WriteParametersToDrive,
        /// so changing one text changes both places at once.
        /// </summary>
        private const string PROPORTIONAL_GAIN_FRIENDLY_TEXT = "Proportional gain";
        private const string INTEGRAL_GAIN_FRIENDLY_TEXT = "Integral gain";
        private const string CONSTANT_SCALING_FRIENDLY_TEXT = "Constant scaling";
        private const string LOW_PASS_FILTER_ENABLED_FRIENDLY_TEXT = "Torque demand low pass filter enabled";
        private const string LOW_PASS_FILTER_CUTOFF_FREQUENCY_FRIENDLY_TEXT = "Torque demand low pass filter cutoff frequency";
        private const string TORQUE_OFFSET_FRIENDLY_TEXT = "Torque offset";

        /// <summary>
        /// Each field stays null until GetMCObjects runs. A null field tells every other method to
        /// leave that parameter out entirely.
        /// </summary>
        private MCObject _torqueProportionalLoopObject = null;
        private MCObject _torqueIntegralLoopObject = null;
        private MCObject _torqueConstantScalingObject = null;
        /// <summary>
        /// The flux objects are never read back into either model. They are only written, and only
        /// alongside their torque counterpart, so the flux values always follow the torque
        /// settings.
        /// </summary>
        private MCObject _fluxProportionalLoopObject = null;
        private MCObject _fluxIntegralLoopObject = null;
        private MCObject _fluxConstantScalingObject = null;
        private MCObject _torqueDemandLowPassFilterEnabledObject = null;
        private MCObject _torqueDemandLowPassFilterCutoffFrequencyObject = null;
        private MCObject _torqueOffsetObject = null;


        /// <summary>
        /// Only passes the controller to the base class, and every object field starts out null.
        /// </summary>
        public CurrentLoopCategoryHelper(MotionController motionController)
            : base(motionController) { }

        //*************************************************************************************************
        private static void UpdateModelFromMCObjects(MotionController motionController,
                                                     bool onlyUpdateDriveModel,
                                                     MCObject proportionalLoopObject = null,
                                                     MCObject integralLoopObject = null,
                                                     MCObject constantScalingObject = null,
                                                     MCObject torqueDemandLowPassFilterEnabledObject = null,
                                                     MCObject torqueDemandLowPassFilterCutoffFrequencyObject = null,
                                                     MCObject torqueOffsetObject = null)
        {
            // Each non-null argument updates one setting, and a null argument leaves that setting
            // untouched. Because the parameters are optional and positional, callers pick a
            // setting by how many leading nulls they pass. For example, (mc, false, null, obj)
            // updates only IntegralGain. Value feeds the user model and SyncValue feeds the
            // drive-side model.
            if (proportionalLoopObject != null)
            {
                // When onlyUpdateDriveModel is true, after a write, the user's edited value in
                // ConfigHelper is kept, and only the record of the drive's value is refreshed.
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain = DataConverter.getNumericValueU16(proportionalLoopObject.Value);
                }
                // The drive-side model is always refreshed from SyncValue, whatever
                // onlyUpdateDriveModel says.
                motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain = DataConverter.getNumericValueU16(proportionalLoopObject.SyncValue);
            }

            if (integralLoopObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CurrentLoopSettings.IntegralGain = DataConverter.getNumericValueU16(integralLoopObject.Value);
                }
                motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain = DataConverter.getNumericValueU16(integralLoopObject.SyncValue);
            }

            if (constantScalingObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Constant scaling and the filter-enabled flag are decoded as unsigned 8-bit
                    // values. The gains and the cutoff frequency are decoded as unsigned 16-bit
                    // values.
                    motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling = DataConverter.getNumericValueU8(constantScalingObject.Value);
                }
                motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling = DataConverter.getNumericValueU8(constantScalingObject.SyncValue);
            }

            if (torqueDemandLowPassFilterEnabledObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled = DataConverter.getNumericValueU8(torqueDemandLowPassFilterEnabledObject.Value);
                }
                motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled = DataConverter.getNumericValueU8(torqueDemandLowPassFilterEnabledObject.SyncValue);
            }

            if (torqueDemandLowPassFilterCutoffFrequencyObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency = DataConverter.getNumericValueU16(torqueDemandLowPassFilterCutoffFrequencyObject.Value);
                }
                motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency = DataConverter.getNumericValueU16(torqueDemandLowPassFilterCutoffFrequencyObject.SyncValue);
            }

            if (torqueOffsetObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // The offset is stored as a signed 16-bit native value. It is converted to the
                    // current torque units and rounded to a whole number with Math.Round's default
                    // to-even rule, so a converted 2.5 becomes 2 and 3.5 becomes 4.
                    motionController.ConfigHelper.CurrentLoopSettings.TorqueOffset = Math.Round(motionController.UnitsConverter.torqueNativeToUser(DataConverter.getNumericValue16(torqueOffsetObject.Value), UnitsConverter.GetTorqueUnits(motionController)), 0);
                }
                // The same conversion is applied to SyncValue, so both models hold offsets in the
                // same user units and can be compared directly.
                motionController.ConfigHelperSync.CurrentLoopSettings.TorqueOffset = Math.Round(motionController.UnitsConverter.torqueNativeToUser(DataConverter.getNumericValue16(torqueOffsetObject.SyncValue), UnitsConverter.GetTorqueUnits(motionController)), 0);
            }
        }

        //*************************************************************************************************
        protected override void GetMCObjects()
        {
            // The lookups run in order, so a failure partway through would leave the earlier
            // fields filled and the later ones stale.
            try
            {
                _torqueProportionalLoopObject = _motionController.getObjectByIndex("0x2503", "0x01");
                _torqueIntegralLoopObject = _motionController.getObjectByIndex("0x2503", "0x02");
                _torqueConstantScalingObject = _motionController.getObjectByIndex("0x2503", "0x03");
                _fluxProportionalLoopObject = _motionController.getObjectByIndex("0x2502", "0x01");
                _fluxIntegralLoopObject = _motionController.getObjectByIndex("0x2502", "0x02");
                _fluxConstantScalingObject = _motionController.getObjectByIndex("0x2502", "0x03");
                _torqueDemandLowPassFilterEnabledObject = _motionController.getObjectByIndex("0x2504", "0x01");
                _torqueDemandLowPassFilterCutoffFrequencyObject = _motionController.getObjectByIndex("0x2504", "0x02");
                _torqueOffsetObject = _motionController.getObjectByIndex("0x60B2", "0x00");
            }
            catch
            {
                // Every field is cleared before the exception is rethrown, so no half-filled set
                // of objects survives a failed lookup.
                _torqueProportionalLoopObject = null;
                _torqueIntegralLoopObject = null;
                _torqueConstantScalingObject = null;
                _fluxProportionalLoopObject = null;
                _fluxIntegralLoopObject = null;
                _fluxConstantScalingObject = null;
                _torqueDemandLowPassFilterEnabledObject = null;
                _torqueDemandLowPassFilterCutoffFrequencyObject = null;
                _torqueOffsetObject = null;
                // The exception is rethrown after the reset, so the caller still sees the failure.
                throw;
            }
        }

        //*************************************************************************************************
        protected override Boolean AreNotSynchedValues()
        {
            // Check user values with derive values  
            if ((_motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain != _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain) ||
                (_motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain != _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain) ||
                (_motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling != _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling) ||
                (_motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled != _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled) ||
                (_motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency != _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency) ||
                (_motionController.ConfigHelperSync.CurrentLoopSettings.TorqueOffset != _motionController.ConfigHelper.CurrentLoopSettings.TorqueOffset))
            {
                // Any one of the six settings differing is enough to report the category as out of
                // sync. The flux objects are not part of the comparison, because neither model
                // stores them.
                return true;
            }

            return false;
        }

        //*************************************************************************************************
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // Results are added in the fixed order of the checks below, one for each object that
            // GetMCObjects found.
            ObservableCollection<MCObjectIOResult> operationResults = new ObservableCollection<MCObjectIOResult>();

            if (_torqueProportionalLoopObject != null)
            {
                MCObjectIOResult readTorqueProportionalLoopResult = _motionController.readMCObjectFromNetworkConfirmed(_torqueProportionalLoopObject);
                // After a read, the returned object updates both the user model and the drive-side
                // model, so the user's edit is replaced by what the drive holds.
                UpdateModelFromMCObjects(_motionController, false, readTorqueProportionalLoopResult.Object);
                operationResults.Add(readTorqueProportionalLoopResult);
            }

            if (_torqueIntegralLoopObject != null)
            {
                MCObjectIOResult readTorqueIntegralLoopResult = _motionController.readMCObjectFromNetworkConfirmed(_torqueIntegralLoopObject);
                // The single leading null puts the result in the integral-gain slot of
                // UpdateModelFromMCObjects. The later calls add one null per slot they skip.
                UpdateModelFromMCObjects(_motionController, false, null, readTorqueIntegralLoopResult.Object);
                operationResults.Add(readTorqueIntegralLoopResult);
            }

            if (_torqueConstantScalingObject != null)
            {
                MCObjectIOResult readTorqueConstantScalingResult = _motionController.readMCObjectFromNetworkConfirmed(_torqueConstantScalingObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, readTorqueConstantScalingResult.Object);
                operationResults.Add(readTorqueConstantScalingResult);
            }

            if (_torqueDemandLowPassFilterEnabledObject != null)
            {
                MCObjectIOResult readTorqueDemandLowPassFilterEnabledResult = _motionController.readMCObjectFromNetworkConfirmed(_torqueDemandLowPassFilterEnabledObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, readTorqueDemandLowPassFilterEnabledResult.Object);
                operationResults.Add(readTorqueDemandLowPassFilterEnabledResult);
            }

            if (_torqueDemandLowPassFilterCutoffFrequencyObject != null)
            {
                MCObjectIOResult readTorqueDemandLowPassFilterCutoffFrequencyResult = _motionController.readMCObjectFromNetworkConfirmed(_torqueDemandLowPassFilterCutoffFrequencyObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, readTorqueDemandLowPassFilterCutoffFrequencyResult.Object);
                operationResults.Add(readTorqueDemandLowPassFilterCutoffFrequencyResult);
            }

            if (_torqueOffsetObject != null)
            {
                MCObjectIOResult readTorqueOffsetResult = _motionController.readMCObjectFromNetworkConfirmed(_torqueOffsetObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, readTorqueOffsetResult.Object);
                operationResults.Add(readTorqueOffsetResult);
            }

            // The flux objects are not read here, so the returned results only cover the six
            // settings the models store.
            return operationResults;
        }

        //*************************************************************************************************
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            // Each parameter is written only when a review row with the matching friendly name
            // exists and IsActive is true. Rows come from GetFriendlyCategoryInfo, so their names
            // must match these constants.
            ObservableCollection<MCObjectIOResult> operationResults = new ObservableCollection<MCObjectIOResult>();

            // FirstOrDefault takes only the first row with a given name, so a duplicate row is
            // ignored, and a missing row gives null, which skips the write.
            ReviewParameterInfo proportionalGainValue = reviewValues.FirstOrDefault(value => value.Name == PROPORTIONAL_GAIN_FRIENDLY_TEXT);
            if (proportionalGainValue != null && proportionalGainValue.IsActive == true)
            {
                // The write sends the object's current dictionary value, which
                // UpdateDictionaryFromApplicationModel has already filled from the user model.
                MCObjectIOResult writeTorqueProportionalLoopResult = _motionController.writeMCObjectToNetworkConfirmed(_torqueProportionalLoopObject);
                // Passing true refreshes only ConfigHelperSync from the written object, leaving
                // the user model as it is.
                UpdateModelFromMCObjects(_motionController, true, writeTorqueProportionalLoopResult.Object);
                operationResults.Add(writeTorqueProportionalLoopResult);
                // The flux gain is written right after the torque gain, when it exists, and its
                // result goes into the same list. No model is updated from it.
                if(_fluxProportionalLoopObject != null)
                {
                    MCObjectIOResult writeFluxProportionalLoopResult = _motionController.writeMCObjectToNetworkConfirmed(_fluxProportionalLoopObject);
                    operationResults.Add(writeFluxProportionalLoopResult);
                }

            }

            ReviewParameterInfo integralGainValue = reviewValues.FirstOrDefault(value => value.Name == INTEGRAL_GAIN_FRIENDLY_TEXT);
            if (integralGainValue != null && integralGainValue.IsActive == true)
            {
                MCObjectIOResult writeTorqueIntegralLoopResult = _motionController.writeMCObjectToNetworkConfirmed(_torqueIntegralLoopObject);
                UpdateModelFromMCObjects(_motionController, true, null, writeTorqueIntegralLoopResult.Object);
                operationResults.Add(writeTorqueIntegralLoopResult);
                if(_fluxIntegralLoopObject != null)
                {
                    MCObjectIOResult writeFluxIntegralLoopResult = _motionController.writeMCObjectToNetworkConfirmed(_fluxIntegralLoopObject);
                    operationResults.Add(writeFluxIntegralLoopResult);
                }
            }

            ReviewParameterInfo constantScalingValue = reviewValues.FirstOrDefault(value => value.Name == CONSTANT_SCALING_FRIENDLY_TEXT);
            if (constantScalingValue != null && constantScalingValue.IsActive == true)
            {
                MCObjectIOResult writeTorqueConstantScalingResult = _motionController.writeMCObjectToNetworkConfirmed(_torqueConstantScalingObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, writeTorqueConstantScalingResult.Object);
                operationResults.Add(writeTorqueConstantScalingResult);
                if(_fluxConstantScalingObject != null)
                {
                    MCObjectIOResult writeFluxConstantScalingResult = _motionController.writeMCObjectToNetworkConfirmed(_fluxConstantScalingObject);
                    operationResults.Add(writeFluxConstantScalingResult);
                }
            }

            // The filter-enabled, cutoff and offset settings have no flux counterpart, so each
            // produces a single write result.
            ReviewParameterInfo lowPassFilterEnabledValue = reviewValues.FirstOrDefault(value => value.Name == LOW_PASS_FILTER_ENABLED_FRIENDLY_TEXT);
            if (lowPassFilterEnabledValue != null && lowPassFilterEnabledValue.IsActive == true)
            {
                MCObjectIOResult writeTorqueDemandLowPassFilterEnabledResult = _motionController.writeMCObjectToNetworkConfirmed(_torqueDemandLowPassFilterEnabledObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, writeTorqueDemandLowPassFilterEnabledResult.Object);
                operationResults.Add(writeTorqueDemandLowPassFilterEnabledResult);
            }

            ReviewParameterInfo lowPassFilterCutoffFrequencyValue = reviewValues.FirstOrDefault(value => value.Name == LOW_PASS_FILTER_CUTOFF_FREQUENCY_FRIENDLY_TEXT);
            if (lowPassFilterCutoffFrequencyValue != null && lowPassFilterCutoffFrequencyValue.IsActive == true)
            {
                MCObjectIOResult writeTorqueDemandLowPassFilterCutoffFrequencyResult = _motionController.writeMCObjectToNetworkConfirmed(_torqueDemandLowPassFilterCutoffFrequencyObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, writeTorqueDemandLowPassFilterCutoffFrequencyResult.Object);
                operationResults.Add(writeTorqueDemandLowPassFilterCutoffFrequencyResult);
            }

            ReviewParameterInfo torqueOffsetValue = reviewValues.FirstOrDefault(value => value.Name == TORQUE_OFFSET_FRIENDLY_TEXT);
            if (torqueOffsetValue != null && torqueOffsetValue.IsActive == true)
            {
                // The result object's SyncValue passes through the native-to-user torque
                // conversion, so the drive-side offset stays in user units.
                MCObjectIOResult writeTorqueOffsetResult = _motionController.writeMCObjectToNetworkConfirmed(_torqueOffsetObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, writeTorqueOffsetResult.Object);
                operationResults.Add(writeTorqueOffsetResult);
            }

            // The list holds one entry per write, which is two entries for each active gain or
            // scaling row when its flux object exists.
            return operationResults;
        }

        //*************************************************************************************************
        protected override void UpdateDictionaryFromApplicationModel()
        {
            // Pushes the user model into the dictionary object values, the reverse of
            // UpdateModelsFromDictionary. Each value is passed as its ToString text.
            if (_torqueProportionalLoopObject != null)
            {
                // The torque object gets the user's proportional gain.
                _motionController.setObjectValue(_torqueProportionalLoopObject, _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain.ToString());
                if(_fluxProportionalLoopObject != null)
                {
                    // The flux object gets the same proportional gain as the torque object, so the
                    // two stay equal on the next write.
                    _motionController.setObjectValue(_fluxProportionalLoopObject, _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain.ToString());
                }
            }

            if (_torqueIntegralLoopObject != null)
            {
                _motionController.setObjectValue(_torqueIntegralLoopObject, _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain.ToString());
                if(_fluxIntegralLoopObject!= null)
                {
                    _motionController.setObjectValue(_fluxIntegralLoopObject, _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain.ToString());
                }
            }

            if (_torqueConstantScalingObject != null)
            {
                _motionController.setObjectValue(_torqueConstantScalingObject, _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling.ToString());
                if(_fluxConstantScalingObject != null)
                {
                    _motionController.setObjectValue(_fluxConstantScalingObject, _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling.ToString());
                }
            }

            if (_torqueDemandLowPassFilterEnabledObject != null)
            {
                _motionController.setObjectValue(_torqueDemandLowPassFilterEnabledObject, _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled.ToString());
            }

            if (_torqueDemandLowPassFilterCutoffFrequencyObject != null)
            {
                _motionController.setObjectValue(_torqueDemandLowPassFilterCutoffFrequencyObject, _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency.ToString());
            }

            if (_torqueOffsetObject != null)
            {
                // The user-unit offset is converted back to native units, rounded to an integer,
                // and passed through checkBoundaries against the object's data type before being
                // turned into text.
                _motionController.setObjectValue(_torqueOffsetObject, DataConverter.checkBoundaries(Math.Round(_motionController.UnitsConverter.torqueUserToNative(_motionController.ConfigHelper.CurrentLoopSettings.TorqueOffset, UnitsConverter.GetTorqueUnits(_motionController)), 0), _torqueOffsetObject.DataType).ToString());
            }
        }

        //*************************************************************************************************
        protected override void UpdateModelsFromDictionary()
        {
            // All six objects are passed at once with false, so both models are refreshed from the
            // dictionary's Value and SyncValue.
            UpdateModelFromMCObjects(_motionController, false, _torqueProportionalLoopObject, _torqueIntegralLoopObject, _torqueConstantScalingObject, _torqueDemandLowPassFilterEnabledObject, _torqueDemandLowPassFilterCutoffFrequencyObject, _torqueOffsetObject);
        }

        //*************************************************************************************************
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            // A row is built for each setting whose torque object was found. Each row holds the
            // name, drive value, user value, unit and a flag that is true when the two values
            // match.
            ObservableCollection<ReviewParameterInfo> reviewValues = new ObservableCollection<ReviewParameterInfo>();

            if (_torqueProportionalLoopObject != null)
            {
                // The gains and scaling have no unit, shown as "-".
                reviewValues.Add(new ReviewParameterInfo(PROPORTIONAL_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain.ToString(), _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain.ToString(), "-", _motionController.ConfigHelperSync.CurrentLoopSettings.ProportionalGain == _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain));
            }

            if (_torqueIntegralLoopObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(INTEGRAL_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain.ToString(), _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain.ToString(), "-", _motionController.ConfigHelperSync.CurrentLoopSettings.IntegralGain == _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain));
            }

            if (_torqueConstantScalingObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(CONSTANT_SCALING_FRIENDLY_TEXT, _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling.ToString(), _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling.ToString(), "-", _motionController.ConfigHelperSync.CurrentLoopSettings.ConstantScaling == _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling));
            }

            if (_torqueDemandLowPassFilterEnabledObject != null)
            {
                // The flag is shown as "Disabled" only when it is 0, and any other value shows as
                // "Enabled". The match flag compares the raw numbers, not the text.
                reviewValues.Add(new ReviewParameterInfo(LOW_PASS_FILTER_ENABLED_FRIENDLY_TEXT, _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled == 0 ? "Disabled" : "Enabled", _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled == 0 ? "Disabled" : "Enabled", "-", _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled == _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled));
            }

            if (_torqueDemandLowPassFilterCutoffFrequencyObject != null)
            {
                reviewValues.Add(new ReviewParameterInfo(LOW_PASS_FILTER_CUTOFF_FREQUENCY_FRIENDLY_TEXT, _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency.ToString(), _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency.ToString(), "Hz", _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency == _motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterCutoffFrequency));
            }

            if (_torqueOffsetObject != null)
            {
                // The offset's unit text comes from the controller's current torque units, the
                // same units the model values were converted into.
                reviewValues.Add(new ReviewParameterInfo(TORQUE_OFFSET_FRIENDLY_TEXT, _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueOffset.ToString(), _motionController.ConfigHelper.CurrentLoopSettings.TorqueOffset.ToString(), UnitsConverter.GetTorqueUnits(_motionController), _motionController.ConfigHelperSync.CurrentLoopSettings.TorqueOffset == _motionController.ConfigHelper.CurrentLoopSettings.TorqueOffset));
            }

            return reviewValues;
        }

        //*************************************************************************************************
        protected override String GetResumeCategoryInfo()
        {
            // Builds a text summary from the user model only, so the values shown here may differ
            // from what the drive holds.
            String resumeComment = Category.CurrentLoop.GetLocalizedDescription() + " resume:\n\n";

            if (_torqueDemandLowPassFilterEnabledObject != null)
            {
                // The filter-enabled line uses the same 0 test as the review rows.
                resumeComment += "Torque demand low pass filter enabled = " + (_motionController.ConfigHelper.CurrentLoopSettings.TorqueDemandLowPassFilterEnabled == 0 ? "Disabled" : "Enabled") + "\n";
            }

            if (_torqueOffsetObject != null)
            {
                resumeComment += "Torque offset = " + _motionController.ConfigHelper.CurrentLoopSettings.TorqueOffset + " " + UnitsConverter.GetTorqueUnits(_motionController) + "\n";
            }

            if (_torqueProportionalLoopObject != null)
            {
                resumeComment += "Proportional gain = " + _motionController.ConfigHelper.CurrentLoopSettings.ProportionalGain + "\n";
            }

            if (_torqueIntegralLoopObject != null)
            {
                resumeComment += "Integral gain = " + _motionController.ConfigHelper.CurrentLoopSettings.IntegralGain + "\n";
            }

            if (_torqueConstantScalingObject != null)
            {
                // This last line has no trailing newline, unlike the lines above it.
                resumeComment += "Constant scaling = " + _motionController.ConfigHelper.CurrentLoopSettings.ConstantScaling;
            }

            return resumeComment;
        }

        //*************************************************************************************************
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            // Motion parameters are exactly the review rows, so both views share the same
            // filtering by found objects.
            return GetFriendlyCategoryInfo();
        }
    }
}
