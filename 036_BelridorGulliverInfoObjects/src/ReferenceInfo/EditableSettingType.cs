using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// List of editable setting types.
    /// </summary>
    public enum EditableSettingType
    {
        /// <summary>
        /// Unknown setting.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Intensity settings.
        /// </summary>
        [I18NInformation(738)]
        Intensity = 1,

        /// <summary>
        /// Color settings.
        /// </summary>
        [I18NInformation(20327)]
        Color,

        /// <summary>
        /// Shade preset settings.
        /// </summary>
        [I18NInformation(3551)]
        ShadePreset,

        /// <summary>
        /// Vibrancy
        /// </summary>
        [I18NInformation(32771)]
        Vibrancy,
        // named by 033, written here; numbers not in the first commit
        ColorSwatch = 5,
        Level = 6,
        // members named by 047, written here; numbers not in the first commit
        Keypad = 7,
        Shade = 8
    }
}
