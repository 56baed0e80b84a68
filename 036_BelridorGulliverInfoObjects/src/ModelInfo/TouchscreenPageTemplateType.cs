namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Touchscreen Page Template type.
    /// </summary>
    public enum TouchscreenPageTemplateType
    {
        /// <summary>
        /// PageTemplateKeypadButtons
        /// </summary>
        KeypadButtons = 2,

        /// <summary>
        /// PageTemplateDimmedZone
        /// </summary>
        DimmedZone = 3,

        /// <summary>
        /// Audio Keypad With Volume Controller
        /// </summary>
        AudioKeypadWithVolumeController = 11,

        /// <summary>
        /// CD MP3 Keypad With Volume Controller
        /// </summary>
        CDMp3KeypadWithVolumeController = 12,

        /// <summary>
        /// Radio Keypad With Volume Controller
        /// </summary>
        RadioKeypadWithVolumeController = 13,

        /// <summary>
        /// Switched Zone
        /// </summary>
        SwitchedZone = 10,
        // members named by 007, written here; numbers not in the first commit
        Audio = 14,
        // named by 033, written here; numbers not in the first commit
        TouchscreenKeypad = 15
    }
}
