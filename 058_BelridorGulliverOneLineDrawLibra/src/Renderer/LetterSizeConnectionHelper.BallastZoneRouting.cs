/*
 * Routes and labels the connection lines of a one-line diagram. Predicates first locate a ballast
 * zone within its processor's ecosystem loops and within page columns. Filters then split a page's
 * connections into processor links and ballast-zone links. The decorate methods wrap each
 * connection in a ConnectionLinePhysicalPointsDecorator built over a caller-owned point list and
 * fill in reference texts. Because the decorator holds List.AsReadOnly views, points appended
 * after wrapping still appear in the drawn line. Loop positions come back 1-based from
 * ActualIndexOfLoop but 0-based from GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

public static partial class LetterSizeConnectionHelper
{
    /// <summary>
    /// Returns the 1-based position of the first ecosystem loop that contains the zone; for a zone
    /// in the third loop it returns 3. The zone's parent must be a processor, and one of its loops
    /// must hold the zone.
    /// </summary>
    private static int ActualIndexOfLoop(IOneLineBallastZone ballastZoneToPlace)
    {
        IOneLineProcessor processor =
            ballastZoneToPlace.Parent as IOneLineProcessor;
        IOneLineLoop loop = processor.EcosystemLoops.First(
            loop => loop.Zones.Contains(ballastZoneToPlace));
        // The + 1 makes the number match the loop number shown in reference texts, whereas the
        // index used for vertical placement stays 0-based.
        return processor.EcosystemLoops.IndexOf(loop) + 1;
    }

    /// <summary>
    /// Checks if there is any ballast interface in the column that is already rendered
    /// </summary>
    private static bool IsTwoColumnInterfaceZonePlacedInCurrentColumn(
        IPage page, ConnectionEndPointIndexes connectionEndPointIndexes)
    {
        // Stops at the first hit, so at most MaxRowIndex cells of the destination column are read.
        bool isTwoColumnInterfacePlaced = false;
        for (int rowIndex = 0; rowIndex < MaxRowIndex; rowIndex++)
        {
            IOneLineItem itemPlaced = page.GetFirstOrDefaultOneLineItem(rowIndex, connectionEndPointIndexes.DestinationCellColumnIndexInPage);
            // Only SwitchLegDecorator items count, and their parent is taken as a ballast zone
            // whose interface setting is read.
            if (itemPlaced != null
                && itemPlaced is SwitchLegDecorator && (itemPlaced.Parent as IOneLineBallastZone).BallastInterfaces != BallastInterfaces.None)
            {
                isTwoColumnInterfacePlaced = true;
                break;
            }
        }
        return isTwoColumnInterfacePlaced;
    }

    /// <summary>
    /// Checks if a Two-Column-Interface in the same feed zone has already been placed 
    /// in a previous Column
    /// </summary>
    private static bool IsTwoColumnInterfacePlaced(IOneLineLoop loop,
        IOneLineBallastZone ballastZoneToPlace)
    {
        bool isTwoColumnInterfacePlaced = false;
        // The window starts in the previous column and ends at the first slot of the current
        // column. With MaxLoadsInColumn of 4 and zone index 9, indexInCurrentCol is 1, so indexes
        // 5 through 8 are checked.
        int indexOfBallastZone = loop.Zones.IndexOf(ballastZoneToPlace);
        int indexInCurrentCol = indexOfBallastZone % MaxLoadsInColumn;
        // The loop guard also stops iteration when the start index is 0 or below. With a column
        // size of 4, that means zone indexes 0 to 3 never enter the loop and the method returns
        // false.
        for (int indexOfInterfaceZone = indexOfBallastZone - indexInCurrentCol
            - MaxLoadsInColumn + 1;
            indexOfInterfaceZone > 0
            && indexOfInterfaceZone <= indexOfBallastZone - indexInCurrentCol;
            indexOfInterfaceZone++)
        {
            if (loop.Zones[indexOfInterfaceZone] is IOneLineBallastZone
                && (loop.Zones[indexOfInterfaceZone] as IOneLineBallastZone).BallastInterfaces !=
                    BallastInterfaces.None)
            {
                isTwoColumnInterfacePlaced = true;
                break;
            }
        }
        return isTwoColumnInterfacePlaced;
    }


    /// <summary>
    /// True when the zone is the first zone of one of its processor's loops. For a switch leg, or
    /// an interface whose parent is a switch leg, that leg must also be the zone's first child
    /// switch leg. Other items skip the leg check.
    /// </summary>
    private static bool IsFirstZoneInDBIDevice(IOneLineItem destinationLoad)
    {
        IOneLineSwitchLeg switchLeg = null;
        IOneLineBallastZone ballstZone = GetZoneInOneLineItem(destinationLoad);
        if (destinationLoad is IOneLineBallastInterface)
        {
            switchLeg = destinationLoad.Parent as IOneLineSwitchLeg;
        }
        else if (destinationLoad is IOneLineSwitchLeg)
        {
            switchLeg = destinationLoad as IOneLineSwitchLeg;
        }
        // The Count guard keeps First from throwing on loops that have no zones.
        return (ballstZone.Parent as IOneLineProcessor).EcosystemLoops.Any(
            loop =>
                loop.Zones.Count > 0 && loop.Zones.First() == ballstZone
            ) && (switchLeg == null || ballstZone.ChildSwitchLegs[0] == switchLeg);
    }

    /// <summary>
    /// Get the index of the ecosystem loop the ballast zone is assigned to
    /// </summary>
    /// <returns>Index of the ecosystem loop, 0 if there is no ballast zone</returns>
    private static int GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(IOneLineBallastZone ballastZone)
    {
        int indexOfBZInLoop = 0;
        // A null zone and a zone in the first loop both yield 0, so callers cannot tell them
        // apart.
        if (ballastZone != null)
        {
            var ecosystemLoop = ((IOneLineProcessor)ballastZone.Parent).EcosystemLoops.First(
                loop =>
                    loop.Zones.Contains(ballastZone)
                );
            indexOfBZInLoop = ((IOneLineProcessor)ballastZone.Parent).EcosystemLoops.IndexOf(ecosystemLoop);
        }
        
        return indexOfBZInLoop;
    }

    /// <summary>
    /// Filters Connections from the page connection which have destination as a Feed Zone /
    /// DBI / Button Unit
    /// </summary>
    private static IEnumerable<IConnectionLine> GetBallastZoneConnectionsToNextPages(
        IEnumerable<IConnectionLine> pageConnections)
    {
        // Keeps connections that lead to a zone, interface or switch leg and do not start at a
        // processor, so processor links are excluded here.
        return pageConnections.Where(
            connection =>
                (connection.ToDestination.GetObjectOfType<IOneLineBallastZone>()
                    != null ||
                    connection.ToDestination.GetObjectOfType<IOneLineBallastInterface>()
                    != null ||
                    connection.ToDestination.GetObjectOfType<IOneLineSwitchLeg>()
                    != null)
                &&
                connection.FromSource.GetObjectOfType<IOneLineProcessor>() == null);
    }

    /// <summary>
    /// Keeps processor-sourced connections whose destination is not itself an interface, zone or
    /// switch leg. The destination's own type is tested with is, unlike the GetObjectOfType checks
    /// in the filter above.
    /// </summary>
    private static IEnumerable<IConnectionLine>
        GetProcessorLinkConnectionsFromPreviousPages(
        IEnumerable<IConnectionLine> pageConnections)
    {
        return pageConnections.Where(
            connection =>
                connection.FromSource.GetObjectOfType<IOneLineProcessor>() != null
                &&
                !(connection.ToDestination is IOneLineBallastInterface)
                &&
                !(connection.ToDestination is IOneLineBallastZone)
                &&
                connection.ToDestination as IOneLineSwitchLeg == null);
    }

    /// <summary>
    /// Extends the caller's point list with a drop below the first point. For a zone linked
    /// directly from a processor, it also wraps the connection with loop and page reference text
    /// and adds a short horizontal run. Returns either the wrapped connection or the unchanged one.
    /// </summary>
    private static IConnectionLine DecorateZonesConnectedToProcessorInSameSection(
        IConnectionLine processorLinkConnection, IPage page,
        ReadOnlyCollection<IPage> pageList, double verticalFactor,
        double indexOfDestinationLinkQp2, List<Point> points)
    {
        var connectionEndPointIndexes = new ConnectionEndPointIndexes(page,
              processorLinkConnection);
        IOneLineItem source = processorLinkConnection.FromSource;
        IOneLineItem destination = processorLinkConnection.ToDestination;
        
        // Get the Feed Zone
        var destinationFeedZone = GetZoneInOneLineItem(destination);
        // A zone gets its link index from GetFactorForQP2BalastZones, while an information item
        // uses its destination cell. Otherwise the index passed in by the caller is kept.
        if (destinationFeedZone != null)
        {
            GetFactorForQP2BalastZones
                (ref verticalFactor, ref indexOfDestinationLinkQp2, destinationFeedZone);
        }
        else if (destination is OneLineInformationItem)
        {
            indexOfDestinationLinkQp2 = processorLinkConnection.ToCell.Value;
        }

        verticalFactor = 0;
        verticalFactor -= (indexOfDestinationLinkQp2 - 2) * OneLineDrawingConstants.VerticalSeperationBetweenitemsForProcessor;
        // The drop shrinks as the loop index grows: loop 0 drops NumberOfRowsInColumn separations,
        // and loop 2 drops two fewer. When there is no zone, the index is 0 and the full drop is
        // used.
        Point firstPoint = new Point(points[0].X, points[0].Y + (NumberOfRowsInColumn
            - GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(destinationFeedZone))
            * OneLineDrawingConstants.VerticalSeperationBetweenProcessorReference);
        points.Add(firstPoint);
        if (destinationFeedZone != null && source is IOneLineProcessor)
        {
            // A zone that starts a loop gets the first-processor-in-section reference style.
            ReferenceType refType = IsFirstZoneInDBIDevice(destination) ? ReferenceType.ProcessorLinkFromFirstProcessorInSection :
                                         ReferenceType.ProcessorLink;
            // The horizontal run is 0.2 plus 0.0625 per step below index 10. An index of 2 gives
            // 0.2 + 8 × 0.0625 = 0.7, so higher indexes end nearer the processor.
            Point secondPoint =
             new Point(firstPoint.X + .200 + (10 - indexOfDestinationLinkQp2) * 0.0625,
                         firstPoint.Y);
            // The decorator holds a read-only view of points, so secondPoint, which is added
            // afterwards, still becomes part of this line.
            processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, points.
                 AsReadOnly(), refType, ConnectionLineType.Horizontal);
            processorLinkConnection.AddGroupTextReplacement((int)OneLineItemTextReplacementOrder.Reference,
                "{P}", processorLinkConnection.ReferenceNumber.ToString());
            // Finds the page whose grid columns include the destination cell. That page must
            // exist, because its PageNumber goes straight into the reference text.
            IPage pageOfItem = pageList.Where(
                currentPage =>
                    currentPage.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.ToCell.Value) >= 0
                ).FirstOrDefault();
            // Fills {Text} with the 1-based loop number and the destination's page number.
            processorLinkConnection.AddGroupTextReplacement((int)OneLineItemTextReplacementOrder.Reference, "{Text}",
                VisualIdManager.GetManager().GetString(I18NStringKey.
               FromPageNumber_LoopNumber, ReportUtilities.ReportCultureInfo, ActualIndexOfLoop(destinationFeedZone).ToString(), pageOfItem.PageNumber));
            points.Add(secondPoint);
        }
        return processorLinkConnection;
    }

    /// <summary>
    /// May add a horizontal stub running to the page's right edge, labelled with the next page's
    /// number. It does so only when the next page's first column starts with a zone from the same
    /// loop. The caller's itemPlaced value is overwritten and never read.
    /// </summary>
    private static void AddConnectionToNextSectionOrPage(IConnectionLine
        connectionLine, IPage page, IOneLineItem itemPlaced,
        IOneLineLoop looptoPlace, List<Point> pointsToZone,
        ReadOnlyCollection<IPage> pageList, bool itemExistInFirstColumn)
    {
        bool addAcrossPage = false;
        ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page,
                      connectionLine);

        // Applies only to a connection into the first zone of a loop, or to one landing in column
        // 0 when the caller reports an item there.
        if (IsFirstZoneInDBIDevice(connectionLine.ToDestination) ||
            ((connectionEndPointIndexes.DestinationCellColumnIndexInPage == 0) && itemExistInFirstColumn))
        {
            itemPlaced = null;
            // PageNumber is used as an index into pageList, and the label names PageNumber + 1.
            // This treats page numbers as 1-based, so the index selects the following page, and
            // the Count check guards the last page.
            if (pageList.Count > page.PageNumber)
            {
                itemPlaced = null;
                if (pageList[page.PageNumber].Sections.Count > 0)
                {
                    // Scans the rows of column 0 on the next page and stops at the first decorated
                    // zone or interface that belongs to looptoPlace.
                    for (int rowIndex = 0; rowIndex < NumberOfRowsInColumn;
                           rowIndex++)
                    {
                        PhysicalPositionAwareDecorator physicalPositionDecorator =
                            pageList[page.PageNumber].GetFirstOrDefaultOneLineItem(
                            rowIndex, 0) as PhysicalPositionAwareDecorator;
                        if (physicalPositionDecorator != null)
                        {
                            itemPlaced = physicalPositionDecorator.ObjToDecorate;
                            if (itemPlaced is IOneLineBallastInterface ||
                                itemPlaced is IOneLineBallastZone)
                            {
                                var ballstZone =
                                        GetObjectToDecorate(itemPlaced) as IOneLineBallastZone;
                                // The loop is matched by taking the first processor loop that
                                // contains the unwrapped zone and comparing it by reference to
                                // looptoPlace.
                                if (ballstZone.Parent
                                    is IOneLineProcessor processor &&
                                    processor.EcosystemLoops.First(ecos
                                                => ecos.Zones.Contains(GetObjectToDecorate(itemPlaced)
                                                                            as IOneLineBallastZone))
                                    == looptoPlace)
                                {
                                    addAcrossPage = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (addAcrossPage)
                    {
                        List<Point> nextPagepoints = new List<Point>();
                        nextPagepoints.Add(pointsToZone[0]);
                        nextPagepoints.Add(new Point(OneLineDrawingConstants.RighMostPointForNextPageReference, pointsToZone[0].Y));
                        // The stub runs from the first zone point to
                        // RighMostPointForNextPageReference at the same Y. The original
                        // connection's text replacement is then updated with the next page number.
                        page.AddConnection(new ConnectionLinePhysicalPointsDecorator(connectionLine, nextPagepoints.AsReadOnly(),
                            ReferenceType.ReferenceToPhysicalAreaWithoutPhysicalPositionInformation,
                            ConnectionLineType.Horizontal));
                        connectionLine.AddTextReplacement("Output {##} - To Page {###}", VisualIdManager.GetManager().
                            GetString(I18NStringKey.To_Page_Number, page.PageNumber + 1));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the zone itself, or, for a ballast interface, the grandparent cast to a zone. Any
    /// other item gives null.
    /// </summary>
    private static IOneLineItem GetObjectToDecorate(IOneLineItem obj)
    {
        IOneLineBallastZone ballastZone = obj as IOneLineBallastZone;
        if (ballastZone == null && obj is IOneLineBallastInterface)
            ballastZone = obj.Parent.Parent as IOneLineBallastZone;
        return ballastZone;
    }

    /// <summary>
    /// Adds a from-section or from-page reference, then wraps the connection as an up-right grouped
    /// line over the given points.
    /// </summary>
    private static IConnectionLine DecorateBallastZoneConnectionLine(
        IConnectionLine connectionLine, ReadOnlyCollection<IPage> pageList, IPage page,
        List<Point> points, bool isConnFromPreviousSection, bool isEmptyText, int sectionNumber)
    {
        ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);
        // Connections from a previous section get a section reference whose text is either empty
        // or the localized previous-page tag. All other connections go through
        // AddFromPageReference, which may return a different connection object.
        if (isConnFromPreviousSection)
        {
            var text = isEmptyText ? string.Empty : VisualIdManager.GetManager().GetString(I18NStringKey.EmptyTag_PreviousPage);
            AddToSectionReference(connectionLine, "From Page ###",
                text);
        }
        else
        {
            connectionLine = AddFromPageReference(pageList, connectionLine, isEmptyText);
        }
        IOneLineBallastZone destinationFeedZone = connectionLine.ToDestination as IOneLineBallastZone;
        int countOfPoints = points.Count;
        // The cast is applied to the destination directly, so a decorated destination does not
        // match. The dashed overlay is added only for a remotely assigned zone under the device
        // type tested here, and only when there are at least two points.
        if (destinationFeedZone != null
            && destinationFeedZone.Parent is IOneLineGrafikEye
            && destinationFeedZone.IsZoneRemotelyAssigned
            && countOfPoints >= 2)
        {
            int nSegmentCount = 2;
            // The last two points form the final segment. This segment is drawn again as a
            // separate dashed connection on the page, on top of the solid line.
            IConnectionLine connLine = GetDottedConnectionLineForRemoteZones(
                points.GetRange(countOfPoints - 2, nSegmentCount), connectionLine,
                LineType.Dashed);
            page.AddConnection(connLine);
        }
        return new ConnectionLinePhysicalPointsDecorator(connectionLine,
                    points.AsReadOnly(), ReferenceType.GroupedConnectionWithFromToReferenceAndCombinedEventsWithPageReference, ConnectionLineType.UpRight);
    }
}
