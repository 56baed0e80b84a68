/*
 * Plots a day-long show on one chart: a colour-temperature step line on the left axis and an
 * intensity step line on a right axis fixed at 0–100, both against minutes of the day from 0 to
 * 1440, plus vertical marker lines. The constructor builds the series, label formatters and marker
 * sections once, and the chart markup binds to them. New data arrives only by assigning
 * NaturalShowStepsPoint, whose change callback runs UpdateGraph. UpdateGraph refills each series
 * by its Name and moves markers by their position in TimeAxisSections. Both the series names and
 * the section order are therefore fixed rules that the update code relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Wpf;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using LC = LiveCharts;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for NaturalShowGraphControl.xaml
    /// </summary>
    public partial class NaturalShowGraphControl : UserControl
    {
        /// <summary>
        /// InitializeComponent runs first so the IntensityAxis element named in the markup exists
        /// before any update can reach UpdateGraph.
        /// </summary>
        public NaturalShowGraphControl()
        {
            this.InitializeComponent();
            InitializeGraphData();
        }

        /// <summary>
        /// Only this property has a change callback. Assigning a different dictionary redraws the
        /// chart, but adding to the dictionary already set raises no callback, so callers must
        /// assign a new instance.
        /// </summary>
        static public readonly DependencyProperty NaturalShowStepsPointProperty = DependencyProperty.Register("NaturalShowStepsPoint", typeof(Dictionary<NaturalShowGraphAxisType, IList<Point>>), typeof(NaturalShowGraphControl), new PropertyMetadata(OnNaturalShowStepsPointChanged));
        /// <summary>
        /// The ramp, sun and date properties have no change callback, and nothing in this class
        /// reads them. Marker positions come only from the Time list in NaturalShowStepsPoint.
        /// </summary>
        static public readonly DependencyProperty RampUpStartTimeProperty = DependencyProperty.Register("RampUpStartTime", typeof(int), typeof(NaturalShowGraphControl));
        static public readonly DependencyProperty RampUpEndTimeProperty = DependencyProperty.Register("RampUpEndTime", typeof(int), typeof(NaturalShowGraphControl));
        static public readonly DependencyProperty RampDownStartTimeProperty = DependencyProperty.Register("RampDownStartTime", typeof(int), typeof(NaturalShowGraphControl));
        static public readonly DependencyProperty RampDownEndTimeProperty = DependencyProperty.Register("RampDownEndTime", typeof(int), typeof(NaturalShowGraphControl));
        static public readonly DependencyProperty SunriseTimeProperty = DependencyProperty.Register("SunriseTime", typeof(int), typeof(NaturalShowGraphControl));
        static public readonly DependencyProperty SunsetTimeProperty = DependencyProperty.Register("SunsetTime", typeof(int), typeof(NaturalShowGraphControl));
        static public readonly DependencyProperty DateTextProperty = DependencyProperty.Register("DateText", typeof(string), typeof(NaturalShowGraphControl));
        /// <summary>
        /// Bound to the colour axis maximum. With the default of 7000, MinCCT 1000 and CCTStep
        /// 1000, the axis shows six intervals.
        /// </summary>
        static public readonly DependencyProperty MaxCCTProperty = DependencyProperty.Register("MaxCCT", typeof(double), typeof(NaturalShowGraphControl), new PropertyMetadata(7000.0));

        public const double MinCCT = 1000;
        public const double CCTStep = 1000;
        public const double MinIntensity = 0;
        public const double MaxIntensity = 100.00;
        public const double IntensityStep = 20;
        /// <summary>
        /// X values are minutes of the day. The 0–1440 range with a 120-minute step gives twelve
        /// separator intervals, and the sections and the time formatter use the same minute values.
        /// </summary>
        public const double MaxTimeValue = 1440;
        public const double MinTimeValue = 0;
        public const double TimeStepInMinutes = 120;
        public static Brush RampUpStartBrush => Brushes.DeepSkyBlue;
        public static Brush RampUpStopBrush => Brushes.Maroon;
        public static Brush RampDownStartBrush => Brushes.Gray;
        public static Brush RampDownStopBrush => Brushes.Fuchsia;

        /// <summary>
        /// This brush is static and shared by all instances, and each constructor replaces it.
        /// UpdateGraph switches the last time section between this brush and transparent.
        /// </summary>
        public static SolidColorBrush IntensityAxisBrush { get; private set; }

        /// <summary>
        /// These properties have no change notification, so they are set once and later changes
        /// only mutate their contents; replacing an instance after binding would not reach the
        /// chart.
        /// </summary>
        public SectionsCollection TimeAxisSections { get; set; }

        public SeriesCollection SeriesCollection { get; set; }

        public Func<double, string> ColorValueFormatter { get; set; }

        public Func<double, string> IntensityValueFormatter { get; set; }

        public Func<double, string> TimeValueFormatter { get; set; }

        public Dictionary<NaturalShowGraphAxisType, IList<Point>> NaturalShowStepsPoint
        {
            get
            {
                return this.GetValue(NaturalShowStepsPointProperty) as Dictionary<NaturalShowGraphAxisType, IList<Point>>;
            }
            set
            {
                SetValue(NaturalShowStepsPointProperty, value);
            }
        }
        public int RampUpStartTime
        {
            get { return (int)GetValue(RampUpStartTimeProperty); }
            set { SetValue(RampUpStartTimeProperty, value); }
        }
        public int RampUpEndTime
        {
            get { return (int)GetValue(RampUpEndTimeProperty); }
            set { SetValue(RampUpEndTimeProperty, value); }
        }
        public int RampDownStartTime
        {
            get { return (int)GetValue(RampDownStartTimeProperty); }
            set { SetValue(RampDownStartTimeProperty, value); }
        }
        public int RampDownEndTime
        {
            get { return (int)GetValue(RampDownEndTimeProperty); }
            set { SetValue(RampDownEndTimeProperty, value); }
        }
        public int SunriseTime
        {
            get { return (int)GetValue(SunriseTimeProperty); }
            set { SetValue(SunriseTimeProperty, value); }
        }
        public int SunsetTime
        {
            get { return (int)GetValue(SunsetTimeProperty); }
            set { SetValue(SunsetTimeProperty, value); }
        }
        public string DateText
        {
            get { return (string)GetValue(DateTextProperty); }
            set { SetValue(DateTextProperty, value); }
        }

        public double MaxCCT
        {
            get { return (double)GetValue(MaxCCTProperty); }
            set { SetValue(MaxCCTProperty, value); }
        }

        /// <summary>
        /// Builds everything the markup binds to. Series are looked up later by Name and sections
        /// by index, so both must keep the layout set here.
        /// </summary>
        private void InitializeGraphData()
        {
            IntensityAxisBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1f75bb"));
            SeriesCollection = new LC.SeriesCollection
            {
                new LineSeries
                {
                    // Name holds the enum text that UpdateAxisPoints matches on, and Title is the
                    // localized legend text. LineSmoothness 0 draws straight step segments. The
                    // second series has ScalesYAt 1, so it plots against the second Y axis,
                    // IntensityAxis.
                    Name = NaturalShowGraphAxisType.CCTColor.ToString(),
                    Title = BelridorEnum.GetValueString(NaturalShowGraphAxisType.CCTColor),
                    LineSmoothness = 0.0,
                    Stroke = Brushes.LimeGreen,
                    Fill = new LinearGradientBrush(Colors.White, Colors.Orange, 90.0),
                },
                new LineSeries
                {
                    Name = NaturalShowGraphAxisType.Intensity.ToString(),
                    Title = BelridorEnum.GetValueString(NaturalShowGraphAxisType.Intensity),
                    LineSmoothness = 0.0,
                    ScalesYAt = 1,
                    Stroke = Brushes.Blue,
                    Fill = Brushes.Transparent,
                }
            };

            // Each formatter adds a localized unit label to the raw number, fetched again on every
            // call. For example, 3000 becomes "3000" followed by the Kelvin label.
            ColorValueFormatter = value => value.ToString() + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GeneriKelvinLabel);
            IntensityValueFormatter = value => value.ToString() + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GeneriPercentageCapsLabel);
            TimeValueFormatter = value => AstronomicUtilities.GetFormattedTimeOfDay(value);

            // Index 0 is the colour band at minute 0. Indices 1–4 are the ramp markers, which
            // start at 0 until a Time list arrives. Index 5 is the intensity marker at minute
            // 1440. UpdateTimeAxisSections and UpdateGraph depend on this order.
            TimeAxisSections = new SectionsCollection
            {
                CreateAxisSection(MinTimeValue, GetCololAxisLinearGradientBrush(), 5),
                CreateAxisSection(MinTimeValue, RampUpStartBrush, 2.5),
                CreateAxisSection(MinTimeValue, RampUpStopBrush, 2.5),
                CreateAxisSection(MinTimeValue, RampDownStartBrush, 2.5),
                CreateAxisSection(MinTimeValue, RampDownStopBrush, 2.5),
                CreateAxisSection(MaxTimeValue, IntensityAxisBrush, 5),
            };

            // The value changes from null to an empty dictionary, so the callback fires.
            // UpdateGraph finds no keys and changes nothing.
            NaturalShowStepsPoint = new Dictionary<NaturalShowGraphAxisType, IList<Point>>();
        }

        /// <summary>
        /// Only Value is set, with no width, so each section draws as a vertical line at that
        /// minute.
        /// </summary>
        private AxisSection CreateAxisSection(double value, Brush brush, double strokeThickness)
        {
            AxisSection axisSection = new AxisSection()
            {
                Value = value,
                Stroke = brush,
                StrokeThickness = strokeThickness,
                Fill = Brushes.Transparent
            };

            // To enable mouse over on the line or to enable the color band to move to front on chart we need to bring the color band on top of
            // CCT and Intensity ZIndex as 0 hence passsing the ZIndex as 1
            Panel.SetZIndex(axisSection, 1);

            return axisSection;
        }

        /// <summary>
        /// The stops run from offset 0 to 1.0. With the start point at (1,1) and the end point at
        /// (0,0) in relative coordinates, offset 0 sits at the bottom-right corner and offset 1.0
        /// at the top-left.
        /// </summary>
        private LinearGradientBrush GetCololAxisLinearGradientBrush()
        {
            GradientStopCollection gradient = new GradientStopCollection();
            gradient.Add(new GradientStop(Color.FromRgb(224, 127, 0), 0.0));
            gradient.Add(new GradientStop(Color.FromRgb(254, 181, 0), 0.2));
            gradient.Add(new GradientStop(Color.FromRgb(255, 236, 94), 0.4));
            gradient.Add(new GradientStop(Color.FromRgb(255, 252, 221), 0.6));
            gradient.Add(new GradientStop(Color.FromRgb(146, 201, 234), 1.0));

            LinearGradientBrush linerGradientBrush = new LinearGradientBrush(gradient, new Point(1, 1), new Point(0, 0));
            return linerGradientBrush;
        }

        // Update the graph point from list of point
        private void UpdateGraph(Dictionary<NaturalShowGraphAxisType, IList<Point>> axisPoints)
        {
            // A null dictionary leaves the series, markers and axis labels as they were.
            if (axisPoints != null)
            {
                this.UpdateAxisPoints(NaturalShowGraphAxisType.CCTColor, axisPoints);
                this.UpdateAxisPoints(NaturalShowGraphAxisType.Intensity, axisPoints);
                this.UpdateTimeAxisSections(axisPoints);

                // The intensity labels and the minute-1440 marker show only while intensity points
                // exist. If the key is absent, both keep their previous state.
                if (axisPoints.ContainsKey(NaturalShowGraphAxisType.Intensity))
                {
                    IntensityAxis.ShowLabels = axisPoints[NaturalShowGraphAxisType.Intensity].Any();
                    TimeAxisSections.Last().Stroke = IntensityAxis.ShowLabels ? IntensityAxisBrush : Brushes.Transparent;
                }                
            }
        }

        private void UpdateTimeAxisSections(Dictionary<NaturalShowGraphAxisType, IList<Point>> axisPoints)
        {
            if (axisPoints.ContainsKey(NaturalShowGraphAxisType.Time))
            {
                IList<Point> points = axisPoints[NaturalShowGraphAxisType.Time];
                // Point i moves section i + 1. For example, Time points with X values 360, 420,
                // 1080 and 1140 put the ramp-up start at 360, ramp-up stop at 420, ramp-down start
                // at 1080 and ramp-down stop at 1140. The collection has six entries, so the list
                // must hold no more than five points, and a fifth point would move the intensity
                // marker.
                for (int i = 0; i < points.Count; i++)
                {
                    TimeAxisSections[i + 1].Value = points[i].X;
                }
            }
        }

        static private void OnNaturalShowStepsPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on this type's property, so d is always this
            // control.
            NaturalShowGraphControl naturalShowGraphControl = d as NaturalShowGraphControl;
            naturalShowGraphControl.UpdateGraph(e.NewValue as Dictionary<NaturalShowGraphAxisType, IList<Point>>);
        }

        // Update the graph point from list of point
        private void UpdateAxisPoints(NaturalShowGraphAxisType axisType, Dictionary<NaturalShowGraphAxisType, IList<Point>> axisPoints)
        {
            // If the key is absent, that series keeps its current values. An empty list replaces
            // them with no points, which clears the line.
            if (axisPoints.ContainsKey(axisType))
            {
                ChartValues<LC.Defaults.ObservablePoint> axisStepsChartPoint = new ChartValues<LC.Defaults.ObservablePoint>();
                foreach (Point axisPoint in axisPoints[axisType])
                {
                    axisStepsChartPoint.Add(new LC.Defaults.ObservablePoint(axisPoint.X, axisPoint.Y));
                }

                // First throws if no series has this Name. Only CCTColor and Intensity have
                // series, so other axis types must not be passed.
                LineSeries lineSeries = (LineSeries)SeriesCollection.First(series => ((LineSeries)series).Name == axisType.ToString());
                lineSeries.Values = axisStepsChartPoint;
            }
        }
    }
}
