/*
 * Holds the snapshot of an enclosure device and looks up the live enclosure by Id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class EnclosureDeviceInstanceData : DeviceInstanceData
    {
        public override ProjectDomainObjectBase GetDomainObject()
        {
            return EnclosureDevice.Fetch(Id);
        }
    }
}
