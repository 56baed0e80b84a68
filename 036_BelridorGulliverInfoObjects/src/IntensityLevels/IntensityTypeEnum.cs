namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Different types of intensity
    /// </summary>
    public enum IntensityTypeEnum
    {
        /// <summary>
        /// Unknown, this is useful because we KEEP changing it.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Backlight controlling changes.
        /// </summary>
        Backlight = 1,

        /// <summary>
        /// Status bar controlling
        /// </summary>
        Status = 2
    }
}
