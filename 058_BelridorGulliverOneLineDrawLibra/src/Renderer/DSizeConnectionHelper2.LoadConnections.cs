/*
 * Builds the point paths and reference text for one-line connection lines that run from a control
 * device to its loads, zones or link neighbours. The decorate methods turn the cell indexes of a
 * line's two ends into page points. They wrap the incoming line in a
 * ConnectionLinePhysicalPointsDecorator that carries those points, a reference type and a routing
 * style; the two public-facing decorate methods return null when the destination does not qualify.
 * Page and section reference text is attached as placeholder replacement pairs on the line, which
 * must implement ITextReplacementContextAware. Smaller helpers decide which items take sensor
 * input numbers, find the ballast zone that owns a load, and pick the wire legend type for a link.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IPage = Belridor.Gulliver.OneLineDrawLibrary.Interfaces.IPage;
using PageSizeType = Belridor.Gulliver.OneLineDrawLibrary.Interfaces.PageSizeType;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class DSizeConnectionHelper2
    {
        /// <summary>
        /// This method will decorate connection lines for digigtal vt and vt.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="connectionEndPointIndexes"></param>
        /// <param name="connectionLine"></param>
        /// <param name="destinationLoad"></param>
        /// <param name="conectionAttributeEssentials"></param>
        /// <returns></returns>
        public static IConnectionLine DecorateConnectionLineForDVTV(IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, IOneLineItem destinationLoad, ConnectionTypeData conectionAttributeEssentials)
        {
            // Stays null unless the destination qualifies, so every other kind of load gets null
            // back.
            IConnectionLine connectionLineToReturn = null;
            // Qualifies in two cases: a SwitchLeg-typed load whose parent is an IOneLineSwitchLeg
            // flagged IsAssignedOnDVTV, or a Zone-typed load with at least one child switch leg so
            // flagged. The cast to IOneLineZone relies on the item type being Zone.
            if ((destinationLoad.OneLineItemType == OneLineItemType.SwitchLeg && destinationLoad.Parent is IOneLineSwitchLeg && ((IOneLineSwitchLeg)destinationLoad.Parent).IsAssignedOnDVTV)
                || (destinationLoad.OneLineItemType == OneLineItemType.Zone && ((IOneLineZone)destinationLoad).ChildSwitchLegs.Any(swl => swl.IsAssignedOnDVTV)))
            {
                List<Point> physicalPoints = new List<Point>();
                // The source point comes from the source cell's row, column and section, using the
                // caller's connection data.
                Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, conectionAttributeEssentials);
                // Moves the start 0.07 to the right, so the vertical run of the whole path sits
                // that far right of the computed source point.
                sourcePoint.X += 0.07;
                // The drawn destination entity is looked up in its cell by row and item type. It
                // is passed to the point calculation with a fixed
                // ConnectionTypeData(DestinationType.D, 2) rather than the caller's data used for
                // the source.
                PhysicalPositionAwareDecorator destinationEntity = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns[connectionEndPointIndexes.DestinationCellColumnIndexInPage].GetFirstOrDefaultOneLineItem(connectionEndPointIndexes.DestinationCellRowIndexInPage, destinationLoad.OneLineItemType);
                Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.D, 2), destinationEntity);
                // Corner point with the source X and the destination Y, so the path runs
                // vertically from the source, then horizontally to the load. For source (2.07, 1)
                // and destination (5, 4) the path is (2.07, 1), then (2.07, 4), then (5, 4).
                Point verticalLinePoint = new Point(sourcePoint.X, destinationPoint.Y);
                physicalPoints.Add(sourcePoint);
                physicalPoints.Add(verticalLinePoint);
                physicalPoints.Add(destinationPoint);
                // The original line is kept inside the decorator, which adds the read-only points,
                // the DVTAMS reference type and the horizontal line type.
                connectionLineToReturn = new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPoints.AsReadOnly(), ReferenceType.DVTAMS, ConnectionLineType.Horizontal);
            }
            return connectionLineToReturn;
        }


        /// <summary>
        /// This method will decorate connection lines for group ballast driver.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="connectionEndPointIndexes"></param>
        /// <param name="connectionLine"></param>
        /// <param name="destinationLoad"></param>
        /// <param name="conectionAttributeEssentials"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        internal static IConnectionLine DecorateConnectionLineForGroupBallastDriver(IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, IOneLineItem destinationLoad, ConnectionTypeData conectionAttributeEssentials, List<Point> points)
        {
            // Null unless the destination is a group ballast zone.
            IConnectionLine connectionLineToReturn = null;

            // Both checks must hold: the item type is Zone and the object is a
            // OneLineGroupBallastZone.
            if ((destinationLoad.OneLineItemType == OneLineItemType.Zone
                && destinationLoad is OneLineGroupBallastZone))
            {
                // Reuses the caller's already routed points but drops the last two, then rebuilds
                // the tail toward the zone. With five points, the first three are kept. At least
                // three points are needed, otherwise the kept list is empty and Last() below
                // throws.
                List<Point> physicalPoints = points.Take(points.Count - 2).ToList();
                PhysicalPositionAwareDecorator destinationEntity = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns[connectionEndPointIndexes.DestinationCellColumnIndexInPage].GetFirstOrDefaultOneLineItem(connectionEndPointIndexes.DestinationCellRowIndexInPage, destinationLoad.OneLineItemType);
                Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.D, 2), destinationEntity);
                // The corner shares X with the last kept point and Y with the new destination, so
                // the final leg runs vertically, then horizontally. For example, a kept tail at
                // (3, 2) and a destination at (6, 5) give a corner at (3, 5).
                Point verticalLinePoint = new Point(physicalPoints.Last().X, destinationPoint.Y);
                physicalPoints.Add(verticalLinePoint);
                physicalPoints.Add(destinationPoint);
                // Uses the same DVTAMS reference and horizontal line type as the DVTV route.
                connectionLineToReturn = new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPoints.AsReadOnly(), ReferenceType.DVTAMS, ConnectionLineType.Horizontal);

            }
            return connectionLineToReturn;
        }

        /// <summary>
        /// Need to update input number for sensor.
        /// </summary>
        /// <param name="firstIndex"></param>
        /// <param name="secondIndex"></param>
        /// <returns></returns>
        private static bool NeedPointsToUpdate(int firstIndex, int secondIndex)
        {
            // True only when both indexes are zero or more; a value of -1 on either side means no
            // update.
            return firstIndex > -1 && secondIndex > -1;
        }


        /// <summary>
        /// Check if sensor is supported for input.
        /// </summary>
        /// <param name="iOneLineItem"></param>
        /// <returns></returns>
        private static bool IsSensorSupportedForInputNumber(IOneLineItem iOneLineItem)
        {
            // Defaults to false, so item types not matched below never get an input number.
            bool isSupported = false;

            // Cast up front so the last branch can test control station fields; it is null for
            // anything that is not a OneLineControlStation.
            var csd = iOneLineItem as OneLineControlStation;
            // A Sensor-typed item is supported only if it is a OneLineSensor and is wired;
            // wireless sensors, or a Sensor-typed item of another class, stay unsupported.
            if (iOneLineItem.OneLineItemType == OneLineItemType.Sensor)
            {
                var sensor = iOneLineItem as OneLineSensor;
                if(sensor!=null)
                {
                    isSupported = !sensor.IsWireLess;
                }
            }
            else if (iOneLineItem.OneLineItemType == OneLineItemType.SeeTouch)
            {
                // Items of type SeeTouch are always supported.
                isSupported = true;

            }
            else if (csd != null && csd.IsPico && csd.ActiveControlStationDevices.Count > 0 && !csd.ActiveControlStationDevices[0].OneLineSensor.IsWireLess)
            {
                // A control station qualifies only when IsPico is set, it has at least one active
                // device, and the first active device's sensor is wired; the other devices in the
                // list are not checked.
                isSupported = true;
            }

            return isSupported;
        }

        /// <summary>
        /// Check if current entity supports sensor name
        /// </summary>
        /// <param name="iOneLineItem"></param>
        /// <returns></returns>
        private static bool DoesSupportSensorInputNumber(IOneLineItem iOneLineItem)
        {
            // False by default; only the item types tested below and DIN rail panels accept sensor
            // input numbers.
            bool supportsSensorInput = false;
            // Accepts sensor modules, serial sensors, Ethernet sensors and control stations, plus
            // any item that OneLineUtils.IsDinRailPanel reports as a DIN rail panel.
            if (iOneLineItem.OneLineItemType == OneLineItemType.SensorModule ||
               iOneLineItem.OneLineItemType == OneLineItemType.SerialSensor ||
               iOneLineItem.OneLineItemType == OneLineItemType.EthernetSensor ||
               iOneLineItem.OneLineItemType == OneLineItemType.ControlStation ||
               OneLineUtils.IsDinRailPanel(iOneLineItem))
            {
                supportsSensorInput = true;
            }

            return supportsSensorInput;
        }

        /// <summary>
        /// Add to section reference.
        /// </summary>
        /// <param name="connectionLine"></param>
        /// <param name="replaceTo"></param>
        /// <param name="replaceWith"></param>
        /// <returns></returns>
        internal static IConnectionLine AddToSectionReference(this IConnectionLine connectionLine, string replaceTo, string replaceWith)
        {
            connectionLine.AddTextReplacement(replaceTo, replaceWith, true);
            // The third argument, true, is passed for section references, while the from-page text
            // uses the two-argument overload. The same instance is returned so that calls can be chained.
            return connectionLine;
        }

        /// <summary>
        /// Search ballast zone.
        /// </summary>
        /// <param name="oneLineItem"></param>
        /// <returns></returns>
        public static IOneLineBallastZone GetZoneInOneLineItem(this IOneLineItem oneLineItem)
        {
            // Stays null when the item matches none of the shapes below, or when the ancestor
            // tested is not a ballast zone.
            IOneLineBallastZone zone = null;

            // Check if the load is zone
            if (oneLineItem is IOneLineBallastZone)
            {
                // A ballast zone is returned as it is.
                zone = oneLineItem as IOneLineBallastZone;
            }
            // If the load is IOneLineBallastInterface or ELCD the possibility is
            // IOneLineBallastZone->IOneLineZonedDevice->IOneLineBallastInterface.
            else if (oneLineItem is IOneLineBallastInterface || oneLineItem is OneLineELCD)
            {
                // Ballast interfaces and ELCDs sit two levels under the zone, so the grandparent
                // is tested; any other grandparent yields null.
                zone = oneLineItem.Parent.Parent as IOneLineBallastZone;
            }
            // If the load is a switch leg the possibility is
            // IOneLineBallastZone->IOneLineSwitchLeg
            else if (oneLineItem is IOneLineSwitchLeg)
            {
                // Switch legs sit directly under their zone, so only the parent is tested.
                zone = oneLineItem.Parent as IOneLineBallastZone;
            }
            return zone;
        }

        /// <summary>
        /// In case if destination is trizac zone, we need to calcualte the insertion row and columnIndex.
        /// </summary>
        /// <param name="page"></param>
        /// <param name="connectionLine"></param>
        /// <param name="horizontalFactor"></param>
        /// <param name="verticalFactor"></param>
        /// <param name="insertionRow"></param>
        /// <returns></returns>
        private static IOneLineTriacZone CalculateTriacZoneInsertionFactor(IPage page, IConnectionLine connectionLine, out double horizontalFactor, out double verticalFactor, out int insertionRow)
        {
            // The triac zone is the destination itself when the destination is one.
            IOneLineTriacZone zone = connectionLine.ToDestination as IOneLineTriacZone;

            if (zone == null)
            {
                // Otherwise the zone is reached through the destination: a power booster's
                // ParentZone, or an ELCD's grandparent. Any other destination leaves zone null.
                if (connectionLine.ToDestination is IOneLinePowerBooster)
                    zone = (connectionLine.ToDestination as IOneLinePowerBooster).ParentZone as IOneLineTriacZone;
                else if(connectionLine.ToDestination is IOneLineELCD)
                    zone = (connectionLine.ToDestination as IOneLineELCD).Parent.Parent as IOneLineTriacZone;
            }


            // The horizontal wire factor depends on the zone and the source. All three out values
            // are always assigned here, so whatever the caller put in them beforehand is
            // discarded.
            horizontalFactor = DSizeDrawingHelper.GetHorizontalLoadWireFactor(zone, connectionLine.FromSource);
            insertionRow = OneLineDrawingConstants.DeviceRowIndex;

            // The vertical factor is derived from the horizontal factor just computed, so this
            // call must come after the line above.
            verticalFactor = HorizontalAndVerticalLoadWiresCalculator.GetVerticalFactor(connectionLine.ToDestination, connectionLine.FromSource,
                                                                                        horizontalFactor);
            // The zone is returned so the caller can read its power boosters and sequence number.
            return zone;

        }

        /// <summary>
        /// To offset page margins
        /// </summary>
        /// <param name="actualValue"></param>
        /// <returns></returns>
        internal static double OffsetWithPageMargin(double actualValue)
        {
            // Uses the D-size margin when PageSizeType is D and the letter-size margin otherwise,
            // then adds the given value. With margin m and an actualValue of 3, the result is m +
            // 3.
            return ((PageSizeType == PageSizeType.D ? OneLineDrawingConstants.DSizePageMargin : OneLineDrawingConstants.LetterSizePageMargin) + actualValue);
        }

        /// <summary>
        /// This method will Decorate TriacZone To NextPageReferences.
        /// </summary>
        /// <param name="pageList"></param>
        /// <param name="page"></param>
        /// <param name="connectionLine"></param>
        /// <param name="isFirstZone"></param>
        /// <param name="isConnFromPreviousSection"></param>
        /// <param name="sectionNumber"></param>
        /// <returns></returns>
        private static IConnectionLine DecorateTriacZoneToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool isFirstZone, bool isConnFromPreviousSection, int sectionNumber)
        {
            // Builds a three-point UpRight path from a source device down to a triac zone load,
            // with output reference text and usually a triac wire legend.
            List<System.Windows.Point> physicalPoints = new List<Point>();


            // These starting values are placeholders; CalculateTriacZoneInsertionFactor overwrites
            // all three below.
            double horizontalFactor = OneLineDrawingConstants.StartIndex;
            double verticalFactor = OneLineDrawingConstants.StartIndex;
            int insertionRow = OneLineDrawingConstants.DeviceRowIndex;


            // Horizontal offset of the reference text point; DIN rail panel sources add 12 to it
            // below, making 20.
            double referenceInsertionPointPhysicalOffsetHorizontal = 8;

            var connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            // Must run before the source-type branch, which adjusts horizontalFactor and may
            // replace verticalFactor.
            IOneLineTriacZone triacZoneLoad = CalculateTriacZoneInsertionFactor(page, connectionLine, out horizontalFactor, out verticalFactor, out insertionRow);

            double verticalOffSetForLoad;
            // The vertical offset of the wire start depends on the source kind, and the first
            // matching branch wins. A modular panel source therefore uses the ESN offset even if
            // it would also match a later test.
            if (((connectionLine.FromSource is IOneLineDevice) && ((IOneLineDevice)connectionLine.FromSource).IsModularPanel == true))
            {
                verticalOffSetForLoad = OneLineDrawingConstants.ESNNonUSVerticalOffset;
            }
            else if (HorizontalAndVerticalLoadWiresCalculator.IsStandaloneDimmerOrSwitch(connectionLine.FromSource as IOneLineDevice))
            {
                verticalOffSetForLoad = OneLineDrawingConstants.VerticalLoadFactorForStandaloneMaestro;
            }
            else if ((connectionLine.FromSource is OneLineGrafikEye))
            {
                verticalOffSetForLoad = OneLineDrawingConstants.VerticalLoadFactorForGrafikEye;
                if (!triacZoneLoad.PowerBoosters.Any())
                {
                    // For this source type, when the zone has no power boosters, the vertical
                    // factor is recomputed as the padding minus horizontalFactor times the booster
                    // offset.
                    verticalFactor = OneLineDrawingConstants.TriacZonesPaddingForQSG - (horizontalFactor * OneLineDrawingConstants.PowerBoosterVerticalOffset);
                }

            }
            else if (connectionLine.FromSource is IOneLineDevice && OneLineUtils.IsDinRailPanel(connectionLine.FromSource))
            {
                // DIN rail panel sources use a fixed vertical offset of 1.4 and shift the wire 10
                // and the reference text 12 further right.
                verticalOffSetForLoad = 1.4;
                referenceInsertionPointPhysicalOffsetHorizontal += 12;
                horizontalFactor += 10;
            }
            else
            {
                // Any other source starts the wire at StartIndex.
                verticalOffSetForLoad = OneLineDrawingConstants.StartIndex;
            }
            // The source point sits on the device row of the source column and section, moved by
            // horizontalFactor and the chosen vertical offset.
            Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalFactor, verticalOffSetForLoad, connectionEndPointIndexes.SourceCellSectionIndexInPage, page);

            Point destinationPoint;
            // Standalone dimmer or switch sources override verticalFactor by gang position, so
            // loads of different gangs end at different heights. For example, gang position 2
            // gives the standalone offset constant minus 2 times CompanionToPageOffset.
            if (HorizontalAndVerticalLoadWiresCalculator.IsStandaloneDimmerOrSwitch(connectionLine.FromSource))
            {
                // Additional vertical offset required for standalone maestro, since it has three destination
                var destLoad = connectionLine.ToDestination;
                // The owning control station device is normally the destination's parent; for a
                // power booster it is the parent of the booster's zone instead.
                OneLineControlStationDevice controlStationDevice = connectionLine.ToDestination.Parent as OneLineControlStationDevice;
                if (destLoad is OneLinePowerBooster)
                {
                    controlStationDevice = ((OneLinePowerBooster)destLoad).ParentZone.Parent as OneLineControlStationDevice;
                }
                int stationGangPostion = controlStationDevice.GangPosition;
                verticalFactor = OneLineDrawingConstants.VerticalOffsetForStandaloneMaestro - stationGangPostion * OneLineDrawingConstants.CompanionToPageOffset;
            }

            // The wire end uses the source column and section, not the destination's, and lands on
            // the insertion row from the zone calculation.
            destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(insertionRow, connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalFactor, verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage, page);

            PageSection section = page.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage];
            // The reference text point takes its column from GetIndexForInsertionPoint for this
            // section. Its Y is then forced to the wire end's Y so the text and the wire end are
            // level.
            Point referenceInsertionPoint = ConnectionPointCalculator.GetPhysicalPoint(insertionRow, GetIndexForInsertionPoint(section), referenceInsertionPointPhysicalOffsetHorizontal,
                                                                                        verticalFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage, page);

            referenceInsertionPoint.Y = destinationPoint.Y;

            // The path order is source, wire end, then reference text point.
            physicalPoints.Add(sourcePoint);
            physicalPoints.Add(destinationPoint);
            physicalPoints.Add(referenceInsertionPoint);


            // The legend is marked as a triac load and placed at the reference text point.
            WireLegend wireLegend = new WireLegend();
            wireLegend.WireLegendType = WireLegendType.TriacLoad;
            wireLegend.Location = new Point(referenceInsertionPoint.X, referenceInsertionPoint.Y);

            #region Page#

            // Section references are used when the line comes from a previous section and the
            // source is not in the page's last section, or when a DIN rail panel source feeds a
            // zone other than the first. Otherwise a page reference is added.
            if ((isConnFromPreviousSection && page.Sections.Count > 1 && connectionEndPointIndexes.SourceCellSectionIndexInPage < page.Sections.Count - 1) ||
                (OneLineUtils.IsDinRailPanel(connectionLine.FromSource) && !isFirstZone))
            {
                // Only the first zone gets the localized output label; later zones replace the
                // placeholder with an empty string, and the page suffix is always removed.
                string connectorToAdd = isFirstZone ? VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.OneLineACB_WireLegend_Output, ReportUtilities.ReportCultureInfo) : string.Empty;
                connectionLine = AddToSectionReference(connectionLine, "Output {##}", connectorToAdd);
                connectionLine = AddToSectionReference(connectionLine, " - To Page {###}", string.Empty);
            }
            else
            {
                // The page reference carries the zone's sequence number string.
                connectionLine = AddToPageReference(pageList, connectionLine, OneLineUtils.GetZoneSequenceNumberString(triacZoneLoad.ZoneSequenceNumber));
            }

            #endregion

            // Non-first zones of a DIN rail panel get no wire legend; every other case gets the
            // triac legend built above.
            if (OneLineUtils.IsDinRailPanel(connectionLine.FromSource) && !isFirstZone)
                return new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPoints.AsReadOnly(), ReferenceType.Output, ConnectionLineType.UpRight);
            else
                return new ConnectionLinePhysicalPointsDecorator(connectionLine, physicalPoints.AsReadOnly(), ReferenceType.Output, ConnectionLineType.UpRight) { WireLegend = wireLegend };
        }

        /// <summary>
        /// Builds the multi-line from-page text for a line whose source lies on another page, and
        /// registers it as the replacement for the From Page ### placeholder.
        /// </summary>
        internal static IConnectionLine GetFromPageReferenceText(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine)
        {
            // The referred page is the first page whose grid column indexes contain the source
            // cell, so FromCell must have a value.
            IPage referredPage = pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(connectionLine.FromCell.Value) >= 0).FirstOrDefault();
            IOneLineDevice device = connectionLine.FromSource as IOneLineDevice;
            string sourceString = string.Empty;
            string deviceNumberString = string.Empty;

            // The device count is read from the destination's link only when the destination is a
            // device; otherwise it is 0.
            var qsDeviceCountOnLink = connectionLine.ToDestination is IOneLineDevice ? ((IOneLineDevice)connectionLine.ToDestination).Link.QSDevicesOnLink : 0;
            // A device number is shown in parentheses unless it is empty or #0; for example, #3
            // becomes (#3).
            if (!string.IsNullOrEmpty(connectionLine.FromSource.DeviceNumber) && !connectionLine.FromSource.DeviceNumber.Equals("#0"))
            {
                deviceNumberString = string.Format("({0})", connectionLine.FromSource.DeviceNumber);
            }

            // A processor source gives the page line, then the processor's area and display name,
            // then the destination link's number with its device count.
            if (device is IOneLineProcessor)
            {
                sourceString = VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.FromPageString, ReportUtilities.ReportCultureInfo, referredPage.PageNumber) +
                                Environment.NewLine +
                                string.Format("{0}-{1}-", device.AreaName, device.DisplayName) +
                                Environment.NewLine + string.Format("{0} ({1})", ((connectionLine.ToDestination) as IOneLineDevice).Link.LinkNumber, VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.OneLineACB_WireLegend_QsDevices_Summary, ReportUtilities.ReportCultureInfo, qsDeviceCountOnLink));
            }
            else if (device is IOneLineTLink)
            {
                // A TLink source describes its link's parent instead of itself. A processor parent
                // gives the area and name; any other parent gives the link type name. Both end
                // with the link number, the device count and a trailing newline.
                if (device.Link.Parent.OneLineItemType == OneLineItemType.Processor)
                {
                    sourceString = VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.FromPageString, ReportUtilities.ReportCultureInfo, referredPage.PageNumber) +
                                        Environment.NewLine +
                                        string.Format("{0}-{1}-", (device.Link.Parent as IOneLineDevice).AreaName, device.Link.Parent.DisplayName) +
                                        Environment.NewLine + string.Format("{0} ({1})", device.Link.LinkNumber, VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.OneLineACB_WireLegend_QsDevices_Summary, ReportUtilities.ReportCultureInfo, qsDeviceCountOnLink)) + Environment.NewLine;
                }
                else
                {
                    sourceString = VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.FromPageString, ReportUtilities.ReportCultureInfo, referredPage.PageNumber) +
                                        Environment.NewLine +
                                        device.Link.LinkType.ToString() +
                                        Environment.NewLine + string.Format("{0} ({1})", device.Link.LinkNumber, VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.OneLineACB_WireLegend_QsDevices_Summary, ReportUtilities.ReportCultureInfo, qsDeviceCountOnLink)) + Environment.NewLine;
                }
            }
            else
            {
                // A device on a DIN rail panel or rack mount link under a processor gets the
                // processor lines plus a final line with its own area, name and device number.
                if (device != null && device.Link.Parent.OneLineItemType == OneLineItemType.Processor && (device.Link.LinkType == LinkType.DINRailPanel || device.Link.LinkType == LinkType.RA3RackMount))
                {

                    sourceString = VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.FromPageString, ReportUtilities.ReportCultureInfo, referredPage.PageNumber) +
                                        Environment.NewLine +
                                        (string.Format("{0}-{1}-", (device.Link.Parent as IOneLineDevice).AreaName, device.Link.Parent.DisplayName)) +
                                        Environment.NewLine + (string.Format("{0} ({1})", device.Link.LinkNumber, VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.OneLineACB_WireLegend_QsDevices_Summary, ReportUtilities.ReportCultureInfo, qsDeviceCountOnLink))) + Environment.NewLine +
                                        (string.Format("{0}-{1}{2}", device.AreaName, device.DisplayName, deviceNumberString));


                }
                else if (device != null && device.Link.Parent.OneLineItemType == OneLineItemType.RA3RackMount)
                {
                    // When the link's parent is a rack mount, the count shown is the number of
                    // devices on the link rather than the QS device count.
                    sourceString = VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.FromPageString, ReportUtilities.ReportCultureInfo, referredPage.PageNumber) +
                                        Environment.NewLine +
                                        device.Link.LinkType.ToString() +
                                        Environment.NewLine + string.Format("{0} ({1})", device.Link.LinkNumber, VisualIdManager.GetManager().GetString(OneLineACBI18NResourceId.OneLineACB_WireLegend_QsDevices_Summary, ReportUtilities.ReportCultureInfo, device.Link.Devices.Count)) + Environment.NewLine +
                                        string.Format("{0}-{1}{2}", device.AreaName, device.DisplayName, deviceNumberString);
                }
                else
                {
                    // All remaining sources use the standard page reference. Because sourceString
                    // stays empty, the placeholder below is replaced with an empty string.
                    connectionLine = AddFromPageReference(pageList, connectionLine);
                }
            }

            connectionLine.AddTextReplacement("From Page ###", sourceString);
            return connectionLine;
        }


        /// <summary>
        /// Get wire legend for timing.
        /// </summary>
        /// <param name="connectionLine"></param>
        /// <returns></returns>
        public static WireLegend GetWireLegend(IConnectionLine connectionLine)
        {
            // Picks the legend for a link line from the power flow at the destination and the link
            // type at the source.
            IOneLineDevice device = connectionLine.FromSource as IOneLineDevice;
            IOneLineDevice downStream = connectionLine.ToDestination as IOneLineDevice;
            WireLegend wireLegend = new WireLegend();

            // QSLink is the fallback when neither test matches, including when either end is not a
            // device.
            WireLegendType wireLegendType = WireLegendType.QSLink;
            // The destination's incoming power is checked first, so a powered destination wins
            // over a power panel link at the source.
            if (downStream != null && (downStream.PowerDirectionInLink == PowerFlowDirection.IncomingAsPowered || downStream.PowerDirectionInLink == PowerFlowDirection.IncomingAndForwardAsPowered))
            {
                wireLegendType = WireLegendType.PoweredLink;
            }
            else if (device != null && device.Link != null && device.Link.LinkType.IsPowerPanelLink())
            {
                // Applies only when the source device has a link whose type is a power panel link.
                wireLegendType = WireLegendType.PowerPanelLink;
            }
            wireLegend.WireLegendType = wireLegendType;

            return wireLegend;
        }
    }
}
