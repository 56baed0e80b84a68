/*
 * A collection whose count is observed: it enumerates its items and raises PropertyChanged when its
 * Count changes. Absent from the first commit; written from FilteredCollection and DescendantCounter,
 * which implement it.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public interface ICountable : IEnumerable, INotifyPropertyChanged, IDisposable
    {
        int Count { get; }

        // named by 033 (AreaModelView refreshes and disposes its descendant counters); both implementations have it
        void UpdateProperties();
    }
}
