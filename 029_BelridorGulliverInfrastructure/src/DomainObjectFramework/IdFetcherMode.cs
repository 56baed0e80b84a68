/*
 * Unknown is value zero, so an unassigned field of this type reads as Unknown.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Enum to indicate the mode was used to generate the device IDs or object IDs.
    /// </summary>
    public enum IdFetcherMode
    {
        Unknown,
        Database,
        InMemory
    }
}
