/*
 * Written here from its one caller: ExceptionSchedule writes its DesignRevision column as
 * ProjectReader.UCIRevision.UleBaseRevision, which the first commit declares nowhere. The number is inferred:
 * 1, the design revision the other schedule and table writers store.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class ProjectReader
    {
        public enum UCIRevision : ushort
        {
            UleBaseRevision = 1
        }
    }
}
