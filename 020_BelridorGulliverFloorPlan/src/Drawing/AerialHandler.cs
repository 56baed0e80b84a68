/*
 * Lets the user drag a marquee on a floor-plan canvas to quick-zoom. A click records whether Ctrl
 * alone is held, and the base handler starts a SelectionRectangle built by AddDrawingObject.
 * Releasing the left button drops mouse capture, and losing capture commits the zoom through
 * ApplyQuickZoom. Escape, or the wheel while the left button is up, cancels through the same
 * method without zooming. ApplyQuickZoom also deletes the rectangle and clears the shared
 * activeDrawingShape, which the other handler methods check.
 */
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Properties;
using Brushes = System.Windows.Media.Brushes;
using Mouse = System.Windows.Input.Mouse;

namespace Belridor.Gulliver.FloorPlan.Drawing;

/// <summary>
/// Handles mouse events for 'this' shape
/// </summary>
internal class AerialHandler : ShapeHandlerBase
{
    /// <summary>
    /// Thick of the selection border
    /// </summary>
    private double calculatedLineWidth = 7;
    /// <summary>
    /// Base border width; HandleCanvasStateChange divides it by the scale level to get
    /// calculatedLineWidth.
    /// </summary>
    private const int LineWidth = 7;

    /// <summary>
    /// Cursor for the marquee
    /// </summary>
    private static Cursor cursor;

    /// <summary>
    /// Property indicates whether 'Ctrl' key is pressed
    /// </summary>
    private bool isControlPressed ;

    /// <summary>
    /// Gets/Sets the cursor
    /// </summary>
    public override Cursor Cursor => cursor;

    /// <summary>
    /// Creates the cursor
    /// </summary>
    static AerialHandler()
    {
        // The cursor is built once from the embedded marquee resource and shared by all handler
        // instances; the stream is closed after the cursor is built.
        var resourceStream = new MemoryStream(Resources.Marquee);
        cursor = new Cursor(resourceStream);
        resourceStream.Close();
        resourceStream.Dispose();
    }

    /// <summary>
    /// Adds the drawable shape to be drawn in canvas
    /// </summary>
    /// <param name="referencePoint">Point from where the mouse is clicked</param>
    /// <returns>Drawable shape for area</returns>
    protected override IDrawableShape AddDrawingObject(Point referencePoint)
    {
        var startX = referencePoint.X;
        var startY = referencePoint.Y;
        // Both corners start at the click point, so the rectangle has zero size until the pointer
        // moves.
        activeDrawingShape = new SelectionRectangle(startX, startY, startX, startY)
        {
            LineWidth = calculatedLineWidth,
            CanExistWithoutDomainObject = true,
            BorderColor = Color.FromRgb(249, 148, 3),
            IsTransparencyAllowed = false
        };
        activeDrawingShape.LayerType = LayerType.Aerial;

        return activeDrawingShape;
    }

    #region Handler

    /// <summary>
    /// Handles the mouse click event.
    /// </summary>
    /// <param name="canvas">Canvas in which the items being drawn.</param>
    /// <param name="e">Event arguments</param>
    public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
    {
        // Only Ctrl on its own counts; Ctrl with Shift or Alt leaves the flag false.
        isControlPressed = Keyboard.Modifiers == ModifierKeys.Control;
        base.HandleMouseClick(canvas, e);
    }

    /// <summary>
    /// Handles the mouse up event
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="e"></param>
    public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
    {
        // Only the left button releases capture here; the zoom itself is applied in
        // HandleLostMouseCapture, not in this method.
        if (canvas.IsMouseCaptured && e.ChangedButton == MouseButton.Left)
        {
            canvas.ReleaseMouseCapture();
        }
    }

    /// <summary>
    /// Handles mouse wheel
    /// </summary>
    /// <returns>Returns false if selection in progress and true if not in progress</returns>
    public override bool HandleMouseWheel()
    {
        var returnValue = base.HandleMouseWheel();

        // The canvas is taken from the rectangle's parent, so when no selection is in progress the
        // base result is returned unchanged.
        var canvas = activeDrawingShape?.Parent as DrawingCanvas;
        if (canvas != null && canvas.IsMouseCaptured)
        {
            // While capture is held with the left button up, the wheel cancels the selection
            // without zooming; with the left button down, the wheel is ignored and true is
            // returned.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                // Mouse wheel pressed while mouse is over
                ApplyQuickZoom(canvas, false);
            }
            else
            {
                // Ignore when the left button is pressed
                returnValue = true;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Handles mouse move
    /// </summary>
    /// <param name="canvas">Canvas where the mouse move occurred</param>
    /// <param name="e">Event arguments</param>
    public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
    {
        // The marquee cursor is reapplied on every move before the base handling runs.
        canvas.SetCursor(cursor);
        base.HandleMouseMove(canvas, e);
    }

    /// <summary>
    /// Handles key strokes
    /// </summary>
    /// <param name="canvas">Canvas where the key strokes are required to process</param>
    /// <param name="e">Event Arguments</param>
    public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
    {
        // Escape acts only while a selection holds capture, and it marks the key as handled.
        if (e.Key == Key.Escape && canvas.IsMouseCaptured)
        {
            // Cancel the selection without zooming
            ApplyQuickZoom(canvas, false);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Handles lost mouse capture
    /// </summary>
    /// <param name="canvas">The canvas in which the mouse is captured</param>
    public override void HandleLostMouseCapture(DrawingCanvas canvas)
    {
        base.HandleLostMouseCapture(canvas);

        // Apply zoom
        ApplyQuickZoom(canvas, true);
    }

    /// <summary>
    /// Hanldes scale level and opacity changes.
    /// </summary>
    /// <param name="scaleLevel">Current scale level</param>
    /// <param name="opacity">Current opacity</param>
    /// <param name="canvas">Canvas in which the scale level/opacity changed</param>
    public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
    {
        // Example: at scale level 2 the border becomes 3.5 units. An existing rectangle is redrawn
        // only when its width actually changes.
        calculatedLineWidth = LineWidth / scaleLevel;
        if (activeDrawingShape is SelectionRectangle selectionRectangle &&
            selectionRectangle.LineWidth != calculatedLineWidth)
        {
            selectionRectangle.LineWidth = calculatedLineWidth;
            selectionRectangle.RefreshDrawing();
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Zoom the canvas quickly
    /// </summary>
    /// <param name="canvas">Canvas to zoom</param>
    /// <param name="raiseQuickZoomInCommand">Determines whether the zoom needs to be committed for quick zoom in case there is no object within selection</param>
    private void ApplyQuickZoom(DrawingCanvas canvas, bool raiseQuickZoomInCommand)
    {
        if (canvas == null)
            return;

        if (activeDrawingShape != null)
        {
            activeDrawingShape.Commit(false, false);
            if (raiseQuickZoomInCommand)
            {
                Rect rect = ((SelectionRectangle)activeDrawingShape).DrawingRectangle;
                // A Ctrl click without dragging leaves a zero-size rectangle and zooms out. Every
                // other case, including Ctrl with a dragged area, zooms in on the rectangle.
                var zoomOperation = isControlPressed && rect.Width == 0 && rect.Height == 0
                    ? ZoomOperation.ZoomOut
                    : ZoomOperation.ZoomIn;
                canvas.RaiseQuickZoomAreaChangeCommand(rect, zoomOperation);
            }

            // The marquee is removed from the canvas whether or not a zoom was raised.
            canvas.DeleteShape(activeDrawingShape);
            canvas.ResetHandler();
        }

        isControlPressed = false;
        // The shape is cleared before capture is released, so a call into HandleLostMouseCapture
        // caused by that release finds no shape and raises no second zoom.
        activeDrawingShape = null;
        canvas.ReleaseMouseCapture();
    }

    #endregion
}
