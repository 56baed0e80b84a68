/*
 * Computes the polyline points and page-reference labels for wires that leave the current page: QS
 * link wires, sensor wires and companion wires. Each wire starts at its source device and runs
 * toward the last column of its section, then is wrapped in a
 * ConnectionLinePhysicalPointsDecorator that carries a reference type and a line shape. The QS
 * link path hands T-link taps to the T-tap decorator. The sensor path may also add a second,
 * device-information decorator to the page. Labels come from AddToPageReference, or from
 * AddToSectionReference with a localized string for connections continued from an earlier section.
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
    /// <summary>
    /// This class created a letter size wire connection
    /// </summary>
    public static partial class LetterSizeConnectionHelper
    {
        #region Private Methods
        /// <summary>
        /// Decorates the Q s link to next page references.
        /// </summary>
        /// <param name="pageList">List of pages.</param>
        /// <param name="page">Page.</param>
        /// <param name="qsLinkConnection">The QS link connection.</param>
        /// <param name="numberOfSensorConnections">The number of sensor connections.</param>
        /// <returns></returns>
        private static IConnectionLine DecorateQSLinkToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine qsLinkConnection, int numberOfSensorConnections)
        {
            // Holds exactly two points: the wire start at the source and its end at the last
            // column of the section.
            var qslinkPoints = new List<Point>();
            // Locates the source cell's section, column and row within this page; every later
            // point calculation uses the section index from it.
            var connectionEndPoints = new ConnectionEndPointIndexes(page, qsLinkConnection);
            // Default start offset, kept for sources that are neither control stations nor the two
            // power-pack types checked below.
            double horizontalFactorForQSLinkWire = OneLineDrawingConstants.RightMostHorizontalLoadWireForDevice;

            var source = qsLinkConnection.FromSource;
            var destination = qsLinkConnection.ToDestination;

            if (source.OneLineItemType == OneLineItemType.ControlStation)
            {
                var cs = source.GetObjectOfType<IOneLineControlStation>();
                // For a control station, the start moves right by one device gap per positioned
                // device. Example: if the last device with a link position sits at index 2, the
                // count becomes 3 and the factor is three times GapBetweenControlStationDevice. If
                // IndexOf returns -1, the increment makes the factor zero.
                var cntrlStnDeviceCnt = cs.ControlStationDevices.IndexOf(cs.ControlStationDevices.Where(device => device.PositionOnLink != -1).LastOrDefault());
                //Considers the start of hardwired gang of a control station considering ControlStationDevices and adds some gap to get the same start point for in-file hardwired gang control stations and dali control stations
                cntrlStnDeviceCnt++;
                horizontalFactorForQSLinkWire = OneLineDrawingConstants.GapBetweenControlStationDevice * cntrlStnDeviceCnt;
                var ControlStationDeviceCount = cs.ControlStationDevices.Count;
            }

            // Both checks test the same type property against different values, so at most one of
            // the two overrides applies.
            if (source.OneLineItemType == OneLineItemType.QuantumStandalonePowerPack || source.OneLineItemType == OneLineItemType.QuantumPartitionPowerSupply)
            {
                horizontalFactorForQSLinkWire = OneLineDrawingConstants.QSLinkLeftInsertionPointX;
            }

            var section = page.Sections[connectionEndPoints.SourceCellSectionIndexInPage];
            var qsLinkPhysicalPoint = GetStartPoint(source, qsLinkConnection.ToDestination, connectionEndPoints, horizontalFactorForQSLinkWire);

            // End point in the device row at the section's last column (MaxColumnsInPage - 1), so
            // the wire reaches the section edge however many columns are used, and it stays in the
            // source's section.
            var p2 = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, section.MaxColumnsInPage - 1, OneLineDrawingConstants.QSLinkInsertionPointInColumn,
                                                                OneLineDrawingConstants.HorizontalLineVerticalFactor,
                                                                connectionEndPoints.SourceCellSectionIndexInPage);

            qslinkPoints.Add(qsLinkPhysicalPoint);
            qslinkPoints.Add(p2);

            // The connection returned here is used for the legend, the T-tap check and the
            // decorator, so the page reference must be added first; the T-tap path also reads its
            // ReferenceNumber.
            qsLinkConnection = AddToPageReference(pageList, qsLinkConnection);

            //This is for stationary shade, fader switch
            var wireLegend = GetWireLegend(qsLinkConnection);
            // The legend sits at the horizontal midpoint of the wire, at the start's height.
            // Example: a start X of 1.0 and an end X of 5.0 give a legend X of 3.0.
            wireLegend.Location = new Point(qsLinkPhysicalPoint.X + ((p2.X - qsLinkPhysicalPoint.X) / 2), qsLinkPhysicalPoint.Y);
            // The cast requires the source to implement IOneLineDevice and throws
            // InvalidCastException otherwise.
            wireLegend.Description = ((IOneLineDevice)source).Link.LinkNumber;

            // A T-link whose destination cell is not the one right after its source cell is drawn
            // as a tap; a destination in the next cell keeps the regular up-right wire.
            if (qsLinkConnection.FromSource is IOneLineTLink &&
                !(qsLinkConnection.ToCell.Value == qsLinkConnection.FromCell.Value + 1)) // This is for the T Tap
            {
                // FromSensorToDevice is passed, so DecorateTTapConnectionLine skips its
                // control-station shift on every call from here.
                return DecorateTTapConnectionLine(ReferenceType.FromSensorToDevice, qslinkPoints, qsLinkConnection, page);
            }

            // Up-right wire tagged ToNewPage, carrying the legend placed above.
            var connectionLinepoints = new ConnectionLinePhysicalPointsDecorator(qsLinkConnection, qslinkPoints.AsReadOnly(), ReferenceType.ToNewPage, ConnectionLineType.UpRight)// This is for the wirelegend and model number
            {
                WireLegend = wireLegend
            };
            return connectionLinepoints;
        }

        /// <summary>
        /// Decorates the t tap connection line.
        /// </summary>
        /// <param name="pageReferenceType">Type of the page reference.</param>
        /// <param name="points">The points.</param>
        /// <param name="qsLinkConnection">The qs link connection.</param>
        /// <param name="page">The page.</param>
        /// <returns></returns>
        private static IConnectionLine DecorateTTapConnectionLine(ReferenceType pageReferenceType, List<Point> points, IConnectionLine qsLinkConnection, IPage page)
        {
            // Only the last point matters, because the start is replaced by it; without the
            // control-station branch both points coincide.
            var startPoint = points.First();
            var endPoint = points.Last();

            //This is for the Model number and Description above the horizontal wire and before sensor/load/occupancy Icon
            startPoint = endPoint;

            // The shift applies only when the destination is a control station and the reference
            // type is not FromSensorToDevice. Example: a last positioned device at index 1 gives
            // deviceCount 2, so the start moves left by twice DistanceBetweenTTapControlStation.
            if (qsLinkConnection.ToDestination is IOneLineControlStation cs && pageReferenceType != ReferenceType.FromSensorToDevice)
            {
                //Gets the device count in one line control station to differentiate from DALI and Hardwired
                var deviceCount =
                cs.ControlStationDevices.IndexOf(cs.ControlStationDevices.Where(device => device.PositionOnLink != -1).LastOrDefault());
                //So that the start line of hardwired is placed correctly before the devicecount
                deviceCount++;
                //Shifts point by 1 column when it's hardwired
                startPoint.X = endPoint.X - (OneLineDrawingConstants.DistanceBetweenTTapControlStation * deviceCount);
            }

            // Clears and refills the caller's own list, so the caller's points also become these
            // two.
            points.Clear();
            points.Add(startPoint);
            points.Add(endPoint);

            var decorator = new ConnectionLinePhysicalPointsDecorator(qsLinkConnection, points.AsReadOnly(), pageReferenceType, ConnectionLineType.Horizontal);
            // The as-cast yields null for a source that is not a T-link; the only caller shown
            // reaches here for IOneLineTLink sources only.
            var tLink = qsLinkConnection.FromSource as IOneLineTLink;
            // Records the connection's reference number and this page's number on the T-link
            // itself; the caller has already run AddToPageReference before this point.
            tLink.TLinkNumber = qsLinkConnection.ReferenceNumber;
            tLink.ReferencePageNumber = page.PageNumber;
            // Example: a reference number of 4 replaces "{T}" with "T4" in the label text.
            decorator.AddTextReplacement("{T}", "T" + tLink.TLinkNumber);
            return decorator;
        }

        /// <summary>
        /// Decorates the sensor to next page references.
        /// </summary>
        /// <param name="pageList">List of pages.</param>
        /// <param name="page">The page where the connection line exists.</param>
        /// <param name="connectionLine">The connection line.</param>
        /// <param name="numberOfSensorConnections">The number of sensor connections.</param>
        /// <param name="firstSensor">if set to <c>true</c> [first sensor].</param>
        /// <param name="IsDeviceOnCurrentPage">if set to <c>true</c> [is device on current page].</param>
        /// <param name="isConnFromPreviousSection">if set to <c>true</c> [is conn from next section].</param>
        /// <param name="sectionNumber"></param>
        /// <returns></returns>
        private static IConnectionLine DecorateSensorToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine,
            int numberOfSensorConnections, bool firstSensor, bool IsDeviceOnCurrentPage, bool isConnFromPreviousSection, int sectionNumber)
        {
            // Filled by exactly one of the three routing branches below, then wrapped at
            // ConnLineDecorator.
            var points = new List<Point>();

            var sensor = connectionLine.ToDestination as IOneLineSensor;
            var type = ConnectionLineType.UpRight;

            // When the destination is not itself a sensor, its parent is taken as the sensor;
            // sensor is dereferenced below without a null check, so one of the two must be a
            // sensor.
            if (sensor == null)
            {
                sensor = connectionLine.ToDestination.Parent as IOneLineSensor;
            }

            IOneLineItem source = connectionLine.FromSource;
            var connectionEndPoints = new ConnectionEndPointIndexes(page, connectionLine);
            // Base factor, later either kept or rewritten depending on the source type.
            double horizontalFactorForSensorWire = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(sensor, source);

            IOneLineItem connDeviceTosensor = null;
            // Only the first connected device decides whether the keypad, QSM or contact-closure
            // routing is used.
            if (sensor.DevicesConnectedTo.Count > 0)
                connDeviceTosensor = sensor.DevicesConnectedTo[0];

            // Wired sensors fed through a keypad device, QSM or contact closure interface get a
            // vertical drop and then a run to the page edge. Standalone power-pack sources skip
            // this block and fall through to the generic branch below.
            if (!sensor.IsWireLess && connDeviceTosensor != null
                && (connDeviceTosensor is IOneLineControlStationDevice
                    || connDeviceTosensor is IOneLineQSM
                    || connDeviceTosensor is IOneLineContactClosureInterface))
            {
                if (!(source is IOneLineStandalonePowerPack))
                {
                    double offsetFactorForDeviceInGang = 0, vertOffsetFactor = 0;
                    if (connDeviceTosensor is IOneLineControlStationDevice)
                    {
                        var csDeviceTosensor = connDeviceTosensor as IOneLineControlStationDevice;
                        // The cast to double keeps the half step. Example: GangPosition 1 and
                        // SensorSequenceNumber 1 give (2 + 1) / 2 = 1.5, minus
                        // ControlStationDeviceGapFactor, plus the horizontal factor divided by
                        // ControlStationHorizontalToVerticalFactor.
                        vertOffsetFactor = ((double)(csDeviceTosensor.GangPosition * 2) + sensor.SensorSequenceNumber) / 2- OneLineDrawingConstants.ControlStationDeviceGapFactor;
                        vertOffsetFactor += horizontalFactorForSensorWire / OneLineDrawingConstants.ControlStationHorizontalToVerticalFactor;
                        var parentCntrlStn = csDeviceTosensor.Parent;
                        if (parentCntrlStn != null)
                        {
                            // A slider in the gang's first position spans several gangs, and each
                            // extra gang adds one device gap to the horizontal start. Example: a
                            // slider taking 3 gangs adds 2 × GapBetweenControlStationDevice.
                            var sliderCsDevice = parentCntrlStn.ControlStationDevices[0] as IOneLineSliderControlStationDevice;
                            if (sliderCsDevice != null)
                                offsetFactorForDeviceInGang = OneLineDrawingConstants.GapBetweenControlStationDevice * (sliderCsDevice.NumberOfGangsTakenByQSSlider - 1);
                        }
                        // The accumulated value is subtracted from the keypad base, so higher gang
                        // positions and sequence numbers reduce the factor.
                        vertOffsetFactor = OneLineDrawingConstants.BaseVerticalFactorForKeypadSensor - vertOffsetFactor;
                    }
                    else if (connDeviceTosensor is IOneLineQSM)
                    {
                        // For a QSM the factor falls by exactly the helper's horizontal factor.
                        vertOffsetFactor = OneLineDrawingConstants.BaseVerticalFactorForQSMSensor - horizontalFactorForSensorWire;
                    }
                    else if (connDeviceTosensor is IOneLineContactClosureInterface)
                    {
                        // For a contact closure interface the factor is negative, scaled down by
                        // the contact-closure base.
                        vertOffsetFactor = -(horizontalFactorForSensorWire / OneLineDrawingConstants.BaseVerticalFactorForContactClosureInterfaceSensor);
                    }

                    // The slider offset is added both here and in the horizontal factor given to
                    // GetConnectionPoints, so the start and the later points agree.
                    var sensorPhysicalPoint = GetStartPoint(source, sensor, connectionEndPoints, horizontalFactorForSensorWire + offsetFactorForDeviceInGang);
                    points.Add(sensorPhysicalPoint);

                    var section = page.Sections[connectionEndPoints.SourceCellSectionIndexInPage];
                    // GetConnectionPoints appends the remaining points, from the source column to
                    // the section's last used column, using the same vertical factor at both ends.
                    GetConnectionPoints(connectionEndPoints.SourceCellColumnIndexInPage, section.IndexOfLastUsedColumn,
                        OneLineDrawingConstants.LoadConnectionLineForEcoSystem, OneLineDrawingConstants.LoadConnectionLineForEcoSystem,
                        points, horizontalFactorForSensorWire + offsetFactorForDeviceInGang, vertOffsetFactor, OneLineDrawingConstants.ToPageInsertionLoadWire,
                        vertOffsetFactor, connectionEndPoints.SourceCellSectionIndexInPage);

                    // Sets the second point's X to the start's X so the first segment is vertical;
                    // only its Y from GetConnectionPoints is kept.
                    points[1] = new Point(points[0].X, points[1].Y);
                    // Jumps past the ballast and generic branches, so no device-information
                    // connection is added to the page for these sensors.
                    goto ConnLineDecorator;
                }
            }

            // A ballast communication line starts at the eco-system load-wire offset and, in a
            // section's last column, runs straight right by a fixed offset.
            if (source.OneLineItemType == OneLineItemType.BallastCommunicationLine)
            {
                var ballastPhysicalPoint = GetStartPoint(source, sensor, connectionEndPoints, OneLineDrawingConstants.LoadConnectionLineForEcoSystem);
                var ballastSourcePoint = new Point(ballastPhysicalPoint.X + OneLineDrawingConstants.HorizontalOffsetBetweenPowerSupplyAndToNextPage, ballastPhysicalPoint.Y);
                type = ConnectionLineType.Horizontal;
                points.Add(ballastPhysicalPoint);
                points.Add(ballastSourcePoint);

                var currentPageSection = page.Sections[connectionEndPoints.SourceCellSectionIndexInPage];
                //This is for ballast device if it is in Left and Center Column in a row
                if (((connectionEndPoints.SourceCellColumnIndexInPage + 1) % currentPageSection.MaxColumnsInPage) != 0)
                {
                    // Drops the straight end point; the rerouted wire runs from the start through
                    // a short right turn, then a drop, then a run right.
                    points.RemoveAt(points.Count - 1);
                    ballastSourcePoint = new Point(ballastPhysicalPoint.X + OneLineDrawingConstants.HorizontalFactorForPartitionPowerSupplyUpTurn, ballastPhysicalPoint.Y);
                    // The drop grows with the source row in the grid: the first-row factor plus
                    // one second-row factor per row index.
                    var point2 = new Point(ballastSourcePoint.X, ballastSourcePoint.Y + OneLineDrawingConstants.VerticalFactorForFirstRowForPartitionPowerSupply + (OneLineDrawingConstants.VerticalFactorForSecondRowOnwardsForPartitionPowerSupply * connectionEndPoints.SourceCellRowIndexInGrid));
                    // The run right grows with the columns left to the right of the source.
                    // Example with three columns: column 0 leaves 3 - 1 - 1 = 1, giving the
                    // first-column factor plus one second-column factor; column 1 leaves 0 and
                    // uses the first-column factor only.
                    var point3 = new Point(point2.X + OneLineDrawingConstants.HorizontalFactorForFirstColumnForPartitionPowerSupply + OneLineDrawingConstants.HorizontalFactorForSecondColumnOnwardsForPartitionPowerSupply * (currentPageSection.MaxColumnsInPage - ((connectionEndPoints.SourceCellColumnIndexInPage + 1) % currentPageSection.MaxColumnsInPage) - 1), point2.Y);
                    type = ConnectionLineType.RightUpRight;
                    points.Add(ballastSourcePoint);
                    points.Add(point2);
                    points.Add(point3);
                }
            }
            else
            {
                // Generic branch: the load-wire factor places the start inside the source cell,
                // and horizontalFactorForSensorWire goes into the fourth argument of both point
                // calculations below.
                double horizontalFactorForLoadWire = OneLineDrawingConstants.RightMostHorizontalLoadWireForDevice;

                if (source.OneLineItemType == OneLineItemType.ESN || source.OneLineItemType == OneLineItemType.EcoSystemDali)
                {
                    // Modular panels use their own load-wire position and measure the factor from
                    // QSDfcLoadFactorY; other ESN and DALI sources measure it from
                    // DeviceRowFirstLoadWire.
                    if ((source as IOneLineDevice).IsModularPanel)
                    {
                        horizontalFactorForLoadWire = OneLineDrawingConstants.RightMostHorizontalLoadWireForESNDali;
                        horizontalFactorForSensorWire = OneLineDrawingConstants.QSDfcLoadFactorY - horizontalFactorForSensorWire;
                    }
                    else
                    {
                        horizontalFactorForSensorWire = OneLineDrawingConstants.DeviceRowFirstLoadWire - horizontalFactorForSensorWire;
                    }
                }
                else if (source.OneLineItemType == OneLineItemType.EcoSystemGateway)
                {
                    // Gateways use a fixed factor of -1, whatever the helper returned.
                    horizontalFactorForSensorWire = -1;
                }
                else if (source is IOneLineStandalonePowerPack)
                {
                    if (source.OneLineItemType.IsPowPakOneLineItem())
                    {
                        horizontalFactorForLoadWire = OneLineDrawingConstants.PowPakCCOECORelaySensorLoadWire;
                    }

                    // GetVerticalFactor recomputes the factor from the sensor, the source and the
                    // helper's value.
                    horizontalFactorForSensorWire = GetVerticalFactor(sensor, source, horizontalFactorForSensorWire);
                }
                else if (IsStandaloneDimmerOrSwitch(source))
                {
                    //This is for hardwired load diagram for dimmer and switches.
                    int gangedDevicesCount = ((OneLineControlStation)source).ControlStationDevices.Count;
                    // Each load wire number moves the factor by two units. Example:
                    // ConnectedToLoadWire 2 gives BaseVerticalFactorForWirelessSensor - 4. The
                    // load factor adds one ganged offset per extra device, so three devices add
                    // twice HorizontalLoadWireOffsetForGangedSeeTouch.
                    horizontalFactorForSensorWire = OneLineDrawingConstants.BaseVerticalFactorForWirelessSensor - (sensor.ConnectedToLoadWire * 2);
                    horizontalFactorForLoadWire = OneLineDrawingConstants.HorizontalLoadFactorForWirelessSensor + (gangedDevicesCount - 1) * OneLineDrawingConstants.HorizontalLoadWireOffsetForGangedSeeTouch;
                }
                else if (source.OneLineItemType == OneLineItemType.BelridorEliminatorInterface)
                {
                    horizontalFactorForSensorWire = OneLineDrawingConstants.TelneriaEliVerticalFactorForQP2;
                }
                var sensorPhysicalPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                    connectionEndPoints.SourceCellColumnIndexInPage, horizontalFactorForLoadWire, horizontalFactorForSensorWire, connectionEndPoints.SourceCellSectionIndexInPage);

                var section = page.Sections[connectionEndPoints.SourceCellSectionIndexInPage];
                // The end point uses the section's last used column and the to-page insertion
                // offset, with the same row, section and fourth-argument factor as the start.
                var powerPackPhysicalPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                    section.IndexOfLastUsedColumn, OneLineDrawingConstants.ToPageInsertionLoadWire,
                    horizontalFactorForSensorWire, connectionEndPoints.SourceCellSectionIndexInPage);

                // This is for Wireless sensors in Last column
                if(sensor.IsWireLess && connectionEndPoints.SourceCellColumnIndexInPage == 2)
                {
                    // Portrait power packs shift only the end point; other sources pull the start
                    // left by 0.15 and push the end right by 0.2, lengthening the wire by 0.35 in
                    // total.
                    if (source is IOneLineStandalonePowerPack)
                    {
                        if (PageSizeType == PageSizeType.LetterPortrait)
                            powerPackPhysicalPoint.X = powerPackPhysicalPoint.X + OneLineDrawingConstants.PowPakLastColumnHorizontalFactor;
                    }
                    else
                    { 
                        sensorPhysicalPoint.X = sensorPhysicalPoint.X - 0.15;
                        powerPackPhysicalPoint.X = powerPackPhysicalPoint.X + 0.2;
                    }
                }
                // Called while points is still empty; AsReadOnly wraps the list rather than
                // copying it, so the two points added below appear in that wrapper. The helper
                // returns null unless the source is a multi-device standalone dimmer or switch
                // wired to an occupancy sensor, and its result goes to page.AddConnection either
                // way.
                var connectionLineToAdd = AddDeviceInformationOverConnectionLineForStandaloneDimmerAndSwitch(connectionLine, points);
                page.AddConnection(connectionLineToAdd);

                points.Add(sensorPhysicalPoint);
                points.Add(powerPackPhysicalPoint);
            }

        ConnLineDecorator:

            var reference = ReferenceType.FromSensorToDevice;
            // First sensors and ballast lines get the full label; later sensors only get the page
            // reference with empty texts.
            if (firstSensor || source.OneLineItemType == OneLineItemType.BallastCommunicationLine)
            {
                // A continuation from an earlier section is labeled only when the page has more
                // than one section and the source sits in section 0 or 1; otherwise no reference
                // text is added.
                if (isConnFromPreviousSection)
                {
                    if (page.Sections.Count > 1 && connectionEndPoints.SourceCellSectionIndexInPage < 2)
                    {
                        var VId = (I18NStringKey)24451;//"To Page ###"
                        var connectionLineNumberString = VisualIdManager.GetManager().GetString(VId, ReportUtilities.ReportCultureInfo);
                        connectionLine = AddToSectionReference(connectionLine, "To Page {###} for input {####}", connectionLineNumberString);
                    }
                }
                else
                {
                    var VId = (I18NStringKey)16835;//"To Page ### for input ####";
                    // A single connection names its input by the sensor's sequence number; with
                    // several connections the shorter text is used and no input label is passed.
                    object label = sensor.SensorSequenceNumber;

                    if (numberOfSensorConnections > 1)
                    {
                        VId = (I18NStringKey)16836;//"To Page ### for input";
                        label = null;
                    }
                    connectionLine = AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}", VId, string.Empty, label);
                }
            }
            else
            {
                connectionLine = AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}", string.Empty, string.Empty);
            }

            // The reference type is always FromPowerPack at this point, whichever branch ran.
            reference = ReferenceType.FromPowerPack;

            // The shape is UpRight unless the ballast branch chose Horizontal or RightUpRight.
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), reference, type);
        }

        /// <summary>
        /// Adds the name plate or delineation line text into one line. This text is placed on the wire which coming into the source(Dimmer and switch).
        /// </summary>
        /// <param name="connectionLine">The connection line.</param>
        /// <param name="points">The points.</param>
        /// <returns></returns>
        private static IConnectionLine AddDeviceInformationOverConnectionLineForStandaloneDimmerAndSwitch(IConnectionLine connectionLine, List<Point> points)
        {
            IConnectionLine connectionLineToAdd = null;
            // Builds a second, horizontal DeviceInformation decorator that names which gang device
            // feeds the sensor; in every other case the method returns null.
            if (IsStandaloneDimmerOrSwitch(connectionLine.FromSource) && connectionLine.ToDestination.OneLineItemType == OneLineItemType.OccupancySensor)
            {
                var standaloneDevice = connectionLine.FromSource as OneLineControlStation;

                // A gang with a single device gets no label.
                if (standaloneDevice.ControlStationDevices.Count > 1)
                {
                    // Only the sensor's first connected device is used; the as-cast gives null if
                    // that device is not a control station device.
                    var connDeviceTosensor = ((OneLineSensor)connectionLine.ToDestination).DevicesConnectedTo[0] as IOneLineControlStationDevice;

                    // Gives the device's one-based position in the gang. Example: the second
                    // device, at index 1, yields "From Device 2".
                    var deviceNumber = standaloneDevice.ControlStationDevices.IndexOf(connDeviceTosensor) + 1;

                    //Adding Device Location Information In Between the connection Line
                    connectionLineToAdd = new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.DeviceInformation, ConnectionLineType.Horizontal);
                    connectionLineToAdd.AddTextReplacement("To {Model #}", "From Device " + deviceNumber);
                }
            }

            return connectionLineToAdd;
        }

        /// <summary>
        /// Routes a companion wire like a keypad sensor wire: it starts at the source,
        /// GetConnectionPoints runs it to the last used column, and a page or section reference is
        /// added with its "for additional inputs" text removed.
        /// </summary>
        private static IConnectionLine DecorateCompanionToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine,
           int numberOfCompanionConnections, bool firstComapnion, bool IsDeviceOnCurrentPage, bool isConnFromPreviousSection, int sectionNumber)
        {
            List<Point> points = new List<Point>();
            var sensorLoadNumber = connectionLine.ToGanagedIndex;
            var source = connectionLine.FromSource;
            var destination = connectionLine.ToDestination;

            double horizontalFactor = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(destination, source);
            // The vertical factor mirrors the horizontal one against VerticalLoadWireCount, so a
            // larger horizontal factor gives a smaller vertical factor.
            double verticalFactor = OneLineDrawingConstants.VerticalLoadWireCount - horizontalFactor;

            var connectionEndPoints = new ConnectionEndPointIndexes(page, connectionLine);
            Point physicalStartingPoint = GetStartPoint(source, destination, connectionEndPoints, horizontalFactor);

            var section = page.Sections[connectionEndPoints.SourceCellSectionIndexInPage];

            points.Add(physicalStartingPoint);

            // Uses NumberOfRowsToPlotDevice for both row arguments, where the sensor wire uses
            // LoadConnectionLineForEcoSystem.
            GetConnectionPoints(connectionEndPoints.SourceCellColumnIndexInPage, section.IndexOfLastUsedColumn,
                 OneLineDrawingConstants.NumberOfRowsToPlotDevice, OneLineDrawingConstants.NumberOfRowsToPlotDevice, points,
                horizontalFactor, verticalFactor, OneLineDrawingConstants.ToPageInsertionLoadWire, verticalFactor, connectionEndPoints.SourceCellSectionIndexInPage);
            var reference = ReferenceType.FromSensorToDevice;
            // Same section rule as for sensor wires, but a companion that fails it gets a page
            // reference instead of no label.
            if (isConnFromPreviousSection && page.Sections.Count > 1 && connectionEndPoints.SourceCellSectionIndexInPage < 2)
            {
                var VId = (I18NStringKey)24451;//"To Page ###"
                var cannectionLineNumberString = VisualIdManager.GetManager().GetString(VId, ReportUtilities.ReportCultureInfo);
                connectionLine = AddToSectionReference(connectionLine, "To Page {###} for input {####}", cannectionLineNumberString);
            }
            else
            {
                // Always uses the multi-input text with no input label, whatever
                // numberOfCompanionConnections is.
                var VId = (I18NStringKey)16836;//"To Page ### for input";
                connectionLine = AddToPageReference(pageList, connectionLine, "To Page {###} for input {####}", VId, string.Empty, null);
            }
            reference = ReferenceType.FromPowerPack;
            // Applied to the connection returned by either reference call, after the reference
            // text has been added.
            connectionLine.AddTextReplacement("for additional inputs", string.Empty);
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), reference, ConnectionLineType.UpRight);
        }

        private static IConnectionLine AddToSectionReference(IConnectionLine connectionLine, string replaceTo, string replaceWith)
        {
            // Passes true as the third argument and returns the same instance it was given, so the
            // callers' reassignment keeps the same object.
            connectionLine.AddTextReplacement(replaceTo, replaceWith, true);
            return connectionLine;
        }

        #region "Utility Methods"

        /// <summary>
        /// This method returns zone for a source OL Item
        /// </summary>
        /// <param name="oneLineItem"></param>
        /// <returns></returns>
        private static IOneLineBallastZone GetZoneInOneLineItem(IOneLineItem oneLineItem)
        {
            // Returns null for any other item type, and also when the parent reached is not a
            // ballast zone, because the as-cast then yields null.
            IOneLineBallastZone zone = null;

            if (oneLineItem is IOneLineBallastZone)
            {
                zone = (oneLineItem as IOneLineBallastZone);
            }
            else if (oneLineItem is IOneLineBallastInterface)
            {
                // A ballast interface's zone is its grandparent and a switch leg's zone is its
                // direct parent; the interface's Parent is dereferenced without a null check.
                zone = ((oneLineItem as IOneLineBallastInterface).Parent.Parent as IOneLineBallastZone);
            }
            else if (oneLineItem is IOneLineSwitchLeg)
            {
                zone = ((oneLineItem as IOneLineSwitchLeg).Parent as IOneLineBallastZone);
            }

            return zone;
        }
        #endregion
        #endregion
    }
}
