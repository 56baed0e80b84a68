/*
 * Stand-in for the chart library LiveCharts.Wpf 0.9 and its core LiveCharts (not served here; the
 * served LiveChartsCore 2 has another API and no WPF view), written from the members that 021's
 * NaturalShowGraphControl names in its code and xaml (xmlns clr-namespace:LiveCharts.Wpf;assembly=LiveCharts.Wpf).
 * A chart renderer is not rebuilt: CartesianChart is a plain stand-in that holds its series and axes
 * (the axes as its logical children, so their bindings find the control above them) and draws nothing.
 * The data side works as the control uses it: a SeriesCollection of LineSeries whose Values are
 * ChartValues of ObservablePoint, axes with their range, label formatter, separator step and sections,
 * and AxisSection markers, each an element the control can place in z-order.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts
{
    /// <summary>A series the chart plots.</summary>
    public interface ISeriesView
    {
        IChartValues Values { get; set; }
    }

    /// <summary>The points of a series.</summary>
    public interface IChartValues : IList
    {
    }

    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }

    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
    }
}

namespace LiveCharts.Defaults
{
    /// <summary>A point whose coordinates may change after it is plotted.</summary>
    public class ObservablePoint
    {
        public ObservablePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}

namespace LiveCharts.Wpf
{
    public enum AxisPosition
    {
        LeftBottom,
        RightTop,
    }

    /// <summary>The interval between an axis' separator lines.</summary>
    public class Separator
    {
        public double Step { get; set; } = double.NaN;
    }

    /// <summary>A band or (with no width) a line drawn across the chart at Value on its axis.</summary>
    public class AxisSection : FrameworkElement
    {
        public double Value { get; set; }

        public double SectionWidth { get; set; }

        public Brush Stroke { get; set; }

        public double StrokeThickness { get; set; }

        public Brush Fill { get; set; }
    }

    public class SectionsCollection : ObservableCollection<AxisSection>
    {
    }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty LabelFormatterProperty = DependencyProperty.Register(nameof(LabelFormatter), typeof(Func<double, string>), typeof(Axis));
        public static readonly DependencyProperty SectionsProperty = DependencyProperty.Register(nameof(Sections), typeof(SectionsCollection), typeof(Axis));
        public static readonly DependencyProperty ShowLabelsProperty = DependencyProperty.Register(nameof(ShowLabels), typeof(bool), typeof(Axis), new PropertyMetadata(true));

        public double MinValue { get => (double)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }

        public double MaxValue { get => (double)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }

        public Func<double, string> LabelFormatter { get => (Func<double, string>)GetValue(LabelFormatterProperty); set => SetValue(LabelFormatterProperty, value); }

        public SectionsCollection Sections { get => (SectionsCollection)GetValue(SectionsProperty); set => SetValue(SectionsProperty, value); }

        public bool ShowLabels { get => (bool)GetValue(ShowLabelsProperty); set => SetValue(ShowLabelsProperty, value); }

        public AxisPosition Position { get; set; }

        public Separator Separator { get; set; } = new Separator();
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
    }

    public class LineSeries : FrameworkElement, ISeriesView
    {
        public string Title { get; set; }

        public IChartValues Values { get; set; }

        public double LineSmoothness { get; set; } = 0.7;

        public Brush Stroke { get; set; }

        public Brush Fill { get; set; }

        /// <summary>The index of the Y axis the series is plotted against.</summary>
        public int ScalesYAt { get; set; }
    }

    /// <summary>
    /// The chart: its series and its X and Y axes. A plain stand-in for the renderer: it draws nothing.
    /// </summary>
    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart));

        public CartesianChart()
        {
            AxisX.CollectionChanged += OnAxesChanged;
            AxisY.CollectionChanged += OnAxesChanged;
        }

        public SeriesCollection Series { get => (SeriesCollection)GetValue(SeriesProperty); set => SetValue(SeriesProperty, value); }

        public AxesCollection AxisX { get; } = new AxesCollection();

        public AxesCollection AxisY { get; } = new AxesCollection();

        private void OnAxesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (Axis axis in e.OldItems ?? Array.Empty<Axis>())
            {
                RemoveLogicalChild(axis);
            }
            foreach (Axis axis in e.NewItems ?? Array.Empty<Axis>())
            {
                AddLogicalChild(axis);
            }
        }
    }
}
