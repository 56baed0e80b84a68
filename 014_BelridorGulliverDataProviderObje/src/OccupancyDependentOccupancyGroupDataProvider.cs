/*
 * Writes every OccupancyDependentOccupancyGroup object that the inherited check accepts to the
 * data stream, one OccupancyDependentOccupancyGroupData record per object. There is no extra
 * filter, so which objects are written rests wholly on the inherited IsObjectToBeWritten.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for OccupancyDependentOccupancyGroup objects through the data stream
    /// </summary>
    public class OccupancyDependentOccupancyGroupDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes an instance of the <see cref="OccupancyDependentOccupancyGroupDataProvider"/> class.
        /// </summary>
        public OccupancyDependentOccupancyGroupDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }
        
        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.OccupancyDependentOccupancyGroup; }
        }   

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // Builds a fresh one-element list on every call, so no list is shared between objects.
            // The domain object is passed to the record as IDomainObject without a cast here.
            return new List<IDataObject>
                {
                    new OccupancyDependentOccupancyGroupData(domainObject),
                };
        }
    }
    }
