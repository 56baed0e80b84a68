/*
 * Lets the user place an area as a rounded rectangle. While the mouse moves, a one-unit rectangle
 * tracks the pointer; a mouse-up in drawing mode hands the click to the shared drawing logic, and
 * a double-click normalizes the shape when it is valid. The base handler's normalizeShapeRequired
 * flag gates both paths, so clicks are skipped while a normalization is pending. Editing or
 * redrawing swaps the area's inner shape for an AreaRectangle that keeps the old fill and border
 * colours.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Windows;
    using System.Windows.Input;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// Represents a handler for drawing rectangle shaped area with rounded corners on the canvas.
    /// </summary>
    internal class AreaRectangleHandler : AreaHandler
    {
        /// <summary>
        /// Initializes a new instance of the AreaRectangleHandler class.
        /// </summary>
        public AreaRectangleHandler()
        {
        }

        /// <summary>
        /// Gets the area shape to be drawn.
        /// </summary>
        /// <param name="referencePoint">The drawing point of the shape.</param>
        /// <returns>The area shape</returns>
        protected override AreaShape GetDrawingShape(Point referencePoint)
        {
            // Starts as a 1 by 1 rectangle at the reference point: for (10, 20) that is left 10,
            // top 20, right 11, bottom 21. The 0.5 corner radius matches the one set when editing
            // and redrawing.
            return new AreaShape(new AreaRectangle(referencePoint.X, referencePoint.Y, referencePoint.X + 1, referencePoint.Y + 1) { CornerRadius = new CornerRadius(0.5), BorderColor = BorderColor, FillColor = FillColor, IsOverlappingAllowed = false }, this.Text);
        }

        /// <summary>
        /// Updates the drawing shape while mouse of the canvas.
        /// </summary>
        /// <param name="referencePoint">The drawing point of the shape.</param>
        protected override void UpdateDrawingShape(Point referencePoint)
        {
            // Moves the same 1 by 1 rectangle to the new point instead of resizing it;
            // non-rectangle data is left untouched.
            RectangleData rectangleData = (activeDrawingShape as AreaShape).Shape.GetShapeData() as RectangleData;
            if (rectangleData != null)
            {
                rectangleData.Left = referencePoint.X;
                rectangleData.Top = referencePoint.Y;
                rectangleData.Right = referencePoint.X + 1;
                rectangleData.Bottom = referencePoint.Y + 1;
            }
        }

        /// <summary>
        /// Handles the mouse double click event to finish drawing.
        /// </summary>
        /// <param name="canvas">The active canvas.</param>
        /// <param name="e">The mouse button event args.</param>
        protected override void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // Finishing requires a valid shape, and normalization is given no point. The pending
            // flag is cleared afterwards so later mouse-ups are processed again.
            if (IsDrawingMode(polygonMode) && activeDrawingShape != null && IsValidShape())
            {
                NormalizeAreaAndContinueIfOverlap(canvas, null);
                normalizeShapeRequired = false;
            }
            else
            {
                base.HandleMouseDoubleClick(canvas, e);
            }
        }

        /// <summary>
        /// Mouse up event handler.
        /// </summary>
        /// <param name="canvas">The active canvas.</param>
        /// <param name="e">The mouse event args.</param>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (IsDrawingMode(polygonMode))
            {
                // While a normalization is pending the click is not processed, but it is still
                // marked handled so the base mouse-up does not run.
                if (!normalizeShapeRequired)
                {
                    HandleDrawingMode(canvas, e);
                }
                e.Handled = true;
            }
            else
            {
                base.HandleMouseUp(canvas, e);
            }
        }

        /// <summary>
        /// Gets the resource preset at application level.
        /// </summary>
        /// <returns>The path of the resource.</returns>
        protected override string GetGhostImageResource()
        {
            return "AreaRectangleCursor";
        }

        /// <summary>
        /// resetLinkedShape or reset drawn shape while editing.
        /// </summary>
        protected override void ResetForEditing()
        {
            base.ResetForEditing();
            AreaShape areaShape = activeDrawingShape as AreaShape;

            // Only areas not already held as rectangle data are converted. The new rectangle uses
            // the current shape's bounding box, transformed when a transform is set.
            if (!(areaShape.Shape.GetShapeData() is RectangleData))
            {
                Rect rect = areaShape.ShapeTransform != null ? areaShape.ShapeTransform.TransformBounds(areaShape.GetBounds().ToRect()) : areaShape.GetBounds().ToRect();
                AreaRectangle activeDrawingRectangle = new AreaRectangle(new RectangleData(rect.Top, rect.Left, rect.Right, rect.Bottom))
                {
                    ParentGraphicalItem = activeDrawingShape.ParentGraphicalItem,
                    CornerRadius = new CornerRadius(0.5),
                    IsOverlappingAllowed = false,
                    FillColor = areaShape.ShapeData.FillColor,
                    BorderColor = areaShape.ShapeData.BorderColor
                };

                areaShape.ResetShape(activeDrawingRectangle);
            }
        }

        /// <summary>
        /// Resets Area Shape editing.
        /// This marks shape to reset to redraw it again. 
        /// </summary>
        protected override void ResetForRedrawing()
        {
            base.ResetForRedrawing();
            AreaShape areaShape = activeDrawingShape as AreaShape;
            // A zero-size rectangle replaces whatever shape the area had and keeps only the fill
            // and border colours, so drawing restarts from nothing.
            AreaRectangle activeDrawingRectangle = new AreaRectangle(new RectangleData(0, 0, 0, 0))
            {
                ParentGraphicalItem = activeDrawingShape.ParentGraphicalItem,
                CornerRadius = new CornerRadius(0.5),
                IsOverlappingAllowed = false,
                FillColor = areaShape.ShapeData.FillColor,
                BorderColor = areaShape.ShapeData.BorderColor
            };
            areaShape.ResetShape(activeDrawingRectangle);
        }
    }
}
