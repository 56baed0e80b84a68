/*
 * Temperature sensor connection adapter that adds nothing to SensorConnectionData; every value
 * comes from that base class.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    public class TemperatureSensorConnectionData : SensorConnectionData
    {
        public TemperatureSensorConnectionData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
        }
    }
}
