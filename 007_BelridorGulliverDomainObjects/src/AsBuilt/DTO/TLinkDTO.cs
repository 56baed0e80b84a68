/*
 * Captures a TLink's identity and whether it is a power-supply link; for any other link it also
 * records the first connected device.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace AsBuilt.DTO
{
    public class TLinkDTO : AsBuiltDomainObjectsBaseDTO
    {
        public TLinkDTO() { }
        public TLinkDTO(TLink tLink) : base(tLink.ObjectType, tLink.Id, tLink.Name)
        {
            IsPowerSupplyTLink = tLink is PowerSupplyTLink;
            if (!IsPowerSupplyTLink)
            {
                // Uses the first child node's own device, or that node's associated device when
                // the first is null. Power-supply links leave FirstConnectedDevice null.
                var firstDevice = tLink.GetChildTLinkNodes()[0].Device ?? tLink.GetChildTLinkNodes()[0].GetAssociatedDevice();
                FirstConnectedDevice = new DomainObjectInfo() { DomainObjectID = firstDevice.Id, ObjectType = firstDevice.ObjectType };
            }
        }
        public DomainObjectInfo FirstConnectedDevice { get; set; }
        public bool IsPowerSupplyTLink { get; set; }
    }
}
