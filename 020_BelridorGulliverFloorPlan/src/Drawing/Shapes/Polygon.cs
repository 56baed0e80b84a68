/*
 * Draws a closed, filled area outline on top of the open PolyLine behaviour. It reuses the base
 * drawing, tracker, move and commit logic, but it swaps in a closed geometry, needs at least three
 * points, and counts a pointer hit only on the border stroke. Draw zeroes the inherited lineBuffer
 * before delegating, so the invisible hit stroke from the base is only as wide as the line itself.
 * While the outline is still being drawn (not committed), intersection checks look only at the
 * newest edge; once committed, they use the base check. After undo or redo of an area,
 * ReCreateShape copies styling from a freshly built shape and redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// It is based upon the polyline
    /// refer http://msdn.microsoft.com/en-us/library/system.windows.shapes.polyline.aspx
    /// </summary>
    public class Polygon : PolyLine
    {
        #region DATA MEMBERS
        /// <summary>
        /// Holds the border color used to draw the polygon when it is in highlighted state.
        /// </summary>
        private Color selectedBorderColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.SelectionBorderColor;

        #endregion

        #region CTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="Polygon"/> class.
        /// </summary>
        public Polygon(PointData shapeData)
            : base(shapeData)
        {
            // Set to false for every polygon, including those made by the other constructors,
            // because they all chain to this one.
            this.CanExistWithoutDomainObject = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Polygon"/> class.
        /// </summary>
        public Polygon()
            : this(new PointData())
		{
        }

        /// <summary />
        public Polygon(params Point[] points)
            : this(new PointData())
        {
            // Points are appended in the given order, which becomes the order of the edges. The
            // closing edge back to the first point is added by the geometry and is not stored as a
            // point.
            foreach (Point point in points)
            {
                this.ShapeData.Points.Add(point);
            }
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets or sets the border color of the polygon when it is in highlighted state.
        /// </summary>
        /// <value>The border color of the polygon when it is in highlighted state.</value>
        internal Color SelectedBorderColor
        {
            get { return this.selectedBorderColor; }
            set
            {
                // Assigns only when the colour differs, and nothing else happens here. A new
                // colour shows up on the next tracker or highlight draw.
                if (this.selectedBorderColor != value)
                {
                    this.selectedBorderColor = value;
                }
            }
        }

        #endregion

        #region METHODS
        /// <summary>
        /// Draws the object onto the drawing context.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        /// <param name="fillBrush">The fill brush.</param>
        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }

            // With zero, the transparent hit stroke that PolyLine.Draw lays down first is exactly
            // LineWidth wide instead of LineWidth + 4.
            this.lineBuffer = 0;
            base.Draw(drawingContext, fillBrush);
        }

        /// <summary>
        /// Draws the tracker rectangle.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        internal override void DrawTracker(DrawingContext drawingContext)
        {
            // Outlines the whole closed shape in the selection colour, at the normal line width,
            // before the base adds its own tracker drawing.
            Pen pen = new Pen(new SolidColorBrush(SelectedBorderColor), LineWidth);
            drawingContext.DrawGeometry(null, pen, this.GetShapeGeometry());
            base.DrawTracker(drawingContext);
        }

        /// <summary>
        /// Draws the object highligting rectangle.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        protected override void DrawHighligting(DrawingContext drawingContext)
        {
            // Highlighting uses the same selection-coloured outline as the tracker, drawn before
            // the base highlight.
            Pen pen = new Pen(new SolidColorBrush(SelectedBorderColor), LineWidth);
            drawingContext.DrawGeometry(null, pen, this.GetShapeGeometry());            
            base.DrawHighligting(drawingContext);
        }

        /// <summary>
        /// Gets the actual shape's geometry.
        /// </summary>
        /// <returns>The actual shape's geometry.</returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // With no points, an empty StreamGeometry is returned instead of throwing. Otherwise
            // there is one figure from the first point through the rest, with isFilled and
            // isClosed both true. So the last point is joined back to the first and the interior
            // is painted. geometryType is not consulted.
            StreamGeometry streamGeometry = new StreamGeometry();
            if (this.ShapeData.Points.Any())
            {
                using (StreamGeometryContext context = streamGeometry.Open())
                {
                    context.BeginFigure(this.ShapeData.Points.First(), true, true);
                    PointCollection polygonPoints = new PointCollection(this.ShapeData.Points.Skip(1));
                    context.PolyLineTo(polygonPoints, true, true);
                }
            }

            return streamGeometry;
        }

        /// <summary>
        /// Same closed figure as GetShapeGeometry but not filled, so StrokeContains in
        /// PointHitTestCore matches only the border. It calls First() without an empty check, so it
        /// needs at least one point.
        /// </summary>
        private Geometry GetHitTestCoreGeometry()
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext context = streamGeometry.Open())
            {
                context.BeginFigure(this.ShapeData.Points.First(), false, true);
                PointCollection polygonPoints = new PointCollection(this.ShapeData.Points.Skip(1));
                context.PolyLineTo(polygonPoints, true, true);
            }

            return streamGeometry;
        }

        /// <summary>
        /// Perform hit test with the boundaries (strokes of the area polygon border)
        /// </summary>
        /// <param name="hitTestParameters">The HitTest parameters.</param>
        /// <returns>result of HitTest</returns>
		public override HitTestResult PointHitTestCore(PointHitTestParameters hitTestParameters)
        {
            HitTestResult result = null;
			// Absolute tolerance of 4 units around the BorderPen stroke. A click inside the area
			// but farther than that from every edge, the closing edge included, returns null, so
			// an area is picked by its outline only.
			double defaultTolerance = 4;
			Point currentMousePosition = hitTestParameters.HitPoint;
            if (GetHitTestCoreGeometry().StrokeContains(this.BorderPen, currentMousePosition, defaultTolerance, ToleranceType.Absolute))
            {
                result = new PointHitTestResult(this, hitTestParameters.HitPoint);
            }

            return result;
        }

		/// <summary> 
        /// For Group based drawing shapes: draw mode related properties optimization. 
		/// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <param name="referencePoint">Reference point.</param>
        /// <returns>The point to update on screen</returns>
        public override Point GetOptimizedPointWithoutOverlapping(Geometry geometry, Point referencePoint)
        {
            if (this.ShapeData.Points.Count == 0)
            {
                return DrawingUtilityFactory.GetDrawingUtility.EmptyPoint;
            }

            // With one or two points, the first point is the display point.
            Point tempDisplayPoint = this.ShapeData.Points.First();

            // In normal case display point (to optimize co-ordinates) are the mid point of first and last point of polygon
            if (this.ShapeData.Points.Count > 2)
            {
                // With three or more points, the display point is the midpoint of the first point
                // and the second-to-last point. For (0,0), (10,0), (10,10), (0,10), that is index
                // 2, (10,10), giving (5,5).
                Point firstPoint = this.ShapeData.Points.First();
                Point optimizationPoint = this.ShapeData.Points[this.ShapeData.Points.Count - 2];
                tempDisplayPoint = new Point((firstPoint.X + optimizationPoint.X) / 2, (firstPoint.Y + optimizationPoint.Y) / 2);
            }

            return this.CalculateOptimizedPointWithoutOverlapping(geometry, referencePoint, tempDisplayPoint);
        }

        /// <summary>
        /// Recreates the shape if the undo/redo operation is performed on the shape.
        /// </summary>
        internal override void ReCreateShape()
        {
            // Only an Area on a DrawingCanvas is rebuilt; other parents or item types leave the
            // shape as it is. This override does not call the base, so the Wall case handled in
            // PolyLine never runs for a Polygon.
            if (this.Parent is DrawingCanvas && this.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
            {
                // The temporary shape is built from the parent item and the current ShapeData only
                // so its styling can be read. Border colour, line width and fill colour are copied
                // onto this instance, and the temporary shape is disposed when the using block
                // ends.
                using (Polygon redrawnShape = (Polygon)DrawingShapeCreator.CreateShapeFromGraphicalObject(this.ParentGraphicalItem, this.ShapeData, DrawingType.DrawingOnCanvas))
                {
                    this.BorderColor = redrawnShape.BorderColor;
                    this.LineWidth = redrawnShape.LineWidth;
                    this.FillColor = redrawnShape.FillColor;

                    // If undo operation is on, this method will redraw the shape and add to canvas.
                    this.RefreshDrawing();
                }
            }
        }
		
		/// <summary>
        /// Determines whether the shape is valid
        /// </summary>
        protected override bool IsValidShape()
        {
            // Do not call base functionality. A polygon needs at least three points.
            return this.ShapeData.Points.Count > 2;
        }

        /// <summary>
        /// Determines whether any pixel within <see paramRef="geometry"/> is intersecting with current shape points and lines for current polygon
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <returns>
        /// true if the geometry intersecting curent shape's boundaries and points; otherwise, false.
        /// </returns>
        public override bool IsIntersectingWith(Geometry geometry)
        {
            bool isIntersecting = false;
            List<Point> polygonPoints = this.ShapeData.Points as List<Point>;
            // Before commit the polygon is still being drawn, so only its newest edge is tested:
            // the one from the last point to the point before it. With fewer than two points the
            // result stays false.
            if (!IsCommited)
            {
                if (polygonPoints.Count > 1)
                {
                    Geometry visitedGeometry = GetShapeGeometry();
                    isIntersecting = IsLineIntersectingGeometry(geometry, visitedGeometry, new LineSegment(polygonPoints.Last(), polygonPoints[polygonPoints.Count - 2]));
                }
            }
            else
            {
                // Once committed, the inherited whole-shape check decides.
                isIntersecting = base.IsIntersectingWith(geometry);
            }

            return isIntersecting;
        }

        #endregion
    }
}
