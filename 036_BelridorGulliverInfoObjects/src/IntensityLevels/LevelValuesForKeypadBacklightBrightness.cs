using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for the Keypad backlight controlType
    /// </summary>
    public enum LevelValuesForKeypadBacklightBrightness : int
    {
        /// <summary>
        /// Off
        /// </summary>
        [I18NInformation(I18NLabels.Off)]
        Off = 0,

        /// <summary>
        /// Low
        /// </summary>
        [I18NInformation(I18NLabels.Low)]
        Low = 64,

        /// <summary>
        /// Medium
        /// </summary>
        [I18NInformation(I18NLabels.Medium)]
        Medium = 128,

        /// <summary>
        /// MediumHigh
        /// </summary>
        [I18NInformation(I18NLabels.MediumHigh)]
        MediumHigh = 192,

        /// <summary>
        /// High
        /// </summary>
        [I18NInformation(I18NLabels.High)]
        High = 255,
        // named by 033, written here; numbers not in the first commit
        On = 256,
        // members named by 047, written here; numbers not in the first commit
        Custom = 257,
        Dimmed = 258
    }
}
