/*
 * Draws a line chart into chartCanvas from a DataTable set as DataContext, where column 0 holds
 * row times and each further column is one series. Every change of canvas size or data context
 * calls DrawLineChart, which clears the canvas, computes time range, scale factors, y step and
 * left margin, then builds a flipped inner canvas whose origin is the bottom-left corner of the
 * plot so that y grows upward. Series points are stored as minutes since the first row's time and
 * then scaled to pixels, while the raw time and value go into pointDataList at the same indices;
 * the pointer handlers rely on that alignment to find tooltip text for the nearest point. Apart
 * from ChartTitle, the public properties are read only during a draw, so changing them shows
 * nothing until the next redraw.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Media.TextFormatting;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Color = System.Windows.Media.Color;
    using Point = System.Windows.Point;
    #endregion

    /// <summary>
    /// Interaction logic for LineChart.xaml
    /// </summary>
    public partial class LineChart : UserControl
    {
        #region Constants
        /// <summary>
        /// Pixel gaps between the canvas edges and the plot area; the left margin is a field
        /// instead of a constant because CalculateXAxisLeftMargin resizes it to fit the y labels.
        /// </summary>
        const double xAxisRightMargin = 10;
        const double yAxisTopMargin = 10;
        /// <summary>
        /// The bottom margin holds the rotated time labels and the x axis title, which are placed
        /// below the x axis line.
        /// </summary>
        const double yAxisBottomMargin = 80;

        /// <summary>
        /// Placeholders in ToolTipFormatString that are replaced by a point's time and value; the
        /// default format is the value token alone.
        /// </summary>
        const string itemToken = "<ITEM>";
        const string dataValueToken = "<DATA_VALUE>";
        #endregion
        #region Fields
        // charting fields
        private double yStep;
        /// <summary>
        /// Pixels per minute and pixels per y unit, recomputed on every draw from the canvas size;
        /// points, gridlines and the goal line are all multiplied by these.
        /// </summary>
        private double scaleFactorX;
        private double scaleFactorY;
        /// <summary>
        /// Times of the first and last table rows; x positions are minutes since timeStart, so rows
        /// must be in time order for the last row to mark the right end of the axis.
        /// </summary>
        private DateTime timeStart;
        private DateTime timeEnd;
        /// <summary>
        /// Starts at 80 for the first space check, then is set from the width of the formatted YMax
        /// label.
        /// </summary>
        private double xAxisLeftMargin = 80;
        /// <summary>
        /// One list per series column, all index-aligned: pointDataList keeps raw time and value,
        /// chartData keeps the pixel point at the same index, and chartLineList keeps the polyline
        /// built from it, so a point's index in a polyline finds its data.
        /// </summary>
        private List<List<PointData>> pointDataList;
        private List<List<Point>> chartData;
        private List<Polyline> chartLineList;
        /// <summary>
        /// Series colours used in order and reused from the start when there are more series than
        /// brushes.
        /// </summary>
        private List<SolidColorBrush> polyLineBrushesList;
        private Size chartDataPointSize = new Size(20, 20);
        private string yAxisFormatString;
        /// <summary>
        /// Hover marker recreated on every draw; pointer handlers read this field, so it must exist
        /// before any line can be hovered.
        /// </summary>
        private Ellipse dataPointEllipse;
        #region String Manager
        private IBelridorI18NReaderInstance stringManager;
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LineChart"/> class.
        /// </summary>
        public LineChart()
        {
            // Must be set before InitializeChartVariables, which reads the no-data message and
            // axis titles through it.
            this.stringManager = BelridorI18NReader.GetReader().GetInstance();
            InitializeComponent();
            InitializeChartVariables();
            // Handlers are attached after the defaults so the first draw finds its lists in place;
            // the canvas inherits the control's DataContext, so setting DataContext on the control
            // also triggers a redraw.
            this.chartCanvas.DataContextChanged += new DependencyPropertyChangedEventHandler(chartCanvas_DataContextChanged);
            this.chartCanvas.SizeChanged += new SizeChangedEventHandler(chartCanvas_SizeChanged);
            
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the chart title.
        /// </summary>
        /// <value>The chart title.</value>
        public string ChartTitle
        {
            get { return this.lineChartTitle.Text; }
            set { this.lineChartTitle.Text = value; }
        }
        /// <summary>
        /// Gets or sets the chart message.
        /// </summary>
        /// <value>The chart message.</value>
        public string ChartMessage { get; set; }
        /// <summary>
        /// Gets or sets the X axis time spacing.
        /// </summary>
        /// <value>The X axis time spacing.</value>
        public int XAxisTimeSpacing { get; set; }
        /// <summary>
        /// Gets or sets the demand goal value.
        /// </summary>
        /// <value>The demand goal value.</value>
        public Double DemandGoalValue { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [display demand goal].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [display demand goal]; otherwise, <c>false</c>.
        /// </value>
        public Boolean DisplayDemandGoal { get; set; }
        /// <summary>
        /// Gets or sets the tool tip format string.
        /// </summary>
        /// <value>The tool tip format string.</value>
        public string ToolTipFormatString { get; set; }
        /// <summary>
        /// Gets or sets the y axis marker count.
        /// </summary>
        /// <value>The y axis marker count.</value>
        public int YAxisMarkerCount { get; set; }
        /// <summary>
        /// Gets or sets the Y min.
        /// </summary>
        /// <value>The Y min.</value>
        public double YMin { get; set; }
        /// <summary>
        /// Gets or sets the Y max.
        /// </summary>
        /// <value>The Y max.</value>
        public double YMax { get; set; }
        /// <summary>
        /// Gets or sets the X-axis label.
        /// </summary>
        /// <value>The X axis label.</value>
        public string XAxisLabel { get; set; }
        /// <summary>
        /// Gets or sets the Y-axis label.
        /// </summary>
        /// <value>The Y axis label.</value>
        public string YAxisLabel { get; set; }
        #endregion
        #region Initialization Methods
        /// <summary>
        /// Initializes the chart variables.
        /// </summary>
        private void InitializeChartVariables()
        {
            polyLineBrushesList = new List<SolidColorBrush>();
            chartData = new List<List<Point>>();
            pointDataList = new List<List<PointData>>();
            chartLineList = new List<Polyline>();
            ChartMessage = this.stringManager.GetString(I18NStringKey.LineChartNoDataString, null);
            // Defaults: a vertical gridline every 120 minutes and 5 horizontal gridlines over 0 to
            // 200, so each y step is 40.
            XAxisTimeSpacing = 120;
            YAxisMarkerCount = 5;
            YMin = 0;
            YMax = 200;
            DemandGoalValue = 100;
            DisplayDemandGoal = false;
            ToolTipFormatString = dataValueToken;
            XAxisLabel = this.stringManager.GetString(I18NStringKey.LineChartTimeXAxisLabel, null);
            YAxisLabel = this.stringManager.GetString(I18NStringKey.LineChartPowerYAxisLabel, null);
            InitializeBrushLists();
        }

        /// <summary>
        /// Ten default colours; an eleventh series wraps back to the first.
        /// </summary>
        private void InitializeBrushLists()
        {
            polyLineBrushesList.Add(Brushes.Blue);
            polyLineBrushesList.Add(Brushes.Green);
            polyLineBrushesList.Add(Brushes.Yellow);
            polyLineBrushesList.Add(Brushes.Brown);
            polyLineBrushesList.Add(Brushes.HotPink);
            polyLineBrushesList.Add(Brushes.Gray);
            polyLineBrushesList.Add(Brushes.LightCyan);
            polyLineBrushesList.Add(Brushes.Maroon);
            polyLineBrushesList.Add(Brushes.Violet);
            polyLineBrushesList.Add(Brushes.RoyalBlue);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Draws the grid lines and labels.
        /// </summary>
        /// <param name="backgroundCanvas">The background canvas.</param>
        private void DrawGridLinesAndLabels(Canvas backgroundCanvas)
        {
            // All these parts read timeStart, yStep, the scale factors and yAxisFormatString, so
            // ComputeEssentialChartFactors must have run first.
            DrawOriginLabels();
            DrawHorizontalGridLinesAndLabels(backgroundCanvas);
            DrawVerticalGridLinesAndLabels(backgroundCanvas);
            DrawAxisTitles();
        }

        private void DrawVerticalGridLinesAndLabels(Canvas backgroundCanvas)
        {
            object listData = this.DataContext;
            int startLocation = 0;
            // Minutes spanned by the data; XAxisTimeSpacing must be positive or the loop below
            // never ends.
            double endValue = GetTimeAtXAxis(timeEnd);
            startLocation = XAxisTimeSpacing;
            for (; startLocation <= endValue; startLocation += XAxisTimeSpacing)
            {
                DrawVerticalGridLineAndLabel(startLocation, backgroundCanvas);
                
            }
            // Example: a 300-minute span with spacing 120 draws lines at 120 and 240, leaves
            // startLocation at 360, and 360 - 300 = 60 is under 120, so the end time is also
            // labelled at the right end of the x axis. With a 240-minute span the last gridline
            // already sits at the end, 360 - 240 = 120, and no extra label is added.
            if (startLocation - endValue < XAxisTimeSpacing)
            {
                DrawXAxisLabel(timeEnd, this.chartCanvas.Width - xAxisRightMargin);
            }
        }

        private void DrawHorizontalGridLinesAndLabels(Canvas backgroundCanvas)
        {            
            // Starts one step above YMin because DrawOriginYLabel labels YMin itself; with YMin 0
            // and yStep 40 the five lines sit at 40, 80, 120, 160 and 200.
            double numYGridLines = YMin + yStep;
            for (int row = 0; row < YAxisMarkerCount; row++)
            {
                DrawHorizontalGridLineAndLabel(numYGridLines, backgroundCanvas);
                numYGridLines += yStep;
            }
        }
         
        /// <summary>
        /// Draws the vertical grid line.
        /// </summary>
        /// <param name="numValuePassed">The num value passed.</param>
        /// <param name="backgroundCanvas">The background canvas.</param>
        private void DrawVerticalGridLineAndLabel(int numValuePassed, Canvas backgroundCanvas)
        {
            // Drawn on the flipped inner canvas, so y runs from the x axis up through the plot
            // height; x is minutes times pixels per minute, e.g. 120 minutes at 1.7 px per minute
            // gives 204.
            Line xGridLine = DrawLine(numValuePassed * this.scaleFactorX, numValuePassed * this.scaleFactorX,0, this.chartCanvas.Height - yAxisBottomMargin - yAxisTopMargin, Brushes.LightGray, .2);            
            xGridLine.SetValue(Canvas.ZIndexProperty, 0);
            backgroundCanvas.Children.Add(xGridLine);
            // numValuePassed is minutes from timeStart, so adding it back gives the time for the
            // label.
            DateTime xValueCaption = timeStart.AddMinutes(numValuePassed);
            // The label goes on the outer, unflipped canvas, whose origin is offset from the inner
            // one by the left margin.
            DrawXAxisLabel(xValueCaption, xGridLine.X1 + xAxisLeftMargin);            
        }

        /// <summary>
        /// Draws the X axis label.
        /// </summary>
        /// <param name="xLabelTime">The x label time.</param>
        /// <param name="labelRightPos">The label right position.</param>
        private void DrawXAxisLabel(DateTime xLabelTime, double labelRightPos)
        {
            TextBlock xGridLineTextBlock;
            // Short time pattern of the current culture.
            xGridLineTextBlock = CreateTextBlock(xLabelTime.ToString("t"));
            xGridLineTextBlock.RenderTransform = new RotateTransform(-45);
            this.chartCanvas.Children.Add(xGridLineTextBlock);
            // Forces measurement so ActualWidth is known before placement; without it the width
            // would still be 0 here.
            xGridLineTextBlock.UpdateLayout();
            // A -45 degree turn about the top-left corner moves the text's end up and right by
            // about width × 0.707, so these offsets bring the end of the text to the axis line at
            // labelRightPos.
            Canvas.SetTop(xGridLineTextBlock, this.chartCanvas.Height - yAxisBottomMargin + xGridLineTextBlock.ActualWidth * 0.7);
            Canvas.SetLeft(xGridLineTextBlock, labelRightPos - xGridLineTextBlock.ActualWidth * 0.7);
        }
        /// <summary>
        /// Draws the horizontal grid line.
        /// </summary>
        /// <param name="numYGridLines">The num Y grid lines.</param>
        /// <param name="backgroundCanvas">The background canvas.</param>
        private void DrawHorizontalGridLineAndLabel(Double numYGridLines, Canvas backgroundCanvas)
        {
            // The line spans the plot width at the value's height above the x axis, e.g. value 80
            // with YMin 0 at 1.5 px per unit is 120 px up.
            Line yGridLine = DrawLine(0, this.chartCanvas.Width - xAxisLeftMargin - xAxisRightMargin, (numYGridLines - YMin) * this.scaleFactorY, (numYGridLines - YMin) * this.scaleFactorY, Brushes.LightGray, .2);
            backgroundCanvas.Children.Add(yGridLine);
            yGridLine.SetValue(Canvas.ZIndexProperty, 0);
            TextBlock yGridLineTextBlock = CreateTextBlock(numYGridLines.ToString(yAxisFormatString));
            // The inner canvas is flipped vertically, so applying the same flip to the label turns
            // it upright again.
            yGridLineTextBlock.RenderTransform = new MatrixTransform(1, 0, 0, -1, 0, 0);
            backgroundCanvas.Children.Add(yGridLineTextBlock);
            yGridLineTextBlock.UpdateLayout();
            // Centres the label on its gridline; the negative left places it outside the plot, 5
            // px left of the y axis.
            Canvas.SetTop(yGridLineTextBlock, yGridLine.Y1 + (yGridLineTextBlock.ActualHeight / 2));
            Canvas.SetLeft(yGridLineTextBlock, -yGridLineTextBlock.ActualWidth - 5);
        }
        /// <summary>
        /// Draws the line.
        /// </summary>
        /// <param name="x1">The x1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="y2">The y2.</param>
        /// <param name="lineBrush">The line brush.</param>
        /// <param name="lineThickness">The line thickness.</param>
        /// <returns></returns>
        private Line DrawLine(double x1, double x2, double y1, double y2, Brush lineBrush, double lineThickness)
        {
            // Creates the line without adding it anywhere; callers choose the canvas and z order.
            Line newLine = new Line();
            newLine.StrokeThickness = lineThickness;
            newLine.Stroke = lineBrush;
            newLine.X1 = x1;
            newLine.Y1 = y1;
            newLine.X2 = x2;
            newLine.Y2 = y2;
            return newLine;
        }
     
        /// <summary>
        /// Initializes the chart data.
        /// </summary>
        /// <returns>returns total points</returns>
        private int InitializeChartData()
        {
            // Rebuilds chartData and pointDataList and returns the count of in-range points kept
            // across all series.
            int totalPoints = 0;
            double value = 0.00;
            chartData.Clear();
            pointDataList.Clear();
            DataTable viewData = this.DataContext as DataTable;
            List<Point> pointList = null;
            List<PointData> dataPointList = null;
            // Column 0 holds row times and is skipped; every other column becomes one series even
            // if its lists end up empty, so list index equals column index minus one.
            for (int i = 1; i < viewData.Columns.Count; i++)
            {
                if (i != 0)
                {
                    pointList = new List<Point>();
                    dataPointList = new List<PointData>();
                    foreach (DataRow row in viewData.Rows)
                    {
                        // DBNull cells are skipped, so a series line joins straight across gaps.
                        if (row[i] != null && row[i] != DBNull.Value)
                        {
                            value = Convert.ToDouble(row[i]);
                            // Out-of-range values are left out of both lists together, keeping
                            // them index-aligned; with the defaults a value of 250 is not plotted
                            // and the line joins its neighbours.
                            if (!Double.IsNaN(value) && value <= YMax && value >= YMin)
                            {
                                totalPoints++;
                                dataPointList.Add(new PointData((DateTime)row[0], value));
                                // X is still minutes since timeStart here; ScaleChartPoints turns
                                // both coordinates into pixels afterwards.
                                pointList.Add(new Point(GetTimeAtXAxis((DateTime)row[0]), value));
                            }
                        }
                       
                    }
                    chartData.Add(pointList);
                    pointDataList.Add(dataPointList);
                }
            }
            return totalPoints;
        }
        /// <summary>
        /// Computes the essential chart factors.
        /// </summary>
        /// <exception cref="BelridorException"></exception>
        private void ComputeEssentialChartFactors()
        {
            DataTable dataView = this.DataContext as DataTable;
            foreach (object item in dataView.Rows)
            {
                if (((DataRow)item)[0] == null || ((DataRow)item)[0] == DBNull.Value)
                {
                    throw new BelridorException(I18NStringKey.LineChartBindingException);
                }
            }
            // The time range comes from the first and last rows, so the table needs at least one
            // row and column 0 must hold DateTime values.
            this.timeStart = (DateTime)dataView.Rows[0][0];
            this.timeEnd = (DateTime)dataView.Rows[dataView.Rows.Count - 1][0];
            // Example: canvas height 400 with YMin 0 and YMax 200 gives (400 - 80 - 10 - 10) / 200
            // = 1.5 px per unit; the top margin is taken twice, so YMax sits one more top margin
            // below the top of the y axis.
            this.scaleFactorY = (this.chartCanvas.Height - yAxisBottomMargin - yAxisTopMargin - yAxisTopMargin) / (this.YMax - this.YMin);
            // With a zero or negative marker count yStep keeps its earlier value, 0 before the
            // first draw, and no horizontal gridlines are drawn.
            if (YAxisMarkerCount > 0)
            {
                this.yStep = (YMax - YMin) / YAxisMarkerCount;
            }
            // The format is set before the margin because the margin measures YMax in that format.
            SetYAxisFormatString();
            CalculateXAxisLeftMargin();

            // Example: width 600, left margin 80 and right margin 10 over a 300-minute span give
            // 510 / 300 = 1.7 px per minute, so timeEnd lands at the right end of the x axis.
            double timeSpan = GetTimeAtXAxis(timeEnd);
            this.scaleFactorX = timeSpan != 0 ? (this.chartCanvas.Width - this.xAxisLeftMargin - xAxisRightMargin) / timeSpan : 0;
        }
        /// <summary>
        /// Shows the chart message.
        /// </summary>
        private void ShowChartMessage()
        {
            TextBlock textBlock = CreateTextBlock(ChartMessage);
            textBlock.FontSize = 14;
            textBlock.Foreground = new SolidColorBrush(Colors.Gray);
            // Keeps the text 4 px narrower than the canvas so long messages wrap inside it.
            textBlock.Width = this.chartCanvas.Width -4;
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.TextAlignment = TextAlignment.Center;
            this.chartCanvas.Children.Add(textBlock);
            // Measures the text so ActualWidth and ActualHeight can centre it on the canvas.
            textBlock.UpdateLayout();
            textBlock.SetValue(Canvas.LeftProperty, (this.chartCanvas.Width / 2 - textBlock.ActualWidth / 2));
            textBlock.SetValue(Canvas.TopProperty, (this.chartCanvas.Height / 2 - textBlock.ActualHeight / 2));
        }
        /// <summary>
        /// Draws the poly lines.
        /// </summary>
        /// <param name="chartLineCanvas">The chart line canvas.</param>
        private void DrawPolyLines(Canvas chartLineCanvas)
        {
            // Cleared so chartLineList indices again match those of chartData and pointDataList.
            this.chartLineList.Clear();
            DataTable viewData = this.DataContext as DataTable;
            // initialize polyline
            Polyline chartLine = null;
            for (int i = 1; i < viewData.Columns.Count; i++)
            {
                chartLine = new Polyline();
                // Series column i uses brush i - 1, wrapping when there are more series than
                // colours.
                chartLine.Stroke = GetPolyLineBrush(i-1);
                chartLine.StrokeThickness = 1.0;
                // Lines sit above the gridlines, which use z index 0.
                chartLine.SetValue(Canvas.ZIndexProperty, 2);
                chartLineCanvas.Children.Add(chartLine);
                // Points are already in pixels; column i maps to chartData[i - 1].
                chartLine.Points = new PointCollection(this.chartData[i-1]);
                this.chartLineList.Add(chartLine);
                // Enter and move both run the hit check; leave only hides the marker.
                chartLine.MouseEnter += new System.Windows.Input.MouseEventHandler(chartLine_MouseEnter);
                chartLine.MouseMove += new System.Windows.Input.MouseEventHandler(chartLine_MouseMove);
                chartLine.MouseLeave += new System.Windows.Input.MouseEventHandler(chartLine_MouseLeave);
            }           
        }
        /// <summary>
        /// Draws the axis lines.
        /// </summary>
        private void DrawAxisLines()
        {
            // Drawn on the outer canvas: the x axis runs along the bottom margin line between the
            // left and right margins, and the y axis runs from the top margin down to meet it.
            Line xAxisLine = DrawLine(this.xAxisLeftMargin, this.chartCanvas.Width - xAxisRightMargin, this.chartCanvas.Height - yAxisBottomMargin, this.chartCanvas.Height - yAxisBottomMargin, Brushes.Black, 1.0);
            this.chartCanvas.Children.Add(xAxisLine);
            xAxisLine.SetValue(Canvas.ZIndexProperty, 1);

            Line yAxisLine = DrawLine(this.xAxisLeftMargin, this.xAxisLeftMargin, yAxisTopMargin, this.chartCanvas.Height - yAxisBottomMargin, Brushes.Black, 1.0);
            this.chartCanvas.Children.Add(yAxisLine);
            yAxisLine.SetValue(Canvas.ZIndexProperty, 1);
        }
        /// <summary>
        /// Draws the axis titles.
        /// </summary>
        private void DrawAxisTitles()
        {
            DrawXAxisTitle();
            DrawYAxisTitle();
        }

        /// <summary>
        /// Draws the X axis's title.
        /// </summary>
        private void DrawXAxisTitle()
        {
            TextBlock xAxisTitleTextBlock = CreateTextBlock(XAxisLabel);
            xAxisTitleTextBlock.SetValue(Canvas.ZIndexProperty, 0);
            this.chartCanvas.Children.Add(xAxisTitleTextBlock);
            xAxisTitleTextBlock.UpdateLayout();
            // Places the title 5 px above the bottom edge of the canvas.
            Canvas.SetTop(xAxisTitleTextBlock, this.chartCanvas.Height - xAxisTitleTextBlock.ActualHeight - 5);
            // (Width + left - right - textWidth) / 2 centres the title under the middle of the x
            // axis, e.g. width 600, margins 80 and 10 and a 40 px wide title give 315.
            Canvas.SetLeft(xAxisTitleTextBlock, (this.chartCanvas.Width + xAxisLeftMargin - xAxisRightMargin - xAxisTitleTextBlock.ActualWidth) / 2);

        }
        /// <summary>
        /// Draws the Y axis's title.
        /// </summary>
        private void DrawYAxisTitle()
        {
            TextBlock yAxisTitleTextBlock = CreateTextBlock(YAxisLabel);
            // After a -90 degree turn the text runs upward from its top-left corner, so Top marks
            // where the text starts at the bottom.
            yAxisTitleTextBlock.RenderTransform = new RotateTransform(-90);
            yAxisTitleTextBlock.SetValue(Canvas.ZIndexProperty, 0);
            this.chartCanvas.Children.Add(yAxisTitleTextBlock);
            yAxisTitleTextBlock.UpdateLayout();
            // Adding the text width moves the start down by half of it, centring the title roughly
            // on the plot height.
            Canvas.SetTop(yAxisTitleTextBlock, (this.chartCanvas.Height + yAxisTitleTextBlock.ActualWidth + 10 - yAxisBottomMargin) / 2);
            Canvas.SetLeft(yAxisTitleTextBlock, 10);
        }
        /// <summary>
        /// Draws the demand goal line.
        /// </summary>
        /// <param name="chartLineCanvas">The chart line canvas.</param>
        private void DrawDemandGoalLine(Canvas chartLineCanvas)
        {
            // Drawn only when enabled, positive and within YMin to YMax, so a goal of 0 never
            // shows even when YMin is 0.
            if (DisplayDemandGoal && DemandGoalValue > 0 && DemandGoalValue <= YMax && DemandGoalValue >= YMin)
            {
                // Dash pattern in multiples of the stroke thickness: 4 on, 2 off.
                DoubleCollection dashSequence = new DoubleCollection(2);
                dashSequence.Add(4);
                dashSequence.Add(2);

                Line demandGoalLine = DrawLine(0, this.chartCanvas.Width - xAxisLeftMargin - xAxisRightMargin,
                    (DemandGoalValue - YMin) * this.scaleFactorY, (DemandGoalValue - YMin) * this.scaleFactorY,
                    Brushes.Red, 2.0);
                demandGoalLine.StrokeDashArray = dashSequence;
                // Same z index as the series lines.
                demandGoalLine.SetValue(Canvas.ZIndexProperty, 2);
                chartLineCanvas.Children.Add(demandGoalLine);
            }
        }
        /// <summary>
        /// Draws the origin labels.
        /// </summary>
        private void DrawOriginLabels()
        {
            DrawOriginXLabel();
            DrawOriginYLabel();
        }
        /// <summary>
        /// Draws the origin X label.
        /// </summary>
        private void DrawOriginXLabel()
        {
            TextBlock xGridLineTextBlock;

            // The start time labels the origin, using the same -45 degree placement rule as
            // DrawXAxisLabel, anchored at the left end of the x axis.
            xGridLineTextBlock = CreateTextBlock(timeStart.ToString("t"));
            xGridLineTextBlock.RenderTransform = new RotateTransform(-45);
            xGridLineTextBlock.SetValue(Canvas.ZIndexProperty, 0);
            this.chartCanvas.Children.Add(xGridLineTextBlock);
            xGridLineTextBlock.UpdateLayout();
            Canvas.SetTop(xGridLineTextBlock, this.chartCanvas.Height - yAxisBottomMargin + xGridLineTextBlock.ActualWidth * 0.7);
            Canvas.SetLeft(xGridLineTextBlock, xAxisLeftMargin - ((xGridLineTextBlock.ActualWidth * 0.7)));
        }
        /// <summary>
        /// Draws the origin Y label.
        /// </summary>
        private void DrawOriginYLabel()
        {
            // YMin labels the origin, unrotated on the outer canvas and centred vertically on the
            // x axis line, 5 px left of the y axis.
            TextBlock yGridLineTextBlock = CreateTextBlock(YMin.ToString(yAxisFormatString));
            yGridLineTextBlock.SetValue(Canvas.ZIndexProperty, 0);
            this.chartCanvas.Children.Add(yGridLineTextBlock);
            yGridLineTextBlock.UpdateLayout();
            Canvas.SetLeft(yGridLineTextBlock, xAxisLeftMargin - yGridLineTextBlock.ActualWidth - 5);
            Canvas.SetTop(yGridLineTextBlock, this.chartCanvas.Height - yAxisBottomMargin - (yGridLineTextBlock.ActualHeight / 2));
        }
        /// <summary>
        /// Creates a text block with a uniform set of properties.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        private TextBlock CreateTextBlock(string text)
        {
            TextBlock textBlock;
            textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.FontWeight = FontWeights.Normal;
            return textBlock;
        }
        
        /// <summary>
        /// Creates the chart line canvas.
        /// </summary>
        /// <returns></returns>
        private Canvas CreateChartLineCanvas()
        {
            // Flips y so that it grows upward, and puts the flipped canvas's origin at the
            // bottom-left corner of the plot where the axes meet; series, gridlines, their labels
            // and the goal line are all drawn in this space.
            Canvas chartLineCanvas = new Canvas();
            chartLineCanvas.RenderTransform = new MatrixTransform(1, 0, 0, -1, 0, 0);
            this.chartCanvas.Children.Add(chartLineCanvas);
            chartLineCanvas.SetValue(Canvas.LeftProperty, xAxisLeftMargin);
            chartLineCanvas.SetValue(Canvas.TopProperty, this.chartCanvas.Height - yAxisBottomMargin);
            chartLineCanvas.SetValue(Canvas.ZIndexProperty, 0);
            return chartLineCanvas;
        }

        /// <summary>
        /// Scales the chart points.
        /// </summary>
        private void ScaleChartPoints()
        {
            // Scaling runs only if at least one point was kept. Example: a point 120 minutes in
            // with value 80 becomes (204, 120) at 1.7 px per minute and 1.5 px per unit.
            if (InitializeChartData() > 0)
            {
                foreach (List<Point> dataPointList in chartData)
                {
                    for (int i = 0; i < dataPointList.Count; i++)
                    {
                        dataPointList[i] = new Point(dataPointList[i].X * this.scaleFactorX, (dataPointList[i].Y - YMin) * this.scaleFactorY);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [is enough space available].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is enough space available]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsEnoughSpaceAvailable() 
        {
            // Needs a canvas larger than the margins both ways and YMax different from YMin, which
            // scaleFactorY divides by; when false DrawLineChart leaves the canvas empty without
            // the message.
            bool result = true;
            if (this.chartCanvas.Height <= (yAxisBottomMargin + yAxisTopMargin))
            {
                result = false;
            }
            // Uses the left margin from the previous draw, or 80 before the first one.
            if (this.chartCanvas.Width <= (xAxisLeftMargin + xAxisRightMargin))
            {
                result = false;
            }
            if (YMax == YMin)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Calculates the X axis left margin.
        /// </summary>
        private void CalculateXAxisLeftMargin()
        {
            // Example: YMax 200 with an empty format gives "200", so 3 × 8 + 40 = 64 px; formatted
            // as "200.00" it gives 6 × 8 + 40 = 88 px. The 8 px per character is a fixed estimate,
            // not a measurement.
            int strLength = YMax.ToString(this.yAxisFormatString).Length;
            double maxCharPixelLength = 8;
            double constantPixel = 40;
            xAxisLeftMargin = (strLength * maxCharPixelLength) + constantPixel;
        }
        /// <summary>
        /// Creates the chart data point.
        /// </summary>
        /// <param name="chartLineCanvas">The chart line canvas.</param>
        private void CreateChartDataPoint(Canvas chartLineCanvas)
        {
            // Invisible ring added to the flipped canvas, so its position matches pointer
            // coordinates read from that canvas; ShowOrHideToolTip moves it and sets its opacity.
            dataPointEllipse = new Ellipse();
            dataPointEllipse.Stroke = Brushes.DarkGray;
            dataPointEllipse.StrokeThickness = 2;
            dataPointEllipse.Width = chartDataPointSize.Width;
            dataPointEllipse.Height = chartDataPointSize.Height;
            dataPointEllipse.Opacity = 0;
            dataPointEllipse.Fill = Brushes.Transparent;
            chartLineCanvas.Children.Add(this.dataPointEllipse);
            dataPointEllipse.SetValue(Canvas.ZIndexProperty, 0);
        }
        /// <summary>
        /// Creates the tool tip for data point.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private string CreateToolTipForDataPoint(PointData data)
        {
            // Each token may appear any number of times and is replaced by the time or value in
            // its default current-culture text.
            return ToolTipFormatString.Replace(itemToken, data.time.ToString()).Replace(dataValueToken, data.value.ToString());
        }
        /// <summary>
        /// Gets the time at X axis.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns></returns>
        private double GetTimeAtXAxis(DateTime time)
        {
            double timeInXAxis = Double.NaN;
            // Minutes from timeStart, negative for earlier times; timeStart must already be set,
            // e.g. 2.5 hours after it gives 150.
            timeInXAxis = time.Subtract(timeStart).TotalMinutes;
            return timeInXAxis;
        }
        /// <summary>
        /// Draws the line chart.
        /// </summary>
        private void DrawLineChart() 
        {
            // Removes everything from the last draw, including the inner canvas, polylines and
            // marker, so each call rebuilds the chart from scratch.
            this.chartCanvas.Children.Clear();    
            DataTable viewData = this.DataContext as DataTable;

            if (IsEnoughSpaceAvailable())
            {
                // A DataContext that is not a DataTable, or that has no series column or no rows,
                // shows ChartMessage instead.
                if (viewData != null && viewData.Columns.Count >= 2 && viewData.Rows.Count > 0)
                {
                    // Order matters: the factors set the margins and scales that the inner canvas
                    // and axes use, points must be scaled before polylines copy them, and the
                    // marker comes last so it exists for pointer events.
                    ComputeEssentialChartFactors();
                    Canvas chartLineCanvas = CreateChartLineCanvas();
                    DrawAxisLines();
                    ScaleChartPoints();
                    DrawGridLinesAndLabels(chartLineCanvas);
                    DrawPolyLines(chartLineCanvas);
                    DrawDemandGoalLine(chartLineCanvas);
                    CreateChartDataPoint(chartLineCanvas);
                }
                else
                {
                    ShowChartMessage();
                }
            }
        }
        /// <summary>
        /// Sets the Y axis format string.
        /// </summary>
        private void SetYAxisFormatString()
        {
            // An empty format means default ToString, so labels show no decimals when both yStep
            // and YMin are whole numbers, e.g. 0 to 200 in 5 steps gives yStep 40; 0 to 100 in 3
            // steps gives 33.33… and labels such as 33.33 in "N2". The check parses the
            // current-culture text of each value.
            int check;
            //if both the values are integers then no need to display in decimals
            if (int.TryParse(this.yStep.ToString(), out check))
            {
                if (int.TryParse(YMin.ToString(), out check))
                {
                    this.yAxisFormatString = string.Empty;
                }
                else
                {
                    this.yAxisFormatString = "N2";
                }
            }
            else
            {
                this.yAxisFormatString = "N2";
            }
        }
        /// <summary>
        /// Gets the nearest point from mouse.Will get the points intersected by mouse.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="point">The point.</param>
        /// <param name="nearestDistanceSquared">The nearest distance squared.</param>
        /// <returns></returns>
        private static Point GetNearestPointFromMouse(PointCollection points, Point point, out double nearestDistanceSquared)
        {                        
            // The first loop only seeds the result with the first point and its squared distance;
            // an empty collection returns the pointer itself with distance 0.
            nearestDistanceSquared = 0;
            Point nearestPoint = point;
            foreach (Point polyLinePoint in points)
            {
                nearestDistanceSquared = (new Vector(polyLinePoint.X - point.X, polyLinePoint.Y - point.Y)).LengthSquared;
                nearestPoint = polyLinePoint;
                break;
            }
            double distance = 0;
            // Linear scan in which only a strictly smaller distance replaces the current choice,
            // so the first of equally near points wins.
            foreach (Point polyLinePoint in points)
            {
                distance = (new Vector(polyLinePoint.X - point.X, polyLinePoint.Y - point.Y)).LengthSquared;
                if (distance < nearestDistanceSquared)
                {
                    nearestDistanceSquared = distance;
                    nearestPoint = polyLinePoint;
                }
            }

            return nearestPoint;
        }

        /// <summary>
        /// Shows the or hide tool tip.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void ShowOrHideToolTip(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Polyline objPolyLine = (Polyline)sender;
            // Position relative to the polyline's parent, the flipped inner canvas, so it is in
            // the same pixel space as the polyline's points.
            Point point = e.GetPosition((IInputElement)objPolyLine.Parent);
            // The marker is centred on the pointer itself, not on the matched point.
            this.dataPointEllipse.SetValue(Canvas.LeftProperty, point.X - this.dataPointEllipse.Width / 2);
            this.dataPointEllipse.SetValue(Canvas.TopProperty, point.Y - this.dataPointEllipse.Height / 2);
            double distanceSq = 0;
            Point polyLinePoint = GetNearestPointFromMouse(objPolyLine.Points, point, out distanceSq);
            // Squared pixel distance, so the pointer must be within about 3.16 px (the square root
            // of 10) of a point to show the marker and tooltip.
            if (distanceSq <= 10)
            {
                this.dataPointEllipse.Opacity = 1;
                //if the polyline contains the points
                if (objPolyLine.Points != null)
                {
                    List<Point> points = objPolyLine.Points.ToList();
                    if (points.Count > 0)
                    {
                        // IndexOf returns the first point with equal coordinates; because the
                        // lists are index-aligned, that index reads this line's entry in
                        // pointDataList.
                        int index = points.IndexOf(polyLinePoint);
                        //If the polyline has the point.
                        if (index > -1
                            && this.pointDataList != null
                            && this.pointDataList.Count > 0
                            && this.chartLineList.IndexOf(objPolyLine) != -1
                            && this.pointDataList[this.chartLineList.IndexOf(objPolyLine)].Count > index)
                        {
                            PointData data = this.pointDataList[this.chartLineList.IndexOf(objPolyLine)][index];
                            objPolyLine.ToolTip = CreateToolTipForDataPoint(data);
                        }
                        else
                        {
                            // No data found for the point, so the marker and tooltip are cleared.
                            this.dataPointEllipse.Opacity = 0;
                            objPolyLine.ToolTip = null;
                        }
                    }
                    else
                    {
                        this.dataPointEllipse.Opacity = 0;
                        objPolyLine.ToolTip = null;
                    }
                }
            }
            else
            {
                this.dataPointEllipse.Opacity = 0;
                objPolyLine.ToolTip = null;
            }
        }
        #endregion Private Methods
        #region Public Methods
        /// <summary>
        /// Gets the line brush.
        /// </summary>
        /// <param name="polyLineIndex">Index of the poly line.</param>
        /// <returns></returns>
        private SolidColorBrush GetPolyLineBrush(int polyLineIndex) {

            // Colours repeat by modulo, e.g. with ten brushes series index 12 uses brush 2. An
            // empty brush list makes this modulo throw DivideByZeroException.
            int polyLineBrushIndex = polyLineIndex%this.polyLineBrushesList.Count;
            return this.polyLineBrushesList[polyLineBrushIndex];            
        }
        /// <summary>
        /// Sets the chart line brushes list.
        /// </summary>
        /// <param name="colorList">The color list.</param>
        public void SetChartLineBrushesList(List<Color> colorList)
        {
            // Takes effect on the next draw; lines already drawn keep their brushes until then.
            polyLineBrushesList.Clear();
            foreach (Color currentColor in colorList)
            {
                polyLineBrushesList.Add(new SolidColorBrush(currentColor));
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Handles the SizeChanged event of the chartCanvas control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
        private void chartCanvas_SizeChanged(Object sender, System.EventArgs e)
        {
            // The canvas size follows the border through the converters, so resizing the control
            // redraws the chart.
            DrawLineChart();   
        }
        /// <summary>
        /// Handles the DataContextChanged event of the chartCanvas control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void chartCanvas_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DrawLineChart();
        }                
        #endregion
        #region ChartLine Events
        /// <summary>
        /// Handles the MouseLeave event of the chartLine control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        void chartLine_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            // Hides only the marker; the line's ToolTip value stays as last set.
            this.dataPointEllipse.Opacity = 0;    
        }
        /// <summary>
        /// Handles the MouseEnter event of the chartLine control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        void chartLine_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Runs the same check as a move so the marker can show without waiting for the pointer
            // to move.
            this.ShowOrHideToolTip(sender, e);            
        }
        /// <summary>
        /// Handles the MouseMove event of the chartLine control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        void chartLine_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ShowOrHideToolTip(sender,e);
        }
        #endregion
    }
}
