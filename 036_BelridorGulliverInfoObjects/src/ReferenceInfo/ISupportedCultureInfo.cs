namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// ISupportedCultureInfo
    /// </summary>
    public interface ISupportedCultureInfo
    {
        /// <summary>
        /// Culture Name
        /// </summary>
        string CultureName { get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        string DisplayName { get; }
    }
}
