/*
 * Written here from its one caller: RecurringExceptionSchedule writes its DesignRevision column as
 * ProjectVersion.LastKnownDBVer, which the first commit declares nowhere. The number is inferred: 1, the design
 * revision the other schedule and table writers store.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum ProjectVersion : ushort
    {
        LastKnownDBVer = 1
    }
}
