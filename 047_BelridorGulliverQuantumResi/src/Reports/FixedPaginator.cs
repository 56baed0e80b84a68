/*
 * Lays out one report as fixed pages. The constructor measures the header and footer to find the
 * room left for content. It then walks the report writer page by page to count the pages and
 * record where each page's records end. GetVisual later builds any single page on demand: either a
 * framed cover page, or a content page that stacks a header, the writer's content grid, a numbered
 * footer and a package footer. The page cache joins the two stages, because each page's content
 * starts one record after the last record of the page before it. The shared cancellation token is
 * checked between layout steps so a long layout can be stopped.
 */
using Belridor.Gulliver.FloorPlan.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class FixedPaginator : Paginator
    {
        /// <summary>
        /// Measured once in the constructor, only to reserve header and footer height when sizing
        /// the content area; each page asks the document for fresh visuals.
        /// </summary>
        DrawingVisual headerVisual = null;
        DrawingVisual footerVisual = null;

        Rect coverBleedBox;
        Rect coverContentBox;
        Rect pageBleedBox;
        Rect pageContentBox;
        protected readonly FixedDocumentWriter reportWriter;
        /// <summary>
        /// Marks that there is no record yet. As the previous page's last record it makes the first
        /// page start at record 0, and it also tags the cover page, which holds no records.
        /// </summary>
        private const short NO_RECORD = -1;
        /// <summary>
        /// Maps a 0-based content page index to the index of the last record on that page;
        /// GetContentsOfPage fills it and reads it to find where the next page begins.
        /// </summary>
        protected ThreadSafeDictionary<int, int> pageCache = new ThreadSafeDictionary<int, int>();

        Color background = Colors.White;
        /// <summary>
        /// Order matters here: PageSize, header and footer must be set before AvailableSize is
        /// derived, and AvailableSize must be set before ComputePageCount, since counting asks the
        /// writer to fill pages of that size. The footer is measured with page number 0, and a
        /// missing path generator falls back to an XPS one.
        /// </summary>
        public FixedPaginator(FixedReportDocumentBase reportDoc, FixedDocumentWriter reportWriter, IExportablePathGenerator exportablePathGenerator = null)
        {
            document = reportDoc;
            this.reportWriter = reportWriter;
            PageSize = Document.PageSize;
            headerVisual = reportDoc.GetHeaderVisual();
            footerVisual = reportDoc.GetFooterVisual(0);
            AvailableSize = GetAvailablePageSize();
            ComputePageCount();
            this.ExportablePathGenerator = exportablePathGenerator ?? new XPSDocumentPathGenerator();
        }

        /// <summary>
        /// Subtracts the measured header and footer heights from the height inside the margins and
        /// keeps the full margin-adjusted width. For example, a 1056-high page with 48 top and
        /// bottom margins, an 80 header and a 40 footer leaves 1056 - 96 - 80 - 40 = 840.
        /// </summary>
        protected virtual Size GetAvailablePageSize()
        {
            double height = this.DrawingAreaHeight;
            if (headerVisual != null)
            {
                height -= headerVisual.ContentBounds.Height;
            }
            if (footerVisual != null)
            {
                height -= footerVisual.ContentBounds.Height;
            }
            return new Size(this.DrawingAreaWidth, height);
        }

        private double DrawingAreaHeight => this.PageSize.Height - (Document.TopMargin + Document.BottomMargin);

        private double DrawingAreaWidth => this.PageSize.Width - (Document.LeftMargin + Document.RightMargin);

        protected Size AvailableSize { get; private set; }
        /// <summary>
        /// When true, index 0 becomes the cover, and both GetVisual and ComputePageCount shift the
        /// content pages by one.
        /// </summary>
        protected virtual bool PrintCoverPage => Document.InsertCoverPage;

        /// <summary>
        /// Gets the document page in the pagination thas is related to the
        /// document page numbered by pageNumber. The page numbers are 0-based.
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <returns></returns>
        public override DocumentPage GetPage(int pageNumber)
        {
            var documentPage = new DocumentPage(this.GetVisual(pageNumber));
            return documentPage;
        }

        /// <summary>
        /// Returns null when no visual is built; otherwise it wraps the page canvas in a FixedPage
        /// sized by GetFixedPageSize, which subclasses may override.
        /// </summary>
        public override FixedPage GetFixedPage(int pageNumber)
        {
            var visual = this.GetVisual(pageNumber);
            if (visual == null)
            {
                return null;
            }
            FixedPage fixedPage = new FixedPage();
            var pageSize = this.GetFixedPageSize();
            fixedPage.Height = pageSize.Height;
            fixedPage.Width = pageSize.Width;
            fixedPage.Children.Add((UIElement)visual);
            return fixedPage;
        }
        protected virtual Size GetFixedPageSize()
        {
            return new Size(Document.PageSize.Width, Document.PageSize.Height);
        }

        /// <summary>
        /// Builds a page on demand from its 0-based index in this paginator; index 0 is the cover
        /// when one is printed.
        /// </summary>
        public override Visual GetVisual(int pageNumber)
        {
            // The shared token lets layout stop between steps by throwing instead of finishing the
            // page.
            var token = Singleton<ReportCancellationTokenProvider>.Instance.Token;

            var coverPadding = PrintCoverPage ? 1 : 0;
            var pageSize = this.GetFixedPageSize();
            Canvas visual = null;
            if (pageNumber < coverPadding)
            {
                // Create the page for cover page
                visual = new DrawingCanvas();
                Thickness margin = Document.GetCoverPageMargin();
                Point location = new Point(margin.Left, margin.Top);
                var coverPage = this.CreateCoverPage(margin);
                coverBleedBox = this.AdjustMargins(Rect.Empty, location);
                coverContentBox = this.AdjustMargins(Rect.Empty, location);
                var bleedBox = (pageNumber < coverPadding) ? this.coverBleedBox : this.pageBleedBox;
                var contentBox = (pageNumber < coverPadding) ? this.coverContentBox : this.pageContentBox;
                // The cover visual is wrapped in a full-size DocumentPage with its bleed and
                // content boxes, then added to the drawing canvas.
                DocumentPage coverDocumentPage = new DocumentPage(coverPage.Visual, this.PageSize, bleedBox, contentBox);
                ((DrawingCanvas)visual).AddVisual(coverDocumentPage.Visual);
            }
            else
            {
                visual = new ExtendedCanvas();

                // Starts at zero, becomes the header height, then grows for the footer, and ends
                // up as the footer's vertical offset.
                double headerSpaceAdjustment = 0;

                // The background frame and the header share one container placed first on the
                // canvas; the content grid and the footers follow in a stack panel.
                var headerContainer = new DrawingCanvas();
                //create the background visual
                DrawingVisual backgroundVisual = this.CreateBackgroundVisual(new Size(DrawingAreaWidth, DrawingAreaHeight));
                backgroundVisual.Transform = new TranslateTransform(0, 0);
                headerContainer.AddVisual(backgroundVisual);

                //add the header visual
                var pageNum = pageNumber;
                // Turns the paginator index into a content page index, so with a cover, index 1
                // maps to content page 0.
                if (PrintCoverPage && pageNumber != 0)
                {
                    pageNum -= coverPadding;
                }
                token.ThrowIfCancellationRequested();
                DrawingVisual header = Document.GetHeaderVisual();

                // Content comes from the writer through the page cache, so where this page starts
                // depends on the previous page having been counted first.
                var page = this.GetContentsOfPage(pageNum) as Grid;

                token.ThrowIfCancellationRequested();

                //create a new page if the content is null for the particular index
                if (page == null)
                    page = new Grid();

                // The content grid is pushed down by the header height less half a unit, so it
                // meets the header edge, and is moved 5 units in from the left.
                if (header != null)
                {
                    header.Transform = new TranslateTransform(0, 0);
                    headerContainer.AddVisual(header);
                    ////adjust the space for header
                    headerSpaceAdjustment = header.DescendantBounds.Height;
                    ////add margin to the content ,start the visual below header
                    page.Margin = new Thickness(5, headerSpaceAdjustment - 0.5, 0, 0);
                }
                token.ThrowIfCancellationRequested();

                // The footer requested below gets a 1-based number that counts the cover and this
                // paginator's start number. With a cover and a start of 0, index 1 is content page
                // 0 and gets footer number 0 + 1 + 0 + 1 = 2.
                var contentStackPanel = new StackPanel();
                //create a visual for footer

                DrawingVisual footer = (Document as FixedReportDocumentBase).GetFooterVisual(pageNum + coverPadding + StartPageNumber + 1);

                Thickness margin = Document.GetCoverPageMargin();
                // The grid height is set only when a header exists: page height minus the header
                // and both cover margins, minus a reserve that depends on the report type. For
                // example, a 1056 page with a 60 header and 25 margins gives 1056 - 60 - 50 - 85 =
                // 861 in the default case.
                if (header != null)
                {
                    visual.Margin = margin;
                    if (Document is LoadWiringReportDocument)
                    {
                        page.Height = pageSize.Height - header.DescendantBounds.Height - margin.Bottom - margin.Top - 20;
                    }
                    else if (Document is EngravingReportFixedDocument)
                    {
                        //for bottom margin = 25 total, content Height = 51
                        int contentHeight = Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? 51 : 85;
                        // Engraving reports reserve 51 for the listed product types and 85 for all
                        // others.
                        page.Height = pageSize.Height - header.DescendantBounds.Height - margin.Bottom - margin.Top - contentHeight;
                    }
                    else if (Document is SpecSheetsCoverReportDocument)
                    {
                        page.Height = pageSize.Height - header.DescendantBounds.Height - margin.Bottom - margin.Top;
                    }
                    else
                    {
                        //for bottom margin = 75, content Height = 85
                        page.Height = pageSize.Height - header.DescendantBounds.Height - margin.Bottom - margin.Top - 85;
                    }
                }

                // A footer takes its own height off the grid. The footer offset becomes the header
                // height plus 17, leaving a gap above the footer, or 0 for spec sheet covers; a 40
                // header gives an offset of 57.
                if (footer != null)
                {
                    page.Height = page.Height - footer.DescendantBounds.Height;
                    if (document is SpecSheetsCoverReportDocument)
                    {
                        headerSpaceAdjustment = 0;
                    }
                    else
                    {
                        ////adjust the space for header.
                        //  show a line of space between the content and footer.
                        headerSpaceAdjustment = headerSpaceAdjustment + 17;
                    }
                }

                contentStackPanel.Children.Add(page);

                ((Panel)visual).Children.Add(headerContainer);
                token.ThrowIfCancellationRequested();

                //create footer container
                var footerContainer = new DrawingCanvas();
                //add the footer content to the page.
                if (footer != null)
                {
                    // The offset applies inside the footer container, which the stack panel places
                    // right after the content grid.
                    footer.Transform = new TranslateTransform(0, headerSpaceAdjustment);
                    footerContainer.AddVisual(footer);
                }

                // render report package summary footer (page break and footer)
                DrawingVisual reportPackageFooter = null;
                // When a package start number is set, the package footer continues the
                // package-wide numbering: content page 2 of a report starting at 5 is numbered 7.
                // Otherwise it uses the same number as the report footer.
                if (document.StartingPageNumberInReportPackage > 0)
                {
                    reportPackageFooter = Document.GetPageBottomMarginVisual(pageNum + document.StartingPageNumberInReportPackage);
                }
                else
                {
                    reportPackageFooter = Document.GetPageBottomMarginVisual(pageNum + coverPadding + StartPageNumber + 1);
                }

                if (reportPackageFooter != null)
                {
                    // Spec sheet covers for the listed products lift this footer 15 up; all other
                    // pages place it 35 below the footer offset.
                    if (document is SpecSheetsCoverReportDocument && (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()))
                    {
                        reportPackageFooter.Transform = new TranslateTransform(0, -15);
                    }
                    else
                    {
                        reportPackageFooter.Transform = new TranslateTransform(0, headerSpaceAdjustment + 35); 
                    }

                    footerContainer.AddVisual(reportPackageFooter);
                }

                token.ThrowIfCancellationRequested();

                contentStackPanel.Children.Add(footerContainer);

                ((Panel)visual).Children.Add(contentStackPanel);
            }
            return visual;
        }

        /// <summary>
        /// Computes the number of pages in this document.
        /// </summary>
        public override void ComputePageCount()
        {
            // Asks for content pages in order until the writer returns null, which also fills the
            // page cache that later GetVisual calls need. If even page 0 is empty, one blank page
            // is still counted. For example, content at indexes 0 to 2 and null at 3 gives 3
            // pages, or 4 with a cover.
            for (int i = 0; ; i++)
            {
                if (this.GetContentsOfPage(i, true) == null)
                {
                    if (i == 0)
                    {
                        this.pageCount = 1;
                        break;
                    }
                    this.pageCount = i;
                    break;
                }
            }

            this.pageCount += PrintCoverPage ? 1 : 0;
        }

        /// <summary>
        /// Exposes the report writer as the source, where the base class returns null.
        /// </summary>
        public override IDocumentPaginatorSource Source
        {
            get
            {
                return reportWriter;
            }
        }

        /// <summary>
        /// Created the background visual. This is a simple rectangle covering the whole page.
        /// </summary>
        /// <param name="borderSize"></param>
        /// <returns></returns>
        private DrawingVisual CreateBackgroundVisual(Size borderSize)
        {
            // The rectangle is inset by half the pen width so the stroke stays inside the given
            // size. For 600 by 800 it is drawn at 0.5, 0.5 with size 599 by 799, and the 1-unit
            // stroke spans 0 to 600.
            double borderThickness = 1;
            DrawingVisual backgroundVisual = new DrawingVisual();
            using (DrawingContext dc = backgroundVisual.RenderOpen())
            {
                dc.DrawRectangle(Brushes.Transparent, new Pen(Brushes.Black, borderThickness), new Rect(new Point(borderThickness / 2, borderThickness / 2), new Size(borderSize.Width - borderThickness, borderSize.Height - borderThickness)));
            }
            return backgroundVisual;
        }

        /// <summary>
        /// Shifts a rect by the document's left and top margins.
        /// </summary>
        private Rect AdjustMargins(Rect rect)
        {
            Point startLocation = new Point(Document.LeftMargin, Document.TopMargin);
            return AdjustMargins(rect, startLocation);
        }

        /// <summary>
        /// Moves a non-empty rect by the start location and keeps its size; an empty rect has no
        /// position and is returned unchanged.
        /// </summary>
        private Rect AdjustMargins(Rect rect, Point startLocation)
        {
            if (rect.IsEmpty)
            {
                return rect;
            }

            return new Rect(rect.Left + startLocation.X,
                  rect.Top + startLocation.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Builds the cover inside the given margins: a border frame, an optional header at the
        /// top, the content just under it, a footer pinned so its bottom meets the bottom of the
        /// framed area, and a bottom-margin visual placed 25 above the footer's bottom. All
        /// positions are relative to the container, which is finally moved by the left and top
        /// margins.
        /// </summary>
        protected virtual ReportPage<Visual> CreateCoverPage(Thickness margin)
        {
            double contentTop = 0;
            ContainerVisual coverPage = new ContainerVisual();
            coverPage.Transform = new TranslateTransform(0, 0);

            var pageMarginAdjustedWidth = this.PageSize.Width - (margin.Left + margin.Right);
            var pageMarginAdjustedHeight = this.PageSize.Height - (margin.Top + margin.Bottom);

            DrawingVisual backgroundVisual = this.CreateBackgroundVisual(new Size(pageMarginAdjustedWidth, pageMarginAdjustedHeight));
            DrawingVisual coverPageContent = Document.GetCoverPageContent(margin);
            DrawingVisual coverPageFooter = Document.GetCoverPageFooter(pageMarginAdjustedWidth);
            // For example, a 1056 page with 25 margins and a 100 footer puts the footer top at
            // 1056 - 150 = 906.
            double footerTop = this.PageSize.Height - (margin.Top + margin.Bottom + (coverPageFooter?.ContentBounds.Height ?? 0));

            coverPage.Children.Add(backgroundVisual);

            DrawingVisual coverPageHeader = Document.GetCoverPageHeader(pageMarginAdjustedWidth);
            if (coverPageHeader != null)
            {
                coverPageHeader.Transform = new TranslateTransform(0, 0);
                coverPage.Children.Add(coverPageHeader);
                contentTop = coverPageHeader.DescendantBounds.Height;
            }

            // The content starts half a unit above the header's bottom so the two meet without a
            // gap.
            coverPageContent.Transform = new TranslateTransform(0, contentTop - 0.5);
            coverPage.Children.Add(coverPageContent);
            contentTop += coverPageContent.DescendantBounds.Height;

            if (coverPageFooter != null)
            {
                coverPageFooter.Transform = new TranslateTransform(0, footerTop);
                coverPage.Children.Add(coverPageFooter);
                contentTop = footerTop + coverPageFooter.ContentBounds.Height;
            }

            DrawingVisual coverPageReportMarginFooter = Document.GetCoverPageBottomMarginVisual();
            if (coverPageReportMarginFooter != null)
            {
                coverPageReportMarginFooter.Transform = new TranslateTransform(0, contentTop - 25);
                coverPage.Children.Add(coverPageReportMarginFooter);
            }

            coverPage.Transform = new TranslateTransform(margin.Left, margin.Top);

            // Page object is not created since this does not have page number
            return new ReportPage<Visual>(NO_RECORD, coverPage);
        }

        /// <summary>
        /// Returns the writer's visual for one content page and stores that page's last record in
        /// the cache. The start record is one past the previous page's last record. Page 0 has no
        /// earlier entry, so it starts at NO_RECORD + 1 = 0; if page 0 ended at record 12, page 1
        /// starts at 13. A page whose previous page was never cached also starts at record 0.
        /// </summary>
        private UIElement GetContentsOfPage(int pageNumber, bool justCounting = false)
        {
            // One page is physically visible from the last record got in the calculation
            // of physical visibility
            int fromPageNumber = pageNumber - 1;
            var fromRecord = this.pageCache.ContainsKey(fromPageNumber) ? this.pageCache[fromPageNumber] : NO_RECORD;
            var page = reportWriter.GetPageContent(fromRecord + 1, this.AvailableSize, false);
            if (page != null)
            {
                // Laying out a page again overwrites its entry instead of adding a duplicate key.
                if (pageCache.ContainsKey(pageNumber))
                {
                    pageCache[pageNumber] = page.LastRecord;
                }
                else
                {
                    pageCache.Add(pageNumber, page.LastRecord);
                }
                return page.Visual;
            }
            return null;
        }
    }
}
