/*
 * Adds no fields of its own; an RF daylighting sensor connection exposes only what
 * SensorConnectionData maps.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class RFDaylightingSensorConnectionData : DaylightingSensorConnectionData
    {
        public RFDaylightingSensorConnectionData(IDomainObject domainObject) : base(domainObject)
        {
        }
    }
}
