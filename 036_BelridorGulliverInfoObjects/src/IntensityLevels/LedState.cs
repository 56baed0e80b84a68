using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// This class holds the different states of LEDs.  It is used
    /// by several places such as the LedStates and the Logics.
    /// </summary>
    public enum LedState
    {
        /// <summary>
        /// LED is off
        /// </summary>
        [I18NInformation(I18NLabels.LedOff)]
        Off = 0,

        /// <summary>
        /// Led is on.
        /// </summary>
        [I18NInformation(I18NLabels.LedOn)]
        On = 1,

        /// <summary>
        /// This means to flash fast
        /// </summary>
        [I18NInformation(I18NLabels.LedFlashFast)]
        FlashFast = 2,

        /// <summary>
        /// This means flash slow
        /// </summary>
        [I18NInformation(I18NLabels.LedFlashSlow)]
        FlashSlow = 3,

        /// <summary>
        /// defer it. see the description of the Logic.
        /// </summary>
        [I18NInformation(I18NLabels.LedDefer)]
        Defer = 4,

        /// <summary>
        /// Unknown
        /// </summary>
        [I18NInformation(I18NLabels.Unknown)]
        Unknown = 255,
        // members named by 007, written here; numbers not in the first commit (free ones below 255: the state is saved as a byte)
        StaticDim = 5,
        StepActive = 6,
        // members named by 047, written here; numbers not in the first commit
        Pulsing = 7,
    }
}
