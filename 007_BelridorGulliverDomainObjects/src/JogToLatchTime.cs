using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    #region JogToLatchTime Enumeration Definition

    /// <summary>
    /// An enumeration of possible DC Input port jog to latch times
    /// </summary>
    public enum JogToLatchTime
    {
        /// <summary>
        /// 2.8 seconds
        /// </summary>
        [I18NInformation(18999)]
        [EnumValueInformation(2.8f)]
        TwoPointEightSeconds = 0x00,

        /// <summary>
        /// 1.7 seconds
        /// </summary>
        [I18NInformation(18997)]
        [EnumValueInformation(1.7f)]
        OnePointSevenSeconds = 0x01,

        /// <summary>
        /// 3.9 seconds
        /// </summary>
        [I18NInformation(19000)]
        [EnumValueInformation(3.9f)]
        ThreePointNineSeconds = 0x02,

        /// <summary>
        /// 20 seconds
        /// </summary>
        [I18NInformation(19001)]
        [EnumValueInformation(20f)]
        TwentySeconds = 0x03,
        
        /// <summary>
        /// None
        /// </summary>
        None = 0x04,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        NotApplicable = 0x5,
        Random = 0x6,
        // members named by 047, written here; numbers not in the first commit
        Deactivated = 7,
        ParadiseFanControl = 8
    }

    #endregion
}
