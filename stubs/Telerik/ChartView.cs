// Stand-in for Telerik UI for WPF: the cartesian chart. It draws nothing; it holds the axes, series
// and annotations the code sets, and maps a point linearly over the horizontal axis' range. A scatter
// series bound to ItemsSource turns each item's X/Y properties (named by XValueBinding/YValueBinding)
// into its data points; axes and series inherit the chart's DataContext.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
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
        /// <summary>
        /// Only the first value is kept here. Telerik's DataTuple also has a SecondValue, and its
        /// ConvertPointToData fills that from the vertical axis.
        /// </summary>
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

    // The range is Minimum..Maximum where set, else it spans the X (horizontal axis) or Y (vertical
    // axis) values of the chart's scatter points; 0..1 while there are none.
    public abstract class NumericalAxis : CartesianAxis
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumericalAxis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumericalAxis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(object), typeof(NumericalAxis));
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public object Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public ValueRange<double> ActualRange
        {
            get
            {
                if (!double.IsNaN(Minimum) && !double.IsNaN(Maximum)) return new ValueRange<double>(Minimum, Maximum);
                var values = Chart?.Series.OfType<ScatterLineSeries>().SelectMany(s => s.DataPoints).Select(p => IsHorizontal ? p.XValue : p.YValue).ToList();
                return values?.Count > 0 ? new ValueRange<double>(values.Min(), values.Max()) : new ValueRange<double>(0, 1);
            }
        }
    }

    public class LinearAxis : NumericalAxis { }
    /// <summary>
    /// This stub maps a logarithmic axis linearly, both in ActualRange and in ConvertPointToData.
    /// In Telerik, a logarithmic axis places values on a log scale.
    /// </summary>
    public class LogarithmicAxis : NumericalAxis { }

    public abstract class CartesianSeries : FrameworkElement { }

    public class ScatterLineSeries : CartesianSeries
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(ScatterLineSeries),
            new PropertyMetadata(null, (d, e) => ((ScatterLineSeries)d).OnItemsSourceChanged(e)));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(ScatterLineSeries));

        public DataPointCollection<ScatterDataPoint> DataPoints { get; } = new DataPointCollection<ScatterDataPoint>();
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        // Names of the item properties that give each point's X and Y value.
        public string XValueBinding { get; set; }
        public string YValueBinding { get; set; }

        private void OnItemsSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= Items_CollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newItems) newItems.CollectionChanged += Items_CollectionChanged;
            Items_CollectionChanged(null, null);
        }

        // Items whose X or Y value is null are left out, as the chart leaves a gap for them.
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DataPoints.Clear();
            foreach (object item in ItemsSource ?? new object[0])
            {
                object x = item.GetType().GetProperty(XValueBinding)?.GetValue(item), y = item.GetType().GetProperty(YValueBinding)?.GetValue(item);
                if (x != null && y != null) DataPoints.Add(new ScatterDataPoint { XValue = Convert.ToDouble(x), YValue = Convert.ToDouble(y) });
            }
        }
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
    // The stand-in draws no chart, so there is no drag-to-zoom to cancel.
    public class ChartPanAndZoomBehavior
    {
        public void CancelDragToZoom() { }
    }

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

        public RadCartesianChart()
        {
            Series.CollectionChanged += (s, e) => { foreach (CartesianSeries series in e.NewItems ?? new CartesianSeries[0]) AddLogicalChild(series); };
        }
        public ObservableCollection<CartesianChartAnnotation> Annotations { get; } = new ObservableCollection<CartesianChartAnnotation>();
        public ObservableCollection<ChartPanAndZoomBehavior> Behaviors { get; } = new ObservableCollection<ChartPanAndZoomBehavior>();

        // The whole control is the plot area.
        public RadRect PlotAreaClip => new RadRect(0, 0, ActualWidth, ActualHeight);

        public DataTuple ConvertPointToData(Point point)
        {
            RadRect plot = PlotAreaClip;
            // Unlike Telerik, this stub ignores the vertical axis. Only the horizontal axis is
            // converted, which is why the returned tuple holds a single value.
            if (!(HorizontalAxis is NumericalAxis axis)) return new DataTuple(null);
            ValueRange<double> range = axis.ActualRange;
            return new DataTuple(range.Minimum + (point.X - plot.X) / plot.Width * (range.Maximum - range.Minimum));
        }

        private static void Attach(RadCartesianChart chart, DependencyPropertyChangedEventArgs e, bool horizontal)
        {
            if (e.OldValue is CartesianAxis old) old.Chart = null;
            if (e.NewValue is CartesianAxis axis) { axis.Chart = chart; axis.IsHorizontal = horizontal; chart.AddLogicalChild(axis); }
        }

        // Painted transparent so the pointer events reach the chart.
        protected override void OnRender(DrawingContext drawingContext) => drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
    }
}
