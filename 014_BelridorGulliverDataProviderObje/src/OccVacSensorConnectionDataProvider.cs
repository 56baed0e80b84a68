/*
 * Writes each OccVacSensorConnection object that passes the inherited check as one
 * OccVacSensorConnectionData record. There is no filter of its own, so the base decides which
 * connections reach the stream.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for OccVacSensorConnection objects through the data stream
    /// </summary>
    public class OccVacSensorConnectionDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes an instance of the <see cref="OccVacSensorConnectionDataProvider"/> class.
        /// </summary>
        public OccVacSensorConnectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }
        
        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes the kind of domain object this provider works on; the record below assumes
            // objects of this type.
            get { return ObjectType.OccupancyVacancySensorConnection; }
        }   

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // A new one-element list is created per object. The object is passed to the record as
            // IDomainObject without a cast.
            return new List<IDataObject>
                {
                    new OccVacSensorConnectionData(domainObject),
                };
        }
    }
    }
