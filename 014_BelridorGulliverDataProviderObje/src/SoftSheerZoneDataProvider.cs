/*
 * Produces one SoftSheerZoneData record for each soft sheer zone object passed in, with
 * SourceDomainObjectType naming that zone kind as this provider's source.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SoftSheerZoneDataProvider : DataProviderBase
    {
        public SoftSheerZoneDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SoftSheerZone; }
        }

        /// <summary>
        /// No filtering here: every object yields exactly one record.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SoftSheerZoneData(domainObject) };
        }
    }

}
