/*
 * Paginates the one-line viewer document. The page count comes from the pages held by the
 * OneLineDocumentWriter, each page index maps to itself, and no cover page is printed.
 */
using System.Collections;
using System.Windows;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class OneLineReportFixedPaginator : FixedPaginator
    {
        public OneLineReportFixedPaginator(FixedReportDocumentBase oneLineReportDocument, OneLineDocumentWriter documentWriter) : base(oneLineReportDocument, documentWriter, null)
        { }

        public override void ComputePageCount()
        {
            IList onelinePages = ((OneLineDocumentWriter)reportWriter).OneLinePages;
            if (onelinePages != null)
            {
                // Adds to any existing pageCount; null OneLinePages leaves the count and cache
                // unchanged.
                pageCount = pageCount + onelinePages.Count;

                for (int i = 0; i < onelinePages.Count; i++)
                {
                    // Identity map, so page i shows item i.
                    pageCache.Add(i, i);
                }
            }
        }

        protected override Size GetAvailablePageSize()
        {
            // The size comes from the document's page kind, so the document must be a
            // OneLineReportFixedDocument.
            return ((Document as OneLineReportFixedDocument).PageSizeType).GetPageSize();
        }

        protected override bool PrintCoverPage
        {
            get { return false; }
        }

        protected override Size GetFixedPageSize()
        {
            return this.PageSize;
        }
    }
}
