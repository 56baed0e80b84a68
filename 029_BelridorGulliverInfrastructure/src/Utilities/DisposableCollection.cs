/*
 * Wraps an existing list as a Collection whose Dispose disposes every item in list order, at most
 * once, without removing the items; the base class wraps the list rather than copying it, so the
 * caller's list holds the same elements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public class DisposableCollection<TDisposable> : Collection<TDisposable>, IDisposable
        where TDisposable : IDisposable
    {
        private bool _disposed;

        public DisposableCollection(IList<TDisposable> list) : base(list) { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                foreach (var item in this)
                    item.Dispose();
            }

            _disposed = true;
        }
    }
}
