using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for GrafikTbacklightBrightness.
    /// </summary>
    public enum LevelValuesForGrafikTBacklightBrightness : int
    {
        /// <summary>
        /// Low
        /// </summary>
        [I18NInformation(I18NLabels.Low)]
        Low = 128,

        /// <summary>
        /// High
        /// </summary>
        [I18NInformation(I18NLabels.High)]
        High = 255,
        // named by 033, written here; numbers not in the first commit
        Dimmed = 256,
        Max = 257,
        // members named by 047, written here; numbers not in the first commit
        Level_128 = 258
    }
}
