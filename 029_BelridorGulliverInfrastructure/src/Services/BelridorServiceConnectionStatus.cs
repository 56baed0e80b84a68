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
    }
}
