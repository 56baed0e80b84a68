/*
 * Stand-in for ABCpdf 13 (not served here), continued: the page-level members that 029's
 * ABCPDFDocument calls. A document starts with no page; AddPage inserts a page after the current one
 * (the first page when none is current) with the document's default media box, and leaves the current
 * page as it was. MediaBox and CropBox are those of the current page (the default for new pages when no
 * page is current); Rect is the drawing area, Pos the drawing position and Transform the world transform
 * that AddImageDoc and AddImageBitmap draw through, all in PDF units with y upwards. AddImageDoc draws a
 * page of another document into Rect as a form XObject, AddImageBitmap a picture as an image XObject;
 * each returns the object number of what it drew. Pages are PDFsharp pages; XPS files are not read here.
 */
using System.Drawing;
using System.Drawing.Imaging;
using PdfSharp.Pdf;
using WebSupergoo.ABCpdf13.Internal;
using Pdf = PdfSharp.Drawing;

namespace WebSupergoo.ABCpdf13
{
    public partial class Doc
    {
        private int pageNumber;
        private readonly XRect defaultMediaBox = new(0, 0, 612, 792);

        public XRect Rect { get; } = new(0, 0, 612, 792);

        public XPoint Pos { get; } = new();

        public XTransform Transform { get; } = new();

        public int PageCount => document.PageCount;

        /// <summary>The current page, numbered from 1; 0 when the document has no current page.</summary>
        public int PageNumber
        {
            get => pageNumber;
            set => pageNumber = value >= 1 && value <= PageCount ? value : throw new PDFException($"There is no page {value}.");
        }

        /// <summary>The object number of the current page; 0 when there is none.</summary>
        public int Page => pageNumber == 0 ? 0 : CurrentPage.Reference.ObjectNumber;

        public XRect MediaBox => pageNumber == 0
            ? defaultMediaBox
            : BoxOf(CurrentPage.MediaBox, box => CurrentPage.MediaBox = box);

        public XRect CropBox => pageNumber == 0
            ? defaultMediaBox
            : BoxOf(CurrentPage.CropBox.IsZero ? CurrentPage.MediaBox : CurrentPage.CropBox, box => CurrentPage.CropBox = box);

        private PdfPage CurrentPage => pageNumber == 0 ? throw new PDFException("No page is selected.") : document.Pages[pageNumber - 1];

        /// <summary>Inserts a page after the current one; returns its object number.</summary>
        public int AddPage()
        {
            PdfPage page = document.InsertPage(pageNumber);
            page.MediaBox = ToPdf(defaultMediaBox);
            return page.Reference.ObjectNumber;
        }

        public void Save(string path) => document.Save(path);

        /// <summary>Deletes the page whose object number is id (as Page gives it); the current page stays in range.</summary>
        public void Delete(int id)
        {
            PdfPage page = document.Pages.Cast<PdfPage>().FirstOrDefault(p => p.Reference?.ObjectNumber == id)
                ?? throw new PDFException($"No page with id {id}.");
            document.Pages.Remove(page);
            pageNumber = Math.Min(pageNumber, PageCount);
        }

        /// <summary>Adds the pages of source after the last page of this document.</summary>
        public void Append(Doc source)
        {
            using MemoryStream data = new();
            source.document.Save(data, false);
            data.Position = 0;
            using PdfDocument pages = PdfSharp.Pdf.IO.PdfReader.Open(data, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
            foreach (PdfPage page in pages.Pages)
            {
                document.AddPage(page);
            }
            if (pageNumber == 0 && PageCount > 0)
            {
                pageNumber = 1;
            }
        }

        /// <summary>Empties the document: no pages, no current page.</summary>
        public void Clear()
        {
            document.Dispose();
            document = new PdfDocument();
            pageNumber = 0;
        }

        /// <summary>Draws the page of source into rect on the current page; returns the form's object number.</summary>
        public int AddImageDoc(Doc source, int page, XRect rect)
        {
            using MemoryStream data = new();
            source.document.Save(data, false);
            data.Position = 0;
            using Pdf.XPdfForm form = Pdf.XPdfForm.FromStream(data);
            form.PageNumber = page;
            return Place(rect, (graphics, area) => graphics.DrawImage(form, area));
        }

        /// <summary>Draws the picture into Rect on the current page; returns the image's object number.</summary>
        public int AddImageBitmap(Bitmap bitmap, bool transparent)
        {
            using MemoryStream data = new();
            bitmap.Save(data, transparent ? ImageFormat.Png : ImageFormat.Jpeg);
            data.Position = 0;
            using Pdf.XImage image = Pdf.XImage.FromStream(data);
            return Place(Rect, (graphics, area) => graphics.DrawImage(image, area));
        }

        /// <summary>
        /// Draws on the current page through Transform, into rect given with y upwards; returns the object
        /// number of the XObject the drawing added to the page's resources.
        /// </summary>
        private int Place(XRect rect, Action<Pdf.XGraphics, Pdf.XRect> draw)
        {
            PdfPage page = CurrentPage;
            HashSet<int> before = XObjectNumbers(page);
            double height = page.Height.Point;
            using (Pdf.XGraphics graphics = Pdf.XGraphics.FromPdfPage(page, Pdf.XGraphicsPdfPageOptions.Append))
            {
                // the transform is given with y upwards; the page is drawn with y downwards from its top
                Pdf.XMatrix m = Transform.Matrix;
                graphics.MultiplyTransform(new Pdf.XMatrix(m.M11, -m.M12, -m.M21, m.M22,
                    m.M21 * height + m.OffsetX, height - m.M22 * height - m.OffsetY));
                draw(graphics, new Pdf.XRect(rect.Left, height - rect.Top, rect.Width, rect.Height));
            }
            return XObjectNumbers(page).Except(before).FirstOrDefault();
        }

        private static HashSet<int> XObjectNumbers(PdfPage page) =>
            page.Resources.Elements.GetDictionary("/XObject")?.Elements.Values.OfType<PdfSharp.Pdf.Advanced.PdfReference>()
                .Select(reference => reference.ObjectNumber).ToHashSet() ?? new HashSet<int>();

        private static XRect BoxOf(PdfRectangle box, Action<PdfRectangle> write) =>
            new(box.X1, box.Y1, box.Width, box.Height, changed => write(ToPdf(changed)));

        private static PdfRectangle ToPdf(XRect rect) => new(new Pdf.XPoint(rect.Left, rect.Bottom), new Pdf.XPoint(rect.Right, rect.Top));
    }

    /// <summary>A rectangle in PDF units, y upwards; a page's box writes its changes back to the page.</summary>
    public class XRect
    {
        private readonly Action<XRect> changed;

        public XRect()
        {
        }

        internal XRect(double left, double bottom, double width, double height, Action<XRect> changed = null)
        {
            (Left, Bottom, Width, Height, this.changed) = (left, bottom, width, height, changed);
        }

        public double Left { get; private set; }
        public double Bottom { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public double Right => Left + Width;
        public double Top => Bottom + Height;

        public void SetRect(double x, double y, double width, double height)
        {
            (Left, Bottom, Width, Height) = (x, y, width, height);
            changed?.Invoke(this);
        }
    }

    public class XPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>The world transform; each operation applies after those before it.</summary>
    public class XTransform
    {
        internal Pdf.XMatrix Matrix { get; private set; } = Pdf.XMatrix.Identity;

        public void Reset() => Matrix = Pdf.XMatrix.Identity;

        /// <summary>Rotates by angle degrees anticlockwise about (x, y).</summary>
        public void Rotate(double angle, double x, double y) => Update((ref Pdf.XMatrix m) => m.RotateAtAppend(angle, x, y));

        public void Magnify(double scaleX, double scaleY, double x, double y) => Update((ref Pdf.XMatrix m) => m.ScaleAtAppend(scaleX, scaleY, x, y));

        public void Translate(double x, double y) => Update((ref Pdf.XMatrix m) => m.TranslateAppend(x, y));

        private delegate void Change(ref Pdf.XMatrix matrix);

        private void Update(Change change)
        {
            // XMatrix is a struct: change a copy and keep it
            Pdf.XMatrix m = Matrix;
            change(ref m);
            Matrix = m;
        }
    }
}
