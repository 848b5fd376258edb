/*
 * Builds a scope with three register channels, each taken from one of the given object indexes at
 * sub-index 0x0. All three share one register type and are added to Channels in the order actual,
 * demand, third. The vertical axis title names the quantity and its unit from the controller's
 * units converter.
 */
using MCManager.Models;
using MCTools.Models.Scope;

namespace MCTools.Models.Motion
{
	/// <summary>
	/// Scope of the move window: the actual, target and demand registers of one quantity, all
	/// of one register type.
	/// </summary>
	public class MotionScopeModel : ScopeModel
	{
		private readonly RegisterType _registerType;

		public MotionScopeModel(MotionController motionController, string actualIndex, string demandIndex, string thirdIndex, RegisterType registerType)
			: base(motionController)
		{
			_registerType = registerType;
			// Each channel gets units "c" and time units "s" whatever the register type; the
			// Channels list is what the sampling loop reads.
			MotionActualChannel = new ScopeRegisterChannel(_motionController.getObjectByIndex(actualIndex, "0x0"), registerType, "c", "s");
			MotionDemandChannel = new ScopeRegisterChannel(_motionController.getObjectByIndex(demandIndex, "0x0"), registerType, "c", "s");
			MotionThirdChannel = new ScopeRegisterChannel(_motionController.getObjectByIndex(thirdIndex, "0x0"), registerType, "c", "s");
			Channels.Add(MotionActualChannel);
			Channels.Add(MotionDemandChannel);
			Channels.Add(MotionThirdChannel);
		}

		public ScopeRegisterChannel MotionActualChannel { get; private set; }
		public ScopeRegisterChannel MotionDemandChannel { get; private set; }
		public ScopeRegisterChannel MotionThirdChannel { get; private set; }

		public string ChartVerticalAxisTitle
		{
			get
			{
				switch (_registerType)
				{
					case RegisterType.Position:
						return "Position (" + _motionController.UnitsConverter.PositionUnit + ")";
					case RegisterType.Velocity:
						return "Velocity (" + _motionController.UnitsConverter.VelocityUnit + ")";
					case RegisterType.Torque:
						return "Torque (" + _motionController.UnitsConverter.RotaryTorqueUnit + ")";
				}
				// Register types other than position, velocity and torque get an empty title.
				return "";
			}
		}
	}
}
