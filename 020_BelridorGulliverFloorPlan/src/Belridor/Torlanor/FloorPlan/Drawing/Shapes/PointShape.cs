/*
 * A single-point shape whose centroid is its stored point. Tracker moves return no geometry.
 */
using Belridor.Gulliver.DomainObjects;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class PointShape : Shape<SinglePointData>
    {
        public PointShape(Point point) : base(new SinglePointData(point, ContentAlignment.MiddleCenter)) 
        {
        }

        /// <summary>
        /// The base update runs first; the point is then stored and Position is raised, so
        /// listeners read the new point.
        /// </summary>
        public override void UpdatePosition(Point point)
        {
            base.UpdatePosition(point);
            ShapeData.Point = point;
            OnPropertyChanged("Position");
        }

        protected override Point GetCentroidInternal()
        {
            return ShapeData.Point;
        }

        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            return null;
        }

        protected override RectangleData GetBoundsInternal()
        {
            return null; 
        }
    }
}
