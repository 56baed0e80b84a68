/*
 * Table model with a title, ordered header cells and ordered data rows, both exposed as read-only
 * views of private lists. Adding a header or a row also sets its ParentTable, which the cells use
 * to compute their indexes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class BelridorTable : IBelridorTable
    {
        private List<BelridorHeader> belridorHeaders;
        private List<BelridorDataRow> belridorDataRows;

        public BelridorTable(string title)
        {
            this.Title = title;
            this.belridorHeaders = new List<BelridorHeader>();
            this.belridorDataRows = new List<BelridorDataRow>();
        }

        public string Title
        {
            get;
            private set;
        }

        public ReadOnlyCollection<BelridorHeader> BelridorHeaders
        {
            get
            {
                return this.belridorHeaders.AsReadOnly();
            }
        }

        public ReadOnlyCollection<BelridorDataRow> BelridorDataRows
        {
            get
            {
                return this.belridorDataRows.AsReadOnly();
            }
        }

        public void AddHeader(BelridorHeader belridorHeader)
        {
            // Headers are not checked for duplicates. A header added twice appears twice and
            // reports its first position as its column index.
            this.belridorHeaders.Add(belridorHeader);
            belridorHeader.ParentTable = this;
        }

        public void AddDataRow(BelridorDataRow belridorDataRow)
        {
            // A row already in the table, compared by reference, is ignored, so its cells keep a
            // single row index.
            if (!this.belridorDataRows.Contains(belridorDataRow))
            {
                this.belridorDataRows.Add(belridorDataRow);
                belridorDataRow.ParentTable = this;
            }
        }

        public void RemoveDataRow(BelridorDataRow belridorDataRow)
        {
            if (this.belridorDataRows.Contains(belridorDataRow))
            {
                // The removed row's ParentTable is cleared.
                this.belridorDataRows.Remove(belridorDataRow);
                belridorDataRow.ParentTable = null;
            }
        }
    }
}
