/*
 * Declares a humidity sensor connection type that adds nothing to SensorConnectionData.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class HumiditySensorConnectionData : SensorConnectionData
{
    public HumiditySensorConnectionData(IDomainObject domainObject) : base(domainObject)
    {
    }
}
