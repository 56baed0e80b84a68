/*
 * Direction for fetching items: Unknown is the zero default, followed by Previous and Next.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum FetchingDirection
    {
        Unknown,

        Previous,

        Next
    }
}
