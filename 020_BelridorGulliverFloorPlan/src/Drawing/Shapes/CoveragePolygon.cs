/*
 * Draws a polygonal coverage, stored as a start point plus (angle, distance) pairs that each place
 * one vertex relative to that point. GetShapeGeometry turns the pairs into a closed, filled path
 * and caches it. That cached path also answers the bounds and tracker queries. When the floor plan
 * scale changes, ResetShapeDimensions replaces the pairs with the pattern's pairs scaled by the
 * new factor. This coverage never depends on room height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class CoveragePolygon : CoverageShape<CoveragePolygonData>
    {
        /// <summary>
        /// Copy of the data's pairs taken at construction; later edits to
        /// ShapeData.PointDirectionCollection do not change it.
        /// </summary>
        private List<KeyValuePair<double, double>> pointDirectionCollection = new List<KeyValuePair<double, double>>();
        /// <summary>
        /// Path built by the last GetShapeGeometry call; null until then.
        /// </summary>
        private PathGeometry polygonPathGeometry = null;
        private PolygonPatternDrawingData coverageData = null;

        public CoveragePolygon(CoveragePolygonData polygonData, PolygonPatternDrawingData coverageDrawingData) : base(polygonData)
        {
            this.pointDirectionCollection.AddRange(polygonData.PointDirectionCollection.ToArray());
            this.coverageData = coverageDrawingData;
        }

        public override bool CoverageDependsOnHeight
        {
            get
            {
                return false;
            }
        }

        public Point StartPoint
        {
            get
            {
                return ShapeData.StartPoint;
            }

            set
            {
                ShapeData.StartPoint = value;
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
            this.StartPoint = new Point(this.StartPoint.X + deltaX, this.StartPoint.Y + deltaY);
            OnPropertyChanged("Position");

            if (refreshDrawing)
            {
                this.RefreshDrawing();
            }
        }

        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            List<PathSegment> pathSegments = new List<PathSegment>();
            Point endPoint;

            foreach (KeyValuePair<double, double> kvp in ShapeData.PointDirectionCollection)
            {
                // Each pair is (angle in radians, distance), measured from StartPoint and not from
                // the previous vertex; for StartPoint (10, 10) the pair (0, 5) gives the vertex
                // (5, 10).
                endPoint = new Point(this.StartPoint.X - kvp.Value * Math.Cos(kvp.Key), this.StartPoint.Y - kvp.Value * Math.Sin(kvp.Key));
                pathSegments.Add(new System.Windows.Media.LineSegment(endPoint, true));
            }

            // The figure starts at StartPoint and is closed, so StartPoint is itself a vertex,
            // joined back to the last pair's point.
            PathFigure pathFigure = new PathFigure(this.StartPoint, pathSegments, true);
            pathFigure.IsFilled = true;

            polygonPathGeometry = new PathGeometry();
            polygonPathGeometry.Figures.Add(pathFigure);
            return polygonPathGeometry;
        }

        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            return polygonPathGeometry;
        }

        protected override RectangleData GetBoundsInternal()
        {
            // Before the first GetShapeGeometry call this falls through to an empty RectangleData.
            if (polygonPathGeometry != null)
                return new RectangleData(polygonPathGeometry.Bounds.Top, polygonPathGeometry.Bounds.Left, polygonPathGeometry.Bounds.Right, polygonPathGeometry.Bounds.Bottom);

            return new RectangleData();
        }

        public override void ResetShapeDimensions(double scaleFactor, double areaHeight)
        {
            if (coverageData != null)
            {
                // The helper rebuilds the pairs from the pattern's points stream and multiplies
                // only the distances, so (0.5, 2) at scale 10 becomes (0.5, 20); areaHeight is not
                // used.
                List<KeyValuePair<double, double>> pointsCollection = CoverageShapeDimensionHelper.GetCoveragePolygonPoints(coverageData, scaleFactor, areaHeight);
                // The pairs are replaced in place; the path is rebuilt on the next
                // GetShapeGeometry call.
                ShapeData.PointDirectionCollection.Clear();
                pointsCollection.ForEach(kvp => ShapeData.PointDirectionCollection.Add(new KeyValuePair<double, double>(kvp.Key, kvp.Value)));
            }
        }
    }
}
