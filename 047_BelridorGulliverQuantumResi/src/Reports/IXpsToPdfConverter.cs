/*
 * Joins a report's XPS pages into one PDF file: in process, or through the out-of-process PDF
 * engine (the bootstrapper registers one).
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;

    /// <summary>
    /// Joins XPS pages into a PDF file.
    /// </summary>
    public interface IXpsToPdfConverter
    {
        void Convert(IReadOnlyList<string> xpsFilePaths, string destinationPath, bool openPdf);
    }
}
