/*
 * Routes a connection from its source cell to its load cell, and adds extra lines to the page when
 * the load mixes emergency loads with the ELCD. The main route leaves the source's R1 point, runs
 * across to the destination's X and then along Y to its D1 point. A switch leg flagged as a mixed
 * emergency load, or a zone whose first child switch leg is flagged, gets one extra line from the
 * source's D1 point to the destination's D2 point. A zone that is also assigned on DVTV gets a
 * second line, from the source's R2 point to the destination's D1 point. The extra lines and the
 * wire-legend decoration are added to the page, and the main route is returned.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer {
    public class ELCDToLoadConnectionCreator : ConnectionLineCreatorBase
    {
        internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            IOneLineItem destinationItem = connectionLine.ToDestination;
            IOneLineItem sourceItem = connectionLine.FromSource;

            var referenceType = ReferenceType.Hot;
            // For a zone, only the first child switch leg decides, both for this flag and for DVTV
            // assignment; a switch leg uses its own flag.
            var connectionIsForMixedEmergencyLoadsWithELCD = (destinationItem is IOneLineSwitchLeg && ((IOneLineSwitchLeg)destinationItem).IsMixedEmergencyLoadWithELCD)
                || (destinationItem is IOneLineZone && ((IOneLineZone)destinationItem).ChildSwitchLegs[0].IsMixedEmergencyLoadWithELCD);
            // Switch-leg destinations are never treated as assigned on DVTV.
            var isAssignedOnDVTV = destinationItem is IOneLineZone && ((IOneLineZone)destinationItem).ChildSwitchLegs[0].IsAssignedOnDVTV;

            ConnectionLineType eConnectionLineType = ConnectionLineType.Horizontal;
            List<Point> drawingPoints = new List<Point>();

            // Calculate the Source Point
            Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
                connectionEndPointIndexes.SourceCellRowIndexInPage,
                connectionEndPointIndexes.SourceCellColumnIndexInPage,
                connectionEndPointIndexes.SourceCellSectionIndexInPage,
                page, new ConnectionTypeData(DestinationType.R, 1));

            // Calculate the destination point
            Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(
                connectionEndPointIndexes.DestinationCellRowIndexInPage,
                connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                page, new ConnectionTypeData(DestinationType.D, 1));

            // Calculate the middle point
            Point middlePoint = new Point(destinationPoint.X, sourcePoint.Y);

            // The middle point takes the destination's X and the source's Y, so the route is one
            // segment across and one along Y.
            drawingPoints.Add(sourcePoint);
            drawingPoints.Add(middlePoint); // 1st Point
            drawingPoints.Add(destinationPoint); // Destination Point

            // The extra lines go onto the page before the wire legend and leave drawingPoints and
            // the returned route unchanged.
            if (connectionIsForMixedEmergencyLoadsWithELCD)
            {
                //Create addition lines
                CreateConnectionLineForMixedEmergencyLoads(page, connectionEndPointIndexes, connectionLine, isAssignedOnDVTV);
                // The DVTV line is drawn only inside the mixed-emergency case, so DVTV assignment
                // alone adds nothing.
                if (isAssignedOnDVTV)
                {
                    CreateConnectionLineForDVTVtoMixedEmergencyLoads(page, connectionEndPointIndexes, connectionLine);
                }
            }

            //Add Line for Wire Legend
            IConnectionLine wireLegendConnectionLine = DSizeConnectionHelper2.GetDecoratedConnectionLineWithWireLegend(drawingPoints, connectionLine);

            page.AddConnection(wireLegendConnectionLine);

            // Returned tagged Hot and Horizontal; the extra lines use the decorator overload
            // without a reference type argument.
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, drawingPoints.AsReadOnly(), referenceType, eConnectionLineType);
        }

        private static void CreateConnectionLineForMixedEmergencyLoads(IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, bool isAssignedToDVTV)
        {
            List<Point> drawingPoints = new List<Point>();

            // Calculate the Top point
            Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
                    connectionEndPointIndexes.SourceCellRowIndexInPage,
                    connectionEndPointIndexes.SourceCellColumnIndexInPage,
                    connectionEndPointIndexes.SourceCellSectionIndexInPage,
                    page, new ConnectionTypeData(DestinationType.D, 1));
            // With DVTV assignment the upper end moves by a fixed 0.26 along Y; only the first
            // point moves, because the middle point takes just its X.
            if (isAssignedToDVTV)
            {
                sourcePoint.Y -= 0.26;
            }

            // Calculate the Bottom point
            Point destPoint = ConnectionPointCalculator.GetPhysicalPoint(
                    connectionEndPointIndexes.DestinationCellRowIndexInPage,
                    connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                    connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                    page, new ConnectionTypeData(DestinationType.D, 2));
            // Both extra lines end VerticalOffsetForMixedEmergencyLoadsWithELCD away from their
            // destination point: at D2 here, and at D1 in the DVTV line.
            destPoint.Y += OneLineDrawingConstants.VerticalOffsetForMixedEmergencyLoadsWithELCD;

            // Calculate the middle point
            Point middlePoint = new Point(sourcePoint.X, destPoint.Y);

            // The middle point takes the source's X and the destination's Y, so this line runs
            // along Y first and then across, the reverse of the main route.
            drawingPoints.Add(sourcePoint);
            drawingPoints.Add(middlePoint);
            drawingPoints.Add(destPoint);

            // Added straight to the page with type UpRightUpRightDown and the same underlying
            // connection line.
            page.AddConnection(new ConnectionLinePhysicalPointsDecorator(connectionLine, drawingPoints.AsReadOnly(), ConnectionLineType.UpRightUpRightDown));
        }

        private static void CreateConnectionLineForDVTVtoMixedEmergencyLoads(IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            List<Point> drawingPoints = new List<Point>();

            // Calculate the Top point
            Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
                    connectionEndPointIndexes.SourceCellRowIndexInPage,
                    connectionEndPointIndexes.SourceCellColumnIndexInPage,
                    connectionEndPointIndexes.SourceCellSectionIndexInPage,
                    page, new ConnectionTypeData(DestinationType.R, 2));

            // Calculate the Bottom point
            Point destPoint = ConnectionPointCalculator.GetPhysicalPoint(
                    connectionEndPointIndexes.DestinationCellRowIndexInPage,
                    connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                    connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                    page, new ConnectionTypeData(DestinationType.D, 1));
            // Same offset as the mixed-emergency line, but here it is applied to the destination's
            // D1 point, while the start is the source's R2 point.
            destPoint.Y += OneLineDrawingConstants.VerticalOffsetForMixedEmergencyLoadsWithELCD;

            // Calculate the middle point
            Point middlePoint = new Point(sourcePoint.X, destPoint.Y);

            drawingPoints.Add(sourcePoint);
            drawingPoints.Add(middlePoint);
            drawingPoints.Add(destPoint);

            // Also added directly to the page, independent of the main route and its points.
            page.AddConnection(new ConnectionLinePhysicalPointsDecorator(connectionLine, drawingPoints.AsReadOnly(), ConnectionLineType.UpRightUpRightDown));
        }
    }
}
