/*
 * Picks out the preset assignments whose processor command type is PartitionOpenClosedType and
 * writes a PartitionStateParameterData record for each. Like the other parameter providers, it
 * takes PresetAssignment objects and keeps only the one command type it handles.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PartitionStateParameter objects through the data stream
    /// </summary>
    public class PartitionStateParameterDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor.
        /// </summary>
        public PartitionStateParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Shares the PresetAssignment source type with the other parameter providers; the
            // command test below is what separates them.
            get { return ObjectType.PresetAssignment; }
        }

        /// <summary>
        /// Determines if a given domain object is to be written to the datastream
        /// </summary>
        /// <param name="domainObject">Domain object to examine</param>
        /// <returns>True if the specified domain object is to be written to the datastream</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The && short-circuits, so the cast and command lookup happen only after the base
            // check accepts the object. Example: an assignment with command OpenLevel is rejected
            // here, and one with PartitionOpenClosedType is kept.
            return base.IsObjectToBeWritten(domainObject)
                && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.PartitionOpenClosedType;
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
                    new PartitionStateParameterData(domainObject),
                };
        }

    }
}
