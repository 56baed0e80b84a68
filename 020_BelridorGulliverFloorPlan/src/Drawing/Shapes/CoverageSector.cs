/*
 * Draws a coverage area shaped as a pie slice, given by center, radius, start angle and sweep
 * angle in degrees. GetShapeGeometry builds and caches the slice path, and hands full or empty
 * sweeps to the base geometry. The cached path answers bounds and tracker queries.
 * ResetShapeDimensions changes only the radius, taken from the pattern data and, where the pattern
 * uses it, from the room height.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class CoverageSector : CoverageShape<CoverageSectorData>
    {
        /// <summary>
        /// Path from the last slice build; full or empty sweeps leave it unchanged, so bounds and
        /// trackers may still reflect an earlier slice or be empty.
        /// </summary>
        private PathGeometry sectorPathGeometry = null;
        private SectorPatternDrawingData coverageData = null;

        /// <summary>
        /// Constructor for coverage Sector when default coverage is not available
        /// </summary>
        /// <param name="sectorData"></param>
        public CoverageSector(CoverageSectorData sectorData) : this(sectorData, null)
        { }
        public CoverageSector(CoverageSectorData sectorData, SectorPatternDrawingData coverageDrawingData) : base(sectorData)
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

        public Double StartAngle
        {
            get
            {
                return ShapeData.StartAngle;
            }

            set
            {
                ShapeData.StartAngle = value;
            }
        }

        public Double SectorAngle
        {
            get
            {
                return ShapeData.SectorAngle;
            }

            set
            {
                ShapeData.SectorAngle = value;
            }
        }

        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (null == drawingContext)
                throw new ArgumentNullException("drawingContext");

            drawingContext.DrawGeometry(FillBrush, BorderPen, GetShapeGeometry());
        }

        protected override void MoveInternal(Double deltaX, Double deltaY, bool refreshDrawing)
        {
            this.BoundingFrame = this.BoundingFrame.GetUpdatedRectWithOffset(deltaX, deltaY);
            this.Center = new Point(this.Center.X + deltaX, this.Center.Y + deltaY);
            OnPropertyChanged("Position");

            if (refreshDrawing)
            {
                this.RefreshDrawing();
            }
        }

        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // A sweep of 0 or of at least 360 degrees is handed to the base, because an arc whose
            // end equals its start draws nothing.
            if (SectorAngle == 0 || SectorAngle >= 360)
            {
                return base.GetShapeGeometry();
            }

            List<PathSegment> pathSegments = new List<PathSegment>(1);

            // Angles are stored in degrees and converted to radians for Math.Cos and Math.Sin.
            double startAngle = this.StartAngle * (Math.PI / 180);
            double endAngle = (this.SectorAngle + this.StartAngle) * (Math.PI / 180);

            // The cosine and sine terms are subtracted, so angle 0 points left of the center and
            // 90 points up on screen. Center (100, 100), radius 50, start 0 and sweep 90 give
            // start (50, 100) and end (100, 50).
            Point startPoint = new Point(this.Center.X - this.Radius * Math.Cos(startAngle), this.Center.Y - this.Radius * Math.Sin(startAngle));
            Point endPoint = new Point(this.Center.X - this.Radius * Math.Cos(endAngle), this.Center.Y - this.Radius * Math.Sin(endAngle));

            pathSegments.Add(new System.Windows.Media.LineSegment(startPoint, true));
            // Above 180 degrees the large-arc flag makes the arc take the long way round; the
            // clockwise sweep carries the example from (50, 100) up to (100, 50).
            pathSegments.Add(new ArcSegment(endPoint, new Size(this.Radius, this.Radius), 0, (this.SectorAngle > 180), SweepDirection.Clockwise, true));

            // The figure starts at the center and closes back to it, which forms the two straight
            // radii of the slice.
            PathFigure pathFigure = new PathFigure(this.Center, pathSegments, true);
            pathFigure.IsFilled = true;

            sectorPathGeometry = new PathGeometry();
            sectorPathGeometry.Figures.Add(pathFigure);
            return sectorPathGeometry;
        }

        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            return sectorPathGeometry;
        }

        protected override RectangleData GetBoundsInternal()
        {
            if (sectorPathGeometry != null)
                return new RectangleData(sectorPathGeometry.Bounds.Top, sectorPathGeometry.Bounds.Left, sectorPathGeometry.Bounds.Right, sectorPathGeometry.Bounds.Bottom);
            
            return new RectangleData();
        }

        public override void ResetShapeDimensions(double scaleFactor, double areaHeight)
        {
            if (coverageData != null)
                this.Radius = CoverageShapeDimensionHelper.GetCoverageSectorRadius(coverageData, scaleFactor, areaHeight);
        }
    }
}
