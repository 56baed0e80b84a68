/*
 * Converts a cell colour choice to a CadLib colour. Black is built from RGB 0, 0, 0, while gray
 * and white come from the library's named colours.
 */
using WW.Cad.Model;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public static class CellContentColorExtensionMethods
    {
        public static Color GetTableCellColor(this CellContentColor contentColor)
        {
            switch (contentColor)
            {
                case CellContentColor.Black:
                    return Color.CreateFromRgb(0, 0, 0);
                case CellContentColor.Gray:
                    return Colors.Gray;
                case CellContentColor.White:
                    return Colors.White;
                case CellContentColor.Blue:
                    return Color.CreateFromRgb(0, 0, 255);
                case CellContentColor.Yellow:
                    return Color.CreateFromRgb(255, 255, 0);
                
            }

            // Any other value gets the library's default colour.
            return Colors.Default;
        }
    }
}
