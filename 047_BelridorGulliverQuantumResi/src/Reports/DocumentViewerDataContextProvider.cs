/*
 * Builds the viewer context for a report type, choosing a specialised subclass where the type
 * requires one. It then applies the general-printing preferences for cover pages, starting sheet
 * number and page numbering.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    class DocumentViewerDataContextProvider
    {
        public DocumentViewerDataContext GetDocumentViewerDataContext(ReportType reportType)
        {
            // The project's template for the report's function type becomes the single template.
            return this.GetDocumentViewerDataContext(reportType, new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(reportType.ReportFunctionType) });
        }
        public DocumentViewerDataContext GetDocumentViewerDataContext(ReportType reportType, ReportTemplateModelView[] reportTemplates)
        {
            DocumentViewerDataContext tempViewerDataContext;
            // Decided before the subclass is chosen; the report-package context takes no
            // templates.
            bool printCoverPage = ShouldPrintCoverPage(reportType);

            if (reportType.IsFixedDocumentViewerDataContextRequired())
            {
                tempViewerDataContext = new FixedDocumentViewerDataContext(printCoverPage, reportType, reportTemplates);
            }
            else if (reportType == ReportType.ReportPackage)
            {
                tempViewerDataContext = new ReportPackageDocumentViewerDataContext(printCoverPage, reportType);
            }
            else
            {
                tempViewerDataContext = new DocumentViewerDataContext(printCoverPage, reportType, reportTemplates);
            }
            // Read for every report, but applied only to OneLine reports.
            var startingPage = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("StartingSheetNumberUserOptions", "StartingSheetNumberOptions", PreferenceTypes.GeneralPrinting);
            // True only when the stored option equals Print; otherwise
            // PrintPageNumbers keeps its default.
            var printPageNumbers = (PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("PrintPageNumbersUserOptions", "PrintPageNumbersOptions", PreferenceTypes.GeneralPrinting) == PreferenceEnumerations.PrintPageNumberUserOptions.Print ? true : false;
            if (reportType == ReportType.OneLine)
            {
                tempViewerDataContext.StartingPageNumber = startingPage;
            }
            if (printPageNumbers)
            {
                tempViewerDataContext.PrintPageNumbers = printPageNumbers;
            }
            // started once its settings are in, for the preview and the headless export alike
            tempViewerDataContext.CreateReportPaginator();
            return tempViewerDataContext;
        }

        private bool ShouldPrintCoverPage(ReportType reportType)
        {
            var printCoverNameOption = reportType.GetPrintCoverPageUserOption();
            // Every bit of the report's option must be set in the preference, e.g. option 0b0100
            // against preference 0b0110 passes. RFI reports and combined engraving BOMs never get
            // a cover page.
            return (((PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("PrintCoverPageUserOptions", "PrintCoverPageOptions", PreferenceTypes.GeneralPrinting)
                & printCoverNameOption) == printCoverNameOption) && reportType != ReportType.RFIReport && reportType != ReportType.EngravingBomCombined;
        }
    }
}
