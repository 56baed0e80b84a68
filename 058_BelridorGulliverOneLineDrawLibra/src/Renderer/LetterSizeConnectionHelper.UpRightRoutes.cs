/*
 * Computes the ordered WPF points for connection lines on a letter-size page and, for some routes,
 * registers decorated copies of those lines on the page. Each routine converts cell row, column
 * and section indexes into physical points through ConnectionPointCalculator.GetPhysicalPoint, or
 * through GetStartPoint and GetConnectionPoints. The factors passed to those calls are chosen from
 * the source and destination item types. Wire legends, device labels, information-item leaders and
 * dashed remote-zone segments are added with page.AddConnection before the points are returned.
 * Where the line's ganged index is positive, the final bend is lifted by a fixed amount.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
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
        /// Routes from a source device out to the right, then up and right into the load. The first
        /// two points share the source row, section and verticalFactor and differ only in column
        /// and first factor, so they form the leg from the source to the destination column.
        /// GetConnectionPoints then appends the bends into the destination cell. Two decorated
        /// lines, a device label and a wire legend, are added to the page before any ganged
        /// adjustment. The points returned to the caller are the adjusted ones.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForRightUpRight(IOneLineItem sourceItem, IOneLineItem destinationLoad, IPage page,
                                                                                    ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            List<Point> points = new();
            int toGanagedIndex = connectionLine.ToGanagedIndex;
            // The default factor is kept separately because several enclosure branches below
            // derive verticalFactor from it after horizontalLoadWire has been changed.
            double defaultHorizontalLoadWire = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(destinationLoad, sourceItem);
            double horizontalLoadWire = defaultHorizontalLoadWire;
            double verticalLoadWire = OneLineDrawingConstants.RightMostHorizontalLoadWireForDevice;
            // The eco-system length is removed only when the default is larger, so the factor
            // never drops to zero or below here. For example, a default of D and a constant of E
            // with D > E gives D − E.
            if (defaultHorizontalLoadWire > OneLineDrawingConstants.LoadConnectionLineForEcoSystem)
            {
                horizontalLoadWire = defaultHorizontalLoadWire - OneLineDrawingConstants.LoadConnectionLineForEcoSystem;
            }
            // Emergency-lighting interfaces and the two Elevate load types ignore the value
            // computed above and always use the fixed sensor line length.
            if (destinationLoad is IOneLineEmergencyLightingInterface
                || destinationLoad.OneLineItemType == OneLineItemType.BelridorElevateSensor
                || destinationLoad.OneLineItemType == OneLineItemType.BelridorElevateLight)
            {
                horizontalLoadWire = OneLineDrawingConstants.LoadConnectionLineForTelneriaEliSensor;
            }
            // This is null unless the destination is the concrete OneLineSensor type. It is
            // dereferenced only in the standalone dimmer/switch branch.
            OneLineSensor loadDevice = destinationLoad as OneLineSensor;
            double verticalFactor = defaultHorizontalLoadWire;
            IOneLineDevice signalItem = sourceItem as IOneLineDevice;
            // Only enclosure devices enter this chain, and at most one branch applies. Enclosure
            // types that match no branch keep verticalFactor equal to the default factor and keep
            // the right-most device wire.
            if (signalItem != null && signalItem.IsEnclosureDevice)
            {
                if (signalItem.EnclosureDeviceType == EnclosureDeviceType.EsnZeroToTenSwitch)
                {
                    verticalFactor = OneLineDrawingConstants.ESNZeroToTenSwitchVerticalLoadFactor - defaultHorizontalLoadWire;
                    verticalLoadWire = OneLineDrawingConstants.EsnAdaptiveNonUSHorizontalFactor;
                }
                else if (signalItem.IsModularPanel)
                {
                    // The modular-panel offset is one unit more than the ESN zero-to-ten switch
                    // case computed from the same default.
                    verticalFactor = OneLineDrawingConstants.ESNZeroToTenSwitchVerticalLoadFactor - defaultHorizontalLoadWire + 1;
                    verticalLoadWire = OneLineDrawingConstants.RightMostHorizontalLoadWireForESNDali;
                }
                else if (signalItem.EnclosureDeviceType == EnclosureDeviceType.EsnZeroToTenModule || signalItem.EnclosureDeviceType == EnclosureDeviceType.EsnPowerDrivenModule ||
                         signalItem.EnclosureDeviceType == EnclosureDeviceType.EsndaliModule || signalItem.EnclosureDeviceType == EnclosureDeviceType.DaliInternalModule
                         || signalItem.EnclosureDeviceType == EnclosureDeviceType.Esnki)
                {
                    // Setup kits use the value from GetVerticalFactor directly. Other loads on
                    // these modules measure it back from the first device-row wire.
                    if (destinationLoad is IOnelineESNSetupKit)
                    {
                        verticalFactor = GetVerticalFactor(destinationLoad, signalItem, defaultHorizontalLoadWire);
                    }
                    else
                    {
                        verticalFactor = OneLineDrawingConstants.DeviceRowFirstLoadWire - GetVerticalFactor(destinationLoad, signalItem, defaultHorizontalLoadWire);
                    }
                }
                else if (signalItem.EnclosureDeviceType == EnclosureDeviceType.EsnQsmVblModule)
                {
                    // The QSM module uses a fixed factor of −1 and does not depend on the load at
                    // all.
                    verticalFactor = -1;
                    verticalLoadWire = OneLineDrawingConstants.RightMostHorizontalLoadWireForQSM;
                }
                else if (signalItem.OneLineItemType == OneLineItemType.MicroProcessor)
                {
                    verticalLoadWire = OneLineDrawingConstants.ProcessorToEmergencyHorizontalOffset;
                    verticalFactor = OneLineDrawingConstants.TelneriaEliVerticalFactorForQP2;
                }
            }
            // This check is separate from the enclosure chain above and runs after it. If a power
            // pack also matched an enclosure branch, the values set here replace the earlier ones.
            if (signalItem is IOneLineStandalonePowerPack)
            {
                if (signalItem.OneLineItemType == OneLineItemType.PowPakCCOEIntSensor || signalItem.OneLineItemType == OneLineItemType.PowPakCCOEMotor
                   || signalItem.OneLineItemType == OneLineItemType.PowPakCCOERelaySensor || signalItem.OneLineItemType == OneLineItemType.PowPakCCOEExtSensor
                   || signalItem.OneLineItemType == OneLineItemType.PowPakRIntSensor || signalItem.OneLineItemType == OneLineItemType.PowPakRMotor
                   || signalItem.OneLineItemType == OneLineItemType.PowPakROneWayModule || signalItem.OneLineItemType == OneLineItemType.PowPakRTwoWayModule)
                {
                    // For these PowPak relay, sensor, motor and module types, the PowPak wire
                    // value is also passed to GetVerticalFactor in place of the default factor.
                    verticalLoadWire = OneLineDrawingConstants.PowPakCCOECORelaySensorLoadWire;
                    verticalFactor = GetVerticalFactor(destinationLoad, signalItem, verticalLoadWire);
                }
                else if (signalItem.OneLineItemType == OneLineItemType.PowPakPowerSupplyUnit)
                {
                    verticalFactor = OneLineDrawingConstants.VerticalFactorForPowerPackSensor;
                    verticalLoadWire = OneLineDrawingConstants.HorizontalFactorForPowerPackSensor;
                }
                else
                {
                    verticalFactor = GetVerticalFactor(destinationLoad, signalItem, verticalLoadWire);
                }
            }
            else if (IsStandaloneDimmerOrSwitch(signalItem))
            {
                // The cast requires signalItem to be a OneLineControlStation. Each extra gang
                // pushes the source wire out by one gang offset. For example, three devices give
                // HorizontalLoadFactorForWirelessSensor + 2 ×
                // HorizontalLoadWireOffsetForGangedSeeTouch, and a single device adds nothing.
                int gangCount = ((OneLineControlStation)signalItem).ControlStationDevices.Count;
                // This branch expects the destination to be a OneLineSensor. Each load-wire number
                // moves the factor by two units below the wireless-sensor base.
                verticalFactor = OneLineDrawingConstants.BaseVerticalFactorForWirelessSensor - loadDevice!.ConnectedToLoadWire * 2;
                verticalLoadWire = OneLineDrawingConstants.HorizontalLoadFactorForWirelessSensor + (gangCount - 1) * OneLineDrawingConstants.HorizontalLoadWireOffsetForGangedSeeTouch;
            }
            // The start of the line is at the source cell, offset by the wire value chosen above.
            var sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage,
                                                                         verticalLoadWire, verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);
            points.Add(sourcePoint);
            // This point stays on the source row and section but moves to the destination column,
            // using the load-wire length as its offset.
            var sourceint2 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                                                                         horizontalLoadWire, verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);
            points.Add(sourceint2);
            var MiddleLoadWire = OneLineDrawingConstants.MiddleLoadWire;
            // Only the concrete OnelineESNSetupKit type zeroes the middle offset. The interface
            // check above is broader and matches every IOnelineESNSetupKit.
            if (destinationLoad is OnelineESNSetupKit)
            {
                MiddleLoadWire = 0.0;
            }
            // The destination column and row are each passed twice, so every appended bend stays
            // inside the destination cell.
            GetConnectionPoints(connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                                connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellRowIndexInPage,
                                points, horizontalLoadWire, MiddleLoadWire, OneLineDrawingConstants.BlockConnectionLoadWire, MiddleLoadWire, connectionEndPointIndexes.SourceCellSectionIndexInPage);
            // Both decorations are built from the same unadjusted points. They are added to the
            // page before the ganged shift is applied to the returned list.
            IConnectionLine decoratedLine = AddDeviceInformationOverConnectionLineForStandaloneDimmerAndSwitch(connectionLine, points);
            page.AddConnection(decoratedLine);
            decoratedLine = GetDecoratedConnectionLineWithWireLegend(points, connectionLine);
            page.AddConnection(decoratedLine);
            // A ganged index of zero or less leaves the route unchanged.
            if (toGanagedIndex > 0)
            {
                points = AdjustConnectionLineForGangedItems(points).ToList();
            }
            return points.AsReadOnly();
        }

        /// <summary>
        /// Lifts the final bend for ganged items and needs at least three points. The last point
        /// and the second-to-last point both move up by ConnectionLineForGangedItemsAdjust, which
        /// is upward because WPF Y grows downward. The second-to-last point also takes the X of the
        /// third-to-last point. For example, with adjust k, (a,b),(c,d),(e,f) becomes
        /// (a,b),(a,d−k),(e,f−k). The list is changed in place and returned, and callers copy it
        /// with ToList.
        /// </summary>
        private static IList<Point> AdjustConnectionLineForGangedItems(List<Point> points)
        {
            int pointsCount = points.Count;
            points[pointsCount - 1] = new Point(points[pointsCount - 1].X, points[pointsCount - 1].Y - OneLineDrawingConstants.ConnectionLineForGangedItemsAdjust);
            points[pointsCount - 2] = new Point(points[pointsCount - 3].X, points[pointsCount - 2].Y - OneLineDrawingConstants.ConnectionLineForGangedItemsAdjust);
            return points;
        }

        /// <summary>
        /// Routes up and to the left. The start point comes from GetStartPoint using the load-wire
        /// factor, and GetConnectionPoints walks from the source column to the destination column
        /// on the destination row. No decorated line is added to the page in this route.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForUpLeft(IOneLineItem sourceDevice, IOneLineItem destinationLoad, IPage page,
                                                                              ConnectionEndPointIndexes connectionEndPointIndexes, int toGanagedIndex)
        {
            List<Point> points = new();
            // The horizontal load-wire factor is used as the vertical factor for the start point
            // and for the first bend.
            double verticalFactor = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(destinationLoad, sourceDevice);
            Point startPoint = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes, verticalFactor);
            points.Add(startPoint);
            GetConnectionPoints(connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                                connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellRowIndexInPage,
                                points, verticalFactor, OneLineDrawingConstants.MiddleLoadWire, 0, OneLineDrawingConstants.MiddleLoadWire, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            if (toGanagedIndex > 0)
            {
                points = AdjustConnectionLineForGangedItems(points).ToList();
            }
            return points.AsReadOnly();
        }
        /// <summary>
        /// Get the points of the line for the given connection from sensor/cnp device to load device
        /// </summary>
        /// <returns></returns>
        private static ReadOnlyCollection<Point> GetConnectionPointsForUpRight(ReadOnlyCollection<IPage> pageList, IPage page,
                                                                               ConnectionEndPointIndexes connectionEndPointIndexes,
                                                                               IConnectionLine connectionLine)
        {
            // A horizontal factor of 1 is the default offset inside the destination cell. It is
            // changed only for setup kits and for information items.
            List<Point> points = new();
            double horizontalFactor = 1;
            int toGanagedIndex = connectionLine.ToGanagedIndex;
            // Set Y value based on source device
            var sourceDevice = connectionLine.FromSource;
            var loadDevice = connectionLine.ToDestination;
            double verticalFactor = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(loadDevice, sourceDevice);
            // The switched-power-switch-to-ESN-processor pair overrides the generic factor.
            // Otherwise power packs start from the plug-in factor.
            if (sourceDevice != null && sourceDevice.OneLineItemType == OneLineItemType.SwitchedPowerSwitch
                       && loadDevice != null && loadDevice.OneLineItemType == OneLineItemType.ESNProcessor)
            {
                verticalFactor = OneLineDrawingConstants.ESNPHorizontalLoadWire;
            }
            else if (sourceDevice is IOneLineStandalonePowerPack)
            {
                verticalFactor = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                if (loadDevice is not IOneLineBallastZone && sourceDevice.OneLineItemType.IsPowPakOneLineItem())
                {
                    // PowPak sources feeding a non-ballast load add the load's wire number. For
                    // example, a load on wire 2 sits two units past PowPakPlugInHorizontalFactor.
                    verticalFactor += loadDevice.ConnectedToLoadWire;
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.PowPakPowerSupplyUnit)
                {
                    // Power Supply case
                    if (loadDevice is IOneLineTriacZone)
                    {
                        verticalFactor = OneLineDrawingConstants.HorizontalLoadFactorForPowerSupplyZone;
                    }
                    else if (loadDevice is IOneLineSensor)
                    {
                        verticalFactor = OneLineDrawingConstants.HorizontalLoadFactorForPowerSupplySensor;
                    }
                }
            }
            // The block factor of 9 is the vertical offset passed to GetConnectionPoints. Two
            // PowPak sensor types reduce it to 8 further down.
            double verticalBlockFactor = 9;
            // Panel Connection
            if (sourceDevice.OneLineItemType == OneLineItemType.GrafikEyePanel && loadDevice.OneLineItemType.IsReferenceForLoadsToPanelSchedule()) {
                verticalFactor = GPPanelHorizontalPointCalculator(sourceDevice);
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.XPPanel && loadDevice.OneLineItemType.IsReferenceForLoadsToPanelSchedule()) {
                verticalFactor = OneLineDrawingConstants.XPPanelHorizontalFactor;
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.BelridorElementMacDougall && loadDevice.OneLineItemType.IsReferenceForLoadsToPanelSchedule()) {
                verticalFactor = OneLineDrawingConstants.LPPanelHorizontalFactor;
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.GenericSensorEnergyPanel && loadDevice.OneLineItemType.IsReferenceForLoadsToPanelSchedule()) {
                verticalFactor = GenericPanelHorizontalPointCalculator(sourceDevice);
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.PowerSupply && loadDevice is IOneLineTriacZone) {
                verticalFactor = OneLineDrawingConstants.HorizontalLoadFactorForPowerSupplyZone;
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.MicroProcessor && loadDevice is OneLineInformationItem) {
                // Each processor reference number moves the line one unit further out from the
                // default processor-zone factor.
                verticalFactor = OneLineDrawingConstants.DefaultHorizontalFactorForProcessorZones + connectionLine.ReferenceNumber;
            }

            // The start point is fixed here, before the factor adjustments below. The eco-system
            // scaling and the Elevate-processor increment therefore change only the appended
            // bends.
            Point startPoint = GetStartPoint(sourceDevice, loadDevice, connectionEndPointIndexes,
                                             verticalFactor);
            if (loadDevice is OnelineESNSetupKit)
            {
                horizontalFactor = 0;
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.EcoSystemDevice)
            {
                // Eco-system sources stretch the factor by 11.5 percent. For example, a factor of
                // 4 becomes 4.46.
                verticalFactor *= 1.115;
            }
            else if (loadDevice.OneLineItemType == OneLineItemType.BelridorElevateProcessor)
            {
                verticalFactor++;
            }
            if (sourceDevice.OneLineItemType == OneLineItemType.PowPakCCOEExtSensor || sourceDevice.OneLineItemType == OneLineItemType.PowPakRIntSensor)
            {
                verticalBlockFactor--;
            }
            points.Add(startPoint);
            GetConnectionPoints(connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                                connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellRowIndexInPage, points,
                                verticalFactor, horizontalFactor, verticalBlockFactor, horizontalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);
            // The first bend takes the start point's X, so the line always leaves the source as a
            // straight vertical segment.
            points[1] = new Point(points[0].X, points[1].Y);
            IConnectionLine decoratedLine = null;
            // Only one of the following branches runs, and it decides which decorated line, if
            // any, is added to the page.
            IOneLineBallastZone zone = GetZoneInOneLineItem(loadDevice);
            IOneLineZone zoneElement = loadDevice as IOneLineZone;
            if (zone != null && sourceDevice is IOneLineProcessor)
            {
                // Processor-fed ballast zones are rerouted and decorated by
                // DecorateUpRightPointForProcessor, which receives every page.
                points = DecorateUpRightPointForProcessor(connectionLine, points, page, pageList, horizontalFactor, verticalFactor);
            }
            else if (loadDevice is OneLineInformationItem && sourceDevice.OneLineItemType == OneLineItemType.MicroProcessor)
            {
                verticalFactor = OneLineDrawingConstants.DefaultHorizontalFactorForProcessorZones + connectionLine.ReferenceNumber;
                horizontalFactor -= (verticalFactor - 2) * OneLineDrawingConstants.VerticalSeperationBetweenitemsForProcessor;
                List<Point> pointsForInformationDeivce = new()
                {
                    startPoint
                };
                // The fixed block factor of 9 ignores the PowPak decrement applied above.
                // GetConnectionPoints must add at least two points, because indexes 1 and 2 are
                // written next.
                GetConnectionPoints(connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                                    connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellRowIndexInPage,
                                    pointsForInformationDeivce, verticalFactor, horizontalFactor, 9,
                                    horizontalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);
                // Lower reference numbers drop further below the start point. For example,
                // reference 3 places the bend 5 processor-reference separations lower, and
                // reference 8 keeps it level with the start.
                pointsForInformationDeivce[1] = new Point(pointsForInformationDeivce[0].X,
                    pointsForInformationDeivce[0].Y + (8 - connectionLine.ReferenceNumber) * OneLineDrawingConstants.VerticalSeperationBetweenProcessorReference);
                // The horizontal stub length grows as the factor falls below 10. For example, a
                // factor of 6 gives 0.2 + 4 × 0.0625 = 0.45.
                pointsForInformationDeivce[2] = new Point(pointsForInformationDeivce[1].X + (0.2) + (10 - verticalFactor) * 0.0625, pointsForInformationDeivce[1].Y);

                // The leader is registered on the page as a horizontal information-item reference
                // rather than as a wire-legend line.
                decoratedLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, pointsForInformationDeivce.AsReadOnly(),
                ReferenceType.InformationItem, ConnectionLineType.Horizontal);
                page.AddConnection(decoratedLine);

                if (pointsForInformationDeivce.Count > 0)
                {
                    // The returned route copies the leader's bend and stub, so both lines follow
                    // the same path. No wire legend is added in this branch.
                    points[1] = new Point(pointsForInformationDeivce[1].X, pointsForInformationDeivce[1].Y);
                    points[2] = new Point(pointsForInformationDeivce[1].X + (0.2) + (10 - verticalFactor) * 0.0625, pointsForInformationDeivce[1].Y);
                }
                // End Of Information item
            }
            // For Remote zone not creating the Line from lighting column
            else if (zoneElement is not null && zoneElement.PlaceAsRemoteZone && !IsTwoColumnInterfaceZonePlacedInCurrentColumn(page, connectionEndPointIndexes))
            {
                // For a remote zone, the last point is pushed right to where a device wire legend
                // would start, and no legend line is added.
                points[points.Count - 1] = new Point(points[points.Count - 1].X + OneLineDrawingConstants.DeviceWireLegendStart, points[points.Count - 1].Y);
            }
            else
            {
                decoratedLine = GetDecoratedConnectionLineWithWireLegend(points, connectionLine);
                page.AddConnection(decoratedLine);
            }

            // The remote-zone dash is checked separately, after whichever branch ran above.
            IOneLineBallastZone ballastZone = connectionLine.ToDestination as IOneLineBallastZone;
            var pointsCount = points.Count;
            // The dashed overlay is drawn only when this zone is remotely assigned under a
            // GrafikEye parent and at least one sibling is not remote. The line must also have two
            // points.
            if (ballastZone is not null && !ballastZone.IsAllBallastZoneOnParentAreRemote && ballastZone.Parent is IOneLineGrafikEye
                && ballastZone.IsZoneRemotelyAssigned && pointsCount >= 2)
            {
                int indexToMove = 2;
                // GetRange copies the last two points. The dashed segment therefore covers only
                // the final leg into the zone.
                decoratedLine = GetDottedConnectionLineForRemoteZones(points.GetRange(pointsCount - indexToMove, indexToMove), connectionLine, LineType.Dashed);
                page.AddConnection(decoratedLine);
            }
            // The ganged shift is applied last, after every decoration has been built from the
            // unshifted points.
            if (toGanagedIndex > 0)
            {
                points = AdjustConnectionLineForGangedItems(points).ToList();
            }
            return points.AsReadOnly();
        }

        /// <summary>
        /// Builds a fixed five-point line between a sensor and the control station that holds it.
        /// The line runs from the station device's IR point down past the load rows, across to the
        /// sensor's position, and then to the sensor's wire. No line is added to the page here.
        /// </summary>
        private static ReadOnlyCollection<Point> GetConnectionPointsForUpRightFromControlStation(IOneLineItem sourceDevice, IOneLineItem destinationLoad, IPage page,
                                                                                                 ConnectionEndPointIndexes connectionEndPointIndexes,
                                                                                                 Dictionary<IOneLineSensor, int> multiGangIRSensors,
                                                                                                 int toGanagedIndex)
        {
            List<Point> points = new();
            // Start from the control-station sensor factors. Pico sensors with filter information
            // that are not wall-mounted move one unit back on both axes.
            double verticalfactor = OneLineDrawingConstants.ControlStationSensorVerticalLoadFactor;
            double horizontalFactor = 1;
            if (sourceDevice is IOneLineSensor)
            {
                var loadDevice = sourceDevice as OneLineSensor;
                if (loadDevice.HasPicoFilterInfo && !loadDevice.IsPicoWallMount)
                {
                    horizontalFactor -= 1;
                    verticalfactor -= 1;
                }
            }
            var control_Station = destinationLoad as IOneLineControlStation;
            // Get Control station Device for the source using source id in destination control station device
            var control_station_device = control_Station.ControlStationDevices.Where(csd => csd.OneLineSensor.ID == sourceDevice.ID).First();
            // The device's position in the station gang sets its X offset. For example, index 2
            // shifts the point two device widths to the right.
            var controlStationDeviceIndex = control_Station.ControlStationDevices.IndexOf(control_station_device);
            var controlstation_Device_IR_Point = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                                                                                  connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                                                                                  horizontalFactor,
                                                                                  verticalfactor, connectionEndPointIndexes.DestinationCellSectionIndexInPage);
            controlstation_Device_IR_Point.X = controlstation_Device_IR_Point.X + (controlStationDeviceIndex * OneLineDrawingConstants.ControlStationDeviceWidth);

            // The drop is one load spacing per source row plus one more, plus the RF text height.
            // For example, source row 2 drops 3 spacings plus that height.
            var controlstation_Device_Top_Ver_Point = new Point(controlstation_Device_IR_Point.X,
                                                                controlstation_Device_IR_Point.Y
                                                                + (connectionEndPointIndexes.SourceCellRowIndexInPage + 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads
                                                                + OneLineDrawingConstants.HeightOfRFTextInPicoWallControl);

            // Subtracting the device-index offset cancels the gang shift. This point sits a number
            // of load spacings equal to the source row to the right of the station's unshifted X.
            var controlstation_Device_Top_Hori_Point = new Point(controlstation_Device_IR_Point.X + (connectionEndPointIndexes.SourceCellRowIndexInPage
                                                                * OneLineDrawingConstants.SpaceBetweenTwoLoads)
                                                                - (controlStationDeviceIndex * OneLineDrawingConstants.ControlStationDeviceWidth),
                                                                controlstation_Device_Top_Ver_Point.Y);
            // The source row is also used in the third factor here, added to the horizontal
            // factor. The section index comes from the destination side.
            var sensor_Point = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                                                                    connectionEndPointIndexes.SourceCellColumnIndexInPage,
                                                                    connectionEndPointIndexes.SourceCellRowIndexInPage + horizontalFactor,
                                                                    1,
                                                                    connectionEndPointIndexes.DestinationCellSectionIndexInPage);
            //Moving the first point to controlstationxaxis
            sensor_Point.X = controlstation_Device_Top_Hori_Point.X;
            // The final point uses a fixed factor of 8 on the source row, column and section.
            var sensor_Point2 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                                                                           connectionEndPointIndexes.SourceCellColumnIndexInPage,
                                                                           8,
                                                                           1,
                                                                           connectionEndPointIndexes.SourceCellSectionIndexInPage);
            // Wireless sensors lower only the first point by the RF text height. The top point was
            // already computed from the unlowered Y.
            if (sourceDevice is IOneLineSensor && ((sourceDevice as IOneLineSensor).IsWireLess))
            {
                controlstation_Device_IR_Point.Y += OneLineDrawingConstants.HeightOfRFTextInPicoWallControl;
            }
            // Order matters to the caller: IR point, vertical drop, horizontal run, sensor point
            // aligned under the run, then the sensor wire.
            points.Add(controlstation_Device_IR_Point);
            points.Add(controlstation_Device_Top_Ver_Point);
            points.Add(controlstation_Device_Top_Hori_Point);
            points.Add(sensor_Point);
            points.Add(sensor_Point2);
            return points.AsReadOnly();
        }
    }
}
