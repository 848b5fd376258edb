/*
 * Keeps the motor parameters of one motion controller as bindable properties and turns each change
 * into follow-up work on the owning MotionController: warning refreshes, a units resolution
 * recalculation, tree node visibility and, through the PropertyChanged handler, the
 * not-synchronised markers of the Actuator and Motor categories. The constructor needs the owner
 * first, because createAvailableValues asks the owner's online device which motor types it
 * supports and whether the enhanced current mode object exists; defaults are then written straight
 * into the fields. Static helpers group motor types (linear, brushless and so on) and convert a
 * stepper microstep exponent n to and from the "1/2^n Full Step" text shown in the list. Label
 * properties pick their wording from the motor type held in the owner's ConfigHelper.
 */
namespace MCManager.Models
{
    using MCLIB_NET;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using MCManager.Models.Enums;
    using Telerik.Windows.Controls;
    using MCManager.ViewModels.ViewHelpers;

	#region Comment
	/*
	 *
	 * Implementa settings motor
	 */
	#endregion Comment
	///=========================================================================================
	/// <summary>
	///  Implementa settings motor
	/// </summary>
	///=========================================================================================
	public class SettingsMotor : ViewModelBase
    {
        /// <summary>
        /// Display texts for the microstep settings. The conversion helpers and the list built in
        /// createAvailableValues all use these same constants, so text n means 1/2^n of a full
        /// step, for n from 0 to 8.
        /// </summary>
        private const string FULL_STEP_TEXT = "Full Step";
        private const string ONE_SLASH_2_FULL_STEP_TEXT = "1/2 Full Step";
        private const string ONE_SLASH_4_FULL_STEP_TEXT = "1/4 Full Step";
        private const string ONE_SLASH_8_FULL_STEP_TEXT = "1/8 Full Step";
        private const string ONE_SLASH_16_FULL_STEP_TEXT = "1/16 Full Step";
        private const string ONE_SLASH_32_FULL_STEP_TEXT = "1/32 Full Step";
        private const string ONE_SLASH_64_FULL_STEP_TEXT = "1/64 Full Step";
        private const string ONE_SLASH_128_FULL_STEP_TEXT = "1/128 Full Step";
        private const string ONE_SLASH_256_FULL_STEP_TEXT = "1/256 Full Step";

        private MotorTypes _motorType;
        private double _inductance_mH; /// Unit = mH
        private string _emfConstant;/// String: E.g.: '1.2 V/rad/s' or '120V/Krpm' or '120°/V/krpm'
        private ushort _motorResistance_mOhm; /// Unit= mOhm
        private double _maxMotorSpeed_c_s;
        private double _stroke_mm; /// Stroke in [mm], unit=mm
        private string _linear_movingMass;//** kg
        private string _linear_forceConstant;//** N/A (Voil Coil, DC brushless linear)
        private double _linear_polePitch_mm; // Pole pitch in [mm], unit = mm
        private string _inertia;
        private string _friction;
        private string _torqueConstant;///** Torque constant in Nm/A
        private string _pairPoles;
        /// <summary>
        /// Microstep setting stored as an exponent: a value n means 1/2^n of a full step, so 0 is a
        /// full step and 8 is 1/256.
        /// </summary>
        private byte _u8StepperMicrostepBits;
        private string _stepper_runCurrent;
        private string _stepper_standByCurrent;
        private string _stepper_stepsPerRevolution;
        private string _stepper_phases;
        private bool _stepper_useEnhancedCurrentMode;
        /// <summary>
        /// Set once in createAvailableValues, from whether the owner returns an object for index
        /// 0x2700 sub 0x06; nothing in this class changes it later.
        /// </summary>
        private bool _canConfigureEnhancedCurrentMode;
        private UInt32 _motorRatedCurrent_mA;
        private UInt32 _motorRatedTorque_mNm; /// unit = mNm
        private double _i2t_peakCurrent_mA;
        private string _i2t_peakTime;/// I2t Peak Time [0,65535] unit: ms

        /// <summary>
        /// Motor types offered for selection. They follow the declaration order of
        /// EMotorTypesManaged and are limited to the types the device reports.
        /// </summary>
        private ObservableCollection<MotorTypes> _motorTypes;
        /// <summary>
        /// The nine microstep texts. The position of each text equals its exponent value, so index
        /// 3 holds "1/8 Full Step".
        /// </summary>
        private ObservableCollection<string> _microstepBitsValues;

        /// <summary>
        /// Owner that receives every warning refresh, resolution recalculation and category update
        /// started from here. It is already used inside the constructor, so it has to be usable at
        /// construction.
        /// </summary>
        private MotionController _ownerMotionController;

        #region ---Constructor---

        // --------------------------------------------------------------------------------------------
        public SettingsMotor(MotionController motionController)
        {
            // Must be assigned before createAvailableValues runs, because that method reads
            // OnlineInfo and calls getObjectByIndex on the owner.
            _ownerMotionController = motionController;

            this.createAvailableValues();

            // Falls back to SquirrelCageInduction only when the offered list is empty, for example
            // when the device reports an empty supported list; otherwise the first offered type is
            // used. The field is set directly, so no warnings, resolution or tree updates run
            // during construction.
            _motorType = (_motorTypes.Count > 0) ? _motorTypes.ElementAt(0) : Enums.MotorTypes.SquirrelCageInduction;

            _motorRatedCurrent_mA = 3000;

            _motorRatedTorque_mNm = 310;

            _inductance_mH = 1.2;
            _emfConstant = "";
            // 0x0320 is 800, so the default resistance is 800 mOhm.
            _motorResistance_mOhm = 0x0320;
            _maxMotorSpeed_c_s = 0;
            _stroke_mm = 1;
            _linear_movingMass = "";
            _linear_forceConstant = "";
            _linear_polePitch_mm = 0;
            _inertia = "";
            _torqueConstant = "";
            _pairPoles = "4";

            // Maps to "1/256 Full Step" in getStepperMicroStepBitsFromValue.
            _u8StepperMicrostepBits = 8; // 2^8 = 256
            _stepper_runCurrent = "";
            _stepper_standByCurrent = "";
            _stepper_stepsPerRevolution = "200";
            _stepper_phases = "";
            _stepper_useEnhancedCurrentMode = false;

            _i2t_peakCurrent_mA = 0;
            _i2t_peakTime = "";

            // Subscribed last, so the direct field assignments above do not trigger category
            // updates. From here on, every property change of this instance does.
            this.PropertyChanged += this.SettingsProfiler_PropertyChanged;
        }
        #endregion

        //---------------------------------------------------------
        #region ---Properties---
        #region Public
        ///Selezione tipo motore
        public MotorTypes MotorType
        {
            get { return _motorType; }
            set
            {
                // After the value is stored, all dependent warning groups on the owner are
                // refreshed before listeners see the change. The resolution is then recalculated
                // and the tree node visibility reapplied for the new type. The value is not
                // checked against MotorTypes.
                _motorType = value;
                _ownerMotionController.UpdateUnitSettingsWarnings();
                _ownerMotionController.UpdateFeedbacksWarnings();
                _ownerMotionController.UpdateCommutationSettingsWarnings();
                _ownerMotionController.UpdateMotionSettingsWarnings();

                _ownerMotionController.UpdateMotionLimitsWarnings();
                this.OnPropertyChanged("MotorType");

                _ownerMotionController.UnitsConverter.CalculateResolution();

                _ownerMotionController.setTreeNodesVisibility();
            }
        }
        /// Elenco dei tipi di motore
        public ObservableCollection<MotorTypes> MotorTypes
        {
            get { return _motorTypes; }
            set
            {
                // Only the list reference is replaced; the current MotorType is not checked
                // against the new list.
                _motorTypes = value;
                this.OnPropertyChanged("MotorTypes");
            }
        }

        /// \brief Inductance in [mH]. unit = mH
        public double Inductance
        {
            get { return _inductance_mH; }
            set
            {
                _inductance_mH = value;
                this.OnPropertyChanged("Inductance");
            }
        }
        /// \brief EMf constant with unit
        public string EmfConstant
        {
            get { return _emfConstant; }
            set
            {
                _emfConstant = value;
                this.OnPropertyChanged("EmfConstant");
            }
        }
        /// \brief Motor resistance in [mOhm], unit = mOhm
        public UInt16 MotorResistance
        {
            get { return _motorResistance_mOhm; }
            set
            {
                _motorResistance_mOhm = value;
                this.OnPropertyChanged("MotorResistance");
            }
        }
        /// \brief Max Speed for profiler
        public double MaxMotorSpeed
        {
            get { return _maxMotorSpeed_c_s; }
            set
            {
                // Rounds to a whole number first, and Math.Round rounds halves to even, so 2.5
                // becomes 2 and 3.5 becomes 4. The rounded value goes through
                // DataConverter.checkBoundaries for the UInt32 type, and the returned value is
                // stored before the profiler and motion limit warnings are refreshed.
                _maxMotorSpeed_c_s = DataConverter.checkBoundaries(System.Math.Round(value, 0), DataTypeValue.UInt32);
                _ownerMotionController.UpdateProfilerSettingsWarnings();
                _ownerMotionController.UpdateMotionLimitsWarnings();
                this.OnPropertyChanged("MaxMotorSpeed");
            }
        }

        /// \brief Stroke for linear motors
        public double Stroke
        {
            get { return _stroke_mm; }
            set
            {
                // Like LinearPolePitch, PairPoles and the stepper step settings, the change is
                // announced first and then the owner's units resolution is recalculated from the
                // new value.
                _stroke_mm = value;
                this.OnPropertyChanged("Stroke");
                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }
        /// \brief Moving mass for linear motors
        public string LinearMovingMass
        {
            get { return _linear_movingMass; }
            set
            {
                _linear_movingMass = value;
                this.OnPropertyChanged("LinearMovingMass");
            }

        }
        /// \brief Force constant for linear motors
        public string LinearForceConstant
        {
            get { return _linear_forceConstant; }
            set
            {
                _linear_forceConstant = value;
                this.OnPropertyChanged("LinearForceConstant");
            }
        }
        /// \brief Pole pitch for linear motors in [mm]
        public double LinearPolePitch
        {
            get { return _linear_polePitch_mm; }
            set
            {
                _linear_polePitch_mm = value;
                this.OnPropertyChanged("LinearPolePitch");
                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }
        /// \brief Inertia
        public string Inertia
        {
            get { return _inertia; }
            set
            {
                _inertia = value;
                this.OnPropertyChanged("Inertia");
            }
        }
        /// \brief Friction
        public string Friction
        {
            get { return _friction; }
            set
            {
                _friction = value;
                this.OnPropertyChanged("Friction");
            }
        }
        /// \brief Torque constant
        public string TorqueConstant
        {
            get { return _torqueConstant; }
            set
            {
                // The text is turned into a number by DataConverter.getNumericValueDouble, checked
                // for UInt32 and stored as that number's ToString(). The property therefore
                // returns the rebuilt number, not the text that was set.
                _torqueConstant = DataConverter.checkBoundaries(DataConverter.getNumericValueDouble(value), DataTypeValue.UInt32).ToString();
                this.OnPropertyChanged("TorqueConstant");
            }
        }
        /// \brief PairPoles for rotary brushless
        public string PairPoles
        {
            get { return _pairPoles; }
            set
            {
                // Stored as text without parsing; the owner's resolution recalculation follows the
                // notification.
                _pairPoles = value;
                this.OnPropertyChanged("PairPoles");
                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }

        public byte StepperMicrostepBits
        {
            get
            {
                return _u8StepperMicrostepBits;
            }
            set
            {
                // There is no range check here. Only 0 to 8 can be turned back into a list text by
                // getStepperMicroStepBitsFromValue, which throws for any larger value.
                _u8StepperMicrostepBits = value;
                this.OnPropertyChanged("StepperMicrostepBits");
                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }

        public ObservableCollection<string> StepperMicrostepBitsValues
        {
            get { return _microstepBitsValues; }
            set
            {
                _microstepBitsValues = value;
                this.OnPropertyChanged("StepperMicrostepBitsValues");
            }
        }

        /// \brief StepperRunCurrent
        public string StepperRunCurrent
        {
            get
            {
                return _stepper_runCurrent;
            }
            set
            {
                _stepper_runCurrent = value;
                this.OnPropertyChanged("StepperRunCurrent");
            }
        }
        /// \brief StepperstandByCurrent
        public string StepperStandByCurrent
        {
            get
            {
                return _stepper_standByCurrent;
            }
            set
            {
                _stepper_standByCurrent = value;
                this.OnPropertyChanged("StepperStandByCurrent");
            }
        }
        /// \brief Steps/Rev
        public string StepperStepsPerRevolution
        {
            get
            {
                return _stepper_stepsPerRevolution;
            }
            set
            {
                // Stored as entered, without parsing, and followed by the owner's resolution
                // recalculation.
                _stepper_stepsPerRevolution = value;
                this.OnPropertyChanged("StepperStepsPerRevolution");
                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }
        /// \brief Phases
        public string StepperPhases
        {
            get
            {
                return _stepper_phases;
            }
            set
            {
                _stepper_phases = value;
                this.OnPropertyChanged("StepperPhases");
            }
        }

        public bool CanConfigureEnhancedCurrentMode
        {
            get
            {
                return _canConfigureEnhancedCurrentMode;
            }
        }

        public bool UseEnhancedCurrentMode
        {
            get { return _stepper_useEnhancedCurrentMode; }
            set
            {
                _stepper_useEnhancedCurrentMode = value;
                // Uses the expression overload of OnPropertyChanged, which takes the property name
                // from the lambda. Unlike the current and step settings, this setter refreshes no
                // warnings and no resolution.
                this.OnPropertyChanged(() => this.UseEnhancedCurrentMode);
            }
        }

        public UInt32 MotorRatedCurrent
        {
            get { return _motorRatedCurrent_mA; }
            set
            {
                // Stored without a range check. The protection, motor and motion limit warnings
                // all depend on this value, so they are refreshed before the change is announced.
                _motorRatedCurrent_mA = value;
                _ownerMotionController.UpdateSystemProtectionsWarnings();
                _ownerMotionController.UpdateMotorWarnings();
                _ownerMotionController.UpdateMotionLimitsWarnings();
                this.OnPropertyChanged("MotorRatedCurrent");
            }
        }
        public UInt32 MotorRatedTorque
        {
            get { return _motorRatedTorque_mNm; }
            set
            {
                // The value is already a UInt32, but it still passes through checkBoundaries for
                // UInt32 and is cast back. The rated torque also feeds the resolution calculation,
                // which runs last.
                _motorRatedTorque_mNm = (UInt32)DataConverter.checkBoundaries(value, DataTypeValue.UInt32);
                _ownerMotionController.UpdateMotionLimitsWarnings();
                this.OnPropertyChanged("MotorRatedTorque");
                _ownerMotionController.UnitsConverter.CalculateResolution();
            }
        }
        public double PeakCurrent
        {
            get { return _i2t_peakCurrent_mA; }
            set
            {
                // Unlike MaxMotorSpeed, the value is stored unrounded. The same three warning
                // groups as for MotorRatedCurrent are refreshed.
                _i2t_peakCurrent_mA = value;

                _ownerMotionController.UpdateSystemProtectionsWarnings();
                _ownerMotionController.UpdateMotorWarnings();
                _ownerMotionController.UpdateMotionLimitsWarnings();
                this.OnPropertyChanged("PeakCurrent");
            }
        }
        /// \brief I2t Peak Time [0,65535] unit: ms
        public string PeakTime
        {
            get { return _i2t_peakTime; }
            set
            {
                // Stored as given; no parsing, owner update or warning refresh follows.
                _i2t_peakTime = value;
                this.OnPropertyChanged("PeakTime");
            }
        }

        public string InductanceText
        {
            get
            {
                string str = "";

                // Chooses the label from the motor type in the owner's ConfigHelper.MotorSettings,
                // not from _motorType. None of the setters here raise PropertyChanged for this or
                // the other label properties. Stepper and both brushed DC types reach the default
                // "Phase inductance".
                switch ( _ownerMotionController.ConfigHelper.MotorSettings.MotorType )
                {
                    case Enums.MotorTypes.RotaryBrushlessAC:
                    case Enums.MotorTypes.RotaryBrushlessDC:
                    case Enums.MotorTypes.SquirrelCageInduction:
                    case Enums.MotorTypes.LinearBrushlessAC:
                    case Enums.MotorTypes.LinearBrushlessDC:
                        str = "Phase2Phase inductance";
                        break;
                    case Enums.MotorTypes.RotaryVoiceCoil:
                    case Enums.MotorTypes.LinearVoiceCoil:
                        str = "Winding inductance";
                        break;
                    default:
                        str = "Phase inductance";
                        break;
                }

                return str;
            }
        }

        public string MotorResistanceText
        {
            get
            {
                string str = "";

                // Uses the same grouping as InductanceText: brushless and induction motors get
                // phase-to-phase wording, voice coils get terminal wording, and the rest get the
                // default.
                switch ( _ownerMotionController.ConfigHelper.MotorSettings.MotorType )
                {
                    case Enums.MotorTypes.RotaryBrushlessAC:
                    case Enums.MotorTypes.RotaryBrushlessDC:
                    case Enums.MotorTypes.SquirrelCageInduction:
                    case Enums.MotorTypes.LinearBrushlessAC:
                    case Enums.MotorTypes.LinearBrushlessDC:
                        str = "Phase2Phase resistance";
                        break;
                    case Enums.MotorTypes.RotaryVoiceCoil:
                    case Enums.MotorTypes.LinearVoiceCoil:
                        str = "Terminal resistance";
                        break;
                    default:
                        str = "Phase resistance";
                        break;
                }

                return str;
            }
        }

        public string MotorRatedCurrentText
        {
            get
            {
                string str = "";

                // Only Stepper gets the phase wording; every other value falls to "Continuous
                // current".
                switch ( _ownerMotionController.ConfigHelper.MotorSettings.MotorType )
                {
                    case Enums.MotorTypes.Stepper:
                        str = "Phase current";
                        break;
                    default:
                        str = "Continuous current";
                        break;
                }

                return str;
            }
        }
        public string PeakCurrentText
        {
            get
            {
                string str = "";

                // The linear types get force wording. RotaryVoiceCoil is the only rotary type with
                // its own text.
                switch ( _ownerMotionController.ConfigHelper.MotorSettings.MotorType )
                {
                    case Enums.MotorTypes.RotaryVoiceCoil:
                        str = "Current @ Torque peak";
                        break;
                    case Enums.MotorTypes.LinearBrushlessAC:
                    case Enums.MotorTypes.LinearBrushlessDC:
                    case Enums.MotorTypes.LinearVoiceCoil:
                    case Enums.MotorTypes.LinearBrushedDC:
                        str = "Current @ Force peak";
                        break;
                    default:
                        str = "Peak current";
                        break;
                }

                return str;
            }
        }
        public string MotorRatedTorqueText
        {
            get
            {
                string str = "";

                // Stepper and RotaryVoiceCoil have their own labels, the four linear types share
                // the force label, and every remaining value falls to "Rated torque".
                switch ( _ownerMotionController.ConfigHelper.MotorSettings.MotorType )
                {
                    case Enums.MotorTypes.Stepper:
                        str = "Holding torque";
                        break;
                    case Enums.MotorTypes.RotaryVoiceCoil:
                        str = "Continuous torque";
                        break;
                    case Enums.MotorTypes.LinearBrushlessAC:
                    case Enums.MotorTypes.LinearBrushlessDC:
                    case Enums.MotorTypes.LinearVoiceCoil:
                    case Enums.MotorTypes.LinearBrushedDC:
                        str = "Continuous force";
                        break;
                    default:
                        str = "Rated torque";
                        break;
                }

                return str;
            }
        }

        public string TorqueConstantText
        {
            get
            {
                string str = "";

                // Same grouping as PeakCurrentText: RotaryVoiceCoil gets torque sensitivity and
                // the four linear types get force sensitivity.
                switch ( _ownerMotionController.ConfigHelper.MotorSettings.MotorType )
                {
                    case Enums.MotorTypes.RotaryVoiceCoil:
                        str = "Torque sensitivity";
                        break;
                    case Enums.MotorTypes.LinearBrushlessAC:
                    case Enums.MotorTypes.LinearBrushlessDC:
                    case Enums.MotorTypes.LinearVoiceCoil:
                    case Enums.MotorTypes.LinearBrushedDC:
                        str = "Force sensitivity";
                        break;
                    default:
                        str = "Torque constant";
                        break;
                }

                return str;
            }
        }
        #endregion
        #endregion

        #region Public methods

        public MotorTypes getMotorTypeByName(string name)
        {
            // Linear search by localized description, where the first match wins. When nothing
            // matches, RotaryBrushedDC is returned even if it is not in the offered list, so an
            // unrecognised name cannot be told apart from RotaryBrushedDC.
            foreach ( MCManager.Models.Enums.MotorTypes mt in _motorTypes )
            {
                if ( mt.GetLocalizedDescription() == name )
                    return mt;
            }
            return Enums.MotorTypes.RotaryBrushedDC;
        }

        public static string getStepperMicroStepBitsFromValue(byte u8MBits)
        {
            // Example: 3 gives "1/8 Full Step" because 2^3 = 8. Values above 8 throw a plain
            // Exception instead of returning a default.
            switch ( u8MBits )
            {
                case 0:
                    return FULL_STEP_TEXT;
                case 1:
                    return ONE_SLASH_2_FULL_STEP_TEXT;
                case 2:
                    return ONE_SLASH_4_FULL_STEP_TEXT;
                case 3:
                    return ONE_SLASH_8_FULL_STEP_TEXT;
                case 4:
                    return ONE_SLASH_16_FULL_STEP_TEXT;
                case 5:
                    return ONE_SLASH_32_FULL_STEP_TEXT;
                case 6:
                    return ONE_SLASH_64_FULL_STEP_TEXT;
                case 7:
                    return ONE_SLASH_128_FULL_STEP_TEXT;
                case 8:
                    return ONE_SLASH_256_FULL_STEP_TEXT;
                default:
                    throw new Exception("SettingsMotor.getStepperMicroStepBitsFromValue: Value Error");
            }
        }
        public static byte getValueFromStepperMicroStepBits(string sStepValue)
        {
            // Inverse of getStepperMicroStepBitsFromValue, so "1/16 Full Step" returns 4. The
            // match is exact and case-sensitive, and any other string, including null, reaches the
            // default and throws.
            switch ( sStepValue )
            {
                case FULL_STEP_TEXT:
                    return 0;
                case ONE_SLASH_2_FULL_STEP_TEXT:
                    return 1;
                case ONE_SLASH_4_FULL_STEP_TEXT:
                    return 2;
                case ONE_SLASH_8_FULL_STEP_TEXT:
                    return 3;
                case ONE_SLASH_16_FULL_STEP_TEXT:
                    return 4;
                case ONE_SLASH_32_FULL_STEP_TEXT:
                    return 5;
                case ONE_SLASH_64_FULL_STEP_TEXT:
                    return 6;
                case ONE_SLASH_128_FULL_STEP_TEXT:
                    return 7;
                case ONE_SLASH_256_FULL_STEP_TEXT:
                    return 8;
                default:
                    throw new Exception("SettingsMotor.getValueFromStepperMicroStepBits: MicroStepBits Value Error");
            }
        }
        public static bool IsLinear( MotorTypes eMotorType )
        {
            // True only for the four linear motor types; every other value returns false.
            bool bReturnValue = false;

            if ( ( eMotorType == Enums.MotorTypes.LinearBrushlessAC ) ||
                 ( eMotorType == Enums.MotorTypes.LinearBrushlessDC ) ||
                 ( eMotorType == Enums.MotorTypes.LinearVoiceCoil ) ||
                 ( eMotorType == Enums.MotorTypes.LinearBrushedDC )

                )
            {
                bReturnValue = true;
            }

            return bReturnValue;
        }

        public static bool IsRotaryBrushless( MotorTypes eMotorType )
        {
            // True only for the rotary brushless AC and DC types.
            bool bReturnValue = false;

            if ( ( eMotorType == Enums.MotorTypes.RotaryBrushlessAC ) ||
                 ( eMotorType == Enums.MotorTypes.RotaryBrushlessDC )
                )
            {
                bReturnValue = true;
            }

            return bReturnValue;
        }

        public static bool IsLinearBrushless( MotorTypes eMotorType )
        {
            // True only for the linear brushless AC and DC types.
            bool bReturnValue = false;

            if ( ( eMotorType == Enums.MotorTypes.LinearBrushlessAC ) ||
                 ( eMotorType == Enums.MotorTypes.LinearBrushlessDC )
                )
            {
                bReturnValue = true;
            }

            return bReturnValue;
        }

        public static bool IsBrushless( MotorTypes eMotorType )
        {
            // Covers exactly the union of IsRotaryBrushless and IsLinearBrushless.
            bool bReturnValue = false;

            if ( ( eMotorType == Enums.MotorTypes.RotaryBrushlessAC ) ||
                 ( eMotorType == Enums.MotorTypes.RotaryBrushlessDC ) ||
                 ( eMotorType == Enums.MotorTypes.LinearBrushlessAC ) ||
                 ( eMotorType == Enums.MotorTypes.LinearBrushlessDC )
                )
            {
                bReturnValue = true;
            }

            return bReturnValue;
        }

        public bool IsOpenLoopUseFeedbackEnabled()
        {
            // Checks the same four brushless types as IsBrushless, but reads this instance's
            // MotorType instead of taking a parameter.
            bool bReturnValue = false;

            if ( ( this.MotorType == Enums.MotorTypes.RotaryBrushlessAC ) ||
                    ( this.MotorType == Enums.MotorTypes.RotaryBrushlessDC ) ||
                    ( this.MotorType == Enums.MotorTypes.LinearBrushlessAC ) ||
                    ( this.MotorType == Enums.MotorTypes.LinearBrushlessDC )
                )
            {
                bReturnValue = true;
            }

            return bReturnValue;
        }

        #endregion Public methods

        #region --Eventi--
        void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs after every property change of this instance, whatever the property name, so
            // the Actuator and Motor categories both get their not-synchronised marker refreshed.
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Actuator, _ownerMotionController);
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.Motor, _ownerMotionController);
        }

        private void createAvailableValues()
        {
            _motorTypes = new ObservableCollection<MotorTypes>();
            List<EMotorTypesManaged> enumMotorTypesManagedsFromDevice;
            try
            {
                // Asks the first channel of the owner's online device for the node with the
                // owner's node ID and reads the motor types its drive supports. Any exception
                // thrown along this chain is caught and handled like a null result.
                enumMotorTypesManagedsFromDevice = _ownerMotionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_ownerMotionController.OnlineInfo.NodeID).DriveCapabilities.SupportedMotorTypes;
            }
            catch
            {
                enumMotorTypesManagedsFromDevice = null;
            }
            // When the device gives no answer, every managed motor type counts as supported, so
            // the full list is offered. An empty list from the device is not null and leaves
            // _motorTypes empty.
            if ( enumMotorTypesManagedsFromDevice == null )
            {
                enumMotorTypesManagedsFromDevice = new List<EMotorTypesManaged>();
                foreach ( var item in (EMotorTypesManaged[])Enum.GetValues(typeof(EMotorTypesManaged)) )
                    enumMotorTypesManagedsFromDevice.Add(item);
            }

            // Walks the enum rather than the device list. The offered order is therefore the
            // enum's declaration order, and a type the device repeats is still added only once.
            foreach ( EMotorTypesManaged item in (EMotorTypesManaged[])Enum.GetValues(typeof(EMotorTypesManaged)) )
            {
                if ( enumMotorTypesManagedsFromDevice.Contains(item) )
                {
                    switch ( item )
                    {
                        // None and UnSupported are never offered.
                        case EMotorTypesManaged.eMT_None:
                        case EMotorTypesManaged.eMT_UnSupported:
                            break;
                        case EMotorTypesManaged.eMT_LinearVC:
                            _motorTypes.Add(Enums.MotorTypes.LinearVoiceCoil);
                            break;
                        case EMotorTypesManaged.eMT_LinearBLDC:
                            _motorTypes.Add(Enums.MotorTypes.LinearBrushlessDC);
                            break;
                        case EMotorTypesManaged.eMT_LinearBLAC:
                            _motorTypes.Add(Enums.MotorTypes.LinearBrushlessAC);
                            break;
                        case EMotorTypesManaged.eMT_LinearBRDC:
                            _motorTypes.Add(Enums.MotorTypes.LinearBrushedDC);
                            break;
                        case EMotorTypesManaged.eMT_RotaryVC:
                            _motorTypes.Add(Enums.MotorTypes.RotaryVoiceCoil);
                            break;
                        case EMotorTypesManaged.eMT_RotaryBLDC:
                            _motorTypes.Add(Enums.MotorTypes.RotaryBrushlessDC);
                            break;
                        case EMotorTypesManaged.eMT_RotaryBLAC:
                            _motorTypes.Add(Enums.MotorTypes.RotaryBrushlessAC);
                            break;
                        case EMotorTypesManaged.eMT_RotaryBRDC:
                            _motorTypes.Add(Enums.MotorTypes.RotaryBrushedDC);
                            break;
                        case EMotorTypesManaged.eMT_Stepper:
                            _motorTypes.Add(Enums.MotorTypes.Stepper);
                            break;
                        case EMotorTypesManaged.eMT_Induction:
                            _motorTypes.Add(Enums.MotorTypes.SquirrelCageInduction);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Added in exponent order, so the index of each text equals its byte value.
            _microstepBitsValues = new ObservableCollection<string>();
            _microstepBitsValues.Add(FULL_STEP_TEXT);
            _microstepBitsValues.Add(ONE_SLASH_2_FULL_STEP_TEXT);
            _microstepBitsValues.Add(ONE_SLASH_4_FULL_STEP_TEXT);
            _microstepBitsValues.Add(ONE_SLASH_8_FULL_STEP_TEXT);
            _microstepBitsValues.Add(ONE_SLASH_16_FULL_STEP_TEXT);
            _microstepBitsValues.Add(ONE_SLASH_32_FULL_STEP_TEXT);
            _microstepBitsValues.Add(ONE_SLASH_64_FULL_STEP_TEXT);
            _microstepBitsValues.Add(ONE_SLASH_128_FULL_STEP_TEXT);
            _microstepBitsValues.Add(ONE_SLASH_256_FULL_STEP_TEXT);

            // Computed once at construction and never refreshed. CanConfigureEnhancedCurrentMode
            // has no setter and raises no change notification.
            _canConfigureEnhancedCurrentMode =  _ownerMotionController.getObjectByIndex("0x2700", "0x06") != null;
        }
        #endregion Eventi
    }
}
