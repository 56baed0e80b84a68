/*
 * Sends enclosure devices the same way as the base device adapter, with one change: a device that
 * has assigned zones is placed in the first of those zones instead of its BelridorParent.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.BLEActivation
{
    public class EnclosureDeviceDOToBleapDevicesDTOAdapter : DeviceDOToBleapDevicesDTOAdapter
    {
        protected override BleapDevice GetBleapDeviceDTO(IDomainObject domainObject, int sortOrder)
        {
            BleapDevice bleapDevice = base.GetBleapDeviceDTO(domainObject, sortOrder);

            EnclosureDevice device = domainObject as EnclosureDevice;
            // When there are no assigned zones, or the object is not an EnclosureDevice, the base
            // zone link is kept.
            if (device != null && device.GetAssignedZones().Any())
            {
                bleapDevice.BLEAPinZone = new BleapBelridorParentDTO();
                bleapDevice.BLEAPinZone.href = BLEAPGeneratorHelper.GetFormattedPath(device.GetAssignedZones().First().Guid.ToString());
            }

            return bleapDevice;
        }
    }
}
