/*
 * Shared helpers for every spec class. Names and dictionary keys are lower-cased when they are
 * assigned through property setters. The Equal overloads compare scalars, arrays and dictionaries
 * by value and tolerate nulls, so each spec's Equals can chain them with &&.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.PCDesigner.DomainSpecificationParser
{
    public static class ParserUtils
    {
        /// <summary>
        /// Lower-cases using the current culture. A null name throws, so every setter that calls
        /// this needs a non-null value.
        /// </summary>
        public static string NormalizedName(string name)
        {
            return name.ToLower();
        }
        public static bool Equal<V>(V left, V right) where V : System.IEquatable<V>
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            // Casting to object lets the null test work for any V. Two nulls have already returned
            // true above.
            if ((left as object) == null || (right as object) == null)
            {
                return false;
            }
            return left.Equals(right);
        }

        public static bool Equal<V>(V[] left, V[] right) where V : System.IEquatable<V>
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (left == null || right == null)
            {
                return false;
            }

            // SequenceEqual is order-sensitive, which is why every array setter sorts its contents
            // first.
            return left.SequenceEqual(right);
        }

        /// <summary>
        /// Hashes an array by its elements in order, so arrays that the array Equal matches share a
        /// hash. A null array, like a null element, counts as zero.
        /// </summary>
        public static int Hash<V>(V[] values)
        {
            return values == null ? 0 : unchecked(values.Aggregate(17, (h, v) => h * 31 + EqualityComparer<V>.Default.GetHashCode(v)));
        }

        public static bool Equal<K, V>(Dictionary<K, V> left, Dictionary<K, V> right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if ((left as object) == null || (right as object) == null)
            {
                return false;
            }

            // Matching counts, plus no pair of left missing from right, means the same keys with
            // equal values. For example, {a:1,b:2} equals {b:2,a:1}. Values are compared through
            // their Equals(object).
            return (left.Count == right.Count) && !left.Except(right).Any();
        }

        public static Dictionary<string, V> NormalizedKeys<V>(Dictionary<string, V> dict)
        {
            var normalized = new Dictionary<string, V>();

            foreach (var kv in dict)
            {
                // Add throws if two keys differ only in case, such as "Foo" and "foo". A null dict
                // throws at the foreach.
                normalized.Add(NormalizedName(kv.Key), kv.Value);
            }

            return normalized;
        }
    }
}
