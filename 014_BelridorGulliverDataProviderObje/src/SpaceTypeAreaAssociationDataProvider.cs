/*
 * Serves the associations between space types and areas: SourceDomainObjectType names that object
 * kind, and GetDataObjects wraps each association in one SpaceTypeAreaAssociationData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SpaceTypeAreaAssociationDataProvider : DataProviderBase
    {
        public SpaceTypeAreaAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SpaceTypeAreaAssociation; }
        }

        /// <summary>
        /// One association in gives one record out; nothing is dropped.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SpaceTypeAreaAssociationData(domainObject) };
        }
    }

}
