/*
 * Writes each PartitionWall object that passes the inherited check as one PartitionWallData
 * record. Only the source type and the record factory are overridden.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PartitionWall objects through the data stream
    /// </summary>
    public class PartitionWallDataProvider : DataProviderBase
    {
        public PartitionWallDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes which domain objects this provider reads; GetDataObjects relies on receiving
            // this type.
            get { return ObjectType.PartitionWall; }
        }

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Returns a fresh one-element list; the wall is wrapped as IDomainObject without a
            // cast.
            return new List<IDataObject>
            {
                new PartitionWallData(domainObject),
            };
        }
    }
}
