/*
 * Writes the presence-detection associations whose associated object is an OccupancyGroup, one
 * PresenceDetectionOccupancyGroupListData record each. It is one of five list providers over
 * PDGroupPDIndicatorAssociation, split by the associated object's ObjectType. An association is
 * kept only if it points at an OccupancyGroup and the base check accepts both that group and the
 * association. The three tests run in that order and stop at the first that fails.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A PresenceDetectionOccupancyGroupListDataProvider class used to provide data objects from 
    /// <c>PDGroupPDIndicatorAssociation</c> domain objects associated with occupancy groups.
    /// </summary>
    public class PresenceDetectionOccupancyGroupListDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceDetectionOccupancyGroupListDataProvider"/> class.
        /// </summary>
        public PresenceDetectionOccupancyGroupListDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds) 
        {
        }
        
        /// <summary>
        /// Gets the type of object that this provider provides a data object for.
        /// </summary>
        /// <value>The type of the source domain object.</value>
        /// <inheritdoc/>
        public override ObjectType SourceDomainObjectType
        {
            // The filter casts each association and reads AssociatedObject before anything else,
            // so a null associated object throws NullReferenceException. Example: an association
            // pointing at an OccupancySensorConnection fails the type test here and matches the
            // sensor-connection list provider's filter instead.
            get { return ObjectType.PDGroupPDIndicatorAssociation; }
        }

        /// <summary>
        /// Determines if a given domain object is to be written to the datastream
        /// </summary>
        /// <param name="domainObject">Domain object to examine</param>
        /// <returns>True if the specified domain object is to be written to the datastream</returns>
        /// <inheritdoc/>
        protected override bool IsObjectToBeWritten(IDomainObject domainObject)
        {
            // Get the associated object from the domain object.
            DomainObjectBase associatedDO = ((PDGroupPDIndicatorAssociation)domainObject).AssociatedObject;
            
            // Check if the type of the associated object is OccupancyGroup
            bool associatedObjectTypeValid = (associatedDO.ObjectType == ObjectType.OccupancyGroup);

            // Check all the conditions and return            
            return associatedObjectTypeValid && base.IsObjectToBeWritten(associatedDO) && base.IsObjectToBeWritten(domainObject);
        }

        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        /// <inheritdoc/>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {            
            // Wraps the association itself, not the occupancy group it refers to, in a new
            // one-element list.
            return new List<IDataObject>
                {
                    new PresenceDetectionOccupancyGroupListData(domainObject)
                };
        }
    }
}
