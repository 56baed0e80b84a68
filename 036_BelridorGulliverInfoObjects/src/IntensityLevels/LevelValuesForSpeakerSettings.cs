namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for speaker settings.
    /// </summary>
    public enum LevelValuesForSpeakerSettings : byte
    {
        /// <summary>
        /// On
        /// </summary>
        On = 0,

        /// <summary>
        /// Off
        /// </summary>
        Off = 1,
        // named by 033, written here; numbers not in the first commit
        Muted = 2,
        MutedButClick = 3,
        // members named by 047, written here; numbers not in the first commit
        Mute = 4
    }
}
