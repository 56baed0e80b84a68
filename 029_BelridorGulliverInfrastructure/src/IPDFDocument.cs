/*
 * Contract for building and reading PDF content page by page. Pages can come from XPS files,
 * images or pages of other PDFDocumentBase instances, content can be grouped into named layers,
 * and Save writes the result to a path. Geometry uses the WPF Rect type, while images use
 * System.Drawing.Bitmap.
 */
using System.Drawing;
using System.Windows;

namespace Belridor.Gulliver.Infrastructure
{
    public interface IPDFDocument
    {
        void AddXps(string path);
        void Save(string outputPath);
        void AddPage();

        void AddImage(Bitmap image);
        void AddPDFDocument(PDFDocumentBase document, int pageNumber);
        void AddPDFDocument(PDFDocumentBase document, int pageNumber, Rect rectangle);
        Rect GetMediaBox();
        Rect GetDrawingArea();
        int GetPageCount();
        int GetPageRotation(int pageNumber);
        Rect GetPageRectangle(int pageNumber);
        Rect GetPageRectangle(int pageNumber, double dpi);
        Rect GetCropBox();
        byte[] GetPageImageData(int pageNumber, double dpi);
        int GetCurrentPage();
        void SetMediaBox(Rect rectangle);
        void SetDrawingArea(Rect rectangle);
        void SetDrawingAreaToDefault();
        void SetDrawingPosition(double x, double y);
        void SetPageNumber(int pageNumber);
        void ResetTransform();
        void Rotate(double x, double y, double angle);
        void Scale(double x, double y, double scale);
        void Translate(double x, double y);
        void AddPDFLayer(PDFLayerInfo layerInfo);
        /// <summary>
        /// Layer content can be supplied as a delegate that receives a PDFDocumentBase, as a WPF
        /// FrameworkElement, as a Bitmap, or as a page of another PDFDocumentBase.
        /// </summary>
        void AddContentToPDFLayer(int pageNumber, PDFLayerInfo layerInfo, System.Action<PDFDocumentBase> addContent);
        void AddContentToPDFLayer(int pageNumber, PDFLayerInfo layerInfo, FrameworkElement frameworkElement);
        void AddContentAsPDFLayer(string displayName, System.Action<PDFDocumentBase> addContent);
        void AddContentAsPDFLayer(string displayName, System.Drawing.Bitmap image);
        void AddContentAsPDFLayer(string displayName, FrameworkElement frameworkElement);
        void AddContentAsPDFLayer(string displayName, PDFDocumentBase documentIn, int pageNumber);
        PDFDocumentBase GetBlankPDFFromPDF(int pageNumber);
        void SetValidPatternTypeForEveryInvalidPage();
    }
}
