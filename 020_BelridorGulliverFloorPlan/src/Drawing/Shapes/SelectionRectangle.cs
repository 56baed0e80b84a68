/*
 * Draws the selection area as a dashed, unfilled outline of the normalised rectangle, in the
 * shape's border colour and line width, with SupportedFeatureType set to None.
 */
using Belridor.Gulliver.FloorPlan.Drawing;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Selection Rectangle
    /// </summary>
    public class SelectionRectangle : Rectangle
    {
        /// <summary>
        /// Initializes a new instance of the SelectionRectangle class.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        public SelectionRectangle(double left, double top, double right, double bottom)
            : base(left, top, right, bottom)
        {
            this.SupportedFeatureType = SupportedFeatureType.None;
        }

        /// <summary>
        /// Renders the shape into the DrawingContext.
        /// </summary>
        /// <param name="drawingContext">Drawing context to draw into.</param>
        /// <param name="fillBrush">Brush to fill the shape during the draw operation.  This comes from the associated layer.</param>
        public override void Draw(System.Windows.Media.DrawingContext drawingContext, System.Windows.Media.Brush fillBrush)
        {
            if (drawingContext == null) { throw new ArgumentNullException("drawingContext"); }

            // A single dash value repeats as both dash and gap, each two pen thicknesses long,
            // because WPF measures dashes in multiples of the pen thickness.
            DashStyle ds = new DashStyle();
            ds.Dashes.Add(2);
            Pen pen = new Pen(new SolidColorBrush(this.BorderColor), this.LineWidth);
            pen.DashStyle = ds;
            // The fillBrush argument is not used; a null fill leaves only the outline of the
            // normalised Rect.
            drawingContext.DrawGeometry(null, pen, GetShapeGeometry());
        }

        /// <summary>
        /// Gets the shape geometry.
        /// </summary>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Same result as the base: always the plain Rect, whatever geometryType is.
            return new RectangleGeometry(this.DrawingRectangle);
        }
    }
}
