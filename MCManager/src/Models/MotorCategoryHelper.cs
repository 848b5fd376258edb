/*
 * Moves motor parameters between a motion controller's object dictionary, the drive and two
 * in-memory settings models: ConfigHelper, which holds the values being edited, and
 * ConfigHelperSync, which is compared against it. GetMCObjects has to run first, because the other
 * overrides work only on the objects it looked up and skip any that are null. Reads and writes
 * funnel through UpdateModelFromMCObjects, which copies each object's Value into ConfigHelper and
 * its SyncValue into ConfigHelperSync and converts raw numbers to user units on the way. Derived
 * currents are scaled against the rated current, so rated current is taken first wherever both
 * come from objects. The review rows, the sync check and the summary text set the two models side
 * by side, filtered by motor type.
 */
using MCLIB_NET;
using MCManager.Models.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Supplies the motor-specific overrides of BaseCategoryHelper. Every override reaches the
    /// controller through the inherited _motionController member and shares the object fields
    /// below, so the order the base class calls them in matters: lookup first, then dictionary and
    /// model updates, reads, review and writes.
    /// </summary>
    public class MotorCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// One dictionary object per motor parameter, eighteen in all, assigned only by
        /// GetMCObjects. Until that method succeeds they stay null, and a null field is skipped by
        /// the read, dictionary-update, review-row and summary methods, which each test it before
        /// use.
        /// </summary>
        private MCObject _ratedCurrentObject;
        private MCObject _resistanceObject;
        private MCObject _peakCurrentObject;
        private MCObject _peakTimeObject;
        private MCObject _inductanceObject;
        private MCObject _maxCurrentObject;
        private MCObject _processCurrentObject;
        private MCObject _maxSpeedObject;
        private MCObject _ratedTorqueObject;
        private MCObject _strokeObject;
        private MCObject _polePitchObject;
        private MCObject _torqueConstantObject;
        private MCObject _microstepBitsObject;
        private MCObject _enhancedCurrentModeObject;
        private MCObject _runCurrentObject;
        private MCObject _standbyCurrentObject;
        private MCObject _numberStepsPerRevolutionObject;
        private MCObject _pairPolesObject;

        /// <summary>
        /// Row labels used twice: GetFriendlyCategoryInfo gives them to ReviewParameterInfo as the
        /// row name, and WriteParametersToDrive searches the review list for the same text to
        /// decide what to write. Renaming one here renames both sides together. Parameters without
        /// a constant take their label from a *Text property of MotorSettings instead, which both
        /// methods read the same way.
        /// </summary>
        const string STROKE_FRIENDLY_TEXT = "Stroke";
        const string PEAK_TIME_FRIENDLY_TEXT = "Peak time";
        const string MAX_MOTOR_SPEED_FRIENDLY_TEXT = "Max permissible speed";
        const string PAIR_POLES_FRIENDLY_TEXT = "Motor pair poles";
        const string LINEAR_POLE_PITCH_FRIENDLY_TEXT = "Pole pitch";
        const string STEPPER_MICROSTEP_BITS_FRIENDLY_TEXT = "# of microstep bits";
        const string ENHANCED_CURRENT_MODE_FRIENDLY_TEXT = "Enhanced current mode";
        const string STEPPER_RUN_CURRENT_FRIENDLY_TEXT = "Stepper run current";
        const string STEPPER_STANDBY_CURRENT_FRIENDLY_TEXT = "Stepper standby current";
        const string STEPPER_STEPS_PER_REVOLUTION_FRIENDLY_TEXT = "Stepper steps / revolution";

        /// <summary>
        /// Re-entry guard for the steps-per-revolution block of UpdateModelFromMCObjects. It is
        /// static, so it is shared by every instance of this helper: while one call is assigning
        /// StepperStepsPerRevolution to the models, any nested call that reaches the same block,
        /// from any instance, skips it instead of assigning again.
        /// </summary>
        static bool _isUpdatingUnitRelatedParameterInUpdateableCategoryWhenRecalculatingUnits = false;

        /// <summary>
        /// Only hands the controller to the base class. No object is looked up here, so every field
        /// stays null until GetMCObjects runs, and until then the other overrides find nothing to
        /// read, write or show.
        /// </summary>
        public MotorCategoryHelper(MotionController motionController) : base(motionController) { }

        /// <summary>
        /// Copies dictionary objects into the settings models. Each non-null argument drives one
        /// block: its Value goes into ConfigHelper unless onlyUpdateDriveModel is true, and its
        /// SyncValue goes into ConfigHelperSync whenever the block runs. Most callers pass a single
        /// object by name; UpdateModelsFromDictionary passes all eighteen at once. The blocks run
        /// in a fixed order, and rated current comes before every current that is converted with
        /// it.
        /// </summary>
        static void UpdateModelFromMCObjects(MotionController motionController,
                                             bool onlyUpdateDriveModel,
                                             MCObject ratedCurrentObject = null,
                                             MCObject resistanceObject = null,
                                             MCObject peakCurrentObject = null,
                                             MCObject peakTimeObject = null,
                                             MCObject inductanceObject = null,
                                             MCObject maxCurrentObject = null,
                                             MCObject processCurrentObject = null,
                                             MCObject maxSpeedObject = null,
                                             MCObject ratedTorqueObject = null,
                                             MCObject strokeObject = null,
                                             MCObject polePitchObject = null,
                                             MCObject torqueConstantObject = null,
                                             MCObject microstepBitsObject = null,
                                             MCObject enhancedCurrentModeObject = null,
                                             MCObject runCurrentObject = null,
                                             MCObject standbyCurrentObject = null,
                                             MCObject numberStepsPerRevolutionObject = null,
                                             MCObject pairPolesObject = null)
        {
            // Rated current must be handled first: max, process, peak, run and standby currents
            // below are converted by GetCurrentUserValue using MotorRatedCurrent of the same
            // model. When several objects arrive in one call, they are therefore scaled with the
            // rated current just stored, not the previous one.
            if (ratedCurrentObject != null)
            {
                // With onlyUpdateDriveModel true, as after a write, ConfigHelper keeps whatever
                // the user entered and only ConfigHelperSync moves; with false, as after a read or
                // a dictionary refresh, both models take the object's values.
                if (onlyUpdateDriveModel == false)
                {
                    // The raw unsigned 32-bit number is stored without scaling; the review row and
                    // the summary label it mA.
                    motionController.ConfigHelper.MotorSettings.MotorRatedCurrent = DataConverter.getNumericValueU32(ratedCurrentObject.Value);
                }
                motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent = DataConverter.getNumericValueU32(ratedCurrentObject.SyncValue);
            }

            if (maxCurrentObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // The raw unsigned 16-bit value is turned into the user figure by
                    // GetCurrentUserValue with this model's rated current.
                    // UpdateDictionaryFromApplicationModel applies GetCurrentDriveValue with the
                    // same rated current for the opposite direction, so the pair has to stay
                    // consistent.
                    motionController.ConfigHelper.SystemProtectionSettings.MaxCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(maxCurrentObject.Value));
                }
                // The sync side converts with ConfigHelperSync's own rated current, so each model
                // is scaled with its own figure even while the two rated currents differ.
                motionController.ConfigHelperSync.SystemProtectionSettings.MaxCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(maxCurrentObject.SyncValue));
            }

            if (processCurrentObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Process current is stored in CommutationSettings rather than MotorSettings,
                    // but it is scaled against the motor rated current exactly like max current.
                    motionController.ConfigHelper.CommutationSettings.ProcessCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(processCurrentObject.Value));
                }
                motionController.ConfigHelperSync.CommutationSettings.ProcessCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(processCurrentObject.SyncValue));
            }

            if (resistanceObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Resistance is read as an unsigned 16-bit number and stored unscaled; the
                    // review row shows it in mΩ, and UpdateDictionaryFromApplicationModel writes
                    // it back as the same integer text.
                    motionController.ConfigHelper.MotorSettings.MotorResistance = DataConverter.getNumericValueU16(resistanceObject.Value);
                }
                motionController.ConfigHelperSync.MotorSettings.MotorResistance = DataConverter.getNumericValueU16(resistanceObject.SyncValue);

            }

            if (peakCurrentObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Peak current follows the same rated-current scaling as max current, so its
                    // user value changes whenever the rated current it was converted with changes.
                    motionController.ConfigHelper.MotorSettings.PeakCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(peakCurrentObject.Value));
                }
                motionController.ConfigHelperSync.MotorSettings.PeakCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(peakCurrentObject.SyncValue));
            }

            if (peakTimeObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // The model keeps peak time as text. The number is formatted here, and
                    // UpdateDictionaryFromApplicationModel hands the text back to the dictionary
                    // unchanged, so whatever string sits in the model is what the object receives.
                    motionController.ConfigHelper.MotorSettings.PeakTime = DataConverter.getNumericValueU16(peakTimeObject.Value).ToString();
                }
                motionController.ConfigHelperSync.MotorSettings.PeakTime = DataConverter.getNumericValueU16(peakTimeObject.SyncValue).ToString();
            }

            if (inductanceObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Division by 100 gives the fractional inductance: raw 250 becomes 2.5, shown
                    // as mH. The reverse multiplies by 100 and rounds, so only two decimal places
                    // survive a round trip: 2.347 goes out as 235 and comes back as 2.35.
                    motionController.ConfigHelper.MotorSettings.Inductance = DataConverter.getNumericValueU16(inductanceObject.Value) / 100.0;
                }
                motionController.ConfigHelperSync.MotorSettings.Inductance = DataConverter.getNumericValueU16(inductanceObject.SyncValue) / 100.0;
            }

            if (maxSpeedObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Max speed stays in its raw unsigned 32-bit form in both models. Conversion
                    // to the user velocity unit happens only when it is displayed, through
                    // UnitsConverter.GetVelocityUserValue, in the review row and the summary.
                    motionController.ConfigHelper.MotorSettings.MaxMotorSpeed = DataConverter.getNumericValueU32(maxSpeedObject.Value);
                }
                motionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed = DataConverter.getNumericValueU32(maxSpeedObject.SyncValue);
            }

            if (ratedTorqueObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Rated torque is stored raw; its display unit comes from
                    // UnitsConverter.GetRatedTorqueUnits and no scaling is applied in either
                    // direction.
                    motionController.ConfigHelper.MotorSettings.MotorRatedTorque = DataConverter.getNumericValueU32(ratedTorqueObject.Value);
                }
                motionController.ConfigHelperSync.MotorSettings.MotorRatedTorque = DataConverter.getNumericValueU32(ratedTorqueObject.SyncValue);
            }

            if (strokeObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Division by 1000 gives the stroke: raw 12500 becomes 12.5, shown in mm.
                    // UpdateDictionaryFromApplicationModel multiplies by 1000, rounds and passes
                    // the result through checkBoundaries for UInt32 on the way back.
                    motionController.ConfigHelper.MotorSettings.Stroke = (DataConverter.getNumericValueU32(strokeObject.Value) / 1000.0);
                }
                motionController.ConfigHelperSync.MotorSettings.Stroke = (DataConverter.getNumericValueU32(strokeObject.SyncValue) / 1000.0);
            }

            if (polePitchObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Pole pitch uses the same factor of 1000 as stroke: raw 3200 becomes 3.2 mm,
                    // and the dictionary update reverses it the same way.
                    motionController.ConfigHelper.MotorSettings.LinearPolePitch = (DataConverter.getNumericValueU32(polePitchObject.Value) / 1000.0);
                }
                motionController.ConfigHelperSync.MotorSettings.LinearPolePitch = (DataConverter.getNumericValueU32(polePitchObject.SyncValue) / 1000.0);
            }

            if (torqueConstantObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Read as an unsigned 32-bit integer but kept as text in the model, where it
                    // can be edited freely; UpdateDictionaryFromApplicationModel parses and rounds
                    // it before it returns to the dictionary.
                    motionController.ConfigHelper.MotorSettings.TorqueConstant = DataConverter.getNumericValueU32(torqueConstantObject.Value).ToString();
                }
                motionController.ConfigHelperSync.MotorSettings.TorqueConstant = DataConverter.getNumericValueU32(torqueConstantObject.SyncValue).ToString();
            }

            if (microstepBitsObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Microstep bits are read as a single byte and stored unchanged; the stepper
                    // checks compare this number with the value mapped from the first entry of
                    // StepperMicrostepBitsValues.
                    motionController.ConfigHelper.MotorSettings.StepperMicrostepBits = DataConverter.getNumericValueU8(microstepBitsObject.Value);
                }
                motionController.ConfigHelperSync.MotorSettings.StepperMicrostepBits = DataConverter.getNumericValueU8(microstepBitsObject.SyncValue);
            }

            if (enhancedCurrentModeObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Any nonzero byte counts as enabled, so raw 1 and raw 2 both give true; the
                    // dictionary update writes back only "1" or "0".
                    motionController.ConfigHelper.MotorSettings.UseEnhancedCurrentMode = (DataConverter.getNumericValueU8(enhancedCurrentModeObject.Value) != 0);
                }
                motionController.ConfigHelperSync.MotorSettings.UseEnhancedCurrentMode = (DataConverter.getNumericValueU8(enhancedCurrentModeObject.SyncValue) != 0);
            }

            if (runCurrentObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Run current is scaled against rated current like the other currents but
                    // stored as text. UpdateDictionaryFromApplicationModel parses it with
                    // getNumericValueU16 before converting it back with GetCurrentDriveValue.
                    motionController.ConfigHelper.MotorSettings.StepperRunCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(runCurrentObject.Value)).ToString();
                }
                motionController.ConfigHelperSync.MotorSettings.StepperRunCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(runCurrentObject.SyncValue)).ToString();
            }

            if (standbyCurrentObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Standby current follows the same path as run current: scaled to a user value
                    // here, held as text, parsed and converted back for the dictionary.
                    motionController.ConfigHelper.MotorSettings.StepperStandByCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(standbyCurrentObject.Value)).ToString();
                }
                motionController.ConfigHelperSync.MotorSettings.StepperStandByCurrent = SettingsSystemProtections.GetCurrentUserValue(motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(standbyCurrentObject.SyncValue)).ToString();
            }

            // Skipped while the static guard is set, so a nested call that arrives during the
            // assignments below does not enter this block a second time. The guard is raised
            // before either model is touched.
            if (numberStepsPerRevolutionObject != null && _isUpdatingUnitRelatedParameterInUpdateableCategoryWhenRecalculatingUnits == false)
            {
                _isUpdatingUnitRelatedParameterInUpdateableCategoryWhenRecalculatingUnits = true;
                if (onlyUpdateDriveModel == false)
                {
                    motionController.ConfigHelper.MotorSettings.StepperStepsPerRevolution = DataConverter.getNumericValueU16(numberStepsPerRevolutionObject.Value).ToString();
                }
                motionController.ConfigHelperSync.MotorSettings.StepperStepsPerRevolution = DataConverter.getNumericValueU16(numberStepsPerRevolutionObject.SyncValue).ToString();
                // Lowered once both models have their text, so the next top-level call updates
                // steps per revolution normally.
                _isUpdatingUnitRelatedParameterInUpdateableCategoryWhenRecalculatingUnits = false;
            }

            if (pairPolesObject != null)
            {
                if (onlyUpdateDriveModel == false)
                {
                    // Pair poles are read as one byte and kept as text; the review row compares
                    // the two text values directly.
                    motionController.ConfigHelper.MotorSettings.PairPoles = DataConverter.getNumericValueU8(pairPolesObject.Value).ToString();
                }
                motionController.ConfigHelperSync.MotorSettings.PairPoles = DataConverter.getNumericValueU8(pairPolesObject.SyncValue).ToString();
            }
        }

        /// <summary>
        /// Looks up every motor object from the controller by index and sub-index. The lookups are
        /// all-or-nothing: if any one throws, every field is set back to null and the exception is
        /// passed on, so no mix of newly found and previously held objects remains and later calls
        /// skip every parameter until a lookup succeeds.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                // Index and sub-index are given as hex strings, and each pair is bound to the
                // field on its left. Several fields share index 0x2700, 0x2701 or 0x2702 and
                // differ only by sub-index, so a change of sub-index here moves a field to a
                // different parameter.
                this._ratedCurrentObject = _motionController.getObjectByIndex("0x6075", "0x00");
                this._resistanceObject = _motionController.getObjectByIndex("0x2701", "0x01");
                this._maxSpeedObject = _motionController.getObjectByIndex("0x6080", "0x00");
                this._strokeObject = _motionController.getObjectByIndex("0x2701", "0x05");
                this._ratedTorqueObject = _motionController.getObjectByIndex("0x6076", "0x0");
                this._torqueConstantObject = _motionController.getObjectByIndex("0x2701", "0x06");
                this._inductanceObject = _motionController.getObjectByIndex("0x2701", "0x02");
                this._peakCurrentObject = _motionController.getObjectByIndex("0x2702", "0x01");
                this._maxCurrentObject = _motionController.getObjectByIndex("0x6073", "0x00");
                this._processCurrentObject = _motionController.getObjectByIndex("0x2306", "0x02");
                this._peakTimeObject = _motionController.getObjectByIndex("0x2702", "0x02");
                this._microstepBitsObject = _motionController.getObjectByIndex("0x2700", "0x01");
                this._enhancedCurrentModeObject = _motionController.getObjectByIndex("0x2700", "0x06");
                this._runCurrentObject = _motionController.getObjectByIndex("0x2700", "0x02");
                this._standbyCurrentObject = _motionController.getObjectByIndex("0x2700", "0x03");
                this._numberStepsPerRevolutionObject = _motionController.getObjectByIndex("0x2700", "0x04");
                this._pairPolesObject = _motionController.getObjectByIndex("0x2301", "0x00");
                this._polePitchObject = _motionController.getObjectByIndex("0x2701", "0x03");
            }
            catch
            {
                // Clears every field, including those already assigned earlier in this attempt, so
                // a failure partway through leaves no half-filled set behind.
                this._ratedCurrentObject = null;
                this._resistanceObject = null;
                this._maxSpeedObject = null;
                this._strokeObject = null;
                this._ratedTorqueObject = null;
                this._torqueConstantObject = null;
                this._inductanceObject = null;
                this._peakCurrentObject = null;
                this._maxCurrentObject = null;
                this._processCurrentObject = null;
                this._peakTimeObject = null;
                this._microstepBitsObject = null;
                this._enhancedCurrentModeObject = null;
                this._runCurrentObject = null;
                this._standbyCurrentObject = null;
                this._numberStepsPerRevolutionObject = null;
                this._pairPolesObject = null;
                this._polePitchObject = null;
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as ConfigHelper and ConfigHelperSync disagree on any motor value
        /// checked here, and false only when all applicable comparisons match. Values that belong
        /// to one motor family are compared only when ConfigHelper's motor type is in that family.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            // Values compared for every motor type. The first mismatch returns true without
            // looking at the rest.
            if ((_motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent != _motionController.ConfigHelper.MotorSettings.MotorRatedCurrent) ||
                (_motionController.ConfigHelperSync.MotorSettings.PeakCurrent != _motionController.ConfigHelper.MotorSettings.PeakCurrent) ||
                (_motionController.ConfigHelperSync.MotorSettings.PeakTime != _motionController.ConfigHelper.MotorSettings.PeakTime) ||
                (_motionController.ConfigHelperSync.MotorSettings.MotorRatedTorque != _motionController.ConfigHelper.MotorSettings.MotorRatedTorque) ||
                (_motionController.ConfigHelperSync.MotorSettings.Inductance != _motionController.ConfigHelper.MotorSettings.Inductance) ||
                (_motionController.ConfigHelperSync.MotorSettings.MotorResistance != _motionController.ConfigHelper.MotorSettings.MotorResistance) ||
                (_motionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed != _motionController.ConfigHelper.MotorSettings.MaxMotorSpeed) ||
                (_motionController.ConfigHelperSync.MotorSettings.Stroke != _motionController.ConfigHelper.MotorSettings.Stroke) ||
                (_motionController.ConfigHelperSync.MotorSettings.TorqueConstant != _motionController.ConfigHelper.MotorSettings.TorqueConstant))
            {
                return true;
            }

            // Pair poles count only for rotary brushless motors, the same type for which
            // GetFriendlyCategoryInfo shows the pair-poles row.
            if (SettingsMotor.IsRotaryBrushless(_motionController.ConfigHelper.MotorSettings.MotorType) &&
                (_motionController.ConfigHelperSync.MotorSettings.PairPoles != _motionController.ConfigHelper.MotorSettings.PairPoles))
            {
                return true;
            }

            // Pole pitch counts only for linear brushless motors, matching the pole-pitch review
            // row.
            if (SettingsMotor.IsLinearBrushless(_motionController.ConfigHelper.MotorSettings.MotorType) &&
                (_motionController.ConfigHelperSync.MotorSettings.LinearPolePitch != _motionController.ConfigHelper.MotorSettings.LinearPolePitch))
            {
                return true;
            }

            // Stepper-only values; for other motor types none of them can make the result true.
            if (_motionController.ConfigHelper.MotorSettings.MotorType == MotorTypes.Stepper)
            {
                // Enhanced current mode counts only while ConfigHelper's microstep bits differ
                // from the value mapped from the first entry of StepperMicrostepBitsValues.
                // GetFriendlyCategoryInfo applies the same test before showing that row, so the
                // check and the review stay in step. Indexing [0] requires the list to hold at
                // least one entry.
                if ((_motionController.ConfigHelper.MotorSettings.StepperMicrostepBits != SettingsMotor.getValueFromStepperMicroStepBits(_motionController.ConfigHelper.MotorSettings.StepperMicrostepBitsValues[0])) &&
                    (_motionController.ConfigHelperSync.MotorSettings.UseEnhancedCurrentMode != _motionController.ConfigHelper.MotorSettings.UseEnhancedCurrentMode))
                {
                    return true;
                }

                // Any other stepper mismatch, StepperPhases included, also counts as not
                // synchronised.
                if ((_motionController.ConfigHelperSync.MotorSettings.StepperMicrostepBits != _motionController.ConfigHelper.MotorSettings.StepperMicrostepBits) ||
                    (_motionController.ConfigHelperSync.MotorSettings.StepperRunCurrent != _motionController.ConfigHelper.MotorSettings.StepperRunCurrent) ||
                    (_motionController.ConfigHelperSync.MotorSettings.StepperStandByCurrent != _motionController.ConfigHelper.MotorSettings.StepperStandByCurrent) ||
                    (_motionController.ConfigHelperSync.MotorSettings.StepperStepsPerRevolution != _motionController.ConfigHelper.MotorSettings.StepperStepsPerRevolution) ||
                    (_motionController.ConfigHelperSync.MotorSettings.StepperPhases != _motionController.ConfigHelper.MotorSettings.StepperPhases))
                {
                    return true;
                }
            }
            // Reached only when every comparison that applies to this motor type matched.
            return false;
        }

        /// <summary>
        /// Reads each looked-up object from the drive with a confirmed read, refreshes both models
        /// from the returned object and collects the IO results in read order. Rated current is
        /// read first, so the currents read after it are converted with the rated current just
        /// received. Null fields are skipped and add no entry, so the list holds between zero and
        /// eighteen results.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> ioResultList = new ObservableCollection<MCObjectIOResult>();

            if (this._ratedCurrentObject != null)
            {
                // Passing false refreshes ConfigHelper as well as ConfigHelperSync, so after a
                // read both models hold what the returned object carries, unlike after a write
                // where only the sync model moves.
                MCObjectIOResult ratedCurrentIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._ratedCurrentObject);
                UpdateModelFromMCObjects(_motionController, false, ratedCurrentObject: ratedCurrentIOResult.Object);
                ioResultList.Add(ratedCurrentIOResult);
            }

            if (this._maxCurrentObject != null)
            {
                // Read after rated current because GetCurrentUserValue, inside the model update,
                // needs MotorRatedCurrent already updated in both models.
                MCObjectIOResult maxCurrentIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._maxCurrentObject);
                UpdateModelFromMCObjects(_motionController, false, maxCurrentObject: maxCurrentIOResult.Object);
                ioResultList.Add(maxCurrentIOResult);
            }

            if (this._processCurrentObject != null)
            {
                MCObjectIOResult processCurrentOffsetIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._processCurrentObject);
                UpdateModelFromMCObjects(_motionController, false, processCurrentObject: processCurrentOffsetIOResult.Object);
                ioResultList.Add(processCurrentOffsetIOResult);
            }

            if (this._resistanceObject != null)
            {
                MCObjectIOResult resistanceIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._resistanceObject);
                UpdateModelFromMCObjects(_motionController, false, resistanceObject: resistanceIOResult.Object);
                ioResultList.Add(resistanceIOResult);
            }

            if (this._peakCurrentObject != null)
            {
                MCObjectIOResult peakCurrentIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._peakCurrentObject);
                UpdateModelFromMCObjects(_motionController, false, peakCurrentObject: peakCurrentIOResult.Object);
                ioResultList.Add(peakCurrentIOResult);
            }

            if (this._peakTimeObject != null)
            {
                MCObjectIOResult peakTimeIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._peakTimeObject);
                UpdateModelFromMCObjects(_motionController, false, peakTimeObject: peakTimeIOResult.Object);
                ioResultList.Add(peakTimeIOResult);
            }

            if (this._inductanceObject != null)
            {
                MCObjectIOResult inductanceIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._inductanceObject);
                UpdateModelFromMCObjects(_motionController, false, inductanceObject: inductanceIOResult.Object);
                ioResultList.Add(inductanceIOResult);
            }

            if (this._maxSpeedObject != null)
            {
                MCObjectIOResult maxSpeedIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._maxSpeedObject);
                UpdateModelFromMCObjects(_motionController, false, maxSpeedObject: maxSpeedIOResult.Object);
                ioResultList.Add(maxSpeedIOResult);
            }

            if (this._ratedTorqueObject != null)
            {
                MCObjectIOResult ratedTorqueIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._ratedTorqueObject);
                UpdateModelFromMCObjects(_motionController, false, ratedTorqueObject: ratedTorqueIOResult.Object);
                ioResultList.Add(ratedTorqueIOResult);
            }

            if (this._strokeObject != null)
            {
                MCObjectIOResult strokeIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._strokeObject);
                UpdateModelFromMCObjects(_motionController, false, strokeObject: strokeIOResult.Object);
                ioResultList.Add(strokeIOResult);
            }

            if (this._polePitchObject != null)
            {
                MCObjectIOResult polePitchIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._polePitchObject);
                UpdateModelFromMCObjects(_motionController, false, polePitchObject: polePitchIOResult.Object);
                ioResultList.Add(polePitchIOResult);
            }

            if (this._torqueConstantObject != null)
            {
                MCObjectIOResult torqueConstantIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._torqueConstantObject);
                UpdateModelFromMCObjects(_motionController, false, torqueConstantObject: torqueConstantIOResult.Object);
                ioResultList.Add(torqueConstantIOResult);
            }

            if (this._microstepBitsObject != null)
            {
                MCObjectIOResult microstepBitsIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._microstepBitsObject);
                UpdateModelFromMCObjects(_motionController, false, microstepBitsObject: microstepBitsIOResult.Object);
                ioResultList.Add(microstepBitsIOResult);
            }

            if (this._enhancedCurrentModeObject != null)
            {
                MCObjectIOResult enhancedCurrentModeIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._enhancedCurrentModeObject);
                UpdateModelFromMCObjects(_motionController, false, enhancedCurrentModeObject: enhancedCurrentModeIOResult.Object);
                ioResultList.Add(enhancedCurrentModeIOResult);
            }

            if (this._runCurrentObject != null)
            {
                MCObjectIOResult runCurrentIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._runCurrentObject);
                UpdateModelFromMCObjects(_motionController, false, runCurrentObject: runCurrentIOResult.Object);
                ioResultList.Add(runCurrentIOResult);
            }

            if (this._standbyCurrentObject != null)
            {
                MCObjectIOResult standbyCurrentIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._standbyCurrentObject);
                UpdateModelFromMCObjects(_motionController, false, standbyCurrentObject: standbyCurrentIOResult.Object);
                ioResultList.Add(standbyCurrentIOResult);
            }

            if (this._numberStepsPerRevolutionObject != null)
            {
                // This model update passes through the static guard in UpdateModelFromMCObjects,
                // like every other steps-per-revolution update.
                MCObjectIOResult numberStepsPerRevolutionIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._numberStepsPerRevolutionObject);
                UpdateModelFromMCObjects(_motionController, false, numberStepsPerRevolutionObject: numberStepsPerRevolutionIOResult.Object);
                ioResultList.Add(numberStepsPerRevolutionIOResult);
            }

            if (this._pairPolesObject != null)
            {
                MCObjectIOResult pairPolesIOResult = _motionController.readMCObjectFromNetworkConfirmed(this._pairPolesObject);
                UpdateModelFromMCObjects(_motionController, false, pairPolesObject: pairPolesIOResult.Object);
                ioResultList.Add(pairPolesIOResult);
            }

            // Holds one result per object actually read, in the order above.
            return ioResultList;
        }

        /// <summary>
        /// Writes only the parameters whose review rows are active. Each row is found by its Name,
        /// which has to equal the label GetFriendlyCategoryInfo gave it; a missing row or IsActive
        /// false skips that parameter. After each confirmed write only the drive model is refreshed
        /// (onlyUpdateDriveModel true), so ConfigHelper keeps the edited values. Results come back
        /// in write order.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> objectIOResultsList = new ObservableCollection<MCObjectIOResult>();

            // FirstOrDefault gives null when no row has this name, and if names repeat only the
            // first matching row decides.
            ReviewParameterInfo reviewInfo = reviewValues.FirstOrDefault(value => value.Name == this._motionController.ConfigHelper.MotorSettings.MotorRatedCurrentText);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                // Once rated current is written, the current objects scaled against it are written
                // too, whether or not their own rows are active, and their drive-model values are
                // recomputed. The model update on this line runs first, so ConfigHelperSync
                // already holds the new rated current when those conversions happen.
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._ratedCurrentObject);
                UpdateModelFromMCObjects(_motionController, true, ratedCurrentObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);

                if (this._maxCurrentObject != null)
                {
                    // Each dependent write is guarded by its own null check, and its model update
                    // converts with ConfigHelperSync's rated current just stored above.
                    MCObjectIOResult postMaxCurrentWriteIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._maxCurrentObject);
                    UpdateModelFromMCObjects(_motionController, true, maxCurrentObject: postMaxCurrentWriteIOResult.Object);
                    objectIOResultsList.Add(postMaxCurrentWriteIOResult);
                }

                if (this._processCurrentObject != null)
                {
                    MCObjectIOResult postProcessCurrentWriteIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._processCurrentObject);
                    UpdateModelFromMCObjects(_motionController, true, processCurrentObject: postProcessCurrentWriteIOResult.Object);
                    objectIOResultsList.Add(postProcessCurrentWriteIOResult);
                }

                // Peak current written here is written again further down if its own row is active
                // as well; run and standby current are in the same position.
                if (this._peakCurrentObject != null)
                {
                    MCObjectIOResult peakCurrentWriteIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._peakCurrentObject);
                    UpdateModelFromMCObjects(_motionController, true, peakCurrentObject: peakCurrentWriteIOResult.Object);
                    objectIOResultsList.Add(peakCurrentWriteIOResult);
                }

                if (this._runCurrentObject != null)
                {
                    MCObjectIOResult runCurrentWriteIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._runCurrentObject);
                    UpdateModelFromMCObjects(_motionController, true, runCurrentObject: runCurrentWriteIOResult.Object);
                    objectIOResultsList.Add(runCurrentWriteIOResult);
                }

                if (this._standbyCurrentObject != null)
                {
                    MCObjectIOResult standbyCurrentWriteIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._standbyCurrentObject);
                    UpdateModelFromMCObjects(_motionController, true, standbyCurrentObject: standbyCurrentWriteIOResult.Object);
                    objectIOResultsList.Add(standbyCurrentWriteIOResult);
                }
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == this._motionController.ConfigHelper.MotorSettings.MotorResistanceText);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._resistanceObject);
                UpdateModelFromMCObjects(_motionController, true, resistanceObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            // Peak current on its own, for when its row is active; with rated current also active
            // it goes out a second time.
            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == this._motionController.ConfigHelper.MotorSettings.PeakCurrentText);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._peakCurrentObject);
                UpdateModelFromMCObjects(_motionController, true, peakCurrentObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            // Rows labelled by a local constant rather than a MotorSettings text property; the
            // constant is the same one GetFriendlyCategoryInfo uses as the row name, so the lookup
            // finds that row.
            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == PEAK_TIME_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._peakTimeObject);
                UpdateModelFromMCObjects(_motionController, true, peakTimeObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == this._motionController.ConfigHelper.MotorSettings.InductanceText);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._inductanceObject);
                UpdateModelFromMCObjects(_motionController, true, inductanceObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            // Only the displayed row is in user velocity units;
            // UpdateDictionaryFromApplicationModel places the raw MaxMotorSpeed into this object.
            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == MAX_MOTOR_SPEED_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._maxSpeedObject);
                UpdateModelFromMCObjects(_motionController, true, maxSpeedObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == this._motionController.ConfigHelper.MotorSettings.MotorRatedTorqueText);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._ratedTorqueObject);
                UpdateModelFromMCObjects(_motionController, true, ratedTorqueObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == STROKE_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._strokeObject);
                UpdateModelFromMCObjects(_motionController, true, strokeObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == this._motionController.ConfigHelper.MotorSettings.TorqueConstantText);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._torqueConstantObject);
                UpdateModelFromMCObjects(_motionController, true, torqueConstantObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            // Pole pitch is looked up whatever the motor type, but GetFriendlyCategoryInfo adds
            // its row only for linear brushless motors.
            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == LINEAR_POLE_PITCH_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._polePitchObject);
                UpdateModelFromMCObjects(_motionController, true, polePitchObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            // Stepper rows are produced only for stepper motors, so when the review list comes
            // from GetFriendlyCategoryInfo these lookups find nothing for other motor types and
            // skip.
            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == STEPPER_MICROSTEP_BITS_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._microstepBitsObject);
                UpdateModelFromMCObjects(_motionController, true, microstepBitsObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == ENHANCED_CURRENT_MODE_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._enhancedCurrentModeObject);
                UpdateModelFromMCObjects(_motionController, true, enhancedCurrentModeObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == STEPPER_RUN_CURRENT_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._runCurrentObject);
                UpdateModelFromMCObjects(_motionController, true, runCurrentObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == STEPPER_STANDBY_CURRENT_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._standbyCurrentObject);
                UpdateModelFromMCObjects(_motionController, true, standbyCurrentObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            // The model update after this write passes through the static guard in
            // UpdateModelFromMCObjects like every other steps-per-revolution update.
            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == STEPPER_STEPS_PER_REVOLUTION_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._numberStepsPerRevolutionObject);
                UpdateModelFromMCObjects(_motionController, true, numberStepsPerRevolutionObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            reviewInfo = reviewValues.FirstOrDefault(value => value.Name == PAIR_POLES_FRIENDLY_TEXT);
            if (reviewInfo != null && reviewInfo.IsActive == true)
            {
                MCObjectIOResult writeIOResult = _motionController.writeMCObjectToNetworkConfirmed(this._pairPolesObject);
                UpdateModelFromMCObjects(_motionController, true, pairPolesObject: writeIOResult.Object);
                objectIOResultsList.Add(writeIOResult);
            }

            // Contains one result per write performed, including the extra current writes
            // triggered by rated current.
            return objectIOResultsList;
        }

        /// <summary>
        /// Pushes ConfigHelper's values into the looked-up dictionary objects as strings, reversing
        /// each conversion made in UpdateModelFromMCObjects: scale factors are multiplied back and
        /// rounded, currents go through GetCurrentDriveValue with the rated current, and text-held
        /// values pass as they are. Only ConfigHelper is read; ConfigHelperSync is not touched
        /// here. WriteParametersToDrive then writes these same objects.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (this._inductanceObject != null)
            {
                // Inductance 2.5 becomes 250 after multiplying by 100 and rounding to zero
                // decimals; checkBoundaries is given DataTypeValue.UInt16 before the result is
                // turned into text.
                _motionController.setObjectValue(this._inductanceObject, DataConverter.checkBoundaries(Math.Round((_motionController.ConfigHelper.MotorSettings.Inductance * 100.0), 0), DataTypeValue.UInt16).ToString());
            }
            if (this._resistanceObject != null)
            {
                // Resistance, max speed, rated torque and rated current are stored unscaled, so
                // their numbers are handed over as plain text.
                _motionController.setObjectValue(this._resistanceObject, _motionController.ConfigHelper.MotorSettings.MotorResistance.ToString());
            }
            if (this._maxSpeedObject != null)
            {
                _motionController.setObjectValue(this._maxSpeedObject, _motionController.ConfigHelper.MotorSettings.MaxMotorSpeed.ToString());
            }
            if (this._strokeObject != null)
            {
                // Stroke 12.5 becomes 12500; the same multiply, round and checkBoundaries step as
                // inductance, but with UInt32.
                _motionController.setObjectValue(this._strokeObject, DataConverter.checkBoundaries(Math.Round((_motionController.ConfigHelper.MotorSettings.Stroke * 1000.0), 0), DataTypeValue.UInt32).ToString());
            }
            if (this._ratedTorqueObject != null)
            {
                _motionController.setObjectValue(this._ratedTorqueObject, _motionController.ConfigHelper.MotorSettings.MotorRatedTorque.ToString());
            }
            if (this._torqueConstantObject != null)
            {
                // The model holds torque constant as text, so it is parsed to a double and rounded
                // to zero decimals first: "12.6" goes out as "13".
                _motionController.setObjectValue(this._torqueConstantObject, Math.Round(DataConverter.getNumericValueDouble(_motionController.ConfigHelper.MotorSettings.TorqueConstant), 0).ToString());
            }
            if (this._ratedCurrentObject != null)
            {
                _motionController.setObjectValue(this._ratedCurrentObject, _motionController.ConfigHelper.MotorSettings.MotorRatedCurrent.ToString());
            }
            if (this._maxCurrentObject != null)
            {
                // Converts with ConfigHelper's MotorRatedCurrent, not with the rated current
                // object, so the order of these blocks does not change the result;
                // GetCurrentDriveValue is the counterpart of GetCurrentUserValue used at read
                // time.
                _motionController.setObjectValue(this._maxCurrentObject, SettingsSystemProtections.GetCurrentDriveValue(_motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, _motionController.ConfigHelper.SystemProtectionSettings.MaxCurrent).ToString());
            }
            if (this._processCurrentObject != null)
            {
                _motionController.setObjectValue(this._processCurrentObject, SettingsSystemProtections.GetCurrentDriveValue(_motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, _motionController.ConfigHelper.CommutationSettings.ProcessCurrent).ToString());
            }
            if (this._peakCurrentObject != null)
            {
                _motionController.setObjectValue(this._peakCurrentObject, SettingsSystemProtections.GetCurrentDriveValue(_motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, _motionController.ConfigHelper.MotorSettings.PeakCurrent).ToString());
            }
            if (this._peakTimeObject != null)
            {
                // Peak time is already text in the model and is handed over without conversion.
                _motionController.setObjectValue(this._peakTimeObject, _motionController.ConfigHelper.MotorSettings.PeakTime);
            }
            if (this._microstepBitsObject != null)
            {
                _motionController.setObjectValue(this._microstepBitsObject, _motionController.ConfigHelper.MotorSettings.StepperMicrostepBits.ToString());
            }
            if (this._enhancedCurrentModeObject != null)
            {
                // The boolean becomes "1" or "0", the form the model update reads back as nonzero
                // or zero.
                _motionController.setObjectValue(this._enhancedCurrentModeObject, _motionController.ConfigHelper.MotorSettings.UseEnhancedCurrentMode ? "1" : "0");
            }
            if (this._runCurrentObject != null)
            {
                // Run current is text in the model, so getNumericValueU16 parses it before
                // GetCurrentDriveValue converts it with the rated current; standby current below
                // follows the same route.
                _motionController.setObjectValue(this._runCurrentObject, SettingsSystemProtections.GetCurrentDriveValue(_motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(_motionController.ConfigHelper.MotorSettings.StepperRunCurrent)).ToString());
            }
            if (this._standbyCurrentObject != null)
            {
                _motionController.setObjectValue(this._standbyCurrentObject, SettingsSystemProtections.GetCurrentDriveValue(_motionController.ConfigHelper.MotorSettings.MotorRatedCurrent, DataConverter.getNumericValueU16(_motionController.ConfigHelper.MotorSettings.StepperStandByCurrent)).ToString());
            }
            if (this._numberStepsPerRevolutionObject != null)
            {
                // Steps per revolution and pair poles are already text and go across unchanged.
                _motionController.setObjectValue(this._numberStepsPerRevolutionObject, _motionController.ConfigHelper.MotorSettings.StepperStepsPerRevolution);
            }
            if (this._pairPolesObject != null)
            {
                _motionController.setObjectValue(this._pairPolesObject, _motionController.ConfigHelper.MotorSettings.PairPoles);
            }
            if (this._polePitchObject != null)
            {
                // Pole pitch 3.2 becomes 3200, using the same factor of 1000 and UInt32 bounds
                // check as stroke.
                _motionController.setObjectValue(this._polePitchObject, DataConverter.checkBoundaries(Math.Round((_motionController.ConfigHelper.MotorSettings.LinearPolePitch * 1000.0), 0), DataTypeValue.UInt32).ToString());
            }
        }

        /// <summary>
        /// Refreshes both models from every looked-up object in a single call. The arguments are
        /// positional and all of type MCObject, so their order must match the parameter list of
        /// UpdateModelFromMCObjects exactly: a swap still compiles but stores values in the wrong
        /// properties. Null fields are skipped inside the callee.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController,
                                     false,
                                     this._ratedCurrentObject,
                                     this._resistanceObject,
                                     this._peakCurrentObject,
                                     this._peakTimeObject,
                                     this._inductanceObject,
                                     this._maxCurrentObject,
                                     this._processCurrentObject,
                                     this._maxSpeedObject,
                                     this._ratedTorqueObject,
                                     this._strokeObject,
                                     this._polePitchObject,
                                     this._torqueConstantObject,
                                     this._microstepBitsObject,
                                     this._enhancedCurrentModeObject,
                                     this._runCurrentObject,
                                     this._standbyCurrentObject,
                                     this._numberStepsPerRevolutionObject,
                                     this._pairPolesObject);
        }

        /// <summary>
        /// Builds the review rows that set the drive model beside the edited model. Each row
        /// receives a label, the ConfigHelperSync value and the ConfigHelper value as text, a unit,
        /// and whether the two are equal. Rows appear only for looked-up objects, and type-specific
        /// rows only for matching motor types; the labels have to stay equal to the names
        /// WriteParametersToDrive searches for.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> reviewParameterInfoList = new ObservableCollection<ReviewParameterInfo>();

            if (this._inductanceObject != null)
            {
                // Inductance is shown in its scaled form, so raw 250 appears as 2.5 mH on both
                // sides.
                reviewParameterInfoList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotorSettings.InductanceText,
                                                                    _motionController.ConfigHelperSync.MotorSettings.Inductance.ToString(),
                                                                    _motionController.ConfigHelper.MotorSettings.Inductance.ToString(),
                                                                    "mH",
                                                                    _motionController.ConfigHelperSync.MotorSettings.Inductance == _motionController.ConfigHelper.MotorSettings.Inductance));
            }
            if (this._resistanceObject != null)
            {
                reviewParameterInfoList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotorSettings.MotorResistanceText,
                                                                    _motionController.ConfigHelperSync.MotorSettings.MotorResistance.ToString(),
                                                                    _motionController.ConfigHelper.MotorSettings.MotorResistance.ToString(),
                                                                    "mΩ",
                                                                    _motionController.ConfigHelperSync.MotorSettings.MotorResistance == _motionController.ConfigHelper.MotorSettings.MotorResistance));
            }
            // Stroke is shown for every linear motor, not just linear brushless ones like pole
            // pitch below.
            if (this._strokeObject != null && SettingsMotor.IsLinear(_motionController.ConfigHelper.MotorSettings.MotorType))
            {
                reviewParameterInfoList.Add(new ReviewParameterInfo(STROKE_FRIENDLY_TEXT,
                                                                    _motionController.ConfigHelperSync.MotorSettings.Stroke.ToString(),
                                                                    _motionController.ConfigHelper.MotorSettings.Stroke.ToString(),
                                                                    "mm",
                                                                    _motionController.ConfigHelperSync.MotorSettings.Stroke == _motionController.ConfigHelper.MotorSettings.Stroke));
            }
            if (this._ratedCurrentObject != null)
            {
                reviewParameterInfoList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotorSettings.MotorRatedCurrentText,
                                                                    _motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent.ToString(),
                                                                    _motionController.ConfigHelper.MotorSettings.MotorRatedCurrent.ToString(),
                                                                    "mA",
                                                                    _motionController.ConfigHelperSync.MotorSettings.MotorRatedCurrent == _motionController.ConfigHelper.MotorSettings.MotorRatedCurrent));
            }
            if (this._peakCurrentObject != null)
            {
                reviewParameterInfoList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotorSettings.PeakCurrentText,
                                                                    _motionController.ConfigHelperSync.MotorSettings.PeakCurrent.ToString(),
                                                                    _motionController.ConfigHelper.MotorSettings.PeakCurrent.ToString(),
                                                                    "mA",
                                                                    _motionController.ConfigHelperSync.MotorSettings.PeakCurrent == _motionController.ConfigHelper.MotorSettings.PeakCurrent));
            }
            if (this._peakTimeObject != null)
            {
                reviewParameterInfoList.Add(new ReviewParameterInfo(PEAK_TIME_FRIENDLY_TEXT,
                                                                    _motionController.ConfigHelperSync.MotorSettings.PeakTime,
                                                                    _motionController.ConfigHelper.MotorSettings.PeakTime,
                                                                    "ms",
                                                                    _motionController.ConfigHelperSync.MotorSettings.PeakTime == _motionController.ConfigHelper.MotorSettings.PeakTime));
            }
            if (this._ratedTorqueObject != null)
            {
                // The torque unit comes from UnitsConverter.GetRatedTorqueUnits; the
                // torque-constant row below reuses it with "/A" appended.
                reviewParameterInfoList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotorSettings.MotorRatedTorqueText,
                                                                    _motionController.ConfigHelperSync.MotorSettings.MotorRatedTorque.ToString(),
                                                                    _motionController.ConfigHelper.MotorSettings.MotorRatedTorque.ToString(),
                                                                    UnitsConverter.GetRatedTorqueUnits(_motionController),
                                                                    _motionController.ConfigHelperSync.MotorSettings.MotorRatedTorque == _motionController.ConfigHelper.MotorSettings.MotorRatedTorque));
            }
            if (this._torqueConstantObject != null)
            {
                reviewParameterInfoList.Add(new ReviewParameterInfo(_motionController.ConfigHelper.MotorSettings.TorqueConstantText,
                                                                    _motionController.ConfigHelperSync.MotorSettings.TorqueConstant,
                                                                    _motionController.ConfigHelper.MotorSettings.TorqueConstant,
                                                                    UnitsConverter.GetRatedTorqueUnits(_motionController) + "/A",
                                                                    _motionController.ConfigHelperSync.MotorSettings.TorqueConstant == _motionController.ConfigHelper.MotorSettings.TorqueConstant));
            }
            if (this._maxSpeedObject != null)
            {
                // Both values are converted to the user velocity unit for display, but the match
                // flag compares the raw stored numbers, not the converted text.
                reviewParameterInfoList.Add(new ReviewParameterInfo(MAX_MOTOR_SPEED_FRIENDLY_TEXT,
                                                                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed).ToString(),
                                                                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.MotorSettings.MaxMotorSpeed).ToString(),
                                                                    _motionController.UnitsConverter.VelocityUnit,
                                                                    _motionController.ConfigHelperSync.MotorSettings.MaxMotorSpeed == _motionController.ConfigHelper.MotorSettings.MaxMotorSpeed));
            }
            // Pair poles appear only for rotary brushless motors, the same filter
            // AreNotSynchedValues uses.
            if (this._pairPolesObject != null && SettingsMotor.IsRotaryBrushless(_motionController.ConfigHelper.MotorSettings.MotorType))
            {
                reviewParameterInfoList.Add(new ReviewParameterInfo(PAIR_POLES_FRIENDLY_TEXT,
                                                                    _motionController.ConfigHelperSync.MotorSettings.PairPoles,
                                                                    _motionController.ConfigHelper.MotorSettings.PairPoles,
                                                                    "-",
                                                                    _motionController.ConfigHelperSync.MotorSettings.PairPoles == _motionController.ConfigHelper.MotorSettings.PairPoles));
            }
            // Pole pitch appears only for linear brushless motors, matching AreNotSynchedValues.
            if (this._polePitchObject != null && SettingsMotor.IsLinearBrushless(_motionController.ConfigHelper.MotorSettings.MotorType))
            {
                reviewParameterInfoList.Add(new ReviewParameterInfo(LINEAR_POLE_PITCH_FRIENDLY_TEXT,
                                                                    _motionController.ConfigHelperSync.MotorSettings.LinearPolePitch.ToString(),
                                                                    _motionController.ConfigHelper.MotorSettings.LinearPolePitch.ToString(),
                                                                    "mm",
                                                                    _motionController.ConfigHelperSync.MotorSettings.LinearPolePitch == _motionController.ConfigHelper.MotorSettings.LinearPolePitch));
            }
            // Stepper rows are added only when ConfigHelper's motor type is Stepper; for other
            // types none of these rows exist for WriteParametersToDrive to find.
            if (_motionController.ConfigHelper.MotorSettings.MotorType == MotorTypes.Stepper)
            {
                if (this._microstepBitsObject != null)
                {
                    reviewParameterInfoList.Add(new ReviewParameterInfo(STEPPER_MICROSTEP_BITS_FRIENDLY_TEXT,
                                                                        _motionController.ConfigHelperSync.MotorSettings.StepperMicrostepBits.ToString(),
                                                                        _motionController.ConfigHelper.MotorSettings.StepperMicrostepBits.ToString(),
                                                                        "-",
                                                                        _motionController.ConfigHelperSync.MotorSettings.StepperMicrostepBits == _motionController.ConfigHelper.MotorSettings.StepperMicrostepBits));
                }
                // Same condition as in AreNotSynchedValues: the enhanced-mode row is shown only
                // while the microstep bits differ from the value mapped from the first allowed
                // entry, and indexing [0] requires StepperMicrostepBitsValues to be non-empty.
                if (this._enhancedCurrentModeObject != null && _motionController.ConfigHelper.MotorSettings.StepperMicrostepBits != SettingsMotor.getValueFromStepperMicroStepBits(_motionController.ConfigHelper.MotorSettings.StepperMicrostepBitsValues[0]))
                {
                    // The booleans are shown as their ToString text, "True" or "False".
                    reviewParameterInfoList.Add(new ReviewParameterInfo(ENHANCED_CURRENT_MODE_FRIENDLY_TEXT,
                                                                        _motionController.ConfigHelperSync.MotorSettings.UseEnhancedCurrentMode.ToString(),
                                                                        _motionController.ConfigHelper.MotorSettings.UseEnhancedCurrentMode.ToString(),
                                                                        "-",
                                                                        _motionController.ConfigHelperSync.MotorSettings.UseEnhancedCurrentMode == _motionController.ConfigHelper.MotorSettings.UseEnhancedCurrentMode));
                }
                if (this._runCurrentObject != null)
                {
                    reviewParameterInfoList.Add(new ReviewParameterInfo(STEPPER_RUN_CURRENT_FRIENDLY_TEXT,
                                                                        _motionController.ConfigHelperSync.MotorSettings.StepperRunCurrent,
                                                                        _motionController.ConfigHelper.MotorSettings.StepperRunCurrent,
                                                                        "mA",
                                                                        _motionController.ConfigHelperSync.MotorSettings.StepperRunCurrent == _motionController.ConfigHelper.MotorSettings.StepperRunCurrent));
                }
                if (this._standbyCurrentObject != null)
                {
                    reviewParameterInfoList.Add(new ReviewParameterInfo(STEPPER_STANDBY_CURRENT_FRIENDLY_TEXT,
                                                                        _motionController.ConfigHelperSync.MotorSettings.StepperStandByCurrent,
                                                                        _motionController.ConfigHelper.MotorSettings.StepperStandByCurrent,
                                                                        "mA",
                                                                        _motionController.ConfigHelperSync.MotorSettings.StepperStandByCurrent == _motionController.ConfigHelper.MotorSettings.StepperStandByCurrent));
                }
                if (this._numberStepsPerRevolutionObject != null)
                {
                    reviewParameterInfoList.Add(new ReviewParameterInfo(STEPPER_STEPS_PER_REVOLUTION_FRIENDLY_TEXT,
                                                                        _motionController.ConfigHelperSync.MotorSettings.StepperStepsPerRevolution,
                                                                        _motionController.ConfigHelper.MotorSettings.StepperStepsPerRevolution,
                                                                        "-",
                                                                        _motionController.ConfigHelperSync.MotorSettings.StepperStepsPerRevolution == _motionController.ConfigHelper.MotorSettings.StepperStepsPerRevolution));
                }
            }
            // The list may be empty when no objects were looked up.
            return reviewParameterInfoList;
        }

        /// <summary>
        /// Builds a short plain-text summary from ConfigHelper only, with no sync values, headed by
        /// the localized description of the Motor category. Only rated current, peak current, rated
        /// torque and max speed appear, each when its object was looked up.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            string categoryResume = EnumExtender.GetLocalizedDescription(Category.Motor) + " resume:\n\n";
            if (_ratedCurrentObject != null)
            {
                // Each entry is label, equals sign, value and unit, closed with a newline.
                categoryResume += _motionController.ConfigHelper.MotorSettings.MotorRatedCurrentText + " = " + _motionController.ConfigHelper.MotorSettings.MotorRatedCurrent + " mA\n";
            }
            if (_peakCurrentObject != null)
            {
                categoryResume += _motionController.ConfigHelper.MotorSettings.PeakCurrentText + " = " + _motionController.ConfigHelper.MotorSettings.PeakCurrent + " mA\n";
            }
            if (_ratedTorqueObject != null)
            {
                categoryResume += _motionController.ConfigHelper.MotorSettings.MotorRatedTorqueText + " = " + _motionController.ConfigHelper.MotorSettings.MotorRatedTorque + " " + UnitsConverter.GetRatedTorqueUnits(_motionController) + "\n";
            }
            if (_maxSpeedObject != null)
            {
                // Max speed is shown in the user velocity unit, the same conversion the review row
                // uses.
                categoryResume += MAX_MOTOR_SPEED_FRIENDLY_TEXT + " = " + _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.MotorSettings.MaxMotorSpeed) + " " + _motionController.UnitsConverter.VelocityUnit;
            }
            return categoryResume;
        }

        /// <summary>
        /// The motor category has no motion parameters; a new empty collection is returned rather
        /// than null.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
