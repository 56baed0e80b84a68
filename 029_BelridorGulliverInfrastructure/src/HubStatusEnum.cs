/*
 * Hub status values; Unknown is first, so it is the default.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum HubStatusEnum
    {
        Unknown,

        New,

        Available
    }
}
