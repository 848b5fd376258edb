using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Position feedbacks of the driver
    /// </summary>
    public enum PositionFeedbacks
    {
        /// <summary>
        /// Digital encoder
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksDigitalEncoder", typeof(ResourceTexts))]
        DigitalEncoder = 0,
        /// <summary>
        /// Digital halls
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksDigitalHalls", typeof(ResourceTexts))]
        DigitalHalls = 1,
        /// <summary>
        /// Analog halls
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksAnalogHalls", typeof(ResourceTexts))]
        AnalogHalls = 2,
        /// <summary>
        /// Analog Signal
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksAnalogSignal", typeof(ResourceTexts))]
        AnalogSignal = 4,
        /// <summary>
        /// Sine cosine
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksSinCos", typeof(ResourceTexts))]
        SinCos = 6,
        /// <summary>
        /// PWM signal
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksPWMSignal", typeof(ResourceTexts))]
        PWMSignal = 7,
        /// <summary>
        /// Resolver
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksResolver", typeof(ResourceTexts))]
        Resolver = 8,
        /// <summary>
        /// SSI Absolute encoder
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksSSIAbsoluteEncoder", typeof(ResourceTexts))]
        SSIAbsoluteEncoder = 5,
        /// <summary>
        /// Sensorless
        /// </summary>
        [LocalizableDescriptionAttribute("VelocityFeedbacksSensorless", typeof(ResourceTexts))]
        Sensorless = 10,
        /// <summary>
        /// Simulated
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksSimulated", typeof(ResourceTexts))]
        Simulated = 11,
        /// <summary>
        /// None
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksNone", typeof(ResourceTexts))]
        None = 12,
        /// <summary>
        /// Panasonic
        /// </summary>
        [LocalizableDescriptionAttribute("PositionFeedbacksPanasonic", typeof(ResourceTexts))]
        Panasonic=13,
    }
}
