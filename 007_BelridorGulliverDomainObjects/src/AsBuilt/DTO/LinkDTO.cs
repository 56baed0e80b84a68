/*
 * Captures a link connection: its parent TLink as a TLinkDTO, the link type, and the devices on
 * the link as id and type pairs.
 */
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;

namespace AsBuilt.DTO
{
    public class LinkDTO
    {
        public LinkDTO() { }
        public LinkDTO(OwnerlessLinkConnectionInfo sourceLinkInfo)
        {
            // The TLinkDTO constructor reads the link's first node unless it is a power-supply
            // link, so any other link needs at least one node.
            var sourceLink = sourceLinkInfo.ParentTLink;
            TLink = new TLinkDTO(sourceLink);

            DevicesOnLink = new List<DomainObjectInfo>();
            foreach (var device in sourceLinkInfo.DevicesOnLink)
            {
                DevicesOnLink.Add(new DomainObjectInfo { DomainObjectID = device.DomainObjectID, ObjectType = device.ObjectType });
            }
            LinkType = sourceLinkInfo.LinkType;
        }
        public List<DomainObjectInfo> DevicesOnLink { get; set; }
        public LinkType LinkType { get; set; }
        public TLinkDTO TLink { get; set; }
    }
}
