/*
 * Declared nowhere in the first commit; written from IDocument and its callers: a PDF file as a
 * document. It opens through 029's PDF library first (PDFProvider.GetPDFDocument, behind
 * ABCPDFDoc's licence, which the ABCpdf stand-in refuses: the constructor throws its PDFException,
 * which 007's FloorplanFileClient catches). Past the licence, the pages (numbered from 1) are counted
 * and rendered by Docnet.Core (PDFium) at the given DPI, 72 (the page's own size in points) when none
 * is given, and encoded as PNG through WPF's imaging. A page's PDF-library document is a new document of
 * that page alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Docnet.Core;
using Docnet.Core.Models;

namespace Belridor.Gulliver.Infrastructure
{
    public class PDFFileDocument : IDocument
    {
        private const double PointsPerInch = 72;

        private readonly PDFDocumentBase document;

        public PDFFileDocument(string path)
        {
            Path = path;
            document = PDFProvider.GetPDFDocument(path);
        }

        public bool IsMultiPageDocument => Pages.Count > 1;
        public string Path { get; }
        public string FileName => System.IO.Path.GetFileName(Path);
        public Dictionary<int, string> Pages { get; } = new Dictionary<int, string>();
        public bool IsCopyRequired => true;

        public void ExtractPagesFromFile()
        {
            Pages.Clear();
            using var reader = DocLib.Instance.GetDocReader(Path, new PageDimensions(1));
            for (int pageNumber = 1; pageNumber <= reader.GetPageCount(); pageNumber++)
            {
                Pages.Add(pageNumber, FileName);
            }
        }

        public byte[] GetPageImage(int pageNumber, double? dpi = null)
        {
            using var reader = DocLib.Instance.GetDocReader(Path, new PageDimensions((dpi ?? PointsPerInch) / PointsPerInch));
            using var page = reader.GetPageReader(pageNumber - 1);
            int width = page.GetPageWidth();
            BitmapSource image = BitmapSource.Create(width, page.GetPageHeight(), 96, 96, PixelFormats.Bgra32, null, page.GetImage(), width * 4);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using MemoryStream output = new MemoryStream();
            encoder.Save(output);
            return output.ToArray();
        }

        public PDFDocumentBase GetPDFDocument(int pageNumber)
        {
            PDFDocumentBase page = document.GetBlankPDFFromPDF(pageNumber);
            page.AddPDFDocument(document, pageNumber);
            return page;
        }

        public double GetPageDPI(int pageNumber) => PointsPerInch;
    }
}
