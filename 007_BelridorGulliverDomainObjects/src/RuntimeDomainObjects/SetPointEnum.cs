/*
 * Daylighting set-points from 10 to 50 foot-candles in steps of 5; each value is the step index,
 * so TenFc is 1 and FiftyFc is 9.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Specifies the possible daylighting set points.
    /// </summary>
    public enum SetPointEnum
    {
        /// <summary>
        /// NoValue is 0, the enum's default, and has no Description text.
        /// </summary>
        NoValue = 0,
        [Description("10 fc")]
        TenFc = 1,
        [Description("15 fc")]
        FifteenFc = 2,
        [Description("20 fc")]
        TwentyFc = 3,
        [Description("25 fc")]
        TwentyFiveFc = 4,
        [Description("30 fc")]
        ThirtyFc = 5,
        [Description("35 fc")]
        ThirtyFiveFc = 6,
        [Description("40 fc")]
        FortyFc = 7,
        [Description("45 fc")]
        FortyFiveFc = 8,
        [Description("50 fc")]
        FiftyFc = 9,
    }
}
