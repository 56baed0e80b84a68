/*
 * Wraps each zone domain object in one ZoneData record, with SourceDomainObjectType naming the
 * plain zone kind, which is separate from the shade, soft sheer and venetian zone kinds.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ZoneDataProvider : DataProviderBase
    {
        public ZoneDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.Zone; }
        }

        /// <summary>
        /// Always a single record per zone, with no filtering.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new ZoneData(domainObject) };
        }
    }

}
