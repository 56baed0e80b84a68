/*
 * Lists radio bands as bit flags in RFFrequencyType, so one value can hold several bands at once;
 * each band is one bit and None is 0. For example, FourHundredThirtyFourMHz |
 * EightHundredSixtyEightMHz is 1 | 4 = 5.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System;

    /// <summary>
    /// Describes RadioFrequencyType property Negotiation.
    /// </summary>
    [Flags]
    public enum RFFrequencyType
    {
        /// <summary>
        /// None.
        /// </summary>
        [I18NInformation(13332)]
        None = 0,

        /// <summary>
        /// 434MHz.
        /// </summary>
        [I18NInformation(12860)]
        FourHundredThirtyFourMHz = 1,

        /// <summary>
        /// 830MHz.
        /// </summary>
        [I18NInformation(13330)]
        EightHundredThirtyTreeMHz = 2,

        /// <summary>
        /// 868MHz.
        /// </summary>
        [I18NInformation(13331)]
        EightHundredSixtyEightMHz = 4,

        /// <summary>
        /// 868MHz with 2 channels.
        /// </summary>
        [I18NInformation(16309)]
        EightHundredSixtyEightWith2ChannelMHz = 8,

        /// <summary>
        /// 865MHz.
        /// </summary>
        [I18NInformation(16366)]
        EightHundredSixtyFive = 16,

        [I18NInformation(18376)]
        FourHundredThirtyFourLimitedMHz = 32,

        /// <summary>
        /// ALL is its own bit, 64, not the union of the bands, and it has no text number; setting
        /// it sets no band bit.
        /// </summary>
        ALL = 64,

        [I18NInformation(22003)]
        ThreeHundredFifteenMHz = 128,
        [I18NInformation(32974)]
        TwentyFourHundredMHz = 256,
        // members named by 007, written here; numbers not in the first commit
        North_America_and_AsiaPacific = 512,
        Central_and_South_America = 1024,
        Unknown = 8192,
        US_FCC_916915_MHz = 16384,
        Hz915 = 65536,
        Other = 131072,
        US915_0_9W = 262144,
        ModelSpecific = 1048576,
        Band1 = 2097152,
        Band2 = 4194304,
        Band3 = 8388608,
        Band4 = 16777216,
        // members named by 047, written here; numbers not in the first commit
        Freq865_867MHz = 0x2000000,
        Freq868MHz = 0x4000000,
        Freq915MHz = 0x8000000,
        Freq923_925MHz = 0x10000000,
        Freq924_928MHz = 0x20000000,
        // named by 047's design and programming screens, written here; numbers not in the first commit (bits no other member has)
        NoRF = 0x800,
        Radio2300MHz = 0x1000,
        Radio433MHz = 0x8000
    }
}
