/*
 * Picks out the preset assignments whose processor command is an occupied-level command and writes
 * an OccupiedLevelParameterData record for each. Unlike the sibling parameter providers, which
 * compare against a single AssignmentCommandType, this one delegates the membership test to
 * IsOccupiedLevelCommand, so several command types can qualify.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using System.Collections.Concurrent;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for OccupiedLevelParameter objects through the data stream
    /// </summary>
    public class OccupiedLevelParameterDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor, and this provider keeps no state of
        /// its own.
        /// </summary>
        public OccupiedLevelParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Same PresetAssignment source type as the other parameter providers; only the filter
            // differs.
            get { return ObjectType.PresetAssignment; }
        }
        
        /// <summary>
        /// Determines if a given domain object is to be written to the datastream
        /// </summary>
        /// <param name="domainObject">Domain object to examine</param>
        /// <returns>True if the specified domain object is to be written to the datastream</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The && short-circuits, so the cast and the command lookup run only for objects the
            // base accepts. An accepted object that is not a PresetAssignment throws
            // InvalidCastException. The command type is then tested with IsOccupiedLevelCommand
            // rather than compared against one value.
            return base.IsObjectToBeWritten(domainObject)
                && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType().IsOccupiedLevelCommand();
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
                    new OccupiedLevelParameterData(domainObject),
                };
        }

    }
}
