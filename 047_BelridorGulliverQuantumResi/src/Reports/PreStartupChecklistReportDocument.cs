/*
 * Builds the whole printable checklist as one flow document. CreateDocument measures header and
 * footer to get availableheight, adds the introduction blocks, loads every checklist table from
 * PreStartupChecklistReport, then appends one section per checklist type in a fixed order and a
 * closing block. Each section copies rows into a small scratch DataTable, builds a matching list
 * of column accessors, hands both to ReportDocument.AddRowsInGroup, then clears the scratch table
 * for the next chunk. Row heights are estimated and summed in a local counter. When a row would
 * pass availableheight, the buffered rows are drawn and the column heading is repeated on the next
 * page.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;

    using static Belridor.Gulliver.DomainObjects.Reports.ReportUtilities;

    /// <summary>
    /// Prerequisite report document
    /// </summary>
    public class PreStartupChecklistReportDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Availableheight for the report used for calculation of Rows and Columns
        /// </summary>
        private double availableheight;

        /// <summary>
        /// The Pre Startup Report datasource, it has other reports tables,
        /// which can be cleaned as per report requirement
        /// </summary>
        private readonly PreStartupChecklistReport preStartupChecklist = new PreStartupChecklistReport();

        /// <summary>
        /// The header of the report, which needs to be displayed as report header
        /// </summary>
        private string header = string.Empty;

        /// <summary>
        /// this collection hold the checklist report, items are kept based on the items selected by the user
        /// </summary>
        private Dictionary<ChecklistType, DataTable> checkOffListData;

        /// <summary>
        /// The Checklist report data , this report is cleaned as per user selection
        /// </summary>
        private DataTable checkOffListDataTable;

        /// <summary>
        /// The my room plus data table, this template is used for the additional my room plus rows
        /// </summary>
        private DataTable myRoomPlusDataTable;

        /// <summary>
        /// The my room prime data table, this template is used for the additional my room prime rows
        /// </summary>
        private DataTable myRoomPrimeDataTable;

        /// <summary>
        /// List to hold the accessors for my room table, preparing for my room table has different columns compared to other tables
        /// </summary>
        private List<IReportColumnAccessor> accesorsList;

        /// <summary>
        /// Column size for the Serial numbers, in check off list
        /// </summary>
        public const double CheckOffListSerialNumberColumnSize = 50;

        /// <summary>
        /// Column size for the Serial numbers, in My Room table
        /// </summary>
        public const double CheckListSerialNumberColumnSize = 30;

        /// <summary>
        /// Column size for the Completed column, in check off list
        /// </summary>
        public const double CheckOffListCompletedColumnSize = 80;

        /// <summary>
        /// Column size for the notes colun, in check off list
        /// </summary>
        public const double CheckOffListNotesColumnSize = 300;

        /// <summary>
        /// Main header hiehgt for the report
        /// </summary>
        private const double mainHeaderHeight = 55.0;

        /// <summary>
        /// Details table header height
        /// </summary>
        private const double detailsHeight = 55.0;

        /// <summary>
        /// Header height for the table where actual checklist is present
        /// This can be used to move the content between two pages
        /// </summary>
        private const double contentHeaderHeight = 48.0;

        /// <summary>
        /// Header for the my room plus table
        /// </summary>
        private readonly double myRoomPlusHeaderHeight = 110.0;

        /// <summary>
        /// The content to be added as end of checklist
        /// </summary>
        private string endOfReportText = string.Empty;

        /// <summary>
        /// The language reader used for the report strings
        /// </summary>
        private static readonly IBelridorI18NReaderInstance HWQSUILanguageManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Prerequisite report document constructor
        /// </summary>
        /// <param name="printCoverPage">print cover page</param>
        /// <param name="isPartOfReportPackage">is part of Report</param>
        /// <param name="reportTemplates">reportTemplates</param>
        public PreStartupChecklistReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
        : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover heading is the localized welcome string for ReportCultureInfo, drawn in
            // black with the cover typeface and font size from the base class. The final 1.0 is
            // the pixels-per-DIP argument of FormattedText, so the text is measured in
            // device-independent units.
            this.CoverPageHeaderText = new FormattedText(
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Z_WelcometoAthena, ReportCultureInfo),
                ReportCultureInfo,
                this.CurrentCultureFlowDirection,
                this.coverPageHeaderHeadingTypeface,
                this.coverPageHeaderFontSize,
                Brushes.Black,
                1.0);
        }

        /// <summary>
        /// Gets header visual
        /// </summary>
        /// <returns>Drawing Visual</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            // A new DrawingVisual is built on every call. CreateDocument measures its content
            // bounds to find how much page height the header takes, so anything drawn here changes
            // availableheight for the whole report.
            DrawingVisual dv = new DrawingVisual();
            // Everything must be drawn inside this using block. The visual holds its content only
            // once the DrawingContext is closed at the end of the block.
            using (DrawingContext dc = dv.RenderOpen())
            {
                // Points are offset by half the pen thickness so that a stroke centred on the line
                // stays inside the visual's bounds instead of being cut at zero.
                Pen pen = this.GetHeaderLinePen();
                dc.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2), new Point(pen.Thickness / 2, pen.Thickness / 2));

                // The header text sits headerTextPadding in from the top left corner.
                dc.DrawText(this.HeaderText, new Point(headerTextPadding, headerTextPadding));
                // The rule runs under the text across the printable width, which is page width
                // minus both margins. Its y is half the pen thickness plus the text height plus
                // two paddings, minus 7. With thickness 1, text height 20 and padding 5 this gives
                // 0.5 + 20 + 10 - 7 = 23.5.
                dc.DrawLine(pen, new Point(pen.Thickness / 2, (pen.Thickness / 2) + this.HeaderText.Height + (2 * headerTextPadding) - 7), new Point((pen.Thickness / 2) + this.PageSize.Width - this.RightMargin - this.LeftMargin, (pen.Thickness / 2) + this.HeaderText.Height + (2 * headerTextPadding) - 7));
            }

            return dv;
        }

        /// <summary>
        /// Create Document for the report, this is called to creat evey single checklist/report pages
        /// </summary>
        /// <returns>Return flow document </returns>
        public override object CreateDocument()
        {
            // Footer height stays zero when the base class supplies no footer visual, so the whole
            // page below the header then counts as usable.
            double footerHeight = 0.0;
            Visual footerVisual = this.GetFooterVisual(0);
            if (footerVisual != null)
            {
                // Content bounds give the height actually drawn by the footer visual.
                footerHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }

            // The header visual is measured the same way. Both heights are taken off the page
            // height once here and reused by every pagination check in the class.
            double headerHeight =
                VisualTreeHelper.GetContentBounds(this.GetHeaderVisual()).Height;
            // Content width is the printable width between the left and right margins.
            this.ReportDocument.ContentWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin;
            // availableheight is the budget that every section compares its running estimate
            // against. For example, a page 1056 high with a 40 footer and a 50 header leaves 966.
            // It must be set before any block is added, because every Add method reads it.
            this.availableheight = this.PageSize.Height - footerHeight - headerHeight;
            // The divider tab with the introductory paragraphs is the first flow block added.
            this.AddInformationItems(PreStartupChecklistInformationType.DividerTab);
            // The information control is added next, and this call then pushes RunningHeight to
            // the page limit.
            this.CreateInformationTable();
            // Checklist data is loaded only here. Every section method checks this dictionary for
            // its ChecklistType key, so a type without an entry produces no section.
            this.checkOffListData = this.preStartupChecklist.GetCheckOffListData();
            // All checklist sections and the closing block are appended in one pass. The returned
            // object is the same ReportDocument these calls filled.
            this.CreateBlockForChecklistInformation();
            return this.ReportDocument;
        }

        /// <summary>
        /// Creates the information table, which has list of resources needed to follow the checklist
        /// </summary>
        private void CreateInformationTable()
        {
            // InformationTableContent is a WPF control; it is stretched horizontally so it takes
            // the full content width.
            InformationTableContent content = new InformationTableContent();
            content.HorizontalAlignment = HorizontalAlignment.Stretch;
            // The control, the values 0 and 400 and a zero margin are passed unchanged to the
            // report document's InsertUIElement.
            this.ReportDocument.InsertUIElement(content, 0, 400, new Thickness(0));
            // RunningHeight is set to the page limit here. The same assignment closes almost every
            // block-adding method below, and it is the point at which the next block is treated as
            // the start of a new page.
            this.ReportDocument.RunningHeight = availableheight;
        }

        /// <summary>
        /// Add information items
        /// </summary>
        /// <param name="informationType">PreStartupChecklistInformationType</param>
        private void AddInformationItems(PreStartupChecklistInformationType informationType)
        {
            // Builds a one-column outer table whose single cell wraps the inner table that
            // CreateInformationBlock builds for the requested type.
            Table informationItemsBlock = new Table();
            informationItemsBlock.Margin = new Thickness(5, 5, 10, 0);
            informationItemsBlock.Padding = new Thickness(0);
            // A newly created WPF Table has no row groups, so this branch always adds the one
            // group that the row below goes into.
            if (informationItemsBlock.RowGroups.Count == 0)
            {
                informationItemsBlock.RowGroups.Add(new TableRowGroup());
            }

            TableColumn imageColumn = new TableColumn();
            // The single column has a fixed width of 960 device-independent units rather than a
            // star width.
            imageColumn.Width = new GridLength(960);
            informationItemsBlock.Columns.Add(imageColumn);
            TableRow row = new TableRow();

            // get information block
            Style style = GetCellTextStyle();
            // The cell gets the Arial 16 justified style. GetDataCell, from the base class,
            // receives the inner table and that style.
            row.Cells.Add(this.GetDataCell(this.CreateInformationBlock(informationType), style));
            informationItemsBlock.RowGroups[0].Rows.Add(row);
            this.ReportDocument.FlowDocument.Blocks.Add(informationItemsBlock);
            // RunningHeight is pushed to the limit after the block, so the next section's title
            // does not continue on the same page estimate.
            this.ReportDocument.RunningHeight = availableheight;
        }

        /// <summary>
        /// Add information items
        /// </summary>
        /// <param name="content">Content for contents block</param>
        /// <param name="cellStyle">CellStyle</param>
        /// <param name="breakPageBeforeContent">If breakPageBeforeContent is enabled, sets Page break, to move the content to next page</param>
        private void AddInformationItems(string content, Style cellStyle = null, bool breakPageBeforeContent = false)
        {
            this.checkOffListDataTable.NewRow();

            // breakPageBeforeContent maps straight to the WPF BreakPageBefore flag. Every caller
            // in this class leaves it false.
            Table informationItemsBlock = new Table()
            {
                BreakPageBefore = breakPageBeforeContent
            };
            // Unlike the divider tab version, the top margin is zero, so consecutive notes stack
            // without a gap.
            informationItemsBlock.Margin = new Thickness(5, 0, 10, 0);
            informationItemsBlock.Padding = new Thickness(0);

            if (informationItemsBlock.RowGroups.Count == 0)
            {
                informationItemsBlock.RowGroups.Add(new TableRowGroup());
            }

            TableColumn contentColumn = new TableColumn();
            contentColumn.Width = new GridLength(960);
            informationItemsBlock.Columns.Add(contentColumn);
            // The text becomes a single label row. A null cellStyle falls back to the default
            // notes style inside GetInformationBlockTab.
            informationItemsBlock.RowGroups[0].Rows.Add(GetInformationBlockTab(content, cellStyle));
            this.ReportDocument.FlowDocument.Blocks.Add(informationItemsBlock);
            this.ReportDocument.RunningHeight = availableheight;
        }

        /// <summary>
        /// Add information items
        /// </summary>
        /// <param name="informationType">PreStartupChecklistInformationType</param>
        /// <returns>Table for Information block </returns>
        private Table CreateInformationBlock(PreStartupChecklistInformationType informationType)
        {
            // Builds the inner table for an information block. A Notes block shows the closing
            // text of the checklist just drawn; any other type shows the introductory paragraphs.
            Table table = new Table();
            // The Notes branch reads endOfReportText, so SetEndReportText must run for the same
            // checklist first. Otherwise the text left by the previous section, or the initial
            // empty string, is printed.
            if (informationType == PreStartupChecklistInformationType.Notes)
            {
                table.Margin = new Thickness(0);
                table.Padding = new Thickness(0);
                TableRowGroup rowGroup = new TableRowGroup();
                // The closing text comes first, then the general notes paragraph, each as one
                // label row in the default notes style.
                rowGroup.Rows.Add(GetInformationBlockTab(this.endOfReportText));
                rowGroup.Rows.Add(GetInformationBlockTab(HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupNotesInformation, ReportCultureInfo)));
                table.RowGroups.Add(rowGroup);
            }
            else
            {
                // The other type gets 12 units of right padding and one star column. With only one
                // star column, the 4.8 factor just makes that column take the whole width.
                table.Padding = new Thickness(0, 0, 12, 0);
                DataTable contentData = GetInformationBlockTab();
                table.RowGroups.Add(new TableRowGroup());
                table.Columns.Add(new TableColumn { Width = new GridLength(4.8, GridUnitType.Star) });
                // Each row of the helper table becomes one single-cell row, in the order the
                // paragraphs were added.
                foreach (DataRow data in contentData.Rows)
                {
                    TableRow tableRow = new TableRow();
                    // Content is the only column of the helper table. ToString on its value yields
                    // the localized paragraph, which is passed to GetDataCellWithLineBreak.
                    tableRow.Cells.Add(this.GetDataCellWithLineBreak(data["Content"].ToString()));
                    table.RowGroups[0].Rows.Add(tableRow);
                }
            }

            return table;
        }

        /// <summary>
        /// Data cell with line break, used for information block
        /// </summary>
        /// <param name="reportData">text content </param>
        /// <returns>Table Cell text </returns>
        private TableCell GetDataCellWithLineBreak(string reportData)
        {
            // The block comes from the report document's CreateDataBlockWithLineBreak. The cell
            // then gets a newly built Arial 16 justified style, one instance per cell.
            TableCell cell = new TableCell(this.ReportDocument.CreateDataBlockWithLineBreak(reportData));
            cell.Style = GetCellTextStyle();
            return cell;
        }

        /// <summary>
        /// Information cell with content text, used for information block
        /// </summary>
        /// <param name="labelText">text content </param>
        /// <param name="style">Cell style</param>
        /// <returns>Table Cell text </returns>
        private static TableRow GetInformationBlockTab(string labelText, Style style = null)
        {
            // Each information row is a one-cell TableRow that holds a Label inside a
            // BlockUIContainer. The label's style, not the flow document's text settings, decides
            // its font.
            TableRow tableRow = new TableRow();
            TableCell tableCell = new TableCell();
            BlockUIContainer blockUIContainer = new BlockUIContainer(
                new Label
                {
                    Content = labelText,
                    Style = style == null ? ReportUtility.GetResource<Style>("PreStartupChecklistNotesStyle") : style
                })
            {
                // BlockLineHeight makes the container use exactly the 14 unit LineHeight instead
                // of a line height taken from its content.
                LineHeight = 14,
                LineStackingStrategy = LineStackingStrategy.BlockLineHeight
            };
            // The container is the cell's only block, and the cell is the row's only cell.
            tableCell.Blocks.Add(blockUIContainer);
            tableRow.Cells.Add(tableCell);
            return tableRow;
        }

        /// <summary>
        /// Get text content for the information block
        /// </summary>
        /// <returns>Data table with information block</returns>
        private static DataTable GetInformationBlockTab()
        {
            // The helper DataTable holds only the four localized introductory paragraphs, in
            // order. The invariant locale keeps its comparisons and formatting independent of the
            // machine culture.
            DataTable contentData = new DataTable();
            contentData.Locale = CultureInfo.InvariantCulture;
            contentData.Columns.Add("Content");
            // The order of these Rows.Add calls is the order the paragraphs print in the divider
            // tab.
            contentData.Rows.Add(HWQSUILanguageManager.GetString(I18NStringKey.T_PrintOutTheChecklist, ReportCultureInfo));
            contentData.Rows.Add(HWQSUILanguageManager.GetString(I18NStringKey.H_HARDWARE_QUANTUM_QSN_processor_AS_DESCRIBED_IN_THE_CHECK_LI, ReportCultureInfo));
            contentData.Rows.Add(HWQSUILanguageManager.GetString(I18NStringKey.Athena_MR_ThisReportHasBeen, ReportCultureInfo));
            contentData.Rows.Add(HWQSUILanguageManager.GetString(I18NStringKey.Athena_MR_HardwareQuantumResiIflExcludesMyRoomProcs, ReportCultureInfo));
            return contentData;
        }

        /// <summary>
        /// Gets Cell style for the  text 
        /// </summary>
        /// <returns>Style for the cell </returns>
        private static Style GetCellTextStyle()
        {
            // A new Style is built on every call, so cells never share one Style instance. It
            // targets TableCell with Arial at 16 units and justified alignment.
            Style style = new Style(typeof(TableCell));
            style.Setters.Add(new Setter(TextElement.FontSizeProperty, 16.0));
            style.Setters.Add(new Setter(TextElement.FontFamilyProperty, new FontFamily("Arial")));
            style.Setters.Add(new Setter(TableCell.TextAlignmentProperty, TextAlignment.Justify));
            return style;
        }

        /// <summary>
        /// creates necessary datatables, filling up the list of content, with the help of data from other checklists
        /// </summary>
        private void CreateBlockForChecklistInformation()
        {
            // checkOffListDataTable is a reusable scratch buffer, not the data source. Rows are
            // copied in, drawn and cleared again for every heading, chunk and group. It must exist
            // before any AddHeader call, because AddHeader takes its rows from this table.
            this.checkOffListDataTable = new DataTable();
            this.checkOffListDataTable.Locale = CultureInfo.InvariantCulture;
            // The seven columns cover everything the header, heading and check-off accessors may
            // read. AddValuesInCheckOffList fills SerialNumber and Content, CreateColumnHeading
            // fills Item, Completed, Content and Notes, and AddHeader fills Content and Notes.
            // GroupID and Header are never filled in this buffer.
            this.checkOffListDataTable.Columns.Add("GroupID", typeof(int));
            this.checkOffListDataTable.Columns.Add("SerialNumber", typeof(string));
            this.checkOffListDataTable.Columns.Add("Content", typeof(string));
            this.checkOffListDataTable.Columns.Add("Header", typeof(string));
            this.checkOffListDataTable.Columns.Add("Notes", typeof(string));
            this.checkOffListDataTable.Columns.Add("Item", typeof(string));
            this.checkOffListDataTable.Columns.Add("Completed", typeof(string));

            // Both room table templates are created before any section is drawn, because the room
            // sections and AddHeaderFormyRoomPrime take rows from them.
            this.CreatemyRoomPlusTemplate();
            this.CreatemyRoomPrimeTable();
            // The call order below is the section order in the printed report. Each family section
            // sets the shared header field and then draws; the two room sections clear it to an
            // empty string first.
            this.AddChecklistForGeneralQuantumRequirements();
            this.AddCheckListForVive();
            this.AddChecklistDataForHub();
            this.AddChecklistDataForAthena();
            this.AddChecklistDataForGeneralEcosystem();
            this.AddChecklistDataForGraphikQS();
            this.AddChecklistDataForQSNEco();
            this.AddChecklistDataForQSN4T4S();
            this.AddChecklistDataForPanels();
            this.AddChecklistDataForQSM();
            this.AddCheckListFormyRoomProcessor();
            this.AddCheckListFormyRoomLighting();
            this.AddCheckListFormyRoomHVAC();
            this.AddCheckListFormyRoomShades();
            this.AddCheckListFormyRoomCELS();
            this.AddCheckListFormyRoomPMS();
            this.AddCheckListFormyRoomHotSOS();
            this.AddCheckListFormyRoomSwitchingDimmingModule();
            this.AddCheckListDataFormyRoomPlus();
            this.AddCheckListFormyRoomPrime();
            this.AddCheckListForOblania();
            this.AddCheckListForCCX();
            this.AddCheckListForQsDinPanel();
            // The closing block is always appended, even when no checklist section produced any
            // output.
            this.AddEndOfCheckList();
        }

        /// <summary>
        /// Creates My Room Plus Datatable
        /// </summary>
        private void CreatemyRoomPlusTemplate()
        {
            // Scratch buffer for the room-plus section. Its column names are exactly the ones used
            // by CreateColumnAccessorsFormyRoomPlus and AddValuesInmyRoomList, so renaming one
            // means renaming the others.
            this.myRoomPlusDataTable = new DataTable();
            this.myRoomPlusDataTable.Locale = CultureInfo.InvariantCulture;
            this.myRoomPlusDataTable.Columns.Add("GroupID", typeof(int));
            this.myRoomPlusDataTable.Columns.Add("SerialNumber", typeof(string));
            this.myRoomPlusDataTable.Columns.Add("DeviceWiring", typeof(string));
            this.myRoomPlusDataTable.Columns.Add("Test", typeof(string));
            this.myRoomPlusDataTable.Columns.Add("Check", typeof(string));
            this.myRoomPlusDataTable.Columns.Add("DevicesConfirmed", typeof(string));
            this.myRoomPlusDataTable.Columns.Add("Initials", typeof(string));
            this.myRoomPlusDataTable.Columns.Add("Date", typeof(string));
        }

        /// <summary>
        /// Creates My Room Prime Datatable
        /// </summary>
        private void CreatemyRoomPrimeTable()
        {
            // Scratch buffer for the room-prime section. Its column names, spaces included, must
            // match the source table, AddValuesInmyRoomPrimeList and
            // CreateColumnAccessorFormyRoomPrime character for character.
            this.myRoomPrimeDataTable = new DataTable();
            this.myRoomPrimeDataTable.Locale = CultureInfo.InvariantCulture;
            this.myRoomPrimeDataTable.Columns.Add("GroupID", typeof(int));
            this.myRoomPrimeDataTable.Columns.Add("SerialNumber", typeof(string));
            this.myRoomPrimeDataTable.Columns.Add("DeviceWiring", typeof(string));
            this.myRoomPrimeDataTable.Columns.Add("Test", typeof(string));
            this.myRoomPrimeDataTable.Columns.Add("DIN power module", typeof(string));
            this.myRoomPrimeDataTable.Columns.Add("Palladiom Thermostat", typeof(string));
            this.myRoomPrimeDataTable.Columns.Add("WiredQSShades", typeof(string));
            this.myRoomPrimeDataTable.Columns.Add("DevicesConfirmed", typeof(string));
            this.myRoomPrimeDataTable.Columns.Add("Initials", typeof(string));
            this.myRoomPrimeDataTable.Columns.Add("Date", typeof(string));
        }

        /// <summary>
        /// Adds Pre Startup  checklist, for General Quantum Requirement 
        /// </summary>
        private void AddChecklistForGeneralQuantumRequirements()
        {
            // The section title has two lines: the localized checklist title, a blank line, then
            // the family name. Every family method below follows the same pattern.
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_GENERAL_REQUIREMENTS, ReportCultureInfo);
            // AddCheckOffList draws nothing when the loaded data has no entry for this type, but
            // it still pushes RunningHeight to the page limit.
            this.AddCheckOffList(ChecklistType.GeneralQuantumRequirements, this.header);
        }

        /// <summary>
        /// Add Pre Startup  checklist, for Hub
        /// </summary>
        private void AddChecklistDataForHub()
        {
            // The title is overwritten on every section, so this.header always holds the title of
            // the section currently being drawn.
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_HUB, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.Hub, this.header);
        }

        /// <summary>
        /// Add Pre Startup  checklist, for Vive
        /// </summary>
        private void AddChecklistDataForAthena()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_VIVE, ReportCultureInfo);
            // The ChecklistType passed here decides both the data table used and the closing text
            // chosen by SetEndReportText.
            this.AddCheckOffList(ChecklistType.Athena, this.header);
        }

        /// <summary>
        /// Add Pre Startup  checklist, for QSNEcosystem
        /// </summary>
        private void AddChecklistDataForGeneralEcosystem()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_QSN_ECOSYSTEM_PROCESSORS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.GeneralEcosystem, this.header);
        }

        /// <summary>
        /// Add Pre Startup  checklist, for GraphikQS
        /// </summary>
        private void AddChecklistDataForGraphikQS()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_GRAPHIKEYE_QS_PROCESSORS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.GraphikQS, this.header);
        }

        /// <summary>
        /// AddChecklistDataForPanels
        /// </summary>
        private void AddChecklistDataForPanels()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_PANELS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.Panel, this.header);
        }

        /// <summary>
        /// AddChecklistDataForQSM
        /// </summary>
        private void AddChecklistDataForQSM()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_QUANTUM_ASSIST_SOLUTIONS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.QSM, this.header);
        }

        /// <summary>
        /// AddChecklistDataForQSN4T4S
        /// </summary>
        private void AddChecklistDataForQSN4T4S()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_QSN4T4S_PROCESSORS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.QSN4T4S, this.header);
        }

        /// <summary>
        /// AddChecklistDataForQSNEco
        /// </summary>
        private void AddChecklistDataForQSNEco()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.T_QsSwitchingEcoSolution, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.QSNEco, this.header);
        }

        /// <summary>
        /// If there are My Rooms, in the report setting, My room plus table is added with sample row, details table and the active my rooms data
        /// </summary>
        private void AddCheckListDataFormyRoomPlus()
        {
            // The guard is needed here because the header blocks drawn next come from fixed
            // strings and would otherwise print even with no room data.
            if (this.checkOffListData != null && this.checkOffListData.ContainsKey(ChecklistType.myRoomPlus))
            {
                // header is cleared so the room tables, which pass this.header to AddRowsInGroup,
                // draw with an empty group title.
                this.header = string.Empty;
                // The header blocks must be drawn before the rows. AddCheckOffListFormyRoom starts
                // its estimate as if myRoomPlusHeaderHeight plus 18 units were already used by
                // them.
                this.AddHeadersFormyRoomPlus();
                this.AddCheckOffListFormyRoom();
            }
        }

        /// <summary>
        /// If there are My Rooms, in the report setting, My room Prime table is added with sample row, details table and the active my rooms data
        /// </summary>
        private void AddCheckListFormyRoomPrime()
        {
            // Same guard, order and starting estimate as the room-plus section, applied to the
            // prime data.
            if (this.checkOffListData != null && this.checkOffListData.ContainsKey(ChecklistType.myRoomPrime))
            {
                this.header = string.Empty;
                this.AddHeaderFormyRoomPrime();
                this.AddCheckOffListFormyRoomPrime();
            }
        }

        /// <summary>
        /// Add Pre Startup  checklist, for Vive
        /// </summary>
        private void AddCheckListForVive()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.T_ViveEcosystem, ReportCultureInfo);
            // A missing key skips the section silently.
            this.AddCheckOffList(ChecklistType.Vive, this.header);
        }

        /// <summary>
        /// Add My Room Plus checklist, for Processor
        /// </summary>
        private void AddCheckListFormyRoomProcessor()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.BCF_PROCESSOR, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.MrProcessor, this.header);
        }

        /// <summary>
        /// Add My Room Plus checklist, for Lighting
        /// </summary>
        private void AddCheckListFormyRoomLighting()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.O_QSW_16AM_4AM_6AM_LIGHTING_MODULES, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.myRoomLighting, this.header);
        }

        /// <summary>
        /// Add My Room Plus checklist, for HVAC
        /// </summary>
        private void AddCheckListFormyRoomHVAC()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_HVACS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.myRoomHVAC, this.header);
        }

        /// <summary>
        /// Add My Room Plus checklist, for Shades
        /// </summary>
        private void AddCheckListFormyRoomShades()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_QS_INTERFACE_SHADE_INTERFACE_KITS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.myRoomShades, this.header);
        }

        /// <summary>
        ///  Add My Room Plus checklist, for CELS
        /// </summary>
        private void AddCheckListFormyRoomCELS()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_MULTI_LOAD_ENERGY_MANAGMENT_PANELS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.myRoomCELS, this.header);
        }

        /// <summary>
        ///  Add My Room Plus checklist, for PMS
        /// </summary>
        private void AddCheckListFormyRoomPMS()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.H_QUANTUM_PANELS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.myRoomPMS, this.header);
        }

        /// <summary>
        ///  Add My Room Plus checklist, for Hot SOS
        /// </summary>
        private void AddCheckListFormyRoomHotSOS()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.K_HOT_SOS_CONTROLS, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.myRoomHotSOS, this.header);
        }

        /// <summary>
        ///  Add My Room Plus checklist, for Switching & Dimming Module
        /// </summary>
        private void AddCheckListFormyRoomSwitchingDimmingModule()
        {
            this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.DEVICEWIRING_QSW_15AM_3AM_5AM_LIGHTING_MODULES, ReportCultureInfo);
            this.AddCheckOffList(ChecklistType.MySwitchingDimmingModule, this.header);
        }

        /// <summary>
        ///  Add Pre Startup Checklist, for Oblania
        /// </summary>
        private void AddCheckListForOblania()
        {
            // This section and the next two check for their data before building the title, so no
            // string lookup is made for a type that is absent.
            if (this.checkOffListData != null && this.checkOffListData.ContainsKey(ChecklistType.Oblania))
            {
                this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.T_OblaniaEcosystem, ReportCultureInfo);
                this.AddCheckOffList(ChecklistType.Oblania, this.header);
            }
        }

        /// <summary>
        ///  Add Pre Startup Checklist, for CCX
        /// </summary>
        private void AddCheckListForCCX()
        {
            if (this.checkOffListData != null && this.checkOffListData.ContainsKey(ChecklistType.CCX))
            {
                this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.T_CrestronEcosystem, ReportCultureInfo);
                this.AddCheckOffList(ChecklistType.CCX, this.header);
            }
        }

        /// <summary>
        ///  Add Pre Startup Checklist, for QS Din Panel
        /// </summary>
        private void AddCheckListForQsDinPanel()
        {
            if (this.checkOffListData != null && this.checkOffListData.ContainsKey(ChecklistType.QsDinPanel))
            {
                this.header = HWQSUILanguageManager.GetString(I18NStringKey.T_PreStartupChecklist, ReportCultureInfo) + "\n\n" + HWQSUILanguageManager.GetString(I18NStringKey.Installation_QsDinPanels, ReportCultureInfo);
                this.AddCheckOffList(ChecklistType.QsDinPanel, this.header);
            }
        }

        /// <summary>
        /// Informtaion block creation for End Of Checklist
        /// </summary>
        private void AddEndOfCheckList()
        {
            // The closing block is a two-column table with equal star widths and a 20 unit top
            // margin.
            Table checkOffListItemsBlock = new Table();
            checkOffListItemsBlock.Margin = new Thickness(5, 20, 10, 0);
            checkOffListItemsBlock.Padding = new Thickness(0);
            TableColumn quantityColumn = new TableColumn();
            quantityColumn.Width = new GridLength(1, GridUnitType.Star);
            checkOffListItemsBlock.Columns.Add(quantityColumn);

            TableColumn column = new TableColumn();
            column.Width = new GridLength(1, GridUnitType.Star);
            checkOffListItemsBlock.Columns.Add(column);
            TableRow row = new TableRow();
            // First row: the end-of-checklist text on the left and the helpful-information heading
            // on the right.
            row.Cells.Add(this.GetDataCellWithLineBreak(HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupChecklist, ReportCultureInfo)));
            row.Cells.Add(this.GetDataCellWithLineBreak(HWQSUILanguageManager.GetString(I18NStringKey.H_HELPFUL_INFORMATION, ReportCultureInfo)));
            TableRow row1 = new TableRow();
            row1.Cells.Add(this.GetDataCellWithLineBreak(HWQSUILanguageManager.GetString(I18NStringKey.F_FOR_MORE_INFORMATION_ABOUT_THIS_TERM_REFER_TO_ATHENA_Q, ReportCultureInfo)));
            // The further-information text is the row's only cell and spans both columns.
            row1.Cells.First().ColumnSpan = 2;
            TableRowGroup rowGroup = new TableRowGroup();
            rowGroup.Rows.Add(row);
            rowGroup.Rows.Add(row1);
            checkOffListItemsBlock.RowGroups.Add(rowGroup);
            this.ReportDocument.FlowDocument.Blocks.Add(checkOffListItemsBlock);
            this.ReportDocument.RunningHeight = availableheight;
        }

        /// <summary>
        /// This method is specifically added to add header for the  my room prime table
        /// </summary>
        private void AddHeaderFormyRoomPrime()
        {
            // Title row, centred and with a coloured background, drawn through the default header
            // accessor.
            AddHeader(HWQSUILanguageManager.GetString(I18NStringKey.T_MyRoomPrimePreStartupChecklist, ReportCultureInfo), true, false);
            // The content-and-specification row uses the room content accessor instead. The
            // localized checklist label, looked up with a null culture, is passed as the last
            // argument and lands in the row's Notes column.
            AddHeader(HWQSUILanguageManager.GetString(I18NStringKey.CS_CONTENT_AMP_SPECIFICATION, ReportCultureInfo), false, false, false, new PreStartupmyRoomContentAccessor("MyRoomContentStyle") { CellStyleName = "DataCellStyle" }, HWQSUILanguageManager.GetString(I18NStringKey.C_CHECKLIST, null));
            // The device-wiring label row is made from a myRoomPlusDataTable row only for its
            // columns. It is never added to that table, so the template stays empty.
            DataRow data = myRoomPlusDataTable.NewRow();
            data["DeviceWiring"] = HWQSUILanguageManager.GetString(I18NStringKey.T_DeviceWiring, ReportCultureInfo);
            List<DataRow> contents = new List<DataRow> { data };
            List<IReportColumnAccessor> accessor = new List<IReportColumnAccessor>();
            // A single header accessor over DeviceWiring with GridWidth 1 gives one full-width
            // cell. The room-plus version adds a second accessor for Test.
            accessor.Add(new PreStartupmyRoomHeaderAccessor(string.Empty, "DeviceWiring") { GridWidth = 1, CellStyleName = "DataCellStyle" });
            this.AddContentAsColumn(contents, accessor);
            // The device count heading follows, with no coloured background.
            AddHeader(HWQSUILanguageManager.GetString(I18NStringKey.T_DeviceCount, ReportCultureInfo), false, false, false, null);
        }

        /// <summary>
        /// This is similar to CheckOffListFormyRoom, however the content to populate is different for prime room
        /// </summary>
        private void AddCheckOffListFormyRoomPrime()
        {
            // Paginates the prime room rows group by group. Each group's first row is used as its
            // column header; the other rows are buffered in myRoomPrimeDataTable and drawn when
            // the page estimate would overflow or the group ends. usedHeight starts at 110 + 18 =
            // 128 and carries over from one group to the next.
            double usedHeight = this.myRoomPlusHeaderHeight + 18;
            double heightMargin = 18;
            double recordedTextWidth = 410;
            double widthMargin = 5;
            double textHeight = 0;
            // The document's running height is set to the local estimate, so both start from the
            // height already used by the header blocks.
            this.ReportDocument.RunningHeight = usedHeight;
            // The dictionary indexer throws if the key is missing. AddCheckListFormyRoomPrime only
            // calls this method after ContainsKey has succeeded.
            DataTable reportData = this.checkOffListData[ChecklistType.myRoomPrime];
            // ToTable with distinct set to true yields each GroupID once, in order of first
            // appearance, so groups print in data order. Every group has at least one row, because
            // the IDs come from the same table.
            DataTable uniqueGroupID = reportData.DefaultView.ToTable(true, "GroupID");
            this.ResetmyRoomPrimeCheckOffList();
            for (int outerCount = 0; outerCount < uniqueGroupID.Rows.Count; outerCount++)
            {
                DataRow groupID = uniqueGroupID.Rows[outerCount];
                // 18 units of spacing are booked before each group. The first group therefore
                // starts at 128 + 18 = 146.
                usedHeight += heightMargin;
                bool isFirstRecord = true;
                bool isTableHeaderAdded = false;
                this.ResetmyRoomPrimeCheckOffList();
                // Rows are matched with Field<int>, so the source GroupID column is read as int
                // for every row.
                List<DataRow> preStartupCheckOffRows = reportData.AsEnumerable().Where(row => row.Field<int>("GroupID").Equals(groupID["GroupID"])).ToList();
                DataRow headerRow = preStartupCheckOffRows.FirstOrDefault();
                // isTableHeaderAdded was just set to false, so the first row is always removed
                // from the list and kept only as headerRow. Each group has a row, so RemoveAt(0)
                // always has something to remove.
                if (!isTableHeaderAdded)
                {
                    preStartupCheckOffRows.RemoveAt(0);
                }

                // The first group (outerCount 0) gets the DIN power module and thermostat columns.
                // Every later group is treated as shade and gets the single shade column instead.
                bool isShade = outerCount > 0;
                foreach (DataRow content in preStartupCheckOffRows)
                {
                    // Only the Test text drives the height estimate. 410 units are set aside for
                    // the other columns, and 5 is the margin on each side.
                    textHeight = this.CalculateTextHeight(content["Test"].ToString(), recordedTextWidth, widthMargin, 12);
                    // If a group's first row would already overflow, the group starts on a new
                    // page with its header. Nothing is buffered yet, so there is nothing to flush.
                    if (isFirstRecord)
                    {
                        if ((textHeight + usedHeight) > availableheight)
                        {
                            this.ReportDocument.RunningHeight = availableheight;
                            this.AddTableHeadermyRoomPrime(headerRow, isShade);
                            isTableHeaderAdded = true;
                            this.ResetmyRoomPrimeCheckOffList();
                            // After a break, the estimate restarts at one repeated header plus
                            // spacing: 48 + 18 = 66.
                            usedHeight = contentHeaderHeight + heightMargin;
                        }

                        isFirstRecord = false;
                    }

                    // The test is strictly less than the limit, so a row that ends exactly on
                    // availableheight moves to the next page.
                    if ((usedHeight + textHeight) < availableheight)
                    {
                        this.AddValuesInmyRoomPrimeList(content);
                    }
                    else
                    {
                        // The order matters: first the buffered rows are drawn, then the page
                        // limit is forced, then the header is repeated, then the buffer is cleared
                        // and the current row becomes the first row of the new page. Clearing
                        // before drawing would lose the buffered rows.
                        this.DrawReportMapmyRoomPrime(isShade);
                        this.ReportDocument.RunningHeight = availableheight;
                        this.AddTableHeadermyRoomPrime(headerRow, isShade);
                        isTableHeaderAdded = true;
                        this.ResetmyRoomPrimeCheckOffList();
                        this.AddValuesInmyRoomPrimeList(content);
                        usedHeight = contentHeaderHeight + heightMargin;
                    }

                    // The row's height is added in both branches, so after a break usedHeight is
                    // 66 plus this row.
                    usedHeight += textHeight;
                }

                // If no break happened, the header is drawn only now. It still comes before the
                // rows, because the loop only buffers them.
                if (!isTableHeaderAdded)
                {
                    this.AddTableHeadermyRoomPrime(headerRow, isShade);
                }

                // The first buffered row of the first group is drawn as a sample row and then
                // removed from the buffer. The count check keeps an empty buffer from being
                // indexed.
                if (outerCount == 0 && this.myRoomPrimeDataTable.Rows.Count > 0)
                {
                    this.AddSampleRowForPrime();
                }

                // Draws whatever is still buffered for this group. The buffer and flags are reset
                // at the top of the next iteration.
                this.DrawReportMapmyRoomPrime(isShade);
            }

            // Both trailing notes use the room notes style resource. Their strings are looked up
            // with a null culture rather than ReportCultureInfo.
            var myRoomContentStyle = ReportUtility.GetResource<Style>("PreStartupChecklistMyRoomNotesStyle");
            this.AddInformationItems(HWQSUILanguageManager.GetString(I18NStringKey.K_FOR_ADDITIONAL_DEVICES_ADD_ROWS_TO_POPULATE_BACK_UP_PAGES, null), myRoomContentStyle);
            this.AddInformationItems(HWQSUILanguageManager.GetString(I18NStringKey.K_BEGIN_OR_ENABLE_ONLY_WHEN_READY_TO_TEST_EACH_DEVICE, null), myRoomContentStyle);
        }

        /// <summary>
        /// Clears the preStartupCheckOff and SampleCheckOffList data(s)
        /// </summary>
        private void ResetmyRoomPrimeCheckOffList()
        {
            // Called before each group and after each page break, so a chunk never carries rows
            // from the previous chunk.
            this.myRoomPrimeDataTable.Rows.Clear();
        }

        /// <summary>
        /// Puts the data into preStartupCheckOff and SampleCheckOffList
        /// </summary>
        /// <param name="content">The  content </param>
        private void AddValuesInmyRoomPrimeList(DataRow content)
        {
            // Copies every column except GroupID by name. The source table must have columns with
            // these exact names, or the indexer throws.
            DataRow newData = this.myRoomPrimeDataTable.NewRow();
            newData["DeviceWiring"] = content["DeviceWiring"];
            newData["SerialNumber"] = content["SerialNumber"];
            newData["Test"] = content["Test"];
            newData["DIN power module"] = content["DIN power module"];
            newData["Palladiom Thermostat"] = content["Palladiom Thermostat"];
            newData["WiredQSShades"] = content["WiredQSShades"];
            newData["DevicesConfirmed"] = content["DevicesConfirmed"];
            newData["Initials"] = content["Initials"];
            newData["Date"] = content["Date"];
            this.myRoomPrimeDataTable.Rows.Add(newData);
        }

        /// <summary>
        /// This is similar to addTableHeader
        /// </summary>
        /// <param name="headerRow">Creates the header row for My Room Prime</param>
        /// <param name="isShadeRow">Boolean for Shade</param>
        private void AddTableHeadermyRoomPrime(DataRow headerRow, bool isShadeRow = false)
        {
            // The group's first data row is drawn with header-mode accessors, so its values serve
            // as the column titles for the rows below.
            List<DataRow> newRow = new List<DataRow> { headerRow };
            // isShadeRow selects the same column set that the group's rows will use, so header and
            // data columns line up.
            this.CreateColumnAccessorFormyRoomPrime(true, string.Empty, isShadeRow);
            // Column widths are registered from the accessors and handed to the document before
            // drawing. Every drawing method here repeats these two steps, because each block has
            // its own columns.
            FillColumnDictionary(this.accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(newRow, this.accesorsList, this.header, availableheight, 0, true, false, true);
            // The list is cleared after use; the next drawing call builds a new one.
            this.accesorsList.Clear();
        }

        /// <summary>
        /// This is similar to AddSampleRow
        /// </summary>
        private void AddSampleRowForPrime()
        {
            // Rows[0] is the first buffered row of the first group; the caller has checked that
            // the table is not empty.
            List<DataRow> newRow = new List<DataRow>() { this.myRoomPrimeDataTable.Rows[0] };
            // The columns are the same as for data rows and only the cell style differs. isShade
            // stays at its default of false, which matches the first group, the only one that gets
            // a sample.
            this.CreateColumnAccessorFormyRoomPrime(false, "SampleDataCellStyle");
            FillColumnDictionary(this.accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(newRow, this.accesorsList, this.header, availableheight, 0, true, false, true);
            // Removing the row and accepting the change keeps it from being drawn a second time as
            // an ordinary row by DrawReportMapmyRoomPrime.
            this.myRoomPrimeDataTable.Rows.RemoveAt(0);
            this.myRoomPrimeDataTable.AcceptChanges();
            this.accesorsList.Clear();
        }

        /// <summary>
        /// Creates My Room Prime Check Off Column Accessors
        /// </summary>
        /// <param name="isColumnHeader">Boolean value indicates is this the header</param>
        /// <param name="cellStyle">Name of the cell style</param>
        /// <param name="isShade">Boolean for Shade</param>
        private void CreateColumnAccessorFormyRoomPrime(bool isColumnHeader, string cellStyle = "", bool isShade = false)
        {
            // A new list is built on each call, and the order of the Add calls is the column order
            // on the page.
            this.accesorsList = new List<IReportColumnAccessor>();
            this.accesorsList.Add(new PreStartupCheckListSerialNumberAccessor("SerialNumber", isColumnHeader) { CustomStyle = cellStyle });
            // Fixed grid widths are 220 for wiring and for the DIN power module, 105 for the
            // thermostat or the shade column, and 100 for device count. The other columns get no
            // explicit width.
            this.accesorsList.Add(new PreStartupChecklistDeviceWiringAccessor("DeviceWiring", isColumnHeader) { CustomStyle = cellStyle, CellTextAlignment = TextAlignment.Left, GridWidth = 220 });
            this.accesorsList.Add(new PreStartupChecklistDeviceWiringAccessor("Test", isColumnHeader) { CustomStyle = cellStyle, CellTextAlignment = TextAlignment.Left });

            // The two conditions are complementary, so a table shows either the two non-shade
            // columns or the one shade column, never both.
            if (!isShade)
            {
                this.accesorsList.Add(new PreStartupChecklistDeviceWiringAccessor("DIN power module", isColumnHeader) { CustomStyle = cellStyle, CellTextAlignment = TextAlignment.Left, GridWidth = 220 });
                this.accesorsList.Add(new PreStartupChecklistDeviceWiringAccessor("Palladiom Thermostat", isColumnHeader) { CustomStyle = cellStyle, CellTextAlignment = TextAlignment.Left, GridWidth = 105 });
            }

            if (isShade)
            {
                this.accesorsList.Add(new PreStartupChecklistDeviceWiringAccessor("WiredQSShades", isColumnHeader) { CustomStyle = cellStyle, GridWidth = 105, CellTextAlignment = TextAlignment.Left });
            }

            this.accesorsList.Add(new PreStartupCheckListDeviceCountAccessor("DevicesConfirmed", isColumnHeader) { CustomStyle = cellStyle, GridWidth = 100, CellTextAlignment = TextAlignment.Center });
            this.accesorsList.Add(new PreStartupCheckListInitialsColumnAccessor("Initials", isColumnHeader) { CustomStyle = cellStyle, CellTextAlignment = TextAlignment.Left });
            this.accesorsList.Add(new PreStartupCheckListDateAccessor("Date", isColumnHeader) { CustomStyle = cellStyle, CellTextAlignment = TextAlignment.Left });
        }

        /// <summary>
        /// This is similar to DrawReporthMap
        /// </summary>
        /// <param name="isShade">Parameter to indicate the template is shade</param>
        private void DrawReportMapmyRoomPrime(bool isShade = false)
        {
            DataRow[] reportData = null;
            // Select with no filter returns all current rows of the buffer as an array, which may
            // be empty.
            reportData = this.myRoomPrimeDataTable.Select();
            this.CreateColumnAccessorFormyRoomPrime(false, string.Empty, isShade);
            FillColumnDictionary(this.accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            // Passes an empty group title and, as the last argument, the first accessor, which is
            // the serial number column.
            this.ReportDocument.AddRowsInGroup(reportData.ToList(), this.accesorsList, string.Empty, availableheight, 0, true, false, true, false, this.accesorsList[0]);
            this.accesorsList.Clear();
        }

        #region CheckOff List methods

        /// <summary>
        /// Adds the checkoff list
        /// </summary>
        /// <param name="checklistType">corresponding checklist to add</param>
        /// <param name="header">Checklist header</param>
        private void AddCheckOffList(ChecklistType checklistType, string header)
        {
            // A section is drawn only when the loaded data has an entry for its type.
            // SetEndReportText must come before the Notes block, because that block prints
            // endOfReportText.
            if (this.checkOffListData != null && this.checkOffListData.ContainsKey(checklistType))
            {
                this.AddCheckOffTable(checklistType, header);
                this.SetEndReportText(checklistType);
                this.AddInformationItems(PreStartupChecklistInformationType.Notes);
            }

            // This runs even when the section is skipped, so a forced page limit comes before the
            // start of every section.
            this.ReportDocument.RunningHeight = availableheight;
        }

        /// <summary>
        /// calculates count in reportdata and exceeds avaliable height then create new page
        /// and calls adds row in group
        /// </summary>
        /// <param name="checklistType">corresponding checklist to add</param>
        /// <param name="header">Checklist header</param>
        private void AddCheckOffTable(ChecklistType checklistType, string header)
        {
            // The starting estimate counts the title, the detail headings and the column heading
            // drawn just below: 55 + 55 + 48 = 158. 430 units are set aside for the non-content
            // columns, and 8 is the margin on each side of a content cell.
            double usedHeight = mainHeaderHeight + detailsHeight + contentHeaderHeight;
            double heightMargin = 18;
            double recordedTextWidth = 430;
            double widthMargin = 8;
            double textHeight = 0;
            // Drawn in this order: the title row, centred with a coloured background; the device
            // wiring and device count headings; then the column heading row.
            this.AddHeader(header, true, false);
            this.AddCheckoffListDetails();
            this.CreateColumnHeading();
            DataTable reportData = this.checkOffListData[checklistType];
            // Distinct GroupID values give the group order, first appearance first.
            DataTable uniqueGroupID = reportData.DefaultView.ToTable(true, "GroupID");

            foreach (DataRow groupID in uniqueGroupID.Rows)
            {
                // usedHeight is not reset per group. Each group adds 18 units on top of what
                // earlier groups used, for example 158 + 18 = 176 for the first group.
                usedHeight += heightMargin;
                bool isFirstRecord = true;
                this.ResetCheckOffList();
                List<DataRow> preStartupCheckOffRows = reportData.AsEnumerable().Where(row => row.Field<int>("GroupID").Equals(groupID["GroupID"])).ToList();
                // The group title is read from the Header column of the group's first row. The
                // group is never empty, because its ID came from the same table.
                string groupHeader = preStartupCheckOffRows[0]["Header"].ToString();
                foreach (DataRow content in preStartupCheckOffRows)
                {
                    // With a printable width of 720, 720 - 430 = 290 units are left per line.
                    // Content that measures 700 wide then counts as 3 lines in
                    // CalculateTextHeight.
                    textHeight = this.CalculateTextHeight(content["Content"].ToString(), recordedTextWidth, widthMargin, 12);
                    if (isFirstRecord)
                    {
                        // If the very first row does not fit, the page limit is forced and the
                        // column heading is repeated before anything is buffered. The reset that
                        // follows removes the heading row that CreateColumnHeading leaves in the
                        // shared buffer.
                        if ((textHeight + usedHeight) > availableheight)
                        {
                            this.ReportDocument.RunningHeight = availableheight;
                            this.CreateColumnHeading();
                            this.ResetCheckOffList();
                            usedHeight = contentHeaderHeight + heightMargin;
                        }

                        isFirstRecord = false;
                    }

                    if ((usedHeight + textHeight) < availableheight)
                    {
                        this.AddValuesInCheckOffList(content);
                    }
                    else
                    {
                        // On overflow within a group, the buffered rows are drawn under the group
                        // title, the buffer is cleared, the page limit is forced and the column
                        // heading is redrawn for the next page.
                        this.DrawReportMap(groupHeader);
                        this.ResetCheckOffList();
                        this.ReportDocument.RunningHeight = availableheight;
                        this.CreateColumnHeading();
                        // CreateColumnHeading leaves its heading row in the shared buffer. This
                        // second reset removes it, so the heading is not drawn again as a data
                        // row.
                        this.ResetCheckOffList();
                        this.AddValuesInCheckOffList(content);
                        // The estimate restarts at 48 + 18 = 66 for the repeated heading and
                        // spacing; the current row's height is added just below.
                        usedHeight = contentHeaderHeight + heightMargin;
                    }

                    usedHeight += textHeight;
                }

                // Flushes the rest of the group. Each flushed chunk gets its own group title row
                // from DrawReportMap.
                this.DrawReportMap(groupHeader);
            }
        }

        /// <summary>
        /// This method is same as AddCheckOffList but Special case to add MyRoom data.
        /// </summary>
        private void AddCheckOffListFormyRoom()
        {
            // Works the same way as AddCheckOffTable, but for room-plus rows. It starts from 110 +
            // 18 = 128 units already used, and each group's own first row serves as its column
            // header instead of a shared heading.
            double usedHeight = this.myRoomPlusHeaderHeight + 18;
            double heightMargin = 18;
            double recordedTextWidth = 410;
            double widthMargin = 5;
            double textHeight = 0;
            this.ReportDocument.RunningHeight = usedHeight;
            DataTable reportData = this.checkOffListData[ChecklistType.myRoomPlus];
            // The distinct GroupID table sets the group order; outerCount tells the first group,
            // which alone gets the sample row, apart from the rest.
            DataTable uniqueGroupID = reportData.DefaultView.ToTable(true, "GroupID");
            this.ResetmyRoomPlusCheckOffList();
            for (int outerCount = 0; outerCount < uniqueGroupID.Rows.Count; outerCount++)
            {
                DataRow groupID = uniqueGroupID.Rows[outerCount];
                usedHeight += heightMargin;
                bool isFirstRecord = true;
                this.ResetmyRoomPlusCheckOffList();
                List<DataRow> preStartupCheckOffRows = reportData.AsEnumerable().Where(row => row.Field<int>("GroupID").Equals(groupID["GroupID"])).ToList();
                DataRow headerRow = preStartupCheckOffRows.FirstOrDefault();
                // The first row is always removed and kept as headerRow. Groups come from the same
                // table, so at least one row exists.
                preStartupCheckOffRows.RemoveAt(0);
                bool isTableHeaderAdded = false;
                foreach (DataRow content in preStartupCheckOffRows)
                {
                    // The height estimate uses the Test column, with 410 units set aside and a 5
                    // unit margin.
                    textHeight = this.CalculateTextHeight(content["Test"].ToString(), recordedTextWidth, widthMargin, 12);
                    if (isFirstRecord)
                    {
                        // A first row that would overflow starts the group on a new page with its
                        // header; the empty buffer needs no flush.
                        if ((textHeight + usedHeight) > availableheight)
                        {
                            this.ReportDocument.RunningHeight = availableheight;
                            this.AddTableHeader(headerRow);
                            isTableHeaderAdded = true;
                            this.ResetmyRoomPlusCheckOffList();
                            usedHeight = contentHeaderHeight + heightMargin;
                        }

                        isFirstRecord = false;
                    }

                    // Strictly less than the limit: a row ending exactly at availableheight is
                    // moved to the next page.
                    if ((usedHeight + textHeight) < availableheight)
                    {
                        this.AddValuesInmyRoomList(content);
                    }
                    else
                    {
                        // Draws the buffered rows first, then forces the page limit and repeats
                        // the header, then clears the buffer and buffers the current row. Changing
                        // this order would drop or duplicate rows.
                        this.DrawReportMapmyRoomPlus();
                        this.ReportDocument.RunningHeight = availableheight;
                        this.AddTableHeader(headerRow);
                        isTableHeaderAdded = true;
                        this.ResetmyRoomPlusCheckOffList();
                        this.AddValuesInmyRoomList(content);
                        usedHeight = contentHeaderHeight + heightMargin;
                    }

                    // The row's height is added after either branch, so after a break usedHeight
                    // is 66 plus this row.
                    usedHeight += textHeight;
                }

                // If no break occurred, the header is drawn here, before the buffered rows,
                // because the loop only buffers them.
                if (!isTableHeaderAdded)
                {
                    this.AddTableHeader(headerRow);
                }

                // Only the first group gets a sample row, drawn in SampleDataCellStyle from its
                // first buffered row. The count check keeps an empty buffer from being indexed.
                if (outerCount == 0 && this.myRoomPlusDataTable.Rows.Count > 0)
                {
                    this.AddSampleRow();
                }

                // Draws whatever is still buffered for this group.
                this.DrawReportMapmyRoomPlus();
            }

            // One trailing note in the default notes style, with its string looked up using a null
            // culture.
            this.AddInformationItems(HWQSUILanguageManager.GetString(I18NStringKey.N_FOR_ADDITIONAL_DEVICES_COPY_THE_BACKUP_PAGE, null));
        }

        /// <summary>
        /// Clears the CheckOff List
        /// </summary>
        private void ResetmyRoomPlusCheckOffList()
        {
            // Called before each group and after each page break, so each drawn chunk holds only
            // its own rows.
            this.myRoomPlusDataTable.Rows.Clear();
        }

        /// <summary>
        /// Creates the report footer text based on the checklist that is populated
        /// </summary>
        /// <param name="checklistType">Corresponding checklist </param>
        private void SetEndReportText(ChecklistType checklistType)
        {
            // Chooses the closing text printed in the Notes block after each section. A type
            // without a case here leaves the text set by the previous section in place.
            switch (checklistType)
            {
                case ChecklistType.GeneralQuantumRequirements:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupGeneralQuantumRequirementsChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.Hub:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupHubChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.Oblania:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_KGWAPre_StartupChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.Athena:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupViveChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.GeneralEcosystem:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupQSNEcosystemChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.GraphikQS:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupQSNGraphikEyeChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.QSN4T4S:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.E_ENDPre_StartupQsN4T4SChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.QSNEco:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.E_ENDPre_StartupQsSwitchingChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.Panel:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupPanelsChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.QSM:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupQSMChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.Vive:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_EndOfPre_StartupCCSChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.MrProcessor:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.H_END_PRE_STARTUP_MY_ROOM_PROCESSOR, ReportCultureInfo);
                    break;
                case ChecklistType.myRoomLighting:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.H_END_PRE_STARTUP_MY_ROOM_LIGHTING, ReportCultureInfo);
                    break;
                case ChecklistType.myRoomHVAC:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.H_END_PRE_STARTUP_MY_ROOM_HVAC, ReportCultureInfo);
                    break;
                case ChecklistType.myRoomShades:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.H_END_PRE_STARTUP_MY_ROOM_SHADES, ReportCultureInfo);
                    break;
                case ChecklistType.myRoomCELS:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.H_END_PRE_STARTUP_MY_ROOM_CELS, ReportCultureInfo);
                    break;
                case ChecklistType.myRoomPMS:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.H_END_PRE_STARTUP_MY_ROOM_PMS, ReportCultureInfo);
                    break;
                case ChecklistType.myRoomHotSOS:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.H_END_PRE_STARTUP_MY_ROOM_HOT_SOS, ReportCultureInfo);
                    break;
                case ChecklistType.MySwitchingDimmingModule:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.H_END_PRE_STARTUP_MY_ROOM_SWITCHING_DIMMING_MODULE, ReportCultureInfo);
                    break;
                case ChecklistType.CCX:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.T_CCXPre_StartupChecklist, ReportCultureInfo);
                    break;
                case ChecklistType.QsDinPanel:
                    this.endOfReportText = HWQSUILanguageManager.GetString(I18NStringKey.EndPre_StartupChecklistforDinPanel, ReportCultureInfo);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the dividertab block with contents Device Wiring and Device count only, 
        /// the item is added before check off list items block.
        /// </summary>
        private void AddCheckoffListDetails()
        {
            // Both detail headings are plain rows without a coloured background, drawn through the
            // default header accessor.
            this.AddHeader(HWQSUILanguageManager.GetString(I18NStringKey.T_DeviceWiring, ReportCultureInfo), false, false, false, null);
            this.AddHeader(HWQSUILanguageManager.GetString(I18NStringKey.T_DeviceCount, ReportCultureInfo), false, false, false, null);
        }

        /// <summary>
        /// this adds the column names, as header for check off list data table.
        /// </summary>
        private void CreateColumnHeading()
        {
            // The buffer is cleared first so that DrawReportMap draws only this heading row.
            this.ResetCheckOffList();
            DataRow newData = this.checkOffListDataTable.NewRow();
            // The heading labels are stored in four text columns of a single row.
            newData["Item"] = HWQSUILanguageManager.GetString(I18NStringKey.S_SERIAL_NUMBER, ReportCultureInfo);
            newData["Completed"] = HWQSUILanguageManager.GetString(I18NStringKey.C_COMPLETED, ReportCultureInfo);
            newData["Content"] = HWQSUILanguageManager.GetString(I18NStringKey.T_DEVICE_AND_TEST, ReportCultureInfo);
            newData["Notes"] = HWQSUILanguageManager.GetString(I18NStringKey.N_NOTES, ReportCultureInfo);
            this.checkOffListDataTable.Rows.Add(newData);
            // The heading row is left in the buffer. Callers that go on to buffer data clear it
            // first.
            this.DrawReportMap();
        }

        /// <summary>
        /// This method creates the header text for the main report page.
        /// </summary>
        /// <param name="header">header text</param>
        /// <param name="isCenterAligned">header text should be in center</param>
        /// <param name="isGroupHeader"> the header is for group based items in a table </param>
        private void AddHeader(string header, bool isCenterAligned, bool isGroupHeader)
        {
            // The short overload always uses a coloured background and the default header
            // accessor.
            this.AddHeader(header, isCenterAligned, isGroupHeader, true, null);
        }

        /// <summary>
        /// This method creates the header text for the main report page.
        /// </summary>
        /// <param name="header">header text</param>
        /// <param name="isCenterAligned">header text should be in center</param>
        /// <param name="isGroupHeader">the header is for group based items in a table </param>
        /// <param name="isColoredBackGround">indicates the background of the headers are of different colors</param>
        /// <param name="navigationUrl">url navigation</param>
        private void AddHeader(string header, bool isCenterAligned, bool isGroupHeader, bool isColoredBackGround, ReportColumnAccessor accessor = null, string navigationUrl = "")
        {
            // The row is created from checkOffListDataTable only for its columns and is never
            // added to it, so this call does not disturb rows already buffered for a chunk.
            DataRow newData = this.checkOffListDataTable.NewRow();
            newData["Content"] = header;
            newData["Notes"] = navigationUrl;
            IList<IReportColumnAccessor> headeraccessor = new List<IReportColumnAccessor>();
            if (accessor == null)
            {
                // Without a supplied accessor, the default header accessor is built from the three
                // layout flags. When an accessor is supplied, those flags are not used at all.
                accessor = new PreStartupChecklistHeaderAccessor(isColoredBackGround, isCenterAligned, isGroupHeader);
            }

            headeraccessor.Add(accessor);
            List<DataRow> contents = new List<DataRow>();
            contents.Add(newData);
            // Column widths are registered and handed to the document before the single row is
            // drawn with no group title.
            FillColumnDictionary(headeraccessor);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(contents, headeraccessor, string.Empty, this.availableheight);
        }

        /// <summary>
        /// This method is to add content as column instead of rows
        /// </summary>
        /// <param name="contents">contents</param>
        /// <param name="accessor">accessor</param>
        private void AddContentAsColumn(IList<DataRow> contents, IList<IReportColumnAccessor> accessor)
        {
            // Each accessor becomes one column of a single row; this is how the device wiring and
            // test labels appear side by side.
            FillColumnDictionary(accessor);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(contents, accessor, string.Empty, this.availableheight);
        }

        /// <summary>
        /// Default table header creation for My Room Plus
        /// </summary>
        /// <param name="headerRow">Creates the header row for My Room Plus</param>
        private void AddTableHeader(DataRow headerRow)
        {
            // The group's first row is drawn with header-mode accessors, under the current value
            // of this.header, which is empty in the room section.
            List<DataRow> newRow = new List<DataRow> { headerRow };
            this.CreateColumnAccessorsFormyRoomPlus(true);
            FillColumnDictionary(this.accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(newRow, this.accesorsList, this.header, availableheight, 0, true, false, true);
            this.accesorsList.Clear();
        }

        /// <summary>
        /// Sample table row creation for My Room Plus
        /// </summary>
        private void AddSampleRow()
        {
            // Draws the first buffered row of the first room-plus group with SampleDataCellStyle.
            List<DataRow> newRow = new List<DataRow>() { this.myRoomPlusDataTable.Rows[0] };
            this.CreateColumnAccessorsFormyRoomPlus(false, "SampleDataCellStyle");
            FillColumnDictionary(this.accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(newRow, this.accesorsList, this.header, availableheight, 0, true, false, true);

            // Once we add the sample row for the first time, it needs to be removed from the Sample data row.
            this.myRoomPlusDataTable.Rows.RemoveAt(0);
            // AcceptChanges commits the removal, so the buffer then holds only the rows still to
            // be drawn normally.
            this.myRoomPlusDataTable.AcceptChanges();
            this.accesorsList.Clear();
        }

        /// <summary>
        /// Appends the header text into the My Room Plus datatable.
        /// </summary>
        private void AddHeadersFormyRoomPlus()
        {
            // Draws the title, then the content-and-specification row with the localized test
            // label in its Notes column, then a two-cell row of device wiring and device
            // sub-function labels, then the device count heading. AddCheckOffListFormyRoom starts
            // its estimate at myRoomPlusHeaderHeight plus 18 for this stack.
            AddHeader(HWQSUILanguageManager.GetString(I18NStringKey.T_MyRoomPlusPreStartupChecklist, ReportCultureInfo), true, false);
            AddHeader(HWQSUILanguageManager.GetString(I18NStringKey.CCT_CONTENTCOMPACT_SPECIFICATION, ReportCultureInfo), false, false, false, new PreStartupmyRoomContentAccessor("MyRoomContentStyle") { CellStyleName = "DataCellStyle" }, HWQSUILanguageManager.GetString(I18NStringKey.TST_TEST, null));
            // The label row is made from the template only for its columns and is not added to the
            // buffer.
            DataRow newData = this.myRoomPlusDataTable.NewRow();
            newData["DeviceWiring"] = HWQSUILanguageManager.GetString(I18NStringKey.T_DeviceWiring, ReportCultureInfo);
            newData["Test"] = HWQSUILanguageManager.GetString(I18NStringKey.DEVICE_SUB_FUNCTION_AND_OPERATION, ReportCultureInfo);
            List<DataRow> contents = new List<DataRow> { newData };
            List<IReportColumnAccessor> accessor = new List<IReportColumnAccessor>();
            accessor.Add(new PreStartupmyRoomHeaderAccessor(string.Empty, "DeviceWiring") { GridWidth = 1, CellStyleName = "DataCellStyle" });
            accessor.Add(new PreStartupmyRoomHeaderAccessor(string.Empty, "Test") { GridWidth = 1, CellStyleName = "DataCellStyle" });
            this.AddContentAsColumn(contents, accessor);
            AddHeader(HWQSUILanguageManager.GetString(I18NStringKey.T_DeviceCount, ReportCultureInfo), false, false, false, null);
        }

        /// <summary>
        /// Creates My Room Plus Column Accessors
        /// </summary>
        /// <param name="isColumnHeader">Bollean value indicates is this the header</param>
        /// <param name="cellStyle">Name of the cell style</param>
        private void CreateColumnAccessorsFormyRoomPlus(bool isColumnHeader, string cellStyle = "")
        {
            // Seven columns in page order. Unlike the prime list, no widths or alignments are set
            // here.
            this.accesorsList = new List<IReportColumnAccessor>();
            this.accesorsList.Add(new PreStartupCheckListSerialNumberAccessor("SerialNumber", isColumnHeader) { CustomStyle = cellStyle });
            this.accesorsList.Add(new PreStartupChecklistDeviceWiringAccessor("DeviceWiring", isColumnHeader) { CustomStyle = cellStyle });
            this.accesorsList.Add(new PreStartupCheckListTestAccessor("Test", isColumnHeader) { CustomStyle = cellStyle });
            this.accesorsList.Add(new PreStartupCheckListCheckAccessor("Check", isColumnHeader) { CustomStyle = cellStyle });
            this.accesorsList.Add(new PreStartupCheckListDeviceCountAccessor("DevicesConfirmed", isColumnHeader) { CustomStyle = cellStyle });
            this.accesorsList.Add(new PreStartupCheckListInitialsColumnAccessor("Initials", isColumnHeader) { CustomStyle = cellStyle });
            this.accesorsList.Add(new PreStartupCheckListDateAccessor("Date", isColumnHeader) { CustomStyle = cellStyle });
        }

        /// <summary>
        /// My Room table is built based on the datatable content.This table is having Device count, Initials, Date.
        /// These couple of fields forms the user entered items
        /// </summary>
        private void DrawReportMapmyRoomPlus()
        {
            DataRow[] reportData = null;
            // Draws every buffered row with data-mode accessors and no group title. The accessor
            // list is left in place until the next builder replaces it.
            reportData = this.myRoomPlusDataTable.Select();
            this.CreateColumnAccessorsFormyRoomPlus(false);
            FillColumnDictionary(this.accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(reportData.ToList(), this.accesorsList, string.Empty, availableheight, 0, true, false, true);
        }

        /// <summary>
        /// Puts the data into CheckOff and SampleCheckOffList
        /// </summary>
        /// <param name="content">The  content </param>
        private void AddValuesInmyRoomList(DataRow content)
        {
            // Copies every column except GroupID. The source rows must have a Check column, which
            // the prime data does not need.
            DataRow newData = this.myRoomPlusDataTable.NewRow();
            newData["SerialNumber"] = content["SerialNumber"];
            newData["DeviceWiring"] = content["DeviceWiring"];
            newData["Test"] = content["Test"];
            newData["Check"] = content["Check"];
            newData["DevicesConfirmed"] = content["DevicesConfirmed"];
            newData["Initials"] = content["Initials"];
            newData["Date"] = content["Date"];
            this.myRoomPlusDataTable.Rows.Add(newData);
        }

        #endregion

        /// <summary>
        /// Sets the page properties.
        /// </summary>
        public override void SetPageProperties()
        {
            // Base settings are applied first. The header text is then replaced with the localized
            // welcome string, taken through VisualIdManager's language manager rather than the
            // static reader.
            base.SetPageProperties();
            this.HeaderText = new FormattedText(
                VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Z_WelcometoAthena, ReportCultureInfo),
                ReportCultureInfo,
                this.CurrentCultureFlowDirection,
                this.headerHeadingTypeface,
                this.headerFontSize,
                Brushes.Black,
                1.0);
            // Footer height is two lines of the footer font size plus 10. A 10 unit font gives (10
            // + 10) * 2 = 40.
            this.footerHeight = (this.footerFontSize + 10) * 2;
        }

        /// <summary>
        /// Gets the column accessors.
        /// </summary>
        /// <param name="writeTo">Whether it's for Print or Tablet</param>
        /// <returns>>Returns new List of IReportColumnAccessor</returns>
        protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
        {
            // Returns no columns, because every block in this report builds its own accessor list
            // right before it is drawn.
            return new IReportColumnAccessor[0];
        }

        /// <summary>
        /// Creates report accessors for preStartup checkoff list
        /// </summary>
        /// <param name="isColumnHeader">indicates we are creating accessors for header</param>
        private void CreateColumnAccessors(bool isColumnHeader)
        {
            // Four columns in page order: serial number, completed, content and notes. The flag
            // switches all four to heading mode.
            this.accesorsList = new List<IReportColumnAccessor>();
            this.accesorsList.Add(new PreStartupCheckOffListSerialNumberAccessor(isColumnHeader));
            this.accesorsList.Add(new PreStartupCheckOffListCompletedAccessor(isColumnHeader));
            this.accesorsList.Add(new PreStartupCheckOffListContentAccessor(isColumnHeader));
            this.accesorsList.Add(new PreStartupCheckOffListNotesAccessor(isColumnHeader));
        }

        /// <summary>
        /// Clears the CheckOff List
        /// </summary>
        private void ResetCheckOffList()
        {
            // The same buffer serves headings and data chunks, and each drawing step clears it
            // before refilling.
            this.checkOffListDataTable.Rows.Clear();
        }

        /// <summary>
        /// Puts the data into CheckOff and SampleCheckOffList
        /// </summary>
        /// <param name="content">The  content </param>
        private void AddValuesInCheckOffList(DataRow content)
        {
            // Only SerialNumber and Content are copied; the Completed and Notes cells of data rows
            // stay unset.
            DataRow newData = this.checkOffListDataTable.NewRow();
            newData["SerialNumber"] = content["SerialNumber"];
            newData["Content"] = content["Content"];
            this.checkOffListDataTable.Rows.Add(newData);
        }

        /// <summary>
        /// Draws the report map.
        /// </summary>
        /// <param name="header">header text</param>
        private void DrawReportMap(string header)
        {
            // The rows are captured before AddHeader runs. AddHeader only builds a detached row,
            // so the captured chunk is unchanged.
            DataRow[] reportData = null;
            reportData = this.checkOffListDataTable.Select();
            // Each chunk of a group is preceded by a centred group title row, so a group split
            // across pages shows its title on each part.
            this.AddHeader(header, true, true);
            this.CreateColumnAccessors(false);
            FillColumnDictionary(this.accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            // The chunk is drawn with data-mode accessors, with the group title passed as the
            // group name.
            this.ReportDocument.AddRowsInGroup(reportData.ToList(), this.accesorsList, header, availableheight, 0, true, false, true);
        }

        /// <summary>
        /// Draws the report map.
        /// </summary>
        private void DrawReportMap()
        {
            DataRow[] reportData = null;
            // Heading version: draws the whole buffer with heading-mode accessors and the section
            // title from the shared header field.
            reportData = this.checkOffListDataTable.Select();
            this.CreateColumnAccessors(true);
            FillColumnDictionary(this.accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(reportData.ToList(), this.accesorsList, this.header, availableheight, 0, true, false, true);
        }

        /// <summary>
        /// count is used to cleate the calculate the height with width of the content, 
        /// to help display the row size, when using drawreportmap.
        /// </summary>
        /// <param name="text">input text</param>
        /// <param name="usedWidth">used width</param>
        /// <param name="margin">margin value</param>
        /// <param name="fontSize">font size</param>
        /// <returns>recorded height </returns>
        private double CalculateTextHeight(string text, double usedWidth, double margin, double fontSize = 12)
        {
            // Estimates the drawn height of a text cell. It measures the text on one line, divides
            // that by the width left for it, and scales the line height by the resulting line
            // count.
            int count = 0;
            double spacing = 5;

            // The width left for the text is the printable width minus the units set aside for the
            // other columns, for example 720 - 430 = 290.
            double maxTextWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin - usedWidth;
            // The text is measured in Arial regular at the given size, with the current culture
            // and left-to-right direction, whatever the report culture is.
            FormattedText formattedText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Regular, FontStretches.Normal),
                fontSize,
                Brushes.Black,
                1.0);
            // The line count is the number of whole widths plus one: 700 / 290 = 2.41, truncated
            // to 2, plus 1 gives 3. A text exactly two widths long also counts as 3, and empty
            // text counts as 1.
            count = (int)(formattedText.Width / maxTextWidth) + 1;
            // Height = line height × lines × 0.96, plus 5 units between lines, plus the margin on
            // both sides. With line height 14, 3 lines and margin 8: 14 × 3 × 0.96 = 40.32, plus 2
            // × 5 = 10, plus 16, gives 66.32.
            return (formattedText.Height * count * .96) + (((count - 1) * spacing) + (margin * 2));
        }
    }
}
