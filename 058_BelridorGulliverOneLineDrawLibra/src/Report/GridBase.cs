/*
 * Stores one-line items in a two-dimensional array of cells, creates each cell's content on first
 * insert, and remembers the highest row and column that ever received an item. It also keeps page
 * breaks in insertion order, exposes them through a read-only view, and looks them up by column.
 * Derived grids such as Grid allocate the array themselves and override insertion so they can grow
 * it before the base insert runs.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    public class GridBase : IGridBase
    {
        /// <summary>
        /// Null entries mean an empty cell. The parameterless constructor leaves this array
        /// unallocated, so a derived class must assign it before any cell access.
        /// </summary>
        protected ICellContent[,] gridData;
        /// <summary>
        /// -1 means no item has been inserted yet. Both maxima only grow through the property
        /// setters below.
        /// </summary>
        int maxActualInsertColumn = -1;
        int maxActualInsertRow = -1;

        List<PageBreak> pageBreaks = new List<PageBreak>();

        public GridBase()
        {
            this.NumberOfRows = 0;
            this.NumberOfColums = 0;
            // The read-only view wraps the live list, so breaks added later through AddPageBreak
            // show up in it without rebuilding the view.
            this.PageBreaks = new ReadOnlyCollection<PageBreak>(pageBreaks);
        }

        /// <summary>
        /// The array must hold at least two entries: index 0 is the row count and index 1 the
        /// column count.
        /// </summary>
        public GridBase(int[] dimensions) : this(dimensions[0], dimensions[1])
        {
            
        }

        public GridBase(int numberOfRows, int numberOfColumns)
        {
            this.NumberOfRows = numberOfRows;
            this.NumberOfColums = numberOfColumns;
            this.gridData = new ICellContent[numberOfRows, numberOfColumns];
            this.PageBreaks = new ReadOnlyCollection<PageBreak>(pageBreaks);
        }

        #region Properties
        public int NumberOfRows { get; protected set; }
        public int NumberOfColums { get; protected set; }
        /// <summary>
        /// Walks row by row, so cell (r, c) lands at position r * NumberOfColums + c. Empty cells
        /// are included as null entries, which keeps that position mapping intact.
        /// </summary>
        public virtual ReadOnlyCollection<ICellContent> AllGridContents
        {
            get
            {
                List<ICellContent> allContents = new List<ICellContent>();
                for (int i = 0; i < this.NumberOfRows; i++)
                {
                    for (int j = 0; j < this.NumberOfColums; j++)
                    {
                        allContents.Add(this.gridData[i, j]);
                    }
                }
                return allContents.AsReadOnly();
            }
        }

        public int IndexOfLastUsedColumn
        {
            get
            {
                return maxActualInsertColumn;
            }
            // Values lower than the current maximum are ignored; for example, setting 3 after 7
            // leaves 7. Only ResetMaxActualColumn moves the maximum back down.
            set
            {
                if (value > maxActualInsertColumn)
                    maxActualInsertColumn = value;
            }
        }

        public int IndexOfLastUsedRow
        {
            get
            {
                return maxActualInsertRow;
            }
            private set
            {
                if (value > maxActualInsertRow)
                    maxActualInsertRow = value;
            }
        }
        #endregion

        #region Public Methods
        public ICellContent GetCellContent(int rowNumber, int columnNumber)
        {
            return this.gridData[rowNumber, columnNumber];
        }

        /// <summary>
        /// This base version never grows the grid, so an out-of-range index throws from the array
        /// access.
        /// </summary>
        public virtual void AddItemInCellContent(IOneLineItem item, int rowNumber, int columnNumber)
        {
            ICellContent content = this.gridData[rowNumber, columnNumber];
            if (content == null)
            {
                content = new CellContent();
                this.gridData[rowNumber, columnNumber] = content;
            }
            content.AddItem(item);

            // Recorded after the item is stored, so the maxima only reflect inserts that reached
            // this point.
            IndexOfLastUsedColumn = columnNumber;
            IndexOfLastUsedRow = rowNumber;
        }

        public void ResetMaxActualColumn()
        {
            maxActualInsertColumn = -1;
        }
        #endregion

        #region Public Methods
        public bool IsCellValid(int rowNumber, int columnNumber)
        {
            if (rowNumber < 0 || columnNumber < 0 ||
                rowNumber >= NumberOfRows || columnNumber >= NumberOfColums)
                return false;

            return true;
        }

        /// <summary>
        /// Returns null both for a cell that was never written and for a cell whose item list is
        /// empty.
        /// </summary>
        public IOneLineItem? GetFirstOrDefaultOneLineItem(int rowNumber, int columnNumber)
        {
            IOneLineItem? firstItem = null;
            ICellContent? cell = GetCellContent(rowNumber, columnNumber);

            if (cell != null)
            {
                firstItem = cell.Items.FirstOrDefault();
            }

            return firstItem;
        }

        #region PageBreaks
        public ReadOnlyCollection<PageBreak> PageBreaks { get; private set; }
        /// <summary>
        /// The index is stored as the break's ColumnIndex whatever the break type, and that is the
        /// only field GetPageBreak searches.
        /// </summary>
        public void AddPageBreak(PageBreakType breakType, int indexOfRowOrColumn)
        {
            pageBreaks.Add(new PageBreak(breakType, indexOfRowOrColumn));
        }
        public PageBreak GetPageBreak(int columnIndex)
        {
            // If several breaks share a column, the one added earliest wins.
            PageBreak pageBreak = pageBreaks.Where(pageBreak=>pageBreak.ColumnIndex == columnIndex).FirstOrDefault();
            if (pageBreak == null)
            {
                // Callers get the shared None instance instead of null, so they can test BreakType
                // without a null check.
                pageBreak = PageBreak.None;
            }
            return pageBreak;
        }
#endregion
        #endregion
    }
}
