/*
 * Gives culture-independent ordering wherever a comparer object is required.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// A simple string comparer that just uses String.Compare with StringComparison.Ordinal.
    /// This just encapsulates using string.OrdinalCompare method in a liner way so it can be used
    /// anywhere that requires a string comparer, such as LINQ statements:
    /// var query = ourList.OrderBy(x => x, new SimpleOrdinalStringComparer())
    /// </summary>
    public class SimpleOrdinalStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // Compares UTF-16 code units, so "B" sorts before "a"; a null sorts before any string,
            // and two nulls are equal.
            return string.Compare(x, y, System.StringComparison.Ordinal);
        }
    }
}
