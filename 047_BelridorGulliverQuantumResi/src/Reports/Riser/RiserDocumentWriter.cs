/*
 * Prints riser reports with one riser per fixed page. The writer treats each data row as a page.
 * It asks the RiserReportFixedDocument for riser content sized to the page and places that in the
 * grid's single cell. The paginator takes its page count from the writer's rows and maps each page
 * index to the row with the same index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserDocumentWriter : OneRecordPerPageDocumentWriter
    {
        public RiserDocumentWriter(FixedReportDocumentBase reportDocument, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, double contentWidth, bool writePageContentAsync)
            : base(reportDocument, dataRows, columnAccessors, contentWidth, writePageContentAsync)
        {
        }

        public IList RiserPages
        {
            get { return dataRows; }
        }
        public override DocumentPaginator DocumentPaginator
        {
            get
            {
                // A new paginator is created on every read of this property.
                return new RiserFixedPaginator(reportDocument, this);
            }
        }

        protected object GetPageModel(int pageNumber, Size size)
        {
            var riserFixedDocument = reportDocument as RiserReportFixedDocument;
            var result = GetPageModel(pageNumber) as IRiserViewData;
            return riserFixedDocument.GetRiserContent(result, size);
        }

        protected override int AddContents(Grid grid, int startRecord, Size size)
        {
            UIElement uiElement = (UIElement)GetPageModel(startRecord, size);
            AddCell(grid, 0, 0, uiElement);
            return 0;
        }
    }

    public class RiserFixedPaginator : FixedPaginator
    {
        public RiserFixedPaginator(FixedReportDocumentBase riserDocument, RiserDocumentWriter documentWriter)
            : base(riserDocument, documentWriter, null)
        {
        }
        public override void ComputePageCount()
        {
            var risers = ((RiserDocumentWriter)reportWriter).RiserPages;
            if (risers != null)
            {
                // Adds to any count already held, and pageCache maps page i to record i, so five
                // risers yield pages 0 to 4 showing records 0 to 4.
                pageCount += risers.Count;

                for (int i = 0; i < risers.Count; i++)
                {
                    pageCache.Add(i, i);
                }
            }
        }

        /// <summary>
        /// Both sizes are the full PageSize, so nothing beyond the page itself is reserved.
        /// </summary>
        protected override Size GetAvailablePageSize()
        {
            return PageSize;
        }
        protected override Size GetFixedPageSize()
        {
            return PageSize;
        }
    }
}
