using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An enumeration of possible interlock delays
    /// </summary>
    public enum InterlockDelay
    {
        /// <summary>
        /// 0.32 seconds
        /// </summary>
        [I18NInformation(18994)]
        [EnumValueInformation(0.32f)]
        PointThreeTwoSeconds = 0x00,

        /// <summary>
        /// 0.56 seconds
        /// </summary>
        [I18NInformation(18995)]
        [EnumValueInformation(0.56f)]
        PointFiveSixSeconds = 0x01,

        /// <summary>
        /// 0.96 seconds
        /// </summary>
        [I18NInformation(18996)]
        [EnumValueInformation(0.96f)]
        PointNineSixSeconds = 0x02,
        
        /// <summary>
        /// None
        /// </summary>
        None = 0x03,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Ignore = 0x4,
        Random = 0x5,
        // members named by 047, written here; numbers not in the first commit
        Deactivated = 6,
        ParadiseFanControl = 7
    }
}
