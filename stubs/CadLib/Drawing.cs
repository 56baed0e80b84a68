/*
 * Stand-in for CadLib (not served), continued: measuring and drawing. BoundsCalculator measures
 * entities for real (through each entity's extents, inserts through their blocks). Drawing a model
 * on a screen, a printer page or into a PDF is CadLib's renderer, which is not rebuilt: GDIGraphics3D
 * and WpfWireframeGraphics3D draw nothing, and PdfExporter writes blank pages of the paper size asked
 * for (through PDFsharp).
 */
using System.Drawing.Printing;
using System.IO;
using PdfSharp.Pdf;
using WW.Cad.Model;
using WW.Math;

namespace WW.Drawing
{
    public struct ArgbColor
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;

        /// <summary>A colour from a packed ARGB value; without hasAlpha the colour is opaque.</summary>
        public static ArgbColor FromArgb(int argb, bool hasAlpha) => new()
        {
            A = hasAlpha ? (byte)(argb >> 24) : (byte)255,
            R = (byte)(argb >> 16),
            G = (byte)(argb >> 8),
            B = (byte)argb,
        };
    }
}

namespace WW.Cad.Drawing
{
    public class BoundsCalculator
    {
        public Bounds3D Bounds { get; private set; } = new();

        public void GetBounds(DxfModel model) => GetBounds(model, model.Entities);

        public void GetBounds(DxfModel model, IEnumerable<DxfEntity> entities)
        {
            foreach (DxfEntity entity in entities)
            {
                entity.AddBounds(Bounds, Matrix4D.Identity);
            }
        }

        public void GetBounds(DxfModel model, DxfEntity entity) => entity.AddBounds(Bounds, Matrix4D.Identity);

        public void Reset() => Bounds = new Bounds3D();
    }

    public class GraphicsConfig : ICloneable
    {
        public static GraphicsConfig WhiteBackgroundCorrectForBackColor { get; } = new() { BackColor = System.Drawing.Color.White };

        public System.Drawing.Color BackColor { get; set; } = System.Drawing.Color.Black;

        public double DotsPerInch { get; set; } = 96;

        public object Clone() => MemberwiseClone();
    }

    public static class PaperSizes
    {
        /// <summary>The size of a paper kind in hundredths of an inch, landscape for the rotated kinds.</summary>
        public static PaperSize GetPaperSize(PaperKind kind) => kind switch
        {
            PaperKind.Letter => new PaperSize(kind.ToString(), 850, 1100),
            PaperKind.LetterRotated => new PaperSize(kind.ToString(), 1100, 850),
            PaperKind.Legal => new PaperSize(kind.ToString(), 850, 1400),
            PaperKind.Tabloid => new PaperSize(kind.ToString(), 1100, 1700),
            PaperKind.DSheet => new PaperSize(kind.ToString(), 2200, 3400),
            _ => throw new ArgumentException($"Paper {kind} is not known to this stand-in."),
        };
    }
}

namespace WW.Cad.IO
{
    using WW.Cad.Drawing;

    /// <summary>Writes one PDF page per DrawPage; the renderer is not rebuilt, so the pages are blank.</summary>
    public class PdfExporter
    {
        private readonly Stream stream;
        private readonly PdfDocument document = new();

        public PdfExporter(Stream stream)
        {
            this.stream = stream;
        }

        public void DrawPage(DxfModel model, GraphicsConfig config, Matrix4D transform, PaperSize paperSize)
        {
            PdfPage page = document.AddPage();
            page.Width = PdfSharp.Drawing.XUnit.FromPoint(paperSize.Width * 72 / 100.0);
            page.Height = PdfSharp.Drawing.XUnit.FromPoint(paperSize.Height * 72 / 100.0);
        }

        public void EndDocument()
        {
            document.Save(stream, false);
        }
    }
}

namespace WW.Cad.Drawing.GDI
{
    /// <summary>CadLib's GDI renderer, not rebuilt: it measures what it was given and draws nothing.</summary>
    public class GDIGraphics3D
    {
        private DxfModel model;

        public GDIGraphics3D(GraphicsConfig config)
        {
        }

        public Matrix4D To2DTransform { get; set; } = Matrix4D.Identity;

        public void CreateDrawables(DxfModel model) => this.model = model;

        public void BoundingBox(Bounds3D bounds, Matrix4D transform)
        {
            foreach (DxfEntity entity in model?.Entities ?? new DxfEntityCollection())
            {
                entity.AddBounds(bounds, transform);
            }
        }

        public void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle clientRectangle)
        {
        }
    }
}

namespace WW.Cad.Drawing.Wpf
{
    /// <summary>CadLib's WPF renderer, not rebuilt: it adds no shapes.</summary>
    public class WpfWireframeGraphics3D
    {
        public GraphicsConfig Config { get; set; }

        public void CreateDrawables(DxfModel model, Matrix4D transform)
        {
        }

        public void Draw(System.Windows.Controls.UIElementCollection elements)
        {
        }
    }
}
