/*
 * Maps one SmartLamp to a BleapDevice for the devices section, linking it by href to its parent
 * area and to its emitter's zone. The sort order is passed in by the base adapter.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.BLEActivation
{
    public class SmartLampDOToBleapDevicesDTOAdapter : DeviceDOToBleapDevicesDTOAdapter
    {
        protected override BleapDevice GetBleapDeviceDTO(IDomainObject domainObject, int sortOrder)
        {
            // The cast throws InvalidCastException for anything other than a SmartLamp.
            SmartLamp domainObjectSmartLamp = (SmartLamp)domainObject;

            // BelridorParent, Emitter.AssociatedZone and SmartLampInfo.ModelInfo must all be set,
            // because each one is used without a null check.
            var bleapDevice = new BleapDevice()
            {
                href = BLEAPGeneratorHelper.GetFormattedPath(domainObjectSmartLamp.Guid.ToString()),
                AssociatedArea = new BleapBelridorParentDTO()
                {
                    href = BLEAPGeneratorHelper.GetFormattedPath((domainObjectSmartLamp.BelridorParent as IGloballyUniquelyIdentifiable).Guid.ToString())
                },
                SortOrder = sortOrder,
                Name = domainObjectSmartLamp.Name,
                BLEAPinZone = new BleapBelridorParentDTO()
                {
                    href = BLEAPGeneratorHelper.GetFormattedPath(domainObjectSmartLamp.Emitter.AssociatedZone.Guid.ToString())
                },
                DeviceClass = new DeviceClassInfo()
                {
                    U32 = domainObjectSmartLamp.GetDeviceClassForProcessor()
                },
                DeviceType = LeapDeviceTypeInfo.GetLeapDeviceType(domainObjectSmartLamp.SmartLampInfo.ModelInfo.Id),
                SerialNumber = domainObjectSmartLamp.SerialNumber,
                ModelNumber = domainObjectSmartLamp.SmartLampInfo.ModelInfo.BelridorModelNumberBase
            };

            return bleapDevice;
        }
    }
}
