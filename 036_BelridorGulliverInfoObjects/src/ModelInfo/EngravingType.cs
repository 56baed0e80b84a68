/*
 * Engraving methods as Flags; Mechanical | Laser gives 3 when both apply.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [Flags]
    public enum EngravingType
    {
        None = 0,
        Mechanical = 1,
        Laser = 2
    }
}
