/*
 * Creating an XPSToPDF object with all the paths, with combining on and viewing set by openPdf, is
 * the whole conversion; the object is not kept.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;

    /// <summary>
    /// Converts xps to pdf in-process using ABCpdf directly.
    /// </summary>
    internal sealed class InProcessXpsToPdfConverter : IXpsToPdfConverter
    {
        /// <inheritdoc />
        public void Convert(IReadOnlyList<string> xpsFilePaths, string destinationPath, bool openPdf)
        {
            new XPSToPDF(xpsFilePaths, destinationPath, combineOutputFiles: true, shouldViewPdfConvertedFile: openPdf);
        }
    }
}
