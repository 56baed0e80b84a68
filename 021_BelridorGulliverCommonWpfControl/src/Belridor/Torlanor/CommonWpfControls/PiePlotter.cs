/*
 * Draws a pie chart on a canvas from the DataRowView rows of the control's DataContext, taking a
 * name from column 0 and a number from column 1. ConstructPiePieces runs when the canvas loads and
 * on every resize. It clears the canvas, sizes the pie from the control's actual size, and adds a
 * coloured slice, a dashed line with an arrow head and a bold label for each row with a non-zero
 * value. Each label is checked against the labels already placed, which are kept in the shared
 * textBlockRectanglesDictionary. At the first clash, drawing passes to AddDescriptionForPiePieces,
 * which redraws the chart with number-only labels and writes the full text to the legend panel.
 * After each draw, FontChangedEvent receives the scale radius / NORMAL_RADIUS, and hovering a
 * slice fills it black until the mouse leaves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// The UserControl will display the Pie Plot based on the DataSource ( DataTable)  specified.
    /// </summary>
    public partial class PiePlotter : UserControl
    {
        /// <summary>
        /// Supplies the brushes for slices and legend swatches; it must be set before the first
        /// draw, because brush indexes are taken modulo its BrushCollection.Count.
        /// </summary>
        ColorSelector                       colorScheme;
        /// <summary>
        /// Delegate built up by the FontChangedEvent setter and invoked at the end of every draw
        /// attempt with the pie's scale factor.
        /// </summary>
        FontChangeEventHandler              fontChangedEvent;
        /// <summary>
        /// Maps the top-left point of each label placed in the current draw to its TextBlock; both
        /// draw methods recreate it, and only IsPiePieceDataDescOverlapping adds to it.
        /// </summary>
        Dictionary<Point, TextBlock>        textBlockRectanglesDictionary;
        //percentage height margin for the pieplot - sidelength of a pie to Gap between pie and view
        private const double GRAPH_MARGIN_FACT = 0.4;

        //if arrangement is vertical this constant is applicable
        private const double GRAPH_MARGIN_FACT_ALT = 0.15;

        //percentage value for minimum arrow height
        private const double MIN_ARROWLENGTH_FACT = 1.05;

        //percentage value for maximum arrow height
        private const double ARROWLENGTH_RANGE_FACT = 0.15;

        //default heights and widths
        private const double ARROW_HEADHEIGHT = 4;
        /// <summary>
        /// Arrow head length and legend swatch width at NORMAL_RADIUS scale; unscaled, it is also
        /// the vertical shift applied to labels in each quadrant.
        /// </summary>
        private const double ARROW_HEADWIDTH = 10;
        private const double  FONTSIZE = 12;
        /// <summary>
        /// Reference radius for scaling: fonts, arrow heads and line thickness are multiplied by
        /// piece.Radius / NORMAL_RADIUS, so a pie of radius 100 gets 6-point labels and a 5 by 2
        /// arrow head.
        /// </summary>
        private const double NORMAL_RADIUS = 200;
        /// <summary>
        /// Used to derive extraWidth and, in legend mode, to move the pie centre 50 pixels left of
        /// the middle.
        /// </summary>
        private const double WIDTH_RELAXATION=50;
        private const double ARROW_THICKNESS = 1;

        IBelridorI18NReaderInstance stringManager;

        public PiePlotter()
        {
            InitializeComponent();
            stringManager = BelridorI18NReader.GetReader().GetInstance();
        }

        public ColorSelector ColorScheme
        {
            get { return colorScheme; }
            set { colorScheme = value; }
        }

        /// <summary>
        /// Assigning adds the handler to the existing delegate instead of replacing it, so each set
        /// subscribes one more listener and no handler can be removed through this property.
        /// </summary>
        internal FontChangeEventHandler FontChangedEvent
        {
            set
            {
                fontChangedEvent = fontChangedEvent + value;
            }
            get
            {
                return fontChangedEvent;
            }
        }

        double GetItemValue(object item)
        {
            return Convert.ToDouble(((DataRowView)item)[1]);
        }

        /// <summary>
        /// This method is used to add various Pie pieces, arrows, descriptions to
        /// the canvas.
        /// </summary>
        void ConstructPiePieces()
        {
            // Starts the placed-label record afresh, because the canvas holding the earlier labels
            // is cleared below.
            textBlockRectanglesDictionary = new Dictionary<Point, TextBlock>();
            DoubleCollection dashArray = new DoubleCollection();

            // Dash pattern of 2 on and 4 off, measured in multiples of stroke thickness; every
            // line in this draw shares it.
            dashArray.Add(2);
            dashArray.Add(4);
            
            // Keeps the legend as tall as the control, so its vertical scroll bar appears once the
            // entries exceed that height.
            legendScrollPanel.Height = this.ActualHeight;
            // A null DataContext gives no view, so nothing is drawn and whatever is already on the
            // canvas stays.
            CollectionView dataView = (CollectionView)CollectionViewSource.GetDefaultView(DataContext);
                
            // If there is no data to display, return
            if (dataView == null)
                return;

            // The pie is centred in the control; both values are half the actual size, which stays
            // zero until layout has run.
            double cx = this.ActualWidth / 2;
            double cy = this.ActualHeight / 2;

            if (cx == 0 || cy == 0)
            {
                // Before layout, subscribers get a scale of 0.
                FontChangedEvent(0);
                return;
            }

            // extraWidth works out to cy / 4 (50 * cy / 200), so the test below holds when the
            // width is at most 1.25 times the height.
            double extraWidth = WIDTH_RELAXATION / (NORMAL_RADIUS / cy);

            // A tall or square control takes its radius from the width with a 0.4 margin: 300x300
            // gives cx = cy = 150 and a pie radius of 90. A wider one uses the height with a 0.15
            // margin: 400x300 gives 150 * 0.85 = 127.5.
            double innerRadius = cy >= cx - extraWidth ? cx : cy;
            double marginFactor = cy >= cx - extraWidth ? GRAPH_MARGIN_FACT : GRAPH_MARGIN_FACT_ALT;

            // The sum includes zero rows; every slice angle and percentage is a fraction of it.
            double total = 0;
            foreach (object item in dataView)
                total += GetItemValue(item);

            // The canvas is cleared only after the total is known, so a table whose values are all
            // zero still empties it.
            canvas.Children.Clear();
            legendPanel.Children.Clear();
            
            // If the items provided to us all have zero value, return
            if (total == 0)
            {
                // When every value is zero, nothing is drawn, but subscribers still get the scale
                // the pie would have had.
                FontChangedEvent((innerRadius * (1-marginFactor)) / NORMAL_RADIUS);
                return;
            }

            // start is the running angle in degrees at which the next slice begins; it advances
            // only for slices that are drawn.
            double start = 0;
            double angle = 0;
            double midAngle = 0;

            // Other variables used inside the loop
            Point piePoint = new Point (), arrowEndPoint = new Point ();
            Pie piece = null;
            double piecemiddleAngle;
            Line myLine=null;
            ArrowHead myArrowHead=null;
            TextBlock pieDescTextBlock = null;
            Rect pieDescTextRect = new Rect();

            DataRowView pieDescTableItem = null;
            int brushIndex_temp;
            int actualBrushIndex;

            foreach (object item in dataView)
            {
                pieDescTableItem = (DataRowView)item;

                // Sweep in degrees, e.g. 25 of a total of 100 gives 90; rows worth zero get no
                // slice, arrow, label or colour.
                angle = (GetItemValue(item)) * 360 / total;
                if(angle!=0)
                {
                        // Pie receives the radius after margin, the sweep, the start angle, the
                        // centre, the row's position in the view and a fresh tooltip; the brush
                        // index below comes from the piece's Tag.
                        piece = new Pie((innerRadius * (1 - marginFactor)), angle, start, cx, cy,dataView.IndexOf(item), new ToolTip()); 

                        // With five brushes, brushIndex_temp 1 gives brush 1, 5 gives 0 and 6
                        // gives 1 again; when 6 is also the row count, that last slice would share
                        // brush 1 with brushIndex_temp 1, so it is moved to brush 2.
                        brushIndex_temp = (int)piece.Tag + 1;
                        // adjust brush index in case it is equal to COLOR_SCHEME_BRUSH_COUNT (only one. so there are two same brushes side by side)
                        actualBrushIndex = brushIndex_temp % colorScheme.BrushCollection.Count;

                        // if this is the last brush in the color scheme and also the first pieces
                        // we don't want to color it with the same brush.
                        if (dataView.Count == brushIndex_temp && actualBrushIndex == 1)
                            actualBrushIndex++;

                        piece.Fill = ColorScheme.GetBrush(actualBrushIndex);

                        // midAngle bisects the slice; it aims the arrow and picks the label's
                        // quadrant.
                        midAngle = start + angle / 2;

                        //compute the point along which center of the data along with arrow head has to be placed
                        piePoint = Utility.ComputeCartesianCoordinate(midAngle, piece.Radius * 0.5);
                        // The arrow's tail lies halfway out along the bisector; the result is
                        // shifted from the origin to the pie centre.
                        piePoint.Offset(cx, cy);

                        // Converts (midAngle - 90) from degrees to radians for the Sin and Cos
                        // below.
                        piecemiddleAngle = 0.0174532925199432957692222222222 * (midAngle - 90);

                        //computation of the point at which arrow head has to end
                        if (cy >= cx - extraWidth)
                        {
                            // The arrow end lies between 1.05 and 1.2 times the radius. With
                            // radius 90, bisectors at 0 or 180 degrees give |sin| = 1 and 108, and
                            // those at 90 or 270 give 94.5. The wide layout below uses Cos, which
                            // swaps which bisectors get the longer arrows.
                            arrowEndPoint = Utility.ComputeCartesianCoordinate(midAngle, piece.Radius * MIN_ARROWLENGTH_FACT + piece.Radius * ARROWLENGTH_RANGE_FACT * Math.Abs(Math.Sin(piecemiddleAngle)));
                            arrowEndPoint.Offset(cx, cy);
                        }
                        else
                        {
                            arrowEndPoint = Utility.ComputeCartesianCoordinate(midAngle, piece.Radius * MIN_ARROWLENGTH_FACT + piece.Radius * ARROWLENGTH_RANGE_FACT * Math.Abs(Math.Cos(piecemiddleAngle)));
                            arrowEndPoint.Offset(cx, cy);
                        }

                        // creating arrow head
                        myArrowHead = new ArrowHead(piePoint.X, piePoint.Y, arrowEndPoint.X,arrowEndPoint.Y,ARROW_HEADWIDTH * (piece.Radius / NORMAL_RADIUS), ARROW_HEADHEIGHT * (piece.Radius/NORMAL_RADIUS));
                        myArrowHead.Fill = Brushes.Black;

                        // Create a pointed line
                        myLine = new Line();
                        myLine.X1 = piePoint.X;    myLine.X2 = arrowEndPoint.X;	//setting start point and end point of line
                        myLine.Y1 = piePoint.Y;    myLine.Y2 = arrowEndPoint.Y;

                        myLine.Stroke = Brushes.Black;
                        // Thickness scales with the radius, and since the dash pattern is in
                        // thickness units, the dashes shrink along with the pie.
                        myLine.StrokeThickness = ARROW_THICKNESS * (piece.Radius / NORMAL_RADIUS);
                        myLine.StrokeDashArray = dashArray;
                        myLine.StrokeDashCap = PenLineCap.Round;

                        pieDescTextBlock = new TextBlock();

                        // preparing the piedescription label                        
                        double value = GetItemValue(item);
                        String percentageString = I18NUtilities.ConvertToPercentString((value * 100) / total, 1);
                        // The label holds the 1-based row number, the part of column 0 after its
                        // last backslash (the whole string when there is none), a new line, then
                        // the percentage of the total and the raw value in kWh. For a name
                        // a\b\Pump in row 2, it starts "2 : Pump".
                        pieDescTextBlock.Text = (dataView.IndexOf(item) + 1).ToString() + " : " + pieDescTableItem[0].ToString().Substring(pieDescTableItem[0].ToString().LastIndexOf("\\")+1) + System.Environment.NewLine + "( " + percentageString + ", " + value.ToString() + " kWh )";

                        pieDescTextBlock.TextAlignment = TextAlignment.Center;
                        // Bold text scaled with the radius, e.g. 12 * 127.5 / 200 = 7.65.
                        pieDescTextBlock.FontSize = FONTSIZE * (piece.Radius / NORMAL_RADIUS);
                        pieDescTextBlock.FontWeight = FontWeights.Bold;

                        pieDescTextRect = new Rect();                        
                        // The block is arranged into an empty Rect, and its ActualWidth and
                        // ActualHeight are read right after for both placement and the overlap
                        // check.
                        pieDescTextBlock.Arrange(pieDescTextRect);

                        // default case. ie if midAngle lies in 180 to 360 (opposite of case A in the above "if loop")
                        Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2 + ARROW_HEADWIDTH);

                        // The label is centred vertically on the arrow end, then moved up by
                        // ARROW_HEADWIDTH for bisectors below 90 or from 270 on, and down for
                        // those between 90 and 270. A bisector of 45 puts its top at
                        // arrowEndPoint.Y - height / 2 - 10.
                        if (midAngle >= 0 && midAngle < 90)  // Case A[case where line is drawn more towards north..Create sufficient space between pieces]
                        {
                            Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2 -ARROW_HEADWIDTH);
                        }
                        else if (midAngle >= 90 && midAngle < 180)  // Case B 
                        {
                            Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2 + ARROW_HEADWIDTH);
                        }
                        else if (midAngle >= 180 && midAngle < 270) // Case C
                        {
                            Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2 + ARROW_HEADWIDTH);
                        }
                        else if (midAngle >= 270 && midAngle < 360) // Case D
                        {
                            Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2-ARROW_HEADWIDTH);
                        }

                        double leftPosition = 0;
                        // For bisectors below 180, the label's left edge sits 2 pixels past the
                        // arrow end; otherwise the label ends at the arrow end.
                        if (midAngle < 180)      // the angle is towards first and second quadrant
                        {
                            Canvas.SetLeft(pieDescTextBlock, arrowEndPoint.X +2);
                            // leftPosition leaves out the 2-pixel gap, and the overlap check uses
                            // the quadrant-shifted top set above.
                            leftPosition = arrowEndPoint.X;
                        }
                        else     // for the angle towards third and fourth quadrant.
                        {
                            Canvas.SetLeft(pieDescTextBlock, arrowEndPoint.X - pieDescTextBlock.ActualWidth );
                            leftPosition = arrowEndPoint.X - pieDescTextBlock.ActualWidth;
                        }

                        ((ToolTip)piece.ToolTip).Content = pieDescTableItem[0].ToString() + " (" + pieDescTableItem[1].ToString() + ")";

                        // The hover handlers swap the fill to black and then restore the computed
                        // brush; the tooltip shows the full column 0 text with the raw column 1
                        // value.
                        piece.MouseEnter += new MouseEventHandler(piece_MouseEnter);
                        piece.MouseLeave += new MouseEventHandler(piece_MouseLeave);

                        // Inserting at Count appends, so the z-order is slice, head, line, label,
                        // and each later slice draws over earlier labels.
                        canvas.Children.Insert(canvas.Children.Count, piece);
                        canvas.Children.Insert(canvas.Children.Count, myArrowHead);
                        canvas.Children.Insert(canvas.Children.Count, myLine);
                        canvas.Children.Insert(canvas.Children.Count, pieDescTextBlock);

                        // The next slice begins where this one ends: sweeps of 90 and 45 start at
                        // 0 and 90.
                        start += angle;

                        // to avoid overlapping of arrows
                        var isOverlapped = IsPiePieceDataDescOverlapping(canvas, new Point(leftPosition, Canvas.GetTop(pieDescTextBlock)), pieDescTextBlock);

                        // At the first clash the chart is redrawn in legend mode and this loop
                        // stops; that redraw clears the canvas, so what was added here is dropped.
                        if (isOverlapped)
                        {
                            AddDescriptionForPiePieces(canvas);
                            return;
                        }
                }
            }

            // piece is the last slice this method created. After a fallback only the legend
            // layout reports its scale.
            FontChangedEvent(piece.Radius / NORMAL_RADIUS);
           
        }
        /// <summary>
        /// This method addes the descriptions to the legend panel & adds Pie pieces on to the canvas
        /// </summary>
        void AddDescriptionForPiePieces(Canvas canvas)
        {
            // Replaces the record filled by the abandoned pass, so its labels no longer count as
            // placed.
            textBlockRectanglesDictionary = new Dictionary<Point, TextBlock>();

            DoubleCollection dashArray = new DoubleCollection();
            dashArray.Add(2);
            dashArray.Add(4);
            
            CollectionView dataView = (CollectionView)CollectionViewSource.GetDefaultView(DataContext);

            // If there is no data to display, return
            if (dataView == null)
                return;

            // The pie centre moves 50 pixels left, and radius selection then uses this smaller cx:
            // width 400 and height 300 give cx = cy = 150 and a radius of 90 instead of 127.5.
            double cx = (this.ActualWidth /2) -WIDTH_RELAXATION;
            double cy = this.ActualHeight / 2;

            // If the view has not been drawn yet, return
            if (cx <= 0 || cy == 0)
            {
                // A width of 100 or less also lands here, because cx is then 0 or below.
                FontChangedEvent(0);
                return;
            }

            double extraWidth = WIDTH_RELAXATION / (NORMAL_RADIUS / cy);

            double innerRadius = cy >= cx - extraWidth ? cx : cy;
            double marginFactor = cy >= cx - extraWidth ? GRAPH_MARGIN_FACT : GRAPH_MARGIN_FACT_ALT;

            double total = 0;
            foreach (object item in dataView)
                total += GetItemValue(item);
                        
            // Removes the slices drawn by the interrupted first pass; the legend panel is left as
            // it is, and duplicate entries are filtered below instead.
            canvas.Children.Clear();
            textBlockRectanglesDictionary.Clear();
            
            // If the items provided to us all have zero value, return
            if (total == 0)
            {
                FontChangedEvent((innerRadius * (1-marginFactor)) / NORMAL_RADIUS);
                return;
            }

            double start = 0;
            double angle = 0;
            double midAngle = 0;

            // Other variables used inside the loop
            Point piePoint = new Point (), arrowEndPoint = new Point ();
            Pie piece = null;
            double piecemiddleAngle;
            Line myLine=null;
            ArrowHead myArrowHead=null;
            TextBlock pieDescTextBlock = null;
            Rect pieDescTextRect = new Rect();

            DataRowView pieDescTableItem = null;
            int brushIndex_temp, actualBrushIndex;

            foreach (object item in dataView)
            {
                pieDescTableItem = (DataRowView)item;

                // Geometry, colour, arrow and label position are computed exactly as in
                // ConstructPiePieces; only the label text and which elements get added differ.
                angle = (GetItemValue(item)) * 360 / total;
                if (angle != 0)
                {
                        piece = new Pie((innerRadius * (1 - marginFactor)), angle, start, cx, cy, dataView.IndexOf(item), new ToolTip());

                        brushIndex_temp = (int)piece.Tag + 1;
                        // adjust brush index in case it is equal to COLOR_SCHEME_BRUSH_COUNT (only one. so there are two same brushes side by side)
                        actualBrushIndex = brushIndex_temp % colorScheme.BrushCollection.Count;

                        // if this is the last brush in the color scheme and also the first pieces
                        // we don't want to color it with the same brush.
                        if (dataView.Count == brushIndex_temp && actualBrushIndex == 1)
                            actualBrushIndex++;


                        piece.Fill = ColorScheme.GetBrush(actualBrushIndex);
                        midAngle = start + angle / 2;

                        //compute the point along which center of the data along with arrow head has to be placed
                        piePoint = Utility.ComputeCartesianCoordinate(midAngle, piece.Radius * 0.5);
                        piePoint.Offset(cx, cy);

                        piecemiddleAngle = 0.0174532925199432957692222222222 * (midAngle - 90);

                        //computation of the point at which arrow head has to end
                        if (cy >= cx - extraWidth)
                        {
                            arrowEndPoint = Utility.ComputeCartesianCoordinate(midAngle, piece.Radius * MIN_ARROWLENGTH_FACT + piece.Radius * ARROWLENGTH_RANGE_FACT * Math.Abs(Math.Sin(piecemiddleAngle)));
                            arrowEndPoint.Offset(cx, cy);
                        }
                        else
                        {
                            arrowEndPoint = Utility.ComputeCartesianCoordinate(midAngle, piece.Radius * MIN_ARROWLENGTH_FACT + piece.Radius * ARROWLENGTH_RANGE_FACT * Math.Abs(Math.Cos(piecemiddleAngle)));
                            arrowEndPoint.Offset(cx, cy);
                        }   
                        
                        // creating arrow head
                        myArrowHead = new ArrowHead(piePoint.X, piePoint.Y, arrowEndPoint.X,arrowEndPoint.Y,ARROW_HEADWIDTH * (piece.Radius / NORMAL_RADIUS),ARROW_HEADHEIGHT * (piece.Radius/NORMAL_RADIUS));
                        myArrowHead.Fill = Brushes.Black;

                        // Create a pointed line
                        myLine = new Line();
                        myLine.X1 = piePoint.X;    myLine.X2 = arrowEndPoint.X;	//setting start point and end point of line
                        myLine.Y1 = piePoint.Y;    myLine.Y2 = arrowEndPoint.Y;

                        myLine.Stroke = Brushes.Black;
                        myLine.StrokeThickness = ARROW_THICKNESS * (piece.Radius / NORMAL_RADIUS);
                        myLine.StrokeDashArray = dashArray;
                        myLine.StrokeDashCap = PenLineCap.Round;

                        pieDescTextBlock = new TextBlock();

                        // preparing the piedescription label                        
                        double value = GetItemValue(item);
                        String percentageString = I18NUtilities.ConvertToPercentString((value*100) / total, 1);

                        // The full description goes to the legend, while the canvas label shows
                        // only the 1-based row number matching it.
                        string completeText = (dataView.IndexOf(item) + 1).ToString() + " : " + pieDescTableItem[0].ToString().Substring(pieDescTableItem[0].ToString().LastIndexOf("\\") + 1) + System.Environment.NewLine + "( " + percentageString + ", " + value.ToString() + " kWh )";
                        pieDescTextBlock.Text = (dataView.IndexOf(item) + 1).ToString();
                        pieDescTextBlock.TextAlignment = TextAlignment.Center;
                        pieDescTextBlock.FontSize = FONTSIZE * (piece.Radius / NORMAL_RADIUS);
                        pieDescTextBlock.FontWeight = FontWeights.Bold;
                        
                        pieDescTextRect =new Rect();
                        pieDescTextBlock.Arrange(pieDescTextRect);

                        // default case. ie if midAngle lies in 180 to 360 (opposite of case A in the above "if loop")
                        Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2 +ARROW_HEADHEIGHT);

                        if (midAngle >= 0 && midAngle < 90)  // Case A[case where line is drawn more towards north..Create sufficient space between pieces]
                        {
                            Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2 -ARROW_HEADWIDTH);
                        }
                        else if (midAngle >= 90 && midAngle < 180)  // Case B 
                        {
                            Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2 + ARROW_HEADWIDTH);
                        }
                        else if (midAngle >= 180 && midAngle < 270) // Case C
                        {
                            Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2 + ARROW_HEADWIDTH);
                        }
                        else if (midAngle >= 270 && midAngle < 360) // Case D
                        {
                            Canvas.SetTop(pieDescTextBlock, arrowEndPoint.Y - pieDescTextBlock.ActualHeight / 2-ARROW_HEADWIDTH);
                        }


                        double leftPosition = 0;
                        if (midAngle < 180)      // the angle is towards first and second quadrant
                        {
                            Canvas.SetLeft(pieDescTextBlock, arrowEndPoint.X+2);
                            leftPosition = arrowEndPoint.X;
                        }
                        else     // for the angle towards third and fourth quadrant.
                        {
                            Canvas.SetLeft(pieDescTextBlock, arrowEndPoint.X - pieDescTextBlock.ActualWidth );
                            leftPosition = arrowEndPoint.X - pieDescTextBlock.ActualWidth;
                        }

                        ((ToolTip)piece.ToolTip).Content = pieDescTableItem[0].ToString() + " (" + pieDescTableItem[1].ToString() + ")";

                        piece.MouseEnter += new MouseEventHandler(piece_MouseEnter);
                        piece.MouseLeave += new MouseEventHandler(piece_MouseLeave);

                        // to avoid overlapping of arrows
                        bool isOverlapped = IsPiePieceDataDescOverlapping(canvas, new Point(leftPosition, Canvas.GetTop(pieDescTextBlock)), pieDescTextBlock);

                        // The slice is always added. Its number, arrow and line are added only
                        // when the number does not clash with an earlier one, so crowded slices
                        // are identified only through the legend.
                        canvas.Children.Insert(canvas.Children.Count, piece);

                        if (!isOverlapped)
                        {
                            canvas.Children.Insert(canvas.Children.Count, myArrowHead);
                            canvas.Children.Insert(canvas.Children.Count, myLine);
                            canvas.Children.Insert(canvas.Children.Count, pieDescTextBlock);
                        }

                        start += angle;
                        bool isDescExist = false;

                        // Legend swatch: an 8-high, 10-wide block in the slice's brush, followed
                        // by the full description at font size 9.
                        TextBlock legendPanelPieceTextBlock = new TextBlock();
                        legendPanelPieceTextBlock.Margin = new Thickness(2, 0, 2, 0);
                        legendPanelPieceTextBlock.Height = 8;
                        legendPanelPieceTextBlock.Width = ARROW_HEADWIDTH;
                        legendPanelPieceTextBlock.Background = ColorScheme.GetBrush(actualBrushIndex);

                        TextBlock legendPanelPieDescTextBlock = new TextBlock();
                        legendPanelPieDescTextBlock.FontSize = 9;
                        legendPanelPieDescTextBlock.Text = completeText;

                        // The entry is skipped when any TextBlock inside an existing legend row
                        // has identical text, so redrawing on every resize does not repeat rows.
                        foreach (object itemIngrid in legendPanel.Children)
                        {
                            if (itemIngrid as Panel != null)
                            {
                                foreach (var itemAdded in (itemIngrid as Panel).Children)
                                {
                                    if ((itemAdded as TextBlock) != null && (itemAdded as TextBlock).Text == completeText)
                                    {
                                        isDescExist = true;
                                    }
                                }
                            }
                        }

                        // Each legend row is a horizontal pair of swatch and text, with a 2-pixel
                        // margin on the top, right and bottom.
                        StackPanel legendPanelStackPanelItem = new StackPanel();
                        legendPanelStackPanelItem.Margin = new Thickness(0, 2, 2, 2);
                        legendPanelStackPanelItem.Orientation = Orientation.Horizontal;

                        legendPanelStackPanelItem.Children.Add(legendPanelPieceTextBlock);
                        legendPanelStackPanelItem.Children.Add(legendPanelPieDescTextBlock);

                        if (!isDescExist)
                        {
                            // Adding the piedescription label to the legend panel
                            legendPanel.Children.Add(legendPanelStackPanelItem);
                        }
                }
            }

            // Reports radius / NORMAL_RADIUS for the legend layout.
            FontChangedEvent (piece.Radius / NORMAL_RADIUS);
            
        }
        /// <summary>
        /// This method checks the overlapping of Data description textblocks on the canvas.
        /// </summary>
        /// <param name="canvas">Drawing canvas</param>
        /// <param name="startPoint">The coordinates of left top corner</param>
        /// <param name="piePieceDataDesc">Information of pie piece (text etc.)</param>
        /// <returns>is overlapped</returns>
        bool IsPiePieceDataDescOverlapping(Canvas canvas, Point startPoint, TextBlock piePieceDataDesc)
        {
            // Compares the new label's box, with top-left startPoint, ActualWidth and
            // ActualHeight, against each stored box, whose top-left is the key and whose right and
            // lower edges are rightX and topY; Y grows downward.
            bool isOverlapped = false;

            foreach (var currentDataDescCoordinates in textBlockRectanglesDictionary.Keys)
            {
                double bottomX = currentDataDescCoordinates.X;
                double bottomY = currentDataDescCoordinates.Y;
                double rightX = currentDataDescCoordinates.X + textBlockRectanglesDictionary[currentDataDescCoordinates].ActualWidth;
                double topY = currentDataDescCoordinates.Y + textBlockRectanglesDictionary[currentDataDescCoordinates].ActualHeight;

                // Any label starting at exactly the same point clashes at once.
                if (currentDataDescCoordinates == startPoint)
                {
                    isOverlapped = true;
                    break;
                }

                // Checks for horizontal overlap according to which box starts further left, then
                // whether the new box's top or lower edge falls in [bottomY, topY). Take a stored
                // box at (100, 50) of 60 by 30 and a new box at (80, 70) that is 40 wide: 120 >
                // 100 and 70 lies in [50, 80), so they overlap.
                if (startPoint.X < bottomX)
                {
                    if (startPoint.X + piePieceDataDesc.ActualWidth > currentDataDescCoordinates.X)
                    {
                        if (startPoint.Y >= bottomY && startPoint.Y < topY)
                        {
                            isOverlapped = true;
                            break;
                        }

                        if( startPoint.Y + piePieceDataDesc.ActualHeight >= bottomY && startPoint.Y + piePieceDataDesc.ActualHeight < topY)
                        {
                            isOverlapped = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (currentDataDescCoordinates.X + textBlockRectanglesDictionary[currentDataDescCoordinates].ActualWidth > startPoint.X)
                    {
                        if (startPoint.Y >= bottomY && startPoint.Y < topY)
                        {
                            isOverlapped = true;
                            break;
                        }

                        if (startPoint.Y + piePieceDataDesc.ActualHeight >= bottomY && startPoint.Y + piePieceDataDesc.ActualHeight < topY)
                        {
                            isOverlapped = true;
                            break;
                        }
                    }
                }

                // Corner and containment tests of each box against the other, using the new
                // block's Width and Height; they set the flag without leaving the loop.
                if (bottomX > startPoint.X && bottomX < (startPoint.X + piePieceDataDesc.Width) && bottomY > startPoint.Y && bottomY < (startPoint.Y + piePieceDataDesc.Height))   // check for left bottom corner
                {
                    isOverlapped = true;
                }

                if (bottomX > startPoint.X && bottomX < (startPoint.X + piePieceDataDesc.Width) && topY > startPoint.Y && topY < (startPoint.Y + piePieceDataDesc.Height))    // check for left top corner
                {
                    isOverlapped = true;
                }

                if (rightX > startPoint.X && rightX < (startPoint.X + piePieceDataDesc.Width) && bottomY > startPoint.Y && bottomY < (startPoint.Y + piePieceDataDesc.Height))  // check for right bottom corner
                {
                    isOverlapped = true;
                }

                if (rightX > startPoint.X && rightX < (startPoint.X + piePieceDataDesc.Width) && topY > startPoint.Y && topY < (startPoint.Y + piePieceDataDesc.Height))  // check for right top corner
                {
                    isOverlapped = true;
                }

                if(bottomX < startPoint.X && rightX > (startPoint.X + piePieceDataDesc.Width) && bottomY > startPoint.Y && topY < (startPoint.Y + piePieceDataDesc.Height) )  // check if it overlaps in Y range
                {
                    isOverlapped = true;
                }

                if (startPoint.X > bottomX && startPoint.X < rightX && startPoint.Y > bottomY && startPoint.Y < topY)   // check for left bottom corner
                {
                    isOverlapped = true;
                }

                if (startPoint.X > bottomX && startPoint.X < rightX && startPoint.Y + piePieceDataDesc.Height > bottomY && startPoint.Y + piePieceDataDesc.Height < topY)    // check for left top corner
                {
                    isOverlapped = true;
                }

                if (startPoint.X + piePieceDataDesc.Width > bottomX && startPoint.X + piePieceDataDesc.Width < rightX && startPoint.Y > bottomY && startPoint.Y < topY)  // check for right bottom corner
                {
                    isOverlapped = true;
                }

                if (startPoint.X + piePieceDataDesc.Width > bottomX && startPoint.X + piePieceDataDesc.Width < rightX && startPoint.Y + piePieceDataDesc.Height > bottomY && startPoint.Y + piePieceDataDesc.Height < topY)  // check for right top corner
                {
                    isOverlapped = true;
                }
            }

            // Only labels that do not clash are recorded, so a rejected label never blocks later
            // ones; with an empty record, the first label always passes.
            if (!textBlockRectanglesDictionary.ContainsKey(startPoint) && !isOverlapped)
            {
                textBlockRectanglesDictionary.Add(startPoint, piePieceDataDesc);
            }
            
            return isOverlapped;
        }

        /// <summary>
        /// This method is invoked on mouse leave event on pie piece.
        /// </summary>
        void piece_MouseLeave(object sender, MouseEventArgs e)
        {
            // Needs the view to find the row count used in the brush rule.
            CollectionView dataView = (CollectionView)CollectionViewSource.GetDefaultView(DataContext);

            // If there is no data to display, return
            if (dataView == null)
                return;

            if (!(sender is Pie))
                return;

            Pie pieObj = (Pie)sender;
            // Recomputes the brush with the same index rule used when drawing; the colour comes
            // back unchanged only while the view's Count is what it was then.
            int brushIndex_temp = (int)pieObj.Tag + 1;

            // adjust brush index in case it is equal to COLOR_SCHEME_BRUSH_COUNT (only one. so there are two same brushes side by side)
            int actualBrushIndex = brushIndex_temp % colorScheme.BrushCollection.Count;

            // if this is the last brush in the color scheme and also the first pieces
            // we don't want to color it with the same brush.
            if (dataView.Count == brushIndex_temp && actualBrushIndex == 1)
                actualBrushIndex++;

            // set its brush to selecte scheme's brush.
             pieObj.Fill = ColorScheme.GetBrush(actualBrushIndex);
        }
        /// <summary>
        /// This method is invoked on mouse enter event on pie piece.Used to highlight the pie piece
        /// </summary>
        void piece_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!(sender is Pie))
                return;

            // The black fill marks the hovered slice until piece_MouseLeave recomputes its brush.
            Pie pieObj = (Pie)sender;
            
            // highlight the piece.
            pieObj.Fill = Brushes.Black;
        }
        void canvas_Loaded(object sender, RoutedEventArgs e)
        {
            // First draw, once the canvas has loaded.
            ConstructPiePieces();
        }

        /// <summary>
        /// Handles the on Sized changed event of the PiePlot to construct back the pie pieces onto the canvae
        /// </summary>
        /// <param name="sender">the pie plotter</param>
        /// <param name="e">the size changed event argument</param>
        void PiePlotter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every size change rebuilds the whole chart from the data view, including the overlap
            // test and any switch to legend mode.
            ConstructPiePieces();
        }
    }
}
