/*
 * Builds the routed polyline for a DualUpRight connection from an output to a zone or switch leg,
 * and adds its decorated variants to the page. Both end points come from
 * ConnectionPointCalculator, using the row, column and section indexes of each end, and
 * DSizeConnectionHelper supplies a routing height. The line runs along that height to an X offset
 * set by gang position and wire index when that offset lies right of the source; otherwise it
 * takes a three-point route. The same point list feeds the sensor-input, line-driver/group-ballast
 * and wire-legend decorations added to the page, and also the returned decorator.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Animation;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer {
    public class DualUpRightConnectionLineCreator : ConnectionLineCreatorBase
    {
        internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            List<Point> drawingPoints = new List<Point>();

            IOneLineItem destinationItem = connectionLine.ToDestination;
        
            var referenceType = ReferenceType.Hot;

            ConnectionLineType eConnectionLineType = ConnectionLineType.DualUpRight;
            // Wire index and the optional gang position come from the calculator. Only the
            // destination type is overwritten below, so the source end is computed as a T
            // connection whatever type was returned.
            ConnectionTypeData cTD = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(destinationItem, connectionLine);
            cTD.destinationType = DestinationType.T; // T

            Point sourcePoint1 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, cTD);

            // The destination end always uses the D connection with wire index 1, whatever the
            // wire index that offsets the route.
            Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.D, 1)); // D1

            // A source control station holding any GQSTB device moves the destination end by a
            // fixed 0.05 along Y, and every later point that takes destinationPoint.Y inherits the
            // shift.
            if (connectionLine.FromSource is IOneLineControlStation fromControlStation && fromControlStation.ControlStationDevices.Any(d => d.DeviceClassType == DeviceClass.GQSTB))
            {
                destinationPoint.Y -= 0.05;
            }

            // Connection line to Zone/SwitchedLegs[For Devices] from Output

            // 1st Point (ireective of Gang Number)
            Point interMediatePoint1 = sourcePoint1;
            // Only Y changes here, so the first bend stays on the source's X and the first segment
            // runs straight along Y.
            interMediatePoint1.Y = DSizeConnectionHelper.GetIntermediatePointLocation(connectionEndPointIndexes, cTD, page, false);

            // 2nd Point
            int destCellColumnIndexInPage = connectionEndPointIndexes.DestinationCellColumnIndexInPage - DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage);
            // This point sits on the source row, in the destination column less the extra columns
            // the helper counts before it in that section. Its Y is discarded for the routing
            // height, so only X is kept.
            Point interMediatePoint2 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, destCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, null); // Same as Source's Y point
            interMediatePoint2.Y = interMediatePoint1.Y;
            if (cTD.gangPosition != null)
            {
                // With a gang position, X gains whole keypad spacings and then load spacings. For
                // example, gangPosition 2 and wire index 3 give 2 * SpaceBetweenTwoKeyPads + 2 *
                // SpaceBetweenTwoLoads; wire index 1 adds no load spacing.
                interMediatePoint2.X += cTD.gangPosition.Value * OneLineDrawingConstants.SpaceBetweenTwoKeyPads + (cTD.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }
            else
            {
                interMediatePoint2.X += (cTD.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }

            // 3rd Point
            Point interMediatePoint3 = new Point(interMediatePoint2.X, destinationPoint.Y);

            // Check 1: Whether the 2nd Point lies right of the 1st Point
            if (interMediatePoint2.X > interMediatePoint1.X)
            {
                // create IPhysicalDrawableObject
                drawingPoints.Add(sourcePoint1);
                // Five points: along Y to the routing height, across to the offset column, along Y
                // to the destination's height, then across to the destination end.
                drawingPoints.Add(interMediatePoint1); // 1st Point
                drawingPoints.Add(interMediatePoint2); // 2nd Point
                drawingPoints.Add(interMediatePoint3); // 3rd Point
                drawingPoints.Add(destinationPoint); // Destination Point
            }
            else
            {
                // create IPhysicalDrawableObject
                drawingPoints.Add(sourcePoint1);
                // When the offset column is not right of the source, the routing height and offset
                // are dropped: the line runs along Y from the source to the destination's height,
                // then straight across.
                drawingPoints.Add(new Point(interMediatePoint1.X, interMediatePoint3.Y)); // 1st Point
                drawingPoints.Add(destinationPoint);
            }

            // Check if the connectrion has SensorInput Number
            IConnectionLine sensorInputNumberConnectionLine = DSizeConnectionHelper2.DecorateConnectionLineWithSensorInputNumber(connectionLine, drawingPoints, -1, -1);

            // The three decorations below are all built from the same drawingPoints list, so the
            // list must be complete before the first of them.
            page.AddConnection(sensorInputNumberConnectionLine);

            //Add line for LineDriver & GroupBallast connections.
            IConnectionLine lineCurrentDriverOrGroupBallast = DSizeConnectionHelper2.DecorateConnectionLineForGroupBallastDriver(page, connectionEndPointIndexes, connectionLine, destinationItem, cTD, drawingPoints);

            page.AddConnection(lineCurrentDriverOrGroupBallast);

            //Add Line for Wire Legend
            IConnectionLine wireLegendConnectionLine = DSizeConnectionHelper2.GetDecoratedConnectionLineWithWireLegend(drawingPoints, connectionLine);

            page.AddConnection(wireLegendConnectionLine);

            // The plain route is returned tagged Hot and DualUpRight; unlike the three
            // decorations, it is not added to the page here.
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, drawingPoints.AsReadOnly(), referenceType, eConnectionLineType);
        }
    }
}
