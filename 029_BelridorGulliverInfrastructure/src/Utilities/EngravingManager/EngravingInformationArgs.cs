/*
 * Holds the text, font name, style, variant, size and color for one engraving as a value that
 * cannot change after construction. EngravingIconInfoArgs builds on it by adding an icon position.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>
    /// Engraving information arguments.
    /// </summary>
    public class EngravingInformationArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngravingInformationArgs"/> class.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="fontName">Font name.</param>
        /// <param name="fontStyle">Font style.</param>
        /// <param name="color">Color.</param>
        /// <param name="fontVariant">Font variant.</param>
        /// <param name="fontSize">Font size.</param>
        public EngravingInformationArgs(string text, string fontName, string fontStyle, string color, string fontVariant, float fontSize)
        {
            // Every value is stored exactly as passed, with no null or range checks, so an empty
            // text or a zero or negative font size is accepted.
            this.Text = text;
            this.FontName = fontName;
            this.FontStyle = fontStyle;
            this.Color = color;
            this.FontVariant = fontVariant;
            // Font size is a float, unlike the string-typed style, variant and color, so
            // fractional sizes are kept.
            this.FontSize = fontSize;
        }

        /// <summary>
        /// Gets text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets font name.
        /// </summary>
        public string FontName { get; }

        /// <summary>
        /// Gets font style.
        /// </summary>
        public string FontStyle { get; }

        /// <summary>
        /// Gets color.
        /// </summary>
        public string Color { get; }

        /// <summary>
        /// Gets font variant.
        /// </summary>
        public string FontVariant { get; }

        /// <summary>
        /// Gets font size.
        /// </summary>
        public float FontSize { get; }
    }
}
