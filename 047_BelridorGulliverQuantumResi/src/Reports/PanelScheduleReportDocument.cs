/*
 * Turns the rows of the first report template into a panel schedule, either as a paged WPF flow
 * document or as CSV text. Rows are grouped per panel by location and ID. For each group
 * GetAccessorsForPanel picks a column layout from the enclosure type, feed and column preferences.
 * DrawReport then adds a summary section, the circuit table and a glossary of load types, modules
 * and wattage totals. Layout tracks a shared running height and the current ReportColumnContainer:
 * before each part the code checks its height against the space left and calls InsertBreak, which
 * moves to the next column or starts a new page. Load-type rows are held in a pending list and
 * placed as a summary table at breaks and at the end, while WriteReport repeats the same grouping
 * for CSV with its own text builders.
 */
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Most layout state lives in instance fields that the methods below read and reset in turn.
    /// pageType is set only in SetPageProperties, columnContainer is replaced on every page break,
    /// and columnAccessors is overwritten each time a panel's layout is built, so the order of
    /// calls in DrawReport matters.
    /// </summary>
    public class PanelScheduleReportDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Height of the drawn page header, measured once in CreateDocument and subtracted in every
        /// available-height calculation.
        /// </summary>
        private double headerHeight;
        /// <summary>
        /// Accessors of the most recent layout built by CreateColumnAccessors. AddLoadTypeSummary
        /// reads this field to see whether a feed-circuit column is present, so it reflects
        /// whichever panel was laid out last.
        /// </summary>
        private IList<IReportColumnAccessor> columnAccessors;
        /// <summary>
        /// Group and name under which the system preference holding the visible column flags is
        /// stored; both are passed together to the preference lookup.
        /// </summary>
        private const string panelScheduleReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInPanelScheduleReport";
        private const string panelScheduleReportColumnsOptionPreferenceName = "ShowPanelScheduleReportColumnsOptions";
        /// <summary>
        /// Flag set of visible columns, loaded from the preference above at the start of DrawReport
        /// and of the CSV branch of WriteReport, and tested with IsColumnChecked.
        /// </summary>
        private PreferenceEnumerations.PanelScheduleReportColumnOptions columnOptions;
        private const int offset = 0;
        /// <summary>
        /// Height of one load-type label row. It starts at 28 and is replaced by the measured
        /// height of the last label built in AddLoadTypeSummary, which receives it by reference.
        /// </summary>
        private double loadTypeRowHeight = 28;
        /// <summary>
        /// Fixed allowance for the total-wattage line, added to the space an ESN-style table needs
        /// in ShouldInsertPageBreakIfDataSpillsToNextPageForESN.
        /// </summary>
        private const int TotalWattageRowHeight = 55;
        /// <summary>
        /// Rows with a load type that still wait to be shown in a load-type summary. They are
        /// filled per panel, turned into a table when a break is taken or the report ends, and
        /// cleared whenever that table is placed or a panel glossary lists them.
        /// </summary>
        private List<DataRow> assignedLoadTypeRows = new List<DataRow>();
        /// <summary>
        /// Load-type names collected alongside assignedLoadTypeRows and cleared at the same points.
        /// </summary>
        private List<string> loadTypesForCurrentESN = new List<string>();
        /// <summary>
        /// Load-type summary built from the pending rows before the current panel's rows are added;
        /// AddPageBreak places it on the page being left when the break condition allows.
        /// </summary>
        private Table loadTypeSummaryTable;
        /// <summary>
        /// Gap kept above a load-type summary; used both as that table's top margin and as part of
        /// the space reserved in DrawReport.
        /// </summary>
        private double minimumMarginBetweenLoadSummaryTableAndDeviceTable = 10;
        /// <summary>
        /// Printable width (page width minus left and right margins), computed in CreateDocument
        /// and used for each new column container.
        /// </summary>
        private double availablewidth;
        private ReferenceInfo.FloorPlanReportPageType pageType;
        /// <summary>
        /// Column container currently receiving content; InsertBreak replaces it after each page
        /// break, so references to an older container no longer receive content.
        /// </summary>
        private ReportColumnContainer columnContainer;
        /// <summary>
        /// Height from the page top at which multi-column containers begin; CreateColumnContainer
        /// pads a container up to this height.
        /// </summary>
        private const double ColumnContainerMargin = 40;
        private Table loadSummaryTableOnPage = new Table();

        /// <summary>
        /// Adds CSV to whatever formats the base class offers; the CSV output itself is produced in
        /// WriteReport.
        /// </summary>
        public override ExportTo ExportFormats
        {
            get
            {
                return base.ExportFormats | ExportTo.Csv;
            }
        }

        public override Size CoverPageSize
        {
            // The cover page is always landscape, whatever page type the preference selects for
            // the schedule pages.
            get { return ReferenceInfo.FloorPlanReportPageType.Landscape.GetSize(); }
        }

        public PanelScheduleReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover header uses the same localized report title as the page header set in
            // SetPageProperties, but with the cover-page typeface and font size.
            CoverPageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.PanelScheduleReport_10, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, CurrentCultureFlowDirection, coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1);
        }

        /// <summary>
        /// Moves layout on to the next free area. In landscape it always starts a new page. In
        /// portrait it first asks the container for another column and starts a new page only when
        /// that fails. After a page break a fresh container is created, bordered only for portrait,
        /// because content cannot continue in the old one.
        /// </summary>
        private void InsertBreak()
        {
            // The || short-circuits: in landscape TryInsertColumnBreak is never called, so no
            // column is consumed.
            if (pageType == ReferenceInfo.FloorPlanReportPageType.Landscape || !columnContainer.TryInsertColumnBreak())
            {
                ReportDocument.InsertPageBreak();
                CreateColumnContainer(pageType == ReferenceInfo.FloorPlanReportPageType.Portrait);
            }
        }

        /// <summary>
        /// Builds a container for the printable width and registers it with the report document at
        /// the current running height. When it splits into several columns and the running height
        /// is still below ColumnContainerMargin, top padding makes up the difference: a running
        /// height of 15 gives padding of 25, so the columns start at 40. A single-column container,
        /// or one starting at 40 or lower on the page, gets no padding.
        /// </summary>
        private void CreateColumnContainer(bool needBorderOnEachTable)
        {
            columnContainer = new ReportColumnContainer(availablewidth);
            columnContainer.NeedsBorder = needBorderOnEachTable;
            // StartPoint records where on the page this container begins, taken from the running
            // height before the container is inserted.
            columnContainer.StartPoint = ReportDocument.RunningHeight;
            if (columnContainer.NumberOfColumns > 1 && (ColumnContainerMargin - ReportDocument.RunningHeight) > 0)
            {
                columnContainer.SetPadding(new Thickness(0, ColumnContainerMargin - ReportDocument.RunningHeight, 0, 0));
            }
            ReportDocument.InsertColumnContainer(columnContainer);
        }

        /// <summary>
        /// Draws the page header: the title text inset by headerTextPadding on both axes and a rule
        /// below it across the width between the margins.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                Pen headerLinePen = GetHeaderLinePen();
                drawingContext.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2), new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));
                drawingContext.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));
                // The rule's y position is half the pen thickness plus the text height and twice
                // the padding, less 7, which places it just under the title; its length is the
                // page width minus both margins.
                drawingContext.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7), new Point(headerLinePen.Thickness / 2 + PageSize.Width - RightMargin - LeftMargin, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7));
            }
            return visual;
        }

        /// <summary>
        /// Builds the whole flow document. Width and header height are fixed first because every
        /// later height check subtracts them. Then an optional contractor note and the first column
        /// container are set up, and only after that are the panel rows fetched and drawn.
        /// Cancellation is checked between steps through the shared token, so a cancelled run stops
        /// with OperationCanceledException instead of returning a document.
        /// </summary>
        public override object CreateDocument()
        {
            CancellationToken cancellationToken = Singleton<ReportCancellationTokenProvider>.Instance.Token;
            availablewidth = PageSize.Width - LeftMargin - RightMargin;
            ReportDocument.ContentWidth = availablewidth;
            Visual visual = this.GetHeaderVisual();
            cancellationToken.ThrowIfCancellationRequested();
            // The header height comes from the drawn visual's content bounds rather than a fixed
            // value, so it follows the header font and text.
            this.headerHeight = VisualTreeHelper.GetContentBounds(visual).Height;
            cancellationToken.ThrowIfCancellationRequested();
            // A negative running height is clamped to 0 so the padding arithmetic in
            // CreateColumnContainer and the space checks start from the page top.
            if (ReportDocument.RunningHeight < 0)
            {
                ReportDocument.RunningHeight = 0;
            }
            // For the listed product types in the Submittal phase, a note-to-contractor page is
            // written first into a borderless container. Borders are then switched on only for
            // portrait, and InsertBreak moves the schedule to the next column or page. Otherwise
            // the first container is created directly, following the portrait border rule.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && (object)ProjectModelView.GetInstance.ProjectPhase == ProjectPhaseType.Submittal)
            {
                CreateColumnContainer(false);
                CreateNoteToContractorPage();
                columnContainer.NeedsBorder = pageType == ReferenceInfo.FloorPlanReportPageType.Portrait;
                InsertBreak();
            }
            else
            {
                CreateColumnContainer(pageType == ReferenceInfo.FloorPlanReportPageType.Portrait);
            }
            cancellationToken.ThrowIfCancellationRequested();
            IDictionary<string, List<DataRow>> panelInfoDictionary = GetPanelInfoDictionary();
            // With no rows the report is only marked empty; the document is still returned.
            if (panelInfoDictionary.Count > 0)
            {
                // DrawReport needs the container created above, because accessor widths and
                // FillColumnDictionary read its column width.
                this.DrawReport(panelInfoDictionary, cancellationToken);
            }
            else
            {
                IsEmpty = true;
            }
            return ReportDocument;
        }

        /// <summary>
        /// Registers the given accessors' column widths with the base class, sized to one column of
        /// the current container, and shares the resulting dictionary with the report document;
        /// columnContainer must already exist.
        /// </summary>
        protected override void FillColumnDictionary(IList<IReportColumnAccessor> accesorsList)
        {
            base.FillColumnDictionary(accesorsList, this.columnContainer.GetColumnWidth());
            ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
        }

        /// <summary>
        /// For CSV output, writes the whole schedule as text before handing over to the base
        /// implementation, which runs for every writer type. The order is title, report header,
        /// then for each non-empty panel its summary, circuit table and glossary, then one
        /// load-type summary for all ESN panels, and finally the footer. Other writer types go
        /// straight to the base class.
        /// </summary>
        protected override object WriteReport(IList<IReportColumnAccessor> columnAccessors, IReportWriter reportWriter)
        {
            if (reportWriter.Type.Equals(WriteTo.Csv))
            {
                ((CsvWriter)reportWriter).FileEncoding = Encoding.UTF8;
                // With content width 0, CreateColumnAccessors sizes columns from 0 whenever no
                // column container exists yet, since CSV has no page width to fit.
                ReportDocument.ContentWidth = 0;
                // Column flags are loaded here because DrawReport, which normally loads them, does
                // not run for CSV export.
                columnOptions = (PreferenceEnumerations.PanelScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(panelScheduleReportColumnsOptionPreferenceGroup, panelScheduleReportColumnsOptionPreferenceName, ReferenceInfo.PreferenceTypes.System);

                string pageTitle = languageManager.GetString(I18NStringKey.PanelScheduleReport_10, ReportUtilities.ReportCultureInfo);
                reportWriter.AppendData(pageTitle + Environment.NewLine + Environment.NewLine, false);
                string reportHeaderLabels = ReportUtility.GetReportHeaderForCSV();
                reportWriter.AppendData(reportHeaderLabels, false);

                foreach (List<DataRow> panel in GetPanelInfoDictionary().Values)
                {
                    if (panel.Count > 0)
                    {
                        IList<IReportColumnAccessor> accessorsForPanel = GetAccessorsForPanel(panel);
                        string panelSummaryForCSV = GetPanelSummaryForCSV(panel);

                        reportWriter.AppendData(panelSummaryForCSV, false);

                        // XP panels with a circuit breaker are written as paired rows, each CSV
                        // line holding two consecutive circuits side by side, matching the doubled
                        // column layout GetAccessorsForPanel builds for that case.
                        if (Convert.ToInt32(panel[0]["EnclosureType"], CultureInfo.InvariantCulture) == Convert.ToInt32(EnclosureType.XP, CultureInfo.InvariantCulture) && panel[0]["HasCircuitBreaker"].ToString() == bool.TrueString)
                        {
                            DataTable xpPanelData = GetXpPanelWithCircuitBreakerData(panel);
                            List<DataRow> rows = new List<DataRow>();
                            foreach (DataRow dataRow in xpPanelData.Rows)
                            {
                                rows.Add(dataRow);
                            }
                            reportWriter.DrawTable(rows, accessorsForPanel, string.Empty, false);
                        }
                        else
                        {
                            reportWriter.DrawTable(panel, accessorsForPanel, string.Empty, false);
                        }

                        // The glossary receives the same accessors so its padding can line the
                        // totals up under the wattage column.
                        string glossaryForCSV = GetPanelGlossaryForCSV(panel, accessorsForPanel);
                        reportWriter.AppendData(glossaryForCSV, false);

                        reportWriter.AppendData(Environment.NewLine, false);

                        // Only ESN panels feed the trailing load-type summary; power panels
                        // already list their load types in their own glossary.
                        if (Convert.ToInt32(panel[0]["EnclosureType"], CultureInfo.InvariantCulture) == Convert.ToInt32(EnclosureType.ESN, CultureInfo.InvariantCulture))
                        {
                            assignedLoadTypeRows.AddRange(panel.Where(load => !string.IsNullOrEmpty(load.Field<string>("Loadtype"))));
                        }
                    }
                }
                // The combined summary is written once after all panels, and the list is cleared
                // so it starts empty for any later run.
                if (assignedLoadTypeRows.Count > 0)
                {
                    string loadtypeSummaryForCSV = ReportUtility.GenerateCSVContentFromColumns(GetLoadTypeSummaryColumns(assignedLoadTypeRows));
                    assignedLoadTypeRows.Clear();
                    reportWriter.AppendData(loadtypeSummaryForCSV, false);
                    reportWriter.AppendData(Environment.NewLine, false);
                }

                reportWriter.AppendData(ReportUtility.GetReportFooterForCsv(), false);
            }
            return base.WriteReport(columnAccessors, reportWriter);
        }

        /// <summary>
        /// Reads the page orientation from preferences and stores it in pageType, the only place it
        /// is assigned, before configuring page size and header text. footerHeight starts as an
        /// estimate of two lines of footer text plus spacing; DrawReport replaces it with the
        /// measured footer.
        /// </summary>
        public override void SetPageProperties()
        {
            pageType = (ReferenceInfo.FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.PanelScheduleReportPageType, ReferenceInfo.PreferenceTypes.System);
            SetPageProperties(pageType);
            HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.PanelScheduleReport_10, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1);
            footerHeight = (footerFontSize + 10) * 2;
        }

        /// <summary>
        /// Adds the panel's description block as a one-row table: registers a single description
        /// accessor for the enclosure type, sizes it to the column width, and adds the panel's
        /// first row with the ReportTableStyle style.
        /// </summary>
        private void AddPanelSummarySection(DataRow row, EnclosureType powerPanelType)
        {
            var panelSummaryColumnAccessorsList = new List<IReportColumnAccessor>();
            panelSummaryColumnAccessorsList.Add(new PanelSchedulePanelDescriptionAccessor(powerPanelType));
            ReportDocument.AddColumns(panelSummaryColumnAccessorsList);
            this.FillColumnDictionary(panelSummaryColumnAccessorsList);
            List<DataRow> dataRows = new List<DataRow>();
            dataRows.Add(row);
            ReportDocument.AddRows(dataRows, panelSummaryColumnAccessorsList, "ReportTableStyle");
        }

        /// <summary>
        /// Lays out all panels in order: builds the column layout, prepares the pending load-type
        /// summary, normalises the enclosure type, works out the space on the page, breaks if
        /// needed, then adds summary, circuit table and glossary. GetAccessorsForPanel must run
        /// before GetLoadTypeSummaryForESN because AddLoadTypeSummary reads the columnAccessors
        /// field. The pending summary is built before the current panel's rows join
        /// assignedLoadTypeRows.
        /// </summary>
        private void DrawReport(IDictionary<string, List<DataRow>> panelInfoDictionary, CancellationToken token)
        {
            // Loaded on every run, so the current preference value decides which columns appear.
            columnOptions = (PreferenceEnumerations.PanelScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(panelScheduleReportColumnsOptionPreferenceGroup, panelScheduleReportColumnsOptionPreferenceName, ReferenceInfo.PreferenceTypes.System);

            double availableHeight;
            int indexOfPanel = 0;
            double loadTypeHeight = 0;
            double panelDescriptionHeight = 0;
            // escCountSinceGP is set to 1 by ESN-style panels and reset to 0 by power panels, so
            // isNewESNPowerPanel is true for the first ESN-style panel after a power panel, or at
            // the start, and false for the ESN-style panels that follow it.
            int escCountSinceGP = 0;
            bool isNewESNPowerPanel = false;

            foreach (List<DataRow> panel in panelInfoDictionary.Values)
            {
                token.ThrowIfCancellationRequested();
                if (panel.Count > 0)
                {
                    IList<IReportColumnAccessor> accesorsList = GetAccessorsForPanel(panel);

                    // Built from rows gathered so far, before this panel's rows are added;
                    // loadTypeHeight is the space that summary will need when it is placed at the
                    // next break.
                    loadTypeSummaryTable = GetLoadTypeSummaryForESN(assignedLoadTypeRows, out loadTypeHeight);

                    EnclosureType enclosureType = (EnclosureType)Convert.ToInt32(panel[0]["EnclosureType"], CultureInfo.InvariantCulture);
                    // The listed types keep their own enclosure type. Every other type, for
                    // example Isolator or QSLoadControl, is treated as ESN for layout and height
                    // calculations from here on.
                    switch (enclosureType)
                    {
                        case EnclosureType.HighVoltageConverter:
                        case EnclosureType.XP:
                        case EnclosureType.GP:
                        case EnclosureType.CCP:
                        case EnclosureType.GenericPanel:
                        case EnclosureType.QSDinRail:
                        case EnclosureType.QSDinRailWithBatteryBackup:
                        case EnclosureType.QSDinRailWithCellularGateway:
                            escCountSinceGP = 0;
                            break;
                        default:
                            enclosureType = EnclosureType.ESN;
                            if (escCountSinceGP != 1)
                            {
                                escCountSinceGP = 1;
                                isNewESNPowerPanel = true;
                            }
                            else
                            {
                                isNewESNPowerPanel = false;
                            }
                            break;
                    }

                    // For an XP panel with a circuit breaker this is the paired-row list, half as
                    // long as panel; otherwise it is panel itself.
                    List<DataRow> rowsToAdd = GetRowsToAddForPanel(panel, enclosureType);

                    // Measured with the rows that will actually be drawn, so paired XP rows are
                    // used when present.
                    panelDescriptionHeight = CalculatePanelDescirptionHeight(rowsToAdd, enclosureType);

                    UpdateLoadTypesForCurrentPanel(panel);

                    // Space for content on this page: page height less footer, header, top and
                    // bottom margins, the gap and the height reserved for the pending load-type
                    // summary, and a fixed 30.5. The running height is subtracted later by each
                    // check, so this figure is per page, not what is left.
                    availableHeight = PageSize.Height - footerHeight - headerHeight - TopMargin - BottomMargin -
                                               minimumMarginBetweenLoadSummaryTableAndDeviceTable - loadTypeHeight - 30.5;

                    // The first panel never forces a break, because ShouldAddPageBreak returns
                    // false when indexOfPanel is 0.
                    if (ShouldAddPageBreak(availableHeight, rowsToAdd, indexOfPanel, accesorsList, panelDescriptionHeight, enclosureType, isNewESNPowerPanel))
                    {
                        AddPageBreak(rowsToAdd);
                    }

                    // indexOfPanel counts only non-empty panels, so the first panel actually drawn
                    // is the one exempt from the break check.
                    AddPanelSummarySection(panel[0], enclosureType);
                    indexOfPanel++;

                    // The measured footer height replaces the estimate for the panels that follow;
                    // the current panel's availableHeight was already computed.
                    Visual footerVisual = GetFooterVisual(0);
                    if (footerVisual != null)
                    {
                        this.footerHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
                    }

                    // Re-registers this panel's columns after the summary section switched the
                    // document to the single description accessor.
                    FillColumnDictionary(accesorsList);
                    string panelHeaderForReportMap = "";
                    if (columnContainer.NumberOfColumns == 1)
                    {
                        //  For one column report show Panel Location \n Model Number
                        panelHeaderForReportMap = languageManager.GetString(I18NStringKey.PanelScheduleReport_124, ReportUtilities.ReportCultureInfo, new object[]
                        { StringClipper.TruncateStringToAvailableLines(panel[0]["PanelLocation"].ToString(), ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 2, ReportUtility.GetFontSize("ReportColumnFontStyle"), 800, 0, true),
                          panel[0]["ModelNumber"].ToString() });
                    }
                    else
                    {
                        // With several columns the header is the panel ID, clipped to two lines of
                        // the report font at width 800, followed by a localized suffix.
                        panelHeaderForReportMap = StringClipper.TruncateStringToAvailableLines(panel[0]["PanelId"].ToString(), ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 2, ReportUtility.GetFontSize("ReportColumnFontStyle"), 800, 0, true) + ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_125, ReportUtilities.ReportCultureInfo);
                    }
                    // Non-breaking spaces stop the layout from wrapping the header at its own
                    // spaces, so it keeps the lines produced by TruncateStringToAvailableLines and
                    // the format string.
                    panelHeaderForReportMap = panelHeaderForReportMap.Replace(" ", "\u00A0"); //Converting all the normal space in panelHeaderForReportMap to Non-breakingspace. 
                    token.ThrowIfCancellationRequested();
                    DrawReportMap(availableHeight, panel, accesorsList, enclosureType, panelHeaderForReportMap);

                    // The glossary checks its own height against the same availableHeight and may
                    // break again before it is added.
                    AddPanelGlossary(panel, availableHeight, accesorsList);
                }
            }

            // Load types still pending after the last panel are placed at the end; the height
            // output is not needed because no further content follows.
            if (assignedLoadTypeRows.Count > 0)
            {
                token.ThrowIfCancellationRequested();

                double Height;
                AddLoadSummaryTableInPage(GetLoadTypeSummaryForESN(assignedLoadTypeRows, out Height));
                assignedLoadTypeRows.Clear();
            }
        }

        /// <summary>
        /// Decides whether the panel must start in a fresh column or page; the first panel never
        /// does. In landscape a break is taken for the first ESN-style panel, for every power
        /// panel, or when an ESN table would not fit. In portrait a break is taken when summary,
        /// header and first row would not fit, or when the container refuses a section break for
        /// the available height.
        /// </summary>
        private bool ShouldAddPageBreak(double availableHeight, List<DataRow> panel, int indexOfPanel, IList<IReportColumnAccessor> accessorsList, double panelSummaryHeight, EnclosureType enclosureType, bool isFirstESN=false)
        {
            if (indexOfPanel > 0)
            {
                if (this.pageType == ReferenceInfo.FloorPlanReportPageType.Landscape)
                {
                    if (isFirstESN || IsPowerPanel(enclosureType) || ShouldInsertPageBreakIfDataSpillsToNextPageForESN(panel, availableHeight))
                    {
                        return true;
                    }
                }
                if (this.pageType == ReferenceInfo.FloorPlanReportPageType.Portrait)
                {
                    // TryInsertSectionBreak is reached only when the summary header fits, because
                    // || stops at the first true operand; CanAddPanelSummaryHeader also registers
                    // the panel's columns as a side effect.
                    if (!this.CanAddPanelSummaryHeader(panel, availableHeight, accessorsList, panelSummaryHeight) ||
                        !this.columnContainer.TryInsertSectionBreak(availableHeight))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the rows as they will be drawn. For an XP panel whose first row has
        /// HasCircuitBreaker equal to "True", consecutive rows are merged in pairs into a new table
        /// and those merged rows are returned; every other panel gets the same list back.
        /// </summary>
        private List<DataRow> GetRowsToAddForPanel(List<DataRow> panel, EnclosureType enclosureType)
        {
            // HasCircuitBreaker is compared as text with bool.TrueString, so only the exact text
            // "True" in the first row selects pairing.
            if (enclosureType == EnclosureType.XP && panel[0]["HasCircuitBreaker"].ToString() == bool.TrueString)
            {
                DataTable xpPanelData = null;
                List<DataRow> rowsToAdd = new List<DataRow>();
                xpPanelData = GetXpPanelWithCircuitBreakerData(panel);
                if (xpPanelData != null)
                {
                    foreach (DataRow dataRow in xpPanelData.Rows)
                    {
                        rowsToAdd.Add(dataRow);
                    }
                    return rowsToAdd;
                }
            }
            return panel;
        }

        /// <summary>
        /// Draws the circuit table for one panel. Landscape hands the whole panel to DrawTable.
        /// Portrait measures all rows plus the column header against the space left: if they fit
        /// they go in one table, otherwise the rows that fit go first and the rest follow in a
        /// second table, after a break if they still don't fit. Power panels other than paired XP
        /// also pass the max-load accessor to the table builder.
        /// </summary>
        private void DrawReportMap(double availableHeight, List<DataRow> panel, IList<IReportColumnAccessor> accesorsList, EnclosureType enclosureType, String header)
        {
            DataTable xpPanelData = null;
            // This call also stores the header height on ReportDocument.HeaderHeight and rebuilds
            // columnAccessors for this panel.
            double accessorColumnsHeaderHeight = CalculateHeaderHeightForPanel(panel);
            if (enclosureType == EnclosureType.XP && panel[0]["HasCircuitBreaker"].ToString() == bool.TrueString)
            {
                xpPanelData = GetXpPanelWithCircuitBreakerData(panel);
            }

            if (this.pageType == ReferenceInfo.FloorPlanReportPageType.Landscape)
            {
                DrawTable(panel, accesorsList, header, availableHeight, enclosureType);
            }
            else
            {
                // xpPanelData is non-null only for XP panels with a circuit breaker, so this
                // branch covers those and all non-power panels; the else branch handles the
                // remaining power panels with the max-load accessor.
                if ((xpPanelData != null) || !IsPowerPanel(enclosureType))
                {
                    List<DataRow> rowsToAdd = GetRowsToAddForPanel(panel, enclosureType);

                    // Strict less-than: rows that would exactly fill the remaining space still go
                    // through the splitting path.
                    bool iseveryrowadded = ReportDocument.CalculateHeightOfAllRows(rowsToAdd, accesorsList) + accessorColumnsHeaderHeight < (availableHeight - ReportDocument.RunningHeight);

                    if (iseveryrowadded)
                    {
                        DrawPanelTable(rowsToAdd, accesorsList, header, availableHeight);
                    }
                    else
                    {
                        List<DataRow> addedrows = DrawReportMapAfterBreakingTable(rowsToAdd, accesorsList, availableHeight, accessorColumnsHeaderHeight, header);
                        // Except compares DataRow references; addedrows holds the original rows
                        // rather than the copies drawn, so exactly the drawn rows are removed.
                        List<DataRow> remainedrows = rowsToAdd.Except(addedrows).ToList();
                        // Example: 600 available, running height 450, header 30 and remaining rows
                        // 140 give 170 > 150, so a break comes before the remainder.
                        bool doesnitspaceforheader = ReportDocument.CalculateHeightOfAllRows(remainedrows, accesorsList) + accessorColumnsHeaderHeight > (availableHeight - ReportDocument.RunningHeight);
                        if (doesnitspaceforheader)
                        {
                            AddPageBreak(remainedrows);
                        }

                        // The continuation is drawn with showHeader set to true, unlike the first
                        // part.
                        DrawPanelTable(remainedrows, accesorsList, header, availableHeight, true);
                    }
                }
                else
                {
                    // Same split as the branch above, but on the unpaired panel rows and with the
                    // max-load accessor passed to the table builder.
                    bool iseveryrowadded = ReportDocument.CalculateHeightOfAllRows(panel, accesorsList) + accessorColumnsHeaderHeight < (availableHeight - ReportDocument.RunningHeight);

                    if (iseveryrowadded)
                    {
                        DrawPanelTable(panel, accesorsList, header, availableHeight, false, false, accesorsList.OfType<PanelScheduleMaxLoadAccessor>().FirstOrDefault());
                    }
                    else
                    {
                        List<DataRow> addedrows = DrawReportMapAfterBreakingTable(panel, accesorsList, availableHeight, accessorColumnsHeaderHeight, header);
                        List<DataRow> remainedrows = panel.Except(addedrows).ToList();
                        bool doesnitspaceforheader = ReportDocument.CalculateHeightOfAllRows(remainedrows, accesorsList) + accessorColumnsHeaderHeight > (availableHeight - ReportDocument.RunningHeight);
                        if (doesnitspaceforheader)
                        {
                            AddPageBreak(remainedrows);
                        }

                        DrawPanelTable(remainedrows, accesorsList, header, availableHeight, true, false, accesorsList.OfType<PanelScheduleMaxLoadAccessor>().FirstOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// Landscape drawing, with no splitting here. rowsToAdd is shorter than panel only when XP
        /// rows were paired, so paired XP panels and non-power panels are drawn from rowsToAdd
        /// without the max-load accessor, while other power panels are drawn from the original rows
        /// with it.
        /// </summary>
        private void DrawTable(List<DataRow> panel, IList<IReportColumnAccessor> accesorsList, String header, double availableHeight, EnclosureType enclosureType, bool showHeader = false)
        {
            List<DataRow> rowsToAdd = GetRowsToAddForPanel(panel, enclosureType);
            if (rowsToAdd.Count < panel.Count || !IsPowerPanel(enclosureType))
            {
                DrawPanelTable(rowsToAdd, accesorsList, header, availableHeight, showHeader);
            }
            else
            {
                DrawPanelTable(panel, accesorsList, header, availableHeight, showHeader, false, accesorsList.OfType<PanelScheduleMaxLoadAccessor>().FirstOrDefault());
            }
        }

        /// <summary>
        /// Single entry point to the document's grouped-row builder, passing the available height,
        /// a 0 argument and true for every table in this report; every call in this class leaves
        /// handleRowSpan false.
        /// </summary>
        private void DrawPanelTable(List<DataRow> panel, IList<IReportColumnAccessor> accesorsList, String header, double availableHeight, bool showHeader = false, bool handleRowSpan = false, IReportColumnAccessor accessor = null)
        {
            ReportDocument.AddRowsInGroup(panel, accesorsList, header, availableHeight, 0, true, showHeader, handleRowSpan, accessor);
        }

        /// <summary>
        /// Draws as many leading rows as fit in the space left after the header and returns those
        /// original rows so the caller can draw the rest. The drawn rows are copies made with
        /// CopyToDataTable and read back with Select. The greater-than-zero guard matters because
        /// CopyToDataTable throws on an empty sequence; with no room the list comes back empty and
        /// nothing is drawn.
        /// </summary>
        private List<DataRow> DrawReportMapAfterBreakingTable(List<DataRow> selectedRows, IList<IReportColumnAccessor> accessorsList, double availableheight, double accessorColumnsHeaderHeight, String header)
        {
            int TotalNumberOfRowsThatCanBeAdded = ReportDocument.CalculateNumberOfRowsThatCanBeAdded(selectedRows, accessorsList, accessorColumnsHeaderHeight, availableheight - ReportDocument.RunningHeight);
            List<DataRow> addedrows = new List<DataRow>();
            if (TotalNumberOfRowsThatCanBeAdded > 0)
            {
                DataTable reportMappingTable = selectedRows.Take(TotalNumberOfRowsThatCanBeAdded).CopyToDataTable();
                DrawPanelTable(reportMappingTable.Select().ToList(), accessorsList, header, availableheight);

                addedrows.AddRange(selectedRows.Take(TotalNumberOfRowsThatCanBeAdded));
            }
            return addedrows;
        }

        /// <summary>
        /// For portrait layout, checks that the panel summary, the column header, the first circuit
        /// row and a further 27 units fit in the space left. It first registers the panel's columns
        /// and widths so CalculateFirstRowHeight measures with this panel's layout, which changes
        /// the document's current columns as a side effect.
        /// </summary>
        bool CanAddPanelSummaryHeader(List<DataRow> panel, double availableHeight, IList<IReportColumnAccessor> accessorsList, double panelSummaryHeight)
        {
            double spaceRequired = CalculateHeaderHeightForPanel(panel) + panelSummaryHeight;
            ReportDocument.AddColumns(accessorsList);
            FillColumnDictionary(accessorsList);
            return (ReportDocument.CalculateFirstRowHeight(panel, accessorsList) + spaceRequired + 27) < (availableHeight - ReportDocument.RunningHeight); //27 is to ensure that there is enough space for header and atleast one row for Load type summary
        }

        /// <summary>
        /// Measures the description block for the panel's first row by registering a one-accessor
        /// layout for the enclosure type; the document's columns stay set to that accessor
        /// afterwards.
        /// </summary>
        private double CalculatePanelDescirptionHeight(List<DataRow> panel, EnclosureType enclosureType)
        {
            IList<IReportColumnAccessor> accesorsList = new List<IReportColumnAccessor>();
            accesorsList.Add(new PanelSchedulePanelDescriptionAccessor(enclosureType));
            ReportDocument.AddColumns(accesorsList);
            this.FillColumnDictionary(accesorsList);
            double panelDescriptionHeight = ReportDocument.CalculateFirstRowHeight(panel, accesorsList);
            return panelDescriptionHeight;
        }

        /// <summary>
        /// Builds a table twice as wide as the source: every source column appears once under its
        /// own name and once with the _ForSecondLoad suffix. Rows at even index i are joined with
        /// row i + 1, so rows 0 and 1 form the first output row, 2 and 3 the second. Since panel[i
        /// + 1] is read for every even i, the list is expected to hold an even number of rows.
        /// Locale comes from the current I18N culture.
        /// </summary>
        private static DataTable GetXpPanelWithCircuitBreakerData(List<DataRow> panel)
        {
            DataTable xpReportTable = new DataTable();
            xpReportTable.Locale = I18NManager.CurrentCulture;

            //Adding xp report Columns for Panel without circuitbreaker to the xpReport Table
            foreach (DataColumn col in panel[0].Table.Columns)
            {
                xpReportTable.Columns.Add(col.ColumnName, col.DataType);
            }
            //Adding one extra Columns of type panel report to the xpReportTable
            foreach (DataColumn col in panel[0].Table.Columns)
            {
                xpReportTable.Columns.Add(col.ColumnName + "_ForSecondLoad", col.DataType);
            }

            for (int i = 0; i < panel.Count; i++)
            {
                // Odd indices are skipped because each one was consumed as the second half of the
                // preceding even row.
                if ((i % 2 == 0))
                {
                    Object[] rowArray = new object[panel[i].ItemArray.Length + panel[i + 1].ItemArray.Length];
                    panel[i].ItemArray.CopyTo(rowArray, 0);
                    panel[i + 1].ItemArray.CopyTo(rowArray, panel[i].ItemArray.Length);
                    //Adding xpreport Row for Panel without circuitBreaker to the xpReportTable
                    xpReportTable.Rows.Add(rowArray);
                }
            }
            return xpReportTable;
        }

        /// <summary>
        /// ESN, Isolator and QSLoadControl count as non-power enclosures; every other value counts
        /// as a power panel.
        /// </summary>
        private static bool IsPowerPanel(EnclosureType enclosureType)
        {
            switch (enclosureType)
            {
                case EnclosureType.ESN:
                case EnclosureType.Isolator:
                    return false;
            }

            return enclosureType != EnclosureType.QSLoadControl; //For QSLoadControl panel
        }

        /// <summary>
        /// Builds the glossary under a panel's table: a three-column parent table whose star widths
        /// 385, 355 and 425 share the row among the load-type summary, the modules summary and the
        /// wattage totals. Optional rows follow for the varying-wattage note and module
        /// information. Before each group of rows is appended it checks the largest row count
        /// against the space left and breaks if needed, then advances the running height.
        /// </summary>
        private void AddPanelGlossary(List<DataRow> dataRows, double availableHeight, ICollection<IReportColumnAccessor> accesorsList)
        {
            Table loadTypeAndAddedTypeSummaryParentTable = new Table();
            loadTypeAndAddedTypeSummaryParentTable.Margin = new Thickness(0);
            loadTypeAndAddedTypeSummaryParentTable.Padding = new Thickness(0);

            if (loadTypeAndAddedTypeSummaryParentTable.RowGroups.Count == 0)
            {
                loadTypeAndAddedTypeSummaryParentTable.RowGroups.Add(new TableRowGroup());
            }
            TableRow loadTypeAndAddedTypeSummaryRow = new TableRow();
            if (loadTypeAndAddedTypeSummaryParentTable.Columns.Count == 0)
            {
                TableColumn loadTypeColumn = new TableColumn();
                loadTypeColumn.Width = new GridLength(385, GridUnitType.Star);
                loadTypeAndAddedTypeSummaryParentTable.Columns.Add(loadTypeColumn);

                TableColumn added = new TableColumn();
                added.Width = new GridLength(355, GridUnitType.Star);
                loadTypeAndAddedTypeSummaryParentTable.Columns.Add(added);

                TableColumn totalColumn = new TableColumn();
                totalColumn.Width = new GridLength(425, GridUnitType.Star);
                loadTypeAndAddedTypeSummaryParentTable.Columns.Add(totalColumn);
            }
            double moduleSummaryHeight = 0, totalWattageHeight = 0, panelSummaryHeight = 0;
            List<int> listOfRows = new List<int>();

            // Load type summary Cell
            TableCell loadTypeCell = new TableCell();

            // Load types appear here only for power panels in landscape whose layout has a
            // load-type column. The pending rows are cleared afterwards so these load types are
            // not repeated in a later summary, and two cells per row are used because
            // addRowsUnderPanel is true.
            if ((accesorsList.Any(accesor => accesor.GetType() == typeof(PanelScheduleLoadTypeAccessor)))
                && IsPowerPanel((EnclosureType)Convert.ToInt32(dataRows[0]["EnclosureType"], CultureInfo.InvariantCulture)) 
                && this.pageType == ReferenceInfo.FloorPlanReportPageType.Landscape)
            {
                int loadTypeRows;
                loadTypeCell.Blocks.Add(AddLoadTypeSummary(dataRows, out loadTypeRows, ref loadTypeRowHeight, true));
                listOfRows.Add(loadTypeRows);
                assignedLoadTypeRows.Clear();
                this.loadTypesForCurrentESN.Clear();
            }

            //Modules  Summary Cell
            TableCell moduleRowsCell = new TableCell();
            int moduleRows;
            // QS DIN rail panels get no modules summary; for the rest its height is the row count
            // times the height of one default row.
            if (!((EnclosureType)Convert.ToInt32(dataRows[0]["EnclosureType"], CultureInfo.InvariantCulture)).IsQSDinRailPanel())
            {
                moduleRowsCell.Blocks.Add(AddModulesSummary(dataRows, out moduleRows));
                listOfRows.Add(moduleRows);
                // CalculateFirstRowHeight with null arguments is used throughout as the height of
                // one default row.
                moduleSummaryHeight = moduleRows * ReportDocument.CalculateFirstRowHeight<DataRow>(null, null);
            }

            //Wattage summary and variesWattage information summary odf QSDinRail Panel is handled
            TableCell wattageAndVariesWattageTodo = new TableCell();
            int wattageAndVariesWattageTodoRows = 0;
            // QS DIN rail panels total wattage by the phase text on each row and show nothing when
            // their PhaseDescription is the feed-through value; other enclosures use the feed-type
            // totals.
            if (((EnclosureType)Convert.ToInt32(dataRows[0]["EnclosureType"], CultureInfo.InvariantCulture)).IsQSDinRailPanel())
            {
                // The first row is cast to PanelScheduleReportRow, so rows of QS DIN rail panels
                // must be of that type.
                if (((PanelScheduleReportRow)dataRows[0]).PhaseDescription != Convert.ToInt32(PowerPanelFeedType.FeedThrough).ToString())
                {
                    wattageAndVariesWattageTodo.Blocks.Add(CreateSummarySectionForTotalWattageOfQSDinRailPanel(dataRows, out wattageAndVariesWattageTodoRows));
                }
            }
            else
            {
                wattageAndVariesWattageTodo.Blocks.Add(CreateSummarySectionForTotalWattage(dataRows, out wattageAndVariesWattageTodoRows));
            }
            // May add one to the wattage row count, so totalWattageHeight below includes the note
            // row.
            TableRow variesWattageRow = AddVariesWattageInformation(dataRows, ref wattageAndVariesWattageTodoRows); //Wattage information summary Todo is updated in method
            totalWattageHeight = wattageAndVariesWattageTodoRows * ReportDocument.CalculateFirstRowHeight<DataRow>(null, null);
            listOfRows.Add(wattageAndVariesWattageTodoRows);

            // The tallest of the three side-by-side cells decides whether the first glossary row
            // still fits: with row height 20 and counts 3, 2 and 4, at least 80 units must remain.
            InsertPageBreakIfDataSpillsToNextPage(listOfRows.Max(), availableHeight);

            loadTypeAndAddedTypeSummaryRow.Cells.Add(loadTypeCell);
            loadTypeAndAddedTypeSummaryRow.Cells.Add(moduleRowsCell);
            loadTypeAndAddedTypeSummaryRow.Cells.Add(wattageAndVariesWattageTodo);
            loadTypeAndAddedTypeSummaryParentTable.RowGroups[0].Rows.Add(loadTypeAndAddedTypeSummaryRow);
            // The note row is added only when AddVariesWattageInformation produced one.
            if (variesWattageRow != null)
            {
                loadTypeAndAddedTypeSummaryParentTable.RowGroups[0].Rows.Add(variesWattageRow);
            }

            TableRow modulesRow = new TableRow();
            if (loadTypeAndAddedTypeSummaryParentTable.Columns.Count == 0)
            {
                TableColumn autoColumn = new TableColumn();
                autoColumn.Width = new GridLength(1165, GridUnitType.Star);
                loadTypeAndAddedTypeSummaryParentTable.Columns.Add(autoColumn);
            }
            listOfRows = new List<int>();
            TableCell modulesInformationCell = new TableCell();
            int numberOfRowsNeededForModulesInformation;
            // Module information sits in its own row below, checked separately against the space
            // left; the row is added only if at least one module has information.
            modulesInformationCell.Blocks.Add(AddModulesInformation(dataRows, out numberOfRowsNeededForModulesInformation));
            listOfRows.Add(numberOfRowsNeededForModulesInformation);
            InsertPageBreakIfDataSpillsToNextPage(listOfRows.Max(), availableHeight);
            modulesRow.Cells.Add(modulesInformationCell);
            if (numberOfRowsNeededForModulesInformation > 0)
            {
                loadTypeAndAddedTypeSummaryParentTable.RowGroups[0].Rows.Add(modulesRow);
                panelSummaryHeight = (numberOfRowsNeededForModulesInformation * ReportDocument.CalculateFirstRowHeight<DataRow>(null, null));
            }
            // The parent table goes through GetBlockCollection, while AddLoadSummaryTableInPage
            // adds its table straight to FlowDocument.Blocks.
            ReportDocument.GetBlockCollection().Add(loadTypeAndAddedTypeSummaryParentTable);
            // The running height grows by the largest of the load-type row height, total wattage
            // height, module information height and modules summary height.
            this.ReportDocument.RunningHeight += Math.Max(Math.Max(loadTypeRowHeight, totalWattageHeight), Math.Max(panelSummaryHeight, moduleSummaryHeight));
        }

        /// <summary>
        /// Adds a note spanning all three glossary columns when the panel's MaxLoadCircuit text
        /// equals one of two localized marker strings. The device-rating text gives a note
        /// formatted with the model number; the breaker-rating text gives a fixed note. Each note
        /// increments the caller's wattage row count through the ref parameter; otherwise null is
        /// returned and the count is unchanged.
        /// </summary>
        private static TableRow AddVariesWattageInformation(List<DataRow> dataRows, ref int numberOfWattageRowAdded)
        {
            TableRow variesWattageRow = null;
            PanelScheduleReportData panelData = new PanelScheduleReportData(dataRows[0], (EnclosureType)Convert.ToInt32(dataRows[0]["EnclosureType"]));
            if (String.Compare(panelData.MaxLoadCircuit, VisualIdManager.GetManager().GetString(I18NStringKey.PanelScheduleReport_Columns_DeviceRating)) == 0)
            {
                Label variesWattageInformationLabel = new Label();
                variesWattageInformationLabel.Content = ReportDocumentBase.languageManager.GetString(I18NStringKey.QuantumProjectOverview_157, ReportUtilities.ReportCultureInfo, new object[] { panelData.ModelNumber });
                variesWattageInformationLabel.Style = ReportUtility.GetResource<Style>("PanelReportLabelStyle");

                variesWattageRow = GetTableRowForVariesWattage(variesWattageInformationLabel);
                numberOfWattageRowAdded++;
            }
            else if (String.Compare(panelData.MaxLoadCircuit, VisualIdManager.GetManager().GetString(I18NStringKey.AP50_BreakerRating)) == 0)
            {
                Label variesWattageInformationLabel = new Label()
                {
                    Content = ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.J71_ConversionNotApplicableForSpecifictBreaker,ReportUtilities.ReportCultureInfo),
                    Style = ReportUtility.GetResource<Style>("PanelReportLabelStyle")
                };
                variesWattageRow = GetTableRowForVariesWattage(variesWattageInformationLabel);
                numberOfWattageRowAdded++;
            }

            return variesWattageRow;
        }

        private static TableRow GetTableRowForVariesWattage(Label label)
        {
            TableCell variesWattageTodo = new TableCell();
            variesWattageTodo.Blocks.Add(new BlockUIContainer(label));
            // ColumnSpan 3 makes the note cover the whole width of the three-column glossary
            // table.
            variesWattageTodo.ColumnSpan = 3;
            return new TableRow() { Cells = { variesWattageTodo } };
        }

        /// <summary>
        /// Lists one information line per distinct module type found in RPMType, keeping only types
        /// for which ShowMaxLoadPerCircuitInformation is true. The row count goes out through the
        /// parameter and is 0 when none qualify, leaving a table with one empty row group. RPMType
        /// text is parsed with Enum.Parse, so a value that names no member and is not numeric
        /// throws.
        /// </summary>
        private static Table AddModulesInformation(List<DataRow> dataRows, out int numberOfRowsTobeAddedForModules)
        {
            List<EnclosureDeviceSecondaryType> panelModules = dataRows.Where(row => !string.IsNullOrEmpty(row.Field<string>("RPMType"))).Select(load => load.Field<string>("RPMType")).Distinct().ToList().Select(module => (EnclosureDeviceSecondaryType)Enum.Parse(typeof(EnclosureDeviceSecondaryType), module.ToString())).ToList();
            panelModules = panelModules.Where(rpm => ReportUtilities.ShowMaxLoadPerCircuitInformation(rpm)).ToList();
            numberOfRowsTobeAddedForModules = panelModules.Count;
            Table modulesTable = new Table();
            modulesTable.RowGroups.Add(new TableRowGroup());
            TableRow tableRow = null;
            if (numberOfRowsTobeAddedForModules > 0)
            {
                foreach (EnclosureDeviceSecondaryType panelModule in panelModules)
                {
                    tableRow = GetRowForMaxLoadPerCircuitInformation(GetInfoStringForEnclosureDeviceSecondaryType(panelModule));
                    modulesTable.RowGroups[0].Rows.Add(tableRow);
                }
            }
            return modulesTable;
        }

        /// <summary>
        /// Returns the localized information text for the five module types listed; any other type
        /// yields an empty string.
        /// </summary>
        private static string GetInfoStringForEnclosureDeviceSecondaryType(EnclosureDeviceSecondaryType rpm)
        {
            string infomessage = string.Empty;
            switch (rpm)
            {
                case EnclosureDeviceSecondaryType.PluginAndBreakerModule:
                    infomessage = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_180, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.ECOModule:
                    infomessage = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_181, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.ELVModule:
                    infomessage = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_182, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.MotorModule:
                    infomessage = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_183, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.OnOffModule:
                    infomessage = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_184, ReportUtilities.ReportCultureInfo);
                    break;
            }
            return infomessage;
        }
        /// <summary>
        /// Wraps the text in a one-cell row that uses the panel label style.
        /// </summary>
        private static TableRow GetRowForMaxLoadPerCircuitInformation(string contents)
        {
            TableRow variesWattageRow = new TableRow();
            TableCell loadtTypeSummaryTodo = new TableCell();
            BlockUIContainer loadType = new BlockUIContainer(new Label() { Content = contents, Style = ReportUtility.GetResource<Style>("PanelReportLabelStyle") });
            loadtTypeSummaryTodo.Blocks.Add(loadType);
            variesWattageRow.Cells.Add(loadtTypeSummaryTodo);
            return variesWattageRow;
        }

        /// <summary>
        /// Estimates whether a whole ESN-style table fits in the space left: one default row height
        /// per data row, plus the description block's minimum height, the column header height and
        /// TotalWattageRowHeight. For example 10 rows of 20, a 60 description, a 30 header and 55
        /// need 345, so 300 left forces a break. The accessor is given the first row through
        /// GetValue before its minimum cell height is read.
        /// </summary>
        internal bool ShouldInsertPageBreakIfDataSpillsToNextPageForESN(List<DataRow> dataRows, double availableHeight)
        {
            bool addPageBreak = false;
            PanelSchedulePanelDescriptionAccessor panelSchedulePanelDescriptionAccessor = new PanelSchedulePanelDescriptionAccessor(EnclosureType.ESN);
            panelSchedulePanelDescriptionAccessor.GetValue(dataRows[0]);
            double panelSchedulePanelDescriptionAccessorHeight = panelSchedulePanelDescriptionAccessor.GetMinimumCellHeight();
            double headerHeightForESN = CalculateHeaderHeightForPanel(dataRows);
            double rowHeight = ReportDocument.CalculateFirstRowHeight<DataRow>(null, null);
            if ((availableHeight - ReportDocument.RunningHeight) < ((rowHeight * dataRows.Count) + panelSchedulePanelDescriptionAccessorHeight + headerHeightForESN + TotalWattageRowHeight))
            {
                addPageBreak = true;
            }
            return addPageBreak;
        }

        /// <summary>
        /// Adds this panel's load-type names and rows to the pending lists that feed the next
        /// load-type summary.
        /// </summary>
        private void UpdateLoadTypesForCurrentPanel(List<DataRow> dataRows)
        {
            this.loadTypesForCurrentESN.AddRange(dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>("Loadtype"))).Select(load => load.Field<string>("Loadtype")));
            this.assignedLoadTypeRows.AddRange(dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>("Loadtype"))));
        }

        /// <summary>
        /// Takes a break, first placing the pending load-type summary when this page is being left:
        /// always in landscape, and in portrait only when the container is on its last column. The
        /// given rows' load types are then added to the pending lists. Rows may now appear twice,
        /// which does not change the summary because AddLoadTypeSummary keeps distinct load types.
        /// </summary>
        private void AddPageBreak(List<DataRow> dataRows)
        {
            if ((pageType != ReferenceInfo.FloorPlanReportPageType.Portrait || (columnContainer.RunningColumn >= columnContainer.NumberOfColumns - 1)))
            {
                if ((object)loadTypeSummaryTable != null)
                {
                    this.AddLoadSummaryTableInPage(loadTypeSummaryTable);
                }
            }
            this.loadTypesForCurrentESN.AddRange(dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>("Loadtype"))).Select(load => load.Field<string>("Loadtype")));
            this.assignedLoadTypeRows.AddRange(dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>("Loadtype"))));
            InsertBreak();
        }

        /// <summary>
        /// Computes the column header height for the panel's layout and stores it on the report
        /// document before returning it; GetAccessorsForPanel rebuilds columnAccessors each time.
        /// </summary>
        private double CalculateHeaderHeightForPanel(List<DataRow> dataRows)
        {
            ReportDocument.HeaderHeight = ReportDocument.CalculateHeaderHeight(dataRows, GetAccessorsForPanel(dataRows));
            return ReportDocument.HeaderHeight;
        }

        /// <summary>
        /// Starts a new column or page when fewer than numberOfRowsTobeAdded default-height rows
        /// fit below the running height. Example: available 500, running 450, row height 20 and 3
        /// rows need 60 &gt; 50, so InsertBreak is called.
        /// </summary>
        internal void InsertPageBreakIfDataSpillsToNextPage(int numberOfRowsTobeAdded, double availableHeight)
        {
            double rowHeight = ReportDocument.CalculateFirstRowHeight<DataRow>(null, null);
            if ((availableHeight - ReportDocument.RunningHeight) < (rowHeight * numberOfRowsTobeAdded))
            {
                InsertBreak();
            }
        }

        /// <summary>
        /// Wraps the load-type summary for the given rows in an outer one-cell table with a black
        /// top rule and a top margin equal to the minimum gap. The height counts a header row plus
        /// the data rows at loadTypeRowHeight, the inner table's margins and the rule: 2 rows of
        /// 28, a top margin of 3 and a 1-unit rule give 3 × 28 + 3 + 1 = 88. With no rows the outer
        /// table stays empty and the height is 0.
        /// </summary>
        private Table GetLoadTypeSummaryForESN(List<DataRow> mergedDataRows, out double loadTypeTotalRowHeight)
        {
            int numberOfRowsTobeAdded;
            Table loadTypeSummaryRowGroup = new Table();
            loadTypeSummaryRowGroup.RowGroups.Add(new TableRowGroup());

            TableRow loadtypeSummaryTableRow = new TableRow();
            TableCell loadtypesCell = new TableCell();

            Table loadTypeSummaryTable = this.AddLoadTypeSummary(mergedDataRows, out numberOfRowsTobeAdded, ref loadTypeRowHeight);
            loadtypesCell.Blocks.Add(loadTypeSummaryTable);

            loadTypeTotalRowHeight = 0;
            if (numberOfRowsTobeAdded > 0)
            {
                loadTypeTotalRowHeight = ((numberOfRowsTobeAdded + 1) * loadTypeRowHeight) + ((Block)loadTypeSummaryTable).Margin.Bottom + ((Block)loadTypeSummaryTable).Margin.Top;
                ((Block)loadTypeSummaryRowGroup).BorderBrush = Brushes.Black;
                ((Block)loadTypeSummaryRowGroup).BorderThickness = new Thickness(0, 1, 0, 0);
                ((Block)loadTypeSummaryRowGroup).Margin = new Thickness(0, this.minimumMarginBetweenLoadSummaryTableAndDeviceTable, 0, 0);
                loadTypeTotalRowHeight = loadTypeTotalRowHeight + (((Block)loadTypeSummaryRowGroup).BorderThickness.Top + ((Block)loadTypeSummaryRowGroup).BorderThickness.Bottom);
                loadtypeSummaryTableRow.Cells.Add(loadtypesCell);
                loadTypeSummaryRowGroup.RowGroups[0].Rows.Add(loadtypeSummaryTableRow);
            }
            return loadTypeSummaryRowGroup;
        }

        /// <summary>
        /// Places a summary table in the flow document and empties both pending lists, so the same
        /// load types are not listed again.
        /// </summary>
        private void AddLoadSummaryTableInPage(Table table)
        {
            this.ReportDocument.FlowDocument.Blocks.Add(table);
            assignedLoadTypeRows.Clear();
            this.loadTypesForCurrentESN.Clear();
        }

        /// <summary>
        /// Builds the load-type glossary: the distinct load types of rows with no
        /// WiringControlType, laid out loadTypeColumnNumLimit per row under a title row, plus a
        /// full-width line when a feed circuit is wired to an interface. loadTypeRowHeight ends as
        /// the measured height of the last label. Load-type text is parsed with Enum.Parse, so an
        /// unknown non-numeric value throws.
        /// </summary>
        private Table AddLoadTypeSummary(List<DataRow> dataRows, out int numberOfRowsTobeAdded, ref double loadTypeRowHeight, bool addRowsUnderPanel = false)
        {
            List<LoadType> loadTypes = dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>("Loadtype")) && string.IsNullOrEmpty(load.Field<string>("WiringControlType"))).Select(load => load.Field<string>("Loadtype")).ToList().Distinct().ToList().Select(load => (LoadType)Enum.Parse(typeof(LoadType), load)).ToList();

            bool feedCircuittoInterfaceWired = false;

            // The feed-circuit line is considered only if the layout last stored in
            // columnAccessors has a feed-circuit column and some row's
            // IsFeedCircuitWiredToInterface text is "True".
            if (columnAccessors.Any(accessor => accessor is PanelScheduleFeedCircuitAccessor))
            {
                feedCircuittoInterfaceWired = dataRows.Any(row => !string.IsNullOrEmpty(row.Field<string>("IsFeedCircuitWiredToInterface")) && row.Field<string>("IsFeedCircuitWiredToInterface") == bool.TrueString);
            }

            int loadTypeColumnNumLimit;
            if (addRowsUnderPanel == false)
            {
                // Cells per row scale with the total column width at one per 210 units, rounded
                // up: two columns of 350 give ceil(700 / 210) = 4. Under a panel the glossary is
                // limited to 2.
                loadTypeColumnNumLimit = (int)Math.Ceiling(columnContainer.GetColumnWidth() * columnContainer.NumberOfColumns / 210);
            }
            else
            {
                loadTypeColumnNumLimit = 2;
            }
            // Row count excluding the title: 1 when there are fewer load types than the limit,
            // otherwise load types divided by the limit rounded up. With a limit of 4, 3 types
            // give 1 row and 9 give 3; none gives 0.
            numberOfRowsTobeAdded = loadTypes.Count > 0 && loadTypeColumnNumLimit > loadTypes.Count ? 1 : (int)Math.Ceiling((decimal)loadTypes.Count / loadTypeColumnNumLimit);
            Table loadTypeSummaryTable = new Table();

            if (loadTypes.Count > 0)
            {
                int index = 0;
                loadTypeSummaryTable.RowGroups.Add(new TableRowGroup());
                loadTypeSummaryTable.RowGroups[0].Rows.Add(AddHeaderToTable(languageManager.GetString(I18NStringKey.PanelScheduleReport_116, ReportUtilities.ReportCultureInfo)));
                TableRow tableRow = null;
                for (; index < loadTypes.Count; ++index)
                {
                    string loadTypeFullName = GetLoadTypeFullName(loadTypes[index]);
                    // A new row begins at every multiple of the limit and is added to the group at
                    // once; later cells go into the same row object, so they still appear in it.
                    if (index % loadTypeColumnNumLimit == 0)
                    {
                        tableRow = new TableRow();
                        ((Block)loadTypeSummaryTable).Margin = new Thickness(0, 3, 10, 0);
                        // Columns are created once, on the first row, with equal star widths, one
                        // per cell.
                        if (loadTypeSummaryTable.Columns.Count == 0)
                        {
                            while (loadTypeSummaryTable.Columns.Count != loadTypeColumnNumLimit)
                            {
                                TableColumn column = new TableColumn();
                                column.Width = new GridLength(200, GridUnitType.Star);
                                loadTypeSummaryTable.Columns.Add(column);
                            }
                        }
                    }

                    TableCell loadtTypeSummaryTodo = new TableCell();

                    Label label = new Label();
                    label.Content = languageManager.GetString(I18NStringKey.PanelScheduleReport_117, ReportUtilities.ReportCultureInfo, new[] { loadTypes[index].Abreviation(), loadTypeFullName });
                    label.Style = ReportUtility.GetResource<Style>("PanelReportLabelStyle");

                    // Measure the label 
                    label.Measure(
                        new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                    // Get added load column height
                    loadTypeRowHeight = label.DesiredSize.Height + label.Margin.Top + label.Margin.Bottom;

                    BlockUIContainer loadType = new BlockUIContainer(label);
                    loadtTypeSummaryTodo.Blocks.Add(loadType);
                    tableRow.Cells.Add(loadtTypeSummaryTodo);
                    if (index % loadTypeColumnNumLimit == 0)
                    {
                        loadTypeSummaryTable.RowGroups[0].Rows.Add(tableRow);
                    }

                }
            }
            // The feed-circuit line sits in its own row group spanning all cells and counts as one
            // more row; it is added even when there are no load types.
            if (feedCircuittoInterfaceWired)
            {
                Label FeedCircuittoLabel = new Label { Content = VisualIdManager.GetManager().GetString(I18NStringKey.J71_PrimaryLoadToInterface,ReportUtilities.ReportCultureInfo), Style = ReportUtility.GetResource<Style>("PanelReportLabelStyle") };

                // Measure the label 
                FeedCircuittoLabel.Measure(
                    new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                // Get added load column height
                loadTypeRowHeight = FeedCircuittoLabel.DesiredSize.Height + FeedCircuittoLabel.Margin.Top + FeedCircuittoLabel.Margin.Bottom;

                TableCell FeedCircuittoCell = new TableCell();
                FeedCircuittoCell.Blocks.Add(new BlockUIContainer(FeedCircuittoLabel));
                FeedCircuittoCell.ColumnSpan = loadTypeColumnNumLimit;

                TableRow FeedCircuitToRow = new TableRow ( );
                FeedCircuitToRow.Cells.Add(FeedCircuittoCell);
                TableRowGroup FeedCircuitToGroup = new TableRowGroup();
                FeedCircuitToGroup.Rows.Add(FeedCircuitToRow);
                loadTypeSummaryTable.RowGroups.Add(FeedCircuitToGroup);
                numberOfRowsTobeAdded++;
            }

            return loadTypeSummaryTable;
        }

        /// <summary>
        /// The display name depends on whether the fetched project's country is domestic.
        /// </summary>
        private static string GetLoadTypeFullName(LoadType loadType)
        {
            return loadType.GetDisplayName(Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsDomesticLocation);
        }

        /// <summary>
        /// Localized module description used in the modules glossary; any other type produces an
        /// empty string.
        /// </summary>
        private static string GetDescriptionOfRPM(EnclosureDeviceSecondaryType enclosureDeviceSecondaryType)
        {
            string description = string.Empty;
            switch (enclosureDeviceSecondaryType)
            {
                case EnclosureDeviceSecondaryType.RelayPowerModuleRPMDA10:
                    description = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_179, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.PluginAndBreakerModule:
                    description = ReportDocumentBase.languageManager.GetString(I18NStringKey.NRP_4, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.MotorModule:
                    description = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_102, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.ECOModule:
                    description = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_99, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.ELVModule:
                    description = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_98, ReportUtilities.ReportCultureInfo);
                    break;
                case EnclosureDeviceSecondaryType.OnOffModule:
                    description = ReportDocumentBase.languageManager.GetString(I18NStringKey.NRP_3, ReportUtilities.ReportCultureInfo);
                    break;
            }
            return description;
        }

        /// <summary>
        /// One-cell title row with the header label style, used as the first row of the load-type
        /// and modules glossaries.
        /// </summary>
        private static TableRow AddHeaderToTable(string headerDescription)
        {
            TableRow tableRow = new TableRow();

            TableCell loadtTypeTitleTodo = new TableCell();
            BlockUIContainer loadTypeTitle = new BlockUIContainer(new Label() { Style = ReportUtility.GetResource<Style>("PanelReportHeaderLabelStyle"), Content = headerDescription });
            loadtTypeTitleTodo.Blocks.Add(loadTypeTitle);
            tableRow.Cells.Add(loadtTypeTitleTodo);
            return tableRow;
        }

        /// <summary>
        /// Lists the distinct module types found in RPMType, two per row under a title row, each as
        /// abbreviation and description. The row count excludes the title and rounds up: 3 modules
        /// give 2 rows, while 0 give 0 and leave the table without row groups.
        /// </summary>
        private static Table AddModulesSummary(List<DataRow> dataRows, out int numberOfRowsTobeAddedForModules)
        {
            List<EnclosureDeviceSecondaryType> panelModules = dataRows.Where(row => !string.IsNullOrEmpty(row.Field<string>("RPMType"))).Select(load => load.Field<string>("RPMType")).ToList().Distinct().ToList().Select(module => (EnclosureDeviceSecondaryType)Enum.Parse(typeof(EnclosureDeviceSecondaryType), module.ToString())).ToList();
            numberOfRowsTobeAddedForModules = (int)Math.Ceiling((decimal)panelModules.Count / 2);
            Table modulesTable = new Table();

            if (panelModules.Count > 0)
            {
                int index = 0;
                modulesTable.RowGroups.Add(new TableRowGroup());
                modulesTable.RowGroups[0].Rows.Add(AddHeaderToTable(languageManager.GetString(I18NStringKey.MP1_ModulesUsedInTheSection, ReportUtilities.ReportCultureInfo)));
                TableRow tableRow = null;
                for (; index < panelModules.Count; ++index)
                {
                    string abbreviation = GetDescriptionOfRPM(panelModules[index]).ToString();
                    if (index % 2 == 0)
                    {
                        tableRow = new TableRow();
                        ((Block)modulesTable).Margin = new Thickness(0, 3, 10, 0);
                        if (modulesTable.Columns.Count == 0)
                        {
                            TableColumn column = new TableColumn();
                            column.Width = new GridLength(180, GridUnitType.Star);
                            modulesTable.Columns.Add(column);
                            TableColumn column1 = new TableColumn();
                            column1.Width = new GridLength(180, GridUnitType.Star);
                            modulesTable.Columns.Add(column1);
                        }
                    }
                    TableCell loadtTypeSummaryTodo = new TableCell();
                    BlockUIContainer loadType = new BlockUIContainer(new Label() { Content = ReportDocumentBase.languageManager.GetString(I18NStringKey.PanelScheduleReport_117, new[] { panelModules[index].Abbreviation(ReportUtilities.ReportCultureInfo), abbreviation }), Style = ReportUtility.GetResource<Style>("PanelReportLabelStyle") });
                    loadtTypeSummaryTodo.Blocks.Add(loadType);
                    tableRow.Cells.Add(loadtTypeSummaryTodo);

                    if (index % 2 == 0)
                    {
                        modulesTable.RowGroups[0].Rows.Add(tableRow);
                    }
                }
            }
            return modulesTable;
        }

        /// <summary>
        /// Builds the wattage totals for the feed type in the first row's PhaseDescription: one
        /// grand total for Single, two per-phase totals for Dual, three for MultiPhaseWithNeutral,
        /// and none for any other feed. Non-power panels then add a bold total taken from
        /// DeviceTotalWattage. The out count equals the rows added and drives the height estimate
        /// in AddPanelGlossary.
        /// </summary>
        private static Table CreateSummarySectionForTotalWattage(List<DataRow> dataRows, out int numberOfWattageRowAdded)
        {
            Table totalWattageTable = new Table();
            ((Block)totalWattageTable).Margin = new Thickness(0, 3, 10, 0);
            TableRowGroup totalWattageRowGroup = new TableRowGroup();
            // PhaseDescription holds the feed type's numeric value as text, converted with
            // NumberFormat.
            PowerPanelFeedType phase = (PowerPanelFeedType)Convert.ToInt32(dataRows[0].Field<string>("PhaseDescription"), NumberFormat);
            string phaseToDisplay = string.Empty;
            string wattageToDisplay = string.Empty;
            numberOfWattageRowAdded = 0;
            switch (phase)
            {
                case PowerPanelFeedType.Single:
                    phaseToDisplay = languageManager.GetString(I18NStringKey.PanelScheduleReport_55, ReportUtilities.ReportCultureInfo);
                    wattageToDisplay = GetWattageStringToDisplay(CalculateTotalWattageForPhase(dataRows, null));
                    totalWattageRowGroup.Rows.Add(AddPhaseTotal(languageManager.GetString(I18NStringKey.PanelScheduleReport_59, ReportUtilities.ReportCultureInfo, new[] { phaseToDisplay, wattageToDisplay })));
                    numberOfWattageRowAdded++;
                    break;
                case PowerPanelFeedType.Dual:
                    phaseToDisplay = languageManager.GetString(I18NStringKey.PanelScheduleReport_55, ReportUtilities.ReportCultureInfo);
                    string phaseToDisplay2 = languageManager.GetString(I18NStringKey.PanelScheduleReport_56, ReportUtilities.ReportCultureInfo);
                    // Per-phase totals filter rows whose Phase text equals the localized phase
                    // label, so these labels must match the text stored in the rows.
                    totalWattageRowGroup.Rows.Add(AddPhaseStringAndTotalWattage(phaseToDisplay, dataRows));
                    totalWattageRowGroup.Rows.Add(AddPhaseStringAndTotalWattage(phaseToDisplay2, dataRows));
                    numberOfWattageRowAdded += 2;
                    break;
                case PowerPanelFeedType.MultiPhaseWithNeutral:
                    string phaseToDisplay1 = languageManager.GetString(I18NStringKey.Star, ReportUtilities.ReportCultureInfo);
                    string phaseToDisplay3 = languageManager.GetString(I18NStringKey.Delta, ReportUtilities.ReportCultureInfo);
                    string phaseToDisplay4 = languageManager.GetString(I18NStringKey.SinglePhase, ReportUtilities.ReportCultureInfo);
                    totalWattageRowGroup.Rows.Add(AddPhaseStringAndTotalWattage(phaseToDisplay1, dataRows));
                    totalWattageRowGroup.Rows.Add(AddPhaseStringAndTotalWattage(phaseToDisplay3, dataRows));
                    totalWattageRowGroup.Rows.Add(AddPhaseStringAndTotalWattage(phaseToDisplay4, dataRows));
                    numberOfWattageRowAdded += 3;
                    break;
            }
            if (dataRows.Count > 0 && !IsPowerPanel((EnclosureType)Convert.ToInt32(dataRows[0]["EnclosureType"], CultureInfo.InvariantCulture)))
            {
                wattageToDisplay = CalculateTotalWattageForESN(dataRows);
                TableRow tableRow = AddPhaseTotal(languageManager.GetString(I18NStringKey.PanelScheduleReport_60, ReportUtilities.ReportCultureInfo, new[] { wattageToDisplay }));
                ((TextElement)tableRow).FontWeight = FontWeights.Bold;
                totalWattageRowGroup.Rows.Add(tableRow);
                numberOfWattageRowAdded++;
            }
            totalWattageTable.RowGroups.Add(totalWattageRowGroup);
            return totalWattageTable;
        }

        /// <summary>
        /// Totals wattage per distinct Phase text over PanelScheduleReportRow rows, skipping rows
        /// whose phase is "-" and counting empty wattage as 0, then adds one line per phase.
        /// Example: phases A 100, A 200 and B 50 give lines for A 300 and B 50, so the count is 2.
        /// Wattage is parsed with uint.Parse, so non-numeric text throws.
        /// </summary>
        private static Table CreateSummarySectionForTotalWattageOfQSDinRailPanel(List<DataRow> dataRows, out int numberOfWattageRowAdded)
        {
            Table totalWattageTable = new Table();
            ((Block)totalWattageTable).Margin = new Thickness(0, 3, 10, 0);
            TableRowGroup totalWattageRowGroup = new TableRowGroup();
            numberOfWattageRowAdded = 0;
            Dictionary<string, uint> wattageDictionary = new Dictionary<string, uint>();
            foreach (PanelScheduleReportRow row in dataRows.OfType<PanelScheduleReportRow>())
            {
                if (row.Phase == "-")
                {
                    continue;
                }
                if (!wattageDictionary.ContainsKey(row.Phase))
                {
                    wattageDictionary.Add(row.Phase, uint.Parse(!string.IsNullOrEmpty(row.Wattage) ? row.Wattage : "0"));
                }
                else
                {
                    wattageDictionary[row.Phase] += (uint.Parse(!string.IsNullOrEmpty(row.Wattage) ? row.Wattage : "0"));
                }
            }
            foreach (string phase in wattageDictionary.Keys)
            {
                // The uint sum is cast to int to reuse the common wattage formatting.
                totalWattageRowGroup.Rows.Add(AddPhaseTotal(languageManager.GetString(I18NStringKey.PanelScheduleReport_59, ReportUtilities.ReportCultureInfo, new[] { phase, GetWattageStringToDisplay((int)wattageDictionary[phase]) })));
            }
            numberOfWattageRowAdded += wattageDictionary.Count;
            totalWattageTable.RowGroups.Add(totalWattageRowGroup);
            return totalWattageTable;
        }

        /// <summary>
        /// Formats a phase label with its wattage text; the CSV builders pass an empty wattage to
        /// get just the label.
        /// </summary>
        private static string GetPhaseStringToDisplay(string phase, string wattageText)
        {
            return languageManager.GetString(I18NStringKey.PanelScheduleReport_59, ReportUtilities.ReportCultureInfo, new[] { phase, wattageText });
        }

        /// <summary>
        /// Combines a phase label with the formatted total of the rows on that phase.
        /// </summary>
        private static TableRow AddPhaseStringAndTotalWattage(string phaseStringToDisplay, List<DataRow> dataRows)
        {
            string wattageStringToDisplay = GetWattageStringToDisplay(CalculateTotalWattageForPhase(dataRows, phaseStringToDisplay));
            return AddPhaseTotal(languageManager.GetString(I18NStringKey.PanelScheduleReport_59, ReportUtilities.ReportCultureInfo, new[] { phaseStringToDisplay, wattageStringToDisplay }));
        }

        /// <summary>
        /// Sums PowerDrawFromDevice as integers, skipping empty values and the localized text
        /// PanelScheduleReport_83. With a null phase all rows count, otherwise only rows whose
        /// Phase text equals phase. Example: values 100, 250 and that text give 350.
        /// </summary>
        private static int CalculateTotalWattageForPhase(List<DataRow> dataRows, string phase)
        {
            if (phase == null)
            {
                return (dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>("PowerDrawFromDevice")) && load.Field<string>("PowerDrawFromDevice") != languageManager.GetString(I18NStringKey.PanelScheduleReport_83, ReportUtilities.ReportCultureInfo)).Sum(load => Convert.ToInt32(load.Field<string>("PowerDrawFromDevice"), NumberFormat)));
            }
            return (dataRows.Where(load => !string.IsNullOrEmpty(load.Field<string>("PowerDrawFromDevice")) && load.Field<string>("PowerDrawFromDevice") != languageManager.GetString(I18NStringKey.PanelScheduleReport_83, ReportUtilities.ReportCultureInfo) && load.Field<string>("Phase") == phase).Sum(load => Convert.ToInt32(load.Field<string>("PowerDrawFromDevice"), NumberFormat)));
        }

        /// <summary>
        /// ESN-style totals are not summed: the first row's DeviceTotalWattage is shown as it is.
        /// </summary>
        private static string CalculateTotalWattageForESN(List<DataRow> dataRows)
        {
            return dataRows[0]["DeviceTotalWattage"].ToString();
        }

        /// <summary>
        /// A non-zero total is formatted with NumberFormat and followed by the localized unit; a
        /// total of 0 is shown as a separate localized text instead of a number.
        /// </summary>
        private static string GetWattageStringToDisplay(int totalWattage)
        {
            if (totalWattage != 0)
            {
                return (totalWattage.ToString(NumberFormat) + " " + languageManager.GetString(I18NStringKey.PanelScheduleReport_63, ReportUtilities.ReportCultureInfo));
            }
            return languageManager.GetString(I18NStringKey.PanelScheduleReport_128, ReportUtilities.ReportCultureInfo);
        }

        private static string GetWattageStringToDisplay(List<DataRow> dataRows, string phase)
        {
            return GetWattageStringToDisplay(CalculateTotalWattageForPhase(dataRows, phase));
        }

        private static TableRow AddPhaseTotal(string labelText)
        {
            TableRow variesWattageRow = new TableRow();
            TableCell loadtTypeSummaryTodo = new TableCell();
            BlockUIContainer loadType = new BlockUIContainer(new Label() { Content = labelText, Style = ReportUtility.GetResource<Style>("PanelReportLabelStyle") });
            // Lines in this block are stacked by the block's LineHeight value rather than by the
            // tallest content on each line.
            loadType.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            loadtTypeSummaryTodo.Blocks.Add(loadType);
            variesWattageRow.Cells.Add(loadtTypeSummaryTodo);
            return variesWattageRow;
        }

        /// <summary>
        /// True only when every bit of the option is set in columnOptions: with AreaName and
        /// LoadType checked, testing LoadType gives true and testing LoadName gives false.
        /// </summary>
        private bool IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions selectedColumnOption)
        {
            return (columnOptions & selectedColumnOption) == selectedColumnOption;
        }

        /// <summary>
        /// Builds the column accessors for one layout type and stores them in columnAccessors as
        /// well as returning them. Width is one column of the current container, or ContentWidth
        /// when no container exists. Most layouts come from provider classes: GP and GenericPanel
        /// share one provider, and LP and CCP share another with a different flag. XP with a
        /// circuit breaker is built here, and an unlisted value leaves an empty list.
        /// </summary>
        private IList<IReportColumnAccessor> CreateColumnAccessors(AccessorTypeForPowerPanel accessorType, bool showInterfaceColumn, bool showEmergencyControllerColumn)
        {
            int totalAvailableWidth = columnContainer != null ? (int)columnContainer.GetColumnWidth() : (int)ReportDocument.ContentWidth;
            this.columnAccessors = new List<IReportColumnAccessor>();
            switch (accessorType)
            {
                case AccessorTypeForPowerPanel.ESN:
                case AccessorTypeForPowerPanel.HighVoltageControl:
                    PanelScheduleReportAccessorsProvider accessorsListForESN = new ESNAndHighVoltagePanelAccessorsProvider(
                        columnOptions, totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForESN.CreateAccessors();
                    break;

                case AccessorTypeForPowerPanel.XP:
                case AccessorTypeForPowerPanel.GPWithFeedThrough:
                case AccessorTypeForPowerPanel.GenericPanelWithFeedThrough:
                    PanelScheduleReportAccessorsProvider accessorsListForXP = new XPGPGenericFeedThroughtPanelAccessorsProvider(
                        columnOptions, totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForXP.CreateAccessors();
                    break;
                case AccessorTypeForPowerPanel.GP:
                    PanelScheduleReportAccessorsProvider accessorsListForGP = new GPPanelAccessorsProvider(columnOptions,
                        totalAvailableWidth, showInterfaceColumn, true, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForGP.CreateAccessors();
                    break;
                case AccessorTypeForPowerPanel.GenericPanel:
                    PanelScheduleReportAccessorsProvider accessorsListForGenericPanel = new GPPanelAccessorsProvider(columnOptions,
                        totalAvailableWidth, showInterfaceColumn, true, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForGenericPanel.CreateAccessors();
                    break;
                case AccessorTypeForPowerPanel.XPWithCircuitBreaker:
                    CreateColumnAccessorsForXPPanelWithCircuitBreaker(totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn);
                    break;
                case AccessorTypeForPowerPanel.LP:
                    PanelScheduleReportAccessorsProvider accessorsListForLP = new LPCCPPanelAccessorsProvider(columnOptions,
                        totalAvailableWidth, showInterfaceColumn, false, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForLP.CreateAccessors();
                    break;
                case AccessorTypeForPowerPanel.CCP:
                    PanelScheduleReportAccessorsProvider accessorsListForCCP = new LPCCPPanelAccessorsProvider(columnOptions,
                        totalAvailableWidth, showInterfaceColumn, true, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForCCP.CreateAccessors();
                    break;
                case AccessorTypeForPowerPanel.CCPWithFeedThrough:
                    PanelScheduleReportAccessorsProvider accessorsListForCCPFeedThrough = new CCPFeedThroughPanelAccessorsProvider(columnOptions,
                        totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForCCPFeedThrough.CreateAccessors();
                    break;
                case AccessorTypeForPowerPanel.QSDinRail:
                    PanelScheduleReportAccessorsProvider accessorsListForQSDinRail = new QSDinRailPanelAccessorsProvider(columnOptions,
                        totalAvailableWidth, showInterfaceColumn, false, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForQSDinRail.CreateAccessors();
                    break;
                case AccessorTypeForPowerPanel.QSDinRailWithFeedThrough:
                    PanelScheduleReportAccessorsProvider accessorsListForQSDinRailFeedThrough = new QSDinRailPanelAccessorsProvider(columnOptions,
                        totalAvailableWidth, showInterfaceColumn, true, showEmergencyControllerColumn);
                    columnAccessors = accessorsListForQSDinRailFeedThrough.CreateAccessors();
                    break;
            }

            return columnAccessors;
        }

        /// <summary>
        /// Builds the mirrored layout for paired XP rows: the left half describes the first circuit
        /// of each pair and the right half, built with PanelScheduleColumnNameIdentifier.Second,
        /// the second, with the phase column between them. Widths are percentages, and optional
        /// columns take their share only when shown. What is left is split among area name, zone
        /// description and feed circuit, and the rest goes to zone name.
        /// </summary>
        private void CreateColumnAccessorsForXPPanelWithCircuitBreaker(int totalAvailableWidth, bool showInterfaceColumn, bool showEmergencyControllerColumn)
        {
            // The phase column is taken from the full width first and the other percentages apply
            // to what remains: a width of 1000 gives a phase column of 20 and 980 for the rest.
            int setWidthForPhaseColumn = this.CalculatePercentageWidth(totalAvailableWidth, 2);
            totalAvailableWidth -= setWidthForPhaseColumn;

            // With 980: breaker size 980 × 2.75 / 100 = 26.95, rounded to 27; wattage 56.35 gives
            // 56; zone name 41.65 gives 42.
            int setWidthForBreakerSize = this.CalculatePercentageWidth(totalAvailableWidth, 2.75);
            int setWidthForWattage = this.CalculatePercentageWidth(totalAvailableWidth, 5.75);
            int setWidthForFixtureName = this.CalculatePercentageWidth(totalAvailableWidth, 4.75);
            int setWidthForZoneName = this.CalculatePercentageWidth(totalAvailableWidth, 4.25);
            int setWidthForAreaName = this.CalculatePercentageWidth(totalAvailableWidth, 5.25);
            int setWidthForVoltage = this.CalculatePercentageWidth(totalAvailableWidth, 4.75);
            int setWidthForLoadtype = this.CalculatePercentageWidth(totalAvailableWidth, 4.25);
            int setWidthForEmergencyController = this.CalculatePercentageWidth(totalAvailableWidth, 4.25);
            int setWidthForInterface = this.CalculatePercentageWidth(totalAvailableWidth, 6.5);
            int setWidthForInterfaceQuantity = this.CalculatePercentageWidth(totalAvailableWidth, 3.25);
            int setwidthforzonedescription = this.CalculatePercentageWidth(totalAvailableWidth, 6);
            int setwidthforloadname = this.CalculatePercentageWidth(totalAvailableWidth, 4.25);

            // Each half holds the same set of columns, so the budget per half is half the
            // remaining width; 980 gives 490.
            int remainingWidth = totalAvailableWidth / 2;
            bool showAreaNameColumn = IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Area);
            bool showZoneDescriptionColumn = IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.ZoneDescription);
            bool showFeedCircuitColumn = IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Fixture);
            bool showVoltageColumn = IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Voltage);

            // The always-present columns are taken first: 490 − (27 + 56 + 42) leaves 365, then
            // each shown optional column takes its own width.
            remainingWidth -= setWidthForBreakerSize + setWidthForWattage + setWidthForZoneName;
            if (showFeedCircuitColumn)
                remainingWidth -= setWidthForFixtureName;
            if (showVoltageColumn)
                remainingWidth -= setWidthForVoltage;
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadType))
                remainingWidth -= setWidthForLoadtype;
            if (showInterfaceColumn)
                remainingWidth -= setWidthForInterfaceQuantity + setWidthForInterface;
            if (showEmergencyControllerColumn)
                remainingWidth -= setWidthForEmergencyController;
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadName))
                remainingWidth -= setwidthforloadname;
            if (showAreaNameColumn)
                remainingWidth -= setWidthForAreaName;
            if (showZoneDescriptionColumn)
                remainingWidth -= setwidthforzonedescription;

            // A third of what is left is added to each of area name, zone description and feed
            // circuit when shown, and the leftover goes to zone name. Example: 365 less area name
            // 51 leaves 314, a third is 104, area name becomes 155, 210 remains, and zone name
            // grows from 42 to 252.
            int distributedWidth = remainingWidth / 3;
            if (showAreaNameColumn)
            {
                setWidthForAreaName += distributedWidth;
                // Area name is added here, first in the left half, so the left half runs from area
                // name and load name through zone name towards the phase column.
                columnAccessors.Add(new PanelScheduleAreaNameAccessor(setWidthForAreaName));
                remainingWidth -= distributedWidth;
            }
            if (showZoneDescriptionColumn)
            {
                setwidthforzonedescription += distributedWidth;
                remainingWidth -= distributedWidth;
            }
            if (showFeedCircuitColumn)
            {
                setWidthForFixtureName += distributedWidth;
                remainingWidth -= distributedWidth;
            }
            setWidthForZoneName += remainingWidth;

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadName))
                columnAccessors.Add(new PanelScheduleLoadNameAccessor(setwidthforloadname));
            columnAccessors.Add(new PanelScheduleZoneNameAccessor(setWidthForZoneName));
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.ZoneDescription))
                columnAccessors.Add(new PanelScheduleZoneDescriptionAccessor(setwidthforzonedescription));
            if (showFeedCircuitColumn)
                columnAccessors.Add(new PanelScheduleFixtureNameAccessor(setWidthForFixtureName));
            if (showVoltageColumn)
                columnAccessors.Add(new PanelScheduleVoltageAccessor(setWidthForVoltage));
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadType))
                columnAccessors.Add(new PanelScheduleLoadTypeAccessor(setWidthForLoadtype));
            if (showInterfaceColumn)
            {
                columnAccessors.Add(new PanelScheduleInterfaceAccessor(setWidthForInterface));
                columnAccessors.Add(new PanelScheduleInterfaceQuantityAccessor(setWidthForInterfaceQuantity));
            }
            if (showEmergencyControllerColumn)
            {
                columnAccessors.Add(new PanelScheduleEmergencyControllerAccessor(setWidthForEmergencyController));
            }
            columnAccessors.Add(new PanelScheduleWattageAccessor(setWidthForWattage));
            columnAccessors.Add(new PanelScheduleBreakerNumberAccessor(setWidthForBreakerSize));
            columnAccessors.Add(new PanelSchedulePhaseAccessorForXPPanelWithCircuitBreaker(setWidthForPhaseColumn));

            // The right half repeats the columns in largely reversed order, from breaker number
            // outwards to area name.
            columnAccessors.Add(new PanelScheduleBreakerNumberAccessor(setWidthForBreakerSize, PanelScheduleColumnNameIdentifier.Second));
            columnAccessors.Add(new PanelScheduleWattageAccessor(setWidthForWattage, PanelScheduleColumnNameIdentifier.Second));
            if (showEmergencyControllerColumn)
            {
                columnAccessors.Add(new PanelScheduleEmergencyControllerAccessor(setWidthForEmergencyController, PanelScheduleColumnNameIdentifier.Second));
            }
            if (showInterfaceColumn)
            {
                columnAccessors.Add(new PanelScheduleInterfaceAccessor(setWidthForInterface, PanelScheduleColumnNameIdentifier.Second));
                columnAccessors.Add(new PanelScheduleInterfaceQuantityAccessor(setWidthForInterfaceQuantity, PanelScheduleColumnNameIdentifier.Second));
            }
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadType))
                columnAccessors.Add(new PanelScheduleLoadTypeAccessor(setWidthForLoadtype, PanelScheduleColumnNameIdentifier.Second));
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Voltage))
                columnAccessors.Add(new PanelScheduleVoltageAccessor(setWidthForVoltage, PanelScheduleColumnNameIdentifier.Second));
            if (showFeedCircuitColumn)
                columnAccessors.Add(new PanelScheduleFixtureNameAccessor(setWidthForFixtureName, PanelScheduleColumnNameIdentifier.Second));
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.ZoneDescription))
                columnAccessors.Add(new PanelScheduleZoneDescriptionAccessor(setwidthforzonedescription, PanelScheduleColumnNameIdentifier.Second));
            columnAccessors.Add(new PanelScheduleZoneNameAccessor(setWidthForZoneName, PanelScheduleColumnNameIdentifier.Second));
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadName))
                columnAccessors.Add(new PanelScheduleLoadNameAccessor(setwidthforloadname, PanelScheduleColumnNameIdentifier.Second));
            if (showAreaNameColumn)
            {
                columnAccessors.Add(new PanelScheduleAreaNameAccessor(setWidthForAreaName, PanelScheduleColumnNameIdentifier.Second));
            }

            // Every accessor of this layout is set to font size 10; each one is cast to
            // ReportColumnAccessor to do so.
            foreach (var accessor in columnAccessors)
            {
                ((ReportColumnAccessor)accessor).FontSize = 10.0;
            }
        }


        /// <summary>
        /// Rounds the percentage share to a whole number with Math.Round's default to-even rule, so
        /// 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        protected int CalculatePercentageWidth(int totalAvailableWidth, double percen)
        {
            return (int)System.Math.Round(totalAvailableWidth * percen / 100);
        }

        /// <summary>
        /// Chooses the column layout for a panel from its first row. Interface and emergency
        /// controller columns appear only when the preference flag is set and some row has a value
        /// other than empty or "-". Then the enclosure type selects the layout: feed-through
        /// variants when Feed equals the localized feed-through name, XP with circuit breaker when
        /// HasCircuitBreaker is "True", CCP by ModularPanelType, QS DIN rail by the numeric
        /// PhaseDescription, and everything unlisted as ESN.
        /// </summary>
        IList<IReportColumnAccessor> GetAccessorsForPanel(List<DataRow> panel)
        {
            IList<IReportColumnAccessor> accessorsList;
            bool showInterfaceColumn = false, showEmergencyControllerColumn = false;
            const string emptyColumnValue = "-";
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Interface))
            {
                showInterfaceColumn = panel.Any(datarow => datarow["Interface"].ToString() != emptyColumnValue && !string.IsNullOrEmpty(datarow["Interface"].ToString()));
            }
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.EmergencyController))
            {
                showEmergencyControllerColumn = panel.Any(datarow => datarow["EmergencyController"].ToString() != emptyColumnValue && !string.IsNullOrEmpty(datarow["EmergencyController"].ToString()));
            }

            switch ((EnclosureType)Convert.ToInt32(panel[0]["EnclosureType"], System.Globalization.CultureInfo.InvariantCulture)) // Convert.ToInt32 is used as COlumn Value has numeric but with empty value.
            {
                case EnclosureType.GP:
                    if (panel[0]["Feed"].ToString().Equals(BelridorEnum.GetValueString(PowerPanelFeedType.MultiPhaseWithNeutralFeedThrough, ReportUtilities.ReportCultureInfo)))
                    {
                        accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.GPWithFeedThrough,
                            showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    else
                    {
                        accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.GP,
                            showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    break;
                case EnclosureType.XP:
                    if (panel[0]["HasCircuitBreaker"].ToString() == bool.TrueString)
                    {
                        accessorsList = this.CreateColumnAccessors(
                            AccessorTypeForPowerPanel.XPWithCircuitBreaker, showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    else
                    {
                        accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.XP, showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    break;
                case EnclosureType.GenericPanel:
                    if (panel[0]["Feed"].ToString().Equals(BelridorEnum.GetValueString(PowerPanelFeedType.MultiPhaseWithNeutralFeedThrough, ReportUtilities.ReportCultureInfo)))
                    {
                        accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.GenericPanelWithFeedThrough,
                            showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    else
                    {
                        accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.GenericPanel,
                            showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    break;
                case EnclosureType.CCP:
                    // ModularPanelType equal to Commercial selects the CCP layouts; any other
                    // value is treated as a lighting panel.
                    if (Convert.ToInt32(panel[0]["ModularPanelType"], System.Globalization.CultureInfo.InvariantCulture) == Convert.ToInt32(PanelType.Commercial, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        if (panel[0]["Feed"].ToString().Equals(BelridorEnum.GetValueString(PowerPanelFeedType.MultiPhaseWithNeutralFeedThrough, ReportUtilities.ReportCultureInfo)))
                        {
                            accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.CCPWithFeedThrough,
                            showInterfaceColumn, showEmergencyControllerColumn);
                        }
                        else
                        {
                            accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.CCP, showInterfaceColumn, showEmergencyControllerColumn);
                        }
                    }
                    else //For Lighting Panel
                    {
                        accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.LP, showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    break;
                case EnclosureType.QSDinRail:
                case EnclosureType.QSDinRailWithBatteryBackup:
                case EnclosureType.QSDinRailWithCellularGateway:
                    if (Convert.ToInt32(panel[0]["PhaseDescription"], CultureInfo.InvariantCulture) == Convert.ToInt32(PowerPanelFeedType.FeedThrough, CultureInfo.InvariantCulture))
                    {
                        accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.QSDinRailWithFeedThrough, showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    else
                    {
                        accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.QSDinRail, showInterfaceColumn, showEmergencyControllerColumn);
                    }
                    break;

                case EnclosureType.HighVoltageConverter:
                    accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.HighVoltageControl, showInterfaceColumn, showEmergencyControllerColumn);
                    break;
                default:
                    accessorsList = this.CreateColumnAccessors(AccessorTypeForPowerPanel.ESN,
                            showInterfaceColumn, showEmergencyControllerColumn);
                    break;
            }
            return accessorsList;
        }

        /// <summary>
        /// Runs the first report template and groups its rows under a key of panel location and
        /// panel ID joined by a backslash, keeping rows in the order returned within each group.
        /// Rows with the same location and ID always land in one group even when they are not
        /// adjacent. Cancellation is checked per row.
        /// </summary>
        IDictionary<string, List<DataRow>> GetPanelInfoDictionary()
        {
            IDictionary<string, List<DataRow>> panelInfoDictionary = new Dictionary<string, List<DataRow>>();
            ReportTemplateModelView reportTemplateModelView = null;

            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplateModelView = ReportTemplates[0];
            }

            foreach (DataRow reportRow in reportTemplateModelView.Execute().Rows)
            {
                Singleton<ReportCancellationTokenProvider>.Instance.Token.ThrowIfCancellationRequested();

                string panelkey = reportRow["PanelLocation"] + "\\" + reportRow["PanelID"];
                if (!panelInfoDictionary.Keys.Contains(panelkey))
                {
                    panelInfoDictionary.Add(panelkey, new List<DataRow>());
                }
                panelInfoDictionary[panelkey].Add(reportRow);
            }

            return panelInfoDictionary;
        }

        /// <summary>
        /// Picks one of four summary layouts for CSV: QS DIN rail, high-voltage control, other
        /// power panels, and otherwise the ESN layout. Each returns lists of headers and values
        /// that GenerateCSVContentFromColumns turns into text.
        /// </summary>
        private static string GetPanelSummaryForCSV(List<DataRow> panel)
        {
            List<List<object>> panelSummaryColumns = new List<List<object>>();

            PanelScheduleReportData panelData = new PanelScheduleReportData(panel[0], (EnclosureType)Convert.ToInt32(panel[0]["EnclosureType"], CultureInfo.InvariantCulture));

            // Truncation of data only works in XML/PDF reports. Setting this property ensures the unmodified data is used in the CSV report.
            panelData.IsTruncationRequired = false;

            if (panelData.IsQSDinRailPanel)
            {
                panelSummaryColumns = GetQSDinRailPanelSummaryColumns(panelData);
            }
            else if (panelData.IsHighVoltageControlPanel)
            {
                panelSummaryColumns = GetHighVoltageControlSummaryColumns(panelData);
            }
            else if (panelData.IsPanel)
            {
                panelSummaryColumns = GetPanelSummaryColumns(panelData);
            }
            else
            {
                panelSummaryColumns = GetESNPanelSummaryColumns(panelData);
            }

            return ReportUtility.GenerateCSVContentFromColumns(panelSummaryColumns);
        }

        /// <summary>
        /// Header lists are each followed by a value list in the same order. Feeder, minimum AIC,
        /// SCCR, max load and breaker size are each added to the header list and its value list
        /// together, so those positions stay aligned. Feeder appears only when a phase is selected,
        /// minimum AIC and breaker size only without a feed-through feed, and SCCR and max load
        /// when their flags are set. CCP panels use a different max-load header.
        /// </summary>
        private static List<List<object>> GetPanelSummaryColumns(PanelScheduleReportData data)
        {
            string panelIDHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_110, ReportUtilities.ReportCultureInfo);
            string panelLocationHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_104, ReportUtilities.ReportCultureInfo);
            string linkAddressHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_111, ReportUtilities.ReportCultureInfo);
            string deviceNumberHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_Columns_PanelDescription, ReportUtilities.ReportCultureInfo);
            string modelNumberHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_106, ReportUtilities.ReportCultureInfo);
            string inputHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_115, ReportUtilities.ReportCultureInfo);
            string voltageHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_114, ReportUtilities.ReportCultureInfo);
            string phaseHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_105, ReportUtilities.ReportCultureInfo);
            string feedHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_108, ReportUtilities.ReportCultureInfo);
            string feederHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_112, ReportUtilities.ReportCultureInfo);
            string emergencyHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_107, ReportUtilities.ReportCultureInfo);
            string minimumAICHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_143, ReportUtilities.ReportCultureInfo);
            string minimunSCCRHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_144, ReportUtilities.ReportCultureInfo);
            string maxLoadPerCircuitHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_109, ReportUtilities.ReportCultureInfo);
            string maximunLoadHeader = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.AP50_BreakertRatingForRPM, ReportUtilities.ReportCultureInfo);
            string breakerSizeHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_113, ReportUtilities.ReportCultureInfo);

            List<object> firstColumns = new List<object>() { panelIDHeader, panelLocationHeader, linkAddressHeader };
            if (data.IsGenericPanel)
            {
                //Panel description column is to be added only in Generic panel
                firstColumns.Add(deviceNumberHeader);
            }
            List<object> secondColumns = new List<object>() { data.PanelID, data.PanelLocation, data.LinkAddress };
            List<object> thirdColumn = new List<object>() { modelNumberHeader };
            List<object> fourthColumn = new List<object>() { data.ModelNumber };
            List<object> fifthColumns = new List<object>() { inputHeader, voltageHeader, phaseHeader, feedHeader };
            List<object> sixthColumns = new List<object>() { data.MaxInput, data.Voltage, data.Phase, data.Feed };

            if (data.PhaseSelected)
            {
                fifthColumns.Add(feederHeader);
                sixthColumns.Add(data.Feeder);
            }

            List<object> seventhColumns = new List<object>() { emergencyHeader };
            List<object> eighthColumns = new List<object>() { data.Emergency };

            if (!data.IsFeedThroughFeedTypeSelected)
            {
                seventhColumns.Add(minimumAICHeader);
                eighthColumns.Add(data.MinAIC);
            }

            if (data.ShowSCCR)
            {
                seventhColumns.Add(minimunSCCRHeader);
                eighthColumns.Add(data.MinSCCR);
            }

            if (data.ShowHideMaxLoad)
            {
                if (data.PowerPanelType == EnclosureType.CCP)
                {
                    seventhColumns.Add(maxLoadPerCircuitHeader);
                    eighthColumns.Add(data.MaxLoadCircuit);
                }
                else
                {
                    seventhColumns.Add(maximunLoadHeader);
                    eighthColumns.Add(data.MaxLoadCircuit);
                }
            }
            if (!data.IsFeedThroughFeedTypeSelected)
            {
                seventhColumns.Add(breakerSizeHeader);
                eighthColumns.Add(data.BreakerSize);
            }

            return new List<List<object>>() { firstColumns, secondColumns, thirdColumn, fourthColumn, fifthColumns, sixthColumns, seventhColumns, eighthColumns };
        }

        /// <summary>
        /// Fixed QS DIN rail layout with the same header-and-value pairing, adding breaker type and
        /// breaker size but no link address or feed.
        /// </summary>
        private static List<List<object>> GetQSDinRailPanelSummaryColumns(PanelScheduleReportData data)
        {
            string panelIDHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_110, ReportUtilities.ReportCultureInfo);
            string panelLocationHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_104, ReportUtilities.ReportCultureInfo);
            string modelNumberHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_106, ReportUtilities.ReportCultureInfo);
            string inputHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_115, ReportUtilities.ReportCultureInfo);
            string voltageHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_114, ReportUtilities.ReportCultureInfo);
            string phaseHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_105, ReportUtilities.ReportCultureInfo);
            string emergencyHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_107, ReportUtilities.ReportCultureInfo);
            string breakerSizeHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_113, ReportUtilities.ReportCultureInfo);
            string breakerTypeHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_142, ReportUtilities.ReportCultureInfo);

            List<object> firstColumns = new List<object>() { panelIDHeader, panelLocationHeader };
            List<object> secondColumns = new List<object>() { data.PanelID, data.PanelLocation };
            List<object> thirdColumn = new List<object>() { modelNumberHeader };
            List<object> fourthColumn = new List<object>() { data.ModelNumber };
            List<object> fifthColumns = new List<object>() { inputHeader, voltageHeader, phaseHeader };
            List<object> sixthColumns = new List<object>() { data.MaxInput, data.Voltage, data.Phase };
            List<object> seventhColumns = new List<object>() { emergencyHeader, breakerTypeHeader, breakerSizeHeader };
            List<object> eighthColumns = new List<object>() { data.Emergency, data.BreakerType, data.BreakerSize };

            return new List<List<object>>() { firstColumns, secondColumns, thirdColumn, fourthColumn, fifthColumns, sixthColumns, seventhColumns, eighthColumns };
        }

        /// <summary>
        /// High-voltage control panels show only the ID, the model number under the device-number
        /// header, and the location.
        /// </summary>
        private static List<List<object>> GetHighVoltageControlSummaryColumns(PanelScheduleReportData data)
        {
            string panelIDHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_110, ReportUtilities.ReportCultureInfo);
            string panelLocationHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_104, ReportUtilities.ReportCultureInfo);
            string deviceNumberHearder = languageManager.GetString(I18NStringKey.PanelScheduleReport_127, ReportUtilities.ReportCultureInfo);

            List<object> firstColumns = new List<object>() { panelIDHeader };
            List<object> secondColumns = new List<object>() { data.PanelID };
            List<object> thirdColumn = new List<object>() { deviceNumberHearder };
            List<object> fourthColumn = new List<object>() { data.ModelNumber };
            List<object> fifthColumns = new List<object>() { panelLocationHeader };
            List<object> sixthColumns = new List<object>() { data.PanelLocation };

            return new List<List<object>>() { firstColumns, secondColumns, thirdColumn, fourthColumn, fifthColumns, sixthColumns };
        }

        /// <summary>
        /// The ESN layout pairs the ID with the device number and the ESN location with the QS
        /// device number; the emergency header and value share one list, while the max-load header
        /// and value sit in separate lists.
        /// </summary>
        private static List<List<object>> GetESNPanelSummaryColumns(PanelScheduleReportData data)
        {
            string esnIDHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_Columns_ESNID, ReportUtilities.ReportCultureInfo);
            string esnLocationHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_Columns_ESNLocation, ReportUtilities.ReportCultureInfo);
            string qsDevicenumberHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_Columns_QsDevice, ReportUtilities.ReportCultureInfo);
            string deviceNumberHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_127, ReportUtilities.ReportCultureInfo);
            string emergencyHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_107, ReportUtilities.ReportCultureInfo);
            string maxLoadPerCircuitHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_109, ReportUtilities.ReportCultureInfo);

            List<object> firstColumns = new List<object>() { esnIDHeader, deviceNumberHeader };
            List<object> secondColumns = new List<object>() { data.PanelID, data.ModelNumber };
            List<object> thirdColumn = new List<object>() { esnLocationHeader, qsDevicenumberHeader };
            List<object> fourthColumn = new List<object>() { data.ESNLocation, data.QSDeviceNumber };
            List<object> fifthColumn = new List<object>() { emergencyHeader, data.Emergency };
            List<object> sixthColumn = new List<object>() { maxLoadPerCircuitHeader };
            List<object> seventhColumn = new List<object>() { data.MaxLoadCircuit };

            return new List<List<object>>() { firstColumns, secondColumns, thirdColumn, fourthColumn, fifthColumn, sixthColumn, seventhColumn };
        }

        /// <summary>
        /// Builds the CSV glossary for a panel: load-type and modules lists, empty lists as
        /// padding, wattage totals, then module information lines. Load types are included only for
        /// power panels whose layout has a load-type column; modules are skipped for QS DIN rail
        /// panels.
        /// </summary>
        private static string GetPanelGlossaryForCSV(List<DataRow> panel, ICollection<IReportColumnAccessor> accesorsList)
        {
            StringBuilder panelGlossaryCSV = new StringBuilder();
            List<List<object>> glossaryHeadersAndRowsColumns = new List<List<object>>();

            if ((accesorsList.Any(accesor => accesor.GetType() == typeof(PanelScheduleLoadTypeAccessor)))
                  && IsPowerPanel((EnclosureType)Convert.ToInt32(panel[0]["EnclosureType"], CultureInfo.InvariantCulture)))
            {
                glossaryHeadersAndRowsColumns.AddRange(GetLoadTypeSummaryColumns(panel));
            }
            if (!((EnclosureType)Convert.ToInt32(panel[0]["EnclosureType"], CultureInfo.InvariantCulture)).IsQSDinRailPanel())
            {
                glossaryHeadersAndRowsColumns.AddRange(GetModulesSummaryColumns(panel));
            }
            int maxRowCountBeforeSecondTable = glossaryHeadersAndRowsColumns.Count();

            List<object> emptyList = new List<object>();

            // Only columns that appear in the CSV are counted, so the index matches the wattage
            // column's position in the exported table.
            List<IReportColumnAccessor> shownColumnAccessorsList = accesorsList.Where(accessor => accessor.HideColumnInCsv == false).ToList();
            int firstWattageColumnIndex = shownColumnAccessorsList.FindIndex(accessor => accessor is PanelScheduleWattageAccessor);
            // Pads with empty lists so the wattage totals begin one place before the first wattage
            // column's index. Example: 2 glossary lists and a wattage index of 5 add two empty
            // lists, leaving 4, so the totals start at index 4. No wattage column gives an index
            // of -1 and no padding.
            while (maxRowCountBeforeSecondTable + 1 < firstWattageColumnIndex)
            {
                glossaryHeadersAndRowsColumns.Add(emptyList);
                ++maxRowCountBeforeSecondTable;
            }

            if (((EnclosureType)Convert.ToInt32(panel[0]["EnclosureType"], CultureInfo.InvariantCulture)).IsQSDinRailPanel())
            {
                if (((PanelScheduleReportRow)panel[0]).PhaseDescription != Convert.ToInt32(PowerPanelFeedType.FeedThrough).ToString())
                {
                    glossaryHeadersAndRowsColumns.AddRange(GetQSDinRailPanelTotalWattageSummaryColumns(panel));
                }
            }
            else
            {
                glossaryHeadersAndRowsColumns.AddRange(GetTotalWattageSummaryColumns(panel));
            }

            panelGlossaryCSV.Append(ReportUtility.GenerateCSVContentFromColumns(glossaryHeadersAndRowsColumns));

            panelGlossaryCSV.Append(GetModuleInformation(panel));

            return panelGlossaryCSV.ToString();
        }

        /// <summary>
        /// Produces one line of information text per distinct qualifying module type, using the
        /// same filter as AddModulesInformation; empty when none qualify.
        /// </summary>
        private static string GetModuleInformation(List<DataRow> panel)
        {
            StringBuilder moduleCSV = new StringBuilder();

            List<EnclosureDeviceSecondaryType> panelModules = panel.Where(row => !string.IsNullOrEmpty(row.Field<string>("RPMType"))).Select(load => load.Field<string>("RPMType")).Distinct().ToList().Select(module => (EnclosureDeviceSecondaryType)Enum.Parse(typeof(EnclosureDeviceSecondaryType), module.ToString())).ToList();
            panelModules = panelModules.Where(rpm => ReportUtilities.ShowMaxLoadPerCircuitInformation(rpm)).ToList();
            if (panelModules.Count > 0)
            {
                foreach (EnclosureDeviceSecondaryType panelModule in panelModules)
                {
                    moduleCSV.Append(GetInfoStringForEnclosureDeviceSecondaryType(panelModule));
                    moduleCSV.Append(Environment.NewLine);
                }
            }
            return moduleCSV.ToString();
        }

        /// <summary>
        /// CSV version of the load-type glossary: one list with the title and an
        /// abbreviation-and-name entry per distinct load type of rows without WiringControlType.
        /// With no load types the single list is empty.
        /// </summary>
        private static List<List<object>> GetLoadTypeSummaryColumns(List<DataRow> panel)
        {
            string loadTypeSummaryHeader = languageManager.GetString(I18NStringKey.PanelScheduleReport_116, ReportUtilities.ReportCultureInfo);

            List<LoadType> loadTypes = panel.Where(load => !string.IsNullOrEmpty(load.Field<string>("Loadtype")) && string.IsNullOrEmpty(load.Field<string>("WiringControlType"))).Select(load => load.Field<string>("Loadtype")).ToList().Distinct().ToList().Select(load => (LoadType)Enum.Parse(typeof(LoadType), load)).ToList();
            List<object> row = new List<object>();
            if (loadTypes.Count > 0)
            {
                row.Add(loadTypeSummaryHeader);
                foreach (LoadType loadType in loadTypes)
                {
                    string loadTypeFullName = GetLoadTypeFullName(loadType);
                    row.Add(languageManager.GetString(I18NStringKey.PanelScheduleReport_117, ReportUtilities.ReportCultureInfo, new[] { loadType.Abreviation(), loadTypeFullName }));
                }
            }
            return new List<List<object>> { row };
        }

        /// <summary>
        /// CSV version of the modules glossary: the title then one entry per distinct RPMType, with
        /// an empty list when there are none.
        /// </summary>
        private static List<List<object>> GetModulesSummaryColumns(List<DataRow> panel)
        {
            string MaxLoadModuleSummaryHeader = languageManager.GetString(I18NStringKey.MP1_ModulesUsedInTheSection, ReportUtilities.ReportCultureInfo);

            List<EnclosureDeviceSecondaryType> panelModules = panel.Where(row => !string.IsNullOrEmpty(row.Field<string>("RPMType"))).Select(load => load.Field<string>("RPMType")).ToList().Distinct().ToList().Select(module => (EnclosureDeviceSecondaryType)Enum.Parse(typeof(EnclosureDeviceSecondaryType), module.ToString())).ToList();
            List<object> row = new List<object>();
            if (panelModules.Count > 0)
            {
                row.Add(MaxLoadModuleSummaryHeader);
                foreach (EnclosureDeviceSecondaryType panelModule in panelModules)
                {
                    string moduleNameFull = GetDescriptionOfRPM(panelModule).ToString();
                    row.Add(languageManager.GetString(I18NStringKey.PanelScheduleReport_117, new[] { panelModule.Abbreviation(ReportUtilities.ReportCultureInfo), moduleNameFull }));
                }
            }
            return new List<List<object>> { row };
        }

        /// <summary>
        /// CSV totals for QS DIN rail panels: the first list holds a label per distinct phase and
        /// the second the matching total. Rows whose phase is "-" are skipped, empty wattage
        /// counts as 0, and each row is cast to PanelScheduleReportRow.
        /// </summary>
        private static List<List<object>> GetQSDinRailPanelTotalWattageSummaryColumns(List<DataRow> panel)
        {
            List<object> csvRow1 = new List<object>();
            List<object> csvRow2 = new List<object>();
            Dictionary<string, uint> wattageDictionary = new Dictionary<string, uint>();
            foreach (PanelScheduleReportRow row in panel)
            {
                if (row.Phase == "-")
                {
                    continue;
                }
                if (!wattageDictionary.ContainsKey(row.Phase))
                {
                    wattageDictionary.Add(row.Phase, 0);
                }
                wattageDictionary[row.Phase] += (uint.Parse(!string.IsNullOrEmpty(row.Wattage) ? row.Wattage : "0"));
            }
            foreach (string phase in wattageDictionary.Keys)
            {
                csvRow1.Add(GetPhaseStringToDisplay(phase, String.Empty));
                csvRow2.Add(GetWattageStringToDisplay((int)wattageDictionary[phase]));
            }
            return new List<List<object>>() { csvRow1, csvRow2 };
        }

        /// <summary>
        /// CSV totals for other panels, as one label list and one value list, following the same
        /// feed-type cases as CreateSummarySectionForTotalWattage: Single gives one overall total,
        /// Dual two per-phase totals, MultiPhaseWithNeutral three.
        /// </summary>
        private static List<List<object>> GetTotalWattageSummaryColumns(List<DataRow> panel)
        {
            List<object> csvRow1 = new List<object>();
            List<object> csvRow2 = new List<object>();
            PowerPanelFeedType phase = (PowerPanelFeedType)Convert.ToInt32(panel[0].Field<string>("PhaseDescription"), NumberFormat);
            string phaseToDisplay = string.Empty;
            string wattageToDisplay = string.Empty;
            switch (phase)
            {
                case PowerPanelFeedType.Single:
                    phaseToDisplay = languageManager.GetString(I18NStringKey.PanelScheduleReport_55, ReportUtilities.ReportCultureInfo);
                    wattageToDisplay = GetWattageStringToDisplay(panel, null);
                    csvRow1.Add(GetPhaseStringToDisplay(phaseToDisplay, string.Empty));
                    csvRow2.Add(wattageToDisplay);
                    break;
                case PowerPanelFeedType.Dual:
                    phaseToDisplay = languageManager.GetString(I18NStringKey.PanelScheduleReport_55, ReportUtilities.ReportCultureInfo);
                    string phaseToDisplay2 = languageManager.GetString(I18NStringKey.PanelScheduleReport_56, ReportUtilities.ReportCultureInfo);
                    wattageToDisplay = GetWattageStringToDisplay(panel, phaseToDisplay);
                    csvRow1.Add(GetPhaseStringToDisplay(phaseToDisplay, string.Empty));
                    csvRow2.Add(wattageToDisplay);
                    wattageToDisplay = GetWattageStringToDisplay(panel, phaseToDisplay2);
                    csvRow1.Add(GetPhaseStringToDisplay(phaseToDisplay2, string.Empty));
                    csvRow2.Add(wattageToDisplay);
                    break;
                case PowerPanelFeedType.MultiPhaseWithNeutral:
                    string phaseToDisplay3 = languageManager.GetString(I18NStringKey.Star, ReportUtilities.ReportCultureInfo);
                    string phaseToDisplay4 = languageManager.GetString(I18NStringKey.Delta, ReportUtilities.ReportCultureInfo);
                    string phaseToDisplay5 = languageManager.GetString(I18NStringKey.SinglePhase, ReportUtilities.ReportCultureInfo);
                    wattageToDisplay = GetWattageStringToDisplay(panel, phaseToDisplay3);
                    csvRow1.Add(GetPhaseStringToDisplay(phaseToDisplay3, string.Empty));
                    csvRow2.Add(wattageToDisplay);
                    wattageToDisplay = GetWattageStringToDisplay(panel, phaseToDisplay4);
                    csvRow1.Add(GetPhaseStringToDisplay(phaseToDisplay4, string.Empty));
                    csvRow2.Add(wattageToDisplay);
                    wattageToDisplay = GetWattageStringToDisplay(panel, phaseToDisplay5);
                    csvRow1.Add(GetPhaseStringToDisplay(phaseToDisplay5, string.Empty));
                    csvRow2.Add(wattageToDisplay);
                    break;
            }
            if (panel.Count > 0 && !IsPowerPanel((EnclosureType)Convert.ToInt32(panel[0]["EnclosureType"], CultureInfo.InvariantCulture)))
            {
                wattageToDisplay = CalculateTotalWattageForESN(panel);
                // The ESN total label is formatted with an empty value so the number stands only
                // in the second list.
                csvRow1.Add(languageManager.GetString(I18NStringKey.PanelScheduleReport_60, ReportUtilities.ReportCultureInfo, new[] { string.Empty }));
                csvRow2.Add(wattageToDisplay);
            }
            return new List<List<object>>() { csvRow1, csvRow2 };
        }
    }
}
