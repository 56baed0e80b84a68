/*
 * Builds item debouncers around a completion callback. Create returns an IItemDebouncer,
 * StartDebounce on that result begins the delay, and the given Action runs when the delay ends.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
public interface IItemDebouncerFactory
{
    /// <summary>
    /// Create an instance of IItemDebouncer
    /// with the passed in callback function.
    /// </summary>
    /// <param name="onDebounceCompleted">Callback function to call once the debouncer is done.</param>
    /// <returns>An instance of IItemDebouncer to kick off the debouncing.</returns>
    IItemDebouncer Create(Action onDebounceCompleted);
}
}
