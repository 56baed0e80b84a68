/*
 * Builds the point lists and decorated connection lines that a one-line wiring report draws, and
 * finds which page or section holds a grid column. A shade power panel connection begins at a
 * start point with an optional QP4 detour. It then moves forward column by column, tracked by the
 * ref counters connectionsPlacedTillColumn and relativeDestinationColumnIndex. When the
 * destination column lies beyond the current section, two decorated lines are added: one ends at a
 * page-reference cell and the other runs from the panel to the edge of the section. The T-tap and
 * sensor decorators wrap an existing line in a ConnectionLinePhysicalPointsDecorator with a
 * reference type and text replacements. Several methods change caller-owned point lists in place,
 * so callers must read those lists only after these calls return.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows.Media;
using System.Linq;
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{

    public static partial class DSizeConnectionHelper2
    {
        /// <summary>
        /// Gets the panel start point from GetStartPoint, with the index passed as the destination
        /// reference, and appends it to points. For a QP4 panel, two detour points are appended
        /// before it, so the path runs detour, detour, start.
        /// </summary>
        private static Point AddShadePowerPanelStartPoint(ConnectionEndPointIndexes connectionEndPoints, IOneLineItem oneLineShadePowerPanel, IOneLineItem destinationItem, int index, List<Point> points, IPage page)
        {
            var destinationReference = (double)index;
            var sourcePoint = GetStartPoint(oneLineShadePowerPanel, destinationItem, connectionEndPoints, ref destinationReference, page, 0, false);
            if (oneLineShadePowerPanel is IOneLineShadePowerPanel shadePowerPanel && shadePowerPanel.IsShadePowerPanelOfQP4)
            {
                const double xOffset = 1.115;
                const double yOffset = 1.17;
                // The QP4 anchor is taken one column left of the source cell, shifted right by
                // index*1.115 and down by 1.17, so each index gets its own vertical position; only
                // its Y replaces the start point's Y.
                var sourceQP4 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPoints.SourceCellRowIndexInPage, connectionEndPoints.SourceCellColumnIndexInPage - 1, index * xOffset, yOffset, connectionEndPoints.SourceCellSectionIndexInPage, page);
                sourcePoint.Y = sourceQP4.Y;
                // Example: index 1 puts this point exactly on the start point; index 3 lifts it by
                // 0.1.
                Point qpIntermediatePoint1 = new(sourcePoint.X, sourcePoint.Y - ((index - 1) * 0.05));
                // Each further index moves the horizontal detour left by QP4HorizonatalOffset: for
                // index 3 the X is the anchor X + QP4HorizonatalFactor - 2*QP4HorizonatalOffset.
                Point qpIntermediatePoint2 = new(sourceQP4.X + OneLineDrawingConstants.QP4HorizonatalFactor - ((index - 1) * OneLineDrawingConstants.QP4HorizonatalOffset), qpIntermediatePoint1.Y);
                points.Add(qpIntermediatePoint2);
                points.Add(qpIntermediatePoint1);
            }
            points.Add(sourcePoint);
            return sourcePoint;
        }

        ///<summary>
        ///Method to calculate Textwidth.
        ///</summary>
        public static double GetTextWidth(string text)
        {
            // The width comes from FormattedText with a fixed Arial Unicode MS typeface, size 12
            // and pixelsPerDip 1, so it depends only on the text and the current culture; the
            // brush colour has no effect on width.
            var formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface(new FontFamily("Arial Unicode MS"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 12, new SolidColorBrush(Colors.White), 1);
            return formattedText.Width;
        }


        ///<summary>
        ///Method to add the shade power panelconnection in the different column
        ///</summary>
        private static void AddShadePowerPanelConnectionToDestinationColumn(ReadOnlyCollection<IPage> pageList, IConnectionLine connectionLine, IPage destinationPage, IPage sourcePage, ConnectionEndPointIndexes connectionEndPoints, List<Point> points, ref List<Point> intermediatePoints, ref bool needsNextPageReference, int destinationColumn, int currentReferenceCount, int currentIndex, Point rightPoint, ref Point intermediatePoint, ref int connectionsPlacedTillColumn, ref int relativeDestinationColumnIndex, PageSection destinationSection)
        {
            // The ref parameter is copied to a local because C# lambdas cannot capture ref
            // parameters.
            int connectionsPlacedTillColumnTemp= connectionsPlacedTillColumn;
            // First throws if no page or section holds the current column, so the counter must
            // always point at a column that exists in the grid.
            var nextPage = pageList.First(page => page.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumnTemp));
            var nextPageNumberIndex = pageList.IndexOf(nextPage);
            var nextPageSectionPair = nextPage.Sections.First(section => section.Value.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumnTemp));
            var nextPageSection = nextPageSectionPair.Value;
            var nextPageSectionKey = nextPageSectionPair.Key;
            // A reference is needed when the target column (placed + relative) is outside the
            // section of the current column. Example: section columns 10..14, placed 12, relative
            // 4, target 16 is not in the section, so the value is true.
            needsNextPageReference = !nextPageSection.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumn + relativeDestinationColumnIndex);
            if (needsNextPageReference)
            {
                int fromPageReferenceColumn;
                var temp = nextPageSection.ColumnIndexesFromGrid.Last() - connectionsPlacedTillColumn;
                temp = temp < 0 ? 0 : temp;
                PageSection headerPage;
                // The header section is the following section on the same page if one exists;
                // otherwise it is section 0 of the next page in the list.
                if (nextPage.Sections.ContainsKey(nextPageSectionKey + 1))
                {
                    fromPageReferenceColumn = nextPage.Sections[nextPageSectionKey + 1].ColumnIndexesFromGrid.First();
                    headerPage = nextPage.Sections[nextPageSectionKey + 1];
                }
                else
                {
                    fromPageReferenceColumn = pageList[nextPageNumberIndex + 1].Sections[0].ColumnIndexesFromGrid.First();
                    headerPage = pageList[nextPageNumberIndex + 1].Sections[0];
                }
                bool addForCurrentPage = false;
                // Page labels are attached to this line only when the reference count reached
                // NumberOfRowsToPlotDevice and the target column is exactly the first column of
                // the header section.
                if (currentReferenceCount == OneLineDrawingConstants.NumberOfRowsToPlotDevice && headerPage.ColumnIndexesFromGrid.First() == connectionsPlacedTillColumn + relativeDestinationColumnIndex)
                {
                    // Attach next page reference to the Device Cell
                    if (nextPage.PageSizeType == PageSizeType.D)
                    {
                        // On a D-size page the continuation stays on the same page unless this is
                        // its last section, so generic next/previous labels are used there;
                        // otherwise the labels carry page numbers N+1 and N.
                        if (nextPage.Sections.Last().Value != nextPageSection)
                        {
                            connectionLine.AddTextReplacement("To Page ###", VisualIdManager.GetManager().GetString(I18NStringKey.NextPage, ReportUtilities.ReportCultureInfo), true);
                            connectionLine.AddTextReplacement("From Page ###", VisualIdManager.GetManager().GetString(I18NStringKey.PreviousPage, ReportUtilities.ReportCultureInfo), true);
                        }
                        else
                        {
                            connectionLine.AddTextReplacement("To Page ###", VisualIdManager.GetManager().GetString(I18NStringKey.ToPage, ReportUtilities.ReportCultureInfo, (nextPage.PageNumber + 1).ToString()), true);
                            connectionLine.AddTextReplacement("From Page ###", VisualIdManager.GetManager().GetString(I18NStringKey.FromPage, ReportUtilities.ReportCultureInfo, nextPage.PageNumber.ToString()), true);
                        }
                    }
                    else
                    {
                        connectionLine.AddTextReplacement("To Page ###", VisualIdManager.GetManager().GetString(I18NStringKey.ToPage, ReportUtilities.ReportCultureInfo, (nextPage.PageNumber + 1).ToString()), true);
                        connectionLine.AddTextReplacement("From Page ###", VisualIdManager.GetManager().GetString(I18NStringKey.FromPage, ReportUtilities.ReportCultureInfo, nextPage.PageNumber.ToString()), true);
                    }
                    addForCurrentPage=true;
                }

                // Intermediate Points of the line which connect shade power panel to the reference generated on the next page
                List<Point> tempPoints = new List<Point>();
                // The section key is found by comparing section values; if none matches,
                // FirstOrDefault yields the default key 0.
                var sectionIndex = destinationSection.Page.Sections.FirstOrDefault(kv => kv.Value == destinationSection).Key;
                var verticalOffSet = GetVerticalOffsetForSection(sectionIndex, destinationSection.Page) + (currentIndex + 7) * OneLineDrawingConstants.MarginBetweenSensors;
                var l1 = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, 0, 0, currentIndex + 7, sectionIndex, destinationSection.Page);
                Point firstIntermediatePoint, secondIntermediatePoint;
                // On D-size pages the Y is replaced by the sensor-row offset; other sizes keep the
                // device-row Y and use the letter-size offsets instead.
                if (PageSizeType == PageSizeType.D)
                {
                    l1.Y = verticalOffSet;
                    firstIntermediatePoint = new(l1.X - OneLineDrawingConstants.ShadePowerPanelFromPageXOffSet, l1.Y);
                    secondIntermediatePoint = new(firstIntermediatePoint.X + 0.7, firstIntermediatePoint.Y); //0.7 added for adding NextPage and previous page text.Otherwise it wont fit in line
                }
                else
                {
                    firstIntermediatePoint = new(l1.X - OneLineDrawingConstants.ShadePowerPanelFromPage1XOffSetLetterSize, l1.Y + OneLineDrawingConstants.ShadePowerPanelFromPage1YOffSetLetterSize);
                    secondIntermediatePoint = new(firstIntermediatePoint.X + OneLineDrawingConstants.ShadePowerPanelFromPage2XOffSetLetterSize, firstIntermediatePoint.Y);
                }
                tempPoints.Add(firstIntermediatePoint);
                tempPoints.Add(secondIntermediatePoint);

               // The caller's intermediate list now refers to tempPoints, so the points appended
               // at the end of this method extend this list.
               intermediatePoint = secondIntermediatePoint;
                intermediatePoints = tempPoints;

                // The order is fixed: Next_Page_Circle when labels were attached above, otherwise
                // Previous_Page_Circle when the destination has index 0 in its output's drawing
                // items, otherwise QSLinkDevice.
                ReferenceType deviceReferenceCellType = ReferenceType.QSLinkDevice;
                if (addForCurrentPage)
                {
                    deviceReferenceCellType = ReferenceType.Next_Page_Circle;
                }
                else if ((connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation ? ((IOneLineControlStation)connectionLine.ToDestination).ControlStationDevices.First(csd => csd.IsActive && csd.PowerSupplyOutputAssignedTo != null) : connectionLine.ToDestination).PowerSupplyOutputAssignedTo.OneLinePowerDrawingItems.IndexOf(connectionLine.ToDestination) == 0)
                {
                    deviceReferenceCellType = ReferenceType.Previous_Page_Circle;
                }

                IConnectionLine newConnectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, tempPoints.AsReadOnly(), deviceReferenceCellType, ConnectionLineType.Horizontal);
                // The reference line goes on the page that holds the header section, which matches
                // the choice made at the top of the reference branch.
                if (nextPage.Sections.ContainsKey(nextPageSectionKey + 1))
                {
                    nextPage.AddConnection(newConnectionLine);
                }
                else
                {
                    pageList[nextPageNumberIndex + 1].AddConnection(newConnectionLine);
                }

                // The second line starts from the caller's points, runs to rightPoint and then
                // extends one unit further right.
                var tempPoints2 = new List<Point>();
                tempPoints2.AddRange(points);
                tempPoints2.Add(rightPoint);
                var lastPointOnPage = new Point(rightPoint.X + 1, rightPoint.Y);
                tempPoints2.Add(lastPointOnPage);
                // Add the reference on the next page.
                var nextPageStartPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, nextPageSection.ColumnIndexesFromGrid.Last() - nextPageSection.ColumnIndexesFromGrid.First(), 0, 0, nextPageSectionKey, nextPage);
                var secondLastPointOnPage = new Point(nextPageStartPoint.X + 1, rightPoint.Y);
                // The point is added only if it lies further right, so the line never turns back
                // to the left.
                if (secondLastPointOnPage.X > tempPoints2.Last().X)
                {
                    tempPoints2.Add(secondLastPointOnPage);
                }

                // Same reference choice as above, but with the non-circle types for the end at the
                // panel side.
                ReferenceType fromReferenceCellType = ReferenceType.QSLinkDevice;
                if (addForCurrentPage)
                {
                    fromReferenceCellType = ReferenceType.Next_Page;
                }
                else if ((connectionLine.ToDestination.OneLineItemType == OneLineItemType.ControlStation ? ((IOneLineControlStation)connectionLine.ToDestination).ControlStationDevices.First(csd => csd.IsActive && csd.PowerSupplyOutputAssignedTo != null) : connectionLine.ToDestination).PowerSupplyOutputAssignedTo.OneLinePowerDrawingItems.IndexOf(connectionLine.ToDestination) == 0)
                {
                    fromReferenceCellType = ReferenceType.PreviousPage;
                }

                IConnectionLine newConnectionLine2 = new ConnectionLinePhysicalPointsDecorator(connectionLine, tempPoints2.AsReadOnly(), fromReferenceCellType, ConnectionLineType.Horizontal);
                nextPage.AddConnection(newConnectionLine2);
                // Moves to the header column while keeping the target the same. Example: placed
                // 12, relative 10, header column 15 gives relative 7 and placed 15, so the target
                // stays 22.
                relativeDestinationColumnIndex = relativeDestinationColumnIndex - (fromPageReferenceColumn - connectionsPlacedTillColumn);
                connectionsPlacedTillColumn = fromPageReferenceColumn;
                // Page and section are looked up again for the new column, so the step below works
                // on the continuation section.
                nextPage = pageList.First(page => page.ColumnIndexesFromGrid.Contains(fromPageReferenceColumn));
                nextPageNumberIndex = pageList.IndexOf(nextPage);
                nextPageSectionPair= nextPage.Sections.First(section => section.Value.ColumnIndexesFromGrid.Contains(fromPageReferenceColumn));
                nextPageSection = nextPageSectionPair.Value;
                nextPageSectionKey = nextPageSectionPair.Key;
            }
            // Remaining columns are advanced within the current section only, either to the target
            // or to the section's last column. Example: section 15..19, placed 15, relative 7
            // moves by 4 to 19 and leaves 3.
            if (relativeDestinationColumnIndex > 0)
            {
                int temp = 0;
                if (nextPageSection.ColumnIndexesFromGrid.Contains(connectionsPlacedTillColumn + relativeDestinationColumnIndex))
                {
                    temp = relativeDestinationColumnIndex;
                }
                else
                {
                    temp = nextPageSection.ColumnIndexesFromGrid.Last() - connectionsPlacedTillColumn;
                }

                connectionsPlacedTillColumn = connectionsPlacedTillColumn + temp;
                relativeDestinationColumnIndex = relativeDestinationColumnIndex - temp;
                // IndexOf turns the absolute grid column into its position inside the section,
                // which is what GetPhysicalPoint expects.
                var lastIntermediatePoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, nextPageSection.ColumnIndexesFromGrid.IndexOf(connectionsPlacedTillColumn), 0, 0, nextPageSectionKey, nextPage);
                // The new point sits half a unit left of that column's device cell and keeps the
                // current line height, so the wire stays horizontal.
                var intermediatePoint1 = new Point(lastIntermediatePoint.X - .5, intermediatePoint.Y);
                intermediatePoints.Add(intermediatePoint1);
                intermediatePoint = intermediatePoint1;
            }
        }

        /// <summary>
        /// Gets the section index to use when drawing the reference in one page only.
        /// </summary>
        /// <param name="currentColumnIndexReport">Destination column to be checked.</param>
        /// <param name="destinationPage">The destination page.</param>
        /// <param name="sourcePage">The source page.</param>
        /// <param name="currentPage">The page where the reference will be drawn.</param>
        /// <param name="pageToCheck">The page where currentColumnIndexReport will be searched for.</param>
        /// <param name="pageList">The list of pages in the current report.</param>
        /// <returns>The section index where the destination column is at.</returns>
        private static int GetSectionIndexForDestinationItemConnectedToShadePowerSupplyPanel(int currentColumnIndexReport, IPage destinationPage, IPage sourcePage, IPage currentPage, ref IPage pageToCheck, ReadOnlyCollection<IPage> pageList)
        {
            // Pages are searched in order: destination page, then source page, then the current
            // page.
            var sectionForCurrentColumnIndexReport = destinationPage.Sections.FirstOrDefault(section => section.Value.ColumnIndexesFromGrid.Contains(currentColumnIndexReport));
            if (sectionForCurrentColumnIndexReport.Value == null)
            {
                sectionForCurrentColumnIndexReport = sourcePage.Sections.FirstOrDefault(section => section.Value.ColumnIndexesFromGrid.Contains(currentColumnIndexReport));
                if (sectionForCurrentColumnIndexReport.Value == null)
                {
                    sectionForCurrentColumnIndexReport = currentPage.Sections.FirstOrDefault(section => section.Value.ColumnIndexesFromGrid.Contains(currentColumnIndexReport));
                    // Only pages numbered at or after the source page are scanned, and pageToCheck
                    // becomes the first one that holds the column; otherwise it is left as given.
                    foreach (var page in pageList.Where(p => p.PageNumber >= sourcePage.PageNumber))
                    {
                        if (page.ColumnIndexesFromGrid.Contains(currentColumnIndexReport))
                        {
                            pageToCheck = page;
                            break;
                        }
                    }
                }
                else
                {
                    // pageToCheck changes only in the fallback paths; a column found on the
                    // destination page leaves it as given.
                    pageToCheck = sourcePage;
                }
            }

            // If no section matched, the default key 0 is returned.
            return sectionForCurrentColumnIndexReport.Key;
        }

        /// <summary>
        /// Gets the section number of a specified column.
        /// </summary>
        /// <param name="page">The current page.</param>
        /// <param name="columnNumber">The column number to get the section from.</param>
        /// <returns>The section where the column is at.</returns>
        private static int GetSectionNumberOfColumn(IPage page, int columnNumber)
        {
            // A column found in no section returns the default key 0, which looks the same as
            // section 0.
            return page.Sections.Where(currentSection => currentSection.Value.ColumnIndexesFromGrid.IndexOf(columnNumber) >= 0).FirstOrDefault().Key;
        }

        /// <summary>
        /// Gets the page of a specified column.
        /// </summary>
        /// <param name="pageList">Page List.</param>
        /// <param name="columnNumber">The column number to get the page from.</param>
        /// <returns>The page where the column is at.</returns>
        private static IPage GetPageOfColumn(ReadOnlyCollection<IPage> pageList, int columnNumber)
        {
            // Returns null when no page lists the column.
            return pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(columnNumber) >= 0).FirstOrDefault();
        }

        /// <summary>
        /// Attach a text to the cell indicating that the load is a T-tap.
        /// </summary>
        /// <param name="pageReferenceType">The type of cell to attach the text to.</param>
        /// <param name="points">The points that will compose the connection line.</param>
        /// <param name="qsLinkConnection">The connection for which the text will be attached.</param>
        /// <param name="page">The current page.</param>
        /// <param name="sourceAddress">Essentially the text to be added to newConnectionLine.DestinationText</param>
        /// <returns>The connection line containing the T-tap text.</returns>
        public static IConnectionLine DecorateTTapConnectionLine(ReferenceType pageReferenceType, List<Point> points, IConnectionLine qsLinkConnection, IPage page,string sourceAddress)
        {
            // Both ends start at the last point; all earlier points are dropped when the list is
            // rebuilt below.
            var l1 = points.First();
            var l2 = points.Last();
            l1 = l2;
            var footControlStationOnTaps = qsLinkConnection.ToDestination as IOneLineControlStation;
            var device = (IOneLineDevice)qsLinkConnection.FromSource;
            var labelOffset = 0.14; // Distance between T# and t1/2 and t1 sign.
            if (footControlStationOnTaps != null && pageReferenceType != ReferenceType.QSLinkDevice)
            {
                // The gang position is the index of the last device that has a link position.
                var gangPosition = footControlStationOnTaps.ControlStationDevices.IndexOf(footControlStationOnTaps.ControlStationDevices.Where(device => device.PositionOnLink != -1).LastOrDefault());
                var sliderDevice = footControlStationOnTaps.ControlStationDevices[0] as IOneLineSliderControlStationDevice;
                if (sliderDevice != null && gangPosition > 0)
                {
                    // A slider takes more than one gang, so its extra gangs are added when there
                    // are later positioned devices. Example: last positioned index 2 with a 2-gang
                    // slider gives 3, and then 4 after the increment below.
                    gangPosition += sliderDevice.NumberOfGangsTakenByQSSlider - 1;
                }

                gangPosition++;
                // Each gang moves the left end by DistanceBetweenTTapControlStation, plus a fixed
                // TTapControlStationFactor.
                l1.X = l2.X - (OneLineDrawingConstants.DistanceBetweenTTapControlStation * gangPosition) - OneLineDrawingConstants.TTapControlStationFactor;
            }
            else if (pageReferenceType == ReferenceType.QSLinkDevice)
            {
                l1 = l2;
            }
            else
            {
                // Any other destination gets a fixed-length horizontal wire that ends at the last
                // point.
                l1.X -= OneLineDrawingConstants.HorizontalLoadWireForTTap;
            }

            // The caller's list is rewritten in place to exactly two points, left end first.
            points.Clear();
            points.Add(l1);
            points.Add(l2);

            var wireLegend = GetWireLegend(qsLinkConnection);
            // The legend is placed labelOffset to the right of the left end, at the same height,
            // and shows the device's link number.
            wireLegend.Location = new Point(l1.X + labelOffset, l1.Y);
            wireLegend.Description = device.Link.LinkNumber;

            IConnectionLine newConnectionLine = new ConnectionLinePhysicalPointsDecorator(qsLinkConnection, points.AsReadOnly(), pageReferenceType, ConnectionLineType.Horizontal);
            var tLink = qsLinkConnection.FromSource as IOneLineTLink;
            // The T-link records its reference number and page, which the "{T}" text below then
            // shows.
            tLink.TLinkNumber = qsLinkConnection.ReferenceNumber;
            tLink.ReferencePageNumber = page.PageNumber;

            newConnectionLine.AddTextReplacement("{T}", "T" + tLink.TLinkNumber);
            newConnectionLine.AddTextReplacement("TEXT UP", wireLegend.Description, true);
            newConnectionLine.AddTextReplacement("TEXT BOTTOM", sourceAddress, true);

            return newConnectionLine;
        }

        /// <summary>
        /// Returns the last used column, stepping back one when the column before it already has an
        /// interface placed. Example: last used 5 with column 4 holding an interface gives 4; index
        /// 0 never steps back.
        /// </summary>
        public static int GetIndexForInsertionPoint(PageSection pageSection)
        {
            var index = pageSection.IndexOfLastUsedColumn;
            if (index > 0 && pageSection.Columns[index - 1].IsInterfacePlaced)
            {
                index = pageSection.IndexOfLastUsedColumn - 1;
            }

            return index;
        }

        /// <summary>
        /// Decorates the connection line, adding the device information over the connection line. Only applies to ndimmer and switch.
        /// </summary>
        /// <param name="connectionLine">The existing connection line.</param>
        /// <param name="points">The points that will compose the connection line.</param>
        /// <returns>A new connection line containing additional information about the device.</returns>
        internal static IConnectionLine AddDeviceInformationOverConnectionLineForStandaloneDimmerAndSwitch(IConnectionLine connectionLine, List<Point> points)
        {
            IConnectionLine newConnectionLineWithPointsAdded = null;
            // Returns null unless a standalone dimmer or switch feeds a sensor and its control
            // station has more than one device.
            if (HorizontalAndVerticalLoadWiresCalculator.IsStandaloneDimmerOrSwitch(connectionLine.FromSource) && connectionLine.ToDestination.OneLineItemType == OneLineItemType.Sensor)
            {
                var parentControlStation = connectionLine.FromSource as OneLineControlStation;
                if (parentControlStation.ControlStationDevices.Count > 1)
                {
                    // The label number is the 1-based position of the sensor's first connected
                    // device. Example: a device at index 1 is labelled with 2.
                    var controlStationDeviceIndex = parentControlStation.ControlStationDevices.IndexOf((connectionLine.ToDestination as IOneLineSensor).DevicesConnectedTo[0] as IOneLineControlStationDevice) + 1;
                    newConnectionLineWithPointsAdded = new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.DimmerSwitchLink, ConnectionLineType.Horizontal);
                    newConnectionLineWithPointsAdded.AddTextReplacement("To {Model #}", VisualIdManager.GetManager().GetString(I18NStringKey.Model, ReportUtilities.ReportCultureInfo) + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Symbol_NumberAbbr, ReportUtilities.ReportCultureInfo) + " " + controlStationDeviceIndex);
                }
            }

            return newConnectionLineWithPointsAdded;
        }

        /// <summary>
        /// Decorates the connection line, adding the destination's input number over the connection line.
        /// </summary>
        /// <param name="connectionLine">The existing connection line.</param>
        /// <param name="points">The points that will compose the connection line.</param>
        /// <param name="firstIndex">First index to be moved.</param>
        /// <param name="secondIndex">Second index to be moved.</param>
        /// <returns>A new connection line containing additional information about the sensor's input number.</returns>
        internal static IConnectionLine DecorateConnectionLineWithSensorInputNumber(IConnectionLine connectionLine, List<Point> points, int firstIndex, int secondIndex)
        {
            IConnectionLine newConnectionLineWithPointsAdded = null;
            // Returns null when the source or the sensor does not support input numbers.
            if (DoesSupportSensorInputNumber(connectionLine.FromSource) && IsSensorSupportedForInputNumber(connectionLine.ToDestination))
            {
                // When NeedPointsToUpdate allows it, the two given points are moved left by
                // SensorInputNumberLineOffset in the caller's own list before it is wrapped.
                if (NeedPointsToUpdate(firstIndex, secondIndex))
                {
                    points[firstIndex] = new Point(points[firstIndex].X - OneLineDrawingConstants.SensorInputNumberLineOffset, points[firstIndex].Y);
                    points[secondIndex] = new Point(points[secondIndex].X - OneLineDrawingConstants.SensorInputNumberLineOffset, points[secondIndex].Y);
                }

                newConnectionLineWithPointsAdded = new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.PhantomPower, ConnectionLineType.Horizontal);
            }

            return newConnectionLineWithPointsAdded;
        }
    }
}
