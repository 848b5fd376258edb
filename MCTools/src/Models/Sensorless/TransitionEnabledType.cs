namespace MCTools.Models.Sensorless
{
	/// <summary>
	/// Value written to the sensors' open/close loop transition setting.
	/// </summary>
	public enum TransitionEnabledType : byte
	{
		Disabled = 0,
		EnablesTransitionToCloseLoop = 1,
	}
}
