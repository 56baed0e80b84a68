/*
 * Extends the engraving text settings with an icon position. It passes the six shared text and
 * font values to EngravingInformationArgs and keeps the position as a get-only string.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>
    /// Engraving icon information arguments.
    /// </summary>
    public class EngravingIconInfoArgs : EngravingInformationArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngravingIconInfoArgs"/> class.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="fontName">Font name.</param>
        /// <param name="fontStyle">Font style.</param>
        /// <param name="color">Color.</param>
        /// <param name="fontVariant">Font variant.</param>
        /// <param name="fontSize">Font size.</param>
        /// <param name="iconPosition">Icon position.</param>
        public EngravingIconInfoArgs(string text, string fontName, string fontStyle, string color, string fontVariant, float fontSize, string iconPosition)
            : base(text, fontName, fontStyle, color, fontVariant, fontSize)
        {
            // Stored without checks after the base constructor has set the other values, so a null
            // position is kept as given.
            this.IconPosition = iconPosition;
        }

        /// <summary>
        /// Gets icon position.
        /// </summary>
        public string IconPosition { get; }
    }
}
