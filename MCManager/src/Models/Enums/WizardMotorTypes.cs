using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Motor types of the driver used by motor wizard
    /// </summary>
    public enum WizardMotorTypes : ushort
    {
        /// <summary>
        /// Squirrel cage induction
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesSquirrelCageInduction", typeof(ResourceTexts))]
        SquirrelCageInduction = 0,
        /// <summary>
        /// Stepper
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesStepper", typeof(ResourceTexts))]
        Stepper = 1,
        /// <summary>
        /// Rotary brushless
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesRotaryBrushless", typeof(ResourceTexts))]
        RotaryBrushless = 2,
        /// <summary>
        /// Rotary dc brushed
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesBrushed", typeof(ResourceTexts))]
        RotaryBrushed = 3,
        /// <summary>
        /// Rotary Voice Coil
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesRotaryVoiceCoil", typeof(ResourceTexts))]
        RotaryVoiceCoil = 4,
        /// <summary>
        /// Linear brushless
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesLinearBrushless", typeof(ResourceTexts))]
        LinearBrushless = 5,
        /// <summary>
        /// Linear Voice Coil
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesLinearVoiceCoil", typeof(ResourceTexts))]
        LinearVoiceCoil = 6,
        /// <summary>
        /// Linear dc brushed
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesLinearDCBrushed", typeof(ResourceTexts))]
        LinearBrushed = 7,
    }
}
