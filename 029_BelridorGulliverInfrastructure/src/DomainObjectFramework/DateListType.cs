/*
 * Which time-clock date list a date is in; Unknown is 0.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
/// <summary>
/// Identifies the list a given date is stored within.
/// </summary>
public enum DateListType
{
    Unknown = 0,
    TimeClockEventDisabledDates,
    TimeClockEventExceptionDates,
    TimeClockEventExecutionDates,
    // The lists of fixed dates that 022's date-list reader loads.
    Dates,
    MonthDayRecurrence,
    // member named by 007, written here; number not in the first commit
    Inclusive = 6,
    // named by 016's ScheduleDateListMockObject (Inclusive's counterpart); number not in the first commit
    Exclusive = 10
}
}
