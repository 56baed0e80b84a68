/*
 * Builds the bend-point lists for wiring lines drawn on a letter-size page, converting grid cells
 * plus load-wire factors into physical points through ConnectionPointCalculator.
 * GetConnectionPoints is the shared building block: each call appends a pair of points to the
 * caller's list, and the route methods chain calls so that every leg starts where the previous one
 * ended. GetConnectionPointsForDualUpRight picks its row and wire factors from the source and
 * destination item types. It then adds the finished line to the page, plus a dashed overlay for
 * remote zones, before a last remote-zone and ganged adjustment of the returned list.
 * GetConnectionPointsForRightDown routes control-station sensors through a device row and records
 * a from-page reference.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// Routes a line in two legs: along the source row to a turn column, then along the
        /// destination row into the destination cell.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForDualUpRight(IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            var points = new List<Point>();
            int toGanagedIndex = connectionLine.ToGanagedIndex;
            IOneLineItem fromSource = connectionLine.FromSource;
            IOneLineItem toDestination = connectionLine.ToDestination;
            // num is the horizontal factor for the start point and first leg; num2 starts as a
            // copy of it and later becomes the horizontal factor where the second leg begins.
            double num = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(toDestination, fromSource);
            Point startPoint = GetStartPoint(fromSource, toDestination, connectionEndPointIndexes, num);
            int rowIndexInPage = connectionEndPointIndexes.SourceCellRowIndexInPage;
            double num2 = num;
            double verticalLoadWire = OneLineDrawingConstants.GrafikEyeBallastZoneLoadWire;

            // The start point is already computed and num2 already copied, so this offset only
            // moves the first leg's horizontal position.
            if (fromSource.OneLineItemType == OneLineItemType.IOneLineContactClosureInterface)
            {
                num += OneLineDrawingConstants.ContactClosureInterfaceHorizontalOffset;
            }

            // Device sources route just above the device row, except toward triac zones and power
            // boosters; num2 is clamped to BallastZoneLoop1LoadWire, and hitting the clamp also
            // switches the vertical wire to StartIndex.
            if (fromSource.OneLineItemType == OneLineItemType.IOneLineDevice && !(toDestination is IOneLineTriacZone)
                && !(toDestination is IOneLinePowerBooster))
            {
                rowIndexInPage = OneLineDrawingConstants.DeviceRowIndex - 1;
                verticalLoadWire = OneLineDrawingConstants.FirstLoadWire;

                if (num2 >= OneLineDrawingConstants.BallastZoneLoop1LoadWire)
                {
                    verticalLoadWire = OneLineDrawingConstants.StartIndex;
                    num2 = OneLineDrawingConstants.BallastZoneLoop1LoadWire;
                }
            }

            // Holds the destination as a sensor, or null when it is not one; the branches below
            // test only for wired sensors.
            var ballastZone = toDestination as IOneLineSensor;

            // The first matching branch wins, so the final else-if can still replace the
            // device-case vertical wire unless the destination is a switch leg, ballast zone or
            // ballast interface.
            if (fromSource.OneLineItemType == OneLineItemType.SensorInterface)
            {
                rowIndexInPage = OneLineDrawingConstants.DeviceRowIndex - 1;
                verticalLoadWire = OneLineDrawingConstants.FirstLoadWire;
            }
            else if (fromSource is IOneLineContactClosureInterface && ballastZone != null && !ballastZone.IsWireLess)
            {
                // For example, with VerticalLoadWireCount 10, num2 3 and
                // SecondColumnStartPointHorizontalFactor 1, the vertical wire is 20 - 3 - 1 = 16.
                verticalLoadWire = (OneLineDrawingConstants.VerticalLoadWireCount * 2) - num2 - OneLineDrawingConstants.SecondColumnStartPointHorizontalFactor;
            }
            else if (fromSource is IOneLineQSM && ballastZone != null && !ballastZone.IsWireLess)
            {
                verticalLoadWire = OneLineDrawingConstants.VerticalLoadWireCount - num2;
            }
            else if (!(toDestination is IOneLineSwitchLeg) && !(toDestination is IOneLineBallastZone) && !(toDestination is IOneLineBallastInterface))
            {
                verticalLoadWire = OneLineDrawingConstants.VerticalLoadWireCount - num2;
            }

            // GrafikEye destinations use half of the count-minus-num2 vertical wire, and num2 is
            // recomputed from num, so any contact-closure offset carries into the second leg here.
            if (toDestination.OneLineItemType == OneLineItemType.IOneLineGrafikEye)
            {
                verticalLoadWire = OneLineDrawingConstants.VerticalLoadWireCount - num2;
                
                verticalLoadWire /= 2;

                num2 = num - OneLineDrawingConstants.LoadConnectionLineForEcoSystem;
            }

            if (IsStandaloneDimmerOrSwitch(fromSource))
            {
                num2 -= OneLineDrawingConstants.LoadConnectionOffsetForDimmers;
            }

            points.Add(startPoint);
            int num3 = 0;

            // Scans the destination column in its section for a switch leg whose ballast interface
            // is XPJ, BMJ or BMJWBXORTVI, or for a triac zone that has boosters. Either one moves
            // the turn one column left of the destination.
            if (toDestination is IOneLineSwitchLeg || toDestination is IOneLineBallastZone || toDestination is IOneLineTriacZone || toDestination is IOneLinePowerBooster)
            {
                bool flag = false;
                bool flag2 = false;
                int columnIndexInPage = connectionEndPointIndexes.DestinationCellColumnIndexInPage;
                var pageSectionFromOneLineItem = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage];

                // The i + 1 <= RowEndIndex bound stops the scan before the RowEndIndex row itself.
                for (int i = pageSectionFromOneLineItem.RowStartIndex; i + 1 <= pageSectionFromOneLineItem.RowEndIndex; i++)
                {
                    var firstOrDefaultOneLineItem = page.GetFirstOrDefaultOneLineItem(i, columnIndexInPage);

                    if (firstOrDefaultOneLineItem != null)
                    {
                        if (firstOrDefaultOneLineItem.OneLineItemType == OneLineItemType.IOneLineSwitchLeg)
                        {
                            var objectOfType = firstOrDefaultOneLineItem.GetObjectOfType<IOneLineSwitchLeg>();

                            flag = objectOfType.OneLineBallastInterface != null && (objectOfType.OneLineBallastInterface.IsXPJ
                                || objectOfType.OneLineBallastInterface.IsBMJ || objectOfType.OneLineBallastInterface.IsBMJWBXORTVI);

                            // A switch leg without a matching interface does not end the scan; a
                            // matching one ends it with flag set.
                            if (!flag)
                            {
                                continue;
                            }

                            break;
                        }

                        // A booster decorator sets the vertical wire and ends the scan but does
                        // not set flag2, so it shifts the turn column only if an earlier row
                        // already did.
                        if (firstOrDefaultOneLineItem is PowerBoosterDecorator && !IsStandaloneDimmerOrSwitch(fromSource))
                        {
                            verticalLoadWire = GetVerticalFactor(firstOrDefaultOneLineItem.GetObjectOfType<IOneLinePowerBooster>(), fromSource, num);

                            break;
                        }

                        var ishasBoosterPowerSupply = firstOrDefaultOneLineItem.GetObjectOfType<IOneLineTriacZone>();

                        // The scan keeps going after this match, so the last booster-bearing triac
                        // zone found sets the vertical wire.
                        if (ishasBoosterPowerSupply != null && ishasBoosterPowerSupply.PowerBoosters != null && (ishasBoosterPowerSupply.PowerBoosters).Count > 0)
                        {
                            verticalLoadWire = GetVerticalFactor(ishasBoosterPowerSupply, fromSource, num);

                            flag2 = true;
                        }
                    }
                }

                if (flag | flag2)
                {
                    num3 = 1;
                }
            }

            // First leg: both points lie on rowIndexInPage, from the source column to the turn
            // column. Both legs use the source section index.
            GetConnectionPoints(connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage - num3,
                rowIndexInPage, rowIndexInPage, points, num, verticalLoadWire, num2, verticalLoadWire, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            // Second leg: from the turn column to the destination column on the destination row.
            // When num3 is 0 both columns are the same and the leg only changes height. The path
            // now has five points.
            GetConnectionPoints(connectionEndPointIndexes.DestinationCellColumnIndexInPage - num3, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellRowIndexInPage,
                points, num2, OneLineDrawingConstants.MiddleLoadWire, OneLineDrawingConstants.BlockConnectionLoadWire, OneLineDrawingConstants.MiddleLoadWire, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            // The wire legend is attached before the remote-zone and ganged adjustments below are
            // made to points.
            var connectionLineWithWireLegend = GetDecoratedConnectionLineWithWireLegend(points, connectionLine);

            page.AddConnection(connectionLineWithWireLegend);

            var ballastZonezone = connectionLine.ToDestination as IOneLineBallastZone;

            int count = points.Count;

            // A remotely assigned ballast zone under a GrafikEye whose zones are not all remote
            // also gets a dashed copy of the last segment. count is 5 here, so GetRange(3, 2)
            // takes the final two points.
            if (ballastZonezone != null && !ballastZonezone.IsAllBallastZoneOnParentAreRemote && ballastZonezone.Parent is IOneLineGrafikEye
                && ballastZonezone.IsZoneRemotelyAssigned && count >= 2)
            {
                int lineType2 = 2;
                connectionLineWithWireLegend = GetDottedConnectionLineForRemoteZones(points.GetRange(count - 2, lineType2), connectionLine, LineType.Dashed);
                page.AddConnection(connectionLineWithWireLegend);
            }

            var oneLineZone = connectionLine.ToDestination as IOneLineZone;

            // For zones placed as remote, the final point is pushed right by
            // ControlStationWireLegendStart unless a two-column interface zone sits in the current
            // column.
            if (oneLineZone != null && oneLineZone.PlaceAsRemoteZone && !IsTwoColumnInterfaceZonePlacedInCurrentColumn(page, connectionEndPointIndexes))
            {
                points[points.Count - 1] = new Point(points[points.Count - 1].X + OneLineDrawingConstants.ControlStationWireLegendStart, points[points.Count - 1].Y);
            }

            if (toGanagedIndex > 0)
            {
                points = AdjustConnectionLineForGangedItems(points).ToList();
            }

            return points.AsReadOnly();
        }

        /// <summary>
        /// Only computer-system sources with destination grid row 0, 2, 4 or 6 get a fixed
        /// constant. Any other row or source returns the incoming factor unchanged.
        /// </summary>
        private static double GetHorizontalLoadFactorForNetworkDiagram(IOneLineItem sourceDevice, double horizontalLoadFactor, ConnectionEndPointIndexes connectionEndPointIndexes)
        {
            if (sourceDevice is IOneLineComputerSystem)
            {
                switch (connectionEndPointIndexes.DestinationCellRowIndexInGrid)
                {
                    case 0:
                        horizontalLoadFactor = OneLineDrawingConstants.ComputerSystem1;

                        break;

                    case 2:
                        horizontalLoadFactor = OneLineDrawingConstants.ComputerSystem2;

                        break;

                    case 4:
                        horizontalLoadFactor = OneLineDrawingConstants.ComputerSystem3;

                        break;

                    case 6:
                        horizontalLoadFactor = OneLineDrawingConstants.ComputerSystem4;
                        break;
                }
            }

            return horizontalLoadFactor;
        }

        /// <summary>
        /// This sets LineType on the connectionLine passed in, which is the same instance the
        /// caller already decorated, before wrapping it with the given points as a horizontal
        /// reference.
        /// </summary>
        private static IConnectionLine GetDottedConnectionLineForRemoteZones(List<Point> points, IConnectionLine connectionLine, LineType connectionType)
        {
            connectionLine.LineType = connectionType;

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.Horizontal, ConnectionLineType.Horizontal);
        }

        /// <summary>
        /// Appends the start point, then one leg from the source column to the destination column
        /// that lies entirely on the destination row.
        /// </summary>
        private static void GetConnectionPointsForUpRight(ConnectionEndPointIndexes connectionEndPointIndexes, List<Point> points, double horizontalLoadWire, double verticalLoadWire, Point startPoint)
        {
            points.Add(startPoint);

            GetConnectionPoints(connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellRowIndexInPage, points,
                horizontalLoadWire, verticalLoadWire, 8d, verticalLoadWire, connectionEndPointIndexes.SourceCellSectionIndexInPage);
        }

        /// <summary>
        /// Both points are converted in the same section and appended start first, so consecutive
        /// calls form a continuous polyline.
        /// </summary>
        private static void GetConnectionPoints(int sourceColumnIndex, int destColumnIndex, int sourceRowIndex, int destRowIndex, List<Point> points,
            double horizontalLoadWire, double verticalLoadWire, double horizontalLoadWire2, double verticalLoadWire2, int sectionIndex)
        {
            var startPoint = ConnectionPointCalculator.GetPhysicalPoint(sourceRowIndex, sourceColumnIndex, horizontalLoadWire, verticalLoadWire, sectionIndex);

            var endPoint = ConnectionPointCalculator.GetPhysicalPoint(destRowIndex, destColumnIndex, horizontalLoadWire2, verticalLoadWire2, sectionIndex);

            points.Add(startPoint);

            points.Add(endPoint);
        }

        /// <summary>
        /// Draws three points: from beside the source cell, to a point on the device row, then down
        /// to the destination.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForRightDown(IOneLineItem sourceDevice, IOneLineItem destinationLoad,
            ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, ConnectionEndPointIndexes connectionEndPointIndexes,
            Dictionary<IOneLineSensor, int> multiGangIRSensors, int toGanagedIndex)
        {
            var points = new List<Point>();
            var connectionRowIndex = connectionEndPointIndexes.SourceCellRowIndexInPage - 1;
            // Each control-station row gets its own horizontal lane: for source row 3,
            // connectionRowIndex is 2, so the factor is 1 + 2 * GapBetweenControlStationDevice.
            var controlstationSensorHorizontalLoadFactor = 1 + connectionRowIndex * OneLineDrawingConstants.GapBetweenControlStationDevice;
            var devicePoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex
                - connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, controlstationSensorHorizontalLoadFactor, OneLineDrawingConstants.MiddleLoadWire, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            var destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                connectionEndPointIndexes.DestinationCellColumnIndexInPage, controlstationSensorHorizontalLoadFactor, OneLineDrawingConstants.ControlStationSensorVerticalLoadFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            var sourceStartPoint = LetterSizeDrawingHelper.GetPhysicalPointForCell(connectionEndPointIndexes.SourceCellRowIndexInPage,
                connectionEndPointIndexes.SourceCellColumnIndexInPage, PageSizeType);

            // The start keeps the source cell's X, shifted by FromConnectionStartX, but takes the
            // device point's Y, so the first segment is horizontal.
            sourceStartPoint.Y = devicePoint.Y;

            sourceStartPoint.X = sourceStartPoint.X + OneLineDrawingConstants.FromConnectionStartX;

            points.Add(sourceStartPoint);

            points.Add(devicePoint);

            points.Add(destinationPoint);

            // Sensors listed in multiGangIRSensors take their page reference from the stored
            // number; every other source is resolved against the page list.
            if (multiGangIRSensors.ContainsKey(connectionLine.FromSource as IOneLineSensor))
            {
                AddFromPageReference(multiGangIRSensors[connectionLine.FromSource as IOneLineSensor], connectionLine, false);
            }
            else
            {
                AddFromPageReference(pageList, connectionLine, false);
            }

            if (toGanagedIndex > 0)
            {
                points = AdjustConnectionLineForGangedItems(points).ToList();
            }

            return points.AsReadOnly();
        }
    }
}
