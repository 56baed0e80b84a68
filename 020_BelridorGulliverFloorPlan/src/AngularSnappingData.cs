/*
 * Carries the point list of the outline being drawn, together with its previous and current point,
 * for the snapping engine.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using System.Linq;

namespace Belridor.Gulliver.FloorPlan
{
    public class AngularSnappingData
    {
        public PointData PointData { get; private set; }
        public Point PreviousPoint { get; private set; }
        public Point CurrentPoint { get; private set; }

        public AngularSnappingData(PointData pointData, Point currentPoint, Point previousPoint)
        {
            PointData = pointData;
            CurrentPoint = currentPoint;
            PreviousPoint = previousPoint;
        }

        /// <summary>
        /// Takes the second-to-last entry as the previous point and the last entry as the current
        /// point; missing entries become the default Point (0,0).
        /// </summary>
        public AngularSnappingData(PointData pointData)
        {
            PointData = pointData;
            PreviousPoint = pointData.Points.ElementAtOrDefault(pointData.Points.Count - 2);
            CurrentPoint = pointData.Points.LastOrDefault();
        }
    }
}
