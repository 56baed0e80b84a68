/*
 * Byte-sized choice of how sensors are grouped: Independent 0 as default, then Optimal 1 and
 * Aligned 2, each with display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum SensorGroupingMethod : byte
    {
        [I18NInformationAttribute(ResourceConstants.SENSOR_GROUP_INDEPENDENT)]
        Independent,

        [I18NInformationAttribute(ResourceConstants.SENSOR_GROUP_OPTIMAL)]
        Optimal,

        [I18NInformationAttribute(ResourceConstants.SENSOR_GROUP_ALIGNED)]
        Aligned,
        // members named by 047, written here; numbers not in the first commit
        Direction = 3,
        Hybrid = 4,
        Sensor = 5
    }
}
