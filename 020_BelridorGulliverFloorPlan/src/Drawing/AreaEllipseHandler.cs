/*
 * Draws and edits elliptical areas on the floor plan. GetDrawingShape creates an Ellipse wrapped
 * in an AreaShape at the mouse-down point, and UpdateDrawingShape moves its centre to follow the
 * pointer. In polygon drawing mode, double-click and mouse up are handled here rather than by the
 * base class, with normalizeShapeRequired keeping the two in step. ResetForEditing and
 * ResetForRedrawing replace the area's inner shape with an Ellipse while keeping its style.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Brushes = System.Windows.Media.Brushes;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Properties;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Handles the ellipse drawing
    /// </summary>
    internal class AreaEllipseHandler : AreaHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AreaEllipseHandler()
        {
        }

        #region Protected Methods

        /// <summary>
        /// Gets the ellipse drawable shape on mouse down
        /// </summary>
        /// <param name="referencePoint">Center of the ellipse</param>
        /// <returns>Ellipse Drawable Shape</returns>
        protected override AreaShape GetDrawingShape(Point referencePoint)
        {
            // The new ellipse takes the handler's border and fill colours, may not overlap other
            // shapes, and carries the handler's Text.
            return new AreaShape(new Ellipse(new Point(referencePoint.X, referencePoint.Y))
            {
                BorderColor = BorderColor,
                FillColor = FillColor,
                IsOverlappingAllowed = false,
            }
            , this.Text);
        }

        /// <summary>
        /// Updates existing Ellipse drawable shape on mouse move
        /// </summary>
        /// <param name="referencePoint">Mid point of the ellipse</param>
        protected override void UpdateDrawingShape(Point referencePoint)
        {
            var areaShape = (AreaShape)activeDrawingShape;
            // If the inner shape does not return EllipseData, the move is ignored.
            var shapeData = areaShape.Shape.GetShapeData() as EllipseData;
            if (shapeData != null)
            {
                // Only the centre is replaced; the radii and style in the shape data stay as they
                // were before the ellipse is updated from it.
                shapeData.Center = new Point(referencePoint.X, referencePoint.Y);
                (areaShape.Shape as Ellipse).Update(shapeData);
            }



        }

        /// <summary>
        /// Handles the mouse double click event
        /// </summary>
        /// <param name="canvas">canvas in which the double click occurred</param>
        /// <param name="e">Event args</param>
        protected override void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // In polygon mode, a valid shape is normalized with overlap handling, and the flag is
            // cleared so the next mouse up goes to HandleDrawingMode.
            if (IsDrawingMode(polygonMode) && activeDrawingShape != null && IsValidShape())
            {
                NormalizeAreaAndContinueIfOverlap(canvas);
                normalizeShapeRequired = false;
            }
            else
                base.HandleMouseDoubleClick(canvas, e);
        }


        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (IsDrawingMode(polygonMode))
            {
                // While normalization is still pending, the release is skipped. The event is
                // marked handled either way, so in polygon mode the base class never sees it.
                if (!normalizeShapeRequired)
                {
                    HandleDrawingMode(canvas, e);
                }
                e.Handled = true;
            }
            else
                base.HandleMouseUp(canvas, e);
        }

        /// <summary>
        /// Gets the image key word to be used for the cursor creation
        /// </summary>
        /// <returns>Image key world</returns>
        protected override string GetGhostImageResource()
        {
            return "AreaEllipseCursor";
        }

        protected override void ResetForEditing()
        {
            base.ResetForEditing();
            var areaShape = (AreaShape)activeDrawingShape;
            // An area whose inner shape is not yet an ellipse is converted to the ellipse
            // inscribed in its bounds. Example: bounds 10 to 50 across and 20 to 40 down give
            // centre (30, 30), XRadius 20 and YRadius 10.
            if (!(areaShape.Shape.GetShapeData() is EllipseData))
            {
                var width = activeDrawingShape.GetBounds().Right - activeDrawingShape.GetBounds().Left;
                var height = activeDrawingShape.GetBounds().Bottom - activeDrawingShape.GetBounds().Top;
                var xCenter = activeDrawingShape.GetBounds().Left + (width / 2);
                var yCenter = activeDrawingShape.GetBounds().Top + (height / 2);

                var ellipseData = new EllipseData
                {
                    Center = new Point(xCenter, yCenter),
                    XRadius = width / 2,
                    YRadius = height / 2,
                    FillColor = areaShape.ShapeData.FillColor,
                    BorderColor = areaShape.ShapeData.BorderColor,
                    DashOffset = areaShape.ShapeData.DashOffset,
                    DashWidth = areaShape.ShapeData.DashWidth,
                    HideShape = areaShape.ShapeData.HideShape,
                    LineWidth = areaShape.ShapeData.LineWidth
                };

                var ellipse = new Ellipse(ellipseData)
                {
                    ParentGraphicalItem = activeDrawingShape.ParentGraphicalItem
                };
                // The new ellipse keeps the fill, border, dash, visibility and line width of the
                // old shape data, and it keeps the old parent graphical item.
                areaShape.ResetShape(ellipse);
            }
        }

        protected override void ResetForRedrawing()
        {
            base.ResetForRedrawing();
            var areaShape = (AreaShape)activeDrawingShape;
            // Unlike editing, redrawing always replaces the shape with a new ellipse and copies
            // only its style, not its centre or radii.
            var ellipseData = new EllipseData
            {
                FillColor = areaShape.ShapeData.FillColor,
                BorderColor = areaShape.ShapeData.BorderColor,
                DashOffset = areaShape.ShapeData.DashOffset,
                DashWidth = areaShape.ShapeData.DashWidth,
                HideShape = areaShape.ShapeData.HideShape,
                LineWidth = areaShape.ShapeData.LineWidth
            };

            var ellipse = new Ellipse(ellipseData)
            {
                ParentGraphicalItem = activeDrawingShape.ParentGraphicalItem
            };
            areaShape.ResetShape(ellipse);
        }

        #endregion

    }
}
