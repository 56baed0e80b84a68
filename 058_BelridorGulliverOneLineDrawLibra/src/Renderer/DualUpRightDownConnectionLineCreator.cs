/*
 * Builds the routed polyline for a connection whose destination may be a control station gang,
 * using the same bend logic as the DualUpRight creator but with no gang-position offset and no
 * page decorations. The source end is a T connection carrying the calculated wire index. The
 * destination end is a T connection on the destination gang, remapped so that gangs are counted in
 * reverse over the station's active devices. The route is returned tagged Vertical and Hot, and
 * nothing is added to the page.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer {
    internal class DualUpRightDownConnectionLineCreator : ConnectionLineCreatorBase
    {
        internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            IOneLineItem destinationItem = connectionLine.ToDestination;
            IOneLineItem sourceItem = connectionLine.FromSource;

            var referenceType = ReferenceType.Hot;

            ConnectionLineType eConnectionLineType = ConnectionLineType.Vertical;
            List<Point> drawingPoints = new List<Point>();

            ConnectionTypeData cTD = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(destinationItem, connectionLine);
            cTD.destinationType = DestinationType.T; // T

            // Calculate the Source Point
            Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
                connectionEndPointIndexes.SourceCellRowIndexInPage,
                connectionEndPointIndexes.SourceCellColumnIndexInPage,
                connectionEndPointIndexes.SourceCellSectionIndexInPage,
                page, cTD);

            // Destinations other than a control station keep ToGanagedIndex as their gang index.
            int destinationGangIndex = connectionLine.ToGanagedIndex;
            if (destinationItem is IOneLineControlStation)
            {
                IOneLineControlStation fromControlStation = destinationItem as IOneLineControlStation;
                // Remaps the gang by its position among active devices. With devices [A, B, C, D],
                // active [A, C, D] and ToGanagedIndex 0, A is active index 0; the reversed active
                // list gives D, and D's index 3 becomes the gang, so wire index 4 is used below.
                int wireIndex = fromControlStation.ActiveControlStationDevices.ToList().IndexOf(
                    fromControlStation.ControlStationDevices[connectionLine.ToGanagedIndex]);
                destinationGangIndex = fromControlStation.ControlStationDevices.IndexOf(
                    fromControlStation.ActiveControlStationDevices.Reverse().ToList()[wireIndex]);
            }

            // Calculate the destination point
            Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(
                connectionEndPointIndexes.DestinationCellRowIndexInPage,
                connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                page, new ConnectionTypeData(DestinationType.T, destinationGangIndex + 1));

            // Only dashed lines to a control station are shifted, by a fixed 0.22 along Y; solid
            // ones end at the computed gang point.
            if (destinationItem is IOneLineControlStation && connectionLine.LineType == LineType.Dashed)
            {
                // Shift to create the dotted line just above the Button Panel
                destinationPoint.Y = destinationPoint.Y + 0.22; // The Y location has to be moved Plus or Minus value from center of the MaskLight
            }

            // 1st Point
            Point interMediatePoint1 = sourcePoint;
            // Same routing height as the DualUpRight route, so the first segment stays on the
            // source's X.
            interMediatePoint1.Y = DSizeConnectionHelper.GetIntermediatePointLocation(connectionEndPointIndexes, cTD, page, false);

            // 2nd Point
            Point interMediatePoint2 = ConnectionPointCalculator.GetPhysicalPoint(
                connectionEndPointIndexes.SourceCellRowIndexInPage,
                connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                connectionEndPointIndexes.SourceCellSectionIndexInPage,
                page, null);// Same as Source's Y point
            // The column position here is the destination column as given, and only load spacing
            // offsets X: wire index 1 adds nothing, and wire index 3 adds two
            // SpaceBetweenTwoLoads.
            interMediatePoint2.Y = interMediatePoint1.Y;
            interMediatePoint2.X += (cTD.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads;

            // 3rd Point
            Point interMediatePoint3 = new Point(interMediatePoint2.X, destinationPoint.Y);

            // Check 1: Whether the 2nd Point lies right of the 1st Point
            if (interMediatePoint2.X > interMediatePoint1.X)
            {
                // create IPhysicalDrawableObject
                drawingPoints.Add(sourcePoint);
                // Five points when the offset column is right of the source: routing height,
                // across, along Y to the destination's height, then to the destination.
                drawingPoints.Add(interMediatePoint1); // 1st Point
                drawingPoints.Add(interMediatePoint2); // 2nd Point
                drawingPoints.Add(interMediatePoint3); // 3rd Point
                drawingPoints.Add(destinationPoint); // Destination Point
            }
            else
            {
                // create IPhysicalDrawableObject
                drawingPoints.Add(sourcePoint);
                // Otherwise the route runs along Y from the source to the destination's height,
                // then straight across.
                drawingPoints.Add(new Point(interMediatePoint1.X, interMediatePoint3.Y)); // 1st Point
                drawingPoints.Add(destinationPoint);
            }

            // Only the route is returned; no sensor, driver or wire-legend decorations are added
            // to the page.
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, drawingPoints.AsReadOnly(), referenceType, eConnectionLineType);
        }
    }
}
