/*
 * Holds the geometry of a rectangular sensor coverage shape and turns its stored anchor point into
 * the top-left corner used for placement. The anchor is read according to CoverageAlignment.
 * Length runs along X and width runs along Y.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class CoverageRectangleData : ShapeData
    {
        private Point startPoint = new(0, 0);
        private double width;
        private double length;
        private double clippingAngle = 0.0;
        private OriginPosition coverageAlignment = OriginPosition.Center;

        public CoverageRectangleData() { }

        public CoverageRectangleData(Point startPoint, double width, double length, double clippingAngle, OriginPosition coverageAlignment)
        {
            this.width = width;
            this.length = length;
            this.clippingAngle = clippingAngle;
            this.coverageAlignment = coverageAlignment;
            this.startPoint = startPoint;
        }

        public Point StartPoint { get => startPoint; set => startPoint = value; }
        public double Length { get => length; set => length = value; }
        public double Width { get => width; set => width = value; }
        public OriginPosition CoverageAlignment { get => coverageAlignment; set => coverageAlignment = value; }
        public double ClippingAngle { get => clippingAngle; set => clippingAngle = value; }

        public override Point? GetLeftTopPoint()
        {
            return GetStartPoint();
        }

        /// <summary>
        /// Shifts the anchor by the rectangle's size to reach the top-left corner. Alignments not
        /// listed here, including Left-style origins, return the anchor unchanged.
        /// </summary>
        private Point GetStartPoint()
        {
            Point tempStartPoint = startPoint;

            switch (this.CoverageAlignment)
            {
                case OriginPosition.Center:
                    // Example: an anchor of (10,10) with length 4 and width 2 gives (8,9).
                    tempStartPoint = new(x: tempStartPoint.X - length / 2.0, tempStartPoint.Y - width / 2.0);
                    break;
                case OriginPosition.Right:
                    tempStartPoint = new(x: tempStartPoint.X - length, tempStartPoint.Y);
                    break;
                case OriginPosition.Bottom:
                    tempStartPoint = new(x: tempStartPoint.X, tempStartPoint.Y - width);
                    break;
                case OriginPosition.BottomRight:
                    tempStartPoint = new(x: tempStartPoint.X - length, tempStartPoint.Y - width);
                    break;
                case OriginPosition.LeftCenter:
                    // CenterLeft only moves the point when there is no clipping angle, and then
                    // only along Y by half the width. With any non-zero clipping angle the anchor
                    // is returned as is.
                    if (ClippingAngle == 0.0)
                    {
                        tempStartPoint = new Point(tempStartPoint.X, tempStartPoint.Y - width / 2.0);
                    }
                    break;
            }

            return tempStartPoint;
        }
    }
}
