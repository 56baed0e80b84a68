/*
 * Computes the page coordinates that a wiring line follows on a one-line diagram, and where wire
 * legends and link labels sit along that line. GetConnectionPointsForVertical chooses a route from
 * the source device type. It finds the source end through GetStartPoint, which combines a
 * horizontal offset with the wire calculator's vertical offset. It finds the other points with
 * ConnectionPointCalculator, which turns a row, column and section into page coordinates. The
 * decorator helpers wrap an existing connection line with chosen anchor points and a reference
 * type, so callers build the points first and then pass them in. Other helpers shift routed points
 * in place, test zone and device order on a processor, and count the extra columns that a page
 * column needs.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class DSizeConnectionHelper2
    {
        /// <summary>
        /// Gets the connection points for vertical.
        /// </summary>
        /// <param name="sourceDevice">The source device.</param>
        /// <param name="destinationLoad">The destination device.</param>
        /// <param name="page">  The Page Object</param>
        /// <param name="connectionEndPointIndexes">The device end point indexes in page.</param>
        /// <param name="connectionLine">  The Connection Line </param>
        /// <returns>
        /// This is point where load connection line is started.
        /// </returns>
        public static ReadOnlyCollection<Point> GetConnectionPointsForVertical(IOneLineItem sourceDevice, IOneLineItem destinationLoad, IPage page,
            ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            // Points are collected in drawing order, and each branch adds its own route. A source
            // and destination pair that matches no branch returns an empty collection.
            List<Point> points = new List<Point>();
            // A null source device leaves the type as NotSet, so it can never take the main fuse
            // branch.
            OneLineItemType sourceDeviceType = OneLineItemType.NotSet;
            double horizontalLoadWire = 0;

            if (sourceDevice != null)
            {
                sourceDeviceType = sourceDevice.OneLineItemType;
            }

            // For a main fuse the route depends on the destination type. destinationLoad must be
            // non-null here because its type is read without a check. A destination of any other
            // type adds no points.
            if (sourceDeviceType == OneLineItemType.MainFuse)
            {
                var fifthColumnHasFuse = page.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage]
                                     .Columns[connectionEndPointIndexes.SourceCellColumnIndexInPage]
                                     .
                                     GetFirstOrDefaultOneLineItem(connectionEndPointIndexes.SourceCellRowIndexInPage,
                                     OneLineItemType.NotSet);

                if (destinationLoad.OneLineItemType == OneLineItemType.EmergencyPwrSup)
                {
                    // This offset is handed to GetStartPoint. The call never writes it back,
                    // because the update flag is left false.
                    horizontalLoadWire = OneLineDrawingConstants.EmergencyLightingInterfaceHorizontalFactor;
                    Point source = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                        ref horizontalLoadWire, page);

                    // The route steps left from the start by a fixed amount before it turns, which
                    // gives four points: start, left step, bend level with the destination,
                    // destination.
                    Point point1 = new Point(source.X - OneLineDrawingConstants.FireAlarmControlPanelXFactor, source.Y);
                    // The destination anchor is taken 8 units in from the destination cell's base,
                    // with no vertical offset. point2 shares point1's X and dest's Y, so the drop
                    // between them is straight.
                    Point dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                            connectionEndPointIndexes.DestinationCellColumnIndexInPage, 8d,
                            0, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page);

                    Point point2 = new Point(point1.X, dest.Y);
                    points.Add(source);
                    points.Add(point1);
                    points.Add(point2);
                    points.Add(dest);
                }

                if (destinationLoad.OneLineItemType == OneLineItemType.EmergencyLightingControlUnit)
                {
                    // This is the same four-point shape as the emergency power supply route, but
                    // the leftward step uses a different constant.
                    horizontalLoadWire = OneLineDrawingConstants.EmergencyLightingInterfaceHorizontalFactor;
                    Point source = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                        ref horizontalLoadWire, page);
                    Point point1 = new Point(source.X - OneLineDrawingConstants.SenseVoltageInputXFactor, source.Y);
                    Point dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage, 8d,
                        0, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page);

                    Point point2 = new Point(point1.X, dest.Y);
                    points.Add(source);
                    points.Add(point1);
                    points.Add(point2);
                    points.Add(dest);
                }

                if (destinationLoad.OneLineItemType == OneLineItemType.EmergencyInputAdapter)
                {
                    // The start uses a fixed offset of 8, the same value the two routes above use
                    // for the destination's horizontal offset.
                    horizontalLoadWire = 8d;
                    Point source = GetStartPoint(sourceDevice, destinationLoad, connectionEndPointIndexes,
                       ref horizontalLoadWire, page);
                    Point dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage, 0, OneLineDrawingConstants.EmergencyLightingInterfaceVerticalFactorPowerSupply,
                        connectionEndPointIndexes.DestinationCellSectionIndexInPage, page);
                    // Only two points are added here: the start, and a point straight in line with
                    // it that is level with the destination's offset anchor. The horizontal reach
                    // to the load is not part of this list.
                    points.Add(source);
                    Point point1 = new Point(source.X, dest.Y);
                    points.Add(point1);
                }
            }
            else if (sourceDeviceType == OneLineItemType.AuxiliaryContactKit ||
                HorizontalAndVerticalLoadWiresCalculator.IsPhotocellPkgSensor(sourceDevice))
            {
                // Aux contact kits and photocell packages both start from the block-connection
                // offset.
                horizontalLoadWire = OneLineDrawingConstants.BlockConnectionLoadWire;

                Point source = GetStartPoint(sourceDevice,
                    destinationLoad,
                    connectionEndPointIndexes,
                    ref horizontalLoadWire,
                     page);

                Point dest;
                // Aux contact kits find the destination through the connection-type overload (type
                // D, index 1). Photocell packages use the destination cell's plain base point.
                if (sourceDeviceType == OneLineItemType.AuxiliaryContactKit)
                {
                    dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                        connectionEndPointIndexes.DestinationCellSectionIndexInPage, page,
                        new ConnectionTypeData(DestinationType.D, 1));
                }
                else
                {
                    dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage, 0d, 0d,
                        connectionEndPointIndexes.DestinationCellSectionIndexInPage, page);
                }

                // The bend shares the source X and the destination Y, so the result is a single
                // vertical segment that ends level with the load.
                Point middle = new Point(source.X, dest.Y);
                points.Add(source);
                points.Add(middle);
            }
            else
            {
                if (sourceDevice is IOneLineSensor &&
                    destinationLoad is IOneLineSensor &&
                    ((IOneLineSensor)destinationLoad).IsLastSiblingWithoutPowerSupply)
                {
                    // Chained sensors take this route only when the destination sensor is the last
                    // sibling without its own power supply. Both ends use the type D, index 1
                    // anchor and skip GetStartPoint.
                    Point source = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                       connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage,
                       page, new ConnectionTypeData(DestinationType.D, 1));
                    Point dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                        connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.D, 1));
                    points.Add(source);
                    Point middle = new Point(source.X, dest.Y);
                    points.Add(middle);
                }
                else if (OneLineItemTypeExtensionMethods.IsDartAccessoryDevice(sourceDeviceType))
                {
                    // Accessory devices start like block connections but end at the companion
                    // vertical offset on the destination.
                    horizontalLoadWire = OneLineDrawingConstants.BlockConnectionLoadWire;

                    Point source = GetStartPoint(sourceDevice,
                       destinationLoad,
                        connectionEndPointIndexes,
                        ref horizontalLoadWire,
                        page);

                    Point dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage, 0d, OneLineDrawingConstants.VerticalLoadFactorForCompanions,
                        connectionEndPointIndexes.DestinationCellSectionIndexInPage, page);

                    Point middle = new Point(source.X, dest.Y);
                    points.Add(source);
                    points.Add(middle);
                }
                else if (sourceDeviceType == OneLineItemType.BelridorWiredESN ||
                    sourceDeviceType == OneLineItemType.BelridorWiredESNPowerPack)
                {
                    // ESN routes start from an offset chosen per type, and the power pack variant
                    // replaces the default.
                    double connectedToLoadWire = OneLineDrawingConstants.TotalLoadsInOneColumnForESN;
                    if (sourceDeviceType == OneLineItemType.BelridorWiredESNPowerPack)
                    {
                        connectedToLoadWire = OneLineDrawingConstants.HorizontalOffsetFactorForPowerPack;
                    }

                    Point source = GetStartPoint(sourceDevice,
                        destinationLoad,
                        connectionEndPointIndexes,
                        ref connectedToLoadWire,
                        page);

                    Point dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage, 0d, 0d,
                        connectionEndPointIndexes.DestinationCellSectionIndexInPage, page);

                    Point middle = new Point(source.X, dest.Y);
                    points.Add(source);
                    points.Add(middle);
                }
                else if (sourceDevice == destinationLoad)//self connect
                {
                    // An item connected to itself has its destination taken from the source cell's
                    // own base point.
                    horizontalLoadWire = 0d;
                    Point source = GetStartPoint(sourceDevice,
                        destinationLoad,
                       connectionEndPointIndexes,
                       ref horizontalLoadWire,
                       page);

                    Point dest = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                        connectionEndPointIndexes.SourceCellColumnIndexInPage, 0d, 0d,
                        connectionEndPointIndexes.SourceCellSectionIndexInPage, page);

                    points.Add(source);
                    // A dashed line gets the start point twice, which makes a zero-length line. A
                    // solid line drops to the source cell's base Y, shifted by the input voltage
                    // factor.
                    if (connectionLine.LineType == LineType.Dashed)
                    {
                        //If LineType is dashed two points are requirded
                        points.Add(source);
                    }
                    else
                    {
                        points.Add(new Point(source.X, dest.Y + OneLineDrawingConstants.InputVoltageYFactor));
                    }
                }
            }

            return points.AsReadOnly();
        }


        /// <summary>
        /// Determines whether is destination load first device on processor.
        /// </summary>
        /// <param name="sourceDevice">The source device.</param>
        /// <param name="destinationLoad">The destination load.</param>
        /// <returns>
        ///   <c>true</c> if [is destination load first device on processor] [the specified source device]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsDestinationLoadFirstDeviceOnProcessor(IOneLineItem sourceDevice,
            IOneLineItem destinationLoad)
        {
            bool retVal = false;
            // Only sources that are OneLineProcessor instances can return true; any other source,
            // null included, gives false.
            IOneLineProcessor processor = sourceDevice as OneLineProcessor;
            if (processor != null)
            {
                // Only the first link that is not of OneLine type and has devices is checked.
                // Later links are ignored even if their first device matches.
                IOneLineLink localLink = processor.Links.FirstOrDefault(
                    link => link.LinkType != Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.OneLine && link.Devices.Count > 0);
                if (localLink != null && localLink.Devices[0] == destinationLoad)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the wire legend location for link.
        /// </summary>
        /// <param name="sourceDevice">The source device.</param>
        /// <param name="destinationLoad">The destination load.</param>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <returns>Point for link.</returns>
        public static Point GetWireLegendLocationForLink(IOneLineItem sourceDevice,
            IOneLineItem destinationLoad, Point startPoint, Point endPoint)
        {
            // On the source side, the start X moves right by one device spacing for each device
            // from the last positioned device (PositionOnLink not -1) to the end of the station.
            if (sourceDevice is IOneLineControlStation)
            {
                IOneLineControlStation controlStationStart = sourceDevice.GetObjectOfType<IOneLineControlStation>();

                int firstDeviceIndex = controlStationStart.ControlStationDevices.IndexOf(
                    controlStationStart.ControlStationDevices.Where(device => device.PositionOnLink != -1)
                        .LastOrDefault());

                // Example: five devices with the last positioned one at index 2 give 5 - 2 = 3
                // spacings.
                int numberOfDevicesBeforeFirstDevice = controlStationStart.ControlStationDevices.Count - firstDeviceIndex;

                // A slider at index 0 that is also the last positioned device widens the shift by
                // its extra gangs (gangs minus one).
                if (controlStationStart.ControlStationDevices[0] is IOneLineSliderControlStationDevice &&
                    firstDeviceIndex == 0)
                {
                    numberOfDevicesBeforeFirstDevice += ((IOneLineSliderControlStationDevice)controlStationStart.ControlStationDevices[0]).NumberOfGangsTakenByQSSlider - 1;
                }

                startPoint.X = startPoint.X +
                    (OneLineDrawingConstants.GapBetweenControlStationDevice *
                    OneLineDrawingConstants.SpaceBetweenTwoLoads *
                    numberOfDevicesBeforeFirstDevice);
            }

            // On the destination side, the end X moves left by one spacing for each device up to
            // and including the first active one.
            if (destinationLoad is IOneLineControlStation)
            {
                IOneLineControlStation controlStationEnd = destinationLoad.GetObjectOfType<IOneLineControlStation>();

                int firstDeviceIndex = controlStationEnd.ControlStationDevices.IndexOf(
                    controlStationEnd.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());

                // Example: a first active device at index 1 gives two spacings. A leading slider
                // adds its extra gangs only when the first active device comes after it.
                int numberOfDevicesBeforeFirstDevice = firstDeviceIndex + 1;

                if (controlStationEnd.ControlStationDevices[0] is IOneLineSliderControlStationDevice &&
                    firstDeviceIndex > 0)
                {
                    numberOfDevicesBeforeFirstDevice += ((IOneLineSliderControlStationDevice)controlStationEnd.ControlStationDevices[0]).NumberOfGangsTakenByQSSlider - 1;
                }


                // The same spacing product as on the source side is used, so both ends move by
                // whole device widths.
                endPoint.X = endPoint.X -
                    (OneLineDrawingConstants.GapBetweenControlStationDevice * OneLineDrawingConstants.SpaceBetweenTwoLoads * numberOfDevicesBeforeFirstDevice);
            }

            // The legend sits halfway between the two shifted X values, at the start point's Y;
            // endPoint's Y is never used.
            return new Point(startPoint.X + (endPoint.X - startPoint.X) / 2, startPoint.Y);
        }

        /// <summary>
        /// Determines whether [is signature or architrave keypad] [the specified control station device type].
        /// </summary>
        /// <param name="controlStationDeviceType">Type of the control station device.</param>
        /// <returns>
        ///   <c>true</c> if [is signature or architrave keypad] [the specified control station device type]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsSignatureOrArchitraveKeypad(ControlStationDeviceType controlStationDeviceType)
        {
            // Returns true for these three keypad device types only; every other control station
            // device type gives false.
            return controlStationDeviceType == ControlStationDeviceType.ArchitraveKeypad ||
                    controlStationDeviceType == ControlStationDeviceType.KeypadWithInvertedGraphicBackgrounds ||
                    controlStationDeviceType == ControlStationDeviceType.KeypadWithInvertedTextFigureBackgrounds;
        }

        /// <summary>
        /// Get the decorated connection line.
        /// </summary>
        /// <param name="points">physical points of the line</param>
        /// <param name="connectionLine">Connection Line</param>
        /// <returns>A Decorated connection line</returns>
        internal static IConnectionLine GetDecoratedConnectionLineWithWireLegend(IList<Point> points,
            IConnectionLine connectionLine)
        {
            // Returns null unless the destination is a sensor that has a power-supplying device,
            // so callers must handle a line with no decoration.
            IConnectionLine decoratedConnectionLine = null;

            IOneLineSensor sensor = connectionLine.ToDestination as IOneLineSensor;
            if (sensor != null &&
                (sensor).PowerSupplyingDevice != null)
            {
                List<Point> pointsToDecorate = new List<Point>();
                // The legend is anchored on the second-to-last point, so the list needs at least
                // two points.
                pointsToDecorate.Add(points[points.Count - 2]);
                decoratedConnectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine,
                    pointsToDecorate.AsReadOnly(), ReferenceType.Fif_3_Conductor, ConnectionLineType.Horizontal);
            }
            return decoratedConnectionLine;
        }

        /// <summary>
        /// Get the decorated connection line
        /// </summary>
        /// <param name="points">physical points of the line</param>
        /// <param name="connectionLine">Connection Line</param>
        /// <returns>A Decorated connection line</returns>
        private static IConnectionLine GetDecoratedConnectionLineWithLinkInfo(IList<Point> points,
            IConnectionLine connectionLine)
        {
            //Gets the  locator point
            List<Point> pointsToDecorate1 = new List<Point>();
            // The link label is anchored just right of the third point (index 2), so the list
            // needs at least three points.
            Point point = new Point(points[2].X + 0.125, points[2].Y);
            pointsToDecorate1.Add(point);

            //Gets the  decorated ConnectionLine
            IConnectionLine decoratedConnectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine,
                pointsToDecorate1.AsReadOnly(), ReferenceType.LightingLinkTypeReference, ConnectionLineType.Horizontal);
            return decoratedConnectionLine;
        }

        /// <summary>
        /// Gets the decorated connection line with wiredlegend and link info.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="connectionLine">The connection line.</param>
        /// <returns> A Decorated connection line</returns>
        private static IConnectionLine GetDecoratedConnectionLineWithWiredLegendAndLinkInfo(IList<Point> points,
            IConnectionLine connectionLine)
        {
            //Gets the wireLegend location point
            List<Point> pointsToDecorateWireLegend = new List<Point>();
            // The wire legend is anchored on the third point itself, so at least three points are
            // needed.
            pointsToDecorateWireLegend.Add(points[2]);
            IConnectionLine decoratedConnectionLineWithWireLegend = new ConnectionLinePhysicalPointsDecorator(connectionLine,
                pointsToDecorateWireLegend.AsReadOnly(), ReferenceType.Fif_3_Conductor, ConnectionLineType.Horizontal);
            // Builds a localised line in the report culture: four spaces of indent, the wire
            // legend caption, "1:", then the three-conductor text.
            string wireLegendText = string.Format("    {0} 1: {1}",
                Infrastructure.I18N.VisualIdManager.GetManager().GetString(Infrastructure.I18N.I18NStringKey.WireLegend_Description,
                ReportUtilities.ReportCultureInfo),
                Infrastructure.I18N.VisualIdManager.GetManager().GetString(Infrastructure.I18N.I18NStringKey.ThreeConductor,
                ReportUtilities.ReportCultureInfo));

            // The destination must be an IOneLineDevice with a link. The null-forgiving operator
            // only quiets the compiler, so any other destination fails with a null reference when
            // it is dereferenced.
            var device = (connectionLine.ToDestination as IOneLineDevice);
            var zoneOrLinkInfo = String.Format("    ({0} {1})", device!.Link.QSDevicesOnLink,
                    Infrastructure.I18N.VisualIdManager.GetManager().GetString(Infrastructure.I18N.I18NStringKey.Link_With_Device_CountText,
                    ReportUtilities.ReportCultureInfo));

            // The link line gives the count of QS devices on the link and goes on a second line
            // under the legend.
            wireLegendText += System.Environment.NewLine + zoneOrLinkInfo;
            decoratedConnectionLineWithWireLegend.AddTextReplacement(@"To {Model #}", wireLegendText);
            return decoratedConnectionLineWithWireLegend;
        }

        /// <summary>
        ///Gets the intermediate load wire for sensors.
        /// </summary>
        /// <param name="connectedToLoadWire">the load wire initialy calculated.</param>
        /// <param name="destinationLoad">the load ioneline item.</param>
        /// <param name="sourceDevice">the souce device ioneline item.</param>
        /// <returns>Load wire to be used for routing for sensors.</returns>
        private static double GetIntermediateLoadWireForSensors(double connectedToLoadWire, IOneLineItem destinationLoad, IOneLineItem sourceDevice)
        {
            // Starts from the computed wire and trims it for certain sources. A matching
            // destination then replaces the result completely.
            double loadWire = connectedToLoadWire;

            // Example: a DIN-rail panel with a wire of 12 gives 7. ESN sources and switched
            // zero-to-ten ESN sources skip the eco-system trim.
            if (sourceDevice.IsDinRailPanel())
            {
                loadWire = connectedToLoadWire - 5d;
            }
            else if (connectedToLoadWire > OneLineDrawingConstants.LoadConnectionLineForEcoSystem
            && !(sourceDevice is IOneLineESN) && !(sourceDevice is IOneLineESNZeroToTenSwitched))
            {
                loadWire = connectedToLoadWire - OneLineDrawingConstants.LoadConnectionLineForEcoSystem;
            }

            // Emergency interface destinations always get the fixed sensor value, and the cabling
            // destination gets zero, whatever the source trim produced.
            if (destinationLoad is IOneLineEmergencyLightingInterface ||
                destinationLoad.OneLineItemType == OneLineItemType.EmergencyLightingInterfaceSensor ||
                destinationLoad.OneLineItemType == OneLineItemType.EmergencyLightingInterfacePowerSupply)
            {
                loadWire = OneLineDrawingConstants.LoadConnectionLineForTelneriaEliSensor;
            }
            else if (destinationLoad.OneLineItemType == OneLineItemType.CableingEchoSystem)
            {
                loadWire = 0d;
            }

            return loadWire;
        }

        /// <summary>
        /// Moves the last two points of the connection line up for ganged items.
        /// </summary>
        /// <param name="points">connection points</param>
        /// <returns>The adjusted connection points.</returns>
        internal static IList<Point> AdjustConnectionLineForGangedItems(List<Point> points)
        {
            // Needs at least three points. The list is changed in place, and the same instance is
            // returned.
            int count = points.Count;
            // The last point's Y is reduced by the ganged-item adjustment, and its X is kept.
            points[count - 1] = new Point(points[count - 1].X,
                points[count - 1].Y - OneLineDrawingConstants.ConnectionLineForGangedItemsAdjust);
            // The second-to-last point takes the third-to-last point's X, so the bend stays
            // vertically aligned after both ends shift by the same Y amount.
            points[count - 2] = new Point(points[count - 3].X,
                points[count - 2].Y - OneLineDrawingConstants.ConnectionLineForGangedItemsAdjust);
            return points;
        }

        /// <summary>
        /// Check if large dipswitch zone is first zone on the loop
        /// </summary>
        /// <param name="destinationLoad">OneLineItem</param>
        /// <returns>Class is Large Dipswtich Device Zone</returns>
        internal static bool IsFirstZoneInDBIDevice(IOneLineItem destinationLoad)
        {
            IOneLineSwitchLeg switchLeg = null;
            // Hidden ballast references return before this zone is used. Every other item must
            // give a zone whose parent is a processor.
            IOneLineBallastZone ballstZone = GetZoneInOneLineItem(destinationLoad);
            if (HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(destinationLoad))
            {
                // A hidden reference counts as first only when its parent loop has no zones yet.
                return (destinationLoad.Parent as IOneLineLoop).Zones.Count() == 0;
            }
            // Interfaces and ELCDs are judged through their parent switch leg. Item types other
            // than these and switch legs leave switchLeg null and are judged by the zone alone.
            if (destinationLoad is IOneLineBallastInterface || destinationLoad is IOneLineELCD)
            {
                switchLeg = destinationLoad.Parent as IOneLineSwitchLeg;
            }
            else if (destinationLoad is IOneLineSwitchLeg)
            {
                switchLeg = destinationLoad as IOneLineSwitchLeg;
            }

            // True when some loop's first zone is this zone and, if a switch leg was found, that
            // leg is the zone's first child switch leg. Example: a zone that is first in loop 2,
            // with the item on its second switch leg, gives false.
            return (ballstZone.Parent as IOneLineProcessor).EcosystemLoops.Any(loop => loop.Zones.Count > 0
            && (loop.Zones.First() == ballstZone)) && (switchLeg == null || ballstZone.ChildSwitchLegs[0] == switchLeg);
        }

        /// <summary>
        /// Gets the dotted connection line for remote zones.
        /// </summary>
        /// <param name="ballastZone">The ballast zone.</param>
        /// <param name="points">The points.</param>
        /// <param name="connectionLine">The connection line.</param>
        /// <param name="connectionType">Type of the connection.</param>
        /// <returns>Connection line for remote zones</returns>
        internal static IConnectionLine GetDottedConnectionLineForRemoteZones(IOneLineBallastZone ballastZone,
            List<Point> points, IConnectionLine connectionLine, LineType connectionType)
        {
            // When only some zones are remote, only the last two points form the dotted segment.
            // When every zone on the parent is remote, the whole route is kept.
            int pointsRequiredForConnectionLine = 2;
            List<Point> pointsForConnectionLine = points;

            int index = points.Count;
            if (!ballastZone.IsAllBallastZoneOnParentAreRemote)
            {
                // GetRange requires at least two points and returns a new list, so the caller's
                // list is left as it was.
                pointsForConnectionLine = points.GetRange(index - pointsRequiredForConnectionLine,
                                                          pointsRequiredForConnectionLine);
            }
            // The line type is set on the line that was passed in, so the caller's line object
            // changes as well.
            connectionLine.LineType = connectionType;
            IConnectionLine decoratedConnectionLine =
                    new ConnectionLinePhysicalPointsDecorator(connectionLine, pointsForConnectionLine.AsReadOnly(),
                    ReferenceType.LoadReference, ConnectionLineType.Horizontal);

            return decoratedConnectionLine;
        }

        /// <summary>
        /// Computes a horizontal segment between two cells in the same section and appends both of
        /// its ends to the given list.
        /// </summary>
        private static void GetConnectionPoints(int sourceColumnIndex, int destColumnIndex,
            int sourceRowIndex, int destRowIndex, List<Point> points,
            double horizontalLoadWire, double verticalLoadWire,
            double horizontalLoadWire2, double verticalLoadWire2,
            int sectionIndex, IPage page, int loadStartingPoint = 0)
        {
            Point point1 = ConnectionPointCalculator.GetPhysicalPoint(sourceRowIndex,
                sourceColumnIndex, horizontalLoadWire, verticalLoadWire, sectionIndex, page);
            Point point2 = ConnectionPointCalculator.GetPhysicalPoint(destRowIndex,
                destColumnIndex, horizontalLoadWire2, verticalLoadWire2, sectionIndex, page);

            // The segment is forced level. point1's Y is used unless it is exactly zero, in which
            // case point2's Y is used for both.
            if (point1.Y != 0)
            {
                point2.Y = point1.Y;
            }
            else
            {
                point1.Y = point2.Y;
            }

            points.Add(point1);
            points.Add(point2);
        }

        /// <summary>
        /// Gets the start point, value of horizontalLoadWireFactor is assigned base on source item. Value
        /// depends on source items width.
        /// </summary>
        /// <param name="sourceDevice">The source device.</param>
        /// <param name="destinationLoad">The destination device.</param>
        /// <param name="connectionEndPointIndexes">The device end point indexes in page.</param>
        /// <param name="horizontalLoadWireFactor">The horizontal load wire.</param>
        /// <param name="page">The Page Object</param>
        /// <param name="deviceAttribute">Know what kind of load we are connecting.</param>
        /// <param name="isHorizontaLoadWireRequired">Use this boolean inorder to assign value for horizontalLoadWire</param>
        /// <returns>Start point for connection line. This is physical point begin from page.</returns>
        private static Point GetStartPoint(IOneLineItem sourceDevice,
            IOneLineItem destinationLoad,
            ConnectionEndPointIndexes connectionEndPointIndexes,
            ref double horizontalLoadWireFactor,
            IPage page, int deviceAttribute = 0, bool isHorizontaLoadWireRequired = false)
        {
            // Works on a copy, so the caller's factor changes only when
            // isHorizontaLoadWireRequired is true.
            double horizontalLoadWire = horizontalLoadWireFactor;

            // The calculator returns the vertical offset and may also adjust the horizontal one
            // through ref. Both values then place the point relative to the source cell.
            double verticalLoadWire = HorizontalAndVerticalLoadWiresCalculator.GetHorizontalAndVerticalLoadWires(
                sourceDevice, destinationLoad, ref horizontalLoadWire);

            // All calls in GetConnectionPointsForVertical leave this flag false, so their local
            // offsets stay as they set them.
            if (isHorizontaLoadWireRequired)
            {
                horizontalLoadWireFactor = horizontalLoadWire;
            }
            return ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalLoadWire, verticalLoadWire,
                connectionEndPointIndexes.SourceCellSectionIndexInPage, page);
        }

        /// <summary>
        /// Get the Actual index of Loop.
        /// This will be usefull to get actual zone if some empty loops are there.
        /// </summary>
        /// <param name="ballastZoneToPlace">BallastZone for which we have look at</param>
        /// <returns>Actual index of the Loop</returns>
        private static int ActualIndexOfLoop(IOneLineBallastZone ballastZoneToPlace)
        {
            // The zone's parent must be a processor, and First throws if no loop contains the
            // zone.
            IOneLineProcessor currentProcessor = ballastZoneToPlace.Parent as IOneLineProcessor;

            IOneLineLoop currentLoop = currentProcessor.EcosystemLoops.First((loop) => loop.Zones.Contains(ballastZoneToPlace));

            // Returns a 1-based position that counts empty loops too. Example: a zone in the third
            // loop gives 3, even if the first two loops are empty.
            return currentProcessor.EcosystemLoops.IndexOf(currentLoop) + 1;
        }

        /// <summary>
        /// Gets the largest number of extra columns taken by interfaces, ELCDs or power boosters
        /// by any row of the given column.
        /// </summary>
        /// <param name="page">The Page Object</param>
        /// <param name="sectionIndex">Index of the section.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>Number of extra columns.</returns>
        public static int NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(IPage page, int sectionIndex, int columnIndex)
        {
            // Keeps the largest count found in any one row. Rows are independent, so counts are
            // never added across rows.
            int maxExtraColumns = 0;
            int extraColumnsInRow = 0;

            // Every row below MaxRowIndex is scanned, and empty cells are skipped.
            for (int rowIndex = 0; rowIndex < MaxRowIndex; rowIndex++)
            {
                PhysicalPositionAwareDecorator decoratedItem = page.Sections[sectionIndex].Columns[columnIndex]
                    .GetFirstOrDefaultOneLineItem(rowIndex, OneLineItemType.NotSet);
                if (decoratedItem == null)
                {
                    continue;
                }

                // The count is reset for each item so that one row's count cannot carry into the
                // next.
                extraColumnsInRow = 0;
                // A switch leg adds one for an ELCD, and one for a non-BMF ballast interface in a
                // zone whose BallastInterfaces is not None. With both present the row counts 2.
                if (decoratedItem.ObjToDecorate is IOneLineSwitchLeg)
                {
                    IOneLineSwitchLeg switchLeg = decoratedItem.ObjToDecorate as IOneLineSwitchLeg;
                    if (switchLeg.OneLineELCD != null)
                    {
                        extraColumnsInRow++;
                    }

                    if (switchLeg.OneLineBallastInterface != null &&
                        (switchLeg.Parent as IOneLineBallastZone).BallastInterfaces != BallastInterfaces.None &&
                        !switchLeg.OneLineBallastInterface.IsBMF)
                    {
                        extraColumnsInRow++;
                    }
                }
                else if (decoratedItem.ObjToDecorate is IOneLineTriacZone)
                {
                    // A triac zone adds one for power boosters and one when its first child switch
                    // leg has an ELCD, so it must have at least one switch leg.
                    IOneLineTriacZone triacZone = decoratedItem.ObjToDecorate as IOneLineTriacZone;
                    if (triacZone.PowerBoosters.Count > 0)
                    {
                        extraColumnsInRow++;
                    }

                    if (triacZone.ChildSwitchLegs[0].OneLineELCD != null)
                    {
                        extraColumnsInRow++;
                    }
                }
                else if (decoratedItem.ObjToDecorate is IOneLineELCD)
                {
                    // An ELCD in its own row counts only what sits next to it: the non-BMF
                    // interface of its parent switch leg in a ballast zone, or the boosters of a
                    // triac zone above it. The ELCD itself is not counted.
                    if (decoratedItem.ObjToDecorate.Parent.Parent is IOneLineBallastZone)
                    {
                        IOneLineSwitchLeg parentSwitchLeg = decoratedItem.ObjToDecorate.Parent as IOneLineSwitchLeg;
                        if (parentSwitchLeg.OneLineBallastInterface != null &&
                            (parentSwitchLeg.Parent as IOneLineBallastZone).BallastInterfaces != BallastInterfaces.None &&
                            !parentSwitchLeg.OneLineBallastInterface.IsBMF)
                        {
                            extraColumnsInRow++;
                        }
                    }
                    else if (decoratedItem.ObjToDecorate.Parent.Parent is IOneLineTriacZone &&
                        (decoratedItem.ObjToDecorate.Parent.Parent as IOneLineTriacZone).PowerBoosters.Count > 0)
                    {
                        extraColumnsInRow++;
                    }
                }

                if (extraColumnsInRow > maxExtraColumns)
                {
                    maxExtraColumns = extraColumnsInRow;
                }
            }

            // Returns zero when the column has no items or when none of them need extra columns.
            return maxExtraColumns;
        }
    }
}
