/*
 * Adds nothing to ContactClosureInputSensorConnectionData, so an RF occupancy or vacancy sensor
 * connection is mapped exactly as that base maps it.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class RFOccupancyVacancySensorConnectionData : ContactClosureInputSensorConnectionData
    {
        public RFOccupancyVacancySensorConnectionData(IDomainObject domainObject) : base(domainObject)
        {


        }



    }
}
