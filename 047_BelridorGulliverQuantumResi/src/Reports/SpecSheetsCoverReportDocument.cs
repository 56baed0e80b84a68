/*
 * Builds the spec-sheets cover report as a fixed document and, when that option is set, appends
 * the individual spec sheets behind it. GetReportData pulls cover items from BOM data and passes
 * them to the shared sync manager on the UI dispatcher for filtering. It then splits them into
 * grid pages with SpecSheetsCoverReportPageBreaker. Each page object is one record, which
 * SpecSheetCoverDataAccessor renders as a SpecSheetReportPage; in the document viewer each record
 * is written to its own page. GetReportPaginator wraps the cover paginator and any spec-sheet
 * paginator in one MultipleReportPaginator, then sets their starting page numbers and page-number
 * flags.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Data;
    using System.Globalization;
    using System;

    using DomainObjects.Preferences;
    using DomainObjects.Reports;
    using Infrastructure.I18N;
    using InfoObjects.ReferenceInfo;
    using Infrastructure.ReportingFramework;
    using CoreInfrastructure;
    using UIFramework.WpfCore.Utils;

    using Belridor.Gulliver.ModelViews;
    internal class SpecSheetsCoverReportDocument : FixedReportDocumentBase
    {
        public SpecSheetsCoverReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover page heading uses the same localized title as the running header set in
            // SetPageProperties.
            this.CoverPageHeaderText = new FormattedText(VisualIdManager.GetManager().GetString(I18NStringKey.Report_Heading_SpecSheets_SpecificationSheets, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection, this.headerHeadingTypeface, this.headerFontSize, Brushes.Black, 1.0);
        }

        #region Measurement

        public override DrawingVisual GetHeaderVisual()
        {
            // Despite its name this holds the content width, the page width minus both margins,
            // and it marks where the underline ends.
            double headerRightMargin = PageSize.Width - this.LeftMargin - this.RightMargin;

            var drawingVisual = new DrawingVisual();
            using(var drawingContext = drawingVisual.RenderOpen())
            {
                Pen HeaderLinePen = this.GetHeaderLinePen();
                drawingContext.DrawLine(HeaderLinePen, new Point(HeaderLinePen.Thickness / 2, HeaderLinePen.Thickness / 2), new Point(
                    HeaderLinePen.Thickness / 2, HeaderLinePen.Thickness / 2));

                // Draw the text.
                drawingContext.DrawText(this.HeaderText, new Point(this.headerTextPadding, this.headerTextPadding));
                // The underline sits below the text at twice the padding plus the font size; with
                // padding 5 and font size 12 it is drawn at y = 22.
                drawingContext.DrawLine(HeaderLinePen, new Point(0, (this.headerTextPadding * 2) + this.headerFontSize), new Point(headerRightMargin, (this.headerTextPadding * 2) + this.headerFontSize));
            }

            return drawingVisual;
        }

        public override DrawingVisual GetPageBottomMarginVisual(int pageNumber)
        {
            var footerGenerator = this.GetFooterGenerator();

            // The page-number preference is read each time a footer is drawn, so a changed
            // preference applies to the next render.
            footerGenerator.PrintPageNumbers = this.GetPageNumberPreference();

            // TotalPageCountInReport is set in GetSpecSheetsCoverPageList, so the footer total is
            // right only after the report data has been built.
            return footerGenerator.GetPageBottomMarginVisual(pageNumber, TotalPageCountInReport, false, true, DisplaySize);
        }

        #endregion Measurement


        public override void SetPageProperties()
        {
            base.SetPageProperties();

            this.HeaderText = new FormattedText(VisualIdManager.GetManager().GetString(I18NStringKey.Report_Heading_SpecSheets_SpecificationSheets, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection, this.headerHeadingTypeface, this.headerFontSize, Brushes.Black, 1.0);
        }

        protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
        {
            // A single column takes the whole page object, since each record is an entire grid
            // page.
            return new IReportColumnAccessor[] { new SpecSheetCoverDataAccessor() };
        }
        protected override IReportWriter CreateWriter(WriteTo writeTo, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, string filePath, IList<string> xpsFilePaths, bool openPdf, bool createAsyncWriter)
        {
            // In the document viewer each record gets its own page, laid out across the content
            // width; other targets use the base writer.
            if (writeTo == WriteTo.DocumentViewer)
                return new OneRecordPerPageDocumentWriter(this, dataRows, columnAccessors, this.PageSize.Width - LeftMargin - RightMargin, createAsyncWriter);

            return base.CreateWriter(writeTo, dataRows, columnAccessors, filePath, xpsFilePaths, openPdf, createAsyncWriter);
        }

        #region ReportSummaryContent

        protected override IList GetReportData()
        {
            return this.GetSpecSheetsCoverPageList();
        }

        private IList GetSpecSheetsCoverPageList()
        {
            // The token goes to the page breaker, which checks it each time it starts a page.
            var token = Singleton<ReportCancellationTokenProvider>.Instance.Token;

            SpecSheetDataProviderFromBOMData dataProviderFromBOMData = new SpecSheetDataProviderFromBOMData();
            SpecSheetsCoverReport specSheetsCoverReport = new SpecSheetsCoverReport();

            specSheetsCoverReport.SetDataProvider(dataProviderFromBOMData);

            IList specSheetsCoverItems = specSheetsCoverReport.GetReportData();
            var items = specSheetsCoverItems as List<SpecSheetsCoverItem>;

            // The filtering runs on the UI dispatcher. The lambda writes its result back into
            // specSheetsCoverItems, and that is the list the page breaker reads afterwards.
            UtilityFunctions.RunOnUIThread<IList>(Application.Current.Dispatcher, () =>
            {
                   return  specSheetsCoverItems = Singleton<SpecSheetReportDataSyncManager>.Instance.SyncAndFilterReportData(items);
            });

            List<ISpecSheetsCoverReportPage> pages = new List<ISpecSheetsCoverReportPage>();

            var specSheetsCoverReportPageBreaker = new SpecSheetsCoverReportPageBreaker(token);

            pages.AddRange(specSheetsCoverReportPageBreaker.BreakPages(specSheetsCoverItems));

            // A requested cover page counts as one extra page, so three grid pages plus
            // InsertCoverPage give a total of four.
            TotalPageCountInReport = pages.Count();
            TotalPageCountInReport += this.InsertCoverPage ? 1 : 0;

            // IsEmpty is set when no items survive filtering, because the page breaker creates a
            // page only when it has an item to place.
            IsEmpty = !pages.Any();
            return (IList)pages;
        }
        #endregion ReportSummaryContent

        #region Writing

        public override Paginator GetReportPaginator()
        {
            MultipleReportPaginator packagePaginator = new MultipleReportPaginator(this, GetReportPaginators());
            UpdatePageCount(packagePaginator);
            return packagePaginator;
        }
        private void UpdatePageCount(MultipleReportPaginator packagePaginator)
        {
            // Page numbers start at 1. The first paginator keeps its own start, and each later one
            // starts after all the pages before it; with a four-page cover part, the appended spec
            // sheets start at page 5.
            int pageCount = 1;
            foreach (var reportPaginator in packagePaginator.ReportPaginators)
            {
                if (packagePaginator.ReportPaginators.IndexOf(reportPaginator) > 0)
                {
                    reportPaginator.Document.StartingPageNumberInReportPackage = pageCount;
                }

                pageCount += reportPaginator.PageCount;
                // Every part, the first included, takes its page-number setting from the same
                // PrintPageNumbersUserOptions preference.
                reportPaginator.Document.PrintPageNumbers = (PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("PrintPageNumbersUserOptions", "PrintPageNumbersOptions", PreferenceTypes.IntType) == PreferenceEnumerations.PrintPageNumberUserOptions.Print;
            }
        }

        private Paginator[] GetReportPaginators()
        {
            IList<Paginator> reportPaginators = new List<Paginator>();

            // The cover paginator always comes first, so UpdatePageCount leaves its starting
            // number untouched.
            reportPaginators.Add(base.GetReportPaginator());

            var specSheetsReportOptions = (PreferenceEnumerations.SpecSheetsReportOptions) Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                        "Reports", "ShowSpecSheetsReportOptions", PreferenceTypes.IntType);
            // Individual spec sheets are appended only when the PrintIndividualSpecSheet bit is
            // set in the preference written by SpecSheetsCoverReportParametersViewModel.
            if((specSheetsReportOptions & PreferenceEnumerations.SpecSheetsReportOptions.PrintIndividualSpecSheet)== PreferenceEnumerations.SpecSheetsReportOptions.PrintIndividualSpecSheet)
            {
                SpecSheets.PreviewReportDocument previewReportDocument = new SpecSheets.PreviewReportDocument(ReportType.SpecSheetsCover, false, true, null);
                reportPaginators.Add(previewReportDocument.GetReportPaginator());
            }

            return reportPaginators.ToArray();
        }
        #endregion Writing
    }
}
