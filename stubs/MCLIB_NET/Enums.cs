// Stand-in for the enums of MCLIB_NET, the drive vendor's communication library.
namespace MCLIB_NET
{
    public enum ECommandSourcesManaged { Analog, InternalSignalGenerator, PWM, Serial, SPI, Input_Encoder }

    public enum ECommunicationInterfacesManaged { CAN, UART, ETHERCAT, USB }

    public enum EDataSizeManaged { Bool, Int8, Int16, Int32, Uint8, Uint16, Uint32, Float, EightBytes, VisibleString, Unknown }

    public enum EDataTypeManaged { UINT8, UINT16, UINT64, INT8, INT16, INT32, INT64, STRING }

    /// <summary>VIRTUAL and CAN are the types of the stand-in's own virtual device and CAN adapters.</summary>
    public enum EDeviceTypeManaged { SERIAL_PORT, VIRTUAL, CAN }

    public enum EDriveModesManaged
    {
        CYCLIC_SYNC_POSITION, CYCLIC_SYNC_TORQUE, CYCLIC_SYNC_VELOCITY, HOMING, INTERPOLATED_POSITION,
        OPEN_LOOP_SCALAR, OPEN_LOOP_VECTOR, PROFILE_POSITION, PROFILE_TORQUE, PROFILE_VELOCITY,
        ERROR_MODE, NO_COMMAND, VENDOR_SPECIFIC_RESET, RAMP_MODE, CONTINUES_SINUS, IDENTIFICATION, AUTO_TUNE,
        REFERENCE_GENERATOR_MODE, STUDENT_MODE, CURRENT_MODE, ACCELERATION_MODE, CLOCK_DIRECTION_MODE,
        CLOCK_DIRECTION_MULTIPLIER_DIVIDER_MODE, CLOCK_DIRECTION_MULTIPLIER_DIVIDER_ACCELERATION_MODE
    }

    public enum EDriverTypeManaged { SERIAL_PORT, CAN_OPEN_KVASER, CAN_OPEN_PEAK, CAN_OPEN_IXXAT, CAN_OPEN_VECTOR, CAN_OPEN_LAWICEL }

    public enum EFeedbacksManaged
    {
        DigitalEncoder, DigitalHalls, AnalogHalls, AnalogSignal, SinCos, SSIAbsoluteEncoder, PWMSignal, Resolver,
        Simulated, Panasonic, Tachometer, Sensorless, SensorlessNCBF, Sensorless_ZeroSpeedObserver, OfflineStartup
    }

    /// <summary>UpdateFW reports these in declaration order; StateManagedError ends a failed update.</summary>
    public enum EFirmwareLoaderStateManaged
    {
        StateManagedConnecting, StateManagedConnected, StateManagedStartingBootloader, StateManagedSynchronizing,
        StateManagedSynchronized, StateManagedInitializingBootloader, StateManagedInitializedBootloader,
        StateManagedLoadingFirmware, StateManagedFirmwareLoaded, StateManagedErasingDriveMemory,
        StateManagedDriveMemoryErased, StateManagedWritingDriveMemory, StateManagedDriveMemoryWritten,
        StateManagedVerifyingChecksum, StateManagedChecksumVerified, StateManagedExecutingDriveApplication,
        StateManagedDriveApplicationExecuted, StateManagedError
    }

    public enum EMonitoringStateManaged { Idle, Preparing, WaitingForTrigger, FillingEntries, CollectingData }

    public enum EMotorTypesManaged
    {
        eMT_None, eMT_UnSupported, eMT_LinearVC, eMT_LinearBLDC, eMT_LinearBLAC, eMT_LinearBRDC, eMT_RotaryVC,
        eMT_RotaryBLDC, eMT_RotaryBLAC, eMT_RotaryBRDC, eMT_Stepper, eMT_Induction
    }

    public enum EMultisinusTestTypeManaged { eSTT_MSIN_EXC }

    public enum EVelocityTuningTestTypeManaged { eVT_TT_EXC }

    public enum EPositionAutoTuningTestTypeManaged { eATT_PT_EXC }

    /// <summary>LIVE: a CAN node; VIRTUAL: the virtual node; STANDALONE: an EtherCAT node; NONE: a serial node.</summary>
    public enum ENodeTypeManaged { LIVE, VIRTUAL, STANDALONE, NONE }

    /// <summary>The CiA 402 states, in the order of the program's own StateMachine enum.</summary>
    public enum EStateMachineStatusManaged
    {
        ValueNotReadyToSwitchOn, ValueSwitchOnDisabled, ValueReadyToSwitchOn, ValueSwitchedOn, ValueEnabled,
        ValueQuickStopActive, ValueFaultReactionActive, ValueFault, ValueUNKNOWN
    }
}
