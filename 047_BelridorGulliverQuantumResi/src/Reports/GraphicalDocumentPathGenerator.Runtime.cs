/*
 * Works out how many report-package pages come before and after this document. It then runs one
 * export with those counts and returns the single resulting file path. Subclasses choose the
 * export provider through GetExportProvider.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class GraphicalDocumentPathGenerator : IExportablePathGenerator
    {
        protected abstract IFloorPlanExportProvider GetExportProvider(int pagesBefore, int pagesAfter);

        public IList<string> GenerateDocumentPaths(Paginator paginator)
        {
            List<string> pathList = new List<string>();

            // For example, if the document starts on package page 5 and spans 3 of 20 pages,
            // pagesBefore is 4. pagesAfter is then 20 - (4 + 3) = 13.
            int pagesBefore = paginator.Document.StartingPageNumberInReportPackage - 1;
            int pagesAfter = paginator.Document.TotalPageCountInReport - (pagesBefore + paginator.PageCount);

            // Export() with no argument writes to a new temp file, and that file path is the only
            // entry in the list.
            string path = GetExportProvider(pagesBefore, pagesAfter).Export();
            pathList.Add(path);
            return pathList;
        }
    }
}
