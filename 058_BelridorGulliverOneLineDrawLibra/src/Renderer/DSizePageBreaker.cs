/*
 * Lays out a grid of one-line items onto D-size pages in two phases. The first phase walks the
 * grid's columns from left to right. It turns each set of grouped grid columns into measured
 * Column objects and packs them into a PageSection until the width runs out or a forced break
 * closes it. It then stacks sections onto pages until the height runs out. The second phase works
 * on the finished pages: it turns section heights into area end points, computes every item's
 * insertion point, gathers cross-page references and reusable decorators, then adds connections
 * and footers. The work runs on a worker task, checks the cancellation token between steps, and
 * shares grid, pageList, deviceDecoratorsForPageReferences and reuseableItemDecoratorsCache across
 * these steps.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.Composers;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators;
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Breaks a grid into D-size pages. One instance keeps its token and its multigangIRSensors map
    /// for its whole life.
    /// </summary>
    public class DSizePageBreaker : PageBreaker
    {
        /// <summary>
        /// Passed to Task.Run and checked at every grid column and in the inner loops, so
        /// cancellation is noticed between columns rather than only at the end.
        /// </summary>
        private CancellationToken cancellationToken;
        /// <summary>
        /// Maps each multigang sensor to the number of the first page on which
        /// AddReferenceForDevicesOnPage found it. Entries are only added, never replaced, and the
        /// connection helper reads the map for every page.
        /// </summary>
        private Dictionary<IOneLineSensor, int> multigangIRSensors = new Dictionary<IOneLineSensor, int>();
        public DSizePageBreaker(CancellationToken token)
        {
            cancellationToken = token;
            // Every PageSection created later is also built as D, so pages and sections share one
            // size type.
            PageSizeType = PageSizeType.D;
        }

        /// <summary>
        /// Create a IList of IPage
        /// </summary>
        /// <param name="data">
        /// data - represent the 2d model
        /// </param>
        public override IList<IPage> BreakPages(IGrid data, int previousPageCount, int totalPageCount,
            bool isPartOfReportPackage)
        {
            // Replaced by the worker's result. If cancellation stops the worker, the token check
            // below throws, so this list is not returned.
            IList<IPage> oneLinePageList = new List<IPage>();

            try
            {
                // If the token is already cancelled before the task starts, Wait throws an
                // AggregateException wrapping a TaskCanceledException, which is swallowed below.
                // Cancellation during the run is caught inside BreakPagesFromData, so Wait returns
                // normally with the pages built so far.
                Task.Run(() =>
                    oneLinePageList = BreakPagesFromData(data, previousPageCount, totalPageCount,
                        isPartOfReportPackage), cancellationToken).Wait();
            }

            catch (AggregateException ex)
            {
                // Only the first inner exception is tested. Any other failure is rethrown as the
                // original AggregateException.
                if (ex.InnerException is not OperationCanceledException)
                {
                    throw;
                }
            }

            // Whichever way cancellation was absorbed above, this turns it into an
            // OperationCanceledException for the caller when the token is cancelled.
            cancellationToken.ThrowIfCancellationRequested();
            return oneLinePageList;
        }

        /// <summary>
        /// Scans the section's columns from left to right and, within each column, the rows from
        /// the bottom up. It returns the first item whose decorated object is a room typical item,
        /// or null when there is none. So a lower row wins within a column, and an earlier column
        /// wins over a later one.
        /// </summary>
        private IOneLineRoomTypicalItem GetOneLinemyRoomTypicalItem(PageSection pageSection)
        {
            IOneLineRoomTypicalItem oneLineRoomTypicalItem = null;
            foreach (Column column in pageSection.Columns)
            {
                OneLineItemDecorator? decoratedItem = null;
                for (int i = column.RowCount - 1; i >= 0; i--)
                {
                    decoratedItem = column.GetFirstOrDefaultOneLineItem(i, OneLineItemType.Null);
                    if (decoratedItem != null && decoratedItem.ObjToDecorate is IOneLineRoomTypicalItem)
                    {
                        oneLineRoomTypicalItem =
                            decoratedItem.GetObjectToDecorateOfType<IOneLineRoomTypicalItem>();
                        break;
                    }
                }

                if (oneLineRoomTypicalItem != null)
                {
                    break;
                }
            }

            return oneLineRoomTypicalItem;
        }

        private IList<IPage> BreakPagesFromData(IGrid data, int previousPageCount, int totalPageCount,
            bool isPartOfReportPackage)
        {
            // List.AsReadOnly wraps rather than copies, so helpers given this view later see every
            // page added during the run.
            var pageListReadOnlyCollection = pageList.AsReadOnly();
            try
            {
                // Stored in shared state because RequirePageBreak,
                // GetNumberOfColumnsRequiredForGridIndex, the offset helpers and the connection
                // helper all read grid.
                grid = data;
                int sectionIndex = 0;
                PageSection? pageSection = null;
                IPage? page = null;
                bool isRowHeightForColumnGroupToBeSame = false;
                // A fresh list for each run. AddReferenceForDevicesOnPage fills it and
                // DecoratePageReferencesOnReport reads it once all pages exist.
                deviceDecoratorsForPageReferences = new List<OneLineItemDecorator>();
                // The first page and its empty section exist before the loop, so page and
                // pageSection are non-null throughout it.
                CreateNewPageAndSection(ref previousPageCount, ref sectionIndex, ref pageSection, ref page);
                IOneLineLink? oneLineLink = null;
                // These shared mappings are cleared so devices placed in an earlier run are not
                // treated as already placed.
                PageComposer.DeviceToPageMapping.Clear();
                PageComposer.PlacedDevices.Clear();
                // The bound includes IndexOfLastUsedColumn. The body also moves gridColumnIndex
                // through AddOneLineItemInColumnAndCalculateHeightWidth, so after that call
                // gridColumnIndex - numberOfColumnsRequired is the first grid column of the group
                // just read.
                for (int gridColumnIndex = 0; gridColumnIndex < grid.IndexOfLastUsedColumn + 1;)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    List<Column> columns = new List<Column>();
                    double sectionWidth = 0;
                    bool isCpuOrProgrammingJack = false;
                    bool isATDevice = false;

                    // A column whose row 0 holds the network item must start its own section and
                    // keep its own row heights. This flag drives both.
                    isRowHeightForColumnGroupToBeSame = IsNetworkWiringNotesPresentInColumn(gridColumnIndex);
                    // The item in the last used row decides whether the column is a processor, a
                    // programming jack or a device whose link matters.
                    var item = grid.GetFirstOrDefaultOneLineItem(grid.IndexOfLastUsedRow, gridColumnIndex);

                    if (item is OneLineProcessor || item is OneLineProgrammingJack)
                    {
                        isCpuOrProgrammingJack = true;
                    }

                    if (item is IOneLineDevice)
                    {
                        // oneLineLink survives across iterations and is replaced only when the
                        // bottom item is a device, so a non-device column reuses the previous
                        // column's link.
                        oneLineLink = (item as IOneLineDevice)?.Link;
                    }

                    // A link is recorded once per page. The touch-screen test therefore runs only
                    // the first time a link appears on the current page, and isATDevice can force
                    // a new section only at that point.
                    if (oneLineLink != null && !page.OnelineLinks.Contains(oneLineLink))
                    {
                        isATDevice = Dynamic8RowGridMaker.IsAthenaTouchScreenDevice(oneLineLink);
                        page.OnelineLinks.Add(oneLineLink);
                    }


                    // Counts the consecutive grid columns tied together by parent column groups.
                    // They are measured and placed as one unit, so a group stays within one
                    // section.
                    int numberOfColumnsRequired = GetNumberOfColumnsRequiredForGridIndex(gridColumnIndex);

                    cancellationToken.ThrowIfCancellationRequested();
                    // The ref argument moves gridColumnIndex past the consumed grid columns. The
                    // last argument is the negation of the flag, so it is false for network wiring
                    // note columns.
                    AddOneLineItemInColumnAndCalculateHeightWidth(ref gridColumnIndex, columns,
                        numberOfColumnsRequired, !isRowHeightForColumnGroupToBeSame);
                    // The margin is added after measuring, so the width test below counts the gap
                    // after every column.
                    foreach (var column in columns)
                    {
                        column.Width += OneLineDrawingConstants.MarginBetweenColumns;
                    }

                    // Total width the group needs, e.g. two columns of 40 and 60 with a margin of
                    // 5 each need 110.
                    sectionWidth = columns.Sum(column => column.Width);

                    bool canSectionAccommodateColumn = pageSection.CanSectionAccommodateColumn(sectionWidth);

                    // A section with no non-empty column always takes the group, even if it is too
                    // wide. Otherwise the group joins the current section only when it fits and
                    // none of these applies: processor or jack, first appearance of a touch-screen
                    // link, network notes, or a BeforeLinkStart break at its first grid column.
                    if (!pageSection.Columns.Any(col => col.IsNonEmpty) ||
                        (!isCpuOrProgrammingJack && !isATDevice && !isRowHeightForColumnGroupToBeSame &&
                         !(grid.GetPageBreak(gridColumnIndex - numberOfColumnsRequired).BreakType ==
                           PageBreakType.BeforeLinkStart) && canSectionAccommodateColumn))
                    {
                        pageSection.AddColumns(columns, !isRowHeightForColumnGroupToBeSame);
                    }
                    else
                    {
                        if (!canSectionAccommodateColumn)
                        {
                            // A section closed because the group did not fit is set to
                            // MaximumSectionWidth. One closed for the other reasons keeps its
                            // current width.
                            pageSection.SectionWidth = OneLineDrawingConstants.MaximumSectionWidth;
                        }

                        // AddSectionInPage may start a new page through ref page, so the new
                        // section below belongs to whichever page is current after the call.
                        AddSectionInPage(ref previousPageCount, pageSection, ref page);
                        pageSection.SetIndexOfLastUsedColumn(pageSection.Columns.Count - 1);
                        // The group that could not join starts the next section on its own.
                        pageSection = new PageSection(PageSizeType.D);
                        sectionIndex = page.Sections.Count;
                        pageSection.AddColumns(columns, !isRowHeightForColumnGroupToBeSame);
                    }

                    // Records which grid columns the section holds. Testing the group's first
                    // index keeps the indexes from being added twice. Example: three columns with
                    // gridColumnIndex now 7 add 4, 5 and 6.
                    if (!pageSection.ColumnIndexesFromGrid.Contains(gridColumnIndex - numberOfColumnsRequired))
                    {
                        for (int i = numberOfColumnsRequired; i > 0; i--)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            pageSection.AddColumnIndexFromGrid(gridColumnIndex - i);
                        }
                    }

                    bool isPageBreak = false;
                    for (int i = numberOfColumnsRequired; i > 0; i--)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        isPageBreak |= RequirePageBreak(gridColumnIndex - i);
                    }

                    // A forced break puts the current section on the page and opens a new page and
                    // section, so the next group starts on a fresh page.
                    if (isPageBreak)
                    {
                        AddSectionInPage(ref previousPageCount, pageSection, ref page);
                        CreateNewPageAndSection(ref previousPageCount, ref sectionIndex, ref pageSection, ref page);
                    }
                }

                // Adding last section in page is it is not added earlier
                if (!page.Sections.Values.Contains(pageSection))
                {
                    // The section still open when the loop ends has not been placed yet, and is
                    // placed here.
                    AddSectionInPage(ref previousPageCount, pageSection, ref page);
                }

                // Used only for the footers.
                var modelView = ProjectModelView.GetInstance;
                // The first page of this run is passed to every footer, so pageList must hold at
                // least one page here.
                int firstPageNumber = pageList[0].PageNumber;
                // These passes run only after the loop because a section can still move to a new
                // page until the last AddSectionInPage.
                pageList.ForEach(reportPage => { UpdateAreaEndPoints(reportPage); });
                pageList.ForEach(reportPage => { UpdateInsertionPointsForBlocks(reportPage); });
                // References are gathered from every page before DecoratePageReferencesOnReport
                // runs. The shared read-only view lets a device see pages other than its own.
                foreach (IPage page1 in pageList)
                {
                    var collectionOfColumns = page1.Sections.SelectMany(sectionOfPage => sectionOfPage.Value.Columns)
                        .ToList().AsReadOnly();
                    AddReferenceForDevicesOnPage(page1, pageListReadOnlyCollection, collectionOfColumns);
                }

                // Runs once, after every page has added its dimmers, sensors, interfaces and
                // remote zones to deviceDecoratorsForPageReferences.
                DecoratePageReferencesOnReport();
                foreach (IPage onelinePage in pageList)
                {
                    // Connections come after the reference pass because they read
                    // multigangIRSensors, which is complete only once every page has been scanned.
                    DSizeConnectionHelper.AddConnectionsOnDSizePage(grid, pageListReadOnlyCollection, onelinePage,
                        multigangIRSensors, PageSizeType);
                    // The footer total is the earlier page count plus this run's pages, e.g.
                    // totalPageCount 10 and three new pages give 13.
                    DSizeDrawingHelper.FillFooter(onelinePage, totalPageCount + pageList.Count, onelinePage.PageNumber,
                        modelView, firstPageNumber, PageSizeType, isPartOfReportPackage);
                }
            }
            catch (OperationCanceledException)
            {
                /*
                 Do not do anything if the operation is getting canceled
                 */
            }

            // After cancellation this holds only the pages built so far, and BreakPages throws
            // instead of returning it.
            return pageList;
        }

        private void UpdateAreaEndPoints(IPage reportPage)
        {
            // A running total of section heights, so each section receives the position of its own
            // bottom. Example: heights 10 and 20 give 10, then 30.
            double pageHeight = 0;
            foreach (PageSection section in reportPage.Sections.Values)
            {
                pageHeight += section.SectionHeight;
                section.UpdateContainerPoints(pageHeight,
                    section.OnelineItemsGroupContainer.Any());
                section.UpdateMultiplierContainerBounds(pageHeight);
            }
        }

        private bool RequirePageBreak(int gridColumnIndex)
        {
            // The last used column never forces a break, since the trailing section is added after
            // the loop. Any other column breaks only on AfterColumn.
            return gridColumnIndex < grid.IndexOfLastUsedColumn
                   && grid.GetPageBreak(gridColumnIndex).BreakType == PageBreakType.AfterColumn;
        }


        private void CreateNewPageAndSection(ref int previousPageCount, ref int sectionIndex,
            ref PageSection pageSection, ref IPage page)
        {
            // The count is incremented before it is passed, so with 4 earlier pages CreateNewPage
            // gets 5. The ref keeps the caller's count in step.
            page = CreateNewPage(previousPageCount += 1);
            pageSection = new PageSection(PageSizeType.D);
            // The number of sections already on the new page, which is 0 here.
            sectionIndex = page.Sections.Count;
        }

        private void UpdateInsertionPointsForBlocks(IPage page)
        {
            // Rebuilt from zero as the top of each section, growing by SectionHeight after each
            // one, so this pass must follow all section placement.
            page.HeightUsed = 0;
            Column? previousColumn = null;
            Column? secondColumn = null;
            double previousColumnsTotalWidth = 0d;
            double widthOfpageUsed = 0;
            double posMinX = 0;
            double posMaxY = 0;

            foreach (PageSection section in page.Sections.Values)
            {
                // Horizontal state resets for each section because every section starts at the
                // left edge.
                previousColumnsTotalWidth = 0;
                previousColumn = null;
                secondColumn = null;
                for (int currentColumnindex = 0; currentColumnindex < section.Columns.Count; currentColumnindex++)
                {
                    Column column = section.Columns[currentColumnindex];
                    // previousColumnsTotalWidth sums the widths of the columns to the left.
                    // previousColumn and secondColumn are the columns one and two places to the
                    // left, used for the load shifts.
                    if (currentColumnindex > 0)
                    {
                        previousColumn = section.Columns[currentColumnindex - 1];
                        previousColumnsTotalWidth += previousColumn.Width;
                        if (currentColumnindex > 1)
                        {
                            secondColumn = section.Columns[currentColumnindex - 2];
                        }
                    }

                    // Despite its name, this holds a vertical offset: the section top plus the
                    // heights of the rows above row i. The column is read as having exactly eight
                    // rows.
                    widthOfpageUsed = page.HeightUsed;
                    for (int i = 0; i < 8; i++)
                    {
                        if (i > 0)
                        {
                            widthOfpageUsed += column.RowsHeightList[i - 1];
                        }

                        List<PhysicalPositionAwareDecorator?>? decoratedOneLineItemsOfRow =
                            column.GetColumnContent(i);
                        if (decoratedOneLineItemsOfRow != null)
                        {
                            foreach (PhysicalPositionAwareDecorator decoratedOneLineItem in
                                decoratedOneLineItemsOfRow)
                            {
                                posMinX = decoratedOneLineItem.Bound.MinX;
                                posMaxY = decoratedOneLineItem.Bound.MaxY;
                                // Example: earlier columns 120 wide and MinX -4 give x 124. For y,
                                // a section top of 0, rows above of 2 and 3, and MaxY 1 give 6.
                                double xinsertionPoint = previousColumnsTotalWidth + Math.Abs(posMinX);
                                double yinsertionPoint = widthOfpageUsed + posMaxY;
                                // Both helpers return false when there is no previous column, so
                                // previousColumn is non-null inside this branch. The item moves
                                // left by the previous column's Width plus LoadInsertionPointX,
                                // minus its CalculatedWidth, matching the negative margin set when
                                // it was measured. Example: Width 50 and CalculatedWidth 30 move
                                // it left by 20 plus LoadInsertionPointX.
                                if (IsLoadPlacedWithInterfaceOrELCD(previousColumn, decoratedOneLineItem) ||
                                    IsELCDOrInterfacePlacedInSecondColumn(previousColumn, decoratedOneLineItem))
                                {
                                    xinsertionPoint = xinsertionPoint -
                                                      (previousColumn.Width +
                                                       OneLineDrawingConstants
                                                           .LoadInsertionPointX) +
                                                      previousColumn
                                                          .CalculatedWidth();
                                    // A second interface column two places to the left pulls the
                                    // item left again by the same rule.
                                    if (IsLoadPlacedWithInterfaceOrELCD(secondColumn, decoratedOneLineItem))
                                    {
                                        xinsertionPoint = xinsertionPoint -
                                                          (secondColumn.Width +
                                                           OneLineDrawingConstants
                                                               .LoadInsertionPointX) +
                                                          secondColumn.CalculatedWidth();
                                    }
                                }

                                //Section height will get change if any one or more multipler header text is present 
                                if (i == OneLineDrawingConstants.DeviceRowIndex &&
                                    !(decoratedOneLineItem is DeviceReferenceDecorator))
                                {
                                    // Device-row items ignore the row offsets and sit at the
                                    // section's DeviceInsertionFactor below its top. Device
                                    // references and items in other rows get the tallest
                                    // multiplier header text added instead.
                                    yinsertionPoint = section.DeviceInsertionFactor + page.HeightUsed;
                                }
                                else
                                {
                                    yinsertionPoint += section.GetMaxHeightOfMultiplierHeaderText();
                                }

                                // y is negated, so items lower on the page get more negative y.
                                // NeedExtraMargin, set by AddMarginInFirstColumnOfPage, is applied
                                // here.
                                var insertionPointRelativeToSection =
                                    DSizeDrawingHelper.GetPhysicalInsertionPointForCell(xinsertionPoint,
                                        -yinsertionPoint, page.PageSizeType, column.NeedExtraMargin);
                                decoratedOneLineItem.FillInsertionPointOfOneLineItem(insertionPointRelativeToSection,
                                    page.PageNumber);
                            }
                        }
                    }
                }

                // The next section starts below this one.
                page.HeightUsed += section.SectionHeight;
            }
        }

        /// <summary>
        /// Checks if the column is Load And Loads are Place Next to Interface or Ballast Interface column
        /// </summary>
        /// <param name="previousColumn">
        /// Previous Column Object
        /// </param>
        /// <param name="decoratedOneLineItem">
        /// Design 
        /// </param>
        private static bool IsLoadPlacedWithInterfaceOrELCD(Column? previousColumn,
            PhysicalPositionAwareDecorator decoratedOneLineItem)
        {
            // Applies only to zone, switch leg and companion decorators, and is false for a first
            // column, which has no previous column.
            bool isLoadTypeByPassed = false;
            if (decoratedOneLineItem is ZoneDecorator || decoratedOneLineItem is SwitchLegDecorator ||
                decoratedOneLineItem is CompanionDecorator)
            {
                if (previousColumn != null)
                {
                    if (previousColumn.IsInterfacePlaced)
                    {
                        isLoadTypeByPassed = true;
                    }
                }
            }

            return isLoadTypeByPassed;
        }

        /// <summary>
        /// Checks for the design which have Interface or ELCD or Ballast Interface or Behind The Wall item present in the first column
        /// </summary>
        private static bool IsELCDOrInterfacePlacedInSecondColumn(Column? previousColumn,
            PhysicalPositionAwareDecorator decoratedOneLineItem)
        {
            bool isLoadTypeByPassed = false;

            // The same test as IsLoadPlacedWithInterfaceOrELCD, but for ELCD, ballast interface
            // and power booster decorators.
            if (decoratedOneLineItem is ELCDDecorator ||
                decoratedOneLineItem is BallastInterfaceDecorator ||
                decoratedOneLineItem is PowerBoosterDecorator)
            {
                if (previousColumn != null)
                {
                    if (previousColumn.IsInterfacePlaced)
                    {
                        isLoadTypeByPassed = true;
                    }
                }
            }

            return isLoadTypeByPassed;
        }

        /// <summary>
        /// Adds the one line items of the required number of grid columns into new columns
        /// and calculates the cell heights and column widths.
        /// 
        /// Columns of the grid index are placed together if they are present in the same group.
        /// </summary>
        /// <param name="gridColumnIndex">
        /// Index of the grid column, advanced by the number of columns added
        /// </param>
        /// <param name="columns">
        /// Represents a column
        /// </param>
        /// <param name="numberOfColumnsRequired">
        /// Number of column required to accommodate the items in one grid column
        /// </param>
        /// <param name="isRowHeightForColumnGroupToBeSame">
        /// False if network wiring notes are present in the column
        /// </param>
        private void AddOneLineItemInColumnAndCalculateHeightWidth(ref int gridColumnIndex, List<Column> columns,
            int numberOfColumnsRequired, bool isRowHeightForColumnGroupToBeSame)
        {
            // Builds one new Column per grid column of the group and advances gridColumnIndex at
            // the end of each pass, leaving it just past the group.
            for (int i = 0; i < numberOfColumnsRequired; i++)
            {
                Column column = new Column();
                for (int j = 0; j < column.RowCount; j++)
                {
                    ICellContent? cellcontent = grid.GetCellContent(j, gridColumnIndex);
                    if (cellcontent == null)
                    {
                        // Empty cells still get a row height, so RowsHeightList has an entry for
                        // every row. The device row keeps the default device height and other rows
                        // collapse to 0.
                        double rowHeight = j == OneLineDrawingConstants.DeviceRowIndex
                            ? OneLineDrawingConstants.DeviceDefaultCellHeight
                            : 0;
                        // TryAdd keeps the first height recorded for a row, so a later TryAdd for
                        // the same row leaves it unchanged.
                        column.RowsHeightList.TryAdd(j, rowHeight);
                        continue;
                    }

                    foreach (IOneLineItem oneLineItem in cellcontent.Items)
                    {
                        // Placeholders reserve a fixed height and a minimum width without
                        // decorating anything.
                        if (oneLineItem.OneLineItemType == OneLineItemType.ReferencePlaceHolder)
                        {
                            column.RowsHeightList.TryAdd(j,
                                OneLineDrawingConstants.VerticalOffsetForReferencePlaceHolder);
                            column.Width = Math.Max(column.Width,
                                OneLineDrawingConstants.HorizontalOffsetForReferencePlaceHolder);
                        }
                        else if (oneLineItem.IsNeedToCompose == false &&
                                 oneLineItem.OneLineItemType != OneLineItemType.PortableController)
                        {
                            // Items that need no composing reserve a zero-height row and are not
                            // drawn. Portable controllers are decorated even when IsNeedToCompose
                            // is false.
                            column.RowsHeightList.TryAdd(j, 0);
                        }
                        else
                        {
                            column.IsSingleRow = oneLineItem.IsNeedSingleColumn;
                            PhysicalPositionAwareDecorator decoratedOneLineItem =
                                GetDecoratorForOneLineItem(oneLineItem);
                            // From the group's second column onward, a load-type item next to an
                            // interface column gets a negative left margin of LoadInsertionPointX.
                            // This matches the left shift applied in
                            // UpdateInsertionPointsForBlocks.
                            if ((i > 0) && IsLoadPlacedWithInterfaceOrELCD(columns[i - 1], decoratedOneLineItem))
                            {
                                decoratedOneLineItem.Margin = new Thickness(
                                    -OneLineDrawingConstants.LoadInsertionPointX, 0, 0, 0);
                            }

                            decoratedOneLineItem.FillTextReplacementContext();
                            // Both offsets come from IsBoundOffsetRequired for the vertical part.
                            // Only the insertion offset can also get the power-supply horizontal
                            // shift.
                            Point offset = GetOffsetForDecorator(decoratedOneLineItem, j, gridColumnIndex);
                            Point boundOffset = GetBoundOffsetForDecorator(decoratedOneLineItem, j);
                            decoratedOneLineItem.CalculateBounds(offset, boundOffset);
                            column.AddItemInColumn(decoratedOneLineItem, j);
                            // Grows the row height and column width to the item's bounds. The flag
                            // controls how row heights are kept for grouped columns.
                            column.UpdateCellSize(decoratedOneLineItem.Bound, j, isRowHeightForColumnGroupToBeSame);
                        }
                    }
                }

                columns.Add(column);
                gridColumnIndex += 1;
            }
        }

        /// <summary>
        /// Scans every row of every column on the page for its first item. It sorts items into
        /// page-reference candidates, the cross-page decorator cache and the multigang sensor map.
        /// </summary>
        private void AddReferenceForDevicesOnPage(IPage page, ReadOnlyCollection<IPage> pageCollection,
            ReadOnlyCollection<Column> columns)
        {
            foreach (Column column in columns)
            {
                for (int i = 0; i < column.RowCount; i++)
                {
                    var decoratedOneLineItem =
                        column.GetFirstOrDefaultOneLineItem(i, OneLineItemType.Null);
                    if (decoratedOneLineItem != null)
                    {
                        IOneLineSensor? oneLineSensor;
                        // For a control station, non-group sensors in the same column get their
                        // ganged connection type. The first control station decorator seen for a
                        // sensor ID is cached, and a different decorator referring to the same
                        // sensor marks it IsAlreadyAssigned. The active-device pass sits inside
                        // the row loop, so repeats find the current decorator already cached and
                        // change nothing.
                        if (decoratedOneLineItem is ControlStationDecorator)
                        {
                            for (int j = 0; j < column.RowCount; j++)
                            {
                                var sensorDecorator = column.GetFirstOrDefaultOneLineItem(j,
                                    OneLineItemType.Null) as SensorDecorator;
                                if (sensorDecorator != null && sensorDecorator.IsOneLineSensorGroup == false)
                                {
                                    sensorDecorator.SetGangedSensorConnectionType(pageCollection, PageSizeType);
                                }

                                var activeControlStationDevices = decoratedOneLineItem.GetObjectOfType<IOneLineControlStation>()
                                        .ActiveControlStationDevices;
                                foreach (IOneLineControlStationDevice controlStationDevice in
                                         activeControlStationDevices)
                                {
                                    if (controlStationDevice.OneLineSensor != null)
                                    {
                                        if (reuseableItemDecoratorsCache.Keys.Contains(
                                                controlStationDevice.OneLineSensor.ID))
                                        {
                                            if (decoratedOneLineItem !=
                                                reuseableItemDecoratorsCache[controlStationDevice.OneLineSensor.ID])
                                            {
                                                controlStationDevice.OneLineSensor.IsAlreadyAssigned = true;
                                            }
                                        }
                                        else
                                        {
                                            reuseableItemDecoratorsCache.TryAdd(controlStationDevice.OneLineSensor.ID,
                                                decoratedOneLineItem);
                                        }
                                    }
                                }
                            }
                        }
                        else if (decoratedOneLineItem.OneLineItemType == OneLineItemType.DIMMER ||
                                 decoratedOneLineItem.OneLineItemType == OneLineItemType.OccupancySensor ||
                                 decoratedOneLineItem is EmergencyLightingInterfaceDecorator && (
                                     decoratedOneLineItem.OneLineItemType == OneLineItemType.ELInterface ||
                                     decoratedOneLineItem.OneLineItemType == OneLineItemType.ELInterfaceMultiRoom))
                        {
                            // Dimmers, occupancy sensors and emergency lighting interfaces are
                            // collected for DecoratePageReferencesOnReport.
                            deviceDecoratorsForPageReferences.Add(decoratedOneLineItem);
                        }
                        else if (decoratedOneLineItem.OneLineItemType == OneLineItemType.Zone)
                        {
                            IOneLineZone? oneLineZone = decoratedOneLineItem.GetObjectOfType<IOneLineZone>();
                            // Only zones placed as remote zones get a page reference.
                            if (oneLineZone != null && oneLineZone.PlaceAsRemoteZone)
                            {
                                deviceDecoratorsForPageReferences.Add(decoratedOneLineItem);
                            }
                        }
                        else if (decoratedOneLineItem is ESNSetupKitDecorator)
                        {
                            // When an ESN setup kit appears more than once, the first decorator is
                            // cached by ID and later ones copy its extra text replacements.
                            if (reuseableItemDecoratorsCache.Keys.Contains(decoratedOneLineItem.ID))
                            {
                                var reUsableDecorator = reuseableItemDecoratorsCache[decoratedOneLineItem.ID] as ESNSetupKitDecorator;
                                if (reUsableDecorator != null)
                                {
                                    (decoratedOneLineItem as ESNSetupKitDecorator).AddAdditionalTextReplacements(reUsableDecorator);
                                }
                            }
                            else
                            {
                                reuseableItemDecoratorsCache.TryAdd(decoratedOneLineItem.ID, decoratedOneLineItem);
                            }
                        }
                        else if (decoratedOneLineItem is SensorDecorator && !((SensorDecorator)decoratedOneLineItem).IsOneLineSensorGroup)
                        {
                            // Non-group sensors follow the same first-wins caching by ID as ESN
                            // setup kits.
                            if (reuseableItemDecoratorsCache.Keys.Contains(decoratedOneLineItem.ID))
                            {
                                var reUsableDecorator = reuseableItemDecoratorsCache[decoratedOneLineItem.ID] as SensorDecorator;
                                if (reUsableDecorator != null)
                                {
                                    (decoratedOneLineItem as SensorDecorator).AddAdditionalTextReplacements(reUsableDecorator);
                                }
                            }
                            else
                            {
                                reuseableItemDecoratorsCache.TryAdd(decoratedOneLineItem.ID, decoratedOneLineItem);
                            }
                        }

                        // A sensor attached to a multigang control station is mapped to this page.
                        // The ContainsKey test keeps the earliest page seen.
                        if (IsEcoWallControlIRSensorAttachedToMultigangControlStation(decoratedOneLineItem.ObjToDecorate, out oneLineSensor))
                        {
                            if(!multigangIRSensors.ContainsKey(oneLineSensor))
                            {
                                multigangIRSensors.Add(oneLineSensor, page.PageNumber);
                            }
                        }
                    }
                }
            }
        }

        private Point GetOffsetForDecorator(PhysicalPositionAwareDecorator decorator, int gridRowIndex,
            int gridColumnIndex)
        {
            Point offset = new Point();
            // Only device-row items fed by a power supply and not in the last grid column qualify.
            // The item gets ReferenceLineHorizontalOffset on X when both it and the first item in
            // the next grid column's same row are destinations of PowerSupplyMconnect connections.
            if (decorator.ObjToDecorate.IsAssignedToPowerSupply && gridRowIndex == OneLineDrawingConstants.DeviceRowIndex && gridColumnIndex < grid.NumberOfColums - 1)
            {
                IConnectionLine? linking =
                    grid.Connections.FirstOrDefault(connectionLine => connectionLine.ToDestination != null &&
                                                                      connectionLine.ToDestination.Equals(
                                                                          decorator
                                                                              .ObjToDecorate) &&
                                                                      connectionLine.FromSource.OneLineItemType ==
                                                                      OneLineItemType.PowerSupplyMconnect);

                ICellContent? cellcontent = grid.GetCellContent(gridRowIndex, gridColumnIndex + 1);
                IConnectionLine? powerSupplyLinking = null;
                if (cellcontent != null)
                {
                    var itemInNextColumn = cellcontent.Items.First();
                    powerSupplyLinking = grid.Connections.FirstOrDefault(
                        connectionLine => connectionLine.ToDestination != null &&
                                          connectionLine.ToDestination.Equals(itemInNextColumn) &&
                                          connectionLine.FromSource.OneLineItemType ==
                                          OneLineItemType.PowerSupplyMconnect);
                }

                if (linking != null && powerSupplyLinking != null)
                {
                    offset.X = OneLineDrawingConstants.ReferenceLineHorizontalOffset;
                }
            }

            if (IsBoundOffsetRequired(decorator, gridRowIndex))
            {
                // This one-unit drop pairs with the bound offset of GetBoundOffsetForDecorator,
                // since both rest on IsBoundOffsetRequired.
                offset.Y = 1;
            }

            return offset;
        }

        private Point GetBoundOffsetForDecorator(PhysicalPositionAwareDecorator decorator, int gridRowIndex)
        {
            var boundOffset = new Point();
            if (IsBoundOffsetRequired(decorator, gridRowIndex))
            {
                boundOffset.Y = 1;
            }

            return boundOffset;
        }

        private bool IsBoundOffsetRequired(PhysicalPositionAwareDecorator decorator, int gridRowIndex)
        {
            // Only the device row qualifies. Loads always need the offset.
            if (gridRowIndex == OneLineDrawingConstants.DeviceRowIndex)
            {
                if (decorator.OneLineItemType == OneLineItemType.Load)
                {
                    return true;
                }

                if (decorator.OneLineItemType == OneLineItemType.ControlStation)
                {
                    // Reads all ControlStationDevices, not only the active ones. One device that
                    // needs extra connection-line space or is gangable is enough.
                    var activeControlStationDevices =
                        decorator.GetObjectOfType<OneLineControlStation>().ControlStationDevices;
                    return activeControlStationDevices.Any(device =>
                        device.ControlStationDeviceType.DoesNeedsExtraSpaceForConnectionLine() ||
                        device.IsGangable);
                }

                return false;
            }

            return false;
        }

        private void AddSectionInPage(ref int previousPageCount, PageSection pageSection, ref IPage page)
        {
            // Containers and room typical items are set up before the fit test. The section margin
            // is added to the height first, so it counts toward fitting.
            pageSection.SetContainers();
            pageSection.GetOneLinemyRoomTypicalItems();
            pageSection.SectionHeight += OneLineDrawingConstants.MarginBetweenSections;
            // A section that does not fit goes onto a new page, which replaces the caller's page
            // through ref and bumps the count. Only this overflow path adds the first-column
            // margin.
            if (page.CanPageAccommodateSection(pageSection))
            {
                page.AddSection(pageSection);
            }
            else
            {
                page = CreateNewPage(previousPageCount += 1);
                page.AddSection(pageSection);
                AddMarginInFirstColumnOfPage(pageSection);
            }
        }

        private void AddMarginInFirstColumnOfPage(PageSection pageSection)
        {
            // Looks at the first item in the bottom row of the first column. If it is a device on
            // a non-dummy link, that column is marked for extra margin and widened.
            if (pageSection.Columns.Count > 0 &&
                IsDeviceAssignedOnlink(pageSection.Columns[0].GetFirstOrDefaultOneLineItem(pageSection.RowEndIndex,
                    OneLineItemType.Null)))
            {
                var column0 = pageSection.Columns[0];
                column0.NeedExtraMargin = true;
                // An interface in the first column passes the margin to the second column, and an
                // interface there passes it on to the third.
                if (column0.IsInterfacePlaced && column0.NeedExtraMargin)
                {
                    pageSection.Columns[1].NeedExtraMargin = true;
                    if (pageSection.Columns[1].IsInterfacePlaced)
                        pageSection.Columns[2].NeedExtraMargin = true;
                }

                column0.Width += OneLineDrawingConstants.MarginOfFirstColumnOnPage;
            }
        }
        private Point GetInsertLocationForBlock(IOneLineItem oneLineItem)
        {
            // Returns the insertion point stored on the item's position-aware object.
            return oneLineItem.GetObjectOfType<IPhysicalPosistionAware>().InsertionPoint;
        }

        protected override int GetNumberOfColumnsRequiredForGridIndex(int gridColumnIndex)
        {
            // Starts at 1 and, for every parent column group containing this index, adds the
            // group's size minus one. A parent group of three columns gives 3.
            int noOfColumnsRequired = 1;
            foreach (IGroup group in grid.ColumnGroups.Where(group =>
                         group.GroupType == GroupType.Parent && group.AssociatedGroupItems.Contains(gridColumnIndex)))
            {
                noOfColumnsRequired += group.AssociatedGroupItems.Count - 1;
            }

            // Asks the same for each following index and adds its extra count. The bound is
            // re-read on each pass, so columns added this way are followed as well.
            for (int i = 1; i < noOfColumnsRequired; i++)
            {
                noOfColumnsRequired += GetNumberOfColumnsRequiredForGridIndex(++gridColumnIndex) - 1;
            }

            return noOfColumnsRequired;
        }

        private bool IsNetworkWiringNotesPresentInColumn(int columnIndex)
        {
            // True when row 0 of the column holds the network item type.
            return grid.GetFirstOrDefaultOneLineItem(0, columnIndex) is OneLineGulliverNetwork;
        }

        private bool IsDeviceAssignedOnlink(PhysicalPositionAwareDecorator decorator)
        {
            var isMultirowLink = false;
            var oneLineDevice = decorator.GetObjectOfType<IOneLineDevice>();
            // True only for a device whose link exists and is not a dummy link. Any other item
            // gives false.
            if (oneLineDevice != null && oneLineDevice.Link != null && !oneLineDevice.Link.IsDummyLink)
            {
                isMultirowLink = true;
            }

            return isMultirowLink;
        }
    }
}
