/*
 * Splits connection lines that leave a page or page section into pieces, labels the pieces with
 * To/From references and arrow types, and attaches each piece to the page it belongs on.
 * AddConnectionsToNextPage takes one page's outgoing connections, sorts them by kind (triac zone,
 * ballast zone, sensor, setup kit, processor link, QS link, companion), decorates each one with
 * next-page references and adds the result to that page. A load-shed flag is computed first and
 * then overwritten in the sensor loop, and it decides which of the later kinds are drawn at all.
 * AddShadePowerPanelConnectionToDestinationColumn moves a shade power panel line across grid
 * columns through its ref counters. Whenever the destination column falls outside the current
 * section, it splits the line into a from-piece and a to-piece. Two small lookups map a grid
 * column to its page or its section key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// This is invoked when we find any connection lines needs over grid connection.
        /// Handles a single toPageConnection.
        /// We added two intermediate point to generate a decorated connection.
        /// First one shows show far through along the way to its destination
        /// Second one shows from the beginning how far to go to reach the row wire attach point.
        /// </summary>
        /// <param name="pageList"></param>
        /// <param name="connectionLine"></param>
        /// <param name="destinationPage"></param>
        /// <param name="sourcePage"></param>
        /// <param name="connectionEndPoints"></param>
        /// <param name="points"></param>
        /// <param name="intermediatePoints"></param>
        /// <param name="needsNextPageReference"></param>
        /// <param name="destinationColumn"></param>
        /// <param name="currentReferenceCount"></param>
        /// <param name="currentIndex"></param>
        /// <param name="rightPoint"></param>
        private static void AddShadePowerPanelConnectionToDestinationColumn(ReadOnlyCollection<IPage> pageList,
            IConnectionLine connectionLine, IPage destinationPage, IPage sourcePage,
            ConnectionEndPointIndexes connectionEndPoints, List<Point> points, ref List<Point> intermediatePoints,
            ref bool needsNextPageReference, int destinationColumn, int currentReferenceCount, int currentIndex,
            Point rightPoint, ref Point intermediatePoint, ref int connectionsPlacedTillColumn, ref int relativeDestinationColumnIndex)
        {
            // A copy is needed because C# lambdas cannot capture ref parameters, and the page and
            // section searches below use lambdas.
            int connectionsPlacedTillColumnTemp = connectionsPlacedTillColumn;

            // First throws if no page contains the column, so connectionsPlacedTillColumn must
            // always lie on some page of pageList.
            IPage currentReferencePage = pageList.First(page =>
                page.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumnTemp));
            int currentReferencePageIndex = pageList.IndexOf(currentReferencePage);
            // Sections is keyed by section index, so the key found here is the section's index
            // within the page, and Sections[0] is the page's first section.
            KeyValuePair<int, PageSection> currentReferenceSectionKeyValuePair = currentReferencePage.Sections.First(section =>
                    section.Value.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumnTemp));
            PageSection currentReferenceSection = currentReferenceSectionKeyValuePair.Value;
            int currentReferenceSectionIndex = currentReferenceSectionKeyValuePair.Key;
            // The split is needed when the target column lies outside the current section; for
            // example, with placed column 10, relative index 8 and a section covering columns
            // 5..14, target 18 is outside and a reference is needed.
            needsNextPageReference = !currentReferenceSection.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumn + relativeDestinationColumnIndex);
            if (needsNextPageReference)
            {
                // Takes the first grid column of the following section: the next section on the
                // same page if one exists, otherwise section 0 of the next page, which must exist
                // or the indexer throws.
                int fromPageReferenceColumn;
                // Case 1: Next Reference Page has another Section
                PageSection fromPageReferenceSection;
                if (currentReferencePage.Sections.ContainsKey((currentReferenceSectionIndex + 1)))
                {
                    // Case 1 is satisfied: Page has another Section
                    fromPageReferenceColumn = currentReferencePage.Sections[(currentReferenceSectionIndex + 1)].ColumnIndexesFromGrid.First();
                    fromPageReferenceSection = currentReferencePage.Sections[(currentReferenceSectionIndex + 1)];
                }
                // Case 2: We need to move to next page
                else
                {
                    // Case 2 is satisfied: We need to move to next page
                    fromPageReferenceColumn = pageList[currentReferencePageIndex + 1].Sections[0].ColumnIndexesFromGrid.First();
                    fromPageReferenceSection = pageList[currentReferencePageIndex + 1].Sections[0];
                }

                bool hasExitingShadeItems = false;
                // Labels are rewritten only when the reference count equals
                // NumberOfRowsToPlotDevice and the destination column is exactly the first column
                // of the following section.
                if (currentReferenceCount == OneLineDrawingConstants.NumberOfRowsToPlotDevice &&
                        fromPageReferenceSection.ColumnIndexesFromGrid.First() == connectionsPlacedTillColumn + relativeDestinationColumnIndex)
                {
                    if (!CanPlaceItemDirectlyOverPowerSupply(connectionLine.ToDestination))
                    {
                        // On a D-size page that is not on its last section, the labels refer to
                        // sections; for key 0 they become "To Section 2" and "From Section 1".
                        if (currentReferencePage.PageSizeType == Interfaces.PageSizeType.D && currentReferencePage.Sections.Last().Value != currentReferenceSection)
                        {
                            connectionLine.AddTextReplacement("To Page ###", $"To Section {currentReferenceSectionIndex + 2}", true);
                            connectionLine.AddTextReplacement("From Page ###", $"From Section {currentReferenceSectionIndex + 1}", true);
                        }
                        else
                        {
                            // With PageNumber 3, the labels become "To Page 4" and "From Page 3".
                            connectionLine.AddTextReplacement("To Page ###", $"To Page {currentReferencePage.PageNumber + 1}", true);
                            connectionLine.AddTextReplacement("From Page ###", $"From Page {currentReferencePage.PageNumber}", true);
                        }
                    }
                    else if (currentReferencePage.PageSizeType == Interfaces.PageSizeType.D && currentReferencePage == destinationPage)
                    {
                        // When the item can be placed directly over the power supply, the To label
                        // is cleared and only a From label is kept, as a section on the
                        // destination D-size page or as a page otherwise.
                        connectionLine.AddTextReplacement("To Page ###", string.Empty, true);
                        connectionLine.AddTextReplacement("From Page ###", $"From Section {currentReferenceSectionIndex + 1}", true);
                    }
                    else
                    {
                        connectionLine.AddTextReplacement("To Page ###", string.Empty, true);
                        connectionLine.AddTextReplacement("From Page ###", $"From Page {currentReferencePage.PageNumber}", true);
                    }

                    // This flag makes both halves of the split use the Duplicate exit/entry arrow
                    // types instead of Down or cloud-return types.
                    hasExitingShadeItems = true;
                }

                // From current page add line till reference point
                List<Point> leftIntermediatePoints = new List<Point>();
                // The from-piece starts in the section that follows: the next section's index if
                // this page has one, otherwise section 0, which belongs to the next page. The
                // column argument is currentIndex + 7.
                Point currentPageLeftPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, 0, 0, currentIndex + 7,
                        currentReferencePage.Sections.ContainsKey(currentReferenceSectionIndex + 1) ? (currentReferenceSectionIndex + 1) : 0);
                Point currentPagePoint;
                Point currentPagePoint1;
                // This checks the class-level PageSizeType and not
                // currentReferencePage.PageSizeType, which the label logic above uses, so the
                // D-size offsets follow that shared setting.
                if (PageSizeType == Interfaces.PageSizeType.D)
                {
                    currentPagePoint = new Point(currentPageLeftPoint.X - OneLineDrawingConstants.ShadePowerPanelFromPageXOffSet, currentPageLeftPoint.Y + OneLineDrawingConstants.ShadePowerPanelFromPageYOffSet);
                    // On D-size pages the second point is a fixed 0.5 units to the right of the
                    // first; letter size uses a named constant instead.
                    currentPagePoint1 = new Point(currentPagePoint.X + 0.5, currentPagePoint.Y);
                }
                else
                {
                    currentPagePoint = new Point(currentPageLeftPoint.X - OneLineDrawingConstants.ShadePowerPanelFromPage1XOffSetLetterSize, currentPageLeftPoint.Y + OneLineDrawingConstants.ShadePowerPanelFromPage1YOffSetLetterSize);
                    currentPagePoint1 = new Point(currentPagePoint.X + OneLineDrawingConstants.ShadePowerPanelFromPage2XOffSetLetterSize, currentPagePoint.Y);
                }
                // The from-piece consists of these two points, both at the same Y value.
                leftIntermediatePoints.Add(currentPagePoint);
                leftIntermediatePoints.Add(currentPagePoint1);
                //After adding start of connection line for reference
                //Change the current connection line's to,from points
                //Add this as next common left intermediate point
                intermediatePoint = currentPagePoint1;
                // The ref list is replaced rather than appended to, so after a split the caller's
                // intermediatePoints is this new list. The AsReadOnly view passed to
                // fromConnection below wraps this same list.
                intermediatePoints = leftIntermediatePoints;

                // Arrow choice has this priority: DuplicateExit if labels were rewritten, else
                // DuplicateCloudReturnExit when the destination is the first item of its power
                // supply output, else Down. For a control station the output comes from the first
                // active device that has one assigned, and First throws if there is none.
                ReferenceType referenceType = ReferenceType.Down;
                if (hasExitingShadeItems)
                {
                    referenceType = ReferenceType.DuplicateExit;
                }
                else if ((connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation
                        ? ((IOneLineControlStation)connectionLine.ToDestination)
                        .ControlStationDevices.First(csd => csd.IsActive && csd.PowerSupplyOutputAssignedTo != null).PowerSupplyOutputAssignedTo
                        : connectionLine.ToDestination.PowerSupplyOutputAssignedTo).OneLinePowerDrawingItems.IndexOf(connectionLine.ToDestination) == 0)
                {
                    //  Setting the first device to down arrow apart from clound entry arrow..
                    referenceType = ReferenceType.DuplicateCloudReturnExit;
                }

                // The decorator wraps the original line with the left points, so one logical
                // connection is drawn as separate physical pieces.
                IConnectionLine fromConnection =
                    new ConnectionLinePhysicalPointsDecorator(connectionLine,
                        leftIntermediatePoints.AsReadOnly(), referenceType,
                        ConnectionLineType.Horizontal);

                // The from-piece goes on the page that holds the following section: this page if
                // it has a next section, otherwise the next page in pageList.
                if (currentReferencePage.Sections.ContainsKey((currentReferenceSectionIndex + 1)))
                {
                    currentReferencePage.AddConnection(fromConnection);
                }
                else
                {
                    pageList[currentReferencePageIndex + 1].AddConnection(fromConnection);
                }

                // To next page add rest of line till the destination
                List<Point> toReferencePoints = new List<Point>();
                // The to-piece runs along the original points, then rightPoint, then a point 1
                // unit to its right.
                toReferencePoints.AddRange(points);
                toReferencePoints.Add(rightPoint);
                Point toReferencePoint = new Point(rightPoint.X + 1, rightPoint.Y);
                toReferencePoints.Add(toReferencePoint);

                // Starting the line from left
                Point toPageReferenceLeftPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, currentReferenceSection.ColumnIndexesFromGrid.Last() - currentReferenceSection.ColumnIndexesFromGrid.First(), 0,
                        0, currentReferenceSectionIndex);
                // The final point sits 1 unit right of the current section's last-column position,
                // at rightPoint's Y, so the line ends at the section edge where the reference is
                // drawn.
                Point toPagePoint = new Point(toPageReferenceLeftPoint.X + 1, rightPoint.Y);
                toReferencePoints.Add(toPagePoint);

                // Mirrors the exit choice above with the matching entry types, so both halves of a
                // split carry paired arrows.
                ReferenceType toReferenceType = ReferenceType.Down;
                if (hasExitingShadeItems)
                {
                    toReferenceType = ReferenceType.DuplicateEntry;
                }
                else if ((connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation
                        ? ((IOneLineControlStation)connectionLine.ToDestination)
                        .ControlStationDevices.First(csd => csd.IsActive && csd.PowerSupplyOutputAssignedTo != null).PowerSupplyOutputAssignedTo
                        : connectionLine.ToDestination.PowerSupplyOutputAssignedTo).OneLinePowerDrawingItems.IndexOf(connectionLine.ToDestination) == 0)
                {
                    //  Setting the first device to down arrow apart from clound entry arrow..
                    toReferenceType = ReferenceType.DuplicateCloudReturnEntry;
                }
                IConnectionLine toConnection =
                    new ConnectionLinePhysicalPointsDecorator(connectionLine,
                        toReferencePoints.AsReadOnly(), toReferenceType,
                        ConnectionLineType.Horizontal);
                // The to-piece always stays on the current page, even when the from-piece was
                // placed on the next page.
                currentReferencePage.AddConnection(toConnection);

                // Moves the counters to the start of the following section. With placed 10,
                // relative 8 and next first column 15, relative becomes 8 - 5 = 3 and placed
                // becomes 15.
                relativeDestinationColumnIndex = relativeDestinationColumnIndex - (fromPageReferenceColumn - connectionsPlacedTillColumn);
                connectionsPlacedTillColumn = fromPageReferenceColumn;
                // Page and section are looked up again for the new column, so the step below
                // measures against the section the line has just entered.
                currentReferencePage = pageList.First(page =>
                    page.ColumnIndexesFromGrid.Contains(fromPageReferenceColumn));
                currentReferencePageIndex = pageList.IndexOf(currentReferencePage);
                currentReferenceSectionKeyValuePair = currentReferencePage.Sections.First(section =>
                    section.Value.ColumnIndexesFromGrid.Contains(fromPageReferenceColumn));
                currentReferenceSection = currentReferenceSectionKeyValuePair.Value;
                currentReferenceSectionIndex = currentReferenceSectionKeyValuePair.Key;
            }

            // This advances within one section only. If the target is in the section, all
            // remaining columns are consumed; otherwise the counters stop at the section's last
            // column and the rest stays in relativeDestinationColumnIndex.
            if (relativeDestinationColumnIndex > 0)
            {
                int increment = 0;
                if (currentReferenceSection.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumn + relativeDestinationColumnIndex))
                {
                    increment = relativeDestinationColumnIndex;
                }
                else
                {
                    // For example, with placed 15, relative 12 and a section ending at 24, the
                    // increment is 9, leaving relative at 3 with placed at 24.
                    increment = currentReferenceSection.ColumnIndexesFromGrid.Last() - connectionsPlacedTillColumn;
                }

                connectionsPlacedTillColumn = connectionsPlacedTillColumn + increment;
                relativeDestinationColumnIndex = relativeDestinationColumnIndex - increment;

                // IndexOf turns the grid column into its position inside the section, and that
                // position is the column argument GetPhysicalPoint expects.
                Point point = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                    currentReferenceSection.ColumnIndexesFromGrid.IndexOf(connectionsPlacedTillColumn), 0, 0,
                    currentReferenceSectionIndex);
                // The new bend sits half a unit left of the column position and keeps the previous
                // intermediate Y, so the run stays horizontal. After a split it is appended to the
                // left-piece list.
                Point ip = new Point(point.X - 0.5, intermediatePoint.Y);
                intermediatePoints.Add(ip);
                intermediatePoint = ip;
            }
        }

        /// <summary>
        /// If no section contains the column, FirstOrDefault yields a default pair whose key is 0,
        /// which cannot be told apart from section 0.
        /// </summary>
        private static int GetSectionNumberOfColumn(IPage page, int columnNumber)
        {
            return page.Sections.Where(currentSection =>
                currentSection.Value.ColumnIndexesFromGrid.IndexOf(columnNumber) >= 0).FirstOrDefault().Key;
        }

        /// <summary>
        /// Returns null when no page contains the column.
        /// </summary>
        private static IPage GetPageOfColumn(ReadOnlyCollection<IPage> pageList, int columnNumber)
        {
            return
                pageList.Where(
                    currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(columnNumber) >= 0).FirstOrDefault();
        }

        public static void AddConnectionsToNextPage(IGrid grid, ReadOnlyCollection<IPage> pageList,
            IPage page,
            IEnumerable<IConnectionLine> toPageConnections)
        {
            // True when any outgoing connection has a load-shed zone. The sensor loop below
            // overwrites this value.
            bool isLoadShedNeeded = toPageConnections.Where(
                    x => x.LoadShedZone != null).Count() > 0;

            // Keeps one line per zone using the zone comparer, and only the lines whose source
            // column is on this page.
            var triacConnections = GetTriacZoneConnectionsOfNextPages(toPageConnections).Distinct(IConnectionLineZoneComparer.Instance).Where(x => page.ColumnIndexesFromGrid.Contains(x.FromCell.Value));
            foreach (IConnectionLine toLine in triacConnections)
            {
                // Each triac line is decorated with next-page references and added to the current
                // page.
                IConnectionLine fromQuickLine = DecorateTriacZoneToNextPageReferences(pageList, page, toLine, false, 0);
                page.AddConnection(fromQuickLine);
            }

            var loopWireConnections = GetBallastZoneConnectionsToNextPages(toPageConnections);
            // Grouping by ReferencingPage means at most one ballast line is drawn per referenced
            // page.
            if (loopWireConnections.Count() > 0)
            {
                // cluster wirewayroutedconnections based on referencingpage so we don't screw up the count.
                foreach (var loopWireGroup in loopWireConnections.GroupBy(x => x.ReferencingPage))
                {
                    // Groups from GroupBy are never empty, so this always returns the first line
                    // of the group.
                    IConnectionLine toConnectionToBallastZone = loopWireGroup.Take(1).FirstOrDefault();
                    // For advance and hybrid White Boards, if load shed needed,
                    // if it connects to the bottom section of the next page, which is not the clean bus bar section,
                    // skip drawing Return wire way connection, since there should be clean bus bar wireway from triac zone to the bottom of page.
                    if (isLoadShedNeeded == false)
                    {
                        // Without load shedding, the group is skipped unless the grid holds a
                        // connection from the same source column that references the same page.
                        if (!(grid.Connections.Where(x => x.FromCell.Value == toConnectionToBallastZone.FromCell.Value).GroupBy(x => x.ReferencingPage).Where(x => x.Key == toConnectionToBallastZone.ReferencingPage).Count() > 0))
                        {
                            continue;
                        }
                    }
                    else if (PageSizeType == Interfaces.PageSizeType.D && new ConnectionEndPointIndexes(page, toConnectionToBallastZone).SourceCellSectionIndexInPage != 2)
                    {
                        // With load shedding on a D-size page, when the source is not in section
                        // index 2, the group is skipped if a wireway connection from the same
                        // source column already references that page.
                        if (grid.Connections.Where(x => x.ToDestination.OneLineItemType == OneLineItemType.WireWay).Where(x => x.FromCell.Value == toConnectionToBallastZone.FromCell.Value).GroupBy(x => x.ReferencingPage).Where(x => x.Key == toConnectionToBallastZone.ReferencingPage).Count() > 0)
                        {
                            continue;
                        }
                    }

                    // Eco links are added after decoration, and only the decorated line is placed
                    // on the page.
                    IConnectionLine ballastToLine = DecorateBallastZoneToNextPageReferences(pageList, page, toConnectionToBallastZone);
                    AddEcoLinks(ballastToLine);
                    page.AddConnection(ballastToLine);
                }
            }

            var loadSensingConnections = GetSensorConnectionsOfNextPages(toPageConnections);
            // Only the first sensor line that is actually placed reserves shade power supply
            // space; the flag is cleared after that.
            bool needsShadePowerSupplySpace = true;
            // The total sensor line count is passed to the sensor, processor link and QS link
            // decorators, whether or not each sensor is drawn.
            int sensorConnectionLinesCount = loadSensingConnections.Count();
            foreach (IConnectionLine sensorConnectionLine in loadSensingConnections)
            {
                // -//- Arrow requirement for sensor connections for wireless devices continue..
                bool hasWirelessSensor = false;
                IOneLineSensor sensor = sensorConnectionLine.ToDestination.GetObjectOfType<IOneLineSensor>();
                // *Traverse to find if any wireless sensors to draw arrow.. since only wireless sensors can add up to this arrow..
                if (isLoadShedNeeded == false && sensor != null && sensor.IsWireLess)
                {
                    foreach (ICellContent cellContent in page.AllGridContents)
                    {
                        if (cellContent != null)
                        {
                            //:: Worst case 14 devices + wireless sensors + shades .. - 20 Objects.
                            foreach (IOneLineItem item in cellContent.Items)
                            {
                                IOneLineSensor iWirelessSensor = item.GetObjectOfType<IOneLineSensor>();
                                if (iWirelessSensor != null && iWirelessSensor.IsWireLess)
                                {
                                    hasWirelessSensor = true;
                                    break;
                                }
                            }
                            if (hasWirelessSensor)
                            {
                                break;
                            }
                        }
                    }
                }
                // From this point the flag means "this sensor's source column is on this page".
                // After the loop it holds the last sensor's result, or its earlier value if there
                // are no sensor lines, and the setup kit, processor, QS and companion blocks below
                // depend on it.
                isLoadShedNeeded = page.ColumnIndexesFromGrid.Contains(sensorConnectionLine.FromCell.Value);
                // -//- Arrow requirement for sensor connections for wireless devices end.. refer SensorArrowCounter for more details..
                if (isLoadShedNeeded || hasWirelessSensor)
                {
                    // A sensor is drawn when its source is on this page or when the page holds a
                    // wireless sensor.
                    IConnectionLine toLine = DecorateSensorToNextPageReferences(pageList, page, sensorConnectionLine, sensorConnectionLinesCount, needsShadePowerSupplySpace, isLoadShedNeeded, false, 0);
                    page.AddConnection(toLine);
                    needsShadePowerSupplySpace = false;
                }
            }
            // Setup kit, processor link and QS link lines are added only while the flag, as left
            // by the sensor loop, is true.
            if (isLoadShedNeeded)
            {
                foreach (IConnectionLine setupKitConnectionLine in GetESNSetupKitConnectionsOfNextPages(toPageConnections))
                {
                    // Setup kit lines receive the shade-space flag as the sensor loop left it, so
                    // they reserve space only when no sensor was placed.
                    IConnectionLine setupKitLine = DecorateSetupKitToNextPageReferences(pageList, page, setupKitConnectionLine, needsShadePowerSupplySpace, isLoadShedNeeded, false, 0);
                    page.AddConnection(setupKitLine);
                }

                var processorLinkConnectionLines = GetProcessorLinkConnectionsOfNextPages(toPageConnections);
                foreach (IConnectionLine processorLinkConnectionLine in processorLinkConnectionLines)
                {
                    // Processor link lines are decorated using the sensor line count, not their
                    // own count.
                    IConnectionLine toLine = DecorateProcessorLinkToNextPage(pageList, page, processorLinkConnectionLine, sensorConnectionLinesCount);
                    page.AddConnection(toLine);
                }

                // QS lines get eco links after decoration, as the ballast lines do.
                foreach (IConnectionLine qsConnectionLine in GetQSLinkConnectionsOfNextPages(toPageConnections).Where(x => isLoadShedNeeded || page.ColumnIndexesFromGrid.Contains(x.FromCell.Value)))
                {
                    IConnectionLine qsLine = DecorateQSLinkToNextPageReferences(pageList, page, qsConnectionLine, sensorConnectionLinesCount);
                    AddEcoLinks(qsLine);
                    page.AddConnection(qsLine);
                }
            }
            // Along the path to rungroup or divider need to add top bussway if required and to rungroup and from rungroup add left bussway if required..
            // If original sensor connection needs sensor powersupply
            var companionConnections = GetCompanionLinkConnectionsOfNextPages(toPageConnections);
            // The companion count is passed to every decorated companion line. Only the first one
            // placed is asked to reserve shade power.
            int numOfLoadSensingConnections = companionConnections.Count();
            bool shadePowerRequired = true;
            foreach (IConnectionLine loadSensingConnection in companionConnections)
            {
                if (isLoadShedNeeded)
                {
                    // Companion lines are drawn only when the flag is true. If it is false, the
                    // loop adds nothing.
                    IConnectionLine toLine = DecorateCompanionToNextPageReferences(pageList, page, loadSensingConnection, numOfLoadSensingConnections, shadePowerRequired, true, true, 0);
                    page.AddConnection(toLine);
                    shadePowerRequired = false;
                }
            }
        }
    }
}
