/*
 * Computes the physical points and reference texts of connection lines on a one-line report page
 * when the destination is a zone, control station or companion. AddConnectionToNextSectionOrPage
 * checks whether a zone of the same loop starts the next section or the next page. If it does, it
 * adds a horizontal line to the right-edge page reference and a localized message. The height
 * helpers add up section heights, header text heights and row heights from the top of the page,
 * and the offset helpers subtract those sums from DPageTopLeftCellPointY to get Y coordinates. The
 * ganged-Pico helpers shift points by a device's position among the active control station
 * devices, and DecorateCompanionFromNextPageReferences builds a four-point UpRight line for a
 * companion fed from another page or section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// This is has Control station routines for report connections
    /// </summary>
    public static partial class DSizeConnectionHelper2
    {
        /// <summary>
        /// Acts only when IsFirstZoneInDBIDevice holds for the destination, or when the destination
        /// sits in column 0 of its section and itemExistInFirstColumn is set; otherwise nothing is
        /// added. The incoming itemPlaced value is discarded and the parameter is reused as the
        /// scan variable.
        /// </summary>
        internal static void AddConnectionToNextSectionOrPage(IConnectionLine connectionLine, IPage page, PhysicalPositionAwareDecorator itemPlaced, IOneLineLoop looptoPlace, List<Point> pointsToZone, ReadOnlyCollection<IPage> pageList, bool itemExistInFirstColumn)
        {
            bool isLastOrSecondLastZone = false;
            string message = string.Empty;
            // Resolves the page, section, column and row indexes of the line's source and
            // destination cells; only the destination indexes are read in this method.
            var connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            if (IsFirstZoneInDBIDevice(connectionLine.ToDestination) || ((connectionEndPointIndexes.DestinationCellColumnIndexInPage == 0) && itemExistInFirstColumn))
            {
                //second last section case
                itemPlaced = null;
                // If another section follows the destination's section on this page, only that
                // next section is scanned, and the next page is checked only when this is the last
                // section; for example, a destination in section 1 of a three-section page scans
                // section 2.
                if (page.Sections.Count > (connectionEndPointIndexes.DestinationCellSectionIndexInPage + 1))
                {
                    // Scans the first column's rows top to bottom; rows without an item, or whose
                    // item maps to no processor-owned zone, are skipped, and the first zone
                    // belonging to looptoPlace ends the scan.
                    for (int rowIndex = 0; rowIndex < NumberOfRowsInColumn; rowIndex++)
                    {
                        itemPlaced = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage + 1].Columns[0].GetFirstOrDefaultOneLineItem(rowIndex);
                        if (itemPlaced != null)
                        {
                            var zoneToPlace = GetObjectToDecorate(itemPlaced) as IOneLineBallastZone;
                            if (zoneToPlace != null && zoneToPlace.Parent is IOneLineProcessor)
                            {
                                // First throws if none of the processor's ecosystem loops contains
                                // the zone, so the zone is expected to belong to one of them; the
                                // reference comparison with looptoPlace decides whether the same
                                // loop continues there.
                                if ((zoneToPlace.Parent as IOneLineProcessor).EcosystemLoops.First(ecos => ecos.Zones.Contains(GetObjectToDecorate(itemPlaced) as IOneLineBallastZone)) == looptoPlace)
                                {
                                    isLastOrSecondLastZone = true;
                                    message = VisualIdManager.GetManager().GetString(ReportQibixTextConstants.Std_OneLineReport_Info_ZoneIn2ndLastSect_, ReportUtilities.ReportCultureInfo);
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (pageList.Count > page.PageNumber)
                {
                    // last section case
                    itemPlaced = null;
                    // pageList is indexed by PageNumber itself, so with page numbers counting from
                    // 1 this reads the page after the current one, matching the PageNumber + 1
                    // passed to the message below; the Count check above keeps the index in range
                    // on the final page.
                    if (pageList[page.PageNumber].Sections.Count > 0)
                    {
                        for (int rowIndex = 0; rowIndex < NumberOfRowsInColumn; rowIndex++)
                        {
                            // Only the first column of the first section of the following page is
                            // examined, mirroring the section scan above.
                            itemPlaced = pageList[page.PageNumber].Sections[0].Columns[0].GetFirstOrDefaultOneLineItem(rowIndex);
                            if (itemPlaced != null)
                            {
                                var zoneToPlace = GetObjectToDecorate(itemPlaced) as IOneLineBallastZone;
                                if (zoneToPlace != null && zoneToPlace.Parent is IOneLineProcessor)
                                {
                                    if ((zoneToPlace.Parent as IOneLineProcessor).EcosystemLoops.First(ecos => ecos.Zones.Contains(GetObjectToDecorate(itemPlaced) as IOneLineBallastZone)) == looptoPlace)
                                    {
                                        isLastOrSecondLastZone = true;
                                        // The following page's number, PageNumber + 1, is passed
                                        // as the format argument of the localized text.
                                        message = VisualIdManager.GetManager().GetString(ReportQibixTextConstants.Std_OneLineReport_Info_ZoneIn10thPage_, ReportUtilities.ReportCultureInfo, page.PageNumber + 1);
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }

                // A line is added only when one of the scans found a matching zone; otherwise this
                // method leaves the page and the connection untouched.
                if (isLastOrSecondLastZone)
                {
                    // The line keeps the Y of pointsToZone[0] and runs to the fixed right-most X
                    // used for next-page references, so pointsToZone must hold at least one point;
                    // for example (3.0, 12.5) yields a segment to
                    // (RighMostPointForNextPageReference, 12.5).
                    var points = new List<Point>();
                    points.Add(pointsToZone[0]);
                    points.Add(new Point(OneLineDrawingConstants.RighMostPointForNextPageReference, pointsToZone[0].Y));

                    page.AddConnection(new ConnectionLinePhysicalPointsDecorator(
                        connectionLine,
                        points.AsReadOnly(),
                        ReferenceType.I,
                        ConnectionLineType.Horizontal)
                    );

                    // Swaps the placeholder label for whichever localized message the section or
                    // page scan chose.
                    connectionLine.AddTextReplacement("Output {##} - To Page {###}", message);
                }
            }
        }

        /// <summary>
        /// Maps a placed item to its ballast zone: a zone is returned as it is, a ballast interface
        /// or ELCD is mapped to its parent's parent when that is a zone, and anything else gives
        /// null. Callers treat null as no match.
        /// </summary>
        private static IOneLineItem GetObjectToDecorate(PhysicalPositionAwareDecorator obj)
        {
            IOneLineBallastZone zone = obj.ObjToDecorate as IOneLineBallastZone;

            if (zone == null)
            {
                if (obj.ObjToDecorate is IOneLineBallastInterface || obj.ObjToDecorate is IOneLineELCD)
                {
                    zone = obj.ObjToDecorate.Parent.Parent as IOneLineBallastZone;
                }
            }
            return zone;
        }

        /// <summary>
        /// Places the end of a downward line at the X of secondLastPoint with a smaller Y. Dashed
        /// lines drop by the fixed ESN loop 1 offset. Other lines drop by a base offset plus one
        /// SpaceBetweenTwoLoads for each active device after indexOfActiveCSD. For example, with 3
        /// active devices, index 0 adds 2 spaces and index 2 adds none.
        /// </summary>
        private static Point EndPointCalculatorForDownLine(IConnectionLine connectionLine, IOneLineControlStation controlStation, int indexOfActiveCSD, ref Point secondLastPoint)
        {
            var endPoint = new Point();
            if (connectionLine.LineType == LineType.Dashed)
            {
                endPoint = new Point(secondLastPoint.X, secondLastPoint.Y - OneLineDrawingConstants.ESNBallastLoop1VerticalOffset);
            }
            else
            {
                endPoint = new Point(secondLastPoint.X, secondLastPoint.Y - OneLineDrawingConstants.QSGLoopNumberBlockSecondLinkYOffset - (OneLineDrawingConstants.SpaceBetweenTwoLoads * (controlStation.ActiveControlStationDevices.Count - indexOfActiveCSD - 1)));

                // Adds a further drop of PicoRFSquigglyHeight when any device in the station,
                // active or not, is a Pico or 4-button shade type with a wireless sensor.
                if (controlStation.ControlStationDevices.Any(d => d.ControlStationDeviceType.IsPicoOrShade4Button() && d.OneLineSensor.IsWireLess))
                {
                    endPoint.Y -= OneLineDrawingConstants.PicoRFSquigglyHeight;
                }
            }
            return endPoint;
        }

        /// <summary>
        /// True only for a Pico station whose device at gangedIndex is active and wired;
        /// gangedIndex counts all devices, not only active ones, and must be in range.
        /// </summary>
        private static bool IsWiredPicoDevice(IOneLineControlStation controlStation, int gangedIndex)
        {
            return (controlStation.IsPico && controlStation.ControlStationDevices[gangedIndex].IsActive && controlStation.ControlStationDevices[gangedIndex].OneLineSensor.IsWireLess == false);
        }
        /// <summary>
        /// True for a non-pedestal Pico station that has at least one wireless device, whether
        /// active or not.
        /// </summary>
        private static bool IsControlStationContainingWirelessPico(IOneLineControlStation controlStation)
        {
            return controlStation.IsPico && !controlStation.IsPedestalPico && controlStation.ControlStationDevices.Any(CSD => CSD.OneLineSensor.IsWireLess);
        }

        /// <summary>
        /// True when the station is a Pico and every device has type CCBRL; with no devices at all,
        /// All passes, so only IsPico decides.
        /// </summary>
        private static bool IsCCBRLDevice(IOneLineControlStation controlStation)
        {
            return controlStation.IsPico && controlStation.ControlStationDevices.All(CSD => CSD.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.CCBRL);
        }
        /// <summary>
        /// This method caluculates the height from the top of the page till current row
        /// </summary>
        /// <param name="rowIndex">
        /// row index for which the height has to be calculated
        /// </param>
        /// <param name="sectionIndex">
        /// section index for calculating height to columns
        /// </param>
        /// <param name="columnIndex">
        /// column index in which the row is placed, this is required to find height of each row, as the all columns has different heights
        /// </param>
        /// <param name="page">
        /// page object that is being considered
        /// </param>
        /// <result>
        /// calculated value as double
        /// </result>
        internal static double GetHeightAboveCurrentRowAndSection(int rowIndex, int sectionIndex, int columnIndex, IPage page, IConnectionLine connectionLine)
        {
            // Measures downward from the page top: the full heights of all sections above, then
            // this section's header text height, then the rows above rowIndex in the given column,
            // then the ganged wired-Pico offset. For example, sections of 4 and 5, header 0.5 and
            // rows of 1 and 1.5 above row 2 give 12.0 before the ganged offset.
            var height = 0.0;
            for (int sectionCount = 0; sectionCount < sectionIndex; sectionCount++)
            {
                height += page.Sections[sectionCount].SectionHeight;
            }
            height += page.Sections[sectionIndex].GetMaxHeightOfMultiplierHeaderText();
            for (int rowCount = 0; rowCount < rowIndex; rowCount++)
            {
                // RowsHeightList is looked up by row key, so this column needs an entry for every
                // row above rowIndex.
                height += page.Sections[sectionIndex].Columns[columnIndex].RowsHeightList[rowCount];
            }
            // The ganged offset is nonzero only for a wired Pico destination, and it pushes the
            // height down by the device's place among the active devices.
            height += GetGangedOffsetForWiredPico(connectionLine, connectionLine.ToDestination);
            return height;
        }

        /// <summary>
        /// This method caluculates the height from the top of the page till the device row
        /// </summary>
        /// <param name="sectionIndex">
        /// section index for calculating height to columns
        /// </param>
        /// <param name="page">
        /// page object that is being considered
        /// </param>
        /// <result>
        /// calculated value as double
        /// </result>
        internal static double GetHeightAboveCurrentSection(int sectionIndex, IPage page, IConnectionLine connectionLine)
        {
            var height = 0.0;
            for (int sectionCount = 0; sectionCount < sectionIndex; sectionCount++)
            {
                height += page.Sections[sectionCount].SectionHeight;
            }
            height += page.Sections[sectionIndex].GetMaxHeightOfMultiplierHeaderText();

            // For each column, the heights of the first DeviceRowIndex entries in enumeration
            // order are summed, and the tallest column sets where the device row begins, so all
            // columns' devices line up below the deepest one.
            height += page.Sections[sectionIndex].Columns.Max(column => column.RowsHeightList.Take(OneLineDrawingConstants.DeviceRowIndex).Sum(kv => kv.Value));
            return height;
        }

        /// <summary>
        /// Returns a page Y coordinate. It subtracts three things from DPageTopLeftCellPointY: the
        /// heights of the sections above the destination, the tallest non-device-row height among
        /// the source's columns, and an ESN line offset.
        /// </summary>
        private static double GetVerticalOffsetForESN(ConnectionEndPointIndexes connectionEndPointIndexes, IPage page, double connectedToLoadWire, int columnsUsedBySource)
        {
            double verticalFactor = 0.0;
            // A load wire index below DeviceRowIndex - 1 takes the loop 1 offset and any other
            // index takes the loop 2 offset; -1 then overrides both with a fixed 0.24.
            double esnLineOffset = connectedToLoadWire < (OneLineDrawingConstants.DeviceRowIndex - 1) ?
                OneLineDrawingConstants.ESNBallastLoop1VerticalOffset : OneLineDrawingConstants.ESNBallastLoop2VerticalOffset;

            if (connectedToLoadWire == -1)
            {
                esnLineOffset = 0.24;
            }

            // get height of all sections above the device
            for (int sectionIndex = 0; sectionIndex < connectionEndPointIndexes.DestinationCellSectionIndexInPage; sectionIndex++)
            {
                verticalFactor += page.Sections[sectionIndex].SectionHeight;
            }

            // find the source columns maximum height above device
            double maxColumHeight = 0;
            // Only the first columnsUsedBySource columns are considered, and indexes beyond the
            // section's column count are skipped instead of throwing. Each column sums every row
            // height except the device row.
            for (int i = 0; i < columnsUsedBySource; i++)
            {
                if (page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns.Count > i)
                {
                    var height = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns[i].RowsHeightList.Where(kvPair => kvPair.Key != OneLineDrawingConstants.DeviceRowIndex).Sum(kv => kv.Value);

                    if (maxColumHeight < height)
                    {
                        maxColumHeight = height;
                    }
                }
            }
            verticalFactor += maxColumHeight;

            // Example: top Y 20, sections above totalling 6 and tallest column 3 give 11 minus the
            // ESN line offset.
            return OneLineDrawingConstants.DPageTopLeftCellPointY - verticalFactor - esnLineOffset;
        }

        /// <summary>
        /// Returns the Y of a section's device row. The first column with content in the device row
        /// supplies the Y, as its first item's insertion Y plus its vertical offset. Without such a
        /// column, a Y is derived from the section heights.
        /// </summary>
        private static double GetVerticalOffsetForSection(int sectionIndexOfDevice, IPage page)
        {
            double verticalOffSetFactor = 0.0;
            var firstColumn = page.Sections[sectionIndexOfDevice].Columns.FirstOrDefault(column => column.GetColumnContent(OneLineDrawingConstants.DeviceRowIndex) != null);
            if (firstColumn != null)
            {
                var deviceObj = firstColumn.GetColumnContent(OneLineDrawingConstants.DeviceRowIndex).First();
                verticalOffSetFactor = deviceObj.InsertionPoint.Y + deviceObj.VerticalOffsetFromInsertionPoint;
            }
            else
            {
                double factor = 0;
                for (int sectionIndex = 0; sectionIndex < sectionIndexOfDevice; sectionIndex++)
                {
                    factor += page.Sections[sectionIndex].SectionHeight;
                }

                // Without a device, this section's height less the margin between sections is
                // added to the sections above. Example: page top 20, sections above 6, this
                // section 4 and margin 0.5 give a factor of 9.5 and a Y of 10.5.
                factor += page.Sections[sectionIndexOfDevice].SectionHeight - OneLineDrawingConstants.MarginBetweenSections;
                verticalOffSetFactor = OneLineDrawingConstants.DPageTopLeftCellPointY - factor;
            }
            return verticalOffSetFactor;
        }

        /// <summary>
        /// Builds the four-point UpRight path for a companion fed from another page or section. The
        /// path runs horizontally from the left page insertion point, then a vertical leg reaches
        /// the destination row, then a horizontal leg ends at the device. It attaches either a
        /// from-section or a from-page reference text and returns a new decorator wrapping the
        /// resulting line.
        /// </summary>
        private static IConnectionLine DecorateCompanionFromNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, int numberOfCompanionConnections, bool isEmptyText, bool isConnFromPreviousSection, int sectionNumber)
        {
            var points = new List<Point>();
            int columnTo = 0;
            var hOffSetFromEpt = OneLineDrawingConstants.ToPageInsertionLoadWire;

            var connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);
            // The destination is either the companion itself or an item whose parent is the
            // companion, and the load wire factor below is computed from that companion.
            var destinationLoad = connectionLine.ToDestination as IOneLineCompanion;

            if (destinationLoad == null)
            {
                destinationLoad = connectionLine.ToDestination.Parent as IOneLineCompanion;
            }

            var sourceObj = connectionLine.FromSource;
            var destinationObj = connectionLine.ToDestination;
            var horizontalPlotFactor = DSizeDrawingHelper.GetHorizontalLoadWireFactor(destinationLoad, sourceObj) - OneLineDrawingConstants.FirstLoadWire;
            horizontalPlotFactor = DSizeDrawingHelper.GetHorizontalLoadWireFactor(destinationLoad, sourceObj) - OneLineDrawingConstants.FirstLoadWire;

            // The destination's parent must be a OneLineControlStationDevice. Each GangPosition
            // step lowers the companion factor by CompanionFromPageOffset, so each ganged device's
            // feed gets its own height; for example, position 2 subtracts the offset twice.
            var controlStationGangedPosition = (destinationObj.Parent as OneLineControlStationDevice).GangPosition;
            var companionfactor = OneLineDrawingConstants.CompanionVerticalFactorFronSection - (controlStationGangedPosition * OneLineDrawingConstants.CompanionFromPageOffset);

            var verticalOffSet = GetVerticalOffsetForSection(connectionEndPointIndexes.DestinationCellSectionIndexInPage, page) + companionfactor;

            // to find the points if the interface or ELCD is placed in the column for calculating points correctly
            if (NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage) > 0)
            {
                // With extra interface or ELCD columns before the destination, the vertical leg is
                // computed one column to the left, and the end point uses the interface horizontal
                // offset instead of ToPageInsertionLoadWire.
                columnTo = 1;
                hOffSetFromEpt = OneLineDrawingConstants.HorizontalOffsetForLoadWithInterface;
            }

            // The X comes from the source row in the destination column at the load-wire factor,
            // and the Y is then replaced by the section offset, so the first leg sits at the
            // companion height.
            var secondPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage - columnTo, horizontalPlotFactor, companionfactor, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page);
            secondPoint.Y = verticalOffSet;

            // Starts at the left page insertion X, shifted by the page margin, at the second
            // point's Y, which makes the first leg horizontal.
            var firstPoint = new Point(OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), secondPoint.Y);

            var thirdPoint = ConnectionPointCalculator.GetPhysicalPoint(
                            connectionEndPointIndexes.DestinationCellRowIndexInPage,
                            connectionEndPointIndexes.DestinationCellColumnIndexInPage - columnTo,
                            horizontalPlotFactor,
                            0,
                            connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                            page);

            var fourthPoint = ConnectionPointCalculator.GetPhysicalPoint(
                            connectionEndPointIndexes.DestinationCellRowIndexInPage,
                            connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                            hOffSetFromEpt,
                            0,
                            connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                            page);

            // Copying the fourth point's Y onto the third keeps the last leg horizontal. The third
            // point keeps the load-wire X and the fourth uses the destination column's end X.
            thirdPoint.Y = fourthPoint.Y;

            points.Add(firstPoint);
            points.Add(secondPoint);
            points.Add(thirdPoint);
            points.Add(fourthPoint);

            // Only lines to a ganged position above 0 have their points adjusted, and this happens
            // before the list is wrapped read-only.
            if (connectionLine.ToGanagedIndex > 0)
            {
                AdjustConnectionLineForGangedItems(points);
            }

            // A connection from the previous section gets a section reference with the
            // from-previous-page text, or empty text when isEmptyText is set. Otherwise
            // AddFromPageReference may return a different line, and the decorator below wraps
            // whichever line results.
            if (isConnFromPreviousSection)
            {

                string messgae = isEmptyText ? string.Empty : VisualIdManager.GetManager().GetString(ReportQibixTextConstants.Std_OneLineReport_Cell_FromPrevPage_, ReportUtilities.ReportCultureInfo);
                AddToSectionReference(connectionLine, "From Page ###", messgae);

            }
            else
            {
                connectionLine = AddFromPageReference(pageList, connectionLine, isEmptyText);
            }

            return new ConnectionLinePhysicalPointsDecorator(
                          connectionLine,
                          points.AsReadOnly(),
                          ReferenceType.T,
                          ConnectionLineType.UpRight);
        }

        /// <summary>
        /// Returns zero unless the destination is a Pico control station whose first active device
        /// is wired. The offset is then the ToGanagedIndex device's index among the active devices
        /// times SpaceBetweenTwoLoads; for example, all devices active and ToGanagedIndex 2 give
        /// two spaces. At least one active device must exist.
        /// </summary>
        private static double GetGangedOffsetForWiredPico(IConnectionLine connectionLine, IOneLineItem destinationLoad)
        {
            double gangedOffset = 0.0;
            var controlStation = destinationLoad as IOneLineControlStation;
            if (controlStation != null && controlStation.IsPico && !controlStation.ActiveControlStationDevices[0].OneLineSensor.IsWireLess)
            {
                gangedOffset = controlStation.ActiveControlStationDevices.IndexOf(controlStation.ControlStationDevices[connectionLine.ToGanagedIndex]) * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }
            return gangedOffset;
        }

        /// <summary>
        /// Chooses a horizontal offset from the line shape and destination. It returns 0 when the
        /// destination is not a control station or the line type is not one of the three handled.
        /// Pedestal Picos grow linearly with ToGanagedIndex, while other stations add the
        /// ganged-Pico base offset.
        /// </summary>
        private static double GetRightXOffsetPointForConnectionLineEndingWithRightDown(ConnectionLineType connectionLineType, IConnectionLine connectionLine)
        {
            double point = 0.0;
            var controlStation = connectionLine.ToDestination as IOneLineControlStation;
            switch (connectionLineType)
            {
                case ConnectionLineType.UpRightDown:
                    if (controlStation != null)
                    {
                        // A KiwHPS standalone power pack source selects the Kiwi-named constants;
                        // any other source uses the general ones.
                        if (connectionLine.FromSource is IOneLineStandalonePowerPack && (connectionLine.FromSource as IOneLineStandalonePowerPack).OneLineItemType == OneLineItemType.KiwHPS)
                        {
                            if (controlStation.IsPedestalPico)
                            {
                                point = OneLineDrawingConstants.UpRightDownHorizontalFactorKiwiForPedestal + (connectionLine.ToGanagedIndex * OneLineDrawingConstants.UpRightDownVerticalFactor);
                            }
                            else
                            {
                                point = OneLineDrawingConstants.UpRightDownHorizontalFactorForKiwi + GetBasePointOffsetForGangedPicos(connectionLine, controlStation);
                            }
                        }
                        else
                        {
                            if (controlStation.IsPedestalPico)
                            {
                                point = OneLineDrawingConstants.UpRightDownHorizontalFactorForPedestal + (connectionLine.ToGanagedIndex * OneLineDrawingConstants.UpRightDownVerticalFactor);
                            }
                            else
                            {
                                point = OneLineDrawingConstants.UpRightDownHorizontalFactor + GetBasePointOffsetForGangedPicos(connectionLine, controlStation);
                            }
                        }
                    }
                    break;

                case ConnectionLineType.RightUpRightDown:
                    if (controlStation != null)
                    {
                        if (controlStation.IsPedestalPico)
                        {
                            point = OneLineDrawingConstants.HorizontalOffsetForGangedPico + (connectionLine.ToGanagedIndex * OneLineDrawingConstants.UpRightDownVerticalFactor);
                        }
                        else
                        {
                            point = OneLineDrawingConstants.VerticalSeperationBetweenitemsForProcessor + GetBasePointOffsetForGangedPicos(connectionLine, controlStation);
                        }
                    }
                    break;

                case ConnectionLineType.UpRightUpRightDown:
                    if (controlStation != null)
                    {
                        point = OneLineDrawingConstants.ESNSensorOffsetForNextSection + GetBasePointOffsetForGangedPicos(connectionLine, controlStation);
                    }
                    break;
            }
            return point;
        }

        /// <summary>
        /// Mirrors a device's position among the active devices. Its active index is looked up in
        /// the reversed active list, and that device's index among all devices sets the base
        /// offset. Example: active devices at positions 0, 1 and 3 with ToGanagedIndex 0 map to
        /// position 3, giving 3 times UpRightDownVerticalFactor, while ToGanagedIndex 1 maps to
        /// position 1.
        /// </summary>
        private static double GetBasePointOffsetForGangedPicos(IConnectionLine connectionLine, IOneLineControlStation controlStation)
        {
            var ganagedIndex = controlStation.ActiveControlStationDevices.ToList().IndexOf(controlStation.ControlStationDevices[connectionLine.ToGanagedIndex]);
            // AsEnumerable makes Reverse the LINQ version, which yields a reversed sequence and
            // leaves the station's own list order unchanged.
            var sourceGangedIndex = controlStation.ControlStationDevices.IndexOf(controlStation.ActiveControlStationDevices.AsEnumerable().Reverse().ToList()[ganagedIndex]);
            var horizontalFactor = DSizeDrawingHelper.GetHorizontalLoadWireFactor(controlStation, connectionLine.FromSource);
            var verticalFactor = sourceGangedIndex * OneLineDrawingConstants.UpRightDownVerticalFactor;

            // For wired stations, the offset is reduced by SpaceBetweenTwoLoads for each step of
            // the intermediate load wire plus the active index, less GangedPicosHorizontalFactor.
            if (controlStation.ActiveControlStationDevices[0].OneLineSensor.IsWireLess == false)
            {
                var sensorTakingCurrentLoadWire = GetIntermediateLoadWireForSensors(horizontalFactor, controlStation, connectionLine.FromSource) + ganagedIndex - OneLineDrawingConstants.GangedPicosHorizontalFactor;
                verticalFactor -= OneLineDrawingConstants.SpaceBetweenTwoLoads * sensorTakingCurrentLoadWire;
            }
            return verticalFactor;
        }
    }
}
