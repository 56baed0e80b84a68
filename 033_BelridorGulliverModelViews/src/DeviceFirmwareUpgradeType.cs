/*
 * Describes which firmware images a device needs, as flags that can be combined.
 */
using System;

namespace Belridor.Gulliver.ModelViews {
    /// <summary>
    /// Firmware upgrade type
    /// </summary>
    /// <remarks>This is a bitmask. <see cref="FlagsAttribute"/> is applied so that the enum can be used in bitwise operations.</remarks>
    [Flags]
    public enum DeviceFirmwareUpgradeType {
        None = 0,
        App = 1,
        Boot = 2,
        /// <summary>
        /// All evaluates to 3, so a device needing both images tests true for App and for Boot with
        /// HasFlag, while None (0) matches no image.
        /// </summary>
        All = (App | Boot)
    }
}
