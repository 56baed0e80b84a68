/*
 * Writes the presence-detection associations whose associated object is an
 * OccupancySensorConnection, one PresenceDetectionSensorConnectionListData record each. It shares
 * the PDGroupPDIndicatorAssociation source type with the button, device, door and occupancy-group
 * list providers, and the associated object's ObjectType decides which of them keeps an
 * association. The filter requires that type, then the base check on the connection, then the base
 * check on the association, stopping at the first failure.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A PresenceDetectionSensorConnectionListDataProvider class used to provide data objects from 
    /// <c>PDGroupPDIndicatorAssociation</c> domain objects associated with sensor connections.
    /// </summary>
    public class PresenceDetectionSensorConnectionListDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceDetectionSensorConnectionListDataProvider"/> class.
        /// </summary>
        public PresenceDetectionSensorConnectionListDataProvider(IEnumerable<uint> systemIds)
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
            // The filter reads AssociatedObject from the cast association before running any base
            // check, so it must be non-null for every association passed in. Example: an
            // association pointing at an OccupancySensor rather than its connection fails the type
            // comparison, since only OccupancySensorConnection matches.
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

            // Check if the type of the associated object is OccupancySensorConnection
            bool associatedObjectTypeValid = (associatedDO.ObjectType == ObjectType.OccupancySensorConnection);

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
            // The record is built from the association, not from the sensor connection it points
            // to.
            return new List<IDataObject>
                {
                    new PresenceDetectionSensorConnectionListData(domainObject)                    
                };
        }
    }
}
