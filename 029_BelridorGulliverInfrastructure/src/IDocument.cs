/*
 * Contract for a source document at Path. Pages maps page numbers to strings, and each page can be
 * fetched as image bytes or as a PDFDocumentBase, or queried for its DPI.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure
{
    public interface IDocument
    {
        bool IsMultiPageDocument { get; }
        string Path { get; }
        string FileName { get; }
        Dictionary<int, string> Pages { get; }
        void ExtractPagesFromFile();
        byte[] GetPageImage(int pageNumber, double? dpi = null);
        PDFDocumentBase GetPDFDocument(int pageNumber);
        double GetPageDPI(int pageNumber);
        bool IsCopyRequired { get; }
    }
}
