/*
 * Header cell of a BelridorTable that also carries its own column width.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class BelridorHeader : BelridorTableCellContent
    {
        public BelridorHeader(CellContentType cellContentType, object cellValue, BelridorTableCellStyle cellStyle, double width, int rowSpan = 1, int colSpan = 1)
            : base(cellContentType, cellValue, cellStyle, rowSpan, colSpan)
        {
            this.Width = width;
        }
        public override int RowIndex
        {
            get
            {
                // Headers always sit in row 1, and data rows start at 2.
                return 1;
            }
        }

        public override int ColumnIndex
        {
            get
            {
                if (this.ParentTable != null)
                {
                    // The column index is the header's position in the table's header list, or -1
                    // until AddHeader has attached it.
                    return this.ParentTable.BelridorHeaders.IndexOf(this);
                }
                return -1;
            }
        }

        /// <summary>
        /// Stores the table itself, because the base setter discards the value and headers have no
        /// parent row.
        /// </summary>
        public override BelridorTable ParentTable
        {
            get;
            set;
        }

        public double Width
        {
            get;
            private set;
        }
    }
}
