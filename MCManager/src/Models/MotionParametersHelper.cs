/*
 * Decides, for one motion controller, which groups of configuration parameters apply under its
 * current operation mode and loop settings. Each leaf predicate returns false when the controller
 * or its ConfigHelper is null. Otherwise it switches on MotionSettings.OperationMode, and a few
 * also read the "Yes"/"No" strings in LoopsConfigSettings. Aggregate predicates such as
 * AreLimitsConfigurable, AreThresholdsConfigurable, IsProfilerConfigurable and
 * IsTargetsSourceConfigurable OR several leaves together, so a group counts as configurable when
 * at least one member does. The class holds no state, so calls can come in any order and can be
 * repeated after the mode changes.
 */
using static System.Windows.Visibility;
using MCManager.Models.Enums;
using System.Windows;
using System;

namespace MCManager.Models
{
    /// <summary>
    /// Only static predicates are declared here, so callers need no instance and every answer is
    /// computed fresh from the controller passed in.
    /// </summary>
    public class MotionParametersHelper
    {
        /// <summary>
        /// Position limits apply to the three position-driven modes: ProfilePosition,
        /// InterpolatedPosition and CyclicSyncPosition. Every other mode falls to the default
        /// branch and yields false, including the velocity, torque, homing and open-loop modes.
        /// </summary>
        public static Boolean IsMinMaxPositionConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            // Only the controller and its ConfigHelper are checked for null. MotionSettings, and
            // LoopsConfigSettings in some methods, are read directly, so they must be set whenever
            // ConfigHelper is. Every leaf method below uses this same guard and returns false for
            // a null controller.
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Maximum profiler velocity applies in ProfilePosition, ProfileVelocity and Homing. The
        /// interpolated, cyclic-sync and open-loop modes return false.
        /// </summary>
        public static Boolean IsMaxProfilerVelocityConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Uses the same three modes as IsMaxProfilerVelocityConfigurable, so the two results
        /// always agree for the same controller.
        /// </summary>
        public static Boolean IsMaxProfilerAccelerationAndDecelerationConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Torque limits depend on both the mode and the torque-loop switch. The two torque modes
        /// return true unconditionally. The six position and velocity modes return true only when
        /// EnableTorqueLoopValue equals "Yes". Open-loop and unlisted modes return false.
        /// </summary>
        public static Boolean IsMinMaxTorqueConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileTorque:
                    case OperationMode.CyclicSyncTorque:
                        returnValue = true;
                        break;
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                    case OperationMode.CyclicSyncVelocity:
                        // This is an exact, case-sensitive string comparison, so "yes", an empty
                        // string or null all count as not enabled. Example: CyclicSyncVelocity
                        // gives false with "No" and true with "Yes".
                        if (motionController.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue == "Yes")
                        {
                            returnValue = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// True in exactly one combination: ProfilePosition with EnableTorqueLoopValue equal to
        /// "Yes". Any other mode, or ProfilePosition with any other loop value, gives false.
        /// </summary>
        public static Boolean IsMaxTorqueAtCteSpeedConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                if (motionController.ConfigHelper.MotionSettings.OperationMode == OperationMode.ProfilePosition &&
                   motionController.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue == "Yes")
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// True if any limit parameter applies, and the || chain stops at the first true term.
        /// Example: ProfileTorque fails the position, velocity and acceleration checks and returns
        /// true at IsMinMaxTorqueConfigurable. OpenLoopScalar fails all five checks and returns
        /// false.
        /// </summary>
        public static Boolean AreLimitsConfigurable(MotionController motionController)
        {
            return  IsMinMaxPositionConfigurable(motionController)               ||
                    IsMaxProfilerVelocityConfigurable(motionController)          ||
                    IsMaxProfilerAccelerationAndDecelerationConfigurable(motionController)     ||
                    IsMinMaxTorqueConfigurable(motionController)                ||
                    IsMaxTorqueAtCteSpeedConfigurable(motionController);
        }
        /// <summary>
        /// The position window applies to ProfilePosition and InterpolatedPosition only.
        /// CyclicSyncPosition returns false here, unlike in the following-error checks below.
        /// </summary>
        public static Boolean IsPositionWindowConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.InterpolatedPosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Same mode set as IsPositionWindowConfigurable, so the window and its time are always
        /// offered together.
        /// </summary>
        public static Boolean IsPositionWindowTimeConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.InterpolatedPosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Following error applies to all three position modes, CyclicSyncPosition included.
        /// </summary>
        public static Boolean IsFollowingErrorWindowConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Same mode set as IsFollowingErrorWindowConfigurable, so the window and its timeout
        /// always agree.
        /// </summary>
        public static Boolean IsFollowingErrorTimeoutConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// The velocity window applies to ProfileVelocity and CyclicSyncVelocity. Homing is not
        /// included, unlike in the velocity-threshold checks.
        /// </summary>
        public static Boolean IsVelocityWindowConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileVelocity:
                    case OperationMode.CyclicSyncVelocity:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Same modes as IsVelocityWindowConfigurable.
        /// </summary>
        public static Boolean IsVelocityWindowTimeConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileVelocity:
                    case OperationMode.CyclicSyncVelocity:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// The velocity threshold applies to ProfileVelocity and Homing. CyclicSyncVelocity returns
        /// false here, although it returns true for the velocity window.
        /// </summary>
        public static Boolean IsVelocityThresholdConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Same modes as IsVelocityThresholdConfigurable.
        /// </summary>
        public static Boolean IsVelocityThresholdTimeConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// The torque window applies to ProfileTorque and CyclicSyncTorque, whatever the
        /// torque-loop setting.
        /// </summary>
        public static Boolean IsTorqueWindowConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileTorque:
                    case OperationMode.CyclicSyncTorque:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Same modes as IsTorqueWindowConfigurable.
        /// </summary>
        public static Boolean IsTorqueWindowTimeConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileTorque:
                    case OperationMode.CyclicSyncTorque:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// True if any threshold applies. Each window/time pair shares one mode set, so the result
        /// is decided by the position, following-error, velocity and torque families. Example:
        /// Homing reaches true only at IsVelocityThresholdConfigurable. OpenLoopVector and
        /// OpenLoopScalar fail every term and return false.
        /// </summary>
        public static Boolean AreThresholdsConfigurable(MotionController motionController)
        {
            return  IsPositionWindowConfigurable(motionController)          ||
                    IsPositionWindowTimeConfigurable(motionController)      ||
                    IsFollowingErrorWindowConfigurable(motionController)    ||
                    IsFollowingErrorTimeoutConfigurable(motionController)   ||
                    IsVelocityWindowConfigurable(motionController)          ||
                    IsVelocityWindowTimeConfigurable(motionController)      ||
                    IsVelocityThresholdConfigurable(motionController)       ||
                    IsVelocityThresholdTimeConfigurable(motionController)   ||
                    IsTorqueWindowConfigurable(motionController)            ||
                    IsTorqueWindowTimeConfigurable(motionController);
        }
        /// <summary>
        /// Profile velocity applies only in ProfilePosition.
        /// </summary>
        public static Boolean IsProfileVelocityConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Profile acceleration and deceleration apply in ProfilePosition and ProfileVelocity.
        /// Homing returns false here, although it returns true for the maximum profiler
        /// acceleration.
        /// </summary>
        public static Boolean IsProfileAccelerationAndDecelerationConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Torque slope applies only in ProfileTorque.
        /// </summary>
        public static Boolean IsTorqueSlopeConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileTorque:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Together the three checks cover ProfilePosition, ProfileVelocity and ProfileTorque.
        /// Example: CyclicSyncTorque fails all three and returns false.
        /// </summary>
        public static Boolean IsProfilerConfigurable(MotionController motionController)
        {
            return  IsProfileVelocityConfigurable(motionController)                 ||
                    IsProfileAccelerationAndDecelerationConfigurable(motionController)    ||
                    IsTorqueSlopeConfigurable(motionController);
        }
        /// <summary>
        /// Polarity applies to all ten listed modes, including the two open-loop modes. Only an
        /// unlisted mode, or a null controller or ConfigHelper, returns false.
        /// </summary>
        public static Boolean IsSystemPolarityConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.OpenLoopVector:
                    case OperationMode.OpenLoopScalar:
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.ProfileTorque:
                    case OperationMode.Homing:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                    case OperationMode.CyclicSyncVelocity:
                    case OperationMode.CyclicSyncTorque:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// The network command source applies to nine modes: the polarity list minus Homing.
        /// </summary>
        public static Boolean IsNetworkConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.OpenLoopVector:
                    case OperationMode.OpenLoopScalar:
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.ProfileTorque:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                    case OperationMode.CyclicSyncVelocity:
                    case OperationMode.CyclicSyncTorque:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Analog input applies to the network modes minus InterpolatedPosition, which leaves eight
        /// modes.
        /// </summary>
        public static Boolean IsAnalogInputConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.OpenLoopVector:
                    case OperationMode.OpenLoopScalar:
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.ProfileTorque:
                    case OperationMode.CyclicSyncPosition:
                    case OperationMode.CyclicSyncVelocity:
                    case OperationMode.CyclicSyncTorque:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Same eight modes as IsAnalogInputConfigurable.
        /// </summary>
        public static Boolean IsPWMConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.OpenLoopVector:
                    case OperationMode.OpenLoopScalar:
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.ProfileTorque:
                    case OperationMode.CyclicSyncPosition:
                    case OperationMode.CyclicSyncVelocity:
                    case OperationMode.CyclicSyncTorque:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Step and direction input applies only in ProfilePosition.
        /// </summary>
        public static Boolean IsStepAndDirectionConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Electronic gearing applies in ProfilePosition and CyclicSyncPosition.
        /// </summary>
        public static Boolean IsElectronicGearingConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.CyclicSyncPosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Same two modes as IsElectronicGearingConfigurable.
        /// </summary>
        public static Boolean IsInternalSignalGeneratorConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.CyclicSyncPosition:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// True if at least one command source applies. The network check alone already covers nine
        /// modes, so only Homing, an unlisted mode, or a null controller or ConfigHelper gives
        /// false.
        /// </summary>
        public static Boolean IsTargetsSourceConfigurable(MotionController motionController)
        {
            return  IsNetworkConfigurable(motionController)                 ||
                    IsAnalogInputConfigurable(motionController)             ||
                    IsPWMConfigurable(motionController)                     ||
                    IsStepAndDirectionConfigurable(motionController)        ||
                    IsElectronicGearingConfigurable(motionController)       ||
                    IsInternalSignalGeneratorConfigurable(motionController);
        }
        /// <summary>
        /// Routes one command source to its matching leaf check. No null check is needed here
        /// because each leaf does its own. A CommandSources value outside the six cases returns
        /// false. Example: ElectronicGearing with the controller in ProfileVelocity returns false.
        /// </summary>
        public static Boolean IsSpecificTargetsSourceConfigurable(MotionController motionController, CommandSources commandSources)
        {
            Boolean returnValue = false;
            switch (commandSources)
            {
                case CommandSources.Network:
                    returnValue = IsNetworkConfigurable(motionController);
                    break;
                case CommandSources.AnalogInput:
                    returnValue = IsAnalogInputConfigurable(motionController);
                    break;
                case CommandSources.PWM:
                    returnValue = IsPWMConfigurable(motionController);
                    break;
                case CommandSources.StepAndDirection:
                    returnValue = IsStepAndDirectionConfigurable(motionController);
                    break;
                case CommandSources.ElectronicGearing:
                    returnValue = IsElectronicGearingConfigurable(motionController);
                    break;
                case CommandSources.InternalGenerator:
                    returnValue = IsInternalSignalGeneratorConfigurable(motionController);
                    break;
                default:
                    break;
            }

            return returnValue;
        }
        /// <summary>
        /// The position loop applies unconditionally in the three position modes. In
        /// ProfileVelocity, Homing and CyclicSyncVelocity it applies only when
        /// VelocityModeUsePositionLoopValue equals "Yes".
        /// </summary>
        public static Boolean IsPositionLoopConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                        returnValue = true;
                        break;
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                    case OperationMode.CyclicSyncVelocity:
                        // Together with IsVelocityLoopConfigurable this splits the three
                        // velocity-driven modes. "Yes" offers the position loop, "No" offers the
                        // velocity loop, and any other string, including null, offers neither.
                        if (motionController.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue == "Yes")
                        {
                            returnValue = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// The velocity loop is offered only in ProfileVelocity, Homing and CyclicSyncVelocity, and
        /// only when the switch reads exactly "No". Position, torque and open-loop modes always
        /// return false.
        /// </summary>
        public static Boolean IsVelocityLoopConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                    case OperationMode.CyclicSyncVelocity:
                        if(motionController.ConfigHelper.LoopsConfigSettings.VelocityModeUsePositionLoopValue == "No")
                        {
                            returnValue = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Lists the same eight modes as IsTorqueLoopEnableConfigurable but also requires
        /// EnableTorqueLoopValue to be "Yes", even in the torque modes. Example: ProfileTorque with
        /// "No" gives false here, yet true from IsMinMaxTorqueConfigurable.
        /// </summary>
        public static Boolean IsTorqueLoopConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.ProfileTorque:
                    case OperationMode.Homing:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                    case OperationMode.CyclicSyncVelocity:
                    case OperationMode.CyclicSyncTorque:
                        if (motionController.ConfigHelper.LoopsConfigSettings.EnableTorqueLoopValue == "Yes")
                        {
                            returnValue = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Decides whether the torque-loop switch itself can be edited. It ignores the switch's
        /// current value, so in these eight modes the switch stays editable after it is set to
        /// "No".
        /// </summary>
        public static Boolean IsTorqueLoopEnableConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.ProfileTorque:
                    case OperationMode.Homing:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                    case OperationMode.CyclicSyncVelocity:
                    case OperationMode.CyclicSyncTorque:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Decides whether the VelocityModeUsePositionLoopValue switch can be edited. It returns
        /// true in the three modes where IsPositionLoopConfigurable and IsVelocityLoopConfigurable
        /// read that switch.
        /// </summary>
        public static Boolean IsUsePositionLoopForVelocityModesConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                    case OperationMode.CyclicSyncVelocity:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Lists exactly the six modes in which IsPositionLoopConfigurable can return true, but
        /// ignores VelocityModeUsePositionLoopValue. It therefore tells whether the position loop
        /// could apply depending on that switch. Example: Homing with "No" gives true here but
        /// false from IsPositionLoopConfigurable.
        /// </summary>
        public static Boolean CouldPositionControlBeConfigurable(MotionController motionController)
        {
            Boolean returnValue = false;
            if (motionController != null && motionController.ConfigHelper != null)
            {
                switch (motionController.ConfigHelper.MotionSettings.OperationMode)
                {
                    case OperationMode.ProfilePosition:
                    case OperationMode.ProfileVelocity:
                    case OperationMode.Homing:
                    case OperationMode.InterpolatedPosition:
                    case OperationMode.CyclicSyncPosition:
                    case OperationMode.CyclicSyncVelocity:
                        returnValue = true;
                        break;
                    default:
                        break;
                }
            }

            return returnValue;
        }
    }
}
