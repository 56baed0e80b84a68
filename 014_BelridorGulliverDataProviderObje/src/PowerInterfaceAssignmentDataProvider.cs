/*
 * Writes each PowerInterfaceAssignment object that passes the inherited check as one
 * PowerInterfaceAssignmentData record. It adds no filter, so every assignment the base accepts is
 * written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PowerInterfaceAssignment objects through the data stream
    /// </summary>
    public class PowerInterfaceAssignmentDataProvider : DataProviderBase
    {
        /// <summary>
        /// The system ids go straight to the base constructor, and this provider keeps no state.
        /// </summary>
        public PowerInterfaceAssignmentDataProvider(IEnumerable<uint> systemIds) : base(systemIds) { }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes the kind of domain object this provider wraps.
            get { return ObjectType.PowerInterfaceAssignment; }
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
                    new PowerInterfaceAssignmentData(domainObject),
                };
        }
    }
}
