using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for the Keypad backlight controlType
    /// </summary>
    public enum LevelValuesForPalladiomKeypadBacklightBrightness : int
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
        Low = 25,

        /// <summary>
        /// Medium
        /// </summary>
        [I18NInformation(I18NLabels.Medium)]
        Medium = 50,

        /// <summary>
        /// MediumHigh
        /// </summary>
        [I18NInformation(I18NLabels.MediumHigh)]
        MediumHigh = 75,

        /// <summary>
        /// High
        /// </summary>
        [I18NInformation(I18NLabels.High)]
        High = 100,

        /// <summary>
        /// Custom Level
        /// </summary>
        [I18NInformation(I18NLabels.CustomLightLevel)]
        CustomLevel = 255,
    }
}
