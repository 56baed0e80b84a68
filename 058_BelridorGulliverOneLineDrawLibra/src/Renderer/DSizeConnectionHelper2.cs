/*
 * Selects the connection lines that run from a shade power supply to the loads it feeds and, when
 * called for the first page, turns each one into routed polylines with reference labels attached
 * to the right pages. Decoration finds the source and destination pages by grid column. It walks
 * the supply's outputs in order to count rows and to find the channel and grid row the target load
 * occupies. It then builds a point list either inside the source column or across the sections
 * between the source column and the channel's column. The points, the load number and the page or
 * section references go into a decorator that is added to a page, and loads in the device row get
 * a second upright segment on the destination page.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using SystemWindows = global::System.Windows;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Stateless apart from the shared PageSizeType field, so results depend only on the grid, the
    /// page list and the connection objects passed in.
    /// </summary>
    public static partial class DSizeConnectionHelper2
    {
        /// <summary>
        /// Static and shared by every call. The reference labels switch to section wording only
        /// when it equals PageSizeType.D and both ends sit on the same page.
        /// </summary>

        /// <summary>
        /// Add connections for PowerSupply Panel
        /// </summary>
        public static IEnumerable<IConnectionLine> AddShadePowerPanelConnections(IGrid grid, ReadOnlyCollection<IPage> pageList, IPage page)
        {
            // Creating new connection lines for ShadePowerPanel with pages
            List<IConnectionLine> result = new List<IConnectionLine>();

            // Both the selection and the decoration below work on the same IConnectionLine
            // instances, so the lines returned are the ones whose text replacements were
            // rewritten.
            foreach (var connection in grid.Connections)
            {
                IOneLineItem powerPanelInstance = null;

                // Only lines whose source is a shade power supply are considered. Lines with any
                // other source are skipped without inspecting their destination.
                if (connection.FromSource.OneLineItemType.IsShadePowerSupply())
                {
                    powerPanelInstance = connection.FromSource;
                }
                if (powerPanelInstance != null)
                {
                    // The && operands bind first, so a line is kept if the destination is a
                    // control station with at least one active device assigned to this supply, or
                    // if the destination itself is assigned to it. The control station cast only
                    // runs after the type check succeeds.
                    if (connection.ToDestination.OneLineItemType == OneLineItemType.OneLineControlStation &&
                        ((IOneLineControlStation)connection.ToDestination).ControlStationDevices.Any(csd => csd.IsActive && csd.PowerSupplyAssignedTo == powerPanelInstance) ||
                        connection.ToDestination.PowerSupplyAssignedTo == powerPanelInstance)
                    {
                        result.Add(connection);
                    }
                }
            }

            // Decoration runs only when the given page is the first in the list. For any other
            // page the matching lines are returned undecorated, so pages receive the routed
            // connections only once.
            if (pageList.First() == page)
            {
                foreach (var reference in result)
                {
                    DecorateShadePowerPanelReferenceConnections(pageList, reference);
                }
            }

            return result;
        }
        /// <summary>
        /// Lists the sections a route must cross between the section holding the source column and
        /// the section holding the target column. The source section is left out unless both
        /// columns share it. For example, source in section 1 and target in section 3 of one page
        /// gives sections 2 and 3. If no section holds a column, FirstOrDefault yields a default
        /// pair with key 0 and a null section.
        /// </summary>
        private static List<PageSection> GetSectionsBetweenDevices(IPage destinationPage, IPage sourcePage, int connectionsPlacedTillColumnTemp, int currentColumnIndexReport)
        {
            List<PageSection> resultList = new List<PageSection>();
            KeyValuePair<int, PageSection> sourceSectionInfo = sourcePage.Sections.FirstOrDefault(section => section.Value.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumnTemp));
            KeyValuePair<int, PageSection> destinationSectionInfo = destinationPage.Sections.FirstOrDefault(section => section.Value.ColumnIndexesFromGrid.Contains(currentColumnIndexReport));
            if (sourcePage == destinationPage)
            {
                // Same page, same section: the single shared section is returned, so the caller
                // still walks one section.
                if (sourceSectionInfo.Key == destinationSectionInfo.Key)
                {
                    resultList.Add(sourceSectionInfo.Value);
                }
                else
                {
                    // Same page, different sections: keys after the source up to and including the
                    // target. If the target key is lower than the source key, this yields nothing.
                    resultList.AddRange(destinationPage.Sections.Where(section => section.Key > sourceSectionInfo.Key && section.Key <= destinationSectionInfo.Key).Select(keyValuePair => keyValuePair.Value));
                }
            }
            else
            {
                // Different pages: every section after the source section on the source page, then
                // the destination page's sections up to and including the target section.
                var remainingReferenceList = sourcePage.Sections.Where(section => section.Key > sourceSectionInfo.Key).Select(keyValuePair => keyValuePair.Value);
                if (remainingReferenceList != null)
                {
                    resultList.AddRange(remainingReferenceList);
                }
                resultList.AddRange(destinationPage.Sections.Where(section => section.Key <= destinationSectionInfo.Key).Select(keyValuePair => keyValuePair.Value));
            }
            return resultList;
        }

        /// <summary>
        /// Builds the physical route and the labels for one supply-to-load line and adds the result
        /// to a page. Pages are located by grid column: ToCell.Value and FromCell.Value are
        /// columns, while ToCell.Key is compared with DeviceRowIndex as a row. First throws if no
        /// page holds a column.
        /// </summary>
        private static void DecorateShadePowerPanelReferenceConnections(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine)
        {
            IPage destinationPage = pageList.First(page => page.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value));
            IPage sourcePage = pageList.First(page => page.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value));

            ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(sourcePage, connectionLine);

            // Handle regular power supply panels
            IReadOnlyCollection<IOneLinePowerSupplyOutput> powerSupplyOutputs = null;

            // Only shade power panels and plug-in power supplies provide outputs. Any other
            // source, or a null output collection, takes the horizontal fallback at the end.
            if (connectionLine.FromSource.OneLineItemType == OneLineItemType.ShadePowerPanel)
            {
                powerSupplyOutputs = ((IOneLineShadePowerPanel)connectionLine.FromSource).OneLinePowerSupplyOutputs;
            }
            else if (connectionLine.FromSource is IOneLinePlugInPowerSupply plugInPowerSupply)
            {
                powerSupplyOutputs = plugInPowerSupply.OneLinePowerSupplyOutputs;
            }

            if (powerSupplyOutputs != null)
            {
                IOneLineItem itemToAssigned = connectionLine.ToDestination;
                // The wire factor is turned into a row offset. For example, a factor of 3 gives 2
                // * MaxRowsShadePowerPanelPowerDrawingItem, and a factor of 1 gives 0.
                double LoadNumber = DSizeDrawingHelper.GetHorizontalLoadWireFactor(itemToAssigned, connectionLine.FromSource);
                LoadNumber = (LoadNumber - 1) * OneLineDrawingConstants.MaxRowsShadePowerPanelPowerDrawingItem;
                IList<IOneLineItem> devicesToEvaluate = null;

                // Running state for the walk over outputs. rowsCount accumulates rows used before
                // the target, currentGridRowIndex counts outputs with evaluated items,
                // gridRowForChannel marks the grid row where the current channel began, and
                // channelSeparationCount counts channel changes that followed outputs sharing a
                // channel.
                IOneLinePowerSupplyOutput selectedOutput = null;
                int rowsCount = 0;
                int gridRowForChannel = 0;
                int previousChannel = -1;
                int channelSeparationCount = 0;
                int currentChannel = 0;
                int currentGridRowIndex = 0;
                bool hasDevicesInSameChannel = false;

                foreach (var loadOutput in powerSupplyOutputs)
                {
                    // Set when any item of this output cannot sit directly over the supply. This
                    // blocks the output from marking its channel as shared.
                    bool contains = loadOutput.OneLinePowerDrawingItems.Any(item => !DSizeDrawingHelper.CanPlaceItemDirectlyOverPowerSupply(item));
                    if (loadOutput.OneLinePowerDrawingItems.Count > 1)
                    {
                        // With several items, device blocks are left out of the evaluation. The
                        // output marks the channel as shared (a flag that stays set until the next
                        // counted channel change) when all its items fit over the supply and one
                        // of them is a device block.
                        devicesToEvaluate = loadOutput.OneLinePowerDrawingItems.Where(item => item.OneLineItemType != OneLineItemType.DeviceBlock).ToList();
                        hasDevicesInSameChannel = hasDevicesInSameChannel || (!contains && loadOutput.OneLinePowerDrawingItems.Any(item => item.OneLineItemType == OneLineItemType.DeviceBlock));
                    }
                    else
                    {
                        devicesToEvaluate = loadOutput.OneLinePowerDrawingItems;
                    }
                    if (devicesToEvaluate.Count > 0)
                    {
                        // Outputs made only of simple control stations (not single T-tap, one
                        // device, no sensors) take one block of rows per station. Reaching the
                        // target adds only the blocks of the stations listed before it.
                        if (devicesToEvaluate.All(item => item is IOneLineControlStation controlStation && !controlStation.IsSingleTTapDevice && (controlStation).ControlStationDevices.Count <= 1
                        && (controlStation).ControlStationDevices[0].Sensors.Count <= 0))
                        {
                            if (loadOutput.OneLinePowerDrawingItems.Contains(itemToAssigned))
                            {
                                rowsCount += devicesToEvaluate.Contains(itemToAssigned) ? devicesToEvaluate.IndexOf(itemToAssigned) * OneLineDrawingConstants.MaxRowsShadePowerPanelPowerDrawingItem : 0;
                            }
                            else
                            {
                                // Add one line draw item number to count before checking for the item
                                rowsCount += devicesToEvaluate.Count * OneLineDrawingConstants.MaxRowsShadePowerPanelPowerDrawingItem;
                            }
                        }
                        else if (!loadOutput.OneLinePowerDrawingItems.Contains(itemToAssigned))
                        {
                            // Any other output that does not feed the target takes a single block
                            // of rows. An output that does feed the target adds nothing here.
                            rowsCount += OneLineDrawingConstants.MaxRowsShadePowerPanelPowerDrawingItem;
                        }
                        if (devicesToEvaluate.Count > 0)
                        {
                            currentGridRowIndex++;
                        }

                        // Every time channels change update parameters
                        if (rowsCount / (OneLineDrawingConstants.NumberOfRowsToPlotDevice - 1) != previousChannel)
                        {
                            previousChannel = rowsCount / (OneLineDrawingConstants.NumberOfRowsToPlotDevice - 1);
                            gridRowForChannel = currentGridRowIndex;
                            // A separation is counted only when the channel really moves and an
                            // earlier output shared its channel with device blocks. The flag is
                            // then reset for the new channel.
                            if (currentChannel != previousChannel && hasDevicesInSameChannel)
                            {
                                channelSeparationCount++;
                                currentChannel = previousChannel;
                                hasDevicesInSameChannel = false;
                            }
                        }
                        // Stops at the output that feeds the target. The counters then describe
                        // the position of that output, and selectedOutput supplies the load number
                        // for the labels.
                        if (loadOutput.OneLinePowerDrawingItems.Contains(itemToAssigned))
                        {
                            selectedOutput = loadOutput;
                            break;
                        }
                    }
                    else if (loadOutput.OneLinePowerDrawingItems.Contains(itemToAssigned))
                    {
                        selectedOutput = loadOutput;
                        break;
                    }
                }
                List<SystemWindows.Point> physicalPointList = new List<SystemWindows.Point>();
                // Both names refer to the same list at first. The section walk may hand back a
                // different list through its ref argument, and the later points go to that one.
                List<SystemWindows.Point> updatedPhysicalPointList = physicalPointList;

                var pspStartPoint = new SystemWindows.Point();
                // The returned start point anchors the X of the points that follow. The helper
                // also receives the point list and the grid row count.
                pspStartPoint = AddShadePowerPanelStartPoint(connectionEndPointIndexes, connectionLine.FromSource, itemToAssigned, currentGridRowIndex, physicalPointList, sourcePage);

                bool isStartPointAdded = false;
                var indexOfPage = pageList.IndexOf(sourcePage);
                // The channel of the target load, taken from LoadNumber in the same way as
                // rowsCount above. A value of 0 keeps the route inside the source column.
                int channelsApproxRow = (int)LoadNumber / (OneLineDrawingConstants.NumberOfRowsToPlotDevice - 1);

                // When the loop ended away from channel 0, both channel values move by the
                // separations counted, so shared channels push later loads one channel further.
                if (previousChannel != 0)
                {
                    // Shift the channel row by the number of channel separations
                    previousChannel += channelSeparationCount;
                    channelsApproxRow += channelSeparationCount;
                }

                // A target in the device row is drawn as a device reference. Its vertical position
                // is then built from accumulated section and row heights rather than from its grid
                // cell.
                bool isDeviceReference = connectionLine.ToCell.Key == OneLineDrawingConstants.DeviceRowIndex;

                if (channelsApproxRow == 0)
                {
                    double channelsApproxRowInPlotDevice = 0;
                    if (!isDeviceReference)
                    {
                        channelsApproxRowInPlotDevice = connectionLine.ToCell.Key;
                    }
                    else
                    {
                        // Device references count rows from LoadNumber, while other targets use
                        // their own row index.
                        channelsApproxRowInPlotDevice = LoadNumber;
                    }

                    SystemWindows.Point firstPointForConnection = default(SystemWindows.Point);
                    double lineExtendedFromPSPanelEnd;
                    SystemWindows.Point pointForVerticalConnect;

                    if (!isDeviceReference)
                    {
                        // The vertical position comes from the destination cell, but X is forced
                        // to the supply start so the first segment leaves the panel. Control
                        // stations are lifted by their default vertical offset.
                        firstPointForConnection = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, 0, 0, connectionEndPointIndexes.DestinationCellSectionIndexInPage, destinationPage);
                        firstPointForConnection.X = pspStartPoint.X;
                        if (itemToAssigned is OneLineControlStation)
                        {
                            firstPointForConnection.Offset(0, -OneLineDrawingConstants.DefaultVerticalOffsetForControlStation);
                        }
                    }
                    else
                    {
                        // Height is the section's device reference offset plus all earlier section
                        // heights plus the row heights above the target row. For example, 0.5 +
                        // 2.0 + 0.4 + 0.4 gives 3.3, and Y is then DPageTopLeftCellPointY minus
                        // 3.6.
                        double height = 0;
                        height += sourcePage.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage].DeviceReferenceOffsetFactor;
                        for (int sectionIndex = 0; sectionIndex < connectionEndPointIndexes.SourceCellSectionIndexInPage; sectionIndex++)
                        {
                            height += sourcePage.Sections[sectionIndex].SectionHeight;
                        }
                        for (int rowIndex = 0; rowIndex < channelsApproxRowInPlotDevice; rowIndex++)
                        {
                            height += sourcePage.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage].Columns[connectionEndPointIndexes.SourceCellColumnIndexInPage].RowsHeightList[rowIndex];
                        }
                        height = OneLineDrawingConstants.DPageTopLeftCellPointY - height - 0.3;
                        firstPointForConnection = new SystemWindows.Point(pspStartPoint.X, height);
                    }

                    // Euro Seetouch and Seetouch Euro2 stations extend the panel line by their own
                    // offset, and every other target uses the standard one.
                    if (itemToAssigned.OneLineItemType == OneLineItemType.OneLineControlStation)
                    {
                        if (((IOneLineControlStation)itemToAssigned).ControlStationDevices[0].IsEuroSeetouch || ((IOneLineControlStation)itemToAssigned).ControlStationDevices[0].ControlStationDeviceType == InfoObjects.ModelInfo.ControlStationDeviceType.Seetouch_Euro2)
                        {
                            lineExtendedFromPSPanelEnd = OneLineDrawingConstants.ShadePowerPanelPointEuro2XOffset;
                        }
                        else
                        {
                            lineExtendedFromPSPanelEnd = OneLineDrawingConstants.ShadePowerPanelPoint2XOffset;
                        }
                    }
                    else
                    {
                        lineExtendedFromPSPanelEnd = OneLineDrawingConstants.ShadePowerPanelPoint2XOffset;
                    }
                    // Each grid row moves the vertical joint one SpaceBetweenTwoLoads to the left.
                    // For example, grid row 3 sits 3 spaces left of grid row 0.
                    pointForVerticalConnect = new SystemWindows.Point(lineExtendedFromPSPanelEnd + firstPointForConnection.X - currentGridRowIndex * OneLineDrawingConstants.SpaceBetweenTwoLoads, firstPointForConnection.Y);

                    physicalPointList.Add(firstPointForConnection);
                    physicalPointList.Add(pointForVerticalConnect);
                }
                else
                {
                    // The row inside the channel is LoadNumber modulo the channel width.
                    // destinationDrawLoadRow counts that row from the bottom of
                    // NumberOfRowsToPlotDevice.
                    double channelsApproxRowInPlotDevice = LoadNumber % (OneLineDrawingConstants.NumberOfRowsToPlotDevice - 1);

                    int destinationDrawLoadRow = (int)(OneLineDrawingConstants.NumberOfRowsToPlotDevice - channelsApproxRowInPlotDevice);
                    int currentGridRowIndexInChannelsTillRowCount = OneLineDrawingConstants.NumberOfRowsToPlotDevice - currentGridRowIndex;

                    // The port point drops by (SpaceBetweenTwoLoads - 0.01) per grid row from the
                    // start Y, and the first load point runs right from it by a spacing that
                    // shrinks as the grid row grows.
                    var psPortPointForConnection = new SystemWindows.Point(pspStartPoint.X, OneLineDrawingConstants.ShadePowerPanelStartPointYOffSet +
                        (pspStartPoint.Y - (OneLineDrawingConstants.SpaceBetweenTwoLoads - 0.01) * currentGridRowIndex));

                    var firstLoadPointInChannel = new SystemWindows.Point(psPortPointForConnection.X + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (10 - currentGridRowIndex)), psPortPointForConnection.Y);
                    physicalPointList.Add(psPortPointForConnection);
                    physicalPointList.Add(firstLoadPointInChannel);

                    var currentPhysicalPointsForConnection = firstLoadPointInChannel;
                    // Both values are passed by ref. The section walk advances
                    // connectionsPlacedTillColumn to the column where the route ends and keeps
                    // currentColumnIndexReport in step.
                    int connectionsPlacedTillColumn = connectionLine.FromCell.Value;
                    int currentColumnIndexReport = channelsApproxRow;

                    updatedPhysicalPointList = physicalPointList;
                    // The sections are computed once, for the span from the source column to the
                    // source column plus the channel. After each section the route's last point
                    // becomes the start for the next one.
                    foreach (var section in GetSectionsBetweenDevices(destinationPage, sourcePage, connectionsPlacedTillColumn, connectionsPlacedTillColumn + currentColumnIndexReport))
                    {
                        AddShadePowerPanelConnectionToDestinationColumn(pageList, connectionLine, destinationPage, sourcePage, connectionEndPointIndexes,
                            physicalPointList, ref updatedPhysicalPointList, ref isStartPointAdded, channelsApproxRow, destinationDrawLoadRow,
                            currentGridRowIndexInChannelsTillRowCount, firstLoadPointInChannel, ref currentPhysicalPointsForConnection,
                            ref connectionsPlacedTillColumn, ref currentColumnIndexReport, section);
                        physicalPointList = updatedPhysicalPointList;
                        firstLoadPointInChannel = currentPhysicalPointsForConnection;
                    }
                    // The final page and section are found from the column the walk stopped at,
                    // and First throws if none holds it. The connection is later added to this
                    // page.
                    indexOfPage = pageList.IndexOf(pageList.First(page => page.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumn)));
                    int reportPageSectionIndex = pageList[indexOfPage].Sections.First(section => section.Value.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumn)).Key;
                    SystemWindows.Point verticalConnectionPoint = default(SystemWindows.Point);

                    if (!isDeviceReference)
                    {
                        // The vertical target is the cell one row below the row inside the
                        // channel, in the final column. Control stations shift left and up, and
                        // WallStationProx devices use the WCI horizontal offset.
                        verticalConnectionPoint = ConnectionPointCalculator.GetPhysicalPoint((int)channelsApproxRowInPlotDevice + 1, pageList[indexOfPage].Sections[reportPageSectionIndex].ColumnIndexesFromGrid.IndexOf(connectionsPlacedTillColumn), 0, 0, reportPageSectionIndex, pageList[indexOfPage]);
                        var oneLineControlStation = itemToAssigned as OneLineControlStation;
                        if (oneLineControlStation != null)
                        {
                            double offSet = oneLineControlStation.ControlStationDevices[0].ControlStationDeviceType == ControlStationDeviceType.WallStationProx ?
                                           OneLineDrawingConstants.DefaultHorizontalOffsetForWCI : OneLineDrawingConstants.DefaultHorizontalOffsetForControlStation;

                            verticalConnectionPoint.Offset(-offSet, -OneLineDrawingConstants.DefaultVerticalOffsetForControlStation);
                        }
                    }
                    else
                    {
                        // The accumulation follows the same scheme as in the single-column case,
                        // but for the column the channel reaches. The helper may replace
                        // sourceSection through its ref argument, so earlier section heights and
                        // row heights are read from the page it settles on.
                        double height = 0;
                        height += sourcePage.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage].DeviceReferenceOffsetFactor;
                        int currentColumnIndexReportTemp = connectionLine.FromCell.Value + channelsApproxRow;

                        IPage sourceSection = destinationPage;
                        var destinationWherePage = pageList.First(page => page.ColumnIndexesFromGrid.Contains(currentColumnIndexReportTemp));
                        int referenceSectionIndex = GetSectionIndexForDestinationItemConnectedToShadePowerSupplyPanel(currentColumnIndexReportTemp,
                            destinationPage, sourcePage, destinationWherePage, ref sourceSection, pageList);

                        for (int sectionIndex = 0; sectionIndex < reportPageSectionIndex; sectionIndex++)
                        {
                            height += sourceSection.Sections[sectionIndex].SectionHeight;
                        }
                        for (int rowIndex = 0; rowIndex < channelsApproxRowInPlotDevice; rowIndex++)
                        {
                            int columnIndex = sourceSection.Sections[referenceSectionIndex].ColumnIndexesFromGrid.IndexOf(currentColumnIndexReportTemp);
                            height += sourceSection.Sections[referenceSectionIndex].Columns[columnIndex].RowsHeightList[rowIndex];
                        }
                        height = OneLineDrawingConstants.DPageTopLeftCellPointY - height - 0.3;
                        verticalConnectionPoint = new SystemWindows.Point(firstLoadPointInChannel.X, height);
                    }

                    // X moves right by the grid rows since the channel began. For example, a
                    // channel that started at grid row 4 puts grid row 6 two SpaceBetweenTwoLoads
                    // over.
                    var pointForVerticalConnect = new SystemWindows.Point(currentPhysicalPointsForConnection.X + ((currentGridRowIndex - gridRowForChannel) * OneLineDrawingConstants.SpaceBetweenTwoLoads),
                        currentPhysicalPointsForConnection.Y);

                    // The route finishes with a vertical drop to the target's Y, then a horizontal
                    // run to the target's X plus 0.7, shortened by 0.05 for Euro Seetouch
                    // stations.
                    var pointForVerticalConnectToDevice = new SystemWindows.Point(pointForVerticalConnect.X, verticalConnectionPoint.Y);
                    double verifoneAdjustment = 0;
                    if (itemToAssigned.OneLineItemType == OneLineItemType.OneLineControlStation)
                    {
                        if (((IOneLineControlStation)itemToAssigned).ControlStationDevices[0].IsEuroSeetouch)
                        {
                            verifoneAdjustment = 0.05;
                        }
                    }
                    var pointForHorizontalConnectToDevice = new SystemWindows.Point(verticalConnectionPoint.X + 0.7 - verifoneAdjustment, pointForVerticalConnectToDevice.Y);

                    updatedPhysicalPointList.Add(pointForVerticalConnect);
                    updatedPhysicalPointList.Add(pointForVerticalConnectToDevice);
                    updatedPhysicalPointList.Add(pointForHorizontalConnectToDevice);
                }

                // Old replacements are cleared first so that decorating the same line again does
                // not stack duplicate labels.
                connectionLine.GroupTextReplacementContexts.Clear();
                connectionLine.AddGroupTextReplacement(1, "{P}", connectionLine.ReferenceNumber.ToString()); // numbering
                string leftReferenceValue = string.Empty;
                int pageId = destinationPage.PageNumber;
                // The left block names the destination page. When D-size and both ends share a
                // page, it switches to the section wording and the section number, plus
                // one, of the target column.
                leftReferenceValue = VisualIdManager.GetManager().GetString(I18NStringKey.ShadePowerPanelReferenceBlockOnPageText, ReportUtilities.ReportCultureInfo, pageId);
                if (sourcePage.PageNumber == pageId && PageSizeType == PageSizeType.D)
                {
                    pageId = GetSectionNumberOfColumn(sourcePage, connectionLine.ToCell.Value);
                    leftReferenceValue = VisualIdManager.GetManager().GetString(I18NStringKey.ShadePowerPanelReferenceBlockOnSectionText, ReportUtilities.ReportCultureInfo, pageId + 1);
                }
                string rightReferenceValueOnPage = string.Empty;
                int rightReferencePageId = sourcePage.PageNumber;
                // The right block names the source page, and it switches to section wording under
                // the same D-size, same-page condition.
                rightReferenceValueOnPage = VisualIdManager.GetManager().GetString(I18NStringKey.ShadePowerPanelReferenceBlockInPageText, ReportUtilities.ReportCultureInfo, rightReferencePageId);
                if (destinationPage.PageNumber == rightReferencePageId && PageSizeType == PageSizeType.D)
                {
                    rightReferencePageId = GetSectionNumberOfColumn(sourcePage, connectionLine.FromCell.Value);
                    rightReferenceValueOnPage = VisualIdManager.GetManager().GetString(I18NStringKey.ShadePowerPanelReferenceBlockInSectionText, ReportUtilities.ReportCultureInfo, rightReferencePageId + 1);
                }

                connectionLine.AddGroupTextReplacement(2, "Text Line 1", leftReferenceValue);
                connectionLine.AddGroupTextReplacement(2, "Text Line 2", connectionLine.FromSource.DisplayName);
                // ConnectedToLoadWire is shown plus one, so a wire index of 0 reads as load 1.
                connectionLine.AddGroupTextReplacement(2, "Text Line 3", VisualIdManager.GetManager().GetString(I18NStringKey.OnLineLoadNumberCableConnectingToLoadColumnText, ReportUtilities.ReportCultureInfo) +
                    (selectedOutput.ConnectedToLoadWire + 1).ToString());

                connectionLine.AddGroupTextReplacement(3, "Text Line 1", connectionLine.FromSource.DisplayName);
                connectionLine.AddGroupTextReplacement(3, "Text Line 2", VisualIdManager.GetManager().GetString(I18NStringKey.OnLineLoadNumberCableConnectingToLoadColumnText, ReportUtilities.ReportCultureInfo) +
                    (selectedOutput.ConnectedToLoadWire + 1).ToString()); // Load Number Shade Power Supply

                connectionLine.AddGroupTextReplacement(4, "Text Line 1", rightReferenceValueOnPage); // "on Page #"

                // Device row targets use the vertical low voltage reference style, and every other
                // target uses load flow.
                ReferenceType referenceType = ReferenceType.LoadFlowReference;
                if (connectionLine.ToCell.Key == OneLineDrawingConstants.DeviceRowIndex)
                {
                    referenceType = ReferenceType.VerticalLowVoltageRight;
                }
                // For channel 0 this is the source page index. Otherwise it is the page where the
                // section walk ended.
                var addParentPage = pageList[indexOfPage];
                var connection = new ConnectionLinePhysicalPointsDecorator(connectionLine, updatedPhysicalPointList.AsReadOnly(), referenceType, ConnectionLineType.Horizontal);
                addParentPage.AddConnection(connection);

                // Device row targets also get an upright segment on the destination page. It runs
                // from the device row item in the column just before the destination column,
                // offset by ReferenceBlockOffest, to the target's connection point. This relies on
                // such a column existing in the same section.
                if (connectionLine.ToCell.Key == OneLineDrawingConstants.DeviceRowIndex)
                {
                    physicalPointList = new List<SystemWindows.Point>();
                    var connectionEndPointIndexesNew = new ConnectionEndPointIndexes(sourcePage, connectionLine);
                    var xValue = HorizontalAndVerticalLoadWiresCalculator.SetHorizontalLoadFactorForDevice(connectionLine.ToDestination);
                    var connectionEndPointIndexesDestination = new ConnectionEndPointIndexes(destinationPage, connectionLine);
                    SystemWindows.Point destinationConnectionPoint;
                    if (connectionLine.ToDestination.OneLineItemType == OneLineItemType.DeviceBlock)
                    {
                        // Device blocks use the destination-type overload. Other devices use the
                        // horizontal load factor computed for them.
                        destinationConnectionPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, connectionEndPointIndexesDestination.DestinationCellColumnIndexInPage, connectionEndPointIndexesDestination.DestinationCellSectionIndexInPage, destinationPage, new ConnectionTypeData(DestinationType.D, 1));
                    }
                    else
                    {
                        destinationConnectionPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, connectionEndPointIndexesDestination.DestinationCellColumnIndexInPage, xValue, 0, connectionEndPointIndexesDestination.DestinationCellSectionIndexInPage, destinationPage);
                    }

                    var getPointAtFirstColumn = destinationPage.Sections[connectionEndPointIndexesDestination.DestinationCellSectionIndexInPage].Columns[connectionEndPointIndexesDestination.DestinationCellColumnIndexInPage - 1].GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.UnKnown).InsertionPoint;
                    getPointAtFirstColumn.X += OneLineDrawingConstants.ReferenceBlockOffest;

                    physicalPointList.Add(getPointAtFirstColumn);
                    physicalPointList.Add(destinationConnectionPoint);
                    IConnectionLine connectionsNew = new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPointList.AsReadOnly(), ReferenceType.RightLowVoltageUpright, ConnectionLineType.UpRight);
                    destinationPage.AddConnection(connectionsNew);
                }
            }
            else
            {
                // Sources without outputs are routed by the standard horizontal creator, and the
                // result is added to the source page only when it is not null.
                IConnectionLine reference = new HorizontalConnectionLineCreator().Connect(pageList, sourcePage, connectionEndPointIndexes, connectionLine, null);
                if (reference != null)
                {
                    sourcePage.AddConnection(reference);
                }
            }
        }
    }
}
