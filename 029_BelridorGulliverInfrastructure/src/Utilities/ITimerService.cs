/*
 * A restartable one-shot timer. Absent from the first commit; written from SystemTimerService and
 * ThreadingTimerService, which implement it, and from the debouncer, which calls it.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities;

public interface ITimerService : IDisposable
{
    void Start(TimeSpan delay, Action? callback);

    void Reset(TimeSpan newDelay);

    void Stop();
}
