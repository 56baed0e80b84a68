/*
 * Combines rented or unrented with occupied, staff-occupied or unoccupied, giving six room states
 * plus Unknown at zero.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum GuestPresenceDetectionRoomStatus
    {
        Unknown,
        RentedOccupied,
        RentedUnoccupied,
        RentedStaffOccupied,
        UnrentedOccupied,
        UnrentedUnoccupied,
        UnrentedStaffOccupied
    }
}
