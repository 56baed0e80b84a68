/*
 * Paginator for the preview document whose export list is a single path, empty until
 * SetDocumentPath sets it.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Reports.SpecSheets
{
    public class ReportPreviewPaginator : ReportPaginator
    {
        private string documentPath = string.Empty;

        public ReportPreviewPaginator(ReportDocumentBase reportDoc) : base(reportDoc)
        {
        }
        public void SetDocumentPath(string docPath)
        {
            this.documentPath = docPath;
        }

        /// <summary>
        /// GetDocumentPathsForExport
        /// </summary>
        /// <returns></returns>
        public override IList<string> GetDocumentPathsForExport()
        {
            // Always exactly one entry, even when no path was set, in which case that entry is an
            // empty string.
            return new List<string> { documentPath};
        }
    }
}
