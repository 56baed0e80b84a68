/*
 * Written for the build: time clocks store their default initial state in the project database as a
 * byte and the runtime server reports the live state of a time clock and of its events, but the first
 * commit declares neither enum. Only the members that the callers name are listed; their numbers are
 * not in the first commit.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>The enable state of a time clock.</summary>
    public enum TimeclockEnableStateEnum : byte
    {
        Disabled = 0,
        Enabled = 1,
        EnableRunCatchup = 2,
        EnableAndRunLastEvent = 3,
        DisableUntilEndofDay = 4,
        DisableUntilEndofDayWithCatchup = 5,
        AstroOnOrOff = 6,
        AlwaysEnabled = 7,
        AlwaysDisabled = 8,
        DiscreteEnable = 9,
        Batch = 10,
        VacationLockout = 11
    }

    /// <summary>The enable state of a time clock event.</summary>
    public enum TimeclockEventEnableStateEnum : byte
    {
        Enabled = 0,
        AlwaysDisabled = 1
    }
}
