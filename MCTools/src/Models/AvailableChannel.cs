/*
 * Holds one register offered for selection, with its display name, register type, units, colour
 * and target chart. Colour, selection and chart raise change notifications so the dialog can bind
 * to them.
 */
using MCManager.Models;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCTools.Models
{
	/// <summary>
	/// One register the add-channel dialog offers; a sub-object is named after its parent.
	/// </summary>
	public class AvailableChannel : ViewModelBase
	{
		private Color _channelColor;
		private bool _isSelected;
		private int _selectedChart;

		public AvailableChannel(MCObject obj, string parentName, RegisterType type, string units, string timeUnits, Color color)
		{
			MCObj = obj;
			// With parent "Axis" and object "Speed" the name becomes "Axis - Speed"; a null or
			// empty parent leaves the object's own name.
			Name = string.IsNullOrEmpty(parentName) ? obj.Name : parentName + " - " + obj.Name;
			RegType = type;
			Units = units;
			TimeUnits = timeUnits;
			_channelColor = color;
			// New entries target chart 1 by default.
			_selectedChart = 1;
		}

		public string Name { get; private set; }
		public MCObject MCObj { get; private set; }
		public RegisterType RegType { get; private set; }
		public string Units { get; private set; }
		public string TimeUnits { get; private set; }

		public Color ChannelColor
		{
			get { return _channelColor; }
			set { _channelColor = value; OnPropertyChanged("ChannelColor"); }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set { _isSelected = value; OnPropertyChanged("IsSelected"); }
		}

		public int SelectedChart
		{
			get { return _selectedChart; }
			set { _selectedChart = value; OnPropertyChanged("SelectedChart"); }
		}
	}
}
