/*
 * Writes each PDGroup object that passes the inherited check as one PresenceDetectionGroupData
 * record. It is the group-level counterpart of the presence-detection list providers, which take
 * PDGroupPDIndicatorAssociation objects instead and sort them by the type of their associated
 * object. No filter of its own is added.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects.DataObject;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// A PresenceDetectionGroupDataProvider class used to provide data objects from 
    /// <c>PDGroup</c> domain objects.
    /// </summary>
    public class PresenceDetectionGroupDataProvider : DataProviderBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceDetectionGroupDataProvider"/> class.
        /// </summary>
        public PresenceDetectionGroupDataProvider(IEnumerable<uint> systemIds)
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
            // Groups themselves are read here, not their indicator associations.
            get { return ObjectType.PresenceDetectionGroup; }
        }

     
        /// <summary>
        /// Gets the specialized data object(s) to write to the data stream.
        /// </summary>
        /// <param name="domainObject">The domain object to retrieve the data object from.</param>
        /// <returns>A list of data objects to write to the data stream</returns>
        /// <inheritdoc/>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {            
            // The record type is named with its full namespace, so the PresenceDetectionGroupData
            // from the DataObject namespace is always the one built, whatever other types of that
            // name are in scope.
            return new List<IDataObject>
                {
                    new Belridor.Gulliver.DataProviderObjects.DataObject.PresenceDetectionGroupData(domainObject)
                };
        }
    }
}
