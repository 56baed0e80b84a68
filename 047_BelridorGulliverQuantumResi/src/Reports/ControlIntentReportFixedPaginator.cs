/*
 * Paginates the control-intent fixed document with one document page per laid-out control-intent
 * page. It reads the pages from the ControlIntentDocumentWriter and uses the document's page size
 * as both the available and the fixed page size.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Responsible for generating the <see cref="DocumentPage"/> of the control intent report.
    /// </summary>
    public class ControlIntentReportFixedPaginator : FixedPaginator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlIntentReportFixedPaginator" /> class.
        /// </summary>
        /// <param name="controlIntentReportDocument">The control intent report document.</param>
        /// <param name="documentWriter">The document writer.</param>
        public ControlIntentReportFixedPaginator(FixedReportDocumentBase controlIntentReportDocument, ControlIntentDocumentWriter documentWriter)
            : base(controlIntentReportDocument, documentWriter, null)
        {
        }

        /// <summary>
        /// Computes the page count.
        /// </summary>
        public override void ComputePageCount()
        {
            // The cast requires the writer to be a ControlIntentDocumentWriter; a null page list
            // leaves the count and cache untouched.
            var dxfCollection = ((ControlIntentDocumentWriter)reportWriter).ControlIntentPages;
            if (dxfCollection != null)
            {
                // Adds to pageCount rather than setting it. With 4 pages, the cache entries 0→0
                // through 3→3 map each page index to the same data index.
                pageCount += dxfCollection.Count;
                for (var i = 0; i < dxfCollection.Count; i++)
                {
                    pageCache.Add(i, i);
                }
            }
        }

        /// <summary>
        /// Gets the available size of the page.
        /// </summary>
        /// <returns>Size.</returns>
        protected override Size GetAvailablePageSize()
        {
            // The available size and the fixed size are both the full page size, matching the
            // document's zero margins.
            return PageSize;
        }

        /// <summary>
        /// Gets the size of the fixed page.
        /// </summary>
        /// <returns>Size.</returns>
        protected override Size GetFixedPageSize()
        {
            return PageSize;
        }
    }
}
