using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects {
    /// <summary>
    /// This enumeration contains the possible values of LowEndLed
    /// </summary>
    public enum LowEndType : byte {

        /// <summary>
        /// Slide to Off
        /// </summary>
        [I18NInformation(22796)]
        SlideToOff,
        /// <summary>
        /// Slide to LowEnd
        /// </summary>
        [I18NInformation(22795)]
        SlideToLowEnd,

        /// <summary>
        /// Not Set
        /// </summary>
        Unknown = 0xFF,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        AUTO = 0x2
    }
}
