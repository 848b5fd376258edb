using MCLocalization.Resources;
using System;

namespace MCManager.Models
{
    /// <summary>
    /// Turns a numeric code from the CAN library, the motor controller layer or the test routines
    /// into a message taken from ResourceTexts. The constants are private and only
    /// GetFormattedErrorMessage reads them. Adding a code therefore takes three things: a constant
    /// here, a branch in that method, and a ResourceTexts entry with the same name.
    /// </summary>
    public class ErrorManager
    {
        #region Errors Constants
        /// <summary>
        /// Codes in this block share the upper word 0xC010. The motor controller codes below use
        /// 0xC020, and the library and test codes use 0xC030. Every value must stay unique across
        /// all groups. The lookup takes the first constant that equals the input, so a repeated
        /// value would hide the message of the later one.
        /// </summary>
        private const uint CISDK_ERR_INVALIDCALLPARAMS = 0xC0100001;    //Error in call parameters (wrong FINT/HANDLE/Etc.).
        private const uint CISDK_ERR_NOTENOUGHMEMORY = 0xC0100002;      //The lib was not able to allocate memory for its internal structures.
        private const uint CISDK_ERR_INTERNAL = 0xC010000F;             //Internal error on the lib.
        private const uint CISDK_ERR_LIB_INIT = 0xC0100010;             //Initialization error on the lib.
        private const uint CISDK_ERR_LIB_CLOSE = 0xC0100020;            //If the lib has failed to close or cleanup.
        private const uint CISDK_ERR_LIB_NOTINIT = 0xC0100030;          //Operation required the lib to be in an initialized state, first call CiSDK_Init.
        private const uint CISDK_ERR_DEV_NOTFOUND = 0xC0100100;         //The identifier given to cisdk_DevOpenByName was not a valid device type identifer or the constant ciCAN_DEV_CAN0 based on the system.
        private const uint CISDK_ERR_DEV_ENUM = 0xC0100200;             //The cisdk_devEnum function was not able to complete the enumeration of the devices connected.
        private const uint CISDK_ERR_DEV_GETPARAMS = 0xC0100300;        //Error in the function cisdk_DevGetparam.
        private const uint CISDK_ERR_DEV_NOTEXIST = 0xC0100400;         //The device identifier given to cisdk_DevOpen is not correct.
        private const uint CISDK_ERR_DEV_OPEN = 0xC0100500;             //If the HW device was not open because it doesn't exist or is already in use.
        private const uint CISDK_ERR_DEV_CLOSE = 0xC0100600;            //If the device was not closed correctly when we tried to close it in the SDK library.
        private const uint CISDK_ERR_DEV_INTERNAL = 0xC0100F00;         //Internal error on the lib function dealing with devices.
        private const uint CISDK_ERR_CHA_OPEN = 0xC0101000;             //Error opening the CAN Channel.
        private const uint CISDK_ERR_CHA_CONFIG = 0xC0102000;           //Errors detected in the configuration file or devices not configured correctly.
        private const uint CISDK_ERR_CHA_NOTFOUND = 0xC0103000;         //Channel number not found.
        private const uint CISDK_ERR_CHA_GETPARAM = 0xC0104000;         //Error detected in the cisdk_ChaGetParam function.
        private const uint CISDK_ERR_CHA_SETPARAM = 0xC0105000;         //Error detected in the cisdk_ChaSetParam function.
        private const uint CISDK_ERR_CHA_UNSUPPBAUDRATE = 0xC0106000;   //Baud rate requested not supported by the hardware.
        private const uint CISDK_ERR_CHA_INVPARAM = 0xC0107000;         //Some parameter given to the channel was not correct.
        private const uint CISDK_ERR_CHA_CLOSE = 0xC0108000;            //The channel was not closed correctly.
        private const uint CISDK_ERR_CHA_START = 0xC0109000;            //The open CAN-Channel failed to start.
        private const uint CISDK_ERR_CHA_STOP = 0xC010A000;             //The first stop of the CAN-Channel failed.
        private const uint CISDK_ERR_CHA_READ = 0xC010B000;             //Error in the function cisdk_ChaRead.
        private const uint CISDK_ERR_CHA_UNEXPECTEDMSG = 0xC010C000;    //While in slave mode and with the option to return error messages. We received a message that was not expected in slave mode.
        private const uint CISDK_ERR_CHA_NOTSTARTED = 0xC010D000;       //An operation was attempted while the channel was closed.
        private const uint CISDK_ERR_CHA_RCVTIMEOUT = 0xC010E000;       //The cisdk_ChaReadMessage failed because no message was received during the timeout period. No errors were detected in the CAN_Driver.
        private const uint CISDK_ERR_CHA_OVERRUN = 0xC010F000;          //A message could not be placed on the receive queue because it was full. Some messages were lost.
        private const uint CISDK_ERR_CHA_ERRLIM = 0xC0110000;           //This error is thrown when the CAN error limit reaches 96, this means that the bus number of error s is close to the limit that will trigger the BUSOFF error. ALARM, ALARM!!!!
        private const uint CISDK_ERR_CHA_BUSOFF = 0xC0120000;           //Seriously, your CAN Bus is DEAD! This error is trown when the CAN error limit reaches 128. From here the only sure way to reset the the bus is to stop it and start it again.
        private const uint CISDK_ERR_CHA_TXQUEUEFULL = 0xC0130000;      //A message could not be written the queue is full.
        private const uint CISDK_ERR_CHA_WRITE = 0xC0140000;            //The write function failed.
        private const uint CISDK_ERR_CHA_SENDTIMEOUT = 0xC0150000;      //cisdk_ChaWriteMessage failed to write a message before the timeout . There is no write queue error on the CAN_Driver.
        private const uint CISDK_ERR_CHA_INCOMPLETEMESSAGE = 0xC0160000;//An incomplete message has been received, meaning we have some of the information but not all of it.
        private const uint CISDK_ERR_CHA_INVALIDMSG = 0xC0180000;       //An invalide message has been received.
        private const uint CISDK_ERR_CHA_BUSHEAVY = 0xC0190000;         //The CAN-Bus is bussy.
        private const uint CISDK_ERR_CHA_BUSLIGHT = 0xC01A0000;         //The CAN-Bus is sending and recieving to many messages for the hardware to handle. Probably a flodded bus.
        private const uint CISDK_ERR_CHA_QOVERRUN = 0xC01B0000;         //A queue overrun has been detected.
        private const uint CISDK_ERR_CHA_INTERNAL = 0xC01F0000;         //Internal error in the function cisdk_ChaOpen.

        /// <summary>
        /// Most codes in this block begin with 0xC0, but four begin with 0x80. The lookup compares
        /// the whole value, so the top byte must match exactly. A code sent with the other top byte
        /// gets the hexadecimal fallback instead of its message.
        /// </summary>
        private const uint MCE_FUNCNOTFOUND = 0xC0200001;               //Error trying to open the MCLib dll.
        private const uint MCE_FREELIBRARY = 0xC0200002;                //Error trying to close the MCLib dll.
        private const uint MCE_INTERNAL = 0xC0200003;                   //Internal Error occured while using the MCLib
        private const uint MCE_INVALIDCALLPARAMS = 0xC0200004;          //Wrong parameter sent to the MCLib.
        private const uint MCE_DEVICENOTFOUND = 0xC0200005;             //Could not find or open a device.
        private const uint MCE_STILLOPENCHANNELS = 0xC0200006;          //Channel still open when tried to Destroy a Motor Controller.
        private const uint MCE_CHANNELNOTFOUND = 0xC0200007;            //Could not open any CAN Channels.
        /// <summary>
        /// This value starts with 0x80, not 0xC0 like its neighbours. As decimal text it arrives as
        /// 2149580810, not 3223322634.
        /// </summary>
        private const uint MCE_WAITANSWERTIMEOUT = 0x8020000A;          //No signal received by the Motor Controller while execute the command.
        private const uint MCE_MCCONNNOTFOUND = 0xC020000B;             //Try to use a connection with the MotorController before create it.
        private const uint MCE_MCCONNNOTACTIVE = 0xC020000C;            //Not posible to send a msg to MotorController because no active connection.
        private const uint MCE_MCINVALIDPARAM = 0xC020000D;             //Wrong parameter send to the MotorController.
        private const uint MCE_NOWRITEMSG = 0x8020000E;                 //The message was not send to the MotorController.
        private const uint MCE_CP_RUNNING = 0xC0200010;                 //The Control panel is running and make the function not possible to execute.
        private const uint MCE_CP_STATUS = 0xC0200020;                  //Unexpected state machine transition.
        private const uint MCE_CP_READBUFFERFULL = 0x80200030;          //Msg was not Recompose because the buffer was full, the connection will lose msgs.
        private const uint MCE_CP_PROCMSGFAILED = 0x80200040;           //Error during Msg process on the control panel, may be invalid data in the MC buffer.

        /// <summary>
        /// These codes have no inline text, so the ResourceTexts entry of the same name is the only
        /// description the user sees.
        /// </summary>
        private const uint MCLIB_GENERIC_ERROR = 0xC0300001;
        private const uint MCLIB_LIB_NOT_INITIALIZED = 0xC0300002;
        private const uint MCLIB_VALUE_LESS_THAN_MINIMUM = 0xC0300003;
        private const uint MCLIB_VALUE_HIGHER_THAN_MAXIMUM = 0xC0300004;

        /// <summary>
        /// The state machine and test codes go on numbering inside the same 0xC030 block as the
        /// library codes above. A new code here must not reuse any value already taken in that
        /// block.
        /// </summary>
        private const uint STATE_MACHINE_TRANSITION_NOT_IMPLEMENTED = 0xC0300005;
        private const uint STATE_MACHINE_UNABLE_TO_REACH_STATE = 0xC0300006;
        private const uint TEST_STOPPED_BY_USER = 0xC0300007;
        private const uint TEST_CANNOT_RUN = 0xC0300008;
        private const uint TEST_BACKUP_REGISTERS_ERROR = 0xC0300009;
        private const uint TEST_CANNOT_ENABLE_MOTOR = 0xC030000A;
        private const uint SINCOS_CALIBRATION_TEST_NOT_ENOUGH_MOVEMENT_ERROR = 0xC030000B;
        private const uint SINCOS_CALIBRATION_TEST_MOVEMENT_TOO_FAST_ERROR = 0xC030000C;
        private const uint ENCODER_POLARITY_TEST_NO_MOVEMENT_DETECTED = 0xC030000D;
        private const uint DIGITAL_HALLS_TEST_HALL_COMBINATION_ERROR = 0xC030000E;
        private const uint DIGITAL_HALLS_TEST_HALL_SEQUENCE_ERROR = 0xC030000F;
        private const uint TEST_ERROR_RUNNING = 0xC0300010;
        private const uint STATE_MACHINE_ERROR_WHILE_PHASING = 0xC0300011; //It needed to phase again the motor. Reset the motor and try again.
        private const uint MONITORING_CANNOT_RUN = 0xC0300013;
        private const uint MONITORING_ERROR_RUNNING = 0xC0300014;
        private const uint MONITORING_NO_ENTRIES = 0xC0300015;
        private const uint NODE_ID_BY_HW = 0xC0300016;
        private const uint RESOLVER_COMMUTATION_TEST_LOW_CURRENT = 0xC0300017;
        private const uint RESOLVER_COMMUTATION_TEST_REVISE_CONNECTIONS = 0xC0300018;
        private const uint POWER_SUPPLY_NOT_CONNECTED = 0xC0300019;

        /// <summary>
        /// The values are hexadecimal. 0xC0300019 arrives as the decimal text 3224371225 and this
        /// one as 3224371232, so the decimal inputs jump by 7 here even though the hex looks
        /// consecutive.
        /// </summary>
        private const uint TEST_MOTOR_TYPE_NOT_SUPPORTED = 0xC0300020;
        private const uint TEST_NO_MOVEMENT_DETECTED = 0xC0300021;
        private const uint TEST_TUNING_RESULT_UNEXPECTED_RESULT = 0xC0300022;
        private const uint TEST_TUNING_HIGH_OSCILLATION_DETECTED = 0xC0300023;// ATTENTION:osciallation was detected on the hardware
        private const uint TEST_EMERGENCY_ERROR_DETECTED = 0xC0300024;// Emergency error detected on the motor, pwm was disabled, test was aborted


        #endregion Errors Constants


        #region CANoe Errors

        #region Errors from COAPI.H

        //******************
        // CAN errors
        //******************
        private const uint COAPI_ERROR_CTXFULL = 0x00400001;   // transmit message queue is full 
        /// <summary>
        /// The COAPI codes lie between 0x00400001 and 0x00400027 with no top bits set. Unlike the
        /// other groups, they fit in a signed 32-bit value. They read the same whether the caller
        /// formats them signed or unsigned; this one arrives as 4194306.
        /// </summary>
        private const uint COAPI_ERROR_CRXFULL = 0x00400002;   // receive message queue is full 
        private const uint COAPI_ERROR_BUSLIGHT = 0x00400003;  // CAN error: bus light 
        private const uint COAPI_ERROR_BUSHEAVY = 0x00400004;  // CAN error: bus heavy 
        private const uint COAPI_ERROR_BUSOFF = 0x00400005;    // CAN error: bus off 
        private const uint COAPI_ERROR_BUFF_EMPTY = 0x00400006;  // queue is enpty (nothing to receive)
        private const uint COAPI_ERROR_RXOVERRUN = 0x00400007; // receiver is not reading in time, message was overwritten or not received 
        private const uint COAPI_ERROR_TXOVERRUN = 0x00400008; // transmitter is sending to much messages, the CAN controller is not part of arbitration
        private const uint COAPI_ERROR_REGTEST = 0x00400009;   // this CAN controller type is not supported  
        //******************
        // API function errors
        //******************
        private const uint COAPI_ERROR_IOFAILED = 0x00400010;  // transmission error 
        private const uint COAPI_ERROR_ILLPARAM = 0x00400011;  // illegal parameter (baud rate not tabled)
        private const uint COAPI_ERROR_DEVICE = 0x00400012;    // illegal parameter (Device number >= max. number of supported devices)
        private const uint COAPI_ERROR_IOABORT = 0x00400013;   // I/O-request was aborted 
        private const uint COAPI_ERROR_NO_DRIVER = 0x00400014; // CAN driver not installed/configured 
        private const uint COAPI_ERROR_RESOURCE = 0x00400015;  // cannot create resource (e.g. receive queue for polling message)
        private const uint COAPI_ERROR_ILLHANDLE = 0x00400016; // illegal parameter (Illegal handle)
        private const uint COAPI_ERROR_ILLDATA = 0x00400017;   // illegal message data 
        private const uint COAPI_ERROR_29BIT_NOT_SUPPORTED = 0x00400018;
        private const uint COAPI_ERROR_TIMEOUT = 0x00400019;     // function call timed out 
        /// <summary>
        /// Like the 0xC030 block, this steps from 0x00400019 to 0x00400020 in hex. In decimal text
        /// that is 4194329 followed by 4194336.
        /// </summary>
        private const uint COAPI_ERROR_FCT_NOT_SUPPORTED = 0x00400020;      // function not supported in this CAN driver
        private const uint COAPI_ERROR_INVALID_INI_FILE = 0x00400021;
        private const uint COAPI_ERROR_INVALID_DRIVER = 0x00400022;
        private const uint COAPI_ERROR_UNLOAD_DRIVER = 0x00400023;
        private const uint COAPI_ERROR_INITIALIZE = 0x00400024;
        private const uint COAPI_ERROR_NO_FREE_INSTANCE = 0x00400025;
        private const uint COAPI_ERROR_SEND_FAILED = 0x00400026;
        private const uint COAPI_ERROR_RECEIVE_FAILED = 0x00400027;

        #endregion Errors from COAPI.H
        #endregion CANoe Errors

        /// <summary>
        /// Takes a code as unsigned decimal text and returns the localized message for it. A number
        /// that matches no constant gives "Unidentified Error: " followed by the value in uppercase
        /// hex, with no 0x prefix and no leading zeros. Text that does not parse comes back
        /// unchanged. Examples: "3222274049" is 0xC0100001 and gives the
        /// CISDK_ERR_INVALIDCALLPARAMS text. "255" gives "Unidentified Error: FF". "-1072693247"
        /// has the same 32 bits as 0xC0100001 but does not parse, so it is returned as it stands.
        /// Callers must format the code as unsigned to get a message.
        /// </summary>
        public static string GetFormattedErrorMessage(string errorCodeText)
        {
            // Every path below assigns this, including the catch, so it needs no starting value.
            // For a null input it ends up null.
            string errorMessage;

            // The try covers the parse and every ResourceTexts lookup. Whatever is thrown inside
            // ends in the catch and yields the raw input, so no exception reaches the caller.
            try
            {
                // UInt64 rather than UInt32, so text above uint.MaxValue still parses. Every
                // constant is a uint, so such a value matches nothing and falls to the hex
                // message. For example, "4294967296" gives "Unidentified Error: 100000000". Text
                // beyond the UInt64 range fails the parse and is returned unchanged.
                UInt64 errorCodeValue;
                // This overload uses the integer number style and the current culture. It accepts
                // decimal digits with surrounding white space and an optional leading sign. Hex
                // text such as "0xC0100001" or "C0100001" fails and is returned unchanged. So does
                // a negative number, empty text or null.
                if (UInt64.TryParse(errorCodeText, out errorCodeValue))
                {
                    // Each uint constant is widened to UInt64 with zero extension, so the
                    // comparison is exact and the top bits are never sign-extended. The chain is
                    // walked in order and the first equal constant wins. The order only matters if
                    // two constants ever share a value. The groups are laid out in the same order
                    // as the constant blocks so each can be checked against its block.
                    if (errorCodeValue == CISDK_ERR_INVALIDCALLPARAMS)
                        errorMessage = ResourceTexts.CISDK_ERR_INVALIDCALLPARAMS;
                    else if (errorCodeValue == CISDK_ERR_NOTENOUGHMEMORY)
                        errorMessage = ResourceTexts.CISDK_ERR_NOTENOUGHMEMORY;
                    else if (errorCodeValue == CISDK_ERR_INTERNAL)
                        errorMessage = ResourceTexts.CISDK_ERR_INTERNAL;
                    else if (errorCodeValue == CISDK_ERR_LIB_INIT)
                        errorMessage = ResourceTexts.CISDK_ERR_LIB_INIT;
                    else if (errorCodeValue == CISDK_ERR_LIB_CLOSE)
                        errorMessage = ResourceTexts.CISDK_ERR_LIB_CLOSE;
                    else if (errorCodeValue == CISDK_ERR_LIB_NOTINIT)
                        errorMessage = ResourceTexts.CISDK_ERR_LIB_NOTINIT;
                    else if (errorCodeValue == CISDK_ERR_DEV_NOTFOUND)
                        errorMessage = ResourceTexts.CISDK_ERR_DEV_NOTFOUND;
                    else if (errorCodeValue == CISDK_ERR_DEV_ENUM)
                        errorMessage = ResourceTexts.CISDK_ERR_DEV_ENUM;
                    else if (errorCodeValue == CISDK_ERR_DEV_GETPARAMS)
                        errorMessage = ResourceTexts.CISDK_ERR_DEV_GETPARAMS;
                    else if (errorCodeValue == CISDK_ERR_DEV_NOTEXIST)
                        errorMessage = ResourceTexts.CISDK_ERR_DEV_NOTEXIST;
                    else if (errorCodeValue == CISDK_ERR_DEV_OPEN)
                        errorMessage = ResourceTexts.CISDK_ERR_DEV_OPEN;
                    else if (errorCodeValue == CISDK_ERR_DEV_CLOSE)
                        errorMessage = ResourceTexts.CISDK_ERR_DEV_CLOSE;
                    else if (errorCodeValue == CISDK_ERR_DEV_INTERNAL)
                        errorMessage = ResourceTexts.CISDK_ERR_DEV_INTERNAL;
                    else if (errorCodeValue == CISDK_ERR_CHA_OPEN)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_OPEN;
                    else if (errorCodeValue == CISDK_ERR_CHA_CONFIG)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_CONFIG;
                    else if (errorCodeValue == CISDK_ERR_CHA_NOTFOUND)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_NOTFOUND;
                    else if (errorCodeValue == CISDK_ERR_CHA_GETPARAM)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_GETPARAM;
                    else if (errorCodeValue == CISDK_ERR_CHA_SETPARAM)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_SETPARAM;
                    else if (errorCodeValue == CISDK_ERR_CHA_UNSUPPBAUDRATE)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_UNSUPPBAUDRATE;
                    else if (errorCodeValue == CISDK_ERR_CHA_INVPARAM)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_INVPARAM;
                    else if (errorCodeValue == CISDK_ERR_CHA_CLOSE)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_CLOSE;
                    else if (errorCodeValue == CISDK_ERR_CHA_START)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_START;
                    else if (errorCodeValue == CISDK_ERR_CHA_STOP)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_STOP;
                    else if (errorCodeValue == CISDK_ERR_CHA_READ)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_READ;
                    else if (errorCodeValue == CISDK_ERR_CHA_UNEXPECTEDMSG)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_UNEXPECTEDMSG;
                    else if (errorCodeValue == CISDK_ERR_CHA_NOTSTARTED)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_NOTSTARTED;
                    else if (errorCodeValue == CISDK_ERR_CHA_RCVTIMEOUT)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_RCVTIMEOUT;
                    else if (errorCodeValue == CISDK_ERR_CHA_OVERRUN)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_OVERRUN;
                    else if (errorCodeValue == CISDK_ERR_CHA_ERRLIM)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_ERRLIM;
                    else if (errorCodeValue == CISDK_ERR_CHA_BUSOFF)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_BUSOFF;
                    else if (errorCodeValue == CISDK_ERR_CHA_TXQUEUEFULL)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_TXQUEUEFULL;
                    else if (errorCodeValue == CISDK_ERR_CHA_WRITE)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_WRITE;
                    else if (errorCodeValue == CISDK_ERR_CHA_SENDTIMEOUT)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_SENDTIMEOUT;
                    else if (errorCodeValue == CISDK_ERR_CHA_INCOMPLETEMESSAGE)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_INCOMPLETEMESSAGE;
                    else if (errorCodeValue == CISDK_ERR_CHA_INVALIDMSG)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_INVALIDMSG;
                    else if (errorCodeValue == CISDK_ERR_CHA_BUSHEAVY)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_BUSHEAVY;
                    else if (errorCodeValue == CISDK_ERR_CHA_BUSLIGHT)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_BUSLIGHT;
                    else if (errorCodeValue == CISDK_ERR_CHA_QOVERRUN)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_QOVERRUN;
                    else if (errorCodeValue == CISDK_ERR_CHA_INTERNAL)
                        errorMessage = ResourceTexts.CISDK_ERR_CHA_INTERNAL;

                    else if (errorCodeValue == MCE_FUNCNOTFOUND)
                        errorMessage = ResourceTexts.MCE_FUNCNOTFOUND;
                    else if (errorCodeValue == MCE_FREELIBRARY)
                        errorMessage = ResourceTexts.MCE_FREELIBRARY;
                    else if (errorCodeValue == MCE_INTERNAL)
                        errorMessage = ResourceTexts.MCE_INTERNAL;
                    else if (errorCodeValue == MCE_INVALIDCALLPARAMS)
                        errorMessage = ResourceTexts.MCE_INVALIDCALLPARAMS;
                    else if (errorCodeValue == MCE_DEVICENOTFOUND)
                        errorMessage = ResourceTexts.MCE_DEVICENOTFOUND;
                    else if (errorCodeValue == MCE_STILLOPENCHANNELS)
                        errorMessage = ResourceTexts.MCE_STILLOPENCHANNELS;
                    else if (errorCodeValue == MCE_CHANNELNOTFOUND)
                        errorMessage = ResourceTexts.MCE_CHANNELNOTFOUND;
                    else if (errorCodeValue == MCE_WAITANSWERTIMEOUT)
                        errorMessage = ResourceTexts.MCE_WAITANSWERTIMEOUT;
                    else if (errorCodeValue == MCE_MCCONNNOTFOUND)
                        errorMessage = ResourceTexts.MCE_MCCONNNOTFOUND;
                    else if (errorCodeValue == MCE_MCCONNNOTACTIVE)
                        errorMessage = ResourceTexts.MCE_MCCONNNOTACTIVE;
                    else if (errorCodeValue == MCE_MCINVALIDPARAM)
                        errorMessage = ResourceTexts.MCE_MCINVALIDPARAM;
                    else if (errorCodeValue == MCE_NOWRITEMSG)
                        errorMessage = ResourceTexts.MCE_NOWRITEMSG;
                    else if (errorCodeValue == MCE_CP_RUNNING)
                        errorMessage = ResourceTexts.MCE_CP_RUNNING;
                    else if (errorCodeValue == MCE_CP_STATUS)
                        errorMessage = ResourceTexts.MCE_CP_STATUS;
                    else if (errorCodeValue == MCE_CP_READBUFFERFULL)
                        errorMessage = ResourceTexts.MCE_CP_READBUFFERFULL;
                    else if (errorCodeValue == MCE_CP_PROCMSGFAILED)
                        errorMessage = ResourceTexts.MCE_CP_PROCMSGFAILED;

                    else if (errorCodeValue == MCLIB_GENERIC_ERROR)
                        errorMessage = ResourceTexts.MCLIB_GENERIC_ERROR;
                    else if (errorCodeValue == MCLIB_LIB_NOT_INITIALIZED)
                        errorMessage = ResourceTexts.MCLIB_LIB_NOT_INITIALIZED;
                    else if (errorCodeValue == MCLIB_VALUE_LESS_THAN_MINIMUM)
                        errorMessage = ResourceTexts.MCLIB_VALUE_LESS_THAN_MINIMUM;
                    else if (errorCodeValue == MCLIB_VALUE_HIGHER_THAN_MAXIMUM)
                        errorMessage = ResourceTexts.MCLIB_VALUE_HIGHER_THAN_MAXIMUM;

                    else if (errorCodeValue == STATE_MACHINE_TRANSITION_NOT_IMPLEMENTED)
                        errorMessage = ResourceTexts.STATE_MACHINE_TRANSITION_NOT_IMPLEMENTED;
                    else if (errorCodeValue == STATE_MACHINE_UNABLE_TO_REACH_STATE)
                        errorMessage = ResourceTexts.STATE_MACHINE_UNABLE_TO_REACH_STATE;

                    else if (errorCodeValue == TEST_STOPPED_BY_USER)
                        errorMessage = ResourceTexts.TEST_STOPPED_BY_USER;
                    else if (errorCodeValue == TEST_CANNOT_RUN)
                        errorMessage = ResourceTexts.TEST_CANNOT_RUN;
                    else if (errorCodeValue == TEST_BACKUP_REGISTERS_ERROR)
                        errorMessage = ResourceTexts.TEST_BACKUP_REGISTERS_ERROR;
                    else if (errorCodeValue == TEST_CANNOT_ENABLE_MOTOR)
                        errorMessage = ResourceTexts.TEST_CANNOT_ENABLE_MOTOR;

                    else if (errorCodeValue == SINCOS_CALIBRATION_TEST_NOT_ENOUGH_MOVEMENT_ERROR)
                        errorMessage = ResourceTexts.SINCOS_CALIBRATION_TEST_NOT_ENOUGH_MOVEMENT_ERROR;
                    else if (errorCodeValue == SINCOS_CALIBRATION_TEST_MOVEMENT_TOO_FAST_ERROR)
                        errorMessage = ResourceTexts.SINCOS_CALIBRATION_TEST_MOVEMENT_TOO_FAST_ERROR;
                    else if (errorCodeValue == ENCODER_POLARITY_TEST_NO_MOVEMENT_DETECTED)
                        errorMessage = ResourceTexts.ENCODER_POLARITY_TEST_NO_MOVEMENT_DETECTED;
                    else if (errorCodeValue == DIGITAL_HALLS_TEST_HALL_COMBINATION_ERROR)
                        errorMessage = ResourceTexts.DIGITAL_HALLS_TEST_HALL_COMBINATION_ERROR;
                    else if (errorCodeValue == DIGITAL_HALLS_TEST_HALL_SEQUENCE_ERROR)
                        errorMessage = ResourceTexts.DIGITAL_HALLS_TEST_HALL_SEQUENCE_ERROR;
                    else if (errorCodeValue == TEST_ERROR_RUNNING)
                        errorMessage = ResourceTexts.TEST_ERROR_RUNNING;
                    else if (errorCodeValue == STATE_MACHINE_ERROR_WHILE_PHASING)
                        errorMessage = ResourceTexts.STATE_MACHINE_ERROR_WHILE_PHASING;
                    else if (errorCodeValue == MONITORING_CANNOT_RUN)
                        errorMessage = ResourceTexts.MONITORING_CANNOT_RUN;
                    else if (errorCodeValue == MONITORING_ERROR_RUNNING)
                        errorMessage = ResourceTexts.MONITORING_ERROR_RUNNING;
                    else if (errorCodeValue == MONITORING_NO_ENTRIES)
                        errorMessage = ResourceTexts.MONITORING_NO_ENTRIES;
                    else if (errorCodeValue == NODE_ID_BY_HW)
                        errorMessage = ResourceTexts.NODE_ID_BY_HW;
                    else if (errorCodeValue == RESOLVER_COMMUTATION_TEST_LOW_CURRENT)
                        errorMessage = ResourceTexts.RESOLVER_COMMUTATION_TEST_LOW_CURRENT;
                    else if (errorCodeValue == RESOLVER_COMMUTATION_TEST_REVISE_CONNECTIONS)
                        errorMessage = ResourceTexts.RESOLVER_COMMUTATION_TEST_REVISE_CONNECTIONS;
                    else if (errorCodeValue == POWER_SUPPLY_NOT_CONNECTED)
                        errorMessage = ResourceTexts.POWER_SUPPLY_NOT_CONNECTED;
                    else if (errorCodeValue == TEST_MOTOR_TYPE_NOT_SUPPORTED)
                        errorMessage = ResourceTexts.TEST_MOTOR_TYPE_NOT_SUPPORTED;
                    else if (errorCodeValue == TEST_NO_MOVEMENT_DETECTED)
                        errorMessage = ResourceTexts.TEST_NO_MOVEMENT_DETECTED;
                    else if (errorCodeValue == TEST_TUNING_RESULT_UNEXPECTED_RESULT)
                        errorMessage = ResourceTexts.TEST_TUNING_RESULT_UNEXPECTED_RESULT;
                    else if (errorCodeValue == TEST_TUNING_HIGH_OSCILLATION_DETECTED)
                        errorMessage = ResourceTexts.TEST_TUNING_HIGH_OSCILLATION_DETECTED;
                    else if (errorCodeValue == TEST_EMERGENCY_ERROR_DETECTED)
                        errorMessage = ResourceTexts.TEST_EMERGENCY_ERROR_DETECTED;

                    else if (errorCodeValue == COAPI_ERROR_CTXFULL)
                        errorMessage = ResourceTexts.COAPI_ERROR_CTXFULL;
                    else if (errorCodeValue == COAPI_ERROR_CRXFULL)
                        errorMessage = ResourceTexts.COAPI_ERROR_CRXFULL;
                    else if (errorCodeValue == COAPI_ERROR_BUSLIGHT)
                        errorMessage = ResourceTexts.COAPI_ERROR_BUSLIGHT;
                    else if (errorCodeValue == COAPI_ERROR_BUSHEAVY)
                        errorMessage = ResourceTexts.COAPI_ERROR_BUSHEAVY;
                    else if (errorCodeValue == COAPI_ERROR_BUSOFF)
                        errorMessage = ResourceTexts.COAPI_ERROR_BUSOFF;
                    else if (errorCodeValue == COAPI_ERROR_BUFF_EMPTY)
                        errorMessage = ResourceTexts.COAPI_ERROR_BUFF_EMPTY;
                    else if (errorCodeValue == COAPI_ERROR_RXOVERRUN)
                        errorMessage = ResourceTexts.COAPI_ERROR_RXOVERRUN;
                    else if (errorCodeValue == COAPI_ERROR_TXOVERRUN)
                        errorMessage = ResourceTexts.COAPI_ERROR_TXOVERRUN;
                    else if (errorCodeValue == COAPI_ERROR_REGTEST)
                        errorMessage = ResourceTexts.COAPI_ERROR_REGTEST;
                    else if (errorCodeValue == COAPI_ERROR_IOFAILED)
                        errorMessage = ResourceTexts.COAPI_ERROR_IOFAILED;
                    else if (errorCodeValue == COAPI_ERROR_ILLPARAM)
                        errorMessage = ResourceTexts.COAPI_ERROR_ILLPARAM;
                    else if (errorCodeValue == COAPI_ERROR_DEVICE)
                        errorMessage = ResourceTexts.COAPI_ERROR_DEVICE;
                    else if (errorCodeValue == COAPI_ERROR_IOABORT)
                        errorMessage = ResourceTexts.COAPI_ERROR_IOABORT;
                    else if (errorCodeValue == COAPI_ERROR_NO_DRIVER)
                        errorMessage = ResourceTexts.COAPI_ERROR_NO_DRIVER;
                    else if (errorCodeValue == COAPI_ERROR_RESOURCE)
                        errorMessage = ResourceTexts.COAPI_ERROR_RESOURCE;
                    else if (errorCodeValue == COAPI_ERROR_ILLHANDLE)
                        errorMessage = ResourceTexts.COAPI_ERROR_ILLHANDLE;
                    else if (errorCodeValue == COAPI_ERROR_ILLDATA)
                        errorMessage = ResourceTexts.COAPI_ERROR_ILLDATA;
                    else if (errorCodeValue == COAPI_ERROR_29BIT_NOT_SUPPORTED)
                        errorMessage = ResourceTexts.COAPI_ERROR_29BIT_NOT_SUPPORTED;
                    else if (errorCodeValue == COAPI_ERROR_TIMEOUT)
                        errorMessage = ResourceTexts.COAPI_ERROR_TIMEOUT;
                    else if (errorCodeValue == COAPI_ERROR_FCT_NOT_SUPPORTED)
                        errorMessage = ResourceTexts.COAPI_ERROR_FCT_NOT_SUPPORTED;
                    else if (errorCodeValue == COAPI_ERROR_INVALID_INI_FILE)
                        errorMessage = ResourceTexts.COAPI_ERROR_INVALID_INI_FILE;
                    else if (errorCodeValue == COAPI_ERROR_INVALID_DRIVER)
                        errorMessage = ResourceTexts.COAPI_ERROR_INVALID_DRIVER;
                    else if (errorCodeValue == COAPI_ERROR_UNLOAD_DRIVER)
                        errorMessage = ResourceTexts.COAPI_ERROR_UNLOAD_DRIVER;
                    else if (errorCodeValue == COAPI_ERROR_INITIALIZE)
                        errorMessage = ResourceTexts.COAPI_ERROR_INITIALIZE;
                    else if (errorCodeValue == COAPI_ERROR_NO_FREE_INSTANCE)
                        errorMessage = ResourceTexts.COAPI_ERROR_NO_FREE_INSTANCE;
                    else if (errorCodeValue == COAPI_ERROR_SEND_FAILED)
                        errorMessage = ResourceTexts.COAPI_ERROR_SEND_FAILED;
                    else if (errorCodeValue == COAPI_ERROR_RECEIVE_FAILED)
                        errorMessage = ResourceTexts.COAPI_ERROR_RECEIVE_FAILED;
                    else
                        errorMessage = "Unidentified Error: " + errorCodeValue.ToString("X");
                }
                else
                {
                    // Input that is not an unsigned decimal number is passed through as the
                    // message. This lets a caller hand over ready-made text. An empty string comes
                    // back empty and null comes back null.
                    errorMessage = errorCodeText;
                }
            }
            
            catch (Exception)
            {
                // Same fallback as for text that does not parse. A failed resource lookup
                // therefore shows the raw code text, not an error.
                errorMessage = errorCodeText;
            }

            // The result is the localized message, the hex fallback text, or the input exactly as
            // given, which may be null.
            return errorMessage;
        }
    }
}
