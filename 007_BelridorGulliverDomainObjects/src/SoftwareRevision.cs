/*
 * Written here from its one caller: DefaultSchedule writes its DesignRevision column as
 * SoftwareRevision.DesignRevisionNumber, which the first commit declares nowhere. The number is inferred: 1, the
 * design revision the other schedule writers store.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum SoftwareRevision : ushort
    {
        DesignRevisionNumber = 1
    }
}
