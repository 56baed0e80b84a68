/*
 * Combinable warning icon flags; UnPowered | UnAssigned gives the value 5.
 */
using System;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Enumerates warning icon types.
    /// </summary>
    [Flags]
    public enum WarningIconType
    {
        None = 0,
        UnPowered = 1,
        UnAssigned = 4,
    }
}
