/*
 * An RF temperature sensor connection exposes only the connection fields that SensorConnectionData
 * reads, adding none.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class RFTemperatureSensorConnectionData : SensorConnectionData
    {
        public RFTemperatureSensorConnectionData(IDomainObject domainObject) : base(domainObject)
        {
        }
    }
}
