/*
 * Builds the drawn paths for connection lines that cross section or page boundaries on letter-size
 * one-line pages. Each decorator takes a logical connection and the page it is drawn on, resolves
 * cell, row and section indexes through ConnectionEndPointIndexes, and turns load-wire factors
 * into physical points with ConnectionPointCalculator. It then wraps the line in a
 * ConnectionLinePhysicalPointsDecorator carrying a reference type and line shape.
 * AddConnectionsFromPreviousSection splits the incoming lines by kind and adds each decorated
 * result to the page in a fixed order. Processor zone lines also get extra horizontal segments and
 * localized group text through DecorateUpRightPointForProcessor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{

    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// Draws a ballast zone line leaving its source cell toward the right edge of the section:
        /// down from the zone terminus, across to the last used column of the source section. The
        /// horizontal factor starts at the zone's connected load wire and the vertical factor and
        /// horizontal row depend on the source kind: device assemblies, modular panels and
        /// standalone power packs each use their own constants. Power packs of the listed plug-in
        /// types also get a fixed horizontal factor.
        /// </summary>
        private static IConnectionLine DecorateBallastZoneToNextSection(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine toConnectionToBallastZone, bool isEmptyText, bool isConnFromPreviousSection, int sectionNumber)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();
            ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, toConnectionToBallastZone);
            //// Get the ballast zone pointed to by this connection
            IOneLineBallastZone zone = GetZoneInOneLineItem(toConnectionToBallastZone.ToDestination);
            IOneLineItem fromItem = toConnectionToBallastZone.FromSource;
            double horizontalLoadWireFactor = zone.ConnectedToLoadWire;
            // Default vertical factor and row, kept for sources that are neither device assemblies
            // nor standalone power packs.
            double verticalLoadWireFactor = OneLineDrawingConstants.StartIndex;
            int startRow_Horizontal = OneLineDrawingConstants.DeviceRowIndex;
            if (fromItem.OneLineItemType == OneLineItemType.DeviceAssembly)
            {
                if ((fromItem as IOneLineDevice).IsModularPanel)
                {
                    verticalLoadWireFactor = OneLineDrawingConstants.QSDfcLoadFactorY;
                    // Both device-assembly branches draw the horizontal run one row above the
                    // device row; only the vertical factor differs.
                    startRow_Horizontal = OneLineDrawingConstants.DeviceRowIndex - 1;
                }
                else
                {
                    verticalLoadWireFactor = OneLineDrawingConstants.DeviceRowFirstLoadWire;
                    startRow_Horizontal = OneLineDrawingConstants.DeviceRowIndex - 1;
                }
            }
            else if (fromItem != null && fromItem is IOneLineStandalonePowerPack)
            {
                verticalLoadWireFactor = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint;
                if (fromItem.OneLineItemType == OneLineItemType.PowPakCCOEco ||
                        fromItem.OneLineItemType == OneLineItemType.PowPakScene ||
                        fromItem.OneLineItemType == OneLineItemType.PowPakRelay ||
                        fromItem.OneLineItemType == OneLineItemType.PowPakCCOEcoMot ||
                        fromItem.OneLineItemType == OneLineItemType.PowPakSceneMot ||
                        fromItem.OneLineItemType == OneLineItemType.PowPakRelayMot ||
                        fromItem.OneLineItemType == OneLineItemType.PowPakEcoRelay ||
                        fromItem.OneLineItemType == OneLineItemType.PowPakEcoRelayMot)
                {
                    horizontalLoadWireFactor = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
                }
            }
            //// Connect from the teminus of the ballast zone to the row below the ballast zone
            System.Windows.Point fromPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                                                                                         indexes.SourceCellColumnIndexInPage + OneLineDrawingConstants.StartIndex,
                                                                                         horizontalLoadWireFactor,
                                                                                         verticalLoadWireFactor,
                                                                                         indexes.SourceCellSectionIndexInPage);


            // A second vertical factor is chosen for the mid and end points, so the horizontal run
            // can sit at a different height from the terminus.
            if (horizontalLoadWireFactor < OneLineDrawingConstants.DeviceRowIndex - 1)
            {
                verticalLoadWireFactor = OneLineDrawingConstants.FirstLoadWire;
            }
            else if (fromItem.OneLineItemType == OneLineItemType.GrafikEyeControl)
            {
                verticalLoadWireFactor = OneLineDrawingConstants.GrafikEyeBallastZoneLoadWire;
            }
            else if (fromItem.OneLineItemType == OneLineItemType.DeviceAssembly)
            {
                if (zone.ConnectedToLoadWire == OneLineDrawingConstants.OutputLoop1ConnectedLoadWire)
                {
                    verticalLoadWireFactor = OneLineDrawingConstants.StartIndex + 1;
                }
                else
                {
                    verticalLoadWireFactor = OneLineDrawingConstants.StartIndex;
                }
            }
            else
            {
                verticalLoadWireFactor = OneLineDrawingConstants.StartIndex - 1;
            }

            // For standalone power packs the choice made just above is always replaced by
            // GetVerticalFactor, which uses the destination, source and horizontal factor.
            if (fromItem != null && fromItem is IOneLineStandalonePowerPack)
            {
                verticalLoadWireFactor = GetVerticalFactor(toConnectionToBallastZone.ToDestination, fromItem, horizontalLoadWireFactor);
            }

            System.Windows.Point midPoint = ConnectionPointCalculator.GetPhysicalPoint(startRow_Horizontal,
                                                                                    indexes.SourceCellColumnIndexInPage,
                                                                                    horizontalLoadWireFactor,
                                                                                    verticalLoadWireFactor,
                                                                                    indexes.SourceCellSectionIndexInPage);

            //// Go to the next cell past the last used column.
            PageSection currentSection = page.Sections[indexes.SourceCellSectionIndexInPage];
            // The end point uses the source section's last used column and the to-page insertion
            // load wire, so every line leaving a section ends at the same x position.
            System.Windows.Point toPoint = ConnectionPointCalculator.GetPhysicalPoint(startRow_Horizontal,
                                                                                    currentSection.IndexOfLastUsedColumn,
                                                                                    OneLineDrawingConstants.ToPageInsertionLoadWire,
                                                                                    verticalLoadWireFactor,
                                                                                    indexes.SourceCellSectionIndexInPage);
            // The terminus point is kept only when the source column is one of the page's grid
            // columns; otherwise the path starts at the mid point.
            if (page.ColumnIndexesFromGrid.Contains(toConnectionToBallastZone.FromCell.Value))
            {
                points.Add(fromPoint);
            }

            points.Add(midPoint);
            points.Add(toPoint);

            // The to-page label is added only when the page has several sections and the source is
            // in section 0 or 1. The placeholder text is replaced with the localized TO_PAGE
            // string, and the returned line is the one decorated below.
            if (page.Sections.Count > 1 && indexes.SourceCellSectionIndexInPage < 2)
            {
                string pageNumber = VisualIdManager.GetManager().GetString(I18N_TMG.ID.PM.OneLine.ESNSETUPKIT.TO_PAGE, ReportUtilities.ReportCultureInfo);
                toConnectionToBallastZone = AddToSectionReference(toConnectionToBallastZone, "To Page {###} for input {####}", pageNumber);
            }

            return new ConnectionLinePhysicalPointsDecorator(toConnectionToBallastZone, points.AsReadOnly(), ReferenceType.ToSection, ConnectionLineType.UpRight);
        }
        /// <summary>
        /// Draws every connection that arrives on this page from an earlier section. The incoming
        /// lines are split into groups by destination kind, and each group is decorated and added
        /// to the page. The groups are processed in a fixed order: triac zones, ballast zones,
        /// sensors, companion links, setup kits, then processor links and QS links.
        /// </summary>
        private static void AddConnectionsFromPreviousSection(IEnumerable<IConnectionLine> connectionsFromPreviousSection, ReadOnlyCollection<IPage> pageList, IPage page, int sectionNumber)
        {
            // The filters are LINQ queries, so they are evaluated lazily and re-run each time a
            // group is counted or iterated.
            IEnumerable<IConnectionLine> triacZoneToNextPageConnections = GetTriacZoneConnectionsOfNextPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> ballastZoneConnectionsFromPreviousPages = GetBallastZoneConnectionsOfNextPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> sensorConnectionsFromPreviousPages = GetSensorConnectionsOfNextPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> setupKitConnectionsFromPreviousPages = GetESNSetupKitConnectionsOfNextPages(connectionsFromPreviousSection);
            IEnumerable<IConnectionLine> processorLinkConnections = GetProcessorLinkConnectionsFromPreviousPages(connectionsFromPreviousSection);
            // Any QS link line that is also a processor link is left out here, so a connection
            // present in both groups is drawn once, as a processor link.
            IEnumerable<IConnectionLine> qsLinkConnectionsFromPreviousPages = GetQSLinkConnectionsOfNextPages(connectionsFromPreviousSection).Where(connection => !processorLinkConnections.Contains(connection));
            IEnumerable<IConnectionLine> companionLinkConnectionsFromPreviousPages = GetCompanionLinkConnectionsOfNextPages(connectionsFromPreviousSection);

            // Triac lines are counted by distinct zone through IConnectionLineZoneComparer. The
            // count is used only to skip the triac loop when no zone arrives.
            int triacZoneCount = triacZoneToNextPageConnections.Distinct(IConnectionLineZoneComparer.Instance).ToList().Count;
            int sensorCount = sensorConnectionsFromPreviousPages.Count();
            // Only the first line drawn across the triac, ballast, sensor, companion and setup-kit
            // groups receives false in the negated flag; every later line receives true. In the
            // setup-kit decorator that position is isEmptyText, so later setup-kit lines get an
            // empty from-page label.
            bool isFirstInSequence = true;

            //// Process triac zones
            if (triacZoneCount > 0)
            {
                foreach (IConnectionLine toConnectionToTriacZone in triacZoneToNextPageConnections)
                {
                    // A triac line counts as connected to a power booster when another triac line
                    // in the same group lands on the cell just before it. For example, a line to
                    // cell 7 checks for a booster destination in cell 6.
                    bool isConnectedToPowerBooster = triacZoneToNextPageConnections.Where(o => o.ToCell.Value == toConnectionToTriacZone.ToCell.Value - 1)
                                 .Where(connectionLine => connectionLine.ToDestination is IOneLinePowerBooster).Count() > 0;

                    IConnectionLine conn = DecorateTriacZoneFromNextPageReferences(pageList, page, toConnectionToTriacZone, isConnectedToPowerBooster, !isFirstInSequence, true, sectionNumber);

                    page.AddConnection(conn);
                    isFirstInSequence = false;
                }
            }

            //// Process ballast zones
            foreach (IConnectionLine toConnectionToBallastZone in ballastZoneConnectionsFromPreviousPages)
            {
                // A ballast line is flagged when the line landing on the previous cell goes to a
                // ballast interface marked IsBMJ, IsXPJ or IsBMJWBXORTVI.
                bool isConnectedToBMJBallast = ballastZoneConnectionsFromPreviousPages.Where(o => o.ToCell.Value == toConnectionToBallastZone.ToCell.Value - 1)
                             .Any(connectionLine => connectionLine.ToDestination is IOneLineBallastInterface &&
                                                    ((connectionLine.ToDestination as IOneLineBallastInterface).IsBMJ ||
                                                     (connectionLine.ToDestination as IOneLineBallastInterface).IsXPJ ||
                                                     (connectionLine.ToDestination as IOneLineBallastInterface).IsBMJWBXORTVI));
                IConnectionLine conn = DecorateBallastZoneFromNextPageReferences(pageList, page, toConnectionToBallastZone, !isFirstInSequence, isConnectedToBMJBallast, true, sectionNumber);

                page.AddConnection(conn);
                isFirstInSequence = false;
            }

            foreach (IConnectionLine sensorConnection in sensorConnectionsFromPreviousPages)
            {
                // Every sensor line receives the total sensor count. The companion loop below
                // receives its own group count in the same way.
                IConnectionLine conn = DecorateSensorFromNextPageReferences(pageList, page, sensorConnection, sensorCount, !isFirstInSequence, isConnFromPreviousSection: true, sectionNumber);

                page.AddConnection(conn);
                isFirstInSequence = false;
            }

            int companionLinkCount = companionLinkConnectionsFromPreviousPages.Count();
            foreach (IConnectionLine companionConnection in companionLinkConnectionsFromPreviousPages)
            {
                IConnectionLine conn = DecorateCompanionFromNextPageReferences(pageList, page, companionConnection, companionLinkCount, !isFirstInSequence, isConnFromPreviousSection: true, sectionNumber);

                page.AddConnection(conn);
                isFirstInSequence = false;
            }

            foreach (IConnectionLine setupKitConnection in setupKitConnectionsFromPreviousPages)
            {
                IConnectionLine conn = DecorateSetupKitFromNextPageReferences(pageList, page, setupKitConnection, !isFirstInSequence, isConnFromPreviousSection: true, sectionNumber);
                page.AddConnection(conn);
                isFirstInSequence = false;
            }

            // Processor and QS link lines are left out of the first-in-sequence labelling; their
            // decorators take only the page and the line.
            foreach (IConnectionLine processorLinkConnection in processorLinkConnections)
            {
                IConnectionLine conn = DecorateProcessorLinkFromPreviousSection(page, processorLinkConnection);
                page.AddConnection(conn);
            }

            foreach (IConnectionLine qsLinkConnection in qsLinkConnectionsFromPreviousPages)
            {
                IConnectionLine conn = DecorateQSLinkFromPreviousSection(page, qsLinkConnection);
                page.AddConnection(conn);
            }
        }

        /// <summary>
        /// Draws a setup kit line that enters the page from the left margin. The path runs from the
        /// from-page insertion x, across to the destination column at the source row, down to the
        /// destination row and right to the to-page insertion load wire. The vertical factor for
        /// the first two points comes from GetVerticalFactor. The mid and end points use one load
        /// wire above MiddleLoadWire.
        /// </summary>
        private static IConnectionLine DecorateSetupKitFromNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool isEmptyText, bool isConnFromPreviousSection, int sectionNumber)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();
            ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, connectionLine);

            IOnelineESNSetupKit setupKit = connectionLine.ToDestination as IOnelineESNSetupKit;
            IOneLineItem fromItem = connectionLine.FromSource;
            double horizontalLoadWireFactor = LetterSizeDrawingHelper.GetHorizontalLoadWireFactor(setupKit, fromItem);
            double verticalLoadWireFactor = GetVerticalFactor(connectionLine.ToDestination, fromItem, horizontalLoadWireFactor);

            // This point mixes the source row with the destination column and section, so the
            // entry segment lands directly above the setup kit.
            System.Windows.Point fromPoint = ConnectionPointCalculator.GetPhysicalPoint(indexes.SourceCellRowIndexInPage,
                                                                                        indexes.DestinationCellColumnIndexInPage,
                                                                                        horizontalLoadWireFactor,
                                                                                        verticalLoadWireFactor,
                                                                                        indexes.DestinationCellSectionIndexInPage);

            // Same y as the first point; x is the from-page insertion point offset by the page
            // margin, which makes the first segment horizontal.
            System.Windows.Point pageInsertionPoint = new System.Windows.Point(OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), fromPoint.Y);
            double loadWireFactor2 = OneLineDrawingConstants.MiddleLoadWire - 1;

            System.Windows.Point midPoint = ConnectionPointCalculator.GetPhysicalPoint(
                indexes.DestinationCellRowIndexInPage,
                indexes.DestinationCellColumnIndexInPage,
                horizontalLoadWireFactor,
                loadWireFactor2,
                indexes.DestinationCellSectionIndexInPage);

            System.Windows.Point destPoint = ConnectionPointCalculator.GetPhysicalPoint(
                indexes.DestinationCellRowIndexInPage,
                indexes.DestinationCellColumnIndexInPage,
                OneLineDrawingConstants.ToPageInsertionLoadWire,
                loadWireFactor2,
                indexes.DestinationCellSectionIndexInPage);

            points.Add(pageInsertionPoint);
            points.Add(fromPoint);
            points.Add(midPoint);
            points.Add(destPoint);

            // For ganged destinations the whole path is shifted, which is why this runs after all
            // four points have been added.
            if (connectionLine.ToGanagedIndex > 0)
            {
                AdjustConnectionLineForGangedItems(points); //// should be done after adding all points
            }

            // Lines from an earlier section get a from-page label on the line itself: the
            // localized FROM_PAGE string, or empty when isEmptyText is set. Other lines go through
            // AddFromPageReference, which can return a different line, so the result is reassigned
            // before wrapping.
            if (isConnFromPreviousSection)
            {
                string previousPageString = isEmptyText ? string.Empty : VisualIdManager.GetManager().GetString(I18N_TMG.ID.PM.OneLine.ESNSETUPKIT.FROM_PAGE, ReportUtilities.ReportCultureInfo);
                AddToSectionReference(connectionLine, "From Page ###", previousPageString);
            }
            else
            {
                connectionLine = AddFromPageReference(pageList, connectionLine, isEmptyText);
            }

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.FromSetupKit, ConnectionLineType.UpRight);
        }

        /// <summary>
        /// Keeps only the lines whose destination resolves to a setup kit through GetObjectOfType.
        /// </summary>
        private static IEnumerable<IConnectionLine> GetESNSetupKitConnectionsOfNextPages(IEnumerable<IConnectionLine> pageConnections)
        {
            return pageConnections.Where(connection => connection.ToDestination.GetObjectOfType<IOnelineESNSetupKit>() != null);
        }

        /// <summary>
        /// Returns an x offset for a slider control station device: the QS link insertion column
        /// width times the slider's gang count plus 2. A slider taking one gang gives three widths.
        /// Any other device gives 0.
        /// </summary>
        private static double GetQSSliderHorizontalOffsetForControlStation(IOneLineControlStationDevice controlStationDevice)
        {
            double xOffset = 0;
            IOneLineSliderControlStationDevice sliderControlStationDevice = controlStationDevice as IOneLineSliderControlStationDevice;
            if (sliderControlStationDevice != null)
            {
                xOffset = OneLineDrawingConstants.QSLinkInsertionColumn *
                            (sliderControlStationDevice.NumberOfGangsTakenByQSSlider + 2);
            }

            return xOffset;
        }

        /// <summary>
        /// Draws a QS link line entering from the left page margin as one horizontal segment on the
        /// device row. The segment runs to the destination's QS link terminal, whose x position
        /// depends on the kind of destination.
        /// </summary>
        private static IConnectionLine DecorateQSLinkFromPreviousSection(IPage page, IConnectionLine connectionLine)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();
            ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, connectionLine);

            double horizontalLoadWireFactor = -1.0; //-1 refers to first load wire

            //// take into account gang width
            if (connectionLine.ToDestination != null && connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation)
            {
                // For a control station the offset adds the slider width of the first device and
                // one gap for each device before the first active one. With no slider and the
                // second device active, the factor becomes -1 plus one
                // GapBetweenControlStationDevice.
                IOneLineControlStation controlStation = connectionLine.ToDestination.GetObjectOfType<IOneLineControlStation>();
                //// take into account qs slider if any
                int index = controlStation.ControlStationDevices.IndexOf(controlStation.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());

                horizontalLoadWireFactor += GetQSSliderHorizontalOffsetForControlStation(controlStation.ControlStationDevices[0]);
                horizontalLoadWireFactor += (OneLineDrawingConstants.GapBetweenControlStationDevice * index);
            }
            else if (connectionLine.ToDestination != null && connectionLine.ToDestination.OneLineItemType == OneLineItemType.TTap)
            {
                horizontalLoadWireFactor = OneLineDrawingConstants.HorizontalOffsetForTTap;
            }

            System.Windows.Point fromPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, //// same as load wire height
                                                                                        indexes.DestinationCellColumnIndexInPage,
                                                                                        horizontalLoadWireFactor,
                                                                                        OneLineDrawingConstants.HorizontalLineVerticalFactor,
                                                                                        indexes.DestinationCellSectionIndexInPage);

            // The insertion point shares the terminal's y, so the line is a single horizontal run
            // from QSLinkLeftMargin.
            System.Windows.Point pageInsertPt = new System.Windows.Point(OneLineDrawingConstants.QSLinkLeftMargin,
                                                                    fromPoint.Y);

            points.Add(pageInsertPt);
            points.Add(fromPoint);

            // A T-link source whose destination is not in the very next cell is handed to
            // DecorateTTapConnectionLine as a to-page reference. Adjacent T-link lines and all
            // other sources fall through to a plain from-page line.
            if (connectionLine.FromSource is IOneLineTLink)
            {
                if (connectionLine.ToCell.Value != connectionLine.FromCell.Value + 1)
                {
                    return DecorateTTapConnectionLine(ReferenceType.ToPage, points, connectionLine, page);
                }
            }

            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.FromPage, ConnectionLineType.UpRight);
        }

        /// <summary>
        /// Adds the processor-side segments for a zone line and returns the caller's point list
        /// after rewriting points 1 and 2. It expects at least three points, because points[2] is
        /// the end of the zone's up-right run. The first zone of a DBI device also gets a
        /// horizontal reference line from the processor with group 1 text. Every zone gets a
        /// right-hand segment, and zones on row 0 also get a reference back toward the processor
        /// column.
        /// </summary>
        private static List<System.Windows.Point> DecorateUpRightPointForProcessor(IConnectionLine connectionLine, List<System.Windows.Point> points, IPage page, ReadOnlyCollection<IPage> pageList, double verticalFactor, double horizontalLoadWire)
        {
            List<System.Windows.Point> processorPoints = new List<System.Windows.Point>();
            IOneLineItem fromItem = connectionLine.FromSource;
            IOneLineItem item = connectionLine.ToDestination;
            IOneLineBallastZone ballastZoneToPlace = GetZoneInOneLineItem(item);
            ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, connectionLine);
            
            IConnectionLine currentProcessorConnection = null;
            // Only the first zone of a DBI device draws the processor reference; later zones of
            // the same device reuse the original points.
            if (IsFirstZoneInDBIDevice(item))
            {
                if (fromItem is IOneLineProcessor && ballastZoneToPlace != null)
                {
                    //// reset front load wire factors as the processor uses a different set
                    GetFactorForQP2BalastZones(ref verticalFactor, ref horizontalLoadWire, ballastZoneToPlace);
                    verticalFactor = 0;
                }

                // The reference starts at the caller's first point. GetConnectionPoints appends
                // the remaining points, and entries 1 and 2 are overwritten just below.
                processorPoints.Add(points.First());
                GetConnectionPoints(indexes.DestinationCellColumnIndexInPage, indexes.DestinationCellColumnIndexInPage,
                    indexes.DestinationCellRowIndexInPage, indexes.DestinationCellRowIndexInPage,
                    processorPoints, horizontalLoadWire, verticalFactor, 9, verticalFactor, indexes.SourceCellSectionIndexInPage);

                // The reference drops below the start by one
                // VerticalSeperationBetweenProcessorReference per row between NumberOfRowsInColumn
                // and the zone's loop index, then runs right. The rightward step is 0.2 plus
                // 0.0625 for every load wire below 10. A horizontal factor of 6 gives 0.2 + 4 ×
                // 0.0625 = 0.45.
                processorPoints[1] = new System.Windows.Point(processorPoints[0].X, processorPoints[0].Y + (((NumberOfRowsInColumn) - GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(ballastZoneToPlace))) * OneLineDrawingConstants.VerticalSeperationBetweenProcessorReference);
                processorPoints[2] = new System.Windows.Point(processorPoints[1].X + 0.2 + ((10 - horizontalLoadWire) * 0.0625), processorPoints[1].Y);
                currentProcessorConnection = new ConnectionLinePhysicalPointsDecorator(connectionLine, processorPoints.AsReadOnly(), ReferenceType.FromProcessor, ConnectionLineType.Horizontal);
                page.AddConnection(currentProcessorConnection);

                // Group 1 text gets the reference number for {P}. {Text} gets the localized second
                // reference text, filled with the loop index from ActualIndexOfLoop and the page
                // number.
                connectionLine.AddGroupTextReplacement(1, "{P}", connectionLine.ReferenceNumber.ToString());
                connectionLine.AddGroupTextReplacement(1, "{Text}", VisualIdManager.GetManager().GetString(I18N_TMG.ID.PM.OneLine.PROCESSOR.PROCESSOR_REFERENCE_SECOND_TEXT, ReportUtilities.ReportCultureInfo, ActualIndexOfLoop(ballastZoneToPlace).ToString(), page.PageNumber));
            }

            List<System.Windows.Point> point2 = new List<System.Windows.Point>();
            // The right-hand segment ends short of points[2] by the processor zone distance. When
            // a two-column interface zone sits in the current column, it ends one more cell width
            // to the left.
            System.Windows.Point outToRightEnd = new System.Windows.Point(points[2].X - OneLineDrawingConstants.ProcessorZoneDistanceFromConnectionLine, points[2].Y);
            if (IsTwoColumnInterfaceZonePlacedInCurrentColumn(page, indexes))
            {
                outToRightEnd.X -= OneLineDrawingConstants.CellWidth;
            }

            System.Windows.Point upRight22Point;
            upRight22Point = new System.Windows.Point();
            // The up-right point is ten cell heights above that end, which is one full row.
            double rowHeight = 10 * OneLineDrawingConstants.CellHeight;
            upRight22Point = new System.Windows.Point(outToRightEnd.X, outToRightEnd.Y - rowHeight);

            // For zones on the top row the line does not go all the way to the processor. It stops
            // at the top of the column of the loop that holds the zone, so the offset depends on
            // which column of the loop the zone falls in.
            if (indexes.DestinationCellRowIndexInPage == 0)
            {
                //// If the zone is connected to the top load wire then dont draw line all the way to processor
                //// draw from the upright until the top of the column containing the connected row
                IOneLineLoop loop = (((ballastZoneToPlace.Parent as IOneLineProcessor).EcosystemLoops).First(ecos => ecos.Zones.Contains(ballastZoneToPlace)));
                // Integer division gives the zone's column within the loop, so zones in the loop's
                // first column give 0 and draw a text-only reference. A placed two-column
                // interface pushes later columns one further.
                int referenceSignPosition = loop.Zones.IndexOf(ballastZoneToPlace) / MaxLoadsInColumn;
                if (referenceSignPosition != 0 && IsTwoColumnInterfacePlaced(loop, ballastZoneToPlace))
                {
                    referenceSignPosition++;
                }

                ReferenceType refType = referenceSignPosition == 0 ? ReferenceType.TextOnlyFromProcessor : ReferenceType.FromPage;
                double processorReferenceHorizontalOffset = OneLineDrawingConstants.ProcessorZoneDistanceFromConnectionLine;
                // Adds one cell width per column, and never reaches past page column 1, so the
                // offset is the zone distance plus CellWidth times the smaller of the position and
                // destination column minus 1. Column 3 with position 2 adds two widths; column 2
                // with position 2 adds one.
                for (int colIndex = indexes.DestinationCellColumnIndexInPage - 1; referenceSignPosition > 0 && colIndex > 0; referenceSignPosition--, colIndex--)
                {
                    processorReferenceHorizontalOffset = processorReferenceHorizontalOffset + OneLineDrawingConstants.CellWidth;
                }

                // The path runs from the reference point, right to the up-right point, down to the
                // segment end, then on to points[2].
                point2.Add(new System.Windows.Point(upRight22Point.X - processorReferenceHorizontalOffset, upRight22Point.Y));
                point2.Add(upRight22Point);
                point2.Add(outToRightEnd);
                point2.Add(points[2]);

                // The loop is passed so the next-section or next-page reference can be resolved
                // for this zone.
                AddConnectionToNextSectionOrPage(connectionLine, page, null, loop, point2, pageList, true);

                // Groups 2 and 3 carry the interface zone reference text with the page number and
                // the source display name wrapped at 150. The second line of group 3 is cleared.
                connectionLine.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18N_TMG.ID.PM.OneLine.PROCESSOR.CONNECTED_INTERFACE_ZONE_REFERENCE));
                connectionLine.AddGroupTextReplacement(2, "Text Line 2", VisualIdManager.GetManager().GetString(I18N_TMG.ID.PM.OneLine.PROCESSOR.INTERFACE_ZONE_REFERENCES_NAME, page.PageNumber));
                connectionLine.AddGroupTextReplacement(3, "Text Line 1", WrapText(connectionLine.FromSource.DisplayName, 150));
                connectionLine.AddGroupTextReplacement(3, "Text Line 2", string.Empty);

                currentProcessorConnection = new ConnectionLinePhysicalPointsDecorator(connectionLine, point2.AsReadOnly(), refType, ConnectionLineType.Horizontal);
                page.AddConnection(currentProcessorConnection);
            }
            else
            {
                //// add connection lines for UpRight22 and Right2
                point2.Add(outToRightEnd);
                // Zones below the top row get only the short horizontal piece from the segment end
                // to points[2].
                point2.Add(points[2]);
                currentProcessorConnection = new ConnectionLinePhysicalPointsDecorator(connectionLine, point2.AsReadOnly(), ReferenceType.FromPage, ConnectionLineType.Horizontal);
                page.AddConnection(currentProcessorConnection);
            }

            
            // When a processor reference was drawn, points 1 and 2 follow its drop and use the
            // same rightward step as above. Otherwise both collapse onto points[0], so the
            // returned path adds no length past its start and only the separately added segments
            // remain visible.
            if (processorPoints.Count > 0)
            {
                points[1] = new System.Windows.Point(processorPoints[1].X, processorPoints[1].Y);
                points[2] = new System.Windows.Point(processorPoints[1].X + 0.2 + ((10 - horizontalLoadWire) * 0.0625), processorPoints[1].Y);
            }
            else
            {
                points[1] = new System.Windows.Point(points[0].X, points[0].Y);
                points[2] = new System.Windows.Point(points[0].X, points[0].Y);
            }
            return points;
        }
    }
}
