/*
 * Written here from its one caller: ToggleProgrammingModel writes its DesignRevision column as
 * CurrentDesignRevision.Revision, which the first commit declares nowhere. The number is inferred: 1, the design
 * revision the other programming models store.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum CurrentDesignRevision : ushort
    {
        Revision = 1
    }
}
