/*
 * Source of occupancy control: none, after-hours or sensor; None is 0.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum OccupancyControlType
    {
        None,
        AfterHours,
        Sensor
    }
}
