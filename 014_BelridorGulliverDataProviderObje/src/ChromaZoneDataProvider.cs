/*
 * Turns each ChromaZone domain object into one ChromaZoneData record. No write filter is
 * overridden, so the base class decides which zones are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ChromaZoneDataProvider : DataProviderBase
    {
        public ChromaZoneDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ChromaZone;
            }
        }

        /// <summary>
        /// Unlike most sibling providers, this one casts explicitly to ChromaZone. That cast throws
        /// InvalidCastException if any other domain type is passed in.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new ChromaZoneData((ChromaZone)domainObject)
            };

            return listDataObjects;
        }
    }
}
