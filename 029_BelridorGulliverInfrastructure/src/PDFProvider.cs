/*
 * Declared nowhere in the first commit; written from its callers (033's AreaProxy reads the names
 * on a floor plan's PDF): a PDF file opened as an ABCpdf document (behind ABCPDFDoc's licence).
 */
namespace Belridor.Gulliver.Infrastructure
{
    public class ABCPDFDocument
    {
        public ABCPDFDocument(string path)
        {
            NativeDoc = new ABCPDFDoc();
            NativeDoc.Read(path);
        }

        public ABCPDFDoc NativeDoc { get; }
    }

    public static class PDFProvider
    {
        public static ABCPDFDocument GetPDFDocument(string path)
        {
            return new ABCPDFDocument(path);
        }
    }
}
