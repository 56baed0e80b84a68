/*
 * Declared nowhere in the first commit; written from its one caller, 047's PresetAssignmentDisplayParameterConverter,
 * which compares a preset's locking option with these three and then looks for the level list's entry of that display
 * value. Nothing gives their numbers, so they take numbers that no level's display value takes: the lock text is not
 * added to the go-to-level text.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration.Enums
{
    public enum LockingOption
    {
        Locked = -1,
        LockedWithPowerButton = -2,
        LockedWithStatus = -3,
    }
}
