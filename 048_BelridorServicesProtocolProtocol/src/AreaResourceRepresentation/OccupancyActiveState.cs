/*
 * Occupancy control state; Inactive is 0, so an unset field reads as Inactive.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum OccupancyActiveState
    {
        Inactive,
        Active,
        VacancyActive,
        Unused,
        MaxState = 0xFFFF   // to force serializer to use 16-bit internal representation
    }
}
