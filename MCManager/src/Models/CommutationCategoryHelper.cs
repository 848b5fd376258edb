/*
 * Keeps a motion controller's commutation settings in step between its dictionary objects and two
 * settings models. ConfigHelper receives each object's Value, and ConfigHelperSync mirrors each
 * object's SyncValue. GetMCObjects looks up the twelve objects first, and the other methods mostly
 * skip a field left null. Confirmed reads and writes hand each returned object to
 * UpdateModelFromMCObjects. UpdateDictionaryFromApplicationModel pushes ConfigHelper back into the
 * objects. The review rows, the unsynced check and the resume text compare or print the two
 * models, showing forced-alignment or rotor-angle values only for the matching initial angle
 * method.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.Models;
using MCManager.Models.Enums;
using MCManager.ViewModels;
using MCManager.ViewModels.ViewHelpers;
using MCManager.Views;
using Telerik.Windows.Controls;
using System.Windows;

namespace MCManager.Models
{
    /// <summary>
    /// Commutation category helper. The constructor only forwards the controller to the base class;
    /// no object is looked up until GetMCObjects runs, and _motionController comes from the base
    /// class.
    /// </summary>
    public class CommutationCategoryHelper : BaseCategoryHelper
    {
        #region Friendly_texts
        /// <summary>
        /// Each text is both the label of a review row and the key WriteParametersToDrive uses to
        /// find that row again with FirstOrDefault. Keep the texts distinct, or two lookups would
        /// land on the same first row.
        /// </summary>
        private const string COMMUTATION_SENSOR_FRIENDLY_TEXT = "Commutation sensor";
        private const string REFERENCE_SENSOR_FRIENDLY_TEXT = "Reference sensor";
        private const string INITIAL_ANGLE_DETERMINATION_METHOD_FRIENDLY_TEXT = "Initial angle determination method";
        private const string PROCESS_TIME_FRIENDLY_TEXT = "Process time";
        private const string PROCESS_CURRENT_FRIENDLY_TEXT = "Process current";
        private const string PROCESS_TOLERANCE_FRIENDLY_TEXT = "Process tolerance";
        private const string INITIAL_ROTOR_ANGLE_FRIENDLY_TEXT = "Initial rotor angle";
        private const string ALIGNMENT_METHOD_FRIENDLY_TEXT = "Alignment method";
        private const string SHAKING_TIME_FRIENDLY_TEXT = "Shaking time";
        private const string SHAKING_MAXIMUM_VOLTAGE_FRIENDLY_TEXT = "Shaking maximum voltage";
        private const string SHAKING_FREQUENCY_FRIENDLY_TEXT = "Shaking frequency";
        private const string MINIMUM_ANGLE_VARIATION_FRIENDLY_TEXT = "Minimum angle variation";
        #endregion

        /// <summary>
        /// Dictionary objects for the twelve commutation parameters, filled by GetMCObjects. A null
        /// field means the lookup failed, and the read, dictionary-update and review paths then
        /// leave that parameter out.
        /// </summary>
        private MCObject _commutationSensorObject;
        private MCObject _referenceSensorObject;
        private MCObject _initialAngleObject;
        private MCObject _processTimeObject;
        private MCObject _processCurrentObject;
        private MCObject _processToleranceObject;
        private MCObject _initialRotorAngleObject;
        private MCObject _alignmentMethodObject;
        private MCObject _shakingTimeObject;
        private MCObject _shakingMaximumVoltageObject;
        private MCObject _shakingFrequencyObject;
        private MCObject _minimumAngleVariationObject;

        public CommutationCategoryHelper(MotionController motionController) : base(motionController) { }

        /// <summary>
        /// Copies each non-null object into the settings models. Value goes into ConfigHelper
        /// unless onlyUpdateDriveModel is true, while SyncValue always goes into ConfigHelperSync.
        /// The optional parameters are ordered by this list, not by field order:
        /// referenceSensorObject is seventh, after initialRotorAngleObject. Callers passing a
        /// single object positionally must count their leading nulls against this list.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel,
            MCObject commutationSensorObject = null, MCObject initialAngleObject = null, MCObject processTimeObject = null,
            MCObject processCurrentObject = null, MCObject processToleranceObject = null, MCObject initialRotorAngleObject = null,
            MCObject referenceSensorObject = null, MCObject alignmentMethodObject = null, MCObject shakingTimeObject = null,
            MCObject shakingMaximumVoltageObject = null, MCObject shakingFrequencyObject = null,
            MCObject minimumAngleVariationObject = null)
        {
            // Both sensor objects decode through getCommutationSensorByValue; only the commutation
            // sensor also drives the sensorless window and the toolbar.
            if (commutationSensorObject != null)
            {
                // With onlyUpdateDriveModel true, as after a write, ConfigHelper keeps the
                // application-side value and only the synced copy below is refreshed.
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CommutationSettings.CommutationSensor = SettingsCommutation.getCommutationSensorByValue(commutationSensorObject.Value);
                }
                // SyncValue is decoded even when Value is skipped, so ConfigHelperSync always
                // follows the object that was passed in.
                motionController.ConfigHelperSync.CommutationSettings.CommutationSensor = SettingsCommutation.getCommutationSensorByValue(commutationSensorObject.SyncValue);

                // A sensorless synced commutation sensor turns the window flag on. Any other
                // sensor turns it off only when the synced velocity sensor is not sensorless as
                // well. If the velocity sensor is sensorless, the flag is left as it was.
                if (motionController.ConfigHelperSync.CommutationSettings.CommutationSensor == Models.Enums.PositionFeedbacks.Sensorless)
                {
                    motionController.OnlineInfo.IsSensorlessWindowEnabled = true;
                }
                else if (motionController.ConfigHelperSync.FeedbacksSettings.VelocitySensor != Models.Enums.VelocityFeedbacks.Sensorless)
                {
                    motionController.OnlineInfo.IsSensorlessWindowEnabled = false;
                }
                // Runs whenever a commutation sensor object was passed, whether or not the flag
                // above changed.
                Toolbar.Instance.UpdateToolbarSensorlessItem();
            }

            // The reference sensor uses the same value-to-sensor mapping as the commutation
            // sensor, but leaves the sensorless flag and the toolbar alone.
            if (referenceSensorObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CommutationSettings.ReferenceSensor = SettingsCommutation.getCommutationSensorByValue(referenceSensorObject.Value);
                }
                motionController.ConfigHelperSync.CommutationSettings.ReferenceSensor = SettingsCommutation.getCommutationSensorByValue(referenceSensorObject.SyncValue);
            }

            if (initialAngleObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // The raw value is read as an unsigned 8-bit number and mapped to method text.
                    // The string comparisons in AreNotSynchedValues and GetFriendlyCategoryInfo,
                    // such as "Forced alignment method", only match if this mapping yields those
                    // exact texts.
                    motionController.ConfigHelper.CommutationSettings.InitialAngleDetermination =
                        SettingsCommutation.getInitialAngleFromValue(DataConverter.getNumericValueU8(initialAngleObject.Value));
                }
                // The synced copy uses the same decode; only the source differs, SyncValue instead
                // of Value.
                motionController.ConfigHelperSync.CommutationSettings.InitialAngleDetermination =
                    SettingsCommutation.getInitialAngleFromValue(DataConverter.getNumericValueU8(initialAngleObject.SyncValue));
            }

            if (processTimeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Process time is decoded as an unsigned 32-bit number and stored as text, so
                    // a raw 500 becomes "500". This stored text is what is later compared and
                    // written back.
                    motionController.ConfigHelper.CommutationSettings.ProcessTime =
                        Convert.ToString(DataConverter.getNumericValueU32(processTimeObject.Value));
                }
                motionController.ConfigHelperSync.CommutationSettings.ProcessTime =
                    Convert.ToString(DataConverter.getNumericValueU32(processTimeObject.SyncValue));
            }

            if (processCurrentObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // The raw 32-bit value is converted from the drive's rated scale by
                    // UnitsConverter, then rounded with Math.Round, which sends a midpoint to the
                    // even neighbour (12.5 becomes 12, 13.5 becomes 14).
                    // UpdateDictionaryFromApplicationModel applies the inverse conversion.
                    motionController.ConfigHelper.CommutationSettings.ProcessCurrent =
                       Math.Round(motionController.UnitsConverter.currentRatedToValue(
                       DataConverter.getNumericValueU32(processCurrentObject.Value)));
                }
                // The synced current goes through the same conversion and rounding, so the two
                // models compare on equal terms in AreNotSynchedValues and the review rows.
                motionController.ConfigHelperSync.CommutationSettings.ProcessCurrent =
                   Math.Round(motionController.UnitsConverter.currentRatedToValue(
                   DataConverter.getNumericValueU32(processCurrentObject.SyncValue)));
            }

            if (processToleranceObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Process tolerance is decoded as an unsigned 8-bit number and stored as text,
                    // like the process time.
                    motionController.ConfigHelper.CommutationSettings.ProcessTolerance =
                        Convert.ToString(DataConverter.getNumericValueU8(processToleranceObject.Value));
                }
                motionController.ConfigHelperSync.CommutationSettings.ProcessTolerance =
                        Convert.ToString(DataConverter.getNumericValueU8(processToleranceObject.SyncValue));
            }

            if (initialRotorAngleObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // The rotor angle is kept as the decoded 16-bit value itself rather than
                    // converted to text.
                    motionController.ConfigHelper.CommutationSettings.InitialRotorAngle =
                       DataConverter.getNumericValueU16(initialRotorAngleObject.Value);
                }
                motionController.ConfigHelperSync.CommutationSettings.InitialRotorAngle =
                   DataConverter.getNumericValueU16(initialRotorAngleObject.SyncValue);
            }

            if (alignmentMethodObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Alignment method: an unsigned 8-bit raw value mapped to method text through
                    // getAlignmentMethodFromValue, mirrored by getValueFromAlignmentMethod on the
                    // way back.
                    motionController.ConfigHelper.CommutationSettings.AlignmentMethodDetermination
                        = SettingsCommutation.getAlignmentMethodFromValue(DataConverter.getNumericValueU8(
                            alignmentMethodObject.Value));
                }
                motionController.ConfigHelperSync.CommutationSettings.AlignmentMethodDetermination
                        = SettingsCommutation.getAlignmentMethodFromValue(DataConverter.getNumericValueU8(
                            alignmentMethodObject.SyncValue));
            }

            if (shakingTimeObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Shaking time and shaking maximum voltage are decoded as unsigned 16-bit
                    // numbers and stored as text.
                    motionController.ConfigHelper.CommutationSettings.ShakingTime =
                        Convert.ToString(DataConverter.getNumericValueU16(shakingTimeObject.Value));
                }
                motionController.ConfigHelperSync.CommutationSettings.ShakingTime =
                        Convert.ToString(DataConverter.getNumericValueU16(shakingTimeObject.SyncValue));
            }

            if (shakingMaximumVoltageObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CommutationSettings.ShakingMaximumVoltage =
                        Convert.ToString(DataConverter.getNumericValueU16(shakingMaximumVoltageObject.Value));
                }
                motionController.ConfigHelperSync.CommutationSettings.ShakingMaximumVoltage =
                        Convert.ToString(DataConverter.getNumericValueU16(shakingMaximumVoltageObject.SyncValue));
            }

            if (shakingFrequencyObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    // Shaking frequency and minimum angle variation are decoded as unsigned 16-bit
                    // numbers and assigned without conversion to text.
                    motionController.ConfigHelper.CommutationSettings.ShakingFrequency =
                        DataConverter.getNumericValueU16(shakingFrequencyObject.Value);
                }
                motionController.ConfigHelperSync.CommutationSettings.ShakingFrequency =
                        DataConverter.getNumericValueU16(shakingFrequencyObject.SyncValue);
            }

            if (minimumAngleVariationObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CommutationSettings.MinimumAngleVariation =
                        DataConverter.getNumericValueU16(minimumAngleVariationObject.Value);
                }
                motionController.ConfigHelperSync.CommutationSettings.MinimumAngleVariation =
                        DataConverter.getNumericValueU16(minimumAngleVariationObject.SyncValue);
            }
        }

        /// <summary>
        /// Looks up every object by an index and sub-index pair given as hex strings. If any lookup
        /// throws, all twelve fields are reset to null before the exception is rethrown. No field
        /// then keeps an object from a lookup that succeeded before the failure, and the null
        /// checks elsewhere treat the whole category as absent.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                // Three indices are used. The alignment and shaking parameters share the index of
                // the process parameters, and the reference sensor shares the index of the
                // commutation sensor.
                _commutationSensorObject = _motionController.getObjectByIndex("0x2305", "0x01");
                _referenceSensorObject = _motionController.getObjectByIndex("0x2305", "0x04");
                _initialAngleObject = _motionController.getObjectByIndex("0x2305", "0x02");
                _processTimeObject = _motionController.getObjectByIndex("0x2306", "0x01");
                _processCurrentObject = _motionController.getObjectByIndex("0x2306", "0x02");
                _processToleranceObject = _motionController.getObjectByIndex("0x2306", "0x03");
                _initialRotorAngleObject = _motionController.getObjectByIndex("0x2307", "0x01");
                _alignmentMethodObject = _motionController.getObjectByIndex("0x2306", "0x05");
                _shakingTimeObject = _motionController.getObjectByIndex("0x2306", "0x06");
                _shakingMaximumVoltageObject = _motionController.getObjectByIndex("0x2306", "0x07");
                _shakingFrequencyObject = _motionController.getObjectByIndex("0x2306", "0x08");
                _minimumAngleVariationObject = _motionController.getObjectByIndex("0x2306", "0x09");
            }
            catch
            {
                _commutationSensorObject = null;
                _referenceSensorObject = null;
                _initialAngleObject = null;
                _processTimeObject = null;
                _processCurrentObject = null;
                _processToleranceObject = null;
                _initialRotorAngleObject = null;
                _alignmentMethodObject = null;
                _shakingTimeObject = null;
                _shakingMaximumVoltageObject = null;
                _shakingFrequencyObject = null;
                _minimumAngleVariationObject = null;
                // A bare throw rethrows the original exception with its stack trace, so the caller
                // still sees the lookup failure after the reset.
                throw;
            }
        }

        /// <summary>
        /// Returns true when a setting relevant to the synced initial angle method differs between
        /// ConfigHelperSync and ConfigHelper. The sensor and the method are always compared; the
        /// reference sensor only for a non-incremental sensor; the eight forced-alignment values
        /// only for forced alignment; and the rotor angle only for a known initial position.
        /// Example: with "Initial rotor position known" synced and both rotor angles equal, a
        /// differing process time still gives false.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            //Compare commutation sensor and initial angle determination method.
            if (_motionController.ConfigHelperSync.CommutationSettings.CommutationSensor != _motionController.ConfigHelper.CommutationSettings.CommutationSensor ||
                _motionController.ConfigHelperSync.CommutationSettings.InitialAngleDetermination != _motionController.ConfigHelper.CommutationSettings.InitialAngleDetermination)
            {
                return true;
            }
            //Compare Reference sensor, if a non incremental sensor is used for the initial angle.
            if (_motionController.ConfigHelperSync.CommutationSettings.InitialAngleDetermination == "Non incremental sensor used" &&
                _motionController.ConfigHelperSync.CommutationSettings.ReferenceSensor != _motionController.ConfigHelper.CommutationSettings.ReferenceSensor)
            {
                return true;
            }

            // Under forced alignment, any one of the eight process, alignment and shaking values
            // differing counts as unsynced; the initial rotor angle is not checked in this branch.
            if (_motionController.ConfigHelperSync.CommutationSettings.InitialAngleDetermination == "Forced alignment method")
            {
                if (_motionController.ConfigHelperSync.CommutationSettings.ProcessTime != _motionController.ConfigHelper.CommutationSettings.ProcessTime ||
                _motionController.ConfigHelperSync.CommutationSettings.ProcessCurrent != _motionController.ConfigHelper.CommutationSettings.ProcessCurrent ||
                _motionController.ConfigHelperSync.CommutationSettings.ProcessTolerance != _motionController.ConfigHelper.CommutationSettings.ProcessTolerance ||
                _motionController.ConfigHelperSync.CommutationSettings.AlignmentMethodDetermination != _motionController.ConfigHelper.CommutationSettings.AlignmentMethodDetermination ||
                _motionController.ConfigHelperSync.CommutationSettings.ShakingTime != _motionController.ConfigHelper.CommutationSettings.ShakingTime ||
                _motionController.ConfigHelperSync.CommutationSettings.ShakingMaximumVoltage != _motionController.ConfigHelper.CommutationSettings.ShakingMaximumVoltage ||
                _motionController.ConfigHelperSync.CommutationSettings.ShakingFrequency != _motionController.ConfigHelper.CommutationSettings.ShakingFrequency ||
                _motionController.ConfigHelperSync.CommutationSettings.MinimumAngleVariation != _motionController.ConfigHelper.CommutationSettings.MinimumAngleVariation)
                {
                    return true;
                }
            }
            else if (_motionController.ConfigHelperSync.CommutationSettings.InitialAngleDetermination == "Initial rotor position known" &&
                _motionController.ConfigHelperSync.CommutationSettings.InitialRotorAngle != _motionController.ConfigHelper.CommutationSettings.InitialRotorAngle)
            {
                return true;
            }
            // Every other case ends here. This includes a non-incremental sensor with equal
            // reference sensors and any method text not matched above.
            return false;
        }

        /// <summary>
        /// Reads each available object with a confirmed network read, one at a time in a fixed
        /// order. Each returned object is passed to UpdateModelFromMCObjects with
        /// onlyUpdateDriveModel false, so both ConfigHelper and ConfigHelperSync take its values.
        /// Results are collected in read order, and a null field adds no entry, so the collection
        /// can hold fewer than twelve items.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            var mcObjectIOResults = new ObservableCollection<MCObjectIOResult>();
            if (_commutationSensorObject != null)
            {
                // result.Object, not the field, is handed on, so the models take whatever object
                // the read returned.
                var result = _motionController.readMCObjectFromNetworkConfirmed(_commutationSensorObject);
                UpdateModelFromMCObjects(_motionController, false, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_referenceSensorObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_referenceSensorObject);
                // Six nulls place the object in the seventh slot, referenceSensorObject. Every
                // call below counts its nulls against the parameter list of
                // UpdateModelFromMCObjects, not against field order.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_initialAngleObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_initialAngleObject);
                UpdateModelFromMCObjects(_motionController, false, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_processTimeObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_processTimeObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_processCurrentObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_processCurrentObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_processToleranceObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_processToleranceObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_initialRotorAngleObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_initialRotorAngleObject);
                // Five nulls: the rotor angle is the sixth parameter, ahead of the reference
                // sensor.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_alignmentMethodObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_alignmentMethodObject);
                // Seven nulls put the alignment method in the eighth slot, just after the
                // reference sensor.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_shakingTimeObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_shakingTimeObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_shakingMaximumVoltageObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_shakingMaximumVoltageObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_shakingFrequencyObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_shakingFrequencyObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            if (_minimumAngleVariationObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_minimumAngleVariationObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            // Empty when GetMCObjects left every field null.
            return mcObjectIOResults;
        }

        /// <summary>
        /// Writes only parameters whose review row is present and active, finding rows by their
        /// friendly text. After each confirmed write only ConfigHelperSync is refreshed
        /// (onlyUpdateDriveModel true), so the application model stays as the user set it. The
        /// order is fixed and puts the reference sensor before the initial angle method, unlike the
        /// read order. Rows absent from reviewValues are never written, whatever their values.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(
            ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            var mcObjectIOResults = new ObservableCollection<MCObjectIOResult>();
            // FirstOrDefault gives null when no row has this name, and the check below then treats
            // the parameter as nothing to write.
            var commutationSensorValue = reviewValues.FirstOrDefault(value =>
                value.Name == COMMUTATION_SENSOR_FRIENDLY_TEXT);
            // Comparing IsActive with true means a row not marked active is skipped even when its
            // two values differ.
            if (commutationSensorValue != null && commutationSensorValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_commutationSensorObject);
                // The first positional argument is the commutation sensor, so no leading nulls are
                // needed here.
                UpdateModelFromMCObjects(_motionController, true, result.Object);
                mcObjectIOResults.Add(result);
            }
            var referenceSensorValue = reviewValues.FirstOrDefault(value => value.Name == REFERENCE_SENSOR_FRIENDLY_TEXT);
            if (referenceSensorValue != null && referenceSensorValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_referenceSensorObject);
                // Six nulls again place the reference sensor in the seventh slot of
                // UpdateModelFromMCObjects.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null,
                    result.Object);
                mcObjectIOResults.Add(result);
            }
            var initialAngleDeterminationMethodValue = reviewValues.FirstOrDefault(value =>
                value.Name == INITIAL_ANGLE_DETERMINATION_METHOD_FRIENDLY_TEXT);
            if (initialAngleDeterminationMethodValue != null && initialAngleDeterminationMethodValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_initialAngleObject);
                UpdateModelFromMCObjects(_motionController, true, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var processTimeValue = reviewValues.FirstOrDefault(value =>
                value.Name == PROCESS_TIME_FRIENDLY_TEXT);
            if (processTimeValue != null && processTimeValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_processTimeObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var processCurrentValue = reviewValues.FirstOrDefault(value =>
                value.Name == PROCESS_CURRENT_FRIENDLY_TEXT);
            if (processCurrentValue != null && processCurrentValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_processCurrentObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var processToleranceValue = reviewValues.FirstOrDefault(value =>
                value.Name == PROCESS_TOLERANCE_FRIENDLY_TEXT);
            if (processToleranceValue != null && processToleranceValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_processToleranceObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var initialRotorAnlgeValue = reviewValues.FirstOrDefault(value =>
                value.Name == INITIAL_ROTOR_ANGLE_FRIENDLY_TEXT);
            if (initialRotorAnlgeValue != null && initialRotorAnlgeValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_initialRotorAngleObject);
                // Five nulls: the rotor angle is the sixth parameter of UpdateModelFromMCObjects.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var alignmentMethodValue = reviewValues.FirstOrDefault(value =>
                value.Name == ALIGNMENT_METHOD_FRIENDLY_TEXT);
            if (alignmentMethodValue != null && alignmentMethodValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_alignmentMethodObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var shakingTimeValue = reviewValues.FirstOrDefault(value =>
                value.Name == SHAKING_TIME_FRIENDLY_TEXT);
            if (shakingTimeValue != null && shakingTimeValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_shakingTimeObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var shakingMaximumVoltageValue = reviewValues.FirstOrDefault(value =>
                value.Name == SHAKING_MAXIMUM_VOLTAGE_FRIENDLY_TEXT);
            if (shakingMaximumVoltageValue != null && shakingMaximumVoltageValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_shakingMaximumVoltageObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var shakingFrequencyValue = reviewValues.FirstOrDefault(value =>
                value.Name == SHAKING_FREQUENCY_FRIENDLY_TEXT);
            if (shakingFrequencyValue != null && shakingFrequencyValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_shakingFrequencyObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            var minimumAngleVariationValue = reviewValues.FirstOrDefault(value =>
                value.Name == MINIMUM_ANGLE_VARIATION_FRIENDLY_TEXT);
            if (minimumAngleVariationValue != null && minimumAngleVariationValue.IsActive == true)
            {
                var result = _motionController.writeMCObjectToNetworkConfirmed(_minimumAngleVariationObject);
                // Eleven nulls put the minimum angle variation in the last, twelfth slot.
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, null, null, result.Object);
                mcObjectIOResults.Add(result);
            }
            // Holds one result per written parameter, in write order; an empty collection means no
            // active row matched.
            return mcObjectIOResults;
        }

        /// <summary>
        /// Pushes ConfigHelper into the dictionary objects with setObjectValue, skipping null
        /// objects. Sensors, the initial angle method and the alignment method go through
        /// SettingsCommutation's reverse lookups. Process current goes back through the rated
        /// conversion, and the remaining settings are passed as text. This is the inverse of the
        /// Value side of UpdateModelFromMCObjects.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_commutationSensorObject != null)
            {
                // getValueByCommutationSensor reverses getCommutationSensorByValue, turning the
                // enum back into the object's raw value.
                _motionController.setObjectValue(_commutationSensorObject,
                    SettingsCommutation.getValueByCommutationSensor(_motionController.ConfigHelper.CommutationSettings.CommutationSensor));
            }

            if (_referenceSensorObject != null)
            {
                _motionController.setObjectValue(_referenceSensorObject,
                    SettingsCommutation.getValueByCommutationSensor(_motionController.ConfigHelper.CommutationSettings.ReferenceSensor));
            }

            if (_initialAngleObject != null)
            {
                _motionController.setObjectValue(_initialAngleObject,
                    SettingsCommutation.getValueFromInitialAngle(_motionController.ConfigHelper.CommutationSettings.InitialAngleDetermination));
            }

            if (_processTimeObject != null)
            {
                // ProcessTime and ProcessTolerance are passed as stored; the numeric settings
                // further down are turned into text with ToString.
                _motionController.setObjectValue(_processTimeObject,
                    _motionController.ConfigHelper.CommutationSettings.ProcessTime);
            }

            if (_processCurrentObject != null)
            {
                // Inverse of the read path: the current is converted to the rated scale, rounded
                // and stored as text. For example, a rated result of 99.5 is written as "100",
                // because Math.Round sends a midpoint to the even neighbour.
                var rated = _motionController.UnitsConverter.currentValueToRated(
                    _motionController.ConfigHelper.CommutationSettings.ProcessCurrent);
                _motionController.setObjectValue(_processCurrentObject, Math.Round(rated).ToString());
            }

            if (_processToleranceObject != null)
            {
                _motionController.setObjectValue(_processToleranceObject,
                    _motionController.ConfigHelper.CommutationSettings.ProcessTolerance);
            }

            if (_initialRotorAngleObject != null)
            {
                _motionController.setObjectValue(_initialRotorAngleObject,
                    _motionController.ConfigHelper.CommutationSettings.InitialRotorAngle.ToString());
            }

            if (_alignmentMethodObject != null)
            {
                // getValueFromAlignmentMethod reverses getAlignmentMethodFromValue used when
                // reading.
                _motionController.setObjectValue(_alignmentMethodObject,
                    SettingsCommutation.getValueFromAlignmentMethod(_motionController.ConfigHelper.CommutationSettings.AlignmentMethodDetermination));
            }

            if (_shakingTimeObject != null)
            {
                _motionController.setObjectValue(_shakingTimeObject,
                    _motionController.ConfigHelper.CommutationSettings.ShakingTime.ToString());
            }

            if (_shakingMaximumVoltageObject != null)
            {
                _motionController.setObjectValue(_shakingMaximumVoltageObject,
                    _motionController.ConfigHelper.CommutationSettings.ShakingMaximumVoltage.ToString());
            }

            if (_shakingFrequencyObject != null)
            {
                _motionController.setObjectValue(_shakingFrequencyObject,
                    _motionController.ConfigHelper.CommutationSettings.ShakingFrequency.ToString());
            }

            if (_minimumAngleVariationObject != null)
            {
                _motionController.setObjectValue(_minimumAngleVariationObject,
                    _motionController.ConfigHelper.CommutationSettings.MinimumAngleVariation.ToString());
            }
        }

        /// <summary>
        /// Refreshes both models from the objects' current Value and SyncValue in one call, passing
        /// every field in parameter order. Null fields are skipped inside UpdateModelFromMCObjects.
        /// Because onlyUpdateDriveModel is false, ConfigHelper is overwritten as well.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, _commutationSensorObject, _initialAngleObject, _processTimeObject, _processCurrentObject,
                _processToleranceObject, _initialRotorAngleObject, _referenceSensorObject, _alignmentMethodObject, _shakingTimeObject,
                _shakingMaximumVoltageObject, _shakingFrequencyObject, _minimumAngleVariationObject);
        }

        /// <summary>
        /// Builds the review rows, each carrying the friendly name, the ConfigHelperSync value, the
        /// ConfigHelper value, a unit text and whether the two match. Sensor rows and the method
        /// row come first. The forced-alignment rows and the rotor-angle row depend on
        /// ConfigHelper's initial angle method, whereas AreNotSynchedValues tests
        /// ConfigHelperSync's. Row names are the keys that WriteParametersToDrive later looks up.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> informationRows = new ObservableCollection<ReviewParameterInfo>();
            #region Commutation_sensor
            if (_commutationSensorObject != null)
            {
                // Sensors are displayed through GetLocalizedDescription but matched by comparing
                // the enum values themselves.
                informationRows.Add(new ReviewParameterInfo(
                    COMMUTATION_SENSOR_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.CommutationSettings.CommutationSensor.GetLocalizedDescription(),
                    _motionController.ConfigHelper.CommutationSettings.CommutationSensor.GetLocalizedDescription(),
                    "-",
                    _motionController.ConfigHelperSync.CommutationSettings.CommutationSensor == _motionController.ConfigHelper.CommutationSettings.CommutationSensor));
            }
            #endregion
            #region Reference_sensor
            if (_referenceSensorObject != null)
            {
                informationRows.Add(new ReviewParameterInfo(
                    REFERENCE_SENSOR_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.CommutationSettings.ReferenceSensor.GetLocalizedDescription(),
                    _motionController.ConfigHelper.CommutationSettings.ReferenceSensor.GetLocalizedDescription(),
                    "-",
                    _motionController.ConfigHelperSync.CommutationSettings.ReferenceSensor == _motionController.ConfigHelper.CommutationSettings.ReferenceSensor));
            }
            #endregion
            #region Initial_angle_determination_method
            // The method row also needs a non-empty list of possible methods in ConfigHelper; with
            // an empty list the row is omitted even though the object exists.
            if (_initialAngleObject != null && _motionController.ConfigHelper.CommutationSettings.InitialAngleDeterminationValues.Count > 0)
            {
                informationRows.Add(new ReviewParameterInfo(
                    INITIAL_ANGLE_DETERMINATION_METHOD_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.CommutationSettings.InitialAngleDetermination,
                    _motionController.ConfigHelper.CommutationSettings.InitialAngleDetermination,
                    "-",
                    _motionController.ConfigHelperSync.CommutationSettings.InitialAngleDetermination == _motionController.ConfigHelper.CommutationSettings.InitialAngleDetermination));
            }
            #endregion
            #region Forced_alignment_method_info
            // Chosen by the application-side method, so selecting forced alignment in the
            // application shows these rows even while the synced model still holds another method.
            if (_motionController.ConfigHelper.CommutationSettings.InitialAngleDetermination == "Forced alignment method")
            {
                #region Process_time
                if (_processTimeObject != null)
                {
                    informationRows.Add(new ReviewParameterInfo(
                        PROCESS_TIME_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.CommutationSettings.ProcessTime,
                        _motionController.ConfigHelper.CommutationSettings.ProcessTime,
                        "ms",
                        _motionController.ConfigHelperSync.CommutationSettings.ProcessTime ==
                        _motionController.ConfigHelper.CommutationSettings.ProcessTime));
                }
                #endregion
                #region Process_current
                if (_processCurrentObject != null)
                {
                    informationRows.Add(new ReviewParameterInfo(
                        PROCESS_CURRENT_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.CommutationSettings.ProcessCurrent.ToString(),
                        _motionController.ConfigHelper.CommutationSettings.ProcessCurrent.ToString(),
                        "ms",
                        _motionController.ConfigHelperSync.CommutationSettings.ProcessCurrent ==
                        _motionController.ConfigHelper.CommutationSettings.ProcessCurrent));
                }
                #endregion
                #region Process_tolerance
                if (_processToleranceObject != null)
                {
                    informationRows.Add(new ReviewParameterInfo(
                        PROCESS_TOLERANCE_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.CommutationSettings.ProcessTolerance,
                        _motionController.ConfigHelper.CommutationSettings.ProcessTolerance,
                        "%",
                        _motionController.ConfigHelperSync.CommutationSettings.ProcessTolerance ==
                        _motionController.ConfigHelper.CommutationSettings.ProcessTolerance));
                }
                #endregion
                #region Alignment_method
                if (_alignmentMethodObject != null)
                {
                    informationRows.Add(new ReviewParameterInfo(
                        ALIGNMENT_METHOD_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.CommutationSettings.AlignmentMethodDetermination,
                        _motionController.ConfigHelper.CommutationSettings.AlignmentMethodDetermination,
                        "-",
                        _motionController.ConfigHelperSync.CommutationSettings.AlignmentMethodDetermination ==
                        _motionController.ConfigHelper.CommutationSettings.AlignmentMethodDetermination));
                }
                #endregion
                #region Shaking_time
                if (_shakingTimeObject != null)
                {
                    informationRows.Add(new ReviewParameterInfo(
                        SHAKING_TIME_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.CommutationSettings.ShakingTime.ToString(),
                        _motionController.ConfigHelper.CommutationSettings.ShakingTime.ToString(),
                        "ms",
                        _motionController.ConfigHelperSync.CommutationSettings.ShakingTime ==
                        _motionController.ConfigHelper.CommutationSettings.ShakingTime));
                }
                #endregion
                #region Shaking_maximum_voltage
                if (_shakingMaximumVoltageObject != null)
                {
                    // Shaking voltage and frequency are matched by comparing their ToString text.
                    informationRows.Add(new ReviewParameterInfo(
                        SHAKING_MAXIMUM_VOLTAGE_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.CommutationSettings.ShakingMaximumVoltage.ToString(),
                        _motionController.ConfigHelper.CommutationSettings.ShakingMaximumVoltage.ToString(),
                        "‰ Vbus",
                        _motionController.ConfigHelperSync.CommutationSettings.ShakingMaximumVoltage.ToString() ==
                        _motionController.ConfigHelper.CommutationSettings.ShakingMaximumVoltage.ToString()));
                }
                #endregion
                #region Shaking_frequency
                if (_shakingFrequencyObject != null)
                {
                    informationRows.Add(new ReviewParameterInfo(
                        SHAKING_FREQUENCY_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.CommutationSettings.ShakingFrequency.ToString(),
                        _motionController.ConfigHelper.CommutationSettings.ShakingFrequency.ToString(),
                        "mHz",
                        _motionController.ConfigHelperSync.CommutationSettings.ShakingFrequency.ToString() ==
                        _motionController.ConfigHelper.CommutationSettings.ShakingFrequency.ToString()));
                }
                #endregion
                #region Minimum_angle_variation
                if (_minimumAngleVariationObject != null)
                {
                    // Minimum angle variation is displayed in user position units through
                    // GetPositionUserValue, with PositionUnit as the unit text. The match flag,
                    // however, compares the stored values as text.
                    informationRows.Add(new ReviewParameterInfo(
                        MINIMUM_ANGLE_VARIATION_FRIENDLY_TEXT,
                        _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.CommutationSettings.MinimumAngleVariation).ToString(),
                        _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.CommutationSettings.MinimumAngleVariation).ToString(),
                        _motionController.UnitsConverter.PositionUnit,
                        _motionController.ConfigHelperSync.CommutationSettings.MinimumAngleVariation.ToString() ==
                        _motionController.ConfigHelper.CommutationSettings.MinimumAngleVariation.ToString()));
                }
                #endregion
                #region Alignment_method
                // Adds an alignment row only when the possible-methods list is non-empty and no
                // row with that name exists yet, so the name never appears twice in the
                // collection.
                if (_alignmentMethodObject != null && _motionController.ConfigHelper.CommutationSettings.AlignmentMethodDeterminationValues.Count > 0 &&
                    !informationRows.Any(row => row.Name == ALIGNMENT_METHOD_FRIENDLY_TEXT))
                {
                    informationRows.Add(new ReviewParameterInfo(
                        ALIGNMENT_METHOD_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.CommutationSettings.AlignmentMethodDetermination,
                        _motionController.ConfigHelper.CommutationSettings.AlignmentMethodDetermination,
                        "-",
                        _motionController.ConfigHelperSync.CommutationSettings.AlignmentMethodDetermination ==
                        _motionController.ConfigHelper.CommutationSettings.AlignmentMethodDetermination));
                }
                #endregion
            }
            #endregion
            #region Initial_rotor_angle
            // Shown only when the object exists and ConfigHelper's method is a known initial rotor
            // position, with "rad" as its unit text.
            if (_initialRotorAngleObject != null && _motionController.ConfigHelper.CommutationSettings.InitialAngleDetermination == "Initial rotor position known")
            {
                informationRows.Add(new ReviewParameterInfo(
                    INITIAL_ROTOR_ANGLE_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.CommutationSettings.InitialRotorAngle.ToString(),
                    _motionController.ConfigHelper.CommutationSettings.InitialRotorAngle.ToString(),
                    "rad",
                    _motionController.ConfigHelperSync.CommutationSettings.InitialRotorAngle ==
                    _motionController.ConfigHelper.CommutationSettings.InitialRotorAngle));
            }
            #endregion
            return informationRows;
        }

        /// <summary>
        /// Builds a plain-text summary from ConfigHelper only, headed by the localized category
        /// name, " resume:" and a blank line. Each line needs its object to exist, and the two
        /// method lines also need a non-empty list of possible values. The alignment line has no
        /// trailing newline because it comes last. With only the sensor object present, the result
        /// is the heading plus one "Commutation sensor = ..." line.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            var resume = Category.Commutation.GetLocalizedDescription() + " resume:\n\n";

            if (_commutationSensorObject != null)
            {
                resume += "Commutation sensor = " +
                          _motionController.ConfigHelper.CommutationSettings.CommutationSensor.GetLocalizedDescription()
                          + "\n";
            }
            if (_initialAngleObject != null && _motionController.ConfigHelper.CommutationSettings.InitialAngleDeterminationValues.Count > 0)
            {
                resume += "Initial angle determination method = " +
                          _motionController.ConfigHelper.CommutationSettings.InitialAngleDetermination
                          + "\n";
            }
            if (_alignmentMethodObject != null && _motionController.ConfigHelper.CommutationSettings.AlignmentMethodDeterminationValues.Count > 0)
            {
                resume += "Alignment method = " +
                          _motionController.ConfigHelper.CommutationSettings.AlignmentMethodDetermination;
            }
            return resume;
        }

        /// <summary>
        /// This category contributes no motion parameters; callers get an empty collection rather
        /// than null.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
