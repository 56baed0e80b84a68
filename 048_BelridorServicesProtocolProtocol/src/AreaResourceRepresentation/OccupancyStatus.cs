/*
 * Occupancy of a region. Unoccupied is 0 and Unknown 1 by position, and no member takes 2 because
 * Occupied is fixed at 3.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum OccupancyStatus
    {
        Unoccupied,
        Unknown,    // Region not found or other error
        Occupied = 3,   // reserve value for potential future use to avoid DB breaking change
        AfterHoursInactive = 4
    }
}
