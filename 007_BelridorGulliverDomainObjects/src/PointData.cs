/*
 * Polyline or polygon shape data stored as an ordered list of points. Hit testing, the reference
 * corner, tolerant equality, translation and GeoJSON output all work directly from that list, so
 * its order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
	public class PointData : ShapeData
	{
		private IList<Point> points = new List<Point>();

        public IList<Point> Points
        {
            get { return points; }
            set { points = value; }
        }

        /// <summary>
        /// Starts from the topmost point (lowest Y, ties broken by lower X). It then moves to a
        /// point only when that point lies further left than it lies below the current pick.
        /// Example: for (5,0), (1,2) and (0,10), the pick starts at (5,0); it moves to (1,2)
        /// because 4 &gt; 2, then stays there because 1 &gt; 8 is false. Returns null for an empty
        /// list.
        /// </summary>
        private Point? GetTopLeftPoint()
        {
            Point? topLeftPoint = null;
            if (points.Count > 0)
            {
                var topPoints = points.OrderBy(point => point.Y)
                  .ThenBy(point => point.X);
                topLeftPoint = topPoints.First();

				topPoints.Where(point => point.X <= topPoints.First().X)
						 .ToList()
                         .ForEach(point => topLeftPoint = (topLeftPoint.Value.X - point.X > point.Y - topLeftPoint.Value.Y) ? point : topLeftPoint);
            }

            return topLeftPoint;
        }

        public override bool IsPointWithinShape(Point pointToVerify)
        {
            return IsPointWithin(points, pointToVerify);
        }

        public override Point? GetLeftTopPoint()
        {
            return GetTopLeftPoint();
        }

        /// <summary>
        /// Exact, ordered comparison of the two point lists with no rounding, unlike
        /// IsValueEqualTo. The argument must be a PointData.
        /// </summary>
        public bool ArePointsEqual(object obj)
        {
            PointData pointData = obj as PointData;
            if (!Points.SequenceEqual(pointData.Points))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The lists must have the same length and match pairwise, in order, after each coordinate
        /// is rounded to five decimals; 0.123451 and 0.123449 both round to 0.12345. Null or
        /// non-PointData input gives false.
        /// </summary>
        public override bool IsValueEqualTo(object obj)
        {
            bool areEqual = false;
            PointData pointData = obj as PointData;

            if (pointData != null && pointData.Points != null && Points != null && Points.Count == pointData.Points.Count)
            {
                areEqual = true;

                for (int i = 0; i < pointData.Points.Count; i++)
                {
                    if(Math.Round(Points[i].X, 5) != Math.Round(pointData.Points[i].X, 5) 
                        || Math.Round(Points[i].Y, 5) != Math.Round(pointData.Points[i].Y, 5))
                    {
                        areEqual = false;
                        break;
                    }
                }
            }

            return areEqual;
        }

		/// <summary>
		/// Point is a value type, so the shifted copy is written back by removing and reinserting
		/// it at the same index, which keeps the order.
		/// </summary>
		public override void Translate(double deltaX, double deltaY)
		{
			for (int index = 0; index < Points.Count; index++)
			{
				Point p = Points[index];
				p.X += deltaX;
				p.Y += deltaY;
				Points.RemoveAt(index);
				Points.Insert(index, p);
			}
		}
		/// <summary>
		/// Emits all points as a single ring in stored order, nested as [[[x, y], ...]].
		/// </summary>
		public override object GetJeoJsonCoordinates()
		{
			List<List<List<double>>> coordinates = new List<List<List<double>>>() { new List<List<double>>() };

			foreach (Point point in Points)
			{
				coordinates[0].Add(new List<double>() { point.X, point.Y });
			}
			return coordinates;
		}
	}
}
