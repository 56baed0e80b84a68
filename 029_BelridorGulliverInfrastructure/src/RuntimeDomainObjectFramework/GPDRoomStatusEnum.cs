/*
 * Byte room status that combines rented or unrented with occupied, unoccupied or staff occupied;
 * zero is Unknown.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum GPDRoomStatusEnum : byte
    {
        Unknown = 0x00,

        RentedOccupied = 0x01,

        RentedUnoccupied = 0x02,

        RentedStaffOccupied = 0x03,

        UnrentedOccupied = 0x04,

        UnrentedUnoccupied = 0x05,

        UnrentedStaffOccupied = 0x06,
        UnoccupiedSecure = 0x07,
        UnoccupiedChecked = 0x08,
        UnoccupiedNeedsCheck = 0x09,
        ManualOccupiedSecure = 0x0A,
        OccupiedSecure = 0x0B,
        OccupiedNeedsToSecure = 0x0C
    }
}
