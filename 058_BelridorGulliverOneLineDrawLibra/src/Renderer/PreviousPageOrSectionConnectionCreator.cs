/*
 * Routes a load wire that enters the page from a previous page or section to its destination
 * device. Connect starts the wire at the page margin and runs it horizontally to a source point
 * offset by the wire index. It then moves vertically to the destination level and runs on to the
 * destination, with two extra bends when the destination is a sensor group or a Pico control
 * station. Finally it tags the wire with a section or page reference, adds group-ballast and
 * sensor-input decorated lines to the page, and returns the wire wrapped with its physical points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    class PreviousPageOrSectionConnectionCreator : ConnectionLineCreatorBase
    {
        internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool isFromPreviousSection, bool isFirstConnection, int connectionWireIndex, ConnectionEndPointIndexes connectionEndPointIndexes)
        {

            var physicalPoints = new List<Point>();
            var destination = connectionLine.ToDestination;
            var source = connectionLine.FromSource;
            var connectionLineType = ConnectionLineType.RightUpRight;
            var numberOfBend = ReferenceType.RU;
            var connectionTypeData = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(destination, connectionLine);
            // The wire index comes from the calculator, but the destination type is always set to
            // R here.
            connectionTypeData.destinationType = DestinationType.R;

            int NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn = DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage);
            // Extra interface or ELCD columns before the destination are taken off the column
            // index, unless there are more of them than the index itself.
            int column = (connectionEndPointIndexes.DestinationCellColumnIndexInPage >= NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn) ? connectionEndPointIndexes.DestinationCellColumnIndexInPage - NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn : connectionEndPointIndexes.DestinationCellColumnIndexInPage;
            var Sourcepoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, column, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, null);
            double heightAbove = DSizeConnectionHelper2.GetHeightAboveCurrentSection(connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, connectionLine);

            Sourcepoint.X += connectionWireIndex * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            // Each later wire sits one spacing further right and one spacing lower, so parallel
            // wires do not overlap. E.g. wire index 3 lies 3 spacings right and 2 spacings below
            // wire index 1.
            Sourcepoint.Y = OneLineDrawingConstants.DPageTopLeftCellPointY - heightAbove - ((connectionWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads);

            // Start point at the from-page insertion X, level with the source point, so the first
            // segment is horizontal.
            var fromPageSourcePoint = new Point(DSizeConnectionHelper2.OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), Sourcepoint.Y);
            var destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.D, 1));

            // Vertical run from the source level to the destination level.
            var firstBendPoint = new Point(Sourcepoint.X, destinationPoint.Y);

            physicalPoints.Add(fromPageSourcePoint);
            physicalPoints.Add(Sourcepoint);

            // Sensor groups and Pico control stations are entered at their own row's level
            // instead, through two more bends.
            if (IsConnectedToPicoOrMullionSensor(destination))
            {
                double heightAboveDestinationRowAndSection = DSizeConnectionHelper2.GetHeightAboveCurrentRowAndSection(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, page, connectionLine);
                firstBendPoint = new Point(Sourcepoint.X, OneLineDrawingConstants.DPageTopLeftCellPointY - heightAboveDestinationRowAndSection);
                var destinationDeviceControlStationIndex = connectionLine.ToGanagedIndex;
                var oneLineControlstation = destination as IOneLineControlStation;
                if (oneLineControlstation is not null)
                {
                    // The targeted device's position among the active devices is mirrored in the
                    // reversed active list, and that device's index in the full list becomes the
                    // terminal. E.g. with active devices a, b, c, targeting a picks c.
                    var currentControlStationAssignedDeviceIndex = oneLineControlstation.ActiveControlStationDevices.ToList().IndexOf(oneLineControlstation.ControlStationDevices[connectionLine.ToGanagedIndex]);
                    destinationDeviceControlStationIndex = oneLineControlstation.ControlStationDevices.IndexOf(oneLineControlstation.ActiveControlStationDevices.Reverse().ToList()[currentControlStationAssignedDeviceIndex]);
                }
                // Terminal numbers start at 1, hence the + 1.
                destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.T, destinationDeviceControlStationIndex + 1));
                if (oneLineControlstation is not null && connectionLine.LineType == LineType.Dashed)
                {
                    // Dashed lines to control stations end with Y increased by 0.22.
                    destinationPoint.Y += 0.22;
                }

                // Horizontal run at the bend level to the destination's X, followed by a vertical
                // run into the destination.
                var secondBendDestinationPoint = new Point(destinationPoint.X, firstBendPoint.Y);
                physicalPoints.Add(firstBendPoint);
                physicalPoints.Add(secondBendDestinationPoint);
                physicalPoints.Add(destinationPoint);
            }
            else
            {
                physicalPoints.Add(firstBendPoint);
                physicalPoints.Add(destinationPoint);
            }


            if (isFromPreviousSection)
            {
                // Only the first wire of the group carries the load-connections label; the
                // reference text is the fixed "From Page ###".
                string label = isFirstConnection ? VisualIdManager.GetManager().GetString(I18NStringKey.VID24452_Load_Connections, ReportUtilities.ReportCultureInfo) : string.Empty;
                DSizeConnectionHelper2.AddToSectionReference(connectionLine, @"From Page ###", label);
            }
            else
            {
                // Wires from another page get a page reference; the last argument is true for
                // every wire except the first.
                connectionLine = DSizeConnectionHelper2.AddFromPageReference(pageList, connectionLine, !isFirstConnection);
            }
            // Both decorated lines are added to the page, while the returned object wraps
            // connectionLine with the computed points.
            IConnectionLine connection = DSizeConnectionHelper2.DecorateConnectionLineForGroupBallastDriver(page, connectionEndPointIndexes, connectionLine, destination, connectionTypeData, physicalPoints);
            page.AddConnection(connection);
            IConnectionLine connectionLineDecorator = DSizeConnectionHelper2.DecorateConnectionLineWithSensorInputNumber(connectionLine, physicalPoints, -1, -1);
            page.AddConnection(connectionLineDecorator);
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPoints.AsReadOnly(), numberOfBend, connectionLineType);
        }

        private bool IsConnectedToPicoOrMullionSensor(IOneLineItem destination)
        {
            var destionationAsSensor = destination as OneLineSensorGroup;
            var destinationAsControlStation = destination as IOneLineControlStation;
            // True for any sensor group, but true for a control station only when it is Pico.
            return destionationAsSensor is not null || (destinationAsControlStation is not null && destinationAsControlStation.IsPico);
        }
    }
}
