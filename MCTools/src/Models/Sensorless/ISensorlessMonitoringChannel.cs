/*
 * Channel contract: settable color, read-only brush and display name, plus register, units and
 * offset held as strings.
 */
using System.Windows.Media;

namespace MCTools.Models.Sensorless
{
	public interface ISensorlessMonitoringChannel
	{
		Color Color { get; set; }
		SolidColorBrush ChannelBrush { get; }
		string DisplayName { get; }
		string Register { get; set; }
		string Units { get; set; }
		string Offset { get; set; }
	}
}
