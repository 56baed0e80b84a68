/*
 * Gives the current time, so that callers can be handed another clock. Absent from the first commit;
 * written from SystemDateTimeProvider, which implements it.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public interface IDateTimeProvider
    {
        DateTime UtcNow { get; }
    }
}
