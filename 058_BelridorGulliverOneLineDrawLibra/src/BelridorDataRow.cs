/*
 * One data row of a BelridorTable: an ordered list of cells, a height and a back-reference to the
 * table that holds it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class BelridorDataRow
    {
        private List<BelridorTableCellContent> rowData;

        public BelridorDataRow()
        {
            this.rowData = new List<BelridorTableCellContent>();
        }

        public ReadOnlyCollection<BelridorTableCellContent> RowData
        {
            get
            {
                return this.rowData.AsReadOnly();
            }
        }

        public BelridorTable ParentTable
        {
            get;
            set;
        }

        public double Height
        {
            get;
            set;
        }
        public void AddCellData(BelridorTableCellContent dataToAdd)
        {
            // Adding a cell also points it back at this row, which is how the cell derives its
            // table and its indexes. The same cell can be added twice.
            this.rowData.Add(dataToAdd);
            dataToAdd.ParentRow = this;
        }
    }
}
