/*
 * Outcome of a cloud-service connection check. Absent from the first commit; the members are the ones
 * that ServiceUtil and the service managers set, Unknown first, so an unset status reads as Unknown.
 */
namespace Belridor.Gulliver.Infrastructure.Services
{
    public enum BelridorServiceConnectionStatus
    {
        Unknown,
        Available,
        Valid,
        InvalidURL,
        FirewallBlockingBelridorService,
        NetworkBlockingBelridorService,
        TimeOut,
        // members named by 047, written here; numbers not in the first commit
        CONNECTED = 7
    }
}
