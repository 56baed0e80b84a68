/*
 * Lays out connection lines for D-size one-line pages in two directions. A processor link running
 * on into the next section gets either an up-right path or a short horizontal stub that carries a
 * "To Page" reference and link label. Connections arriving from an earlier section or page are
 * sorted into groups by destination kind. Each group is then drawn in a fixed order through its
 * own creator. The triac, ballast, CCX, sensor and setup-kit groups share one running wire counter
 * and the last section difference, so numbering and first-connection decisions carry over from
 * group to group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// This implementation is about connections to next page in D size.
    /// Connection types are Horizontal and Up/Down.
    /// </summary>
    public static partial class DSizeConnectionHelper2
    {
        static PageSizeType PageSizeType = PageSizeType.D;

        /// <summary>
        /// Static fields are initialised in textual order, so the next two values are derived once
        /// from this value (6 gives 7 and 8). Assigning this field later does not update them.
        /// </summary>
        internal static int MaxLoadsInColumn = 6;
        static int MaxRowIndex = MaxLoadsInColumn + 1; // 7
        static int NumberOfRowsInColumn = MaxRowIndex + 1; // 8
        /// <summary>
        /// Builds the decorated line for a processor link that leaves the current section.
        /// Load-type destinations under a processor get an up-right path and return early, without
        /// any page reference. All others get a horizontal stub with a section reference and two
        /// text replacements.
        /// </summary>
        internal static IConnectionLine DecorateProcessorLinkToNextSection(IPage page, ReadOnlyCollection<IPage> pageList, IConnectionLine processorLinkConnection)
        {
            List<Point> connectionPoints = new();
            var cEPIndexes = new ConnectionEndPointIndexes(page, processorLinkConnection);
            var section = page.Sections[cEPIndexes.SourceCellSectionIndexInPage];
            var currentSource = processorLinkConnection.FromSource;
            var deviceInformation = processorLinkConnection.ToDestination;

            // Stays 0 when the destination is not a device; otherwise it is the position of the
            // device's link in the processor's Links list.
            int linkCountInProcessor = 0;
            if (deviceInformation is IOneLineDevice)
            {
                var currentLink = (deviceInformation as IOneLineDevice).Link;
                linkCountInProcessor = (currentSource as IOneLineProcessor).Links.IndexOf(currentLink);
            }

            // Seeded with the link position and passed by reference, so GetStartPoint can change
            // it.
            double startCell = linkCountInProcessor;
            Point startPoint = GetStartPoint(currentSource, deviceInformation, cEPIndexes, ref startCell, page, 0);
            if (currentSource is IOneLineProcessor)
            {
                // These destination kinds, except hidden occupancy sensors, are routed through
                // UpRightConnectionLineCreator. Because the method returns here, they never reach
                // the reference-text steps below.
                if (deviceInformation is IOneLineBallastZone
                    || deviceInformation is IOneLineSwitchLeg
                    || deviceInformation is IOneLineBallastInterface
                    || deviceInformation is IOneLineELCD
                    || HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(deviceInformation)
                    || (deviceInformation is OneLineInformationItem && deviceInformation.OneLineItemType != OneLineItemType.OccupancySensorInHidden))
                {
                    processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, new UpRightConnectionLineCreator().GetConnectionPointsForUpRight(pageList, page, cEPIndexes, processorLinkConnection, false), ReferenceType.To, connectionLineType: ConnectionLineType.UpRight);
                    return processorLinkConnection;
                }
            }
            // Only the first link (position 0) gets a stub one unit long; later links use
            // ProcessorPoint2XFactor. For example, a start point of (10, 20) on link 0 gives (11,
            // 20).
            Point point2 = linkCountInProcessor != 0 ? new Point(startPoint.X + OneLineDrawingConstants.ProcessorPoint2XFactor, startPoint.Y) : new Point(startPoint.X + 1, startPoint.Y);

            connectionPoints.Add(startPoint);
            connectionPoints.Add(point2);

            // For the second device on a shade power link, the two-point stub is replaced in place
            // by a QP4 path. That path also adds two extra connections to the page.
            if (deviceInformation.IsSecondDeviceOnShadePowerLink)
            {
                CalculatePointsForFirstLinkOfQP4(connectionPoints, ref startPoint, ref processorLinkConnection, ref page, isSecondDevice: true);
            }
            
            // Uses whatever connectionPoints holds at this moment, which is the QP4 path when the
            // branch above ran.
            processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, connectionPoints.AsReadOnly(), ReferenceType.Across, connectionLineType: ConnectionLineType.Horizontal);
            // The two replacements below fill text groups of this reference: group 1's {P} gets
            // the line's ReferenceNumber, and group 2 gets the processor-link label localised in
            // the report culture.
            AddToSectionReference(processorLinkConnection, "To Page ###", string.Empty);
            processorLinkConnection.AddGroupTextReplacement(1, "{P}", processorLinkConnection.ReferenceNumber.ToString());
            processorLinkConnection.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.ProcessorLinkX, ReportUtilities.ReportCultureInfo));

            return processorLinkConnection;
        }

        /// <summary>
        /// Clears the caller's list and refills it with a new path. The caller's decorator built
        /// afterwards therefore uses these points. The route is three points for a first device and
        /// four for a second device. Two extra lines are added to the page from the same points;
        /// the link connection passed in is not itself added here.
        /// </summary>
        private static void CalculatePointsForFirstLinkOfQP4(List<Point> points, ref Point startPoint, ref IConnectionLine processorLinkConnection, ref IPage page, bool isSecondDevice)
        {
            ////Remove original points and build up new path for link connection.
            points.Clear();

            // First device: start left of and offset vertically from the start point, run right,
            // then step vertically.
            if (!isSecondDevice)
            {
                //points of first device belonging to QP4 link.
                Point point2 = new Point(startPoint.X - OneLineDrawingConstants.QP4FirstLinkHorizontalStartPointFactor, startPoint.Y + OneLineDrawingConstants.QP4FirstLinkFirstDeviceStartPointX);
                Point point3 = new Point(point2.X + OneLineDrawingConstants.QP4FirstLinkFirstDevicePoint2HorizontalFac, point2.Y);
                Point point4 = new Point(point3.X, point3.Y - OneLineDrawingConstants.QP4FirstLinkFirstDevicePoint3VerticalFac);

                points.Add(point2);
                points.Add(point3);
                points.Add(point4);
            }
            else
            {
                //points of second device belonging to QP4 link.
                Point point2 = new Point(startPoint.X - OneLineDrawingConstants.QP4FirstLinkHorizontalStartPointFactor, startPoint.Y - OneLineDrawingConstants.QP4FirstLinkVerticalStartPointFactor);
                // Second device: a horizontal run, a vertical step, then a final horizontal run,
                // which gives four points including the offset start.
                Point point3 = new Point(point2.X + OneLineDrawingConstants.QP4FirstLinkIntermediatePoint2FactorX, point2.Y);
                Point point4 = new Point(point3.X, point3.Y - OneLineDrawingConstants.QP4FirstLinkIntermediatePoint3FactorY);
                Point point5 = new Point(point4.X + OneLineDrawingConstants.QP4FirstLinkEndPointFactorX, point4.Y);

                points.Add(point2);
                points.Add(point3);
                points.Add(point4);
                points.Add(point5);
            }

            // One line carries the wired legend and link info, and the other carries link info
            // only; both share the same point list.
            IConnectionLine legendLinkConnectionFromPrevPage = GetDecoratedConnectionLineWithWiredLegendAndLinkInfo(points, processorLinkConnection);
            page.AddConnection(legendLinkConnectionFromPrevPage);

            IConnectionLine linkInfoConnection = GetDecoratedConnectionLineWithLinkInfo(points, processorLinkConnection);
            page.AddConnection(linkInfoConnection);
        }

        /// <summary>
        /// Returns three points: down the right margin from verticalOffset to a Y level set by the
        /// section height, then across to the left margin. For example, a sectionHeight of 100
        /// gives Y = DPageTopLeftCellPointY − 100 + QSLinkRightVerticalOffset for the last two
        /// points.
        /// </summary>
        internal static List<Point> GetNextSectionPointsFrame(double sectionHeight,double verticalOffset)
        {
            List<Point> nextSectionPoints = new();

            Point point1 = new Point(OneLineDrawingConstants.QSLinkRightMarginX, verticalOffset);
            Point point2 = new Point(OneLineDrawingConstants.QSLinkRightMarginX, (OneLineDrawingConstants.DPageTopLeftCellPointY - sectionHeight) + OneLineDrawingConstants.QSLinkRightVerticalOffset);
            Point point3 = new Point(OneLineDrawingConstants.QSLinkLeftMargin, point2.Y);

            nextSectionPoints.Add(point1);
            nextSectionPoints.Add(point2);
            nextSectionPoints.Add(point3);

            return nextSectionPoints;
        }

        /// <summary>
        /// Adds the continuation lines on this page for connections carried over from a previous
        /// section or page. Groups are drawn in this order: triac, ballast, CCX, sensor, setup kit,
        /// processor link, shade, then QS link. The filtered sequences are lazy, so each Any and
        /// foreach below evaluates its filter again.
        /// </summary>
        internal static void AddConnectionsFromPreviousSectionOrPage(IEnumerable<IConnectionLine> connectionsFromPreviousSection, ReadOnlyCollection<IPage> pageList, IPage page, bool isFromPreviousSection)
        {
            IEnumerable<IConnectionLine> connectionToTriacZoneOfNextPages = GetTriacZoneConnectionsOfNextPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> ballastZoneConnectionsOfNextPages = GetBallastZoneConnectionsFromPreviousPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> sensorConnectionOfNextPages = GetSensorConnectionsOfNextPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> eSNSetupKitOfNextPages = GetESNSetupKitConnectionsOfNextPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> cCXConnectionsOfNextPages = GetCCXConnectableConnections(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> processorLinkConnectionsOfNextPages = GetProcessorLinkConnectionsFromPreviousPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> qsLinkConnectionsOfNextPages = GetQSLinkConnectionsOfNextPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> shadeConnectionsOfNextPages = GetShadeConnectionsOfNextPages(connectionsFromPreviousSection);
            // Except yields distinct elements and drops the lines handled by the processor-link
            // and shade creators, so those lines are not drawn a second time by the QS-link
            // creator.
            IEnumerable<IConnectionLine> actualQSLinkConnectionsOfNextPages = qsLinkConnectionsOfNextPages.Except(processorLinkConnectionsOfNextPages).Except(shadeConnectionsOfNextPages);
            
            // This list is only tested for being non-empty; the loop below walks every triac
            // connection, including those in the same zone.
            List<IConnectionLine> sameZoneTriacConnectionsToAdd = connectionToTriacZoneOfNextPages.Distinct(ConnectionLineZoneComparer.Instance).ToList();
            var countOfSensorConnections = sensorConnectionOfNextPages.Count();
            bool firstConnection = true;
            // Starting at int.MinValue means the first connection's section difference normally
            // compares unequal, so it is treated as a first connection.
            int sectionDifference = int.MinValue;
            // Starting at -1 forces the first connection to bump the shared counter, so the first
            // wire gets index 1.
            int previousWireIndex = -1;
            int connectionWireIndex = 0;

            ///Add connectors in passed order of connections.
            if (sameZoneTriacConnectionsToAdd.Any())
            { 
                foreach (var toConnectionToTriacZone in connectionToTriacZoneOfNextPages)
                {
                    var currenType = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(toConnectionToTriacZone.ToDestination, toConnectionToTriacZone);
                    ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, toConnectionToTriacZone);
                    // The counter advances only when the effective wire index changes. For
                    // example, wire indexes 3, 3, 5 get connectionWireIndex 1, 1, 2, so lines on
                    // one wire share a slot.
                    if ((previousWireIndex != currenType.connectionLineWireIndex))
                    {
                        connectionWireIndex++;
                    }
                    PreviousPageOrSectionConnectionCreator creator = new PreviousPageOrSectionConnectionCreator();
                    // A connection counts as first only when its destination-minus-source section
                    // span differs from the previous connection's span.
                    firstConnection = !(sectionDifference == (indexes.DestinationCellSectionIndexInPage - indexes.SourceCellSectionIndexInPage));

                    IConnectionLine previous = creator.Connect(pageList, page, toConnectionToTriacZone, isFromPreviousSection, firstConnection, connectionWireIndex, indexes);
                    page.AddConnection(previous);

                    // Both values are saved for comparison with the next connection;
                    // sectionDifference also carries over into the later groups.
                    sectionDifference = indexes.DestinationCellSectionIndexInPage - indexes.SourceCellSectionIndexInPage;
                    previousWireIndex = currenType.connectionLineWireIndex;
                }
            }

            if (ballastZoneConnectionsOfNextPages.Any())
            {
                // Only the wire comparison is reset for each group; connectionWireIndex and
                // sectionDifference continue from the triac group, so numbering keeps rising.
                previousWireIndex = -1;
                foreach (var con in ballastZoneConnectionsOfNextPages)
                {
                    var currenType = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(con.ToDestination, con);
                    ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, con);
                    if ((previousWireIndex != currenType.connectionLineWireIndex))
                    {
                        connectionWireIndex++;
                    }

                    ConnectionLineCreatorBase creatorBase;
                    // Ballast connections whose source is a processor use the DBI loop-load
                    // creator; all others use the general one.
                    if (con.FromSource as IOneLineProcessor != null)
                    {
                        creatorBase = new DBILoopLoadPreviousPageOrSectionConnectionCreator();
                    }
                    else
                    {
                        creatorBase = new PreviousPageOrSectionConnectionCreator();
                    }
                    
                    firstConnection = !(sectionDifference == (indexes.DestinationCellSectionIndexInPage - indexes.SourceCellSectionIndexInPage));
                    IConnectionLine previous = creatorBase.Connect(pageList, page, con, isFromPreviousSection, firstConnection, connectionWireIndex, indexes);
                    page.AddConnection(previous);

                    sectionDifference = indexes.DestinationCellSectionIndexInPage - indexes.SourceCellSectionIndexInPage;
                    previousWireIndex = currenType.connectionLineWireIndex;
                }

            }

            // The helper updates sectionDifference, firstConnection and connectionWireIndex by
            // reference, so the CCX group and then the sensor group continue the shared numbering.
            AddConnectionsToNextPageOrSection(cCXConnectionsOfNextPages, pageList, page, ref sectionDifference, ref firstConnection, isFromPreviousSection, ref connectionWireIndex);


            AddConnectionsToNextPageOrSection(sensorConnectionOfNextPages, pageList, page, ref sectionDifference, ref firstConnection, isFromPreviousSection, ref connectionWireIndex);

            if (eSNSetupKitOfNextPages.Any())
            {
                // The setup-kit loop follows the same counter and section-span rules as the triac
                // loop.
                previousWireIndex = -1;
                foreach (var con in eSNSetupKitOfNextPages)
                {
                    var currenType = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(con.ToDestination, con);
                    ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, con);
                    if ((previousWireIndex != currenType.connectionLineWireIndex))
                    {
                        connectionWireIndex++;
                    }

                    PreviousPageOrSectionConnectionCreator creator = new PreviousPageOrSectionConnectionCreator();
                    firstConnection = !(sectionDifference == (indexes.DestinationCellSectionIndexInPage - indexes.SourceCellSectionIndexInPage));

                    IConnectionLine previous = creator.Connect(pageList, page, con, isFromPreviousSection, firstConnection, connectionWireIndex, indexes);
                    page.AddConnection(previous);

                    sectionDifference = indexes.DestinationCellSectionIndexInPage - indexes.SourceCellSectionIndexInPage;
                    previousWireIndex = currenType.connectionLineWireIndex;
                }

            }

            // Processor-link, shade and QS-link lines use creators that take neither the wire
            // counter nor the first-connection flag, so the shared state has no effect on them.
            foreach (var item in processorLinkConnectionsOfNextPages)
            {

                ProcessorLinkPreviousPageOrSectionConnectionCreator processorLinkPreviousPageOrSectionConnectionCreator = new ProcessorLinkPreviousPageOrSectionConnectionCreator();

                IConnectionLine intConnectionLine = processorLinkPreviousPageOrSectionConnectionCreator.Connect(pageList, page, item, isFromPreviousSection);

                page.AddConnection(intConnectionLine);
            }

            foreach (var item in shadeConnectionsOfNextPages)
            {
                ShadeAndKeypadOnSamePSOConnectionCreator shadeAndKeypadOnSamePSOConnectionCreator = new ShadeAndKeypadOnSamePSOConnectionCreator();

                IConnectionLine intConnectionLine = shadeAndKeypadOnSamePSOConnectionCreator.Connect(pageList, page, item, isFromPreviousSection);

                page.AddConnection(intConnectionLine);
            }

            foreach (var item in actualQSLinkConnectionsOfNextPages)
            {

                QSLinkPreviousPageOrSectionConnectionCreator qsLinkPreviousPageOrSectionConnectionCreator = new QSLinkPreviousPageOrSectionConnectionCreator();

                IConnectionLine qsLinkConnectionLine = qsLinkPreviousPageOrSectionConnectionCreator.Connect(pageList, page, item, isFromPreviousSection);

                // For a single T-tap device, the plain line is added first. A second line is then
                // added that reuses its points with a LeadTapDeviceWithQS reference. The cast
                // relies on Connect returning a ConnectionLinePhysicalPointsDecorator.
                if (qsLinkConnectionLine.ToDestination is IOneLineDevice && ((qsLinkConnectionLine.ToDestination as IOneLineDevice).IsSingleTTapDevice))
                {
                    page.AddConnection(qsLinkConnectionLine);

                    qsLinkConnectionLine = new ConnectionLinePhysicalPointsDecorator(qsLinkConnectionLine, ((qsLinkConnectionLine as ConnectionLinePhysicalPointsDecorator).Points), ReferenceType.LeadTapDeviceWithQS, ConnectionLineType.Horizontal);
                }

                page.AddConnection(qsLinkConnectionLine);
            }
        }

        /// <summary>
        /// Selects connections whose destination yields an IOnelineESNSetupKit through
        /// GetObjectOfType. The result is lazy and is evaluated again on each enumeration.
        /// </summary>
        internal static IEnumerable<IConnectionLine> GetESNSetupKitConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection =>connection.ToDestination.GetObjectOfType<IOnelineESNSetupKit>() != null);   
        }
            
        /// <summary>
        /// Draws one group with the same per-connection rules as the triac loop. Its wire
        /// comparison starts fresh at -1. Section span, first-connection flag and wire counter are
        /// passed back by reference, so the next group continues from where this one stopped.
        /// </summary>
        private static void AddConnectionsToNextPageOrSection(IEnumerable<IConnectionLine> connectionLines, ReadOnlyCollection<IPage> pageList, IPage page, ref int sectionDifference, ref bool firstConnection, bool isFromPreviousSection, ref int connectionWireIndex)
        {
            int previousWireIndex = -1;
            foreach (var connectionLine in connectionLines)
            {
                var currenType = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(connectionLine.ToDestination, connectionLine);
                ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, connectionLine);
                if ((previousWireIndex != currenType.connectionLineWireIndex))
                {
                    connectionWireIndex++;
                }

                PreviousPageOrSectionConnectionCreator creator = new PreviousPageOrSectionConnectionCreator();
                firstConnection = !(sectionDifference == (indexes.DestinationCellSectionIndexInPage - indexes.SourceCellSectionIndexInPage));

                IConnectionLine previous = creator.Connect(pageList, page, connectionLine, isFromPreviousSection, firstConnection, connectionWireIndex, indexes);
                page.AddConnection(previous);

                sectionDifference = indexes.DestinationCellSectionIndexInPage - indexes.SourceCellSectionIndexInPage;
                previousWireIndex = currenType.connectionLineWireIndex;
            }
        }
    }

}
