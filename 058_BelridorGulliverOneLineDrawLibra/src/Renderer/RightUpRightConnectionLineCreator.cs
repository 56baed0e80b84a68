/*
 * Routes a four-point wire from a source to a destination: right to a column near the destination,
 * vertical to the destination's height, then into the destination. The column is shifted by the
 * effective wire index so several wires to one destination stay apart. Three decorated copies of
 * the line are added to the page: sensor input numbering, device information for standalone
 * dimmers and switches, and a wire legend. A plain QSLink RightUpRight decorator is then returned
 * for the caller to handle.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class RightUpRightConnectionLineCreator : ConnectionLineCreatorBase
    {
        internal override IConnectionLine Connect(ReadOnlyCollection<Interfaces.IPage> pageList, Interfaces.IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            List<Point> points = new List<Point>();

            IOneLineItem oneLineDevice = connectionLine.ToDestination as IOneLineItem;

            IOneLineItem sourceOneLineItem = connectionLine.FromSource as IOneLineItem;

            ReferenceType referenceType = ReferenceType.QSLink;
            ConnectionLineType connectionLineType = ConnectionLineType.RightUpRight;

            // The helper picks the wire index for this destination, and the destination type is
            // then forced to R for locating the source point.
            ConnectionTypeData connectionLineTypeData = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(oneLineDevice, connectionLine);
            connectionLineTypeData.destinationType = DestinationType.R;

            // Step 1: Find the source point
            Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, connectionLineTypeData);

            // Step 2: Find the Destination point
            Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.D));

            // Step 3: Find the point in between
            Point inBetweenSourceAndDestination = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, null);
            // A wire index equal to SensorIndexOne gives no shift; each step above it moves the
            // column right by one SpaceBetweenTwoLoads.
            inBetweenSourceAndDestination.X += (connectionLineTypeData.connectionLineWireIndex - OneLineDrawingConstants.SensorIndexOne) * OneLineDrawingConstants.SpaceBetweenTwoLoads; //We are doing this to shift the load destination points so that connection lines will not overlap
            // Takes the source Y so the first segment is horizontal.
            inBetweenSourceAndDestination.Y = sourcePoint.Y;

            // Same X as the previous point and the destination's Y, so this segment is vertical.
            Point secondPointBetweenSourceAndDestination = new Point(inBetweenSourceAndDestination.X, destinationPoint.Y);

            // Final Step: we can have 2 source points and 2 destination points in the scenario that we are moving from the above section: we will only implement the first. We might be connecting the non titled source points
            points.Add(sourcePoint);
            points.Add(inBetweenSourceAndDestination);
            points.Add(secondPointBetweenSourceAndDestination);
            points.Add(destinationPoint);

            // Each of the three decorations wraps the original connectionLine and the same points
            // rather than the previous decoration, and each is added to the page separately.
            IConnectionLine dimmerLineConnection = DSizeConnectionHelper2.DecorateConnectionLineWithSensorInputNumber(connectionLine, points, -1, -1);
            page.AddConnection(dimmerLineConnection);

            dimmerLineConnection = DSizeConnectionHelper2.AddDeviceInformationOverConnectionLineForStandaloneDimmerAndSwitch(connectionLine, points);
            page.AddConnection(dimmerLineConnection);

            dimmerLineConnection = DSizeConnectionHelper2.GetDecoratedConnectionLineWithWireLegend(points, connectionLine);
            page.AddConnection(dimmerLineConnection);


            // The returned line is not added to the page here.
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), referenceType, connectionLineType);
        }
    }
}
