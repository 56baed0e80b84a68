/*
 * Provides a disposable that runs its optional callback on every Dispose call with no guard, so
 * disposing twice runs the callback twice; Factory yields instances that have no callback.
 */
namespace Belridor.Gulliver.FeatureFlagServiceProvider;

/// <summary>
/// Stub IDisposable that can be used instead of a real IDisposable.
/// Takes an optional action to run when disposed.
/// </summary>
public sealed class StubDisposable : IDisposable
{
    private Action onDispose;

    public static Func<IDisposable> Factory { get; } = () => new StubDisposable();

    public StubDisposable(Action action = null)
    {
        onDispose = action;
    }

    public void Dispose()
    {
        onDispose?.Invoke();
    }
}
