/*
 * Writes the presence-detection associations whose associated object is a Button, one
 * PresenceDetectionButtonListData record each. It shares the PDGroupPDIndicatorAssociation source
 * type with the device, door, occupancy-group and sensor-connection list providers, and the filter
 * tells them apart by the associated object's ObjectType. An association passes only if its
 * associated object is a Button and the base check accepts both that object and the association
 * itself. The tests run in that order and stop at the first failure.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A PresenceDetectionButtonListDataProvider class used to provide data objects from 
    /// <c>PDGroupPDIndicatorAssociation</c> domain objects associated with buttons.
    /// </summary>
    public class PresenceDetectionButtonListDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceDetectionButtonListDataProvider"/> class.
        /// </summary>
        public PresenceDetectionButtonListDataProvider(IEnumerable<uint> systemIds)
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
            // The filter casts each association to PDGroupPDIndicatorAssociation and reads its
            // AssociatedObject before any other test, so that object must be non-null; a null one
            // throws NullReferenceException.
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

            // Check if the type of the associated object is Button:
            bool associatedObjectTypeValid = (associatedDO.ObjectType == ObjectType.Button);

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
            // The record is built from the association, not from the button it points to.
            return new List<IDataObject>
                {
                    new PresenceDetectionButtonListData(domainObject)
                };
        }
    }
}
