/*
 * The in-process XPS to PDF conversion (InProcessXpsToPdfConverter, the background service's converter): making one is
 * the whole conversion. Each XPS file is read with ABCpdf, behind 029's licensed ABCPDFDoc as every PDF of the program
 * is, and appended in order to one document that is saved at the destination; the saved PDF is then opened when asked.
 * The one caller combines the files; no caller asks for separate outputs, so none are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class XPSToPDF
    {
        public XPSToPDF(IReadOnlyList<string> xpsFilePaths, string destinationPath, bool combineOutputFiles, bool shouldViewPdfConvertedFile)
        {
            using (var pdf = new ABCPDFDoc())
            {
                foreach (string xpsFilePath in xpsFilePaths)
                {
                    using (var xps = new ABCPDFDoc())
                    {
                        xps.Read(xpsFilePath);
                        pdf.Append(xps);
                    }
                }
                pdf.Save(destinationPath);
            }
            if (shouldViewPdfConvertedFile)
            {
                UtilityFunctions.OpenFile(destinationPath);
            }
        }
    }
}
