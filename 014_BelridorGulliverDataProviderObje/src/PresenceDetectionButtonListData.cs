/*
 * Turns one association between a presence-detection group and a button into a pair of object IDs.
 * The group is the association's BelridorParent and the button is its AssociatedObject.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
 

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PresenceDetectionButtonListData : DataObjectBase
    {
        private readonly PDGroupPDIndicatorAssociation pdGroupPDIndicatorAssociation;

        public PresenceDetectionButtonListData(IDomainObject domainObject)
            : base(domainObject)
        {
            pdGroupPDIndicatorAssociation = domainObject as PDGroupPDIndicatorAssociation;
        }

        public Int64 PresenceDetectionGroupObjectID
        {
            get
            {
                // The group ID comes from the association's owning parent, not from a field of the
                // association, and is read on each get.
                return pdGroupPDIndicatorAssociation.BelridorParent.Id;
            }
        }
        
        public Int64 ButtonObjectID
        {
            get
            {
                return pdGroupPDIndicatorAssociation.AssociatedObject.Id;
            }
        }  
    }
}
