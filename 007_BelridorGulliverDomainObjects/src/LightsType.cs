using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Type of lights connected.
    /// </summary>
    [Flags]
    public enum LightsType
    {
        /// <summary>
        /// No lights
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Dimmed lights connected
        /// </summary>
        Dimmed = 0x01,

        /// <summary>
        /// Switched lights connected
        /// </summary>
        Switched = 0x02,

        /// <summary>
        /// Whitened tune
        /// </summary>
        WhiteTune = 0x04,

        /// <summary>
        /// Oblania lamps connected
        /// </summary>
        Oblania = 0x08,

        /// <summary>
        /// Color tune
        /// </summary>
        ColorTune = 0x10
    }
}
