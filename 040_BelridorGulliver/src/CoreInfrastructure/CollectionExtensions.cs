/*
 * LINQ-style helpers: ForEach runs an action on each item at once, and Except drops every item
 * equal to one value, using object.Equals so null values compare too. AddRange (written for 047's
 * quote sender, which adds a result's errors to an observable collection) adds items in order; AnyAndNotNull (047's device screen) is false for a missing or empty collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.CoreInfrastructure
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        public static IEnumerable<T> Except<T>(this IEnumerable<T> items, T excludeItem)
        {
            return items.Where(item => !Equals(item, excludeItem));
        }

        public static void AddRange<T>(this ICollection<T> items, IEnumerable<T> range)
        {
            foreach (T item in range)
            {
                items.Add(item);
            }
        }

        // named by 047's device screen: true when the collection is there and holds an item
        public static bool AnyAndNotNull<T>(this IEnumerable<T> items)
        {
            return items != null && items.Any();
        }
    }
}
