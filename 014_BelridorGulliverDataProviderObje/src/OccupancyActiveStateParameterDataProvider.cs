/*
 * Picks out the preset assignments whose processor command type is ActiveState and writes an
 * OccupancyActiveStateParameterData record for each. Several providers in this code take
 * PresetAssignment objects and split them by command type, so an assignment's command type decides
 * which of their filters it matches.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using System.Collections.Concurrent;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for OccupancyActiveStateParameter objects through the data stream
    /// </summary>
    public class OccupancyActiveStateParameterDataProvider : DataProviderBase
    {
        /// <summary>
        /// Passes the system ids to the base and holds no state of its own.
        /// </summary>
        public OccupancyActiveStateParameterDataProvider(IEnumerable<uint> systemIds) 
            : base(systemIds)
        {
        }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Shares the PresetAssignment source type with the other parameter providers; the
            // command-type filter below is what sets this one apart.
            get { return ObjectType.PresetAssignment; }
        }

        /// <summary>
        /// Determines if a given domain object is to be written to the datastream
        /// </summary>
        /// <param name="domainObject">Domain object to examine</param>
        /// <returns>True if the specified domain object is to be written to the datastream</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The base check runs first, and the cast and command lookup only happen for objects
            // it accepts. Example: an assignment whose GetProcessorAssignmentCommandType returns
            // Pulse is rejected here and matches the filter of PulseParameterDataProvider instead.
            return base.IsObjectToBeWritten(domainObject)
                && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.ActiveState;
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
                    new OccupancyActiveStateParameterData(domainObject),
                };
        }

    }
}
