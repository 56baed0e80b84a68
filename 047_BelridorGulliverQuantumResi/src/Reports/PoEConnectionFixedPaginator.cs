/*
 * Paginates the PoE report with one fixed page per entry in the writer's PoEReportPages, mapping
 * each page index to the record with the same index.
 */
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PoEConnectionFixedPaginator : FixedPaginator
    {
        public PoEConnectionFixedPaginator(FixedReportDocumentBase poeDocument, PoEConnectionDocumentWriter documentWriter)
            : base(poeDocument, documentWriter) { }

        public override void ComputePageCount()
        {
            System.Collections.IList pages = (reportWriter as PoEConnectionDocumentWriter).PoEReportPages;

            if (pages != null)
            {
                pageCount += pages.Count;
                for (int i = 0; i < pages.Count; i++)
                {
                    pageCache.Add(i, i);
                }
            }
        }

        /// <summary>
        /// Both sizes are the full page size; the report document sets all margins to zero.
        /// </summary>
        protected override Size GetAvailablePageSize() => PageSize;

        protected override Size GetFixedPageSize() => PageSize;
    }
}
