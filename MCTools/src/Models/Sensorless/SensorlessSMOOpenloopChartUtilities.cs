/*
 * Draws a shared cursor over a group of charts: a vertical line, a dot on each scatter-line
 * series, and a box listing each dot's values. Charts join a group by setting the AnnotationsGroup
 * attached property, which hooks mouse and load events and keeps the chart in a static set. A
 * mouse move converts the cursor to an X data value and passes it to UpdateCharts. UpdateCharts
 * clears and redraws the tagged annotations on every chart in that group. Every annotation added
 * here carries this class's type as its Tag, which is how RemoveAnnotations finds them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using MCLocalization;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using MCManager.Models;

namespace MCTools.Models.Sensorless
{
    /// <summary>
    /// A set of helper attached properties for adding interactive annotations to charts. 
    /// </summary>
    internal class SensorlessSMOOpenloopChartUtilities
    {
        /// <summary>
        /// Z order given to the info box so it draws above the chart's other annotations.
        /// </summary>
        private const int Z_INDEX_HIGH_ENOUGH_VALUE_TO_BE_ON_TOP = 100000;
        /// <summary>
        /// Static, so a chart stays referenced here until its group is set back to null or the
        /// chart is unloaded. A chart that is loaded again with a group is added back.
        /// </summary>
        private static HashSet<RadCartesianChart> attachedCharts = new HashSet<RadCartesianChart>();
        /// <summary>
        /// Rebuilt for every labelled point in AddAnnotations and handed straight to one presenter,
        /// so its value only lasts until the next point is built.
        /// </summary>
        private static DataTemplate pointDataTemplate = null;
        /// <summary>
        /// Cached dot template, rebuilt only when it is still null or when the scope dot brush
        /// differs from previousScopeDotBrush.
        /// </summary>
        private static DataTemplate intersectionDataTemplate = null;
        /// <summary>
        /// Brush the cached dot template was built with; it is read from the manager once, when the
        /// type initialises, and updated on each rebuild.
        /// </summary>
        private static Brush previousScopeDotBrush = MCManagerClass.Instance.ScopeDotBrush;
        /// <summary>
        /// Charts whose group strings are equal share one cursor; the change callback attaches and
        /// detaches the chart.
        /// </summary>
        public static readonly DependencyProperty AnnotationsGroupProperty = DependencyProperty.RegisterAttached("AnnotationsGroup", typeof(string), typeof(SensorlessSMOOpenloopChartUtilities), new PropertyMetadata(null, AnnotationsGroupChanged));
        /// <summary>
        /// Attached template property with a null default and no change callback.
        /// </summary>
        public static readonly DependencyProperty PointTemplateProperty = DependencyProperty.RegisterAttached("PointTemplate", typeof(DataTemplate), typeof(SensorlessSMOOpenloopChartUtilities), new PropertyMetadata(null));

        /// <summary>
        /// Indicates whether the annotation shall be hidden when the mouse leaves the chart. 
        /// </summary>
        public static bool HidesAnnotationsOnMouseLeave { get; set; }

        /// <summary>
        /// Per-chart record of the X value last drawn; it is set by UpdateCharts and cleared to
        /// null by HideAnnotations.
        /// </summary>
        private static readonly DependencyProperty CurrentXProperty = DependencyProperty.RegisterAttached("CurrentX", typeof(object), typeof(SensorlessSMOOpenloopChartUtilities), new PropertyMetadata(null));
        /// <summary>
        /// Chart that last raised MouseMove; it is reset to null whenever that chart is detached,
        /// so it never keeps a removed chart.
        /// </summary>
        private static RadCartesianChart lastMouseOveredChart;


        /// <summary>
        /// Gets the annotations group. 
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        public static string GetAnnotationsGroup(DependencyObject obj)
        {
            return (string)obj.GetValue(AnnotationsGroupProperty);
        }

        /// <summary>
        /// Sets the annotations group. 
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        /// <param name="value">The value.</param>
        public static void SetAnnotationsGroup(DependencyObject obj, string value)
        {
            obj.SetValue(AnnotationsGroupProperty, value);
        }

        /// <summary>
        /// Gets the point template. 
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        public static DataTemplate GetPointTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(PointTemplateProperty);
        }

        /// <summary>
        /// Sets the point template. 
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        /// <param name="value">The value.</param>
        public static void SetPointTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(PointTemplateProperty, value);
        }

        private static object GetCurrentX(DependencyObject obj)
        {
            return obj.GetValue(CurrentXProperty);
        }

        private static void SetCurrentX(DependencyObject obj, object value)
        {
            obj.SetValue(CurrentXProperty, value);
        }

        /// <summary>
        /// A non-null group attaches the chart once; null detaches it. Changing from one non-null
        /// group to another matches neither branch, so the chart stays attached and later lookups
        /// just read the new group. An empty string returns early and leaves the chart as it was.
        /// </summary>
        private static void AnnotationsGroupChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            RadCartesianChart chart = target as RadCartesianChart;
            if (chart == null)
            {
                return;
            }

            string newValue = (string)args.NewValue;

            if (newValue == "")
            {
                return;
            }

            if (newValue != null && !attachedCharts.Contains(chart))
            {
                attachedCharts.Add(chart);
                chart.MouseMove += Chart_MouseMove;
                chart.MouseLeave += Chart_MouseLeave;
                // Removing before adding keeps a chart that is attached again from getting the
                // Loaded and Unloaded handlers twice.
                chart.Unloaded -= Chart_Unloaded;
                chart.Unloaded += Chart_Unloaded;
                chart.Loaded -= Chart_Loaded;
                chart.Loaded += Chart_Loaded;
            }
            else if (newValue == null)
            {
                chart.MouseMove -= Chart_MouseMove;
                attachedCharts.Remove(chart);
                chart.MouseLeave -= Chart_MouseLeave;
                if (lastMouseOveredChart == chart)
                {
                    lastMouseOveredChart = null;
                }
            }
        }

        /// <summary>
        /// Detaches the mouse handlers and drops the chart from the set but keeps Loaded hooked, so
        /// the chart rejoins if it is loaded again with a group.
        /// </summary>
        private static void Chart_Unloaded(object sender, RoutedEventArgs e)
        {
            RadCartesianChart chart = (RadCartesianChart)sender;
            chart.MouseMove -= Chart_MouseMove;
            chart.MouseLeave -= Chart_MouseLeave;
            attachedCharts.Remove(chart);
            if (lastMouseOveredChart == chart)
            {
                lastMouseOveredChart = null;
            }
        }

        /// <summary>
        /// Re-attaches a chart removed by Chart_Unloaded, as long as its group is still non-null
        /// and it is not already in the set.
        /// </summary>
        private static void Chart_Loaded(object sender, RoutedEventArgs e)
        {
            RadCartesianChart chart = (RadCartesianChart)sender;
            if (GetAnnotationsGroup(chart) != null && !attachedCharts.Contains(chart))
            {
                attachedCharts.Add(chart);
                chart.MouseMove += Chart_MouseMove;
                chart.MouseLeave += Chart_MouseLeave;
            }
        }

        /// <summary>
        /// Leaving one chart hides the cursor on every chart in its group, and only when the static
        /// flag is on.
        /// </summary>
        private static void Chart_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            RadCartesianChart chart = (RadCartesianChart)sender;
            if (HidesAnnotationsOnMouseLeave)
            {
                HideAnnotations(GetAnnotationsGroup(chart));
            }
        }

        /// <summary>
        /// The pixel position is turned into chart data, and its first value is unboxed as double.
        /// The horizontal axis must therefore yield a double, or the cast throws.
        /// </summary>
        private static void Chart_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            RadCartesianChart chart = (RadCartesianChart)sender;
            lastMouseOveredChart = chart;
            string group = GetAnnotationsGroup(chart);

            Point currPosition = e.GetPosition(chart);
            object xValue = chart.ConvertPointToData(currPosition).FirstValue;

            UpdateCharts(group, (double)xValue);
        }

        /// <summary>
        /// Removes the tagged annotations and clears CurrentX on each attached chart whose group
        /// equals the given one.
        /// </summary>
        private static void HideAnnotations(string group)
        {
            foreach (RadCartesianChart chart in attachedCharts.Where(chart => group == GetAnnotationsGroup(chart)))
            {
                RemoveAnnotations(chart);
                SetCurrentX(chart, null);
            }
        }

        /// <summary>
        /// Updates the charts.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="xValue">The x value.</param>
        public static void UpdateCharts(string group, double xValue)
        {
            // object.Equals lets a null group match charts whose group is also null.
            foreach (RadCartesianChart chart in attachedCharts.Where(chart => object.Equals(group, GetAnnotationsGroup(chart))))
            {
                // Charts without a DataContext are skipped entirely and keep whatever annotations
                // they had.
                Type modelType = chart.DataContext != null ? chart.DataContext.GetType() : null;

                if (modelType != null)
                {
                    // The model is picked by type name and then cast; this model can turn
                    // annotations off, and when it does they are only removed and CurrentX is left
                    // unchanged.
                    if (modelType.Name == "SensorlessScopeModel")
                    {
                        if (((SensorlessScopeModel)chart.DataContext).IsAnnotationsEnabled)
                        {
                            SetCurrentX(chart, xValue);
                            RemoveAnnotations(chart);
                            AddAnnotations(chart, xValue);
                        }
                        else
                        {
                            RemoveAnnotations(chart);
                        }
                    }
                    else
                    {
                        SetCurrentX(chart, xValue);
                        RemoveAnnotations(chart);
                        AddAnnotations(chart, xValue);
                    }
                }
            }
        }

        private static void RemoveAnnotations(RadCartesianChart chart)
        {
            // ToList takes a snapshot first, because removing items from the collection while
            // enumerating it directly would throw.
            foreach (CartesianChartAnnotation item in chart.Annotations.Where(ann => object.Equals(ann.Tag, typeof(SensorlessSMOOpenloopChartUtilities))).ToList())
            {
                chart.Annotations.Remove(item);
            }
        }

        /// <summary>
        /// Adds the line at xValue, then for each ScatterLineSeries the point nearest xValue with a
        /// dot and a text row. All the rows go into one panel, which is added last as a box pinned
        /// to the top of the plot.
        /// </summary>
        private static void AddAnnotations(RadCartesianChart chart, double xValue)
        {
            // first add the line annotation
            chart.Annotations.Add(new CartesianGridLineAnnotation()
            {
                Axis = chart.HorizontalAxis,
                Value = xValue,
                Tag = typeof(SensorlessSMOOpenloopChartUtilities),
            });

            // create a panel with data points' info
            StackPanel dataPointsInfoPanel = new StackPanel();

            // Counts only series that produced a point, so the first found point is labelled
            // Estimated, the second Measured and any further ones Target. Series of other types,
            // or with no point, don't advance it.
            int counter = 0;

            foreach (CartesianSeries s in chart.Series)
            {
                ScatterLineSeries item = s as ScatterLineSeries;
                if (item != null)
                {
                    // Null when the series is empty or xValue falls exactly on a midpoint between
                    // two points; that series then gets no dot or row.
                    Telerik.Charting.ScatterDataPoint datapoint = GetDataPoint(item.DataPoints, xValue);
                    if (datapoint != null)
                    {
                        if (intersectionDataTemplate == null || previousScopeDotBrush != MCManagerClass.Instance.ScopeDotBrush)
                        {
                            FrameworkElementFactory ellipseFactory = new FrameworkElementFactory(typeof(Ellipse));
                            ellipseFactory.SetValue(Ellipse.WidthProperty, 8.0);
                            ellipseFactory.SetValue(Ellipse.HeightProperty, 8.0);
                            ellipseFactory.SetValue(Ellipse.StrokeProperty, MCManagerClass.Instance.ScopeDotBrush);
                            ellipseFactory.SetValue(Ellipse.FillProperty, MCManagerClass.Instance.ScopeDotBrush);
                            // Shifts the 8 by 8 dot up and left by half its size so it sits
                            // centred on the point rather than hanging below and right of it.
                            ellipseFactory.SetValue(Ellipse.MarginProperty, new Thickness(-4, -4, 0, 0));
                            intersectionDataTemplate = new DataTemplate() { VisualTree = ellipseFactory };
                            previousScopeDotBrush = MCManagerClass.Instance.ScopeDotBrush;
                        }
                        AddIntersectionPoint(chart, intersectionDataTemplate, datapoint);

                        // The data point becomes the presenter's content, so the XValue and YValue
                        // bindings below resolve against that ScatterDataPoint.
                        ContentPresenter presenter = new ContentPresenter();
                        string text = "";
                        Brush brush = null;

                        if (counter == 0)
                        {
                            text = "Estimated";
                            brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#2286FF");
                        }
                        else if (counter == 1)
                        {
                            text = "Measured";
                            brush = new SolidColorBrush((Color)ConfigParametersManager.Instance.GetValue("quick_test_color"));
                        }
                        else
                        {
                            text = "Target";
                            brush = new SolidColorBrush((Color)ConfigParametersManager.Instance.GetValue("quick_test_color1"));
                        }

                        // One horizontal row: label, "Value: ", the bound Y, a space, an empty
                        // block, " Time: ", the bound X, a space, and a final empty block whose
                        // right margin of 5 pads the row.
                        FrameworkElementFactory border = new FrameworkElementFactory(typeof(StackPanel));
                        border.SetValue(StackPanel.BackgroundProperty, new System.Windows.Media.SolidColorBrush() { Opacity = 0.6, Color = (Color)ConfigParametersManager.Instance.GetValue("chart_overlay_background_color") });
                        border.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

                        FrameworkElementFactory textfactory = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory.SetValue(TextBlock.TextProperty, text);
                        textfactory.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                        textfactory.SetValue(TextBlock.MarginProperty, new Thickness(2.5, 4, 2.5, 4));
                        textfactory.SetValue(TextBlock.ForegroundProperty, brush);

                        FrameworkElementFactory textfactory2 = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory2.SetValue(TextBlock.TextProperty, "Value: ");
                        textfactory2.SetValue(TextBlock.ForegroundProperty, brush);
                        textfactory2.SetValue(TextBlock.MarginProperty, new Thickness(0.0, 4, 0.0, 4));

                        FrameworkElementFactory textfactory22 = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory22.SetValue(TextBlock.TextProperty, new System.Windows.Data.Binding("YValue"));
                        textfactory22.SetValue(TextBlock.ForegroundProperty, brush);
                        textfactory22.SetValue(TextBlock.MarginProperty, new Thickness(0.0, 4, 0.0, 4));

                        FrameworkElementFactory textfactory23 = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory23.SetValue(TextBlock.TextProperty, " ");
                        textfactory23.SetValue(TextBlock.ForegroundProperty, brush);
                        textfactory23.SetValue(TextBlock.MarginProperty, new Thickness(0.0, 4, 0.0, 4));

                        FrameworkElementFactory textfactory24 = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory24.SetValue(TextBlock.ForegroundProperty, brush);
                        textfactory24.SetValue(TextBlock.MarginProperty, new Thickness(0.0, 4, 0.0, 4));

                        FrameworkElementFactory textfactory3 = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory3.SetValue(TextBlock.TextProperty, " Time: ");
                        textfactory3.SetValue(TextBlock.ForegroundProperty, brush);
                        textfactory3.SetValue(TextBlock.MarginProperty, new Thickness(0.0, 4, 0.0, 4));

                        FrameworkElementFactory textfactory32 = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory32.SetValue(TextBlock.TextProperty, new System.Windows.Data.Binding("XValue"));
                        textfactory32.SetValue(TextBlock.ForegroundProperty, brush);
                        textfactory32.SetValue(TextBlock.MarginProperty, new Thickness(0.0, 4, 0.0, 4));

                        FrameworkElementFactory textfactory33 = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory33.SetValue(TextBlock.TextProperty, " ");
                        textfactory33.SetValue(TextBlock.ForegroundProperty, brush);
                        textfactory33.SetValue(TextBlock.MarginProperty, new Thickness(0.0, 4, 0.0, 4));

                        FrameworkElementFactory textfactory34 = new FrameworkElementFactory(typeof(TextBlock));
                        textfactory34.SetValue(TextBlock.ForegroundProperty, brush);
                        textfactory34.SetValue(TextBlock.MarginProperty, new Thickness(0.0, 4, 5, 4));

                        border.AppendChild(textfactory);
                        border.AppendChild(textfactory2);
                        border.AppendChild(textfactory22);
                        border.AppendChild(textfactory23);
                        border.AppendChild(textfactory24);
                        border.AppendChild(textfactory3);
                        border.AppendChild(textfactory32);
                        border.AppendChild(textfactory33);
                        border.AppendChild(textfactory34);
                        pointDataTemplate = new DataTemplate() { VisualTree = border };
                        counter++;
                        presenter.ContentTemplate = pointDataTemplate;
                        presenter.Content = datapoint;
                        dataPointsInfoPanel.Children.Add(presenter);
                    }
                }
            }

            // The vertical axis must be a LinearAxis or this cast throws; its actual range maximum
            // places the box at the top of the plot.
            LinearAxis yAxis = (LinearAxis)chart.VerticalAxis;

            // add data point info to the front-most position
            CartesianCustomAnnotation content = new CartesianCustomAnnotation();
            content.Tag = typeof(SensorlessSMOOpenloopChartUtilities);
            content.HorizontalValue = xValue;
            content.VerticalValue = yAxis.ActualRange.Maximum;
            content.Content = PrepareInfoContent(dataPointsInfoPanel, chart);
            // Unclipped and given the high Z index so the box can extend past the plot edges and
            // stay on top.
            content.ClipToPlotArea = false;
            content.ZIndex = Z_INDEX_HIGH_ENOUGH_VALUE_TO_BE_ON_TOP;
            chart.Annotations.Add(content);
        }

        /// <summary>
        /// Places the dot template at the chosen point's own X and Y, not at the cursor X, so the
        /// dot snaps to real data.
        /// </summary>
        private static void AddIntersectionPoint(RadCartesianChart chart, DataTemplate intersectionPointTemplate, Telerik.Charting.ScatterDataPoint dataPoint)
        {
            CartesianCustomAnnotation annotation = new CartesianCustomAnnotation();
            annotation.ContentTemplate = intersectionPointTemplate;
            annotation.HorizontalValue = dataPoint.XValue;
            annotation.VerticalValue = dataPoint.YValue;
            annotation.Tag = typeof(SensorlessSMOOpenloopChartUtilities);
            chart.Annotations.Add(annotation);
        }

        /// <summary>
        /// Wraps the rows in a bordered box and offsets it. The box is measured with unbounded
        /// space so DesiredSize is known before layout. A left margin of minus half the width
        /// centres it on the cursor line: a 200-wide box starts 100 left of xValue. The top margin
        /// is the plot area clip's Y.
        /// </summary>
        private static object PrepareInfoContent(StackPanel dataPointsInfoPanel, RadCartesianChart chart)
        {
            Border infoBorder = new Border() { Child = dataPointsInfoPanel };
            infoBorder.Background = new System.Windows.Media.SolidColorBrush() { Opacity = 0.65, Color = (Color)ConfigParametersManager.Instance.GetValue("chart_overlay_background_color") };
            infoBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(130, 130, 130));
            infoBorder.BorderThickness = new Thickness(1.0, 3, 1, 3);
                
            infoBorder.CornerRadius = new CornerRadius(4);
            infoBorder.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            infoBorder.Margin = new Thickness(-infoBorder.DesiredSize.Width / 2, Convert.ToDouble(chart.PlotAreaClip.Y), 0.0, 0.0);

            return infoBorder;
        }

        /// <summary>
        /// Returns the point nearest xValue by comparing against midpoints between neighbours,
        /// which assumes X values ascend. An empty list gives null, and a single point is always
        /// returned.
        /// </summary>
        private static Telerik.Charting.ScatterDataPoint GetDataPoint(Telerik.Charting.DataPointCollection<Telerik.Charting.ScatterDataPoint> dataPoints, double xValue)
        {
            if (dataPoints.Count == 0)
            {
                return null;
            }
            else if (dataPoints.Count == 1)
            {
                return dataPoints[0];
            }

            // With X values 0, 10, 20: xValue 4 is below midpoint 5, giving point 0. xValue 12
            // lies between 5 and 15, giving point 1. xValue 17 is above 15, giving point 2.
            for (int i = 0; i < dataPoints.Count; i++)
            {
                if (i == 0)
                {
                    // The first point claims everything below the first midpoint, including values
                    // left of the data.
                    if (xValue < (dataPoints[i].XValue + dataPoints[i + 1].XValue) / 2)
                    {
                        return dataPoints[i];
                    }
                }
                else if (i == dataPoints.Count - 1)
                {
                    // The last point claims everything above the last midpoint, including values
                    // right of the data.
                    if (xValue > (dataPoints[i].XValue + dataPoints[i - 1].XValue) / 2)
                    {
                        return dataPoints[i];
                    }
                }
                else if (xValue > (dataPoints[i - 1].XValue + dataPoints[i].XValue) / 2 && xValue < (dataPoints[i].XValue + dataPoints[i + 1].XValue) / 2)
                {
                    return dataPoints[i];
                }
            }

            // Reached when xValue equals a midpoint exactly, since every test is strict: xValue 5
            // in the example above passes none of them.
            return null;
        }

    }
}
