/*
 * Holds the center, radius, start angle and sweep angle of a circular-sector coverage shape, and
 * reports the top-left corner of the sector's full bounding circle.
 */
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class CoverageSectorData : ShapeData
    {
        private Point centerPoint = new(0, 0);
        /// <summary>
        /// Defaults to 10 when the parameterless constructor is used.
        /// </summary>
        double radius = 10;
        double startAngle;
        double sectorAngle;

        public CoverageSectorData() { }

        public CoverageSectorData(Point centerPoint, double radius, double startAngle, double sectorAngle)
        {
            this.radius = radius;
            this.centerPoint = centerPoint;
            this.startAngle = startAngle;
            this.sectorAngle = sectorAngle;
        }
        public Point Center { get => centerPoint; set => centerPoint = value; }
        public double Radius { get => radius; set => radius = value; }
        public double StartAngle { get => startAngle; set => startAngle = value; }
        public double SectorAngle { get => sectorAngle; set => sectorAngle = value; }

        public override Point? GetLeftTopPoint()
        {
            // Uses the whole circle's bounding box and ignores the start and sector angles.
            // Example: center (5,5) with radius 10 gives (-5,-5).
            return new Point(centerPoint.X - radius, centerPoint.Y - radius);
        }
    }
}
