/*
 * Positions a hosted shade UI element inside its container and, when a validation flag can be
 * shown, leaves room for the flag to the left of the element. RefreshDrawing moves the child so
 * that its drawing start lands on the stored point, with that start shifted right by a fixed
 * offset when the flag applies. It then resizes the container rectangle to the shape bounds, draws
 * it and refreshes the child's tracker. GetBounds applies the same offset to the left edge of
 * snapping bounds on the graphical shade layer, and GetShapePointFor takes the snapping point from
 * those bounds, so snapping and drawing agree on where the flag space is. CanShowEDUValidationFlag
 * decides whether the flag applies.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Windows.Media;
using System.Windows;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure.Services;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    /// <summary>
    /// Drawing strategy used to draw a UIElementContainer Shape
    /// </summary>
    public class ShadeUIElementContainerShapeDrawingStrategy : DrawingStrategyBase
    {
        /// <summary>
        /// Horizontal space kept free for the validation flag, in the same units as the shape
        /// bounds; it is used both for placing the child and for the snapping bounds.
        /// </summary>
        private const double widthOffsetForShadeEDU = 25.992;

        public override void RefreshDrawing(DrawingContext drawingContext, Brush fillBrush)
        {
            RectangleBase thisContainerShape = Shape.Shape as RectangleBase;
            SinglePointData shapeData = Shape.ShapeData as SinglePointData;
            UIElementContainerShape uiElementContainerShape = (UIElementContainerShape)Shape.ChildShapes.ElementAt(0);

            RectangleData bounds = uiElementContainerShape.GetBounds();
            Point startDrawingPoint = new Point(bounds.Left, bounds.Top);

            if (CanShowEDUValidationFlag() == true)
            {
                startDrawingPoint = new Point(bounds.Left + widthOffsetForShadeEDU, bounds.Top);
            }
            // Delta from the child's start point to the stored point, e.g. bounds left 10, top 20
            // and point (50, 40) with the flag shown give start (35.992, 20) and delta (14.008,
            // 20).
            double deltaX = shapeData.Point.X - startDrawingPoint.X;
            double deltaY = shapeData.Point.Y - startDrawingPoint.Y;

            // if there is a movement in child
            if (deltaX != 0 || deltaY != 0)
            {
                // Move child Shape to mouse cursor position
                uiElementContainerShape.Move(deltaX, deltaY, false);
            }

            // Restore the original rectangle size - SPT sets the width and height as the Masked graphical width and height by default.
            double tempLeft = thisContainerShape.Left;
            double tempTop = thisContainerShape.Top;
            RectangleData shapebounds = Shape.GetBounds();
            thisContainerShape.Left = shapebounds.Left;
            thisContainerShape.Right = shapebounds.Right;
            thisContainerShape.Top = shapebounds.Top;
            thisContainerShape.Bottom = shapebounds.Bottom;

            Shape.Move(0, 0, false);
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
                    snappingPoint = new Point((bounds.Left + bounds.Right) / 2, (bounds.Top + bounds.Bottom) / 2);
                }
            }
            return snappingPoint;
        }
        public override RectangleData GetBounds(ShapeBoundsTypes shapeBoundsType = ShapeBoundsTypes.Default)
        {
            var bounds = base.GetBounds(shapeBoundsType);

            if (shapeBoundsType == ShapeBoundsTypes.Snapping && Shape.LayerType == DomainObjects.FloorPlan.LayerType.GraphicalShade)
            {
                if (CanShowEDUValidationFlag() == true)
                {
                    // Only the left edge moves, which narrows the bounds, so the snapping midpoint
                    // in GetShapePointFor shifts right by half the offset.
                    bounds.Left = bounds.Left + widthOffsetForShadeEDU;
                }
            }
            return bounds;
        }

        #region private methods
        private bool CanShowEDUValidationFlag()
        {
            bool flag = false;
            // A null DependeeShape, or a parent that is not a GraphicalShadeSwitchLeg, leaves the
            // flag false whatever the service status is.
            GraphicalShadeSwitchLeg gsw = Shape.DependeeShape?.ParentGraphicalItem as GraphicalShadeSwitchLeg;
            if (gsw != null)
            {
                if ((gsw.ShadeValidationState.ShadeValidatedWithInfo() == true) || (Infrastructure.Services.ShadeValidationServiceManager.Instance.Status == ServiceStatus.Valid))
                {
                    flag = true;
                }
            }
            return flag;
        }
        #endregion
    }
}
