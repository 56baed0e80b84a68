using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An enumeration of the light level thresholds.
    /// </summary>
    public enum LightLevelThreshold
    {
        /// <summary>
        /// Partially
        /// </summary>
        [I18NInformation(24796)]
        Partially = 0x00,

        /// <summary>
        /// Mostly
        /// </summary>
        [I18NInformation(24797)]
        Mostly = 0x01,

        /// <summary>
        /// Completely
        /// </summary>
        [I18NInformation(24798)]
        Completely = 0x02,

        /// <summary>
        /// Custom
        /// </summary>
        [I18NInformation(20065)]
        Custom = 0x03,
    }
}
