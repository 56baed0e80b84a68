/*
 * Builds the control intent report as a list of floor items, one per area that holds devices or
 * non-shade zones. Real floors come first. Then come direct sub-areas of the first domain's root
 * that are not floors but are parent floor to such leaf areas. Last comes the root itself, when
 * one of its direct leaf children holds devices.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Reports;

public class ControlIntentReport
{
    private List<IControlIntentItem> items;

    public IList GenerateReport()
    {
        // Recreated on each call so repeated runs do not accumulate items.
        items = new List<IControlIntentItem>();

        List<Area> floors = Project.Fetch().GetAllFloors();

        foreach (Area floor in floors)
        {
            if (floor.GetAllTemplatesAndNonTemplatedAreas().Any(area => area.HasDevicesOrNonShadeZones))
            {
                items.Add(new FloorControlIntentItem(floor));
            }
        }

        Area rootArea = Project.Fetch().GetDomains().First().RootArea;
        var rootSubAreas = rootArea.GetAreas();
        rootSubAreas.Except(floors).Where(area => area.GetAllTemplatesAndNonTemplatedAreas().Any(
            leafArea => leafArea.GetParentFloor() == area && leafArea.HasDevicesOrNonShadeZones)).ForEach(floor =>
            {
                items.Add(new FloorControlIntentItem(floor));
            });

        if (rootSubAreas.Any(area => area.IsLeaf && !area.IsInstanceArea && area.HasDevicesOrNonShadeZones))
        {
            items.Add(new FloorControlIntentItem(rootArea));
        }

        return items;
    }
}
