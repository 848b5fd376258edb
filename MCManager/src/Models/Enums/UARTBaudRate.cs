using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// UART BaudRates
    /// </summary>
    public enum UARTBaudRate
    {
        /// <summary>
        /// 115200 bits/s
        /// </summary>
        [LocalizableDescriptionAttribute("UARTBaudRate115200bps", typeof(ResourceTexts))]
        BaudRate_115200bps = 0,
        /// <summary>
        /// 9600 bits/s
        /// </summary>
        [LocalizableDescriptionAttribute("UARTBaudRate9600bps", typeof(ResourceTexts))]
        BaudRate_9600bps = 1,
    }
}
