using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This is the different types of manual control types.
    /// </summary>
    [FlagsAttribute]
    public enum ManualControlType
    {
        /// <summary>
        /// This should not happen.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Wall control.
        /// </summary>
        [I18NInformation(I18NLabels.ManualControlTypeWallControl)]
        WallControl = 1 << 0,

        /// <summary>
        /// Remote
        /// </summary>
        [I18NInformation(I18NLabels.ManualControlTypeRemote)]
        Remote = 1 << 1,

        /// <summary>
        /// Touch Screen
        /// </summary>
        [I18NInformation(I18NLabels.ManualControlTypeTouchScreen)]
        TouchScreen = 1 << 2,
        // members named by 007, written here; numbers not in the first commit
        TouchscreenQuickControl = 16,
        // named by 033, written here; numbers not in the first commit
        PictureWallScene = 128,
        Schedule = 256,
        // members named by 047, written here; numbers not in the first commit
        ColorTemperature = 64,
        Column = 32,
        None = 0x800,
        WholeRoom = 8
    }
}
