/*
 * Lays out wiring lines whose other end lies on another page or section, so each line is drawn up
 * to the page edge or comes in from it. Each private decorate method turns one IConnectionLine
 * into a ConnectionLinePhysicalPointsDecorator. It picks horizontal and vertical load-wire factors
 * from the source and destination item types, turns row, column and section indexes into physical
 * points with ConnectionPointCalculator.GetPhysicalPoint, and adds to-page, from-page or
 * to-section labels. Outgoing lines also get a wire legend at their page-edge end.
 * GetVerticalFactor and CalculateTriacZoneInsertionFactor hold the factor rules these methods
 * share. AddConnectionsFromPreviousPage is the public entry point: it sorts incoming connections
 * by kind and adds each decorated line to the page, and its fixed order decides which line carries
 * label text.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// This class contains logic for handling connection lines which has source and destination cell as empty cells. The calculations were
    /// performed for 11 * 17 Table (One LineZone + full column Panel)
    /// </summary>
    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// Method to Decorate the connection lines which are belongs to single TTap LoadWire Ballast zones
        /// </summary>
        /// <param name="pageList"></param>
        /// <param name="page"></param>
        /// <param name="connectionLine"></param>
        /// <returns></returns>
        private static IConnectionLine DecorateBallastZoneToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine)
        {
            // Builds a three-point path for a ballast-zone line leaving this page: source load
            // wire at the device row, bend point, then the last used column of the source section.
            // The two-point form is used when the source column is not on the page. The order of
            // points in pointsList is the drawing order.
            var pointsList = new List<Point>();
            ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            // The destination must resolve to a ballast zone, because its load wire index, load
            // type and sequence number are read below.
            IOneLineBallastZone ballastZone = GetZoneInOneLineItem(connectionLine.ToDestination);

            IOneLineItem fromSourceItem = connectionLine.FromSource;

            // The zone's load wire index sets the horizontal offset inside the source cell, so
            // each zone's wire gets its own lane. QSDfc and the PowPak source types override these
            // defaults below.
            double horizontalFactor = ballastZone.ConnectedToLoadWire; // TttLoadWire is used HorizontalFactor
            double verticalFactor = OneLineDrawingConstants.StartIndex;
            int startRowIndex = OneLineDrawingConstants.DeviceRowIndex;

            if (fromSourceItem.OneLineItemType == OneLineItemType.QSDfc)
            {
                // A QSDfc source starts its bend one row above the device row. The vertical factor
                // depends on whether it is a modular panel.
                if ((fromSourceItem as IOneLineDevice).IsModularPanel)
                {
                    verticalFactor = OneLineDrawingConstants.QSDfcLoadFactorY;
                    startRowIndex = OneLineDrawingConstants.DeviceRowIndex - 1;
                }
                else
                {
                    verticalFactor = OneLineDrawingConstants.DeviceRowFirstLoadWire;
                    startRowIndex = OneLineDrawingConstants.DeviceRowIndex - 1;
                }
            }
            else if (fromSourceItem.OneLineItemType == OneLineItemType.PowPakRelay
                || fromSourceItem.OneLineItemType == OneLineItemType.PowPakCCO
                || fromSourceItem.OneLineItemType == OneLineItemType.PowPakDimmer
                || fromSourceItem.OneLineItemType == OneLineItemType.PowPakZeroToTenVolt
                || fromSourceItem.OneLineItemType == OneLineItemType.PowPakPlugInRelay
                || fromSourceItem.OneLineItemType == OneLineItemType.PowPakPlugInDimmer
                || fromSourceItem.OneLineItemType == OneLineItemType.PowPakEcoRelay
                || fromSourceItem.OneLineItemType == OneLineItemType.PowPakEcoRelayPlugIn)
            {
                // These PowPak source types use fixed horizontal and vertical factors, not the
                // zone's load wire. startRowIndex stays at the device row.
                horizontalFactor = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                verticalFactor = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint;
            }

            // The start point is always on the device row, even when the bend row was moved up for
            // a QSDfc source.
            Point startPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalFactor, verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            // The vertical factor is chosen again for the bend and page-edge points, separately
            // from the one used for the start point. The first matching case wins.
            if (horizontalFactor < OneLineDrawingConstants.DeviceRowIndex - 1)
            {
                verticalFactor = OneLineDrawingConstants.FirstLoadWire;
            }
            else if (fromSourceItem.OneLineItemType == OneLineItemType.GrafikEyeSwitch)
            {
                verticalFactor = OneLineDrawingConstants.GrafikEyeBallastZoneLoadWire;
            }
            else if (fromSourceItem.OneLineItemType == OneLineItemType.QSDfc)
            {
                // On a QSDfc source, a zone on the output loop 1 load wire is drawn one step lower
                // than other zones, so the two runs stay apart.
                if (ballastZone.ConnectedToLoadWire == OneLineDrawingConstants.OutputLoop1ConnectedLoadWire)
                {
                    verticalFactor = OneLineDrawingConstants.StartIndex + 1;
                }
                else
                {
                    verticalFactor = OneLineDrawingConstants.StartIndex;
                }
            }
            else
            {
                verticalFactor = OneLineDrawingConstants.StartIndex - 1;
            }

            // A standalone power pack source always takes its vertical factor from
            // GetVerticalFactor, replacing any value picked above. For a ballast zone whose parent
            // is a PowPakCCO or EcoRelay type, this gives the CCO/EcoRelay start point plus its
            // vertical offset; otherwise it gives the default.
            if (fromSourceItem is IOneLineStandalonePowerPack)
            {
                verticalFactor = GetVerticalFactor(connectionLine.ToDestination, fromSourceItem, horizontalFactor);
            }

            Point quineLinePoint = ConnectionPointCalculator.GetPhysicalPoint(startRowIndex, connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalFactor, verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            PageSection pageSection = page.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage];
            // The page-edge point uses the same row and vertical factor as the bend point, so the
            // segment between them is horizontal. It ends at the section's last used column, at
            // the to-page insertion offset.
            Point lastColumnPointInRow = ConnectionPointCalculator.GetPhysicalPoint(startRowIndex, pageSection.IndexOfLastUsedColumn, OneLineDrawingConstants.ToPageInsertionLoadWire, verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            // The start point is added only when the source column index is one of this page's
            // grid columns. Otherwise the path starts at the bend point.
            if (page.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value))
            {
                pointsList.Add(startPoint);
            }

            pointsList.Add(quineLinePoint);
            pointsList.Add(lastColumnPointInRow);
            WireLegend wireLegend = new WireLegend();
            // A FieldAdjustmentSwitch zone takes the load type of its first child switch leg for
            // the eco check, so it needs at least one child leg. The Dali check below reads the
            // zone's own load type.
            var loadType = (ballastZone.LoadType == Infrastructure.DomainObjectFramework.LoadType.FieldAdjustmentSwitch) ? ballastZone.ChildSwitchLegs[0].LoadType : ballastZone.LoadType;
            if (loadType.IsEcoSystem())
            {
                wireLegend.WireLegendType = WireLegendType.EcoSystemLoad;
            }
            else if (ballastZone.LoadType.IsDaliOrTSeries())
            {
                wireLegend.WireLegendType = WireLegendType.DaliLoad;
            }
            // The legend sits at the page-edge end of the line. If neither case matched, its type
            // keeps the WireLegend default.
            wireLegend.Location = new Point(lastColumnPointInRow.X, lastColumnPointInRow.Y);

            // The zone's sequence number string becomes the to-page label. The returned line
            // replaces the local one, so the decorator wraps the labelled line.
            connectionLine = AddToPageReference(pageList, connectionLine, ballastZone.ZoneSequenceNumber.GetZoneSequenceNumberString());
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, pointsList.AsReadOnly(), ReferenceType.SwitchLeg, ConnectionLineType.UpRight)
            {
                WireLegend = wireLegend
            };
        }

        /// <summary>
        /// Calculates insertion factor for triac zone
        /// </summary>
        /// <param name="page">The page</param>
        /// <param name="connectionLine">The connection line</param>
        /// <param name="horizontalFactor">Horizontal Factor</param>
        /// <param name="verticalFactor">Vertical Factor</param>
        /// <returns>The Triac Zone</returns>
        private static IOneLineTriacZone CalculateTriacZoneInsertionFactor(IPage page, IConnectionLine connectionLine, out double horizontalFactor, out double verticalFactor, out int insertionRow)
        {
            // The destination is either a triac zone itself or a power booster whose parent zone
            // is a triac zone. Any other destination type is not handled here.
            IOneLineTriacZone triacZone = connectionLine.ToDestination as IOneLineTriacZone;

            if (triacZone == null)
            {
                triacZone = (connectionLine.ToDestination as IOneLinePowerBooster).ParentZone as IOneLineTriacZone;
            }

            // The horizontal factor comes from the zone and its source. The insertion row is
            // always the device row. The vertical factor depends on that horizontal factor, so it
            // must be computed second.
            horizontalFactor = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(triacZone, connectionLine.FromSource);
            insertionRow = OneLineDrawingConstants.DeviceRowIndex;
            verticalFactor = GetVerticalFactor(connectionLine.ToDestination, connectionLine.FromSource, horizontalFactor);

            return triacZone;
        }

        /// <summary>
        /// Gets the vertical factor
        /// </summary>
        /// <param name="oneLineItem">One Line Item</param>
        /// <param name="connectedDevice">Connected device</param>
        /// <param name="horizontalLoadWire">The Load Wire</param>
        /// <returns>The vertical factor</returns>
        private static double GetVerticalFactor(IOneLineItem oneLineItem, IOneLineItem connectedDevice, double horizontalLoadWire)
        {
            // Starts from the default factor; each item-type case below may replace it, and a type
            // with no case keeps the default.
            double verticalFactor = OneLineDrawingConstants.DefaultVerticalFactor;
            if (oneLineItem is IOneLinePowerBooster)
            {
                // A power booster is measured as its parent triac zone, so a booster's wire lines
                // up with the zone it extends.
                oneLineItem = (oneLineItem as OneLinePowerBooster).ParentZone as IOneLineTriacZone;
            }

            if (oneLineItem is IOneLineTriacZone)
            {
                if (oneLineItem.Parent.OneLineItemType == OneLineItemType.Quantum || oneLineItem.Parent.OneLineItemType == OneLineItemType.LightingPanel)
                {
                    verticalFactor = OneLineDrawingConstants.DefaultVerticalFactor;
                }
                else if (oneLineItem.Parent.OneLineItemType.IsPowPakOneLineItem())
                {
                    verticalFactor = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint;
                }
                else
                {
                    // Triac zones on other parents step by one wire gap for each load wire. For
                    // example, load wire 2 gives TriacZonesPadding minus twice
                    // GapBetweenLoadWires.
                    verticalFactor = OneLineDrawingConstants.TriacZonesPadding - (horizontalLoadWire * OneLineDrawingConstants.GapBetweenLoadWires);
                }
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.GrafikEyeControl)
            {
                // For a GrafikEyeControl item, the factor depends on the device that owns its
                // zone. Only PowPakCCO and EcoRelay parents move off the default.
                var oneLineDevice = GetZoneInOneLineItem(oneLineItem).Parent;
                if (oneLineDevice.OneLineItemType == OneLineItemType.PowPakCCO || oneLineDevice.OneLineItemType == OneLineItemType.PowPakEcoRelay || oneLineDevice.OneLineItemType == OneLineItemType.PowPakEcoRelayPlugIn)
                {
                    verticalFactor = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint + OneLineDrawingConstants.PowPakCCOEcoRelayVerticalFactor;
                }
            }
            else if (oneLineItem is IOneLineBallastZone)
            {
                if (oneLineItem.Parent.OneLineItemType == OneLineItemType.PowPakCCO || oneLineItem.Parent.OneLineItemType == OneLineItemType.PowPakEcoRelay || oneLineItem.Parent.OneLineItemType == OneLineItemType.PowPakEcoRelayPlugIn)
                {
                    verticalFactor = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint + OneLineDrawingConstants.PowPakCCOEcoRelayVerticalFactor;
                }
            }
            else if (oneLineItem is IOneLineSensor)
            {
                // A sensor starts from the load wire value, which is kept for wireless sensors and
                // for wired sensors whose first connected device is not a control station device.
                // DevicesConnectedTo must hold at least one entry.
                verticalFactor = horizontalLoadWire;
                var sensor = oneLineItem as OneLineSensor;
                var controlStationDevice = sensor.DevicesConnectedTo[0] as IOneLineControlStationDevice;

                if (!sensor.IsWireLess && controlStationDevice != null)
                {
                    // A wired sensor on a control station device is placed by gang position and
                    // sensor sequence number, then offset by load wire and mirrored against the
                    // normalization value. For example, gang 2 and sequence 1 give (4 + 1) / 2 =
                    // 2.5, before the gap factor and load-wire share are applied.
                    verticalFactor = ((controlStationDevice.GangPosition * 2) + sensor.SensorSequenceNumber) / 2.0 - OneLineDrawingConstants.ControlStationDeviceGapFactor;
                    verticalFactor = verticalFactor + (horizontalLoadWire / OneLineDrawingConstants.ControlStationHorizontalToVerticalFactor);
                    verticalFactor = OneLineDrawingConstants.ControlStationVerticalNormalizationValue - verticalFactor;
                }
                else if (connectedDevice is IOneLineStandalonePowerPack)
                {
                    // A sensor wired to a standalone power pack gets a fixed vertical factor.
                    verticalFactor = OneLineDrawingConstants.PowPakPlugInSensorVerticalFactor;
                }
            }
            else if (oneLineItem is IOnelineESNSetupKit)
            {
                // An ESN setup kit sits one step before its load wire. Notification panels below
                // use the load wire value as it is.
                verticalFactor = horizontalLoadWire - 1;
            }
            else if (oneLineItem.OneLineItemType == OneLineItemType.UnIndependentNotificationPanel || oneLineItem.OneLineItemType == OneLineItemType.IndependentNotificationPanel)
            {
                verticalFactor = horizontalLoadWire;
            }

            return verticalFactor;
        }

        /// <summary>
        /// Method to Decorate the connection line from next page to current page for single TTap Number of LoadWires
        /// </summary>
        /// <param name="pageList">Page List</param>
        /// <param name="page">The Page</param>
        /// <param name="connectionLine">Connection Line</param>
        /// <param name="hasPowerBoosterInCurrentColumn">Has Power booster in current column</param>
        /// <param name="isEmptyText">Is Empty Text</param>
        /// <param name="isConnFromPreviousSection">Connection From Previous Section</param>
        /// <param name="sectionNumber">Section Number</param>
        /// <returns>Decorated Connection line</returns>
        private static IConnectionLine DecorateTriacZoneFromNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool hasPowerBoosterInCurrentColumn, bool isEmptyText, bool isConnFromPreviousSection, int sectionNumber)
        {
            // Builds the path of a triac-zone line coming into this page. It runs from the left
            // page margin across to the load wire, down to the destination row, then across to the
            // destination cell's entry point. The points are added in that drawing order.
            List<Point> pointsList = new List<Point>();

            double horizontalFactor = OneLineDrawingConstants.StartIndex;
            double verticalFactor = OneLineDrawingConstants.StartIndex;
            int startRowIndex = OneLineDrawingConstants.DeviceRowIndex;
            ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            // The local values set above are overwritten by this call. Only its out values are
            // used.
            CalculateTriacZoneInsertionFactor(page, connectionLine, out horizontalFactor, out verticalFactor, out startRowIndex);

            // For a destination in column 0, the line can be routed up and right from column 0
            // only if CheckUpsideRightFeasiblity allows it. In that case columnIndex stays 0.
            bool checkUpsideRight = connectionEndPointIndexes.DestinationCellColumnIndexInPage < 1;

            if (checkUpsideRight)
            {
                checkUpsideRight = LetterSizeDrawingHelper.CheckUpsideRightFeasiblity(page, connectionEndPointIndexes);
            }

            int columnIndex = 0;

            // Otherwise the line drops in the destination column. If a power booster line enters
            // the previous cell, it moves one column left, so the vertical run is drawn in the
            // booster's column.
            if (!checkUpsideRight)
            {
                columnIndex = connectionEndPointIndexes.DestinationCellColumnIndexInPage;

                if (hasPowerBoosterInCurrentColumn)
                {
                    columnIndex = connectionEndPointIndexes.DestinationCellColumnIndexInPage - 1;
                }
            }

            // For a standalone dimmer or switch source, the load wire is counted from the other
            // end. With load wire h, the vertical factor becomes VerticalLoadWireCount minus h,
            // and the horizontal factor moves back by FirstLoadWire.
            if (IsStandaloneDimmerOrSwitch(connectionLine.FromSource))
            {
                verticalFactor = OneLineDrawingConstants.VerticalLoadWireCount - horizontalFactor;
                horizontalFactor -= OneLineDrawingConstants.FirstLoadWire;
            }

            Point triacLoadWireStartPoint = ConnectionPointCalculator.GetPhysicalPoint(startRowIndex, columnIndex, horizontalFactor, verticalFactor, connectionEndPointIndexes.DestinationCellSectionIndexInPage);
            // The entry point is at the fixed from-page insertion X, shifted by the page margin,
            // and on the same Y as the load wire start, so the first segment is horizontal.
            Point fromPageEntryPoint = new Point(OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), triacLoadWireStartPoint.Y);
            // The drop point is in the chosen column at the destination row, on the middle load
            // wire. The final point is in the destination column itself, at the to-page insertion
            // offset.
            Point fromInvisibleReferenceCell = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, columnIndex, horizontalFactor, OneLineDrawingConstants.MiddleLoadWire, connectionEndPointIndexes.DestinationCellSectionIndexInPage);

            Point destinationSideReferenceEntryPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, OneLineDrawingConstants.ToPageInsertionLoadWire, OneLineDrawingConstants.MiddleLoadWire, connectionEndPointIndexes.DestinationCellSectionIndexInPage);
            pointsList.Add(fromPageEntryPoint);
            pointsList.Add(triacLoadWireStartPoint);
            pointsList.Add(fromInvisibleReferenceCell);
            pointsList.Add(destinationSideReferenceEntryPoint);
            // A line from a previous section gets a section label, with empty text when
            // isEmptyText is set. Otherwise the from-page reference is added, and the returned
            // line replaces the local one.
            if (isConnFromPreviousSection)
            {
                var pageNumberString = isEmptyText ? string.Empty : VisualIdManager.GetManager().GetString(OneLineTextIDs.FromPannelString, ReportUtilities.ReportCultureInfo);
                AddToSectionReference(connectionLine, "From Page ###", pageNumberString);
            }
            else
            {
                connectionLine = AddFromPageReference(pageList, connectionLine, isEmptyText);
            }

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, pointsList.AsReadOnly(), ReferenceType.TriacLoad, ConnectionLineType.UpRight);
        }

        /// <summary>
        /// Gets the Size of the page margin
        /// </summary>
        /// <param name="actualValue"></param>
        /// <returns></returns>
        private static double OffsetWithPageMargin(double actualValue)
        {
            // Adds the margin of the current page size to an X value given from the printable
            // area: the D-size margin when PageSizeType is D, otherwise the letter-size margin.
            return (PageSizeType == PageSizeType.D ? OneLineDrawingConstants.DSizePageMargin : OneLineDrawingConstants.LetterSizePageMargin) + actualValue;
        }

        /// <summary>
        /// Method to Decorate the connection lines which are belongs to TTap LoadWires Triac zones
        /// </summary>
        /// <param name="pageList"></param>
        /// <param name="page"></param>
        /// <param name="connectionLine"></param>
        /// <param name="isConnFromPreviousSection"></param>
        /// <param name="sectionNumber"></param>
        /// <returns></returns>
        private static IConnectionLine DecorateTriacZoneToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool isConnFromPreviousSection, int sectionNumber)
        {
            // Builds the path of a triac-zone line leaving this page: source point at the device
            // row, bend point at the insertion row, then the last used column of the source
            // section, with a triac load legend at the end.
            List<Point> pointsList = new List<Point>();

            double horizontalFactor = OneLineDrawingConstants.StartIndex;
            double verticalFactor = OneLineDrawingConstants.StartIndex;
            int startRowIndex = OneLineDrawingConstants.DeviceRowIndex;
            ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            IOneLineTriacZone triacZone = CalculateTriacZoneInsertionFactor(page, connectionLine, out horizontalFactor, out verticalFactor, out startRowIndex);

            double verticalFactorForStandaloneMaestro;

            // The vertical factor of the source point depends only on the source device. A modular
            // panel, a standalone dimmer or switch, and everything else each get their own start
            // value.
            IOneLineDevice device = connectionLine.FromSource as IOneLineDevice;
            if (device != null && device.IsModularPanel)
            {
                verticalFactorForStandaloneMaestro = OneLineDrawingConstants.ESNNonUSStartIndex;
            }
            else if (IsStandaloneDimmerOrSwitch(device))
            {
                verticalFactorForStandaloneMaestro = OneLineDrawingConstants.VerticalLoadFactorForStandaloneMaestro;
            }
            else
            {
                verticalFactorForStandaloneMaestro = OneLineDrawingConstants.StartIndex;
            }

            Point loadWireSourcePoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalFactor, verticalFactorForStandaloneMaestro, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            // As for incoming lines, a standalone dimmer or switch counts its load wire from the
            // far end, so the bend and page-edge points use VerticalLoadWireCount minus the
            // horizontal factor.
            if (IsStandaloneDimmerOrSwitch(connectionLine.FromSource))
            {
                verticalFactor = OneLineDrawingConstants.VerticalLoadWireCount - horizontalFactor;
            }

            Point loadWirePoint = ConnectionPointCalculator.GetPhysicalPoint(startRowIndex, connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalFactor, verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);
            PageSection pageSection = page.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage];
            // The page-edge point shares the bend point's row and vertical factor, so the last
            // segment is horizontal, ending at the section's last used column.
            Point lastColumnPointInRow = ConnectionPointCalculator.GetPhysicalPoint(startRowIndex, pageSection.IndexOfLastUsedColumn, OneLineDrawingConstants.ToPageInsertionLoadWire, verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            pointsList.Add(loadWireSourcePoint);
            pointsList.Add(loadWirePoint);
            pointsList.Add(lastColumnPointInRow);
            WireLegend wireLegend = new WireLegend();
            wireLegend.WireLegendType = WireLegendType.TriacLoad;
            wireLegend.Location = new Point(lastColumnPointInRow.X, lastColumnPointInRow.Y);
            if (isConnFromPreviousSection)
            {
                // Section labels ("Output" and " - To Page") are added only when the page has more
                // than one section and the source is in section 0 or 1. Otherwise a line from a
                // previous section gets no label.
                if (page.Sections.Count > 1 && connectionEndPointIndexes.SourceCellSectionIndexInPage < 2)
                {
                    var pageNumberString = VisualIdManager.GetManager().GetString(OneLineTextIDs.ToPannelString, ReportUtilities.ReportCultureInfo);
                    connectionLine = AddToSectionReference(connectionLine, "Output {##}", pageNumberString);
                    connectionLine = AddToSectionReference(connectionLine, " - To Page {###}", string.Empty);
                }
            }
            else
            {
                // For a line that is not from a previous section, the to-page label is the triac
                // zone's sequence number string.
                connectionLine = AddToPageReference(pageList, connectionLine, triacZone.ZoneSequenceNumber.GetZoneSequenceNumberString());
            }

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, pointsList.AsReadOnly(), ReferenceType.SwitchLeg, ConnectionLineType.UpRight)
            {
                WireLegend = wireLegend
            };
        }

        /// <summary>
        /// Method to add connections from last / middle sections of the current page to given list of connections
        /// </summary>
        /// <param name="grid">Grid object</param>
        /// <param name="pageList">Pages of one line drawing report</param>
        /// <param name="page">Servers as the from/to page for the given connection line</param>
        /// <param name="fromPageConnections">Connection lines from last / middle section (which will be added to this section)</param>
        public static void AddConnectionsFromPreviousPage(IGrid grid, ReadOnlyCollection<IPage> pageList, IPage page, IEnumerable<IConnectionLine> fromPageConnections)
        {
            // Sorts the incoming connections by kind. The QS link set leaves out connections
            // already in the processor link set, so no line is drawn twice. The sensor and
            // companion counts are passed to their decorators and to the link decorators below.
            var triacZoneNextPageReferences = GetTriacZoneConnectionsOfNextPages(fromPageConnections);
            var ballastZoneNextPageReferences = GetBallastZoneConnectionsOfNextPages(fromPageConnections);
            var sensorNextPageReferences = GetSensorConnectionsOfNextPages(fromPageConnections);
            var eSNSetupKitConnectionLines = GetESNSetupKitConnectionsOfNextPages(fromPageConnections);
            var processorLinkConnections = GetProcessorLinkConnectionsFromPreviousPages(fromPageConnections);
            var qsLinkConnections = GetQSLinkConnectionsOfNextPages(fromPageConnections).Where(connection => !processorLinkConnections.Contains(connection));
            var companionLinkConnectionLines = GetCompanionLinkConnectionsOfNextPages(fromPageConnections);
            int sensorCount = sensorNextPageReferences.Count();
            int companionCount = companionLinkConnectionLines.Count();
            bool hasPowerBoosterInCurrentColumn = false;
            // Only the first line decorated across the triac, ballast, sensor, companion and ESN
            // groups gets label text. Every later one gets isEmptyText set. Moving a loop changes
            // which line carries the text.
            bool isFirstItem = true;
            foreach (IConnectionLine toConnectionToTriacZone in triacZoneNextPageReferences)
            {
                // A power booster counts as being in the current column when another triac
                // connection has a destination cell one lower than this one and ends at a power
                // booster. This moves the line's vertical run one column left.
                hasPowerBoosterInCurrentColumn = triacZoneNextPageReferences
                                                  .Where(connectionLine => connectionLine.ToCell.Value == toConnectionToTriacZone.ToCell.Value - 1)
                                                  .Where(connectionLine => connectionLine.ToDestination is IOneLinePowerBooster)
                                                  .Count() > 0;

                var quinLine = DecorateTriacZoneFromNextPageReferences(pageList, page, toConnectionToTriacZone, hasPowerBoosterInCurrentColumn, !isFirstItem, false, 0);
                page.AddConnection(quinLine);
                isFirstItem = false;
            }

            foreach (IConnectionLine toConnectionToBallastZone in ballastZoneNextPageReferences)
            {
                // A T-tap device counts as present when another ballast zone connection ends one
                // cell earlier at a ballast interface that is BMJ, XPJ or BMJWBXORTVI.
                var hasTTapDevice = ballastZoneNextPageReferences
                         .Where(connectionLine => connectionLine.ToCell.Value == toConnectionToBallastZone.ToCell.Value - 1)
                         .Where(connectionLine => connectionLine.ToDestination is IOneLineBallastInterface && (((connectionLine.ToDestination as IOneLineBallastInterface).IsBMJ) || ((connectionLine.ToDestination as IOneLineBallastInterface).IsXPJ) || ((connectionLine.ToDestination as IOneLineBallastInterface).IsBMJWBXORTVI))).Any();

                var quinLine = DecorateBallastZoneFromNextPageReferences(pageList, page, toConnectionToBallastZone, !isFirstItem, hasTTapDevice, false, 0);
                page.AddConnection(quinLine);
                isFirstItem = false;
            }

            foreach (IConnectionLine connecttionToSensor in sensorNextPageReferences)
            {
                var quinLine = DecorateSensorFromNextPageReferences(pageList, page, connecttionToSensor, sensorCount, !isFirstItem, false, 0);
                page.AddConnection(quinLine);

                isFirstItem = false;
            }

            foreach (IConnectionLine companionLinkConnectionLine in companionLinkConnectionLines)
            {
                var decorateCompanionFromNextPageReference = DecorateCompanionFromNextPageReferences(pageList, page, companionLinkConnectionLine, companionCount, !isFirstItem, false, 0);
                page.AddConnection(decorateCompanionFromNextPageReference);
                isFirstItem = false;
            }

            foreach (IConnectionLine eSNSetupKitConnectionLine in eSNSetupKitConnectionLines)
            {
                var decoratedESNLine = DecorateSetupKitFromNextPageReferences(pageList, page, eSNSetupKitConnectionLine, !isFirstItem, false, 0);
                page.AddConnection(decoratedESNLine);
                isFirstItem = false;
            }
            foreach (IConnectionLine processorLinkConnection in processorLinkConnections)
            {
                // Processor link and QS link lines do not use isFirstItem. They are always
                // decorated with the sensor count.
                var fromConnectionLine = DecorateProcessorLinkFromPreviousPage(pageList, page, processorLinkConnection, sensorCount);
                // When the destination is a single-TTap device, the line is added twice: once as
                // decorated, and once wrapped as a horizontal switch leg over the same point list.
                if ((fromConnectionLine.ToDestination is IOneLineDevice) && (fromConnectionLine.ToDestination as IOneLineDevice).IsSingleTTapDevice)
                {
                    page.AddConnection(fromConnectionLine);
                    fromConnectionLine = new ConnectionLinePhysicalPointsDecorator(fromConnectionLine, (fromConnectionLine as ConnectionLinePhysicalPointsDecorator).Points, ReferenceType.HorizontalSwitchLeg, ConnectionLineType.Horizontal);
                }
                page.AddConnection(fromConnectionLine);
            }

            foreach (IConnectionLine qsLinkConnection in qsLinkConnections)
            {
                var fromConnectionLine = DecorateQSLinkFromNextPageReferences(pageList, page, qsLinkConnection, sensorCount);
                if (fromConnectionLine.ToDestination is IOneLineDevice && (fromConnectionLine.ToDestination as IOneLineDevice).IsSingleTTapDevice)
                {
                    page.AddConnection(fromConnectionLine);
                    fromConnectionLine = new ConnectionLinePhysicalPointsDecorator(fromConnectionLine, (fromConnectionLine as ConnectionLinePhysicalPointsDecorator).Points, ReferenceType.HorizontalSwitchLeg, ConnectionLineType.Horizontal);
                }
                page.AddConnection(fromConnectionLine);
            }
        }
    }
}
