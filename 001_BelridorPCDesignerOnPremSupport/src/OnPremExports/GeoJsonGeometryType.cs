/*
 * Lists the shape kinds, serialized by Newtonsoft as their names, not numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum GeoJsonGeometryType
    {
        Polygon,
        Rectangle,
        Ellipse
    }
}
