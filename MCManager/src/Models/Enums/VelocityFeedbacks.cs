using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Velocity feedbacks of the driver
    /// </summary>
    public enum VelocityFeedbacks
    {
        /// <summary>
        /// Estimate from position
        /// </summary>
        [LocalizableDescriptionAttribute("VelocityFeedbacksEstimateFromPosition", typeof(ResourceTexts))]
        EstimateFromPosition = 0,
        /// <summary>
        /// Tachometer
        /// </summary>
        [LocalizableDescriptionAttribute("VelocityFeedbacksTachometer", typeof(ResourceTexts))]
        Tachometer = 0x14,
        /// <summary>
        /// Digital halls
        /// </summary>
        [LocalizableDescriptionAttribute("VelocityFeedbacksDigitalHalls", typeof(ResourceTexts))]
        DigitalHalls = 1,
        /// <summary>
        /// Sensorless
        /// </summary>
        [LocalizableDescriptionAttribute("VelocityFeedbacksSensorless", typeof(ResourceTexts))]
        Sensorless = 10,
        /// <summary>
        /// None
        /// </summary>
        [LocalizableDescriptionAttribute("VelocityFeedbacksNone", typeof(ResourceTexts))]
        None = 11
    }
}
