/*
 * Stores a color as three bytes (red, green, blue). `ExtendedColor` keeps its RGB form in this
 * struct, and the HSL conversion functions take and return it by value.
 */
using System.Windows;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// RGB struct to represent RGB values (RGB color schema)
    /// </summary>
    public struct RGB
    {
        /// <summary>
        /// Red value {Min:0|Max:255}
        /// </summary>
        public byte Red;

        /// <summary>
        /// Green value {Min:0|Max:255}
        /// </summary>
        public byte Green;

        /// <summary>
        /// Blue value {Min:0|Max:255}
        /// </summary>
        public byte Blue;

        public RGB(byte R, byte G, byte B)
        {
            Red = R;
            Green = G;
            Blue = B;
        }
        public override string ToString()
        {
            // Formats as "(r, g, b)", for example "(255, 0, 0)".
            return string.Format("({0}, {1}, {2})", Red, Green, Blue);
        }
    }
}
