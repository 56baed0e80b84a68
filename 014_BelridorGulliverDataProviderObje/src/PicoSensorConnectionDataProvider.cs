/*
 * Writes each PicoSensorConnection object that the inherited check accepts as one
 * PicoSensorConnectionData record. Only the source type and record factory are overridden, so
 * selection follows the base class unchanged.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PicoSensorConnection objects through the data stream
    /// </summary>
    public class PicoSensorConnectionDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes an instance of the <see cref="PicoSensorConnectionDataProvider"/> class.
        /// </summary>
        public PicoSensorConnectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }
        
        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Decides which domain objects this provider reads; the record below is built from
            // them.
            get { return ObjectType.PicoSensorConnection; }
        }   

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // A new one-element list per object, with the connection passed to the record as
            // IDomainObject without a cast.
            return new List<IDataObject>
                {
                    new PicoSensorConnectionData(domainObject),
                };
        }
    }
    }
