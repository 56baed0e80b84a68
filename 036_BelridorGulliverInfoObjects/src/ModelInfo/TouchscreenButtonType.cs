/*
 * Touchscreen button kinds, each mapped to a display text resource.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Touchscreen button type
    /// </summary>
    public enum TouchscreenButtonType
    {
        /// <summary>
        /// Regular Button
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.TouchscreenButtonTypeRegular)]
        Regular = 0,

        /// <summary>
        /// Raise and Lower have fixed values 1 and 2 after Regular's 0, so stored numbers stay the
        /// same if members are reordered.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.TouchscreenButtonTypeRaise)]
        Raise = 1,

        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.TouchscreenButtonTypeLower)]
        Lower = 2,
        // members named by 007, written here; numbers not in the first commit
        Square = 3,
        Motorize_Lower = 4,
        Motorize_Raise = 5,
        None = 6
    }
}
