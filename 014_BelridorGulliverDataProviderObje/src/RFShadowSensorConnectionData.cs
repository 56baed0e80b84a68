/*
 * Maps an RF shadow sensor connection exactly like an RF daylighting sensor connection, adding no
 * fields.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class RFShadowSensorConnectionData : RFDaylightingSensorConnectionData
    {
        public RFShadowSensorConnectionData(IDomainObject domainObject) : base(domainObject)
        {
        }
    }
}
