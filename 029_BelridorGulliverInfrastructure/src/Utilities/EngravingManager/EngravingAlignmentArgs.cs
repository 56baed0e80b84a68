/*
 * Carries the horizontal and vertical alignment, orientation, rotation and mirror settings for an
 * engraving as one value. The constructor stores each argument unchanged, and get-only properties
 * expose them, so an instance cannot change after creation.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    using System.Windows;

    /// <summary>
    /// Engraving alignment arguments.
    /// </summary>
    public class EngravingAlignmentArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngravingAlignmentArgs"/> class.
        /// </summary>
        /// <param name="horizontalAlignment">Horizontal alignment value.</param>
        /// <param name="verticalAlignment">Vertical alignment value.</param>
        /// <param name="orientation">Orientation.</param>
        /// <param name="rotation">Rotation.</param>
        /// <param name="mirror">Mirror.</param>
        public EngravingAlignmentArgs(HorizontalAlignment horizontalAlignment, PhysicalEngravingVerticalAlignment verticalAlignment, string orientation, int rotation, string mirror)
        {
            // No argument is checked or converted, so null orientation or mirror strings and any
            // rotation number are kept exactly as passed.
            this.HorizontalAlignment = horizontalAlignment;
            // The horizontal value uses the WPF System.Windows alignment type, while the vertical
            // value uses PhysicalEngravingVerticalAlignment.
            this.VerticalAlignment = verticalAlignment;
            this.Orientation = orientation;
            this.Rotation = rotation;
            this.Mirror = mirror;
        }

        /// <summary>
        /// Gets the horizontal alignment value.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; }

        /// <summary>
        /// Gets the vertical alignment value.
        /// </summary>
        public PhysicalEngravingVerticalAlignment VerticalAlignment { get; }

        /// <summary>
        /// Gets the orientation.
        /// </summary>
        public string Orientation { get; }

        /// <summary>
        /// Gets the rotation.
        /// </summary>
        public int Rotation { get; }

        /// <summary>
        /// Gets the mirror.
        /// </summary>
        public string Mirror { get; }
    }
}
