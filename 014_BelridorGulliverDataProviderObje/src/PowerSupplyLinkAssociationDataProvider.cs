/*
 * Writes each PowerSupplyLinkAssociation object that passes the inherited check as one
 * PowerSupplyLinkAssociationData record. It overrides only the source type and the record factory,
 * so filtering is the base class's alone.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PowerSupplyLinkAssociation objects through the data stream
    /// </summary>
    public class PowerSupplyLinkAssociationDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerSupplyLinkAssociationDataProvider"/> class.
        /// </summary>
        /// <param name="systemIds">The system ids.</param>
        public PowerSupplyLinkAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes which domain objects this provider reads. The record below is built from an
            // object of this type without any check in this class, so this value and the record
            // type belong together.
            get { return ObjectType.PowerSupplyLinkAssociation; }
        }

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            //Create and add our own data objects for the data stream
            return new List<IDataObject>
            {
                new PowerSupplyLinkAssociationData(domainObject),
            };
        }
    }
}
