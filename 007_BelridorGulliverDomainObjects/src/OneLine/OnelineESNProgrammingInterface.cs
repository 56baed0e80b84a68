/*
 * Diagram item for an ESN programming interface whose only content is a setup kit: the device that
 * owns the link its first control-link child node is assigned to.
 */
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OnelineESNProgrammingInterface : OneLineDevice, IOnelineESNProgrammingInterface
    {
        public OnelineESNProgrammingInterface(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
            : base(OneLineItemType.ESNProgrammingInterface, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            var linkNode = enclosureDevice.ChildLinkNodes.FirstOrDefault(node => node.LinkType == LinkType.ControlLink);
            if (linkNode != null)
            {
                if (linkNode.LinkAssignedTo != null)
                {
                    var enclosure = linkNode.LinkAssignedTo.GetAssignedLinkNodes().FirstOrDefault(node => node.LinkNodeInfo.IsLinkOwner)?.BelridorParent as DomainDeviceBase;
                    if (enclosure != null)
                    {
                        // No wires are set on this kit, unlike the one OneLineESN builds; without
                        // a control link or an owner the property stays null.
                        OneLineSetupKit = new OnelineESNSetupKit(OneLineItemType.ESNSetupKit, enclosure, this);
                    }
                }
            }
        }

        public IOnelineESNSetupKit OneLineSetupKit { get; private set; }
    }
}
