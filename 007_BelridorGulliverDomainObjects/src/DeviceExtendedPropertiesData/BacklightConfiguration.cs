/*
 * A button-and-colour pair used in backlight template settings, compared by its two fields rather
 * than by reference.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData
{
    /// <summary>
    /// Class representing button number and color mapped within button kit or adapter.
    /// </summary>
    public class BacklightConfiguration
    {
        public uint ButtonNumber { get; set; }

        public BacklightColor BacklightColor { get; set; }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj"/>
        public override bool Equals(object? obj)
        {
            BacklightConfiguration? config = obj as BacklightConfiguration;

            // Any other type, including null, compares unequal.
            if (config != null &&
                this.ButtonNumber == config.ButtonNumber &&
                this.BacklightColor == config.BacklightColor)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Combines the same two fields that Equals compares, so equal configurations hash
            // alike in sets and dictionaries.
            return HashCode.Combine(this.ButtonNumber, this.BacklightColor);
        }
    }
}
