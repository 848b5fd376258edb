/*
 * Holds the command-source settings of one motion controller as bindable properties: which source
 * drives the motion (analog input, pulsed input, internal signal generator, network or electronic
 * gearing) and the parameters for each. The constructor first builds the selectable lists from
 * what the connected device reports. It then fills the defaults from those lists, and only
 * afterwards subscribes to its own PropertyChanged, so every later change marks the command-source
 * category as not synchronised on the owning controller. Changing CommandSource also asks the
 * owner to recompute its warnings. Static helpers convert pulsed-mode and automatic-enable values
 * between raw device form and GUI form.
 */
using MCManager.Models.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    /// <summary>
    /// Every setter stores the value and raises PropertyChanged with its own property name. Some
    /// setters first normalise the value (absolute range, rounding, bound check) or notify the
    /// owning controller.
    /// </summary>
    public class SettingsSources : ViewModelBase
    {
        /// <summary>
        /// Values of the "Pulse input mode" selection that provides the supported pulsed input modes,
        /// as Single or Dual input.
        /// </summary>
        public const string sCPWMSingleInput = "Single Input";
        /// <summary>
        /// These two strings are both the drop-down entries put into PwmModeValues and the switch
        /// labels in GetPWMModeFromValue and GetValueFromPwmMode, so renaming one affects all three
        /// places.
        /// </summary>
        public const string sCPWMDualInput = "Dual Input";

        /// <summary>
        /// Function type of the internal signal generator that provides a square or sine type of output.
        /// </summary>
        public const String sCISignalFunctionSinusoidal = "Sinusoidal";
        public const String sCISignalFunctionSquare = "Square";

        /// <summary>
        /// The selected source. The constructor picks the first entry of the device-filtered list,
        /// or the enum's default value when that list is empty.
        /// </summary>
        private CommandSources _eCommmandSource;
        private ObservableCollection<CommandSources> _commandSourceValues;

        private String _sAnaloginUsed;
        /// <summary>
        /// The analog offset is kept as text and starts as "0", unlike the integer motion offset
        /// below it.
        /// </summary>
        private String _sAnaloginOffset;
        private int _i32AnalogInputMotionOffset;
        /// <summary>
        /// The range starts at int.MaxValue, and its setter keeps it non-negative; the direction is
        /// stored in the separate reverse flag.
        /// </summary>
        private int _i32AnalogInputMotionRange;
        private Boolean _isAnalogInputMotionRangeReverse;
        private UInt32 _u32VelocityDeadband;
        private Byte _u8VelocityDeadbandPercentage;

        private String _sInputGear;
        private String _sOutputGear;

        private Double _dStepValue_c;
        private Double _dStepInValue_c;

        private String _sPwmMode;
        private ObservableCollection<String> _pwmModeValues;
        private int _i32PWMMotionOffset;
        private int _i32PWMMotionRange;
        private Boolean _isPWMMotionRangeReverse;
        private UInt32 _u32PWMVelocityDeadband;

        private InternalGeneratorFunctionType _signalFunctionType;
        private ObservableCollection<InternalGeneratorFunctionType> _iSignalFunctionTypeValues;
        private Double _dISignalAmplitude_c;
        /// <summary>
        /// Frequency is held in hundredths; ISignalFrequencyReal divides it by 100, so the default
        /// of 1 reads back as 0.01.
        /// </summary>
        private Double _dISignalFrequency;
        private String _sISignalDigOutSignaling;

        /// <summary>
        /// Both flags are filled once, in CreateAvailableValues, from whether the controller
        /// exposes the matching object.
        /// </summary>
        private Boolean _isNewAnalogInputConfigurationAvailable;
        private Boolean _isNewPWMConfigurationAvailable;

        /// <summary>
        /// The controller these settings belong to. CreateAvailableValues uses it for device and
        /// object queries, the CommandSource setter for warning updates, and the change handler for
        /// the category marker.
        /// </summary>
        private MotionController _ownerMotionController;

        public SettingsSources(MotionController motionController)
        {
            // Must be assigned before CreateAvailableValues runs, because that method reads the
            // owner's online info and objects.
            _ownerMotionController = motionController;

            //Create the available values
            CreateAvailableValues();

            //Assign the default values
            _eCommmandSource = _commandSourceValues.FirstOrDefault();

            // Defaults are written to the fields directly rather than through the properties, so
            // construction raises no notifications and triggers no warning updates.
            _sAnaloginUsed = "";
            _sAnaloginOffset = "0";
            _i32AnalogInputMotionOffset = 0;
            _i32AnalogInputMotionRange = int.MaxValue;
            _u32VelocityDeadband = 0;
            _u8VelocityDeadbandPercentage = 0;

            _sInputGear = "";
            _sOutputGear = "";

            //Method dependending
            _dStepValue_c = 0;
            _dStepInValue_c = 0;

            //PWM
            _sPwmMode = _pwmModeValues.ElementAt(0);
            _i32PWMMotionOffset = 0;
            _i32PWMMotionRange = int.MaxValue;
            _u32PWMVelocityDeadband = 0;

            //Internal generator
            _signalFunctionType = _iSignalFunctionTypeValues.ElementAt(0);
            _dISignalAmplitude_c = 1;
            _dISignalFrequency = 1;
            _sISignalDigOutSignaling = "";

            //Subscribe to property changed notification
            PropertyChanged += SettingsProfiler_PropertyChanged;
        }

        /// <summary>
        /// Unlike the other setters, this one asks the owning controller to recompute the
        /// target-source, motion-settings and pulse-capture warnings before raising the
        /// notification. The new source is therefore already stored when those updates run.
        /// </summary>
        public CommandSources CommandSource
        {
            get { return _eCommmandSource; }
            set
            {
                _eCommmandSource = value;

                //Update field value warnings
                _ownerMotionController.UpdateTargetsSourceWarnings();
                _ownerMotionController.UpdateMotionSettingsWarnings();
                _ownerMotionController.UpdatePWMCaptureWarnings();

                OnPropertyChanged("CommandSource");
            }
        }
        public ObservableCollection<CommandSources> CommandSourceValues
        {
            get { return _commandSourceValues; }
            set
            {
                _commandSourceValues = value;
                OnPropertyChanged("CommandSourceValues");
            }
        }

        public String AnalogInputUsed
        {
            get { return _sAnaloginUsed; }
            set
            {
                _sAnaloginUsed = value;
                OnPropertyChanged("AnalogInputUsed");
            }
        }
        public String AnalogInputOffset
        {
            get { return _sAnaloginOffset; }
            set
            {
                _sAnaloginOffset = value;
                OnPropertyChanged("AnalogInputOffset");
            }
        }
        public int AnalogInputMotionOffset
        {
            get { return _i32AnalogInputMotionOffset; }
            set
            {
                _i32AnalogInputMotionOffset = value;
                OnPropertyChanged("AnalogInputMotionOffset");
            }
        }
        public int AnalogInputMotionRange
        {
            get { return _i32AnalogInputMotionRange; }
            set
            {
                // Math.Abs(int.MinValue) would throw OverflowException, so that single value is
                // first shifted to int.MinValue + 1, giving int.MaxValue. Any other value just
                // loses its sign; for example, -500 is stored as 500.
                _i32AnalogInputMotionRange = Math.Abs(value == int.MinValue ? value + 1 : value);
                OnPropertyChanged("AnalogInputMotionRange");
            }
        }
        public Boolean IsAnalogInputMotionRangeReverse
        {
            get { return _isAnalogInputMotionRangeReverse; }
            set
            {
                _isAnalogInputMotionRangeReverse = value;
                OnPropertyChanged("IsAnalogInputMotionRangeReverse");
            }
        }
        public UInt32 VelocityDeadband
        {
            get { return _u32VelocityDeadband; }
            set
            {
                _u32VelocityDeadband = value;
                OnPropertyChanged("VelocityDeadband");
            }
        }
        public Byte VelocityDeadbandPercentage
        {
            get { return _u8VelocityDeadbandPercentage; }
            set
            {
                _u8VelocityDeadbandPercentage = value;
                OnPropertyChanged("VelocityDeadbandPercentage");
            }
        }

        public String InputGear
        {
            get { return _sInputGear; }
            set
            {
                _sInputGear = value;
                OnPropertyChanged("InputGear");
            }
        }
        public String OutputGear
        {
            get { return _sOutputGear; }
            set
            {
                _sOutputGear = value;
                OnPropertyChanged("OutputGear");
            }
        }

        /// <summary>
        /// STEPPER INPUTS: Step input values
        /// </summary>
        public Double StepValue
        {
            get { return  _dStepValue_c; }
            set
            {
                // The value is rounded to a whole number before the UInt32 bound check in
                // DataConverter.checkBoundaries. Math.Round rounds halves to even, so 2.5 stores 2
                // and 3.5 stores 4.
                _dStepValue_c = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.UInt32);
                OnPropertyChanged("StepValue");
            }
        }
        public Double StepInValue
        {
            get { return  _dStepInValue_c; }
            set
            {
                // Same rounding and UInt32 check as StepValue.
                _dStepInValue_c = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.UInt32);
                OnPropertyChanged("StepInValue");
            }
        }

        /// <summary>
        /// PULSED INPUTS: Getters and setters of the observable GUI items
        /// </summary>
        public String PwmMode { 
            get { return _sPwmMode; }
            set
            {
                _sPwmMode = value;
                OnPropertyChanged("PwmMode");
            }
        }
        public ObservableCollection<string> PwmModeValues
        {
            get { return _pwmModeValues; }
            set
            {
                _pwmModeValues = value;
                OnPropertyChanged("PwmModeValues");
            }
        }
        public int PWMMotionOffset
        {
            get { return _i32PWMMotionOffset; }
            set
            {
                _i32PWMMotionOffset = value;
                OnPropertyChanged("PWMMotionOffset");
            }
        }
        public int PWMMotionRange
        {
            get { return _i32PWMMotionRange; }
            set
            {
                // Same normalisation as AnalogInputMotionRange: int.MinValue becomes int.MaxValue
                // and negative values lose their sign. Reversal is kept separately in
                // IsPWMMotionRangeReverse.
                _i32PWMMotionRange = Math.Abs(value == int.MinValue ? value + 1 : value);
                OnPropertyChanged("PWMMotionRange");
            }
        }
        public Boolean IsPWMMotionRangeReverse
        {
            get { return _isPWMMotionRangeReverse; }
            set
            {
                _isPWMMotionRangeReverse = value;
                OnPropertyChanged("IsPWMMotionRangeReverse");
            }
        }
        public UInt32 PWMVelocityDeadband
        {
            get { return _u32PWMVelocityDeadband; }
            set
            {
                _u32PWMVelocityDeadband = value;
                OnPropertyChanged("PWMVelocityDeadband");
            }
        }

        /// <summary>
        /// SIGNAL GENERATOR: Getters and setters of the observable GUI items
        /// </summary>
        public InternalGeneratorFunctionType ISignalFunctionType
        {
            get { return _signalFunctionType; }
            set
            {
                _signalFunctionType = value;
                OnPropertyChanged("ISignalFunctionType");
            }
        }
        public ObservableCollection<InternalGeneratorFunctionType> ISignalFunctionTypeValues
        {
            get { return _iSignalFunctionTypeValues; }
            set
            {
                _iSignalFunctionTypeValues = value;
                OnPropertyChanged("ISignalFunctionTypeValues");
            }
        }
        public double ISignalAmplitude
        {
            get { return _dISignalAmplitude_c; }
            set
            {
                // The amplitude is rounded to a whole number and checked against UInt32, like the
                // step values; the constructor starts it at 1 without passing through this setter.
                _dISignalAmplitude_c = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.UInt32);
                OnPropertyChanged("ISignalAmplitude");
            }
        }
        public double ISignalFrequencyReal
        {
            // Converts the stored hundredths to the displayed value; for example, a stored 1250
            // reads as 12.5.
            get { return (ISignalFrequency / 100); }
            set
            {
                // The assignment goes through the ISignalFrequency setter, so the scaled value is
                // rounded and checked against UInt16. For example, 12.345 becomes 1234.5, rounds
                // to 1234 and reads back as 12.34. Both the ISignalFrequency and
                // ISignalFrequencyReal notifications are raised.
                ISignalFrequency = (Double)value * 100;
                OnPropertyChanged("ISignalFrequencyReal");
            }
        }
        public double ISignalFrequency
        {
            get { return _dISignalFrequency; }
            set
            {
                // Only whole hundredths are kept, and the result goes through the UInt16 bound
                // check, which limits the reachable real frequency to that type's range divided by
                // 100.
                _dISignalFrequency = DataConverter.checkBoundaries(Math.Round(value, 0), DataTypeValue.UInt16);
                OnPropertyChanged("ISignalFrequency");
            }
        }
        public String ISignalDigOutSignaling
        {
            get { return _sISignalDigOutSignaling; }
            set
            {
                _sISignalDigOutSignaling = value;
                OnPropertyChanged("ISignalDigOutSignaling");
            }
        }

        /// <summary>
        /// Get if the new object exists in the OD
        /// </summary>
        public Boolean IsNewAnalogInputConfigurationAvailable
        {
            get { return _isNewAnalogInputConfigurationAvailable; }
            set
            {
                _isNewAnalogInputConfigurationAvailable = value;
                OnPropertyChanged("IsNewAnalogInputConfigurationAvailable");
            }
        }
        /// <summary>
        /// Get if the new object exists in the OD
        /// </summary>
        public Boolean IsNewPWMConfigurationAvailable
        {
            get { return _isNewPWMConfigurationAvailable; }
            set
            {
                _isNewPWMConfigurationAvailable = value;
                OnPropertyChanged("IsNewPWMConfigurationAvailable");
            }
        }

        /// <summary>
        /// Get the Pulsed Mode (drop-down) from the raw value got in the Modbus item
        /// </summary>
        /// <param name="u8Value"></param>
        /// <returns></returns>
        public static String GetPWMModeFromValue(Byte u8Value)
        {
            // Raw 0 maps to single input and 1 to dual input. Any other byte throws, so callers
            // reading device values must be ready for the exception.
            switch (u8Value)
            {
                case 0: return sCPWMSingleInput;
                case 1: return sCPWMDualInput;
                default: throw new Exception("SourcesSettingsViewModel.getPwmModeFromValue: error in value->" + u8Value.ToString());
            }
        }
        /// <summary>
        /// Get the raw value from the Pulsed Mode GUI pop-up drop-down
        /// </summary>
        /// <param name="sInput"></param>
        /// <returns></returns>
        public static String GetValueFromPwmMode(String sInput)
        {
            switch (sInput)
            {
                // The inverse of GetPWMModeFromValue, returning the raw value as hex text. Any
                // string other than the two constants falls to the throwing default.
                case sCPWMSingleInput: return "0x0";
                case sCPWMDualInput: return "0x1";
                default: throw new Exception("SourcesSettingsViewModel.getValueFromPwmMode: error in value->" + sInput.ToString());
            }
        }

        /// <summary>
        /// Method to get the value for motor automatic enable from a specific value
        /// </summary>
        /// <param name="sValue">Value containing the automatic motor enable value</param>
        /// <returns>True if motor automatic is enabled. False otherwise</returns>
        public static Boolean GetMotorEnableAutomaticFromValue(String sValue)
        {
            Boolean bResult = false;

            // Any nonzero value counts as enabled, so the result is false only when the parsed
            // byte is zero.
            if (DataConverter.getNumericValueU8(sValue) != 0)
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// Method to get the String value of the motor automatic enable given by the user
        /// </summary>
        /// <param name="bValue">Boolean value containing the motor automatic enable value given by the user</param>
        /// <returns>String containing the value</returns>
        public static String GetMotorEnableAutomaticFromUser(Boolean bValue)
        {
            // The result is always one of two strings, "0x0" or "0x1", in the same hex text form
            // that GetValueFromPwmMode produces.
            String sResult = "0x0";

            if (bValue)
            {
                sResult = "0x1";
            }
            return sResult;
        }

        /// <summary>
        /// The handler ignores the property name, so it runs for every change on this object,
        /// including the value lists and the availability flags.
        /// </summary>
        private void SettingsProfiler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //Update categories not sync
            CategoryHelper.UpdateNodeNotSyncImageVisibilityFromCategory(Category.CommandSource, _ownerMotionController);
        }

        private void CreateAvailableValues()
        {
            _commandSourceValues = new ObservableCollection<CommandSources>();
            List<MCLIB_NET.ECommandSourcesManaged> supportedCommandSources;
            try
            {
                // Takes the first channel of the connected device, finds the node with the owner's
                // node ID, and reads its supported sources. An exception anywhere along this
                // chain, such as missing online info, leaves the list null.
                supportedCommandSources = _ownerMotionController.OnlineInfo.Device.Instance.ChannelsGet()[0].GetNodeByID(_ownerMotionController.OnlineInfo.NodeID).DriveCapabilities.SupportedCommandSources;
            }
            catch
            {
                supportedCommandSources = null;
            }
            // Include all supported values in case the communication fails
            if (supportedCommandSources == null)
            {
                // The fallback offers every enum value, so a controller whose capabilities cannot
                // be read still lists every source that the switch below maps.
                supportedCommandSources = new List<MCLIB_NET.ECommandSourcesManaged>();
                foreach (MCLIB_NET.ECommandSourcesManaged item in Enum.GetValues(typeof(MCLIB_NET.ECommandSourcesManaged)))
                {
                    supportedCommandSources.Add(item);
                }
            }
            // Iterating the enum rather than the device list makes CommandSourceValues follow
            // Enum.GetValues order. A source listed twice by the device is still added once, and
            // enum values without a case below add nothing.
            foreach (MCLIB_NET.ECommandSourcesManaged value in Enum.GetValues(typeof(MCLIB_NET.ECommandSourcesManaged)))
            {
                if (supportedCommandSources.Contains(value))
                {
                    switch (value)
                    {
                        case MCLIB_NET.ECommandSourcesManaged.Analog:
                            _commandSourceValues.Add(CommandSources.AnalogInput);
                            break;
                        case MCLIB_NET.ECommandSourcesManaged.InternalSignalGenerator:
                            _commandSourceValues.Add(CommandSources.InternalGenerator);
                            break;
                        case MCLIB_NET.ECommandSourcesManaged.PWM:
                            _commandSourceValues.Add(CommandSources.PWM);
                            break;
                        case MCLIB_NET.ECommandSourcesManaged.Serial:
                            // Serial and SPI both map to Network. Only the SPI branch checks for
                            // an existing Network entry before adding.
                            _commandSourceValues.Add(CommandSources.Network);
                            break;
                        case MCLIB_NET.ECommandSourcesManaged.SPI:
                            // SPI commands come over a communication link as well: the Network source
                            if (!_commandSourceValues.Contains(CommandSources.Network))
                                _commandSourceValues.Add(CommandSources.Network);
                            break;
                        case MCLIB_NET.ECommandSourcesManaged.Input_Encoder:
                            _commandSourceValues.Add(CommandSources.ElectronicGearing);
                            break;
                    }
                }
            }

            // Both pulsed modes are always added in this order, so the constructor's ElementAt(0)
            // selects single input.
            _pwmModeValues = new ObservableCollection<string>();
            _pwmModeValues.Add(sCPWMSingleInput);
            _pwmModeValues.Add(sCPWMDualInput);

            _iSignalFunctionTypeValues = new ObservableCollection<InternalGeneratorFunctionType>();
            // Square is added first and unconditionally, so the list is never empty and
            // ElementAt(0) in the constructor selects Square.
            _iSignalFunctionTypeValues.Add(InternalGeneratorFunctionType.Square);
            //Only if FW version is 0x19 with build date 0x0115 or greater, sinusoidal signal is in use
            try
            {
                // Version and date are read as 32-bit values from two subindices of the same
                // object. A failure in these reads, in the fallback date read, or in
                // IsValidVersion goes to the empty catch, leaving Square as the only choice.
                UInt32 u32FirmwareVersion = DataConverter.getNumericValueU32(_ownerMotionController.getObjectByIndex("0x1018", "0x02").Value);
                UInt32 u32FirmwareDate = DataConverter.getNumericValueU32(_ownerMotionController.getObjectByIndex("0x1018", "0x03").Value);

                //if download with System is in use, then read build time by the other way
                if (u32FirmwareDate == 0x00 || u32FirmwareDate == 0x01)
                {
                    u32FirmwareDate = DataConverter.getNumericValueU16(_ownerMotionController.getObjectByIndex("0x2FF2", "0x00").Value);
                }

                if (MCLIB_NET.MCLIB_NET.Instance.IsValidVersion(u32FirmwareVersion, 0x19, u32FirmwareDate, 0x0115, false, 0, false, 0, false, 0))
                {
                    _iSignalFunctionTypeValues.Add(InternalGeneratorFunctionType.Sinusoidal);
                }
            }
            catch
            {
                //If the firmware objects could not be read, sinusoidal functionality is not available
            }

            //Check if new settings are supported
            _isNewAnalogInputConfigurationAvailable = _ownerMotionController.getObjectByIndex("0x2434", "0x04") != null;
            // Each flag is true when getObjectByIndex returns a non-null object for that index and
            // subindex. These two lookups are not inside a try block, so an exception from them
            // would leave the constructor.
            _isNewPWMConfigurationAvailable = _ownerMotionController.getObjectByIndex("0x2435", "0x04") != null;
        }
    }
}
