/*
 * Draws a circular coverage area kept in a CircleData, whose center and radius the properties read
 * and write directly. When CoverageShape sizes the shape, ResetShapeDimensions takes the radius
 * from the pattern data through CoverageShapeDimensionHelper. Without pattern data the radius
 * stays as given. Moving shifts the center and the bounding frame together. The geometry, bounds
 * and drawing all come from the current center and radius.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class CoverageCircle : CoverageShape<CircleData>
    {
        /// <summary>
        /// Null when no default coverage is available; then the radius is never recalculated and
        /// the shape does not depend on height.
        /// </summary>
        private CircularPatternDrawingData coverageData = null;

        /// <summary>
        /// Constructor for coverage circle when default coverage is not available
        /// </summary>
        /// <param name="circleData"></param>
        public CoverageCircle(CircleData circleData) : this(circleData, null)
        { }

        public CoverageCircle(CircleData circleData, CircularPatternDrawingData coverageDrawingData) : base(circleData)
        {
            this.coverageData = coverageDrawingData;
        }

        public override bool CoverageDependsOnHeight
        {
            get
            {
                return coverageData != null && coverageData.DependsOnFloorHeight;
            }
        }

        public Point Center
        {
            get
            {
                return ShapeData.Center;
            }

            set
            {
                ShapeData.Center = value;
            }
        }

        public Double Radius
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

        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (null == drawingContext)
                throw new ArgumentNullException("drawingContext");

            // Draws with the shape's own FillBrush and BorderPen, then lets the base class add its
            // drawing with the passed brush.
            drawingContext.DrawEllipse(FillBrush, BorderPen, this.Center, this.Radius, this.Radius);
            base.Draw(drawingContext, fillBrush);
        }

        protected override void MoveInternal(Double deltaX, Double deltaY, bool refreshDrawing)
        {
            // Frame and center are shifted by the same delta so that the cached frame keeps
            // matching the circle.
            this.BoundingFrame = this.BoundingFrame.GetUpdatedRectWithOffset(deltaX, deltaY);
            this.Center = new Point(this.Center.X + deltaX, this.Center.Y + deltaY);
            OnPropertyChanged("Position");

            // When false, the new position is stored but not shown until the next refresh.
            if (refreshDrawing)
            {
                this.RefreshDrawing();
            }
        }

        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            return GetShapeGeometry();
        }

        protected override RectangleData GetBoundsInternal()
        {
            // The square that encloses the circle: center (10, 10) and radius 5 give left 5, top
            // 5, right 15 and bottom 15.
            return new RectangleData { Top = this.Center.Y - this.Radius, Bottom = this.Center.Y + this.Radius, Left = this.Center.X - this.Radius, Right = this.Center.X + this.Radius };
        }

        /// <summary>
        /// Gets the geometry of the shape based on the geometryType passed in.
        /// </summary>
        /// <param name="geometryType">Type of the geometry.</param>
        /// <returns>The shape geometry</returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            return new EllipseGeometry(this.Center, this.Radius, this.Radius);
        }

        public override void ResetShapeDimensions(double scaleFactor, double areaHeight)
        {
            if (coverageData != null)
                this.Radius = CoverageShapeDimensionHelper.GetCoverageCircleRadius(coverageData, scaleFactor, areaHeight);
        }
    }
}
