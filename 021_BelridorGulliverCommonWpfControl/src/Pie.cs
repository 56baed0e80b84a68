/*
 * Draws one pie-chart wedge as a WPF shape. The figure runs from the centre out to the
 * circumference, follows a clockwise arc, and closes back at the centre. The wedge is set by a
 * centre point, a radius, a start angle and a sweep angle, with angles in degrees measured
 * clockwise from twelve o'clock by Utility.ComputeCartesianCoordinate. Each read of
 * DefiningGeometry builds a new frozen geometry from the current values.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    internal class Pie : Shape
    {
        private double radius;
        private double wedgeAngle;
        private double rotationAngle;
        private double centreX;
        private double centreY;
        /// <summary>
        /// Stores the slice index in Tag and attaches the tooltip; no geometry is built until WPF
        /// reads DefiningGeometry.
        /// </summary>
        public Pie(double radius, double wedgeAngle, double rotationAngle, double centreX, double centreY, int index, ToolTip toolTip)
        {
            this.Radius = radius;
            this.WedgeAngle = wedgeAngle;
            this.RotationAngle = rotationAngle;
            this.CentreX = centreX;
            this.CentreY = centreY;
            this.Tag = index;
            this.ToolTip = toolTip;
        }

        /// <summary>
        /// These five properties only wrap private fields, so setting one does not by itself make
        /// WPF measure or redraw the shape again.
        /// </summary>
        public double Radius
        {
            get 
            {
                return radius;
            }
            set
            {
                radius = value;
            }
        }

        public double WedgeAngle
        {
            get
            {
                return wedgeAngle;
            }
            set
            {
                wedgeAngle = value;
            }
        }

        public double RotationAngle
        {
            get
            {
                return rotationAngle;
            }
            set
            {
                rotationAngle = value;
            }
        }

        public double CentreX
        {
            get
            {
                return centreX;
            }
            set
            {
                centreX = value;
            }
        }

        public double CentreY
        {
            get
            {
                return centreY;
            }
            set
            {
                centreY = value;
            }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();
                geometry.FillRule = FillRule.EvenOdd;
                using (StreamGeometryContext context = geometry.Open())
                {
                    this.DrawGeometry(context);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private void DrawGeometry(StreamGeometryContext context)
        {
            Point centerPoint = new Point(this.CentreX, this.CentreY);
            // ComputeCartesianCoordinate returns points around the origin, so each point is
            // shifted by the centre afterwards.
            Point startPoint = Utility.ComputeCartesianCoordinate(this.RotationAngle, this.Radius);
            startPoint.Offset(this.CentreX, this.CentreY);
            // The arc is split at the wedge's midpoint so each half sweeps at most 180 degrees,
            // which lets both ArcTo calls pass isLargeArc as false. For example, a 270-degree
            // wedge becomes two 135-degree arcs, while a single arc would need the large-arc flag.
            Point midPoint = Utility.ComputeCartesianCoordinate(this.RotationAngle + this.WedgeAngle / 2, this.Radius);
            midPoint.Offset(this.CentreX, this.CentreY);
            Point endPoint = Utility.ComputeCartesianCoordinate(this.RotationAngle + this.WedgeAngle, this.Radius);
            endPoint.Offset(this.CentreX, this.CentreY);
            Size wedgeSize = new Size(this.Radius, this.Radius);
            context.BeginFigure(centerPoint, true, true);
            context.LineTo(startPoint, true, true);
            context.ArcTo(midPoint, wedgeSize, 0.0, false, SweepDirection.Clockwise, true, false);
            context.ArcTo(endPoint, wedgeSize, 0.0, false, SweepDirection.Clockwise, true, false);
            context.LineTo(centerPoint, true, true);
        }
    }
}
