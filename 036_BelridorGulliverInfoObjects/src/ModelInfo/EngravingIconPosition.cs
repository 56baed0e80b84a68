/*
 * Icon sides as Flags: Left | Right gives 3, and None is 0.
 */
using System;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [Flags]
    public enum EngravingIconPosition
    {
        None = 0,
        Left = 1,
        Right = 2
    }
}
