/*
 * The rentable-space (hotel room) enums that the reference data, the domain objects and the SQLite
 * writer name: door types, a room's rented state, the room action of a programming type and the
 * access type of a user, and a room's property, guest-entry and guest-presence states. Declared nowhere in the first commit; written from their callers, with the
 * members that they name (RentableSpaceProgrammingType reads RoomProgrammingAction as a byte number
 * and names no member of it).
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums
{
    public enum DoorType
    {
        EntryExit = 0,
        NonEntry = 1,
        Indoor = 2,
        Outdoor = 3,
    }

    public enum RentedSpaceState
    {
        Unaffected = 0,
        Rented = 1,
        Unrented = 2,
        Vacant = 3,
        Occupied = 4,
    }

    public enum RoomProgrammingAction : byte
    {
    }

    public enum RoomPropertyState
    {
        Vary = 0,
        True = 1,
        False = 2,
        Active = 3,
        Inactive = 4,
    }

    public enum GuestInitialEntryState
    {
        Vary = 0,
        NotEntered = 1,
        Entered = 2,
        InitialEntryPending = 3,
        InitialEntryNotPending = 4,
    }

    public enum GuestPresenceStatus
    {
        In = 0,
        Out = 1,
    }

    [Flags]
    public enum AccessType
    {
        QAdmin = 1,
    }
}
