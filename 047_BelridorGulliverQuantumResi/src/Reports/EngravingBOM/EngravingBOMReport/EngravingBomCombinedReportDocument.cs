/*
 * Combines the engraving report and the engraving parts-list report into one document with a
 * single page numbering. The constructor picks either the standard or the non-standard pair of
 * report types. GetReportPaginator builds the sub-documents through GetDocumentList and wraps
 * their paginators in one MultipleReportPaginator. ComputePageCount then writes each
 * sub-document's starting page and the shared total. Whether the parts-list report gets a cover
 * page comes from a user preference flag.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;


using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports.EngravingBOM.EngravingBOMReport
{
    public class EngravingBomCombinedReportDocument : FlowReportDocumentBase
    {
        #region Private Members

        /// <summary>
        /// Group and name of the user preference read by SelectedPrintCoverPageUserOption.
        /// </summary>
        private const string PrintCoverPagePreferenceGroup = "PrintCoverPageUserOptions";

        private const string PrintCoverPagePreferenceName = "PrintCoverPageOptions";

        /// <summary>
        /// Report types already turned into documents. The list persists across GetDocumentList
        /// calls.
        /// </summary>
        private readonly List<ReportType> reportTypeList = new List<ReportType>();

        /// <summary>
        /// The two types this document combines: engraving first, parts list second.
        /// </summary>
        private readonly List<ReportType> localReportTypeList = new List<ReportType>();

        private readonly bool isStandardReport = true;

        #endregion

        #region Constructors

        public EngravingBomCombinedReportDocument(bool printCoverPage, bool isPartOfReportPackage, bool isStandardReport, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover page title is built with the current culture and the base class's flow
            // direction.
            this.CoverPageHeaderText = new FormattedText(
                                                languageManager.GetString(I18NStringKey.Reporting_EngravingBOMCombined, CultureInfo.CurrentCulture),
                                            CultureInfo.CurrentCulture,
                                            base.CurrentCultureFlowDirection,
                                            coverPageHeaderHeadingTypeface,
                                            coverPageHeaderFontSize,
                                            Brushes.Black,
                                            1);
            this.isStandardReport = isStandardReport;

            if (isStandardReport)
            {
                this.localReportTypeList.Add(ReportType.EngravingStandard);
                this.localReportTypeList.Add(ReportType.EngravingBOMStandard);
            }
            else
            {
                this.localReportTypeList.Add(ReportType.Engraving);
                this.localReportTypeList.Add(ReportType.EngravingBOM);
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Returns null, so the combined document supplies no header visual of its own. Each
        /// sub-document gets its HeaderText in GetDocumentList.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            return null;
        }

        #endregion


        #region Private Methods

        private Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            get
            {
                return (PreferenceEnumerations.PrintCoverPageUserOptions) Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(EngravingBomCombinedReportDocument.PrintCoverPagePreferenceGroup, EngravingBomCombinedReportDocument.PrintCoverPagePreferenceName, InfoObjects.ReferenceInfo.PreferenceTypes.User);
            }
        }

        private bool PrintCoverPage
        {
            get
            {
                // Bitwise test: true when the stored option includes the OptimalBOM flag, whatever
                // other flags are also set.
                return (this.SelectedPrintCoverPageUserOption & PreferenceEnumerations.PrintCoverPageUserOptions.OptimalBOM) == PreferenceEnumerations.PrintCoverPageUserOptions.OptimalBOM;
            }
        }

        #endregion

        #region Public Methods

        public override Paginator GetReportPaginator()
        {
            // One slot per document returned by GetDocumentList. The reversed list places the
            // parts-list paginator first and the engraving paginator second.
            IList<ReportDocumentBase> subDocuments = this.GetDocumentList();
            var paginatorList = new Paginator[subDocuments.Count];

            int index = 0;
            foreach (ReportDocumentBase subDoc in subDocuments.Reverse())
            {
                paginatorList[index++] = subDoc.GetReportPaginator();
            }

            MultipleReportPaginator multipleReportPaginator = new MultipleReportPaginator(this, paginatorList);

            // Must run after the paginators exist, because it reads each one's PageCount.
            EngravingBomCombinedReportDocument.ComputePageCount(multipleReportPaginator);

            return multipleReportPaginator;
        }


        /// <summary>
        /// Creates one document for each type in localReportTypeList that is not yet in
        /// reportTypeList, and records each created type there, so a later call skips types already
        /// built. Engraving documents are created without a cover page; parts-list documents follow
        /// the PrintCoverPage preference. A type that yields no document is not recorded and is
        /// tried again on the next call.
        /// </summary>
        public IList<ReportDocumentBase> GetDocumentList()
        {
            var model = ProjectModelView.GetInstance;

            IList<ReportDocumentBase> documentList = new List<ReportDocumentBase>();

            foreach (ReportType reportType in this.localReportTypeList)
            {
                ReportDocumentBase reportDocument = null;
                string headerText = string.Empty;
                if (!this.reportTypeList.Exists(reportT => reportT == reportType))
                {

                    // The header text is chosen by report type: the BOM label for either
                    // parts-list type, the engraving label for either engraving type.
                    if (reportType == ReportType.EngravingBOM ||
                        reportType == ReportType.EngravingBOMStandard)
                    {
                        headerText = languageManager.GetString(I18NStringKey.QuantumStationView_BOM, CultureInfo.CurrentCulture);
                    }
                    else if (reportType == ReportType.Engraving ||
                            reportType == ReportType.EngravingStandard)
                    {
                        headerText = languageManager.GetString(I18NStringKey.QuantumHornerView_Engraving, CultureInfo.CurrentCulture);
                    }

                    if (reportDocument == null)
                    {
                        ReportTemplateModelView reportTemplate = model.GetReportTemplate(reportType.ReportFunctionType);

                        if (reportType == ReportType.Engraving ||
                        reportType == ReportType.EngravingStandard)
                        {
                            reportDocument = reportType.GetDocument(false, reportTemplate);
                        }
                        else if (reportType == ReportType.EngravingBOM ||
                                reportType == ReportType.EngravingBOMStandard)
                        {
                            reportDocument = reportType.GetDocument(PrintCoverPage, reportTemplate);
                        }
                    }
                    if (reportDocument != null)
                    {
                        // The type name becomes the table of contents entry. The header text
                        // chosen above is rendered with the header typeface and size.
                        reportDocument.NameInTOC = reportType.Name;
                        reportTypeList.Add(reportType);
                        reportDocument.HeaderText = new FormattedText(
                                                headerText,
                                                CultureInfo.CurrentCulture,
                                                base.CurrentCultureFlowDirection,
                                                headerHeadingTypeface,
                                                headerFontSize,
                                                Brushes.Black,
                                                1);
                        documentList.Add(reportDocument);
                    }
                }
            }
            return documentList;
        }

        /// <summary>
        /// Numbers pages consecutively across the sub-documents starting at 1, then gives every
        /// sub-document the same total. With page counts 3 and 5, the starts are 1 and 4, pageCount
        /// ends at 9, and the total becomes 8.
        /// </summary>
        public static void ComputePageCount(MultipleReportPaginator multipleReportPaginator)
        {
            int pageCount = 1;
            IList<ReportDocumentBase> documentList = new List<ReportDocumentBase>();

            foreach (var paginator in multipleReportPaginator.ReportPaginators)
            {
                paginator.Document.StartingPageNumberInReportPackage = pageCount;
                pageCount += paginator.PageCount;
                if (multipleReportPaginator.ReportPaginators.IndexOf(paginator) > 0)
                {
                    documentList.Add(paginator.Document);
                }
            }

            foreach (var paginator in multipleReportPaginator.ReportPaginators)
            {
                // After the first loop, pageCount is one past the last page, hence the
                // subtraction.
                paginator.Document.TotalPageCountInReport = pageCount - 1;
            }
        }

        #endregion
    }
}
