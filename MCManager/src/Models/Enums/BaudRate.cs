/*
 * Lists bit rates from 1M down to 50k. Each key repeats its member name without the underscore.
 */
using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    public enum BaudRate
    {
        [LocalizableDescription("BaudRate1M", typeof(ResourceTexts))]
        BaudRate_1M = 0000,
        /// <summary>
        /// Numbering jumps from 0 to 2 and no member holds 1, so Enum.IsDefined(typeof(BaudRate),
        /// 1) returns false, and casting 1 gives an unnamed value.
        /// </summary>
        [LocalizableDescription("BaudRate500k", typeof(ResourceTexts))]
        BaudRate_500k = 0x0002,
        [LocalizableDescription("BaudRate250k", typeof(ResourceTexts))]
        BaudRate_250k = 0x0003,
        [LocalizableDescription("BaudRate125k", typeof(ResourceTexts))]
        BaudRate_125k = 0x0004,
        [LocalizableDescription("BaudRate100k", typeof(ResourceTexts))]
        BaudRate_100k = 0005,
        [LocalizableDescription("BaudRate50k", typeof(ResourceTexts))]
        BaudRate_50k = 0006
    }
}
