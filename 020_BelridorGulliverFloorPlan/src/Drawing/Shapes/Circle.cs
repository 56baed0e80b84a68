/*
 * Draws a circle as a WPF ellipse with equal radii, from a centre and radius held in CircleData.
 * Bounds, geometry and drawing are computed from those two values on each call. Moving shifts both
 * the centre and the stored BoundingFrame by the same offset.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Class corresponding to the Circle shape
    /// </summary>
    public class Circle : Shape<CircleData>
    {
        public Circle(CircleData circleData)
            :base(circleData)
        {
        }
       
        /// <summary>
        /// Starts from a fresh CircleData, so the centre and radius hold whatever that type
        /// defaults them to.
        /// </summary>
        public Circle()
            :this(new CircleData())
        {
        }
       
        /// <summary>
        /// Constructor for the Circle class.
        /// </summary>
        /// <param name="centerPoint">Center point of the Circle</param>
        /// <param name="radius">Radius of the Circle</param>
        public Circle(Point centerPoint, double radius)
            :this(new CircleData()
		        { 
				    Center = centerPoint,
		            Radius = radius
	        }) 
		{
		}

        /// <summary>
        /// Gets or sets the center point of the shape
        /// </summary>
        public Point Center
        {
            // Center and Radius read and write ShapeData directly, so a change shows in the next
            // bounds, geometry or draw call with no cached value to refresh.
            get
            {
                return this.ShapeData.Center;
            }

            set
            {
                this.ShapeData.Center = value;
            }
        }

        /// <summary>
        /// Gets or sets the radius of the shape.
        /// </summary>
        public double Radius
        {
            get
            {
                return ShapeData.Radius;
            }

            set
            {
                ShapeData.Radius = value;
            }
        }

        /// <summary>
        /// Draws the circle.
        /// </summary>
        /// <param name="drawingContext">Drawing Context.</param>
        public override void Draw(System.Windows.Media.DrawingContext drawingContext, System.Windows.Media.Brush fillBrush)
        {
            if(null == drawingContext)
            {
                throw new ArgumentNullException ("drawingContext");
            }

            // The ellipse is filled with the shape's FillBrush property and outlined with
            // BorderPen.
            drawingContext.DrawEllipse (FillBrush, BorderPen, Center, Radius, Radius);      
            base.Draw(drawingContext, fillBrush);
        }

        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // BoundingFrame is offset by the same delta as the centre, e.g. a delta of (5, -2)
            // moves centre (10, 20) to (15, 18).
            BoundingFrame = BoundingFrame.GetUpdatedRectWithOffset(deltaX, deltaY);
            Center = new Point(this.Center.X + deltaX, this .Center.Y + deltaY); 
            OnPropertyChanged("Position");

            if (true == refreshDrawing)
            {
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// If individual tracker can be moved by user, then the shape should override this method
        /// to change its geometry based on the current tracker position. If the method returns a Geometry,
        /// then that will be used to update the tracker position. If users need to use a custom algorithm
        /// they may choose to define their own tracker geometry.
        /// </summary>
        /// <param name="trackerIndex">The index of the tracker that is being moved.</param>
        /// <param name="point">The new position of the tracker</param>
        /// <param name="refreshDrawing">Indicates if refresh drawing should be called once the
        /// shape is updated </param>
        public override System.Windows.Media.Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            var geometry = this.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
            return geometry;
        }

        /// <summary>
        /// Gets the geometrical bounds of the shape
        /// </summary>
        /// <returns></returns>
        protected override RectangleData GetBoundsInternal()
        {
            // The bounds are the square enclosing the circle, e.g. centre (10, 20) and radius 5
            // give left 5, right 15, top 15, bottom 25; a negative radius gives an inverted
            // rectangle.
            return new RectangleData() { Top = this.Center.Y - this.Radius, Bottom = this.Center.Y + this.Radius, Left = this.Center.X - this.Radius, Right = this.Center.X + this.Radius };
        }

        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // The same ellipse is returned for every geometry type, built afresh on each call.
            return new EllipseGeometry(this.Center, this.Radius, this.Radius);
        }
    }
}
