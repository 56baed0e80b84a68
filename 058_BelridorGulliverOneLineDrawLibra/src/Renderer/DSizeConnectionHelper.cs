/*
 * Turns the grid's logical connections into drawn lines for one page of the large page layout.
 * AddConnectionsOnDSizePage is the entry point. It first lets DSizeConnectionHelper2 place shade
 * power panel connections, then sorts the remaining grid connections into lines inside one
 * section, lines crossing sections on the page, lines arriving from earlier pages and lines
 * leaving for later pages. Lines inside a section get a shape from GetConnectionLineCreator, while
 * lines leaving a section or page become reference connectors, one category at a time. AddEcoLinks
 * then attaches loop-number legends, and every decorated line goes to page.AddConnection, so the
 * call order decides the order in which lines are added to the page.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// This class is responsible for adding interconnection/connection to the page.
    /// </summary>
    public static class DSizeConnectionHelper
    {
        private static PageSizeType PageSizeType = PageSizeType.D;

        #region Connection Line Creation in D size Page

        /// <summary>
        /// Entry point for one page. It needs the whole grid and page list because references to
        /// other pages are resolved against pageList, and multiGangIRSensors is only passed on to
        /// the creators of lines inside a section. The steps run in a fixed order: shade panel
        /// lines, lines within the page, incoming lines, then outgoing lines. Every step after the
        /// first leaves out the triac zone connections that the first step returned.
        /// </summary>
        internal static void AddConnectionsOnDSizePage(IGrid grid,
            ReadOnlyCollection<IPage> pageList,
            IPage page,
            Dictionary<IOneLineSensor, int> multiGangIRSensors, PageSizeType pageSizeType)
        {
            PageSizeType = pageSizeType;
            // The triac zone connections returned here have already been placed, so each later
            // query removes them with Except to keep them from being drawn a second time.
            var triacZoneConnectionsWithInPage = DSizeConnectionHelper2.AddShadePowerPanelConnections(grid, pageList, page);

            var columnIndexesFromGrid = page.ColumnIndexesFromGrid;
            // Deferred query that keeps connections with both ends in the page's grid columns.
            // Because it is lazy, it runs again each time it is enumerated further down.
            var connectionsWithInPage = grid.Connections.Where(connectionLine =>
                    columnIndexesFromGrid.Contains(connectionLine.FromCell.Value) &&
                    columnIndexesFromGrid.Contains(connectionLine.ToCell.Value));

            // exclude de-camouflaged triac zones from connections with in page as these are to be placed in the next page
            connectionsWithInPage = connectionsWithInPage.Except(triacZoneConnectionsWithInPage);


            // Draws lines whose two ends share a section. Connections with both ends on the page
            // but in different sections are passed on from there to
            // AddConnectionsToDifferentSection.
            AddConnectiosWithInPage(grid, pageList, page, multiGangIRSensors, connectionsWithInPage);

            // Connections from previous pages which end in this page
            DSizeConnectionHelper2.AddConnectionsFromPreviousSectionOrPage(grid.Connections.Where(toConnectionLine => page.ColumnIndexesFromGrid.Contains(toConnectionLine.ToCell.Value)
                                                    && !page.ColumnIndexesFromGrid.Contains(toConnectionLine.FromCell.Value))
                                                    .Except(triacZoneConnectionsWithInPage), pageList, page, false);

            // find connections which start in this page or a previous page and end in a later page
            var largerColumnIndex = page.ColumnIndexesFromGrid.Any() ? page.ColumnIndexesFromGrid.Max() : 0;
            // Operator precedence groups this as (A && B && C) || (D && E && F). The first part
            // keeps lines with a negative ReferenceNumber that start at or before the page's
            // highest column and end after it, so lines passing through from earlier pages are
            // included. The second part keeps lines with a ReferenceNumber of zero or more that
            // start on this page and end off it. Example: for page columns 4 to 6, a line from 2
            // to 9 with ReferenceNumber -1 qualifies by the first part, but with ReferenceNumber 3
            // it fails both.
            var connectionsFromPrevoiusPage = grid.Connections.Where(toConnectionLine => largerColumnIndex < toConnectionLine.ToCell.Value
                                                    && largerColumnIndex >= toConnectionLine.FromCell.Value
                                                    && toConnectionLine.ReferenceNumber < 0
                                                    || (toConnectionLine.ReferenceNumber > -1
                                                    && !page.ColumnIndexesFromGrid.Contains(toConnectionLine.ToCell.Value)
                                                    && page.ColumnIndexesFromGrid.Contains(toConnectionLine.FromCell.Value)));
            // The triac zone lines from the first step are removed here as well, so no second
            // outgoing reference is made for them.
            connectionsFromPrevoiusPage = connectionsFromPrevoiusPage.Except(triacZoneConnectionsWithInPage);

            // This set mixes lines that start on this page with lines that only pass through it.
            // AddConnectionsToNextPage tells them apart by whether the FromCell lies in the page's
            // columns.
            AddConnectionsToNextPage(grid, pageList, page, connectionsFromPrevoiusPage);

        }

        /// <summary>
        /// Draws the full line for connections whose two ends share a section, then hands the rest
        /// of the page's connections to the section-crossing path. The RF input step relies on
        /// DecorateConnectionsWithConnectionPoints returning a
        /// ConnectionLinePhysicalPointsDecorator, because it reads that object's Points directly.
        /// </summary>
        private static void AddConnectiosWithInPage(IGrid grid, ReadOnlyCollection<IPage> pageList, IPage page, Dictionary<IOneLineSensor, int> multiGangIRSensors,
            IEnumerable<IConnectionLine> connectionsWithInPage)
        {
            // Built as a list once, so the Except further down compares against a fixed set
            // instead of running the section filter again.
            IEnumerable<IConnectionLine> connectionsWithInSections = GetConnectionsWithInSections(connectionsWithInPage, page.Sections);
            foreach (var connectionLine in connectionsWithInSections)
            {
                var decoratedConnectionLine = DecorateConnectionsWithConnectionPoints(pageList, page, connectionLine, multiGangIRSensors);
                // Must run after decoration, because the loop-number legend is positioned from the
                // decorated line's first physical point.
                AddEcoLinks(decoratedConnectionLine);
                page.AddConnection(decoratedConnectionLine);
                // A dashed line whose start and end cells are identical gets a second, horizontal
                // line. That line reuses the same points, is typed as an RF input reference, and
                // is added after the first one.
                if (IsRFInputTextToBeShown(connectionLine))
                {
                    decoratedConnectionLine = new ConnectionLinePhysicalPointsDecorator(decoratedConnectionLine, (decoratedConnectionLine as ConnectionLinePhysicalPointsDecorator).Points, ReferenceType.RFInputConnection, ConnectionLineType.Horizontal);
                    page.AddConnection(decoratedConnectionLine);
                }
            }

            // Take all other connections i.e., connections to another section
            var connectionsWithInPageToOtherSections = connectionsWithInPage.Except(connectionsWithInSections);
            // Except yields each remaining connection only once, so a connection that the section
            // list holds twice is still removed completely.
            AddConnectionsToDifferentSection(connectionsWithInPageToOtherSections, pageList, page, multiGangIRSensors);
        }

        /// <summary>
        /// For each section after the first, takes the connections from the given set that end in
        /// that section's columns and draws both halves. The outgoing reference at the source comes
        /// from AddConnectionsToNextSection, numbered with the section key plus one. The incoming
        /// reference at the destination comes from DSizeConnectionHelper2, with its section flag
        /// set to true.
        /// </summary>
        public static void AddConnectionsToDifferentSection(IEnumerable<IConnectionLine> connectionsWithInPageToDifferentSections, ReadOnlyCollection<IPage> pageList, IPage page, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            // Skip(1) leaves out the first entry of Sections, so connections ending in that
            // section are not handled by this loop.
            foreach (var pageSection in page.Sections.Skip(1))
            {
                var columnIndexesFromGrid = pageSection.Value.ColumnIndexesFromGrid;
                // A section with no column list yields no connections. The query is lazy and is
                // enumerated separately by each of the two calls below.
                var connectionsToCurrentSection = connectionsWithInPageToDifferentSections.Where(cl => columnIndexesFromGrid != null && columnIndexesFromGrid.Contains(cl.ToCell.Value));

                // Example: a section with Key 1 is passed on as section number 2.
                AddConnectionsToNextSection(connectionsToCurrentSection, pageList, page, pageSection.Key + 1);

                // The true flag marks the incoming half as coming from an earlier section of the
                // same page, while the page-level call in AddConnectionsOnDSizePage passes false.
                DSizeConnectionHelper2.AddConnectionsFromPreviousSectionOrPage(connectionsToCurrentSection, pageList, page, true);
            }
        }

        /// <summary>
        /// Add connections which starts in current page and end in the nextpage
        /// </summary>
        private static void AddConnectionsToNextSection(IEnumerable<IConnectionLine> toNextSectionConnections, ReadOnlyCollection<IPage> pageList, IPage page, int sectionNumber)
        {

            // The triac, ballast and CCX loops share isFirstConnection, so only the very first
            // reference among them is marked first. The flag is reset for sensors and again for
            // companions, and the setup kit loop carries on from the value the sensor loop left.
            bool isFirstConnection = true;
            // Add all connections within current page. Also add extra connectors required for next section
            IEnumerable<IConnectionLine> connectionsToZonesInNextPages = DSizeConnectionHelper2.GetTriacZoneConnectionsOfNextPages(toNextSectionConnections).Distinct(ConnectionLineZoneComparer.Instance).Where(z => page.ColumnIndexesFromGrid.Contains(z.FromCell.Value));
            // Triac zone lines are reduced to one line per set that ConnectionLineZoneComparer
            // treats as equal, and kept only when their source column is on this page. Several
            // lines that the comparer counts as equal therefore share one reference.
            foreach (var connectionLine in connectionsToZonesInNextPages)
            {
                // The true argument and sectionNumber ask for a reference to a section, whereas
                // AddConnectionsToNextPage passes false and 0 for the same creator.
                var decoratedConnectionLine = UpRightNextPageOrSectionConnectionCreator.DecorateUpRightNextPageOrSectionReferences(pageList, page, connectionLine, isFirstConnection,true, sectionNumber);
                page.AddConnection(decoratedConnectionLine);
                isFirstConnection = false;
            }

            var connectionsToBallastZonesInNextPage = DSizeConnectionHelper2.GetBallastZoneConnectionsToNextPages(toNextSectionConnections);
            if (connectionsToBallastZonesInNextPage.Count() > 0)
            {
                // Ballast zone lines are grouped by the wire they sit on. Ordinary zones use their
                // zone's ConnectedToLoadWire, and hidden ballast reference items use the
                // horizontal load wire factor truncated to int. One reference is drawn per group.
                // Example: three zones with ConnectedToLoadWire 2 and one with 3 give two
                // references.
                var connectionFromGroup = connectionsToBallastZonesInNextPage.GroupBy(connectionLine => !HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(connectionLine.ToDestination)
                    ? (DSizeConnectionHelper2.GetZoneInOneLineItem(connectionLine.ToDestination) as IOneLineItem).ConnectedToLoadWire
                    : (int)DSizeDrawingHelper.GetHorizontalLoadWireFactor(connectionLine.ToDestination, connectionLine.FromSource));
                foreach (var loopWireGroup in connectionFromGroup)
                {
                    // Groups are never empty, so this is always the group's first line, and it
                    // stands for the whole wire.
                    var groupedConnectionLine = loopWireGroup.Take(1).FirstOrDefault();
                    var decoratedConnectionLine = BallastZoneToNextPageConnectionCreator.DecorateBallastZoneToNextPageReferences(pageList, page, groupedConnectionLine, isFirstConnection, true);
                    // Ballast references get loop-number legends under the same rules as lines
                    // inside a section.
                    AddEcoLinks(decoratedConnectionLine);
                    page.AddConnection(decoratedConnectionLine);
                    isFirstConnection = false;
                }
            }

            // CCX-connectable lines use the same up-right reference creator as triac zones and
            // continue the shared first-connection flag.
            var CCXConnectableConnectionsInNextPage = DSizeConnectionHelper2.GetCCXConnectableConnections(toNextSectionConnections);

            foreach (var connectionLine in CCXConnectableConnectionsInNextPage)
            {
                var decoratedConnectionLine = UpRightNextPageOrSectionConnectionCreator.DecorateUpRightNextPageOrSectionReferences(pageList, page, connectionLine, isFirstConnection,true, sectionNumber);
                page.AddConnection(decoratedConnectionLine);
                isFirstConnection = false;
            }

            var sensorConnectionsToNextPage = GetSensorConnectionsOfNextPages(toNextSectionConnections);
            var sensorConnectionsCount = sensorConnectionsToNextPage.Count();
            // Sensor references restart the first flag, so the first sensor reference is marked
            // first even after triac, ballast or CCX references. Each one also receives the total
            // number of sensor lines in the set.
            isFirstConnection = true;
            foreach (var connectionLine in sensorConnectionsToNextPage)
            {

                var decoratedConnectionLine = SensorToNextPageConnectionCreator.DecorateSensorToNextPageReferences(
                    pageList, page, connectionLine, sensorConnectionsCount, isFirstConnection, true, true, sectionNumber);
                page.AddConnection(decoratedConnectionLine);
                isFirstConnection = false;
            }

            // Setup kit references start from the value the sensor loop left in isFirstConnection,
            // which is false whenever at least one sensor reference was drawn.
            var setupKitConnectionsToNextPage = DSizeConnectionHelper2.GetESNSetupKitConnectionsOfNextPages(toNextSectionConnections);
            foreach (var setupKitConnectionLine in setupKitConnectionsToNextPage)
            {
                var decoratedConnectionLine = SetupKitToNextPageConnectionCreator.DecorateSetupKitToNextPageReferences(pageList, page, setupKitConnectionLine, isFirstConnection, true, true, sectionNumber);
                page.AddConnection(decoratedConnectionLine);
                isFirstConnection = false;
            }

            var processorLinkConnectionsToNextPage = DSizeConnectionHelper2.GetProcessorLinkConnectionsOfNextPages(toNextSectionConnections);

            foreach (var processorLinkConnectionLine in processorLinkConnectionsToNextPage)
            {
                // Processor link references carry no first flag. Each line is decorated on its own
                // and is later removed from the generic QS link pass.
                var decoratedConnectionLine = DSizeConnectionHelper2.DecorateProcessorLinkToNextSection(page, pageList, processorLinkConnectionLine);
                page.AddConnection(decoratedConnectionLine);
            }

            var companionLinkConnectionsToNextSection = GetCompanionLinkConnectionsOfNextPages(toNextSectionConnections);
            var companionLinkConnectionsCount = companionLinkConnectionsToNextSection.Count();
            // Companion references restart the first flag independently of the categories above.
            isFirstConnection = true;
            foreach (var companionLinkConnectionLine in companionLinkConnectionsToNextSection)
            {
                // A new creator is made for each line. Here the last three arguments are true,
                // true and the section number, while the page path passes the dashed flag, false
                // and 0.
                var companionToNextPageConnectionCreator = new CompanionToNextPageConnectionCreator();
                var decoratedConnectionLine = companionToNextPageConnectionCreator.DecorateCompanionToNextPageReferences(pageList, page, companionLinkConnectionLine, companionLinkConnectionsCount, isFirstConnection, true, true, sectionNumber);
                page.AddConnection(decoratedConnectionLine);
                isFirstConnection = false;
            }

            var shadeConnectionsToNextSection = GetShadeConnectionsOfNextPages(toNextSectionConnections);
            foreach (var shadeConnectionLine in shadeConnectionsToNextSection)
            {
                ShadeAndKeypadOnSamePSOConnectionCreator shadeAndKeypadOnSamePSOConnectionCreator = new ShadeAndKeypadOnSamePSOConnectionCreator();
                var decoratedConnectionLine = shadeAndKeypadOnSamePSOConnectionCreator.DecorateQSLinkToNextSection(pageList, page, shadeConnectionLine);
                page.AddConnection(decoratedConnectionLine);
            }
            // Processor link and shade lines have already been drawn by their own creators, so
            // they are removed before the generic QS link pass. Without these Except calls, a line
            // matching both filters would get two references.
            var qsLinkConnectionsToNextSection = GetQSLinkConnectionsOfNextPages(toNextSectionConnections).Except(processorLinkConnectionsToNextPage).Except(shadeConnectionsToNextSection);
            foreach (var qsLinkConnectionLine in qsLinkConnectionsToNextSection)
            {
                QSLinkToNextSectionConnectionLineCreator creator = new QSLinkToNextSectionConnectionLineCreator();
                var decoratedConnectionLine = creator.DecorateQSLinkToNextSection(pageList, page, qsLinkConnectionLine);
                page.AddConnection(decoratedConnectionLine);
            }
        }

        /// <summary>
        /// Draws the outgoing half of connections that leave this page. Lines starting on this page
        /// are drawn in every category. Lines that only pass through are drawn just for ballast
        /// wires that also reach this page, for sensor lines when the page holds a wireless sensor,
        /// and for CCX-connectable lines, which are not filtered by source. Setup kit, processor
        /// link, shade, QS link and companion references need the dashed flag to be true.
        /// </summary>
        public static void AddConnectionsToNextPage(IGrid grid, ReadOnlyCollection<IPage> pageList, IPage page, IEnumerable<IConnectionLine> toPageConnections)
        {
            // True when at least one line in the set starts in this page's columns. It is
            // reassigned inside the sensor loop, so the later blocks see the value for the last
            // sensor line, or this starting value when there are no sensor lines.
            bool dashedLineConnectionFromPrevoisPage = toPageConnections.Where(connectionLine => page.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value)).Count() > 0;

            // As in the section path, triac zone lines are reduced by the comparer and limited to
            // those starting on this page.
            var connectionsToZonesInNextPages = DSizeConnectionHelper2.GetTriacZoneConnectionsOfNextPages(toPageConnections).Distinct(ConnectionLineZoneComparer.Instance).Where(z => page.ColumnIndexesFromGrid.Contains(z.FromCell.Value));
            bool isFirstConnection = true;
            foreach (var connectionLine in connectionsToZonesInNextPages)
            {
                var decoratedConnectionLine = UpRightNextPageOrSectionConnectionCreator.DecorateUpRightNextPageOrSectionReferences(pageList, page, connectionLine, isFirstConnection, false, 0);
                page.AddConnection(decoratedConnectionLine);
                isFirstConnection = false;
            }

            var connectionsToBallastZonesInNextPage = DSizeConnectionHelper2.GetBallastZoneConnectionsToNextPages(toPageConnections);
            // Computed here but drawn only after the sensor references. The CCX references
            // therefore continue the isFirstConnection value left by the triac and ballast loops,
            // which the sensor loop does not touch.
            var CCXConnectableConnectionsInNextPage = DSizeConnectionHelper2.GetCCXConnectableConnections(toPageConnections);
            if (connectionsToBallastZonesInNextPage.Count() > 0)
            {
                // Here ballast lines are grouped by the zone's ConnectionOwnerWireIndex, or by the
                // effective wire index for hidden ballast references. The section path instead
                // uses ConnectedToLoadWire and the load wire factor.
                var connectionGroup = connectionsToBallastZonesInNextPage.GroupBy(connectionLine => !HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(connectionLine.ToDestination)
                    ? (DSizeConnectionHelper2.GetZoneInOneLineItem(connectionLine.ToDestination) as IConnectableOneLineItem).ConnectionOwnerWireIndex
                    : HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(connectionLine.ToDestination, connectionLine).connectionLineWireIndex);
                foreach (var loopWireGroup in connectionGroup)
                {
                    // Groups are never empty, so this is the group's first line, and it is used to
                    // draw one reference for the whole wire.
                    var groupedConnectionLine = loopWireGroup.Take(1).FirstOrDefault();

                    //check to draw a connection from connectionLine to page
                    if (!dashedLineConnectionFromPrevoisPage &&
                        grid.Connections.Where(toConnectionLine => page.ColumnIndexesFromGrid.Contains(toConnectionLine.ToCell.Value))
                                        .GroupBy(connectionLine => !HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(connectionLine.ToDestination)
                                            ? (connectionLine.ToDestination is IOneLinePowerBooster
                                                ? ((connectionLine.ToDestination as IOneLinePowerBooster).ParentZone as IOneLineItem).ConnectedToLoadWire
                                                : connectionLine.ToDestination is IOneLineELCD
                                                    ? connectionLine.ToDestination.Parent.Parent.ConnectedToLoadWire
                                                    : (DSizeConnectionHelper2.GetZoneInOneLineItem(connectionLine.ToDestination) as IConnectableOneLineItem).ConnectionOwnerWireIndex)
                                            : HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(connectionLine.ToDestination, connectionLine).connectionLineWireIndex)
                                        .Where(currentLoopWireGroup => currentLoopWireGroup.Key.Equals(loopWireGroup.Key)).Count() <= 0)
                    {
                        // Reached when no line starts on this page and no connection ending on
                        // this page shares this group's wire key, so the wire does not appear on
                        // this page and its reference is skipped. In the inner key, power boosters
                        // use their parent zone's ConnectedToLoadWire and ELCDs use their
                        // grandparent's ConnectedToLoadWire. Example: if the group key is 2 and
                        // the lines ending here have keys 1 and 3, the group is skipped.
                        continue;
                    }
                    var decoratedConnectionLine = BallastZoneToNextPageConnectionCreator.DecorateBallastZoneToNextPageReferences(pageList, page, groupedConnectionLine, isFirstConnection, false);
                    AddEcoLinks(decoratedConnectionLine);
                    page.AddConnection(decoratedConnectionLine);
                    isFirstConnection = false;
                }
            }

            var sensorConnectionsToNextPage = GetSensorConnectionsOfNextPages(toPageConnections);
            var isFirstSensorConnection = true;
            var sensorConnectionsCount = sensorConnectionsToNextPage.Count();
            foreach (var connectionLine in sensorConnectionsToNextPage)
            {
                // Set when a passing wireless sensor line should still get a reference because at
                // least one cell on this page holds a wireless sensor.
                bool IsWirelessLastSibling = false;
                var sensor = connectionLine.ToDestination.GetObjectOfType<IOneLineSensor>();

                // The page is scanned only for wireless sensors and only while the flag is false.
                // At this point the flag holds the starting check on the first pass and the
                // previous sensor line's result after that.
                if (!dashedLineConnectionFromPrevoisPage && sensor != null && sensor.IsWireLess)
                {
                    // Stops at the first wireless sensor found among any cell's items, and skips
                    // null cells.
                    foreach (var cellContent in page.AllGridContents)
                    {
                        if (cellContent != null)
                        {
                            foreach (var item in cellContent.Items)
                            {
                                var oneLineSensor = item.GetObjectOfType<IOneLineSensor>();
                                if (oneLineSensor != null && oneLineSensor.IsWireLess)
                                {
                                    IsWirelessLastSibling = true;
                                    break;
                                }
                            }
                            if (IsWirelessLastSibling)
                            {
                                break;
                            }
                        }
                    }
                }

                /* Ignore 12-counter since we have contact-mode component and won't have wire-less setting and (also) connection lines will not be added
                 * for each 12-counter under the same device. For the existing wire-less sensors which do not have contact-mode component,
                 * 12-counter will be present and we need to create connections based on wire-less setting */
                dashedLineConnectionFromPrevoisPage = page.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value);
                // A sensor line is drawn when it starts on this page or when a wireless sensor was
                // found on the page. Otherwise nothing is added for it.
                if (dashedLineConnectionFromPrevoisPage || IsWirelessLastSibling)
                {
                    var decoratedConnectionLine = SensorToNextPageConnectionCreator.DecorateSensorToNextPageReferences(
                        pageList, page, connectionLine, sensorConnectionsCount, isFirstSensorConnection, dashedLineConnectionFromPrevoisPage, false, 0);
                    page.AddConnection(decoratedConnectionLine);
                    // The first flag changes only when a reference is actually drawn, so skipped
                    // lines do not use up the first position.
                    isFirstSensorConnection = false;
                }
            }

            // These lines are not filtered by source column, so lines passing through from earlier
            // pages get a reference too.
            foreach (var connectionLine in CCXConnectableConnectionsInNextPage)
            {
                var decoratedConnectionLine = UpRightNextPageOrSectionConnectionCreator.DecorateUpRightNextPageOrSectionReferences(pageList, page, connectionLine, isFirstConnection, false, 0);
                page.AddConnection(decoratedConnectionLine);
                isFirstConnection = false;
            }

            // Uses the flag as the sensor loop left it, not the starting check made at the top of
            // the method.
            if (dashedLineConnectionFromPrevoisPage)
            {
                var setupKitConnectionsToNextPage = DSizeConnectionHelper2.GetESNSetupKitConnectionsOfNextPages(toPageConnections);
                foreach (var setupKitConnectionLine in setupKitConnectionsToNextPage)
                {
                    // isFirstSensorConnection is not changed in this loop, so every setup kit
                    // reference receives the same value.
                    var decoratedConnectionLine = SetupKitToNextPageConnectionCreator.DecorateSetupKitToNextPageReferences(pageList, page, setupKitConnectionLine, isFirstSensorConnection, dashedLineConnectionFromPrevoisPage, false, 0);
                    page.AddConnection(decoratedConnectionLine);
                }

                var processorLinkConnectionsToNextPage = DSizeConnectionHelper2.GetProcessorLinkConnectionsOfNextPages(toPageConnections);

                foreach (var processorLinkConnectionLine in processorLinkConnectionsToNextPage)
                {
                    // Processor link references receive the sensor line count, and so do the QS
                    // link references below.
                    var decoratedConnectionLine = DSizeConnectionHelper2.DecorateProcessorLinkToNextPage(pageList, page, processorLinkConnectionLine, sensorConnectionsCount);
                    page.AddConnection(decoratedConnectionLine);
                }

                var shadeConnectionsToNextPage = GetShadeConnectionsOfNextPages(toPageConnections);
                foreach (var shadeConnectionLine in shadeConnectionsToNextPage)
                {
                    ShadeAndKeypadOnSamePSOConnectionCreator shadeAndKeypadOnSamePSOConnectionCreator = new ShadeAndKeypadOnSamePSOConnectionCreator();
                    var decoratedConnectionLine = shadeAndKeypadOnSamePSOConnectionCreator.DecorateShadePSOToNextPageReferences(pageList, page, shadeConnectionLine);
                    page.AddConnection(decoratedConnectionLine);
                }
                // As in the section path, processor link and shade lines are removed so that each
                // line gets a single reference.
                var QSLinkConnectionsToNextPage = GetQSLinkConnectionsOfNextPages(toPageConnections).Except(processorLinkConnectionsToNextPage).Except(shadeConnectionsToNextPage);
                foreach (var qsLinkConnectionLine in QSLinkConnectionsToNextPage)
                {
                    QSLinkToNextPageConnectionLineCreator creator = new QSLinkToNextPageConnectionLineCreator();
                    var decoratedConnectionLine = creator.DecorateQSLinkToNextPageReferences(pageList, page, qsLinkConnectionLine, sensorConnectionsCount);
                    page.AddConnection(decoratedConnectionLine);
                }
            }

            var companionLinkConnectionsToNextSections = GetCompanionLinkConnectionsOfNextPages(toPageConnections);
            var companionLinkConnectionsCount = companionLinkConnectionsToNextSections.Count();
            isFirstConnection = true;
            foreach (var companionLinkConnectionLine in companionLinkConnectionsToNextSections)
            {
                // The check sits inside the loop, so when the flag is false the loop runs without
                // drawing anything.
                if (dashedLineConnectionFromPrevoisPage)
                {
                    var companionToNextPageConnectionCreator = new CompanionToNextPageConnectionCreator();
                    var decoratedConnectionLine = companionToNextPageConnectionCreator.DecorateCompanionToNextPageReferences(pageList, page, companionLinkConnectionLine, companionLinkConnectionsCount, isFirstConnection, dashedLineConnectionFromPrevoisPage, false, 0);
                    page.AddConnection(decoratedConnectionLine);
                    isFirstConnection = false;
                }
            }
        }

        /// <summary>
        /// Get sensor connections from other pages.
        /// </summary>
        /// <param name="pageConnections"></param>
        /// <returns></returns>
        private static IEnumerable<IConnectionLine> GetSensorConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            // A line counts as a sensor line when its destination yields an IOneLineSensor, is an
            // omni or HV sensor item, or is a control station marked IsPico. A destination of type
            // ControlStation must implement IOneLineControlStation for the IsPico read to succeed.
            return pageConnections.Where(connection => connection.ToDestination.GetObjectOfType<IOneLineSensor>() != null
                        || connection.ToDestination.OneLineItemType == OneLineItemType.OmniSensor
                        || connection.ToDestination.OneLineItemType == OneLineItemType.HVSensor
                        || ((connection.ToDestination.OneLineItemType == OneLineItemType.ControlStation) && (connection.ToDestination as IOneLineControlStation).IsPico));
        }

        /// <summary>
        /// Get Q-S Link connections from other pages.
        /// </summary>
        /// <param name="pageConnections"></param>
        /// <returns></returns>
        private static IEnumerable<IConnectionLine> GetQSLinkConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            // Any destination yielding an IOneLineDevice qualifies unless it is a Pico control
            // station, the opposite of the Pico rule in the sensor filter. Callers subtract only
            // processor link and shade lines from this set.
            return pageConnections.Where(connection => connection.ToDestination.GetObjectOfType<IOneLineDevice>() != null && ((connection.ToDestination.OneLineItemType != OneLineItemType.ControlStation)
                   || ((connection.ToDestination.OneLineItemType == OneLineItemType.ControlStation) && !(connection.ToDestination as IOneLineControlStation).IsPico)));
        }

        /// <summary>
        /// Get shade connections from other pages.
        /// </summary>
        /// <param name="pageConnections"></param>
        /// <returns></returns>
        private static IEnumerable<IConnectionLine> GetShadeConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            // Unlike the other filters, this one checks both ends, so a line from a shade to any
            // destination also counts.
            return pageConnections.Where(connection => connection.ToDestination.GetObjectOfType<IOneLineShade>() != null || connection.FromSource.GetObjectOfType<IOneLineShade>() != null);
        }

        private static IEnumerable<IConnectionLine> GetCompanionLinkConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            // Keeps lines whose destination yields an IOneLineCompanion.
            return pageConnections.Where(connection => connection.ToDestination.GetObjectOfType<IOneLineCompanion>() != null);
        }

        #endregion Connection Line Creation in D size Page

        #region Helper methods

        /// <summary>
        /// Returns true when the item in row 0 of the column just left of the destination, in the
        /// destination's section, belongs to a zone that its processor places in the same ecosystem
        /// loop as the destination. The destination's loop is its parent for hidden ballast
        /// reference items. Otherwise it is the first loop of the zone's processor that contains
        /// the zone, and First throws when no loop holds that zone.
        /// </summary>
        internal static bool CheckIfPreviousColumnZoneIsFromSameLoop(IOneLineItem destinationLoad,
            ConnectionEndPointIndexes connectionEndPointIndexes, int destinationColumnIndex, IPage page)
        {
            bool isAssignedToSameLoop = false;
            var ballastZoneFromProcessor = DSizeConnectionHelper2.GetZoneInOneLineItem(destinationLoad);
            IOneLineLoop loop;
            if (HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(destinationLoad))
            {
                loop = destinationLoad.Parent as IOneLineLoop;
            }
            else
            {
                loop = ((ballastZoneFromProcessor as IOneLineItem).Parent as IOneLineProcessor).EcosystemLoops.First(ecoLoop => ecoLoop.Zones.Contains(ballastZoneFromProcessor));
            }
            // Column 0 has no left neighbour, so the result stays false.
            if (destinationColumnIndex > 0)
            {
                // If the neighbouring icon, its zone or its processor is missing, the result stays
                // false.
                var iconPart = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns[destinationColumnIndex - 1].GetFirstOrDefaultOneLineItem(0, OneLineItemType.NotSet);
                if (iconPart != null)
                {
                    var oneLineZone = DSizeConnectionHelper2.GetZoneInOneLineItem(iconPart.ObjToDecorate);
                    if (oneLineZone != null)
                    {
                        var operatingProcessor = (oneLineZone as IOneLineItem).Parent as IOneLineProcessor;
                        if (operatingProcessor != null)
                        {
                            // The loops are compared by reference, so the result is true only when
                            // both zones fall in the very same loop object.
                            isAssignedToSameLoop = operatingProcessor.EcosystemLoops.First(ecoLoop => ecoLoop.Zones.Contains(oneLineZone)) == loop;
                        }
                    }
                }
            }

            return isAssignedToSameLoop;
        }

        /// <summary>
        /// Get connections which are with in one of the sections on the page.
        /// </summary>
        /// <param name="connectionsWithInPage"></param>
        /// <param name="SectionToColumnIndexesFromGridMap"></param>
        /// <returns></returns>
        private static List<IConnectionLine> GetConnectionsWithInSections(IEnumerable<IConnectionLine> connectionsWithInPage, IDictionary<int, PageSection> SectionToColumnIndexesFromGridMap)
        {
            // Collects, section by section, the connections with both ends in that section's
            // columns. A connection is added once for each section it fits, so if two sections
            // share a column index the list can hold it twice.
            List<IConnectionLine> connectionsWithInSections = new List<IConnectionLine>();
            foreach (var pageSection in SectionToColumnIndexesFromGridMap.Values)
            {
                connectionsWithInSections.AddRange(connectionsWithInPage.Where(connectionLine => pageSection.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value)
                     && pageSection.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value)));
            }
            return connectionsWithInSections;
        }

        /// <summary>
        /// Creates Physical start and end points based on the connection line.
        /// </summary>
        /// <param name="pageList"></param>
        /// <param name="page"></param>
        /// <param name="connectionLine"></param>
        /// <param name="multiGangIRSensors"></param>
        /// <returns></returns>
        internal static IConnectionLine DecorateConnectionsWithConnectionPoints(ReadOnlyCollection<IPage> pageList, IPage page,
            IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            // retrieve column indexes of cell indexes of the page
            var connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            // one line items between which the connection string is drawn
            var destinationLoad = connectionLine.ToDestination as IOneLineItem;
            // FromSource must be an IOneLineItem, because GetConnectionLineCreator reads its
            // OneLineItemType without a null check.
            var sourceDevice = connectionLine.FromSource as IOneLineItem;

            // Create connection string creator
            var connectionLineCreator = GetConnectionLineCreator(destinationLoad, sourceDevice, page, connectionEndPointIndexes);

            // The chosen creator builds the decorated line. The multi-gang IR sensor map is only
            // passed through to it.
            return connectionLineCreator.Connect(pageList, page, connectionEndPointIndexes, connectionLine, multiGangIRSensors);
        }

        /// <summary>
        /// Picks the line shape from the source type, the destination type and the positions of the
        /// two cells. Checks run in a fixed order and the first match wins: ELCD sources to loads,
        /// pairs in the same row, sensors inside the destination control station, keypads to
        /// control stations, photocell and last-sibling sensors, and finally the switch on the
        /// source type. Any path that assigns nothing returns the plain ConnectionLineCreatorBase
        /// made at the start.
        /// </summary>
        private static ConnectionLineCreatorBase GetConnectionLineCreator(IOneLineItem destinationLoad,
            IOneLineItem sourceDevice, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes)
        {
            var connectionLineCreator = new ConnectionLineCreatorBase();
            // Stays false for service panels, computer systems and processor-to-generator lines,
            // because the feasibility check is not run for them. Every rule below that tests this
            // flag then takes its non-adjacent form.
            bool isDestinationAdjcentBeforeDestination = false;
            var sourceDeviceType = sourceDevice.OneLineItemType;

            if (sourceDevice is IOneLineELCD && (destinationLoad is IOneLineSwitchLeg || destinationLoad is IOneLineTriacZone || destinationLoad is IOneLineBallastZone))
            {
                return new ELCDToLoadConnectionCreator();
            }

            if ((sourceDeviceType != OneLineItemType.ServiceBalancedLightingPanel)
            && (sourceDeviceType != OneLineItemType.ServicePanel) && !(sourceDevice is IOneLineComputerSystem)
            && !(sourceDevice is IOneLineProcessor && (destinationLoad.OneLineItemType == OneLineItemType.Generator))
            )
            {
                // To see where two connectors may overlap each other, we may need to print up-right on top.
                isDestinationAdjcentBeforeDestination = DSizeDrawingHelper.CheckUpsideRightFeasiblity(page,
                    connectionEndPointIndexes);
            }

            // For cells in the same grid row, the same column gives a vertical line, a diode
            // source gives right-up-right-down, and anything else gives a horizontal line, before
            // any type-based rule is considered.
            if (connectionEndPointIndexes.DestinationCellRowIndexInGrid == connectionEndPointIndexes.SourceCellRowIndexInGrid) // they are in the same row
            {
                if (connectionEndPointIndexes.DestinationCellColumnIndexInGrid == connectionEndPointIndexes.SourceCellColumnIndexInGrid)
                {
                    connectionLineCreator = new VerticalConnectionLineCreator();
                }
                else if (sourceDeviceType == OneLineItemType.Diode)
                {
                    connectionLineCreator = new RightUpRightDownConnectonLineCreator();
                }
                else
                {
                    connectionLineCreator = new HorizontalConnectionLineCreator();
                }
            }
            else if (destinationLoad is IOneLineControlStation && (destinationLoad as IOneLineControlStation).ControlStationDevices.Where(csd => csd.OneLineSensor != null && csd.OneLineSensor.ID == sourceDevice.ID).Count() > 0)
            {
                // Chosen when the destination control station holds a device whose sensor has the
                // same ID as the source.
                connectionLineCreator = new UpLeftUpRightConnectionLineCreator();
            }
            else if (destinationLoad is IOneLineControlStation && sourceDevice != null && sourceDeviceType == OneLineItemType.Keypad)
            {
                // A keypad source feeding a control station in another row is drawn right then
                // down.
                connectionLineCreator = new RightDownConnectionLineCreator();
            }
            else if (HorizontalAndVerticalLoadWiresCalculator.IsPhotocellPkgSensor(sourceDevice) || ((sourceDevice is IOneLineSensor) && ((destinationLoad as IOneLineSensor) != null && (destinationLoad as IOneLineSensor).IsLastSiblingWithoutPowerSupply)))
            {
                // Photocell package sensors, and sensor-to-sensor lines whose destination is a
                // last sibling without its own power supply, are drawn as vertical lines.
                connectionLineCreator = new VerticalConnectionLineCreator();
            }
            else
            {
                switch (sourceDeviceType)
                {
                    case OneLineItemType.EDIFIER:
                        // Applies only when this source is the destination control station's power
                        // supply. Other destinations keep the base creator.
                        if (destinationLoad.OneLineItemType == OneLineItemType.ControlStation && (destinationLoad.PowerSupplyAssignedTo == sourceDevice))
                        {
                            connectionLineCreator = new UpRightConnectionLineCreator();
                        }
                        break;
                    case OneLineItemType.RFENV:
                        // RFENV sources get right-up-right unless the adjacency check reported a
                        // conflict, in which case the base creator is kept.
                        if (!isDestinationAdjcentBeforeDestination)
                        {
                            connectionLineCreator = new RightUpRightConnectionLineCreator();
                        }
                        break;
                    case OneLineItemType.Device:
                        var connectingControlStation = (destinationLoad as IOneLineControlStation);
                        if (!isDestinationAdjcentBeforeDestination)
                        {
                            var destinationSensor = destinationLoad as IOneLineSensor;
                            if (destinationSensor != null && !destinationSensor.IsWireLess)
                            {
                                connectionLineCreator = new DualUpRightConnectionLineCreator();
                            }
                            else if (connectingControlStation != null && connectingControlStation.IsPico)
                            {
                                // ActiveControlStationDevices.First() requires at least one active
                                // device on the Pico station.
                                if (!connectingControlStation.ActiveControlStationDevices.First().OneLineSensor.IsWireLess)
                                {
                                    connectionLineCreator = new DualUpRightDownConnectionLineCreator();
                                }
                                else
                                {
                                    // connection look like this for wireless control station ----->          cs | | ---->
                                    connectionLineCreator = new RightUpRightDownConnectonLineCreator();
                                }
                            }
                            // below connection go like ---->         ss | | ---->
                            else if (destinationSensor != null && destinationSensor.SensorType == SensorTypes.SensorSwitch)
                            {
                                connectionLineCreator = new RightUpRightDownConnectonLineCreator();
                            }
                            else
                            {
                                connectionLineCreator = new RightUpRightConnectionLineCreator();
                            }
                        }
                        else
                        {
                            // In the adjacent case only Pico stations and sensor groups get a
                            // shape, and every other destination keeps the base creator.
                            if ((connectingControlStation != null && connectingControlStation.IsPico) || destinationLoad is OneLineSensorGroup)
                            {
                                connectionLineCreator = new UpRightDownConnectionLineCreator();
                            }
                        }
                        break;
                    case OneLineItemType.Load:
                        if (!isDestinationAdjcentBeforeDestination)
                        {
                            // Load sources get dual up-right only when the adjacency check is
                            // false.
                            connectionLineCreator = new DualUpRightConnectionLineCreator();
                        }
                        break;
                    case OneLineItemType.Zone:
                    case OneLineItemType.Fixture:
                    case OneLineItemType.HIDFixture:
                        {
                            // When the adjacency check is true, these destination kinds get
                            // up-right and break out of the switch at once, skipping every rule
                            // below. A ballast zone qualifies through its interface only with
                            // Interface1 or Interface2, or when it sits in the same page column as
                            // the source.
                            if (isDestinationAdjcentBeforeDestination)
                            {
                                if (((destinationLoad is IOneLineBallastZone) && ((destinationLoad as IOneLineBallastZone).BallastInterfaces == BallastInterfaces.Interface1 || (destinationLoad as IOneLineBallastZone).BallastInterfaces == BallastInterfaces.Interface2))
                                    || (destinationLoad.OneLineItemType == OneLineItemType.CCI)
                                    || (destinationLoad.OneLineItemType == OneLineItemType.Switch)
                                    || (destinationLoad.OneLineItemType == OneLineItemType.LCD)
                                    || (destinationLoad is IOneLineTriacZone)
                                    || (destinationLoad.OneLineItemType == OneLineItemType.Processor)
                                    || (destinationLoad.OneLineItemType == OneLineItemType.QSLuxProModule)
                                    || (destinationLoad is IOneLineBallastZone && connectionEndPointIndexes.SourceCellColumnIndexInPage == connectionEndPointIndexes.DestinationCellColumnIndexInPage)
                                )
                                {
                                    connectionLineCreator =
                                        new UpRightConnectionLineCreator();
                                    break;
                                }
                            }

                            // For ESN sources of the DIN16CD or processor link enclosure kinds, a
                            // dimmer switch or lux module in the very next page column gets
                            // up-right, and the break leaves the switch. Example: source column 3
                            // and destination column 4 give a difference of 1.
                            if (sourceDevice is OneLineESN)
                            {
                                if ((sourceDevice as OneLineESN).EnclosureDeviceType == EnclosureDeviceType.DigitalInterfaceDIN16CD || (sourceDevice as OneLineESN).EnclosureDeviceType == EnclosureDeviceType.ThreeSeriesProcessorLink)
                                {
                                    if ((destinationLoad.OneLineItemType == OneLineItemType.DimmerSwitch) || (destinationLoad.OneLineItemType == OneLineItemType.QSLuxProModule))
                                    {
                                        if (connectionEndPointIndexes.DestinationCellColumnIndexInPage - connectionEndPointIndexes.SourceCellColumnIndexInPage == 1)
                                        {
                                            connectionLineCreator =
                                           new UpRightConnectionLineCreator();
                                            break;
                                        }
                                    }
                                }
                            }

                            // A remotely assigned dimmer switch gets up-right when it sits exactly
                            // as many columns after the source as there are extra interface or
                            // ELCD columns placed before it. Example: with two extra columns, a
                            // source in column 3 and a destination in column 5 match. The
                            // IOneLineZone cast is read only after the other tests pass.
                            if (destinationLoad.OneLineItemType == OneLineItemType.DimmerSwitch && connectionEndPointIndexes.DestinationCellColumnIndexInPage - connectionEndPointIndexes.SourceCellColumnIndexInPage == DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage) && (destinationLoad as IOneLineZone).IsZoneRemotelyAssigned)
                            {
                                connectionLineCreator = new UpRightConnectionLineCreator();
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.DimmerSwitch
                                || destinationLoad.OneLineItemType == OneLineItemType.QSLuxProModule
                                || destinationLoad.OneLineItemType == OneLineItemType.CCI
                                || destinationLoad.OneLineItemType == OneLineItemType.Switch
                                || destinationLoad.OneLineItemType == OneLineItemType.Processor
                                || HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(destinationLoad))
                            {
                                // Adjacent cases that reach here keep the base creator.
                                if (!isDestinationAdjcentBeforeDestination)
                                {
                                    connectionLineCreator =
                                        new DualUpRightConnectionLineCreator();
                                }
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.Keypad
                                || destinationLoad.OneLineItemType == OneLineItemType.LCD
                                || destinationLoad.OneLineItemType == OneLineItemType.OccupancySensor
                                || destinationLoad.OneLineItemType == OneLineItemType.OmniSensor
                                || destinationLoad.OneLineItemType == OneLineItemType.HVSensor)
                            {
                                connectionLineCreator = new RightUpRightConnectionLineCreator();
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.ControlStation)
                            {
                                connectionLineCreator = new RightUpRightDownConnectonLineCreator();
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.Operable)
                            {
                                connectionLineCreator = new UpRightConnectionLineCreator();
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.SwitchLeg)
                            {
                                if (!isDestinationAdjcentBeforeDestination)
                                {
                                    connectionLineCreator = new DualUpRightConnectionLineCreator();
                                }
                            }
                            break;
                        }
                    case OneLineItemType.ControlStation:
                        {
                            // In the adjacent case every destination gets up-right, except a
                            // sensor fed by a source with an active dimmer or switch, which gets
                            // right-up-right.
                            if (isDestinationAdjcentBeforeDestination)
                            {
                                if (((destinationLoad is IOneLineCompanion) || (destinationLoad is IOneLinePowerBooster)
                                    || (destinationLoad is IOneLineTriacZone)
                                    || destinationLoad.OneLineItemType == OneLineItemType.QSLuxProModule)
                                    && HorizontalAndVerticalLoadWiresCalculator.HasActiveDimmerOrSwitch(sourceDevice))
                                {
                                    connectionLineCreator =
                                        new UpRightConnectionLineCreator();
                                }
                                else if (destinationLoad is IOneLineSensor && HorizontalAndVerticalLoadWiresCalculator.HasActiveDimmerOrSwitch(sourceDevice))
                                {
                                    connectionLineCreator =
                                        new RightUpRightConnectionLineCreator();
                                }
                                else
                                {
                                    connectionLineCreator =
                                        new UpRightConnectionLineCreator();
                                }
                            }
                            else if (destinationLoad is IOneLineSensor && HorizontalAndVerticalLoadWiresCalculator.HasActiveDimmerOrSwitch(sourceDevice))
                            {
                                // Sensor connected to Active Relay panel
                                connectionLineCreator =
                                    new RightUpRightConnectionLineCreator();
                            }
                            else if (destinationLoad is IOneLineControlStation && HorizontalAndVerticalLoadWiresCalculator.HasActiveDimmerOrSwitch(sourceDevice))
                            {
                                // pico to Active relay
                                connectionLineCreator =
                                    new RightUpRightDownConnectonLineCreator();
                            }
                            else if ((destinationLoad is IOneLineTriacZone
                                || destinationLoad is IOneLinePowerBooster
                                || destinationLoad is IOneLineCompanion
                                || destinationLoad.OneLineItemType == OneLineItemType.QSLuxProModule)
                                && HorizontalAndVerticalLoadWiresCalculator.HasActiveDimmerOrSwitch(sourceDevice))
                            {
                                // A companion whose assigned triac zone has power boosters, and
                                // which sits in the next page column, gets up-right. All other
                                // matches here get dual up-right.
                                var isZoneAssignedToLink = false;
                                var companionDestination = destinationLoad as IOneLineCompanion;
                                if (companionDestination != null)
                                {
                                    var zone = companionDestination.AssignedZone as IOneLineTriacZone;
                                    if (zone != null && zone.PowerBoosters.Count > 0)
                                    {
                                        isZoneAssignedToLink = true;
                                    }
                                }
                                if (isZoneAssignedToLink && connectionEndPointIndexes.DestinationCellColumnIndexInPage - connectionEndPointIndexes.SourceCellColumnIndexInPage == 1)
                                {
                                    connectionLineCreator = new UpRightConnectionLineCreator();
                                }
                                else
                                {
                                    connectionLineCreator = new DualUpRightConnectionLineCreator();
                                }
                            }
                            else if (OneLineUtils.IsViveReceptacle(sourceDevice))
                            {
                                // For sources where IsViveReceptacle is true, a triac zone in the
                                // same page column gets up-right and one in another column gets
                                // dual up-right. Other destination kinds keep the base creator
                                // unless handled below.
                                if (destinationLoad is IOneLineTriacZone)
                                {
                                    if (connectionEndPointIndexes.SourceCellColumnIndexInPage == connectionEndPointIndexes.DestinationCellColumnIndexInPage)
                                    {
                                        connectionLineCreator = new UpRightConnectionLineCreator();
                                    }
                                    else
                                    {
                                        connectionLineCreator = new DualUpRightConnectionLineCreator();
                                    }
                                }
                                else if (destinationLoad is IOneLineControlStation)
                                {
                                    // Take up-right-down for connecting SW_CON to VIVE device.
                                    connectionLineCreator = new RightUpRightDownConnectonLineCreator();
                                }
                                else if (destinationLoad is IOneLineSensor)
                                {
                                    connectionLineCreator = new RightUpRightConnectionLineCreator();
                                }
                            }
                            else if ((destinationLoad is IOneLineTriacZone
                                || destinationLoad.OneLineItemType == OneLineItemType.QSLuxProModule
                                || destinationLoad is IOneLinePowerBooster)
                                && sourceDevice is IOneLineControlStation)
                            {
                                // Reached only when the active dimmer or switch rules and the
                                // IsViveReceptacle rule above did not apply.
                                connectionLineCreator = new UpRightConnectionLineCreator();
                            }
                            else
                            {
                                connectionLineCreator = new DualUpRightConnectionLineCreator();
                            }
                        }
                        break;
                    case OneLineItemType.TIFConnection:
                    case OneLineItemType.AirportPro:
                    case OneLineItemType.AirportProIR:
                    case OneLineItemType.AirportComboRF:
                    case OneLineItemType.AirportIRRF:
                    case OneLineItemType.HWIPCCI:
                    case OneLineItemType.MDPIPCCI:
                    case OneLineItemType.ACI:
                    case OneLineItemType.ESNBridge:
                    case OneLineItemType.ESNRepeater:
                        {
                            // Interface and bridge style sources shape only keypads, control
                            // stations and switching loads. Switching loads are drawn only when
                            // not adjacent, and everything else keeps the base creator.
                            if (destinationLoad.OneLineItemType == OneLineItemType.Keypad)
                            {
                                connectionLineCreator = new RightUpRightConnectionLineCreator();
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.ControlStation)
                            {
                                connectionLineCreator = new RightUpRightDownConnectonLineCreator();
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.Switch
                                || destinationLoad.OneLineItemType == OneLineItemType.DimmerSwitch
                                || destinationLoad.OneLineItemType == OneLineItemType.QSLuxProModule
                                || destinationLoad.OneLineItemType == OneLineItemType.CCI
                                || HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(destinationLoad))
                            {
                                if (!isDestinationAdjcentBeforeDestination)
                                {
                                    connectionLineCreator = new DualUpRightConnectionLineCreator();
                                }
                            }
                            break;
                        }
                    case OneLineItemType.ESNFP1:
                        {
                            // ESNFP1 sources switch to the adjacent form when the adjacency check
                            // is true: up-right for keypads and up-right-down for control
                            // stations.
                            if (destinationLoad.OneLineItemType == OneLineItemType.Keypad)
                            {
                                if (isDestinationAdjcentBeforeDestination)
                                {
                                    connectionLineCreator = new UpRightConnectionLineCreator();
                                }
                                else
                                {
                                    connectionLineCreator = new RightUpRightConnectionLineCreator();
                                }
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.ControlStation)
                            {
                                if (isDestinationAdjcentBeforeDestination)
                                {
                                    connectionLineCreator = new UpRightDownConnectionLineCreator();
                                }
                                else
                                {
                                    connectionLineCreator = new RightUpRightDownConnectonLineCreator();
                                }
                            }
                            break;
                        }
                    case OneLineItemType.OccupancySensor:
                        {
                            // Occupancy sensor sources are drawn vertically only when the source
                            // object is also an IOneLineSensor.
                            if (sourceDevice is IOneLineSensor)
                            {
                                connectionLineCreator = new VerticalConnectionLineCreator();
                            }
                            break;
                        }
                    case OneLineItemType.CasetaDaylightingSensor:
                    case OneLineItemType.PocoOccSensor:
                    case OneLineItemType.MSNRFPWR:
                        {
                            // These source kinds are always drawn as vertical lines, whatever the
                            // destination.
                            connectionLineCreator = new VerticalConnectionLineCreator();
                            break;
                        }
                    case OneLineItemType.Diode:
                        {
                            // Same-row diodes were handled earlier, so this covers diodes in
                            // different rows: a different column gives right-up-right-down and the
                            // same column gives a vertical line.
                            if (connectionEndPointIndexes.DestinationCellColumnIndexInGrid != connectionEndPointIndexes.SourceCellColumnIndexInGrid)
                            {
                                connectionLineCreator = new RightUpRightDownConnectonLineCreator();
                            }
                            else
                            {
                                connectionLineCreator = new VerticalConnectionLineCreator();
                            }
                            break;
                        }
                    case OneLineItemType.ReceptacleControl:
                        {
                            // A momentary switch sensor gets right-up-right, dimmer switches, lux
                            // modules and keypads get up-right, and duplex receptacles get a
                            // vertical line.
                            if ((destinationLoad is OneLineSensor) && (destinationLoad as OneLineSensor).IsMomentarySwitch)
                            {
                                connectionLineCreator = new RightUpRightConnectionLineCreator();
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.DimmerSwitch
                                || destinationLoad.OneLineItemType == OneLineItemType.QSLuxProModule
                                || destinationLoad.OneLineItemType == OneLineItemType.Keypad)
                            {
                                connectionLineCreator = new UpRightConnectionLineCreator();
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.DuplexReceptacle)
                            {
                                connectionLineCreator = new VerticalConnectionLineCreator();
                            }

                            break;
                        }
                    case OneLineItemType.QSDinRailPanel:
                        {
                            // Sensor destinations are checked first. The source must be an
                            // IOneLineProcessor for the enclosure check, and when that check is
                            // true the CasetaESPI branch below is never reached.
                            if (destinationLoad.OneLineItemType == OneLineItemType.OccupancySensor || destinationLoad.OneLineItemType == OneLineItemType.HVSensor || destinationLoad.OneLineItemType == OneLineItemType.OmniSensor)
                            {
                                connectionLineCreator = new RightUpRightConnectionLineCreator();
                            }
                            else if ((sourceDevice as IOneLineProcessor).EnclosureType.IsQSDinRailPanel())
                            {
                                if (((destinationLoad as IOneLineTriacZone) != null)
                                    && !isDestinationAdjcentBeforeDestination)
                                {
                                    connectionLineCreator = new DualUpRightConnectionLineCreator();
                                }
                                else if ((destinationLoad as IOneLineSensor) != null)
                                {
                                    connectionLineCreator = new RightUpRightConnectionLineCreator();
                                }
                            }
                            else if (destinationLoad.OneLineItemType == OneLineItemType.CasetaESPI)
                            {
                                if (isDestinationAdjcentBeforeDestination)
                                {
                                    connectionLineCreator = new UpRightConnectionLineCreator();
                                }
                                else
                                {
                                    connectionLineCreator = new DualUpRightConnectionLineCreator();
                                }
                            }
                            break;
                        }
                    case OneLineItemType.CasetaESIPanel:
                        // Uses the same rule as the DIN rail enclosure branch above, without the
                        // enclosure check.
                        if (destinationLoad.OneLineItemType == OneLineItemType.OccupancySensor || destinationLoad.OneLineItemType == OneLineItemType.HVSensor || destinationLoad.OneLineItemType == OneLineItemType.OmniSensor)
                        {
                            connectionLineCreator = new RightUpRightConnectionLineCreator();
                        }
                        else if ((destinationLoad as IOneLineTriacZone) != null && !isDestinationAdjcentBeforeDestination)
                        {
                            connectionLineCreator = new DualUpRightConnectionLineCreator();
                        }
                        else if ((destinationLoad as IOneLineSensor) != null)
                        {
                            connectionLineCreator = new RightUpRightConnectionLineCreator();
                        }
                        break;
                    case OneLineItemType.HomeworksQSI4DH4:
                    case OneLineItemType.HomeworksQSDs1:
                    case OneLineItemType.HomeworksQSDs1R:
                    case OneLineItemType.HomeworksDual2CH:
                        {
                            // These source kinds shape only occupancy, HV and omni sensor
                            // destinations, and every other destination keeps the base creator.
                            if (destinationLoad.OneLineItemType == OneLineItemType.OccupancySensor || destinationLoad.OneLineItemType == OneLineItemType.HVSensor || destinationLoad.OneLineItemType == OneLineItemType.OmniSensor)
                            {
                                connectionLineCreator = new RightUpRightConnectionLineCreator();
                            }
                            break;
                        }
                    default:
                        break;
                }
            }

            return connectionLineCreator;
        }

        /// <summary>
        /// Returns the Y coordinate of a wire's horizontal run in page drawing coordinates. It adds
        /// the heights of all earlier sections, the source section's tallest multiplier header, the
        /// tallest stack of rows above the wire among the columns the run crosses, and an offset
        /// for the wire's index. It then subtracts that total from DPageTopLeftCellPointY.
        /// </summary>
        internal static double GetIntermediatePointLocation(
            ConnectionEndPointIndexes connectionEndPointIndexes,
            ConnectionTypeData conectionAttributeEssentials, IPage page, bool includeDeviceRow)
        {
            var sectionIndexOfSourceCell = connectionEndPointIndexes.SourceCellSectionIndexInPage;
            // With includeDeviceRow the source's own row is counted too. Example: for source row
            // 2, Take(3) sums rows 0 to 2 instead of rows 0 and 1.
            var rowIndex = includeDeviceRow
                ? connectionEndPointIndexes.SourceCellRowIndexInPage + 1
                : connectionEndPointIndexes.SourceCellRowIndexInPage;
            var sourceCellColumnIndexInPage = connectionEndPointIndexes.SourceCellColumnIndexInPage;

            // get column index of destination cell and use that for source cell
            // if source and destinations are in the same section
            var columnIndexOfLastUsedCell = sourceCellColumnIndexInPage;
            // With includeDeviceRow only the source column is measured. Otherwise the run is
            // measured up to the destination column when both ends share a section and the
            // destination is on the page, and up to the last used column of the source section in
            // every other case.
            if (!includeDeviceRow)
            {
                if (connectionEndPointIndexes.SourceCellSectionIndexInPage == connectionEndPointIndexes.DestinationCellSectionIndexInPage
                    && page.ColumnIndexesFromGrid.Contains(connectionEndPointIndexes.DestinationCellColumnIndexInGrid))
                {
                    columnIndexOfLastUsedCell = connectionEndPointIndexes.DestinationCellColumnIndexInPage;
                }
                else
                {
                    // take the last used column index in page.
                    columnIndexOfLastUsedCell = page.Sections[sectionIndexOfSourceCell].IndexOfLastUsedColumn;
                }

            }

            double locationToCell = 0;

            // add heights of all sections till the section before the section of the source cell.
            for (int sectionCounter = 0; sectionCounter < sectionIndexOfSourceCell; sectionCounter++)
            {
                // Sections before the source section lie fully above the wire, so their whole
                // heights are added.
                locationToCell += page.Sections[sectionCounter].SectionHeight;
            }

            // The height of current section should consider the multiplier text block otherwise will lead to overlapping with device name of cells passed multiplier headers
            locationToCell += page.Sections[sectionIndexOfSourceCell].GetMaxHeightOfMultiplierHeaderText();

            // add height of the row belonging to source indexOfPageColumn portion of that column
            var maxRowHeight =
                page.Sections[sectionIndexOfSourceCell].Columns.Skip(sourceCellColumnIndexInPage)
                    .Take(columnIndexOfLastUsedCell - sourceCellColumnIndexInPage + 1);
            // The columns taken run from the source column through the last used column inclusive.
            // Example: source 2 and last used 4 give Take(3), which is columns 2 to 4. If the last
            // used column lies left of the source, Take gets a count of zero or less, returns
            // nothing, and no row height is added.
            if (maxRowHeight.Any())
            {
                // Each column contributes the sum of its first rowIndex row heights, and the
                // largest sum is used so the wire clears the tallest column it crosses.
                locationToCell += maxRowHeight.Max(cl => cl.RowsHeightList.Take(rowIndex).Sum(k => k.Value));
            }

            // space after two loads
            if (conectionAttributeEssentials.gangPosition.HasValue)
            {
                // Gang lines reserve three wire slots per gang position. Example: gang position 1
                // with wire index 2 gives 3 + 2 - 1 = 4 spacings. Without a gang, wire index 1
                // gives 0, so the first wire sits right at the measured height.
                locationToCell += ((conectionAttributeEssentials.gangPosition.Value * 3 + conectionAttributeEssentials.connectionLineWireIndex) - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }
            else
            {
                locationToCell += (conectionAttributeEssentials.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }

            // drawing point starts at top-left corner of the page. Hence subtract height from drawing start point on y axis
            locationToCell = OneLineDrawingConstants.DPageTopLeftCellPointY - locationToCell;

            return locationToCell;
        }

        /// <summary>
        /// Attaches a loop-number legend to a decorated line from a link source when the rules
        /// below select that line. Two source kinds are handled: ESNs of the processor link, RFUSI
        /// or IsDALIDevice types, whose legend carries a loop number, and IOneLineGrafikEye
        /// sources, whose legend carries only the label. When a legend is placed, the line must be
        /// a ConnectionLinePhysicalPointsDecorator, because its first point anchors the legend.
        /// </summary>
        internal static void AddEcoLinks(IConnectionLine decoratedConnectionLine)
        {
            var oneLineESN = decoratedConnectionLine.FromSource as IOneLineESN;
            var grafikEye = decoratedConnectionLine.FromSource as IOneLineGrafikEye;

            if (decoratedConnectionLine.ToDestination != null)
            {
                // Only these destination kinds can carry an ESN loop label.
                if (decoratedConnectionLine.ToDestination.OneLineItemType == OneLineItemType.DimmerSwitch
                    || decoratedConnectionLine.ToDestination.OneLineItemType == OneLineItemType.SwitchLeg
                    || decoratedConnectionLine.ToDestination is IOneLineBallastInterface
                    || (decoratedConnectionLine.ToDestination is IOneLineELCD)
                    || HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(decoratedConnectionLine.ToDestination))
                {
                    if (oneLineESN != null)
                    {
                        // Once an ESN of these types gets here, every path returns, so the
                        // IOneLineGrafikEye branch below is never evaluated for it.
                        if (oneLineESN.ESNType == EnclosureDeviceType.ProcessorLink || oneLineESN.ESNType == EnclosureDeviceType.RFUSI
                            || oneLineESN.ESNType.IsDALIDevice()
                            )
                        {
                            var wireLegend = new WireLegend { WireLegendType = WireLegendType.LoopNumber };
                            int loopNumber = 0;
                            var assignedZone = DSizeConnectionHelper2.GetZoneInOneLineItem(decoratedConnectionLine.ToDestination);
                            // Needs either a zone or a hidden ballast reference, plus at least one
                            // enclosure loop. Otherwise the method returns without a legend.
                            if ((assignedZone != null || HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(decoratedConnectionLine.ToDestination)) &&
                                oneLineESN.EnclosureLoops.Count > 0)
                            {
                                // The loop is the first enclosure loop holding the zone, or the
                                // destination's parent loop for a hidden ballast reference without
                                // a zone.
                                var ecosystemLoop = assignedZone != null ? oneLineESN.EnclosureLoops.FirstOrDefault(assignedLoop => assignedLoop.Zones.Contains(assignedZone)) : decoratedConnectionLine.ToDestination.Parent as IOneLineLoop;
                                // Returns without a legend when no loop is found. Otherwise the
                                // legend is kept only for the zone listed first in its loop, or
                                // for a hidden ballast reference without a zone whose loop has no
                                // zones, so each loop is labelled once.
                                if (ecosystemLoop == null || ((!HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(decoratedConnectionLine.ToDestination) || ecosystemLoop.Zones.Count() > 0) &&
                                    (assignedZone == null || assignedZone.BallastLinkAssignedToID != assignedZone.BallastLinkAssignedToID || ecosystemLoop.Zones.IndexOf(assignedZone) != 0)))
                                {
                                    return;
                                }

                                // Loop numbers are 1-based positions in EnclosureLoops. Example:
                                // the second loop, at index 1, gives the localized LBL_LoopNumber
                                // text, a space, and 2.
                                loopNumber = oneLineESN.EnclosureLoops.IndexOf(ecosystemLoop) + 1;
                                wireLegend.Description = VisualIdManager.GetManager().GetString(I18NStringKey.LBL_LoopNumber, ReportUtilities.ReportCultureInfo) + " " + loopNumber;
                                // Point is a value type, so this copy is moved left by
                                // LoopNumberBlockXOffset and its Y raised by
                                // LoopNumberBlockSecondLinkYOffset without changing the line's own
                                // first point.
                                var location = (decoratedConnectionLine as ConnectionLinePhysicalPointsDecorator).Points[0];
                                location.X -= OneLineDrawingConstants.LoopNumberBlockXOffset;
                                location.Y += OneLineDrawingConstants.LoopNumberBlockSecondLinkYOffset;
                                wireLegend.Location = location;
                                (decoratedConnectionLine as ConnectionLinePhysicalPointsDecorator).WireLegend = wireLegend;
                                return;
                            }
                            return;
                        }
                    }
                }
            }

            if (decoratedConnectionLine.ToDestination != null && grafikEye != null)
            {
                var toZone = decoratedConnectionLine.ToDestination as IOneLineBallastZone;
                var toBallastInterface = decoratedConnectionLine.ToDestination as IOneLineBallastInterface;
                var toELCD = decoratedConnectionLine.ToDestination as IOneLineELCD;
                if (toZone != null || toBallastInterface != null || toELCD != null || HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(decoratedConnectionLine.ToDestination))
                {
                    var wireLegend = new WireLegend { WireLegendType = WireLegendType.LoopNumber };
                    // No number is appended for these sources, so the legend holds only the
                    // localized label. It is placed to the right of the first point, whereas the
                    // ESN legend is placed to the left.
                    wireLegend.Description = VisualIdManager.GetManager().GetString(I18NStringKey.LBL_LoopNumber, ReportUtilities.ReportCultureInfo);
                    var location = (decoratedConnectionLine as ConnectionLinePhysicalPointsDecorator).Points[0];
                    wireLegend.Location = new Point(location.X + OneLineDrawingConstants.LoopNumberBlockXOffset,
                        location.Y + OneLineDrawingConstants.QSGLoopNumberBlockSecondLinkYOffset);
                    if (toZone != null)
                    {

                        // A ballast zone with any switch leg assigned to the link is labelled only
                        // when it is the first ballast zone in the source's zone list, and the
                        // method returns in either case.
                        if (((IOneLineZone)toZone).ChildSwitchLegs.Any(switchleg => switchleg.IsAssignedToLink))
                        {
                            var assignedLoop = grafikEye.Zones.FirstOrDefault(oneLineZone => oneLineZone is IOneLineBallastZone);
                            if (assignedLoop != null && assignedLoop == toZone)
                            {
                                (decoratedConnectionLine as ConnectionLinePhysicalPointsDecorator).WireLegend = wireLegend;
                            }
                            return;
                        }
                    }

                    // Ballast zones without a link-assigned switch leg arrive here with neither an
                    // interface nor an ELCD, so they get a legend only if they are hidden ballast
                    // references. Hidden ballast references that are not interfaces or ELCDs are
                    // always labelled.
                    if (toBallastInterface != null || toELCD != null)
                    {
                        // The switch leg is the parent of the interface or ELCD. It is labelled
                        // only when it is assigned to the link, its parent zone is the source's
                        // first ballast zone, and it is that zone's first child switch leg.
                        var switchLeg = toBallastInterface != null ? (toBallastInterface as IOneLineItem).Parent as IOneLineSwitchLeg : (toELCD as IOneLineItem).Parent as IOneLineSwitchLeg;
                        if (switchLeg != null && switchLeg.IsAssignedToLink)
                        {
                            var zone = grafikEye.Zones.FirstOrDefault(oneLineZone => oneLineZone is IOneLineBallastZone);
                            if (zone != null && zone == (switchLeg.Parent as IOneLineZone) && zone.ChildSwitchLegs[0] == switchLeg)
                            {
                                (decoratedConnectionLine as ConnectionLinePhysicalPointsDecorator).WireLegend = wireLegend;
                                return;
                            }
                        }
                    }
                    else if (HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(decoratedConnectionLine.ToDestination))
                    {
                        (decoratedConnectionLine as ConnectionLinePhysicalPointsDecorator).WireLegend = wireLegend;
                    }
                }
            }
        }
        /// <summary>
        /// True only for a dashed line whose FromCell and ToCell have equal keys and equal values,
        /// so the line starts and ends in the same cell.
        /// </summary>
        private static bool IsRFInputTextToBeShown(IConnectionLine connectionLine)
        {
            if (connectionLine.LineType == LineType.Dashed)
            {
                if (connectionLine.FromCell.Key == connectionLine.ToCell.Key)
                {
                    return connectionLine.FromCell.Value == connectionLine.ToCell.Value;
                }
            }
            return false;
        }

        /// <summary>
        /// Adjusts a connection end point next to a device and returns the result. Point is a value
        /// type, so only the returned copy changes. Y is always reduced by 0.0835. For control
        /// stations, X is moved past active devices in steps, using the spacing for the first
        /// device's type plus a nudge for that type. Other devices move X 0.2 right as a source and
        /// 0.2 left as a destination, except TLinks and DMX inputs.
        /// </summary>
        internal static Point GetCalculatedPointForConnectionLine(Point point, bool isSource, IOneLineItem device)
        {
            point.Y -= 0.0835;
            var controlStation = device as IOneLineControlStation;

            if (controlStation != null)
            {
                double spacebetweenTwoDevices;
                // A source counts up to just after its last active device, and a destination up to
                // the index of its first active one. Example: devices [active, active, inactive]
                // give 2 as a source and 0 as a destination. Last and First throw when no device
                // is active.
                var controlStationDevicesInCurrentCell = isSource ? controlStation.ControlStationDevices.IndexOf(controlStation.ControlStationDevices.Where(cd => cd.IsActive).Last()) + 1 :
                    controlStation.ControlStationDevices.IndexOf(controlStation.ControlStationDevices.Where(cd => cd.IsActive).First());
                // The spacing and nudge depend only on the type of the first device, even when
                // later devices differ.
                switch (controlStation.ControlStationDevices[0].ControlStationDeviceType)
                {
                    case ControlStationDeviceType.LatchedECO:
                    case ControlStationDeviceType.MaintainedECO:
                        spacebetweenTwoDevices = OneLineDrawingConstants.SpaceBetweenTwoKeyPads;
                        break;
                    case ControlStationDeviceType.ColorVue:
                        spacebetweenTwoDevices = OneLineDrawingConstants.SpaceBetweenTwoKeyPads;
                        point.X += 0.03;
                        break;
                    case ControlStationDeviceType.HybridRotaryMicroCI:
                    case ControlStationDeviceType.OrbitBluePicoHybrid:
                    case ControlStationDeviceType.MeterTaggingMicroCI:
                        spacebetweenTwoDevices = 0.3;
                        point.X += 0.03;
                        break;
                    case ControlStationDeviceType.SwitchGroupMicroCI:
                        spacebetweenTwoDevices = 0.15;
                        // Destination points move 0.015 left, while source points keep their X.
                        point.X = point.X + (isSource ? 0 : -0.015);
                        point.Y -= 0.0035;
                        break;
                    case ControlStationDeviceType.SwitchMicroCI:
                        spacebetweenTwoDevices = OneLineDrawingConstants.SpaceBetweenTwoKeyPads;
                        if (controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QuietTouch)
                        {
                            // On QuietTouch faceplates a source on a single-device station moves
                            // 0.16, and every other case moves 0.05.
                            point.X = point.X + (isSource && controlStation.ControlStationDevices.Count == 1 ? 0.16 : 0.05);
                        }
                        else
                        {
                            point.X += 0.05;
                            point.Y -= 0.001;
                        }
                        break;
                    case ControlStationDeviceType.SliderGroupMicroCI:
                        var sliderGroup = controlStation.ControlStationDevices[0] as IOneLineSliderControlStationDevice;
                        // The first device must be an IOneLineSliderControlStationDevice. When the
                        // count does not already end on the slider group, the extra gangs it
                        // occupies are added. Example: for a slider taking 3 gangs, a destination
                        // with the slider inactive and its first active device at index 1 gets 1 +
                        // 3 - 1 = 3 steps.
                        if ((!isSource && !sliderGroup.IsActive) || (isSource && controlStation.ControlStationDevices.Where(cd => cd.IsActive).Last() != sliderGroup))
                        {
                            controlStationDevicesInCurrentCell += sliderGroup.NumberOfGangsTakenByQSSlider - 1;
                        }
                        spacebetweenTwoDevices = OneLineDrawingConstants.SpaceBetweenTwoKeyPads;
                        point.X += 0.03;
                        break;
                    case ControlStationDeviceType.HybridEcoSystemQSCI:
                        spacebetweenTwoDevices = OneLineDrawingConstants.SpaceBetweenTwoKeyPads;
                        point.X -= 0.085;
                        break;
                    default:
                        if (controlStation.ControlStationDevices[0].IsEuroSeetouch)
                        {
                            spacebetweenTwoDevices = 0.25;
                            point.X += 0.05;
                        }
                        else // 5 gang keypad and 7 gang keypad uses 3.3 mm gap. ex: GWL032
                        {
                            spacebetweenTwoDevices = OneLineDrawingConstants.SpaceBetweenTwoKeyPads;
                            point.X += 0.03;
                        }
                        break;
                }
                // Example: a SwitchGroupMicroCI source with a count of 2 moves X by 0.15 × 2 = 0.3
                // after its own nudge.
                point.X += spacebetweenTwoDevices * controlStationDevicesInCurrentCell;
            }
            else
            {
                // TLinks and DMX inputs keep their X, and only the shared Y offset applies to
                // them.
                if (!((device is IOneLineTLink) || (device is OneLineDMXInput)))
                {
                    point.X = point.X + (isSource ? 0.2 : -0.2);
                }
            }

            return point;
        }
        #endregion Helper methods
    }
}
