/*
 * Declared nowhere in the first commit; written from its callers (PDFProvider's, and the casts of 020's
 * FloorPlanPreview, 033's AreaProxy and 047's floor-plan view, which read NativeDoc): the PDFDocumentBase of
 * ABCpdf, over an ABCPDFDoc, so that every document opens behind ABCPDFDoc's licence. Boxes and positions are in
 * PDF units (72 to the inch) with y upwards; a WPF Rect holds the left and bottom edges as X and Y. AddPage adds a
 * page after the current one and leaves the current page as it was; SetPageNumber selects one. Content is drawn
 * on the current page (the first page when none is selected, one made when there is none) into the drawing area,
 * through the transform. A layer is an optional-content group listed in the document catalog, off at opening when
 * its Show is false; what is drawn while a layer's content is added (each page or picture is one XObject) belongs
 * to that group. An XPS file, and a WPF element written to XPS, are drawn as the first page of the document read
 * from them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.Utilities;
using WebSupergoo.ABCpdf13;
using WebSupergoo.ABCpdf13.Objects;

namespace Belridor.Gulliver.Infrastructure
{
    public class ABCPDFDocument : PDFDocumentBase
    {
        /// <summary>The object number of each layer's optional-content group.</summary>
        private readonly Dictionary<PDFLayerInfo, int> layers = new Dictionary<PDFLayerInfo, int>();

        /// <summary>The object numbers of the XObjects drawn since a layer's content was started.</summary>
        private readonly List<int> drawn = new List<int>();

        public ABCPDFDocument()
        {
            NativeDoc = new ABCPDFDoc();
        }

        /// <summary>An empty document whose pages are width by height PDF units, drawn on whole.</summary>
        public ABCPDFDocument(double width, double height) : this()
        {
            NativeDoc.MediaBox.SetRect(0, 0, width, height);
            NativeDoc.Rect.SetRect(0, 0, width, height);
        }

        public ABCPDFDocument(string path) : this()
        {
            NativeDoc.Read(path);
        }

        public ABCPDFDoc NativeDoc { get; }

        public override void AddXps(string path)
        {
            using (ABCPDFDoc xps = new ABCPDFDoc())
            {
                xps.Read(path);
                Draw(() => NativeDoc.AddImageDoc(xps, 1, NativeDoc.Rect));
            }
        }

        public override void Save(string outputPath)
        {
            NativeDoc.Save(outputPath);
        }

        public override void AddPage()
        {
            NativeDoc.AddPage();
        }

        public override void AddImage(Bitmap image)
        {
            Draw(() => NativeDoc.AddImageBitmap(image, true));
        }

        public override void AddPDFDocument(PDFDocumentBase document, int pageNumber)
        {
            AddPDFDocument(document, pageNumber, GetDrawingArea());
        }

        public override void AddPDFDocument(PDFDocumentBase document, int pageNumber, Rect rectangle)
        {
            Draw(() => NativeDoc.AddImageDoc(((ABCPDFDocument)document).NativeDoc, pageNumber, ToXRect(rectangle)));
        }

        public override Rect GetMediaBox() => ToRect(NativeDoc.MediaBox);

        public override Rect GetDrawingArea() => ToRect(NativeDoc.Rect);

        public override int GetPageCount() => NativeDoc.PageCount;

        public override int GetPageRotation(int pageNumber)
        {
            NativeDoc.PageNumber = pageNumber;
            return NativeDoc.GetInfoInt(NativeDoc.Page, "/Rotate");
        }

        public override Rect GetPageRectangle(int pageNumber)
        {
            NativeDoc.PageNumber = pageNumber;
            return GetMediaBox();
        }

        public override Rect GetPageRectangle(int pageNumber, double dpi)
        {
            Rect page = GetPageRectangle(pageNumber);
            double scale = dpi / 72;
            return new Rect(page.X * scale, page.Y * scale, page.Width * scale, page.Height * scale);
        }

        public override Rect GetCropBox() => ToRect(NativeDoc.CropBox);

        /// <summary>The page as PNG at dpi, rendered from this document as saved.</summary>
        public override byte[] GetPageImageData(int pageNumber, double dpi)
        {
            string path = TempFile.GetTempFileName(".pdf");
            NativeDoc.Save(path);
            return new PDFFileDocument(path).GetPageImage(pageNumber, dpi);
        }

        public override int GetCurrentPage() => NativeDoc.PageNumber;

        public override void SetMediaBox(Rect rectangle)
        {
            NativeDoc.MediaBox.SetRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public override void SetDrawingArea(Rect rectangle)
        {
            NativeDoc.Rect.SetRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        public override void SetDrawingAreaToDefault()
        {
            SetDrawingArea(GetMediaBox());
        }

        public override void SetDrawingPosition(double x, double y)
        {
            NativeDoc.Pos.X = x;
            NativeDoc.Pos.Y = y;
        }

        public override void SetPageNumber(int pageNumber)
        {
            NativeDoc.PageNumber = pageNumber;
        }

        public override void ResetTransform()
        {
            NativeDoc.Transform.Reset();
        }

        public override void Rotate(double x, double y, double angle)
        {
            NativeDoc.Transform.Rotate(angle, x, y);
        }

        public override void Scale(double x, double y, double scale)
        {
            NativeDoc.Transform.Magnify(scale, scale, x, y);
        }

        public override void Translate(double x, double y)
        {
            NativeDoc.Transform.Translate(x, y);
        }

        public override void AddPDFLayer(PDFLayerInfo layerInfo)
        {
            int group = NativeDoc.AddObject("<</Type /OCG>>");
            NativeDoc.SetInfo(group, "/Name:Text", layerInfo.DisplayName);
            NativeDoc.SetInfo(NativeDoc.Root, "/OCProperties/OCGs[]:Ref", group);
            NativeDoc.SetInfo(NativeDoc.Root, "/OCProperties/D/Order[]:Ref", group);
            if (!layerInfo.Show)
            {
                NativeDoc.SetInfo(NativeDoc.Root, "/OCProperties/D/OFF[]:Ref", group);
            }
            layers[layerInfo] = group;
        }

        public override void AddContentToPDFLayer(int pageNumber, PDFLayerInfo layerInfo, Action<PDFDocumentBase> addContent)
        {
            if (!layers.ContainsKey(layerInfo))
            {
                AddPDFLayer(layerInfo);
            }
            if (pageNumber != GetCurrentPage())
            {
                SetPageNumber(pageNumber);
            }

            drawn.Clear();
            addContent(this);
            foreach (int item in drawn)
            {
                NativeDoc.SetInfo(item, "/OC:Ref", layers[layerInfo]);
            }
        }

        public override void AddContentToPDFLayer(int pageNumber, PDFLayerInfo layerInfo, FrameworkElement frameworkElement)
        {
            AddContentToPDFLayer(pageNumber, layerInfo, document => document.AddXps(XpsUtilities.GetXpsDocumentPath(frameworkElement)));
        }

        /// <summary>The content as a new layer, shown, on the current page (the first when none is selected).</summary>
        public override void AddContentAsPDFLayer(string displayName, Action<PDFDocumentBase> addContent)
        {
            AddContentToPDFLayer(Math.Max(GetCurrentPage(), 1), new PDFLayerInfo { DisplayName = displayName, Show = true }, addContent);
        }

        public override void AddContentAsPDFLayer(string displayName, Bitmap image)
        {
            AddContentAsPDFLayer(displayName, document => document.AddImage(image));
        }

        public override void AddContentAsPDFLayer(string displayName, FrameworkElement frameworkElement)
        {
            AddContentAsPDFLayer(displayName, document => document.AddXps(XpsUtilities.GetXpsDocumentPath(frameworkElement)));
        }

        public override void AddContentAsPDFLayer(string displayName, PDFDocumentBase documentIn, int pageNumber)
        {
            AddContentAsPDFLayer(displayName, document => document.AddPDFDocument(documentIn, pageNumber));
        }

        /// <summary>A new document of one blank page, the size of the page given, drawn on whole.</summary>
        public override PDFDocumentBase GetBlankPDFFromPDF(int pageNumber)
        {
            Rect page = GetPageRectangle(pageNumber);
            ABCPDFDocument blank = new ABCPDFDocument(page.Width, page.Height);
            blank.AddPage();
            blank.SetPageNumber(1);
            return blank;
        }

        /// <summary>
        /// Gives each pattern whose PatternType is neither tiling (1) nor shading (2) the type it holds the
        /// data of: shading when it has a Shading entry, else tiling.
        /// </summary>
        public override void SetValidPatternTypeForEveryInvalidPage()
        {
            foreach (IndirectObject item in NativeDoc.ObjectSoup.ToList())
            {
                int type = NativeDoc.GetInfoInt(item.ID, "/PatternType");
                bool isPattern = NativeDoc.GetInfo(item.ID, "/Type") == "/Pattern" || NativeDoc.GetInfo(item.ID, "/PatternType") != string.Empty;
                if (isPattern && type != 1 && type != 2)
                {
                    NativeDoc.SetInfo(item.ID, "/PatternType", NativeDoc.GetInfo(item.ID, "/Shading") != string.Empty ? 2 : 1);
                }
            }
        }

        public override void Dispose()
        {
            NativeDoc.Dispose();
        }

        /// <summary>Draws on the current page (the first when none is selected, one made when there is none).</summary>
        private void Draw(Func<int> add)
        {
            if (NativeDoc.PageNumber == 0)
            {
                if (NativeDoc.PageCount == 0)
                {
                    NativeDoc.AddPage();
                }
                NativeDoc.PageNumber = 1;
            }
            drawn.Add(add());
        }

        private static Rect ToRect(XRect rectangle) => new Rect(rectangle.Left, rectangle.Bottom, rectangle.Width, rectangle.Height);

        private static XRect ToXRect(Rect rectangle)
        {
            XRect area = new XRect();
            area.SetRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            return area;
        }
    }
}
