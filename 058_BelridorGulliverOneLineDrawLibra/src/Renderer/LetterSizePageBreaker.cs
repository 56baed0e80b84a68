/*
 * Walks the grid one column at a time and decides for each used column whether it continues the
 * current letter page or starts a new one. It then copies that column's items onto the page as
 * decorators that carry a physical position. The breaker's state (grid, startPage, the decorator
 * list and the inherited page list) is set at the top of BreakPages before any helper reads it.
 * Page references, connections and footers are added only after every column is placed, because
 * they depend on the final set of pages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

public class LetterSizePageBreaker : PageBreaker
{
    /// <summary>
    /// Page number just before the first page this breaker creates; GetPageForPlottingBlocks
    /// numbers the first page startPage + 1.
    /// </summary>
    private int startPage;

    public LetterSizePageBreaker()
    {
        // The letter page size is passed on to every drawing, sensor and connection helper below.
        PageSizeType = PageSizeType.Letter;
    }

    /// <summary>
    /// Each column's break decision comes from ESN loop-2 size, the item types in the column and
    /// the grid's own page break. The column is then placed, and the full page list is returned
    /// with connections and footers filled in.
    /// </summary>
    public override IList<IPage> BreakPages(IGrid gridOfContents, int previousPageCount, int totalPageCount, bool isPartOfReportPackage)
    {
        // ESNs whose loop-2 column check has already run, so each ESN is tested only once.
        IList<IOneLineESN> esnList = new List<IOneLineESN>();
        ReadOnlyCollection<IPage> pageList2 = base.pageList.AsReadOnly();
        IPage currentPage = null;
        // Page column that receives the current grid column's items; it also feeds the
        // remaining-columns estimate for the next column.
        int columnDecorationExtent = 0;
        int curPageColumnIndex = 0;
        startPage = previousPageCount;
        grid = gridOfContents;
        deviceDecoratorsForPageReferences = new List<OneLineItemDecorator>();
        // Maps each EcoWall IR sensor on a multigang control station to the page where it was
        // first placed; later placements never overwrite it.
        Dictionary<IOneLineSensor, int> ecoWallControlIRSensorToPageNumber = new Dictionary<IOneLineSensor, int>();
        IOneLineLink currentGroupLink = null;
        for (int i = 0; i < grid.IndexOfLastUsedColumn + 1; i++)
        {
            int itemsInCurrentColumn = 0;
            bool forcePageBreak = false;
            for (int j = 0; j < grid.IndexOfLastUsedRow + 1; j++)
            {
                ICellContent cellContentForColumn = grid.GetCellContent(j, i);
                if (cellContentForColumn == null)
                {
                    continue;
                }
                foreach (IOneLineItem item in cellContentForColumn.Items)
                {
                    // Items are still counted after a forced break so the empty-column test below
                    // stays correct.
                    itemsInCurrentColumn++;
                    if (forcePageBreak)
                    {
                        continue;
                    }
                    IOneLineZone currentZone = null;
                    IOneLineESN esn = null;
                    bool nextLoadLine = true;
                    switch (item.OneLineItemType)
                    {
                    case OneLineItemType.LOAD_ZONE:
                        currentZone = item.GetObjectOfType<IOneLineZone>();
                        esn = item.Parent.GetObjectOfType<IOneLineESN>();
                        break;
                    case OneLineItemType.EmergencyBallastWiringInterface:
                        if ((item as OneLineBallastInterface).Type != ModelAppearanceType.BallastInterface.Unknown)
                        {
                            currentZone = item.Parent.GetObjectOfType<IOneLineZone>();
                            esn = item.Parent.Parent.GetObjectOfType<IOneLineESN>();
                        }
                        break;
                    }
                    // Stays true when esn is null, but the test below then skips because esn is
                    // null.
                    nextLoadLine = !esnList.Contains(esn);
                    if (currentPage != null && currentZone != null && esn != null && currentZone.ConnectedToLoadWire == OneLineDrawingConstants.BallastZoneLoop2LoadWire && nextLoadLine)
                    {
                        esnList.Add(esn);
                        // Example: with 10 page columns and columnDecorationExtent 7, this gives 4
                        // remaining columns.
                        int remainingColumnsOnPage = currentPage.NumberOfColums - columnDecorationExtent + 1;
                        int numberOfloadsInEachColumn = OneLineDrawingConstants.TotalLoadsInOneColumnForESN;
                        int totalColumnsRequired2 = esn.EnclosureLoops[1].Zones.Count / numberOfloadsInEachColumn;
                        // Both counts use integer division, so a loop with fewer zones than
                        // TotalLoadsInOneColumnForESN adds 0 columns. The second count includes
                        // only ballast zones with Ballast_1 or Ballast_2 interfaces.
                        int totalColumnsRequired = esn.EnclosureLoops[1].Zones.Where((IOneLineZone zoneBallast) => zoneBallast is IOneLineBallastZone ballastZone && (ballastZone.BallastInterfaces == BallastInterfaces.Ballast_1 || ballastZone.BallastInterfaces == BallastInterfaces.Ballast_2)).Count() / numberOfloadsInEachColumn;
                        if (totalColumnsRequired2 + totalColumnsRequired > remainingColumnsOnPage)
                        {
                            forcePageBreak = true;
                        }
                    }
                }
            }
            // An empty grid column still takes a page column, so gaps in the grid carry over.
            // Before the first page exists, it is dropped.
            if (itemsInCurrentColumn < 1)
            {
                if (currentPage != null)
                {
                    currentPage.AddColumnIndexFromGrid(i);
                    currentPage.IndexOfLastUsedColumn++;
                }
                continue;
            }
            PageBreak pageBreak = gridOfContents.GetPageBreak(i);
            IOneLineItem firstOneLineItemInColumn = grid.GetFirstOrDefaultOneLineItem(grid.IndexOfLastUsedRow, i);
            if (firstOneLineItemInColumn is IOneLineDevice && !forcePageBreak)
            {
                // This fires when the next column would be the page's last one.
                // ShouldDeviceBePlacedOnLastColumn decides whether the device may go there.
                if (currentPage != null && currentPage.IndexOfLastUsedColumn == currentPage.NumberOfColums - 2)
                {
                    forcePageBreak = forcePageBreak || !ShouldDeviceBePlacedOnLastColumn(firstOneLineItemInColumn);
                }
                if (!forcePageBreak)
                {
                    IOneLineDevice firstOneLineDevice = firstOneLineItemInColumn as IOneLineDevice;
                    // Control stations and insert lighting interfaces start a new page unless they
                    // are first on a link whose parent is a processor. Only this branch updates
                    // currentGroupLink.
                    if (firstOneLineDevice.Link == null || !(firstOneLineDevice.Link.Parent is IOneLineProcessor && firstOneLineDevice.IsFirstOnLink))
                    {
                        forcePageBreak = forcePageBreak || firstOneLineItemInColumn.OneLineItemType == OneLineItemType.ControlStation_IR || firstOneLineItemInColumn.OneLineItemType == OneLineItemType.ControlStation_ANALOG || firstOneLineItemInColumn.OneLineItemType == OneLineItemType.ControlStation_RF || firstOneLineItemInColumn.OneLineItemType == OneLineItemType.INSERT_LIGHTING_INTERFACE;
                        currentGroupLink = (firstOneLineItemInColumn as IOneLineDevice).Link;
                    }
                }
                if (!forcePageBreak)
                {
                    // A SpaceHeaderDevice starts a new page unless the current page has no used
                    // columns yet.
                    forcePageBreak = firstOneLineItemInColumn.OneLineItemType == OneLineItemType.SpaceHeaderDevice && currentPage != null && !(currentPage.IndexOfLastUsedColumn < 0);
                }
            }
            // A page break set on the grid always wins, whatever the checks above decided.
            if (pageBreak.BreakType != 0)
            {
                forcePageBreak = true;
            }
            // Returns the same page, or a new one when the column does not fit or a break is
            // forced.
            currentPage = GetPageForPlottingBlocks(currentPage, i, forcePageBreak);
            // currentGroupLink persists across columns, so every later page also records the link,
            // once per page.
            if (currentGroupLink != null && !currentPage.OnelineLinks.Contains(currentGroupLink))
            {
                currentPage.OnelineLinks.Add(currentGroupLink);
            }
            if (!currentPage.ColumnIndexesFromGrid.Contains(i))
            {
                currentPage.AddColumnIndexFromGrid(i);
            }
            // Next free page column. Example: a page using columns 0 to 2 gives 3.
            columnDecorationExtent = currentPage.IndexOfLastUsedColumn + 1;
            for (int r = 0; r < grid.IndexOfLastUsedRow + 1; r++)
            {
                ICellContent cellContent = grid.GetCellContent(r, i);
                if (cellContent == null)
                {
                    continue;
                }
                foreach (IOneLineItem cellOneLineItem in cellContent.Items)
                {
                    // Despite its name, this holds the grid row, so items keep their grid row on
                    // the page.
                    curPageColumnIndex = r;
                    IOneLineItem currentOneLineItemDecorator = DecorateOneLineItemWithPhysicalPosition(cellOneLineItem, curPageColumnIndex, columnDecorationExtent, currentPage.PageNumber);
                    if (currentOneLineItemDecorator is ControlStationDecorator)
                    {
                        // Scans page rows 0 to 7 of this column before the control station itself
                        // is added. Non-group sensors found there get their ganged connection type
                        // set from the page list.
                        for (int l = 0; l < 8; l++)
                        {
                            SensorDecorator sensor = currentPage.GetFirstOrDefaultOneLineItem(l, columnDecorationExtent) as SensorDecorator;
                            if (sensor != null && !sensor.IsOneLineSensorGroup)
                            {
                                sensor.SetGangedSensorConnectionType(pageList2, PageSizeType);
                            }
                        }
                    }
                    else if (currentOneLineItemDecorator.OneLineItemType == OneLineItemType.SpaceHeaderDevice || currentOneLineItemDecorator.OneLineItemType == OneLineItemType.SpaceHeaderDeviceIrLink || (currentOneLineItemDecorator is EmergencyLightingInterfaceDecorator && (currentOneLineItemDecorator.OneLineItemType == OneLineItemType.FireAlarmPanelInterface || currentOneLineItemDecorator.OneLineItemType == OneLineItemType.HTG_Inspin_Interface)))
                    {
                        // Collected here and decorated by DecoratePageReferencesOnReport once all
                        // pages exist.
                        deviceDecoratorsForPageReferences.Add((OneLineItemDecorator)currentOneLineItemDecorator);
                    }
                    else if (currentOneLineItemDecorator.OneLineItemType == OneLineItemType.LOAD_ZONE)
                    {
                        IOneLineZone localZone = currentOneLineItemDecorator.GetObjectOfType<IOneLineZone>();
                        // Only remotely assigned zones whose parent is a OneLineGrafikEye get a
                        // page reference.
                        if (localZone != null && localZone.IsZoneRemotelyAssigned && localZone.Parent != null && localZone.Parent is OneLineGrafikEye)
                        {
                            deviceDecoratorsForPageReferences.Add((OneLineItemDecorator)currentOneLineItemDecorator);
                        }
                    }
                    currentPage.AddItemInCellContent(currentOneLineItemDecorator, curPageColumnIndex, columnDecorationExtent);
                    // Keyed by the grid item rather than its decorator. The first page seen wins,
                    // because duplicates are skipped.
                    if (IsEcoWallControlIRSensorAttachedToMultigangControlStation(cellOneLineItem, out var sensorItem) && !ecoWallControlIRSensorToPageNumber.ContainsKey(sensorItem))
                    {
                        ecoWallControlIRSensorToPageNumber.Add(sensorItem, currentPage.PageNumber);
                    }
                }
            }
        }
        // Runs only after the loop, because references need every page to be known.
        DecoratePageReferencesOnReport();
        ProjectModelView instance = ProjectModelView.GetInstance;
        foreach (IPage page in pageList)
        {
            LetterSizeConnectionHelper.AddConnections(grid, pageList2, page, ecoWallControlIRSensorToPageNumber, PageSizeType);
            // The footer total adds this breaker's pages to the count passed in. Example: 5
            // earlier pages plus 3 here gives a total of 8.
            LetterSizeDrawingHelper.FillFooter(page, totalPageCount + this.pageList.Count, page.PageNumber, instance, PageSizeType, isPartOfReportPackage);
        }
        return this.pageList;
    }

    /// <summary>
    /// Starts with startPage + 1 when no page exists. Otherwise it numbers the new page one above
    /// the current one. Example: previousPageCount 4 gives page 5 first.
    /// </summary>
    private IPage GetPageForPlottingBlocks(IPage page, int gridColumnIndex, bool forcePageBreak)
    {
        if (page != null)
        {
            if (RequirePageBreak(gridColumnIndex, page) || forcePageBreak)
            {
                page = CreateNewPage(page.PageNumber + 1);
            }
        }
        else
        {
            page = CreateNewPage(startPage + 1);
        }
        return page;
    }

    private bool RequirePageBreak(int gridColumnIndex, IPage currentPage)
    {
        int requiredColumns = GetNumberOfColumnsRequiredForGridIndex(gridColumnIndex);
        // Tests the cell at the last used row (row 0 on an empty page), shifted right by the
        // columns this grid column needs. Example: last used column 8 needing 2 columns checks
        // column 10; an invalid cell means a break.
        return !currentPage.IsCellValid((currentPage.IndexOfLastUsedRow < 0) ? 0 : currentPage.IndexOfLastUsedRow, currentPage.IndexOfLastUsedColumn + requiredColumns);
    }

    /// <summary>
    /// Converts a page cell to a physical point for the page size and wraps the item. It fills text
    /// replacement before the insertion point, then returns the decorator that is added to the
    /// page.
    /// </summary>
    private IOneLineItem DecorateOneLineItemWithPhysicalPosition(IOneLineItem oneLineItem, int pageCellRowIndex, int pageCellColumnIndex, int pageNumber)
    {
        Point physicalPointForCell = LetterSizeDrawingHelper.GetPhysicalPointForCell(pageCellRowIndex, pageCellColumnIndex, PageSizeType);
        PhysicalPositionAwareDecorator decoratorForOneLineItem = GetDecoratorForOneLineItem(oneLineItem);
        decoratorForOneLineItem.FillTextReplacementContext();
        decoratorForOneLineItem.FillInsertionPointOfOneLineItem(physicalPointForCell, pageNumber);
        return decoratorForOneLineItem;
    }
}
