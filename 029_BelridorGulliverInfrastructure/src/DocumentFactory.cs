/*
 * Declared nowhere in the first commit; written from its callers (007's ProjectUtility and
 * FloorplanFileClient, 020's import and renderers, 047): opens the document for a floor-plan source
 * file by its kind. A PDF opens through 029's PDF library (PDFProvider, behind ABCPDFDoc's licence);
 * an image is read as a one-page document. A file of no known kind is refused. A source already
 * copied into the image directory is found there by its bytes.
 */
using System;
using System.IO;
using System.Linq;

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

        /// <summary>
        /// The document already copied from sourcePath into targetDirectory (020's import copies a
        /// source file there once and its floors share the copy): a file there with the source's
        /// extension and the same bytes. Null when there is none.
        /// </summary>
        public static IDocument GetAlreadyExistingDocument(string sourcePath, string targetDirectory)
        {
            if (!File.Exists(sourcePath) || !Directory.Exists(targetDirectory))
            {
                return null;
            }

            byte[] sourceBytes = File.ReadAllBytes(sourcePath);
            string existingPath = Directory.EnumerateFiles(targetDirectory, "*" + Path.GetExtension(sourcePath))
                .FirstOrDefault(path => new FileInfo(path).Length == sourceBytes.Length && File.ReadAllBytes(path).AsSpan().SequenceEqual(sourceBytes));
            return existingPath == null ? null : GetDocument(existingPath);
        }
    }
}
