using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Drive State Machine states
    /// </summary>
    public enum StateMachine
    {
        /// <summary>
        /// Not ready to switch on state
        /// </summary>
        [LocalizableDescriptionAttribute("NotReadyToSwitchOn", typeof(ResourceTexts))]
        NotReadyToSwitchOn = 0,
        /// <summary>
        /// Switch on disabled state
        /// </summary>
        [LocalizableDescriptionAttribute("SwitchOnDisabled", typeof(ResourceTexts))]
        SwitchOnDisabled = 1,
        /// <summary>
        /// Ready to switch on state
        /// </summary>
        [LocalizableDescriptionAttribute("ReadyToSwitchOn", typeof(ResourceTexts))]
        ReadyToSwitchOn = 2,
        /// <summary>
        /// Switched on state
        /// </summary>
        [LocalizableDescriptionAttribute("SwitchedOn", typeof(ResourceTexts))]
        SwitchedOn = 3,
        /// <summary>
        /// Operation enabled state
        /// </summary>
        [LocalizableDescriptionAttribute("OperationEnabled", typeof(ResourceTexts))]
        OperationEnabled = 4,
        /// <summary>
        /// Quick stop active state
        /// </summary>
        [LocalizableDescriptionAttribute("QuickStopActive", typeof(ResourceTexts))]
        QuickStopActive = 5,
        /// <summary>
        /// Fault reaction active state
        /// </summary>
        [LocalizableDescriptionAttribute("FaultReactionActive", typeof(ResourceTexts))]
        FaultReactionActive = 6,
        /// <summary>
        /// Fault state
        /// </summary>
        [LocalizableDescriptionAttribute("Fault", typeof(ResourceTexts))]
        Fault = 7,
        /// <summary>
        /// Unknown state, used when the state machine isn't working in a standard way
        /// </summary>
        [LocalizableDescriptionAttribute("Unknown", typeof(ResourceTexts))]
        Unknown = 8,
    }
}
