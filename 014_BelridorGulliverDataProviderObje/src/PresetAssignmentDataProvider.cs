/*
 * Writes each PresetAssignment object that passes the inherited check as one PresetAssignmentData
 * record. The parameter providers share this source type and filter by command type, but this
 * provider adds no filter, so an accepted assignment is wrapped here whatever its command type.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PresetAssignment objects through the data stream
    /// </summary>
    public class PresetAssignmentDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor, and this provider keeps no state.
        /// </summary>
        public PresetAssignmentDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // The same source type as the command-filtered parameter providers.
            get { return ObjectType.PresetAssignment; }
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
                    new PresetAssignmentData(domainObject),
                };
        }
    }
}
