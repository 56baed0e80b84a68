/*
 * Turns one association between a presence-detection group and an occupancy group into a pair of
 * object IDs. The presence-detection group is the association's BelridorParent, and the occupancy
 * group is its AssociatedObject.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
 

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PresenceDetectionOccupancyGroupListData : DataObjectBase
    {
        private readonly PDGroupPDIndicatorAssociation pdGroupPDIndicatorAssociation;

        public PresenceDetectionOccupancyGroupListData(IDomainObject domainObject)
            : base(domainObject)
        {
            pdGroupPDIndicatorAssociation = domainObject as PDGroupPDIndicatorAssociation;
        }

        public Int64 PresenceDetectionGroupObjectID
        {
            get
            {
                // Read on each get from the owning parent of the association.
                return pdGroupPDIndicatorAssociation.BelridorParent.Id;
            }
        }
        
        public Int64 OccupancyGroupObjectID
        {
            get
            {
                return pdGroupPDIndicatorAssociation.AssociatedObject.Id;
            }
        }  
    }
}
