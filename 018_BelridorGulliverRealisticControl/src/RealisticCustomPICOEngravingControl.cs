/*
 * An engraving control whose engraving font is always NonWindowsFonts.OpenSansFont.
 */
using Belridor.Gulliver.WpfResources;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    public class RealisticCustomPICOEngravingControl : RealisticEngravingControl
    {
        public override FontFamily EngravingFontFamily
        {
            get { return NonWindowsFonts.OpenSansFont; }
        }
    }
}
