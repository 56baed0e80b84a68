/*
 * Resolves the parent Area for a synced object, by numeric id or by XId. When the area cannot be
 * found, it substitutes the loader's foster parent area and records a warning instead of failing.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingWarnings;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon;

internal static class ObjectSyncHelper
{
    public static Area GetParentArea(uint areaId, IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        var area = (Area)domainObjectLoader.Fetch(areaId, ObjectType.Area);
        if (area == null)
        {
            // The warning records the id that was requested and the full path of the substitute
            // area, so the user can see where the object was placed.
            area = domainObjectLoader.GetOrNewFosterParentArea();
            diagnosticCollector.AddWarning(
                new DomainObjectCreatedIfNotFoundWarning<uint>(areaId, ObjectType.Area, area.FullPath));
        }

        return area;
    }

    public static Area GetParentArea(string areaXId, IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        // A null XId is looked up as an empty string and reported in the warning as an empty
        // string.
        var area = (Area)domainObjectLoader.FetchXid(areaXId ?? "", ObjectType.Area);
        if (area == null)
        {
            area = domainObjectLoader.GetOrNewFosterParentArea();
            diagnosticCollector.AddWarning(new DomainObjectCreatedIfNotFoundWarning<string>(areaXId ?? "",
                ObjectType.Area, area.FullPath));
        }

        return area;
    }
}
