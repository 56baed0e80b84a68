/*
 * Builds the five-corner path of a wire that leaves a source cell to the right, climbs, runs right
 * and drops onto a destination on the same page. Keypads and MITR sensor groups get a path whose
 * climb height and landing point depend on the destination and on which gang of a control station
 * is wired. Every other destination gets a path that turns up in the gap just right of the source
 * column. The page receives the line decorated with its sensor input number. The caller receives
 * the same corner points wrapped around the original line.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Draws right-up-right-down wires between two cells on one page, using the shared point
    /// calculators and the connection helpers.
    /// </summary>
    class RightUpRightDownConnectonLineCreator : ConnectionLineCreatorBase
    {
        #region Internal Methods

        /// <summary>
        /// Returns a decorator holding the points in drawing order: source side, first turn, climb
        /// top, crossing end, destination. As a side effect it adds a connection to the page, so
        /// calling it twice for one line adds that connection twice.
        /// </summary>
        internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, 
            IPage page,
            ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, 
            Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            IOneLineItem connectedToItem = connectionLine.ToDestination;
            IOneLineItem connectedFromItem = connectionLine.FromSource;

            ReferenceType referenceType = ReferenceType.None;

            ConnectionLineType connectionLineType = new ConnectionLineType();
            connectionLineType = ConnectionLineType.Vertical;

            List<Point> pointList = new List<Point>();
            OneLineSensorGroup sensorGroup = connectedToItem as OneLineSensorGroup;

            // Keypads and MITR sensor groups take the branch that lands on a specific gang
            // position. All other destinations land on the D connection point of the destination
            // cell.
            if (connectedToItem is IOneLineControlStation ||
                (sensorGroup != null && sensorGroup.SensorType == SensorTypes.MITRSensor))
            { // Check if the connecting item is a keypad

                // Calculated point where the load will connect to
                // 3rd Logic: Calculate  distance and intermediate point
                ConnectionTypeData connectionTypeData = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(connectedToItem, connectionLine);
                connectionTypeData.destinationType = DestinationType.R;

                Point point1 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                    connectionEndPointIndexes.SourceCellColumnIndexInPage,
                    connectionEndPointIndexes.SourceCellSectionIndexInPage,
                    page, connectionTypeData);


                // The first turn sits in the destination column on the source row, not beside the
                // source. Each wire index above 1 moves the turn one load spacing further right,
                // so wire index 3 shifts it by 2 × SpaceBetweenTwoLoads.
                Point point2 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                    connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                    connectionEndPointIndexes.SourceCellSectionIndexInPage,
                    page, null);

                point2.X += (connectionTypeData.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads;
                point2.Y = point1.Y;

                // 4th Logic: Calculate points to define the intermediate points of the connection line
                double intermediatePointLocation = DSizeConnectionHelper2.GetHeightAboveCurrentRowAndSection(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                    connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                    connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                    page,
                    connectionLine);

                // The climb ends at a Y worked out from the fixed top-left cell Y less a height
                // that depends on the destination's row, section and column.
                Point point3 = new Point(point2.X, OneLineDrawingConstants.DPageTopLeftCellPointY - intermediatePointLocation);

                // Calculated point where the load will connect to
                // 3rd Logic: Calculate  distance and intermediat point
                int controlStationDeviceIndex = connectionLine.ToGanagedIndex;
                IOneLineControlStation controlStation = connectedToItem as IOneLineControlStation;

                if (controlStation != null)
                {
                    // Maps the gang to its mirror among the active devices only. With active
                    // devices A, B and C at device indexes 0, 1 and 2, and ToGanagedIndex 0, A is
                    // at position 0. The reversed active list [C, B, A] gives C at position 0, so
                    // the landing uses device index 2, passed on as 3. The gang at ToGanagedIndex
                    // must itself be active, otherwise IndexOf returns -1 and the list indexer
                    // throws.
                    int index = controlStation.ActiveControlStationDevices.ToList().IndexOf(controlStation.ControlStationDevices[connectionLine.ToGanagedIndex]);
                    controlStationDeviceIndex = controlStation.ControlStationDevices.IndexOf(controlStation.ActiveControlStationDevices.Reverse().ToList<IOneLineControlStationDevice>()[index]);
                }

                Point point4 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                    connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                    connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                    page,
                    new ConnectionTypeData(DestinationType.T, (controlStationDeviceIndex + 1)));

                // Only dashed lines to a control station get this fixed downward nudge of the
                // landing point. Solid lines and sensor groups land unchanged.
                if (controlStation != null && connectionLine.LineType == LineType.Dashed)
                    point4.Y = point4.Y + 0.22;


                // The crossing runs horizontally at the climb height until it is straight above
                // the landing point, so the last segment is vertical.
                Point point5 = new Point(point4.X, point3.Y);

                pointList.Add(point1);
                pointList.Add(point2);
                pointList.Add(point3);
                pointList.Add(point5);
                pointList.Add(point4);
            }
            else
            {
                // Wire index is fixed at 1 here, so the offset below is (1 - 1) × spacing = 0. The
                // first turn therefore sits exactly at the left edge of the next column.
                ConnectionTypeData connectionTypeData = new ConnectionTypeData(DestinationType.R, 1);
                Point point1 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                    connectionEndPointIndexes.SourceCellColumnIndexInPage,
                    connectionEndPointIndexes.SourceCellSectionIndexInPage,
                    page, connectionTypeData);

                // The start Y is replaced with the helper's lower intermediate location (flag
                // true). The climb end below uses the same helper with flag false.
                point1.Y = DSizeConnectionHelper.GetIntermediatePointLocation(connectionEndPointIndexes, connectionTypeData, page, true);

                Point point4 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                    connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                    connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                    page,
                    new ConnectionTypeData(DestinationType.D, 1));


                Point point2 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                    connectionEndPointIndexes.SourceCellColumnIndexInPage + 1,
                    connectionEndPointIndexes.SourceCellSectionIndexInPage,
                    page, null);
                point2.X += (connectionTypeData.connectionLineWireIndex - 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads;
                point2.Y = point1.Y;
                Point point3 = new Point(point2.X, DSizeConnectionHelper.GetIntermediatePointLocation(connectionEndPointIndexes, connectionTypeData, page, false));
                Point point5 = new Point(point4.X, point3.Y);

                pointList.Add(point1);
                pointList.Add(point2);
                pointList.Add(point3);
                pointList.Add(point5);
                pointList.Add(point4);
            }

            // The -1 arguments are passed for both extra values the helper takes. Only this
            // decorated copy is stored on the page.
            IConnectionLine decoratedConnectionLine = DSizeConnectionHelper2.DecorateConnectionLineWithSensorInputNumber(connectionLine,
                pointList,
                -1,
                -1);

            page.AddConnection(decoratedConnectionLine);

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, pointList.AsReadOnly(), referenceType, connectionLineType);
        }

        #endregion // Internal Methods
    }
}
