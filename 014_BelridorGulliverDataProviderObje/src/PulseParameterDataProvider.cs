/*
 * Picks out the preset assignments whose processor command type is exactly Pulse and writes a
 * PulseParameterData record for each. It is one of several providers that take PresetAssignment
 * objects and differ only in the command type their filter accepts.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using System.Collections.Concurrent;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PulseParameter objects through the data stream
    /// </summary>
    public class PulseParameterDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor, and this provider keeps no state of
        /// its own.
        /// </summary>
        public PulseParameterDataProvider(IEnumerable<uint> systemIds) 
            : base(systemIds)
        {
        }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Shares the PresetAssignment source type with the other parameter providers; the
            // command test below decides which assignments are kept.
            get { return ObjectType.PresetAssignment; }
        }

        /// <summary>
        /// Determines if a given domain object is to be written to the datastream
        /// </summary>
        /// <param name="domainObject">Domain object to examine</param>
        /// <returns>True if the specified domain object is to be written to the datastream</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The base check runs first, so the cast and the command lookup only happen for
            // objects it accepts. Example: an assignment with command Pulse is written here, while
            // one with ActiveState is rejected and matches the active-state provider instead.
            return base.IsObjectToBeWritten(domainObject)
                && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.Pulse;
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
                    new PulseParameterData(domainObject),
                };
        }

    }
}
