/*
 * Rectangle shape drawn as a rounded rectangle from RectangleBase data. On top of the base
 * behaviour it adds only the drawing step and a tracker reset after undo.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure;




namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Rectangle Shape
    /// </summary>
    public class Rectangle : RectangleBase
    {
        #region CTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="Rectangle" /> class.
        /// </summary>
        public Rectangle(RectangleData shapeData)
            : base(shapeData)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rectangle"/> class.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        public Rectangle(double left, double top, double right, double bottom) :
            base(left, top, right, bottom)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Rectangle"/> class.
        /// </summary>
        public Rectangle()
        {
        }

        #endregion          

        #region METHODS
        /// <summary>
        /// Draws the object onto the drawing context.
        /// </summary>
        /// <param name="drawingContext">The drawingContext.</param>
        /// <param name="fillBrush">The fillBrush.</param>
        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }

            // Draws only when IsUniformRadius accepts CornerRadius. The BottomLeft value is then
            // used as both the X and Y radius for all four corners. Otherwise an exception is
            // thrown, and base.Draw is not reached.
            if (this.IsUniformRadius(this.CornerRadius))
            {
                drawingContext.DrawRoundedRectangle(fillBrush, this.BorderPen, this.DrawingRectangle, this.CornerRadius.BottomLeft, this.CornerRadius.BottomLeft);
            }
            else
            {
                throw new Exception("Customize DrawRoundedRectangle() method as corner radius is not uniform.");
            }

            base.Draw(drawingContext, fillBrush);
        }

        /// <summary>
        /// Reverts last version of shape part.
        /// </summary>
        public override void Undo()
        {
            base.Undo();
            // Discarding trackerRectangles after the data is restored keeps the handles from
            // showing the state before the undo. RefreshDrawing then redraws the restored shape.
            this.trackerRectangles = null;
            this.RefreshDrawing();
        }


        #endregion
    }
}
