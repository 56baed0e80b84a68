/*
 * Describes a page break of a given type placed at a column index.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    public class PageBreak
    {
        /// <summary>
        /// Sentinel that GridBase.GetPageBreak returns when no break matches; its -1 index never
        /// equals a real column.
        /// </summary>
        public static readonly PageBreak None = new PageBreak(PageBreakType.None, -1);

        public PageBreak(PageBreakType breakType, int columnIndex)
        {
            this.BreakType = breakType;
            this.ColumnIndex = columnIndex;
        }

        #region Properties
        public PageBreakType BreakType { get; private set; }
        public int ColumnIndex { get; private set; }
        #endregion
    }
}
