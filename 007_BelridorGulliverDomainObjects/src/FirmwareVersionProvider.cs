/*
 * Written here from its caller: DualActionProgrammingModel writes the firmware version last applied
 * to the processor as FirmwareVersionProvider.Instance.GetLatestPublishedFirmwareVersion(BelridorParent), which the
 * first commit declares nowhere. The latest published version of a device's firmware is the application revision
 * that the firmware package on hand (029's FirmwareFileProvider) lists for the device class of the nearest device
 * at or above the given object; null when there is no such device, package or entry.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;

namespace Belridor.Gulliver.DomainObjects
{
    public class FirmwareVersionProvider : Singleton<FirmwareVersionProvider>
    {
        private FirmwareVersionProvider()
        {
        }

        public string GetLatestPublishedFirmwareVersion(DomainObjectBase domainObject)
        {
            DomainDeviceBase device = null;
            for (DomainObjectBase current = domainObject; current != null && device == null; current = current.BelridorParent)
            {
                device = current as DomainDeviceBase;
            }

            DeviceFirmwarePackageInformation package = FirmwareFileProvider.Instance.FirmwarePackageInformation?.DeviceFirmwarePackageInformation;
            if (device == null || package?.DeviceFirmwareList == null)
            {
                return null;
            }

            DeviceClass deviceClass = DeviceClassUtility.GetMaskedDeviceClassType((uint)device.DeviceClassType);
            return package.DeviceClassToDeviceFirmwareInformationMap.TryGetValue(deviceClass, out DeviceFirmwareInformation information)
                ? information.App?.DisplayRevision
                : null;
        }
    }
}
