/*
 * Lets the user drag or click out a temporary measured line with a length label on the canvas. A
 * click on the canvas removes any earlier line and starts a new zero-length one. Mouse moves
 * stretch its end point with angular snapping and report the new length through
 * OnLineLengthChanged. Mouse up ends drawing once the line has any length. The line, its width and
 * its label text are sized as constants divided by the canvas scale level, so they keep the same
 * on-screen size at every zoom. Enter, Escape or Exit delete the line.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.FloorPlan.Properties;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Line Handler Class
    /// </summary>
    internal class LineHandler : ShapeHandlerBase
    {
        /// <summary>
        /// Line Width
        /// </summary>
        private const int LineWidth = 6;

        /// <summary>
        /// Font size of Line Handler
        /// </summary>
        private const int FontSize = 12;

        /// <summary>
        /// Text Padding for the Text inside the Line
        /// </summary>
        private const int TextPadding = 2;

        /// <summary>
        /// True from the click that creates a line until a mouse up finds it has a non-zero length.
        /// Mouse moves only stretch the line while this is set.
        /// </summary>
        private bool isLineDrawingInProgress;

        /// <summary>
        /// Parent Constructor
        /// </summary>
        public LineHandler()
        {

        }

        /// <summary>
        /// Cursor for the Measurement Tool
        /// </summary>
        private static Cursor cursor = InitCursor();

        /// <summary>
        /// These start at the unscaled constants and are replaced by HandleCanvasStateChange. A new
        /// line takes whatever values were set by the last zoom change.
        /// </summary>
        private double scaledFontSize = FontSize;
        private double scaledLineWidth = LineWidth;
        private double scaledTextPadding = TextPadding;

        /// <summary>
        /// Color for the Line
        /// </summary>
        protected Color lineColor = Colors.Red;

        /// <summary>
        /// Gets the cursor for LineHandler
        /// </summary>
        /// <value>The cursor for drawing a Line or Measurement</value>
        public override Cursor Cursor
        {
            get { return cursor; }
        }

        /// <summary>
        /// Initialize the Line cursor
        /// </summary>
        /// <returns>Initialized Cursor</returns>
        private static Cursor InitCursor()
        {
            // Loaded once for the type and shared by all LineHandler instances.
            MemoryStream stream = new MemoryStream(Resources.Scale);
            Cursor newCursor = new Cursor(stream);
            stream.Close();
            stream.Dispose();
            return newCursor;
        }

        /// <summary>
        /// Add drawing object
        /// </summary>
        /// <param name="referencePoint">point where the drawing object has to be drawn</param>
        /// <returns>drawing object</returns>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // Start and End are both the click point, so a new line has length zero until the
            // mouse moves.
            LineData lineData = new LineData()
            {
                Start = referencePoint,
                End = referencePoint,
                LineWidth = scaledLineWidth
            };
            // A rectangle at the click point is added as a child of the composite data, alongside
            // the line.
            RectangleData rectangleData = new RectangleData() { Left = referencePoint.X, Top = referencePoint.Y };
            CompositeShapeData shapeData = new CompositeShapeData(lineData);
            shapeData.ChildShapeDatas.Add(rectangleData);
            this.activeDrawingShape = DrawingShapeCreator.CreateShapeForLineWithText(drawingData: shapeData, lineText: this.Text, scaledFontSize: this.scaledFontSize,
                 scaledTextPadding: this.scaledTextPadding, lineColor: this.lineColor);
            // New lines go on the informational drawing layer.
            activeDrawingShape.LayerType = LayerType.InformationalDrawing;
            return this.activeDrawingShape;
        }

        /// <summary>
        /// Handle MouseClick
        /// </summary>
        /// <param name="canvas">Canvas on which this handler is present</param>
        /// <param name="e">Input event Args</param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // The second click of a double click is consumed and ignored, so it does not start
            // another line.
            if (e.ClickCount > 1)
            {
                e.Handled = true;
                return;
            }
            if (IsClickedOnCanvas(canvas, e))
            {
                // When no line is being drawn, a click first removes the previous line through
                // Exit, which also clears activeDrawingShape. The check below then always starts a
                // new line.
                if (!isLineDrawingInProgress)
                {
                    this.Exit(canvas);
                    e.Handled = true;
                }
                // While a line is still in progress with zero length, activeDrawingShape is set,
                // so the click adds no second line. This lets a line be drawn by click, move,
                // click, as well as by dragging.
                if (activeDrawingShape == null)
                {
                    isLineDrawingInProgress = true;
                    base.HandleMouseClick(canvas, e);
                }
            }
        }

        /// <summary>
        /// Exit this Handler
        /// </summary>
        /// <param name="canvas">drawing canvas</param>
        public override void Exit(DrawingCanvas canvas)
        {
            // Deletes the unfinished or finished line from the canvas, so measurements are never
            // kept after the tool exits or starts a new line.
            base.Exit(canvas);
            if (canvas != null)
            {
                canvas.DeleteShape(activeDrawingShape);
            }
            activeDrawingShape = null;
            isLineDrawingInProgress = false;
        }

        /// <summary>
        /// Requires an active line whose shape data is a CompositeShapeData wrapping LineData. The
        /// fixed start point and the current mouse point form the angular snapping data, and the
        /// canvas returns the snapped end point.
        /// </summary>
        internal Point CalculateSnappedPoint(MouseEventArgs e, DrawingCanvas canvas)
        {
            Point mousePosition = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);
            PointData pointData = new PointData();
            pointData.Points.Add(((activeDrawingShape.GetShapeData() as CompositeShapeData).ShapeData as LineData).Start);
            pointData.Points.Add(mousePosition);
            mousePosition = canvas.SnapObjectOnMove(e, new AngularSnappingData(pointData), activeDrawingShape);
            return mousePosition;
        }
        /// <summary>
        /// Handle MouseMove
        /// </summary>
        /// <param name="canvas">Canvas on which this handler is present</param>
        /// <param name="e">Input event Args</param>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            // Moves are ignored until a click has created a line, and again after mouse up has
            // finished it.
            if (activeDrawingShape != null && isLineDrawingInProgress)
            {
                Point mousePosition = e.GetOriginalPosition(canvas);
                mousePosition =  this.CalculateSnappedPoint(e,canvas);
                // A snapped point outside the canvas leaves the line as it was.
                if (canvas.IsPointWithinCanvas(mousePosition))
                {
                    this.activeDrawingShape.UpdatePosition(mousePosition);
                    // Gives subclasses the new length after each accepted move.
                    this.OnLineLengthChanged(canvas, (((this.activeDrawingShape as CompositeShape).Shape as Shapes.Line)).Length);
                }
            }
        }
        /// <summary>
        /// Virtual Method for Raising the length change event
        /// </summary>
        /// <param name="canvas">Drawing Canvas</param>
        /// <param name="newLength">Updated length of the line</param>
        protected virtual void OnLineLengthChanged(DrawingCanvas canvas, double newLength)
        {

        }
        /// <summary>
        /// Handle MouseUp
        /// </summary>
        /// <param name="canvas">Canvas on which this handler is present</param>
        /// <param name="e">Input event Args</param>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // A mouse up outside the canvas leaves the drawing state unchanged.
            if (!IsClickedOnCanvas(canvas, e))
            {
                return;
            }
            if (e.ChangedButton == MouseButton.Left && isLineDrawingInProgress)
            {
                // Example: a press and release without moving leaves length 0, so drawing
                // continues and the next mouse move still stretches the line.
                if (((Line)((CompositeShape)activeDrawingShape).Shape).Length > 0)
                {
                    isLineDrawingInProgress = false;
                }
                else
                {
                    isLineDrawingInProgress = true;
                }
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                // Right button releases are marked handled while this tool is active.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Handle KeyDown
        /// </summary>
        /// <param name="canvas">Canvas on which this handler is present</param>
        /// <param name="e">Input event Args</param>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Enter and Escape both delete the line, as Exit does.
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                this.Exit(canvas);
            }
        }

        /// <summary>
        /// To handle the canvas state change
        /// </summary>
        /// <param name="scaleLevel">updated scale level</param>
        /// <param name="opacity">updated decoy opacity</param>
        /// <param name="canvas">drawing canvas</param>
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            CompositeShape shape = activeDrawingShape as CompositeShape;
            // Example: at scale level 2 the font becomes 6, the line width 3 and the padding 1.
            // The text therefore keeps the same size on screen.
            this.scaledFontSize = (double)FontSize / scaleLevel;
            this.scaledLineWidth = (double)LineWidth / scaleLevel;
            this.scaledTextPadding = (double)TextPadding / scaleLevel;
            if (shape != null)
            {
                Line line = (Line)shape.Shape;
                // The active line is only restyled when its width no longer matches the scale.
                // This code expects the composite's first child to be the length label TextShape.
                if (line.LineWidth != this.scaledLineWidth)
                {
                    line.LineWidth = this.scaledLineWidth;
                    TextShape textShape = shape.ChildShapes.ElementAt(index: 0) as TextShape;
                    textShape.FontSize = this.scaledFontSize;
                    textShape.TextPadding = new Thickness(this.scaledTextPadding);
                    this.activeDrawingShape.RefreshDrawing();
                }
            }
        }

        /// <summary>
        /// Method to check if the Cursor is clicked on canvas or not
        /// </summary>
        /// <param name="canvas">Drawing Canvas</param>
        /// <param name="e">Mouse Event Args</param>
        /// <returns>Return if Clicked on Canvas</returns>
        private bool IsClickedOnCanvas(DrawingCanvas canvas, MouseEventArgs e)
        {
            // Uses the position relative to the canvas to reject clicks and releases outside it.
            Point currentPosition = e.GetPosition(canvas);
            return canvas.IsPointWithinCanvas(currentPosition);
        }
    }
}
