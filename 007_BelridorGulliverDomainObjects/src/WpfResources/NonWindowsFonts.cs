/*
 * Written here from its callers, 007's EngravingTextLengthRule and 018's RealisticCustomPICOEngravingControl.
 * The first commit ships no font file: each member is the installed family of that name (a plain family name).
 */
namespace Belridor.Gulliver.WpfResources
{
    public static class NonWindowsFonts
    {
        private const string OpenSansFamilyName = "Open Sans";

        public static System.Windows.Media.FontFamily OpenSansFont => new System.Windows.Media.FontFamily(OpenSansFamilyName);

        public static System.Drawing.FontFamily OpenSansFontForMeasurement => new System.Drawing.FontFamily(OpenSansFamilyName);
    }
}
