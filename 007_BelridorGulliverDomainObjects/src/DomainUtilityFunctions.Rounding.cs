/*
 * Written for the build: the rounding forms of GetInteger / GetDouble that FloorPlanImage calls to turn a
 * document's size into whole pixels (its comments: "Pixels are rounded to whole numbers"), and the mode they take.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>How a number is brought to a whole number.</summary>
    public enum MathTypeEnum
    {
        Round
    }

    public static partial class DomainUtilityFunctions
    {
        /// <summary>The value as a whole number, rounded (Round is the one mode named).</summary>
        public static int GetInteger(this double value, MathTypeEnum mathType)
        {
            return (int)Math.Round(value);
        }

        /// <summary>A whole number as a double; it needs no rounding, whatever the mode.</summary>
        public static double GetDouble(this int value, MathTypeEnum mathType)
        {
            return value;
        }
    }
}
