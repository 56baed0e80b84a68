/*
 * String tables that the floor plan's handlers name and the first commit lacks, written from their callers; each key
 * equals its name (the project's I18N tables).
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>The point handler's tooltip and error texts.</summary>
    public static class FloorPlanStringKey
    {
        public static readonly I18NStringKey ST_ADD_AREA_TOOLTIP_TEXT = "ST_ADD_AREA_TOOLTIP_TEXT";
        public static readonly I18NStringKey ST_REMOVE_AREA_TOOLTIP_TEXT = "ST_REMOVE_AREA_TOOLTIP_TEXT";
        public static readonly I18NStringKey ST_POLYGON_OVERLAPPING_ERROR_MESSAGE = "ST_POLYGON_OVERLAPPING_ERROR_MESSAGE";
    }
}

namespace Belridor.Gulliver.CoreInfrastructure
{
    /// <summary>The device texts of the circuit reorder tool's rules dialog.</summary>
    public static class DevicesSR
    {
        public static readonly I18NStringKey OrderReorderingRules = "OrderReorderingRules";
        public static readonly I18NStringKey Close = "Close";
        public static readonly I18NStringKey Reorder = "Reorder";
        public static readonly I18NStringKey NextTrip = "NextTrip";
    }
}

namespace Belridor.Gulliver.FloorPlan.I18N
{
    /// <summary>The floor-plan PDF export's layer names.</summary>
    public static class I18NFloorPlan_V2NGPackage
    {
        public static readonly I18NStringKey RealNFloorPlan = "RealNFloorPlan";
    }
}
