/*
 * Carries one area for the export. Its XID, parent, name, place, cluster and plan view are
 * strings. It also has a hidden flag, an occupancy control type, and a legacy numeric object id.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs;

public class AreaOnPremDto
{
    public uint GUISystemScopeLegacyObjectId { get; set; }
    public bool Hidden { get; set; }
    public string OccupancyControlType { get; set; } = string.Empty;
    public string PlaceXID { get; set; } = string.Empty;
    public string SystemClusterXID { get; set; } = string.Empty;
    public string XID { get; set; } = string.Empty;
    public string Parent { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string PlanView { get; set; } = string.Empty;
}
