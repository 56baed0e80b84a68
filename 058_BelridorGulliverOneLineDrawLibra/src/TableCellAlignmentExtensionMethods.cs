/*
 * Converts the project's table cell alignment to the CadLib CellAlignment of the same name, with
 * one case for each position in the three-by-three grid.
 */
using WW.Cad.Model;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public static class TableCellAlignmentExtensionMethods
    {
        public static CellAlignment GetTableCellAlignment(this TableCellAlignment tableCellAlignment)
        {
            switch (tableCellAlignment)
            {
                case TableCellAlignment.TopLeft:
                    return CellAlignment.TopLeft;
                case TableCellAlignment.TopCenter:
                    return CellAlignment.TopCenter;
                case TableCellAlignment.TopRight:
                    return CellAlignment.TopRight;
                case TableCellAlignment.MiddleLeft:
                    return CellAlignment.MiddleLeft;
                case TableCellAlignment.MiddleCenter:
                    return CellAlignment.MiddleCenter;
                case TableCellAlignment.MiddleRight:
                    return CellAlignment.MiddleRight;
                case TableCellAlignment.BottomLeft:
                    return CellAlignment.BottomLeft;
                case TableCellAlignment.BottomCenter:
                    return CellAlignment.BottomCenter;
                case TableCellAlignment.BottomRight:
                    return CellAlignment.BottomRight;
            }

            // Any value not matched above, such as one cast from an undefined number, falls back
            // to top-left, the same result as TopLeft.
            return CellAlignment.TopLeft;
        }
    }
}
