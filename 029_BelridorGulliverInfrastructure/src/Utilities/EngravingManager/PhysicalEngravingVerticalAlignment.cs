namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>
    /// Specifies the vertical alignment of physical engraving.
    /// </summary>
    public enum PhysicalEngravingVerticalAlignment
    {
        /// <summary>
        /// The top edge of the text.
        /// </summary>
        Top,

        /// <summary>
        /// The center of the text.
        /// </summary>
        Center,

        /// <summary>
        /// The bottom edge of the text.
        /// </summary>
        Bottom,

        /// <summary>
        /// The middle edge of the text.
        /// </summary>
        Middle
    }
}
