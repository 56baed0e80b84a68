/*
 * The full report grid that a page breaker splits. It adds a layout type, row and column groups,
 * and the connection list to the common grid contract.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    /// <summary>
    /// Unlike IPage, whose Connections are read-only, this grid has settable connection and group
    /// lists, so callers can replace them whole.
    /// </summary>
    public interface IGrid : IGridBase
    {
        /// <summary>
        /// How data is stored on the grid.
        /// </summary>
        GridType GridType { get; }

        /// <summary>
        /// This is the group associated with this grid.
        /// </summary>
        IList<IGroup> RowGroups { get; set; }

        /// <summary>
        /// This is the column group associated with this grid.
        /// </summary>
        IList<IGroup> ColumnGroups { get; set; }


        /// <summary>
        /// These are the connection lines between two things associated with a report
        /// </summary>
        IList<IConnectionLine> Connections { get; set; }

        /// <summary>
        /// Extends the grid if required. Infinite numbers of rows but not columns. Because of this, any movement
        /// done via this method will only occur horizontally.
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="columnNumber"></param>
        void ExtendfRequired(int rowNumber, int columnNumber);
    }
}
