/*
 * Waits for a time span, so that callers can be handed another way of waiting. Absent from the first
 * commit; written from SystemDelayProvider, which implements it.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public interface IDelayProvider
    {
        Task Delay(TimeSpan delay, CancellationToken cancellationToken);
    }
}
