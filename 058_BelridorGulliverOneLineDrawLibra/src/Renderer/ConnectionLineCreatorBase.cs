/*
 * Turns a logical connection line into drawn points on a page. A line that starts at a processor
 * is passed to UpRightConnectionLineCreator. Any other line is drawn as an L-shape from the
 * source's attach point to the destination cell. For those lines the page also receives two
 * decorated copies, one carrying the sensor input number and one the wire legend. The second
 * Connect overload is a virtual hook that returns the line unchanged in this base class.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class ConnectionLineCreatorBase
    {
        internal virtual IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {

            List<Point> connectionPoints = new List<Point>();
            var toDestination = connectionLine.ToDestination;
            IOneLineItem fromSource = connectionLine.FromSource;
            var referenceType = ReferenceType.NO_Reference;
            var connectionLineType = ConnectionLineType.Horizontal;
            // Processor sources skip everything below, so no decorated copies are added to the
            // page for them.
            if (fromSource is IOneLineProcessor)
            {
                return new ConnectionLinePhysicalPointsDecorator(connectionLine, new UpRightConnectionLineCreator().GetConnectionPointsForUpRight(pageList, page, connectionEndPointIndexes, connectionLine, true), referenceType, connectionLineType);
            }

            // The destination type is forced to T for the source point, while the destination
            // point below is requested with type D and wire 1.
            var attributeEssentials = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(toDestination, connectionLine);
            attributeEssentials.destinationType = DestinationType.T;
            var loadPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, attributeEssentials);
            //Last reference Tb.
            var reference2 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.D, 1));
            //First reference tb.
            var reference1 = new Point(loadPoint.X, reference2.Y);
            connectionPoints.Add(loadPoint);
            connectionPoints.Add(reference1);
            connectionPoints.Add(reference2);

            // The page receives both decorated copies as a side effect of this call. The decorator
            // returned below is built separately, and its WireLegend is left unset.
            var IRSensorDecoratedDestinationCell = DSizeConnectionHelper2.DecorateConnectionLineWithSensorInputNumber(connectionLine, connectionPoints, -1, -1 );
            page.AddConnection(IRSensorDecoratedDestinationCell);

            var wireDecoratedConenctionLine = DSizeConnectionHelper2.GetDecoratedConnectionLineWithWireLegend(connectionPoints, connectionLine);
            page.AddConnection(wireDecoratedConenctionLine);

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPoints.AsReadOnly(), referenceType, connectionLineType);
        }

        /// <summary>
        /// Base version returns the given line without change. It is virtual, so a derived class
        /// can replace it.
        /// </summary>
        internal virtual IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool isFromPreviousSection, bool isFirstConnection, int connectionWireIndex, ConnectionEndPointIndexes connectionEndPointIndexes)
        {
            return connectionLine;
        }
    }
}
