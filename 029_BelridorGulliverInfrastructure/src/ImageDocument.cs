/*
 * Declared nowhere in the first commit; written from IDocument and its callers: a JPEG or PNG file
 * as a one-page document. The page image is the file's own bytes; at a given DPI the picture is
 * scaled from its own resolution and encoded as PNG through WPF's imaging. Its PDF-library document is
 * one page the size of the picture at its resolution, holding the picture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Belridor.Gulliver.Infrastructure
{
    public class ImageDocument : IDocument
    {
        public ImageDocument(string path)
        {
            Path = path;
        }

        public bool IsMultiPageDocument => false;
        public string Path { get; }
        public string FileName => System.IO.Path.GetFileName(Path);
        public Dictionary<int, string> Pages { get; } = new Dictionary<int, string>();
        public bool IsCopyRequired => true;

        public void ExtractPagesFromFile()
        {
            Pages.Clear();
            Pages.Add(1, FileName);
        }

        public byte[] GetPageImage(int pageNumber, double? dpi = null)
        {
            byte[] data = File.ReadAllBytes(Path);
            return dpi == null ? data : ScaleToDpi(data, dpi.Value);
        }

        /// <summary>The picture scaled from its own resolution to dpi, as PNG.</summary>
        private static byte[] ScaleToDpi(byte[] data, double dpi)
        {
            BitmapFrame frame = BitmapFrame.Create(new MemoryStream(data), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            double scale = dpi / frame.DpiX;
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(new TransformedBitmap(frame, new ScaleTransform(scale, scale))));
            using MemoryStream output = new MemoryStream();
            encoder.Save(output);
            return output.ToArray();
        }

        public PDFDocumentBase GetPDFDocument(int pageNumber)
        {
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(Path))
            {
                PDFDocumentBase document = PDFProvider.GetPDFDocument(image.Width, image.Height, image.HorizontalResolution);
                document.AddPage();
                document.SetPageNumber(1);
                document.AddImage(image);
                return document;
            }
        }

        public double GetPageDPI(int pageNumber)
        {
            using FileStream stream = File.OpenRead(Path);
            return BitmapFrame.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None).DpiX;
        }
    }
}
