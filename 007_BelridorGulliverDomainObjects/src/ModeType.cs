using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    #region Enumeration: ModeType.

    /// <summary>
    /// Application defined mode types as predefined by Visual Design Studio Library
    /// </summary>
    public enum ModeType
    {
        /// <summary>
        /// Unkown mode type
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Night Light mode type
        /// </summary>
        NightLight = 0x01,

        /// <summary>
        /// Emergency mode type
        /// </summary>
        Emergency = 0x02,
    }
    #endregion
}
