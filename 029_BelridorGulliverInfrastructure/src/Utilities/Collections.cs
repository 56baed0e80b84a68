/*
 * Shared empty collections, which FilteredCollection names as Collections<T>.EMPTY_ARRAY: the first
 * commit holds no declaration of the class. EMPTY_LIST is its list form.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class Collections<T>
    {
        public static readonly T[] EMPTY_ARRAY = Array.Empty<T>();

        // The shared empty list that ProductInfo (036) returns; read-only, since every caller shares it.
        public static readonly IList<T> EMPTY_LIST = Array.AsReadOnly(Array.Empty<T>());
    }
}
