using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Internal generator function type
    /// </summary>
    public enum InternalGeneratorFunctionType : byte
    {
        /// <summary>
        /// Sinusoidal
        /// </summary>
        [LocalizableDescriptionAttribute("InternalGeneratorFunctionTypeSinusoidal", typeof(ResourceTexts))]
        Sinusoidal = 0,
        /// <summary>
        /// Square
        /// </summary>
        [LocalizableDescriptionAttribute("InternalGeneratorFunctionTypeSquare", typeof(ResourceTexts))]
        Square = 2
    }
}
