/*
 * Routes and labels the wires that end on one page of a one-line drawing. AddConnections sets the
 * static PageSizeType that the label code reads, then decorates connections in a fixed order:
 * shade power panel outputs first, then ordinary connections ending in the page's rows and
 * columns, then continuations arriving from the previous page and leaving for the next. Shade
 * power panel wires are decorated only when the first page is processed, and they are excluded
 * from every later set so no wire is added twice. Each decorated line carries physical points plus
 * grouped text replacements (reference number, page or section, panel name, output number). Names
 * are shortened and wrapped by measuring WPF text widths.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// Builds every decorated connection for one page; call it once per page, and call it for
        /// the first page of pageList, since only that call emits the shade power panel wires for
        /// all pages.
        /// </summary>
        internal static void AddConnections(IGrid grid, ReadOnlyCollection<IPage> pageList, IPage page, Dictionary<IOneLineSensor, int> multiGangIRSensors, PageSizeType pageSizeType)
        {
            // Set before any decoration because the label code in
            // DecorateShadePowerPanelReferenceConnections reads this shared static to choose
            // section or page references.
            PageSizeType = pageSizeType;
            // The returned sequence is a deferred LINQ query; each Except below re-runs it against
            // grid.Connections instead of using a stored list.
            IEnumerable<IConnectionLine> alreadyAddedShadePowerOutputConnections = AddShadePowerPanelConnections(grid, pageList, page);
            // Picks connections whose destination row lies between the page's lowest and highest
            // grid row and whose destination column belongs to the page, minus the shade power
            // panel wires already handled.
            foreach (var connectionLine in grid.Connections.Where(connectionLine => connectionLine.ToCell.Key >= page.RowIndexesFromGrid.Min() && connectionLine.ToCell.Key <= page.RowIndexesFromGrid.Max() && page.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value)).Except(alreadyAddedShadePowerOutputConnections))
            {
                // Computes the physical points before the eco links are attached and the line is
                // added to the page.
                IConnectionLine connectionLinePhysicalPointsDecorator = DecorateConnectionsWithConnectionPoints(pageList, page, connectionLine, multiGangIRSensors);
                AddEcoLinks(connectionLinePhysicalPointsDecorator);
                page.AddConnection(connectionLinePhysicalPointsDecorator);
            }
            // Same row and column filter, but a destination row beyond the page maximum also
            // passes when a DrawLineAcrossMultipalSheet entry matches the destination cell and its
            // dx falls between the page's lowest column minus 2 and highest column plus 1.
            IEnumerable<IConnectionLine> connectionLines = grid.Connections.Where(connectionLine => connectionLine.ToCell.Key >= page.RowIndexesFromGrid.Min() && (connectionLine.ToCell.Key <= page.RowIndexesFromGrid.Max()
            || OneLineDrawingDefinitions.convertor.DrawLineAcrossMultipalSheet.Any(prev => prev.x == connectionLine.ToCell.Key && prev.y == connectionLine.ToCell.Value
                                                                                        && (page.ColumnIndexesFromGrid.Min() - 2 <= prev.dx && prev.dx <= page.ColumnIndexesFromGrid.Max() + 1)))
                                                                                           && page.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value));
            // Removing the shade power panel wires keeps them from being drawn again as
            // continuations.
            connectionLines = connectionLines.Except(alreadyAddedShadePowerOutputConnections);
            // Runs after the page's own connections have been added.
            AddConnectionsFromPreviousPage(grid, pageList, page, connectionLines);

            int largerColumnIndex = page.ColumnIndexesFromGrid.Max();
            // Same test as the previous-page query, but the dx window is shifted right: from the
            // lowest column plus 1 up to the highest column plus 2.
            IEnumerable<IConnectionLine> connectionLinesForNextPage = grid.Connections.Where(connectionLine => connectionLine.ToCell.Key >= page.RowIndexesFromGrid.Min() && (connectionLine.ToCell.Key <= page.RowIndexesFromGrid.Max()
           || OneLineDrawingDefinitions.convertor.DrawLineAcrossMultipalSheet.Any(prev => prev.x == connectionLine.ToCell.Key && prev.y == connectionLine.ToCell.Value
                                                                      && (page.ColumnIndexesFromGrid.Min() + 1 <= prev.dx && prev.dx <= page.ColumnIndexesFromGrid.Max() + 2)))
                                                                          && page.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value));
            // Shade power panel wires are excluded here as well.
            connectionLinesForNextPage = connectionLinesForNextPage.Except(alreadyAddedShadePowerOutputConnections);
            AddConnectionsToNextPage(grid, pageList, page, connectionLinesForNextPage);
        }

        /// <summary>
        /// This function adds Shade Power Output connections to local collection.
        /// </summary>
        /// <param name="grid">Grid reference to connect details.</param>
        /// <param name="pageList">List of page available in the drawing.</param>
        /// <param name="page">Page on which the Shade Power Panel connections should be added.</param>
        /// <returns></returns>
        private static IEnumerable<IConnectionLine> AddShadePowerPanelConnections(IGrid grid, ReadOnlyCollection<IPage> pageList, IPage page)
        {
            // Keeps wires from a shade power panel to a destination fed by that panel, either as a
            // control station with an active device powered by it or as an item whose own
            // PowerSupplyAssignedTo is the panel.
            var shadePowerOutputConnections = grid.Connections.Where(connectionLine => connectionLine.FromSource.OneLineItemType == OneLineItemType.ShadePowerPanel && 
                                                                                       (connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation && 
                                                                                        ((IOneLineControlStation)connectionLine.ToDestination).ControlStationDevices.Any(csd => csd.IsActive &&
                                                                                        csd.PowerSupplyAssignedTo == connectionLine.FromSource) || 
                                                                                        connectionLine.ToDestination.PowerSupplyAssignedTo == connectionLine.FromSource));

            // The decorated lines are added straight to their target pages, so they are produced
            // only during the first page's call, not once per page.
            if (pageList.First() == page)
            {
                foreach (var connectionLine in shadePowerOutputConnections)
                {
                    DecorateShadePowerPanelReferenceConnections(pageList, connectionLine);
                }
            }

            // Returned even for later pages so callers can still exclude these wires.
            return shadePowerOutputConnections;
        }

        /// <summary>
        /// This function Shade Power output connections of local collection.
        /// </summary>
        /// <param name="pageList">List of page available in the drawing.</param>
        /// <param name="connectionLine">Connection to which the power supply output details are pouplated.</param>
        private static void DecorateShadePowerPanelReferenceConnections(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine)
        {
            // Both ends are located by column alone, so each column is assumed to belong to
            // exactly one page; First throws if no page holds the column.
            IPage toPage = pageList.First(page => page.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value));
            IPage fromPage = pageList.First(page => page.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value));

            // End point indexes are taken relative to the page that holds the panel.
            ConnectionEndPointIndexes physicalPoints = new ConnectionEndPointIndexes(fromPage, connectionLine);

            IOneLineShadePowerPanel oneLineShadePowerPanel = (IOneLineShadePowerPanel)connectionLine.FromSource;
            IOneLineItem destinationItem = connectionLine.ToDestination;
            // The factor minus one, scaled by the rows per drawing item, gives how many rows the
            // wire must run past the panel before it reaches its destination.
            double remainingRows = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(destinationItem, oneLineShadePowerPanel);
            remainingRows = (remainingRows - 1) * OneLineDrawingConstants.MaxRowsShadePowerPanelPowerDrawingItem;

            int destinationCount = 0;

            IOneLinePowerSupplyOutput oneLinePowerSupplyOutput = null;

            int powerSupplyY = 0;
            int powerSupplyIndex = 0;
            int newPowerSupplyIndex = -1;

            // Walks the panel outputs in order, adding up the rows used by outputs placed ahead of
            // the destination and counting non-empty outputs, and stops at the output that feeds
            // the destination.
            foreach (IOneLinePowerSupplyOutput placedPowerSupplyOutput in oneLineShadePowerPanel.OneLinePowerSupplyOutputs)
            {
                if (placedPowerSupplyOutput.OneLinePowerDrawingItems.Count > 0)
                {
                    // An output uses one row slot per item when, ignoring sensors, any item is not
                    // a control station, is a single T-tap, has more than one device, or has a
                    // first device with sensors; the inverse of the one-device case in
                    // CanPlaceItemDirectlyOverPowerSupply.
                    if (placedPowerSupplyOutput.OneLinePowerDrawingItems.Where(item => item.OneLineItemType != OneLineItemType.Sensor).Any(item => !(item is IOneLineControlStation) ||
                                                                                                                                                            (item as IOneLineControlStation).IsSingleTTapDevice ||
                                                                                                                                                            (item as IOneLineControlStation).ControlStationDevices.Count > 1 ||
                                                                                                                                                            (item as IOneLineControlStation).ControlStationDevices[0].Sensors.Count > 0))
                    {
                        // On the destination's own output only the items placed before it add
                        // rows.
                        if (placedPowerSupplyOutput.OneLinePowerDrawingItems.Contains(destinationItem))
                        {
                            powerSupplyY += placedPowerSupplyOutput.OneLinePowerDrawingItems.IndexOf(destinationItem) * OneLineDrawingConstants.MaxRowsShadePowerPanelPowerDrawingItem;
                        }
                        else
                        {
                            // Earlier outputs add all of their item rows.
                            powerSupplyY += placedPowerSupplyOutput.OneLinePowerDrawingItems.Count * OneLineDrawingConstants.MaxRowsShadePowerPanelPowerDrawingItem;
                        }
                    }
                    else if (!placedPowerSupplyOutput.OneLinePowerDrawingItems.Contains(destinationItem))
                    {
                        // An output of simple single-device stations takes one slot unless it
                        // holds the destination, which then adds nothing.
                        powerSupplyY += OneLineDrawingConstants.MaxRowsShadePowerPanelPowerDrawingItem;
                    }

                    // destinationCount ends up as the number of non-empty outputs visited,
                    // including the destination's; it sets the horizontal spacing of the wire.
                    if (placedPowerSupplyOutput.OneLinePowerDrawingItems.Count > 0)
                    {
                        destinationCount++;
                    }


                    // Rows are grouped in blocks of NumberOfRowsToPlotDevice minus one; for
                    // example, with a block of 10 rows, powerSupplyY 23 gives block 2, and
                    // powerSupplyIndex records the output count at which that block began.
                    if (powerSupplyY / (OneLineDrawingConstants.NumberOfRowsToPlotDevice - 1) != newPowerSupplyIndex)
                    {
                        newPowerSupplyIndex = powerSupplyY / (OneLineDrawingConstants.NumberOfRowsToPlotDevice - 1);
                        powerSupplyIndex = destinationCount;
                    }

                    // Kept for the "Output n" labels below.
                    if (placedPowerSupplyOutput.OneLinePowerDrawingItems.Contains(destinationItem))
                    {
                        oneLinePowerSupplyOutput = placedPowerSupplyOutput;
                        break;
                    }
                }
            }

            // May be swapped for another list inside the routing loop; the final value of points
            // is what gets drawn.
            List<Point> points = new List<Point>();

            List<Point> pointListForEcolink = points;
            // Adds the panel-side points (two extra ones for QP4 panels) before the routing points
            // below.
            Point startPoint = AddShadePowerPanelStartPoint(physicalPoints, oneLineShadePowerPanel, destinationItem, destinationCount, points);
            bool isStandaloneDimmerOrSwitch = false;

            // Stays the panel's page unless the wire has to be routed into other columns.
            int destinationPageIndex = pageList.IndexOf(fromPage);

            // Number of whole row blocks the wire must cross; zero means the destination sits next
            // to the panel.
            int y = (int)remainingRows / (OneLineDrawingConstants.NumberOfRowsToPlotDevice - 1);

            // Short case: one vertical segment and one horizontal segment near the panel.
            if (y == 0)
            {
                double rowIndex = 0;

                // A destination off the device row uses its own grid row; on the device row the
                // computed remainingRows is used instead.
                if (connectionLine.ToCell.Key != OneLineDrawingConstants.DeviceRowIndex)
                {
                    rowIndex = connectionLine.ToCell.Key;
                }
                else
                {
                    rowIndex = remainingRows;
                }

                Point point2 = new Point(startPoint.X, startPoint.Y + OneLineDrawingConstants.ShadePowerPanelPoint1YOffset -
                    (OneLineDrawingConstants.ShadePowerPanelPoint1RowFactor * rowIndex));

                // Euro Seetouch stations need a different horizontal end offset; only the first
                // device of the station is checked.
                double xOffset = destinationItem.OneLineItemType == OneLineItemType.ControlStation &&
                    ((IOneLineControlStation)destinationItem).ControlStationDevices[0].IsEuroSeetouch ?
                   OneLineDrawingConstants.ShadePowerPanelPointEuro2XOffset :
                   OneLineDrawingConstants.ShadePowerPanelPoint2XOffset;

                // Each earlier output moves the end point left by SpaceBetweenTwoLoads, so wires
                // from neighbouring outputs do not overlap.
                Point point3 = new Point(xOffset + point2.X - (destinationCount * OneLineDrawingConstants.SpaceBetweenTwoLoads), point2.Y);

                points.Add(point2);
                points.Add(point3);
            }
            else
            {
                // After this line remainingRows is the row within the final block; it sets the row
                // of the end point below.
                remainingRows = remainingRows % (OneLineDrawingConstants.NumberOfRowsToPlotDevice - 1);
                int yTetoRemainingRows = (int)(OneLineDrawingConstants.NumberOfRowsToPlotDevice - remainingRows);
                int tetiToDestinationCount = OneLineDrawingConstants.NumberOfRowsToPlotDevice - destinationCount;

                // Each output steps the horizontal run by SpaceBetweenTwoLoads, which keeps
                // parallel wires apart.
                Point startPointForNewConnection = new Point(startPoint.X, OneLineDrawingConstants.ShadePowerPanelStartPointYOffSet + startPoint.Y -
                    (OneLineDrawingConstants.SpaceBetweenTwoLoads * destinationCount));
                Point nextPoint = new Point(startPointForNewConnection.X + (OneLineDrawingConstants.SpaceBetweenTwoLoads * (10 - destinationCount)), startPointForNewConnection.Y);

                points.Add(startPointForNewConnection);
                points.Add(nextPoint);

                Point point4 = nextPoint;
                Point destinationPointForNewConnection = nextPoint;
                // Starts at the panel's column; the helper advances it through the ref parameter
                // to the column where routing ends.
                int connectionsPlacedTillColumn = connectionLine.FromCell.Value;

                int numberOfRemainingRowsToPlace = y;

                var shadePowerPointsInEachPage = points;
                // The loop condition depends only on numberOfRemainingRowsToPlace, which the
                // helper must lower through its ref parameter for the loop to end.
                while (numberOfRemainingRowsToPlace > 0)
                {
                    // The helper can change points, point4, the column reached and the standalone
                    // flag through its ref parameters.
                    AddShadePowerPanelConnectionToDestinationColumn(pageList, connectionLine, toPage, fromPage, physicalPoints, points, ref shadePowerPointsInEachPage, ref isStandaloneDimmerOrSwitch, y, yTetoRemainingRows, tetiToDestinationCount, destinationPointForNewConnection, ref point4, ref connectionsPlacedTillColumn, ref numberOfRemainingRowsToPlace);
                    // Further points go to whatever list the helper last returned.
                    points = shadePowerPointsInEachPage;
                    destinationPointForNewConnection = point4;
                }
                // The decorated line goes to the page and section that hold the column where
                // routing ended, not to the panel's page.
                destinationPageIndex = pageList.IndexOf(pageList.First(page => page.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumn)));
                int sectionIndex = (pageList[destinationPageIndex].Sections.First(section => section.Value.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumn))).Key;
                // The end point row is the remainder row plus one, and the column is the position
                // within that section.
                Point physicalPoint = ConnectionPointCalculator.GetPhysicalPoint((int)remainingRows + 1, pageList[destinationPageIndex].Sections[sectionIndex].ColumnIndexesFromGrid.IndexOf(connectionsPlacedTillColumn), 0.0, 0.0, sectionIndex);
                // Moves right by one spacing for every output since the current row block began,
                // matching the offset used on the panel side.
                Point point5 = new Point(point4.X + ((destinationCount - powerSupplyIndex) * OneLineDrawingConstants.SpaceBetweenTwoLoads), point4.Y);
                // Vertical drop to just past the destination row's physical Y.
                Point point6 = new Point(point5.X, physicalPoint.Y + 0.125);
                double xOffset = 0.0;
                if (destinationItem.OneLineItemType == OneLineItemType.ControlStation && ((IOneLineControlStation)destinationItem).ControlStationDevices[0].IsEuroSeetouch)
                {
                    xOffset = 0.05;
                }
                // The final horizontal run stops short of the destination's X, 0.05 further left
                // for Euro Seetouch stations.
                Point point7 = new Point(physicalPoint.X + 0.7 - xOffset, point6.Y);

                points.Add(point5);
                points.Add(point6);
                points.Add(point7);

            }

            // Cleared first so repeated decoration of the same line does not add duplicate
            // replacements.
            connectionLine.GroupTextReplacementContexts.Clear();
            // Group 1 carries the connection's reference number.
            connectionLine.AddGroupTextReplacement(1, "{P}", connectionLine.ReferenceNumber.ToString());

            string stationSection = string.Empty;
            int power_sego = toPage.PageNumber;
            stationSection = VisualIdManager.GetManager().GetString((I18NStringKey)OneLineDrawingConstants.PAGE_FORMAT, ReportUtilities.ReportCultureInfo, power_sego);
            // On D-size drawings, when both ends share a page, the label names the destination's
            // section (number plus one) instead of the page.
            if (fromPage.PageNumber == power_sego && PageSizeType == PageSizeType.D)
            {
                power_sego = GetSectionNumberOfColumn(fromPage, connectionLine.ToCell.Value);
                stationSection = VisualIdManager.GetManager().GetString((I18NStringKey)OneLineDrawingConstants.SECTION_PAGE_FORMAT, ReportUtilities.ReportCultureInfo, power_sego + 1);
            }

            string PanelSection = string.Empty;
            int powerSuppliesPower = fromPage.PageNumber;
            PanelSection = VisualIdManager.GetManager().GetString((I18NStringKey)OneLineDrawingConstants.PAGE_FORMAT, ReportUtilities.ReportCultureInfo, powerSuppliesPower);
            // The panel-side reference switches to a section number by the same rule; both lookups
            // use fromPage, which is the same page in this branch.
            if (toPage.PageNumber == powerSuppliesPower && PageSizeType == PageSizeType.D)
            {
                powerSuppliesPower = GetSectionNumberOfColumn(fromPage, connectionLine.FromCell.Value);
                PanelSection = VisualIdManager.GetManager().GetString((I18NStringKey)OneLineDrawingConstants.SECTION_PAGE_FORMAT, ReportUtilities.ReportCultureInfo, powerSuppliesPower + 1);
            }

            // Group 2 combines the destination section or page reference, the panel name wrapped
            // at width 150, and the output number.
            connectionLine.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString((I18NStringKey)OneLineDrawingConstants.STATION_SECTION_PAGE_DETAILS, ReportUtilities.ReportCultureInfo) + " " + stationSection);
            connectionLine.AddGroupTextReplacement(2, "Text Line 2", WrapText(connectionLine.FromSource.DisplayName, 150));
            // ConnectedToLoadWire is zero-based, so output 0 is shown as "Output 1".
            connectionLine.AddGroupTextReplacement(2, "Text Line 3", "Output " + (oneLinePowerSupplyOutput.ConnectedToLoadWire + 1).ToString());

            // Group 3 repeats the panel name and output with a narrower wrap width of 60.
            connectionLine.AddGroupTextReplacement(3, "Text Line 1", WrapText(connectionLine.FromSource.DisplayName, 60));
            connectionLine.AddGroupTextReplacement(3, "Text Line 2", "Output " + (oneLinePowerSupplyOutput.ConnectedToLoadWire + 1).ToString());

            // Group 4 gives the panel-side page or section reference under the localized power
            // supplies heading.
            connectionLine.AddGroupTextReplacement(4, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.POWER_SUPPLIES, ReportUtilities.ReportCultureInfo));
            connectionLine.AddGroupTextReplacement(4, "Text Line 2", PanelSection);

            ReferenceType linkReferenceType = ReferenceType.ELBOW;
            // Destinations on the device row get the panel elbow reference symbol; all others use
            // a plain elbow.
            if (connectionLine.ToCell.Key == OneLineDrawingConstants.DeviceRowIndex)
            {
                linkReferenceType = ReferenceType.PANEL_ELBOW;
            }
            IPage pageForConnection = pageList[destinationPageIndex];
            // The points are wrapped read-only, so the point list is fixed for this decorated
            // line.
            IConnectionLine connectionLinePhysicalPointsDecorator = new ConnectionLinePhysicalPointsDecorator(connectionLine,points.AsReadOnly(), linkReferenceType, ConnectionLineType.Horizontal);
            pageForConnection.AddConnection(connectionLinePhysicalPointsDecorator);

            // A destination on the device row gets a second, straight line on its own page from
            // the shade start offset to the device.
            if (connectionLine.ToCell.Key == OneLineDrawingConstants.DeviceRowIndex)
            {
                pointListForEcolink = new List<Point>();

                // Begins one unit off and moves down by GapBetweenControlStationDevice for each
                // device listed before the first active one, so the line meets that device.
                double y_offset = -1.0;
                if (connectionLine.ToDestination != null && connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation)
                {
                    IOneLineControlStation controlStation = connectionLine.ToDestination.GetObjectOfType<IOneLineControlStation>();
                    int index = controlStation.ControlStationDevices.IndexOf(controlStation.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());
                    y_offset += OneLineDrawingConstants.GapBetweenControlStationDevice * index;
                }

                ConnectionEndPointIndexes endPhysicalPoint = new ConnectionEndPointIndexes(toPage, connectionLine);

                // End point sits in the destination's column and section on the device row.
                Point eco_endpoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                 endPhysicalPoint.DestinationCellColumnIndexInPage, y_offset,
                 OneLineDrawingConstants.HorizontalLineVerticalFactor, endPhysicalPoint.DestinationCellSectionIndexInPage);

                // Reuses startPoint for the start of the short vertical line; the routed wire
                // above was already built.
                startPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                   endPhysicalPoint.DestinationCellColumnIndexInPage,
                   OneLineDrawingConstants.ShadePowerPanelStartPointHorizontalFactor,
                   OneLineDrawingConstants.HorizontalLineVerticalFactor,
                   endPhysicalPoint.DestinationCellSectionIndexInPage);

                pointListForEcolink.Add(startPoint);
                pointListForEcolink.Add(eco_endpoint);

                WireLegend wireLegend = GetWireLegend(connectionLine);

                // Gets the straight reference type, the UpRight line type and the wire legend from
                // GetWireLegend.
                IConnectionLine connectionLinePhysicalPointsForEcolink = new ConnectionLinePhysicalPointsDecorator(connectionLine,pointListForEcolink.AsReadOnly(), ReferenceType.Straight, ConnectionLineType.UpRight)
                {
                    WireLegend = wireLegend
                };

                // Added to the destination page, which may differ from the page that received the
                // routed wire.
                toPage.AddConnection(connectionLinePhysicalPointsForEcolink);
            }
        }

        /// <summary>
        /// This function adds shade power panel start point. If the Shade Power Panel is of QP4 then additional start points
        /// should be added to route the connection from Shade Power Output to QP4 edge first then to Device point, other wise
        /// the connection will be routed directly from the output to destination.
        /// </summary>
        /// <param name="connectionEndPoints">Stores the physical points of the conection end points.</param>
        /// <param name="oneLineShadePowerPanel">Shade power panel on which the connection has originated.</param>
        /// <param name="index">Number of Power consumption devices connected.</param>
        /// <param name="points">List of points on which the new start points should be addded..</param>
        /// <returns></returns>
        private static Point AddShadePowerPanelStartPoint(ConnectionEndPointIndexes connectionEndPoints, IOneLineShadePowerPanel oneLineShadePowerPanel,
                                                          IOneLineItem destinationItem, int index, List<Point> points)
        {
            // The start point is taken from the output slot given by index, the count of non-empty
            // outputs.
            Point startPoint = GetStartPoint(oneLineShadePowerPanel, destinationItem, connectionEndPoints, index);

            // QP4 panels get two leading points so the wire leaves from the panel edge before
            // reaching the output start point.
            if (oneLineShadePowerPanel.IsShadePowerPanelOfQP4)
            {
                // For example, with index 3 point2 is 0.1 below the start point and point3 is 2.9
                // + 0.1355 to its left, so each output's leader is offset from the next.
                Point point2 = new Point(startPoint.X, startPoint.Y - ((index - 1) * 0.05));
                Point point3 = new Point(point2.X - 2.900 - ((index - 1) * 0.06775), point2.Y);

                points.Add(point3);
                points.Add(point2);
            }
            // The start point is always last, so on QP4 panels the route runs edge, corner,
            // output.
            points.Add(startPoint);

            return startPoint;
        }

        /// <summary>
        /// This function checks whether the connection is a standalone dimmer or switch.
        /// </summary>
        /// <param name="device">One line item to check for standalone dimmer or switch.</param>
        /// <returns></returns>
        public static bool IsStandaloneDimmerOrSwitch(IOneLineItem device)
        {
            // Only the first device is checked, and the cast needs the concrete
            // OneLineControlStation type.
            return device.OneLineItemType == OneLineItemType.ControlStation &&
                   ((OneLineControlStation)device).ControlStationDevices[0].IsDimmerOrSwitch();
        }

        /// <summary>
        /// This function checks whether device is Photocell package sensor.
        /// </summary>
        /// <param name="oneLineDevice">IOneLineItem to be checked for PHOTOCELL_PKG.</param>
        /// <returns>True if sensor type is PHOTOCELL_PKG else returns false.</returns>
        private static bool IsPhotocellPkgSensor(IOneLineItem oneLineDevice)
        {
            // Items that are not sensors give false rather than an exception.
            var oneLineSensor = oneLineDevice as IOneLineSensor;
            return (oneLineSensor != null && oneLineSensor.SensorType == SensorTypes.PHOTOCELL_PKG);
        }

        /// <summary>
        /// This function checks whether passed item can be placed directly over power supply.
        /// </summary>
        /// <param name="item">One line item to check for power supply.</param>
        /// <returns>True if item can be placed directly over power supply else returns false.</returns>
        private static bool CanPlaceItemDirectlyOverPowerSupply(IOneLineItem item)
        {
            bool canPlaceItemDirectlyOverPowerSupply = false;
            // Item types not listed in the switch give false.
            switch (item.OneLineItemType)
            {
                case OneLineItemType.Sensor:
                    canPlaceItemDirectlyOverPowerSupply = true;
                    break;
                case OneLineItemType.ControlStation:
                    IOneLineControlStation controlStation = (IOneLineControlStation)item;
                    // A lone non-T-tap device is drawn in line with its power supply; several
                    // devices or a T-tap are not.
                    if (controlStation.ControlStationDevices.Count == 1 && !controlStation.IsSingleTTapDevice)
                    {
                        // We need to place the Dimmer devices in the same line where the power supply is connected.
                        canPlaceItemDirectlyOverPowerSupply = true;
                    }
                    break;
            }

            return canPlaceItemDirectlyOverPowerSupply;
        }


        /// <summary>
        /// Calculates the width or a text.
        /// <param name="text">Text the width of which needs to be calculated.</param>
        /// <returns>Width of the text.</returns>
        public static double GetTextWidth(string text)
        {
            FlowDirection flowDirection = FlowDirection.LeftToRight; //Language direction is not passed. Hence default will be taken.
            // Width is measured in WPF device-independent units with Arial Unicode MS at size 12
            // and pixels-per-dip 1, using the current culture rather than the report culture;
            // WrapText compares its limits against this.
            return new FormattedText(text,
                                     CultureInfo.CurrentCulture,
                                     flowDirection,
                                     new Typeface(new FontFamily("Arial Unicode MS"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                      12,
                                      new SolidColorBrush(Colors.White),
                                      1).Width;
        }

        /// <summary>This methods wraps text, if the width of the string is greater than the given width.
        /// <param name="inputString">The string to be split.</param>
        /// <param name="maximumLength">The length of the string to be split.</param>
        /// <returns>The wrapped string.</returns>
        private static string WrapText(string inputString, double maximumLength)
        {
            // The character limit defaults to OneLineDrawingConstants.MaximumCharactersInName.
            return WrapText(inputString, maximumLength, OneLineDrawingConstants.MaximumCharactersInName);
        }

        /// <summary>This methods wraps text, if the width of the string is greater than the given width.
        /// <param name="inputString">The string to be split.</param>
        /// <param name="maximumLength">The length of the string to be split.</param>
        /// <param name="maximumLimit">maximum charaecter limit to be shown in draw</param>
        /// <returns>The wrapped string.</returns>
        private static string WrapText(string inputString, double maximumLength, short maximumLimit)
        {
            var splittedString = inputString;

            var ellipsis = "...";

            // Names longer than the limit keep their ending; for example, a 30-character name with
            // limit 20 becomes "..." plus its last 17 characters, exactly 20 characters.
            if (inputString != null && inputString.Length > maximumLimit)
            {
                inputString = ellipsis + inputString.Substring(inputString.Length - maximumLimit + ellipsis.Length, maximumLimit - ellipsis.Length);
                splittedString = inputString;
            }


            if (!string.IsNullOrEmpty(inputString))
            {
                // Text already narrower than the limit skips the character loop.
                if (GetTextWidth(inputString) > maximumLength)
                {
                    splittedString = string.Empty;

                    double widthOfString = 0.0;
                    // Rebuilds the string one character at a time, summing each character's width
                    // measured alone, which can differ from the width of the whole string.
                    for (int i = 0; i < inputString.Length; i++)
                    {
                        splittedString += inputString[i];
                        widthOfString += GetTextWidth(inputString[i].ToString());
                        // An existing space is already a break point, so the running width
                        // restarts there.
                        if (inputString[i] == ' ')
                        {
                            widthOfString = 0.0;
                        }
                        else if (widthOfString >= maximumLength)
                        {
                            // Inserts a space after the character that reaches the limit; if every
                            // character measured 7 units and the limit were 60, the space goes
                            // after the ninth (63 is at least 60) and counting starts again.
                            splittedString += " ";
                            widthOfString = 0.0;
                        }
                    }
                }
            }

            return splittedString;
        }

    }
}
