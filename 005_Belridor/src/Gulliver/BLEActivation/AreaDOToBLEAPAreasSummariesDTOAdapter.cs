/*
 * Builds the "/area" summary message from the areas among the given objects that BleapExportFilter
 * keeps, and links each one to a parent. If no area passes the filter, it returns no body, so the
 * base class sends no message. Replies for areas are accepted and ignored.
 */
namespace Belridor.Gulliver.BLEActivation
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    public class AreaDOToBleapAreasSummariesDTOAdapter : DOToDTOAdapterBase
    {
        public AreaDOToBleapAreasSummariesDTOAdapter() : base(MessageBodyType.MultipleAreaSummaryDefinition, "/area")
        {
        }

        protected override IBleapObjectDTO GetBody(IEnumerable<IDomainObject> domainObjects)
        {
            BleapAreaSummaryCollection areasBleapCollection = new BleapAreaSummaryCollection
                {
                    AreaSummaries = BleapExportFilter.GetFilteredAreas(domainObjects.OfType<Area>()).Select(area => GetBleapAreaDTO(area)),
                };

            // A null body tells CreateDTOFromDomainObject to return null instead of an empty area
            // list.
            if (!areasBleapCollection.AreaSummaries.Any())
            {
                return null;
            }

            return areasBleapCollection;
        }

        public override void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse)
        {

        }

        private BleapArea GetBleapAreaDTO(Area area)
        {
            BleapArea bleapArea = new BleapArea();
            // Areas, zones and devices all build their href the same way, by passing the object's
            // Guid through GetFormattedPath. Parent links and replies can only match if every
            // adapter uses this one format.
            bleapArea.href = BLEAPGeneratorHelper.GetFormattedPath(area.Guid.ToString());
            bleapArea.Name = area.Name;
            bleapArea.IsLeaf = area.IsLeaf;
            bleapArea.SortOrder = area.SortOrder;
            bleapArea.Parent = new BleapBelridorParentDTO();
            bleapArea.Parent.href = GetParentAreaGuid(area);
            return bleapArea;
        }

        /// <summary>
        /// BLEAP area doesn't have exact relation with Belridor Project DB as Leaf area is always child of the area it belongs to(as of now) as the leaves also contain rooms.
        /// In case of an area tree "Area_A_1, Area_A_2, Area_B_1", BLEAP will depict it as "Area_A_1>Area_A_1_1>Area_A_1_1_1, Area_A_2, Area_B_1
        /// </summary>
        private string GetParentAreaGuid(Area area)
        {
            string parentAreaGuid = string.Empty;
            // Starts from the nearest ancestor area. If the filter hides that area, it climbs
            // exactly one more level. It does not keep climbing, so the result can still be an
            // area the filter does not show.
            Area parentArea = area.GetAncestorObject(ObjectType.Area) as Area;

            // if parent area is the leaf area, get its parent as Homekit Area can't be child of Leaf Area.
            if (parentArea != null && !BleapExportFilter.IsVisibleArea(parentArea))
            {
                // as the way BLEAP currently consider zone in the area, leaf area is always child of area it belongs to, but as that behavior can change,
                // hence, making it async with parent if the leaf area is not child of the parent area.
                parentArea = parentArea.GetAncestorObject(ObjectType.Area) as Area;
            }

            // If no parent area is left after the step above, the project is used as the parent.
            if (parentArea != null)
            {
                parentAreaGuid = BLEAPGeneratorHelper.GetFormattedPath(parentArea.Guid.ToString());
            }
            else
            {
                // Project is the parent since area is at top level
                parentAreaGuid = BLEAPGeneratorHelper.GetFormattedPath(Project.Fetch().Guid.ToString());
            }

            return parentAreaGuid;
        }
    }
}
