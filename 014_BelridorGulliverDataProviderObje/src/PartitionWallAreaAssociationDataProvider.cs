/*
 * Writes each PartitionWallAreaAssociation object that passes the inherited check as one
 * PartitionWallAreaAssociationData record. It adds no filter, so every association the base
 * accepts goes to the stream.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PartitionWallAreaAssociation objects through the data stream
    /// </summary>
    public class PartitionWallAreaAssociationDataProvider : DataProviderBase
    {
        public PartitionWallAreaAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes the kind of domain object this provider reads; the record below is built from
            // it.
            get { return ObjectType.PartitionWallAreaAssociation; }
        }

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // A new one-element list is returned per object, with the object passed on as
            // IDomainObject.
            return new List<IDataObject>
                {
                    new PartitionWallAreaAssociationData(domainObject),
                };
        }
    }
}
