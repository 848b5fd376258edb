/*
 * Keeps the digital and analog I/O configuration of one motion controller for data binding and
 * converts between controller register values and the names shown in the UI. The constructor
 * probes the owner's object dictionary for optional features. It also notes which GPO and GPI are
 * reserved for UART driver enable and safe torque off, reads the analog parameter words when they
 * are supported, and builds the selectable name lists. Static helpers turn names such as GPI3,
 * HS_GPI1, GPO5 and AOUT2 into register numbers, masks and polarity words, and back again.
 * Instance methods build IOTypeValue collections and derive analog ranges, and each property
 * change refreshes the IO category's out-of-sync indicator.
 */
using System;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using MCManager.Models;

namespace MCManager.Models
{
    /// <summary>
    /// Derives from ViewModelBase, so OnPropertyChanged notifies bindings. The static helpers read
    /// the settings reached through motionController.ConfigHelper.IOSettings (and
    /// ConfigHelperSync.IOSettings for the sync side), which need not be the instance a call is
    /// made from.
    /// </summary>
    public class SettingsIO : ViewModelBase
    {
        #region Program constants

        public const string ACTIVE_HIGH_TEXT = "Active high";
        public const string ACTIVE_LOW_TEXT = "Active low";

        /// <summary>
        /// Zero marks that no output is reserved. The output loops count from 1, so a reserved
        /// value of 0 never equals a loop index and no output is filtered out.
        /// </summary>
        public const Byte NOT_CONFIGURED_TO_ANY_GPO = 0;
        public const Byte SHUNT_DEFAULT_GPO = 9;

        /// <summary>
        /// Same convention for inputs: 0 leaves every digital input visible in
        /// CreateDigitalInputsValuesFiltered.
        /// </summary>
        public const Byte NOT_CONFIGURED_TO_ANY_GPI = 0;

        //Register GPIO
        private const string REGISTER_GPI_MAPPING_PARAMETER_INDEX = "0x2A10";
        /// <summary>
        /// Indexes and subindexes are kept as hexadecimal text because getObjectByIndex and
        /// readMCObjectFromNetwork take strings. The value at subindex 0x00 of the two mapping
        /// objects and of the available-registers object is read as a count, and mapping entries
        /// are looked up from subindex 1 upward.
        /// </summary>
        private const string REGISTER_GPO_MAPPING_PARAMETER_INDEX = "0x2A11";
        private const string REGISTER_HW_AVAILABLE_REGISTERS_INDEX = "0x2FF3";
        private const string REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE = "0x00";
        /// <summary>
        /// Subindexes of the hardware configuration object are only used when their parsed value is
        /// at or below the highest valid subindex derived from the available-registers count.
        /// Otherwise the code falls back to defaults or to fixed per-product tables.
        /// </summary>
        private const string REGISTER_HW_CONFIGURATION_INDEX = "0x2FF0";
        private const string REGISTER_HW_CONFIGURATION_SUBINDEX_DRIVER_ENABLE_IN_UART_COM = "0x25";
        private const string REGISTER_HW_CONFIGURATION_SUBINDEX_ANALOG_INPUTS_1_2_PARAMETERS = "0x2A";
        private const string REGISTER_HW_CONFIGURATION_SUBINDEX_ANALOG_INPUTS_3_4_PARAMETERS = "0x2B";
        private const string REGISTER_HW_CONFIGURATION_SUBINDEX_ANALOG_OUTPUTS_1_2_PARAMETERS = "0x2C";
        private const string REGISTER_HW_CONFIGURATION_SUBINDEX_SAFE_TORQUE_OFF_INPUT = "0x35";
        /// <summary>
        /// Fallback for the available-registers count when it cannot be read. One is subtracted
        /// from it, as from a read value, to get the highest usable subindex of the hardware
        /// configuration object.
        /// </summary>
        private const string DEFAULT_HW_AVAILABLE_REGISTERS_VALUE = "0x27";

        // Analog Range definition - must follow specification: SC_Gen2RefMan_a_u32IOTypeAnalog parameter
        private const int ANALOG_RANGE_MASK = 0xFC;                  // 1111 1100 used to isolate the analog input range bits
        private const int ANALOG_TYPE_MASK = 0x03;                   // 0000 0011 used to isolate the analog input type bits

        // Analog Range definition index - they match to combo box number index
        private const string ANALOG_INPUT_1_NAME = "1";
        /// <summary>
        /// Analog inputs and outputs are identified by their decimal number as text, so input and
        /// output names overlap ("1", "2"). The analog methods compare the given name or
        /// i.ToString() against these strings.
        /// </summary>
        private const string ANALOG_INPUT_2_NAME = "2";
        private const string ANALOG_INPUT_3_NAME = "3";
        private const string ANALOG_INPUT_4_NAME = "4";
        private const string ANALOG_OUTPUT_1_NAME = "1";
        private const string ANALOG_OUTPUT_2_NAME = "2";
        /// <summary>
        /// Range indexes occupy bits 2 to 7 of a range byte, so they step by 4. For example, byte
        /// 0x09 gives range index 0x09 &amp; 0xFC = 0x08 and type bits 0x09 &amp; 0x03 = 1. If
        /// those type bits select the voltage list, the 0x08 entry yields 0 to 10 V.
        /// </summary>
        private const int VOLTAGE_RANGE_0_5_V_SINGLE_RANGE_INDEX = 0x00;
        private const int VOLTAGE_RANGE_0_5_V_SINGLE_MIN_VALUE = 0;
        private const int VOLTAGE_RANGE_0_5_V_SINGLE_MAX_VALUE = 5;
        private const int VOLTAGE_RANGE_5_V_DIFFERENTIAL_RANGE_INDEX = 0x04;
        private const int VOLTAGE_RANGE_5_V_DIFFERENTIAL_MIN_VALUE = -5;
        private const int VOLTAGE_RANGE_5_V_DIFFERENTIAL_MAX_VALUE = 5;
        private const int VOLTAGE_RANGE_0_10_V_SINGLE_RANGE_INDEX = 0x08;
        private const int VOLTAGE_RANGE_0_10_V_SINGLE_MIN_VALUE = 0;
        private const int VOLTAGE_RANGE_0_10_V_SINGLE_MAX_VALUE = 10;
        private const int VOLTAGE_RANGE_10_V_DIFFERENTIAL_RANGE_INDEX = 0x0C;
        private const int VOLTAGE_RANGE_10_V_DIFFERENTIAL_MIN_VALUE = -10;
        private const int VOLTAGE_RANGE_10_V_DIFFERENTIAL_MAX_VALUE = 10;
        /// <summary>
        /// Current indexes reuse 0x00 and 0x04 from the voltage set, so a range index alone is
        /// ambiguous. The type bits decide whether _analogVoltageRangeValues or
        /// _analogCurrentRangeValues is searched.
        /// </summary>
        private const int CURRENT_RANGE_4_20_mA_RANGE_INDEX = 0x00;
        private const int CURRENT_RANGE_4_20_mA_MIN_VALUE = 4;
        private const int CURRENT_RANGE_4_20_mA_MAX_VALUE = 20;
        private const int CURRENT_RANGE_10_50_mA_RANGE_INDEX = 0x04;
        private const int CURRENT_RANGE_10_50_mA_MIN_VALUE = 10;
        private const int CURRENT_RANGE_10_50_mA_MAX_VALUE = 50;
        /// <summary>
        /// Suffixes carry their leading space, so range text reads like "0 V — 10 V" when
        /// concatenated with the limits.
        /// </summary>
        private const string VOLTAGE_UNITS_TEXT = " V";
        private const string CURRENT_UNITS_TEXT = " mA";

        /// <summary>
        /// Whole-unit fallbacks on the same scale as the range lists (volts, and milliamps for
        /// current). GetAnalogInputRange, GetAnalogInputMinValue and GetAnalogInputMaxValue return
        /// them when no list entry matches.
        /// </summary>
        private const int DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V = -10;
        private const int DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V = 10;
        private const int DEFAULT_CURRENT_RANGE_MIN_VALUE_uA = 4;
        private const int DEFAULT_CURRENT_RANGE_MAX_VALUE_uA = 20;
        /// <summary>
        /// Thousandfold versions written into IOTypeValue.AnalogMinValue and AnalogMaxValue, which
        /// hold millivolts or microamps. Matched list entries are multiplied by 1000 to reach the
        /// same scale, so 0..10 V becomes 0..10000.
        /// </summary>
        private const int DEFAULT_VOLTAGE_RANGE_MIN_VALUE = -10000; // [mV]
        private const int DEFAULT_VOLTAGE_RANGE_MAX_VALUE = 10000;  // [mV]
        private const int DEFAULT_CURRENT_RANGE_MIN_VALUE = 4000;   // [uA]
        private const int DEFAULT_CURRENT_RANGE_MAX_VALUE = 20000;  // [uA]
        private const int DEFAULT_ANALOG_INPUT_ADC_BITS = 12; // Analog input Range 12 bits
        private const int DEFAULT_ANALOG_OUTPUT_ADC_BITS = 11; // Analog output Range 11 bits

        /// <summary>
        /// ADCBits chosen per analog type: 12 for the 12-bit voltage and current types and for
        /// unrecognised types, 10 for the 10-bit types.
        /// </summary>
        private const int ANALOG_INPUT_12_ADC_BITS = 12; // Analog input Range 12 bits
        private const int ANALOG_INPUT_10_ADC_BITS = 10; // Analog input Range 10 bits

        /// <summary>
        /// ValueUnitsGauge gets the coarse unit and ValueUnits the fine one, matching the
        /// thousandfold scaling of the stored limits.
        /// </summary>
        private const String VOLTAGE_UNITS_VOLTS_TEXT = "Volts";
        private const String CURRENT_UNITS_AMPS_TEXT = "mA";
        private const String VOLTAGE_UNITS_MILI_VOLTS_TEXT = "mV";
        private const String CURRENT_UNITS_MICRO_AMPS_TEXT = "µA";

        // Masks
        private const uint MAX_DIGITAL_INPUTS = 10; // 10 physical inputs 
        private const uint MAX_DIGITAL_OUTPUTS = 8; // 8 physical outputs 

        #endregion
        #region Profiler IO Components        

        /// <summary>
        /// Backing fields for the bindable properties. Selections such as switches and outputs hold
        /// display text like "GPI3", "GPO2" or "None" rather than register numbers.
        /// </summary>
        private bool _bAutoUpdateDOs;
        private ObservableCollection<IOTypeValue> _digitalInputs;
        private ObservableCollection<IOTypeValue> _digitalOutputs;
        private ObservableCollection<IOTypeValue> _analogInputs;
        private ObservableCollection<IOTypeValue> _analogOutputs;
        private String _sPositiveSwitch;
        private String _sNegativeSwitch;
        private String _sHomeSwitch;
        private String _sPWMCapture;
        private String _sFaultReset;
        private String _sBrake;
        private String _sShunt;
        private String _sHealth;
        private String _sInternalGenerator;
        private String _sInternalLimit;
        private String _sTargetReached;
        private string _sEnableSignal;
        private bool _bIsShuntActive;
        private bool _bIsBrakeActive;
        private bool _bIsHealthActive;
        private bool _bAutomaticAOutputEnabled;
        private String _sSourceregister;
        private ObservableCollection<String> _sourceRegisterValues;
        private String _sDestinationOutput;
        private ObservableCollection<String> _destinationOutputValues;
        private uint _u32MaxRepresentedValue;
        /// <summary>
        /// Scratch reference that the analog methods point at the voltage or current list before
        /// each lookup. Its value between calls carries no meaning.
        /// </summary>
        private List<AnalogInputRange> _analogRangeValues;
        private List<AnalogInputRange> _analogVoltageRangeValues;
        private List<AnalogInputRange> _analogCurrentRangeValues;
        /// <summary>
        /// Raw parameter words read by InitializeAnalogInputRangeVariables: the low byte serves
        /// input 1 (or 3) and the high byte input 2 (or 4). They are null when not read, which
        /// makes the range methods fall back to -10..10 V.
        /// </summary>
        private ushort? _sAnalogInputsParametersGPI12;
        private ushort? _sAnalogInputsParametersGPI34;
        /// <summary>
        /// Highest usable subindex of the hardware configuration object, and the subindex of the
        /// inputs 3-4 word. The word-based analog paths run only while required &lt;= maximum.
        /// </summary>
        private ushort _u16HWConfigMaximumValidSubindex;
        private ushort _u16HWConfigRequiredSubindex;
        private ObservableCollection<string> _analogInputNameValues;
        private ObservableCollection<string> _digitalOutputNameValues;
        /// <summary>
        /// Feature flags set only in the constructor from whether objects exist in the dictionary.
        /// Their properties expose getters alone.
        /// </summary>
        private bool _isAvailableGPIOMappingParameters;
        private bool _canConfigureDigitalInputsPolarity;
        private bool _canConfigureDigitalOutputsPolarity;
        private bool _bHealthModeExists;
        private bool _canConfigureAutomaticAnalogOutput;

        // GP variables
        private Byte _u8GPOReservedForUARTCom;
        /// <summary>
        /// 1-based numbers of the input and output taken by safe torque off and UART driver enable,
        /// or 0 when none. They are set by InitializeFilteredOutDigitalInputsAndOutputs and hide
        /// those entries when the digital collections are built.
        /// </summary>
        private Byte _u8GPIReservedForSafeTorqueOff;
        private MotionController _ownerMotionController;

        /// <summary>
        /// The owner must be stored first because every lookup goes through it. The reserved
        /// GPI/GPO are resolved before any digital collection can be built, and the PropertyChanged
        /// handler is attached only at the very end.
        /// </summary>
        public SettingsIO(MotionController motionController)
        {
            // Refrence to mc owner
            _ownerMotionController = motionController;

            // Mapping parameters count as available only when subindex 0x00 of both the GPI and
            // the GPO mapping object exists. This flag later also flips how output polarity bits
            // are read and written.
            _isAvailableGPIOMappingParameters =
                _ownerMotionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE) != null &&
                _ownerMotionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE) != null;

            // Each capability is decided purely by whether the named object is present in the
            // owner's dictionary, not by its value.
            _canConfigureDigitalInputsPolarity = _ownerMotionController.getObjectByIndex("0x2A02", "0x01") != null ? true : false;
            _canConfigureDigitalOutputsPolarity = _ownerMotionController.getObjectByIndex("0x2A02", "0x02") != null ? true : false;
            _canConfigureAutomaticAnalogOutput = _ownerMotionController.getObjectByIndex("0x2A08", "0x01") != null ? true : false;


            // Health mode is taken as present whenever mapping parameters exist. Otherwise it
            // depends on object 0x2A09 subindex 0x01 being present.
            if (!IsAvailableGPIOMappingParameters)
            {
                if (_ownerMotionController.getObjectByIndex("0x2A09", "0x01") == null) //Health mode available
                    _bHealthModeExists = false;
                else
                    _bHealthModeExists = true;
            }
            else
                _bHealthModeExists = true;

            // Start as null so the analog range methods use defaults unless
            // InitializeAnalogInputRangeVariables reads the words.
            _sAnalogInputsParametersGPI12 = null;
            _sAnalogInputsParametersGPI34 = null;

            //Init filtered subindexes
            InitializeFilteredOutDigitalInputsAndOutputs();

            // Internal variables
            _bAutoUpdateDOs = false;
            // The collections start empty; nothing in the constructor fills them.
            _digitalInputs = new ObservableCollection<IOTypeValue>();
            _digitalOutputs = new ObservableCollection<IOTypeValue>();
            _analogInputs = new ObservableCollection<IOTypeValue>();
            _analogOutputs = new ObservableCollection<IOTypeValue>();

            // Profiler variables
            _sPositiveSwitch = "None";
            // "None" is the same text GetOutputByValue and GetSwitchValueFromIndex return for an
            // unassigned value, so these defaults read as unassigned.
            _sNegativeSwitch = "None";
            _sHomeSwitch = "None";
            _sPWMCapture = "None";
            _sFaultReset = "None";
            _sEnableSignal = "None";
            _sBrake = "None";
            _sShunt = "None";
            _sHealth = "None";
            _sInternalGenerator = "None";
            _sInternalLimit = "None";
            _sTargetReached = "None";
            _bIsShuntActive = false;
            _bIsBrakeActive = false;
            _bIsHealthActive = false;
            _bAutomaticAOutputEnabled = false;
            _sSourceregister = "";
            _sourceRegisterValues = new ObservableCollection<string>();
            _sDestinationOutput = "";
            _destinationOutputValues = new ObservableCollection<string>();
            _u32MaxRepresentedValue = 0;
            // Voltage ranges keyed by range index: 0x00 is 0..5, 0x04 is -5..5, 0x08 is 0..10 and
            // 0x0C is -10..10 volts. Lookups match on RangeIndex and take the first hit, so list
            // order only matters for duplicates.
            _analogVoltageRangeValues = new List<AnalogInputRange>();
            _analogVoltageRangeValues.Add(new AnalogInputRange(VOLTAGE_RANGE_0_5_V_SINGLE_RANGE_INDEX, VOLTAGE_RANGE_0_5_V_SINGLE_MIN_VALUE, VOLTAGE_RANGE_0_5_V_SINGLE_MAX_VALUE));
            _analogVoltageRangeValues.Add(new AnalogInputRange(VOLTAGE_RANGE_5_V_DIFFERENTIAL_RANGE_INDEX, VOLTAGE_RANGE_5_V_DIFFERENTIAL_MIN_VALUE, VOLTAGE_RANGE_5_V_DIFFERENTIAL_MAX_VALUE));
            _analogVoltageRangeValues.Add(new AnalogInputRange(VOLTAGE_RANGE_0_10_V_SINGLE_RANGE_INDEX, VOLTAGE_RANGE_0_10_V_SINGLE_MIN_VALUE, VOLTAGE_RANGE_0_10_V_SINGLE_MAX_VALUE));
            _analogVoltageRangeValues.Add(new AnalogInputRange(VOLTAGE_RANGE_10_V_DIFFERENTIAL_RANGE_INDEX, VOLTAGE_RANGE_10_V_DIFFERENTIAL_MIN_VALUE, VOLTAGE_RANGE_10_V_DIFFERENTIAL_MAX_VALUE));

            // Current ranges in milliamps: 0x00 is 4..20 and 0x04 is 10..50.
            _analogCurrentRangeValues = new List<AnalogInputRange>();
            _analogCurrentRangeValues.Add(new AnalogInputRange(CURRENT_RANGE_4_20_mA_RANGE_INDEX, CURRENT_RANGE_4_20_mA_MIN_VALUE, CURRENT_RANGE_4_20_mA_MAX_VALUE));
            _analogCurrentRangeValues.Add(new AnalogInputRange(CURRENT_RANGE_10_50_mA_RANGE_INDEX, CURRENT_RANGE_10_50_mA_MIN_VALUE, CURRENT_RANGE_10_50_mA_MAX_VALUE));

            // The analog initialisation reads the available-registers count through
            // readMCObjectFromNetwork. If that read fails, it uses the default count instead of
            // stopping construction.
            InitializeAnalogInputRangeVariables();
            CreateAvailableAnalogInputNameValues();
            CreateAvailableDigitalOutputNameValues();

            // Any later property change on this instance triggers the IO category's out-of-sync
            // check.
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(SettingsProfiler_PropertyChanged);

        }        

        #endregion

        #region Profiler IO Properties
        /// <summary>
        /// Gets or sets the flag used to control which one are digital outputs that user can edit
        /// </summary>
        public bool IsAvailableGPIOMappingParameters
        {
            get
            {
                // Read-only and fixed in the constructor. When true, a set bit in the output
                // polarity word means active high; when false, it means active low (see
                // CreateDigitalOutputsFromValue and GetDigitalOutputsPolarity).
                return _isAvailableGPIOMappingParameters;
            }
        }

        /// <summary>
        /// Gets or sets the flag used to control if the board can change polarity settings to Digital inputs or not
        /// </summary>
        public bool CanConfigureDigitalInputsPolarity
        {
            get
            {
                return _canConfigureDigitalInputsPolarity;
            }
        }

        /// <summary>
        /// Gets or sets the flag used to control if the board can change polarity settings to Digital Outputs or not
        /// </summary>
        public bool CanConfigureDigitalOutputsPolarity
        {
            get
            {
                return _canConfigureDigitalOutputsPolarity;
            }
        }

        /// <summary>
        /// Gets or sets the flag used to control if the board can change automatic analog output range or not
        /// </summary>
        public bool CanConfigureAutomaticAnalogOutput
        {
            get
            {
                return _canConfigureAutomaticAnalogOutput;
            }
        }

        public bool HealthModeExists
        {
            get
            {
                // True when mapping parameters exist or object 0x2A09 subindex 0x01 exists; fixed
                // at construction.
                return _bHealthModeExists;
            }
        }

        /// <summary>
        /// Gets or sets the flag used to control the auto update of digital outputs
        /// </summary>
        public bool AutoUpdateDOs
        {
            get
            {
                return _bAutoUpdateDOs;
            }
            set
            {
                _bAutoUpdateDOs = value;
                // Setters in this class store the value and raise PropertyChanged without
                // comparing it to the old value. Assigning the same value therefore still notifies
                // bindings and runs SettingsProfiler_PropertyChanged.
                OnPropertyChanged("AutoUpdateDOs");
            }

        }

        /// <summary>
        /// Gets or sets the digital inputs 
        /// </summary>
        public ObservableCollection<IOTypeValue> DigitalInputs
        {
            get
            {
                return _digitalInputs;
            }
            set
            {
                _digitalInputs = value;
                OnPropertyChanged("DigitalInputs");
            }
        }

        /// <summary>
        /// Gets or sets the digital outputs 
        /// </summary>
        public ObservableCollection<IOTypeValue> DigitalOutputs
        {
            get
            {
                return _digitalOutputs;
            }
            set
            {
                _digitalOutputs = value;
                OnPropertyChanged("DigitalOutputs");
            }
        }

        /// <summary>
        /// Gets or sets the analog inputs 
        /// </summary>
        public ObservableCollection<IOTypeValue> AnalogInputs
        {
            get
            {
                return _analogInputs;
            }
            set
            {
                _analogInputs = value;
                OnPropertyChanged("AnalogInputs");
            }
        }

        public ObservableCollection<String> AnalogInputNameValues
        {
            get
            {
                return _analogInputNameValues;
            }
            private set
            {
                _analogInputNameValues = value;
                OnPropertyChanged("AnalogInputNameValues");
            }
        }

        public ObservableCollection<String> DigitalOutputNameValues
        {
            get
            {
                return _digitalOutputNameValues;
            }
            private set
            {
                _digitalOutputNameValues = value;
                OnPropertyChanged("DigitalOutputNameValues");
            }
        }

        /// <summary>
        /// Gets or sets the analog outputs 
        /// </summary>
        public ObservableCollection<IOTypeValue> AnalogOutputs
        {
            get
            {
                return _analogOutputs;
            }
            set
            {
                _analogOutputs = value;
                OnPropertyChanged("AnalogOutputs");
            }
        }

        /// <summary>
        /// Gets or sets the abwd switch input 
        /// </summary>
        public String PositiveSwitch
        {
            get
            {
                return _sPositiveSwitch;
            }
            set
            {
                // The field is stored before the owner recomputes homing warnings, so reading
                // PositiveSwitch during that call returns the new selection. NegativeSwitch and
                // HomeSwitch follow the same order.
                _sPositiveSwitch = value;
                this._ownerMotionController.UpdateHomingSettingsWarnings();

                OnPropertyChanged("PositiveSwitch");
            }
        }

        /// <summary>
        /// Gets or sets the abccw switch input 
        /// </summary>
        public String FaultReset
        {
            get
            {
                return _sFaultReset;
            }
            set
            {
                _sFaultReset = value;
                OnPropertyChanged("FaultReset");
            }
        }

        /// <summary>
        /// Gets or sets the enable signal setting
        /// </summary>
        public String EnableSignal
        {
            get
            {
                return _sEnableSignal;
            }
            set
            {
                _sEnableSignal = value;
                // Enable signal changes recompute the owner's enable/disable warnings before
                // bindings are notified.
                this._ownerMotionController.UpdateEnableDisableWarnings();
                OnPropertyChanged("EnableSignal");
            }
        }
        /// <summary>
        /// Gets or sets the ccwcw switch input 
        /// </summary>
        public String NegativeSwitch
        {
            get
            {
                return _sNegativeSwitch;
            }
            set
            {
                _sNegativeSwitch = value;
                this._ownerMotionController.UpdateHomingSettingsWarnings();

                OnPropertyChanged("NegativeSwitch");
            }
        }

        /// <summary>
        /// Gets or sets the home switch input 
        /// </summary>
        public String HomeSwitch
        {
            get
            {
                return _sHomeSwitch;
            }
            set
            {
                _sHomeSwitch = value;
                this._ownerMotionController.UpdateHomingSettingsWarnings();

                OnPropertyChanged("HomeSwitch");
            }
        }

        /// <summary>
        /// Gets or sets the pwm capture input 
        /// </summary>
        public String PWMCapture
        {
            get
            {
                return _sPWMCapture;
            }
            set
            {
                _sPWMCapture = value;
                // The PWM capture, brake and shunt setters each trigger their own warning update
                // on the owner, in the same store-then-update order.
                this._ownerMotionController.UpdatePWMCaptureWarnings();

                OnPropertyChanged("PWMCapture");
            }
        }

        /// <summary>
        /// Gets or sets the brake output 
        /// </summary>
        public String Brake
        {
            get
            {
                return _sBrake;
            }
            set
            {
                _sBrake = value;
                this._ownerMotionController.UpdateBrakeSettingsWarnings();
                OnPropertyChanged("Brake");
            }
        }

        /// <summary>
        /// Gets or sets the shunt output 
        /// </summary>
        public String Shunt
        {
            get
            {
                return _sShunt;
            }
            set
            {
                _sShunt = value;
                this._ownerMotionController.UpdateShuntSettingsWarnings();
                OnPropertyChanged("Shunt");
            }
        }

        /// <summary>
        /// Gets or sets the health output 
        /// </summary>
        public String Health
        {
            get
            {
                return _sHealth;
            }
            set
            {
                // Unlike the switch, enable, PWM, brake and shunt setters, the health, internal
                // generator, internal limit and target reached setters only notify; no owner
                // warning is recomputed.
                _sHealth = value;
                OnPropertyChanged("Health");
            }
        }

        /// <summary>
        /// Gets or sets the internal generator output 
        /// </summary>
        public String InternalGenerator
        {
            get
            {
                return _sInternalGenerator;
            }
            set
            {
                _sInternalGenerator = value;
                OnPropertyChanged("InternalGenerator");
            }
        }

        /// <summary>
        /// Gets or sets the internal limit output 
        /// </summary>
        public String InternalLimit
        {
            get
            {
                return _sInternalLimit;
            }
            set
            {
                _sInternalLimit = value;
                OnPropertyChanged("InternalLimit");
            }
        }

        /// <summary>
        /// Gets or sets the target reached output 
        /// </summary>
        public String TargetReached
        {
            get
            {
                return _sTargetReached;
            }
            set
            {
                _sTargetReached = value;
                OnPropertyChanged("TargetReached");
            }
        }

        /// <summary>
        /// Gets or sets the is brake active flag 
        /// </summary>
        public bool IsBrakeActive
        {
            get
            {
                return _bIsBrakeActive;
            }
            set
            {
                _bIsBrakeActive = value;
                OnPropertyChanged("IsBrakeActive");
            }
        }

        /// <summary>
        /// Gets or sets the is shunt active flag 
        /// </summary>
        public bool IsShuntActive
        {
            get
            {
                return _bIsShuntActive;
            }
            set
            {
                _bIsShuntActive = value;
                OnPropertyChanged("IsShuntActive");
            }
        }

        /// <summary>
        /// Gets or sets the is health active flag 
        /// </summary>
        public bool IsHealthActive
        {
            get
            {
                return _bIsHealthActive;
            }
            set
            {
                _bIsHealthActive = value;
                OnPropertyChanged("IsHealthActive");
            }
        }

        /// <summary>
        /// Gets or sets the automatic analog output Enabled/Disabled flag
        /// </summary>
        public bool AutomaticAOutputEnabled
        {
            get
            {
                return _bAutomaticAOutputEnabled;
            }
            set
            {
                _bAutomaticAOutputEnabled = value;
                OnPropertyChanged("AutomaticAOutputEnabled");
            }
        }


        /// <summary>
        /// Gets or sets the source register from automatic analog output operation
        /// </summary>
        public String SourceRegister
        {
            get
            {
                return _sSourceregister;
            }
            set
            {
                // Holds text in the "index subindex name" form produced by
                // CreateSourceRegisterValues and parsed by GetValueFromSourceRegister.
                _sSourceregister = value;
                OnPropertyChanged("SourceRegister");
            }
        }

        /// <summary>
        /// Gets or sets the source register values from automatic analog output operation
        /// </summary>
        public ObservableCollection<String> SourceRegisterValues
        {
            get
            {
                return _sourceRegisterValues;
            }
            set
            {
                _sourceRegisterValues = value;
                OnPropertyChanged("SourceRegisterValues");
            }
        }
        /// <summary>
        /// Gets or sets the destination analog output for automatic analog output operation
        /// </summary>
        public String DestinationOutput
        {
            get
            {
                return _sDestinationOutput;
            }
            set
            {
                // Holds an analog output name like "AOUT1", which GetValueFromDestinationOutput
                // turns into the byte written to the controller.
                _sDestinationOutput = value;
                OnPropertyChanged("DestinationOutput");
            }
        }

        /// <summary>
        /// Gets or sets the destination analog output values for automatic analog output operation
        /// </summary>
        public ObservableCollection<String> DestinationOutputValues
        {
            get
            {
                return _destinationOutputValues;
            }
            set
            {
                _destinationOutputValues = value;
                OnPropertyChanged("DestinationOutputValues");
            }
        }

        /// <summary>
        /// Gets or sets the maximum values represented in the selected register
        /// </summary>
        public uint MaxRepresentedValue
        {
            get
            {
                return _u32MaxRepresentedValue;
            }
            set
            {
                _u32MaxRepresentedValue = value;
                OnPropertyChanged("MaxRepresentedValue");
            }
        }
        #endregion

        #region Profiler IO methods

        #region Getters and Setters
        /// <summary>
        /// Gets the ouput from the input byte value used to parametrize the mc
        /// </summary>
        /// <returns>A byte with the value</returns>
        public static string GetOutputByValue(Byte u8Value)
        {
            string sOutput = "";

            // Only 1 to 8 map to GPO1..GPO8; 0 and any value above 8 give "None". For example,
            // 0x05 yields "GPO5".
            switch (u8Value)
            {
                case /* Output 1 */ 0x01:
                case /* Output 2 */ 0x02:
                case /* Output 3 */ 0x03:
                case /* Output 4 */ 0x04:
                case /* Output 5 */ 0x05:
                case /* Output 6 */ 0x06:
                case /* Output 7 */ 0x07:
                case /* Output 8 */ 0x08:
                    sOutput = "GPO" + u8Value;
                    break;
                default:
                    sOutput = "None";
                    break;
            }

            return sOutput;
        }

        /// <summary>
        /// Gets the value of the output to send to the mc to parametrize
        /// </summary>
        /// <returns>A string with the value</returns>
        public static string GetValueFromDigitalOutput(string sInput)
        {
            // Inverse of GetOutputByValue: "GPO5" splits on 'O' into "GP" and "5" and returns "5",
            // and "None" returns "0". Any other text throws, so callers must pass one of these two
            // forms.
            if (sInput.StartsWith("GPO"))
            {
                string[] aValues = sInput.Split('O');
                if (aValues.Length == 2)
                {
                    return DataConverter.getNumericValueU8(aValues[1]).ToString();
                }
                else
                {
                    throw new Exception("Error in digital output value");
                }
            }
            else if (sInput == "None")
            {
                return "0";
            }
            else
            {
                throw new Exception("Error in digital output value");
            }
        }

        /// <summary>
        /// Gets the analog input value for values got from the motionController
        /// </summary>
        /// <param name="motionController">The reference to the motion controller</param>
        /// <param name="u8Value"> The integer value got from the motionController</param>
        /// <returns>The parsed value to create a correct analog input</returns>
        public static string GetAnalogInputByValue(MotionController motionController, Byte u8Value)
        {
            // The byte becomes decimal text, so 3 becomes "3". It is returned only if that name is
            // in the controller's AnalogInputNameValues; otherwise the result is null.
            string sValue = u8Value.ToString();
            foreach (string sAnalogInputName in motionController.ConfigHelper.IOSettings.AnalogInputNameValues)
            {
                if (sAnalogInputName == sValue)
                {
                    return sAnalogInputName;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the analog input value for sending to the motionController
        /// </summary>
        /// <param name="motionController">The reference to the motion controller</param>
        /// <param name="sInput"> The string value got from HMI</param>
        /// <returns>The parsed value to send to the controller</returns>
        public static string GetValueFromAnalogInput(MotionController motionController, string sInput)
        {
            // The UI text is returned unchanged when it is a known analog input name; anything
            // else, including an empty selection, becomes "0".
            foreach (string sAnalogInputName in motionController.ConfigHelper.IOSettings.AnalogInputNameValues)
            {
                if (sAnalogInputName == sInput)
                {
                    return sAnalogInputName;
                }
            }
            return "0";
        }

        public static byte GetGPOMappingParameterIndex(MotionController motionController, GPOMappingParameter gpoMappingParameter)
        {
            byte u8GPOMappingParameter = 0;
            // Subindex 0x00 gives how many mapping entries to scan. Entries are addressed as "0x"
            // plus unpadded hex, so subindex 10 becomes "0xA".
            MCObject mcRegGPOMappingParametersValue = motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE);
            if (mcRegGPOMappingParametersValue != null)
            {
                UInt16 u16Value = DataConverter.getNumericValueU16(mcRegGPOMappingParametersValue.Value);
                // Returns the first subindex whose value equals the requested parameter, so among
                // duplicates the lowest wins. A result of 0 means not mapped, including when the
                // count object is missing. Example: with count 3 and the parameter at subindex 2,
                // the result is 2.
                for (byte subIndex = 1; subIndex <= u16Value; subIndex++)
                {
                    MCObject mcReg = motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, "0x" + subIndex.ToString("X"));
                    if (DataConverter.getNumericValueU16(mcReg.Value) == (UInt16)gpoMappingParameter)
                    {
                        u8GPOMappingParameter = subIndex;
                        break;
                    }
                }
            }
            return u8GPOMappingParameter;
        }

        public static byte GetGPOMappingParameterSyncIndex(MotionController motionController, GPOMappingParameter gpoMappingParameter)
        {
            byte u8GPOMappingParameter = 0;
            MCObject mcRegGPOMappingParametersValue = motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE);
            if (mcRegGPOMappingParametersValue != null)
            {
                // Same search as GetGPOMappingParameterIndex, but it reads SyncValue instead of
                // Value for both the count and the entries.
                UInt16 u16Value = DataConverter.getNumericValueU16(mcRegGPOMappingParametersValue.SyncValue);
                for (byte subIndex = 1; subIndex <= u16Value; subIndex++)
                {
                    MCObject mcReg = motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, "0x" + subIndex.ToString("X"));
                    if (DataConverter.getNumericValueU16(mcReg.SyncValue) == (UInt16)gpoMappingParameter)
                    {
                        u8GPOMappingParameter = subIndex;
                        break;
                    }
                }
            }
            return u8GPOMappingParameter;
        }

        public static GPOMappingParameter GetGPOMappingParameterForDigitalOutput(MotionController motionController, byte digitalOutputIndex)
        {
            // 0 means no output, so it returns None without touching the dictionary. Other numbers
            // are used directly as the 1-based subindex whose 16-bit value is cast to the enum.
            if (digitalOutputIndex == 0)
            {
                return GPOMappingParameter.None;
            }
            return (GPOMappingParameter)DataConverter.getNumericValueU16(motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, "0x" + digitalOutputIndex.ToString("X")).Value);
        }

        public static byte GetGPIMappingParameterIndex(MotionController motionController, GPIMappingParameter gpiMappingParameter)
        {
            byte u8GPIMappingParameter = 0;
            // GPI counterparts of the GPO lookups above, including the SyncValue variant, with the
            // same count, first-match and 0-when-absent rules applied to the input mapping object.
            MCObject mcRegGPIMappingParametersValue = motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE);
            if (mcRegGPIMappingParametersValue != null)
            {
                UInt16 u16Value = DataConverter.getNumericValueU16(mcRegGPIMappingParametersValue.Value);
                for (byte subIndex = 1; subIndex <= u16Value; subIndex++)
                {
                    MCObject mcReg = motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, "0x" + subIndex.ToString("X"));
                    if (DataConverter.getNumericValueU16(mcReg.Value) == (UInt16)gpiMappingParameter)
                    {
                        u8GPIMappingParameter = subIndex;
                        break;
                    }
                }
            }
            return u8GPIMappingParameter;
        }

        public static byte GetGPIMappingParameterSyncIndex(MotionController motionController, GPIMappingParameter gpiMappingParameter)
        {
            byte u8GPIMappingParameter = 0;
            MCObject mcRegGPIMappingParametersValue = motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE);
            if (mcRegGPIMappingParametersValue != null)
            {
                UInt16 u16Value = DataConverter.getNumericValueU16(mcRegGPIMappingParametersValue.SyncValue);
                for (byte subIndex = 1; subIndex <= u16Value; subIndex++)
                {
                    MCObject mcReg = motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, "0x" + subIndex.ToString("X"));
                    if (DataConverter.getNumericValueU16(mcReg.SyncValue) == (UInt16)gpiMappingParameter)
                    {
                        u8GPIMappingParameter = subIndex;
                        break;
                    }
                }
            }
            return u8GPIMappingParameter;
        }

        public static GPIMappingParameter GetGPIMappingParameterForDigitalInput(MotionController motionController, byte digitalInputIndex)
        {
            // 0 returns None; other values read the entry at that subindex and cast its 16-bit
            // value to GPIMappingParameter.
            if (digitalInputIndex == 0)
            {
                return GPIMappingParameter.None;
            }
            return (GPIMappingParameter)DataConverter.getNumericValueU16(motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, "0x" + digitalInputIndex.ToString("X")).Value);
        }

        /// <summary>
        /// Creates the maks value for the inputs or outputs
        /// </summary>
        /// <param name="digitalInputOutputs">Flag to set input (true) or output (false)</param>
        /// <returns>The maks value</returns>
        public static string GetValueFromDigitalIO(ObservableCollection<IOTypeValue> digitalInputOutputs)
        {
            // Builds a state word: each entry with State true sets bit Index, while entries with
            // State false add nothing. Example: State true at Index 0 and Index 2 gives 0x5, which
            // the shift turns into "0x50000".
            uint u32Mask = 0;
            foreach (IOTypeValue digitalInputOutput in digitalInputOutputs)
            {
                uint u32DigitalInputOutputValue = 0;
                if (digitalInputOutput.State == true)
                {
                    u32DigitalInputOutputValue = 1;
                }
                // Shifting once per step for Index steps places the bit at position Index. Bits
                // are combined by addition, which equals a bitwise OR as long as each Index
                // appears once.
                for (int i = 1; i <= (int)digitalInputOutput.Index; i++)
                {
                    u32DigitalInputOutputValue = u32DigitalInputOutputValue << 1;
                }
                u32Mask += u32DigitalInputOutputValue;
            }
            // The 16-bit shift moves the states into the high word of the returned value; bits
            // pushed above bit 31 are dropped.
            u32Mask = u32Mask << 16; // shift 16 bits to write in high word
            return "0x" + u32Mask.ToString("X");
        }

        public static UInt16 GetDigitalInputsPolarity(ObservableCollection<IOTypeValue> inputs, UInt16 originalValue)
        {
            UInt16 inputValue = originalValue;
            foreach (IOTypeValue inputOutput in inputs)
            {
                // Starts from the original word and changes only bits named by entries: GPIn uses
                // bit n-1 and HS_GPIn uses bit n+7. A named bit is set, then cleared again by
                // subtraction if the entry is active low. Example: original 0x00FF with GPI3
                // active low gives mask 0x04 and result 0x00FB.
                UInt16 u16DigitalInputValueMask = 0x01;
                if (inputOutput.Name.StartsWith("GPI"))
                {
                    string[] aValues = inputOutput.Name.Split('I');
                    if (aValues.Length == 2)
                    {
                        // Splitting on 'I' leaves the number after "GPI" as the second part.
                        // Convert.ToUInt16 throws on non-numeric text, and nothing here catches
                        // that.
                        UInt16 u16value = Convert.ToUInt16(aValues[1]);
                        u16value--;
                        u16DigitalInputValueMask = (UInt16)(u16DigitalInputValueMask << u16value);
                        inputValue = (UInt16)(inputValue | u16DigitalInputValueMask);
                        if (inputOutput.ActiveLowPolarity)
                        {
                            inputValue = (UInt16)(inputValue - u16DigitalInputValueMask);
                        }
                    }
                }
                else if (inputOutput.Name.StartsWith("HS_GPI"))
                {
                    string[] aValues = inputOutput.Name.Split('I');
                    if (aValues.Length == 2)
                    {
                        UInt16 u16value = Convert.ToUInt16(aValues[1]);
                        // HS_GPI1 therefore lands on bit 8 and HS_GPI2 on bit 9. This matches
                        // CreateDigitalInputsValuesFiltered, where inputs 9 and 10 are HS_GPI1 and
                        // HS_GPI2.
                        u16value += 7; // High speeds Digital Inputs masks begin in index 8
                        u16DigitalInputValueMask = (UInt16)(u16DigitalInputValueMask << u16value);
                        inputValue = (UInt16)(inputValue | u16DigitalInputValueMask);
                        if (inputOutput.ActiveLowPolarity)
                        {
                            inputValue = (UInt16)(inputValue - u16DigitalInputValueMask);
                        }
                    }
                }
            }
            return inputValue;
        }

        public static UInt16 GetDigitalOutputsPolarity(MotionController motionController, ObservableCollection<IOTypeValue> outputs, UInt16 originalValue)
        {
            UInt16 outputValue = originalValue;
            foreach (IOTypeValue inputOutput in outputs)
            {
                // Only entries named GPOn are handled, at bit n-1; all other bits of the original
                // word pass through unchanged.
                UInt16 u16DigitalOutputValueMask = 0x01;
                if (inputOutput.Name.StartsWith("GPO"))
                {
                    string[] aValues = inputOutput.Name.Split('O');
                    if (aValues.Length == 2)
                    {
                        UInt16 u16value = Convert.ToUInt16(aValues[1]);
                        u16value--;
                        u16DigitalOutputValueMask = (UInt16)(u16DigitalOutputValueMask << u16value);
                        outputValue = (UInt16)(outputValue | u16DigitalOutputValueMask);

                        // With mapping parameters, a cleared bit means active low; without them, a
                        // cleared bit means active high. Example: GPO2 active high, no mapping
                        // parameters and original 0x0003 give mask 0x02 and result 0x0001.
                        if (motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                        {
                            if (inputOutput.ActiveLowPolarity)
                            {
                                outputValue = (UInt16)(outputValue - u16DigitalOutputValueMask); // To active low set bit to zero
                            }
                        }
                        else
                        {
                            if (inputOutput.ActiveHighPolarity)
                            {
                                outputValue = (UInt16)(outputValue - u16DigitalOutputValueMask); // To active high set bit to zero
                            }
                        } 
                    }
                }
            }
            return outputValue;
        }

        /// <summary>
        /// Gets the input type from the mapped input byte value
        /// </summary>
        /// <param name="sValue">The value got from the MC</param>
        /// <returns>The input value</returns>
        public static byte GetIndexFromSwitchValue(string sValue)
        {
            byte u8Value = 0x00;
            try
            {
                // "GPI4" gives 4 and "HS_GPI2" gives 2 + 8 = 10. "None" or unparsable text returns
                // 0 because exceptions are caught. This is the inverse of GetSwitchValueFromIndex.
                if (sValue.StartsWith("GPI"))
                {
                    string[] aValues = sValue.Split('I');
                    if (aValues.Length == 2)
                    {
                        u8Value = DataConverter.getNumericValueU8(aValues[1]);
                    }
                }
                else if (sValue.StartsWith("HS_GPI"))
                {
                    string[] aValues = sValue.Split('I');
                    if (aValues.Length == 2)
                    {
                        u8Value = DataConverter.getNumericValueU8(aValues[1]);
                        u8Value += 8; // High speed digital inputs indexes start in 9
                    }
                }
            }
            catch (Exception ex)
            {
                // In case of exception only return 0 value
            }
            return u8Value;
        }

        /// <summary>
        /// Gets the input type from the mapped input byte value
        /// </summary>
        /// <param name="sValue">The value got from the MC</param>
        /// <returns>The input value</returns>
        public static byte GetValueFromOutput(string sValue)
        {
            byte u8Value = 0x00;
            try
            {
                // Only "GPOn" names convert, to n. Other text such as "None" returns 0, and parse
                // failures are caught and also give 0.
                if (sValue.StartsWith("GPO"))
                {
                    string[] aValues = sValue.Split('O');
                    if (aValues.Length == 2)
                    {
                        u8Value = DataConverter.getNumericValueU8(aValues[1]);
                    }
                }
            }
            catch (Exception ex)
            {
                // In case of exception only return 0 value
            }
            return u8Value;
        }

        /// <summary>
        /// Booleans are written as 1 or 0; GetActiveByValue reads any non-zero byte back as true.
        /// </summary>
        public static byte GetIsActiveValue(bool bActive)
        {
            byte u8Value = 0x00;
            if (bActive)
            {
                u8Value = 0x01;
            }
            return u8Value;
        }

        /// <summary>
        /// Gets the value from enabled or disabled status of automatic analog output.
        /// </summary>
        /// <param name="bAutomaticAOutputEnabled">Status of configuration</param>
        /// <returns>Uint8 value</returns>
        public static byte GetValueFromEnabledAutoOuput(bool bAutomaticAOutputEnabled)
        {
            byte u8Value = 0x00;
            if (bAutomaticAOutputEnabled)
            {
                u8Value = 0x01;
            }
            return u8Value;
        }
        

        /// <summary>
        /// Gets the value from string source register automatic analog output 
        /// </summary>
        /// <param name="sSourceRegister">Source registrer value with format: "0xhhhh nn name"</param>
        /// <returns>Uint32 value</returns>
        public static int GetValueFromSourceRegister(string sSourceRegister)
        {
            int i32Value = 0x00;
            // Expects at least three space-separated tokens: index, subindex, and a name that may
            // itself contain spaces. The result packs the subindex into bits 16-23 and the index
            // into bits 0-15, so tokens parsing to 0x2A10 and 0x01 give 0x00012A10. Fewer tokens
            // or a parse error return 0.
            string[] aValues = sSourceRegister.Split(' ');
            if (aValues.Length >= 3)
            {
                try
                {


                    UInt16 u16value = DataConverter.getNumericValueU16(aValues[0]);
                    i32Value = DataConverter.getNumericValueU8(aValues[1]);
                    i32Value = i32Value << 16;
                    i32Value = i32Value + u16value;
                }
                catch (Exception ex)
                {
                    // In case of exception only return 0 value
                }
            }
            return i32Value;
        }
        /// <summary>
        /// Gets the value from string destination output automatic analog output 
        /// </summary>
        /// <param name="sDestinarionOutput">Destination output value with format AOUT1 or AOUT2</param>
        /// <returns>Uint8 value</returns>
        public static byte GetValueFromDestinationOutput(string sDestinationOutput)
        {
            byte u8Value = 0x01; // Default 0x01
            // "AOUT2" splits on 'T' into "AOU" and "2", giving 2. Text without exactly one 'T', or
            // a failed parse, keeps the default 1.
            string[] aValues = sDestinationOutput.Split('T');
            if (aValues.Length == 2)
            {
                try
                {
                    u8Value = DataConverter.getNumericValueU8(aValues[1]);
                }
                catch (Exception ex)
                {
                    // In case of exception only return 0x01 value
                }
            }
            return u8Value;
        }



        /// <summary>
        /// Updated profiler digital inputs polarity status
        /// </summary>
        /// <param name="u16DigitalInputsPolarityValue">Polarities enabled</param>
        /// <param name="mainConfigProfileHelper">Main motion controller refrenece</param>
        /// <param name="synchConfigProfileHelper">Synch motion controller reference</param>
        public static void UpdateDigitalInputsPolarity(MotionController motionController, UInt16 u16DigitalInputsPolarityValue, UInt16 u16DigitalInputsPolarityValueSynch)
        {
            // Walks inputs 1..10 with a one-bit mask starting at bit 0, naming them as
            // CreateDigitalInputsValuesFiltered does. It sets ActiveHighPolarity on the matching
            // entry of the main settings and of the sync settings, each from its own word.
            // Example: main word 0x0201 makes GPI1 and HS_GPI2 active high and the rest active
            // low. Inputs missing from a collection are skipped.
            UInt16 u16Polarity = 0x0001;
            for (UInt16 i = 1; i <= MAX_DIGITAL_INPUTS; i++)
            {
                // create input
                string sInputName = "";
                if (i <= 8)
                {
                    sInputName = "GPI" + i;
                }
                else
                {
                    sInputName = "HS_GPI" + (i - 8);
                }
                // Update state if already exists
                foreach (IOTypeValue input in motionController.ConfigHelper.IOSettings.DigitalInputs)
                {
                    if (input.Name == sInputName)
                    {
                        if ((u16Polarity & u16DigitalInputsPolarityValue) == u16Polarity)
                        {
                            input.ActiveHighPolarity = true;
                        }
                        else
                        {
                            input.ActiveHighPolarity = false;
                        }
                        break;
                    }
                }
                // The sync settings are reached through ConfigHelperSync and updated from the
                // second word independently of the main ones.
                foreach (IOTypeValue input in motionController.ConfigHelperSync.IOSettings.DigitalInputs)
                {
                    if (input.Name == sInputName)
                    {
                        if ((u16Polarity & u16DigitalInputsPolarityValueSynch) == u16Polarity)
                        {
                            input.ActiveHighPolarity = true;
                        }
                        else
                        {
                            input.ActiveHighPolarity = false;
                        }
                        break;
                    }
                }

                // The shift runs every iteration, even when no entry matched, so bit positions
                // stay tied to input numbers.
                u16Polarity <<= 1; // Shift to left the bit
            }
        }

        /// <summary>
        /// Creates the maks and the io types
        /// </summary>
        /// <param name="d_io">Flag to set input (true) or output (false)</param>
        /// <returns>The io object</returns>
        public static string GetMaskFromDigitalIO(ObservableCollection<IOTypeValue> d_io)
        {
            uint u32Mask = 0;
            foreach (IOTypeValue digitalInputOutput in d_io)
            {
                // Like GetValueFromDigitalIO but ignores State: every entry sets bit Index, giving
                // a presence mask. Example: Index 0, 1 and 3 give 0xB, returned as "0xB0000".
                uint u32DigitalInputOutputValue = 1;
                for (int i = 1; i <= (int)digitalInputOutput.Index; i++)
                {
                    u32DigitalInputOutputValue = u32DigitalInputOutputValue << 1;
                }
                u32Mask += u32DigitalInputOutputValue;
            }
            u32Mask = u32Mask << 16; // shift 16 bits to write in high word
            return "0x" + u32Mask.ToString("X");
        }

        /// <summary>
        /// Gets the switch input name from the mapped input byte value
        /// </summary>
        /// <param name="u8Value">The value got from the MC</param>
        /// <returns>The input name</returns>
        public static string GetSwitchValueFromIndex(Byte u8Value)
        {
            string sSwitch = "";

            // 1..8 map to GPI1..GPI8 and 9..10 to HS_GPI1..HS_GPI2; 0 and values above 10 give
            // "None". Example: 0x0A becomes 10 - 8 = 2, so the result is "HS_GPI2".
            switch (u8Value)
            {
                case 0x01:
                case 0x02:
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                    sSwitch = "GPI" + u8Value;
                    break;
                case 0x09:
                case 0x0A:
                    u8Value -= 8; // High speed digital inputs indexes start in 9
                    sSwitch = "HS_GPI" + u8Value;
                    break;
                default:
                    sSwitch = "None";
                    break;
            }

            return sSwitch;
        }

        /// <summary>
        /// Gets the active flag from the value got from the MC
        /// </summary>
        /// <param name="u8Value">The value got from the MC</param>
        /// <returns>True when the value is greater than zero</returns>
        public static bool GetActiveByValue(Byte u8Value)
        {
            bool bActive = false;
            // Zero is inactive, and any other byte, for example 0x02, is active.
            if (u8Value == 0x00)
            {
                bActive = false;
            }
            else if (u8Value > 0x00)
            {
                bActive = true;
            }
            return bActive;
        }

        /// <summary>
        /// Gets the enabled or disabled status of automatic analog output from the value got from the MC
        /// </summary>
        /// <param name="u8Value">The value got from the MC</param>
        /// <returns>True when enabled</returns>
        public static bool GetEnabledAutoOuputFromValue(Byte u8Value)
        {
            bool bEnabled = false;
            // Stricter than GetActiveByValue: only exactly 1 means enabled, so 2 reads as
            // disabled.
            if (u8Value == 0x01)
            {
                bEnabled = true;
            }
            return bEnabled;
        }

        /// <summary>
        /// Profiler IO method for getting source register value 
        /// </summary>
        /// <param name="motionController">The controller where the source register resign</param>
        /// <param name="i32Value">The value got from MC</param>
        /// <returns>The register value to show in the UI</returns>
        public static string GetSourceRegisterFromValue(MotionController motionController, Int32 i32Value)
        {
            string sSourceRegister = "";
            UInt16 u16Index = 0;
            Byte u8SubIndex = 0;
            // Reverses GetValueFromSourceRegister: bits 0-15 give the index and bits 16-23 the
            // subindex, so 0x00012A10 gives index 0x2A10 and subindex 1. Both are passed to
            // getObjectByIndex as the decimal text from ToString().
            u16Index = (UInt16)(i32Value & 0x0000FFFF);
            u8SubIndex = (Byte)((i32Value & 0x00FF0000) >> 16);

            MCObject mcObject = motionController.getObjectByIndex(u16Index.ToString(), u8SubIndex.ToString());
            if (mcObject != null)
            {
                // Built in the same "index subindex name" form as CreateSourceRegisterValues, so
                // the result can match an entry of SourceRegisterValues. An unknown object gives
                // an empty string.
                sSourceRegister = mcObject.Index + " " + mcObject.SubIndex + " " + mcObject.Name;
            }
            return sSourceRegister;
        }

        /// <summary>
        /// Profiler IO method for getting destination output value 
        /// </summary>
        /// <param name="motionController">The mc to get the destination output</param>
        /// <param name="u8Value">The value got from MC</param>
        /// <returns>The string value output</returns>
        public static string GetDestinationOutputFromValue(MotionController motionController, Byte u8Value)
        {
            string sDestinationOutput = "AOUT1";

            // Returns "AOUTn" only when an analog output with that name exists in the controller's
            // main settings. Otherwise, including for 0, it falls back to "AOUT1", the same
            // default GetValueFromDestinationOutput uses.
            foreach (IOTypeValue ioType in motionController.ConfigHelper.IOSettings.AnalogOutputs)
            {
                if (ioType.Name == "AOUT" + u8Value)
                {
                    sDestinationOutput = ioType.Name;
                    break; // Break because do not update the rest with the same state
                }
            }

            return sDestinationOutput;
        }

        #endregion

        #region Create IOs

        /// <summary>
        /// Create digital inputs from the mask and true true values
        /// </summary>
        /// <param name="u32DigitalInputsMask">The mask to know if input if visible</param>
        /// <param name="u32DigitalInputsValue">The inputs values in bits</param>
        /// <param name="u16DigitalInputsPolarity">True when polarity active high otherwise false</param>
        /// <returns>Observable collection with digital inputs</returns>
        public ObservableCollection<IOTypeValue> CreateDigitalInputsValuesFiltered(UInt32 u32DigitalInputsMask, UInt32 u32DigitalInputsValue, UInt16 u16DigitalInputsPolarity)
        {
            ObservableCollection<IOTypeValue> inputs = new ObservableCollection<IOTypeValue>();

            // Input i is tested against bit i-1 of each word. Example: mask 0x3FF with safe torque
            // off reserved on input 3 produces nine entries, with GPI3 left out.
            uint mask = 0x00000001;
            for (uint i = 1; i <= MAX_DIGITAL_INPUTS; i++)
            {
                // The reserved input is skipped before its mask bit is checked. The mask still
                // shifts at the end of the iteration, so later inputs keep their bit positions.
                if (_u8GPIReservedForSafeTorqueOff != i)
                {
                    if ((mask & u32DigitalInputsMask) == mask)
                    {

                        IOTypeValue auxInput = new IOTypeValue();

                        // Inputs keep their 1-based number as Index, unlike digital outputs, which
                        // store i - 1. GetValueFromDigitalIO and GetMaskFromDigitalIO therefore
                        // place input i's bit at position i.
                        auxInput.Index = i;

                        if (i <= 8)
                        {
                            auxInput.Name = "GPI" + i;
                            auxInput.Description = "General Purpose Input " + i;
                        }
                        else
                        {
                            auxInput.Name = "HS_GPI" + (i - 8);
                            auxInput.Description = "High Speed Input " + (i - 8);
                        }
                        if ((mask & u32DigitalInputsValue) == mask)
                        {
                            auxInput.State = true;
                        }
                        else
                        {
                            auxInput.State = false;
                        }
                        // Input polarity is read directly: a set bit means active high.
                        if ((mask & u16DigitalInputsPolarity) == mask)
                        {
                            auxInput.ActiveHighPolarity = true;
                        }
                        else
                        {
                            auxInput.ActiveHighPolarity = false;
                        }

                        inputs.Add(auxInput);
                    }    
                }                

                mask = mask << 1;
            }
            return inputs;
        }

        /// <summary>
        /// Create a digital output list from the motion controller values
        /// </summary>
        /// <param name="u32DigitalOutputsValue">The digital outputs values from the motion controller</param>
        /// <param name="u32DigitalOutputsMask">The digital outputs mask from the motion controller</param>
        /// <param name="u16DigitalOutputsPolarity">The digital outputs polarity from the motion controller</param>
        /// <returns>An observable collection with the digital ouputs</returns>
        public ObservableCollection<IOTypeValue> CreateDigitalOutputsFromValue(uint u32DigitalOutputsValue, uint u32DigitalOutputsMask, UInt16 u16DigitalOutputsPolarity)
        {
            ObservableCollection<IOTypeValue> outputs = new ObservableCollection<IOTypeValue>();
            // Any exception ends the loop and the outputs gathered so far are returned. A failure
            // therefore yields a shorter list rather than an error.
            try
            {
                uint mask = 0x00000001;
                for (uint i = 1; i <= MAX_DIGITAL_OUTPUTS; i++)
                {
                    // Same filtering as for inputs: the GPO reserved for UART driver enable is
                    // hidden, the mask decides visibility, and bit i-1 belongs to output i.
                    if (_u8GPOReservedForUARTCom != i)
                    {
                        if ((mask & u32DigitalOutputsMask) == mask)
                        {
                            IOTypeValue auxOutput = new IOTypeValue();
                            auxOutput.Name = ("GPO" + i);
                            auxOutput.Description = "Digital Output " + i;


                            // With a 0-based Index (GPO1 stored as 0), GetValueFromDigitalIO puts
                            // GPO1's state in bit 0 before the 16-bit shift.
                            auxOutput.Index = i - 1; // Warning!!! now Index are same with parameter but in MMI are different, be carefull in MMI get index from parameter
                            if ((mask & u32DigitalOutputsValue) == mask)
                            {
                                auxOutput.State = true;
                            }
                            else
                            {
                                auxOutput.State = false;
                            }
                            // The meaning of a polarity bit flips with the owner's main mapping
                            // flag: with mapping parameters a set bit is active high, without them
                            // a set bit is active low. GetDigitalOutputsPolarity writes the bit
                            // back with the same rule.
                            if ((mask & u16DigitalOutputsPolarity) == mask)
                            {
                                if (_ownerMotionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                                    auxOutput.ActiveHighPolarity = true;
                                else
                                    auxOutput.ActiveHighPolarity = false;
                            }
                            else
                            {
                                if (_ownerMotionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                                    auxOutput.ActiveHighPolarity = false;
                                else
                                    auxOutput.ActiveHighPolarity = true;
                            }
                            outputs.Add(auxOutput);
                        }    
                    }                    
                    mask = mask << 1;
                }
            }
            catch (Exception ex)
            {

            }
            return outputs;
        }
        #endregion

        #region Analog IOs methods

        /// <summary>
        /// Gets the analog input range value
        /// </summary>
        /// <param name="analogInputName">Analog input name / index.</param>
        /// <returns>The parsed string value of the input analog</returns>
        public string GetAnalogInputRange(string analogInputName)
        {
            string sRange = "";

            // The parameter words are used only while the inputs 3-4 subindex lies within the
            // hardware configuration object. Otherwise the product name reported in OnlineInfo
            // picks fixed ranges.
            if (_u16HWConfigRequiredSubindex <= _u16HWConfigMaximumValidSubindex)
            {
                // AN 3 & AN 4
                int analogGPIRange = -1;
                // Inputs 1 and 2 share one word, and inputs 3 and 4 another. A name outside
                // "1".."4" leaves -1 and ends in the -10..10 V default.
                if (analogInputName == ANALOG_INPUT_1_NAME || analogInputName == ANALOG_INPUT_2_NAME)
                {
                    analogGPIRange = (_sAnalogInputsParametersGPI12.HasValue ? _sAnalogInputsParametersGPI12.Value : -1);
                }
                else if (analogInputName == ANALOG_INPUT_3_NAME || analogInputName == ANALOG_INPUT_4_NAME)
                {
                    analogGPIRange = (_sAnalogInputsParametersGPI34.HasValue ? _sAnalogInputsParametersGPI34.Value : -1);
                }

                if (analogGPIRange != -1)
                {
                    // Value is stored into 2 bytes: byte hi  AnalogInput2, byte lo  AnalogInput1
                    if (analogInputName == ANALOG_INPUT_2_NAME || analogInputName == ANALOG_INPUT_4_NAME)
                        analogGPIRange = analogGPIRange >> 8; // shift to right 8 bits (1 byte) -> analogInput2

                    // For inputs 1 and 3, the high byte stays in analogGPIRange, but 0xFC and 0x03
                    // keep only low-byte bits, so it has no effect. Example: word 0x0908 for input
                    // 2 shifts to 0x09, giving range 0x08 and type bits 1.
                    int rangeIndex = analogGPIRange & ANALOG_RANGE_MASK;
                    int minRange = 0;
                    int maxRange = 0;
                    string unitsText = "";

                    // The type bits choose the searched list, the fallback limits and the units.
                    // The 10-bit and 12-bit variants share the same lists, and unrecognised type
                    // values are treated as voltage.
                    switch (((IOTypeValue.AnalogInputTypes)(analogGPIRange & ANALOG_TYPE_MASK)))
                    {
                        case IOTypeValue.AnalogInputTypes.Voltage12bits:
                            _analogRangeValues = _analogVoltageRangeValues;
                            minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                            maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                            unitsText = VOLTAGE_UNITS_TEXT;
                            break;
                        case IOTypeValue.AnalogInputTypes.Current12bits:
                            _analogRangeValues = _analogCurrentRangeValues;
                            minRange = DEFAULT_CURRENT_RANGE_MIN_VALUE_uA;
                            maxRange = DEFAULT_CURRENT_RANGE_MAX_VALUE_uA;
                            unitsText = CURRENT_UNITS_TEXT;
                            break;

                        case IOTypeValue.AnalogInputTypes.Voltage10bits:
                            _analogRangeValues = _analogVoltageRangeValues;
                            minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                            maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                            unitsText = VOLTAGE_UNITS_TEXT;
                            break;
                        case IOTypeValue.AnalogInputTypes.Current10bits:
                            _analogRangeValues = _analogCurrentRangeValues;
                            minRange = DEFAULT_CURRENT_RANGE_MIN_VALUE_uA;
                            maxRange = DEFAULT_CURRENT_RANGE_MAX_VALUE_uA;
                            unitsText = CURRENT_UNITS_TEXT;
                            break;

                        default:
                            _analogRangeValues = _analogVoltageRangeValues;
                            minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                            maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                            unitsText = VOLTAGE_UNITS_TEXT;
                            break;
                    }

                    // The first entry with the decoded range index wins; a voltage type with range
                    // index 0x04 gives "-5 V — 5 V". An index absent from the list, such as 0x10,
                    // uses the type's fallback, for example "4 mA — 20 mA" for current.
                    AnalogInputRange analogInputInfo = _analogRangeValues.Where(range => range.RangeIndex == rangeIndex).FirstOrDefault();
                    if ((analogInputInfo) != null)
                    {
                        sRange = analogInputInfo.MinValue + unitsText + " — " + analogInputInfo.MaxValue + unitsText;
                    }
                    else
                    {
                        sRange = minRange + unitsText + " — " + maxRange + unitsText;
                    }
                }
                else
                {
                    // A parameter word that was never read reports the -10..10 V range.
                    sRange =
                        DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V +
                        VOLTAGE_UNITS_TEXT +
                        " — " +
                        DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V +
                        VOLTAGE_UNITS_TEXT;
                }
            }
            else if (_ownerMotionController.OnlineInfo.ProductNameStr == "Venus")
            {
                // Fixed table for the first product name: input 3 reads 0..5 V, and inputs 1, 2
                // and any other name read -10..10 V.
                if (analogInputName == ANALOG_INPUT_1_NAME)
                {
                    sRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V + VOLTAGE_UNITS_TEXT + " — " + DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V + VOLTAGE_UNITS_TEXT;
                }
                else if (analogInputName == ANALOG_INPUT_2_NAME)
                {
                    sRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V + VOLTAGE_UNITS_TEXT + " — " + DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V + VOLTAGE_UNITS_TEXT;
                }
                else if (analogInputName == ANALOG_INPUT_3_NAME)
                {
                    sRange = VOLTAGE_RANGE_0_5_V_SINGLE_MIN_VALUE + VOLTAGE_UNITS_TEXT + " — " + VOLTAGE_RANGE_0_5_V_SINGLE_MAX_VALUE + VOLTAGE_UNITS_TEXT;
                }
                else
                {
                    sRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V + VOLTAGE_UNITS_TEXT + " — " + DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V + VOLTAGE_UNITS_TEXT;
                }
            }
            else if (_ownerMotionController.OnlineInfo.ProductNameStr == "Pluto")
            {
                // Fixed table for the second product name: input 1 reads 0..5 V and all others
                // -10..10 V. Any other product gets -10..10 V for every input.
                if (analogInputName == ANALOG_INPUT_1_NAME)
                {
                    sRange = VOLTAGE_RANGE_0_5_V_SINGLE_MIN_VALUE + VOLTAGE_UNITS_TEXT + " — " + VOLTAGE_RANGE_0_5_V_SINGLE_MAX_VALUE + VOLTAGE_UNITS_TEXT;
                }
                else if (analogInputName == ANALOG_INPUT_2_NAME)
                {
                    sRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V + VOLTAGE_UNITS_TEXT + " — " + DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V + VOLTAGE_UNITS_TEXT;
                }
                else
                {
                    sRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V + VOLTAGE_UNITS_TEXT + " — " + DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V + VOLTAGE_UNITS_TEXT;
                }
            }
            else
            {
                sRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V + VOLTAGE_UNITS_TEXT + " — " + DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V + VOLTAGE_UNITS_TEXT;
            }
            return sRange;
        }

        /// <summary>
        /// Gets the analog input min value for graph representation
        /// </summary>
        /// <param name="analogInputName">Analog input name / index.</param>
        /// <returns>The min analog input into mV</returns>
        public int GetAnalogInputMinValue(string analogInputName)
        {
            int minRange;

            // Same decoding as GetAnalogInputRange but returns only the lower limit, in whole
            // volts or milliamps. For example, voltage range 0x04 gives -5 and an unknown current
            // range gives 4. The product-name fallbacks match those of GetAnalogInputRange.
            if (_u16HWConfigRequiredSubindex <= _u16HWConfigMaximumValidSubindex)
            {
                // AN 3 & AN 4
                int analogGPIRange = -1;
                if (analogInputName == ANALOG_INPUT_1_NAME || analogInputName == ANALOG_INPUT_2_NAME)
                {
                    analogGPIRange = (_sAnalogInputsParametersGPI12.HasValue ? _sAnalogInputsParametersGPI12.Value : -1);
                }
                else if (analogInputName == ANALOG_INPUT_3_NAME || analogInputName == ANALOG_INPUT_4_NAME)
                {
                    analogGPIRange = (_sAnalogInputsParametersGPI34.HasValue ? _sAnalogInputsParametersGPI34.Value : -1);
                }

                if (analogGPIRange != -1)
                {
                    // Value is stored into 2 bytes: byte hi  AnalogInput2, byte lo  AnalogInput1
                    if (analogInputName == ANALOG_INPUT_2_NAME || analogInputName == ANALOG_INPUT_4_NAME)
                        analogGPIRange = analogGPIRange >> 8; // shift to right 8 bits (1 byte) -> analogInput2

                    int rangeIndex = analogGPIRange & ANALOG_RANGE_MASK;
                    int voltageRangeMinValue;

                    switch (((IOTypeValue.AnalogInputTypes)(analogGPIRange & ANALOG_TYPE_MASK)))
                    {
                        case IOTypeValue.AnalogInputTypes.Voltage12bits:
                            _analogRangeValues = _analogVoltageRangeValues;
                            voltageRangeMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                            break;
                        case IOTypeValue.AnalogInputTypes.Current12bits:
                            _analogRangeValues = _analogCurrentRangeValues;
                            voltageRangeMinValue = DEFAULT_CURRENT_RANGE_MIN_VALUE_uA;
                            break;

                        case IOTypeValue.AnalogInputTypes.Voltage10bits:
                            _analogRangeValues = _analogVoltageRangeValues;
                            voltageRangeMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                            break;
                        case IOTypeValue.AnalogInputTypes.Current10bits:
                            _analogRangeValues = _analogCurrentRangeValues;
                            voltageRangeMinValue = DEFAULT_CURRENT_RANGE_MIN_VALUE_uA;
                            break;

                        default:
                            _analogRangeValues = _analogVoltageRangeValues;
                            voltageRangeMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                            break;
                    }

                    AnalogInputRange analogInputInfo = _analogRangeValues.Where(range => range.RangeIndex == rangeIndex).FirstOrDefault();
                    
                    if ((analogInputInfo) != null)
                    {
                        minRange = analogInputInfo.MinValue;
                    }
                    else
                    {
                        minRange = voltageRangeMinValue;
                    }
                }
                else
                {
                    minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                }
            }
            else if (_ownerMotionController.OnlineInfo.ProductNameStr == "Venus")
            {
                if (analogInputName == ANALOG_INPUT_1_NAME)
                {
                    minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                }
                else if (analogInputName == ANALOG_INPUT_2_NAME)
                {
                    minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                }
                else if (analogInputName == ANALOG_INPUT_3_NAME)
                {
                    minRange = VOLTAGE_RANGE_0_5_V_SINGLE_MIN_VALUE;
                }
                else
                {
                    minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                }
            }
            else if (_ownerMotionController.OnlineInfo.ProductNameStr == "Pluto")
            {
                if (analogInputName == ANALOG_INPUT_1_NAME)
                {
                    minRange = VOLTAGE_RANGE_0_5_V_SINGLE_MIN_VALUE;
                }
                else if (analogInputName == ANALOG_INPUT_2_NAME)
                {
                    minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                }
                else
                {
                    minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
                }
            }
            else
            {
                minRange = DEFAULT_VOLTAGE_RANGE_MIN_VALUE_V;
            }
            return minRange;
        }

        /// <summary>
        /// Gets the analog input max value for graph representation
        /// </summary>
        /// <param name="analogInputName">Analog input name / index.</param>
        /// <returns>The max analog input into mV</returns>
        public int GetAnalogInputMaxValue(string analogInputName)
        {
            int maxRange;

            // Upper-limit twin of GetAnalogInputMinValue with identical branching. For example,
            // voltage range 0x08 gives 10 and current range 0x04 gives 50.
            if (_u16HWConfigRequiredSubindex <= _u16HWConfigMaximumValidSubindex)
            {
                // AN 3 & AN 4
                int analogGPIRange = -1;
                if (analogInputName == ANALOG_INPUT_1_NAME || analogInputName == ANALOG_INPUT_2_NAME)
                {
                    analogGPIRange = (_sAnalogInputsParametersGPI12.HasValue ? _sAnalogInputsParametersGPI12.Value : -1);
                }
                else if (analogInputName == ANALOG_INPUT_3_NAME || analogInputName == ANALOG_INPUT_4_NAME)
                {
                    analogGPIRange = (_sAnalogInputsParametersGPI34.HasValue ? _sAnalogInputsParametersGPI34.Value : -1);
                }

                if (analogGPIRange != -1)
                {
                    // Value is stored into 2 bytes: byte hi  AnalogInput2, byte lo  AnalogInput1
                    if (analogInputName == ANALOG_INPUT_2_NAME || analogInputName == ANALOG_INPUT_4_NAME)
                        analogGPIRange = analogGPIRange >> 8; // shift to right 8 bits (1 byte) -> analogInput2

                    int rangeIndex = analogGPIRange & ANALOG_RANGE_MASK;
                    int voltageRangeMaxValue;

                    switch (((IOTypeValue.AnalogInputTypes)(analogGPIRange & ANALOG_TYPE_MASK)))
                    {
                        case IOTypeValue.AnalogInputTypes.Voltage12bits:
                            _analogRangeValues = _analogVoltageRangeValues;
                            voltageRangeMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                            break;
                        case IOTypeValue.AnalogInputTypes.Current12bits:
                            _analogRangeValues = _analogCurrentRangeValues;
                            voltageRangeMaxValue = DEFAULT_CURRENT_RANGE_MAX_VALUE_uA;
                            break;

                        case IOTypeValue.AnalogInputTypes.Voltage10bits:
                            _analogRangeValues = _analogVoltageRangeValues;
                            voltageRangeMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                            break;
                        case IOTypeValue.AnalogInputTypes.Current10bits:
                            _analogRangeValues = _analogCurrentRangeValues;
                            voltageRangeMaxValue = DEFAULT_CURRENT_RANGE_MAX_VALUE_uA;
                            break;

                        default:
                            _analogRangeValues = _analogVoltageRangeValues;
                            voltageRangeMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                            break;
                    }

                    AnalogInputRange analogInputInfo = _analogRangeValues.Where(range => range.RangeIndex == rangeIndex).FirstOrDefault();
                    

                    if ((analogInputInfo) != null)
                    {
                        maxRange = analogInputInfo.MaxValue;
                    }
                    else
                    {
                        maxRange = voltageRangeMaxValue;
                    }
                }
                else
                {
                    maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                }
            }
            else if (_ownerMotionController.OnlineInfo.ProductNameStr == "Venus")
            {
                if (analogInputName == ANALOG_INPUT_1_NAME)
                {
                    maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                }
                else if (analogInputName == ANALOG_INPUT_2_NAME)
                {
                    maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                }
                else if (analogInputName == ANALOG_INPUT_3_NAME)
                {
                    maxRange = VOLTAGE_RANGE_0_5_V_SINGLE_MAX_VALUE;
                }
                else
                {
                    maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                }
            }
            else if (_ownerMotionController.OnlineInfo.ProductNameStr == "Pluto")
            {
                if (analogInputName == ANALOG_INPUT_1_NAME)
                {
                    maxRange = VOLTAGE_RANGE_0_5_V_SINGLE_MAX_VALUE;
                }
                else if (analogInputName == ANALOG_INPUT_2_NAME)
                {
                    maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                }
                else
                {
                    maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
                }
            }
            else
            {
                maxRange = DEFAULT_VOLTAGE_RANGE_MAX_VALUE_V;
            }
            return maxRange;
        }

        /// <summary>
        /// Gets the analog input range units
        /// </summary>
        /// <param name="analogInputName">Analog input name / index.</param>
        /// <returns>The analog input units</returns>
        public string GetAnalogInputUnits(string analogInputName)
        {
            string sUnits = "";

            // Only the type bits matter here: current types give " mA", and everything else gives
            // " V". That includes a missing word and an out-of-range hardware configuration
            // subindex; no product-name check is made.
            if (_u16HWConfigRequiredSubindex <= _u16HWConfigMaximumValidSubindex)
            {
                // AN 3 & AN 4
                int analogGPIRange = -1;
                if (analogInputName == ANALOG_INPUT_1_NAME || analogInputName == ANALOG_INPUT_2_NAME)
                {
                    analogGPIRange = (_sAnalogInputsParametersGPI12.HasValue ? _sAnalogInputsParametersGPI12.Value : -1);
                }
                else if (analogInputName == ANALOG_INPUT_3_NAME || analogInputName == ANALOG_INPUT_4_NAME)
                {
                    analogGPIRange = (_sAnalogInputsParametersGPI34.HasValue ? _sAnalogInputsParametersGPI34.Value : -1);
                }

                if (analogGPIRange != -1)
                {
                    // Value is stored into 2 bytes: byte hi  AnalogInput2, byte lo  AnalogInput1
                    if (analogInputName == ANALOG_INPUT_2_NAME || analogInputName == ANALOG_INPUT_4_NAME)
                        analogGPIRange = analogGPIRange >> 8; // shift to right 8 bits (1 byte) -> analogInput2

                    switch (((IOTypeValue.AnalogInputTypes)(analogGPIRange & ANALOG_TYPE_MASK)))
                    {
                        case IOTypeValue.AnalogInputTypes.Voltage12bits:
                            sUnits = VOLTAGE_UNITS_TEXT;
                            break;
                        case IOTypeValue.AnalogInputTypes.Current12bits:
                            sUnits = CURRENT_UNITS_TEXT;
                            break;

                        case IOTypeValue.AnalogInputTypes.Voltage10bits:
                            sUnits = VOLTAGE_UNITS_TEXT;
                            break;
                        case IOTypeValue.AnalogInputTypes.Current10bits:
                            sUnits = CURRENT_UNITS_TEXT;
                            break;

                        default:
                            sUnits = VOLTAGE_UNITS_TEXT;
                            break;
                    }
                }
                else
                {
                    sUnits = VOLTAGE_UNITS_TEXT;
                }
            }
            else
            {
                sUnits = VOLTAGE_UNITS_TEXT;
            }
            return sUnits;
        }

        //offline proof
        public IOTypeValue GetAnalogInputIOTypeValue(uint index)
        {
            // Builds a standalone IOTypeValue for one analog input without using AnalogInputs.
            // When the value object cannot be found, only Index, Name, Description and Units are
            // filled.
            IOTypeValue IOType = new IOTypeValue();

            IOType.Index = index;

            IOType.Name = index.ToString();

            IOType.Description = "Analog Input " + index;

            IOType.Units = "-";

            MCObject mcIOType;
            // Indexes below 16 are zero-padded to two hex digits, so index 5 becomes "0x05" and
            // index 20 becomes "0x14".
            if (DataConverter.getNumericValueU8(index.ToString()) < 16)
            {
                mcIOType = _ownerMotionController.getObjectByIndex("0x2A03", "0x0" + index.ToString("X"));
            }
            else
            {
                mcIOType = _ownerMotionController.getObjectByIndex("0x2A03", "0x" + index.ToString("X"));
            }

            if (mcIOType != null)
            {
                IOType.Value = DataConverter.getNumericValueU32(mcIOType.Value);

                if (_u16HWConfigRequiredSubindex <= _u16HWConfigMaximumValidSubindex)
                {
                    // AN 3 & AN 4
                    int analogGPIRange = -1;
                    if (index.ToString() == ANALOG_INPUT_1_NAME || index.ToString() == ANALOG_INPUT_2_NAME)
                    {
                        analogGPIRange = (_sAnalogInputsParametersGPI12.HasValue ? _sAnalogInputsParametersGPI12.Value : -1);
                    }
                    else if (index.ToString() == ANALOG_INPUT_3_NAME || index.ToString() == ANALOG_INPUT_4_NAME)
                    {
                        analogGPIRange = (_sAnalogInputsParametersGPI34.HasValue ? _sAnalogInputsParametersGPI34.Value : -1);
                    }

                    // Follows the decoding of GetAnalogInputRange, but also sets ADC bits and unit
                    // texts and stores the limits scaled by 1000 into millivolts or microamps.
                    if (analogGPIRange != -1)
                    {
                        // Value is stored into 2 bytes: byte hi  AnalogInput2, byte lo  AnalogInput1
                        if (IOType.Name == ANALOG_INPUT_2_NAME || IOType.Name == ANALOG_INPUT_4_NAME)
                            analogGPIRange = analogGPIRange >> 8; // shift to right 8 bits (1 byte) -> analogInput2

                        int rangeIndex = analogGPIRange & ANALOG_RANGE_MASK;
                        int voltageRangeMinValue;
                        int voltageRangeMaxValue;

                        switch (((IOTypeValue.AnalogInputTypes)(analogGPIRange & ANALOG_TYPE_MASK)))
                        {
                            case IOTypeValue.AnalogInputTypes.Voltage12bits:
                                IOType.ADCBits = ANALOG_INPUT_12_ADC_BITS;
                                IOType.ValueUnitsGauge = VOLTAGE_UNITS_VOLTS_TEXT;
                                IOType.ValueUnits = VOLTAGE_UNITS_MILI_VOLTS_TEXT;
                                _analogRangeValues = _analogVoltageRangeValues;
                                voltageRangeMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                                voltageRangeMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                                break;
                            case IOTypeValue.AnalogInputTypes.Current12bits:
                                IOType.ADCBits = ANALOG_INPUT_12_ADC_BITS;
                                IOType.ValueUnitsGauge = CURRENT_UNITS_AMPS_TEXT;
                                IOType.ValueUnits = CURRENT_UNITS_MICRO_AMPS_TEXT;
                                _analogRangeValues = _analogCurrentRangeValues;
                                voltageRangeMinValue = DEFAULT_CURRENT_RANGE_MIN_VALUE;
                                voltageRangeMaxValue = DEFAULT_CURRENT_RANGE_MAX_VALUE;
                                break;

                            case IOTypeValue.AnalogInputTypes.Voltage10bits:
                                IOType.ADCBits = ANALOG_INPUT_10_ADC_BITS;
                                IOType.ValueUnitsGauge = VOLTAGE_UNITS_VOLTS_TEXT;
                                IOType.ValueUnits = VOLTAGE_UNITS_MILI_VOLTS_TEXT;
                                _analogRangeValues = _analogVoltageRangeValues;
                                voltageRangeMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                                voltageRangeMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                                break;
                            case IOTypeValue.AnalogInputTypes.Current10bits:
                                IOType.ADCBits = ANALOG_INPUT_10_ADC_BITS;
                                IOType.ValueUnitsGauge = CURRENT_UNITS_AMPS_TEXT;
                                IOType.ValueUnits = CURRENT_UNITS_MICRO_AMPS_TEXT;
                                _analogRangeValues = _analogCurrentRangeValues;
                                voltageRangeMinValue = DEFAULT_CURRENT_RANGE_MIN_VALUE;
                                voltageRangeMaxValue = DEFAULT_CURRENT_RANGE_MAX_VALUE;
                                break;

                            default:
                                IOType.ADCBits = ANALOG_INPUT_12_ADC_BITS;
                                IOType.ValueUnitsGauge = VOLTAGE_UNITS_VOLTS_TEXT;
                                IOType.ValueUnits = VOLTAGE_UNITS_MILI_VOLTS_TEXT;
                                _analogRangeValues = _analogVoltageRangeValues;
                                voltageRangeMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                                voltageRangeMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                                break;
                        }

                        AnalogInputRange analogInputInfo = _analogRangeValues.Where(range => range.RangeIndex == rangeIndex).FirstOrDefault();


                        if ((analogInputInfo) != null)
                        {
                            // List values are whole volts or milliamps, hence the factor of 1000:
                            // voltage range 0x08 gives 0 and 10000 mV. The fallback constants in
                            // the other branch are already scaled.
                            IOType.AnalogMaxValue = analogInputInfo.MaxValue * 1000;
                            IOType.AnalogMinValue = analogInputInfo.MinValue * 1000;
                        }
                        else
                        {
                            IOType.AnalogMinValue = voltageRangeMinValue;
                            IOType.AnalogMaxValue = voltageRangeMaxValue;
                        }
                    }
                    else
                    {
                        // Without a parameter word, the input is treated as a 12-bit -10000..10000
                        // mV voltage input.
                        IOType.ADCBits = ANALOG_INPUT_12_ADC_BITS;
                        IOType.ValueUnits = VOLTAGE_UNITS_MILI_VOLTS_TEXT;
                        IOType.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                        IOType.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                    }
                }
                else
                {
                    // When the hardware configuration subindex is out of range, the input is taken
                    // as a 12-bit voltage input. Its limits come from the product name, using the
                    // same per-input table as GetAnalogInputRange but in millivolts.
                    IOType.ADCBits = ANALOG_INPUT_12_ADC_BITS;
                    IOType.ValueUnitsGauge = VOLTAGE_UNITS_VOLTS_TEXT;
                    IOType.ValueUnits = VOLTAGE_UNITS_MILI_VOLTS_TEXT;

                    if (_ownerMotionController.OnlineInfo.ProductNameStr == "Venus")
                    {
                        if (IOType.Name == ANALOG_INPUT_1_NAME)
                        {
                            IOType.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                            IOType.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                        }
                        else if (IOType.Name == ANALOG_INPUT_2_NAME)
                        {
                            IOType.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                            IOType.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                        }
                        else if (IOType.Name == ANALOG_INPUT_3_NAME)
                        {
                            IOType.AnalogMaxValue = 5000;
                            IOType.AnalogMinValue = 0;
                        }
                        else
                        {
                            IOType.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                            IOType.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                        }
                    }
                    else if (_ownerMotionController.OnlineInfo.ProductNameStr == "Pluto")
                    {
                        if (IOType.Name == ANALOG_INPUT_1_NAME)
                        {
                            IOType.AnalogMaxValue = 5000;
                            IOType.AnalogMinValue = 0;
                        }
                        else if (IOType.Name == ANALOG_INPUT_2_NAME)
                        {
                            IOType.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                            IOType.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                        }
                        else
                        {
                            IOType.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                            IOType.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                        }
                    }
                    else
                    {
                        IOType.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                        IOType.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                    }

                }
            }

            return IOType;
        }

        /// <summary>
        /// Create a analog output list from the motion controller values
        /// </summary>
        /// <param name="u32AnalogOutputsValue">The analog ouputs values from the motion controller</param>
        /// <param name="u32AnalogOutputsMask">The analog ouputs mask from the motion controller</param>
        /// <returns>An observable collection with the analog ouputs</returns>
        public ObservableCollection<IOTypeValue> CreateAnalogOutputsFromValue(uint u32AnalogOutputsValue, uint u32AnalogOutputsMask, Boolean updateSyncValue)
        {
            ObservableCollection<IOTypeValue> outputs = new ObservableCollection<IOTypeValue>();
            try
            {


                uint u32Mask = 0x00000001;
                // The first argument is the number of outputs to try, not a bit pattern; output i
                // is created when bit i-1 of the mask is set. Example: count 2 with mask 0x1
                // produces only AOUT1.
                for (uint i = 1; i <= u32AnalogOutputsValue; i++)
                {
                    if ((u32Mask & u32AnalogOutputsMask) == u32Mask)
                    {
                        IOTypeValue auxOutput = new IOTypeValue();
                        auxOutput.Name = ("AOUT" + i);
                        auxOutput.Description = "Analog Output " + i;
                        auxOutput.Units = "-";

                        auxOutput.Index = i;

                        MCObject mcAOUTValue;
                        // Output numbers are written as hex subindexes of object 0x2a04,
                        // zero-padded to two digits below 10, so output 2 becomes "0x02".
                        if (DataConverter.getNumericValueU8(i.ToString()) < 10)
                        {
                            mcAOUTValue = _ownerMotionController.getObjectByIndex("0x2a04", "0x0" + i.ToString("X"));
                        }
                        else
                        {
                            mcAOUTValue = _ownerMotionController.getObjectByIndex("0x2a04", "0x" + i.ToString("X"));
                        }

                        if (mcAOUTValue != null)
                        {
                            // updateSyncValue selects whether the value comes from SyncValue or
                            // from Value of the same object.
                            if (updateSyncValue)
                            {
                                auxOutput.Value = DataConverter.getNumericValueU32(mcAOUTValue.SyncValue);
                            }
                            else
                            {
                                auxOutput.Value = DataConverter.getNumericValueU32(mcAOUTValue.Value);
                            }

                            // When the analog outputs 1-2 subindex lies within the hardware
                            // configuration object, the range word is read over the network again
                            // for each output. It is decoded like an analog input range byte and
                            // scaled by 1000.
                            if (DataConverter.getNumericValueU16(REGISTER_HW_CONFIGURATION_SUBINDEX_ANALOG_OUTPUTS_1_2_PARAMETERS) <= _u16HWConfigMaximumValidSubindex)
                            {
                                auxOutput.ADCBits = DEFAULT_ANALOG_OUTPUT_ADC_BITS;

                                int voltageRange;
                                voltageRange = 0;

                                MCObject mcHWENAO12CONFValue = _ownerMotionController.readMCObjectFromNetwork(REGISTER_HW_CONFIGURATION_INDEX, REGISTER_HW_CONFIGURATION_SUBINDEX_ANALOG_OUTPUTS_1_2_PARAMETERS);
                                if (mcHWENAO12CONFValue != null)
                                {
                                    voltageRange = DataConverter.getNumericValueU16(mcHWENAO12CONFValue.Value);
                                    // Output 2 takes the high byte of the shared word; output 1
                                    // uses the low byte through the masks.
                                    if (i.ToString() == ANALOG_OUTPUT_2_NAME)
                                        voltageRange = voltageRange >> 8; // shift to right 8 bits (1 byte) -> analogOutput2

                                    int rangeIndex = voltageRange & ANALOG_RANGE_MASK;
                                    switch ((IOTypeValue.AnalogInputTypes)(voltageRange & ANALOG_TYPE_MASK))
                                    {
                                        case IOTypeValue.AnalogInputTypes.Voltage12bits:
                                            _analogRangeValues = _analogVoltageRangeValues;
                                            break;
                                        case IOTypeValue.AnalogInputTypes.Current12bits:
                                            _analogRangeValues = _analogCurrentRangeValues;
                                            break;

                                        case IOTypeValue.AnalogInputTypes.Voltage10bits:
                                            _analogRangeValues = _analogVoltageRangeValues;
                                            break;
                                        case IOTypeValue.AnalogInputTypes.Current10bits:
                                            _analogRangeValues = _analogCurrentRangeValues;
                                            break;

                                        default:
                                            _analogRangeValues = _analogVoltageRangeValues;
                                            break;
                                    }

                                    AnalogInputRange analogInputInfo = _analogRangeValues.Where(range => range.RangeIndex == rangeIndex).FirstOrDefault();


                                    if ((analogInputInfo) != null)
                                    {
                                        auxOutput.AnalogMaxValue = analogInputInfo.MaxValue * 1000;
                                        auxOutput.AnalogMinValue = analogInputInfo.MinValue * 1000;
                                    }
                                    else
                                    {
                                        // An unknown range index gives the -10000..10000 default
                                        // whatever the type bits say, as does a read that returns
                                        // null (handled in the branch below).
                                        auxOutput.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                                        auxOutput.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                                    }
                                }
                                else
                                {
                                    auxOutput.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                                    auxOutput.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                                }
                            }
                            else if (_ownerMotionController.OnlineInfo.ProductNameStr == "Venus")
                            {
                                // Fixed ranges for the first product name: output 1 gets 0..5000
                                // and all others -10000..10000. Any other product gets
                                // -10000..10000, with ADCBits left unset.
                                auxOutput.ADCBits = DEFAULT_ANALOG_OUTPUT_ADC_BITS;

                                if (i.ToString() == ANALOG_OUTPUT_1_NAME)
                                {
                                    auxOutput.AnalogMaxValue = 5000;
                                    auxOutput.AnalogMinValue = 0;
                                }
                                else
                                {
                                    auxOutput.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                                    auxOutput.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                                }
                            }
                            else
                            {
                                auxOutput.AnalogMinValue = DEFAULT_VOLTAGE_RANGE_MIN_VALUE;
                                auxOutput.AnalogMaxValue = DEFAULT_VOLTAGE_RANGE_MAX_VALUE;
                            }


                        }

                        // The output is added even when its value object was not found, in which
                        // case Value and the limits are left unset.
                        outputs.Add(auxOutput);
                    }

                    u32Mask = u32Mask << 1;
                }
            }
            catch (Exception ex)
            {

            }
            return outputs;
        }
        #endregion

        // Profiler Logic methods
        /// <summary>
        /// Create a observable collection of the available registers status
        /// </summary>
        /// <returns>The observable collection of the available registers status</returns>
        public ObservableCollection<String> CreateSourceRegisterValues()
        {
            ObservableCollection<string> sourceRegisterValues = new ObservableCollection<string>();
            // In case the register has subregister values get all subregisters
            foreach (MCObject mcObject in _ownerMotionController.RegisterList)
            {
                // Registers with subobjects contribute one entry per subobject; others contribute
                // a single entry with subindex "0x00". Each entry has the "index subindex name"
                // form that GetValueFromSourceRegister parses back.
                if (mcObject.SubNumber > 0)
                {
                    foreach (MCObject mcSubObject in mcObject.SubObjects)
                    {
                        sourceRegisterValues.Add(mcSubObject.Index + " " + mcSubObject.SubIndex + " " + mcSubObject.Name);
                    }
                }
                else
                {
                    sourceRegisterValues.Add(mcObject.Index + " 0x00 " + mcObject.Name);
                }
            }
            return sourceRegisterValues;
        }

        /// <summary>
        /// Create a observable collection of the destination outputs
        /// </summary>
        /// <returns>An observable collection with outputs names</returns>
        public ObservableCollection<string> CreateDestinationOutputValues()
        {
            ObservableCollection<String> sourceDestinationOutputValues = new ObservableCollection<string>();
            // Reflects AnalogOutputs at the moment of the call, so it only lists outputs already
            // placed in that collection; an empty collection gives an empty list.
            foreach (IOTypeValue ioType in AnalogOutputs)
            {
                sourceDestinationOutputValues.Add(ioType.Name);
            }
            return sourceDestinationOutputValues;
        }
        #endregion

        #region Event Handlers
        private void SettingsProfiler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fires for every property of this instance and recomputes, for the owner controller,
            // whether the IO category node shows its not-synchronized image.
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.IO, _ownerMotionController);
        }
        #endregion

        #region Private methods 

        private void InitializeFilteredOutDigitalInputsAndOutputs()
        {
            // A missing UART driver-enable entry leaves no output reserved.
            MCObject mcHWENUARTcomValue = _ownerMotionController.getObjectByIndex(REGISTER_HW_CONFIGURATION_INDEX, REGISTER_HW_CONFIGURATION_SUBINDEX_DRIVER_ENABLE_IN_UART_COM);
            _u8GPOReservedForUARTCom = (mcHWENUARTcomValue != null ? DataConverter.getNumericValueU8(mcHWENUARTcomValue.Value) : NOT_CONFIGURED_TO_ANY_GPO);

            MCObject mcHWAvailableRegistersValue = _ownerMotionController.getObjectByIndex(REGISTER_HW_AVAILABLE_REGISTERS_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE);
            UInt16 u16defaultValue = 1;
            // The highest valid subindex is the available-registers count minus 1, using the
            // default count when the object is absent. Example: a count of 0x30 gives 0x2F, so
            // subindex 0x35 is out of range and no input is reserved for safe torque off.
            UInt16 u16HWConfigMaximumValidSubindex = (UInt16)(DataConverter.getNumericValueU16(DEFAULT_HW_AVAILABLE_REGISTERS_VALUE) - u16defaultValue);
            if (mcHWAvailableRegistersValue != null)
                u16HWConfigMaximumValidSubindex = (UInt16)(DataConverter.getNumericValueU16(mcHWAvailableRegistersValue.Value) - u16defaultValue);

            if (DataConverter.getNumericValueU16(REGISTER_HW_CONFIGURATION_SUBINDEX_SAFE_TORQUE_OFF_INPUT) <= u16HWConfigMaximumValidSubindex)
            {
                MCObject mcHWENGPIValue = _ownerMotionController.getObjectByIndex(REGISTER_HW_CONFIGURATION_INDEX, REGISTER_HW_CONFIGURATION_SUBINDEX_SAFE_TORQUE_OFF_INPUT);
                _u8GPIReservedForSafeTorqueOff = (mcHWENGPIValue != null ? DataConverter.getNumericValueU8(mcHWENGPIValue.Value) : NOT_CONFIGURED_TO_ANY_GPI);
            }
            else
            {
                _u8GPIReservedForSafeTorqueOff = NOT_CONFIGURED_TO_ANY_GPI;
            }
        }

        /** \brief Read the available analog input range from MC and securely set it
         */
        private void InitializeAnalogInputRangeVariables()
        {
            UInt16 u16defaultValue = 1;
            try
            {
                // Reads the count from the network. A null result or a read error lands in the
                // catch, which uses the default count instead.
                MCObject mcHWAvailableRegistersValue = _ownerMotionController.readMCObjectFromNetwork(REGISTER_HW_AVAILABLE_REGISTERS_INDEX, REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE);
                _u16HWConfigMaximumValidSubindex = DataConverter.getNumericValueU16(mcHWAvailableRegistersValue.Value);
            }
            catch (Exception ex)
            {
                _u16HWConfigMaximumValidSubindex = DataConverter.getNumericValueU16(DEFAULT_HW_AVAILABLE_REGISTERS_VALUE);
            }

            // Subtracting 1 turns the count into the highest valid subindex. The result is cast to
            // UInt16, so a count of 0 wraps to 0xFFFF and passes every subindex check.
            _u16HWConfigMaximumValidSubindex = (UInt16)(_u16HWConfigMaximumValidSubindex - u16defaultValue); // -1 because start in index 0

            // The inputs 3-4 subindex is the gate. The 1-2 subindex is numerically lower, so it is
            // in range whenever 3-4 is, and both words are then read; either read returning null
            // leaves its word null.
            _u16HWConfigRequiredSubindex = DataConverter.getNumericValueU16(REGISTER_HW_CONFIGURATION_SUBINDEX_ANALOG_INPUTS_3_4_PARAMETERS);
            if (_u16HWConfigRequiredSubindex <= _u16HWConfigMaximumValidSubindex)
            {
                MCObject mcHWENAI12CONFValue = _ownerMotionController.readMCObjectFromNetwork(REGISTER_HW_CONFIGURATION_INDEX, REGISTER_HW_CONFIGURATION_SUBINDEX_ANALOG_INPUTS_1_2_PARAMETERS);
                MCObject mcHWENAI34CONFValue = _ownerMotionController.readMCObjectFromNetwork(REGISTER_HW_CONFIGURATION_INDEX, REGISTER_HW_CONFIGURATION_SUBINDEX_ANALOG_INPUTS_3_4_PARAMETERS);
                if (mcHWENAI12CONFValue != null)
                {
                    _sAnalogInputsParametersGPI12 = DataConverter.getNumericValueU16(mcHWENAI12CONFValue.Value);
                }
                else
                {
                    _sAnalogInputsParametersGPI12 = null;
                }
                if (mcHWENAI34CONFValue != null)
                {
                    _sAnalogInputsParametersGPI34 = DataConverter.getNumericValueU16(mcHWENAI34CONFValue.Value);
                }
                else
                {
                    _sAnalogInputsParametersGPI34 = null;
                }
            }
        }

        /** \brief Create a list of analog input name values that match with the MC value */
        private void CreateAvailableAnalogInputNameValues()
        {
            _analogInputNameValues = new ObservableCollection<string>();

            // Every input counts as available when the enable word cannot be read. The total comes
            // from subindex 0x00 of 0x2a03 and stays 0 on failure, which leaves the list empty.
            // Example: mask 0b1011 with a total of 4 gives "1", "2", "4".
            UInt32 u32Mask = UInt32.MaxValue; // by default all value availables
            try
            {
                MCObject mcHWENValue = _ownerMotionController.readMCObjectFromNetwork("0x2ff0", "0x20"); // Gentral Purpose Input
                if (mcHWENValue != null)
                {
                    u32Mask = DataConverter.getNumericValueU32(mcHWENValue.Value);
                }
            }
            catch { }

            UInt32 u32TotalAnalogInputs = 0;
            try
            {
                MCObject mcHWMaxIO = _ownerMotionController.readMCObjectFromNetwork("0x2a03", REGISTER_HW_AVAILABLE_REGISTERS_SUBINDEX_VALUE);
                if (mcHWMaxIO != null)
                {
                    u32TotalAnalogInputs = DataConverter.getNumericValueU32(mcHWMaxIO.Value);
                }
            }
            catch { }

            UInt32 mask = 0x00000001;
            for (UInt32 i = 1; i <= u32TotalAnalogInputs; i++)
            {
                if ((mask & u32Mask) == mask)
                {
                    _analogInputNameValues.Add(i.ToString());
                }
                mask = mask << 1;
            }
        }

        private void CreateAvailableDigitalOutputNameValues()
        {
            _digitalOutputNameValues = new ObservableCollection<string>();

            UInt32 u32Mask = UInt32.MaxValue; // by default all value availables
            MCObject mcHWENValue = _ownerMotionController.getObjectByIndex("0x2ff0", "0x1f"); // Gentral Purpose Output
            if (mcHWENValue != null)
            {
                u32Mask = DataConverter.getNumericValueU32(mcHWENValue.Value);
            }
            // "-" is always the first entry. Outputs 1..8 follow for each set bit of the enable
            // word, or all eight when the word is missing. Example: word 0x05 gives "-", "1", "3".
            _digitalOutputNameValues.Add("-");
            UInt32 u32TotalDigitalOutputs = MAX_DIGITAL_OUTPUTS;
            UInt32 mask = 0x00000001;
            for (UInt32 i = 1; i <= u32TotalDigitalOutputs; i++)
            {
                if ((mask & u32Mask) == mask)
                {
                    _digitalOutputNameValues.Add(i.ToString());
                }
                mask = mask << 1;
            }
        }        
        #endregion
    }
}
