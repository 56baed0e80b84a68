/*
 * Maps a shape to its GeoJSON geometry kind for export: PointData to Polygon, RectangleData to
 * Rectangle, and anything else, including null, to Ellipse. The checks run in that order.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.OnPremSupport.OnPremExports;

namespace Belridor.PCDesigner.OnPremSupport
{
    public static class OnPremExportHelper
    {
        public static GeoJsonGeometryType GetGeoJsonGeometryType(ShapeData shapeData)
        {
            GeoJsonGeometryType geoJsonGeometryType;
            if (shapeData is PointData)
                geoJsonGeometryType = GeoJsonGeometryType.Polygon;
            else if (shapeData is RectangleData)
                geoJsonGeometryType = GeoJsonGeometryType.Rectangle;
            else
                geoJsonGeometryType = GeoJsonGeometryType.Ellipse;
            return geoJsonGeometryType;
        }
    }
}
