/*
 * Property attribute with a helper that reports whether a property is null on every item of a
 * collection.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ExportIfNotNull : Attribute
    {
        public ExportIfNotNull()
        {
        }

        /// <summary>
        /// Returns false at once for a value type T. A null or empty collection returns true, since
        /// All is true when there are no items.
        /// </summary>
        public static bool AreAllValuesNull<T>(PropertyInfo propetyInfo, IEnumerable<T> values)
        {
            if (default(T) != null)
            {
                return false; // Value type anways isnot null
            }
            return ((values == null) ? //Collection null
                    true :
                    values.All(value => propetyInfo.GetValue(value) == null));
        }
    }
}
