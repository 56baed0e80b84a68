/*
 * Written from its callers (CoveragePolygon, CoverageShape, CoverageDrawingShapeProvider): the shape data of a polygon
 * coverage. PointsStream, the pattern's points as one string, is read as pairs "angle,distance" (angle in radians,
 * distance from StartPoint) separated by ';' or white space; CoveragePolygon draws each pair from StartPoint.
 */
using System.Globalization;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
    public class CoveragePolygonData : ShapeData
    {
        public CoveragePolygonData() { }

        public CoveragePolygonData(Point startPoint, string pointsStream)
        {
            StartPoint = startPoint;
            foreach (string pair in (pointsStream ?? string.Empty).Split(new[] { ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] values = pair.Split(',');
                PointDirectionCollection.Add(new KeyValuePair<double, double>(
                    double.Parse(values[0], CultureInfo.InvariantCulture), double.Parse(values[1], CultureInfo.InvariantCulture)));
            }
        }

        public Point StartPoint { get; set; }

        public List<KeyValuePair<double, double>> PointDirectionCollection { get; } = new List<KeyValuePair<double, double>>();

        public override Point? GetLeftTopPoint()
        {
            double left = StartPoint.X, top = StartPoint.Y;
            foreach (KeyValuePair<double, double> pair in PointDirectionCollection)
            {
                left = Math.Min(left, StartPoint.X - pair.Value * Math.Cos(pair.Key));
                top = Math.Min(top, StartPoint.Y - pair.Value * Math.Sin(pair.Key));
            }
            return new Point(left, top);
        }
    }
}
