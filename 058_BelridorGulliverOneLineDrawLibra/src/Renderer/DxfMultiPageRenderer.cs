/*
 * Turns a one-line diagram grid into drawing page models and builds the project cover page. A grid
 * is first split into pages by a page breaker chosen for the page size. Each page then gets the
 * footer version replacement and is composed by a PageComposer with a running page number.
 * Control-intent pages and single one-line pages go through the same footer step before composing.
 * The cover page fills a title template with project details, the current date and time, and the
 * project notes, which are cut to a fixed line count, with over-wide lines relaid out through WPF
 * text layout.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.OneLineDrawLibrary.Composers;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static class DxfMultiPageRenderer
    {
        public static IList<IPage> BreakIntoPages(IGrid data, int previousPageCount, int totalPageCount,
            PageSizeType pageSizeType, bool isPartOfReportPackage, CancellationToken token)
        {
            // The factory result is cast to IGridPageBreaker; the cancellation token goes to the
            // factory, not to BreakPages.
            var pageBreaker = ((IGridPageBreaker)PageBreakerFactory.GetInstance(pageSizeType, token));

            return pageBreaker.BreakPages(data, previousPageCount, totalPageCount, isPartOfReportPackage);
        }

        public static IDxfPageModel RenderControlIntentPage(IControlIntentPage page, PageSizeType pageSizeType, string versionText, bool writePageContentAsync, int pageNumber, CancellationToken token)
        {
            IControlIntentPageComposer pageComposer = new ControlIntentPageComposer(token);
            // The search text is the localized footer string formatted with the assembly version
            // plus the instance suffix, and template text matching it is replaced by versionText.
            page.AddTextReplacement(VisualIdManager.GetManager().GetString(I18NStringKey.oneline_DrawingFooter_ApplicationNameAndVersionText,
                    ReportUtilities.ReportCultureInfo, GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() + GulliverConfiguration.Instance.GetInstanceSuffix()),
                versionText, true);
            return pageComposer.ComposePage(page, pageSizeType, writePageContentAsync, pageNumber);
        }

        public static IDxfPageModel RenderOneLinePage(IPage page, PageSizeType pageSizeType, string versionText, bool writePageContentAsync, int pageNumber, CancellationToken token)
        {
            IPageComposer pageComposer = new PageComposer(token);
            page.AddTextReplacement(VisualIdManager.GetManager().GetString(I18NStringKey.oneline_DrawingFooter_ApplicationNameAndVersionText,
                    ReportUtilities.ReportCultureInfo, GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() + GulliverConfiguration.Instance.GetInstanceSuffix()),
                versionText, true);
            // Only the devices of this page's one-line links are passed to the composer, whereas
            // RenderOneLineReport passes every item in the grid.
            return pageComposer.ComposePage(page, pageSizeType, writePageContentAsync, pageNumber, page.OnelineLinks.SelectMany(oneLineLink => oneLineLink.Devices));
        }

        public static ReadOnlyCollection<IDxfPageModel> RenderOneLineReport(IGrid data, int previousPageCount, int totalPageCount, string versionText, PageSizeType pageSizeType, List<IDxfPageModel> returnList, bool writePageContentAsync, bool isPartOfReportPackage, CancellationToken token)
        {
            IList<IPage> breakIntoPages = BreakIntoPages(data, previousPageCount, totalPageCount, pageSizeType, isPartOfReportPackage, token);
            // The first produced page is numbered totalPageCount minus previousPageCount, e.g. 10
            // and 3 give 7, then 8, 9 and so on for each further page.
            int pageNumber = totalPageCount - previousPageCount;
            // A deferred LINQ query over all grid cells, so every page receives the whole item set
            // rather than just its own items.
            IEnumerable<IOneLineItem> oneLineItems = data.AllGridContents.SelectMany(cellContent => cellContent.Items);
            foreach (IPage page in breakIntoPages)
            {
                // A new composer sharing the same token is created for every page.
                IPageComposer pageComposer = new PageComposer(token);
                page.AddTextReplacement(VisualIdManager.GetManager().GetString(I18NStringKey.oneline_DrawingFooter_ApplicationNameAndVersionText,
                        ReportUtilities.ReportCultureInfo, GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() + GulliverConfiguration.Instance.GetInstanceSuffix()),
                    versionText, true);
                IDxfPageModel composePage = pageComposer.ComposePage(page, pageSizeType, writePageContentAsync, pageNumber, oneLineItems);
                pageNumber++;
                // Pages are appended to the caller's list, so anything it already held stays ahead
                // of them, and the returned read-only view wraps that same list.
                returnList.Add(composePage);
            }

            return returnList.AsReadOnly();
        }

        public static IDxfPageModel AddCoverPage(string versionText, PageSizeType pageSizeType, Typeface typeFace, double fontSize, FlowDirection flowDirection, bool writePageContentAsync)
        {
            // The cover page is created as page 1 of the given size and is used only to collect
            // text replacements.
            IPage coverPage = new Page(pageSizeType, 1);
            IDxfDraw dxfDraw = DxfDrawFactory.GetInstance();
            ProjectModelView projectDetails = ProjectModelView.GetInstance;
            string location;
            string projectNumber = projectDetails.Number;
            string projectType = ModelInfoController.GetController().GetEnumValueDescription(projectDetails.ProjectType);
            // With no state display name, the location is the city alone; otherwise the localized
            // city-and-state format combines both.
            if (string.IsNullOrEmpty(projectDetails.SelectedState.DisplayName))
            {
                location = projectDetails.SelectedCityName;
            }
            else
            {
                location = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FindLightingResult_Form_CityNameStateNameFormat,
                             projectDetails.SelectedCityName, projectDetails.SelectedState.DisplayName);
            }
            // A null number and an Unknown project type become empty text, so their placeholders
            // are cleared instead of showing a value.
            if (projectNumber == null)
            {
                projectNumber = string.Empty;
            }
            if (projectDetails.ProjectType == ProjectType.Unknown)
            {
                projectType = string.Empty;
            }
            coverPage.AddTextReplacement(VisualIdManager.GetManager().GetString(I18NStringKey.oneline_DrawingFooter_ApplicationNameAndVersionText,
                ReportUtilities.ReportCultureInfo, GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion() + GulliverConfiguration.Instance.GetInstanceSuffix()), versionText, true);
            // The literal "One-Line" in the template is replaced by the localized black-and-white
            // report type name.
            coverPage.AddTextReplacement("One-Line",
                (string)VisualIdManager.GetManager().GetString(I18NStringKey.oneline_report_ReportType_Name_BlackAndWhite), true);
            coverPage.AddTextReplacement("{Project Name}", projectDetails.Name, true);
            coverPage.AddTextReplacement("{Location}", location, true);
            coverPage.AddTextReplacement("{Project Number}", projectNumber, true);
            coverPage.AddTextReplacement("{Project Type}", projectType, true);
            // Date and time use the local clock at the moment the cover is built and the current
            // culture: a full month name, two-digit day and four-digit year, then a 12-hour time
            // with its AM/PM designator.
            coverPage.AddTextReplacement("{Date: month day, year}", DateTime.Now.ToString("MMMM dd, yyyy"), true);
            coverPage.AddTextReplacement("{Time: 12 hr format}", DateTime.Now.ToString("hh:mm tt"), true);
            coverPage.AddTextReplacement("{Project Notes}", FormatCoverPageNotes(projectDetails.Notes, typeFace, fontSize, flowDirection), true);

            // A D page size selects the D-size title block; every other size uses the cover page
            // template.
            var templateName = pageSizeType == PageSizeType.D ? "TitleBlock D-Size" : "PageBlock Cover Page 85 x 11";

            return dxfDraw.GetDxfPageModel("Source",
                templateName, coverPage.TextReplacementContext, 0, writePageContentAsync);
        }

        private static string FormatCoverPageNotes(string notes, Typeface typeFace, double fontSize, FlowDirection flowDirection)
        {
            // FIXED_WIDTH is compared with FormattedText.Width, which WPF measures in
            // device-independent units; at most MAX_NOTES_TO_DISPLAY lines are kept.
            const int FIXED_WIDTH = 800;
            const int MAX_NOTES_TO_DISPLAY = 15;
            if (string.IsNullOrEmpty(notes))
            {
                // Null or empty notes are returned unchanged.
                return notes;
            }
            // The notes are split with Environment.NewLine used as a regular expression pattern,
            // so text with other line endings stays a single line.
            var lines = Regex.Split(notes, System.Environment.NewLine);
            // Extra lines are dropped; for example, 20 lines of notes keep only the first 15.
            var linesToDisplay = lines.Count() > MAX_NOTES_TO_DISPLAY ? MAX_NOTES_TO_DISPLAY : lines.Count();
            for (int i = 0; i < linesToDisplay; i++)
            {
                var defaultFont = new FormattedText(lines[i], System.Globalization.CultureInfo.CurrentCulture, flowDirection, typeFace, fontSize,
                    Brushes.Black, 1);
                // Lines that fit within the width are left as they are; only wider ones are laid
                // out again.
                if (defaultFont.Width > FIXED_WIDTH)
                {
                    // Setting MaxTextWidth makes WPF wrap the text onto several lines within that
                    // width.
                    defaultFont.MaxTextWidth = FIXED_WIDTH; // Max. Width allowed
                    DrawingVisual drawingVisual = new DrawingVisual();
                    using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                    {
                        // The wrapped text is drawn into a visual only so its glyph runs can be
                        // read back; the drawing offset has no effect on the characters collected.
                        drawingContext.DrawText(defaultFont, new Point(10, 0));
                    }

                    string newString = string.Empty;

                    DrawingGroup drawingGroup = VisualTreeHelper.GetDrawing(drawingVisual);
                    // The line is replaced by the characters of its glyph runs, joined in
                    // drawing order with a line break between runs.
                    lines[i] = EnumDrawingGroup(drawingGroup, newString);
                }
            }
            // Only the first linesToDisplay entries are joined back with Environment.NewLine.
            var joinedLines = string.Join(System.Environment.NewLine, lines, 0, linesToDisplay);
            return joinedLines;
        }

        private static string EnumDrawingGroup(DrawingGroup drawingGroup, string newString)
        {
            // Walks the drawing tree recursively, carrying newString as the accumulated text
            // through nested groups.
            var drawingCollection = drawingGroup.Children;
            foreach (Drawing drawing in drawingCollection)
            {
                // Types are compared exactly, so a drawing matches only when its runtime type is
                // one of these classes.
                if (drawing.GetType() == typeof(DrawingGroup))
                {
                    newString = EnumDrawingGroup((DrawingGroup)drawing, newString);
                }
                else if (drawing.GetType() == typeof(GeometryDrawing))
                {
                    // Handle the GeometryDrawing
                }
                else if (drawing.GetType() == typeof(ImageDrawing))
                {
                    // Handle the ImageDrawing
                }
                else if (drawing.GetType() == typeof(GlyphRunDrawing))
                {
                    // Handle the GlyphRunDrawing
                    GlyphRunDrawing gRDrawing = (GlyphRunDrawing)drawing;
                    // Glyph run drawings are the only ones that add text; geometry, image and
                    // video drawings contribute nothing.
                    if (newString.Length > 0)
                    {
                        newString += System.Environment.NewLine;
                    }
                    newString += new string(gRDrawing.GlyphRun.Characters.ToArray());
                }
                else if (drawing.GetType() == typeof(VideoDrawing))
                {
                    // Handle the VideoDrawing
                }
            }
            return newString;
        }
    }
}
