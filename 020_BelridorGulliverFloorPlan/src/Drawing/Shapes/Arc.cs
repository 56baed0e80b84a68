/*
 * Draws an elliptical arc on the floor plan from a centre, two radii, a start angle and a sweep
 * angle, all kept in ArcData. GetShapeGeometry turns these values into a single open WPF arc
 * figure. Both Draw and GetBoundsInternal build from that geometry, so drawing and bounds describe
 * the same curve. Moving shifts only the centre. While the shape's layer is switched off, the
 * bounds collapse to a rectangle that encloses nothing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Wpf Arc class.
    /// </summary>
    public class Arc : Shape<ArcData>
    {
        public Arc(ArcData arcData)
            : base(arcData)
        { }

        /// <summary>
        /// Wpf Arc object constructor that takes Point and double objects as parameter.
        /// </summary>
        /// <param name="centerPoint"></param>
        /// <param name="xradius"></param>
        /// <param name="yradius"></param>
        /// <param name="startAngle"></param>
        /// <param name="sweepAngle"></param>
        public Arc(Point centerPoint, double xradius, double yradius, double startAngle, double sweepAngle)
            :this(new ArcData()
                { 
                    Center = centerPoint, 
                    XRadius = xradius,
                    YRadius = yradius,
                    StartAngle = startAngle,
                    SweepAngle = sweepAngle 
                })
        { }

        /// <summary>
        ///  Wpf Arc Center property
        /// </summary>
        public Point Center
        {
            // Each property reads and writes ShapeData directly, so nothing is cached and the next
            // GetShapeGeometry call picks up the change; the angles are in degrees.
            get { return ShapeData.Center; }
            set { ShapeData.Center = value; }
        }

        /// <summary>
        /// Wpf Arc XRadius property
        /// </summary>
        public double XRadius
        {
            get { return ShapeData.XRadius; }
            set { ShapeData.XRadius = value; }
        }


        /// <summary>
        /// Wpf Arc YRadius property 
        /// </summary>
        public double YRadius
        {
            get { return ShapeData.YRadius; }
            set { ShapeData.YRadius = value; }
        }

        /// <summary>
        /// Wpf Arc object property StartAngle.
        /// </summary>
        public double StartAngle
        {
            get { return ShapeData.StartAngle; }
            set { ShapeData.StartAngle = value; }
        }

        /// <summary>
        /// Wpf Arc object property SweepAngle.
        /// </summary>
        public double SweepAngle
        {
            get { return ShapeData.SweepAngle; }
            set { ShapeData.SweepAngle = value; }
        }
       
        /// <summary>
        ///  Wpf method used to DrawingContext.
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public override void Draw(DrawingContext drawingContext, System.Windows.Media.Brush fillBrush)
        {
            if (null == drawingContext)
                throw new ArgumentNullException("drawingContext");

            // The figure is opened with isFilled false, so the fill brush paints no area and only
            // the border pen's stroke shows.
            drawingContext.DrawGeometry(fillBrush, BorderPen, GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry));
            base.Draw(drawingContext,fillBrush);
        }

        /// <summary>
        /// This method will translate the current position by the given offset/delta
        /// </summary>
        /// <param name="deltaX">the delta by which the shape should be translated along X</param>
        /// <param name="deltaY">the delta by which the shape should be translated along Y</param>
        /// <param name="refreshDrawing">indicates whether the drawing should be refreshed
        /// after the move is done. Used to optimize the refresh count.</param>
        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // Only the centre moves; the radii and angles stay the same, so the whole arc
            // translates without changing shape.
            Center = new Point(Center.X + deltaX, Center.Y + deltaY);
            OnPropertyChanged("Position");

            if (true == refreshDrawing)
            {
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// Get  the shape geometry
        /// </summary>
        /// <param name="geometryType">ShapeGeometryTypes</param>
        /// <returns>Geometry of the shape</returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Angles are stored in degrees and converted here because Math.Cos and Math.Sin take
            // radians.
            double startAngleInRadians = StartAngle * Math.PI / 180.0;
            double sweepAngleInRadian = SweepAngle * Math.PI / 180.0;

            // The cosine and sine terms are subtracted from the centre, so angle 0 lies left of
            // the centre; e.g. centre (100, 100), radii 50, start 0 and sweep 90 give start (50,
            // 100) and end (100, 50).
            double startX = Center.X - Math.Cos(startAngleInRadians) * XRadius;
            double startY = Center.Y - Math.Sin(startAngleInRadians) * YRadius;
            double endX = Center.X - Math.Cos(startAngleInRadians + sweepAngleInRadian) * XRadius;
            double endY = Center.Y - Math.Sin(startAngleInRadians + sweepAngleInRadian) * YRadius;

            StreamGeometry geom = new StreamGeometry();
            using (StreamGeometryContext geomContext = geom.Open())
            {
                // WPF needs the large-arc flag to choose between the two arcs joining the same
                // endpoints: a sweep of more than 180 degrees either way picks the longer one, and
                // a negative sweep runs counterclockwise.
                bool isLargeArc = Math.Abs(SweepAngle) > 180.0;
                SweepDirection sweepDirection = (SweepAngle < 0) ? SweepDirection.Counterclockwise : SweepDirection.Clockwise;

                geomContext.BeginFigure(new Point(startX, startY), isFilled: false, isClosed: false);

                // The segment has no rotation, is stroked and is not smooth-joined.
                geomContext.ArcTo(new Point(endX, endY), new Size(XRadius, YRadius), 0.0, isLargeArc, sweepDirection, true, false);
            }

            return geom;
        }

        /// <summary>
        /// Get the BoundingFrame of the Shape
        /// </summary>
        /// <returns>Bounding box of the shape</returns>
        protected override RectangleData GetBoundsInternal()
        {
            var controllerType = GetParentDrawingCanvas()?.DrawingLayerController.ControllerType ?? LayerControlerType.FloorPlan;
            // The controller type comes from the parent canvas, or is the floor plan controller
            // when the shape has no canvas; it selects which layer settings are read.
            if (Singleton<LayerInfoManager>.Instance.GetLayerInfo(controllerType, LayerType).LayerState == DomainObjects.FloorPlan.LayerState.On)
            {
                Rect bounds = GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry).Bounds;
                // RectangleData takes its arguments here in top, left, right, bottom order.
                return new RectangleData(bounds.Top, bounds.Left, bounds.Right, bounds.Bottom);
            }
            else
            {
                // A layer that is not on yields an inverted rectangle, with left and top at the
                // largest double and right and bottom at the smallest, so it encloses no point.
                return new RectangleData(double.MaxValue, double.MaxValue, double.MinValue, double.MinValue);
            }
        }

        /// <summary>
        ///   If individual tracker can be moved by user, then the shape should override this method
        ///   to change its geometry based on the current tracker position. If the method returns a Geometry, then
        ///   that will be used to update the tracker position. If users need to use a custom algorithm,
        ///   they may choose to define their own tracker geometry.
        /// </summary>
        /// <param name="trackerIndex">The index of the tracker that is being moved.</param>
        /// <param name="point">The new position of the tracker</param>
        /// <param name="refreshDrawing">Indicates if refresh drawing should be called once the
        /// shape is updated </param>
        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            var geometry = GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
            return geometry;
        }
    }
}
