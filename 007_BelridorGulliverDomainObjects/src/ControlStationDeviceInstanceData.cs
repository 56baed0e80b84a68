/*
 * Holds the snapshot of a control station device and looks up the live device by Id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class ControlStationDeviceInstanceData : DeviceInstanceData
    {
        public override ProjectDomainObjectBase GetDomainObject()
        {
            return ControlStationDevice.Fetch(Id);
        }
    }
}
