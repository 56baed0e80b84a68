/*
 * Turns one association between a presence-detection group and a door into a pair of object IDs.
 * The group comes from BelridorParent and the door from AssociatedObject.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
 

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PresenceDetectionDoorListData : DataObjectBase
    {
        private readonly PDGroupPDIndicatorAssociation pdGroupPDIndicatorAssociation;

        public PresenceDetectionDoorListData(IDomainObject domainObject)
            : base(domainObject)
        {
            pdGroupPDIndicatorAssociation = domainObject as PDGroupPDIndicatorAssociation;
        }

        public Int64 PresenceDetectionGroupObjectID
        {
            get
            {
                return pdGroupPDIndicatorAssociation.BelridorParent.Id;
            }
        }
        
        public Int64 DoorObjectID
        {
            get
            {
                // The door's ID is widened to Int64 on each read.
                return pdGroupPDIndicatorAssociation.AssociatedObject.Id;
            }
        }  
    }
}
