/*
 * Lays out the ballast link schedule: one grouped table per link, built from the data table of the
 * first report template. CreateDocument groups the rows by LinkNodeID, sorts each link's rows, and
 * writes an image header row once per device path ahead of that device's links. DrawReportMap then
 * checks the remaining page height. When a table does not fit, it is split over column or page
 * breaks through InsertBreak, and the image header is repeated as a continuation.
 * SetPageProperties supplies the page type and footer height, the visible columns come from saved
 * report preferences, and columnContainer must exist before any column dictionary is filled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class BallastLinkScheduleReportDocument : FlowReportDocumentBase
    {

        /// <summary>
        /// Measured from the header visual in CreateDocument and used to work out the usable page
        /// height.
        /// </summary>
        private double headerHeight;
        /// <summary>
        /// Page width minus the left and right margins; used for every new column container and
        /// section break.
        /// </summary>
        private double availablewidth;

        /// <summary>
        /// Holds the list built by CreateColumnAccessors; AddImageHeaderRow declares its own local
        /// list with the same name.
        /// </summary>
        IList<IReportColumnAccessor> columnAccessors;

        /// <summary>
        /// Group and name under which the chosen column flags are stored in the report preferences.
        /// </summary>
        const string ballastLinkScheduleReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInBallastLinkScheduleReport";
        const string ballastLinkScheduleReportColumnsOptionPreferenceName = "ShowBallastLinkScheduleReportColumnsOptions";
        PreferenceEnumerations.BallastLinkScheduleReportColumnOptions columnOptions;
        /// <summary>
        /// At a break, Big_Format always starts a new page; other formats first try a column break,
        /// and Small_Portrait also borders each table.
        /// </summary>
        FloorPlanReportPageType pageType;

        /// <summary>
        /// The current multi-column area; replaced each time InsertBreak falls back to a page
        /// break.
        /// </summary>
        ReportColumnContainer columnContainer;
        private const double ColumnContainerMargin = 40;

        /// <summary>
        /// Added to the fit check only when a new device table also needs its image header row.
        /// </summary>
        internal const double ImageRowHeight = 82;
        /// <summary>
        /// Height allowed for a link table's title row in every fit check.
        /// </summary>
        private const double LinkHeaderHeight = 34;

        /// <summary>
        /// The cover page always uses the big-format size, whatever page type is selected.
        /// </summary>
        public override Size CoverPageSize
        {
            get
            {
                return FloorPlanReportPageType.Big_Format.GetSize();
            }
        }

        public BallastLinkScheduleReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            CoverPageHeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.BallastLinkScheduleReportHeaderText, ReportUtilities.ReportCultureInfo),
                  CultureInfo.CurrentCulture,
                  CurrentCultureFlowDirection,
                  coverPageHeaderHeadingTypeface,
                  coverPageHeaderFontSize,
                  Brushes.Black,
                   1);
        }

        /// <summary>
        /// Draws the header text inset by headerTextPadding, then a rule across the content width.
        /// The rule sits at text height plus twice the padding minus 7; for example, text height 20
        /// and padding 5 put it at 23 plus half the pen thickness.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                Pen headerLinePen = GetHeaderLinePen();
                drawingContext.DrawLine(headerLinePen,
                    new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2),
                    new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));

                drawingContext.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));
                drawingContext.DrawLine(headerLinePen,
                    new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7),
                    new Point(headerLinePen.Thickness / 2 + this.PageSize.Width - RightMargin - LeftMargin, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7));
            }

            return drawingVisual;

        }

        /// <summary>
        /// Big_Format always goes to a new page. Other formats try a column break in the current
        /// container first, and only if that fails start a new page with a fresh container, which
        /// is bordered on Small_Portrait.
        /// </summary>
        private void InsertBreak()
        {
            if (pageType == FloorPlanReportPageType.Big_Format ||
                !columnContainer.TryInsertColumnBreak())
            {
                this.ReportDocument.InsertPageBreak();

                this.CreateColumnContainer(pageType == FloorPlanReportPageType.Small_Portrait);
            }
        }

        /// <summary>
        /// Widths come from the current column container, so columnContainer must already exist;
        /// the resulting dictionary is then handed to the report document.
        /// </summary>
        protected override void FillColumnDictionary(IList<IReportColumnAccessor> accesorsList)
        {
            this.FillColumnDictionary(accesorsList, columnContainer.GetColumnWidth());
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
        }

        private void CreateColumnContainer(bool needBorderOnEachTable)
        {
            columnContainer = new ReportColumnContainer(availablewidth);
            columnContainer.NeedsBorder = needBorderOnEachTable;
            columnContainer.StartPoint = this.ReportDocument.RunningHeight;
            // Example: with RunningHeight 10 the top padding is 40 - 10 = 30, so the columns begin
            // at offset 40. At 40 or more, or with a single column, no padding is set.
            if (columnContainer.NumberOfColumns > 1 && (ColumnContainerMargin - this.ReportDocument.RunningHeight > 0))
            {
                columnContainer.SetPadding(new Thickness(0, ColumnContainerMargin - this.ReportDocument.RunningHeight, 0, 0));
            }
            this.ReportDocument.InsertColumnContainer(columnContainer);
        }

        public override object CreateDocument()
        {
            Dictionary<int, string> linkNodeIDs = new Dictionary<int, string>();
            List<string> deviceFullPaths = new List<string>();

            Visual headerVisual = GetHeaderVisual();
            headerHeight = VisualTreeHelper.GetContentBounds(headerVisual).Height;
            // Usable table height is the page height less footer, header, top and bottom margins
            // and a fixed 30.5; fit checks subtract RunningHeight from this value.
            double availableheight = PageSize.Height - footerHeight - headerHeight - TopMargin - BottomMargin - 30.5;

            availablewidth = PageSize.Width - LeftMargin - RightMargin;
            ReportDocument.ContentWidth = availablewidth;

            ReportTemplateModelView reportTemplate = null;
            // Only the first template is used; any further templates are ignored.
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplate = ReportTemplates[0];
            }

            IList<IReportColumnAccessor> accesorsList = CreateColumnAccessors();
            ReportDocument.AddColumns(accesorsList);
            // A negative running height after the columns are added is clamped to zero before
            // layout starts.
            if (ReportDocument.RunningHeight < 0)
            {
                ReportDocument.RunningHeight = 0;
            }

            //create the first column container
            CreateColumnContainer(false);
            //Creation note to contractor page for the first page of the Ballast Link Schedule report
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() &&
                ProjectModelView.GetInstance.ProjectPhase == DomainObjects.ProjectPhaseType.Submittal)
            {
                CreateNoteToContractorPage();

                // After the note page, Big_Format sets the running height to the full usable
                // height instead of inserting a break. Other formats border the current container
                // and move to a new column or page.
                if (pageType == FloorPlanReportPageType.Big_Format)
                {
                    ReportDocument.RunningHeight = PageSize.Height - footerHeight - headerHeight - TopMargin - BottomMargin;
                }
                else
                {
                    columnContainer.NeedsBorder = true;
                    InsertBreak();
                }

            }
            else
            {
                // Without a note page, only Small_Portrait tables get borders.
                this.columnContainer.NeedsBorder = pageType == FloorPlanReportPageType.Small_Portrait;
            }


            // Get the datatable from report template
            DataTable reportTable = reportTemplate.Execute();

            // A null or empty table marks the document empty, and it is returned with no link
            // tables.
            if (reportTable != null && reportTable.Rows.Count > 0)
            {
                // Counts the device tables started so far; the first one never gets a break in
                // front of it.
                int tableCounter = 0;
                // Build data for report
                foreach (DataRow ballastLinkScheduleDataRow in reportTable.Rows)
                {
                    string title = ballastLinkScheduleDataRow["TableTitle"].ToString();
                    int linkNodeID = Convert.ToInt32(ballastLinkScheduleDataRow["LinkNodeID"], NumberFormat);
                    // Each link is drawn once, at its first row; later rows with the same
                    // LinkNodeID are skipped because Select has already gathered them.
                    if (!linkNodeIDs.ContainsKey(linkNodeID))
                    {
                        string devicePath = Convert.ToString(ballastLinkScheduleDataRow["DeviceFullPath"], NumberFormat);

                        // The filter is built from the integer id, for example "LinkNodeID=12",
                        // and always matches at least the current row, so Take(1) below is never
                        // empty.
                        DataRow[] selectedRows = reportTable.Select("LinkNodeID=" + linkNodeID.ToString());
                        // Widths are refreshed before measuring. The OrderBy chain that follows
                        // relies on LINQ's stable sort, so the last key applied, AreaFullPath, is
                        // the primary order. Earlier keys break ties in reverse: ZoneSortOrder,
                        // then ZoneName, FixtureGroupID and onward down to FixtureQuantity.
                        FillColumnDictionary(accesorsList);
                        // Sorting the link entries
                        selectedRows = selectedRows
                            .OrderBy(row => row.IsNull("FixtureQuantity") ? null : row["FixtureQuantity"])
                            .OrderBy(row => row.IsNull("Fixture") ? null : row["Fixture"])
                            .OrderBy(row => row.IsNull("Emergency") ? null : row["Emergency"])
                            .OrderBy(row => row.IsNull("Interface") ? null : row["Interface"])
                            .OrderBy(row => row.IsNull("LoadType") ? null : row["LoadType"])
                            .OrderBy(row => row.IsNull("Voltage") ? null : row["Voltage"])
                            .OrderBy(row => row.IsNull("FixtureGroupID") ? null : row["FixtureGroupID"])
                            .OrderBy(row => row.IsNull("ZoneName") ? null : row["ZoneName"])
                            .OrderBy(row => row.IsNull("ZoneSortOrder") ? null : row["ZoneSortOrder"])
                            .OrderBy(row => row.IsNull("AreaFullPath") ? null : row["AreaFullPath"])
                            .ToArray();

                        // Column header height and first row height feed ShouldAddPageBreak, which
                        // requires room for at least the headings and one row.
                        double maximumHeaderHeight = ReportDocument.CalculateHeaderHeight<DataRow>(selectedRows, accesorsList);
                        double firstRowHeight = ReportDocument.CalculateFirstRowHeight(
                            selectedRows.Take(1).CopyToDataTable().Select().ToList(),
                            accesorsList);

                        // The first link of a device path adds the image header row. If it is not
                        // the first table, a break comes first when space runs short or the
                        // container refuses a section break.
                        if (!deviceFullPaths.Contains(devicePath))
                        {
                            deviceFullPaths.Add(devicePath);
                            if (tableCounter != 0)
                            {
                                // Add column break/page break before the new table if the next table won't fit on the remaining space on page
                                if (ShouldAddPageBreak(title, availableheight, true, maximumHeaderHeight, firstRowHeight) ||
                                    !this.columnContainer.TryInsertSectionBreak(this.availablewidth))
                                {
                                    this.InsertBreak();
                                }
                            }
                            tableCounter++;
                            AddImageHeaderRow(ballastLinkScheduleDataRow);
                        }
                        else if (pageType != FloorPlanReportPageType.Big_Format && ShouldAddPageBreak(title, availableheight, false, maximumHeaderHeight, firstRowHeight))
                        {
                            // A later link on a device already shown breaks only when its headings
                            // and first row would not fit, then repeats the image header marked as
                            // continuing; Big_Format skips this check.
                            this.InsertBreak();
                            AddImageHeaderRow(ballastLinkScheduleDataRow, true);
                        }

                        // Recording the link before drawing stops its later rows from producing a
                        // second table.
                        linkNodeIDs.Add(linkNodeID, linkNodeID.ToString(NumberFormat));
                        DrawReportMap(selectedRows, accesorsList, availableheight, title, ballastLinkScheduleDataRow, maximumHeaderHeight);
                    }
                }
            }
            else
            {
                IsEmpty = true;
            }

            return ReportDocument;
        }

        /// <summary>
        /// On formats other than Big_Format, the whole link table is drawn when its rows, link
        /// title and column headers fit the remaining height. A single row that does not fit moves
        /// to the next column or page under a fresh image header, and larger tables are split.
        /// Big_Format draws everything at once.
        /// </summary>
        private void DrawReportMap(DataRow[] selectedRows, IList<IReportColumnAccessor> accessorsList, double availableheight,
            string title, DataRow ballastLinkScheduleDataRow, double accessorColumnsHeaderHeight)
        {

            if (pageType != FloorPlanReportPageType.Big_Format)
            {
                // Columns and widths are set again because AddImageHeaderRow switched the
                // document's column dictionary to its single image column.
                ReportDocument.AddColumns(accessorsList);
                FillColumnDictionary(accessorsList);

                if ((ReportDocument.CalculateHeightOfAllRows<DataRow>(selectedRows, accessorsList) + LinkHeaderHeight + accessorColumnsHeaderHeight) < (availableheight - ReportDocument.RunningHeight))
                {
                    DrawReportMap(selectedRows.ToList<DataRow>(), accessorsList, title);
                }
                else if (selectedRows.Count() == 1)
                {
                    this.InsertBreak();
                    AddImageHeaderRow(ballastLinkScheduleDataRow);
                    DrawReportMap(selectedRows.ToList<DataRow>(), accessorsList, title);
                }
                else
                {
                    // Draws the longest leading part that fits and breaks after it, then returns
                    // those rows; the remainder is drawn after a continuation image header.
                    List<DataRow> remainingItemsDrawn = DrawReportMapAfterBreakingTable(selectedRows, accessorsList, availableheight, title, ballastLinkScheduleDataRow, accessorColumnsHeaderHeight);
                    AddImageHeaderRow(ballastLinkScheduleDataRow, true);

                    DrawReportMap(selectedRows.Except(remainingItemsDrawn).ToList<DataRow>(), accessorsList, title);
                }
            }
            else
            {
                DrawReportMap(selectedRows.ToList<DataRow>(), accessorsList, title);
            }
        }

        /// <summary>
        /// Drops one row from the end per call until the prefix fits. Example: with 10 rows and
        /// room for 7, the calls try 9, 8 and 7 rows, draw the 7, insert a break and return them,
        /// and the caller then draws the other 3.
        /// </summary>
        private List<DataRow> DrawReportMapAfterBreakingTable(DataRow[] selectedRows, IList<IReportColumnAccessor> accessorsList, double availableheight,
              string title, DataRow ballastLinkScheduleDataRow, double accessorColumnsHeaderHeight)
        {
            int originalCount = selectedRows.Count() - 1;
            List<DataRow> remainedItemsDrawn = new List<DataRow>();
            if (originalCount <= 0)
            {
                InsertBreak();
                return remainedItemsDrawn;
            }

            // CopyToDataTable builds a new table of copied rows. Drawing uses the copies, while
            // the returned list holds the original rows, which the caller's Except compares by
            // reference.
            DataTable takenTable = selectedRows.Take(originalCount).CopyToDataTable();

            if ((ReportDocument.CalculateHeightOfAllRows<DataRow>(takenTable.Select().ToList(), accessorsList) + LinkHeaderHeight + accessorColumnsHeaderHeight) < (availableheight - ReportDocument.RunningHeight))
            {
                DrawReportMap(takenTable.Select().ToList(), accessorsList, title);
                InsertBreak();
                remainedItemsDrawn.AddRange(selectedRows.Take(originalCount));
            }
            else
            {
                remainedItemsDrawn.AddRange(DrawReportMapAfterBreakingTable(selectedRows.Take(originalCount).ToArray(), accessorsList, availableheight, title, ballastLinkScheduleDataRow, accessorColumnsHeaderHeight));
            }

            return remainedItemsDrawn;
        }

        /// <summary>
        /// Draws a one-row, one-column table with an untitled group through
        /// BallastLinkScheduleImageAccessor, passing the flag that marks a table continued after a
        /// break.
        /// </summary>
        private void AddImageHeaderRow(DataRow ballastLinkScheduleDataRow, bool isContinuingToNextColumn = false)
        {
            IList<IReportColumnAccessor> columnAccessors = new List<IReportColumnAccessor>()
            {
                new BallastLinkScheduleImageAccessor(isContinuingToNextColumn)
            };

            List<DataRow> data = new List<DataRow>()
            {
                ballastLinkScheduleDataRow
            };

            DrawReportMap(data, columnAccessors, string.Empty);
        }

        /// <summary>
        /// Example on Small_Portrait: link title 34, first row 20, column headers 30 and gap 27
        /// make 111, or 193 with the image row, so with 150 left a break is requested. Big_Format
        /// always returns true, and other formats return false.
        /// </summary>
        private bool ShouldAddPageBreak(string title, double availableheight, bool includeImage, double accessorColumnsHeaderHeight, double firstRowHeight)
        {
            bool addPageBreak = false;
            if (pageType == FloorPlanReportPageType.Small_Portrait)
            {
                double totalHeightRequired = LinkHeaderHeight + firstRowHeight + accessorColumnsHeaderHeight + 27 /*space between 2 tables*/ ;
                if (includeImage)
                {
                    totalHeightRequired += ImageRowHeight;
                }


                if (totalHeightRequired > (availableheight - ReportDocument.RunningHeight))
                {
                    addPageBreak = true;
                }
            }
            else
            {
                addPageBreak = pageType == FloorPlanReportPageType.Big_Format;
            }
            return addPageBreak;
        }

        /// <summary>
        /// Fills out the report page with the given rows of the ballast link
        /// </summary> 
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, string header)
        {
            // These locals shadow the fields and are measured afresh. The group's height limit is
            // the full usable page height, without the fixed 30.5 deduction used in
            // CreateDocument.
            double footerHeight = 0;
            Visual footerVisual = GetFooterVisual(0);
            if (footerVisual != null)
            {
                footerHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }

            double headerHeight = VisualTreeHelper.GetContentBounds(GetHeaderVisual()).Height;

            // Widths are refreshed for this accessor list, so image tables and data tables each
            // get their own dictionary.
            FillColumnDictionary(accesorsList);
            ReportDocument.AddRowsInGroup<DataRow>(reportItems, accesorsList, header, PageSize.Height - footerHeight - headerHeight - TopMargin - BottomMargin, 0.0, true, true, true, true);
        }
        /// <summary>
        /// Creates the ballast link schedule report page columns.
        /// </summary>
        private IList<IReportColumnAccessor> CreateColumnAccessors()
        {
            // Area path and zone name always come first, and ballast count and fixture quantity
            // always come last. The five middle columns appear in fixed order when their flag bit
            // is set; for example, Voltage and Fixture give area, zone, voltage, fixture, ballast
            // count and fixture quantity.
            columnAccessors = new List<IReportColumnAccessor>();
            //Reading the preference values from Report Options dialog box to decide which all columns are to be shown in report page
            columnOptions = (PreferenceEnumerations.BallastLinkScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(ballastLinkScheduleReportColumnsOptionPreferenceGroup, ballastLinkScheduleReportColumnsOptionPreferenceName, PreferenceTypes.Reports);


            columnAccessors.Add(new BallastLinkScheduleAreaFullPathAccessor());
            columnAccessors.Add(new BallastLinkScheduleZoneNameAccessor());

            if ((columnOptions & PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.VoltageCheckedState) == PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.VoltageCheckedState)
            {
                columnAccessors.Add(new BallastLinkScheduleVoltageAccessor());
            }

            if ((columnOptions & PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.LoadTypeCheckedState) == PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.LoadTypeCheckedState)
            {
                columnAccessors.Add(new BallastLinkScheduleLoadTypeAccessor());
            }

            if ((columnOptions & PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.EmergencyCheckedState) == PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.EmergencyCheckedState)
            {
                columnAccessors.Add(new BallastLinkScheduleEmergencyAccessor());
            }

            if ((columnOptions & PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.InterfaceCheckedState) == PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.InterfaceCheckedState)
            {
                columnAccessors.Add(new BallastLinkScheduleInterfaceAccessor());
            }

            if ((columnOptions & PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.FixtureCheckedState) == PreferenceEnumerations.BallastLinkScheduleReportColumnOptions.FixtureCheckedState)
            {
                columnAccessors.Add(new BallastLinkScheduleFixtureAccessor());
            }

            columnAccessors.Add(new BallastLinkScheduleBallastCountAccessor());
            columnAccessors.Add(new BallastLinkScheduleFixtureQuantityAccessor());

            return columnAccessors;
        }

        /// <summary>
        /// Utility method for setting the page parameters
        /// </summary>
        public override void SetPageProperties()
        {
            // Must run before CreateDocument, which reads pageType and footerHeight.
            this.pageType = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.SelectedFloorPlanReportPageType, PreferenceTypes.Reports);
            this.SetPageProperties(pageType);

            HeaderText = new FormattedText(ReportDocumentBase.languageManager.GetString(I18NStringKey.BallastLinkScheduleReportHeaderText, ReportUtilities.ReportCultureInfo),
                  CultureInfo.CurrentCulture,
                  CurrentCultureFlowDirection,
                  headerHeadingTypeface,
                  headerFontSize,
                  Brushes.Black,
                   1);


            // Footer height is twice the font size plus 10; for example, font size 8 gives 36.
            footerHeight = footerFontSize + 10;
            footerHeight *= 2;
        }
    }
}
