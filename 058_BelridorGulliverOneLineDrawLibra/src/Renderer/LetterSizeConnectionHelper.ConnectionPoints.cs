/*
 * Chooses a drawing shape for one wiring connection on a page and turns it into a list of physical
 * corner points. The result is wrapped, with a reference type and the shape, in a
 * ConnectionLinePhysicalPointsDecorator. DecorateConnectionsWithConnectionPoints is the entry
 * point: it builds one ConnectionEndPointIndexes from the page and the connection, asks
 * GetConnectionLineType for the shape, and hands the same indexes to one per-shape point builder.
 * The builders scale grid and page row, column and section indexes by OneLineDrawingConstants
 * factors. Several of them also call page.AddConnection as a side effect to place disconnect
 * markers, processor-link sections or T-tap copies, and ganged destinations get a final point
 * adjustment.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// Returns a decorated connection for every shape. The Horizontal case returns whatever its
        /// helper builds, which may carry a wire legend or a T-tap reference. Every other case
        /// wraps the computed points together with the shape that was chosen.
        /// </summary>
        internal static IConnectionLine DecorateConnectionsWithConnectionPoints(ReadOnlyCollection<IPage> pageList,
            IPage page, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            ReadOnlyCollection<Point> connectionPoints = null;
            // The indexes are computed once and shared by the shape choice and by every builder,
            // so all of them agree on the source and destination rows, columns and sections.
            ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, connectionLine);
            IOneLineItem destinationLoad = connectionLine.ToDestination;
            IOneLineItem sourceDevice = connectionLine.FromSource;
            ConnectionLineType connectionLineType = GetConnectionLineType(destinationLoad, sourceDevice,
                page, indexes);

            // Stays Horizontal for every shape except RightDown, which is the only case that
            // overrides it.
            ReferenceType referenceType = ReferenceType.Horizontal;
            switch (connectionLineType)
            {
                case ConnectionLineType.UpRight:
                    connectionPoints = GetConnectionPointsForUpRight(pageList, page, indexes,
                        connectionLine);
                    break;
                case ConnectionLineType.UpLeft:
                    connectionPoints = GetConnectionPointsForUpLeft(sourceDevice, destinationLoad, page, indexes,
                        connectionLine.ToGanagedIndex);
                    break;
                case ConnectionLineType.DualUpRight:
                    connectionPoints = GetConnectionPointsForDualUpRight(page, indexes, connectionLine);
                    break;
                case ConnectionLineType.RightUpRight:
                    connectionPoints = GetConnectionPointsForRightUpRight(sourceDevice, destinationLoad, page,
                        indexes, connectionLine);
                    break;
                case ConnectionLineType.UpRightControlSationSensor:
                    connectionPoints = GetConnectionPointsForUpRightControlSationSensor(page, indexes, connectionLine);
                    break;
                case ConnectionLineType.DualUpRightControlSationSensor:
                    connectionPoints = GetConnectionPointsForDualUpRightControlSationSensor(page, indexes,
                        connectionLine);
                    break;
                // Returns from inside the switch instead of breaking, because the horizontal
                // helpers already produce a complete IConnectionLine rather than a bare list of
                // points.
                case ConnectionLineType.Horizontal:
                    IConnectionLine connection;
                    bool bAddtoPage = true;
                    if (sourceDevice.OneLineItemType == OneLineItemType.ProcessorLink)
                    {
                        connection = GetConnectionPointsForHorizontalProcessorLink(sourceDevice, destinationLoad,
                            page, pageList, indexes, connectionLine);
                        // A processor link whose destination lies more than two grid columns to
                        // the right of its source is not given the T-tap copy below. For example,
                        // source column 1 and destination column 4 differ by 3, which blocks it. A
                        // difference of 2 still allows it.
                        if (indexes.DestinationCellColumnIndexInGrid - indexes.SourceCellColumnIndexInGrid > 2)
                        {
                            bAddtoPage = false;
                        }
                    }
                    else
                    {
                        connection = GetConnectionPointsForHorizontal(sourceDevice, destinationLoad, page, indexes,
                            connectionLine);
                    }

                    // For a single T-tap destination, the plain connection is put on the page and
                    // a second decorator is returned. That second decorator reuses the same points
                    // under the TTapDisconnect reference. This relies on the helper having
                    // returned a ConnectionLinePhysicalPointsDecorator, so that its Points can be
                    // read.
                    if (connection.ToDestination is IOneLineDevice &&
                        (connection.ToDestination as IOneLineDevice).IsSingleTTapDevice && bAddtoPage)
                    {
                        page.AddConnection(connection);
                        return new ConnectionLinePhysicalPointsDecorator(connection,
                            (connection as ConnectionLinePhysicalPointsDecorator).Points, ReferenceType.TTapDisconnect,
                            ConnectionLineType.Horizontal);
                    }
                    else
                    {
                        return connection;
                    }
                case ConnectionLineType.RightDown:
                    connectionPoints = GetConnectionPointsForRightDown(sourceDevice, destinationLoad, pageList,
                        page, connectionLine, indexes, multiGangIRSensors, connectionLine.ToGanagedIndex);
                    referenceType = ReferenceType.RightDown;
                    break;
                case ConnectionLineType.UPLeftUpRight:
                    connectionPoints = GetConnectionPointsForUpRightFromControlStation(sourceDevice, destinationLoad, page,
                        indexes, multiGangIRSensors, connectionLine.ToGanagedIndex);
                    break;
                case ConnectionLineType.Vertical:
                    connectionPoints = GetConnectionPointsForVertical(sourceDevice, destinationLoad, page, indexes);
                    break;
                case ConnectionLineType.RightUpRightDown:
                    connectionPoints = GetConnectionPointsForRightUpRightDown(page, indexes, connectionLine);
                    break;
                default:
                    // An unrecognised shape still yields a decorator, but with no points.
                    connectionPoints = new List<Point>().AsReadOnly();
                    break;
            }
            
            return new ConnectionLinePhysicalPointsDecorator(connectionLine,
                connectionPoints, referenceType, connectionLineType);
        }

        

        /// <summary>
        /// Builds a five-point path: the start point, a short horizontal step, a vertical run, a
        /// horizontal run across the grid columns, then a vertical run to the destination row. Each
        /// leg reuses the X or Y of the previous point, so every leg is straight.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForRightUpRightDown(IPage page,
            ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            List<Point> points = new List<Point>();
            IOneLineItem sourceCell = connectionLine.FromSource;
            IOneLineItem destCell = connectionLine.ToDestination;

            Point p1 = GetStartPoint(sourceCell, destCell, connectionEndPointIndexes,
                OneLineDrawingConstants.TotalLoadsInOneColumnForESN);
            Point p2 = new Point(p1.X + OneLineDrawingConstants.HorizontalFactorForPartitionPowerSupplyUpTurn, p1.Y);
            // The first vertical leg grows with the source's grid row. Row 0 moves only by the
            // first-row factor, and row 2 adds twice the per-row factor on top of it.
            Point p3 = new Point(p2.X,
                p2.Y + OneLineDrawingConstants.VerticalFactorForFirstRowForPartitionPowerSupply + OneLineDrawingConstants.VerticalFactorForSecondRowOnwardsForPartitionPowerSupply * connectionEndPointIndexes.SourceCellRowIndexInGrid);
            double horizontalFactor = OneLineDrawingConstants.HorizontalFactorForSecondColumnOnwardsForPartitionPowerSupply;
            OneLineSensor sensor = destCell as OneLineSensor;
            // Reads only the first entry of DevicesConnectedTo, so a sensor destination must have
            // at least one connected device. When that device is a contact-closure load, the
            // per-column spacing switches to its own constant.
            if (sensor != null && sensor.DevicesConnectedTo[0].OneLineItemType == OneLineItemType.CCLoad)
            {
                horizontalFactor = OneLineDrawingConstants.VerticalLoadWireForContactClosureInterfacePartitionPowerSupply;
            }
            
            // The horizontal run is the first-column factor plus one spacing for each column
            // strictly between the two ends. Source column 2 and destination column 5 give 5 - 2 -
            // 1 = 2 extra spacings, while adjacent columns add none.
            Point p4 = new Point(p3.X + OneLineDrawingConstants.HorizontalFactorForFirstColumnForPartitionPowerSupply + horizontalFactor * (connectionEndPointIndexes.DestinationCellColumnIndexInGrid - connectionEndPointIndexes.SourceCellColumnIndexInGrid - 1), p3.Y);
            // The last leg keeps p4.X and moves back by the zone offset plus one per-row factor
            // for each destination grid row.
            Point p5 = new Point(p4.X, p4.Y - OneLineDrawingConstants.ESNZeroToTenSwitchedZoneOffSet - connectionEndPointIndexes.DestinationCellRowIndexInGrid * OneLineDrawingConstants.VerticalFactorForSecondRowOnwardsForPartitionPowerSupply);

            points.Add(p1);
            points.Add(p2);
            points.Add(p3);
            points.Add(p4);
            points.Add(p5);

            return points.AsReadOnly();
        }
        

        

        /// <summary>
        /// Picks the vertical route from the source's item type. FSI modules produce a four-point
        /// bracket and the other cases produce a two-point line. A source that matches no branch,
        /// or an FSI module with any other destination type, returns an empty list.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForVertical(IOneLineItem sourceDevice,
            IOneLineItem destinationLoad, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes)
        {
            List<Point> points = new List<Point>();
            
            if (sourceDevice.OneLineItemType == OneLineItemType.FSIModule)
            {
                if (destinationLoad.OneLineItemType == OneLineItemType.FireAlarmControlPanelInput)
                {
                    Point point1 = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                        8d);
                    // The bracket steps sideways by XFactor, runs vertically, then steps back by
                    // the same XFactor, so point4 ends at point1's X.
                    Point point2 = new Point(point1.X - OneLineDrawingConstants.FireAlarmControlPanelXFactor,
                        point1.Y);
                    Point point3 = new Point(point2.X,
                        point2.Y - OneLineDrawingConstants.FireAlarmControlPanelPoint2YFactor);
                    Point point4 = new Point(point3.X + OneLineDrawingConstants.FireAlarmControlPanelXFactor,
                        point3.Y);

                    points.Add(point1);
                    points.Add(point2);
                    points.Add(point3);
                    points.Add(point4);
                }
                
                // Uses the same bracket shape with the sense-voltage constants. Because a
                // destination has only one item type, at most one of the two FSI branches adds
                // points.
                if (destinationLoad.OneLineItemType == OneLineItemType.SenseVoltageInput)
                {
                    Point point1 = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                        8d);
                    Point point2 = new Point(point1.X - OneLineDrawingConstants.SenseVoltageInputXFactor,
                        point1.Y);
                    Point point3 = new Point(point2.X,
                        point2.Y - OneLineDrawingConstants.SenseVoltageInputPoint2YFactor);
                    Point point4 = new Point(point3.X + OneLineDrawingConstants.SenseVoltageInputXFactor,
                        point3.Y);

                    points.Add(point1);
                    points.Add(point2);
                    points.Add(point3);
                    points.Add(point4);
                }
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.PhotocellModuleBLC4 ||
                     IsPhotocellPkgSensor(sourceDevice))
            {
                Point point1 = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                    OneLineDrawingConstants.BlockConnectionLoadWire);
                // Y is filled in just below, and point2 always keeps point1's X, so the line is
                // purely vertical.
                Point point2 = new Point(point1.X, 0);
                if (sourceDevice.OneLineItemType == OneLineItemType.PhotocellModuleBLC4)
                {
                    // For the BLC4 module, the end Y comes straight from the destination cell's
                    // physical point in page coordinates, using the middle load-wire vertical
                    // factor.
                    point2.Y = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                        OneLineDrawingConstants.BlockConnectionLoadWire,
                        OneLineDrawingConstants.MiddleLoadWire,
                        connectionEndPointIndexes.DestinationCellSectionIndexInPage).Y;
                }
                else
                {
                    // For photocell packages, the length grows with the rows between the two
                    // cells. Source row 1 and destination row 3 give 3 - 1 - 1 = 1 base factor
                    // plus the fixed offset, while adjacent rows give only the offset.
                    point2.Y = point1.Y -
                               (OneLineDrawingConstants.BaseVerticalFactorForSensorPowerSupply *
                                (connectionEndPointIndexes.DestinationCellRowIndexInPage -
                                 connectionEndPointIndexes.SourceCellRowIndexInPage - 1) + OneLineDrawingConstants.VerticalOffestForSensorPowerSupply);
                }

                // This shifts only the start point, after point2 has already been derived from the
                // unshifted point1, so the end point does not move with it.
                if (IsPhotocellPkgSensor(sourceDevice))
                {
                    point1.Y += OneLineDrawingConstants.OutdoorPhotoCellLineVerticalFactor;
                }

                points.Add(point1);
                points.Add(point2);
            }
            else if (sourceDevice is IOneLineSensor && destinationLoad is IOneLineSensor sensor &&
                     sensor.IsLastSiblingWithoutPowerSupply)
            {
                // For a sensor feeding the last sibling sensor that has no power supply, both ends
                // are taken from the cells' physical points in page coordinates.
                var startPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                    connectionEndPointIndexes.SourceCellColumnIndexInPage,
                    OneLineDrawingConstants.BlockConnectionLoadWire,
                    OneLineDrawingConstants.MiddleLoadWire,
                    connectionEndPointIndexes.SourceCellSectionIndexInPage);
                var endPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                   connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                   OneLineDrawingConstants.BlockConnectionLoadWire,
                   OneLineDrawingConstants.MiddleLoadWire,
                   connectionEndPointIndexes.DestinationCellSectionIndexInPage);

                points.Add(startPoint);
                // The second point takes the start X and the end Y, so the line stays vertical
                // even when the two cells are in different columns.
                points.Add(new Point(startPoint.X, endPoint.Y));

            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.ContactClosureESN || sourceDevice.OneLineItemType == OneLineItemType.ContactClosureBLC4)
            {
                // Per-row multiplier for the rows between source and destination in the point2
                // formula below.
                double verticalFactor = 0.63;
                double y = OneLineDrawingConstants.TotalLoadsInOneColumnForESN;

                if (sourceDevice.OneLineItemType == OneLineItemType.ContactClosureBLC4)
                {
                    // BLC4 contact closures start at the negated Y of the information item
                    // insertion point instead of the ESN constant.
                    y = -OneLineDrawingConstants.InformationItemInsertionPoint.Y;
                }

                Point point1 = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                    y);
                Point point2 = new Point(point1.X, 0);
                // Source row 0 and destination row 2 give 0.63 × 1 plus the first-row constant,
                // subtracted from the start Y.
                point2.Y = point1.Y - (verticalFactor *
                                       (connectionEndPointIndexes.DestinationCellRowIndexInPage -
                                        connectionEndPointIndexes.SourceCellRowIndexInPage - 1) + OneLineDrawingConstants.VerticalForFirstRowOfPartitionPowerSupply);

                points.Add(point1);
                points.Add(point2);
            }
            else if (sourceDevice == destinationLoad)
            {
                Point p1 = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes, 0);
                // The cell's physical point with zero factors serves as the Y reference, and the
                // end sits InputVoltageYFactor away from it at the start X.
                Point p2 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                    connectionEndPointIndexes.SourceCellColumnIndexInPage, 0,
                    0, connectionEndPointIndexes.SourceCellSectionIndexInPage);

                points.Add(p1);
                points.Add(new Point(p1.X, p2.Y + OneLineDrawingConstants.InputVoltageYFactor));
            }

            return points.AsReadOnly();
        }

        /// <summary>
        /// Both FromCell and ToCell must have values, because .Value on an empty nullable throws.
        /// When the cells are not consecutive, a link arriving from the previous section is first
        /// added to the page. The returned line is always the link that continues to the next
        /// section.
        /// </summary>
        private static IConnectionLine GetConnectionPointsForHorizontalProcessorLink(IOneLineItem sourceDevice,
            IOneLineItem destinationLoad, IPage page, ReadOnlyCollection<IPage> pageList,
            ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            if (connectionLine.ToCell.Value != connectionLine.FromCell.Value + 1)
            {
                IConnectionLine decoratedConnectionLine = DecorateProcessorLinkFromPreviousSection(page, connectionLine);
                page.AddConnection(decoratedConnectionLine);
            }
            return DecorateProcessorLinkToNextSection(pageList, page, connectionLine);
           
        }

        /// <summary>
        /// Builds a two-point line from a start offset in the source cell to an end offset in the
        /// destination cell. Device-to-device lines also receive a wire legend showing the source's
        /// link number.
        /// </summary>
        private static IConnectionLine GetConnectionPointsForHorizontal(IOneLineItem sourceDevice,
            IOneLineItem destinationLoad, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes,
            IConnectionLine connectionLine)
        {
            List<Point> points = new List<Point>();
            // Default start offset. The cases below override it for control stations and links.
            double horizontalFactor = OneLineDrawingConstants.RightMostHorizontalLoadWireForDevice;

            if (sourceDevice != null && sourceDevice.OneLineItemType == OneLineItemType.ControlStation)
            {
                var component = sourceDevice.GetObjectOfType<IOneLineControlStation>();
                // The start offset counts the devices up to and including the last one placed on
                // the link. If that device sits at index 1, position becomes 2 and the offset
                // becomes two device gaps.
                int position = component.ControlStationDevices.IndexOf(component.ControlStationDevices.Where(device => device.PositionOnLink != -1).LastOrDefault());
                position++;
                horizontalFactor =
                        (double)OneLineDrawingConstants.GapBetweenControlStationDevice * position;
            }

            // Link and sound-zone link sources use the link's left insertion point as the start
            // offset.
            if (sourceDevice.OneLineItemType == OneLineItemType.Link || sourceDevice.OneLineItemType == OneLineItemType.SoundZoneLink)
            {
                horizontalFactor = OneLineDrawingConstants.QSLinkLeftInsertionPointX;
            }
            // The start point is computed before horizontalFactor is reset below for the end
            // point, so this order must be kept.
            Point point1 = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes, horizontalFactor);
            double verticalFactor = OneLineDrawingConstants.HorizontalLineVerticalFactor;
            horizontalFactor = OneLineDrawingConstants.QSLinkDeviceConnectionHorizontalFactor;
        
            //Incase QSSlider is connected modify horizontalFactor
            if (destinationLoad != null && destinationLoad.OneLineItemType == OneLineItemType.ControlStation)
            {
                // For a control-station destination, the end offset is the base factor plus the
                // first device's slider offset plus one device gap per index of the first active
                // device. For example, a first active device at index 2 adds two gaps.
                // ControlStationDevices must hold at least one device because index 0 is read.
                var component = destinationLoad.GetObjectOfType<IOneLineControlStation>();
                int position = component.ControlStationDevices.IndexOf(component.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());

                horizontalFactor += GetQSSliderHorizontalOffsetForControlStation(component.ControlStationDevices[0]);

                horizontalFactor +=
                        (double)OneLineDrawingConstants.GapBetweenControlStationDevice * position;
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.BacNETManagementNetwork)
            {
                // Network-management sources replace both factors with their own constants.
                verticalFactor = OneLineDrawingConstants.BacNETManagementNetworkHorizontalLoadFactor;
                horizontalFactor = OneLineDrawingConstants.BacNETManagementNetworkVerticalLKoadFactor;
            }
            else if (sourceDevice is IOneLineComputerSystem)
            {
                if (sourceDevice is IOneLineComputerSystem)
                {
                    verticalFactor = OneLineDrawingConstants.ComputerSystemHorizontalLoadFactor;
                }
                
                // For computer systems, the end offset is derived by
                // GetHorizontalLoadFactorForNetworkDiagram, starting from the default end factor.
                horizontalFactor =
                    GetHorizontalLoadFactorForNetworkDiagram(sourceDevice, horizontalFactor,
                        connectionEndPointIndexes);
            }
            else if(destinationLoad.OneLineItemType == OneLineItemType.TTapDevice)
            {
                horizontalFactor = OneLineDrawingConstants.HorizontalOffsetForTTap;
            }

            // The end point is placed in the destination cell's page coordinates. Only two points
            // are added, so the line has no bends.
            Point point2 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                connectionEndPointIndexes.DestinationCellColumnIndexInPage, horizontalFactor, verticalFactor, connectionEndPointIndexes.DestinationCellSectionIndexInPage);

            points.Add(point1);
            points.Add(point2);

            if (sourceDevice is IOneLineDevice && destinationLoad is IOneLineDevice)
            {
                ReferenceType referenceType = ReferenceType.Horizontal;
                // A T-link source whose cells are not consecutive returns a T-tap link decoration
                // instead and gets no wire legend.
                if (sourceDevice is IOneLineTLink)
                {
                    if (connectionLine.ToCell.Value != connectionLine.FromCell.Value + 1)
                    {
                        return DecorateTTapConnectionLine(ReferenceType.TTapLink, points, connectionLine, page);
                    }
                }

                var wireLegend = GetWireLegend(connectionLine);
                // Places the legend at the horizontal midpoint of the line, at the start's Y. With
                // point1.X of 2 and point2.X of 6, the legend's X is 4.
                wireLegend.Location = new Point(point1.X + (point2.X - point1.X) / 2, point1.Y);
                wireLegend.Description = ((IOneLineDevice)sourceDevice).Link.LinkNumber;

                return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(),
                    referenceType, ConnectionLineType.Horizontal) { WireLegend = wireLegend };
            }
            else
            { 
                return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(),
                    ReferenceType.Horizontal, ConnectionLineType.Horizontal);
            }
        }

        

        /// <summary>
        /// Appends points for each device connected to the sensor destination into one shared list:
        /// a start point, a run at a height computed per gang, and a final segment in the
        /// destination column. A destination that is not a sensor leaves the list empty.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForDualUpRightControlSationSensor(IPage page,
            ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            List<Point> points = new List<Point>();

            IOneLineItem sourceDevice = connectionLine.FromSource;
            IOneLineItem destinationLoad = connectionLine.ToDestination;
            IOneLineSensor sensor = destinationLoad as IOneLineSensor;
            double horizontalFactor = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(destinationLoad,
                sourceDevice);
            int managedIndex = connectionLine.ToGanagedIndex;
            if (sensor != null) //Control Station Sensor
            {
                foreach (IOneLineControlStationDevice connectionPoint in sensor.DevicesConnectedTo)
                {
                    byte index = connectionPoint.GangPosition;
                    var control = connectionPoint.Parent;
                    double addAdjacentKeypad = 0;
                    
                    // When the station's first device is a slider, the start shifts right by one
                    // device gap for each extra gang the slider takes. A slider taking 2 gangs
                    // shifts it by one gap.
                    var controlStationDeviceItem = control.ControlStationDevices[0] as IOneLineSliderControlStationDevice;
                    if (controlStationDeviceItem != null)
                    {
                        addAdjacentKeypad = OneLineDrawingConstants.GapBetweenControlStationDevice * (controlStationDeviceItem.NumberOfGangsTakenByQSSlider - 1);
                    }

                    var firstPoint = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                        horizontalFactor + addAdjacentKeypad);
                    points.Add(firstPoint);
                    // The casts make this floating-point arithmetic. Gang position 1 and sensor
                    // sequence 1 give (2 + 1) / 2 = 1.5, minus the gap factor. That value is then
                    // raised by the horizontal-to-vertical ratio term and subtracted from the
                    // keypad base, so each gang and sensor lands at its own height.
                    double verticalFactor =
                        ((double)(connectionPoint.GangPosition * 2) + (double)sensor.SensorSequenceNumber)
                        / 2 - OneLineDrawingConstants.ControlStationDeviceGapFactor;
            
                    verticalFactor +=  horizontalFactor/ OneLineDrawingConstants.ControlStationHorizontalToVerticalFactor;
                    verticalFactor = OneLineDrawingConstants.BaseVerticalFactorForKeypadSensor - verticalFactor;

                    // The run's right end moves left by one device gap for each gang position.
                    // Gang 2 ends two gaps short of the start offset.
                    double horizontalFactorRightEnd = horizontalFactor - index * OneLineDrawingConstants.GapBetweenControlStationDevice;
            
                    
                    // The first segment runs at the computed height from the adjusted start offset
                    // to the right-end offset.
                    GetConnectionPoints(connectionEndPointIndexes.SourceCellColumnIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                        OneLineDrawingConstants.LoadConnectionLineForEcoSystem,
                        OneLineDrawingConstants.LoadConnectionLineForEcoSystem,
                        points,
                        horizontalFactor + addAdjacentKeypad, 
                        verticalFactor,
                        horizontalFactorRightEnd,
                        verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);

                    // The second segment stays in the destination column and rises from the
                    // right-end offset at the middle load wire to the page-insertion load wire. It
                    // uses the source section index, as the first segment does.
                    GetConnectionPoints(connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                        connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellRowIndexInPage, points, horizontalFactorRightEnd,
                        OneLineDrawingConstants.MiddleLoadWire,
                        OneLineDrawingConstants.ToPageInsertionLoadWire, OneLineDrawingConstants.MiddleLoadWire,
                        connectionEndPointIndexes.SourceCellSectionIndexInPage);
                }
            }

            // The disconnect marker is built from the unadjusted points, before the ganged
            // adjustment below changes them.
            IConnectionLine decoratedConnectionLine = GetDecoratedConnectionLineWithWireLegend(points, connectionLine);

            page.AddConnection(decoratedConnectionLine);
            // Only ganged destinations, with a ganged index above 0, have their points adjusted.
            if (managedIndex > 0)
            {
                points = AdjustConnectionLineForGangedItems(points).ToList();
            }

            return points.AsReadOnly();
        }

        /// <summary>
        /// Returns null unless the destination is a sensor with a power-supplying device. In that
        /// case it returns a NoPowerSupplyDisconnect marker at the second-to-last point, which
        /// needs at least two points.
        /// </summary>
        private static IConnectionLine GetDecoratedConnectionLineWithWireLegend(IList<Point> points,
            IConnectionLine connectionLine)
        {
            IConnectionLine decoratedConnectionLine = null;
            if (connectionLine.ToDestination is IOneLineSensor sensor && sensor.PowerSupplyingDevice != null)
            {
                var templist = new List<Point>();
                templist.Add(points[points.Count - 2]);
                decoratedConnectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine,
                    templist.AsReadOnly(), ReferenceType.NoPowerSupplyDisconnect, ConnectionLineType.Horizontal);
            }

            return decoratedConnectionLine;
        }

        /// <summary>
        /// Marks link information at the third point, so the list must hold at least three points.
        /// </summary>
        private static IConnectionLine GetDecoratedConnectionLineWithLinkInfo(IList<Point> points,
            IConnectionLine connectionLine)
        {
            var templist = new List<Point>();
            templist.Add(points[2]);
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, templist.AsReadOnly(),
                ReferenceType.OneLinkInfo, ConnectionLineType.Horizontal);
        }

        /// <summary>
        /// Like the disconnect marker at the third point, but the model-number placeholder text is
        /// replaced with fixed link text. This requires the decorator to implement
        /// ITextReplacementContextAware.
        /// </summary>
        private static IConnectionLine GetDecoratedConnectionLineWithWiredLegendAndLinkInfo(IList<Point> points,
            IConnectionLine connectionLine)
        {
            var templist = new List<Point>();
            templist.Add(points[2]);
            var decoratedConnectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine,
                templist.AsReadOnly(), ReferenceType.NoPowerSupplyDisconnect, ConnectionLineType.Horizontal);
            ((ITextReplacementContextAware)decoratedConnectionLine).AddTextReplacement("To {Model #}", "   Link 1: QS Link");
            return decoratedConnectionLine;
        }

        /// <summary>
        /// Builds an up-right path from the start offset for the sensor, adds its disconnect marker
        /// to the page from the unadjusted points, and then adjusts the points for ganged
        /// destinations.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForUpRightControlSationSensor(IPage page,
            ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            List<Point> points = new List<Point>();

            int managedIndex = connectionLine.ToGanagedIndex;
            var sourceDevice = connectionLine.FromSource;
            var destinationLoad = connectionLine.ToDestination;

            double horizontalFactor = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(destinationLoad,
                sourceDevice);

            Point firstPoint = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                horizontalFactor);
            GetConnectionPointsForUpRight(connectionEndPointIndexes, points, horizontalFactor, 1, firstPoint);

            IConnectionLine decoratedConnectionLine = GetDecoratedConnectionLineWithWireLegend(points, connectionLine);

            page.AddConnection(decoratedConnectionLine);
            if (managedIndex > 0)
            {
                points = AdjustConnectionLineForGangedItems(points).ToList();
            }

            return points.AsReadOnly();
        }
    }
}
