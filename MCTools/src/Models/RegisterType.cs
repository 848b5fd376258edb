namespace MCTools.Models
{
	/// <summary>
	/// Tells a scope channel how a register's raw value is turned into user units: Position,
	/// Velocity, Acceleration and Torque use the drive's units converter, Current is scaled
	/// against the rated current, Motion follows the current operation mode, and Regular and
	/// OpenLoop keep the raw number.
	/// </summary>
	public enum RegisterType
	{
		Position,
		Velocity,
		Acceleration,
		Torque,
		Current,
		Motion,
		Regular,
		OpenLoop,
	}
}
