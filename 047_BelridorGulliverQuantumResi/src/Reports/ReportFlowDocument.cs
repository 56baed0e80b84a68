/*
 * Builds a WPF FlowDocument report from lists of row objects and per-column IReportColumnAccessor
 * instances, turning each value into a paragraph-hosted UI element inside table cells. Every add
 * method measures what it inserts and adds it to RunningHeight. It then compares availableHeight
 * minus RunningHeight with the next block's height to decide when to start a new table after a
 * column or page break. The current table field, the optional column container and RunningHeight
 * are shared state: most methods write into whichever table was created last, so a table with
 * matching columns must exist before rows are added, and breaks reset the running height.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Class to report Flow Document.
    /// </summary>
    [BelridorLogging]  public class ReportFlowDocument
    {
        #region Constants

        /// <summary>
        /// Starting and reset value of the running height. Because it is negative, it grants 29
        /// extra units to the first fit check before GenerateNewGroupTable clamps the running
        /// height back to 0. The pageBreakNotRequired overload of AddRowsInGroup also adds it after
        /// generating a table on a new page.
        /// </summary>
        private const double RunningHeightAdjustmentForOneRow = -29;
        /// <summary>
        /// Line height given to a paragraph that ends in an explicit LineBreak in
        /// CreateDataBlockWithLineBreak, so the trailing break takes only a small gap.
        /// </summary>
        private const double LineHeight = 5;
        /// <summary>
        /// Factor applied to any finite width before text is measured from a Run in
        /// CalculateCellHeight, so a width of 100 is measured as 127.1; unbounded widths are left
        /// as they are.
        /// </summary>
        private const double FontglyphPaddingForWidth = 1.271;
        /// <summary>
        /// Factor applied to every text height measured from a Run in CalculateCellHeight: a 30
        /// unit measurement becomes 28.8.
        /// </summary>
        private const double RowHeightMargin = 0.96;
        /// <summary>
        /// Used as a font size rather than as a height: it is the default size for CreateDataBlock
        /// text, for group header rows and for strings in wrap panels.
        /// </summary>
        private const double ReportTitleHeight = 12.0;
        /// <summary>
        /// Keys of localized strings, resolved at run time through the I18N reader or
        /// VisualIdManager; only the keys are held here, and the text is looked up when a row or
        /// disclaimer is built.
        /// </summary>
        private const int PriceMissingStringId = 12391;
        private const int HWQSDisclaimerStringId = 29763;
        private const int DisclaimerStringId = 16644;
        private const int ServiceDisclaimerStringId = 37536;
        private const int NoteForCustomEngravedDevicesStringId = 25434;
        private const int DefaultAddendumTextStringId = 14974;
        private const int DefaultNonIpBasedAddendumTextStringId = 7641;
        private const int TotalStringId = 15694;
        private const int PriceLeadTimeGenericMessageStringId = 35162;
        private const int LeadTimeAndPriceReportMessageStringId = 35185;
        private const int LeadTimeOnlyMessageStringId = 35186;
        private const int PriceOnlyMessageStringId = 16639;
        /// <summary>
        /// Extra space added to the measured header rows in the two-column AddRowsInGroup overload
        /// before its fit check.
        /// </summary>
        private const double ReportInfoMargin = 16;
        /// <summary>
        /// Added to the running height after an addendum table that has a header block, or whose
        /// style is the top-margin addendum style.
        /// </summary>
        private const int Margin = 20;
        /// <summary>
        /// Cell padding and border that GetMaxContentHeightInRow subtracts from a fixed column
        /// width before measuring and adds back afterwards; GetVerticalHeaderHeight adds both to
        /// the measured height as well.
        /// </summary>
        private const uint baseTableCellPadding = 6;
        private const uint baseTableBorderThickness = 1;
        /// <summary>
        /// Table that the row, total and disclaimer methods write into. It is replaced whenever a
        /// group table, a new section or a page break is created, so rows always land in the most
        /// recently created table.
        /// </summary>
        private Table table;
        /// <summary>
        /// Height assumed for a column header by the page-fit checks; it is added to a row height
        /// to decide whether a header and one row still fit.
        /// </summary>
        private double headerHeight = 66;
        /// <summary>
        /// Widths keyed by accessor Name, used instead of the column width whenever a column is
        /// Auto or Star sized, since those give no fixed value to measure against. CreateTableRow
        /// reads it for every column regardless of width type.
        /// </summary>
        private ThreadSafeDictionary<string, double> columnDictionary;
        /// <summary>
        /// When true, AddCellInRow derives a cell's row span from how many items remain in the list
        /// from that item on, instead of from the item itself, and grouped items are fetched with
        /// the same flag.
        /// </summary>
        public bool RowSpanCalc = false;
        /// <summary>
        /// Extra height added to a category cell whose vertical header is taller than the product
        /// rows next to it.
        /// </summary>
        private int categoryOffset = 2;
        /// <summary>
        /// Multi-column container that, while set, receives new blocks through GetBlockCollection
        /// and owns the running height; InsertPageBreak clears it.
        /// </summary>
        private ReportColumnContainer columnContainer;
        
        #endregion

        #region properties

        /// <summary>
        /// Must be assigned by the caller before rows are measured; nothing in the constructor
        /// creates it.
        /// </summary>
        public ThreadSafeDictionary<string, double> ColumnDictionary
        {
            get
            {
                return columnDictionary;
            }
            set
            {
                columnDictionary = value;
            }
        }

        /// <summary>
        /// Resource key of the brush drawn for warm-dim colours instead of a computed solid colour.
        /// </summary>
        private const string WarmDimIcon = "WarmDimIconDrawingBrush";

        /// <summary>
        /// Default row height estimate passed as maxRowHeight when generating group tables, and
        /// returned by the measuring helpers for empty input. It is static and writable, so a
        /// change affects every instance.
        /// </summary>
        public static double OneRowHeight = 36;

        /// <summary>
        /// Reads come from the column container while one is active, because that container tracks
        /// height per column; otherwise from the backing field. After InsertColumnContainer, adding
        /// 40 reads the container's value and writes the sum to both container and field.
        /// </summary>
        public double RunningHeight
        {
            get
            {
                if (columnContainer != null)
                {
                    return this.columnContainer.RunningHeight;
                }

                return this.runningHeight;
            }
            // The write is skipped when the value equals the backing field and the container
            // height, if any; otherwise the container, if any, and the field both receive it.
            set
            {
                if (this.runningHeight != value || (this.columnContainer != null && this.columnContainer.RunningHeight != value))
                {
                    if (this.columnContainer != null)
                    {
                        this.columnContainer.RunningHeight = value;
                    }

                    this.runningHeight = value;
                }
            }
        }

        /// <summary>
        /// Running height in a page for monitoring scope occupied in a page.
        /// </summary>  
        private double runningHeight = RunningHeightAdjustmentForOneRow;

        /// <summary>
        /// Style for total rows, looked up once in SetTableStyle; it stays null in test mode.
        /// </summary>
        private Style TotalRowStyle { get; set; }

        /// <summary>
        /// Padding of group header cells in the six-argument GenerateNewGroupTable; set together
        /// with the styles and left at zero thickness in test mode.
        /// </summary>
        public Thickness HeaderMargin { get; set; }

        /// <summary>
        /// Gets and sets the FlowDocument for table reporting.
        /// </summary>
        public FlowDocument FlowDocument { get; private set; }

        /// <summary>
        /// Maps straight onto FlowDocument.ColumnWidth.
        /// </summary>
        public double ContentWidth
        {
            get { return FlowDocument.ColumnWidth; }
            set { FlowDocument.ColumnWidth = value; }
        }

        public double HeaderHeight
        {
            get { return headerHeight; }
            set { headerHeight = value; }
        }

        /// <summary>
        /// When false, the six-argument GenerateNewGroupTable never inserts a break itself,
        /// whatever height remains.
        /// </summary>
        public bool IsExplicitPageBreakRequired { get; set; }

        /// <summary>
        /// Logger shared by all instances; TryFindResource uses it to report failed resource
        /// lookups.
        /// </summary>
        private static ILogger<ReportFlowDocument> Log => BelridorLogging<ReportFlowDocument>.Log;
        
        #endregion properties

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ReportFlowDocument()
        {
            // The document and its first table are created here, so FlowDocument and the table
            // field are never null after construction.
            Initialize();
        }
        #endregion

        #region Private & Protected Methods

        /// <summary>
        /// Initialize the report flow document
        /// </summary>
        private void Initialize()
        {
            //Set up FlowDocument and Table Structure
            FlowDocument = new FlowDocument();
            // Page padding is zeroed, so content starts at the page edge.
            FlowDocument.PagePadding = new Thickness(0);
            // The first table is added straight away, so the row and total methods have a target
            // before any group table or section exists; it has no columns until AddColumns runs.
            table = new Table();
            SetTableStyle(table);
            FlowDocument.Blocks.Add(table);

            // Need to enable Page Break while adding Text in a report in case of Print and Export Quote
            IsExplicitPageBreakRequired = true;
        }

        /// <summary>
        /// Sets the style of the document
        /// </summary>
        /// <param name="table"></param>
        private void SetTableStyle(Table table)
        {
            // In test mode no resources are looked up, so the table style and TotalRowStyle stay
            // null and HeaderMargin keeps its default zero thickness.
            if (!UtilityFunctions.IsInTestMode)
            {
                table.Style = TryFindResource<Style>("ReportTableStyle");
                TotalRowStyle = TryFindResource<Style>("TotalRowStyle");
                HeaderMargin = new Thickness(5, 10, 2, 10);
            }
        }

        /// <summary>
        /// Adds the Project Total Cost
        /// </summary>
        /// <param name="cost"></param>
        private Block CreateProjectCostBlock(TotalCost cost)
        {
            // The price-missing key is always passed, so whether the missing-price text appears
            // depends only on cost.IsPartial.
            return CreateProjectTotalRow(PriceMissingStringId, cost.IsPartial, cost.Description);
        }

        /// <summary>
        /// Add Text to the report.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static Block CreateProjectTotalRow(I18NStringKey missingPriceStringKey, bool isPartial, string description)
        {
            // A grid is built only for a partial total with a key: the localized missing-price
            // text sits centred in the star-sized first column and the description right-aligned
            // in an auto-sized second column. A full total, or a null key, falls back to a plain
            // paragraph holding just the description.
            if (missingPriceStringKey != null && isPartial)
            {
                Grid grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
                Label missingPriceLabel = new Label();
                missingPriceLabel.Content = BelridorI18NReader.GetReader().GetInstance().GetString(missingPriceStringKey, ReportUtilities.ReportCultureInfo);
                missingPriceLabel.Padding = new Thickness(1);
                grid.Children.Add(missingPriceLabel);
                missingPriceLabel.HorizontalAlignment = HorizontalAlignment.Center;
                Grid.SetColumn(missingPriceLabel, 0);
                // The description label is left out for ProductType.Projects, so in that case the
                // partial total shows only the missing-price text.
                if (GulliverConfiguration.Instance.ProductType != ProductType.Projects)
                {
                    Label descriptionLabel = new Label();
                    descriptionLabel.Content = description;
                    descriptionLabel.Padding = new Thickness(1);
                    grid.Children.Add(descriptionLabel);
                    descriptionLabel.HorizontalAlignment = HorizontalAlignment.Right;
                    Grid.SetColumn(descriptionLabel, 1);
                }
                return new BlockUIContainer(grid);
            }
            else
            {
                Paragraph paragraph = new Paragraph();
                paragraph.Inlines.Add(new Run(description));
                return paragraph;
            }
        }

        /// <summary>
        /// Adds the New Group Table Header
        /// </summary>
        /// <param name="accessors"></param>
        /// <param name="availableHeight"></param>
        /// <param name="maxRowHeight"></param>
        /// <returns></returns>
        private Table GenerateNewGroupTable(IList<IReportColumnAccessor> accessors, string groupheader, double availableHeight, double maxRowHeight)
        {
            // Convenience form that applies no grouping to column headers and always shows them.
            return GenerateNewGroupTable(accessors, groupheader, availableHeight, maxRowHeight, ReportGroupBy.Unknown, true);
        }

        /// <summary>
        /// Adds the New Group Table Header
        /// </summary>
        /// <param name="accessors"></param>
        /// <param name="availableHeight"></param>
        /// <param name="maxRowHeight"></param>
        /// <returns></returns>
        private Table GenerateNewGroupTable(IList<IReportColumnAccessor> accessors, string Groupheader, double availableHeight, double maxRowHeight, ReportGroupBy groupByReport, bool showHeader)
        {
            // Space needed for a header plus one row, or the row alone when no accessor wants a
            // column header; with the defaults that is 66 + 36 = 102.
            double requiredHeight = GetRequiredHeight(accessors, maxRowHeight);

            // Adds page break.
            if (IsExplicitPageBreakRequired && availableHeight - RunningHeight < requiredHeight)
            {
                // The break comes before the table is created, so the new table lands in the new
                // column or page. Example: availableHeight 500 and RunningHeight 420 leave 80,
                // less than 102, so a break is inserted.
                InsertBreak();
            }

            // If runningHeight is negative convert it to 0.
            if (RunningHeight < 0)
            {
                // Clamping here means the negative start value only widens the fit check above;
                // height counted for the new table starts from zero.
                RunningHeight = 0;
            }

            // Adds new table Element
            Table table = CreateNewCategoryTable(accessors);
            // Added through GetBlockCollection, so while a column container is active the table
            // goes into the current column rather than the document root.
            this.GetBlockCollection().Add(table);

            Thickness thickness = new Thickness(0);
            double firstRowHeight = 0;
            // The group header cell spans every column; the empty cells added after it keep the
            // row's cell count equal to the column count until RemoveExtraCellsFromTable strips
            // them once the rows are in place.
            if (String.Compare(Groupheader, string.Empty) != 0 && showHeader)
            {
                // Adds group header row and merge all columns
                TableCell groupHeaderCell = new TableCell()
                {
                    Padding = HeaderMargin,
                    FontWeight = FontWeights.Bold
                };
                groupHeaderCell.ColumnSpan = accessors.Count;
                groupHeaderCell.Blocks.Add(CreateDataBlock(Groupheader, thickness, TextAlignment.Left, ReportTitleHeight, ReportUtility.GetFontFamily("ReportFontFamilyStyle")));
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(groupHeaderCell);
                for (int i = 1; i < accessors.Count; i++)
                {
                    TableCell tableCell = new TableCell();
                    tableRow.Cells.Add(tableCell);
                }

                // Measured at unbounded width because the cell spans the whole table.
                firstRowHeight = CalculateCellHeight(groupHeaderCell, int.MaxValue);
                RunningHeight += firstRowHeight;

                table.RowGroups[0].Rows.Add(tableRow);
            }

            // Adds Column Headers

            TableRow columnHeaderRow = CreateColumnHeaderRow();
            // Two header rows are built: the first carries column names or merged group names, the
            // second carries the individual names under a merged header. First-row cells that are
            // not merged span both rows.
            TableRow columnHeaderRowTwo = CreateColumnHeaderRow();

            bool isGroupIsEmpty = true;
            int columnCount = 0;
            double headerCellHeight = 0;
            bool mergedCellFound = false;
            TableCell mergedCell = null;
            foreach (IReportColumnAccessor accessor in accessors)
            {
                // Columns that need no header for this grouping get no header cells at all.
                if (!accessor.GetIfColumnHeaderRequired(groupByReport))
                {
                    isGroupIsEmpty = false;
                    continue;
                }

                if (showHeader)
                {
                    isGroupIsEmpty = true;
                    columnCount++;

                    {

                        TableCell headerCell = new TableCell();
                        headerCell.Style = ReportUtility.GetResource<Style>(accessor.Style);
                        bool isMergedHeader = !string.IsNullOrEmpty(accessor.MergedHeaderName);
                        string headerName = accessor.Name;
                        TextAlignment headerNameAligment = TextAlignment.Left;
                        // A run of accessors sharing a MergedHeaderName shows that name once,
                        // centred, in the first cell of the run; later cells of the run get empty
                        // text because the first cell spans over them. An accessor without a
                        // merged name ends the run.
                        if (isMergedHeader)
                        {
                            if (!mergedCellFound)
                            {
                                headerName = accessor.MergedHeaderName;
                            }
                            else
                            {
                                headerName = string.Empty;
                            }
                            headerNameAligment = TextAlignment.Center;
                        }
                        else
                        {
                            mergedCellFound = false;
                        }

                        headerCell.Blocks.Add(CreateDataBlock(headerName, new Thickness(), headerNameAligment, accessor.FontSize, ReportConstants.ReportRegularFont));

                        if (isMergedHeader)
                        {
                            // Trace for accessors A, B, C, D where B and C share a merged name and
                            // B has IsNextColumnMerged: B's cell starts with span 2, C raises it
                            // to 3, and D, having no merged name, lowers it back to 2. B's cell
                            // then covers B and C while A and D span both rows.
                            if (accessor.IsNextColumnMerged && !mergedCellFound)
                            {
                                headerCell.ColumnSpan = 2;
                                mergedCellFound = true;
                            }

                            if (mergedCell == null)
                            {
                                mergedCell = headerCell;
                            }

                            if (mergedCell != null && mergedCell != headerCell)
                            {
                                mergedCell.ColumnSpan = mergedCell.ColumnSpan + 1;
                            }
                        }
                        else
                        {
                            if (mergedCell != null && mergedCell.ColumnSpan > 1)
                            {
                                mergedCell.ColumnSpan = mergedCell.ColumnSpan - 1;
                            }

                            mergedCell = null;
                            headerCell.RowSpan = 2;
                        }


                        // Second-row cell holds the accessor's own name under a merged header,
                        // otherwise empty text, because the first-row cell above already spans
                        // down over that position.
                        TableCell secondTableCell = new TableCell();
                        secondTableCell.Style = ReportUtility.GetResource<Style>(accessor.Style);
                        secondTableCell.Blocks.Add(this.CreateDataBlock(isMergedHeader ? accessor.Name : string.Empty, new Thickness(), TextAlignment.Left, accessor.FontSize, ReportConstants.ReportRegularFont));

                        columnHeaderRowTwo.Cells.Add(secondTableCell);
                        columnHeaderRow.Cells.Add(headerCell);
                        // Uses the width of the table column at the accessor's index; Auto and
                        // Star widths carry no usable value, so ColumnDictionary supplies the
                        // width instead.
                        GridLength secondTableColumnwidth = table.Columns[accessors.IndexOf(accessor)].Width;
                        double secondTableCellHeight = CalculateCellHeight(headerCell, secondTableColumnwidth.IsAuto || secondTableColumnwidth.IsStar ? ColumnDictionary[accessor.Name] : secondTableColumnwidth.Value);
                        // A merged header occupies both rows, so its height is the sum of both
                        // cells; the tallest column sets headerCellHeight.
                        if (isMergedHeader)
                        {
                            secondTableCellHeight += CalculateCellHeight(secondTableCell, secondTableColumnwidth.IsAuto || secondTableColumnwidth.IsStar ? ColumnDictionary[accessor.Name] : secondTableColumnwidth.Value);
                        }

                        if (headerCellHeight < secondTableCellHeight)
                        {
                            headerCellHeight = secondTableCellHeight;
                        }
                    }

                }
            }

            // When showHeader is false no cells are measured, so 0 is added here.
            RunningHeight += headerCellHeight;
            if (columnCount > 0 && showHeader)
            {
                table.RowGroups[0].Rows.Add(columnHeaderRow);
                table.RowGroups[0].Rows.Add(columnHeaderRowTwo);
            }

            return table;
        }

        /// <summary>
        /// Creates column header row.
        /// </summary>
        /// <returns></returns>
        private TableRow CreateColumnHeaderRow()
        {
            // Shared look of both header rows: light grey background with bold weight and size
            // taken from named resources.
            TableRow columnHeaderRow = new TableRow();
            columnHeaderRow.Background = Brushes.LightGray;
            columnHeaderRow.FontWeight = ReportUtility.GetFontWeight("LargerBoldFontStyle");
            columnHeaderRow.FontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            return columnHeaderRow;
        }

        /// <summary>
        /// Creates New category table for group by report.
        /// </summary>
        /// <param name="accessors"></param>
        /// <returns></returns>
        private Table CreateNewCategoryTable(IList<IReportColumnAccessor> accessors)
        {
            // Columns take the accessor widths computed with no row data, and one empty row group
            // is added so callers can always use RowGroups[0].
            Table table = new Table();
            // The style lookup is skipped in test mode, as in SetTableStyle.
            if (!UtilityFunctions.IsInTestMode)
            {
                table.Style = TryFindResource<Style>("ReportTableStyle");
            }

            foreach (IReportColumnAccessor accessor in accessors)
            {
                TableColumn tableColumn = new TableColumn();
                tableColumn.Width = accessor.GetColumnWidth(null);
                table.Columns.Add(tableColumn);
            }

            if (table.RowGroups.Count == 0)
            {
                table.RowGroups.Add(new TableRowGroup());
            }

            return table;
        }

        /// <summary>
        /// Gets the required height.
        /// </summary>
        /// <param name="accessors"></param>
        /// <param name="maxRowHeight"></param>
        /// <returns></returns>
        private double GetRequiredHeight(IList<IReportColumnAccessor> accessors, double maxRowHeight)
        {
            double requiredHeight;
            if (IsColumnHeaderRequired(accessors))
            {
                requiredHeight = HeaderHeight + maxRowHeight;
            }
            else
            {
                // header height can be assumed as 0 as there is no column header required so the height is equal to number of rows.
                requiredHeight = maxRowHeight;
            }

            return requiredHeight;
        }

        /// <summary>
        /// Checks if column header is required.
        /// </summary>
        /// <param name="accessors"></param>
        /// <returns></returns>
        private bool IsColumnHeaderRequired(IList<IReportColumnAccessor> accessors)
        {
            bool isColumnHeaderRequired = false;
            foreach (IReportColumnAccessor accessor in accessors)
            {
                // Uses the concrete ReportColumnAccessor's parameterless check rather than the
                // grouping-aware one used while building headers; the first accessor that wants a
                // header ends the scan.
                if ((accessor as ReportColumnAccessor).GetIfColumnHeaderRequired())
                {
                    isColumnHeaderRequired = true;
                    break;
                }
            }
            return isColumnHeaderRequired;
        }

        /// <summary>
        /// Add a table with header.
        /// </summary>
        /// <param name="accessors"></param>
        /// <param name="HeaderName"></param>
        /// <param name="Groupheader"></param>
        /// <param name="availableHeight"></param>
        /// <param name="maxRowHeight"></param>
        /// <returns></returns>
        private Table GenerateNewGroupTable(IList<IReportColumnAccessor> accessors, string HeaderName, string Groupheader, double availableHeight, double maxRowHeight)
        {
            // Builds the table first and then decides whether it goes directly into the document
            // or into a new section that forces a page break. This overload always adds to
            // FlowDocument.Blocks, bypassing any column container, and shows the HeaderName row
            // only when it starts a new page.
            Table table = new Table();
            double firstRowHeight = 0;
            // The style is looked up even in test mode; TryFindResource returns null if the lookup
            // fails.
            table.Style = TryFindResource<Style>("ReportTableStyle");

            // Adds column widths.
            foreach (IReportColumnAccessor accessor in accessors)
            {
                TableColumn tableColumn = new TableColumn();
                tableColumn.Width = accessor.GetColumnWidth(null);

                table.Columns.Add(tableColumn);
            }

            if (table.RowGroups.Count == 0)
            {
                table.RowGroups.Add(new TableRowGroup());
            }

            // Adds the new table block or gets a new page.
            if (availableHeight - runningHeight < HeaderHeight + maxRowHeight)
            {
                // Not enough room for HeaderHeight plus one row: with 700 available and 640 used,
                // 60 is less than 102, so the table starts a new page inside a page-breaking
                // section.
                Section section = new Section() { Margin = new Thickness(0), Padding = new Thickness(0), BreakPageBefore = true };
                section.Blocks.Add(table);
                this.FlowDocument.Blocks.Add(section);
                // The running height restarts on the new page before the HeaderName row adds its
                // own height.
                RunningHeight = 0;
                firstRowHeight = AddHeaderRow(accessors, HeaderName, table);
            }
            else
            {
                this.FlowDocument.Blocks.Add(table);
            }

            // Adds group header row and merge all columns

            if (String.Compare(Groupheader, string.Empty) != 0)
            {
                TableCell groupHeaderCell = new TableCell();
                groupHeaderCell.ColumnSpan = accessors.Count;
                // Every occurrence of one localized phrase in the group header is replaced with
                // another before display; both come from VisualIdManager by key.
                Groupheader = Groupheader.Replace(VisualIdManager.GetManager().GetString(DefaultAddendumTextStringId), VisualIdManager.GetManager().GetString(DefaultNonIpBasedAddendumTextStringId));
                groupHeaderCell.Blocks.Add(this.CreateFormattedDataBlock(Groupheader, false));
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(groupHeaderCell);
                tableRow.FontSize = ReportTitleHeight;
                tableRow.FontFamily = ReportUtility.GetFontFamily("ReportFontFamilyStyle");
                for (int i = 1; i < accessors.Count; i++)
                {
                    TableCell tableCell = new TableCell();
                    tableRow.Cells.Add(tableCell);
                }
                // Measured at unbounded width since the cell spans every column.
                firstRowHeight = CalculateCellHeight(groupHeaderCell, int.MaxValue);
                runningHeight += firstRowHeight;
                table.RowGroups[0].Rows.Add(tableRow);
            }

            // Sets column header row.

            TableRow columnHeaderRow = new TableRow();
            columnHeaderRow.Background = Brushes.LightGray;
            columnHeaderRow.FontWeight = ReportUtility.GetFontWeight("LargerBoldFontStyle");
            columnHeaderRow.FontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            int columnCount = 0;
            double headerCellHeight = 0;
            // A single header row here: one cell per accessor with no merging and no row spans;
            // the tallest cell is added to the running height.
            foreach (IReportColumnAccessor accessor in accessors)
            {
                columnCount++;
                TableCell headerCell = new TableCell();
                headerCell.Style = ReportUtility.GetResource<Style>(accessor.Style);
                headerCell.Blocks.Add(this.CreateDataBlock(accessor.Name));
                columnHeaderRow.Cells.Add(headerCell);
                GridLength columnwidth = table.Columns[accessors.IndexOf(accessor)].Width;
                firstRowHeight = CalculateCellHeight(headerCell, columnwidth.IsAuto || columnwidth.IsStar ? ColumnDictionary[accessor.Name] : columnwidth.Value);
                if (headerCellHeight < firstRowHeight)
                {
                    headerCellHeight = firstRowHeight;
                }
            }

            runningHeight += headerCellHeight;
            table.RowGroups[0].Rows.Add(columnHeaderRow);
            return table;
        }

        /// <summary>
        /// Adds the new row at the starting of the new table
        /// </summary>
        /// <param name="accessors"></param>
        /// <param name="HeaderName"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        private double AddHeaderRow(IList<IReportColumnAccessor> accessors, string HeaderName, Table table)
        {
            double firstRowHeight = 0;
            // Returns 0 and adds nothing when HeaderName is empty, so callers may pass
            // string.Empty to leave it out.
            if (String.Compare(HeaderName, string.Empty) != 0)
            {
                // Bottom padding of 5 leaves a gap below the page header text.
                TableCell groupHeaderCell = new TableCell()
                {
                    Padding = new Thickness(0, 0, 0, 5)
                };
                groupHeaderCell.ColumnSpan = accessors.Count;
                groupHeaderCell.Blocks.Add(this.CreateFormattedDataBlock(HeaderName, false));
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(groupHeaderCell);
                tableRow.FontSize = ReportTitleHeight;
                tableRow.FontWeight = FontWeights.Bold;
                tableRow.FontFamily = ReportUtility.GetFontFamily("ReportFontFamilyStyle");
                // Placeholder cells keep one cell per column; RemoveExtraCellsFromTable removes
                // them once the spanning cell is resolved.
                for (int i = 1; i < accessors.Count; i++)
                {
                    TableCell tableCell = new TableCell();
                    tableRow.Cells.Add(tableCell);
                }

                firstRowHeight = CalculateCellHeight(groupHeaderCell, int.MaxValue);
                runningHeight += firstRowHeight;
                table.RowGroups[0].Rows.Add(tableRow);
            }

            return firstRowHeight;
        }

        /// <summary>
        /// Removes the extra cells added in the table.
        /// </summary>
        /// <param name="table"></param>
        private void RemoveExtraCellsFromTable(Table table)
        {
            // Only the first row group is scanned. Cells covered by another cell's column or row
            // span are collected per row index first and removed after the scan, so row and cell
            // indices stay valid while scanning.
            TableRowGroup rowGroup = table.RowGroups[0];
            Dictionary<int, List<TableCell>> cellList = new Dictionary<int, List<TableCell>>();
            for (int i = 0; i < rowGroup.Rows.Count; i++)
            {
                TableRow row = rowGroup.Rows[i];
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    // Example: a header row of three cells whose first cell has ColumnSpan 3 loses
                    // the other two cells; a cell with RowSpan 2 removes the cell at the same
                    // index in the next row.
                    if (row.Cells[j].ColumnSpan > 1)
                    {
                        CalculateExtraCellsForColumnSpan(rowGroup, i, j, cellList);
                    }

                    if (row.Cells[j].RowSpan > 1)
                    {
                        CalculateExtraCellsForRowSpan(rowGroup, i, j, cellList);
                    }
                }
            }

            foreach (int key in cellList.Keys)
            {
                foreach (TableCell cell in cellList[key])
                {
                    rowGroup.Rows[key].Cells.Remove(cell);
                }
            }
        }

        /// <summary>
        /// Calculates the extra cells added due to Column Span
        /// </summary>
        /// <param name="rowGroup"></param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="cellList"></param>
        private void CalculateExtraCellsForColumnSpan(TableRowGroup rowGroup, int rowIndex, int columnIndex, Dictionary<int, List<TableCell>> cellList)
        {
            // Collects up to ColumnSpan - 1 cells following the spanning cell in the same row and
            // recomputes the span from how many were actually present. Example: span 3 with only
            // one cell after it gives one removal and a final span of 2.
            int actualSpan = 1;
            TableRow row = rowGroup.Rows[rowIndex];
            int columnSpan = row.Cells[columnIndex].ColumnSpan;
            int rowSpan = row.Cells[columnIndex].RowSpan;
            for (int i = 1; i < columnSpan; i++)
            {
                if (columnIndex + i >= row.Cells.Count) break;
                TableCell cell = row.Cells[columnIndex + i];
                if (!cellList.ContainsKey(rowIndex))
                {
                    cellList[rowIndex] = new List<TableCell>();
                }

                cellList[rowIndex].Add(cell);
                // Its column span is reset to 1, so when the scan reaches it no further
                // column-span removal starts from it.
                cell.ColumnSpan = 1;
                // When a cell is removed, only it is removed from that row. The rows after that will still have that cell.
                // So the extra cells of such columns show junk values. So row Span is set for that cell.
                cell.RowSpan = rowSpan;
                actualSpan = actualSpan + 1;
            }

            row.Cells[columnIndex].ColumnSpan = actualSpan;
        }

        /// <summary>
        /// Calculates the extra cells added due to Row Span
        /// </summary>
        /// <param name="rowGroup"></param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="cellList"></param>
        private void CalculateExtraCellsForRowSpan(TableRowGroup rowGroup, int rowIndex, int columnIndex, Dictionary<int, List<TableCell>> cellList)
        {
            // Removes the cell at the same index in each of the next RowSpan - 1 rows, stopping at
            // the last row or at a row too short to have that index, and shrinks the span to the
            // rows actually reached. Example: RowSpan 3 on the second-to-last row becomes 2.
            int actualSpan = 1;
            int rowSpan = rowGroup.Rows[rowIndex].Cells[columnIndex].RowSpan;
            for (int i = 1; i < rowSpan; i++)
            {
                if (rowIndex + i >= rowGroup.Rows.Count || rowGroup.Rows[rowIndex + i].Cells.Count <= columnIndex) break;
                if (!cellList.ContainsKey(rowIndex + i))
                {
                    cellList[rowIndex + i] = new List<TableCell>();
                }

                cellList[rowIndex + i].Add(rowGroup.Rows[rowIndex + i].Cells[columnIndex]);
                actualSpan = actualSpan + 1;
            }

            rowGroup.Rows[rowIndex].Cells[columnIndex].RowSpan = actualSpan;
        }

        /// <summary>
        /// Creates a table for the reports keeping column width of columns as a constraint.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="accessors"></param>
        /// <param name="firstRow"></param>
        /// <returns></returns>
        private TableRow CreateTableRow<T>(T data, IList<IReportColumnAccessor> accessors, bool firstRow, out double rowHeight)
        {
            // Plain form with no list-based row span and no vertical column.
            return CreateTableRow<T>(data, accessors, firstRow, out rowHeight, null, null);
        }

        /// <summary>
        /// Creates a table for the reports keeping column width of columns as a constraint.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="accessors"></param>
        /// <param name="firstRow"></param>
        /// <returns></returns>
        private TableRow CreateTableRow<T>(T data, IList<IReportColumnAccessor> accessors, bool firstRow, out double rowHeight, IList<T> dataList, IReportColumnAccessor verticalColumnAccessor)
        {
            // Returns null with a zero height for null data or an empty or null accessor list.
            rowHeight = 0;
            if (data == null || accessors == null || accessors.Count == 0)
            {
                return null;
            }

            int columnCount = 0;
            TableRow tableRow = new TableRow();
            foreach (IReportColumnAccessor accessor in accessors)
            {
                // The column is widened before the cell is built; this acts on the table field,
                // which must already have at least as many columns as there are accessors.
                UpdateColumnWidth(data, table, accessor, columnCount);
                TableCell tableCell = AddCellInRow(data, tableRow, accessor, columnCount, firstRow, dataList: dataList);
                tableCell.BorderThickness = accessor.BorderThickness(data);
                columnCount++;
                // The vertical column's cell is not measured, so its text does not drive the row
                // height; the category logic accounts for it separately.
                if (verticalColumnAccessor != accessor)
                {
                    // The cell is measured at its dictionary width times its row span, so width
                    // 100 with span 2 is measured in 200. The tallest cell becomes the row height.
                    double currentHeight = CalculateCellHeight(tableCell, ColumnDictionary[accessor.Name] * accessor.GetRowSpan(data));
                    if (rowHeight < currentHeight)
                    {
                        rowHeight = currentHeight;
                    }
                }
            }

            return tableRow;
        }

        /// <summary>
        /// calculate height for block 
        /// </summary>
        /// <param name="block"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private double CalculateBlockHeight(Block block, double width)
        {
            // The block is taken as a Paragraph; only a first inline that is an InlineUIContainer
            // with a child is measured, anything else gives 0.
            double height = 0;
            var inlineUIContainer = (((block as Paragraph).Inlines.FirstInline) as InlineUIContainer);

            if (inlineUIContainer != null && inlineUIContainer.Child != null)
            {
                // Arranging at the given width and unbounded height lets the child lay out wrapped
                // text, after which its DesiredSize height is read.
                inlineUIContainer.Child.Arrange(new Rect(new Size(width, int.MaxValue)));
                height = inlineUIContainer.Child.DesiredSize.Height;
            }
            return height;
        }

        /// <summary>
        /// Inserts a new UIElement.
        /// </summary>
        /// <param name="uiElement"></param>
        /// <param name="availableHeight"></param>
        /// <param name="requiredHeight"></param>
        /// <param name="borderThickness"></param>
        internal void InsertUIElement(UIElement uiElement, double availableHeight, double requiredHeight, Thickness borderThickness)
        {
            // The element is wrapped in a black-bordered block placed wherever GetBlockCollection
            // points.
            BlockUIContainer uiContainer = new BlockUIContainer(uiElement)
            {
                BorderBrush = Brushes.Black,
                BorderThickness = borderThickness
            };
            GetBlockCollection().Add(uiContainer);
            
            // The running height grows by the requested height plus top and bottom border: 40 with
            // borders of 1 adds 42.
            RunningHeight += (requiredHeight + borderThickness.Top + borderThickness.Bottom);
        }

        /// <summary>
        /// Inserts a new section.
        /// </summary>
        internal void InsertPageBreak()
        {
            // Starts a fresh table with no columns in a section that forces a page break, so
            // AddColumns or a group table must follow before rows are added.
            table = new Table();
            if (!UtilityFunctions.IsInTestMode)
            {
                this.table.Style = TryFindResource<Style>("ReportTableStyle");
            }

            Section section = new Section() { Margin = new Thickness(0), Padding = new Thickness(0), BreakPageBefore = true };
            section.Blocks.Add(table);
            FlowDocument.Blocks.Add(section);

            // The container is dropped before the running height is reset, so the reset writes
            // only the backing field, and later reads come from it.
            columnContainer = null;
            RunningHeight = 0;
        }

        internal void InsertColumnContainer(ReportColumnContainer container)
        {
            // From here on GetBlockCollection returns the container's blocks and RunningHeight
            // reads the container, until InsertPageBreak clears it.
            columnContainer = container;
            this.FlowDocument.Blocks.Add(columnContainer.Container);
        }

        private void InsertBreak()
        {
            // A column break inside the active container is tried first; a page break is used when
            // there is no container or the container declines.
            if (columnContainer == null ||!columnContainer.TryInsertColumnBreak())
            {
                InsertPageBreak();
            }
        }

        /// <summary>
        /// Finds resource using key
        /// </summary>
        /// <typeparam name="T">returning resource type</typeparam>
        /// <param name="key">resource name</param>
        /// <returns></returns>
        private static T TryFindResource<T>(string key)
        {
            // Returns default, which is null for the Style and Brush types used here, when the
            // lookup throws; the failure is sent as a monitoring event with the key and also
            // logged. Any exception is caught, including a failed cast or a missing
            // Application.Current.
            T resource = default(T);
            try
            {
                resource = (T)Application.Current.TryFindResource(key);
            }
            catch (Exception ex)
            {
                DaldeVoUtilities.LogAppCenterEvent("Find Resource Exception", new Dictionary<string, string> { { "Resource Key Name", key } });
                Log.LogError(ex, "Error while finding resource named '{Key}' - {ExceptionMessage}", key, ex.Message);
            }
            return resource;
        }

        #endregion

        #region Public Methods
            /// <summary>
        /// Add creation of column for table
        /// </summary>
        /// <param name="accessorsList">list of accessor of columns</param>
        public void AddColumns(IList<IReportColumnAccessor> accessorsList)
        {
            // Appends one column per accessor to the current table using widths computed without
            // row data; calling it twice doubles the columns.
            foreach (IReportColumnAccessor accessor in accessorsList)
            {
                TableColumn column = new TableColumn();
                column.Width = accessor.GetColumnWidth(null);
                table.Columns.Add(column);
            }
        }

        /// <summary>
        /// Add Text to the report.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Block CreateDataBlock(
            object data)
        {
            // Start of the overload chain: zero margin, then left alignment, then font size 12
            // with the regular report font.
            Thickness thickness = new Thickness(0.0);
            return CreateDataBlock(data, thickness);
        }

        /// <summary>
        /// Add Text to the report.
        /// </summary>
        /// <param name="data">data to show</param>
        /// <param name="margin">margin around data</param>
        /// <returns></returns>
        public Block CreateDataBlock(
            object data, Thickness margin)
        {
            return CreateDataBlock(data, margin, TextAlignment.Left);
        }

        /// <summary>
        /// Add Text to the report.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Block CreateDataBlock(
            object data, Thickness margin, TextAlignment alignment)
        {
            return CreateDataBlock(data, margin, alignment, ReportTitleHeight, ReportConstants.ReportRegularFont);
        }

        public Block CreateDataBlock(
            object data, Thickness margin, TextAlignment alignment, string textColor, bool isTextBold, double fontSize)
        {
            return CreateDataBlock(data, margin, alignment, fontSize, ReportConstants.ReportRegularFont, textColor, isTextBold);
        }

        /// <summary>
        /// A List&lt;object&gt; becomes a wrap panel of text and colour swatches; any other value
        /// becomes a wrapping label of its ToString text. A value whose text is empty yields null.
        /// </summary>
        public static UIElement CreateUIElementForReport(object data, Thickness margin, TextAlignment alignment, double fontSize, FontFamily fontFamily, string textColor, bool isTextBold)
        {
            UIElement wrapper = null;
            var wrapperData = data is List<object> ? (List<object>)data : null;
            if (wrapperData != null)
            {
                wrapper = CreateWrapPanel(wrapperData, margin);
            }
            else
            if (!string.IsNullOrEmpty(data.ToString()))
            {
                wrapper = CreateLabel(data.ToString(), margin, alignment, fontSize, fontFamily, textColor, isTextBold);
            }
            return wrapper;
        }

        private static Block CreateDataBlock(object data, Thickness margin, TextAlignment alignment, double fontSize, FontFamily fontFamily, string textColor, bool isTextBold)
        {
            Paragraph paragraph = new Paragraph();
            // UIElement data is hosted as is; other non-null data is converted first. Paragraph
            // margin, KeepTogether and the alignment property are set only when no conversion
            // happened, since converted elements carry the margin themselves.
            UIElement wrapper = data as UIElement;
            if (wrapper == null && data != null)
            {
                wrapper = CreateUIElementForReport(data, margin, alignment, fontSize, fontFamily, textColor, isTextBold);
            }

            else
            {
                paragraph.SetValue(Paragraph.TextAlignmentProperty, alignment);
                paragraph.KeepTogether = true;
                paragraph.Margin = margin;
            }
            // The element always sits in an InlineUIContainer, which is the shape
            // CalculateCellHeight and CalculateBlockHeight look for when measuring.
            InlineUIContainer uiContainer = new InlineUIContainer(wrapper);
            paragraph.TextAlignment = alignment;
            paragraph.Inlines.Add(uiContainer);
            return paragraph;
        }

        private static UIElement CreateLabel(string data, Thickness margin, TextAlignment alignment, double fontSize, FontFamily fontFamily, string textColor, bool isTextBold)
        {
            // A TextBlock inside a zero-padding Label; the text wraps, so its measured height
            // grows as the column narrows.
            Label wrapper = new Label();
            TextBlock cell = new TextBlock();
            cell.Text = data;
            cell.TextWrapping = System.Windows.TextWrapping.Wrap;
            cell.Margin = margin;
            cell.TextAlignment = alignment;
            cell.FontSize = fontSize;
            cell.FontFamily = fontFamily;
            // The style is applied after the explicit font, margin and alignment values, but local
            // values take precedence over style setters in WPF, so the style only fills properties
            // not set here.
            var textBlockStyle = TryFindResource<Style>("ReportFlowDocTextBlockStyle");
            if (textBlockStyle != null)
            {
                cell.Style = textBlockStyle;
            }

            if (isTextBold)
            {
                cell.FontWeight = FontWeights.Bold;
            }

            if (!string.IsNullOrEmpty(textColor))
            {
                // Any string the WPF ColorConverter accepts works, such as #FF0000 or a named
                // colour; an empty string keeps the default foreground.
                cell.Foreground = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(textColor));
            }
            wrapper.Content = cell;
            wrapper.Padding = new Thickness(0, 0, 0, 0);
            return wrapper;
        }

        private static UIElement CreateWrapPanel(List<object> data, Thickness margin)
        {
            // Horizontal panel: strings become 12-point black text and CIE1931Color values become
            // 15 by 15 squares with a black outline; elements of other types are skipped.
            WrapPanel wrapper = new WrapPanel() { Orientation = System.Windows.Controls.Orientation.Horizontal };
            foreach( var element in data)
            {
                if (element is string)
                {
                    wrapper.Children.Add(new TextBlock
                    {
                        Text = element.ToString(),
                        FontSize = ReportTitleHeight,
                        FontFamily = ReportConstants.ReportRegularFont,
                        Foreground = Brushes.Black
                    });
                }
                else if (element is CIE1931Color)
                {
                    // A null brush is drawn transparent, so the outline still shows.
                    var brush = GetColorBrush((CIE1931Color)element);
                    wrapper.Children.Add(new Rectangle()
                    {
                        Fill = brush == null ? Brushes.Transparent : brush,
                        Stroke = Brushes.Black,
                        StrokeThickness = 1,
                        Height = 15,
                        Width = 15,
                    });
                }
            }
            wrapper.Margin = margin;
            return wrapper;
        }

        private static Brush GetColorBrush(CIE1931Color color)
        {
            Brush brush;
            // Warm-dim colours use a resource brush; others go through ColorModel from the CCT and
            // x, y values, whose RGB bytes, alpha included, make a solid brush before the using
            // declaration disposes the model at method exit.
            if (color.IsWarmDim)
            {
                brush = TryFindResource<Brush>(WarmDimIcon);

            }
            else
            {

                using ColorModel temp = ColorModel.Create(color.CCTColor, color.XValue, color.YValue);
                brush = new SolidColorBrush(Color.FromArgb(temp.RGBColor.A, temp.RGBColor.R, temp.RGBColor.G, temp.RGBColor.B));
            }
            return brush;
        }

        public Block CreateDataBlock(
            object data, Thickness margin, TextAlignment alignment, double fontSize, FontFamily fontFamily)
        {
            return CreateDataBlock(data, margin, alignment, fontSize, fontFamily, string.Empty, false);
        }

        /// <summary>
        /// function to createFormattedDataBlock
        /// </summary>
        /// <param name="data"></param>
        /// <param name="margin"></param>
        /// <param name="alignment"></param>
        /// <param name="isUnderlineRequired"></param>
        /// <param name="textColor"></param>
        /// <param name="isTextBold"></param>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        public Block CreateFormattedDataBlock(
            object data, Thickness margin, TextAlignment alignment, bool isUnderlineRequired, string textColor, bool isTextBold, double fontSize)
        {
            // CreateDataBlock builds a Paragraph on every path, so the cast holds.
            Paragraph paragraph = (Paragraph)CreateDataBlock(data, margin, alignment, textColor, isTextBold, fontSize);
            if (isUnderlineRequired)
            {
                // The underline is set on the whole paragraph with a pen offset of 2.
                TextDecoration underline = new TextDecoration();
                underline.PenOffset = 2;
                TextDecorationCollection textDecorations = new TextDecorationCollection();
                textDecorations.Add(underline);
                paragraph.TextDecorations = textDecorations;
            }
            return paragraph;
        }

        /// <summary>
        /// Creates Underlined block.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="underlining"></param>
        /// <returns></returns>
        public Block CreateFormattedDataBlock(
            object data, bool underlining)
        {
            // Same underline as the longer overload, but with default margin, alignment, colour,
            // weight and font.
            Paragraph paragraph = (Paragraph)CreateDataBlock(data);

            // Underlines the data
            if (underlining)
            {
                TextDecoration underline = new TextDecoration();
                underline.PenOffset = 2;
                TextDecorationCollection textDecorations = new TextDecorationCollection();
                textDecorations.Add(underline);
                paragraph.TextDecorations = textDecorations;
            }

            return paragraph;
        }

        /// <summary>
        /// Creates line break for data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Block CreateDataBlockWithLineBreak(object data)
        {
            // Appends a LineBreak after the content and sets the line height to 5, giving a
            // compact trailing gap.
            Paragraph paragraph = (Paragraph)CreateDataBlock(data);
            paragraph.Inlines.Add(new LineBreak());
            paragraph.LineHeight = LineHeight;
            return paragraph;
        }

        /// <summary>
        /// Adds the Project Total Cost
        /// </summary>
        /// <param name="cost"></param>
        public void AddTotalCost(TotalCost cost)
        {
            // Ensures RowGroups[0] exists, since the current table may be one freshly created by
            // InsertPageBreak or a new section.
            if (table.RowGroups.Count == 0)
            {
                table.RowGroups.Add(new TableRowGroup());
            }

            // Row and cells carry the cost as DataContext, so bindings in the total styles can
            // read it.
            TableRow row = new TableRow();
            row.DataContext = cost;
            row.Style = TotalRowStyle;
            TableCell cell = new TableCell();
            cell.DataContext = cost;
            Block block = CreateProjectCostBlock(cost);
            cell.Style = ReportUtility.GetResource<Style>("ProjectTotalTextStyle");
            cell.Blocks.Add(block);
            // Partial totals use one cell across all columns. Otherwise the description spans all
            // but the last column when there are more than two, and the last column holds
            // cost.ToString(); with four columns that gives a span of 3 plus one value cell.
            if (cost.IsPartial)
            {
                cell.ColumnSpan = table.Columns.Count;
                row.Cells.Add(cell);
            }
            else
            {
                if (table.Columns.Count > 2)
                {
                    cell.ColumnSpan = table.Columns.Count - 1;
                }

                row.Cells.Add(cell);
                cell = new TableCell();
                cell.DataContext = cost;
                cell.Style = ReportUtility.GetResource<Style>("ProjectTotalValueStyle");
                if (!cost.IsPartial || GulliverConfiguration.Instance.ProductType != ProductType.Projects)
                {
                    block = new Paragraph(new Run(cost.ToString()));
                    cell.Blocks.Add(block);
                }
                row.Cells.Add(cell);
            }

            table.RowGroups[0].Rows.Add(row);
        }

        /// <summary>
        /// Adds the total cost and lead time row.
        /// </summary>
        /// <param name="totalCostLeadTimeDataHelper"></param>
        private void AddTotalCostAndLeadTime(TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper)
        {
            if (table.RowGroups.Count == 0)
            {
                table.RowGroups.Add(new TableRowGroup());
            }

            TableRow row = new TableRow();
            row.DataContext = totalCostLeadTimeDataHelper;
            row.Style = TotalRowStyle;
            TableCell cell = new TableCell();
            cell.DataContext = totalCostLeadTimeDataHelper;
            // The description cell gets the columns left after the cost and lead-time cells: five
            // columns with both shown give a span of 3. A result of 1 or less leaves the default
            // span.
            int columnSpan = table.Columns.Count;
            if (totalCostLeadTimeDataHelper.LeadTimeData != null)
            {
                columnSpan--;
            }
            if (totalCostLeadTimeDataHelper.ShowCost)
            {
                columnSpan--;
            }
            if (columnSpan > 1)
            {
                cell.ColumnSpan = columnSpan;
            }

            string description = totalCostLeadTimeDataHelper.Description;
            bool isCostToBeShown = totalCostLeadTimeDataHelper.ShowCost;
            // With exactly two columns and cost shown, the total is appended to the description
            // after a tab and no separate cost cell is added.
            if (totalCostLeadTimeDataHelper.ShowCost && this.table.Columns.Count == 2)
            {
                // Show Total Cost and Partial Cost in the same row which merges First and Second columns
                description = string.Format("{0}\t{1}", description, totalCostLeadTimeDataHelper.TotalCost.ToString());
                isCostToBeShown = false;
            }

            Block block = CreateProjectTotalRow(totalCostLeadTimeDataHelper.PriceMissingStringKey, totalCostLeadTimeDataHelper.IsPartial, description);
            cell.Style = ReportUtility.GetResource<Style>("ProjectTotalTextStyle");
            cell.Blocks.Add(block);
            row.Cells.Add(cell);

            // The cost cell comes first and the lead-time cell after it, so lead time always ends
            // the row.
            if (isCostToBeShown)
            {
                row.Cells.Add(this.CreateCellForProjectTotal(totalCostLeadTimeDataHelper, totalCostLeadTimeDataHelper.TotalCost, "ProjectTotalValueWithLeadTimeStyle"));
            }

            if (totalCostLeadTimeDataHelper.LeadTimeData != null)
            {
                cell = this.CreateCellForProjectTotal(totalCostLeadTimeDataHelper, totalCostLeadTimeDataHelper.LeadTimeData, "MaxLeadTimeValueStyle");
                row.Cells.Add(cell);
            }

            table.RowGroups[0].Rows.Add(row);
        }

        /// <summary>
        /// Creates cell for Project Total
        /// </summary>
        /// <param name="value"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        private TableCell CreateCellForProjectTotal(object dataContext, object value, string style)
        {
            // The value is rendered through ToString inside a plain Run, so it must not be null.
            TableCell cell = new TableCell();
            cell.DataContext = dataContext;
            cell.Style = ReportUtility.GetResource<Style>(style);
            Paragraph block = new Paragraph(new Run(value.ToString()));
            cell.Blocks.Add(block);
            return cell;
        }

        /// <summary>
        /// Adds Disclaimer message to the report
        /// </summary>
        /// <param name="stringKey"></param>
        private void AddDisclaimerMessage(I18NStringKey stringKey)
        {
            // Resolves the key with the report culture and adds the text as a full-width
            // disclaimer row in the current table.
            string disclaimerMessage = BelridorI18NReader.GetReader().GetInstance().GetString(stringKey, ReportUtilities.ReportCultureInfo);
            AddStringToReport(disclaimerMessage);
        }

        /// <summary>
        /// Adds the note for custom engraved devices to the report
        /// </summary>
        public void AddNoteMessageForCustomEngraving()
        {
            // Same path as AddDisclaimerMessage, with the custom engraving note key.
            string noteForCustomEngraving = BelridorI18NReader.GetReader().GetInstance().GetString(NoteForCustomEngravedDevicesStringId, ReportUtilities.ReportCultureInfo);
            AddStringToReport(noteForCustomEngraving);
        }

        /// <summary>
        /// Add an new empty line after last block if height is available for the new block
        /// </summary>
        /// <param name="availableHeight"></param>
        public void AddEmptyLineIfAvailable(double availableHeight)
        {
            // The blank line is measured in a cell spanning every column at unbounded width and is
            // added only if it fits in what remains of availableHeight; otherwise nothing changes.
            // The current table must already have a row group.
            TableCell paragraphBlock = new TableCell();
            if (this.table.Columns.Count > 0)
            {
                paragraphBlock.ColumnSpan = this.table.Columns.Count;
            }
            paragraphBlock.Style = ReportUtility.GetResource<Style>("ProjectDisclaimerTextStyle");
            paragraphBlock.Blocks.Add(this.CreateDataBlock("\n"));
            double paragraphHeight = this.CalculateCellHeight(paragraphBlock, int.MaxValue);
            if (availableHeight - this.RunningHeight >= paragraphHeight)
            {
                TableRow row = new TableRow();
                row.Cells.Add(paragraphBlock);
                this.table.RowGroups[0].Rows.Add(row);
                this.RunningHeight += paragraphHeight;
            }
        }

        /// <summary>
        /// Add custom notes to the report, one row per line
        /// </summary>
        /// <param name="customNotes">comments from customer</param>
        public void AddCustomNotes(string customNotes, bool isTopMarginRequired, bool isHeader = false)
        {
            // Lines are split on CRLF or LF with empty entries kept, so blank lines become blank
            // rows: a, then an empty line, then b gives three rows.
            string[] lines = customNotes.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            if (table.RowGroups.Count == 0)
            {
                table.RowGroups.Add(new TableRowGroup());
            }
            foreach (string line in lines)
            {
                TableRow row = new TableRow();

                TableCell paragraphTable = new TableCell();
                // Only the first row gets the top padding; the flag is cleared after it.
                if (isTopMarginRequired)
                {
                    paragraphTable.Padding = new Thickness(5, 5, 2, 0);
                    isTopMarginRequired = false;
                }
                else
                {
                    paragraphTable.Padding = new Thickness(5, 0, 2, 0);
                }

                if (this.table.Columns.Count > 0)
                {
                    paragraphTable.ColumnSpan = this.table.Columns.Count;
                }

                // Each line is a wrapping TextBlock in a one-column grid, hosted in a
                // BlockUIContainer rather than a Paragraph.
                var grid = new Grid() { ColumnDefinitions = { new ColumnDefinition() } };
                var paragraph = new TextBlock();
                paragraph.Text = line;
                paragraph.Padding = new Thickness(1);
                grid.Children.Add(paragraph);
                paragraph.HorizontalAlignment = HorizontalAlignment.Left;
                paragraph.TextWrapping = TextWrapping.Wrap;
                paragraph.Foreground = Brushes.Black;
                Grid.SetColumn(paragraph, 0);
                var blockUIContainer = new BlockUIContainer(grid);

                // isHeader picks the header data cell style instead of the disclaimer text style.
                paragraphTable.Style = isHeader ? ReportUtility.GetResource<Style>("BACnetReportHeaderDataCellStyle") : ReportUtility.GetResource<Style>("ProjectDisclaimerTextStyle");
                paragraphTable.Blocks.Add(blockUIContainer);
                row.Cells.Add(paragraphTable);

                table.RowGroups[0].Rows.Add(row);
            }
        }

        /// <summary>
        /// Adds disclaimer message to the report
        /// </summary>
        /// <param name="stringToAdd"></param>
        private void AddStringToReport(string stringToAdd)
        {
            // Disclaimer row: one cell across all columns holding 11-point wrapping black text in
            // a Label, padded 5 on top and bottom.
            if (table.RowGroups.Count == 0)
            {
                table.RowGroups.Add(new TableRowGroup());
            }

            TableRow row = new TableRow();

            TableCell paragraphTable = new TableCell()
            {
                Padding = new Thickness(5, 5, 2, 5),
            };

            if (this.table.Columns.Count > 0)
            {
                paragraphTable.ColumnSpan = this.table.Columns.Count;
            }

            var grid = new Grid() { ColumnDefinitions = { new ColumnDefinition() } };
            var disclaimer = new Label();
            TextBlock disclaimerTextBlock = new TextBlock(new Run(stringToAdd));
            disclaimerTextBlock.TextWrapping = TextWrapping.Wrap;
            disclaimerTextBlock.FontSize = 11;
            disclaimerTextBlock.Foreground = Brushes.Black;
            disclaimer.Content = disclaimerTextBlock;
            disclaimer.Padding = new Thickness(1);
            grid.Children.Add(disclaimer);
            disclaimer.HorizontalAlignment = HorizontalAlignment.Left;
            Grid.SetColumn(disclaimer, 0);
            var disclaimerBlockUIContainer = new BlockUIContainer(grid);

            paragraphTable.Style = ReportUtility.GetResource<Style>("ProjectDisclaimerTextStyle");
            paragraphTable.Blocks.Add(disclaimerBlockUIContainer);
            row.Cells.Add(paragraphTable);

            table.RowGroups[0].Rows.Add(row);
        }

        /// <summary>
        /// Adds rows to the table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="cost"></param>
        public void AddRows<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, TotalCost cost, bool showDisclaimer)
        {
            // Rows go into the current table with no page break, then the total row; the standard
            // disclaimer follows only when requested and the configured product type passes the
            // product-type check.
            this.AddRows<T>(dataList, accessors, false);
            AddTotalCost(cost);
            if (showDisclaimer && (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()))
            {
                this.AddDisclaimerMessage(DisclaimerStringId);
            }
        }

        /// <summary>
        /// Adds rows to the table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="totalCostLeadTimeDataHelper"></param>
        public void AddRows<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string tableHeader, TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper)
        {
            // Rows, then the total with lead time, then a note whose text depends on which of cost
            // and lead time are shown.
            this.AddRows<T>(dataList, accessors, false);
            AddTotalCostAndLeadTime(totalCostLeadTimeDataHelper);
            this.AddPriceAndLeadTimeDisclaimer(totalCostLeadTimeDataHelper);
        }

        /// <summary>
        /// Adds Total Cost and Disclaimers for HWQS
        /// </summary>
        /// <param name="totalCostLeadTimeDataHelper"></param>
        /// <param name="showNoteForCustomEngraving"></param>
        public void AddTotalCostHWQS(TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper, bool showNoteForCustomEngraving)
        {
            // Adds the total, the matching price and lead-time note, the fixed disclaimer and
            // optionally the custom engraving note, in that order, all into the current table.
            AddTotalCostAndLeadTime(totalCostLeadTimeDataHelper);
            this.AddPriceAndLeadTimeDisclaimer(totalCostLeadTimeDataHelper);
            this.AddDisclaimerMessage(HWQSDisclaimerStringId);
            if (showNoteForCustomEngraving)
            {
                AddNoteMessageForCustomEngraving();
            }
        }

        /// <summary>
        /// Adds a disclaimer when Total Cost and Lead Time is not applicable
        /// </summary>
        /// <param name="totalCostLeadTimeDataHelper"></param>
        private void AddPriceAndLeadTimeDisclaimer(TotalCostLeadTimeDataHelper totalCostLeadTimeDataHelper)
        {
            // Picks the message key by what is shown: both, cost only, or lead time only. The
            // chosen text is inserted into the generic message; when neither is shown nothing is
            // added.
            string isShortOrNot = string.Empty;
            if (totalCostLeadTimeDataHelper.ShowCost && totalCostLeadTimeDataHelper.LeadTimeData != null)
            {
                isShortOrNot = VisualIdManager.GetManager().GetString(LeadTimeAndPriceReportMessageStringId);
            }
            else if (totalCostLeadTimeDataHelper.ShowCost)
            {
                isShortOrNot = VisualIdManager.GetManager().GetString(PriceOnlyMessageStringId);
            }
            else if (totalCostLeadTimeDataHelper.LeadTimeData != null)
            {
                isShortOrNot = VisualIdManager.GetManager().GetString(LeadTimeOnlyMessageStringId);
            }
            if (!string.IsNullOrEmpty(isShortOrNot))
            {
                AddStringToReport(BelridorI18NReader.GetReader().GetInstance().GetString(PriceLeadTimeGenericMessageStringId, new object[] { isShortOrNot }));
            }
        }

        /// <summary>
        /// Add service disclaimer and standard disclaimers
        /// </summary>
        public void AddDisclaimer()
        {
            // The service disclaimer follows the standard one unless the legacy quote export flag
            // is on.
            AddDisclaimerMessage(DisclaimerStringId);
            if (!FeatureFlagBusinessRules.IsLegacyQuoteExportEnabled)
            {
                AddDisclaimerMessage(ServiceDisclaimerStringId);
            }
        }

        /// <summary>
        /// Adds rows to the table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="breakPageBefore"></param>
        public void AddRows<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, bool breakPageBefore, bool showDisclaimer)
        {
            // Rows first, then the standard disclaimer under the same product-type check as the
            // total-cost overload.
            this.AddRows<T>(dataList, accessors, breakPageBefore);
            if (showDisclaimer && (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct()))
            {
                this.AddDisclaimerMessage(DisclaimerStringId);
            }
        }

        /// <summary>
        /// Adds rows to the table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="breakPageBefore">Determines if a new page should be added or not.</param>
        public void AddRows<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, bool breakPageBefore)
        {
            // Null lists add nothing. Without breakPageBefore rows are appended to the current
            // table, which must already have one column per accessor.
            if (dataList == null)
            {
                return;
            }

            if (breakPageBefore)
            {
                // The new table sits in a section that forces a page break, gets fresh columns and
                // restarts the running height at 0.
                table = new Table();
                Section section = new Section() { Margin = new Thickness(0), Padding = new Thickness(0), BreakPageBefore = true };
                section.Blocks.Add(table);
                this.FlowDocument.Blocks.Add(section);
                AddColumns(accessors);
                RunningHeight = 0;
            }

            AddRowsInternal(dataList, accessors);
        }
        /// <summary>
        /// Adds rows to the table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="styleNameForNewTable"></param>
        public void AddRows<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string styleNameForNewTable)
        {
            if (dataList == null)
            {
                return;
            }

            // If runningHeight is negative convert it to 0
            if (RunningHeight < 0)
            {
                // A negative running height, such as the initial start value, is clamped so the
                // new table starts counting from 0.
                RunningHeight = 0;
            }

            // Always creates a new table. Its section has a 1-unit black top border and no page
            // break, and is added through GetBlockCollection so it follows an active column
            // container.
            table = new Table();
            if (!UtilityFunctions.IsInTestMode)
            {
                table.Style = TryFindResource<Style>(styleNameForNewTable);
            }

            Section section = new Section() { Margin = new Thickness(0), Padding = new Thickness(0), BreakPageBefore = false, BorderBrush = Brushes.Black, BorderThickness = new Thickness(0, 1, 0, 0) };
            section.Blocks.Add(table);
            this.GetBlockCollection().Add(section);
            AddColumns(accessors);
            AddRowsInternal(dataList, accessors);
        }

        /// <summary>
        /// This method adds the header from the given HeaderText parameter
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="styleNameForNewTable"></param>
        /// <param name="breakPageBefore"></param>
        /// <param name="availableHeight"></param>
        /// <param name="headerText"></param>
        public void AddHeaderSummary<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string styleNameForNewTable, bool breakPageBefore, double availableHeight, string headerText)
        {
            if (dataList == null)
            {
                return;
            }

            // If runningHeight is negative convert it to 0 
            if (RunningHeight < 0)
            {
                RunningHeight = 0;
            }

            this.table = new Table();
            this.table.Style = TryFindResource<Style>(styleNameForNewTable);
            // Room needed before starting: 2 × (66 + 36) = 204 with the defaults. Header text adds
            // another HeaderHeight plus the header margin's top, which is 0, giving 270.
            double heightOfHeader = 2 * (this.HeaderHeight + OneRowHeight);
            Block headerBlock = null;
            Thickness thicknessForHeader = new Thickness(20, 0, 0, 0);
            if (!string.IsNullOrEmpty(headerText))
            {
                headerBlock = this.CreateFormattedDataBlock(headerText, thicknessForHeader, TextAlignment.Left, false, string.Empty, true, ReportTitleHeight);
                heightOfHeader = heightOfHeader + this.HeaderHeight + thicknessForHeader.Top;
            }

            // Too little room sets breakPageBefore and restarts the running height.
            if (availableHeight - this.runningHeight < heightOfHeader)
            {
                breakPageBefore = true;
                this.RunningHeight = 0;
            }

            // A table that starts a page without a header block switches to the addendum table
            // style.
            if (breakPageBefore && headerBlock == null)
            {
                this.table.Style = TryFindResource<Style>("AddendumTableStyle");
            }

            // With header text, the header paragraph goes to the document root before the table's
            // section, and the running height grows by Margin, 20.
            if (headerBlock != null)
            {
                // Addendum is having two sections one for header and other having table
                this.FlowDocument.Blocks.Add(headerBlock);
                Section sectionTwo = new Section()
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BreakPageBefore = false,
                    BorderBrush = Brushes.Transparent,
                    BorderThickness = new Thickness(0, 0.1, 0, 0)
                };

                sectionTwo.Blocks.Add(this.table);
                this.FlowDocument.Blocks.Add(sectionTwo);
                this.runningHeight += Margin;
            }
            else
            {
                // Without header text the section itself carries the page break.
                Section sectionTwo = new Section()
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BreakPageBefore = breakPageBefore,
                    BorderBrush = Brushes.Transparent,
                    BorderThickness = new Thickness(0, 0.1, 0, 0)
                };

                sectionTwo.Blocks.Add(this.table);
                this.FlowDocument.Blocks.Add(sectionTwo);
                // Only the top-margin addendum style adds Margin to the running height here.
                if (styleNameForNewTable == "AddendumTableStyleWithTopMargin")
                {
                    this.runningHeight += Margin;
                }
            }

            // Columns are added after the table is placed, then rows are filled through
            // AddRowsInternal.
            this.AddColumns(accessors);
            this.AddRowsInternal(dataList, accessors);
        }

        /// <summary>
        /// Adds rows to the table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="isUnderlineRequired"></param>
        private void AddRowsInternal<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, bool isUnderlineRequired = false)
        {
            // Ensures the first row group exists before rows are appended.
            if (table.RowGroups.Count == 0)
            {
                table.RowGroups.Add(new TableRowGroup());
            }

            int columnCount = 0;
            foreach (T data in dataList)
            {
                columnCount = 0;
                TableRow tableRow = new TableRow();
                foreach (IReportColumnAccessor accessor in accessors)
                {
                    // For each item a new row is built across all accessors, widening columns
                    // where that item needs more width.
                    UpdateColumnWidth(data, table, accessor, columnCount);
                    AddCellInRow(data, tableRow, accessor, columnCount, false, isUnderlineRequired);
                    columnCount++;
                    // Each column adds its accessor's minimum cell height, so a row counts the sum
                    // over its columns: three columns of 12 add 36.
                    RunningHeight += accessor.GetMinimumCellHeight();
                }

                table.RowGroups[0].Rows.Add(tableRow);
            }
        }

        /// <summary>
        /// Adds rows to the table with underline for header row.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        public void AddHeaderRowsWithUnderline<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors)
        {
            // Appends underlined rows to the current table; null data adds nothing.
            if (dataList == null)
            {
                return;
            }
            this.AddRowsInternal<T>(dataList, accessors, true);
        }

        /// <summary>
        /// Adds rows to the existing/new table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="breakPageBefore"></param>
        /// <param name="styleNameForNewTable"></param>
        public void AddRows<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, bool breakPageBefore, string styleNameForNewTable)
        {
            // The style is applied only to the new table created for a page break; an existing
            // table keeps its style.
            this.AddRows(dataList, accessors, breakPageBefore);
            if (breakPageBefore)
            {
                // Explicitly set Style to the table.
                table.Style = TryFindResource<Style>(styleNameForNewTable);
            }
        }

        /// <summary>
        /// Add the value in a row in the table in the corresponding column.
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="data">Data of type T</param>
        /// <param name="tableRow"></param>
        /// <param name="accessor"></param>
        /// <param name="cellIndex"></param>
        /// <param name="firstRow"></param>
        /// <param name="isUnderlineRequired"></param>
        /// <returns></returns>
        private TableCell AddCellInRow<T>(T data, TableRow tableRow, IReportColumnAccessor accessor, int cellIndex, bool firstRow, bool isUnderlineRequired = false, IList<T> dataList = null)
        {
            // Add cell to the table with style for cell.
            TableCell tableCell = new TableCell();
            // The cell style comes from the accessor's named resource.
            tableCell.Style = ReportUtility.GetResource<Style>(accessor.Style);

            // Set Row Span of the cell
            if (RowSpanCalc == true && dataList != null)
            {
                // With RowSpanCalc the accessor gets the count of items from this one to the end:
                // in a list of 5, the item at index 2 passes 3. Without dataList the item's own
                // span is used.
                tableCell.RowSpan = accessor.GetRowSpan(dataList.Count - dataList.IndexOf(data));
            }
            else
            {
                tableCell.RowSpan = accessor.GetRowSpan(data, firstRow);
            }

            tableCell.ColumnSpan = accessor.GetColumnSpan(data);

            string textColor = accessor.GetTextColor(data);
            bool isTextBold = accessor.IsBoldText(data);

            // The accessor supplies value, margin, alignment, colour, weight and font size; the
            // value may be text, a list for a wrap panel, or a UIElement.
            tableCell.Blocks.Add(CreateFormattedDataBlock(accessor.GetValue(data),
                accessor.Margin(data), accessor.GetTextAlignment(), isUnderlineRequired, textColor, isTextBold, accessor.FontSize));

            // Add cell to the row.
            tableRow.Cells.Add(tableCell);

            return tableCell;
        }


        /// <summary>
        /// update column width depending upon accssor width
        /// </summary>
        /// <param name="data"></param>
        /// <param name="table"></param>
        /// <param name="accessor"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        private void UpdateColumnWidth<T>(T data, Table table, IReportColumnAccessor accessor, int columnIndex)
        {
            // Column widths only grow: the width for this item replaces the column width when its
            // Value is larger, so 80 becomes 120. Values are compared without regard to unit type.
            GridLength accessorWidth = accessor.GetColumnWidth(data);
            if (table.Columns[columnIndex].Width.Value < accessorWidth.Value)
            {
                table.Columns[columnIndex].Width = accessorWidth;
            }
        }

        /// <summary>
        /// Add rows to the table (group by the group header)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="Groupheader">Header for the group</param>
        /// <param name="availableHeight">height available for the group</param>
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string groupHeader, double availableHeight)
        {
            // Shortest form: no offset, row spans handled and the group header shown on the first
            // table.
            this.AddRowsInGroup<T>(dataList, accessors, groupHeader, availableHeight, true);
        }

        /// <summary>
        /// Add rows to the table (group by the group header)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="Groupheader">Header for the group</param>
        /// <param name="availableHeight">height available for the group</param>
        /// <param name="offset">offset to remove from the given available height</param>
        /// <param name="handleRowSpan">A boolean flag indicating that whether rows to be rendered with Row span property. False will result 
        /// With rows having no column with RowSpan. This reduces the row height but also introduces width size issues for rows with column having RowSpan property.
        /// Best scenario to use wheh rendering requires smaller width folat width to height, height more than width.
        ///</param>
        /// <param name="showHeaderOnFirstPage"></param>
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string groupheader, double availableHeight, double offset, bool handleRowSpan, bool showHeaderOnFirstPage)
        {
            // No handling of row spans for later rows and no vertical column.
            this.AddRowsInGroup<T>(dataList, accessors, groupheader, availableHeight, offset, handleRowSpan, showHeaderOnFirstPage, false, null);
        }
        
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string groupheader, double availableHeight, double offset, bool handleRowSpan, bool showHeaderOnFirstPage, IReportColumnAccessor accessor = null)
        {
            // Same as above but with a vertical column accessor excluded from row height.
            this.AddRowsInGroup<T>(dataList, accessors, groupheader, availableHeight, offset, handleRowSpan, showHeaderOnFirstPage, false, accessor);
        }

        /// <summary>
        /// Add rows to the table (group by the group header)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="Groupheader">Header for the group</param>
        /// <param name="availableHeight">height available for the group</param>
        /// <param name="offset">offset to remove from the given available height</param>
        /// <param name="handleRowSpan">A boolean flag indicating that whether rows to be rendered with Row span property. False will result 
        /// With rows having no column with RowSpan. This reduces the row height but also introduces width size issues for rows with column having RowSpan property.
        /// Best scenario to use wheh rendering requires smaller width folat width to height, height more than width.
        ///</param>
        /// <param name="showHeaderOnFirstPage"></param>
        /// <param name="handleRowSpanForAllRows">A boolean flag indicating that if columns of first row and others are not same then to handle all 
        /// possible combinations or to handle only the first row based on column width of the first row.</param>
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string groupheader, double availableHeight, double offset, bool handleRowSpan, bool showHeaderOnFirstPage, bool handleRowSpanForAllRows, IReportColumnAccessor accessor = null)
        {
            // Lets the group break across pages by default.
            this.AddRowsInGroup<T>(dataList, accessors, groupheader, availableHeight, offset, handleRowSpan, showHeaderOnFirstPage, handleRowSpanForAllRows, false, accessor);
        }

        /// <summary>
        /// Add rows to the table (group by the group header)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="Groupheader">Header for the group</param>
        /// <param name="availableHeight">height available for the group</param>
        /// <param name="offset">offset to remove from the given available height</param>
        /// <param name="handleRowSpan">A boolean flag indicating that whether rows to be rendered with Row span property. False will result 
        /// With rows having no column with RowSpan. This reduces the row height but also introduces width size issues for rows with column having RowSpan property.
        /// Best scenario to use wheh rendering requires smaller width folat width to height, height more than width.
        ///</param>
        /// <param name="showHeaderOnFirstPage"></param>
        /// <param name="handleRowSpanForAllRows">A boolean flag indicating that if columns of first row and others are not same then to handle all 
        /// possible combinations or to handle only the first row based on column width of the first row.</param>
        /// <param name="breakRowGroupIfSpaceIsNotAvailable">A boolean flag indicating that if entire row group should splot into next page or it can break in the
        /// middle of the group.</param>
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string groupheader, double availableHeight, double offset, bool handleRowSpan, bool showHeaderOnFirstPage, bool handleRowSpanForAllRows, bool breakRowGroupIfSpaceIsNotAvailable, IReportColumnAccessor verticalColumnAccessor = null)
        {
            // Fills the remaining options with defaults: headers shown, no top disclaimer block,
            // and the group header repeated on every table.
            this.AddRowsInGroup<T>(dataList, accessors, groupheader, availableHeight, offset, handleRowSpan, showHeaderOnFirstPage, handleRowSpanForAllRows, breakRowGroupIfSpaceIsNotAvailable, verticalColumnAccessor, true, false, 0, false);
        }

        /// <summary>
        /// Add rows to the table (group by the group header)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="Groupheader">Header for the group</param>
        /// <param name="availableHeight">height available for the group</param>
        /// <param name="offset">offset to remove from the given available height</param>
        /// <param name="handleRowSpan">A boolean flag indicating that whether rows to be rendered with Row span property. False will result 
        /// With rows having no column with RowSpan. This reduces the row height but also introduces width size issues for rows with column having RowSpan property.
        /// Best scenario to use wheh rendering requires smaller width folat width to height, height more than width.
        ///</param>
        /// <param name="showHeaderOnFirstPage"></param>
        /// <param name="handleRowSpanForAllRows">A boolean flag indicating that if columns of first row and others are not same then to handle all 
        /// possible combinations or to handle only the first row based on column width of the first row.</param>
        /// <param name="breakRowGroupIfSpaceIsNotAvailable">A boolean flag indicating that if entire row group should splot into next page or it can break in the
        /// middle of the group.</param>
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string groupheader, double availableHeight, double offset, bool handleRowSpan, bool showHeaderOnFirstPage, bool handleRowSpanForAllRows, bool breakRowGroupIfSpaceIsNotAvailable, IReportColumnAccessor verticalColumnAccessor, bool showHeader = true, bool showDisclaimerBlockonTop = false, double disclaimerBlockHeight = 0, bool showHeaderOnlyOnFirstPage = false)
        {
            if (dataList == null)
            {
                return;
            }

            // The offset is taken off the first page only, and a non-zero offset also restarts the
            // running height at the negative start value. Example: 700 with offset 100 leaves 600
            // until the first overflow, after which 700 is used again.
            availableHeight = availableHeight - offset;
            if (offset != 0)
            {
                this.RunningHeight = RunningHeightAdjustmentForOneRow;
            }
            double originalAvailableHeight = availableHeight;
            // Room for a top disclaimer block is reserved only for the first table's fit check.
            if (showDisclaimerBlockonTop)
            {
                originalAvailableHeight = originalAvailableHeight - disclaimerBlockHeight;
            }
            // Without showHeaderOnFirstPage the first table has no group header row, but
            // continuation tables still get one.
            if (showHeaderOnFirstPage == true)
            {
                // Adds the new column and group header
                table = GenerateNewGroupTable(accessors, groupheader, originalAvailableHeight, OneRowHeight, ReportGroupBy.Unknown, showHeader);
            }
            else
            {
                table = GenerateNewGroupTable(accessors, string.Empty, originalAvailableHeight, OneRowHeight, ReportGroupBy.Unknown, showHeader);
            }

            // When the group must stay together and its first row does not fit under the headers,
            // the just-created table is removed and a break inserted; the regenerated table always
            // carries the group header.
            if (!breakRowGroupIfSpaceIsNotAvailable && availableHeight - RunningHeight < this.CalculateFirstRowHeight(dataList, accessors, verticalColumnAccessor) && GetBlockCollection().Contains(table))
            {
                GetBlockCollection().Remove(table);
                InsertBreak();

                table = GenerateNewGroupTable(accessors, groupheader, availableHeight, OneRowHeight, ReportGroupBy.Unknown, showHeader);
            }

            // Clearing the header here affects only tables generated after this point, which are
            // the continuation tables.
            if (showHeaderOnlyOnFirstPage)
            {
                // this will delete the headers of the next pages in case we are trying to show header on only first page.
                groupheader = string.Empty;
            }

            int groupItemIndex = 0;
            IList<T> groupedItems = null;
            // Items arrive in batches from GetGroupedReportItems; a null batch ends the loop, and
            // the index advances after each call.
            while ((groupedItems = GetGroupedReportItems<T>(dataList, accessors, groupItemIndex++, handleRowSpan)) != null)
            {
                int rowCount = 0;
                foreach (T data in groupedItems)
                {
                    double height = 0;
                    TableRow tableRow = null;
                    // The first row of a batch may start row spans; later rows do so only with
                    // handleRowSpanForAllRows and only if some accessor reports a span above 1.
                    if (rowCount == 0)
                    {
                        tableRow = CreateTableRow(data, accessors, handleRowSpan, out height, null, verticalColumnAccessor);
                    }
                    else if (handleRowSpanForAllRows)
                    {
                        bool isRowSpanHandled = false;
                        foreach (IReportColumnAccessor columnAccessor in accessors)
                        {
                            if (columnAccessor.GetRowSpan(data) > 1)
                            {
                                isRowSpanHandled = true;
                                break;
                            }
                        }

                        tableRow = CreateTableRow(data, accessors, isRowSpanHandled, out height, null, verticalColumnAccessor);
                    }
                    else
                    {
                        tableRow = CreateTableRow(data, accessors, false, out height, null, verticalColumnAccessor);
                    }

                    // Overflow: the row is rebuilt for a new table, and whether it starts row
                    // spans is recomputed since it becomes the first row of that table.
                    if (availableHeight - RunningHeight < height)
                    {
                        bool isRowSpanHandled = false;
                        if (rowCount == 0)
                        {
                            isRowSpanHandled = handleRowSpan;

                            //if breakRowGroupIfSpaceIsNotAvailable is true and table has one row, then remove column and group header if header spans across column span.
                            if (breakRowGroupIfSpaceIsNotAvailable && table.RowGroups[0].Rows.Count == 2)
                            {
                                // Applies only when the old table holds exactly two rows at the
                                // moment the first row of a batch overflows.
                                table.RowGroups[0].Rows.RemoveRange(0, 2);
                            }

                        }
                        else
                        {
                            foreach (IReportColumnAccessor columnAccessor in accessors)
                            {
                                if (columnAccessor.GetRowSpan(data) > 1 || columnAccessor.GetRowSpan(data, handleRowSpan) > 1)
                                {
                                    isRowSpanHandled = true;
                                    break;
                                }
                            }
                        }

                        // Spans in the finished table are resolved before the next table replaces
                        // the field, after which it is no longer reachable here.
                        rowCount = 0;
                        RemoveExtraCellsFromTable(table);
                        table = GenerateNewGroupTable(accessors, groupheader, availableHeight, height, ReportGroupBy.Unknown, showHeader);

                        // The offset taken from the first page is given back once the first
                        // overflow has happened.
                        if (offset != 0)
                        {
                            availableHeight = availableHeight + offset;
                            offset = 0;
                        }

                        tableRow = CreateTableRow(data, accessors, isRowSpanHandled, out height, null, verticalColumnAccessor);
                    }

                    RunningHeight += height;
                    table.RowGroups[0].Rows.Add(tableRow);
                    rowCount++;
                }
            }

            // The last table is resolved too, once all batches are placed.
            RemoveExtraCellsFromTable(table);
        }

        /// <summary>
        /// Two-column layout of 60 and 900 pixels: header rows are measured at the given width plus
        /// 16, a break is inserted first if they do not fit, single-cell header rows stretch over
        /// both columns, then the other rows follow with a break whenever one does not fit.
        /// </summary>
        internal void AddRowsInGroup(List<TableRow> headerRows, List<TableRow> otherRows, double availableHeight, double width)
        {
            double headerHeight = GetHeightOfHeaderRows(headerRows, width);
            headerHeight += ReportInfoMargin;
            bool breakPageBefore = false;
            if (availableHeight - RunningHeight < headerHeight)
            {
                breakPageBefore = true;
            }

            Table table = new Table();
            if (table.Columns.Count == 0)
            {
                TableColumn column1 = new TableColumn();
                column1.Width = new GridLength(60, GridUnitType.Pixel);
                table.Columns.Add(column1);
                TableColumn column2 = new TableColumn();
                column2.Width = new GridLength(900, GridUnitType.Pixel);
                table.Columns.Add(column2);
            }

            // FindResource throws when the key is missing, unlike the TryFindResource helper.
            table.Style = Application.Current.FindResource("ReportTableStyle") as Style;
            table.RowGroups.Add(new TableRowGroup());

            Section section = new Section() { Margin = new Thickness(0), Padding = new Thickness(0), BreakPageBefore = false };
            if (breakPageBefore)
            {
                this.InsertBreak();
            }

            foreach (TableRow row in headerRows.Where(r => r.Cells.Count == 1))
            {
                row.Cells.First().ColumnSpan = table.Columns.Count;
            }

            foreach (TableRow row in headerRows)
            {
                table.RowGroups[0].Rows.Add(row);
            }

            runningHeight += headerHeight;
            // The table reaches the document root before the other rows, so a row that does not
            // fit starts a new table placed after the break.
            section.Blocks.Add(table);
            this.FlowDocument.Blocks.Add(section);
            double height = 0;
            foreach (TableRow row in otherRows)
            {
                // Each row is measured by its first cell only.
                height = CalculateCellHeight(row.Cells.First(), width);
                if (availableHeight - runningHeight < height)
                {
                    this.InsertBreak();
                    table = new Table();
                    table.Columns.Add(new TableColumn() { Width = new GridLength(60, GridUnitType.Pixel) });
                    table.Columns.Add(new TableColumn() { Width = new GridLength(900, GridUnitType.Pixel) });
                    table.Style = Application.Current.FindResource("ReportTableStyle") as Style;
                    table.RowGroups.Add(new TableRowGroup());
                    this.GetBlockCollection().Add(table);
                }

                table.RowGroups[0].Rows.Add(row);
                runningHeight += height;
            }
        }

        private double GetHeightOfHeaderRows(List<TableRow> rows, double width)
        {
            double height = 0;
            foreach (TableRow row in rows)
            {
                // Each header row contributes the height of its last cell measured at the full
                // width.
                height += CalculateCellHeight(row.Cells.Last(), width);
            }

            return height;
        }

        /// <summary>
        /// Add rows to the table (group by the Control Category)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="Groupheader">Header for the group</param>
        /// <param name="availableHeight">height available for the group</param>
        /// <param name="heightHeader"></param>
        public void AddRowsInGroup<T>(List<T> dataList, IList<IReportColumnAccessor> accessors, string groupheader, double availableHeight, double heightHeader, string controlCategoryDescription, IReportColumnAccessor verticalColumnAccessor, ReportGroupBy groupByReport = ReportGroupBy.Unknown, bool showHeader = true)
        {
            // The first accessor is expected to be a BOMControlCategoryTypeAccessor whose cell
            // runs beside the products on a page; its height is computed up front from how many
            // products fit and pushed into the accessor before each row is built. newDatalist
            // holds the products not yet placed so the category height can be recomputed after a
            // break.
            double cellHeight = 0;
            double firstRowHeight = 0;
            double categoryHeight = 0;
            double categoryContentHeight = 0;
            int contentRowCount = 0;
            int noOfProductInOnePage = 0;
            bool categoryHtGreaterThenContent;
            BOMControlCategoryTypeAccessor categoryAccessor = null;
            List<T> newDatalist = new List<T>();
            if (dataList != null)
            {
                // Adds the new column, group header and category row
                table = GenerateNewGroupTable(accessors, groupheader, availableHeight, OneRowHeight, groupByReport, showHeader);

                // Category height is capped at heightHeader and gets categoryOffset when the
                // vertical header exceeds the content. Example: heightHeader 120, content 80 and a
                // header needing 100 give 100, then 102; content 150 gives 150, capped to 120 with
                // no offset.
                categoryHeight = categoryContentHeight = this.GetCategoryHeight(dataList, accessors, availableHeight, heightHeader, controlCategoryDescription, out noOfProductInOnePage, out categoryHtGreaterThenContent);
                if (categoryHeight > heightHeader)
                {
                    categoryHeight = heightHeader;
                }
                categoryHeight = categoryHtGreaterThenContent ? categoryHeight + categoryOffset : categoryHeight;
                newDatalist.AddRange(dataList);
                categoryAccessor = accessors.First() as BOMControlCategoryTypeAccessor;

                foreach (T data in dataList)
                {
                    double rowheight = 0;
                    TableRow tableRow = null;
                    // The uncapped categoryContentHeight, not the capped value, is what the
                    // accessor receives.
                    this.SetCategoryHeight(categoryAccessor, categoryContentHeight);
                    tableRow = CreateTableRow(data, accessors, true, out rowheight, dataList, verticalColumnAccessor);
                    if (contentRowCount == 0)
                    {
                        // The first row must fit the taller of the category cell and the row
                        // itself; if not, the table is removed, a break inserted and the category
                        // recomputed for the remaining products.
                        cellHeight = categoryHeight > rowheight ? categoryHeight : rowheight;
                        if (availableHeight - runningHeight < cellHeight && this.GetBlockCollection().Contains(table))
                        {
                            this.GetBlockCollection().Remove(table);
                            RemoveExtraCellsFromTable(table);

                            InsertBreak();

                            table = GenerateNewGroupTable(accessors, groupheader, availableHeight, OneRowHeight, groupByReport, showHeader);

                            categoryHeight = categoryContentHeight = this.GetCategoryHeight(newDatalist, accessors, availableHeight, heightHeader, controlCategoryDescription, out noOfProductInOnePage, out categoryHtGreaterThenContent);
                            if (categoryHeight > heightHeader)
                            {
                                categoryHeight = heightHeader;
                            }
                            categoryHeight = categoryHtGreaterThenContent ? categoryHeight + categoryOffset : categoryHeight;
                            this.SetCategoryHeight(categoryAccessor, categoryContentHeight);
                            tableRow = CreateTableRow(data, accessors, true, out rowheight, dataList, verticalColumnAccessor);
                        }
                    }
                    else
                    {
                        cellHeight = rowheight;
                    }

                    // Overflow later in the category: products already placed are dropped from
                    // newDatalist, and a new table with a fresh category height starts.
                    if (availableHeight - runningHeight < cellHeight)
                    {
                        newDatalist.RemoveRange(0, contentRowCount);
                        contentRowCount = 0;

                        firstRowHeight = 0;
                        RemoveExtraCellsFromTable(table);
                        table = GenerateNewGroupTable(accessors, groupheader, availableHeight, cellHeight, groupByReport, showHeader);
                        categoryHeight = categoryContentHeight = this.GetCategoryHeight(newDatalist, accessors, availableHeight, heightHeader, controlCategoryDescription, out noOfProductInOnePage, out categoryHtGreaterThenContent);
                        if (categoryHeight > heightHeader)
                        {
                            categoryHeight = heightHeader;
                        }
                        categoryHeight = categoryHtGreaterThenContent ? categoryHeight + categoryOffset : categoryHeight;
                        this.SetCategoryHeight(categoryAccessor, categoryContentHeight);
                        tableRow = CreateTableRow(data, accessors, true, out rowheight, dataList, verticalColumnAccessor);
                    }

                    firstRowHeight += rowheight;
                    this.RunningHeight += rowheight;
                    // When the last product that fits is placed and the rows are shorter than the
                    // category cell, the difference is added: rows of 30 and 30 beside a category
                    // of 102 add 42 more.
                    if (firstRowHeight < categoryHeight && (contentRowCount + 1) == noOfProductInOnePage)
                    {
                        this.RunningHeight += categoryHeight - firstRowHeight;
                    }

                    table.RowGroups[0].Rows.Add(tableRow);
                    contentRowCount++;
                }

                RemoveExtraCellsFromTable(table);
            }
        }

        /// <summary>
        /// Does nothing when the first accessor is not a category accessor.
        /// </summary>
        private void SetCategoryHeight(BOMControlCategoryTypeAccessor categoryAccessor, double categoryHeight)
        {
            if (categoryAccessor != null)
            {
                categoryAccessor.height = categoryHeight;
            }
        }

        /// <summary>
        /// Counts how many rows fit in what remains of availableHeight, summing each row's tallest
        /// content; the row that would overflow is excluded. Example: 100 left and rows of 40 give
        /// two rows and 80. A sum reaching heightHeader becomes the cell height; otherwise the
        /// wrapped vertical header decides.
        /// </summary>
        private double GetCategoryHeight<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, double availableHeight, double heightHeader, string controlCategoryDescription, out int noOfProductInOnePage, out bool categoryHtGreaterThenContent)
        {
            double cellheight = 0;
            double currentPageRunningHt = 0;
            double currentcellheight = 0;
            noOfProductInOnePage = 0;
            categoryHtGreaterThenContent = true;
            for (int i = 0; i < dataList.Count; i++)
            {
                currentcellheight = this.GetMaxContentHeightInRow(dataList[i], accessors);
                currentPageRunningHt += currentcellheight;
                if (availableHeight - runningHeight < currentPageRunningHt)
                {
                    currentPageRunningHt -= currentcellheight;
                    break;
                }
                noOfProductInOnePage++;
            }
            if (currentPageRunningHt >= heightHeader)
            {
                categoryHtGreaterThenContent = false;
                cellheight = currentPageRunningHt;
            }
            else if (currentPageRunningHt < heightHeader)
            {
                cellheight = WarpAndGetVerticalHeaderHeight(controlCategoryDescription, currentPageRunningHt);
            }

            return cellheight;
        }

        private double WarpAndGetVerticalHeaderHeight(string description, double sectionHeight)
        {
            // Splits the description into two lines by words: each step gives the next word from
            // the front to the left line if that line is not taller, otherwise the next word from
            // the back to the right line, so both lines grow toward the middle.
            string[] descriptionWordArray = description.Split(' ');
            string leftString = string.Empty;
            string rightString = string.Empty;
            int i = 0, j = descriptionWordArray.Length;
            double descriptiontempLineCount = 0, descriptiontempLineCount1 = 0, descriptiontempLineCount2 = 0;

            while (i < j)
            {
                if (this.GetVerticalHeaderHeight(leftString) <= this.GetVerticalHeaderHeight(rightString))
                {
                    leftString = leftString + " " + descriptionWordArray[i++];
                }
                else
                {
                    rightString = descriptionWordArray[--j] + " " + rightString;
                }
            }

            descriptiontempLineCount = this.GetVerticalHeaderHeight(leftString.Trim());
            descriptiontempLineCount1 = this.GetVerticalHeaderHeight(rightString.Trim());

            // The result is the largest of the two line heights and sectionHeight, so it never
            // falls below the content height.
            if (descriptiontempLineCount > descriptiontempLineCount1 && descriptiontempLineCount > sectionHeight)
            {
                descriptiontempLineCount2 = descriptiontempLineCount;
            }
            else
            {
                if (descriptiontempLineCount1 > sectionHeight)
                {
                    descriptiontempLineCount2 = descriptiontempLineCount1;
                }
                else
                {
                    descriptiontempLineCount2 = sectionHeight;
                }
            }

            return descriptiontempLineCount2;
        }

        internal double GetVerticalHeaderHeight(string description)
        {
            // The text is hosted in a ContentControl with the vertical header style and arranged
            // in unbounded space; cell padding 6 and border 1 are added to its desired height.
            var verticalBlock = new ContentControl()
            {
                Style = ReportUtility.GetResource<Style>("VerticalHeaderStyle"),
                Content = description
            };

            verticalBlock.Arrange(new Rect(new Size(int.MaxValue, int.MaxValue)));
            return verticalBlock.DesiredSize.Height + ReportFlowDocument.baseTableCellPadding + ReportFlowDocument.baseTableBorderThickness;
        }

        private double GetMaxContentHeightInRow<T>(T row, IList<IReportColumnAccessor> accessors)
        {
            double currentcellheight = 0;
            double maxcellheight = 0;
            // The first accessor, the category column, is skipped. Fixed widths lose 7 (padding 6
            // plus border 1) before measuring, so a 100 column is measured at 93; Auto and Star
            // widths come from ColumnDictionary, and 7 is added back in both cases.
            foreach (IReportColumnAccessor accessor in accessors.Skip(1))
            {
                if (accessor.GetValue(row) != null)
                {
                    // Widths come from the current table's columns, so it must have been generated
                    // for these accessors.
                    GridLength accessorWidth = table.Columns[accessors.IndexOf(accessor)].Width;
                    Block textBlock;
                    // Icon accessor values are passed unchanged so lists become wrap panels; other
                    // values are measured as their ToString text.
                    if (accessor is BOMIconAccessor)
                    {
                        textBlock = this.CreateDataBlock(accessor.GetValue(row));
                    }
                    else
                    {
                        string column1RowValueString = accessor.GetValue(row).ToString();
                        textBlock = this.CreateDataBlock(column1RowValueString);
                    }
                    currentcellheight = this.CalculateBlockHeight(textBlock, accessorWidth.IsAuto || accessorWidth.IsStar ? ColumnDictionary[accessor.Name] : accessorWidth.Value - baseTableCellPadding - baseTableBorderThickness) + baseTableCellPadding + baseTableBorderThickness;

                }
                if (maxcellheight < currentcellheight)
                {
                    maxcellheight = currentcellheight;
                }
            }
            return maxcellheight;
        }

        /// <summary>
        /// Add rows to the table (group by the group header)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="Groupheader">Header for the group</param>
        /// <param name="availableHeight">height available for the group</param>
        /// <param name="handleRowSpan">A boolean flag indicating that whether rows to be rendered with Row span property. False will result 
        /// With rows having no column with RowSpan. This reduces the row height but also introduces width size issues for rows with column having RowSpan property.
        /// Best scenario to use wheh rendering requires smaller width folat width to height, height more than width.
        ///</param>
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string Groupheader, double availableHeight, bool handleRowSpan)
        {
            // No offset and the group header shown on the first table.
            this.AddRowsInGroup<T>(dataList, accessors, Groupheader, availableHeight, 0, handleRowSpan, true);
        }

        /// <summary>
        /// Add rows to the table (group by the group header)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="pageBreakNotRequired">Do not break before this page if true</param>
        /// <param name="HeaderName">Header name for the first page</param>
        /// <param name="Groupheader">Group Header for the group</param>
        /// <param name="availableHeight">Height available for the group</param>
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, bool pageBreakNotRequired, string HeaderName, string Groupheader, double availableHeight, Style dataTableStyle, string totalText = null)
        {
            if (dataList == null)
            {
                return;
            }

            // Adds the new column and group header
            if (availableHeight - runningHeight < HeaderHeight + OneRowHeight)
            {
                // Too little room for a header and one row: the five-argument generator moves to a
                // new page with the HeaderName row, then the running height gets the negative
                // adjustment.
                table = GenerateNewGroupTable(accessors, HeaderName, Groupheader, availableHeight, OneRowHeight);
                runningHeight += RunningHeightAdjustmentForOneRow;
            }
            else
            {
                table = GenerateNewGroupTable(accessors, string.Empty, Groupheader, availableHeight, OneRowHeight);
            }

            // The whole group plus one row is measured so it can be moved to a fresh page rather
            // than split, unless pageBreakNotRequired is set.
            double requiredHeight = CalculateHeightOfAllRows(dataList, accessors) + OneRowHeight;
            if (!pageBreakNotRequired && availableHeight - runningHeight < requiredHeight && this.FlowDocument.Blocks.Contains(table))
            {
                this.FlowDocument.Blocks.Remove(table);

                InsertBreak();
                table = GenerateNewGroupTable(accessors, HeaderName, Groupheader, availableHeight, OneRowHeight);
                runningHeight += RunningHeightAdjustmentForOneRow;
            }

            // Overrides the style set by the generator.
            table.Style = dataTableStyle;
            foreach (T data in dataList)
            {
                double height = 0;
                TableRow tableRow = CreateTableRow(data, accessors, true, out height);
                // Continuation tables omit HeaderName and get the same data style.
                if (availableHeight - runningHeight < height)
                {
                    RemoveExtraCellsFromTable(table);
                    table = GenerateNewGroupTable(accessors, string.Empty, Groupheader, availableHeight, height);
                    runningHeight += RunningHeightAdjustmentForOneRow;
                    table.Style = dataTableStyle;
                }

                runningHeight += height;
                table.RowGroups[0].Rows.Add(tableRow);
            }

            RemoveExtraCellsFromTable(table);
            // A total row follows when totalText is given, counted as one default row height.
            if (totalText != null)
            {
                this.AddTotalTextInTable(totalText);
                this.runningHeight += OneRowHeight;
            }
        }

        /// <summary>
        /// Calculate the cell height based on the cell font styles, font size
        /// </summary>
        public double CalculateCellHeight(TableCell cell, double width)
        {
            // Returns 0 for a null cell. The first block must be a Paragraph. Cells built by
            // CreateDataBlock hold an InlineUIContainer and take the UI-element branch; a leading
            // Run takes the Windows Forms measuring branch.
            if (cell == null)
            {
                return 0;
            }

            double cellHeight = 0;
            Run run = ((cell.Blocks.FirstBlock as Paragraph).Inlines.FirstInline as Run);
            if (run != null)
            {
                double cachedWidth = width;
                // Padding of warmdim yellow color with width
                if (width != int.MaxValue)
                {
                    cachedWidth = cachedWidth * FontglyphPaddingForWidth;
                }

                // Text is measured by a Windows Forms Label's preferred size at the scaled width;
                // if the preferred width plus 1 still exceeds it, the height is multiplied by the
                // widths needed. Width 100 becomes 127.1; a preferred size of 300 by 15 gives
                // ceil(301 / 127.1) = 3, so 45, then 43.2.
                System.Drawing.Size preferredSize = new System.Windows.Forms.Label()
                {
                    UseCompatibleTextRendering = false,
                    Text = run.Text,
                    Font = new System.Drawing.Font(run.FontFamily.Source, (float)run.FontSize)
                }.GetPreferredSize(new System.Drawing.Size((int)cachedWidth, int.MaxValue));

                cellHeight = preferredSize.Height;
                if ((preferredSize.Width + 1) > cachedWidth)
                {
                    double divider = Math.Ceiling((preferredSize.Width + 1) / cachedWidth);
                    cellHeight *= divider;
                }
                // Padding the height so that room is given for some glyphs / fonts
                cellHeight *= RowHeightMargin;
            }
            else
            {
                // Each hosted element is arranged at the width left after cell padding and
                // borders, and the desired heights are summed; a width of 0 or less skips
                // arranging and reads the existing desired size.
                foreach (var uiConatiner in (cell.Blocks.FirstBlock as Paragraph).Inlines.OfType<InlineUIContainer>())
                {
                    if (uiConatiner != null && uiConatiner.Child != null)
                    {
                        width = width - cell.Padding.Left - cell.Padding.Right - cell.BorderThickness.Left - cell.BorderThickness.Right;
                        if (width > 0)
                        {
                            uiConatiner.Child.Arrange(new Rect(new Size(width, int.MaxValue)));
                        }

                        cellHeight += uiConatiner.Child.DesiredSize.Height;
                    }
                }
            }
            // Cell padding and borders on top and bottom are added to the content height.
            return cellHeight + cell.Padding.Top + cell.Padding.Bottom + cell.BorderThickness.Top + cell.BorderThickness.Bottom;
        }

        /// <summary>
        /// Calculate the new table row height based on the cell column with
        /// </summary>
        /// <param name="Datalist"></param>
        /// <param name="accessors"></param>
        /// <returns>height of the first row</returns>
        public double CalculateFirstRowHeight<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors)
        {
            return CalculateFirstRowHeight(dataList, accessors, null);
        }

        public double CalculateFirstRowHeight<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, IReportColumnAccessor verticalColumnAccessor)
        {
            // Empty or null input returns the default row height of 36, so callers still reserve
            // one row.
            if (dataList == null || accessors == null || dataList.Count == 0 || accessors.Count == 0)
            {
                return OneRowHeight;
            }

            int columnCount = 0;
            TableRow tableRow = new TableRow();
            double firstRowHeight = 0;
            foreach (IReportColumnAccessor accessor in accessors)
            {
                // The first item's cells are built into a throwaway row; ColumnDictionary widths
                // are used when present, accessor widths otherwise.
                TableCell tableCell = AddCellInRow(dataList[0], tableRow, accessor, columnCount, true);
                columnCount++;
                GridLength columnwidth = accessor.GetColumnWidth(dataList[0]);
                double tableCellHeight = 0;
                if (accessor != verticalColumnAccessor)
                {
                    if (ColumnDictionary.ContainsKey(accessor.Name))
                    {
                        tableCellHeight = CalculateCellHeight(tableCell, ColumnDictionary[accessor.Name]);
                    }
                    else
                    {
                        tableCellHeight = CalculateCellHeight(tableCell, columnwidth.IsAuto || columnwidth.IsStar ? ColumnDictionary[accessor.Name] : columnwidth.Value);
                    }
                }

                // A cell starting a row span counts as span times its height: 20 with span 3 gives
                // 60. The vertical column contributes 0.
                int rowSpan = accessor.GetRowSpan(dataList[0], true);
                if (rowSpan > 1)
                {
                    tableCellHeight = tableCellHeight * rowSpan;
                }

                if (firstRowHeight < tableCellHeight)
                {
                    firstRowHeight = tableCellHeight;
                }
            }

            return firstRowHeight;
        }

        /// <summary>
        /// Calculate header height, if resources are not found then returns 0
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <returns></returns>
        public double CalculateHeaderHeight<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors)
        {
            // Returns 0 in test mode, before any resource lookup.
            if (UtilityFunctions.IsInTestMode)
            {
                return 0;
            }

            Table table = new Table();
            table.Style = TryFindResource<Style>("ReportTableStyle");

            // Adds column widths.
            foreach (IReportColumnAccessor accessor in accessors)
            {
                TableColumn tableColumn = new TableColumn();
                tableColumn.Width = accessor.GetColumnWidth(null);

                table.Columns.Add(tableColumn);
            }

            double currentLargestTableCellHeight = 0;

            bool mergedCellFound = false;
            foreach (IReportColumnAccessor accessor in accessors)
            {

                {
                    TableCell tableCell = new TableCell();
                    tableCell.Style = ReportUtility.GetResource<Style>(accessor.Style);
                    bool isMergedHeader = !string.IsNullOrEmpty(accessor.MergedHeaderName);
                    string headerName = accessor.Name;
                    // Only the first accessor of a merged run shows the merged name.
                    if (isMergedHeader)
                    {
                        headerName = !mergedCellFound ? accessor.MergedHeaderName : string.Empty;
                        mergedCellFound = true;
                    }
                    else
                    {
                        mergedCellFound = false;
                    }

                    tableCell.Blocks.Add(this.CreateDataBlock(headerName));

                    GridLength columnwidth = table.Columns[accessors.IndexOf(accessor)].Width;
                    double tableCellHeight = CalculateCellHeight(tableCell, columnwidth.IsAuto || columnwidth.IsStar ? ColumnDictionary[accessor.Name] : columnwidth.Value);

                    // A merged header that continues into the next column counts twice, for both
                    // header rows: 20 becomes 40.
                    if (isMergedHeader && mergedCellFound && accessor.IsNextColumnMerged)
                    {
                        tableCellHeight += tableCellHeight;
                    }

                    if (currentLargestTableCellHeight < tableCellHeight)
                    {
                        currentLargestTableCellHeight = tableCellHeight;
                    }
                }
            }

            return currentLargestTableCellHeight;
        }

        /// <summary>
        /// Its method to calculate height of all rows including title row
        /// </summary>
        /// <typeparam name="T">Data model type</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <returns></returns>
        public double CalculateHeightOfAllRows<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors)
        {
            // Empty input yields 36, not 0.
            if (dataList == null || accessors == null || dataList.Count == 0 || accessors.Count == 0)
            {
                return OneRowHeight;
            }

            double totalHeight = 0;
            foreach (T data in dataList)
            {
                int columnCount = 0;
                double height = 0.0;
                foreach (IReportColumnAccessor accessor in accessors)
                {
                    TableCell tableCell = new TableCell();
                    tableCell.Style = ReportUtility.GetResource<Style>(accessor.Style);
                    columnCount++;
                    // Widths here come from the accessor for the specific item rather than from a
                    // table.
                    GridLength columnwidth = accessor.GetColumnWidth(data);
                    string textColor = accessor.GetTextColor(data);
                    bool isTextBold = accessor.IsBoldText(data);
                    tableCell.Blocks.Add(CreateFormattedDataBlock(accessor.GetValue(data),
                        accessor.Margin(data), accessor.GetTextAlignment(), false, textColor, isTextBold, accessor.FontSize));

                    double currentHeight = CalculateCellHeight(tableCell, columnwidth.IsAuto || columnwidth.IsStar ? ColumnDictionary[accessor.Name] : columnwidth.Value);
                    if (height < currentHeight)
                    {
                        height = currentHeight;
                    }
                }

                // Each row adds its tallest cell.
                totalHeight += height;
            }

            return totalHeight;
        }

        /// <summary>
        /// Find number of rows that can be added into the table using the tableHeaderHeight and availableHeight
        /// </summary>
        /// <typeparam name="T">Row Model</typeparam>
        /// <param name="dataList">list of row model</param>
        /// <param name="accessors">list of column models</param>
        /// <param name="tableHeaderHeight">height of the header</param>
        /// <param name="availableHeight">total height of the page</param>
        /// <returns>Number of rows that can be added into the page table with header</returns>
        public int CalculateNumberOfRowsThatCanBeAdded<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, double tableHeaderHeight, double availableHeight)
        {
            // Counts rows that fit after the header, stepping by row-span groups so a group is
            // never split. Example: header 60, limit 200 and groups of 50 give 110, 160, then 210,
            // so the rows of two groups fit. Null input gives 0.
            int numberOfRows = 0;
            if (dataList != null && accessors != null)
            {
                double totalHeight = tableHeaderHeight;
                while (numberOfRows < dataList.Count)
                {
                    int rowSpan = ReportUtility.GetMaxRowSpan(dataList[numberOfRows], accessors);
                    double height = CalculateHeightOfAllRows(dataList.Skip(numberOfRows).Take(rowSpan).ToList(), accessors);
                    totalHeight += height;
                    if (totalHeight > availableHeight)
                    {
                        break;
                    }

                    numberOfRows += rowSpan;
                }
            }

            return numberOfRows;
        }

        /// <summary>
        /// Add rows to the table (group by the group header)
        /// </summary>
        /// <typeparam name="T">Type of data object</typeparam>
        /// <param name="dataList">Data of type T</param>
        /// <param name="accessors">Column Accessors</param>
        /// <param name="Groupheader">Header for the group</param>
        /// <param name="availableHeight">height available for the group</param>
        /// <param name="reportStyle">Style of the report</param>
        public void AddRowsInGroup<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, string Groupheader, double availableHeight, Style reportStyle, bool handleRowSpan)
        {
            if (dataList == null)
            {
                return;
            }

            // Adds the new column and group header
            table = GenerateNewGroupTable(accessors, Groupheader, availableHeight, OneRowHeight);

            double headerHeight = this.CalculateFirstRowHeight(dataList, accessors);
            // A group whose first row does not fit is moved whole behind a break.
            if (availableHeight - runningHeight < headerHeight && this.GetBlockCollection().Contains(table))
            {
                this.GetBlockCollection().Remove(table);
                InsertBreak();

                table = GenerateNewGroupTable(accessors, Groupheader, availableHeight, OneRowHeight);
            }

            table.Style = reportStyle;
            int groupItemIndex = 0;
            IList<T> groupedItems = null;
            while ((groupedItems = GetGroupedReportItems<T>(dataList, accessors, groupItemIndex++, handleRowSpan)) != null)
            {
                int rowCount = 0;
                foreach (T data in groupedItems)
                {
                    double height = 0;
                    TableRow tableRow = null;
                    if (rowCount == 0)
                    {
                        tableRow = CreateTableRow(data, accessors, handleRowSpan, out height);
                    }
                    else
                    {
                        tableRow = CreateTableRow(data, accessors, false, out height);
                    }

                    // Overflow starts a new group table with the group header and rebuilds the row
                    // as a possible span start.
                    if (availableHeight - runningHeight < height)
                    {
                        rowCount = 0;
                        RemoveExtraCellsFromTable(table);
                        table = GenerateNewGroupTable(accessors, Groupheader, availableHeight, height);
                        table.Style = reportStyle;
                        tableRow = CreateTableRow(data, accessors, handleRowSpan, out height);
                    }

                    runningHeight += height;
                    table.RowGroups[0].Rows.Add(tableRow);
                    rowCount++;
                }
            }

            RemoveExtraCellsFromTable(table);
        }

        /// <summary>
        /// Adds total text into new line
        /// </summary>
        /// <param name="totalText"></param>
        private void AddTotalTextInTable(string totalText)
        {
            if (table.RowGroups.Count == 0)
            {
                table.RowGroups.Add(new TableRowGroup());
            }

            TableRow row = new TableRow();
            row.DataContext = totalText;
            TableCell cell = new TableCell();
            cell.DataContext = totalText;
            // The label cell spans all but the last column and holds the localized string for
            // TotalStringId; the last cell holds totalText. The caller adds the running height.
            cell.ColumnSpan = table.Columns.Count - 1;
            Paragraph block = new Paragraph();
            block.Inlines.Add(new Run(VisualIdManager.GetManager().GetString(TotalStringId, ReportUtilities.ReportCultureInfo)));
            cell.Style = ReportUtility.GetResource<Style>("TotalTextStyle");
            cell.Blocks.Add(block);
            row.Cells.Add(cell);
            cell = new TableCell();
            cell.DataContext = totalText;
            cell.Style = ReportUtility.GetResource<Style>("TotalValueStyle");
            block = new Paragraph(new Run(totalText));
            cell.Blocks.Add(block);
            row.Cells.Add(cell);
            table.RowGroups[0].Rows.Add(row);
        }

        /// <summary>
        /// Get Grouped report items
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataList"></param>
        /// <param name="accessors"></param>
        /// <param name="groupedItemIndex"></param>
        /// <returns>List with items that requires to be tested together</returns>
        private IList<T> GetGroupedReportItems<T>(IList<T> dataList, IList<IReportColumnAccessor> accessors, int groupedItemIndex, bool handleRowSpan)
        {
            // Without row-span handling a single batch is returned for index 0: each item that
            // starts a row-span group, skipping the rows it spans. Spans of 2, 1, 2 over five
            // items select indices 0, 2 and 3. Any later index returns null to end the caller's
            // loop.
            if (!handleRowSpan)
            {
                IList<T> groupedItems = null;
                if (dataList.Count > 0 && groupedItemIndex == 0)
                {
                    groupedItems = new List<T>();
                    for (int i = 0; i < dataList.Count; i = i + ReportUtility.GetMaxRowSpan(dataList[i], accessors))
                    {
                        groupedItems.Add(dataList[i]);
                    }
                }

                return groupedItems;
            }

            // With row spans the grouping is delegated, passing RowSpanCalc along.
            return ReportUtility.GetGroupedReportItems(dataList, accessors, groupedItemIndex, RowSpanCalc);
        }

        internal BlockCollection GetBlockCollection()
        {
            // Blocks go to the active column container when present, otherwise to the document
            // root.
            BlockCollection collection = FlowDocument.Blocks;
            if (columnContainer != null)
            {
                collection = columnContainer.Blocks;
            }

            return collection;
        }

        #endregion  Methods
    }
}
