// Stand-in for Telerik UI for WPF: the cartesian chart. It draws nothing; it holds the axes, series
// and annotations the code sets, and maps a point linearly over the horizontal axis' range.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Charting;
using Telerik.Windows.Controls.ChartView;

namespace Telerik.Charting
{
    public class ScatterDataPoint
    {
        public double XValue { get; set; }
        public double YValue { get; set; }
    }

    public class DataPointCollection<T> : Collection<T> { }

    public struct DataTuple
    {
        public DataTuple(object firstValue) { FirstValue = firstValue; }
        public object FirstValue { get; }
    }

    public struct ValueRange<T>
    {
        public ValueRange(T minimum, T maximum) { Minimum = minimum; Maximum = maximum; }
        public T Minimum { get; }
        public T Maximum { get; }
    }

    public struct RadRect
    {
        public RadRect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
    }
}

namespace Telerik.Windows.Controls.ChartView
{
    public abstract class CartesianAxis : FrameworkElement
    {
        internal RadCartesianChart Chart;
        internal bool IsHorizontal;
    }

    // The range spans the X (horizontal axis) or Y (vertical axis) values of the chart's scatter
    // points; 0..1 while there are none.
    public abstract class NumericalAxis : CartesianAxis
    {
        public ValueRange<double> ActualRange
        {
            get
            {
                var values = Chart?.Series.OfType<ScatterLineSeries>().SelectMany(s => s.DataPoints).Select(p => IsHorizontal ? p.XValue : p.YValue).ToList();
                return values?.Count > 0 ? new ValueRange<double>(values.Min(), values.Max()) : new ValueRange<double>(0, 1);
            }
        }
    }

    public class LinearAxis : NumericalAxis { }
    public class LogarithmicAxis : NumericalAxis { }

    public abstract class CartesianSeries : FrameworkElement { }

    public class ScatterLineSeries : CartesianSeries
    {
        public DataPointCollection<ScatterDataPoint> DataPoints { get; } = new DataPointCollection<ScatterDataPoint>();
    }

    public abstract class CartesianChartAnnotation : FrameworkElement
    {
        public bool ClipToPlotArea { get; set; }
        public int ZIndex { get; set; }
    }

    public class CartesianGridLineAnnotation : CartesianChartAnnotation
    {
        public CartesianAxis Axis { get; set; }
        public object Value { get; set; }
    }

    public class CartesianCustomAnnotation : CartesianChartAnnotation
    {
        public object Content { get; set; }
        public DataTemplate ContentTemplate { get; set; }
        public object HorizontalValue { get; set; }
        public object VerticalValue { get; set; }
    }
}

namespace Telerik.Windows.Controls
{
    [ContentProperty(nameof(Series))]
    public class RadCartesianChart : Control
    {
        public static readonly DependencyProperty HorizontalAxisProperty = DependencyProperty.Register(nameof(HorizontalAxis), typeof(CartesianAxis), typeof(RadCartesianChart),
            new PropertyMetadata(null, (d, e) => Attach((RadCartesianChart)d, e, true)));
        public static readonly DependencyProperty VerticalAxisProperty = DependencyProperty.Register(nameof(VerticalAxis), typeof(CartesianAxis), typeof(RadCartesianChart),
            new PropertyMetadata(null, (d, e) => Attach((RadCartesianChart)d, e, false)));

        public CartesianAxis HorizontalAxis { get => (CartesianAxis)GetValue(HorizontalAxisProperty); set => SetValue(HorizontalAxisProperty, value); }
        public CartesianAxis VerticalAxis { get => (CartesianAxis)GetValue(VerticalAxisProperty); set => SetValue(VerticalAxisProperty, value); }
        public ObservableCollection<CartesianSeries> Series { get; } = new ObservableCollection<CartesianSeries>();
        public ObservableCollection<CartesianChartAnnotation> Annotations { get; } = new ObservableCollection<CartesianChartAnnotation>();

        // The whole control is the plot area.
        public RadRect PlotAreaClip => new RadRect(0, 0, ActualWidth, ActualHeight);

        public DataTuple ConvertPointToData(Point point)
        {
            RadRect plot = PlotAreaClip;
            if (!(HorizontalAxis is NumericalAxis axis)) return new DataTuple(null);
            ValueRange<double> range = axis.ActualRange;
            return new DataTuple(range.Minimum + (point.X - plot.X) / plot.Width * (range.Maximum - range.Minimum));
        }

        private static void Attach(RadCartesianChart chart, DependencyPropertyChangedEventArgs e, bool horizontal)
        {
            if (e.OldValue is CartesianAxis old) old.Chart = null;
            if (e.NewValue is CartesianAxis axis) { axis.Chart = chart; axis.IsHorizontal = horizontal; }
        }

        // Painted transparent so the pointer events reach the chart.
        protected override void OnRender(DrawingContext drawingContext) => drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
    }
}
