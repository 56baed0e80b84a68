/*
 * Builds a WPF flow document for the project information report. It has an optional information
 * page laid out as a five-column table, followed by pages of contact cards. CreateDocument drives
 * the flow: it sets the content width, takes the shared project instance and builds the cell and
 * text styles that every cell helper reads. It then adds the information page and the contact
 * pages, in that order. The information page holds revision and status rows on the left; on the
 * right it shows a bid-drawing warning or an approval block, then the manufacturer contact and the
 * representative. Flag bits in a user-local preference decide which parts appear, and IsEmpty is
 * cleared whenever a part is actually shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Unity;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using ProjectInformationSectionOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.ProjectInformationSectionOptions;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Class which provides report document for Project Information Report
    /// </summary>
    public class ProjectInformationReportDocument : FlowReportDocumentBase
    {
        private bool printCoverPage;
        /// <summary>
        /// Uniform margin around each contact card; the card sizes in CreateContactsListTable
        /// subtract a width-based allowance so two or three cards plus these margins fit across one
        /// panel.
        /// </summary>
        private const int ContactsListMargin = 5;
        /// <summary>
        /// Top and bottom margin of each contact page panel, paired with the left and right margin
        /// below; both are applied in CreateAndAddContactPage.
        /// </summary>
        private const int ContactsWrapPanelTopBottomMargin = 5;
        private const int ContactsWrapPanelLeftRightMargin = 13;
        private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

        /// <summary>
        /// Rebuilt by FillReportStyle on every CreateDocument call and read by the cell helpers, so
        /// they must be filled before any table is built or the cells would lack the report font.
        /// </summary>
        private Style CellTextStyle;
        private Style TextBlockTextStyle;

        /// <summary>
        /// Shared project instance taken in CreateDocument; every builder below reads its phase or
        /// contact collection, so none may run before it is set.
        /// </summary>
        private ProjectModelView project;
        /// <summary>
        /// Set in SetPageProperties from the report column font style; headerTableColumnHt adds the
        /// header padding above and below, e.g. a 10-unit font with 4 padding gives 18.
        /// </summary>
        private double tableHeaderFontSize;
        private double headerTableColumnHt;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectInformationReportDocument"/> class.
        /// </summary>
        /// <param name="printCoverPage">bool stating coverPage is selected or not</param>
        /// <param name="isPartOfReportPackage">bool stating it is part of reportpackage or not</param>
        /// <param name="reportTemplates">collection of ReportTemplates</param>
        public ProjectInformationReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            this.printCoverPage = printCoverPage;

            // The cover page title uses the same localized heading as the running page header, but
            // with the cover page typeface and size.
            this.CoverPageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.ProjectInformationReportHeading, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, this.CurrentCultureFlowDirection,
               this.coverPageHeaderHeadingTypeface, this.coverPageHeaderFontSize, Brushes.Black, 1.0);
        }

        /// <summary>
        /// Returns the document to be displayed in the report viewer.
        /// </summary>
        /// <returns>Document to be displayed in the report viewer.</returns>
        public override object CreateDocument()
        {
            // Content width is the page width minus both side margins; the contact page panels and
            // the representative address width use the same subtraction.
            this.ReportDocument.ContentWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin;
            this.project = ProjectModelView.GetInstance;
            ContactInformationModelViewCollection contactInformationModelViewCollection = this.project.ContactInformationModelViewCollection;

            // Styles must exist before any builder below creates cells, because every styled cell
            // reads CellTextStyle or TextBlockTextStyle.
            this.FillReportStyle();

            // Starts as empty; the standard text rows, the approval block and the contact pages
            // each clear it when they actually add content, so a document with no shown part stays
            // empty.
            this.IsEmpty = true;

            //QuantumResi does not have a prject info page in the report
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // The page is built here but only added to the document when
                // IsPrintPreviewPageBlank says it has content.
                this.CreatePrintPreviewPage();
            }

            // This count covers every contact, including primary installers, while the contact
            // page layouts filter the list further.
            if (contactInformationModelViewCollection.Count > 0)
            {
                this.CreateContactsListTable();
                this.IsEmpty = false;
            }
            
            return this.ReportDocument;
        }

        /// <summary>Sets the page properties.</summary>
        public override void SetPageProperties()
        {
            base.SetPageProperties();
            this.tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            this.headerTableColumnHt = this.tableHeaderFontSize + this.headerTextPadding * 2.0;

            this.HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.ProjectInformationReportHeading, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, this.CurrentCultureFlowDirection,
               this.headerHeadingTypeface, this.headerFontSize, Brushes.Black, 1.0);

            // Footer height is twice the footer font size plus 10, e.g. a 10-unit font gives (10 +
            // 10) × 2 = 40; contact page panels subtract it so they end above the footer.
            this.footerHeight = (this.footerFontSize + 10.0) * 2;
        }

        /// <summary>Returns the visual to be repeated as the header for each page. Override to provide custom header.</summary>
        /// <returns>The visual to be repeated as the header for each page.</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            double contentWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin;

            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                this.GetHeaderDrawingBrush();
                var pen = this.GetHeaderLinePen();

                drawingContext.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2), new Point(pen.Thickness / 2, pen.Thickness / 2));
                // The heading is inset by the padding on both axes, and the border below sits at
                // twice the padding plus the font size, just under the text.
                drawingContext.DrawText(this.HeaderText, new Point(headerTextPadding, headerTextPadding));

                //// Draw header bottom border
                drawingContext.DrawLine(pen,
                   new Point(0, headerTextPadding * 2.0 + this.headerFontSize),
                   new Point(contentWidth, headerTextPadding * 2.0 + this.headerFontSize));
            }

            return drawingVisual;
        }

        /// <summary>
        /// Gets the standard project information data in table format.
        /// </summary>
        /// <returns>Standard text Table object.</returns>
        private DataTable GetStandardTextDataTable()
        {
            // Two string columns, label and text; CreateStandardTextBlock reads them back by these
            // exact names.
            DataTable standardTextTable = new DataTable();
            standardTextTable.Columns.Add("LabelColumn");
            standardTextTable.Columns.Add("TextColumn");
            string projectNumber = ReportUtility.GetProjectNumber();
            // The project number row is skipped when the number is null or empty, leaving six rows
            // instead of seven.
            if (!string.IsNullOrEmpty(projectNumber))
            {
                // The text cell puts the localized prepared-for message, a space, then the number.
                standardTextTable.Rows.Add(languageManager.GetString(I18NStringKey.ProjectNumberLabel, ReportUtilities.ReportCultureInfo), (languageManager.GetString(I18NStringKey.PreparedForMsg, ReportUtilities.ReportCultureInfo) + " " + projectNumber));
            }

            standardTextTable.Rows.Add(languageManager.GetString(I18NStringKey.Revision_Status, ReportUtilities.ReportCultureInfo), languageManager.GetString(I18NStringKey.Revision_StatusText, ReportUtilities.ReportCultureInfo));
            standardTextTable.Rows.Add(languageManager.GetString(I18NStringKey.Revision_Number, ReportUtilities.ReportCultureInfo), languageManager.GetString(I18NStringKey.One, ReportUtilities.ReportCultureInfo));
            standardTextTable.Rows.Add(languageManager.GetString(I18NStringKey.Revision_Date, ReportUtilities.ReportCultureInfo), languageManager.GetString(I18NStringKey.Today, ReportUtilities.ReportCultureInfo));
            // This text comes from languageManagerUI, while every other row uses languageManager.
            standardTextTable.Rows.Add(languageManager.GetString(I18NStringKey.ProductEquipmentIntroductionIntroductionMsg1, ReportUtilities.ReportCultureInfo), languageManagerUI.GetString(I18NStringKey.SubmittalMsg, ReportUtilities.ReportCultureInfo));
            // An empty label makes this row read as a second paragraph of the previous row's
            // message under the same label.
            standardTextTable.Rows.Add(string.Empty, languageManager.GetString(I18NStringKey.ProjectInformationIntroductionIntroductionSubMsg1, ReportUtilities.ReportCultureInfo));
            standardTextTable.Rows.Add(languageManager.GetString(I18NStringKey.Revision_Description, ReportUtilities.ReportCultureInfo), languageManager.GetString(I18NStringKey.Revision_DescriptionText, ReportUtilities.ReportCultureInfo));

            return standardTextTable;
        }

        /// <summary>Creates the data block to be displayed on the data block.</summary>
        /// <param name="data">The data to be loaded in the block.</param>
        /// <returns>The block to be displayed on the document.</returns>
        public Block CreateDataBlockForTextBlock(object data)
        {
            // Zero margin so the hosted element sits flush in its cell.
            Paragraph paragraph = new Paragraph();
            paragraph.Margin = new Thickness(0);
            // InlineUIContainer lets a WPF control such as a check box sit inside flow content;
            // the as cast yields null for anything that is not a UIElement.
            InlineUIContainer container = new InlineUIContainer(data as UIElement);
            paragraph.Inlines.Add(container);
            return paragraph;
        }

        /// <summary>
        /// Get the cell for the table.
        /// </summary>
        /// <param name="reportData">The cell data to be displayed.</param>
        /// <returns>The fully configured TableCell ready to add to the table.</returns>
        private TableCell GetDataCell(string reportData)
        {
            // Text goes through ReportDocument.CreateDataBlock and gets the justified report cell
            // style.
            var cell = new TableCell(ReportDocument.CreateDataBlock(reportData));
            cell.Style = this.CellTextStyle;
            return cell;
        }

        /// <summary>
        /// Get the cell for the table.
        /// </summary>
        /// <param name="reportData">The cell data to be displayed.</param>
        /// <returns>The fully configured TableCell ready to add to the table.</returns>
        private TableCell GetDataCell(UIElement reportData)
        {
            // No cell style is set here; the hosted elements carry their own look through
            // TextBlockTextStyle or a resource style.
            var cell = new TableCell(CreateDataBlockForTextBlock(reportData));
            return cell;
        }

        /// <summary>
        /// Gets the data cell.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        /// <returns>The fully configured TableCell ready to add to the table.</returns>
        private TableCell GetDataCell(Block dataBlock)
        {
            // Used for nested tables; the cell style gives the report font to content that has no
            // style of its own.
            var cell = new TableCell(dataBlock);
            cell.Style = this.CellTextStyle;
            return cell;
        }

        /// <summary>Get the data cell to display an element with margin at bottom.</summary>
        /// <param name="reportData">The cell data to be displayed.</param>
        /// <returns>The fully configured TableCell ready to add to the table.</returns>
        private TableCell GetDataCellWithBottomMargin(string reportData)
        {
            // Same as the string GetDataCell but leaves 8 units below the text, used to separate
            // stacked rows.
            var cell = new TableCell(this.CreateDataBlockWithBottomMargin(reportData));
            cell.Style = this.CellTextStyle;
            return cell;
        }

        private Block CreateDataBlockWithBottomMargin(object data)
        {
            // The cast throws InvalidCastException if CreateDataBlock returns any block other than
            // a Paragraph.
            Paragraph paragraph = (Paragraph)ReportDocument.CreateDataBlock(data);
            // Only the bottom margin is kept; left, top and right become zero.
            paragraph.Margin = new Thickness(0, 0, 0, 8);
            return paragraph;
        }

        /// <summary>
        /// Gets the empty cell.
        /// </summary>
        /// <returns>The fully configured TableCell ready to add to the table.</returns>
        private TableCell GetEmptyCell(int colspan)
        {
            // Blank cell used as a gutter or spacer; a colspan of 3 lets one cell cover a whole
            // approval block row.
            return new TableCell { ColumnSpan = colspan };
        }

        private TableCell GetEmptyCellWithLineHeight(int colspan, int lineHeight)
        {
            TableCell tableCell = this.GetEmptyCell(colspan);
            // LineHeight fixes the spacer row height, e.g. the 5 and 10 unit gaps in the approval
            // block.
            tableCell.LineHeight = lineHeight;
            return tableCell;
        }

        /// <summary>
        /// Gets the check box with a message.
        /// </summary>
        /// <param name="reportData">The check box content data to be displayed.</param>
        /// <returns>The UI element with a check box and message.</returns>
        private UIElement GetCheckBox(string reportData)
        {
            // The label text wraps within the cell width and uses the report text style.
            var checkBox = new CheckBox();
            var textBlock = new TextBlock();
            textBlock.Text = reportData;
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.Style = this.TextBlockTextStyle;
            checkBox.Content = textBlock;
            checkBox.Margin = new Thickness(0, 5, 0, 0);
            // Left unchecked so the printed form shows an empty box for the reader to mark.
            checkBox.IsChecked = false; 
            return checkBox;
        }

        /// <summary>Get the warning message with a warning icon.</summary>
        /// <param name="warningMessage">The warning message.</param>
        /// <returns>The UI element with warning icon and warning message.</returns>
        private static UIElement GetWarningMessage(string warningMessage)
        {
            // The message text is shown through the resource style named below, looked up by key
            // through ReportUtility.
            ContentControl warningMessageUi = new ContentControl(); 
            warningMessageUi.Content = warningMessage;
            warningMessageUi.Style = ReportUtility.GetResource<Style>("ErrorMessageWithExclamationIcon");
            return warningMessageUi;
        }

        /// <summary>Return Element with Tooltip from TextBlock.</summary>
        /// <param name="textToTruncate">Text that was trunacted.</param>
        /// <returns>The UI element for label.</returns>
        private Label GetTruncatedTextAsTextBlock(string textToTruncate)
        {
            Label truncatedTextLabel = new Label();
            // Negative top padding moves the text up 2 units inside the Label.
            truncatedTextLabel.Padding = new Thickness(0, -2, 0, 0);
            var textBlock = new TextBlock();
            textBlock.Text = textToTruncate;
            // No wrapping plus character ellipsis keeps each value on one line and cuts long
            // values with an ellipsis at the cell edge, so contact detail rows keep a single line
            // each.
            textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            textBlock.TextWrapping = TextWrapping.NoWrap;
            textBlock.Style = this.TextBlockTextStyle;
            truncatedTextLabel.Content = textBlock;
            return truncatedTextLabel;
        }

        /// <summary>
        /// Fills the report style.
        /// </summary>
        private void FillReportStyle()
        {
            // Both styles read the same font size and family keys; cells are justified, text
            // blocks are left-aligned, and only the text block style sets a black foreground.
            this.FillReportStyleForTableCell();
            this.FillReportStyleForTextBlock();
        }

        /// <summary>
        /// Fills the report style for TableCell.
        /// </summary>
        private void FillReportStyleForTableCell()
        {
            // Table Cell style
            this.CellTextStyle = new Style(typeof(TableCell));
            this.CellTextStyle.Setters.Add(new Setter(TableCell.FontSizeProperty, ReportUtility.GetFontSize("ProjectInformationReportFontStyle")));
            this.CellTextStyle.Setters.Add(new Setter(TableCell.FontFamilyProperty, ReportUtility.GetFontFamily("ReportFontFamilyStyle")));
            this.CellTextStyle.Setters.Add(new Setter(TableCell.TextAlignmentProperty, TextAlignment.Justify));
        }

        /// <summary>
        /// Fills the report style for TextBlock.
        /// </summary>
        private void FillReportStyleForTextBlock()
        {
            // TextBlock style
            this.TextBlockTextStyle = new Style(typeof(TextBlock));
            this.TextBlockTextStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, ReportUtility.GetFontSize("ProjectInformationReportFontStyle")));
            this.TextBlockTextStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, ReportUtility.GetFontFamily("ReportFontFamilyStyle")));
            this.TextBlockTextStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Left));
            this.TextBlockTextStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brushes.Black));
        }

        /// <summary>
        /// Creates the project information table.
        /// </summary>
        /// <returns>The project information table.</returns>
        private Table CreateStandardTextBlock()
        {
            // Label and text columns split the width 1.1 to 4.5, so labels get about 20% (1.1 /
            // 5.6).
            Table projectInformationTable = new Table();
            projectInformationTable.TextAlignment = TextAlignment.Left;
            DataTable dt = this.GetStandardTextDataTable();

            projectInformationTable.RowGroups.Add(new TableRowGroup());

            projectInformationTable.Columns.Add(new TableColumn() { Width = new GridLength(1.1, GridUnitType.Star) });
            projectInformationTable.Columns.Add(new TableColumn() { Width = new GridLength(4.5, GridUnitType.Star) });

            // Section options are a flags value from a user-local preference;
            // CreateApprovalAndContactsBlock and IsPrintPreviewPageBlank read the same preference
            // again.
            var projectInformationSectionOptions = (ProjectInformationSectionOptions)PreferenceManager.Instance.GetPreferenceValue(
                projectInformationReportSectionOptionsPreferenceGroup,
                projectInformationSectionOptionsPreferenceName,
                PreferenceTypes.UserLocalPreference);

            // One-based counter compared with the row count to find the last data row.
            int rowNumber = 1;
            // The AND keeps only this bit, so the rows appear whenever it is set, whatever other
            // bits are set; with it clear the table is returned without rows and IsEmpty is left
            // alone.
            if ((projectInformationSectionOptions & ProjectInformationSectionOptions.ShowStatusRevisionInformation) == ProjectInformationSectionOptions.ShowStatusRevisionInformation)
            {
                IsEmpty = false;
                // The full-width revision heading row is added only in the submittal phase; the
                // data rows follow in every phase.
                if (this.project.ProjectPhase == ProjectPhaseType.Submittal)
                {
                    projectInformationTable.RowGroups[0].Rows.Add(this.GetFirstRow(languageManager.GetString(I18NStringKey.RevisionInformationLabel, ReportUtilities.ReportCultureInfo)));
                }

                foreach (DataRow item in dt.Rows)
                {
                    TableRow tableRow = new TableRow();

                    tableRow.Cells.Add(this.GetDataCell(item["LabelColumn"].ToString()));

                    // Every text cell except the last gets the 8-unit bottom margin, e.g. with a
                    // project number there are 7 rows, so rows 1 to 6 are spaced and row 7 is not.
                    if (rowNumber != dt.Rows.Count)
                    {
                        tableRow.Cells.Add(this.GetDataCellWithBottomMargin(item["TextColumn"].ToString()));
                    }
                    else
                    {
                        tableRow.Cells.Add(this.GetDataCell(item["TextColumn"].ToString()));
                    }

                    projectInformationTable.RowGroups[0].Rows.Add(tableRow);
                    rowNumber++;
                }
            }

            return projectInformationTable;
        }

        /// <summary>
        /// Gets the first row for project information report.
        /// </summary>
        /// <param name="data">Data for the row.</param>
        /// <returns>Row element ready to put in a table.</returns>
        private TableRow GetFirstRow(string data)
        {
            var tableRow = new TableRow();
            var firstColumn = this.GetDataCellWithBottomMargin(data);

            // Spans both the label and text columns so the heading runs full width.
            firstColumn.ColumnSpan = 2;
            tableRow.Cells.Add(firstColumn);

            return tableRow;
        }
        
        /// <summary>
        /// Creates the printed name date table.
        /// </summary>
        /// <returns>The printed name date table.</returns>
        private Table CreatePrintedNameAndDateTextBlock()
        {
            Table table = new Table();

            // Adds table rows.
            TableRow tableRow;
            table.RowGroups.Add(new TableRowGroup());

            tableRow = new TableRow();
            // Printed name and date labels sit side by side, split 2 to 1; the approval block
            // nests this table below the signature label.
            table.Columns.Add(new TableColumn() { Width = new GridLength(2D, GridUnitType.Star) });
            table.Columns.Add(new TableColumn() { Width = new GridLength(1D, GridUnitType.Star) });
            tableRow.Cells.Add(this.GetDataCell(languageManager.GetString(I18NStringKey.PrintedNameLabel, ReportUtilities.ReportCultureInfo)));
            tableRow.Cells.Add(this.GetDataCell(languageManager.GetString(I18NStringKey.DateLabel, ReportUtilities.ReportCultureInfo)));
            table.RowGroups[0].Rows.Add(tableRow);

            return table;
        }

        /// <summary>
        /// Creates the approval block table.
        /// </summary>
        /// <returns>The approval block table.</returns>
        private Table CreateApprovalBlockTable()
        {
            Table approvalBlockTable = new Table();
            approvalBlockTable.RowGroups.Add(new TableRowGroup());
            approvalBlockTable.BorderBrush = Brushes.Black;
            approvalBlockTable.BorderThickness = new Thickness(1.0);
            approvalBlockTable.Margin = new Thickness(0);
            approvalBlockTable.Padding = new Thickness(0);
            // Narrow gutter columns on both sides of a wide middle column (0.02 : 0.99 : 0.02)
            // keep content off the border; each content row puts an empty cell in each gutter.
            approvalBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(0.02, GridUnitType.Star) });
            approvalBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(0.99, GridUnitType.Star) });
            approvalBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(0.02, GridUnitType.Star) });

            TableRow tableRow = new TableRow();
            TableCell tableCell;
            tableCell = this.GetDataCell(languageManager.GetString(I18NStringKey.DrawingApproval, ReportUtilities.ReportCultureInfo));
            // Top padding of 5 keeps the heading off the top border.
            tableCell.Padding = new Thickness(0, 5, 0, 0);
            tableCell.TextAlignment = TextAlignment.Left;
            tableRow.Cells.Add(this.GetEmptyCell(1));
            tableRow.Cells.Add(tableCell);
            tableRow.Cells.Add(this.GetEmptyCell(1));

            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();

            tableRow.Cells.Add(this.GetEmptyCell(1));
            // Three unchecked options for the client to mark on the printed page.
            tableRow.Cells.Add(this.GetDataCell(this.GetCheckBox(languageManager.GetString(I18NStringKey.ApprovedAsIs, ReportUtilities.ReportCultureInfo))));
            tableRow.Cells.Add(this.GetEmptyCell(1));
            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetEmptyCell(1));
            tableRow.Cells.Add(this.GetDataCell(this.GetCheckBox(languageManager.GetString(I18NStringKey.ApprovedWithCorrections, ReportUtilities.ReportCultureInfo))));
            tableRow.Cells.Add(this.GetEmptyCell(1));
            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetEmptyCell(1));
            tableRow.Cells.Add(this.GetDataCell(this.GetCheckBox(languageManager.GetString(I18NStringKey.ApprovedWithNotedExceptions, ReportUtilities.ReportCultureInfo))));
            tableRow.Cells.Add(this.GetEmptyCell(1));
            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            // Spacer rows span all three columns with a fixed line height; these two together
            // leave the gap above the signature label.
            tableRow.Cells.Add(this.GetEmptyCellWithLineHeight(3, 5));
            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetEmptyCellWithLineHeight(3, 10));
            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetEmptyCell(1));
            tableRow.Cells.Add(this.GetDataCell(languageManager.GetString(I18NStringKey.SignatureLabel, ReportUtilities.ReportCultureInfo)));
            tableRow.Cells.Add(this.GetEmptyCell(1));
            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetEmptyCellWithLineHeight(3, 10));
            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();

            tableCell = new TableCell(this.CreatePrintedNameAndDateTextBlock());
            // The nested name and date table spans the middle and right columns, so this row has
            // only the left gutter cell.
            tableCell.ColumnSpan = 2;

            tableRow.Cells.Add(this.GetEmptyCell(1));
            tableRow.Cells.Add(tableCell);

            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetEmptyCellWithLineHeight(3, 10));
            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            tableCell = this.GetDataCell(languageManager.GetString(I18NStringKey.CompanyNameLabel, ReportUtilities.ReportCultureInfo));
            // Bottom padding of 5 keeps the last label off the bottom border.
            tableCell.Padding = new Thickness(0, 0, 0, 5);
            tableRow.Cells.Add(this.GetEmptyCell(1));
            tableRow.Cells.Add(tableCell);
            tableRow.Cells.Add(this.GetEmptyCell(1));

            approvalBlockTable.RowGroups[0].Rows.Add(tableRow);

            return approvalBlockTable;
        }

        /// <summary>
        /// Creates the contact block table.
        /// </summary>
        /// <returns>The contact block table.</returns>
        private Table CreateBelridorContactsContainerTable()
        {
            Table belridorContactBlockTable = new Table();
            TableRow tableRow = new TableRow();
            belridorContactBlockTable.RowGroups.Add(new TableRowGroup());

            // Caption, narrow gap and value columns at 0.9 : 0.05 : 1.0; the representative table
            // uses the same split.
            belridorContactBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(0.9, GridUnitType.Star) });
            belridorContactBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(0.05, GridUnitType.Star) });
            belridorContactBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(1.0, GridUnitType.Star) });

            // Manufacturer contacts match when Description equals the string
            // BelridorEnum.GetValueString returns for the Manufacturer value with
            // I18NInformationAttribute; the query is deferred, so it runs again on each Count and
            // First call.
            var contacts = from c in this.project.ContactInformationModelViewCollection
                           where c.Description == BelridorEnum.GetValueString(ContactDescriptionType.Manufacturer, typeof(I18NInformationAttribute), null)
                           select c;

            // With no match the row still holds three empty cells, so the table keeps its shape
            // and the caption is not printed.
            if (contacts.Count() > 0)
            {
                tableRow.Cells.Add(this.GetDataCell(languageManager.GetString(I18NStringKey.BelridorContacts, ReportUtilities.ReportCultureInfo)));
                tableRow.Cells.Add(this.GetEmptyCell(1));
                tableRow.Cells.Add(this.GetDataCell(this.CreateBelridorContactsListTable(contacts)));
            }
            else
            {
                tableRow.Cells.Add(this.GetEmptyCell(1));
                tableRow.Cells.Add(this.GetEmptyCell(1));
                tableRow.Cells.Add(this.GetEmptyCell(1));
            }

            belridorContactBlockTable.RowGroups[0].Rows.Add(tableRow);

            return belridorContactBlockTable;
        }

        /// <summary>
        /// Creates the Belridor Representative Container Table. 
        /// </summary>
        /// <returns>The Representative Container Table.</returns>
        private Table CreateBelridorRepresentativeContainerTable()
        {
            Table belridorRepresentativeBlockTable = new Table();
            TableRow tableRow = new TableRow();
            belridorRepresentativeBlockTable.RowGroups.Add(new TableRowGroup());

            belridorRepresentativeBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(0.9, GridUnitType.Star) });
            belridorRepresentativeBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(0.05, GridUnitType.Star) });
            belridorRepresentativeBlockTable.Columns.Add(new TableColumn() { Width = new GridLength(1.0, GridUnitType.Star) });

            // Representatives are matched against the enum name from ToString, unlike the
            // manufacturer filter above.
            var reps = from c in this.project.ContactInformationModelViewCollection
                       where c.Description == ContactDescriptionType.Representative.ToString()
                       select c;

            if (reps.Count() > 0)
            {
                tableRow.Cells.Add(this.GetDataCell(languageManager.GetString(I18NStringKey.BelridorRepresentative, ReportUtilities.ReportCultureInfo)));
                tableRow.Cells.Add(this.GetEmptyCell(1));
                tableRow.Cells.Add(this.GetDataCell(this.CreateBelridorRepresentativeDetailTable(reps)));
            }
            else
            {
                tableRow.Cells.Add(this.GetEmptyCell(1));
                tableRow.Cells.Add(this.GetEmptyCell(1));
                tableRow.Cells.Add(this.GetEmptyCell(1));
            }

            belridorRepresentativeBlockTable.RowGroups[0].Rows.Add(tableRow);

            return belridorRepresentativeBlockTable;
        }

        /// <summary>
        /// Creates the contacts list table.
        /// </summary>
        /// <param name="belridorContacts">The contact information model view collection.</param>
        /// <returns>The contacts list table.</returns>
        private Table CreateBelridorContactsListTable(IEnumerable<ContactInformationModelView> belridorContacts)
        {
            Table belridorContactsList = new Table();
            belridorContactsList.RowGroups.Add(new TableRowGroup());
            belridorContactsList.Margin = new Thickness(0);
            belridorContactsList.Padding = new Thickness(0);

            // Only the first manufacturer contact's name is shown, even when several match.
            if (belridorContacts.Count() > 0)
            {
                ContactInformationModelView contact;
                TableRow tableRow;

                contact = belridorContacts.First();
                tableRow = new TableRow();
                tableRow.Cells.Add(this.GetDataCell(this.GetTruncatedTextAsTextBlock(contact.ContactName)));
                belridorContactsList.RowGroups[0].Rows.Add(tableRow);
            }

            return belridorContactsList;
        }

        /// <summary>
        /// Creates the Belridor Representative details Table.
        /// </summary>
        /// <param name="belridorReps">The Belridor Representative List.</param>
        /// <returns>The Belridor Representative details Table.</returns>
        private Table CreateBelridorRepresentativeDetailTable(IEnumerable<ContactInformationModelView> belridorReps)
        {
            Table belridorRepsDetail = new Table();
            belridorRepsDetail.RowGroups.Add(new TableRowGroup());
            belridorRepsDetail.Margin = new Thickness(0);
            belridorRepsDetail.Padding = new Thickness(0);

            TableRow tableRow;

            // Detail shown in 3 title address equivalent divide by 3.
            double contentWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin;
            // One third of the content width, minus 2% of the width, divided by 7 and rounded by
            // Convert.ToInt32 to the nearest integer (ties to even), e.g. width 700 gives (233.33
            // − 14) / 7 ≈ 31.33, so 31.
            int maxAddressLinesToPrint = Convert.ToInt32(((contentWidth / 3) - (contentWidth / 100 * 2)) / 7);

            if (belridorReps.Count() > 0)
            {
                // Only the first representative is shown: name, company, address when present,
                // phone and fax, one truncated line each.
                ContactInformationModelView contact = belridorReps.First();
                tableRow = new TableRow();
                tableRow.Cells.Add(this.GetDataCell(this.GetTruncatedTextAsTextBlock(contact.ContactName)));
                belridorRepsDetail.RowGroups[0].Rows.Add(tableRow);

                tableRow = new TableRow();
                tableRow.Cells.Add(this.GetDataCell(this.GetTruncatedTextAsTextBlock(contact.Company)));
                belridorRepsDetail.RowGroups[0].Rows.Add(tableRow);

                // The address row is skipped when Address is null, leaving four rows.
                if (contact.Address != null)
                {
                    tableRow = new TableRow();
                    tableRow.Cells.Add(this.GetDataCell(this.GetTruncatedTextAsTextBlock(AddressDisplayHelper.DisplayAddressInThreeLines(contact.Address, maxAddressLinesToPrint))));
                    belridorRepsDetail.RowGroups[0].Rows.Add(tableRow);
                }

                tableRow = new TableRow();
                tableRow.Cells.Add(this.GetDataCell(this.GetTruncatedTextAsTextBlock(contact.PhoneNumber)));
                belridorRepsDetail.RowGroups[0].Rows.Add(tableRow);

                tableRow = new TableRow();
                tableRow.Cells.Add(this.GetDataCell(this.GetTruncatedTextAsTextBlock(contact.FaxNumber)));
                belridorRepsDetail.RowGroups[0].Rows.Add(tableRow);
            }

            return belridorRepsDetail;
        }

        /// <summary>
        /// Creates the approval block and contacts information blocks.
        /// </summary>
        /// <returns>The approval blocks and contacts information blocks table.</returns>
        private Table CreateApprovalAndContactsBlock()
        {
            // One-column table stacking, top to bottom, the warning or approval block, the
            // manufacturer contact and the representative.
            Table table = new Table();
            TableRow tableRow = new TableRow();
            table.RowGroups.Add(new TableRowGroup());
            var projectInformationSectionOptions = (ProjectInformationSectionOptions)PreferenceManager.Instance.GetPreferenceValue(
                projectInformationReportSectionOptionsPreferenceGroup,
                projectInformationSectionOptionsPreferenceName,
                PreferenceTypes.UserLocalPreference);

            // In bid or design phase the warning replaces the approval block whatever the
            // preference says, and showing it does not clear IsEmpty.
            if (this.project.ProjectPhase.IsBidOrDesignPhase)
            {
                tableRow.Cells.Add(this.GetDataCell(GetWarningMessage(languageManager.GetString(I18NStringKey.BidDrawingWarningMsg, ReportUtilities.ReportCultureInfo))));
                table.RowGroups[0].Rows.Add(tableRow);
            }
            else
            {
                // Outside bid or design phase the approval block appears only when its flag bit is
                // set; with it clear the first row is left out.
                if ((projectInformationSectionOptions & ProjectInformationSectionOptions.ShowRevisionApprovalBlock) == ProjectInformationSectionOptions.ShowRevisionApprovalBlock)
                {
                    IsEmpty = false;
                    tableRow.Cells.Add(this.GetDataCell(this.CreateApprovalBlockTable()));
                    table.RowGroups[0].Rows.Add(tableRow);
                }
            }

            // The contact and representative rows are always added, even when they hold only empty
            // cells.
            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetDataCell(this.CreateBelridorContactsContainerTable()));
            table.RowGroups[0].Rows.Add(tableRow);

            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetDataCell(this.CreateBelridorRepresentativeContainerTable()));
            table.RowGroups[0].Rows.Add(tableRow);

            return table;
        }

        /// <summary>
        /// Creates the print preview second page.
        /// </summary>
        public void CreatePrintPreviewPage()
        {
            Table pageTable = new Table();
            TableRow tableRow = new TableRow();

            // Thin outer gutters (0.025), the standard text block (4.8), a gap (0.05) and the
            // approval and contacts column (2.45); of 7.35 stars the text block gets about 65% and
            // the right column about 33%.
            pageTable.Columns.Add(new TableColumn() { Width = new GridLength(0.025, GridUnitType.Star) });
            pageTable.Columns.Add(new TableColumn() { Width = new GridLength(4.8, GridUnitType.Star) });
            pageTable.Columns.Add(new TableColumn() { Width = new GridLength(0.05, GridUnitType.Star) });
            pageTable.Columns.Add(new TableColumn() { Width = new GridLength(2.45, GridUnitType.Star) });
            pageTable.Columns.Add(new TableColumn() { Width = new GridLength(0.025, GridUnitType.Star) });

            if (pageTable.RowGroups.Count == 0)
            {
                pageTable.RowGroups.Add(new TableRowGroup());
            }

            // 10 units of space above the page table.
            pageTable.Margin = new Thickness(0, 10, 0, 0);

            tableRow = new TableRow();
            tableRow.Cells.Add(this.GetEmptyCell(1));
            tableRow.Cells.Add(this.GetDataCell(this.CreateStandardTextBlock()));
            tableRow.Cells.Add(this.GetEmptyCell(1));
            tableRow.Cells.Add(this.GetDataCell(this.CreateApprovalAndContactsBlock()));
            tableRow.Cells.Add(this.GetEmptyCell(1));

            pageTable.RowGroups[0].Rows.Add(tableRow);

            // The whole table is built before the blank check; when the page is blank it is simply
            // not added to the document.
            if (!this.IsPrintPreviewPageBlank())
            {
                this.ReportDocument.FlowDocument.Blocks.Add(pageTable);
            }
        }

        /// <summary>
        /// Checks if there is content to display on the project information page.
        /// </summary>
        /// <returns>Returns true if neither the approval block nor the revision information is selected and there are no contractors or representatives. Returns false otherwise.</returns>
        private bool IsPrintPreviewPageBlank()
        {
            // The page is blank only when both the approval block and status/revision bits are
            // clear and there is no contractor and no representative contact; manufacturer and
            // other contacts do not count.
            bool result = false;
            var projectInformationSectionOptions = (ProjectInformationSectionOptions)PreferenceManager.Instance.GetPreferenceValue(
                projectInformationReportSectionOptionsPreferenceGroup,
                projectInformationSectionOptionsPreferenceName,
                PreferenceTypes.UserLocalPreference);

            if ((((projectInformationSectionOptions & ProjectInformationSectionOptions.ShowRevisionApprovalBlock) != ProjectInformationSectionOptions.ShowRevisionApprovalBlock) &&
                ((projectInformationSectionOptions & ProjectInformationSectionOptions.ShowStatusRevisionInformation) != ProjectInformationSectionOptions.ShowStatusRevisionInformation)))
            {
                // Contacts are matched by comparing Description with the enum name from ToString.
                var allContacts = this.project.ContactInformationModelViewCollection;

                // get all representative contact info
                var belridorRepresentativeCollection = from contact in allContacts
                                                     where contact.Description == ContactDescriptionType.Representative.ToString()
                                                     select contact;

                // get all contractor contact info
                var contractorCollection = from contact in allContacts
                                           where contact.Description == ContactDescriptionType.Contractor.ToString()
                                           select contact;

                // if there are no contractors or representatives, the page is blank;
                if (contractorCollection.Count(c => true) < 1 && belridorRepresentativeCollection.Count(c => true) < 1)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the contacts list table.
        /// </summary>
        private void CreateContactsListTable()
        {
            // Products that need a primary installer get two cards per row with the primary
            // installer first; all others fall through to the three-per-row layout below.
            if (GulliverConfiguration.Instance.ProductType.IsPrimaryInstallerContactInfoRequired())
            {
                // get "primary" contact, then get all other types of contacts.
                List<ContactInformationModelView> sortedContactCollection = new List<ContactInformationModelView>();

                // add primary contact first, but if there is no primary contact, the function FirstOrDefault
                // would return null.  so won't include in list.
                ContactInformationModelView primaryContact = project.ContactInformationModelViewCollection
                    .FirstOrDefault(contact => contact.IsPrimaryInstaller);
                if (primaryContact != null)
                {
                    sortedContactCollection.Add(primaryContact);
                }

                // now add all the other contact types.
                var remainingContacts = project.ContactInformationModelViewCollection
                    .Where(contact => contact.IsPrimaryInstaller == false)
                    .OrderBy(contact => contact.Description)
                    .ToList();

                // Only the first primary installer found is kept; the filter above drops any
                // further contacts flagged as primary installer, and the rest follow in
                // Description order.
                sortedContactCollection.AddRange(remainingContacts);

                WrapPanel contactListWrapPanel = null;
                // A new page panel starts every 6 contacts, e.g. 13 contacts open pages at indices
                // 0, 6 and 12, giving 3 pages with the last holding one card.
                for (int iContact = 0; iContact < sortedContactCollection.Count(); iContact++)
                {
                    if (iContact % 6 == 0)
                    {
                        contactListWrapPanel = CreateAndAddContactPage();
                    }

                    ContactInformationModelView contactInformationModelView = sortedContactCollection[iContact];
                    ContactsList contactList = new ContactsList() { Margin = new Thickness(ContactsListMargin) };
                    // Each card is a third of the panel height minus 3.5% of the panel width, e.g.
                    // 900 high and 700 wide gives 300 − 24.5 = 275.5; with its 5-unit margins
                    // three cards take 856.5, which fits.
                    contactList.Height = contactListWrapPanel.Height / 3 - contactListWrapPanel.Width / 100 * 3.5;
                    //  Width divided by 2 to display 2 contact per row
                    contactList.Width = contactListWrapPanel.Width / 2 - contactListWrapPanel.Width / 100 * 2.5;
                    // The card shows the contact through data binding on DataContext.
                    contactList.DataContext = contactInformationModelView;

                    // The panel stacks cards down a column and then wraps to the next, so three
                    // cards per column and two columns make the six per page.
                    contactListWrapPanel.Children.Add(contactList);
                }

                // Returning here keeps the three-per-row layout below from also running.
                return; 
            }

            // This layout leaves out primary installer contacts entirely and orders the rest by
            // Description.
            ContactInformationModelView[] sortedContactCollectionArray =
                this.project.ContactInformationModelViewCollection.Where(contact => contact.IsPrimaryInstaller == false)
                .OrderBy(contact => contact.Description).ToArray<ContactInformationModelView>();
            
            WrapPanel contactListWrapPanelArray = null;

            for (int iContact = 0; iContact < sortedContactCollectionArray.Count(); iContact++)
            {
                // A new page every 9 contacts: three columns of three cards.
                if (iContact % 9 == 0)
                {
                    contactListWrapPanelArray = CreateAndAddContactPage();
                }

                ContactInformationModelView contactInformationModelView = sortedContactCollectionArray[iContact];
                ContactsList contactList = new ContactsList() { Margin = new Thickness(ContactsListMargin) };
                contactList.Height = contactListWrapPanelArray.Height / 3 - contactListWrapPanelArray.Width / 100 * 3.5;

                //// Width divided by 3 to display 3 contact per row
                contactList.Width = contactListWrapPanelArray.Width / 3 - contactListWrapPanelArray.Width / 100 * 2.0;

                // Width was a third of the panel width minus 2% of it, e.g. 700 gives 233.33 − 14
                // = 219.33; with 5-unit margins three cards take about 688, within 700.
                contactList.DataContext = contactInformationModelView;
                contactListWrapPanelArray.Children.Add(contactList);
            }
        }

        /// <summary>
        /// Creates the contact page.
        /// </summary>
        /// <returns>The wrap panel page.</returns>
        private WrapPanel CreateAndAddContactPage()
        {
            // Vertical orientation fills each column top to bottom before moving right.
            WrapPanel contactListPageWrapPanel = new WrapPanel() 
            { 
                Orientation = Orientation.Vertical, 
                Margin = new Thickness(ContactsWrapPanelLeftRightMargin, ContactsWrapPanelTopBottomMargin, ContactsWrapPanelLeftRightMargin, ContactsWrapPanelTopBottomMargin),
            };

            // The panel is sized to the full content area above the footer, so one panel fills one
            // printed page.
            contactListPageWrapPanel.Width = this.PageSize.Width - this.LeftMargin - this.RightMargin;
            contactListPageWrapPanel.Height = this.PageSize.Height - this.TopMargin - this.BottomMargin - this.footerHeight;
            Block dataBlock = ReportDocument.CreateDataBlock(contactListPageWrapPanel);

            // For the product types matched by IsQuantumResiOrRadioRa3, which never add the
            // information page, BreakPageBefore is left as CreateDataBlock made it.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                // The start of this page must always begin on a new page. So add page break unless its the first
                // actual page of the document.
                if (this.IsPrintPreviewPageBlank() == false)
                {
                    // The check answers the same for every panel, so when the information page
                    // exists each contact page, not only the first, starts on a new page.
                    dataBlock.BreakPageBefore = true;
                }
                else
                {
                    dataBlock.BreakPageBefore = false;
                }
            }

            dataBlock.TextAlignment = TextAlignment.Left;
            // Each panel is appended as its own block, so pages follow in contact order.
            this.ReportDocument.FlowDocument.Blocks.Add(dataBlock);

            return contactListPageWrapPanel;
        }
    }
}
