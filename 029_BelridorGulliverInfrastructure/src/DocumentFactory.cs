/*
 * Declared nowhere in the first commit; written from its callers (007's ProjectUtility and
 * FloorplanFileClient, 020's import and renderers, 047): opens the document for a floor-plan source
 * file by its kind. A PDF opens through 029's PDF library (PDFProvider, behind ABCPDFDoc's licence);
 * an image is read as a one-page document. A file of no known kind is refused.
 */
using System;

namespace Belridor.Gulliver.Infrastructure
{
    public static class DocumentFactory
    {
        public static IDocument GetDocument(string path)
        {
            switch (DocumentSourceTypeUtility.GetDocumentSourceType(path))
            {
                case DocumentSourceType.PDF:
                    return new PDFFileDocument(path);
                case DocumentSourceType.Image:
                    return new ImageDocument(path);
                default:
                    throw new NotSupportedException($"'{path}' is neither a PDF nor an image file.");
            }
        }
    }
}
