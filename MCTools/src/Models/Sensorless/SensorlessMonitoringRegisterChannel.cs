/*
 * Holds the display settings of one sensorless monitoring channel: a brush, a color, a name, a
 * register, units and an offset, with change notifications for the editable ones.
 */
using System.Windows.Media;

namespace MCTools.Models.Sensorless
{
    /// <summary>
    /// ChannelBrush and DisplayName are fixed at construction. Color, Register, Units and Offset
    /// can be changed and notify bindings. The brush and Color are stored separately, so changing
    /// Color leaves ChannelBrush as it was.
    /// </summary>
    internal class SensorlessMonitoringRegisterChannel : Telerik.Windows.Controls.ViewModelBase, ISensorlessMonitoringChannel
    {
        public SensorlessMonitoringRegisterChannel(SolidColorBrush channelBrush, Color color, string displayName, string register, string units, string offset)
        {
            _channelBrush = channelBrush;
            _color = color;
            _displayName = displayName;
            _register = register;
            _units = units;
            _offset = offset;
        }

        private SolidColorBrush _channelBrush;
        public SolidColorBrush ChannelBrush { get { return _channelBrush; } }

        private Color _color;
        public Color Color { get { return _color; } set { _color = value; OnPropertyChanged("Color"); } }

        private string _displayName;
        public string DisplayName { get { return _displayName; } }

        private string _register;
        public string Register { get { return _register; } set { _register = value; OnPropertyChanged("Register"); } }

        private string _units;
        public string Units { get { return _units; } set { _units = value; OnPropertyChanged("Units"); } }

        private string _offset;
        public string Offset { get { return _offset; } set { _offset = value; OnPropertyChanged("Offset"); } }
    }
}
