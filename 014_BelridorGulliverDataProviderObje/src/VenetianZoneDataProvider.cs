/*
 * Maps venetian zone objects to VenetianZoneData records one to one, with SourceDomainObjectType
 * naming ObjectType.VenetianBlindZone as the kind this provider reads.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class VenetianZoneDataProvider : DataProviderBase
    {
        public VenetianZoneDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.VenetianBlindZone; }
        }

        /// <summary>
        /// Always returns exactly one record for the given zone.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new VenetianZoneData(domainObject) };
        }
    }

}
