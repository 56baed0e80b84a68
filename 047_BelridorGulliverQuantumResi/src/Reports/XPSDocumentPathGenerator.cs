/*
 * Writes each page of a paginator to its own temporary XPS file at landscape page size, disposing
 * each page after writing it and forcing a garbage collection every ten pages to limit memory held
 * by rendered pages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    using QuantumResi.Common;
    using System.Windows;
    using UIFramework.WpfCore.Utils;
    using UIFramework.WpfCore;

    public class XPSDocumentPathGenerator : IExportablePathGenerator
    {
        private const uint XpsPageCountForGC = 10;

        public IList<string> GenerateDocumentPaths(Paginator paginator)
        {
            IList<string> paths = new List<string>();
            for (int index = 0; index < paginator.PageCount; index++)
            {
                GenarateXpsPathForIndex(paginator, paths, index);
            }

            return paths;
        }

        private void GenarateXpsPathForIndex(Paginator paginator, IList<string> paths, int index)
        {
            // Collects before pages 10, 20, 30 and so on, never before page 0; for a 25-page
            // paginator that means two collections.
            if (index > 0 && index % XpsPageCountForGC == 0)
            {
                GC.Collect();
            }

            string filePath = UtilityFunctions.GetTempXPSFileName(paths);
            FixedPage fixedPage = paginator.GetFixedPage(index);
            UtilityFunctions.WriteToXPSFile(fixedPage, filePath, Constants.LANDSCAPE_PAGE_SIZE);
            // Each rendered page is released before the next one is fetched.
            UtilityFunctions.DisposeFixedPage(fixedPage);
        }
    }
}
