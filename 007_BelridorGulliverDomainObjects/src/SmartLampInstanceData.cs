/*
 * Holds the snapshot of a smart lamp and looks up the live lamp by Id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class SmartLampInstanceData : DeviceInstanceData
    {
        public override ProjectDomainObjectBase GetDomainObject()
        {
            return SmartLamp.Fetch(Id);
        }
    }
}
