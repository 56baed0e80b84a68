using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Dimming Range
    /// </summary>
    public enum DimmingRangeType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_UNKNOWN_LABEL)]
        Unknown,

        /// <summary>
        /// 1%
        /// </summary>
        [I18NInformation((int)IDS.INDS_1_DIMMING_RANGE)]
        OnePercent,

        /// <summary>
        /// 3%
        /// </summary>
        [I18NInformation((int)IDS.INDS_3_DIMMING_RANGE)]
        ThreePercent,

        /// <summary>
        /// 5%
        /// </summary>
        [I18NInformation((int)IDS.INDS_5_DIMMING_RANGE)]
        FivePercent,

        /// <summary>
        /// 7%
        /// </summary>
        [I18NInformation((int)IDS.INDS_7_DIMMING_RANGE)]
        SevenPercent,

        /// <summary>
        /// 10%
        /// </summary>
        [I18NInformation((int)IDS.INDS_10_DIMMING_RANGE)]
        TenPercent,

        /// <summary>
        /// 0.1%
        /// </summary>
        [I18NInformation((int)IDS.INDS_ZERO_POINT_ONE_DIMMING_RANGE)]
        ZeroPointOne,
        // members named by 007, written here; numbers not in the first commit
        NONE,
        Undefined,
        OffOn,
        Full,
        // members named by 047, written here; numbers not in the first commit
        RANGE_0_TO_100 = 12
    }
}
