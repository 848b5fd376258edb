/*
 * Enumerations for scope triggers, modes and states, where LocalizableDescription attributes pair
 * each trigger and mode value with a resource key in ResourceTexts.
 */
using MCLocalization.Resources;
using MCManager.ViewModels.ViewHelpers;

namespace MCTools.Models.Scope.Enums
{
	public enum MonitoringTriggers
	{
		[LocalizableDescription("ScopeMonitoringTriggersOnMotion", typeof(ResourceTexts))]
		OnMotion = 0,
	};

	public enum ScopeModes
	{
		[LocalizableDescription("ScopeModesPolling", typeof(ResourceTexts))]
		Polling = 0,
		[LocalizableDescription("ScopeModesMonitoring", typeof(ResourceTexts))]
		Monitoring = 1,
	};

	/// <summary>
	/// Unlike the two enums above, ScopeState values carry no localizable description.
	/// </summary>
	public enum ScopeState
	{
		IDLE,
		Preparing,
		WaitingForTrigger,
		FillingEntries,
		CollectingData,
	}
}
