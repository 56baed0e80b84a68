/*
 * Wraps each shade zone domain object passed to GetDataObjects in a single ShadeZoneData record,
 * while SourceDomainObjectType names the zone kind this provider answers for.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ShadeZoneDataProvider : DataProviderBase
    {
        public ShadeZoneDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.ShadeZone; }
        }

        /// <summary>
        /// No filtering happens here: every object handed in yields exactly one record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new ShadeZoneData(domainObject) };
        }
    }

}
