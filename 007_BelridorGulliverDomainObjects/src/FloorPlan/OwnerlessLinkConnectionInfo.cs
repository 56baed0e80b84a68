/*
 * Describes a link connection that has no owning device: its optional order and parent TLink, its
 * link type, and each device on the link as an object type plus a domain object ID.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class OwnerlessLinkConnectionInfo
    {
        public int? LinkOrder;
        public TLink? ParentTLink;
        public LinkType LinkType;
        public IList<DomainObjectInfo> DevicesOnLink;
    }

    public class DomainObjectInfo
    {
        public ObjectType ObjectType;
        public uint DomainObjectID;
    }
}
