/*
 * Occupancy or vacancy sensor programming; Occupancy is 0, so unset reads as Occupancy.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum OccupancySensorProgrammingType
    {
        Occupancy,
        Vacancy
    }
}
