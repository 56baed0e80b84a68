/*
 * Adds nothing to SensorConnectionData and only forwards the domain object to that constructor.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class PicoSensorConnectionData : SensorConnectionData
    {
        public PicoSensorConnectionData(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject domainObject)
            : base(domainObject)
        { }
    }
}
