/*
 * Turns each zone touch screen user interface domain object into exactly one data record, built
 * from that domain object, through the base provider's per-object hook; the system ids go straight
 * to the base constructor.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ZoneTouchScreenUserInterfaceDataProvider : DataProviderBase
    {
        public ZoneTouchScreenUserInterfaceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType => ObjectType.TouchscreenZoneUserInterface;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new ZoneTouchScreenUserInterfaceData(domainObject) };
        }
    }
}
