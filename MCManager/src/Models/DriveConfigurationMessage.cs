/*
 * Pairs a drive configuration check result with the category it belongs to, and maps each result
 * to a severity and an icon name for display. The two static mappers are chained.
 * GetSeverityImageFromMessageContent first asks GetMessageSeverityFromMessageContent for the
 * severity, then picks the icon from it. The instance properties call the same mappers, so a
 * message's severity and icon always follow its current MessageContent.
 */
namespace MCManager.Models
{
    public class DriveConfigurationMessage
    {
        public DriveConfigurationMessage(MessageContent messageContent, Category category)
        {
            MessageContent = messageContent;
            RelatedCategory = category;
        }
        /// <summary>
        /// Computed on every read rather than stored, so assigning a new MessageContent later also
        /// changes the reported severity and SeverityImage.
        /// </summary>
        public MessageSeverity MessageSeverity => GetMessageSeverityFromMessageContent(MessageContent);
        public string SeverityImage => GetSeverityImageFromMessageContent(MessageContent);
        public MessageContent MessageContent { get; set; }
        /// <summary>
        /// Only Error and Information have their own icon names. Any other severity falls through
        /// to "warning". For example, SimulatedOnlyWorksWithStepper maps to Error and yields
        /// "exclamation-circle".
        /// </summary>
        public static string GetSeverityImageFromMessageContent(MessageContent messageContent)
        {
            switch (GetMessageSeverityFromMessageContent(messageContent))
            {
                case MessageSeverity.Error:
                    return "exclamation-circle";
                case MessageSeverity.Information:
                    return "info-circle";
                default:
                    return "warning";
            }
        }
        public Category RelatedCategory { get; set; }

        /// <summary>
        /// Every MessageContent value gets a severity. The listed error and information cases are
        /// explicit, and anything else becomes Warning.
        /// </summary>
        public static MessageSeverity GetMessageSeverityFromMessageContent(MessageContent messageContent)
        {
            MessageSeverity severityResult;
            // The position of the default label among the cases does not affect matching. The
            // Information cases placed after it are still found by their exact values.
            switch (messageContent)
            {
                case MessageContent.BrakeNotConfiguredToAnyGPO:
                case MessageContent.PeakCurrentIsLowerThanRatedCurrent:
                case MessageContent.DigitalHallsNotRecommendedWithBrushlessAC:
                case MessageContent.InitialAngleDeterminationShouldBeFixedIfUsingDigitalHalls:
                case MessageContent.InternalGeneratorDoesNotWorkWithTheCurrentOperationMode:
                case MessageContent.ElectronicGearingDoesNotWorkWithTheCurrentOperationMode:
                case MessageContent.StepAndDirectionDoesNotWorkWithTheCurrentOperationMode:
                case MessageContent.PWMDoesNotWorkWithTheCurrentOperationMode:
                case MessageContent.AnalogInputDoesNotWorkWithTheCurrentOperationMode:
                case MessageContent.VelocityFeedbackCannotBeEstimatedFromPosition:
                case MessageContent.SimulatedOnlyWorksWithStepper:
                case MessageContent.PositiveSwitchNotConfiguredToAnyGPI:
                case MessageContent.NegativeSwitchNotConfiguredToAnyGPI:
                case MessageContent.HomeSwitchNotConfiguredToAnyGPI:
                case MessageContent.NoDigitalEncoderWithIndexPulseConfigured:
                case MessageContent.SkippingTorqueControlIsNotRecommended:
                case MessageContent.PositionModeWillNotWorkWithTheConfiguredFeedback:
                case MessageContent.VelocityModeWillNotWorkWithTheConfiguredFeedback:
                case MessageContent.VelocityModeWillNotWorkWithTheConfiguredPositionFeedback:
                    severityResult = MessageSeverity.Error;
                    break;

                case MessageContent.StatusWordOnChangeDisabled:
                case MessageContent.InitialAngleDeterminationShouldBeNonSensorUsedIfUsingResolver:
                case MessageContent.MaxSystemCurrentIsBelowMotorRatedCurrent:
                case MessageContent.MaxSystemCurrentIsBelowMotorPeakCurrent:
                case MessageContent.MaxVoltageProtectionsOutOfHWLimits:
                case MessageContent.MinVoltageProtectionsOutOfHWLimits:
                case MessageContent.MaxTemperatureProtectionsOutOfHWLimits:
                case MessageContent.MinTemperatureProtectionsOutOfHWLimits:
                case MessageContent.ProfileVelocityOutOfLimits:
                case MessageContent.ProfileAccelerationOutOfLimits:
                case MessageContent.ProfileDecelerationOutOfLimits:
                case MessageContent.MotionMovementLimitedBySystemLimits:
                case MessageContent.InternalGeneratorIsNotRecommendedCurrentOperationMode:
                case MessageContent.PWMIsNotRecommendedCurrentOperationMode:
                case MessageContent.AnalogInputIsNotRecommendedCurrentOperationMode:
                case MessageContent.VelocityUnitsCannotBeEstimatedFromFeedback:
                case MessageContent.AccelerationUnitsCannotBeEstimatedFromFeedback:
                case MessageContent.SimulatedRecommendedInsteadOfNoneWhenUsingStepper:
                case MessageContent.MaxPermissibleSpeedIsAboveMaxMotorSpeed:
                case MessageContent.MinTorqueLimitIsBelowMaxMotorTorque:
                case MessageContent.TorqueMustBePositiveForSteppers:
                case MessageContent.HS2GPIMustBeConfiguredBeforeCSInput:
                case MessageContent.HS2inPWMisIncompatibleWithElectronicGearing:
                case MessageContent.HS1GPIMustBeConfiguredBeforeFBInput:
                // The explicitly listed warning cases share this branch with default. They
                // document intent, but removing any of them would still give Warning. Any enum
                // value not named in the error or information groups, including members added
                // later, also lands here.
                case MessageContent.ECATCommunications:
                default:
                    severityResult = MessageSeverity.Warning;
                    break;

                // These are the only four contents reported as Information, so they are the only
                // ones that show "info-circle".
                case MessageContent.MotorEnableIsMappedToGPI:
                case MessageContent.MotorEnableAfterPowerOnUnchecked:
                case MessageContent.MotorEnableAfterPowerOnChecked:
                case MessageContent.InterpolatePeriodShouldMatchTheCommandSourceUpdateRate:
                    severityResult = MessageSeverity.Information;
                    break;
            }

            return severityResult;
        }

    }
}
