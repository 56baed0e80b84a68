/*
 * Draws a multi-point line on a DrawingCanvas, tracked through one active shape and an in-progress
 * flag that all the handlers share. The first single click goes to the base handler, which starts
 * the line, and the flag is then set. Later clicks add points, and mouse moves update the shape's
 * position. A double click, Enter, a template change or Exit commit the line and raise the
 * shape-added command. Escape and Delete trim or delete it, and Reset must follow every finish so
 * that the next click starts a new line.
 */
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using ColorMedia = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace Belridor.Gulliver.FloorPlan.Drawing;

/// <summary>
/// This class is used to handle multiple mouse clicks for drawing the polyLine.
/// </summary>
internal class PolyLineHandler : ShapeHandlerBase
{
    private static ColorMedia BorderColor = Colors.Black;

    /// <summary>
    /// True from the first click until commit or cancel. Every handler that uses activeDrawingShape
    /// checks it first, because Reset nulls that shape.
    /// </summary>
    private bool isPolyLineDrawingInProgress;

    private LineAnnotationTemplate lineTemplate;
    public LineAnnotationTemplate LineTemplate
    {
        get { return lineTemplate; ; }
        set
        {
            // Assigning the same template keeps the current line. A different one finishes it
            // first, so the finished line keeps the old template.
            if (lineTemplate != value)
            {
                // Commit any existing shape as if user has cleared and start a new drawing with new template.
                CommitShape();
                lineTemplate = value;
            }
        }
    }

    public override Cursor Cursor => Singleton<ShapeHandlerCursorProvider>.Instance.PolylineCursor;

    public override void Exit(DrawingCanvas canvas)
    {
        base.Exit(canvas);
        // Leaving the handler mid-drawing commits the unfinished line instead of leaving it
        // half-built on the canvas.
        if (isPolyLineDrawingInProgress)
        {
            ReleaseDrawing(canvas);
        }
    }

    protected override IDrawableShape AddDrawingObject(Point referencePoint)
    {
        // The start point goes into the shape data and is added again through AddPoint, giving a
        // fixed start and one more point that later moves and clicks act on.
        var polyLine = (PolyLine)DrawingShapeCreator.CreateShapeForGraphicalLine(new PointData() { Points = { referencePoint } }, LineTemplate);
        activeDrawingShape = polyLine;
        polyLine.AddPoint(referencePoint);
        return activeDrawingShape;
    }

    protected override void AddShapeInCanvas(IDrawableShape shape, DrawingCanvas canvas)
    {
        LayerInfo layerInfo = canvas.GetLayerInfo(shape.LayerType, LineTemplate);
        canvas.AddShape(shape, layerInfo);
    }

    public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
    {
        if (e.MiddleButton == MouseButtonState.Pressed) return;
        // The in-progress check guards both the ClickCount test and the test-mode check.
        if (isPolyLineDrawingInProgress && (e.ClickCount == 2 || UtilityFunctions.IsMouseDoubleClickedInTestMode(e)))
        {
            ReleaseDrawing(canvas);
        }
        else if (e.ClickCount == 1)
        {
            HandleMouseSingleClick(canvas, e);
        }
    }

    private void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
    {
        var referencePoint = e.GetPosition(canvas);
        // Start drawing 
        if (!isPolyLineDrawingInProgress)
        {
            base.HandleMouseClick(canvas, e);
            isPolyLineDrawingInProgress = true;
            return;
        }
        // Each later single click adds one more point to the active line.
        activeDrawingShape.AddPoint(referencePoint);
    }

    public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
    {
        var referencePoint = e.GetPosition(canvas);
        // The cursor is refreshed only while the left button is up.
        if (e.LeftButton == MouseButtonState.Released)
            UpdateCanvasCursor(canvas, referencePoint);
        if (isPolyLineDrawingInProgress)
        {
            activeDrawingShape.UpdatePosition(referencePoint);
        }
    }

    public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
    {
        // Mouse-up is swallowed only while a line is being drawn.
        if (isPolyLineDrawingInProgress)
        {
            // mark this event as handled so it does not get leaked to base impelementation.
            e.Handled = true;
        }
    }

    public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
    {
        if (isPolyLineDrawingInProgress)
        {
            if (e.Key == Key.Escape)
            {
                // Escape drops the last clicked point, or deletes the whole line once no clicked
                // point is left to drop.
                RevertLastCommit(canvas);
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                ReleaseDrawing(canvas);
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                CancelDrawing(canvas);
                e.Handled = true;
            }
        }
        // Keys left unhandled go to the base handler, which includes every key when no line is in
        // progress.
        if (!e.Handled)
        {
            base.HandleKeyDown(canvas, e);
        }
    }

    private void ReleaseDrawing(DrawingCanvas canvas)
    {
        // Remove the active drawing shape if could not be committed
        if (!activeDrawingShape.Commit(true, false))
        {
            // When Commit returns false, the line is removed from the canvas and never reported as
            // added.
            canvas.DeleteShape(activeDrawingShape);
        }
        else
        {
            // raised command to add shape to floor plan logic at App level
            canvas.RaiseShapeAddedCommand(activeDrawingShape, this);
            CommitActiveDrawingShape();
        }
        // This runs on both paths, so the handler is ready for a new line.
        Reset();
    }

    private void CommitShape()
    {
        if (isPolyLineDrawingInProgress)
        {
            // The setter has no canvas, so it is taken from the shape's Parent. If the shape is
            // not on a DrawingCanvas, nothing is committed and drawing stays in progress.
            if (((PolyLine)activeDrawingShape).Parent is DrawingCanvas canvas)
            {
                ReleaseDrawing(canvas);
            }
        }
    }

    private void RevertLastCommit(DrawingCanvas canvas)
    {
        PolyLine line = (PolyLine)activeDrawingShape;
        var data = line.ShapeData;
        if (data.Points.Count > 2)
        {
            // Count-2 skips the final entry and takes the last clicked point. With start, A, B and
            // the final point (count 4), B is removed. With only two points, the line is cancelled
            // instead.
            var lastPoint = data.Points[data.Points.Count - 2];
            data.Points.Remove(lastPoint);
            activeDrawingShape.RefreshDrawing();
        }
        else
        {
            CancelDrawing(canvas);
        }
    }

    private void CancelDrawing(DrawingCanvas canvas)
    {
        canvas.DeleteShape(activeDrawingShape);
        Reset();
    }

    private void Reset()
    {
        activeDrawingShape = null;
        isPolyLineDrawingInProgress = false;
    }

    private void UpdateCanvasCursor(DrawingCanvas canvas, Point referencePoint)
    {
        var obj = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Container) as IDrawableShape;
        // The handler's cursor is set only when the point has no container shape, or one with no
        // parent graphical item.
        if ((obj?.ParentGraphicalItem?.GraphicalItemType ?? GraphicalItemType.None) == GraphicalItemType.None)
        {
            canvas.SetCursor(Cursor);
        }
    }
}
