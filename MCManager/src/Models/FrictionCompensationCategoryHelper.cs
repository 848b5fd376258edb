/*
 * Moves thirteen friction- and voltage-compensation parameters between cached MC objects and two
 * settings models on the motion controller. ConfigHelper holds the values the application edits,
 * and ConfigHelperSync holds the drive-side values (the doc comment on UpdateModelFromMCObjects
 * calls it the model read from the drive). GetMCObjects looks up the objects and caches them in
 * fields, and the read, write and dictionary methods then work through those cached objects. Every
 * conversion from an MC object into the models goes through UpdateModelFromMCObjects, and
 * UpdateDictionaryFromApplicationModel pushes app values back into the same objects as strings.
 * GetFriendlyCategoryInfo shows both models side by side under the friendly-text constants, and
 * WriteParametersToDrive uses the same constants to decide what to write.
 */
using MCManager.ViewModels.ViewHelpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{
    /// <summary>
    /// Class to handle friction compensation from/to application to/from drive
    /// </summary>
    public class FrictionCompensationCategoryHelper : BaseCategoryHelper
    {
        // String represation to show in review
        private const string ENABLE_FRICTION_COMPENSATION_FRIENDLY_TEXT = "Enable friction compensation";
        /// <summary>
        /// These twelve labels, together with ENABLE_FRICTION_COMPENSATION_FRIENDLY_TEXT above, do
        /// two jobs: they name the rows built by GetFriendlyCategoryInfo, and
        /// WriteParametersToDrive finds each row again by comparing ReviewParameterInfo.Name with
        /// the same constant. Editing a label's text therefore changes both sides together, but the
        /// write filter only recognises rows whose Name equals the constant exactly, character for
        /// character.
        /// </summary>
        private const string MOTOR_SHAFT_REVOLUTIONS_FRIENDLY_TEXT = "Motor shaft revolutions";
        private const string DRIVING_SHATF_REVOLUTIONS_FRIENDLY_TEXT = "Driving shaft revolutions";
        private const string INERTIA_FRIENDLY_TEXT = "Inertia";
        private const string INERTIA_ACCELERATION_DEADBAND_FRIENDLY_TEXT = "Inertia acceleration deadband";
        private const string VISCOUS_FRICTION_COEFFICIENT_FRIENDLY_TEXT = "Viscous friction coefficient";
        private const string COULOMB_FRICTION_COEFFICIENT_FRIENDLY_TEXT = "Coulomb friction coefficient";
        private const string FRICTION_VELOCITY_DEADBAND_FRIENDLY_TEXT = "Friction velocity deadband";
        private const string BREAKAWAY_FRICTION_COEFFICIENT_FRIENDLY_TEXT = "Breakaway friction coefficient";
        private const string BREAKAWAY_VELOCITY_THRESHOLD_FRIENDLY_TEXT = "Breakaway velocity threshold";
        /// <summary>
        /// The voltage compensation flag and the two ramp voltages below are the objects
        /// GetMCObjects looks up under their own first key, separate from the friction coefficient
        /// entries.
        /// </summary>
        private const string ENABLE_VOLTAGE_COMPENSATION_FRIENDLY_TEXT = "Enable voltage compensation";
        private const string START_RAMP_VOLTAGE_FRIENDLY_TEXT = "Start ramp voltage";
        private const string END_RAMP_VOLTAGE_FRIENDLY_TEXT = "End ramp voltage";

        /// <summary>
        /// Unit suffixes shown next to converted values in GetFriendlyCategoryInfo, which puts a
        /// space in front of each one. Velocity and acceleration rows take their unit labels from
        /// the controller's UnitsConverter instead of from a constant here.
        /// </summary>
        private const string DEFAULT_INERTIA_UNITS_kg_m2 = "kg·m2";
        private const string DEFAULT_VISCOUS_UNITS_Nm_rad_s = "Nm/(rad/s)";
        private const string DEFAULT_COULOMB_AND_BREAKAWAY_UNITS_Nm = "Nm";
        private const string DEFAULT_VOLTAGE_UNITS_V = "V";

        /// <summary>
        /// MC object that contains info about enable friction compensation
        /// </summary>
        private MCObject _frictionCompensationEnabledObject;

        /// <summary>
        /// MC object that contains info about motor shaft revolutions
        /// </summary>
        private MCObject _motorShaftRevolutionsObject;

        /// <summary>
        /// MC object that contains info about driving shaft revolutions
        /// </summary>
        private MCObject _drivingShaftRevolutionsObject;

        /// <summary>
        /// MC object that contains info about inertia
        /// </summary>
        private MCObject _inertiaObject;
        /// <summary>
        /// MC object that contains info about viscous friction coefficient
        /// </summary>
        private MCObject _viscousFrictionCoeffObject;

        /// <summary>
        /// MC object that contains info about coulomb friction coeff
        /// </summary>
        private MCObject _coulombFrictionCoeffObject;

        /// <summary>
        /// MC object that contains info about breakaway friction coeff
        /// </summary>
        private MCObject _breakawayFrictionCoeffObject;

        /// <summary>
        /// MC object that contains info about inertia acceleration deadband
        /// </summary>
        private MCObject _inertiaAccelerationDeadbandObject;

        /// <summary>
        /// MC object that contains info about friction velocity deadband
        /// </summary>
        private MCObject _frictionVelocityDeadbandObject;

        /// <summary>
        /// MC object that contains info about breakaway velocity threshold
        /// </summary>
        private MCObject _breakawayVelocityThresholdObject;

        /// <summary>
        /// MC object that contains info about enable voltage compenstaion
        /// </summary>
        private MCObject _voltageCompensationEnabledObject;

        /// <summary>
        /// MC object that contains info about start ramp voltage
        /// </summary>
        private MCObject _startRampVoltageObject;

        /// <summary>
        /// MC object that contains info about end ramp voltage
        /// </summary>
        private MCObject _endRampVoltageObject;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="motionController">Motion controller</param>
        public FrictionCompensationCategoryHelper(MotionController motionController) : base(motionController)
        {
        }

        #region Sync from drive <-> app

        /// <summary>
        /// Updates Motion Controller Config settings
        /// </summary>
        /// <param name="motionController">Motion Controller</param>
        /// <param name="onlyUpdateDriveModel">Only update the model read from the drive (not app)</param>
        /// <param name="frictionCompensationEnabledObject">Friction compensation enabled object</param>
        /// <param name="motorShaftRevolutionsObject">Motor shaft revolutions object</param>
        /// <param name="drivingShaftRevolutionsObject">Driving shaft revolutions object</param>
        /// <param name="inertiaObject">inertia object</param>
        /// <param name="viscousFrictionCoeffObject">viscous friction coefficient object</param>
        /// <param name="coulombFrictionCoeffObject">coulomb friction coefficient object</param>
        /// <param name="breakawayFrictionCoeffObject">breakaway friction coefficient object</param>
        /// <param name="inertiaAccelerationDeadbandObject">inertia acceleration deadband object</param>
        /// <param name="frictionVelocityDeadbandObject">friction velocity deadband object</param>
        /// <param name="breakawayVelocityThresholdObject">breakaway velocity threshold object</param>
        /// <param name="voltageCompensationEnabledObject">enable voltage compensation object</param>
        /// <param name="startRampVoltageObject">start ramp voltage object</param>
        /// <param name="endRampVoltageObject">end ramp voltage object</param>
        private static void UpdateModelFromMCObjects(
            MotionController motionController, 
            bool onlyUpdateDriveModel, 
            MCObject frictionCompensationEnabledObject = null, 
            MCObject motorShaftRevolutionsObject = null, 
            MCObject drivingShaftRevolutionsObject = null,
            MCObject inertiaObject = null,
            MCObject viscousFrictionCoeffObject = null, 
            MCObject coulombFrictionCoeffObject = null, 
            MCObject breakawayFrictionCoeffObject = null, 
            MCObject inertiaAccelerationDeadbandObject = null,
            MCObject frictionVelocityDeadbandObject = null,
            MCObject breakawayVelocityThresholdObject = null,
            MCObject voltageCompensationEnabledObject = null, 
            MCObject startRampVoltageObject = null, 
            MCObject endRampVoltageObject = null)
        {
            // Each optional slot maps one MC object to one field in both settings models. A caller
            // fills a single slot by passing nulls for the slots before it; for example, three
            // leading nulls put an object into the fourth slot, inertia. Every slot left null is
            // skipped, so a call touches only the fields whose objects were given. When
            // onlyUpdateDriveModel is false, ConfigHelper takes the object's Value and
            // ConfigHelperSync takes its SyncValue. When it is true, only ConfigHelperSync
            // changes, which leaves the app model's edits untouched.
            if (frictionCompensationEnabledObject != null)
            {
                // The flag is taken as an unsigned byte and any nonzero value counts as enabled,
                // so 0 gives false while 1 or 255 both give true.
                if(onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.IsFrictionCompensationEnabled = DataConverter.getNumericValueU8(frictionCompensationEnabledObject.Value) != 0;
                // The sync model is set even in drive-only mode, and it reads SyncValue rather
                // than Value. The two models can therefore end up holding different values from
                // the same object.
                motionController.ConfigHelperSync.FrictionCompensationSettings.IsFrictionCompensationEnabled = DataConverter.getNumericValueU8(frictionCompensationEnabledObject.SyncValue) != 0;
            }
            // Shaft revolution counts go through the 32-bit unsigned converter and are stored as
            // returned, with no range check in this method.
            if (motorShaftRevolutionsObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.MotorShaftRevolutionsValue = DataConverter.getNumericValueU32(motorShaftRevolutionsObject.Value);
                // Motor and driving shaft revolutions are stored separately and shown unconverted
                // later, so they keep exactly the numbers taken from the objects.
                motionController.ConfigHelperSync.FrictionCompensationSettings.MotorShaftRevolutionsValue = DataConverter.getNumericValueU32(motorShaftRevolutionsObject.SyncValue);
            }
            if (drivingShaftRevolutionsObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.DrivingShaftRevolutionsValue = DataConverter.getNumericValueU32(drivingShaftRevolutionsObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.DrivingShaftRevolutionsValue = DataConverter.getNumericValueU32(drivingShaftRevolutionsObject.SyncValue);
            }
            // Inertia is kept in its raw 32-bit form. The conversion to kg·m2 happens only when
            // GetFriendlyCategoryInfo builds its row through SettingsFrictionCompensation.
            if (inertiaObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.InertiaValue = DataConverter.getNumericValueU32(inertiaObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.InertiaValue = DataConverter.getNumericValueU32(inertiaObject.SyncValue);
            }
            if (viscousFrictionCoeffObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.ViscousFrictionCoeffValue = DataConverter.getNumericValueU32(viscousFrictionCoeffObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.ViscousFrictionCoeffValue = DataConverter.getNumericValueU32(viscousFrictionCoeffObject.SyncValue);
            }
            // Coulomb and breakaway coefficients are the only numeric fields read with the 16-bit
            // converter; every other numeric field in this method uses the 32-bit one. Keep that
            // distinction when editing these blocks as a group.
            if (coulombFrictionCoeffObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.CoulombFrictionCoeffValue = DataConverter.getNumericValueU16(coulombFrictionCoeffObject.Value);
                // The sync side uses the same 16-bit converter on SyncValue, so both models hold
                // the Coulomb coefficient in the same width.
                motionController.ConfigHelperSync.FrictionCompensationSettings.CoulombFrictionCoeffValue = DataConverter.getNumericValueU16(coulombFrictionCoeffObject.SyncValue);
            }
            if (breakawayFrictionCoeffObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.BreakawayFrictionCoeffValue = DataConverter.getNumericValueU16(breakawayFrictionCoeffObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.BreakawayFrictionCoeffValue = DataConverter.getNumericValueU16(breakawayFrictionCoeffObject.SyncValue);
            }
            // The two deadbands and the breakaway velocity threshold are stored raw here.
            // GetFriendlyCategoryInfo converts them into acceleration or velocity user units
            // through the controller's UnitsConverter.
            if (inertiaAccelerationDeadbandObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.InertiaAccelerationDeadbandValue = DataConverter.getNumericValueU32(inertiaAccelerationDeadbandObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.InertiaAccelerationDeadbandValue = DataConverter.getNumericValueU32(inertiaAccelerationDeadbandObject.SyncValue);
            }
            if (frictionVelocityDeadbandObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.FrictionVelocityDeadbandValue = DataConverter.getNumericValueU32(frictionVelocityDeadbandObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.FrictionVelocityDeadbandValue = DataConverter.getNumericValueU32(frictionVelocityDeadbandObject.SyncValue);
            }
            if (breakawayVelocityThresholdObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.BreakawayVelocityThresholdValue = DataConverter.getNumericValueU32(breakawayVelocityThresholdObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.BreakawayVelocityThresholdValue = DataConverter.getNumericValueU32(breakawayVelocityThresholdObject.SyncValue);
            }
            // The voltage compensation flag follows the same nonzero-is-true rule as the friction
            // compensation flag.
            if (voltageCompensationEnabledObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.IsVoltageCompensationEnabled = DataConverter.getNumericValueU8(voltageCompensationEnabledObject.Value) != 0;
                motionController.ConfigHelperSync.FrictionCompensationSettings.IsVoltageCompensationEnabled = DataConverter.getNumericValueU8(voltageCompensationEnabledObject.SyncValue) != 0;
            }
            // Ramp voltages are stored as raw 32-bit values. GetVoltageAppValue turns them into
            // volts only for the displayed rows.
            if (startRampVoltageObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.StartRampVoltageValue = DataConverter.getNumericValueU32(startRampVoltageObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.StartRampVoltageValue = DataConverter.getNumericValueU32(startRampVoltageObject.SyncValue);
            }
            if (endRampVoltageObject != null)
            {
                if (onlyUpdateDriveModel == false)
                    motionController.ConfigHelper.FrictionCompensationSettings.EndRampVoltageValue = DataConverter.getNumericValueU32(endRampVoltageObject.Value);
                motionController.ConfigHelperSync.FrictionCompensationSettings.EndRampVoltageValue = DataConverter.getNumericValueU32(endRampVoltageObject.SyncValue);
            }
        }

        #endregion

        /// <summary>
        /// MCObject getter method
        ///  </summary>
        protected override void GetMCObjects()
        {
            // All thirteen lookups sit inside one try, so a failure on any of them is handled for
            // the whole set at once.
            try
            {
                // Each lookup takes a pair of hexadecimal strings, and several objects share the
                // first string and differ only in the second. The order of lookups here does not
                // follow the slot order of UpdateModelFromMCObjects (the 0x0A entry comes before
                // 0x08), so match objects by their string pair, not by position.
                _frictionCompensationEnabledObject = _motionController.getObjectByIndex("0x2800", "0x01");
                _motorShaftRevolutionsObject = _motionController.getObjectByIndex("0x6091", "0x01");
                _drivingShaftRevolutionsObject = _motionController.getObjectByIndex("0x6091", "0x02");
                _inertiaObject = _motionController.getObjectByIndex("0x2800", "0x02");
                _viscousFrictionCoeffObject = _motionController.getObjectByIndex("0x2800", "0x03");
                _coulombFrictionCoeffObject = _motionController.getObjectByIndex("0x2800", "0x04");
                _breakawayFrictionCoeffObject = _motionController.getObjectByIndex("0x2800", "0x0A");
                _inertiaAccelerationDeadbandObject = _motionController.getObjectByIndex("0x2800", "0x08");
                _frictionVelocityDeadbandObject = _motionController.getObjectByIndex("0x2800", "0x09");
                _breakawayVelocityThresholdObject = _motionController.getObjectByIndex("0x2800", "0x0B");
                // The last three lookups share a first string that differs from the friction
                // coefficient entries; the voltage flag and both ramp voltages are found under it.
                _voltageCompensationEnabledObject = _motionController.getObjectByIndex("0x2801", "0x01");
                _startRampVoltageObject = _motionController.getObjectByIndex("0x2801", "0x02");
                _endRampVoltageObject = _motionController.getObjectByIndex("0x2801", "0x03");
            }
            catch
            {
                // On any exception every cached field is cleared before the rethrow, so no mix of
                // objects from this attempt and an earlier one survives. The methods that test
                // these fields for null then skip every parameter.
                _frictionCompensationEnabledObject = null;
                _motorShaftRevolutionsObject = null;
                _drivingShaftRevolutionsObject = null;
                _inertiaObject = null;
                _viscousFrictionCoeffObject = null;
                _coulombFrictionCoeffObject = null;
                _breakawayFrictionCoeffObject = null;
                _inertiaAccelerationDeadbandObject = null;
                _frictionVelocityDeadbandObject = null;
                _breakawayVelocityThresholdObject = null;
                _voltageCompensationEnabledObject = null;
                _startRampVoltageObject = null;
                _endRampVoltageObject = null;
                // The bare throw passes the original exception, with its stack trace, on to the
                // caller.
                throw;
        }
        }

        /// <summary>
        /// Return friction compensation values drive are not in sync or values in drive and app are different
        /// </summary>
        /// <returns>Values are not Sync</returns>
        protected override bool AreNotSynchedValues()
        {
            // Check Sync values (from connect type drive)
            if (  _motionController.ConfigHelperSync.FrictionCompensationSettings.IsFrictionCompensationEnabled != _motionController.ConfigHelper.FrictionCompensationSettings.IsFrictionCompensationEnabled
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.MotorShaftRevolutionsValue != _motionController.ConfigHelper.FrictionCompensationSettings.MotorShaftRevolutionsValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.DrivingShaftRevolutionsValue != _motionController.ConfigHelper.FrictionCompensationSettings.DrivingShaftRevolutionsValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.InertiaValue != _motionController.ConfigHelper.FrictionCompensationSettings.InertiaValue 
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.ViscousFrictionCoeffValue != _motionController.ConfigHelper.FrictionCompensationSettings.ViscousFrictionCoeffValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.CoulombFrictionCoeffValue != _motionController.ConfigHelper.FrictionCompensationSettings.CoulombFrictionCoeffValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.BreakawayFrictionCoeffValue != _motionController.ConfigHelper.FrictionCompensationSettings.BreakawayFrictionCoeffValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.IsVoltageCompensationEnabled != _motionController.ConfigHelper.FrictionCompensationSettings.IsVoltageCompensationEnabled
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.StartRampVoltageValue != _motionController.ConfigHelper.FrictionCompensationSettings.StartRampVoltageValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.EndRampVoltageValue != _motionController.ConfigHelper.FrictionCompensationSettings.EndRampVoltageValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.InertiaAccelerationDeadbandValue != _motionController.ConfigHelper.FrictionCompensationSettings.InertiaAccelerationDeadbandValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.FrictionVelocityDeadbandValue != _motionController.ConfigHelper.FrictionCompensationSettings.FrictionVelocityDeadbandValue
                    || _motionController.ConfigHelperSync.FrictionCompensationSettings.BreakawayVelocityThresholdValue != _motionController.ConfigHelper.FrictionCompensationSettings.BreakawayVelocityThresholdValue)
            {
                // Reached when any of the thirteen fields differs between the drive model and the
                // app model. The check covers every field whether or not its MC object was found.
                // For example, if ConfigHelper.InertiaValue is 500 and
                // ConfigHelperSync.InertiaValue is 400, the method returns true even when all
                // other fields match.
                return true;
            }
            // False only when all thirteen pairs are equal. The pairs are compared as raw stored
            // values, not as the converted numbers shown in the display rows.
            return false;
        }
        
        /// <summary>
        /// Read Friction Compensation Settings
        /// </summary>
        /// <returns>IO Object Results</returns>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // Results are collected in the order the parameters are read below, one entry per
            // object that was found. An object left null by GetMCObjects adds no entry, so the
            // collection can hold fewer than thirteen results or none at all.
            ObservableCollection<MCObjectIOResult> result = new ObservableCollection<MCObjectIOResult>();

            // Read enable friction compensation
            if (_frictionCompensationEnabledObject != null)
            {
                // The object carried by the read result, not the cached field, is handed to
                // UpdateModelFromMCObjects. Passing false updates both models, so a read replaces
                // any unsaved app-side edit of this parameter with the Value in readResult.Object.
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_frictionCompensationEnabledObject);
                UpdateModelFromMCObjects(_motionController, false, readResult.Object);
                result.Add(readResult);
            }
            // Read motor shaft revolutions
            if (_motorShaftRevolutionsObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_motorShaftRevolutionsObject);
                // The single leading null moves the object into the second slot, motor shaft
                // revolutions. Each later block adds one more null, up to twelve for the end ramp
                // voltage.
                UpdateModelFromMCObjects(_motionController, false, null, readResult.Object);
                result.Add(readResult);
            }
            // Read driving shaft revolutions
            if (_drivingShaftRevolutionsObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_drivingShaftRevolutionsObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, readResult.Object);
                result.Add(readResult);
            }
            // read inertia
            if (_inertiaObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_inertiaObject);
                // Three leading nulls select the fourth slot, inertia.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // Read viscous friction coefficient
            if (_viscousFrictionCoeffObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_viscousFrictionCoeffObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // Read coulomb friction coefficient
            if (_coulombFrictionCoeffObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_coulombFrictionCoeffObject);
                // Five nulls select the sixth slot, where the object is read with the 16-bit
                // converter.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // read breaakaway friction coefficient
            if (_breakawayFrictionCoeffObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_breakawayFrictionCoeffObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // read inertia acceleration deadband
            if (_inertiaAccelerationDeadbandObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_inertiaAccelerationDeadbandObject);
                // Seven nulls select the eighth slot, the inertia acceleration deadband. Slot
                // positions follow the parameter list of UpdateModelFromMCObjects, not the order
                // of the lookups in GetMCObjects.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // read friction velocity deadband
            if (_frictionVelocityDeadbandObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_frictionVelocityDeadbandObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // read breakaway velocity threshold
            if (_breakawayVelocityThresholdObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_breakawayVelocityThresholdObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }

            // read voltage compensation enabled
            if (_voltageCompensationEnabledObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_voltageCompensationEnabledObject);
                // Ten nulls select the eleventh slot, the voltage compensation flag, which is read
                // with the nonzero-is-true rule.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // read start ramp voltage
            if (_startRampVoltageObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_startRampVoltageObject);
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // read end ramp voltage
            if (_endRampVoltageObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_endRampVoltageObject);
                // Twelve nulls select the last slot, the end ramp voltage.
                UpdateModelFromMCObjects(_motionController, false, null, null, null, null, null, null, null, null, null, null, null, null, readResult.Object);
                result.Add(readResult);
            }
            // By the time the collection is returned, both models have already been updated from
            // every entry in it.
            return result;
        }

        /// <summary>
        /// Write Friction Compensation Settings
        /// </summary>
        /// <param name="reviewValues">Review Parameter Info</param>
        /// <returns>IO Object Results</returns>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            // Unlike the read path, this method chooses what to write from the rows in
            // reviewValues, not from whether each cached object is present.
            ObservableCollection<MCObjectIOResult> result = new ObservableCollection<MCObjectIOResult>();

            // Write friction compensation enabled
            ReviewParameterInfo enableFrictionCompensationReviewInfo = reviewValues.FirstOrDefault(value => value.Name == ENABLE_FRICTION_COMPENSATION_FRIENDLY_TEXT);
            // A parameter is written only when a row with exactly this name exists and is marked
            // active. A missing row (FirstOrDefault returns null) or an inactive one skips it, and
            // if several rows share the name, only the first one counts.
            if (enableFrictionCompensationReviewInfo != null && enableFrictionCompensationReviewInfo.IsActive == true)
            {
                // The cached object is written as it stands in memory.
                // UpdateDictionaryFromApplicationModel is the method here that loads the app
                // model's values into these same objects.
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_frictionCompensationEnabledObject);
                // Passing true updates only ConfigHelperSync, from the written object's SyncValue,
                // so the app model keeps the value the user chose. Once the two agree,
                // AreNotSynchedValues no longer reports this field.
                UpdateModelFromMCObjects(_motionController, true, writeResult.Object);
                result.Add(writeResult);
            }

            // Write motor shaft revolutions
            ReviewParameterInfo motorShaftRevolutionsReviewInfo = reviewValues.FirstOrDefault(value => value.Name == MOTOR_SHAFT_REVOLUTIONS_FRIENDLY_TEXT);
            if (motorShaftRevolutionsReviewInfo != null && motorShaftRevolutionsReviewInfo.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_motorShaftRevolutionsObject);
                // As in the read path, the number of leading nulls picks the slot: one null here
                // for motor shaft revolutions.
                UpdateModelFromMCObjects(_motionController, true, null, writeResult.Object);
                result.Add(writeResult);
            }

            

            // Write driving shaft revolutions
            ReviewParameterInfo drivingShaftRevolutionsReviewInfo = reviewValues.FirstOrDefault(value => value.Name == DRIVING_SHATF_REVOLUTIONS_FRIENDLY_TEXT);
            if (drivingShaftRevolutionsReviewInfo != null && drivingShaftRevolutionsReviewInfo.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_drivingShaftRevolutionsObject);
                // Two nulls put the written object into the third slot, driving shaft revolutions.
                UpdateModelFromMCObjects(_motionController, true, null, null, writeResult.Object);
                result.Add(writeResult);
            }

            // write inertia
            ReviewParameterInfo inertiaReviewInfo = reviewValues.FirstOrDefault(value => value.Name == INERTIA_FRIENDLY_TEXT);
            if (inertiaReviewInfo != null && inertiaReviewInfo.IsActive == true)
            {
                // Three nulls again target the inertia slot. The write blocks use exactly the same
                // slot positions as the read blocks.
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_inertiaObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }
            
            // Write viscous friction coefficient
            ReviewParameterInfo viscousFrictionCoeffReviewInfo = reviewValues.FirstOrDefault(value => value.Name == VISCOUS_FRICTION_COEFFICIENT_FRIENDLY_TEXT);
            if (viscousFrictionCoeffReviewInfo != null && viscousFrictionCoeffReviewInfo.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_viscousFrictionCoeffObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }
            // Write coulomb friction coefficient
            ReviewParameterInfo coulombFrictionCoeffReviewInfo = reviewValues.FirstOrDefault(value => value.Name == COULOMB_FRICTION_COEFFICIENT_FRIENDLY_TEXT);
            if (coulombFrictionCoeffReviewInfo != null && coulombFrictionCoeffReviewInfo.IsActive == true)
            {
                // The Coulomb and breakaway coefficients are matched separately even though they
                // share a unit and a display conversion, so each needs its own active row to be
                // written.
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_coulombFrictionCoeffObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }
            // Write breakaway friction coefficient
            ReviewParameterInfo breakawayFrictionCoeffReviewInfo = reviewValues.FirstOrDefault(value => value.Name == BREAKAWAY_FRICTION_COEFFICIENT_FRIENDLY_TEXT);
            if (breakawayFrictionCoeffReviewInfo != null && breakawayFrictionCoeffReviewInfo.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_breakawayFrictionCoeffObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }

            // Write inertia acceleration deadband
            ReviewParameterInfo inertiaAccelerationDeadbandReviewInfo = reviewValues.FirstOrDefault(value => value.Name == INERTIA_ACCELERATION_DEADBAND_FRIENDLY_TEXT);
            if (inertiaAccelerationDeadbandReviewInfo != null && inertiaAccelerationDeadbandReviewInfo.IsActive == true)
            {
                // The values UpdateDictionaryFromApplicationModel puts into these objects are the
                // raw model numbers. The user-unit conversion used for the display rows plays no
                // part in what is placed in the object.
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_inertiaAccelerationDeadbandObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }
            // Write friction velocity deadband
            ReviewParameterInfo frictionVelocityDeadbandReviewInfo = reviewValues.FirstOrDefault(value => value.Name == FRICTION_VELOCITY_DEADBAND_FRIENDLY_TEXT);
            if (frictionVelocityDeadbandReviewInfo != null && frictionVelocityDeadbandReviewInfo.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_frictionVelocityDeadbandObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }
            // Write breakaway velocity threshold
            ReviewParameterInfo breakawayVelocityThresholdReviewInfo = reviewValues.FirstOrDefault(value => value.Name == BREAKAWAY_VELOCITY_THRESHOLD_FRIENDLY_TEXT);
            if (breakawayVelocityThresholdReviewInfo != null && breakawayVelocityThresholdReviewInfo.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_breakawayVelocityThresholdObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }

            // Write voltage compensation enabled
            ReviewParameterInfo voltageCompensationEnabledReviewInfo = reviewValues.FirstOrDefault(value => value.Name == ENABLE_VOLTAGE_COMPENSATION_FRIENDLY_TEXT);
            if (voltageCompensationEnabledReviewInfo != null && voltageCompensationEnabledReviewInfo.IsActive == true)
            {
                // Writing the voltage flag does not depend on the friction compensation flag;
                // either one can be written while the other's row is inactive.
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_voltageCompensationEnabledObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }
            // Write start ramp voltage
            ReviewParameterInfo startRampVoltageReviewInfo = reviewValues.FirstOrDefault(value => value.Name == START_RAMP_VOLTAGE_FRIENDLY_TEXT);
            if (startRampVoltageReviewInfo != null && startRampVoltageReviewInfo.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_startRampVoltageObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }
            // Write end ramp voltage
            ReviewParameterInfo endRampVoltageReviewInfo = reviewValues.FirstOrDefault(value => value.Name == END_RAMP_VOLTAGE_FRIENDLY_TEXT);
            if (endRampVoltageReviewInfo != null && endRampVoltageReviewInfo.IsActive == true)
            {
                // The last write. Results always appear in this fixed order, whatever the order of
                // rows in reviewValues.
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_endRampVoltageObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, null, null, null, null, null, null, null, null, null, null, writeResult.Object);
                result.Add(writeResult);
            }

            // Empty when no matching row is active, and in that case no write call is made.
            return result;
        }

        /// <summary>
        /// Update MC objects in memory from App model
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            // Copies each app-model value into its cached MC object as a string and skips objects
            // that were not found. This is the reverse of what UpdateModelFromMCObjects does with
            // Value.
            if (_frictionCompensationEnabledObject != null)
            {
                // Booleans become "1" or "0", which UpdateModelFromMCObjects reads back with the
                // nonzero test, so true comes back as true and false as false.
                _motionController.setObjectValue(_frictionCompensationEnabledObject, _motionController.ConfigHelper.FrictionCompensationSettings.IsFrictionCompensationEnabled ? "1" : "0");
            }
            if (_motorShaftRevolutionsObject != null)
            {
                // Numeric fields are converted with ToString in their raw stored form; for
                // example, a MotorShaftRevolutionsValue of 3 becomes "3". No unit conversion is
                // applied here.
                _motionController.setObjectValue(_motorShaftRevolutionsObject, _motionController.ConfigHelper.FrictionCompensationSettings.MotorShaftRevolutionsValue.ToString());
            }
            if (_drivingShaftRevolutionsObject != null)
            {
                _motionController.setObjectValue(_drivingShaftRevolutionsObject, _motionController.ConfigHelper.FrictionCompensationSettings.DrivingShaftRevolutionsValue.ToString());
            }
            if (_inertiaObject != null)
            {
                _motionController.setObjectValue(_inertiaObject, _motionController.ConfigHelper.FrictionCompensationSettings.InertiaValue.ToString());
            }
            if (_viscousFrictionCoeffObject != null)
            {
                _motionController.setObjectValue(_viscousFrictionCoeffObject, _motionController.ConfigHelper.FrictionCompensationSettings.ViscousFrictionCoeffValue.ToString());
            }
            if (_coulombFrictionCoeffObject != null)
            {
                // Coulomb and breakaway values are set as the text of their stored number. Reading
                // them back goes through the 16-bit converter.
                _motionController.setObjectValue(_coulombFrictionCoeffObject, _motionController.ConfigHelper.FrictionCompensationSettings.CoulombFrictionCoeffValue.ToString());
            }
            if (_breakawayFrictionCoeffObject != null)
            {
                _motionController.setObjectValue(_breakawayFrictionCoeffObject, _motionController.ConfigHelper.FrictionCompensationSettings.BreakawayFrictionCoeffValue.ToString());
            }
            if (_inertiaAccelerationDeadbandObject != null)
            {
                _motionController.setObjectValue(_inertiaAccelerationDeadbandObject, _motionController.ConfigHelper.FrictionCompensationSettings.InertiaAccelerationDeadbandValue.ToString());
            }
            if (_frictionVelocityDeadbandObject != null)
            {
                _motionController.setObjectValue(_frictionVelocityDeadbandObject, _motionController.ConfigHelper.FrictionCompensationSettings.FrictionVelocityDeadbandValue.ToString());
            }
            if (_breakawayVelocityThresholdObject != null)
            {
                _motionController.setObjectValue(_breakawayVelocityThresholdObject, _motionController.ConfigHelper.FrictionCompensationSettings.BreakawayVelocityThresholdValue.ToString());
            }
            if (_voltageCompensationEnabledObject != null)
            {
                // Uses the same "1" / "0" encoding as the friction compensation flag.
                _motionController.setObjectValue(_voltageCompensationEnabledObject, _motionController.ConfigHelper.FrictionCompensationSettings.IsVoltageCompensationEnabled ? "1" : "0");
            }
            if (_startRampVoltageObject != null)
            {
                _motionController.setObjectValue(_startRampVoltageObject, _motionController.ConfigHelper.FrictionCompensationSettings.StartRampVoltageValue.ToString());
            }
            if (_endRampVoltageObject != null)
            {
                _motionController.setObjectValue(_endRampVoltageObject, _motionController.ConfigHelper.FrictionCompensationSettings.EndRampVoltageValue.ToString());
            }
        }

        /// <summary>
        /// Update Application models from current dictionary
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            // Passes every cached object at once with false, so both models are refreshed from the
            // in-memory objects: ConfigHelper from each Value and ConfigHelperSync from each
            // SyncValue. Null objects are skipped slot by slot.
            UpdateModelFromMCObjects(
                _motionController,
                false,
                _frictionCompensationEnabledObject,
                _motorShaftRevolutionsObject,
                _drivingShaftRevolutionsObject,
                _inertiaObject,
                _viscousFrictionCoeffObject,
                _coulombFrictionCoeffObject,
                _breakawayFrictionCoeffObject,
                _inertiaAccelerationDeadbandObject,
                _frictionVelocityDeadbandObject,
                _breakawayVelocityThresholdObject,
                _voltageCompensationEnabledObject,
                _startRampVoltageObject,
                _endRampVoltageObject);
        }

        /// <summary>
        /// Gets a Friendly Text Review info based on Motion Controlelr current (synced) settings friction compensation
        /// </summary>
        /// <returns>Review Parameters collection</returns>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            // Builds one row per object that was found, in the same order as the slots of
            // UpdateModelFromMCObjects. Each row is given the friendly name, the text of the
            // ConfigHelperSync value, the text of the ConfigHelper value, a unit suffix, and
            // whether the two raw values are equal.
            ObservableCollection<ReviewParameterInfo> result = new ObservableCollection<ReviewParameterInfo>();

            if (_frictionCompensationEnabledObject != null)
            {
                // Flags are shown through bool.ToString, so the texts are "True" or "False", and
                // the unit is "-".
                result.Add(new ReviewParameterInfo(
                    ENABLE_FRICTION_COMPENSATION_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.IsFrictionCompensationEnabled.ToString(),
                    _motionController.ConfigHelper.FrictionCompensationSettings.IsFrictionCompensationEnabled.ToString(),
                    "-",
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.IsFrictionCompensationEnabled == _motionController.ConfigHelper.FrictionCompensationSettings.IsFrictionCompensationEnabled));
            }
            if (_motorShaftRevolutionsObject != null)
            {
                // Revolution counts are shown unconverted, with "-" as the unit.
                result.Add(new ReviewParameterInfo(
                    MOTOR_SHAFT_REVOLUTIONS_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.MotorShaftRevolutionsValue.ToString(),
                    _motionController.ConfigHelper.FrictionCompensationSettings.MotorShaftRevolutionsValue.ToString(),
                    "-",
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.MotorShaftRevolutionsValue == _motionController.ConfigHelper.FrictionCompensationSettings.MotorShaftRevolutionsValue));
            }
            
            if (_drivingShaftRevolutionsObject != null)
            {
                result.Add(new ReviewParameterInfo(
                   DRIVING_SHATF_REVOLUTIONS_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.DrivingShaftRevolutionsValue.ToString(),
                    _motionController.ConfigHelper.FrictionCompensationSettings.DrivingShaftRevolutionsValue.ToString(),
                    "-",
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.DrivingShaftRevolutionsValue == _motionController.ConfigHelper.FrictionCompensationSettings.DrivingShaftRevolutionsValue));
            }
            if (_inertiaObject != null)
            {
                // Both texts pass through GetInertiaOrViscousFrictionCoeffAppValue, but the
                // equality flag compares the raw stored integers, not the converted texts.
                result.Add(new ReviewParameterInfo(
                    INERTIA_FRIENDLY_TEXT,
                    SettingsFrictionCompensation.GetInertiaOrViscousFrictionCoeffAppValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.InertiaValue).ToString(),
                    SettingsFrictionCompensation.GetInertiaOrViscousFrictionCoeffAppValue(_motionController.ConfigHelper.FrictionCompensationSettings.InertiaValue).ToString(),
                    " " + DEFAULT_INERTIA_UNITS_kg_m2,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.InertiaValue == _motionController.ConfigHelper.FrictionCompensationSettings.InertiaValue));
            }
            if (_viscousFrictionCoeffObject != null)
            {
                // Viscous friction uses the same conversion helper as inertia but has its own unit
                // suffix.
                result.Add(new ReviewParameterInfo(
                    VISCOUS_FRICTION_COEFFICIENT_FRIENDLY_TEXT,
                    SettingsFrictionCompensation.GetInertiaOrViscousFrictionCoeffAppValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.ViscousFrictionCoeffValue).ToString(),
                    SettingsFrictionCompensation.GetInertiaOrViscousFrictionCoeffAppValue(_motionController.ConfigHelper.FrictionCompensationSettings.ViscousFrictionCoeffValue).ToString(),
                    " " + DEFAULT_VISCOUS_UNITS_Nm_rad_s,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.ViscousFrictionCoeffValue == _motionController.ConfigHelper.FrictionCompensationSettings.ViscousFrictionCoeffValue));
            }
            if (_coulombFrictionCoeffObject != null)
            {
                // The Coulomb conversion is given the motion controller as well as the raw value,
                // while the equality flag still compares the raw values only.
                result.Add(new ReviewParameterInfo(
                    COULOMB_FRICTION_COEFFICIENT_FRIENDLY_TEXT,
                    SettingsFrictionCompensation.GetCoulombAndBreakawayFrictionCoeffAppValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.CoulombFrictionCoeffValue, _motionController).ToString(),
                    SettingsFrictionCompensation.GetCoulombAndBreakawayFrictionCoeffAppValue(_motionController.ConfigHelper.FrictionCompensationSettings.CoulombFrictionCoeffValue, _motionController).ToString(),
                    " " + DEFAULT_COULOMB_AND_BREAKAWAY_UNITS_Nm,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.CoulombFrictionCoeffValue == _motionController.ConfigHelper.FrictionCompensationSettings.CoulombFrictionCoeffValue));
            }
            if (_breakawayFrictionCoeffObject != null)
            {
                // The breakaway coefficient uses the same helper and unit as the Coulomb
                // coefficient, applied to its own fields.
                result.Add(new ReviewParameterInfo(
                    BREAKAWAY_FRICTION_COEFFICIENT_FRIENDLY_TEXT,
                    SettingsFrictionCompensation.GetCoulombAndBreakawayFrictionCoeffAppValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.BreakawayFrictionCoeffValue, _motionController).ToString(),
                    SettingsFrictionCompensation.GetCoulombAndBreakawayFrictionCoeffAppValue(_motionController.ConfigHelper.FrictionCompensationSettings.BreakawayFrictionCoeffValue, _motionController).ToString(),
                    " " + DEFAULT_COULOMB_AND_BREAKAWAY_UNITS_Nm,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.BreakawayFrictionCoeffValue == _motionController.ConfigHelper.FrictionCompensationSettings.BreakawayFrictionCoeffValue));
            }
            if (_inertiaAccelerationDeadbandObject != null)
            {
                // Acceleration and velocity rows use the controller's UnitsConverter both for the
                // number and for its unit label, so the texts follow whatever units the converter
                // has when this method runs.
                result.Add(new ReviewParameterInfo(
                    INERTIA_ACCELERATION_DEADBAND_FRIENDLY_TEXT,
                    _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.InertiaAccelerationDeadbandValue).ToString(),
                    _motionController.UnitsConverter.GetAccelerationUserValue(_motionController.ConfigHelper.FrictionCompensationSettings.InertiaAccelerationDeadbandValue).ToString(),
                    " " + _motionController.UnitsConverter.AccelerationUnit,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.InertiaAccelerationDeadbandValue == _motionController.ConfigHelper.FrictionCompensationSettings.InertiaAccelerationDeadbandValue));
            }
            if (_frictionVelocityDeadbandObject != null)
            {
                // The velocity deadband and the breakaway threshold share GetVelocityUserValue and
                // VelocityUnit.
                result.Add(new ReviewParameterInfo(
                    FRICTION_VELOCITY_DEADBAND_FRIENDLY_TEXT,
                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.FrictionVelocityDeadbandValue).ToString(),
                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.FrictionCompensationSettings.FrictionVelocityDeadbandValue).ToString(),
                    " " + _motionController.UnitsConverter.VelocityUnit,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.FrictionVelocityDeadbandValue == _motionController.ConfigHelper.FrictionCompensationSettings.FrictionVelocityDeadbandValue));
            }
            if (_breakawayVelocityThresholdObject != null)
            {
                result.Add(new ReviewParameterInfo(
                    BREAKAWAY_VELOCITY_THRESHOLD_FRIENDLY_TEXT,
                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.BreakawayVelocityThresholdValue).ToString(),
                    _motionController.UnitsConverter.GetVelocityUserValue(_motionController.ConfigHelper.FrictionCompensationSettings.BreakawayVelocityThresholdValue).ToString(),
                    " " + _motionController.UnitsConverter.VelocityUnit,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.BreakawayVelocityThresholdValue == _motionController.ConfigHelper.FrictionCompensationSettings.BreakawayVelocityThresholdValue));
            }
            if (_voltageCompensationEnabledObject != null)
            {
                // Uses the same "True" / "False" text and "-" unit as the friction compensation
                // flag.
                result.Add(new ReviewParameterInfo(
                   ENABLE_VOLTAGE_COMPENSATION_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.IsVoltageCompensationEnabled.ToString(),
                    _motionController.ConfigHelper.FrictionCompensationSettings.IsVoltageCompensationEnabled.ToString(),
                    "-",
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.IsVoltageCompensationEnabled == _motionController.ConfigHelper.FrictionCompensationSettings.IsVoltageCompensationEnabled));
            }
            if (_startRampVoltageObject != null)
            {
                // Voltages are converted by GetVoltageAppValue and labelled with
                // DEFAULT_VOLTAGE_UNITS_V.
                result.Add(new ReviewParameterInfo(
                    START_RAMP_VOLTAGE_FRIENDLY_TEXT,
                    SettingsFrictionCompensation.GetVoltageAppValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.StartRampVoltageValue).ToString(),
                    SettingsFrictionCompensation.GetVoltageAppValue(_motionController.ConfigHelper.FrictionCompensationSettings.StartRampVoltageValue).ToString(),
                    " " + DEFAULT_VOLTAGE_UNITS_V,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.StartRampVoltageValue == _motionController.ConfigHelper.FrictionCompensationSettings.StartRampVoltageValue));
            }
            if (_endRampVoltageObject != null)
            {
                result.Add(new ReviewParameterInfo(
                    END_RAMP_VOLTAGE_FRIENDLY_TEXT,
                    SettingsFrictionCompensation.GetVoltageAppValue(_motionController.ConfigHelperSync.FrictionCompensationSettings.EndRampVoltageValue).ToString(),
                    SettingsFrictionCompensation.GetVoltageAppValue(_motionController.ConfigHelper.FrictionCompensationSettings.EndRampVoltageValue).ToString(),
                    " " + DEFAULT_VOLTAGE_UNITS_V,
                    _motionController.ConfigHelperSync.FrictionCompensationSettings.EndRampVoltageValue == _motionController.ConfigHelper.FrictionCompensationSettings.EndRampVoltageValue));
            }
            // The row names here are the same constants that WriteParametersToDrive matches, which
            // is what links each row to the object it writes.
            return result;
        }

        /// <summary>
        /// Gets a friendly text category resume info for compare dialog
        /// </summary>
        /// <returns>Friendly text resume parameter</returns>
        protected override string GetResumeCategoryInfo()
        {
            // The summary starts with the category's localized description, then " resume:" and a
            // blank line. It lists only the two enable flags, both taken from the app model
            // ConfigHelper rather than the sync model.
            string resume = EnumExtender.GetLocalizedDescription(Category.FrictionCompensation) + " resume:\n\n";
            if (_frictionCompensationEnabledObject != null)
            {
                // Each flag line uses bool.ToString, so it reads like "Enable friction
                // compensation = True". This line ends with a newline, but the voltage line after
                // it does not.
                resume += "Enable friction compensation = " + _motionController.ConfigHelper.FrictionCompensationSettings.IsFrictionCompensationEnabled.ToString() + "\n";
            }
            if (_voltageCompensationEnabledObject != null)
            {
                resume += "Enable voltage compensation = " + _motionController.ConfigHelper.FrictionCompensationSettings.IsVoltageCompensationEnabled.ToString();
            }
            // If neither flag object was found, only the header is returned.
            return resume;
        }

        /// <summary>
        /// Get a friendly text Friction compensation motion controller parameters
        /// </summary>
        /// <returns>MC parameter collection</returns>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            // Returns the same rows as GetFriendlyCategoryInfo, built anew on each call, so both
            // views show the same parameters, units and equality flags.
            return GetFriendlyCategoryInfo();
        }
    }
}
