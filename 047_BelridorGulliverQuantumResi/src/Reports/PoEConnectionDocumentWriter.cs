/*
 * Writes the PoE report to the document viewer with one page-data record per page. For each page
 * it asks the owning report document to build that page's content at the page size, then places
 * the content in the grid's single cell.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    using PoEConnection;

    public class PoEConnectionDocumentWriter : OneRecordPerPageDocumentWriter
    {
        public PoEConnectionDocumentWriter(FixedReportDocumentBase reportDocument, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, double contentWidth, bool writePageContentAsync)
            : base(reportDocument, dataRows, columnAccessors, contentWidth, writePageContentAsync)
        { }

        public IList PoEReportPages => dataRows;

        public override DocumentPaginator DocumentPaginator => new PoEConnectionFixedPaginator(reportDocument, this);

        /// <summary>
        /// Requires the writer's document to be a PoEConnectionReportDocument; the record at
        /// pageNumber is passed to it as IPoEViewData.
        /// </summary>
        protected object GetPageModel(int pageNumber, Size size) => (reportDocument as PoEConnectionReportDocument).GetPoEReportContent(GetPageModel(pageNumber) as IPoEViewData, size);

        protected override int AddContents(Grid grid, int startRecord, Size size)
        {
            UIElement poeReportContent = (UIElement)GetPageModel(startRecord, size);
            AddCell(grid, 0, 0, poeReportContent);
            // Returns the index it was given unchanged.
            return startRecord;
        }
    }
}
