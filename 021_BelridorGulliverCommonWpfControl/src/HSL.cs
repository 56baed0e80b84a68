/*
 * Stores a color as hue, saturation and luminance bytes, in the 0..239 / 0..240 scales that the
 * conversion functions read and write.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
    public struct HSL
    {
        public byte Hue;
        public byte Saturation;
        public byte Lum;

        public HSL(byte H, byte S, byte L)
        {
            Hue = H;
            Saturation = S;
            Lum = L;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", Hue, Saturation, Lum);
        }
    }
}
