/*
 * Turns a drive error code into display text taken from ResourceTexts. Every entry point first
 * keeps only the low 16 bits of the 32-bit value, then matches the result against the named ushort
 * codes declared below. GetFormattedErrorMessage gives a short message for each declared code.
 * GetDescErrorMessage gives a longer description for only some of them. GetFormattedErrorTooltip
 * reuses the short message, except for one code that has its own tooltip text. A code with no
 * matching case yields an empty string, and since every member is static and stateless, calls can
 * come in any order.
 */
namespace MCManager.Models
{
    using MCLocalization.Resources;

    /// <summary>
    /// Holds no instance state. The constants are private, so other code reaches these codes only
    /// through the three static methods.
    /// </summary>
    public class DriveErrorManager
    {
        #region Constants

        /// <summary>
        /// Keeps bits 0 to 15 only; as a uint it ANDs directly with the uint argument. Example:
        /// 0x00052291 &amp; 0xFFFF = 0x2291, which then matches EMCYERRC_CURRENT_PHASE_A_OVER,
        /// while 0x00010000 masks down to 0x0000.
        /// </summary>
        private const uint ERROR_CODE_MASK = 0xFFFF;
        /// <summary>
        /// Zero is itself a listed code with its own short message, so a masked value of 0 is not a
        /// "no match". GetDescErrorMessage has no case for it and returns an empty string.
        /// </summary>
        private const ushort EMCYERRC_NO_ERROR                          = 0x0000;
        /// <summary>
        /// Each code is a ushort that widens implicitly to uint for the case labels, and being
        /// 16-bit every one of them is reachable after masking.
        /// </summary>
        private const ushort EMCYERRC_CURRENT_HW_OVER                   = 0x2280;
        /// <summary>
        /// A general code and its per-phase variants differ only in the last hex digit, e.g. 0x2290
        /// against 0x2291 to 0x2293. Each is matched exactly, so a phase code never falls back to
        /// the general text.
        /// </summary>
        private const ushort EMCYERRC_CURRENT_PHASES_OVER               = 0x2290;
        private const ushort EMCYERRC_CURRENT_PHASE_A_OVER              = 0x2291;
        private const ushort EMCYERRC_CURRENT_PHASE_B_OVER              = 0x2292;
        private const ushort EMCYERRC_CURRENT_PHASE_C_OVER              = 0x2293;
        private const ushort EMCYERRC_CURRENT_PHASES_REFERENCE          = 0x22A0;
        private const ushort EMCYERRC_CURRENT_PHASE_A_REFERENCE         = 0x22A1;
        private const ushort EMCYERRC_CURRENT_PHASE_B_REFERENCE         = 0x22A2;
        private const ushort EMCYERRC_CURRENT_PHASE_C_REFERENCE         = 0x22A3;
        private const ushort EMCYERRC_CURRENT_OUT_OF_RANGE              = 0x2380;
        private const ushort EMCYERRC_CURRENT_A_OUT_OF_RANGE            = 0x2381;
        private const ushort EMCYERRC_CURRENT_B_OUT_OF_RANGE            = 0x2382;
        private const ushort EMCYERRC_CURRENT_C_OUT_OF_RANGE            = 0x2383;
        private const ushort EMCYERRC_LOAD_LEVEL_FAULT_I2T              = 0x2350;
        /// <summary>
        /// OVER1 and UNDER1 are separate codes from OVER and UNDER (0x3211 against 0x3210), each
        /// with its own message and its own description resource.
        /// </summary>
        private const ushort EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER             = 0x3210;
        private const ushort EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER1            = 0x3211;
        private const ushort EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER            = 0x3220;
        private const ushort EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER1           = 0x3221;
        private const ushort EMCYERRC_DRIVE_TEMPERATURE                 = 0x4300;
        private const ushort EMCYERRC_DRIVE_EXCESS_TEMPERATURE          = 0x4310;
        private const ushort EMCYERRC_DRIVE_LOW_TEMPERATURE             = 0x4320;
        private const ushort EMCYERRC_DEVICE_HARDWARE_VGA               = 0x5210;
        private const ushort EMCYERRC_DEVICE_HARDWARE_NVM               = 0x5530;
        private const ushort EMCYERRC_POWER_SECTION                     = 0x5400;
        private const ushort EMCYERRC_INPUT_STAGES                      = 0x5430;
        /// <summary>
        /// The four EEPROM codes are consecutive, 0x6185 to 0x6188, but each maps to its own
        /// message, and none of them has a description.
        /// </summary>
        private const ushort EMCYERRC_EEPROM                            = 0x6185;
        private const ushort EMCYERRC_EEPROM_COMMUNICATION              = 0x6186;
        private const ushort EMCYERRC_EEPROM_MANUFACTURER               = 0x6187;
        private const ushort EMCYERRC_EEPROM_DEVICE                     = 0x6188;
        private const ushort EMCYERRC_MOTOR_BLOCKED                     = 0x7121;
        private const ushort EMCYERRC_MOTOR_NOT_DETECTED                = 0x7124;
        private const ushort EMCYERRC_RESOLVER1                         = 0x7303;
        private const ushort EMCYERRC_DIFFENTIAL_ENCODER                = 0x7306;
        private const ushort EMCYERRC_SSI_ABS_ENCODER                   = 0x7380;
        /// <summary>
        /// Of the codes from here through EMCYERRC_UART_DECODING_ERROR, only the
        /// lifeguard/heartbeat and recovered-from-bus-off codes have a case in GetDescErrorMessage.
        /// </summary>
        private const ushort EMCYERRC_CAN_OVERRUN                       = 0x8110;
        private const ushort EMCYERRC_CAN_IN_ERROR_PASSIVE_MODE         = 0x8120;
        private const ushort EMCYERRC_LIFEGUARD_ERROR_OR_HEARTBEAT_ERROR         = 0x8130;
        private const ushort EMCYERRC_RECOVERED_FROM_BUSOFF             = 0x8140;
        private const ushort EMCYERRC_BUSOFF_OCCURED                    = 0x8141;
        private const ushort EMCYERRC_PDO_NOT_PROCESSED_DUE_TO_LENGTH_ERROR = 0x8210;
        private const ushort EMCYERRC_UART_DECODING_ERROR               = 0x8280;
        private const ushort EMCYERRC_HOMING_ERROR                      = 0x8613;
        /// <summary>
        /// From here on every code sits in the 0xFFxx range, and none of them has a case in
        /// GetDescErrorMessage, so their descriptions come back empty.
        /// </summary>
        private const ushort EMCYERRC_HALL_COMBINATION                  = 0xFF02;
        private const ushort EMCYERRC_HALL_SEQUENCE                     = 0xFF03;
        private const ushort EMCYERRC_PHASING                           = 0xFF04;
        private const ushort EMCYERRC_INTERPOLATED_BUFFER_FULL          = 0xFF05;
        private const ushort EMCYERRC_ANALOG_HALL                       = 0xFF06;
        private const ushort EMCYERRC_DIVIDE_BY_ZERO                    = 0xFF10;
        private const ushort EMCYERRC_UART_OVERFLOW                     = 0xFF20;
        private const ushort EMCYERRC_NON_EXISTING_MACRO_OR_CMD_ADDRESS = 0xFF30;
        private const ushort EMCYERRC_MACRO_STACK_FULL                  = 0xFF31;
        private const ushort EMCYERRC_INT_VECTOR_NOT_DEFINED            = 0xFF33;
        private const ushort EMCYERRC_LEARNED_POSITION_RANGE            = 0xFF34;
        private const ushort EMCYERRC_ECAT_SYNC_ERROR                   = 0xFF40;
        private const ushort EMCYERRC_ECAT_BOARD_DISCONNECTED           = 0xFF41;
        private const ushort EMCYERRC_ECAT_CABLE_DISCONNECTED           = 0xFF42;
        private const ushort EMCYERRC_COMM_OBJ_ACCESS                   = 0xFF50;
        private const ushort EMCYERRC_CURRENT_STO_ERROR                 = 0xFF60;
        private const ushort EMCYERRC_PANASONIC_CRC                     = 0xFF61;
        private const ushort EMCYERRC_PANASONIC_ENCODER_ERROR           = 0xFF62;
        private const ushort EMCYERRC_PANASONIC_ENCODER_DISCONNECTED    = 0xFF63;

        #endregion Constants

        #region Public Methods

        /// <summary>
        /// Masks the code, picks the dedicated tooltip resource for EMCYERRC_INPUT_STAGES and
        /// otherwise delegates to GetFormattedErrorMessage, whose second masking is a no-op on an
        /// already masked value. Example: 0x00015430 masks to 0x5430 and gets the tooltip text;
        /// 0x00015400 masks to 0x5400 and gets the power-section message.
        /// </summary>
        public static string GetFormattedErrorTooltip(uint u32ErrorCode)
        {
            // Appending to an empty string means a null resource value comes back as an empty
            // string rather than null.
            var Res = "";
            u32ErrorCode = u32ErrorCode & ERROR_CODE_MASK;     // We only care about the bottom word

            // Only this code is special-cased. Any other code that needs its own tooltip needs its
            // own test before the fallback, because GetFormattedErrorMessage returns only short
            // messages.
            if (u32ErrorCode == EMCYERRC_INPUT_STAGES)         // We need a description message for this error
                Res += ResourceTexts.EMCYERRC_INPUT_STAGES_TOOLTIP;
            else
                Res += GetFormattedErrorMessage(u32ErrorCode);

            return Res;

        }
        /// <summary>
        /// Looks the masked code up in a switch with one case per declared constant and returns the
        /// matching ResourceTexts message. A value that is not declared, e.g. 0x1234, leaves errMsg
        /// at its initial empty string.
        /// </summary>
        public static string GetFormattedErrorMessage(uint u32ErrorCode)
        {
            var errMsg = "";
            u32ErrorCode = u32ErrorCode & ERROR_CODE_MASK; // We only care about the bottom word
            // Case labels must be distinct values. A new constant whose value equals an existing
            // one cannot get its own case here, because the switch would no longer compile.
            switch(u32ErrorCode)
            {
                // Reached for any input whose low word is zero, such as 0 or 0xABCD0000, so
                // callers get the no-error text, not the empty default.
                case EMCYERRC_NO_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_NO_ERROR;
                    break;
                case EMCYERRC_CURRENT_HW_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_HW_OVER ;
                    break;
                case EMCYERRC_CURRENT_PHASES_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASES_OVER;
                    break;
                case EMCYERRC_CURRENT_PHASE_A_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_A_OVER;
                    break;
                case EMCYERRC_CURRENT_PHASE_B_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_B_OVER;
                    break;
                case EMCYERRC_CURRENT_PHASE_C_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_C_OVER;
                    break;
                case EMCYERRC_CURRENT_PHASES_REFERENCE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASES_REFERENCE;
                    break;
                case EMCYERRC_CURRENT_PHASE_A_REFERENCE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_A_REFERENCE;
                    break;
                case EMCYERRC_CURRENT_PHASE_B_REFERENCE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_B_REFERENCE;
                    break;
                case EMCYERRC_CURRENT_PHASE_C_REFERENCE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_C_REFERENCE;
                    break;
                case EMCYERRC_CURRENT_OUT_OF_RANGE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_OUT_OF_RANGE;
                    break;
                case EMCYERRC_CURRENT_A_OUT_OF_RANGE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_A_OUT_OF_RANGE;
                    break;
                case EMCYERRC_CURRENT_B_OUT_OF_RANGE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_B_OUT_OF_RANGE;
                    break;
                case EMCYERRC_CURRENT_C_OUT_OF_RANGE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_C_OUT_OF_RANGE;
                    break;
                case EMCYERRC_LOAD_LEVEL_FAULT_I2T:
                    errMsg = ResourceTexts.EMCYERRC_LOAD_LEVEL_FAULT_I2T;
                    break;
                case EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER:
                    errMsg = ResourceTexts.EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER;
                    break;
                case EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER1:
                    errMsg = ResourceTexts.EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER1;
                    break;
                case EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER:
                    errMsg = ResourceTexts.EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER;
                    break;
                case EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER1:
                    errMsg = ResourceTexts.EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER1;
                    break;
                case EMCYERRC_DRIVE_TEMPERATURE:
                    errMsg = ResourceTexts.EMCYERRC_DRIVE_TEMPERATURE;
                    break;
                case EMCYERRC_DRIVE_EXCESS_TEMPERATURE:
                    errMsg = ResourceTexts.EMCYERRC_DRIVE_EXCESS_TEMPERATURE;
                    break;
                case EMCYERRC_DRIVE_LOW_TEMPERATURE:
                    errMsg = ResourceTexts.EMCYERRC_DRIVE_LOW_TEMPERATURE;
                    break;
                case EMCYERRC_DEVICE_HARDWARE_VGA:
                    errMsg = ResourceTexts.EMCYERRC_DEVICE_HARDWARE_VGA;
                    break;
                case EMCYERRC_DEVICE_HARDWARE_NVM:
                    errMsg = ResourceTexts.EMCYERRC_DEVICE_HARDWARE_NVM;
                    break;
                case EMCYERRC_POWER_SECTION:
                    errMsg = ResourceTexts.EMCYERRC_POWER_SECTION;
                    break;
                // Callers of this method still get the short message for this code. Only
                // GetFormattedErrorTooltip swaps in the separate tooltip text.
                case EMCYERRC_INPUT_STAGES:
                    errMsg = ResourceTexts.EMCYERRC_INPUT_STAGES;
                    break;
                case EMCYERRC_EEPROM:
                    errMsg = ResourceTexts.EMCYERRC_EEPROM;
                    break;
                case EMCYERRC_EEPROM_COMMUNICATION:
                    errMsg = ResourceTexts.EMCYERRC_EEPROM_COMMUNICATION;
                    break;
                case EMCYERRC_EEPROM_MANUFACTURER:
                    errMsg = ResourceTexts.EMCYERRC_EEPROM_MANUFACTURER;
                    break;
                case EMCYERRC_EEPROM_DEVICE:
                    errMsg = ResourceTexts.EMCYERRC_EEPROM_DEVICE;
                    break;
                case EMCYERRC_MOTOR_BLOCKED:
                    errMsg = ResourceTexts.EMCYERRC_MOTOR_BLOCKED;
                    break;
                case EMCYERRC_MOTOR_NOT_DETECTED:
                    errMsg = ResourceTexts.EMCYERRC_MOTOR_NOT_DETECTED;
                    break;
                case EMCYERRC_RESOLVER1:
                    errMsg = ResourceTexts.EMCYERRC_RESOLVER1;
                    break;
                case EMCYERRC_DIFFENTIAL_ENCODER:
                    errMsg = ResourceTexts.EMCYERRC_DIFFENTIAL_ENCODER;
                    break;
                case EMCYERRC_SSI_ABS_ENCODER:
                    errMsg = ResourceTexts.EMCYERRC_SSI_ABS_ENCODER;
                    break;
                case EMCYERRC_CAN_OVERRUN:
                    errMsg = ResourceTexts.EMCYERRC_CAN_OVERRUN;
                    break;
                case EMCYERRC_CAN_IN_ERROR_PASSIVE_MODE:
                    errMsg = ResourceTexts.EMCYERRC_CAN_IN_ERROR_PASSIVE_MODE;
                    break;
                case EMCYERRC_LIFEGUARD_ERROR_OR_HEARTBEAT_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_LIFEGUARD_ERROR_OR_HEARTBEAT_ERROR;
                    break;
                case EMCYERRC_RECOVERED_FROM_BUSOFF:
                    errMsg = ResourceTexts.EMCYERRC_RECOVERED_FROM_BUSOFF;
                    break;
                case EMCYERRC_BUSOFF_OCCURED:
                    errMsg = ResourceTexts.EMCYERRC_BUSOFF_OCCURED;
                    break;
                case EMCYERRC_PDO_NOT_PROCESSED_DUE_TO_LENGTH_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_PDO_NOT_PROCESSED_DUE_TO_LENGTH_ERROR;
                    break;
                case EMCYERRC_UART_DECODING_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_UART_DECODING_ERROR;
                    break;
                case EMCYERRC_HOMING_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_HOMING_ERROR;
                    break;
                case EMCYERRC_HALL_COMBINATION:
                    errMsg = ResourceTexts.EMCYERRC_HALL_COMBINATION;
                    break;
                case EMCYERRC_HALL_SEQUENCE:
                    errMsg = ResourceTexts.EMCYERRC_HALL_SEQUENCE;
                    break;
                case EMCYERRC_PHASING:
                    errMsg = ResourceTexts.EMCYERRC_PHASING;
                    break;
                case EMCYERRC_INTERPOLATED_BUFFER_FULL:
                    errMsg = ResourceTexts.EMCYERRC_INTERPOLATED_BUFFER_FULL;
                    break;
                case EMCYERRC_ANALOG_HALL:
                    errMsg = ResourceTexts.EMCYERRC_ANALOG_HALL;
                    break;
                case EMCYERRC_DIVIDE_BY_ZERO:
                    errMsg = ResourceTexts.EMCYERRC_DIVIDE_BY_ZERO;
                    break;
                case EMCYERRC_UART_OVERFLOW:
                    errMsg = ResourceTexts.EMCYERRC_UART_OVERFLOW;
                    break;
                case EMCYERRC_NON_EXISTING_MACRO_OR_CMD_ADDRESS:
                    errMsg = ResourceTexts.EMCYERRC_NON_EXISTING_MACRO_OR_CMD_ADDRESS;
                    break;
                case EMCYERRC_MACRO_STACK_FULL:
                    errMsg = ResourceTexts.EMCYERRC_MACRO_STACK_FULL;
                    break;
                case EMCYERRC_INT_VECTOR_NOT_DEFINED:
                    errMsg = ResourceTexts.EMCYERRC_INT_VECTOR_NOT_DEFINED;
                    break;
                case EMCYERRC_LEARNED_POSITION_RANGE:
                    errMsg = ResourceTexts.EMCYERRC_LEARNED_POSITION_RANGE;
                    break;
                case EMCYERRC_ECAT_SYNC_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_ECAT_SYNC_ERROR;
                    break;
                case EMCYERRC_ECAT_BOARD_DISCONNECTED:
                    errMsg = ResourceTexts.EMCYERRC_ECAT_BOARD_DISCONNECTED;
                    break;
                case EMCYERRC_ECAT_CABLE_DISCONNECTED:
                    errMsg = ResourceTexts.EMCYERRC_ECAT_CABLE_DISCONNECTED;
                    break;
                case EMCYERRC_COMM_OBJ_ACCESS:
                    errMsg = ResourceTexts.EMCYERRC_COMM_OBJ_ACCESS;
                    break;
                case EMCYERRC_CURRENT_STO_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_STO_ERROR;
                    break;
                case EMCYERRC_PANASONIC_CRC:
                    errMsg = ResourceTexts.EMCYERRC_PANASONIC_CRC;
                    break;
                case EMCYERRC_PANASONIC_ENCODER_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_PANASONIC_ENCODER_ERROR;
                    break;
                case EMCYERRC_PANASONIC_ENCODER_DISCONNECTED:
                    errMsg = ResourceTexts.EMCYERRC_PANASONIC_ENCODER_DISCONNECTED;
                    break;
            }
            // Each case ends in break, so at most one assignment happens. The result is either one
            // resource string or the initial empty string.
            return errMsg;
        }

        /// <summary>
        /// Returns a longer description, read from the _DESC resources, for 24 of the declared
        /// codes. Every other code, including EMCYERRC_NO_ERROR and each 0xFFxx code, yields an
        /// empty string, which is how a caller can tell that no description exists.
        /// </summary>
        public static string GetDescErrorMessage(uint u32ErrorCode)
        {
            string errMsg = "";
            u32ErrorCode = u32ErrorCode & ERROR_CODE_MASK; // We only care about the bottom word
            // Case order does not matter, as seen in the voltage cases listed UNDER1, OVER1, OVER,
            // UNDER, because each case is an exact constant match.
            switch (u32ErrorCode)
            {
                // The current codes are all covered except the four out-of-range codes, which fall
                // through to the empty default.
                case EMCYERRC_CURRENT_HW_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_HW_OVER_DESC;
                    break;
                case EMCYERRC_CURRENT_PHASES_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASES_OVER_DESC;
                    break;
                case EMCYERRC_CURRENT_PHASE_A_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_A_OVER_DESC;
                    break;
                case EMCYERRC_CURRENT_PHASE_B_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_B_OVER_DESC;
                    break;
                case EMCYERRC_CURRENT_PHASE_C_OVER:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_C_OVER_DESC;
                    break;
                case EMCYERRC_CURRENT_PHASES_REFERENCE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASES_REFERENCE_DESC;
                    break;
                case EMCYERRC_CURRENT_PHASE_A_REFERENCE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_A_REFERENCE_DESC;
                    break;
                case EMCYERRC_CURRENT_PHASE_B_REFERENCE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_B_REFERENCE_DESC;
                    break;
                case EMCYERRC_CURRENT_PHASE_C_REFERENCE:
                    errMsg = ResourceTexts.EMCYERRC_CURRENT_PHASE_C_REFERENCE_DESC;
                    break;
                case EMCYERRC_LOAD_LEVEL_FAULT_I2T:
                    errMsg = ResourceTexts.EMCYERRC_LOAD_LEVEL_FAULT_I2T_DESC;
                    break;
                case EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER1:
                    errMsg = ResourceTexts.EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER1_DESC;
                    break;
                case EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER1:
                    errMsg = ResourceTexts.EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER1_DESC;
                    break;
                case EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER:
                    errMsg = ResourceTexts.EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_OVER_DESC;
                    break;
                case EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER:
                    errMsg = ResourceTexts.EMCYERRC_VOLTAGE_INSIDE_THE_DEVICE_UNDER_DESC;
                    break;
                case EMCYERRC_DRIVE_TEMPERATURE:
                    errMsg = ResourceTexts.EMCYERRC_DRIVE_TEMPERATURE_DESC;
                    break;
                case EMCYERRC_DRIVE_EXCESS_TEMPERATURE:
                    errMsg = ResourceTexts.EMCYERRC_DRIVE_EXCESS_TEMPERATURE_DESC;
                    break;
                case EMCYERRC_DRIVE_LOW_TEMPERATURE:
                    errMsg = ResourceTexts.EMCYERRC_DRIVE_LOW_TEMPERATURE_DESC;
                    break;
                case EMCYERRC_POWER_SECTION:
                    errMsg = ResourceTexts.EMCYERRC_POWER_SECTION_DESC;
                    break;
                case EMCYERRC_INPUT_STAGES:
                    errMsg = ResourceTexts.EMCYERRC_INPUT_STAGES_DESC;
                    break;
                // Among the hardware codes only NVM has a description, so
                // EMCYERRC_DEVICE_HARDWARE_VGA returns empty.
                case EMCYERRC_DEVICE_HARDWARE_NVM:
                    errMsg = ResourceTexts.EMCYERRC_DEVICE_HARDWARE_NVM_DESC;
                    break;
                // Of the feedback and motor codes only RESOLVER1 and DIFFENTIAL_ENCODER have
                // descriptions. The SSI encoder, motor blocked and motor not detected codes return
                // empty.
                case EMCYERRC_RESOLVER1:
                    errMsg = ResourceTexts.EMCYERRC_RESOLVER1_DESC;
                    break;
                case EMCYERRC_DIFFENTIAL_ENCODER:
                    errMsg = ResourceTexts.EMCYERRC_DIFFENTIAL_ENCODER_DESC;
                    break;
                case EMCYERRC_LIFEGUARD_ERROR_OR_HEARTBEAT_ERROR:
                    errMsg = ResourceTexts.EMCYERRC_LIFEGUARD_ERROR_OR_HEARTBEAT_ERROR_DESC;
                    break;
                case EMCYERRC_RECOVERED_FROM_BUSOFF:
                    errMsg = ResourceTexts.EMCYERRC_RECOVERED_FROM_BUSOFF_DESC;
                    break;
            }
            return errMsg;
        }

        #endregion Public Methods
    }
}
