/*
 * Settable style values for a table cell: margins, text height, alignment, colour and cell height.
 * Numbers left unset are 0, and enums left unset take their zero value.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class BelridorTableCellStyle
    {
        public double HorizontalMargin
        {
            get;
            set;
        }

        public double VerticalMargin
        {
            get;
            set;
        }

        public double TextHeight
        {
            get;
            set;
        }

        public TableCellAlignment CellAlignment
        {
            get;
            set;
        }

        public CellContentColor Color
        {
            get;
            set;
        }

        public double CellHeight
        {
            get;
            set;
        }
    }
}
