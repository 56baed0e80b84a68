/*
 * Produces a specification sheet preview page that holds only a watermark. The header and footer
 * visuals are null, and CreateDocument sets the content width and appends one block containing a
 * rotated, outlined, shadowed caption. The caption text depends on ReportType, and a
 * ReportPreviewPaginator is supplied to paginate the result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System.Windows.Shapes;
using System.Windows.Media.Effects;

namespace Belridor.Gulliver.QuantumResi.Reports.SpecSheets
{
    /// <summary>
    /// Flow report whose only content block is the preview watermark; the report type passed to the
    /// constructor selects the caption.
    /// </summary>
    class PreviewReportDocument : FlowReportDocumentBase
    {
        public ReportType ReportType { get; private set; }

        /// <summary>
        /// Point size of the watermark caption.
        /// </summary>
        private const int previewTextFont = 50;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="printCoverPage">Extra cover layout needed</param>
        public PreviewReportDocument(ReportType reportType, bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates) 
        {
            ReportType = reportType;
        }

        protected override ReportPaginator InitializeReportPaginator()
        {
            // Hands pagination to ReportPreviewPaginator, whose export path list holds the one
            // path set through SetDocumentPath.
            return new ReportPreviewPaginator(this);
        }

        /// <summary>
        /// Will return nothing for header visual.
        /// </summary>
        /// <returns>null</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            return null;
        }

        /// <summary>
        /// Will return nothing for footer visual.
        /// </summary>
        /// <param name="pageNumber">Page number</param>
        /// <returns>null</returns>
        public override DrawingVisual GetFooterVisual(int pageNumber)
        {
            return null;
        }

        public override object CreateDocument()
        {
            //Set the content width
            //Use the height/width setting and remove User left/right margin setting.
            //NOTE: We are removing User left and right margin settings, because this is xps which cannot take backing stores much larger 20,000 points
            // Might throw OutOfMemory exception
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;
            AddPreviewText();
            return ReportDocument;
        }

        /// <summary>
        /// Adds the preview text watermark on the page.
        /// </summary>
        private void AddPreviewText()
        {
            BlockUIContainer blockUIContainer = new BlockUIContainer();
            Border border = new Border();
            System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle();
            DrawingGroup drawingGroup = new DrawingGroup();
            using (DrawingContext drawingContext = drawingGroup.Open())
            {
                // The caption is white, so its visible shape comes from the grey outline drawn
                // over it below. The culture is the report culture, but the flow direction is
                // always left to right.
                FormattedText text = new FormattedText(GetPreviewText(), ReportUtilities.ReportCultureInfo, FlowDirection.LeftToRight, new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.UltraBold, FontStretches.Normal), previewTextFont, Brushes.White, 1.0);
                // WPF angles turn clockwise, so 325 degrees equals 35 degrees anticlockwise. This
                // tilts the caption up to the right about its own centre (half its width, half its
                // height).
                RotateTransform rotateTransform = new RotateTransform(325, text.Width / 2, text.Height / 2);
                drawingContext.PushTransform(rotateTransform);

                SolidColorBrush outlineBrush = new SolidColorBrush(Colors.Gray);
                outlineBrush.Opacity = 0.3;
                // A miter limit of 1 keeps the corners of the 2 point outline from spiking at
                // sharp glyph angles; freezing makes the pen unmodifiable.
                Pen typefaceOutlinePen = new Pen(outlineBrush, 2.0);
                typefaceOutlinePen.MiterLimit = 1.0;
                typefaceOutlinePen.Freeze();
                // The geometry is built at the origin, the same point the text is drawn at below,
                // so the outline lies exactly on the glyphs and both share the pushed rotation.
                Geometry geometry = text.BuildGeometry(new Point(0d, 0d)).GetAsFrozen() as Geometry;

                drawingContext.DrawText(text, new Point());
                // The fill is transparent, so only the outline stroke is painted over the white
                // text.
                drawingContext.DrawGeometry(new SolidColorBrush(Colors.Transparent), typefaceOutlinePen, geometry);

                // Pops the rotation so nothing drawn into this group afterwards would be rotated.
                drawingContext.Pop();
            }

            DrawingBrush db = new DrawingBrush(drawingGroup);
            // Stretch.None keeps the drawing at its own size inside the brush rather than scaling
            // it to the brush's area.
            db.Stretch = Stretch.None;

            rectangle.Fill = db;
            // The rectangle fixes the watermark's area at 840 by 700, and the negative top margin
            // pulls it up 70 points.
            rectangle.Width = 840;
            rectangle.Height = 700;
            rectangle.Margin = new Thickness(0, -70, 0, 0);
            rectangle.Stretch = Stretch.Fill;

            border.Child = rectangle;
            {
                // The shadow falls at 235 degrees, five points away, with a blur of 10 and half
                // opacity.
                border.Effect = new DropShadowEffect
                {
                    BlurRadius = 10.0,
                    Color = Colors.Black,
                    Direction = 235.0,
                    Opacity = 0.5,
                    RenderingBias = RenderingBias.Quality,
                    ShadowDepth = 5.0
                };
            }
            blockUIContainer.Child = border;
            // Appended to the end of the flow document's blocks; CreateDocument calls this once,
            // so the document holds a single watermark block.
            ReportDocument.FlowDocument.Blocks.Add(blockUIContainer);
        }

        private string GetPreviewText()
        {
            // Starts from the generic error string and replaces it only for RFIReport, so every
            // other report type shows that generic text.
            var previewText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Error_Generic, ReportUtilities.ReportCultureInfo);
            if (ReportType == ReportType.RFIReport)
            {
                previewText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SpecReportPreview_RFI, ReportUtilities.ReportCultureInfo);
            }
            return previewText;
        }
    }
}
