/*
 * Common grid contract shared by the full report grid and by each page. Cells, addressed by row
 * and column, hold ICellContent. The grid also tracks its last used row and column and a list of
 * page breaks by column. A break is recorded with a PageBreakType flag set and looked up again by
 * the same column index.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    /// <summary>
    /// Defines the grid used to arrange the diagram output
    /// </summary>
    public interface IGridBase
    {
        int NumberOfRows { get; }

        int NumberOfColums { get; }

        /// <summary>
        /// Gets all the cells for a particular row
        /// </summary>
        /// <param name="rowNumber">Row required 1 based.</param>
        /// <param name="columnNumber">Column required 1 based</param>
        /// <returns>Cellcontent</returns>
        ICellContent GetCellContent(int rowNumber, int columnNumber);

        IOneLineItem GetFirstOrDefaultOneLineItem(int rowNumber, int columnNumber);

        /// <summary>
        /// The item comes first, then the row and column in the same order as GetCellContent.
        /// </summary>
        void AddItemInCellContent(IOneLineItem cellContent, int rowNumber, int columnNumber);

        ReadOnlyCollection<ICellContent> AllGridContents { get; }

        /// <summary>
        /// IndexOfLastUsedColumn can be set from outside, while IndexOfLastUsedRow cannot.
        /// </summary>
        int IndexOfLastUsedColumn { get; set; }

        int IndexOfLastUsedRow { get; }

        ReadOnlyCollection<PageBreak> PageBreaks { get; }

        void AddPageBreak(PageBreakType breakType, int columnIndex);

        PageBreak GetPageBreak(int columnIndex);

        /// <summary>
        /// This method made public to support Riser report column reduction. Call this method after deleting any column
        /// which updates Max actual column to latest one.
        /// </summary>
        void ResetMaxActualColumn();
    }
}
