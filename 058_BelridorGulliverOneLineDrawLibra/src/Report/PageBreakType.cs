/*
 * Flag set that marks where a page may or must break around a column. Its members are the distinct
 * bits 1, 2 and 4, so they combine with |, and BeforeAndAfterColumn is 1 | 4 = 5. Test values with
 * &, because 5 contains both BeforeColumn and AfterColumn.
 */
using System;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    /// <summary>
    /// This is used for setting when a page can break during report generation
    /// </summary>
    [Flags]
    public enum PageBreakType
    {
        None = 0,

        /// <summary>
        /// This column should be at top of a page.
        /// </summary>
        BeforeColumn = 1,

        /// <summary>
        /// This column should be the last column in a page.
        /// </summary>
        BeforeLinkStart = 2,

        /// <summary>
        /// This column should not be at the end of a page
        /// </summary>
        AfterColumn = 4,

        /// <summary>
        /// This column is both a starting and ending column.
        /// </summary>
        BeforeAndAfterColumn = BeforeColumn | AfterColumn
    }
}
