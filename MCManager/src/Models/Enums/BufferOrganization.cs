/*
 * Has a single byte-backed member, FIFO = 0, which is also default(BufferOrganization).
 */
using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    public enum BufferOrganization : byte
    {
        [LocalizableDescription("BufferOrganizationFIFO", typeof(ResourceTexts))]
        FIFO = 0
    }
}
