using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Class that provides extension methods for C# enums.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Method to get an attribute defined for an enum value.
        /// </summary>
        /// <typeparam name="TAttribute">Type of attribute.</typeparam>
        /// <param name="enumValue">Enum value.</param>
        /// <returns>Attribute or null if not found.</returns>
        public static TAttribute GetAttribute<TAttribute>(this Enum enumValue) where TAttribute : Attribute =>
            enumValue.GetType()
                .GetMember(enumValue.ToString()).FirstOrDefault()
                ?.GetCustomAttribute<TAttribute>();

        /// <summary>
        /// Method to get an attribute defined for an enum value.
        /// </summary>
        /// <typeparam name="TAttribute">Type of attribute.</typeparam>
        /// <param name="enumValue">Enum value.</param>
        /// <returns>Attribute or null if not found.</returns>
        public static IEnumerable<TAttribute> GetCustomAttributes<TAttribute>(this Enum enumValue) where TAttribute : Attribute =>
            enumValue.GetType()
                .GetMember(enumValue.ToString()).FirstOrDefault()
                ?.GetCustomAttributes<TAttribute>(false) ?? Enumerable.Empty<TAttribute>();
    }
}
