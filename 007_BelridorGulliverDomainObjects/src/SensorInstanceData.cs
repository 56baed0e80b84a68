/*
 * Holds the snapshot of a sensor and looks up the live sensor by Id.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class SensorInstanceData : DeviceInstanceData
    {
        public override ProjectDomainObjectBase GetDomainObject()
        {
            return Sensor.Fetch(Id);
        }
    }
}
