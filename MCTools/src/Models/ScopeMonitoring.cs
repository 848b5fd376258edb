/*
 * Declares two callbacks: one receives the observable scope channel collection, the other takes
 * nothing.
 */
using System.Collections.ObjectModel;

using MCTools.ViewModels;

namespace MCTools.Models
{
	public delegate void UpdateChannelsDelegate(ObservableCollection<IScopeChannel> channels);
	public delegate void UpdateMonitoringProgressDelegate();
}
