/*
 * Translates the two ends of a connection from grid coordinates into page coordinates. A grid cell
 * is a pair whose key is the row and whose value is the column. The row carries over unchanged,
 * while the column is looked up in the page's sections to find which section holds it and its
 * position within that section. The connection creators pass the resulting section and column
 * indexes to ConnectionPointCalculator.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class ConnectionEndPointIndexes
    {
        private int sourceCellRowIndexInGrid;
        private int sourceCellColumnIndexInGrid;
        private int sourceCellColumnIndexInPage;
        private int sourceCellRowIndexInPage;

        private int destinationCellRowIndexInGrid;
        private int destinationCellColumnIndexInGrid;
        private int destinationCellColumnIndexInPage;
        private int destinationCellRowIndexInPage;

        private int sourceCellSectionIndexInPage;
        private int destinationCellSectionIndexInPage;

        public int SourceCellRowIndexInGrid { get { return sourceCellRowIndexInGrid; } }

        public int SourceCellColumnIndexInGrid { get { return sourceCellColumnIndexInGrid; } }

        public int SourceCellColumnIndexInPage { get { return sourceCellColumnIndexInPage; } }

        public int SourceCellRowIndexInPage { get { return sourceCellRowIndexInPage; } }

        public int DestinationCellRowIndexInGrid { get { return destinationCellRowIndexInGrid; } }

        public int DestinationCellColumnIndexInGrid { get { return destinationCellColumnIndexInGrid; } }

        public int DestinationCellColumnIndexInPage { get { return destinationCellColumnIndexInPage; } }

        public int DestinationCellRowIndexInPage { get { return destinationCellRowIndexInPage; } }

        public int SourceCellSectionIndexInPage { get { return sourceCellSectionIndexInPage; } }

        public int DestinationCellSectionIndexInPage { get { return destinationCellSectionIndexInPage; } }

        /// <summary>
        /// Takes the end cells from the connection line's FromCell and ToCell.
        /// </summary>
        public ConnectionEndPointIndexes(Interfaces.IPage page, IConnectionLine connectionLine) : this(page, connectionLine.FromCell, connectionLine.ToCell) { }

        public ConnectionEndPointIndexes(Interfaces.IPage page, KeyValuePair<int, int> fromCell, KeyValuePair<int, int> toCell)
        {
            sourceCellRowIndexInGrid = fromCell.Key;
            sourceCellColumnIndexInGrid = fromCell.Value;

            destinationCellRowIndexInGrid = toCell.Key;
            destinationCellColumnIndexInGrid = toCell.Value;

            // Picks the first section whose grid column list contains the source column. When none
            // does, FirstOrDefault yields a pair with a null section, which is handled below.
            // Example: if section 1 lists grid columns 4, 5 and 6, grid column 5 maps to section
            // 1, page column 1.
            KeyValuePair<int, PageSection> sourceSectionPair = page.Sections
                .Where((KeyValuePair<int, PageSection> sectionToColumnIndexes) =>
                              {
                                  return sectionToColumnIndexes.Value.ColumnIndexesFromGrid.Contains(sourceCellColumnIndexInGrid);
                              })
                .FirstOrDefault();

            // A column not found on this page falls back to section 0, column 0, so later lookups
            // use the first cell.
            if (sourceSectionPair.Value == null)
            {
                sourceCellColumnIndexInPage = 0;
                sourceCellSectionIndexInPage = 0;
            }
            else
            {
                sourceCellSectionIndexInPage = sourceSectionPair.Key;
                sourceCellColumnIndexInPage = sourceSectionPair.Value.ColumnIndexesFromGrid.IndexOf(sourceCellColumnIndexInGrid);
                // A -1 from IndexOf is clamped to 0, the same as the not-found case.
                if (sourceCellColumnIndexInPage == -1) sourceCellColumnIndexInPage = 0;
            }

            // Rows are the same on the grid and on the page; only columns are split into sections.
            sourceCellRowIndexInPage = sourceCellRowIndexInGrid;

            // Same lookup for the destination column, with the same fallbacks to section 0 and
            // column 0.
            KeyValuePair<int, PageSection> destinationSectionPair = page.Sections
                .Where((KeyValuePair<int, PageSection> sectionToColumnIndexes) =>
                {
                    return sectionToColumnIndexes.Value.ColumnIndexesFromGrid.Contains(destinationCellColumnIndexInGrid);
                })
                .FirstOrDefault();


            if (destinationSectionPair.Value == null)
            {
                destinationCellColumnIndexInPage = 0;
                destinationCellSectionIndexInPage = 0;
            }
            else
            {
                destinationCellSectionIndexInPage = destinationSectionPair.Key;
                destinationCellColumnIndexInPage = destinationSectionPair.Value.ColumnIndexesFromGrid.IndexOf(destinationCellColumnIndexInGrid);
                if (destinationCellColumnIndexInPage == -1) destinationCellColumnIndexInPage = 0;
            }

            destinationCellRowIndexInPage = destinationCellRowIndexInGrid;
        }
    }
}
