/*
 * Writes the presence-detection associations whose associated object is a Door, one
 * PresenceDetectionDoorListData record each. It is one of five list providers over
 * PDGroupPDIndicatorAssociation, each keeping only associations that point at its own object type.
 * A door association must also pass the base check twice: once for the door and once for the
 * association. The tests short-circuit in that order.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A PresenceDetectionDoorListDataProvider class used to provide data objects from 
    /// <c>PDGroupPDIndicatorAssociation</c> domain objects associated with doors.
    /// </summary>
    public class PresenceDetectionDoorListDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceDetectionDoorListDataProvider"/> class.
        /// </summary>
        public PresenceDetectionDoorListDataProvider(IEnumerable<uint> systemIds)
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
            // The type test in the filter runs before either base check, so AssociatedObject must
            // be non-null or its ObjectType read throws. Example: an association pointing at a
            // Button is rejected at once, without running the base check on the button or the
            // association.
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
           
            // Check if the type of the associated object is Door:
            bool associatedObjectTypeValid = (associatedDO.ObjectType == ObjectType.Door);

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
            // A new one-element list wrapping the association rather than the door.
            return new List<IDataObject>
                {
                    new PresenceDetectionDoorListData(domainObject)
                };
        }
    }
}
