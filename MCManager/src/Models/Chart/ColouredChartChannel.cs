/*
 * Pairs a Brush with a list of ChartPoint values for one chart series, as a Telerik ViewModelBase
 * whose setters announce changes by property name.
 */
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MCManager.Models.Chart
{
    public class ColouredChartChannel : ViewModelBase
    {
        private RadObservableCollection<ChartPoint> _chartPoints;
        private Brush _channelBrush;
        public ColouredChartChannel(Brush channelBrush)
        {
            _channelBrush = channelBrush;
            // The list starts empty rather than null, so points can be added at once. Adding
            // points is reported by the collection itself, not by the ChartPoints setter.
            _chartPoints = new RadObservableCollection<ChartPoint>();
        }
        public RadObservableCollection<ChartPoint> ChartPoints
        {
            get { return _chartPoints; }
            set
            {
                // No equality check is made, so the notice fires even when the same instance is
                // assigned again.
                _chartPoints = value;
                OnPropertyChanged("ChartPoints");
            }
        }
        public Brush ChannelBrush
        {
            get { return _channelBrush; }
            set
            {
                _channelBrush = value;
                OnPropertyChanged("ChannelBrush"); 
            }
        }
    }
}
