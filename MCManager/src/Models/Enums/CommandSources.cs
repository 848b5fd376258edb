/*
 * Command-source codes stored in a byte, each tagged with a ResourceTexts key. Network is 0x00, so
 * it is the default.
 */
using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    public enum CommandSources : byte
    {
        [LocalizableDescription("CommandSourcesNetwork", typeof(ResourceTexts))]
        Network = 0x00,
        [LocalizableDescription("CommandSourcesAnalogInput", typeof(ResourceTexts))]
        AnalogInput = 0x01,
        [LocalizableDescription("CommandSourcesPWM", typeof(ResourceTexts))]
        PWM = 0x02,
        [LocalizableDescription("CommandSourcesStepAndDirection", typeof(ResourceTexts))]
        StepAndDirection = 0x03,
        /// <summary>
        /// The values skip 4: StepAndDirection is 3 and ElectronicGearing is 5. A raw 4 therefore
        /// matches no member, and Enum.IsDefined returns false for it.
        /// </summary>
        [LocalizableDescription("CommandSourcesElectronicGearing", typeof(ResourceTexts))]
        ElectronicGearing = 0x05,
        [LocalizableDescription("CommandSourcesInternalGenerator", typeof(ResourceTexts))]
        InternalGenerator = 0x06
    }
}
