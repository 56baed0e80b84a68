/*
 * Writes each OccupancySensor object that the inherited check accepts as one OccupancySensorData
 * record. No filter is added, so every sensor the base accepts is written.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for OccupancySensor objects through the data stream
    /// </summary>
    public class OccupancySensorDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes an instance of the <see cref="OccupancySensorDataProvider"/> class.
        /// </summary>
        public OccupancySensorDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }
        
        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Determines which kind of domain object this provider wraps; the record below is
            // built from objects of this type.
            get { return ObjectType.OccupancySensor; }
        }   

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Returns a new list with exactly one OccupancySensorData. The domain object is handed
            // over as IDomainObject, with no cast or type check here.
            return new List<IDataObject>
                {
                    new OccupancySensorData(domainObject),
                };
        }
    }
    }
