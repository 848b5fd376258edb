using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Operation modes of the driver
    /// </summary>
    public enum OperationMode : sbyte
    {
        /// <summary>
        /// Motor open loop vector
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeOpenLoopVector", typeof(ResourceTexts))]
        OpenLoopVector = -2,
        /// <summary>
        /// Motor open loop scalar
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeOpenLoopScalar", typeof(ResourceTexts))]
        OpenLoopScalar = -1,
        /// <summary>
        /// No operation mode (CiA 402 mode 0)
        /// </summary>
        NoOperationMode = 0,
        /// <summary>
        /// Position operation mode
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeProfilePosition", typeof(ResourceTexts))]
        ProfilePosition = 1,
        /// <summary>
        /// Velocity operation mode
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeProfileVelocity", typeof(ResourceTexts))]
        ProfileVelocity = 3,
        /// <summary>
        /// Torque operation mode
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeProfileTorque", typeof(ResourceTexts))]
        ProfileTorque = 4,
        /// <summary>
        /// Homing operation mode
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeHoming", typeof(ResourceTexts))]
        Homing = 6,
        /// <summary>
        /// InterpolatedPosition operation mode
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeInterpolatedPosition", typeof(ResourceTexts))]
        InterpolatedPosition = 7,
        /// <summary>
        /// CyclicSyncPosition operation mode
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeCyclicSyncPosition", typeof(ResourceTexts))]
        CyclicSyncPosition = 8,
        /// <summary>
        /// CyclicSyncVelocity operation mode
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeCyclicSyncVelocity", typeof(ResourceTexts))]
        CyclicSyncVelocity = 9,
        /// <summary>
        /// CyclicSyncTorque operation mode
        /// </summary>
        [LocalizableDescriptionAttribute("OperationModeCyclicSyncTorque", typeof(ResourceTexts))]
        CyclicSyncTorque = 10,
    }
}
