/*
 * Writes each PowerSupplyOutput object that the inherited check accepts as one
 * PowerSupplyOutputData record. No filter is added, so every output the base accepts reaches the
 * stream.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PowerSupplyOutput objects through the data stream
    /// </summary>
    public class PowerSupplyOutputDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerSupplyOutputDataProvider"/> class.
        /// </summary>
        /// <param name="systemIds">The system ids.</param>
        public PowerSupplyOutputDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes which domain objects this provider reads. GetDataObjects wraps the object
            // without a type check, so this value and the record type have to match.
            get { return ObjectType.PowerSupplyOutput; }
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
                new PowerSupplyOutputData(domainObject),
            };
        }
    }
}
