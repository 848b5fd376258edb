using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;
namespace MCManager.Models.Enums
{
    /// <summary>
    /// Types of homing methods
    /// </summary>
    public enum HomingMethods : sbyte
    {
        /// <summary>
        /// Positive following error
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveFollowingError", typeof(ResourceTexts))]
        PositiveFollowingError = -8,
        /// <summary>
        /// Negative following error
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeFollowingError", typeof(ResourceTexts))]
        NegativeFollowingError = -7,
        /// <summary>
        /// Positive following error and index pulse
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveFollowingErrorAndIndexPulse", typeof(ResourceTexts))]
        PositiveFollowingErrorAndIndexPulse = -6,
        /// <summary>
        /// Negative following error and index pulse
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeFollowingErrorAndIndexPulse", typeof(ResourceTexts))]
        NegativeFollowingErrorAndIndexPulse = -5,
        /// <summary>
        /// Positive mechanical limit
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveMechanicalLimit", typeof(ResourceTexts))]
        PositiveMechanicalLimit = -4,
        /// <summary>
        /// Negative mechanical limit
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeMechanicalLimit", typeof(ResourceTexts))]
        NegativeMechanicalLimit = -3,
        /// <summary>
        /// Positive mechanical limit and index pulse
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveMechanicalLimitAndIndexPulse", typeof(ResourceTexts))]
        PositiveMechanicalLimitAndIndexPulse = -2,
        /// <summary>
        /// Negative mechanical limit and index pulse
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeMechanicalLimitAndIndexPulse", typeof(ResourceTexts))]
        NegativeMechanicalLimitAndIndexPulse = -1,
        /// <summary>
        /// Negative limit switch and index pulse
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeLimitSwitchAndIndexPulse", typeof(ResourceTexts))]
        NegativeLimitSwitchAndIndexPulse = 1,
        /// <summary>
        /// Positive limit switch and index pulse
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveLimitSwitchAndIndexPulse", typeof(ResourceTexts))]
        PositiveLimitSwitchAndIndexPulse = 2,
        /// <summary>
        /// Positive home switch and index pulse initial to the left
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveHomeSwitchAndIndexPulseLeftHome", typeof(ResourceTexts))]
        PositiveHomeSwitchAndIndexPulseLeftHome = 3,
        /// <summary>
        /// Positive home switch and index pulse initial to the right
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveHomeSwitchAndIndexPulseRightHome", typeof(ResourceTexts))]
        PositiveHomeSwitchAndIndexPulseRightHome = 4,
        /// <summary>
        /// Negative home switch and index pulse initial to the right
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeHomeSwitchAndIndexPulseRightHome", typeof(ResourceTexts))]
        NegativeHomeSwitchAndIndexPulseRightHome = 5,
        /// <summary>
        /// Negative home switch and index pulse initial to the left
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeHomeSwitchAndIndexPulseLeftHome", typeof(ResourceTexts))]
        NegativeHomeSwitchAndIndexPulseLeftHome = 6,
        /// <summary>
        /// Negative limit switch
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeLimitSwitch", typeof(ResourceTexts))]
        NegativeLimitSwitch = 17,
        /// <summary>
        /// Positive limit switch
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveLimitSwitch", typeof(ResourceTexts))]
        PositiveLimitSwitch = 18,
        /// <summary>
        /// Positive limit switch plus home switch initial to the left
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveHomeSwitchLeft", typeof(ResourceTexts))]
        PositiveHomeSwitchLeft = 19,
        /// <summary>
        /// Positive limit switch plus home switch initial to the right
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveHomeSwitchRight", typeof(ResourceTexts))]
        PositiveHomeSwitchRight = 20,
        /// <summary>
        /// Negative limit plus home switch initial to the right
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeHomeSwitchRight", typeof(ResourceTexts))]
        NegativeHomeSwitchRight = 21,
        /// <summary>
        /// Negative limit plus home switch initial to the left
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeHomeSwitchLeft", typeof(ResourceTexts))]
        NegativeHomeSwitchLeft = 22,
        /// <summary>
        /// Negative extrema context index pulse
        /// </summary>
        [LocalizableDescriptionAttribute("NegativeIndexPulse", typeof(ResourceTexts))]
        NegativeIndexPulse = 33,
        /// <summary>
        /// Positive extrema context index pulse
        /// </summary>
        [LocalizableDescriptionAttribute("PositiveIndexPulse", typeof(ResourceTexts))]
        PositiveIndexPulse = 34,
        /// <summary>
        /// Current position
        /// </summary>
        [LocalizableDescriptionAttribute("CurrentPosition", typeof(ResourceTexts))]
        CurrentPosition = 35,
    }
}
