/*
 * Draws a rectangular coverage from a start point, width, length, clipping angle and alignment
 * held in CoverageRectangleData. With no clipping angle the shape is a plain rectangle anchored at
 * the data's left-top point. With a clipping angle it becomes a five-sided figure with a pointed
 * end at the start point, and only center alignment supports that. The last built geometry is
 * cached for bounds and tracker queries. ResetShapeDimensions rescales width and length from the
 * pattern data, using height expressions where the pattern asks for them.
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
    public class CoverageRectangle : CoverageShape<CoverageRectangleData>
    {
        // The path geometry of Rectangle
        private Geometry rectPathGeometry = null;
        /// <summary>
        /// Null when no default coverage is available; width and length then keep their given
        /// values.
        /// </summary>
        private RectanglePatternDrawingData coverageData = null;

        /// <summary>
        /// Constructor for coverage rectangle when default coverage is not available
        /// </summary>
        /// <param name="rectangleData"></param>
        public CoverageRectangle(CoverageRectangleData rectangleData) : this(rectangleData, null)
        { }
        
        public CoverageRectangle(CoverageRectangleData rectangleData, RectanglePatternDrawingData coverageDrawingData): base(rectangleData)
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

        public Double Width
        {
            get
            {
                return ShapeData.Width;
            }

            set
            {
                ShapeData.Width = value;
            }
        }

        public Double Length
        {
            get
            {
                return ShapeData.Length;
            }

            set
            {
                ShapeData.Length = value;
            }
        }

        public Double ClippingAngle
        {
            get
            {
                return ShapeData.ClippingAngle;
            }

            set
            {
                ShapeData.ClippingAngle = value;
            }
        }

        public OriginPosition CoverageAlignment
        {
            get
            {
                return ShapeData.CoverageAlignment;
            }

            set
            {
                ShapeData.CoverageAlignment = value;
            }
        }

        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (null == drawingContext)
                throw new ArgumentNullException("drawingContext");

            drawingContext.DrawGeometry(FillBrush, BorderPen, this.GetShapeGeometry());
            base.Draw(drawingContext, fillBrush);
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

        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            // Returns the path cached by the last build, whatever the tracker index or point; null
            // before any build.
            return rectPathGeometry;
        }

        protected override RectangleData GetBoundsInternal()
        {
            if (rectPathGeometry != null)
                return new RectangleData(rectPathGeometry.Bounds.Top, rectPathGeometry.Bounds.Left, rectPathGeometry.Bounds.Right, rectPathGeometry.Bounds.Bottom);
            
            return new RectangleData();
        }

        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // An angle of exactly zero selects the plain rectangle; any other value, negative ones
            // included, selects the clipped figure.
            if (this.ClippingAngle == 0)
            {
                // Length runs along X and Width along Y, starting from the data's left-top point.
                rectPathGeometry = new RectangleGeometry(new Rect(ShapeData.GetLeftTopPoint().Value, new Size(Length, Width)));
            }
            else
            {
                // The clipped figure is centred vertically on StartPoint, so any other alignment
                // throws instead of building geometry.
                if (this.CoverageAlignment != OriginPosition.Center)
                    throw new BelridorException(Infrastructure.I18N.I18NStringKey.CLIPPING_ANGLE_NOT_SUPPORTED_FOR_ARBITRARY_COVERAGE_ALIGNMENT);

                PathFigure pathFigure = new PathFigure();
                pathFigure.IsClosed = true;
                pathFigure.StartPoint = this.StartPoint;

                // Horizontal offset of the slanted edges, with ClippingAngle given in degrees: for
                // Width 10 at 45 degrees, tan(45°) * 5 gives 5.
                double correction = Math.Tan((this.ClippingAngle * Math.PI / 180)) * (Width / 2);

                // From StartPoint (0, 0), with Width 10, Length 10 and correction 5, the vertices
                // are (5, -5), (10, -5), (10, 5) and (5, 5). The pointed left end is StartPoint,
                // and the horizontal extent equals Length.
                Point vertex = new Point(this.StartPoint.X + correction, this.StartPoint.Y - Width / 2);
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(vertex, true));

                vertex = new Point(vertex.X - correction + this.Length, vertex.Y);
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(vertex, true));

                vertex = new Point(vertex.X, vertex.Y + this.Width);
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(vertex, true));

                vertex = new Point(vertex.X - this.Length + correction, vertex.Y);
                pathFigure.Segments.Add(new System.Windows.Media.LineSegment(vertex, true));

                rectPathGeometry = new PathGeometry();
                ((PathGeometry)rectPathGeometry).Figures.Add(pathFigure);
            }

            return rectPathGeometry;
        }

        public override void ResetShapeDimensions(double scaleFactor, double areaHeight)
        {
            if (coverageData != null)
            {
                // The helper's Rect carries the width in Width and the length in Height, so Height
                // maps to Length here.
                Rect coverageRect = CoverageShapeDimensionHelper.GetCoverageRectanglHeightWidth(coverageData, scaleFactor, areaHeight);
                this.Width = coverageRect.Width;
                this.Length = coverageRect.Height;
            }
        }
    }
}
