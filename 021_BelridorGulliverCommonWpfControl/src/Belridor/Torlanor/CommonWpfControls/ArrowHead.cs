/*
 * Draws a filled arrow head as a WPF shape, with the tip at (X2, Y2) and the head opening back
 * toward (X1, Y1). The six values are plain fields set by the constructor. The geometry is rebuilt
 * from them, and frozen, every time DefiningGeometry is read.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// The ArrowHead shape class is used to create arrow head line in pie plotter.
    /// </summary>
    public sealed class ArrowHead : Shape
    {
        // Private attributes
        private double x1;
        private double y1;
        private double x2;
        private double y2;
        private double headWidth;
        private double headHeight;

        #region Constructors

        // Constructors
        public ArrowHead(double x1, double y1, double x2, double y2, double headWidth, double headHeight) :
            base()
        {
            this.X1 = x1;
            this.Y1 = y1;
            this.X2 = x2;
            this.Y2 = y2;
            this.HeadWidth = headWidth;
            this.HeadHeight = headHeight;
        }
        #endregion

        /// <summary>
        /// x coordinated of the start of the line
        /// </summary>
        public double X1
        {
            get { return this.x1; }
            set { this.x1 = value; }
        }

        /// <summary>
        /// y coordinated of the start of the line
        /// </summary>
        public double Y1
        {
            get { return this.y1; }
            set { this.y1 = value; }
        }

        /// <summary>
        /// x coordinated of the end of the line
        /// </summary>
        public double X2
        {
            get { return this.x2; }
            set { this.x2 = value; }
        }

        /// <summary>
        /// y coordinated of the end of the line
        /// </summary>
        public double Y2
        {
            get { return this.y2; }
            set { this.y2 = value; }
        }

        /// <summary>
        /// Head width of the arrow
        /// </summary>
        public double HeadWidth
        {
            get { return this.headWidth; }
            set { this.headWidth = value; }
        }

        /// <summary>
        /// Head height of the arrow
        /// </summary>
        public double HeadHeight
        {
            get { return this.headHeight; }
            set { this.headHeight = value; }
        }


        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();

                geometry.FillRule = FillRule.EvenOdd;

                // Disposing the context closes the stream, which must happen before the geometry
                // is frozen and returned.
                using (StreamGeometryContext context = geometry.Open())
                {
                    InternalDrawArrowGeometry(context);
                }

                // Freeze the geometry for performance benefits.
                geometry.Freeze();

                return geometry;
            }
        }

        private void InternalDrawArrowGeometry(StreamGeometryContext context)
        {
            // theta points from the tip back toward the start. pt3 and pt4 are (HeadWidth,
            // ±HeadHeight) rotated by theta and added to the tip, so each lies HeadWidth back
            // along the line and HeadHeight to one side. With the start due left of the tip, theta
            // is 180 degrees, and the points are (X2 - W, Y2 - H) and (X2 - W, Y2 + H).
            var theta = Math.Atan2(Y1 - Y2, X1 - X2);

            var sint = Math.Sin(theta);
            var cost = Math.Cos(theta);

            var pt2 = new Point(X2, Y2);
            var pt3 = new Point(X2 + (HeadWidth * cost - HeadHeight * sint),      Y2 + (HeadWidth * sint + HeadHeight * cost));
            var pt4 = new Point(X2 + (HeadWidth * cost + HeadHeight * sint),    Y2 - (HeadHeight * cost - HeadWidth * sint));

            // The open figure runs tip, pt3, tip, pt4, pt3; because it is filled, it still fills
            // the triangle formed by the tip, pt4 and pt3, while the strokes trace its sides.
            context.BeginFigure(pt2, true /* is filled */, false /* is closed */);
            context.LineTo(pt3, true /* is stroked */, true /* is smooth join */);
            context.LineTo(pt2, true, true);
            context.LineTo(pt4, true, true);
            context.LineTo(pt3, true, true);
        }
    }
}
