/*
 * Helpers the converters use to read bound values as doubles and to skip a conversion when any of
 * them is unusable.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Local extension method class. 
    /// LocalEx == Local Extensions.
    /// </summary>
    internal static class LocalEx
    {        
        /// <summary>
        /// Basically, returns val as double. If it is null or NaN or Infinity, returns double.NaN
        /// </summary>
        public static double ExtractDouble(this object val)
        {
            // Only a boxed double passes. Null, strings and even a boxed int such as 5 become NaN,
            // while 5.0 stays 5.0.
            var dbl = (val as double?) ?? double.NaN;
            // Infinity also becomes NaN, so a single AnyNan check screens out every non-finite
            // input.
            return double.IsInfinity(dbl) ? double.NaN : dbl;
        }

        public static bool AnyNan(this IEnumerable<double> vals)
        {
            // An empty sequence gives false.
            return vals.Any<double>(val => double.IsNaN(val));
        }
    }

}
