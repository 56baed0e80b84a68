/*
 * Builds the "/zone" message. The factory registers this adapter for rooms, keypads, loads and
 * shades. Each object the filter keeps gets the next sort order, in input order, and a link to its
 * nearest ancestor area. Replies are ignored.
 */
namespace Belridor.Gulliver.BLEActivation
{
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.Utilities;

    public class DomainObjectToBleapZonesDTOAdapter : DOToDTOAdapterBase
    {
        public DomainObjectToBleapZonesDTOAdapter() : base(MessageBodyType.MultipleZoneDefinition, "/zone")
        {
        }

        protected override Belridor.Gulliver.BLEActivation.IBleapObjectDTO GetBody(System.Collections.Generic.IEnumerable<IDomainObject> domainObjects)
        {            
            int sortOrder = 0;
            var zoneList = new System.Collections.Generic.List<BleapZone>();

            foreach (IDomainObject item in BleapExportFilter.GetFilteredDomainObjects(domainObjects))
            {
                zoneList.Add(GetBleapZoneDTO(item,sortOrder));
                sortOrder = sortOrder + 1;                
            }

            BleapZoneCollection zoneCollection = new BleapZoneCollection {Zones = zoneList };
            // Returns null when the filter keeps nothing, so no zone message is sent.
            if (!zoneCollection.Zones.Any())
            {
                return null;
            }

            return zoneCollection;
        }


        public override void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse)
        {

        }
        protected virtual BleapZone GetBleapZoneDTO(IDomainObject domainObject,int sortOrder)
        {           
            BleapZone bleapZone = new BleapZone();
            // These "as" casts give null when an object lacks a Guid, is not a DomainObjectBase,
            // or has no ancestor area. The next member access on that null then throws
            // NullReferenceException.
            bleapZone.href = BLEAPGeneratorHelper.GetFormattedPath((domainObject as IGloballyUniquelyIdentifiable).Guid.ToString());
            bleapZone.Name = domainObject.Name;
            bleapZone.SortOrder = sortOrder;
            bleapZone.AssociatedArea = new BleapBelridorParentDTO();
            bleapZone.AssociatedArea.href = BLEAPGeneratorHelper.GetFormattedPath((((domainObject as Belridor.Gulliver.DomainObjects.DomainObjectBase).GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area)) as IGloballyUniquelyIdentifiable).Guid.ToString());
            
            return bleapZone;
        }
    }
}
