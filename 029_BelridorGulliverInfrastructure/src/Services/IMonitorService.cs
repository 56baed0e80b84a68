/*
 * A cloud service whose reachability can be checked. Absent from the first commit; written from the
 * service managers that implement it (QTT, shade validation, spec sheets, myBelridor) and from
 * ExternalServices and the shell, which call TroubleShootService on each of them.
 */
namespace Belridor.Gulliver.Infrastructure.Services
{
    public interface IMonitorService
    {
        BelridorServiceConnectionStatus TroubleShootService();
    }
}
