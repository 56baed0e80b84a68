/*
 * Writes the presence-detection associations whose associated object is a Device, one
 * PresenceDetectionDeviceListData record each. The PDGroupPDIndicatorAssociation source type is
 * shared with the button, door, occupancy-group and sensor-connection list providers, and only the
 * associated object's ObjectType separates them. The filter first requires a Device, then runs the
 * base check on that device, then on the association. The first failure ends the test.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A PresenceDetectionDeviceListDataProvider class used to provide data objects from 
    /// <c>PDGroupPDIndicatorAssociation</c> domain objects associated with devices.
    /// </summary>
    public class PresenceDetectionDeviceListDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceDetectionDeviceListDataProvider"/> class.
        /// </summary>
        public PresenceDetectionDeviceListDataProvider(IEnumerable<uint> systemIds)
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
            // The filter reads AssociatedObject from the cast association before the base check
            // runs, so every association passed in must have a non-null associated object.
            // Example: an association pointing at a Door fails the first test and the base check
            // never runs.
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

            // Check if the type of the associated object is Device:
            bool associatedObjectTypeValid = (associatedDO.ObjectType == ObjectType.Device);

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
            // The association itself, not the device, is wrapped in the record.
            return new List<IDataObject>
                {
                    new PresenceDetectionDeviceListData(domainObject)
                };
        }
    }
}
