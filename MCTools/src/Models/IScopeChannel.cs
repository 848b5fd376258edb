using System.Windows.Media;
using Telerik.Windows.Data;

namespace MCTools.Models
{
	/// <summary>
	/// One curve of a scope. ChannelType is "_REGISTER_" for a drive register and "_MATH_" for a
	/// computed channel.
	/// </summary>
	public interface IScopeChannel
	{
		string ChannelType { get; }
		Color Color { get; set; }
		int SelectedChart { get; set; }
		bool ChannelEnabled { get; set; }
		RegisterType Type { get; }
		RadObservableCollection<ScopeChartPoint> ChartPoints { get; }
	}
}
