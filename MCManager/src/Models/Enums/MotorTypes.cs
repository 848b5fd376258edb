using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Motor types of the driver
    /// </summary>
    public enum MotorTypes : ushort
    {
        /// <summary>
        /// Squirrel cage induction
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesSquirrelCageInduction", typeof(ResourceTexts))]
        SquirrelCageInduction = 7,
        /// <summary>
        /// Stepper
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesStepper", typeof(ResourceTexts))]
        Stepper = 9,
        /// <summary>
        /// Rotary brushless ac
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesRotaryBrushlessAC", typeof(ResourceTexts))]
        RotaryBrushlessAC = 10,
        /// <summary>
        /// Rotary brushless dc
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesRotaryBrushlessDC", typeof(ResourceTexts))]
        RotaryBrushlessDC = 11,
        /// <summary>
        /// Rotary dc brushed
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesDCBrushed", typeof(ResourceTexts))]
        RotaryBrushedDC = 13,
        /// <summary>
        /// Rotary Voice Coil
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesRotaryVoiceCoil", typeof(ResourceTexts))]
        RotaryVoiceCoil = 0x8000,
        /// <summary>
        /// Linear brushless ac
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesLinearBrushlessAC", typeof(ResourceTexts))]
        LinearBrushlessAC = 0x8001,
        /// <summary>
        /// Linear brushless dc
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesLinearBrushlessDC", typeof(ResourceTexts))]
        LinearBrushlessDC = 0x8002,
        /// <summary>
        /// Linear Voice Coil
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesLinearVoiceCoil", typeof(ResourceTexts))]
        LinearVoiceCoil = 0x8003,
        /// <summary>
        /// Linear dc brushed
        /// </summary>
        [LocalizableDescriptionAttribute("MotorTypesLinearDCBrushed", typeof(ResourceTexts))]
        LinearBrushedDC = 0x8004,
        /// <summary>
        /// Generic motor (no drive code known; the sensorless tools check for it)
        /// </summary>
        Generic = 0xFFFF,
    }
}
