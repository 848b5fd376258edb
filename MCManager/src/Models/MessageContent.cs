/*
 * Enumerates message identifiers whose names describe configuration checks, from unmapped I/O to
 * limits outside hardware bounds and feedback unsuited to a mode. Each member carries a
 * LocalizableDescription whose key string is exactly the member's own name, with ResourceTexts as
 * the resource type. Values run from 0 to 0x33 (51) without gaps and in declaration order, so a
 * member's value equals its position in the list. Literals switch from padded decimal to hex at
 * ten, and C# reads 0009 as nine, since it has no octal form.
 */
using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models
{
    public enum MessageContent
    {
        /// <summary>
        /// This member is zero, so default(MessageContent) and any unassigned field of this type
        /// read as BrakeNotConfiguredToAnyGPO rather than a neutral value.
        /// </summary>
        [LocalizableDescription("BrakeNotConfiguredToAnyGPO", typeof(ResourceTexts))]
        BrakeNotConfiguredToAnyGPO = 0000,
        [LocalizableDescription("StatusWordOnChangeDisabled", typeof(ResourceTexts))]
        StatusWordOnChangeDisabled = 001,
        [LocalizableDescription("PeakCurrentIsLowerThanRatedCurrent", typeof(ResourceTexts))]
        PeakCurrentIsLowerThanRatedCurrent = 002,
        [LocalizableDescription("DigitalHallsNotRecommendedWithBrushlessAC", typeof(ResourceTexts))]
        DigitalHallsNotRecommendedWithBrushlessAC = 0003,
        [LocalizableDescription("InitialAngleDeterminationShouldBeFixedIfUsingDigitalHalls", typeof(ResourceTexts))]
        InitialAngleDeterminationShouldBeFixedIfUsingDigitalHalls = 0004,
        [LocalizableDescription("InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver", typeof(ResourceTexts))]
        InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver = 0005,
        [LocalizableDescription("MotorShouldBeBLDCWhenUsingIncrementalCommutationSensorAndHallsForInitialAngle", typeof(ResourceTexts))]
        MotorShouldBeBLDCWhenUsingIncrementalCommutationSensorAndHallsForInitialAngle = 0006,
        [LocalizableDescription("MaxSystemCurrentIsBelowMotorRatedCurrent", typeof(ResourceTexts))]
        MaxSystemCurrentIsBelowMotorRatedCurrent = 0007,       
        [LocalizableDescription("MaxSystemCurrentIsBelowMotorPeakCurrent", typeof(ResourceTexts))]
        MaxSystemCurrentIsBelowMotorPeakCurrent = 0008,
        /// <summary>
        /// The voltage and temperature bounds take 9 to 12, with maximum before minimum for each
        /// quantity. Hex starts at the next member: 0x000A is 10.
        /// </summary>
        [LocalizableDescription("MaxVoltageProtectionsOutOfHWLimits", typeof(ResourceTexts))]
        MaxVoltageProtectionsOutOfHWLimits = 0009,
        [LocalizableDescription("MinVoltageProtectionsOutOfHWLimits", typeof(ResourceTexts))]
        MinVoltageProtectionsOutOfHWLimits = 0x000A,
        [LocalizableDescription("MaxTemperatureProtectionsOutOfHWLimits", typeof(ResourceTexts))]
        MaxTemperatureProtectionsOutOfHWLimits = 0x000B,
        [LocalizableDescription("MinTemperatureProtectionsOutOfHWLimits", typeof(ResourceTexts))]
        MinTemperatureProtectionsOutOfHWLimits = 0x000C,
        /// <summary>
        /// Profile velocity, acceleration and deceleration take 13 to 15, written 0x0D to 0x0F.
        /// </summary>
        [LocalizableDescription("ProfileVelocityOutOfLimits", typeof(ResourceTexts))]
        ProfileVelocityOutOfLimits = 0x000D,
        [LocalizableDescription("ProfileAccelerationOutOfLimits", typeof(ResourceTexts))]
        ProfileAccelerationOutOfLimits = 0x000E,
        [LocalizableDescription("ProfileDecelerationOutOfLimits", typeof(ResourceTexts))]
        ProfileDecelerationOutOfLimits = 0x000F,
        [LocalizableDescription("MotorEnableIsMappedToGPI", typeof(ResourceTexts))]
        MotorEnableIsMappedToGPI = 0x0010,
        /// <summary>
        /// Unchecked (0x11, 17) and Checked (0x12, 18) are separate identifiers for the two states
        /// named by the same setting.
        /// </summary>
        [LocalizableDescription("MotorEnableAfterPowerOnUnchecked", typeof(ResourceTexts))]
        MotorEnableAfterPowerOnUnchecked = 0x0011,
        [LocalizableDescription("MotorEnableAfterPowerOnChecked", typeof(ResourceTexts))]
        MotorEnableAfterPowerOnChecked = 0x0012,
        [LocalizableDescription("MotionMovementLimitedBySystemLimits", typeof(ResourceTexts))]
        MotionMovementLimitedBySystemLimits = 0x0013,
        /// <summary>
        /// From 0x14 to 0x1B, every CommandSources member except Network gets a DoesNotWork entry,
        /// and InternalGenerator, PWM and AnalogInput each also get an IsNotRecommended entry.
        /// These eight values cover 20 to 27.
        /// </summary>
        [LocalizableDescription("InternalGeneratorDoesNotWorkWithTheCurrentOperationMode", typeof(ResourceTexts))]
        InternalGeneratorDoesNotWorkWithTheCurrentOperationMode = 0x0014,
        [LocalizableDescription("InternalGeneratorIsNotRecommendedCurrentOperationMode", typeof(ResourceTexts))]
        InternalGeneratorIsNotRecommendedCurrentOperationMode = 0x0015,
        [LocalizableDescription("ElectronicGearingDoesNotWorkWithTheCurrentOperationMode", typeof(ResourceTexts))]
        ElectronicGearingDoesNotWorkWithTheCurrentOperationMode = 0x0016,
        [LocalizableDescription("StepAndDirectionDoesNotWorkWithTheCurrentOperationMode", typeof(ResourceTexts))]
        StepAndDirectionDoesNotWorkWithTheCurrentOperationMode = 0x0017,
        [LocalizableDescription("PWMDoesNotWorkWithTheCurrentOperationMode", typeof(ResourceTexts))]
        PWMDoesNotWorkWithTheCurrentOperationMode = 0x0018,
        [LocalizableDescription("PWMIsNotRecommendedCurrentOperationMode", typeof(ResourceTexts))]
        PWMIsNotRecommendedCurrentOperationMode = 0x0019,
        [LocalizableDescription("AnalogInputDoesNotWorkWithTheCurrentOperationMode", typeof(ResourceTexts))]
        AnalogInputDoesNotWorkWithTheCurrentOperationMode = 0x001A,
        [LocalizableDescription("AnalogInputIsNotRecommendedCurrentOperationMode", typeof(ResourceTexts))]
        AnalogInputIsNotRecommendedCurrentOperationMode = 0x001B,
        /// <summary>
        /// The four CannotBeEstimated members take 0x1C to 0x1F, that is 28 to 31. For example,
        /// 0x001E is 30.
        /// </summary>
        [LocalizableDescription("PositionUnitsCannotBeEstimatedFromFeedback", typeof(ResourceTexts))]
        PositionUnitsCannotBeEstimatedFromFeedback = 0x001C,
        [LocalizableDescription("VelocityUnitsCannotBeEstimatedFromFeedback", typeof(ResourceTexts))]
        VelocityUnitsCannotBeEstimatedFromFeedback = 0x001D,
        [LocalizableDescription("AccelerationUnitsCannotBeEstimatedFromFeedback", typeof(ResourceTexts))]
        AccelerationUnitsCannotBeEstimatedFromFeedback = 0x001E,
        [LocalizableDescription("VelocityFeedbackCannotBeEstimatedFromPosition", typeof(ResourceTexts))]
        VelocityFeedbackCannotBeEstimatedFromPosition = 0x001F,
        [LocalizableDescription("SimulatedOnlyWorksWithStepper", typeof(ResourceTexts))]
        SimulatedOnlyWorksWithStepper = 0x0020,
        [LocalizableDescription("SimulatedRecommendedInsteadOfNoneWhenUsingStepper", typeof(ResourceTexts))]
        SimulatedRecommendedInsteadOfNoneWhenUsingStepper = 0x0021,
        [LocalizableDescription("PositiveSwitchNotConfiguredToAnyGPI", typeof(ResourceTexts))]
        PositiveSwitchNotConfiguredToAnyGPI = 0x0022,
        [LocalizableDescription("NegativeSwitchNotConfiguredToAnyGPI", typeof(ResourceTexts))]
        NegativeSwitchNotConfiguredToAnyGPI = 0x0023,
        [LocalizableDescription("HomeSwitchNotConfiguredToAnyGPI", typeof(ResourceTexts))]
        HomeSwitchNotConfiguredToAnyGPI = 0x0024,
        [LocalizableDescription("NoDigitalEncoderWithIndexPulseConfigured", typeof(ResourceTexts))]
        NoDigitalEncoderWithIndexPulseConfigured = 0x0025,
        [LocalizableDescription("MaxPermissibleSpeedIsAboveMaxMotorSpeed", typeof(ResourceTexts))]
        MaxPermissibleSpeedIsAboveMaxMotorSpeed = 0x0026,
        [LocalizableDescription("MaxTorqueLimitIsAboveMaxMotorTorque", typeof(ResourceTexts))]
        MaxTorqueLimitIsAboveMaxMotorTorque = 0x0027,
        [LocalizableDescription("MinTorqueLimitIsBelowMaxMotorTorque", typeof(ResourceTexts))]
        MinTorqueLimitIsBelowMaxMotorTorque = 0x0028,
        [LocalizableDescription("TorqueMustBePositiveForSteppers", typeof(ResourceTexts))]
        TorqueMustBePositiveForSteppers = 0x0029,
        [LocalizableDescription("SkippingTorqueControlIsNotRecommended", typeof(ResourceTexts))]
        SkippingTorqueControlIsNotRecommended = 0x002A,
        /// <summary>
        /// Values 0x2B to 0x2D (43 to 45) pair a mode with the configured feedback. Velocity has
        /// two entries, one for feedback in general and one for position feedback.
        /// </summary>
        [LocalizableDescription("PositionModeWillNotWorkWithTheConfiguredFeedback", typeof(ResourceTexts))]
        PositionModeWillNotWorkWithTheConfiguredFeedback = 0x002B,
        [LocalizableDescription("VelocityModeWillNotWorkWithTheConfiguredFeedback", typeof(ResourceTexts))]
        VelocityModeWillNotWorkWithTheConfiguredFeedback = 0x002C,
        [LocalizableDescription("VelocityModeWillNotWorkWithTheConfiguredPositionFeedback", typeof(ResourceTexts))]
        VelocityModeWillNotWorkWithTheConfiguredPositionFeedback = 0x002D,
        [LocalizableDescription("InterpolatePeriodShouldMatchTheCommandSourceUpdateRate", typeof(ResourceTexts))]
        InterpolatePeriodShouldMatchTheCommandSourceUpdateRate = 0x002E,
        /// <summary>
        /// Values 0x2F to 0x31 (47 to 49) name HS2, and 0x32 (50) names HS1.
        /// </summary>
        [LocalizableDescription("HS2GPIMustBeConfiguredBeforeCSInput", typeof(ResourceTexts))]
        HS2GPIMustBeConfiguredBeforeCSInput = 0x002F,
        [LocalizableDescription("HS2inPWMisIncompatibleWithSD", typeof(ResourceTexts))]
        HS2inPWMisIncompatibleWithSD = 0x0030,
        [LocalizableDescription("HS2inPWMisIncompatibleWithElectronicGearing", typeof(ResourceTexts))]
        HS2inPWMisIncompatibleWithElectronicGearing = 0x0031,
        [LocalizableDescription("HS1GPIMustBeConfiguredBeforeFBInput", typeof(ResourceTexts))]
        HS1GPIMustBeConfiguredBeforeFBInput = 0x0032,
        /// <summary>
        /// This member holds the highest value, 0x33 or 51. Its key, like every other, repeats the
        /// member name, so renaming a member leaves its key string unchanged unless that is edited
        /// too.
        /// </summary>
        [LocalizableDescription("ECATCommunications", typeof(ResourceTexts))]
        ECATCommunications = 0x0033
    }
}
