/*
 * Computes the inch positions of connection lines that enter a letter-size one-line page from
 * another page or section, for processor links, QS links, ballast zones, sensors and companion
 * devices. Each decorator finds the destination's row, column and section on the page through
 * ConnectionEndPointIndexes and turns grid factors into inch points with
 * ConnectionPointCalculator. Most routes start at the left page-margin insertion point and run
 * level with the destination before turning toward it. The decorators then add page or section
 * reference texts and wrap the line in a ConnectionLinePhysicalPointsDecorator that carries the
 * points, a reference type and the UpRight line type. GetWireLegend separately picks whether a
 * line is drawn as a powered, power-panel or plain QS link.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// Builds a two-point horizontal line ending at the destination device, labelled with the
        /// source page number, the reference number, the source name and the link number. When the
        /// destination sits in the column right after the source, the whole job goes to
        /// DecorateQSLinkFromNextPageReferences.
        /// </summary>
        private static IConnectionLine DecorateProcessorLinkFromPreviousPage(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine processorLinkConnection, int numberOfSensorConnections)
        {
            // Create an real world point (in inches) to render the endpoint of the link .
            if (processorLinkConnection.ToCell.Value == processorLinkConnection.FromCell.Value + 1)
            {
                return DecorateQSLinkFromNextPageReferences(pageList, page, processorLinkConnection, numberOfSensorConnections);
            }

            List<Point> physicalPoints = new List<Point>();
            // Converts the connection's grid cells into row, column and section indexes local to
            // this page, which every point below is built from.
            ConnectionEndPointIndexes endPointIndexes = new ConnectionEndPointIndexes(page, processorLinkConnection);

            // Horizontal factor for the arrow tip; -1 is kept for destinations that are neither a
            // control station nor a T-tap device.
            double offsetForUpArrow = -1d;
            if (processorLinkConnection.ToDestination != null && processorLinkConnection.ToDestination.OneLineItemType == OneLineItemType.ControlStation)
            {
                IOneLineControlStation station = processorLinkConnection.ToDestination.GetObjectOfType<IOneLineControlStation>();
                // Despite its name, this value is the position of the first active device in the
                // station's device list, not a count.
                int activeDevicesCount = station.ControlStationDevices.IndexOf(station.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());
                // Moves the tip one device gap per position, so a first active device at position
                // 2 gives -1 + 2 × GapBetweenControlStationDevice.
                offsetForUpArrow += OneLineDrawingConstants.GapBetweenControlStationDevice * activeDevicesCount;
            }
            else if (processorLinkConnection.ToDestination != null && processorLinkConnection.ToDestination.OneLineItemType == OneLineItemType.TLinkTapDevice)
            {
                // A T-tap device replaces the -1 start with its fixed offset instead of adding to
                // it.
                offsetForUpArrow = OneLineDrawingConstants.HorizontalOffsetForTTap;
            }

            double horizontalUpArrowLineFactor = OneLineDrawingConstants.FromProcessorReferenceHorizontalFactor;
            // D-size pages add a margin to the start of the line, pushing it further along the
            // row.
            if (PageSizeType == PageSizeType.D)
            {
                horizontalUpArrowLineFactor += OneLineDrawingConstants.KeyPadDDizePageMargin;
            }

            // Both points share row, column, vertical factor and section and differ only in
            // horizontal factor, so the segment is level.
            Point destinationPoint
                = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                                                        endPointIndexes.DestinationCellColumnIndexInPage,
                                                        offsetForUpArrow,
                                                        OneLineDrawingConstants.HorizontalLineVerticalFactor,
                                                        endPointIndexes.DestinationCellSectionIndexInPage);
            // The start point is placed in the destination's column, not the source's, because the
            // source is on another page.
            Point sourcePoint
                = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                                                        endPointIndexes.DestinationCellColumnIndexInPage,
                                                        horizontalUpArrowLineFactor,
                                                        OneLineDrawingConstants.HorizontalLineVerticalFactor,
                                                        endPointIndexes.DestinationCellSectionIndexInPage);
            physicalPoints.Add(sourcePoint);
            physicalPoints.Add(destinationPoint);

            // The decorated line replaces the local variable, so all the text replacements that
            // follow are added to the decorator, not to the bare connection.
            processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, physicalPoints.AsReadOnly(), ReferenceType.InRoom, ConnectionLineType.UpRight);
            // The source page is the first page whose grid column list contains the source column;
            // its number is written as the "from page" text.
            IPage sourcePage = pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.FromCell.Value) >= 0).FirstOrDefault();
            // Group 3 holds the page label and the source page number, group 4 the reference
            // number in place of "{P}", and group 5 the source name and link number.
            processorLinkConnection.AddGroupTextReplacement(3, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.PageNumber));
            processorLinkConnection.AddGroupTextReplacement(3, "Text Line 2", VisualIdManager.GetManager().GetString(I18NStringKey.FromPage, sourcePage.PageNumber));
            AddToSectionReference(processorLinkConnection, "From Page ###", string.Empty);
            processorLinkConnection.AddGroupTextReplacement(4, "{P}", processorLinkConnection.ReferenceNumber.ToString());
            // Stays empty when the destination is not an IOneLineDevice, so the second line of
            // group 5 is left blank.
            string linkNumber = string.Empty;
            if (processorLinkConnection.ToDestination is IOneLineDevice)
            {
                linkNumber = ((IOneLineDevice)processorLinkConnection.ToDestination).Link.LinkNumber;
            }
            // The source display name is wrapped before it is written into group 5.
            processorLinkConnection.AddGroupTextReplacement(5, "Text Line 1", WrapText(processorLinkConnection.FromSource.DisplayName, 60, 25));
            processorLinkConnection.AddGroupTextReplacement(5, "Text Line 2", linkNumber);

            return processorLinkConnection;
        }

        /// <summary>
        /// Draws a level two-point line from the left page-margin insertion point to a point above
        /// the destination, adds the from-page reference, and returns it as an OutOtherLocation
        /// UpRight line. T-link sources whose destination is not in the next column are handed to
        /// DecorateTTapConnectionLine instead.
        /// </summary>
        private static IConnectionLine DecorateQSLinkFromNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, int numberOfSensorConnections)
        {
            // Create an real world point (in inches) to render the endpoint of the link .
            List<Point> physicalPoints = new List<Point>();
            ConnectionEndPointIndexes endPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            // Same -1 starting offset as the processor-link case, but control stations also add
            // the slider offset of their first device before the per-device gap.
            double offset = -1d;
            if (connectionLine.ToDestination != null && connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation)
            {
                IOneLineControlStation station = connectionLine.ToDestination.GetObjectOfType<IOneLineControlStation>();
                int activeDevicesCount = station.ControlStationDevices.IndexOf(station.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());
                // The slider offset always comes from device 0, while the gap term below depends
                // on where the first active device sits.
                offset += GetQSSliderHorizontalOffsetForControlStation(station.ControlStationDevices[0]);
                offset += OneLineDrawingConstants.GapBetweenControlStationDevice * activeDevicesCount;
            }
            else if (connectionLine.ToDestination != null && connectionLine.ToDestination.OneLineItemType == OneLineItemType.TLinkTapDevice)
            {
                offset = OneLineDrawingConstants.HorizontalOffsetForTTap;
            }

            Point destination1InchAbove = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                                                        endPointIndexes.DestinationCellColumnIndexInPage,
                                                        offset,
                                                        OneLineDrawingConstants.HorizontalLineVerticalFactor,
                                                        endPointIndexes.DestinationCellSectionIndexInPage);
            // The line starts at the page-margin insertion point at the destination's height, so
            // it runs straight in from the left edge.
            Point sourceLeftEdge = new Point(OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), destination1InchAbove.Y);
            physicalPoints.Add(sourceLeftEdge);
            physicalPoints.Add(destination1InchAbove);

            // The reference text is added to the bare connection before it is wrapped, so the
            // wrapper returned below carries it.
            connectionLine = AddFromPageReference(pageList, connectionLine);

            // T-tap device
            if (connectionLine.FromSource is IOneLineTLink)
            {
                // When reached from DecorateProcessorLinkFromPreviousPage the columns are always
                // adjacent, so this T-tap branch is skipped on that path.
                if (connectionLine.ToCell.Value != (connectionLine.FromCell.Value + 1))
                {
                    // The T-tap route takes the same two points but marks the line InSystem
                    // instead of OutOtherLocation.
                    return DecorateTTapConnectionLine(ReferenceType.InSystem, physicalPoints, connectionLine, page);
                }
            }
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPoints.AsReadOnly(), ReferenceType.OutOtherLocation, ConnectionLineType.UpRight);
        }

        /// <summary>
        /// Picks the legend type from the two ends: PoweredLink when power flows into or out of the
        /// destination device, otherwise PowerPanelLink when the source device's link is a
        /// power-panel link, otherwise QSLink.
        /// </summary>
        private static WireLegend GetWireLegend(IConnectionLine connectionLine)
        {
            IOneLineDevice sourceDevice = connectionLine.FromSource as IOneLineDevice;
            IOneLineDevice toDevice = connectionLine.ToDestination as IOneLineDevice;
            WireLegend wireLegend = new WireLegend();
            // QSLink is the fallback, used whenever neither end is an IOneLineDevice.
            WireLegendType legendType = WireLegendType.QSLink;
            if (toDevice != null)
            {
                // This early return gives PoweredLink precedence, so a powered destination wins
                // even if the source sits on a power-panel link.
                if (toDevice.PowerDirectionInLink == PowerFlowDirection.OutOfDevice || toDevice.PowerDirectionInLink == PowerFlowDirection.IntoDevice)
                {
                    legendType = WireLegendType.PoweredLink;
                    wireLegend.WireLegendType = legendType;
                    return wireLegend;
                }
            }

            if (sourceDevice != null
                && sourceDevice.Link != null
                && sourceDevice.Link.LinkType.IsPowerPanelLink())
            {
                legendType = WireLegendType.PowerPanelLink;
            }

            wireLegend.WireLegendType = legendType;
            return wireLegend;
        }

        /// <summary>
        /// Builds a four-point route for a ballast zone entered from another page: in from the left
        /// margin at the destination's load-wire height, then down to the destination row and
        /// across to the block connection point. The finished points go to the processor-specific
        /// or the general ballast-zone decorator, which adds the texts.
        /// </summary>
        private static IConnectionLine DecorateBallastZoneFromNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool isEmptyText, bool hasBMJXPJBallastsInCurrentColumn, bool isConnFromPreviousSection, int sectionNumber)
        {
            List<Point> physicalPoints = new List<Point>();
            // The zone is taken from the destination item, and its load wire sets the horizontal
            // factor of the entry point.
            IOneLineBallastZone destination = GetZoneInOneLineItem(connectionLine.ToDestination);
            ConnectionEndPointIndexes endPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            IOneLineItem sourceLine = connectionLine.FromSource;
            double destloadWire = destination.ConnectedToLoadWire;

            double verticalFactor = OneLineDrawingConstants.StartIndex;
            int deviceRowIndex = OneLineDrawingConstants.DeviceRowIndex;
            // For a RadioRa3 processor source the line is drawn one device row higher. The row
            // shift stays in effect, while the vertical factor is chosen again by the load-wire
            // test that follows.
            if (sourceLine.OneLineItemType == OneLineItemType.RadioRa3Processor)
            {
                verticalFactor = OneLineDrawingConstants.DeviceRowFirstLoadWire;
                deviceRowIndex = OneLineDrawingConstants.DeviceRowIndex - 1;
            }
            // Both branches of this test assign the vertical factor, so any earlier choice is
            // replaced here.
            if (destloadWire < OneLineDrawingConstants.DeviceRowIndex - 1)
            {
                verticalFactor = OneLineDrawingConstants.FirstLoadWire;
            }
            else
            {
                if (sourceLine.OneLineItemType == OneLineItemType.Sensor)
                {
                    verticalFactor = OneLineDrawingConstants.GrafikEyeBallastZoneLoadWire;
                }
                else
                {
                    verticalFactor = OneLineDrawingConstants.StartIndex;
                }
            }

            // Source-type overrides come last and take precedence: a standalone power pack asks
            // GetVerticalFactor, and a processor uses the QP2 end-point factor.
            if (sourceLine != null)
            {
                if (sourceLine is IOneLineStandalonePowerPack)
                {
                    verticalFactor = GetVerticalFactor(connectionLine.ToDestination, sourceLine, destloadWire);
                }
                if (sourceLine is IOneLineProcessor)
                {
                    verticalFactor = OneLineDrawingConstants.QP2EndPointVerticalFactor;
                }
            }

            // The up-right arrow form is only considered when the destination is in the page's
            // first column (index 0), and then only if CheckUpsideRightFeasiblity agrees.
            bool IsUpSideRightArrowApplicable = endPointIndexes.DestinationCellColumnIndexInPage < 1;
            if (IsUpSideRightArrowApplicable)
            {
                IsUpSideRightArrowApplicable = LetterSizeDrawingHelper.CheckUpsideRightFeasiblity(page, endPointIndexes);
            }

            // With the up-right form the first two bends stay in column 0. Otherwise they use the
            // destination column, one column less when BMJ/XPJ ballasts share it, so column 3
            // becomes 2.
            int destCellColumn = 0;
            if (!IsUpSideRightArrowApplicable)
            {
                destCellColumn = endPointIndexes.DestinationCellColumnIndexInPage;
                if (hasBMJXPJBallastsInCurrentColumn)
                {
                    destCellColumn = endPointIndexes.DestinationCellColumnIndexInPage - 1;
                }
            }

            // The entry height comes from the device row and load wire, so every zone on a
            // different load wire gets its own level line.
            Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint
                                                                    (deviceRowIndex,
                                                                    destCellColumn,
                                                                    destloadWire,
                                                                    verticalFactor,
                                                                    endPointIndexes.DestinationCellSectionIndexInPage);
            // The first point is the left page-margin insertion point at the entry height, which
            // makes the first segment horizontal.
            Point firstPoint
                = new Point(OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), destinationPoint.Y);
            // Drops from the entry height to the destination's own row at the default cell height,
            // still in the possibly shifted column.
            Point secondPoint = ConnectionPointCalculator.GetPhysicalPoint
                                            (endPointIndexes.DestinationCellRowIndexInPage,
                                            destCellColumn,
                                            destloadWire,
                                            OneLineDrawingConstants.DeviceDefaultCellHeight,
                                            endPointIndexes.DestinationCellSectionIndexInPage);
            // The last point always uses the real destination column and the block connection load
            // wire, so any column shift is undone on this final segment.
            Point thirdPoint = ConnectionPointCalculator.GetPhysicalPoint
                                        (endPointIndexes.DestinationCellRowIndexInPage,
                                        endPointIndexes.DestinationCellColumnIndexInPage,
                                        OneLineDrawingConstants.BlockConnectionLoadWire,
                                        OneLineDrawingConstants.DeviceDefaultCellHeight,
                                        endPointIndexes.DestinationCellSectionIndexInPage);
            IConnectionLine decoratedConnection = null;
            // The order of points is the drawing order: margin, entry, drop, and block connection.
            physicalPoints.Add(firstPoint);
            physicalPoints.Add(destinationPoint);
            physicalPoints.Add(secondPoint);
            physicalPoints.Add(thirdPoint);

            IOneLineZone zone = connectionLine.ToDestination as IOneLineZone;
            // A remote zone that is not a two-column interface zone placed in this column has its
            // final point moved right by the wire-legend start, with the same height.
            if (zone != null && zone.PlaceAsRemoteZone && !IsTwoColumnInterfaceZonePlacedInCurrentColumn(page, endPointIndexes))
            {
                //Adjusting for wire legend if zone is placed in next column
                physicalPoints[physicalPoints.Count - 1] = new Point(physicalPoints[physicalPoints.Count - 1].X + OneLineDrawingConstants.ControlStationWireLegendStart, physicalPoints[physicalPoints.Count - 1].Y);
            }
            // The two decorators take isEmptyText and isConnFromPreviousSection in opposite order,
            // so keep the argument positions as they are.
            if (connectionLine.FromSource is IOneLineProcessor)
            {
                decoratedConnection = DecorateBallastZonesConnectedToProcessor(connectionLine, page, physicalPoints, pageList, isEmptyText, isConnFromPreviousSection, sectionNumber);
            }
            else
            {
                decoratedConnection = DecorateBallastZoneConnectionLine(connectionLine, pageList, page, physicalPoints, isConnFromPreviousSection, isEmptyText, sectionNumber);
            }

            return decoratedConnection;
        }

        /// <summary>
        /// To Create connection from next page references
        /// </summary>
        private static IConnectionLine DecorateSensorFromNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, int numberOfSensorConnections, bool isEmptyText, bool isConnFromPreviousSection, int sectionNumber)
        {
            // Builds the route for a sensor fed from another page or section, picks its vertical
            // factor by source type, adds a separate legend line to the page for most sources, and
            // returns the line with its reference text.
            List<Point> physicalPoints = new List<Point>();
            ConnectionEndPointIndexes endPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            double horizotalFactor = OneLineDrawingConstants.StartIndex;
            double verticalFactor = OneLineDrawingConstants.StartIndex;
            // The destination may be the sensor itself or a child of it; in the second case the
            // parent sensor supplies the load-wire data.
            IOneLineSensor sensor = connectionLine.ToDestination as IOneLineSensor;
            if (sensor == null)
            {
                sensor = connectionLine.ToDestination.Parent as IOneLineSensor;
            }

            IOneLineItem sourceLine = connectionLine.FromSource;

            // Adding buffer for every load wire
            horizotalFactor = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(sensor, sourceLine);
            // The buffered factor counts load wires from the first one, so a helper result equal
            // to FirstLoadWire gives 0.
            double horizontalFactorWithBuffer = horizotalFactor - OneLineDrawingConstants.FirstLoadWire;

            IOneLineSensor oneLineSensor = connectionLine.ToDestination as IOneLineSensor;
            // A wired sensor on a control station takes its height from the unbuffered factor,
            // since FirstLoadWire is added back first. It then moves left by one device gap per
            // gang position of the first device it connects to, so gang position 2 subtracts 2 ×
            // GapBetweenControlStationDevice.
            if (sourceLine.OneLineItemType == OneLineItemType.ControlStation && oneLineSensor != null && oneLineSensor.IsWireLess == false)
            {
                verticalFactor = GetVerticalFactor(connectionLine.ToDestination, sourceLine, horizontalFactorWithBuffer + OneLineDrawingConstants.FirstLoadWire);
                var bezelPosition = ((OneLineControlStationDevice)((IOneLineSensor)connectionLine.ToDestination).DevicesConnectedTo[0]).GangPosition;
                horizontalFactorWithBuffer -= bezelPosition * OneLineDrawingConstants.GapBetweenControlStationDevice;
            }
            else
            {
                if ((connectionLine.FromSource is IOneLineQSM || connectionLine.FromSource is IOneLineContactClosureInterface)
                    && sensor.IsWireLess == false)
                {
                    // For QSM and contact-closure sources the height falls as the load-wire offset
                    // grows, so each sensor gets its own level line.
                    verticalFactor = OneLineDrawingConstants.VerticalOffestFroNextPageSensor - horizontalFactorWithBuffer;
                }
                else if (sourceLine.OneLineItemType == OneLineItemType.RadioRa3Processor || sourceLine.OneLineItemType == OneLineItemType.RadioipQsm)
                {
                    // Modular panels use the QS DFC factor minus the buffered offset plus 2; other
                    // panels subtract GetVerticalFactor from the first load-wire row.
                    if (((IOneLineDevice)sourceLine).IsModularPanel)
                    {
                        verticalFactor = OneLineDrawingConstants.QSDfcLoadFactorY + (-horizontalFactorWithBuffer) + 2;
                    }
                    else
                    {
                        verticalFactor = OneLineDrawingConstants.DeviceRowFirstLoadWire - GetVerticalFactor(sensor, sourceLine, horizontalFactorWithBuffer);
                    }
                    // After the height is fixed, the horizontal factor is replaced: 1 for a
                    // lighting interface zone, otherwise the destination cell's key.
                    if (connectionLine.ToDestination.OneLineItemType == OneLineItemType.LightingInterfaceZone)
                    {
                        horizontalFactorWithBuffer = 1;//ToCell is set as 1 for Lighting zone and buffer is calculated using ToCell, so we will set it as 1 again
                    }
                    else
                    {
                        horizontalFactorWithBuffer = connectionLine.ToCell.Key; //To make the line horizontal at 0
                    }
                }
                else if (sourceLine.OneLineItemType == OneLineItemType.QSWireless)
                {
                    // QSWireless sources use a fixed height of -1.
                    verticalFactor = -1;
                }
                else if (sourceLine.OneLineItemType == OneLineItemType.Sensor)
                {
                    // Sensor-to-sensor lines recompute the factor and take their height from the
                    // unbuffered value before the buffer is removed.
                    horizontalFactorWithBuffer = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(sensor, sourceLine);
                    verticalFactor = GetVerticalFactor(sensor, sourceLine, horizontalFactorWithBuffer);
                    horizontalFactorWithBuffer -= OneLineDrawingConstants.FirstLoadWire;
                }
                else if (sourceLine is IOneLineStandalonePowerPack)
                {
                    verticalFactor = GetVerticalFactor(sensor, sourceLine, horizontalFactorWithBuffer);
                }
                else if (IsStandaloneDimmerOrSwitch(sourceLine) && sensor is OneLineSensor)
                {
                    // Only concrete OneLineSensor destinations take this path; each load wire
                    // lowers the height by 2, so load wire 3 gives
                    // BaseVerticalFactorForWirelessSensor - 6.
                    verticalFactor = OneLineDrawingConstants.BaseVerticalFactorForWirelessSensor - (sensor.ConnectedToLoadWire * 2);
                }
            }

            // Partition power supplies get a three-point route built from fixed spacings rather
            // than load-wire factors. Any source type not matched above keeps StartIndex as its
            // height.
            if (sourceLine.OneLineItemType == OneLineItemType.PartitionPowerSupply)
            {
                double horizontalConstantValue = 0;
                // The horizontal step is 1 on D-size pages and 0.75 otherwise.
                if (PageSizeType == PageSizeType.D)
                {
                    horizontalConstantValue = 1;
                }
                else
                {
                    horizontalConstantValue = 0.75;
                }
                // This point uses grid indexes, not page indexes, and only its height feeds the
                // route; it is not added to the points.
                Point startPointOfUp
                   = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.SourceCellRowIndexInGrid,
                                                                endPointIndexes.DestinationCellColumnIndexInGrid,
                                                                OneLineDrawingConstants.TotalLoadsInOneColumnForESN,
                                                                OneLineDrawingConstants.VerticalFactorForPreviousPageConnection,
                                                                endPointIndexes.DestinationCellSectionIndexInPage);

                Point startPointOfRight = new Point(startPointOfUp.X + OneLineDrawingConstants.HorizontalFactorForPartitionPowerSupplyUpTurn, startPointOfUp.Y);

                // The level segment starts at the left margin and drops one fixed step plus a
                // per-row step for each source grid row. Source row 2 adds the first-row factor
                // plus 2 × the per-row factor.
                Point secondPoint = new Point(OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), ((startPointOfRight.Y) + OneLineDrawingConstants.VerticalFactorForFirstRowForPartitionPowerSupply
                                                                        + (OneLineDrawingConstants.VerticalFactorForSecondRowOnwardsForPartitionPowerSupply * endPointIndexes.SourceCellRowIndexInGrid)));
                // Each destination column on the page moves the turn further right by the
                // per-column factor.
                Point thirdPoint = new Point(secondPoint.X + horizontalConstantValue + (OneLineDrawingConstants.HorizontalFactorForSecondColumnOnwardsForPartitionPowerSupply * endPointIndexes.DestinationCellColumnIndexInPage), secondPoint.Y);
                // The end point rises from the turn by a fixed offset plus one per-row step for
                // each destination grid row.
                Point destinationPoint = new Point(thirdPoint.X, (thirdPoint.Y - OneLineDrawingConstants.ESNZeroToTenSwitchedZoneOffSet) - (endPointIndexes.DestinationCellRowIndexInGrid * OneLineDrawingConstants.VerticalFactorForSecondRowOnwardsForPartitionPowerSupply));
                physicalPoints.Add(secondPoint);
                physicalPoints.Add(thirdPoint);
                physicalPoints.Add(destinationPoint);
                // Partition power supplies always get reference text, whatever the caller passed.
                isEmptyText = false;
            }
            else
            {
                // Other sources use four points: margin pin, level entry at the source row's
                // computed height, the buffered load wire at the destination's middle load wire,
                // and the to-page insertion load wire.
                var startPoint = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.SourceCellRowIndexInPage,
                                                                endPointIndexes.DestinationCellColumnIndexInPage,
                                                                horizontalFactorWithBuffer,
                                                                verticalFactor,
                                                                endPointIndexes.DestinationCellSectionIndexInPage);

                Point sourcePinPoint = new Point(OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), startPoint.Y);

                Point firstPoint
                   = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.DestinationCellRowIndexInPage,
                                                                endPointIndexes.DestinationCellColumnIndexInPage,
                                                                horizontalFactorWithBuffer,
                                                                OneLineDrawingConstants.MiddleLoadWire,
                                                                endPointIndexes.DestinationCellSectionIndexInPage);
                Point secondPoint
                  = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.DestinationCellRowIndexInPage,
                                                                endPointIndexes.DestinationCellColumnIndexInPage,
                                                                OneLineDrawingConstants.ToPageInsertionLoadWire,
                                                                OneLineDrawingConstants.MiddleLoadWire,
                                                                endPointIndexes.DestinationCellSectionIndexInPage);
                physicalPoints.Add(sourcePinPoint);
                physicalPoints.Add(startPoint);
                physicalPoints.Add(firstPoint);
                physicalPoints.Add(secondPoint);
            }
            // Partition power supplies and partition switched zones get no separate legend line;
            // all other sources add one to the page before the main line is returned.
            if (sourceLine.OneLineItemType != OneLineItemType.PartitionPowerSupply && sourceLine.OneLineItemType != OneLineItemType.PartitionSwitchedZone)
            {
                IConnectionLine decoratedConnection = GetDecoratedConnectionLineWithWireLegend(physicalPoints, connectionLine);
                page.AddConnection(decoratedConnection);
            }


            // The ganged-item adjustment runs only after the legend line has been added to the
            // page.
            if (connectionLine.ToGanagedIndex > 0)
            {
                AdjustConnectionLineForGangedItems(physicalPoints);
            }

            // Connections from an earlier section show the localized top-of-section text, or
            // nothing when isEmptyText is set; other connections get a from-page reference.
            if (isConnFromPreviousSection)
            {
                string pageReference = isEmptyText ? string.Empty : VisualIdManager.GetManager().GetString(I18NStringKey.TopOfSection, ReportUtilities.ReportCultureInfo);
                AddToSectionReference(connectionLine, "From Page ###", pageReference);
            }
            else
            {
                connectionLine = AddFromPageReference(pageList, connectionLine, isEmptyText);
            }

            // The references were added to the bare connection before wrapping, unlike the
            // processor-link case, which adds them after.
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPoints.AsReadOnly(), ReferenceType.OutOtherLocation, ConnectionLineType.UpRight);
        }

        /// <summary>
        /// Same four-point route and reference handling as the non-partition sensor case, with the
        /// height counted from the bottom of the column and no legend line added to the page.
        /// </summary>
        private static IConnectionLine DecorateCompanionFromNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, int numberOfCompanionConnections, bool isEmptyText, bool isConnFromPreviousSection, int sectionNumber)
        {
            List<Point> physicalPoints = new List<Point>();
            ConnectionEndPointIndexes endPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            // As with sensors, a child of a companion resolves to its parent companion.
            IOneLineCompanion companion = connectionLine.ToDestination as IOneLineCompanion;
            if (companion == null)
            {
                companion = connectionLine.ToDestination.Parent as IOneLineCompanion;
            }

            IOneLineItem sourceLine = connectionLine.FromSource;
            double horizontalFactorWithBuffer = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(companion, sourceLine) - OneLineDrawingConstants.FirstLoadWire;
            horizontalFactorWithBuffer = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(companion, sourceLine) - OneLineDrawingConstants.FirstLoadWire;            
            double verticalFactorWithBuffer = OneLineDrawingConstants.VerticalLoadWireCount - horizontalFactorWithBuffer - 3d; // From the bottom up and adding a buffer for the companion device
            // The source point sits on the source row in the destination's column, so the margin
            // pin below lines up level with it.
            Point sourcePoint
                = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.SourceCellRowIndexInPage,
                                                                endPointIndexes.DestinationCellColumnIndexInPage,
                                                                horizontalFactorWithBuffer,
                                                                verticalFactorWithBuffer,
                                                                endPointIndexes.DestinationCellSectionIndexInPage);

            Point sourcePinPoint = new Point(OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), sourcePoint.Y);

            Point firstPoint
               = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.DestinationCellRowIndexInPage,
                                                            endPointIndexes.DestinationCellColumnIndexInPage,
                                                            horizontalFactorWithBuffer,
                                                            OneLineDrawingConstants.MiddleLoadWire,
                                                            endPointIndexes.DestinationCellSectionIndexInPage);
            Point secondPoint
              = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.DestinationCellRowIndexInPage,
                                                            endPointIndexes.DestinationCellColumnIndexInPage,
                                                            OneLineDrawingConstants.ToPageInsertionLoadWire,
                                                            OneLineDrawingConstants.MiddleLoadWire,
                                                            endPointIndexes.DestinationCellSectionIndexInPage);
            physicalPoints.Add(sourcePinPoint);
            physicalPoints.Add(sourcePoint);
            physicalPoints.Add(firstPoint);
            physicalPoints.Add(secondPoint);

            // Lines to ganged destinations, where ToGanagedIndex is above 0, are adjusted after
            // all four points are in place.
            if (connectionLine.ToGanagedIndex > 0)
            {
                AdjustConnectionLineForGangedItems(physicalPoints);
            }

            // The previous-section test chooses between the top-of-section text and a from-page
            // reference, the same way as for sensors.
            if (isConnFromPreviousSection)
            {
                string pageReference = isEmptyText ? string.Empty : VisualIdManager.GetManager().GetString(I18NStringKey.TopOfSection, ReportUtilities.ReportCultureInfo);
                AddToSectionReference(connectionLine, "From Page ###", pageReference);
            }
            else
            {
                connectionLine = AddFromPageReference(pageList, connectionLine, isEmptyText);
            }          

            // The wrapper carries the references added above and marks the line OutOtherLocation
            // with the UpRight shape.
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPoints.AsReadOnly(), ReferenceType.OutOtherLocation, ConnectionLineType.UpRight);
        }
    }
}
