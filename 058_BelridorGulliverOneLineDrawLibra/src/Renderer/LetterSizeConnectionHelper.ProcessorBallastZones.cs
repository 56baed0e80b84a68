/*
 * Computes the drawn bend points for a wiring line from a processor to a ballast zone on a
 * letter-size page, and wraps the line in a decorator that carries those points and the kind of
 * page or section reference to show. A nested calculator turns a cell's row, column and wire
 * offsets into page coordinates. A comparer treats lines as duplicates when they end at the same
 * zone, counting a power booster as its parent zone. The main method compares the destination
 * zone's loop with the loop of the topmost item in the page's first column, to decide whether the
 * line starts on this page or continues from an earlier page or section. It then trims or extends
 * the supplied points, adds captions and cross-references, and for remotely assigned zones adds a
 * dashed line to the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using ConnectionLinePhysicalPointsDecorator = Belridor.Gulliver.OneLineDrawLibrary.Renderer.ConnectionLinePhysicalPointsDecorator;
using IConnectionLine = Belridor.Gulliver.OneLineDrawLibrary.Report.IConnectionLine;
using ReferenceType = Belridor.Gulliver.DomainObjects.OneLine.ReferenceType;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class LetterSizeConnectionHelper
    {
        #region Private variables

        private static int NumberOfRowsInColumn = 8; // intentionally doing like this so that it is not constant anymore, if ED paper size is supported, 8 rows can be retained but additional 3 rows are possible, hence removing the constants
        private static int MaxLoadsInColumn = 6;
        private static int MaxRowIndex = 7;//intentionally as it is
        /// <summary>
        /// Read by the calculator to choose the section shift; with Letter the extra shift for
        /// previous sections is zero.
        /// </summary>
        private static PageSizeType PageSizeType = PageSizeType.Letter;

        #endregion

        /// <summary>
        /// Converts a grid cell plus wire offsets into a physical point on the page; the overload
        /// that takes a section index is the one reachable from outside the class.
        /// </summary>
        private class ConnectionPointCalculator
        {
            /// <summary>
            /// Vertical step per wire in load rows, whereas the device row steps by
            /// SpaceBetweenTwoLoads in both directions.
            /// </summary>
            private const double VerticalDistanceInLoadCell = 0.125;
            static readonly Point DeviceRowLeftBottomConnectionPoint = new Point(0.6706, 1.14); // default start point for devices
            static readonly Point LoadRowLeftBottomConnectionPoint = new Point(0.6706, 0.125); // default start point for loads


            private static Point GetPhysicalPoint(int rowIndexInPage, int columnIndexInPage, double horizontalLoadWire,
                                                 double verticalLoadWire)
            {
                // Starts from the cell's origin for the current page size and adds the base point
                // for the row kind plus the wire offsets. Example: in a load row,
                // horizontalLoadWire 2 and verticalLoadWire 1 give X + 0.6706 + 2 ×
                // SpaceBetweenTwoLoads and Y + 0.125 + 0.125, which is Y + 0.25.
                Point physicalPoint = LetterSizeDrawingHelper.GetPhysicalPointForCell(rowIndexInPage, columnIndexInPage, PageSizeType);

                if (rowIndexInPage == OneLineDrawingConstants.DeviceRowIndex)
                {
                    physicalPoint.X += (DeviceRowLeftBottomConnectionPoint.X + horizontalLoadWire *
                                        OneLineDrawingConstants.SpaceBetweenTwoLoads);
                    physicalPoint.Y += (DeviceRowLeftBottomConnectionPoint.Y + verticalLoadWire *
                                         OneLineDrawingConstants.SpaceBetweenTwoLoads);
                }
                else
                {
                    physicalPoint.X += (LoadRowLeftBottomConnectionPoint.X + horizontalLoadWire *
                                          OneLineDrawingConstants.SpaceBetweenTwoLoads);
                    physicalPoint.Y += (LoadRowLeftBottomConnectionPoint.Y + verticalLoadWire *
                                        VerticalDistanceInLoadCell);
                }

                return physicalPoint;
            }


            internal static Point GetPhysicalPoint(int rowIndexInPage, int columnIndexInPage, double horizontalLoadWire,
                                                 double verticalLoadWire, int sectionIndex)
            {
                //For Index 1  Diff by 0 + OneLineDrawingConstants.SectionHeight*0 
                //For Index 0 . Diff by 2 + OneLineDrawingConstants.SectionHeight*1 
                var prevSections = (PageSizeType == PageSizeType.D) ? 2 : 0;         // for Letter/TabloidPaperArchD Physical Point should shift by 2 + SectionHeight * No of Sections.(OLP-7475) 
                Point physicalPoint = GetPhysicalPoint( rowIndexInPage,columnIndexInPage, horizontalLoadWire,
                                                       verticalLoadWire);
                // Moves the point vertically by whole section heights. On Letter, sectionIndex 0
                // adds nothing and sectionIndex 1 moves by minus one SectionHeight; on D,
                // sectionIndex 0 moves by two SectionHeights.
                physicalPoint.Offset(0, (prevSections - sectionIndex)* OneLineDrawingConstants.SectionHeight);
                return physicalPoint;
            }



        }
        /// <summary>
        /// Comparer to find the distinct connection lines.
        /// </summary>
        private class IConnectionLineZoneComparer : IEqualityComparer<IConnectionLine>
        {
            /// <summary>
            /// Private, so the shared Instance is the only one created.
            /// </summary>
            private IConnectionLineZoneComparer() { }

            /// <summary>
            /// Two lines match when their destinations resolve to the same zone ID, with a power
            /// booster destination standing for its ParentZone, so two boosters in one zone count
            /// as one line. Two nulls are equal, and one null against a non-null is not.
            /// </summary>
            public bool Equals(IConnectionLine x, IConnectionLine y)
            {
                if (x == null && y == null)
                    return true;
                if (x == null || y == null)
                    return false;

                IOneLinePowerBooster xPowerBooster = x.ToDestination as IOneLinePowerBooster;
                IOneLinePowerBooster yPowerBooster = y.ToDestination as IOneLinePowerBooster;

                if (xPowerBooster != null)
                {
                    return yPowerBooster != null ?
                        xPowerBooster.ParentZone.ID.Equals(yPowerBooster.ParentZone.ID)
                        : xPowerBooster.ParentZone.ID.Equals(y.ToDestination.ID);
                }
                return yPowerBooster != null ?
                    x.ToDestination.ID.Equals(yPowerBooster.ParentZone.ID)
                    : x.ToDestination.ID.Equals(y.ToDestination.ID);
            }

            /// <summary>
            /// Hashes the same resolved ID that Equals compares, so a booster lands in the same
            /// hash bucket as other lines to its parent zone.
            /// </summary>
            public int GetHashCode(IConnectionLine obj)
            {
                IOneLinePowerBooster powerBooster = obj.ToDestination as IOneLinePowerBooster;
                if (powerBooster != null)
                {
                    return powerBooster.ParentZone.ID.GetHashCode();
                }
                return obj.ToDestination.ID.GetHashCode();
            }

            // Static Instance
            public static IConnectionLineZoneComparer Instance = new IConnectionLineZoneComparer();
        }

        /// <summary>
        /// Builds the decorated line for a processor-to-ballast-zone connection from pointsToZone.
        /// The destination zone's parent must be a processor with a loop that contains the zone, or
        /// the lookups below throw. Every path returns a new ConnectionLinePhysicalPointsDecorator.
        /// </summary>
        private static IConnectionLine DecorateBallastZonesConnectedToProcessor(IConnectionLine connectionLine, IPage page, List<Point> pointsToZone, ReadOnlyCollection<IPage> pageList,
                                                                                bool isEmptyText , bool isConnFromPreviousSection , int sectionNumber)
        {

            var ballastZoneFromProcessor = GetZoneInOneLineItem(connectionLine.ToDestination);
            // Loop holding the destination zone; it is compared below with the loop of the page's
            // first item.
            var currentLoop = (ballastZoneFromProcessor.Parent as IOneLineProcessor).EcosystemLoops.First(ecoLoop => ecoLoop.Zones.Contains(ballastZoneFromProcessor));
            IOneLineLoop ballastLoop = null;
            IOneLineItem itemPlaced = null;
            IOneLineItem firstItem = null;
            var portInfo = new ConnectionEndPointIndexes(page, connectionLine);
            IConnectionLine connLine = null;

            if (firstItem == null)
            {
                // Finds the topmost item in the page's first column. The page must have one, and
                // it must be a PhysicalPositionAwareDecorator, because it is cast and unwrapped
                // below without a check.
                for (var rowIndex = 0; rowIndex < NumberOfRowsInColumn; rowIndex++)
                {
                    firstItem = page.GetFirstOrDefaultOneLineItem(rowIndex, 0);
                    if (firstItem != null)
                    {
                        firstItem = rowIndex > 0 ? page.GetFirstOrDefaultOneLineItem(1, 0) ?? firstItem : firstItem;
                        break;
                    }
                }
            }

            var zoneInFirstItem = GetZoneInOneLineItem((firstItem as PhysicalPositionAwareDecorator).ObjToDecorate);
            // Only a processor-owned ballast zone yields a loop; otherwise ballastLoop stays null
            // and so differs from currentLoop.
            if (zoneInFirstItem != null && (zoneInFirstItem.Parent) is IOneLineProcessor)
            {
                ballastLoop = (zoneInFirstItem.Parent as IOneLineProcessor).EcosystemLoops.First(ecoLoop => ecoLoop.Zones.Contains(zoneInFirstItem));
            }
            // A different loop, a first item that is not a zone, or a first zone in a DBI device
            // means the line starts on this page and is re-routed here. Otherwise the first column
            // already continues this loop, and the line is treated as coming from an earlier page
            // or section.
            if (currentLoop != ballastLoop || zoneInFirstItem == null || IsFirstZoneInDBIDevice((firstItem as PhysicalPositionAwareDecorator).ObjToDecorate)) //check if this is first zone
            {
                double distanceForWire = 0;

                var newpointsToZone = new List<Point>();

                // bring the connection point near to ballast below olp card
                var ballastStart = new Point(pointsToZone.Last().X - OneLineDrawingConstants.ProcessorZoneDistanceFromConnectionLine, pointsToZone.Last().Y);

                // A two-column interface zone in this column moves the start one CellWidth further
                // left.
                if (IsTwoColumnInterfaceZonePlacedInCurrentColumn(page, portInfo))
                {
                    ballastStart.X -= OneLineDrawingConstants.CellWidth;
                }
                // With distanceForWire at zero, ballastEnd has the same coordinates as
                // ballastStart.
                var ballastEnd = new Point(ballastStart.X, ballastStart.Y - distanceForWire);
                if (portInfo.DestinationCellRowIndexInPage == 0)//check if destination elem is in 1st row
                {
                    var loop = (ballastZoneFromProcessor.Parent as IOneLineProcessor).EcosystemLoops.First(ecos => ecos.Zones.Contains(ballastZoneFromProcessor));

                    int baseNumberOfLoads = 0;
                    // Scans the columns left of the destination for the first item, past column 0,
                    // that belongs to the same loop. The number of columns from that item to the
                    // destination becomes baseNumberOfLoads; for example, a destination in column
                    // 4 and a matching zone in column 1 give 3.
                    for (int colnIndex = 0; colnIndex < portInfo.DestinationCellColumnIndexInPage; colnIndex++)  //We should only render till the col where BZ is connected to Processor
                    {
                        bool exitForLoop = false;
                        for (int rowIndex = 0; rowIndex < NumberOfRowsInColumn; rowIndex++)
                        {
                            itemPlaced = page.GetFirstOrDefaultOneLineItem(rowIndex, colnIndex);
                            if (itemPlaced != null && (itemPlaced is IOneLineBallastInterface || itemPlaced is IOneLineBallastZone))
                            {
                                IOneLineBallastZone itemPlacedBallastZone = GetObjectToDecorate(itemPlaced) as IOneLineBallastZone;

                                if (itemPlacedBallastZone.Parent is IOneLineProcessor
                                    && (itemPlacedBallastZone.Parent as IOneLineProcessor).EcosystemLoops.First(ecos => ecos.Zones.Contains(GetObjectToDecorate(itemPlaced) as IOneLineBallastZone)) == loop
                                    && colnIndex > 0)
                                {
                                    baseNumberOfLoads = portInfo.DestinationCellColumnIndexInPage - colnIndex;
                                    exitForLoop = true;
                                    if (baseNumberOfLoads == 1 && itemPlaced is IOneLineBallastInterface)
                                        baseNumberOfLoads = 0;//we exclude 1 intermediate loads when destSrcIndex is 1 and interface is 2 col interface
                                    break;

                                }
                            }
                        }

                        if (exitForLoop)
                            break;
                    }

                    // Both references are used only when no intermediate columns were counted and
                    // the destination is the first zone in a DBI device.
                    ReferenceType referenceType;
                    if (baseNumberOfLoads == 0 && IsFirstZoneInDBIDevice(connectionLine.ToDestination))
                    {
                        referenceType = ReferenceType.Both;
                    }
                    else
                    {
                        referenceType = ReferenceType.Page;
                    }


                    var distance = 0.3;//substract it from x value

                    // Adds the widths of the counted columns, walking left from the column before
                    // the destination and never including column 0. Example: destination column 4
                    // with baseNumberOfLoads 3 adds columns 3, 2 and 1 to the 0.3 base.
                    for (int index = portInfo.DestinationCellColumnIndexInPage - 1; baseNumberOfLoads > 0 && index > 0; baseNumberOfLoads--, index--)
                    {
                        distance += (page.Sections[portInfo.DestinationCellSectionIndexInPage].Columns[index].Width);
                    }
                    //If the connected loop and loop in which first zone is present are same, directly connect to the end (validation zone)
                    if (currentLoop == ballastLoop)
                    {
                        newpointsToZone.Add(new Point(pointsToZone.First().X + 0.2, pointsToZone.First().Y));
                    }
                    else
                    {
                        newpointsToZone.Add(new Point(ballastEnd.X - distance, pointsToZone[1].Y));

                    }

                    // The rest of the route reuses the second, third and last supplied points, so
                    // pointsToZone needs at least three.
                    newpointsToZone.Add(pointsToZone[1]);
                    newpointsToZone.Add(pointsToZone[2]);
                    newpointsToZone.Add(pointsToZone.Last());
                    // itemPlaced holds the last cell the scan examined, which may not be a
                    // matching zone.
                    var itemPlacedNotNull = itemPlaced != null;
                    AddConnectionToNextSectionOrPage(connectionLine, page, itemPlaced, currentLoop, newpointsToZone, pageList, itemPlacedNotNull);
                    // Finds the page that holds the source column. That page must exist, because
                    // its PageNumber is read for the continuation caption.
                    var pg = pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.FromCell.Value) >= 0).FirstOrDefault();
                    // Caption group 2 receives the breaker number and the continued-on page; group
                    // 3 receives the wrapped source name and an empty second line.
                    connectionLine.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.CircuitBreakerNumber));
                    connectionLine.AddGroupTextReplacement(2, "Text Line 2", VisualIdManager.GetManager().GetString(I18NStringKey.Cont, pg.PageNumber));
                    connectionLine.AddGroupTextReplacement(3, "Text Line 1", WrapText(connectionLine.FromSource.DisplayName, 60, 25));
                    connectionLine.AddGroupTextReplacement(3, "Text Line 2", string.Empty);
                    connLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, newpointsToZone.AsReadOnly(), referenceType, ConnectionLineType.Horizontal);

                }
                else
                {
                    // Outside the first row, only the third and last supplied points are kept,
                    // giving a plain page-referenced line.
                    newpointsToZone.Add(pointsToZone[2]);

                    newpointsToZone.Add(pointsToZone.Last());
                    connLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, newpointsToZone.AsReadOnly(), ReferenceType.Page, ConnectionLineType.Horizontal);
                }
            }
            else
            {

                // itemPlaced is still null on this path.
                AddConnectionToNextSectionOrPage(connectionLine, page, itemPlaced, currentLoop, pointsToZone, pageList, true);
                if (isConnFromPreviousSection)
                {
                    // The "From Page ###" placeholder is replaced with the from-section text, or
                    // with an empty string when isEmptyText is set.
                    var fromSectionNumberText = isEmptyText ? string.Empty : VisualIdManager.GetManager().GetString(I18NStringKey.FromSection);
                    AddToSectionReference(connectionLine, "From Page ###", fromSectionNumberText);
                }
                else
                {
                    // The returned line replaces connectionLine, so the zone check and the
                    // decorator below use the version that refers to the previous page number.
                    connectionLine = AddFromPageReference(page.PageNumber - 1, connectionLine, isEmptyText);
                }

                var ballastZone = connectionLine.ToDestination as IOneLineBallastZone;
                var pointsToZoneCount = pointsToZone.Count;
                // A remotely assigned zone under this parent type also gets a dashed line over the
                // last two points, added directly to the page.
                if (ballastZone != null && ballastZone.Parent is IOneLineGrafikEye && ballastZone.IsZoneRemotelyAssigned && pointsToZoneCount >= 2)
                {
                    var no = 2;
                    var remoteConnLine = GetDottedConnectionLineForRemoteZones(pointsToZone.GetRange(pointsToZoneCount - 2, no), connectionLine, LineType.Dashed);
                    page.AddConnection(remoteConnLine);
                }
                // Continuation lines carry both page and section references and use the UpRight
                // shape.
                connLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, pointsToZone.AsReadOnly(), ReferenceType.Page | ReferenceType.Section, ConnectionLineType.UpRight);
            }
            return connLine;
        }

    }
    
}
