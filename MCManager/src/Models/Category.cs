/*
 * Lists parameter categories, and each member carries a LocalizableDescription naming a key in
 * ResourceTexts. Values run from 0 to 28 with no gaps, and Unknown comes last. C# has no octal
 * literals, so the padding zeros change nothing.
 */
using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models
{
    public enum Category
    {
        /// <summary>
        /// CommandSource is 0, so default(Category) and any unassigned Category field read as
        /// CommandSource, not Unknown.
        /// </summary>
        [LocalizableDescription("CommandSourceCategoryText", typeof(ResourceTexts))]
        CommandSource = 000,
        [LocalizableDescription("ActuatorCategoryText", typeof(ResourceTexts))]
        Actuator = 0001,
        [LocalizableDescription("MotorCategoryText", typeof(ResourceTexts))]
        Motor = 0002,
        /// <summary>
        /// 000003 is plain decimal 3, because the extra zeros are ignored.
        /// </summary>
        [LocalizableDescription("BrakeCategoryText", typeof(ResourceTexts))]
        Brake = 000003,
        [LocalizableDescription("CommutationCategoryText", typeof(ResourceTexts))]
        Commutation = 0004,
        [LocalizableDescription("DigitalEncoderCategoryText", typeof(ResourceTexts))]
        DigitalEncoder = 0005,        
        [LocalizableDescription("SSIAbsoluteEncoderCategoryText", typeof(ResourceTexts))]
        SSIAbsoluteEncoder = 0006,
        [LocalizableDescription("SinCosEncoderCategoryText", typeof(ResourceTexts))]
        SinCosEncoder = 0007,
        [LocalizableDescription("DigitalHallsCategoryText", typeof(ResourceTexts))]
        DigitalHalls = 0008,
        [LocalizableDescription("SensorlessCategoryText", typeof(ResourceTexts))]
        Sensorless = 0009,
        /// <summary>
        /// 0010 is read as decimal ten, not eight as an octal reading would give, which keeps the
        /// sequence contiguous after 0009.
        /// </summary>
        [LocalizableDescription("AnalogHallsCategoryText", typeof(ResourceTexts))]
        AnalogHalls = 0010,
        [LocalizableDescription("AnalogSignalCategoryText", typeof(ResourceTexts))]
        AnalogSignal = 0011,
        /// <summary>
        /// The key TachometerCategoryText does not follow the member name AnalogTachometer, unlike
        /// the keys around it, so searching resources by member name will not find it.
        /// </summary>
        [LocalizableDescription("TachometerCategoryText", typeof(ResourceTexts))]
        AnalogTachometer = 0012,
        [LocalizableDescription("CurrentLoopCategoryText", typeof(ResourceTexts))]
        CurrentLoop = 0013,
        [LocalizableDescription("VelocityLoopCategoryText", typeof(ResourceTexts))]
        VelocityLoop = 0014,
        [LocalizableDescription("PositionLoopCategoryText", typeof(ResourceTexts))]
        PositionLoop = 0015,
        [LocalizableDescription("MotionCategoryText", typeof(ResourceTexts))]
        Motion = 0016,
        [LocalizableDescription("MotionThresholdsCategoryText", typeof(ResourceTexts))]
        MotionThresholds = 0017,
        [LocalizableDescription("ProfilerCategoryText", typeof(ResourceTexts))]
        Profiler = 0018,
        [LocalizableDescription("IOCategoryText", typeof(ResourceTexts))]
        IO = 0019,
        [LocalizableDescription("PDOCategoryText", typeof(ResourceTexts))]
        PDO = 0020,
        [LocalizableDescription("EnableDisableCategoryText", typeof(ResourceTexts))]
        EnableDisable = 0021,
        [LocalizableDescription("MotionLimitsCategoryText", typeof(ResourceTexts))]
        MotionLimits = 0022,
        [LocalizableDescription("SystemProtectionsCategoryText", typeof(ResourceTexts))]
        SystemProtections = 0023,
        [LocalizableDescription("HomingCategoryText", typeof(ResourceTexts))]
        Homing = 0024,
        [LocalizableDescription("FrictionCompensationCategoryText", typeof(ResourceTexts))]
        FrictionCompensation = 0025,
        [LocalizableDescription("ShuntCategoryText", typeof(ResourceTexts))]
        Shunt = 0026,
        [LocalizableDescription("CommunicationsCategoryText", typeof(ResourceTexts))]
        Communications  = 0027,
        /// <summary>
        /// Unknown holds the highest value, 28. A member inserted above it needs its own explicit
        /// number, and Unknown's number must be changed by hand if it is to stay highest.
        /// </summary>
        [LocalizableDescription("UnknownCategoryText", typeof(ResourceTexts))]
        Unknown = 0028
    }
}
