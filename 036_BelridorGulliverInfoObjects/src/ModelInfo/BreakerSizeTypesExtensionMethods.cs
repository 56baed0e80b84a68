/*
 * Converts between BreakerSizeTypes members and their ampere ratings, in both directions, using
 * two switch statements that must list the same four pairs. A member missing from the first switch
 * yields 0, and an integer missing from the second yields BreakerSizeTypes.None. GetEnumFromValue
 * has no this parameter, so callers write it as a plain static call on this class, not as an
 * extension.
 */
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents extension methods for the BreakerSizeTypes enum
    /// </summary>
    public static class BreakerSizeTypesExtensionMethods
    {
        /// <summary>
        /// Gets the integer value for the specified BreakerSizeType
        /// </summary>
        /// <param name="breakerSizeTypes">The BreakerSizeType to get the int value for</param>
        /// <returns>The integer value of the BreakerSizeType</returns>
        public static int GetValue(this BreakerSizeTypes breakerSizeTypes)
        {
            // None and any member not listed here fall to the default case, so 0 means no known
            // amperage. For example, GetValue(BreakerSizeTypes.None) returns 0.
            switch (breakerSizeTypes)
            {
                case BreakerSizeTypes.FifteenAmperage:
                    return 15;
                case BreakerSizeTypes.SixteenAmperage:
                    return 16;
                case BreakerSizeTypes.TenAmperage:
                    return 10;
                case BreakerSizeTypes.TwentyAmperage:
                    return 20;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the BreakerSizeType from the specified integer value
        /// </summary>
        /// <param name="breakerSizeValue">The integer value to get the BreakerSizeType for</param>
        /// <returns>The BreakerSizeType that matches the specified integer</returns>
        public static BreakerSizeTypes GetEnumFromValue(int breakerSizeValue)
        {
            // Only exact matches count, so 13 or 25 returns None rather than the nearest size.
            // Listed values round-trip: GetValue(GetEnumFromValue(16)) gives 16 again, while 25
            // becomes None and then 0.
            switch (breakerSizeValue)
            {
                case 15:
                    return BreakerSizeTypes.FifteenAmperage;
                case 16:
                    return BreakerSizeTypes.SixteenAmperage;
                case 10:
                    return BreakerSizeTypes.TenAmperage;
                case 20:
                    return BreakerSizeTypes.TwentyAmperage;
                default:
                    return BreakerSizeTypes.None;
            }
        }
    }
}
