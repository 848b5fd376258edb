/*
 * Draws a shared vertical cursor, with readouts of data points, across Telerik cartesian charts
 * that carry the same annotation group string. Setting the attached group on a chart subscribes
 * static mouse handlers. Each mouse move turns the pointer position into an x value, and every
 * chart in that group is redrawn at that value. A redraw first removes the annotations tagged with
 * this class's Type, then adds a grid line, a dot on each scatter-line series at the point that
 * owns that x, and one info box listing those points. All state is static and shared by every
 * chart: the set of attached charts, the cached dot template and the brush it was built with.
 */
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;
using MCTools.ViewModels;
using Telerik.Charting;
using System.Windows.Media;
using System.Windows.Shapes;
using MCManager.Models;

namespace MCTools.Models.Sensorless
{
    class SensorlessChartUtilities
    {
        #region props

        /// <summary>
        /// Charts whose group strings are equal share one cursor, and every change to this value
        /// goes through AnnotationsGroupChanged.
        /// </summary>
        public static readonly DependencyProperty AnnotationsGroupProperty =
            DependencyProperty.RegisterAttached("AnnotationsGroup", typeof(string), typeof(SensorlessChartUtilities), new PropertyMetadata(default(string), AnnotationsGroupChanged));

        public static readonly DependencyProperty PointTemplateProperty =
            DependencyProperty.RegisterAttached("PointTemplate", typeof(DataTemplate), typeof(SensorlessChartUtilities), new PropertyMetadata(null));

        /// <summary>
        /// One flag for all charts: when true, leaving any attached chart hides the annotations on
        /// its whole group; when false they stay at the last x drawn.
        /// </summary>
        public static bool HidesAnnotationsOnMouseLeave { get; set; }

        /// <summary>
        /// Holds the x value last drawn on a chart and is reset to null when the group is hidden;
        /// it is private, so only this class writes it.
        /// </summary>
        private static readonly DependencyProperty CurrentXProperty =
            DependencyProperty.RegisterAttached("CurrentX", typeof(object), typeof(SensorlessChartUtilities), new PropertyMetadata(null));

        /// <summary>
        /// Holds strong references to every attached chart until its group is set back to null or
        /// the chart is unloaded. A chart that is loaded again with a group is added back.
        /// </summary>
        private static HashSet<RadCartesianChart> attachedCharts = new HashSet<RadCartesianChart>();

        /// <summary>
        /// Reassigned for every info row that AddAnnotations builds, so it ends up holding only the
        /// template of the last row.
        /// </summary>
        private static DataTemplate pointDataTemplate = null;
        /// <summary>
        /// Cached dot template, rebuilt only when it is missing or when ScopeDotBrush is no longer
        /// the same object as previousScopeDotBrush (a reference comparison).
        /// </summary>
        private static DataTemplate intersectionDataTemplate = null;
        private static Brush previousScopeDotBrush = MCManagerClass.Instance.ScopeDotBrush;

        /// <summary>
        /// Given to the info box so that it draws above annotations with a lower ZIndex, such as
        /// the cursor line and the dots.
        /// </summary>
        private const int Z_INDEX_HIGH_ENOUGH_VALUE_TO_BE_ON_TOP = 100000;

        /// <summary>
        /// Set on each mouse move and cleared when that chart leaves its group or is unloaded, so
        /// it never points at a detached chart.
        /// </summary>
        private static RadCartesianChart lastMouseOveredChart;

        #endregion

        #region attached props

        public static string GetAnnotationsGroup(DependencyObject obj)
        {
            return (string)obj.GetValue(AnnotationsGroupProperty);
        }

        public static void SetAnnotationsGroup(DependencyObject obj, string value)
        {
            obj.SetValue(AnnotationsGroupProperty, value);
        }

        public static DataTemplate GetPointTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(PointTemplateProperty);
        }

        public static void SetPointTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(PointTemplateProperty, value);
        }

        private static object GetCurrentX(DependencyObject obj)
        {
            return (object)obj.GetValue(CurrentXProperty);
        }

        private static void SetCurrentX(DependencyObject obj, object value)
        {
            obj.SetValue(CurrentXProperty, value);
        }

        #endregion

        /// <summary>
        /// Targets that are not RadCartesianChart are ignored, so the property can be set elsewhere
        /// without effect.
        /// </summary>
        private static void AnnotationsGroupChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            RadCartesianChart chart = target as RadCartesianChart;
            if (chart == null)
            {
                return;
            }

            // An empty string changes nothing, so a chart that is already attached stays attached.
            // Null detaches the mouse handlers but leaves Loaded and Unloaded subscribed. Any
            // other string attaches the chart once.
            switch ((string)args.NewValue)
            {
                case "":
                    break;
                case null:
                    chart.MouseMove -= Chart_MouseMove;
                    attachedCharts.Remove(chart);
                    chart.MouseLeave -= Chart_MouseLeave;
                    if (lastMouseOveredChart == chart)
                    {
                        lastMouseOveredChart = null;
                    }
                    break;
                default:
                    // The Contains guard keeps handlers from being added twice when the group
                    // changes from one name to another. The chart simply moves groups, because the
                    // handlers read the group each time an event fires.
                    if (!attachedCharts.Contains(chart))
                    {
                        attachedCharts.Add(chart);
                        chart.MouseMove += Chart_MouseMove;
                        chart.MouseLeave += Chart_MouseLeave;
                        // Removing the handler before adding it keeps exactly one Loaded and one
                        // Unloaded subscription when a chart that was removed from the set by
                        // Unloaded gets a group again.
                        chart.Unloaded -= Chart_Unloaded;
                        chart.Unloaded += Chart_Unloaded;
                        chart.Loaded -= Chart_Loaded;
                        chart.Loaded += Chart_Loaded;
                    }
                    break;
            }
        }

        /// <summary>
        /// Drops the mouse handlers and the set's reference but keeps the Loaded subscription, so
        /// the chart can rejoin its group when it is shown again.
        /// </summary>
        private static void Chart_Unloaded(object sender, RoutedEventArgs e)
        {
            var chart = (RadCartesianChart)sender;
            chart.MouseMove -= Chart_MouseMove;
            chart.MouseLeave -= Chart_MouseLeave;
            attachedCharts.Remove(chart);
            if (lastMouseOveredChart == chart)
            {
                lastMouseOveredChart = null;
            }
        }

        private static void Chart_Loaded(object sender, RoutedEventArgs e)
        {
            var chart = (RadCartesianChart)sender;
            // Any non-null group passes this check, the empty string included, so an unloaded
            // chart with group "" is attached again when it reloads.
            if (GetAnnotationsGroup(chart) != null && !attachedCharts.Contains(chart))
            {
                attachedCharts.Add(chart);
                chart.MouseMove += Chart_MouseMove;
                chart.MouseLeave += Chart_MouseLeave;
            }
        }

        private static void Chart_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var chart = (RadCartesianChart)sender;
            if (HidesAnnotationsOnMouseLeave)
            {
                HideAnnotations(GetAnnotationsGroup(chart));
            }
        }

        private static void Chart_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var chart = (RadCartesianChart)sender;
            lastMouseOveredChart = chart;
            var group = GetAnnotationsGroup(chart);
            Point p = e.GetPosition(chart);
            // FirstValue is the horizontal-axis data value under the pointer. The cast below
            // assumes the horizontal axis yields a boxed double.
            object xValue = chart.ConvertPointToData(p).FirstValue;
            
            UpdateCharts(group, (double)xValue);
        }

        /// <summary>
        /// Clears the annotations and the stored x on every chart in the group, not only on the
        /// chart the mouse left.
        /// </summary>
        private static void HideAnnotations(string group)
        {
            var charts = attachedCharts.Where(chart => group == GetAnnotationsGroup(chart));
            foreach (var chart in charts)
            {
                RemoveAnnotations(chart);
                SetCurrentX(chart, null);
            }
        }

        /// <summary>
        /// Public, so code outside the mouse handlers can also place the cursor of a group at a
        /// given x.
        /// </summary>
        public static void UpdateCharts(string group, double xValue)
        {
            var charts = attachedCharts.Where(chart => group == GetAnnotationsGroup(chart));
            Type chartModelType;

            foreach (var chart in charts)
            {
                // A chart with no DataContext is skipped completely, so annotations drawn earlier
                // on it stay in place.
                chartModelType = chart.DataContext?.GetType();

                if (chartModelType != null)
                {
                    // The model is matched by the simple name of its type before it is cast. Any
                    // other model type always gets annotations.
                    if (chartModelType.Name != "SensorlessScopeModel")
                    {
                        SetCurrentX(chart, xValue);
                        RemoveAnnotations(chart);
                        AddAnnotations(chart, xValue);
                    }
                    else
                    {
                        if (((SensorlessScopeModel)chart.DataContext).IsAnnotationsEnabled)
                        {
                            SetCurrentX(chart, xValue);
                            RemoveAnnotations(chart);
                            AddAnnotations(chart, xValue);
                        }
                        else
                        {
                            // With annotations turned off on the scope model, old ones are removed
                            // but CurrentX keeps its previous value.
                            RemoveAnnotations(chart);
                        }
                    }                    
                }
            }
        }

        private static void RemoveAnnotations(RadCartesianChart chart)
        {
            // Only annotations tagged with this class's Type are taken, so annotations added by
            // other code survive a redraw.
            var annotations = chart.Annotations.Where(ann => object.Equals(ann.Tag, typeof(SensorlessChartUtilities)));
            // ToList takes a snapshot first, because removing items while the lazy Where query is
            // still enumerating the collection would change it under the enumerator.
            foreach (var ann in annotations.ToList())
            {
                chart.Annotations.Remove(ann);
            }
        }

        /// <summary>
        /// The cursor line is added first, then a dot and an info row for each scatter-line series
        /// with a matching point, then one info box holding all the rows.
        /// </summary>
        private static void AddAnnotations(RadCartesianChart chart, double xValue)
        {
            chart.Annotations.Add(new CartesianGridLineAnnotation()
            {
                Axis = chart.HorizontalAxis,
                Value = xValue,
                Tag = typeof(SensorlessChartUtilities)
            });

            var dataPointsInfoPanel = new StackPanel();

            // Counts only series that produced a point, so the labels follow the order of matching
            // series. For example, with a non-scatter series first and then two scatter-line
            // series, those two are labelled "Actual" and "Demand"; a third match and every later
            // one is labelled "Target".
            int index = 0;

            foreach (var series in chart.Series)
            {
                ScatterLineSeries scatterLineSeries = series as ScatterLineSeries;
                if (scatterLineSeries != null)
                {
                    var dataPoint = GetDataPoint(scatterLineSeries.DataPoints, xValue);

                    if (dataPoint != null)
                    {
                        if (intersectionDataTemplate == null || previousScopeDotBrush != MCManagerClass.Instance.ScopeDotBrush)
                        {
                            var DotGivenSerie = new FrameworkElementFactory(typeof(Ellipse));
                            DotGivenSerie.SetValue(Ellipse.WidthProperty, 8.0);
                            DotGivenSerie.SetValue(Ellipse.HeightProperty, 8.0);
                            DotGivenSerie.SetValue(Ellipse.StrokeProperty, MCManagerClass.Instance.ScopeDotBrush);
                            DotGivenSerie.SetValue(Ellipse.FillProperty, MCManagerClass.Instance.ScopeDotBrush);
                            // The negative margins shift the 8-pixel dot up and left by half its
                            // size, which centres it on the coordinate when the content's top-left
                            // corner is placed there.
                            DotGivenSerie.SetValue(Ellipse.MarginProperty, new Thickness(-4, -4, 0, 0));
                            intersectionDataTemplate = new DataTemplate() { VisualTree = DotGivenSerie };
                            previousScopeDotBrush = MCManagerClass.Instance.ScopeDotBrush;
                        }
                        AddIntersectionPoint(chart, intersectionDataTemplate, dataPoint);

                        var pointPresenter = new ContentPresenter();
                        string txt = "";
                        Brush brush = null;
                        if (index == 0)
                        {
                            txt = "Actual";

                            // These configuration values are unboxed directly as Color, so each
                            // key must hold a Color.
                            brush = new SolidColorBrush((Color)ConfigParametersManager.Instance.GetValue("quick_test_color"));
                        }
                        else if (index == 1)
                        {
                            txt = "Demand";
                            brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#2286FF");
                        }
                        else
                        {
                            txt = "Target";
                            brush = new SolidColorBrush((Color)ConfigParametersManager.Instance.GetValue("quick_test_color1"));
                        }

                        // Each row is a horizontal strip on a background at 0.6 opacity. The label
                        // and fixed text are literals, while tb3 and tb7 bind to YValue and XValue
                        // of the ScatterDataPoint that the presenter is given as Content. A row
                        // reads like "Actual Value: 1.5  Time: 0.02".
                        var StackPan = new FrameworkElementFactory(typeof(StackPanel));
                        StackPan.SetValue(Panel.BackgroundProperty, new SolidColorBrush
                        {
                            Opacity = 0.6,
                            Color = (Color)ConfigParametersManager.Instance.GetValue("chart_overlay_background_color")
                        });
                        StackPan.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

                        var tb = new FrameworkElementFactory(typeof(TextBlock));
                        tb.SetValue(TextBlock.TextProperty, txt);
                        tb.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                        tb.SetValue(TextBlock.MarginProperty, new Thickness(2.5, 4, 2.5, 4));
                        tb.SetValue(TextBlock.ForegroundProperty, brush);

                        var tb2 = new FrameworkElementFactory(typeof(TextBlock));
                        tb2.SetValue(TextBlock.TextProperty, "Value: ");
                        tb2.SetValue(TextBlock.ForegroundProperty, brush);
                        tb2.SetValue(TextBlock.MarginProperty, new Thickness(0, 4, 0, 4));                        

                        var tb3 = new FrameworkElementFactory(typeof(TextBlock));
                        tb3.SetValue(TextBlock.TextProperty, new Binding("YValue"));
                        tb3.SetValue(TextBlock.ForegroundProperty, brush);
                        tb3.SetValue(TextBlock.MarginProperty, new Thickness(0, 4, 0, 4));

                        var tb4 = new FrameworkElementFactory(typeof(TextBlock));
                        tb4.SetValue(TextBlock.TextProperty, " ");
                        tb4.SetValue(TextBlock.ForegroundProperty, brush);
                        tb4.SetValue(TextBlock.MarginProperty, new Thickness(0, 4, 0, 4));

                        var tb5 = new FrameworkElementFactory(typeof(TextBlock));
                        tb5.SetValue(TextBlock.ForegroundProperty, brush);
                        tb5.SetValue(TextBlock.MarginProperty, new Thickness(0, 4, 0, 4));

                        var tb6 = new FrameworkElementFactory(typeof(TextBlock));
                        tb6.SetValue(TextBlock.TextProperty, " Time: ");
                        tb6.SetValue(TextBlock.ForegroundProperty, brush);
                        tb6.SetValue(TextBlock.MarginProperty, new Thickness(0, 4, 0, 4));

                        var tb7 = new FrameworkElementFactory(typeof(TextBlock));
                        tb7.SetValue(TextBlock.TextProperty, new Binding("XValue"));
                        tb7.SetValue(TextBlock.ForegroundProperty, brush);
                        tb7.SetValue(TextBlock.MarginProperty, new Thickness(0, 4, 0, 4));

                        var tb8 = new FrameworkElementFactory(typeof(TextBlock));
                        tb8.SetValue(TextBlock.TextProperty, " ");
                        tb8.SetValue(TextBlock.ForegroundProperty, brush);
                        tb8.SetValue(TextBlock.MarginProperty, new Thickness(0, 4, 0, 4));

                        var tb9 = new FrameworkElementFactory(typeof(TextBlock));
                        tb9.SetValue(TextBlock.ForegroundProperty, brush);
                        tb9.SetValue(TextBlock.MarginProperty, new Thickness(0, 4, 5, 4));

                        StackPan.AppendChild(tb);
                        StackPan.AppendChild(tb2);
                        StackPan.AppendChild(tb3);
                        StackPan.AppendChild(tb4);
                        StackPan.AppendChild(tb5);
                        StackPan.AppendChild(tb6);
                        StackPan.AppendChild(tb7);
                        StackPan.AppendChild(tb8);
                        StackPan.AppendChild(tb9);

                        // A new template is built for every row, because the label text and brush
                        // are baked into the factory tree.
                        pointDataTemplate = new DataTemplate() { VisualTree = StackPan };

                        index++;
                        pointPresenter.ContentTemplate = pointDataTemplate;
                        // Setting Content to the data point is what the YValue and XValue bindings
                        // inside the row template resolve against.
                        pointPresenter.Content = dataPoint;
                        dataPointsInfoPanel.Children.Add(pointPresenter);
                    }
                }
            }

            // The vertical axis is cast to LinearAxis to read ActualRange. This anchors the box at
            // the cursor x and at the top of the visible vertical range.
            var verticalAxis = (LinearAxis)chart.VerticalAxis;
            var pointAnnotation = new CartesianCustomAnnotation()
            {
                Tag = typeof(SensorlessChartUtilities),
                HorizontalValue = xValue,
                VerticalValue = verticalAxis.ActualRange.Maximum,
                Content = PrepareInfoContent(dataPointsInfoPanel, chart),
                ClipToPlotArea = false,
                ZIndex = Z_INDEX_HIGH_ENOUGH_VALUE_TO_BE_ON_TOP
            };

            chart.Annotations.Add(pointAnnotation);
        }

        /// <summary>
        /// The tag lets RemoveAnnotations clear this dot on the next redraw. The dot sits exactly
        /// on the point's stored XValue and YValue, not on the cursor x.
        /// </summary>
        private static void AddIntersectionPoint(RadCartesianChart chart, DataTemplate intersectionPointTemplate, ScatterDataPoint dataPoint)
        {
            var intersectionPointAnnotation = new CartesianCustomAnnotation()
            {
                ContentTemplate = intersectionPointTemplate,
                HorizontalValue = dataPoint.XValue,
                VerticalValue = dataPoint.YValue,
                Tag = typeof(SensorlessChartUtilities)
            };

            chart.Annotations.Add(intersectionPointAnnotation);
        }

        /// <summary>
        /// Wraps the rows in a bordered box and positions it through its margin, relative to the
        /// anchor set in AddAnnotations.
        /// </summary>
        private static object PrepareInfoContent(StackPanel dataPointsInfoPanel, RadCartesianChart chart)
        {
            var mainPanel = new Border()
            {
                Child = dataPointsInfoPanel
            };
            mainPanel.Background = new SolidColorBrush
            {
                Opacity = 0.65,
                Color = (Color)ConfigParametersManager.Instance.GetValue("chart_overlay_background_color")
            };
            mainPanel.BorderBrush = new SolidColorBrush(Color.FromRgb(130, 130, 130));
            mainPanel.BorderThickness = new Thickness(1, 3, 1, 3);
            mainPanel.CornerRadius = new CornerRadius(4);

            // Measuring with infinite space gives DesiredSize before layout runs, which the margin
            // needs. For example, a box 180 wide gets a left margin of -90 and is centred on the
            // cursor, while the top margin drops it to the top of the plot area clip.
            mainPanel.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            mainPanel.Margin = new Thickness(-mainPanel.DesiredSize.Width / 2, chart.PlotAreaClip.Y, 0, 0);

            return mainPanel;
        }

        /// <summary>
        /// Each point owns the x-range between the midpoints to its neighbours, which is the
        /// nearest point when x values ascend. For points at x 0, 10 and 20: x=4 is below 5 and
        /// returns the first point, x=12 lies between 5 and 15 and returns the middle point, and
        /// x=17 is above 15 and returns the last point.
        /// </summary>
        private static ScatterDataPoint GetDataPoint(DataPointCollection<ScatterDataPoint> dataPoints, double xValue)
        {
            if (dataPoints != null && dataPoints.Count > 0)
            {
                // A single point is returned whatever x is. The loop below would otherwise read
                // dataPoints[i + 1], which does not exist here.
                if (dataPoints.Count == 1)
                {
                    return dataPoints[0];
                }
            }

            for (int i = 0; i < dataPoints.Count; i++)
            {
                // first point condition
                if (i == 0)
                {
                    if (xValue < (dataPoints[i].XValue + dataPoints[i + 1].XValue) / 2)
                    {
                        return dataPoints[i];
                    }
                }
                else if (i == dataPoints.Count - 1)// last point condition
                {
                    if (xValue > (dataPoints[i].XValue + dataPoints[i - 1].XValue) / 2)
                    {
                        return dataPoints[i];
                    }
                }
                else // middle points conditions
                {
                    if (xValue > ((dataPoints[i - 1].XValue + dataPoints[i].XValue) / 2) && xValue < ((dataPoints[i].XValue + dataPoints[i + 1].XValue) / 2))
                    {
                        return dataPoints[i];
                    }
                }
            }
            // Reached when no point's range contains x, and AddAnnotations then draws no dot and
            // no row for that series.
            return null;
        }
    }
}
