/*
 * Shared empty collections, which FilteredCollection names as Collections<T>.EMPTY_ARRAY: the first
 * commit holds no declaration of the class.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class Collections<T>
    {
        public static readonly T[] EMPTY_ARRAY = Array.Empty<T>();
    }
}
