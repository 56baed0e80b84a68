/*
 * Describes one floor-plan area as a GeoJSON Feature: a type tag, a geometry and a properties
 * object with the area's ids. PlanViewAreaDTOBuilder fills these in, so callers only supply the
 * coordinates and two ids. Every JSON key is fixed by JsonProperty, so renaming a C# property does
 * not change the wire format.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Top-level feature object as defined by the RFC 7946.
    /// https://www.rfc-editor.org/rfc/rfc7946#section-3.2
    /// </summary>
    public class PlanViewAreaDTO
    {
        /// <summary>
        /// StringEnumConverter writes the enum member's name rather than its number.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public GeoJsonType Type { get; set; }
        [JsonProperty("geometry")]
        public Geometry Geometry { get; set; }
        [JsonProperty("properties")]
        public Properties Properties { get; set; }

    }

    /// <summary>
    /// A generic object as defined by RFC 7946 which works
    /// for all coordinate types/Geometry types.
    /// https://www.rfc-editor.org/rfc/rfc7946#section-3.1
    /// </summary>
    public class Geometry
    {
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public GeometryType Type { get; set; }

        /// <summary>
        /// Coordinate of specific geometry type.
        /// For Polygon
        /// https://www.rfc-editor.org/rfc/rfc7946#section-3.1.6
        /// </summary>
        [JsonProperty("coordinates")]
        public object Coordinates { get; set; }
    }

    public class Properties
    {
        /// <summary>
        /// The builder fills area_id and xid, but never id, so a built object sends id as null.
        /// </summary>
        [JsonProperty("area_id")]
        public string AreaId { get; set; }

        [JsonProperty("xid")]
        public string GraphicalAreaXId { get; set; }

        [JsonProperty("id")]
        public string GraphicalAreaId { get; set; }
    }

    public static class PlanViewAreaDTOBuilder
    {
        /// <summary>
        /// Builds an area with a fixed Feature type and Polygon geometry; the coordinates object is
        /// stored without checks or copying, so its shape must already match a polygon.
        /// </summary>
        public static PlanViewAreaDTO BuildPlanViewAreaDTO(object coordinates, string graphicalAreaXId, string areaId)
        {
            return new PlanViewAreaDTO
            {
                Type = GeoJsonType.Feature,
                Geometry = new Geometry { Type = GeometryType.Polygon, Coordinates = coordinates },
                Properties = new Properties { AreaId = areaId, GraphicalAreaXId = graphicalAreaXId }
            };
        }
    }
}
