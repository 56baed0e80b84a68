/*
 * Keeps a container shape and the UI element it hosts lined up on the floor plan each time the
 * container is redrawn. RefreshDrawing first places the hosted child at the stored point. It then
 * resets the container rectangle to the full bounds of the shape and shifts the shape back by
 * however far the top-left corner moved. Last, it draws the rectangle and lets the child refresh
 * its tracker. GetShapePointFor gives the centroid, except that shapes on the graphical shade
 * layer snap to the centre of their snapping bounds.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Windows.Media;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Drawing strategy used to draw a UIElementContainer Shape
    /// </summary>
    public class UIElementContainerShapeDrawingStrategy : DrawingStrategyBase
    {
        /// <summary>
        /// Refresh the drawing of shape
        /// </summary>
        /// <param name="drawingContext">Drawing Context</param>
        /// <param name="fillBrush">Fill Brush for drawing shape</param>
        public override void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush)
        {
            // The shape must be a RectangleBase holding SinglePointData, and the first child must
            // be the hosted container; with no children, ElementAt throws.
            RectangleBase thisContainerShape = Shape.Shape as RectangleBase;
            SinglePointData shapeData = Shape.ShapeData as SinglePointData;
            UIElementContainerShape uiElementContainerShape = (UIElementContainerShape)Shape.ChildShapes.ElementAt(0);

            // Update the shape location
            UpdateShapePositionForSinglePointData(uiElementContainerShape, shapeData.PointPosition, shapeData);

            // Restore the original rectangle size - SPT sets the width and height as the Masked graphical width and height by default.
            double tempLeft = thisContainerShape.Left;
            // Left and top are saved before the bounds overwrite them so the Move below can undo
            // the shift, e.g. a saved left of 100 and a bounds left of 90 move the shape by 10.
            double tempTop = thisContainerShape.Top;
            RectangleData bounds = Shape.GetBounds();
            thisContainerShape.Left = bounds.Left;
            thisContainerShape.Right = bounds.Right;
            thisContainerShape.Top = bounds.Top;
            thisContainerShape.Bottom = bounds.Bottom;

            // Move the parent with the correct position.
            // The width and height are updated in the above step.

            Shape.Move(tempLeft - thisContainerShape.Left, tempTop - thisContainerShape.Top, false);
            thisContainerShape.Draw(drawingContext);

            // Update the tracker status as well.
            uiElementContainerShape.RefreshDrawing();
        }

        public override Point GetCentroid()
        {
            return Shape.Shape.GetCentroid();
        }

        /// <summary>
        /// returns the point corresponding to the specific point
        /// type defined in ShapePointTypes.
        /// </summary>
        /// <param name="shapePointType">Shape Point Type</param>
        /// <returns></returns>
        public override Point GetShapePointFor(ShapePointTypes shapePointType = ShapePointTypes.Default)
        {
            Point snappingPoint = GetCentroid();
            if (shapePointType == ShapePointTypes.Snapping) //UIElementContainerShape
            {
                if (Shape.LayerType == DomainObjects.FloorPlan.LayerType.GraphicalShade)
                {
                    RectangleData bounds = GetBounds(ShapeBoundsTypes.Snapping);
                    // Midpoint of the snapping bounds, e.g. left 0, right 40, top 10, bottom 30
                    // give (20, 20).
                    snappingPoint = new Point((bounds.Left + bounds.Right) / 2, (bounds.Top + bounds.Bottom) / 2);
                }
            }
            return snappingPoint;
        }
    }
}
