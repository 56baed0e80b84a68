/*
 * Describes a floor-plan view and the areas drawn on it for export; the plan-view fields other
 * than XID carry explicit JSON names, so their serialized keys stay snake_case whatever the
 * property names are.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    using Newtonsoft.Json;

    public class PlanViewAreaOnPremDto
    {
        public string XID { get; set; } = string.Empty;
        [JsonProperty("type")]
        public PlanType Type { get; set; }
        [JsonProperty("image_hash")]
        public string ImageHash { get; set; } = string.Empty;
        [JsonProperty("image_artifact_XID")]
        public string ImageArtifactXID { get; set; } = string.Empty;
        [JsonProperty("drawn_areas")]
        public List<PlanViewDrawnAreaOnPremDto> DrawnAreas { get; set; } = new List<PlanViewDrawnAreaOnPremDto>();
    }

    public class PlanViewDrawnAreaOnPremDto
    {
        public string XID { get; set; } = string.Empty;
        /// <summary>
        /// PlanViewXID and AreaXID tie each drawn shape back to its plan view and its area by XID.
        /// </summary>
        public string PlanViewXID { get; set; } = string.Empty;
        public string AreaXID { get; set; } = string.Empty;
        public GeoJsonGeometryType GeoJsonGeometryType { get; set; }
        public object? Coordinates { get; set; }
    }
}
