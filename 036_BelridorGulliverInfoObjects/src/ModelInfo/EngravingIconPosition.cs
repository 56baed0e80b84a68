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
        Right = 2,
        // members named by 007, written here; numbers not in the first commit
        Default = 4
    }
}
