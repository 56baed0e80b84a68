/*
 * The base of the PDF documents that IDocument hands out and IPDFDocument describes, absent from the
 * first commit; each PDF library's document derives from it. Its callers hold one in using blocks and
 * dispose of it when saved, so it is disposable.
 */
using System.Drawing;
using System.Windows;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// Every member is abstract and the class holds no fields. A derived document must therefore
    /// implement the whole surface, Dispose included.
    /// </summary>
    public abstract class PDFDocumentBase : IPDFDocument, System.IDisposable
    {
        public abstract void AddXps(string path);
        public abstract void Save(string outputPath);
        public abstract void AddPage();
        public abstract void AddImage(Bitmap image);
        /// <summary>
        /// These two overloads add a page of another document. The second also takes the Rect to
        /// place it in, and the first leaves placement to the derived class.
        /// </summary>
        public abstract void AddPDFDocument(PDFDocumentBase document, int pageNumber);
        public abstract void AddPDFDocument(PDFDocumentBase document, int pageNumber, Rect rectangle);
        public abstract Rect GetMediaBox();
        public abstract Rect GetDrawingArea();
        public abstract int GetPageCount();
        public abstract int GetPageRotation(int pageNumber);
        public abstract Rect GetPageRectangle(int pageNumber);
        /// <summary>
        /// GetPageRectangle comes with and without a dpi, and only the second is told a resolution.
        /// </summary>
        public abstract Rect GetPageRectangle(int pageNumber, double dpi);
        public abstract Rect GetCropBox();
        public abstract byte[] GetPageImageData(int pageNumber, double dpi);
        public abstract int GetCurrentPage();
        public abstract void SetMediaBox(Rect rectangle);
        public abstract void SetDrawingArea(Rect rectangle);
        public abstract void SetDrawingAreaToDefault();
        public abstract void SetDrawingPosition(double x, double y);
        public abstract void SetPageNumber(int pageNumber);
        /// <summary>
        /// ResetTransform, Rotate, Scale and Translate form the transform group. Rotate and Scale
        /// take a point x, y beside the angle or factor.
        /// </summary>
        public abstract void ResetTransform();
        public abstract void Rotate(double x, double y, double angle);
        public abstract void Scale(double x, double y, double scale);
        public abstract void Translate(double x, double y);
        public abstract void AddPDFLayer(PDFLayerInfo layerInfo);
        /// <summary>
        /// Content goes into a layer either as a PDFLayerInfo on a numbered page
        /// (AddContentToPDFLayer) or as a new layer named only by displayName
        /// (AddContentAsPDFLayer). The content comes as a callback on a document, a bitmap, a
        /// FrameworkElement or a page of another document.
        /// </summary>
        public abstract void AddContentToPDFLayer(int pageNumber, PDFLayerInfo layerInfo, System.Action<PDFDocumentBase> addContent);
        public abstract void AddContentToPDFLayer(int pageNumber, PDFLayerInfo layerInfo, FrameworkElement frameworkElement);
        public abstract void AddContentAsPDFLayer(string displayName, System.Action<PDFDocumentBase> addContent);
        public abstract void AddContentAsPDFLayer(string displayName, System.Drawing.Bitmap image);
        public abstract void AddContentAsPDFLayer(string displayName, FrameworkElement frameworkElement);
        public abstract void AddContentAsPDFLayer(string displayName, PDFDocumentBase documentIn, int pageNumber);
        public abstract PDFDocumentBase GetBlankPDFFromPDF(int pageNumber);
        public abstract void SetValidPatternTypeForEveryInvalidPage();
        public abstract void Dispose();
    }
}
