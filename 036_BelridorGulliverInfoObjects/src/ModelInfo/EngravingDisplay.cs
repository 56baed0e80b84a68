/*
 * Engraving capitalisation modes; as Flags, values 1, 2 and 4 can combine bitwise.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [Flags]
    public enum EngravingDisplay
    {
        None = 0,
        AsEntered = 1,
        FirstLetterCaps = 2,
        Caps = 4
    }
}
