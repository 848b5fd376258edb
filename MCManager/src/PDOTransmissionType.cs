/*
 * Transmission-type codes for both prefixes in one sequence: members prefixed TPDO take 0 to 3,
 * and members prefixed RPDO take 4 and 5. The value range alone therefore separates the two
 * groups, and each member carries a ResourceTexts key.
 */
using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager
{
    public enum PDOTransmissionType
    {
        [LocalizableDescription("TransmissionTypeTPDOSyncAcyclicText", typeof(ResourceTexts))]
        TPDOSyncAcyclic = 000,
        [LocalizableDescription("TransmissionTypeTPDOSyncCyclicText", typeof(ResourceTexts))]
        TPDOSyncCyclic = 0001,
        [LocalizableDescription("TransmissionTypeTPDORTROnlyText", typeof(ResourceTexts))]
        TPDORTROnly = 0002,
        [LocalizableDescription("TransmissionTypeTPDOEventDrivenText", typeof(ResourceTexts))]
        TPDOEventDriven = 0003,
        /// <summary>
        /// Numbering continues from the TPDO members rather than restarting, so RPDOSync is 4, not
        /// 0.
        /// </summary>
        [LocalizableDescription("TransmissionTypeRPDOSyncText", typeof(ResourceTexts))]
        RPDOSync = 0004,
        [LocalizableDescription("TransmissionTypeRPDOAsyncText", typeof(ResourceTexts))]
        RPDOAsync = 0005
    }
}
