/*
 * Cell of a BelridorTable with a content type, a value, a style and row and column spans. The cell
 * does not store its position. Its row index comes from the parent row's place in the table and
 * its column index from its place in the row, so both change as rows and cells are added or
 * removed.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class BelridorTableCellContent
    {
        public BelridorTableCellContent(CellContentType cellContentType, object cellValue, BelridorTableCellStyle cellStyle, int rowSpan = 1, int colSpan = 1)
        {
            this.CellContentType = cellContentType;
            this.CellValue = cellValue;
            this.CellStyle = cellStyle;
            this.RowSpan = rowSpan;
            this.ColSpan = colSpan;
        }

        public CellContentType CellContentType
        {
            get;
            private set;
        }

        public object CellValue
        {
            get;
            private set;
        }

        public BelridorTableCellStyle CellStyle
        {
            get;
            private set;
        }

        public virtual int RowIndex
        {
            get
            {
                if (this.ParentTable != null)
                {
                    // Offset by 2 so that data rows follow the header row at index 1: the first
                    // data row is 2 and the third is 4. A cell whose row has no table gives -1.
                    return this.ParentTable.BelridorDataRows.IndexOf(this.ParentRow) + 2;
                }
                return -1;
            }
        }

        public virtual int ColumnIndex
        {
            get
            {
                if (this.ParentRow != null)
                {
                    // The column index is the cell's position among the row's cells, 0 for the
                    // first, or -1 while the cell has no row.
                    return this.ParentRow.RowData.IndexOf(this);
                }
                return -1;
            }
        }

        public int RowSpan
        {
            get;
            private set;
        }

        public int ColSpan
        {
            get;
            private set;
        }

        public BelridorDataRow ParentRow
        {
            get;
            set;
        }

        public virtual BelridorTable ParentTable
        {
            get
            {
                if (this.ParentRow != null)
                {
                    return this.ParentRow.ParentTable;
                }
                return null;
            }
            // The setter discards the value, so a plain cell's table always comes from its row;
            // BelridorHeader overrides this to keep its own.
            set
            {
            }

        }
    }
}
