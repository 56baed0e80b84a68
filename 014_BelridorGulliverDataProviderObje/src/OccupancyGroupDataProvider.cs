/*
 * Writes each OccupancyGroup object that passes the inherited check to the data stream as one
 * OccupancyGroupData record. Only the source type and the record factory are overridden, so
 * filtering behaves exactly as in the base class.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for OccupancyGroup objects through the data stream
    /// </summary>
    public class OccupancyGroupDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes an instance of the <see cref="OccupancyGroupDataProvider"/> class.
        /// </summary>
        public OccupancyGroupDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }
        
        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Keep this in step with the record built below, since GetDataObjects wraps the object
            // without checking its type.
            get { return ObjectType.OccupancyGroup; }
        }   

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Each call returns its own new one-element list holding the wrapped object.
            return new List<IDataObject>
                {
                    new OccupancyGroupData(domainObject),
                };
        }
    }
    }
