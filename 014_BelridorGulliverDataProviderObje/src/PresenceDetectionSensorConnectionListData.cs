/*
 * Turns one association between a presence-detection group and a sensor connection into a pair of
 * object IDs. The group is the association's BelridorParent, and the connection is its
 * AssociatedObject.
 */
using System;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
 

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PresenceDetectionSensorConnectionListData : DataObjectBase
    {
        private readonly PDGroupPDIndicatorAssociation pdGroupPDIndicatorAssociation;

        public PresenceDetectionSensorConnectionListData(IDomainObject domainObject)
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
        
        public Int64 SensorConnectionObjectID
        {
            get
            {
                // The sensor connection's ID is read on each get and widened to Int64.
                return pdGroupPDIndicatorAssociation.AssociatedObject.Id;
            }
        }  
    }
}
