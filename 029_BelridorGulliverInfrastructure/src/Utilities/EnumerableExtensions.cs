/*
 * IsNullOrEmpty for sequences, as ReferenceLazyLoadProcessor (and 033's model views) call it on
 * their lists; the first commit names it but holds no declaration.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns true when the sequence is null or holds no element.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
