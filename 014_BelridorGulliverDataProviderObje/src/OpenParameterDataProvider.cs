/*
 * Picks out the preset assignments whose processor command type is exactly OpenLevel and writes an
 * OpenParameterData record for each. It is one of several providers that share the
 * PresetAssignment source type and are told apart only by the command type they accept.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for OpenParameter objects through the data stream
    /// </summary>
    public class OpenParameterDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor, and this provider keeps no state of
        /// its own.
        /// </summary>
        public OpenParameterDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Shares the PresetAssignment source type with the other parameter providers.
            get { return ObjectType.PresetAssignment; }
        }

        /// <summary>
        /// Determines if a given domain object is to be written to the datastream
        /// </summary>
        /// <param name="domainObject">Domain object to examine</param>
        /// <returns>True if the specified domain object is to be written to the datastream</returns>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // The base check runs first, and the cast runs only for objects it accepts. Example:
            // OpenLevel passes, while OpenLevelAndType fails here and matches the open/venetian
            // provider's filter instead.
            return base.IsObjectToBeWritten(domainObject)
                && ((PresetAssignment)domainObject).GetProcessorAssignmentCommandType() == AssignmentCommandType.OpenLevel;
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
                    new OpenParameterData(domainObject),
                };
        }

    }
}
