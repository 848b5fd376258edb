/*
 * Two sets of string constants for settings checks: the labels of settings fields, and the warning
 * texts shown when a value conflicts with another setting or with a limit. Nothing here links a
 * field to its warning, so any pairing is made by the code that uses these names. Both classes
 * hold only constants and need no instance.
 */
using System.Linq;

namespace MCManager
{
    /// <summary>
    /// Each label is a const, so it is compiled into every assembly that reads it. Changing a text
    /// means rebuilding each of those assemblies.
    /// </summary>
    public class SettingsFields
    {
        public const string DigitalOutputField = "Brake Digital Output";
        public const string InitialAngleDeterminationField = "Initial angle determination method";
        public const string CommutationSensorField = "Commutation sensor";
        public const string MaxCurrentField = "Max Current";
        public const string MaxTorqueField = "Max Torque/Force";
        public const string MaxProfileVelocityField = "Max Profile Velocity";
        public const string MotorRatedCurrentField = "Motor Rated Current";
        public const string PeakCurrentField = "Peak Current";
        public const string PeakTimeField = "Peak Time";
        public const string CycleTimeField = "Cycle Time";
        public const string ProfileVelocityField = "Profile Velocity";
        public const string ProfileAccelerationField = "Profile Acceleration";
        public const string ProfileDecelerationField = "Profile Deceleration";
        public const string PositionUnitField = "Position units";
        public const string VelocityUnitField = "Velocity units";
        public const string AccelerationUnitField = "Acceleration units";
    }

    /// <summary>
    /// The warnings mostly follow the field order above. The cycle time field has two alternative
    /// messages, one worded against peak time and one on its own.
    /// </summary>
    public class WarningMessages
    {
        public const string DigitalOutputWarning = "Digital output selected is wrong";
        public const string CommutationSensorWarning = "Commutation sensor does not match with selected motor";
        public const string InitialAngleWarning = "Initial angle determination method does not fit with commutation sensor";
        public const string MaxCurrentWarningMessage = "Max system current is below motor currents";
        public const string MaxTorqueWarningMessage = "Max system torque/force is below motor max value";
        public const string MaxProfVelocityWarningMessage = "Max profile velocity is above max permissible speed";
        /// <summary>
        /// The motor rated current and peak current warnings share the same text, so the message
        /// alone does not show which field raised it.
        /// </summary>
        public const string MotorRatedCurrentWarningMessage = "Value is above max system current";
        public const string PeakCurrentWarningMessage = "Value is above max system current";
        public const string PeakTimeWarningMessage = "Value is above Cycle Time";
        public const string CycleTimeWarningMessage1 = "Value is below Peak Time";
        public const string CycleTimeWarningMessage2 = "Cycle time is not enough";
        public const string ProfileVelocityWarningMessage = "Velocity is out of limits. Check System Limits setting";
        public const string ProfileAccelerationWarningMessage = "Acceleration is out of limits. Check System Limits setting";
        public const string ProfileDecelerationWarningMessage = "Deceleration is out of limits. Check System Limits setting";
        public const string PositionUnitsWarningMessage = "Position units cannot be estimated from Feedback";
        public const string VelocityUnitsWarningMessage = "Velocity units cannot be estimated from Feedback";
        public const string AccelerationUnitsWarningMessage = "Acceleration units cannot be estimated from Feedback";
    }
 
}
