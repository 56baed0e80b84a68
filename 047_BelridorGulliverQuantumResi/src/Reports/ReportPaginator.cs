/*
 * Wraps a report document's own paginator so that each printed page gets margins, a header, a
 * footer, a bottom-margin visual and a one-unit border, with an optional cover page placed before
 * the report pages. The constructor shrinks the inner paginator's page size to the area left after
 * the margins, header and footer, so the inner pages fit inside the frame built around them.
 * GetPage maps outer page numbers to inner ones, builds each framed page once and keeps it in a
 * cache of weak references. GetFixedPage and GetVisual both go through GetPage. Cover pages use
 * the cover size and cover margins; report pages use the document's page size and margins.
 */
using Belridor.Gulliver.FloorPlan.Drawing;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Class used in Reports Module to print the Reports
/// </summary>
public class ReportPaginator: Paginator
{
    #region Members
    /// <summary>
    /// Full size of a report page, used for the returned DocumentPage and FixedPage; the inner
    /// paginator instead gets the smaller area set in SetReportPageSize.
    /// </summary>
    private Size pageSize;
    /// <summary>
    /// Full size of the cover page, used for its layout, its DocumentPage and its FixedPage.
    /// </summary>
    private Size coverPageSize;
    private Color background;
    private DrawingVisual headerVisual;
    /// <summary>
    /// Both visuals are fetched once in the constructor only so their heights can be measured; the
    /// footer is requested for page number 0 for that purpose, and each built page asks the
    /// document for fresh visuals.
    /// </summary>
    private DrawingVisual footerVisual;

    // each cover page can have independent margins
    private Rect coverBleedBox;
    private Rect coverContentBox;

    // each data reports in a package can have independent headers and sizes
    private Rect pageBleedBox;
    private Rect pageContentBox;
    #endregion

    #region Properties

    /// <summary>
    /// This is the Report Footer Margin
    /// </summary>
    private double ReportFooterMargin
    {
        get
        {
            // Distance lifted from the bottom of a report data page's stacked content when placing
            // the bottom-margin visual: 27 by default, 15 when the configured product type passes
            // IsQuantumResiOrRadioRa3.
            double reportFooterMargin = 27;
            if(GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                reportFooterMargin = 15;
            }
            return reportFooterMargin;
        }
    }

    /// <summary>
    /// This is the Drawing Area Height
    /// </summary>
    private double DrawingAreaHeight
    {
        // Page height minus the top and bottom margins; for example, a 1056-high page with margins
        // of 48 gives 960. This is also the height of the border on report pages.
        get { return pageSize.Height - (document.TopMargin + document.BottomMargin); }
    }

    /// <summary>
    /// This is the Drawing Area Width
    /// </summary>
    private double DrawingAreaWidth
    {
        // Page width minus the left and right margins; for example, 816 - (48 + 48) = 720.
        get { return pageSize.Width - (document.LeftMargin + document.RightMargin); }
    }

    public override bool IsPageCountValid { get { return document.DocumentPaginator.IsPageCountValid; } }

    public override int PageCount
    {
        get
        {
            // The inner count may be stale, so it is computed before being read.
            if (!document.DocumentPaginator.IsPageCountValid)
            {
                document.DocumentPaginator.ComputePageCount();
            }

            // A cover page adds one page in front; for example, 5 inner pages give a count of 6.
            if (document.InsertCoverPage)
            {
                return document.DocumentPaginator.PageCount + 1;
            }

            return document.DocumentPaginator.PageCount;
        }
    }

    /// <summary>
    /// Reports the inner paginator's size, which is the reduced drawing area and not pageSize.
    /// Assigning a size always throws, because the size is fixed by SetReportPageSize.
    /// </summary>
    public override Size PageSize
    {
        get { return document.DocumentPaginator.PageSize; }
        set { throw new Exception(); }
    }

    public override IDocumentPaginatorSource Source { get { return document.DocumentPaginator.Source; } }

    #endregion

    #region Constructor
    public ReportPaginator(ReportDocumentBase reportDoc, IExportablePathGenerator exportablePathGenerator = null)
            {
                document = reportDoc;
                pageSize = document.PageSize;
                coverPageSize = document.CoverPageSize;
                background = Colors.White;

                headerVisual = reportDoc.GetHeaderVisual();
                footerVisual = reportDoc.GetFooterVisual(0);
                // Must run after the header and footer are fetched above, since it subtracts their
                // heights from the inner page area.
                SetReportPageSize();
                ExportablePathGenerator = exportablePathGenerator ?? new XPSDocumentPathGenerator();
            }
    #endregion Constructor

    /// <summary>
    /// Gives the inner paginator the drawing area minus the header and footer heights, so its
    /// content fits between them. For example, a 720 × 960 drawing area with a 66-high header and a
    /// 28-high footer leaves 720 × 866. A missing header or footer subtracts nothing.
    /// </summary>
    private void SetReportPageSize()
            {
                double height = DrawingAreaHeight;
                if (headerVisual != null)
                {
                    height -= headerVisual.ContentBounds.Height;
                }

                if (footerVisual != null)
                {
                    height -= footerVisual.ContentBounds.Height;
                }

                document.DocumentPaginator.PageSize = new Size(DrawingAreaWidth, height);
            }

    public override DocumentPage GetPage(int pageNumber)
        {
            DocumentPage documentPage = null;
            ContainerVisual visual = null;

            Point startLocation = new Point();
            // When there is a cover, it is outer page 0, so report pages are shifted by one; for
            // example, outer page 3 is inner page 2.
            int coverPageCount = (document.InsertCoverPage) ? 1 : 0;

            // The cache holds weak references, so a page visual may already have been collected.
            // Only a live target is reused; otherwise the page is rebuilt and its cache entry is
            // replaced.
            if (visualCache.ContainsKey(pageNumber) && visualCache[pageNumber].Target is ContainerVisual cachedVisual)
            {
                visual = cachedVisual;
            }
            else
            {
                visual = new ContainerVisual();
                visual.Transform = new TranslateTransform(0, 0);

                // all cover pages
                if (pageNumber < coverPageCount)
                {
                    Thickness coverMargin = document.GetCoverPageMargin();
                    startLocation = new Point(coverMargin.Left, coverMargin.Top);
                    visual = CreateCoverPage(coverMargin);
                    // AdjustMargins returns an empty rect unchanged, so both cover boxes always
                    // end up as Rect.Empty.
                    coverBleedBox = AdjustMargins(Rect.Empty, startLocation);
                    coverContentBox = AdjustMargins(Rect.Empty, startLocation);
                 }
                 // all reports
                else
                {
                    // The inner paginator gets the shifted page number, while CreateReportDataPage
                    // gets the outer number, which it uses for footer and bottom-margin numbering.
                    documentPage = document.DocumentPaginator.GetPage(pageNumber - coverPageCount);
                    visual = CreateReportDataPage(pageNumber, documentPage);
                    pageBleedBox = documentPage.BleedBox;
                    pageContentBox = documentPage.ContentBox;
                }

                if (visualCache.ContainsKey(pageNumber))
                {
                    visualCache[pageNumber] = new WeakReference(visual);
                }
                else
                {
                    visualCache.Add(pageNumber, new WeakReference(visual));
                }
            }

            // The boxes are read from the fields set by the most recently built page of the same
            // kind, including on a cache hit.
            var bleedBox = (pageNumber < coverPageCount) ? coverBleedBox : pageBleedBox;
            var contentBox = (pageNumber < coverPageCount) ? coverContentBox : pageContentBox;
            var size = (pageNumber < coverPageCount) ? coverPageSize : pageSize;
            return new DocumentPage(visual, size, bleedBox, contentBox);
        }

    public override FixedPage GetFixedPage(int pageNumber)
        {
         // Wraps the canvas returned by GetVisual in a FixedPage sized to the full cover or report
         // page.
         FixedPage fixedPage = new FixedPage()
            {
                    Children = { (UIElement)GetVisual(pageNumber) }
            };

            int coverPageCount = (document.InsertCoverPage) ? 1 : 0;
            // this.pageSize is the field; the local of the same name holds whichever size applies
            // to this page.
            var pageSize = (pageNumber < coverPageCount) ? coverPageSize : this.pageSize;
            fixedPage.Height = pageSize.Height;
            fixedPage.Width = pageSize.Width;

            return fixedPage;
        }

    public override Visual GetVisual(int pageNumber)
    {
        // Each call builds a new canvas around the page visual obtained from GetPage.
        DrawingCanvas canvas = new DrawingCanvas();
        canvas.AddVisual(GetPage(pageNumber).Visual);
        return canvas;
    }
    
    /// <summary>
    /// Draws only a black outline, 1 unit thick, with a transparent fill. The rectangle is inset by
    /// half the stroke so the whole line stays inside borderSize: for 720 × 960 it starts at (0.5,
    /// 0.5) with size 719 × 959, so its outer edge reaches exactly 720 × 960.
    /// </summary>
    private DrawingVisual CreateBackgroundVisual(Size borderSize)
        {
            double borderThickness = 1;
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                drawingContext.DrawRectangle(Brushes.Transparent, new Pen(Brushes.Black, borderThickness),
                    new Rect(new Point(borderThickness / 2.0, borderThickness / 2.0),
                    new Size(borderSize.Width - borderThickness, borderSize.Height - borderThickness)));
            }
            return visual;
        }

    /// <summary>
    /// Shifts a rect by the document's left and top margins.
    /// </summary>
    private Rect AdjustMargins(Rect rect)
    {
        Point startLocation = new Point(document.LeftMargin, document.TopMargin);
        return AdjustMargins(rect, startLocation);
    }

    private Rect AdjustMargins(Rect rect, Point startLocation)
    {
        // An empty rect has no position to move, so it is returned as is.
        if (rect.IsEmpty)
        {
            return rect;
        }

        return new Rect(rect.Left + startLocation.X, rect.Top + startLocation.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Lays out the cover from (0, 0): the header at the top, the content below it, the footer
    /// pinned to the bottom of the area inside the margins, then the bottom-margin visual and the
    /// border. The whole cover is moved by the margin offset at the end.
    /// </summary>
    private ContainerVisual CreateCoverPage(Thickness margin)
    {
        double top = 0;
        ContainerVisual visual = new ContainerVisual();
        visual.Transform = new TranslateTransform(0, 0);
        DrawingVisual coverPageHeaderVisual;
        DrawingVisual coverPageVisual = new DrawingVisual();
        DrawingVisual coverPageFooterVisual;
        DrawingVisual coverPageBorder;

        // Inner area of the cover page after its margins; the border, the header width and the
        // footer width all use it.
        double coverPageSizeWidthWithExtraMargin = coverPageSize.Width - (margin.Left + margin.Right);
        double coverPageSizeHeightWithExtraMargin = coverPageSize.Height - (margin.Top + margin.Bottom);

        coverPageBorder = CreateBackgroundVisual(new Size(coverPageSizeWidthWithExtraMargin, coverPageSizeHeightWithExtraMargin));

        coverPageHeaderVisual = document.GetCoverPageHeader(coverPageSizeWidthWithExtraMargin);

        // get coverPage content, that is, top down in Other Information viewmodel
        coverPageVisual = document.GetCoverPageContent(margin);

        // get coverPageFooter
        coverPageFooterVisual = document.GetCoverPageFooter(coverPageSizeWidthWithExtraMargin);

        if (coverPageHeaderVisual != null)
        {
            coverPageHeaderVisual.Transform = new TranslateTransform(0, 0);
            visual.Children.Add(coverPageHeaderVisual);
            // Content starts below the header; with no header it starts at 0.
            top = coverPageHeaderVisual.DescendantBounds.Height;
        }

        // add coverPageContent
        coverPageVisual.Transform = new TranslateTransform(0, top);
        visual.Children.Add(coverPageVisual);
        top += coverPageVisual.DescendantBounds.Height;
        
        // Top of the footer, chosen so its bottom meets the bottom of the inner area whatever the
        // content height. For example, a cover height of 1056, margins of 48 and 48 and a footer
        // 40 high give 920, and the footer is placed at 919.5.
        var footerContentAlignmentOffset =  coverPageSize.Height - (margin.Top + margin.Bottom + (coverPageFooterVisual?.ContentBounds.Height ?? 0));
        if (coverPageFooterVisual != null)
        {
            coverPageFooterVisual.Transform = new TranslateTransform(0, footerContentAlignmentOffset - 0.5);
            visual.Children.Add(coverPageFooterVisual);
        }
        
        //draw margin after footer is added
        DrawingVisual marginVisual = document.GetCoverPageBottomMarginVisual(); 
        if (marginVisual != null)
        {
            // Placed 15 above the bottom of everything added so far, so it must be added after the
            // footer.
            marginVisual.Transform = new TranslateTransform(0, visual.DescendantBounds.Height - 15);
            visual.Children.Add(marginVisual);
        }

        visual.Transform = new TranslateTransform(0, 0);
        // The border is added last, so it draws over the other children.
        visual.Children.Add(coverPageBorder);
        // Replaces the earlier (0, 0) transforms and moves the whole cover inside its margins.
        visual.Transform = new TranslateTransform(margin.Left, margin.Top);

        return visual;
    }

    /// <summary>
    /// Builds a report page frame: the header at the top, the inner page content below it, and the
    /// footer directly under the content rather than at the page bottom. The bottom-margin visual
    /// and the border follow, and finally everything is shifted by the document's left and top
    /// margins.
    /// </summary>
    private ContainerVisual CreateReportDataPage(int pageNumber, DocumentPage page)
        {
            double top = 0;
            ContainerVisual visual = new ContainerVisual();
            visual.Transform = new TranslateTransform(0, 0);
            DrawingVisual headerVisual;
            DrawingVisual pageVisual = new DrawingVisual();
            DrawingVisual footervisual;
            // The border spans the full drawing area, whatever the combined height of the header,
            // content and footer.
            DrawingVisual border = CreateBackgroundVisual(new Size(DrawingAreaWidth, DrawingAreaHeight));
            DrawingVisual bottomMarginVisual;

            // Fetches a fresh header for each page. This local hides the field that was measured
            // in the constructor.
            headerVisual = document.GetHeaderVisual();

            // clone paginator page content
            pageVisual.Children.Add(page.Visual);

            // get report page footer
            if (document.StartingPageNumberInReportPackage > 0)
            {
                // With a package start number above zero, the footer number is pageNumber plus
                // that start number. Otherwise it is pageNumber + StartPageNumber + 1; for
                // example, with StartPageNumber 0, outer page 0 shows 1, and with a cover the
                // first report page (outer 1) shows 2.
                footervisual = document.GetFooterVisual(pageNumber + document.StartingPageNumberInReportPackage);
            }
            else
            {
                footervisual = document.GetFooterVisual(pageNumber + StartPageNumber + 1);
            }

            if (headerVisual != null)
            {
                headerVisual.Transform = new TranslateTransform(0, 0);
                visual.Children.Add(headerVisual);
                top = headerVisual.DescendantBounds.Height;
            }

            // add report page content
            pageVisual.Transform = new TranslateTransform(0, top);
            visual.Children.Add(pageVisual);
            top += pageVisual.DescendantBounds.Height;

            if (footervisual != null)
            {
                footervisual.Transform = new TranslateTransform(0, top);
                visual.Children.Add(footervisual);
            }

            //draw margin after footer is added
            if (document.StartingPageNumberInReportPackage > 0)
            {
                // Uses the same number as the footer, so the two stay in step.
                bottomMarginVisual = document.GetPageBottomMarginVisual(pageNumber + document.StartingPageNumberInReportPackage);
            }
            else
            {
                bottomMarginVisual = document.GetPageBottomMarginVisual(pageNumber + StartPageNumber + 1); //Add 1 for the cover page, this is a hack.
            }
            if (bottomMarginVisual != null)
            {
                // Lifted by ReportFooterMargin from the bottom of everything added so far, so it
                // must follow the footer.
                bottomMarginVisual.Transform = new TranslateTransform(0, visual.DescendantBounds.Height - ReportFooterMargin);
                visual.Children.Add(bottomMarginVisual);
            }

            border.Transform = new TranslateTransform(0, 0);
            visual.Children.Add(border);

            visual.Transform = new TranslateTransform(document.LeftMargin, document.TopMargin);

            return visual;
        }
}
