using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Motion modes of the driver
    /// </summary>
    public enum MotionModes : sbyte
    {
        /// <summary>
        /// Position mode
        /// </summary>
        [LocalizableDescriptionAttribute("MotionModesPosition", typeof(ResourceTexts))]
        Position = 0,
        /// <summary>
        /// Velocity mode
        /// </summary>
        [LocalizableDescriptionAttribute("MotionModesVelocity", typeof(ResourceTexts))]
        Velocity = 1,
        /// <summary>
        /// Torque mode
        /// </summary>
        [LocalizableDescriptionAttribute("MotionModesTorque", typeof(ResourceTexts))]
        Torque = 2,
        /// <summary>
        /// Force mode
        /// </summary>
        [LocalizableDescriptionAttribute("MotionModesForce", typeof(ResourceTexts))]
        Force = 3,
        /// <summary>
        /// Multi-Point mode
        /// </summary>
        [LocalizableDescriptionAttribute("MotionModesMultiPoint", typeof(ResourceTexts))]
        MultiPoint = 4,
        /// <summary>
        /// Oscillation mode
        /// </summary>
        [LocalizableDescriptionAttribute("MotionModesOscillation", typeof(ResourceTexts))]
        Oscillation = 5,
        /// <summary>
        /// Open loop mode
        /// </summary>
        [LocalizableDescriptionAttribute("MotionModesOpenLoop", typeof(ResourceTexts))]
        OpenLoop = 6,
        /// <summary>
        /// Homing mode
        /// </summary>
        [LocalizableDescriptionAttribute("MotionModesHoming", typeof(ResourceTexts))]
        Homing = 7,
    }
}
