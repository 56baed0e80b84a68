/*
 * Builds a new ItemDebouncer on every Create call, passing the completion callback and a newly
 * constructed ThreadingTimerService.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    [SuppressMessage(category: "StyleCop.CSharp.NamingRules", checkId: "SA1309:FieldNamesMustNotBeginWithUnderscore", Justification = "N/A")]
    public class ItemDebouncerFactory : IItemDebouncerFactory
    {
        public IItemDebouncer Create(Action onDebounceCompleted)
        {
            // Each debouncer gets its own timer service object.
            return new ItemDebouncer(onDebounceCompleted, new ThreadingTimerService());
        }
    }
}
