/*
 * Turns each space type domain object into a single SpaceTypeData record, while
 * SourceDomainObjectType identifies the space type as the kind of object this provider reads.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SpaceTypeDataProvider : DataProviderBase
    {
        public SpaceTypeDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SpaceType; }
        }

        /// <summary>
        /// Always a one-element list built from the given object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SpaceTypeData(domainObject) };
        }
    }

}
