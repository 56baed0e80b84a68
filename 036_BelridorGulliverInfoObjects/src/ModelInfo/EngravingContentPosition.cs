/*
 * Positions for engraved content, each tagged with a lookup key for its translated label.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum EngravingContentPosition
    {
        [I18NInformation(17132)] Top = 0,
        /// <summary>
        /// Shares key 211 with EngravingJustifications.Center, so both show the same translated
        /// text.
        /// </summary>
        [I18NInformation(211)] Middle = 1,
        [I18NInformation(36142)] TopLeft = 2,
        [I18NInformation(36163)] TopRight = 3,
        // members named by 007, written here; numbers not in the first commit
        FillContainer = 4,
        // named by 033, written here; numbers not in the first commit
        Below = 6,
        // members named by 047, written here; numbers not in the first commit
        None = 9
    }
}
