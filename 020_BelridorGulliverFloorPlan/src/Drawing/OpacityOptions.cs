using System;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     Options to control opacity change operation on a particular shape.
    /// </summary>
    [Flags]
    public enum OpacityOptions
    {
        // remove all existing opacity
        None = 0,

        // modify background color brush opacity only
        Background = 1 << 0,

        // modify border color pen opacity only
        Border = 1 << 1,

        // modify entire visual opacity
        Full = 1 << 2,
    }
}
