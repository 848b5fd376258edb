using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Read Error action types
    /// </summary>
    public enum ReadErrorsActionTypes
    {
        /// <summary>
        /// None action
        /// </summary>
        [LocalizableDescriptionAttribute("ReadErrorsActionTypesNone", typeof(ResourceTexts))]
        None = 0,
        /// <summary>
        /// Map error string to a new object
        /// </summary>
        [LocalizableDescriptionAttribute("ReadErrorsActionTypesMapToNewObject", typeof(ResourceTexts))]
        MapToNewObject
    }
}
