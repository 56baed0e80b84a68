/*
 * Builds a one-line shade entry from an enclosure device. The constructor walks the device's child
 * switch-leg controllers to find a shade controller whose assigned leg belongs to a shade zone. It
 * copies that zone's name and its shade group's type, fabric, name and number. It then reads the
 * controlling processor's area name and display name from the first link the device is assigned
 * to. All values are set once here and are read-only afterwards.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineWirelessShade : OneLineDevice, IOneLineShade
    {
        public OneLineWirelessShade(OneLineItemType itemType, int positionOnLink, DevicePositionOnLink devicePositionOnLink, 
            DomainDeviceBase enclosureDevice, IOneLineLink link) : base(itemType,
                positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            // Each matching shade zone overwrites DisplayName, but the loop stops only at the
            // first zone that has a shade group. If no zone has a group, the name comes from the
            // last shade zone found and the group fields stay at their defaults.
            foreach (SwitchLegController childSwitchLegController in enclosureDevice.ChildSwitchLegControllers)
            {
                if(childSwitchLegController is ShadeSwitchLegController controller && controller.AssignedSwitchLeg != null)
                {
                    if(controller.AssignedSwitchLeg.AssociatedZone is ShadeZone zone)
                    {
                        DisplayName = zone.Name;
                        if(zone.ShadeGroupAssignedTo != null)
                        {
                            ShadeType = zone.ShadeGroupAssignedTo.ShadeType;
                            Fabric = zone.ShadeGroupAssignedTo.Fabric;
                            ShadeGroupName = zone.ShadeGroupAssignedTo.Name;
                            ShadeGroupNumber = zone.ShadeGroupAssignedTo.ShadeGroupNumber;
                            break;
                        }
                    }
                }
            }
            
            // Only the first assigned link is used; when the device has no assigned links, both
            // processor fields stay null.
            if (enclosureDevice.GetLinksAssignedTo().Any())
            {
                var processor = enclosureDevice.GetLinksAssignedTo().First().ConnectionOwner as Processor;
                ControllingProcessorAreaName = AreaNameField(processor);
                ControllingProcessorDisplayName = processor.DisplayName;
            }
        }

        public ShadeType ShadeType { get; private set; }
        public FabricType Fabric { get; private set; }
        public uint ShadeGroupNumber { get; private set; }
        public string ShadeGroupName { get; private set; }
        public int SequenceNumber { get; private set; }
        public string ControllingProcessorAreaName { get; private set; }
        public string ControllingProcessorDisplayName { get; private set; }
    }
}
