/*
 * Turns one association between a presence-detection group and a device into a pair of object IDs.
 * The parent of the association is the group, and its AssociatedObject is the device.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
 

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PresenceDetectionDeviceListData : DataObjectBase
    {
        private readonly PDGroupPDIndicatorAssociation pdGroupPDIndicatorAssociation;

        public PresenceDetectionDeviceListData(IDomainObject domainObject)
            : base(domainObject)
        {
            pdGroupPDIndicatorAssociation = domainObject as PDGroupPDIndicatorAssociation;
        }

        public Int64 PresenceDetectionGroupObjectID
        {
            get
            {
                // Both IDs are read on each get from the association cast in the constructor.
                return pdGroupPDIndicatorAssociation.BelridorParent.Id;
            }
        }
        
        public Int64 DeviceObjectID
        {
            get
            {
                return pdGroupPDIndicatorAssociation.AssociatedObject.Id;
            }
        }  
    }
}
