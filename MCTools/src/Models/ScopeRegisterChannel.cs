/*
 * Carries the register object, its register type and unit labels, and the point collection that
 * the scope's worker fills. Colour, chart and enabled flag notify bound views on change.
 */
using MCManager.Models;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MCTools.Models
{
	/// <summary>
	/// A scope curve fed from one drive register (object and sub-index).
	/// </summary>
	public class ScopeRegisterChannel : ViewModelBase, IScopeChannel
	{
		private Color _color;
		private int _selectedChart;
		private bool _channelEnabled;

		/// <summary>
		/// Shorthand that draws the curve in black.
		/// </summary>
		public ScopeRegisterChannel(MCObject obj, RegisterType type, string units, string timeUnits)
			: this(obj, Colors.Black, type, units, timeUnits)
		{
		}

		public ScopeRegisterChannel(MCObject obj, Color color, RegisterType type, string units, string timeUnits)
		{
			Object = obj;
			_color = color;
			Type = type;
			Units = units;
			TimeUnits = timeUnits;
			_selectedChart = 1;
			// Channels start enabled, so the sampling loop reads them from the first pass;
			// clearing ChannelEnabled drops the channel from later reads.
			_channelEnabled = true;
			// The collection is created once here and never replaced; the scope worker adds to it
			// and clears it on the UI dispatcher.
			ChartPoints = new RadObservableCollection<ScopeChartPoint>();
		}

		/// <summary>
		/// Fixed tag that marks a register channel, as opposed to "_MATH_".
		/// </summary>
		public string ChannelType { get { return "_REGISTER_"; } }
		public MCObject Object { get; private set; }
		public RegisterType Type { get; private set; }
		public string Units { get; private set; }
		public string TimeUnits { get; private set; }
		public RadObservableCollection<ScopeChartPoint> ChartPoints { get; private set; }

		public Color Color
		{
			get { return _color; }
			set { _color = value; OnPropertyChanged("Color"); }
		}

		public int SelectedChart
		{
			get { return _selectedChart; }
			set { _selectedChart = value; OnPropertyChanged("SelectedChart"); }
		}

		public bool ChannelEnabled
		{
			get { return _channelEnabled; }
			set { _channelEnabled = value; OnPropertyChanged("ChannelEnabled"); }
		}
	}
}
