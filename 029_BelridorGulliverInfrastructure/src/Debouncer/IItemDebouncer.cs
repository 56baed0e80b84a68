/*
 * Lets a caller start the debounce delay for one item.
 */
namespace Belridor.Gulliver.Infrastructure.Debouncer
{
public interface IItemDebouncer
{
    /// <summary>
    /// Kick off the debouncer by calling Start()
    /// on the underlying timer.
    /// </summary>
    void StartDebounce();
}
}
