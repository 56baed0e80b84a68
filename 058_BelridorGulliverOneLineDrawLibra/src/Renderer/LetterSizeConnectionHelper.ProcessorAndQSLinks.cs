    /*
     * Builds the point lists that draw processor-link and QS-link wires on a letter-size page,
     * then wraps each connection in a ConnectionLinePhysicalPointsDecorator with a reference type,
     * a line type and sometimes a wire legend. The processor-link methods first find which of the
     * processor's links the destination sits on and then take one of three paths. Zones and
     * similar loads are handed to DecorateZonesConnectedToProcessorInSameSection. A destination in
     * the next grid column gets a full bent route. A destination further away gets a short stub
     * plus "To Page" or "To Section" reference text. The next-section frames hold margin points
     * that carry a wire off the right edge and back in at the left.
     * CalculatePointsForFirstLinkOfQP4 clears and refills the caller's list in place and adds two
     * more connections to the page, so callers must pass the same list they decorate afterwards.
     */
    using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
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
    /// Connection point helper for the Letter size(DPage).
    /// </summary>
    public static partial class LetterSizeConnectionHelper
    {
        #region Decorating Processor link line

        /// <summary>
        /// The method provides a point list for processor link to next page connection as defined in 53-994
        /// </summary>
        /// <param name="pageList">The List of pages used for rendering the DPage</param>
        /// <param name="page">The current page in rendering pipeline</param>
        /// <param name="processorLinkConnection">The processor link to next page connection</param>
        /// <param name="numberOfSensorConnections">This parameter is not used for Letter size</param>
        /// <returns>The processor link to next page connection</returns>
        private static IConnectionLine DecorateProcessorLinkToNextPage(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine processorLinkConnection, int numberOfSensorConnections)
        {
            //A        B    1     2     3          C
            //.________._____._____._____._________.                              __________¬
            //
            var tempPoints = new List<Point>();

            // Resolves the source and destination cells to row, column and section indexes within
            // this page; GetStartPoint and the reference helpers work from these indexes.
            var endPointIndexes = new ConnectionEndPointIndexes(page, processorLinkConnection);

            //Start point is always below the processor.
            var processorSection = page.Sections[endPointIndexes.SourceCellSectionIndexInPage];

            //Finding out the Processor link index..
            var sourceItem = processorLinkConnection.FromSource;
            var destinationItem = processorLinkConnection.ToDestination;

            // Stays 0 for any destination that is not a device, so such a destination is drawn
            // with the first-link offsets. Otherwise it is the zero-based position of the device's
            // link in the processor's Links list.
            int processorLinkIndexOfThisLink = 0;
            if (destinationItem is IOneLineDevice)
            {
                var dest = destinationItem as IOneLineDevice;
                var link = dest.Link;
                // This is a hard cast, so whenever the destination is a device the source must be
                // an IOneLineProcessor or an InvalidCastException is thrown.
                var source = (IOneLineProcessor)sourceItem;
                processorLinkIndexOfThisLink = source.Links.IndexOf(link);

            }
            // Always zero in this method; it is only passed on to the zone helper.
            var curveGap = 0d;
            var startPoint = GetStartPoint(sourceItem, destinationItem, endPointIndexes, processorLinkIndexOfThisLink);
            // The link index doubles as the vertical load wire value handed to the zone routing.
            var verticalLoadWire = Convert.ToDouble(processorLinkIndexOfThisLink);
            if (sourceItem is IOneLineProcessor)
            {
                // These four destination kinds are routed entirely by the zone helper, starting
                // from the start point already in the list, so none of the steps below apply to
                // them.
                if (destinationItem is IOneLineBallastZone || destinationItem is IOneLineSwitchLeg || destinationItem is OneLineInformationItem || destinationItem is IOneLineBallastInterface)
                {
                    tempPoints.Add(startPoint);
                    processorLinkConnection = DecorateZonesConnectedToProcessorInSameSection(processorLinkConnection, page, pageList, curveGap, verticalLoadWire, tempPoints);
                    return processorLinkConnection;//returning early since DecorateZonesConnectedToProcessorInSameSection has impleneted theatglogic for all the processor link to zone with default link settings
                }
            }
            var nextHorizontalLinkPositionAdjustment = 0.55;
            // True when the destination is in the grid column right after the source, for example
            // FromCell 3 and ToCell 4; such a destination gets a bent route rather than a stub
            // with reference text.
            if (processorLinkConnection.ToCell.Value == processorLinkConnection.FromCell.Value + 1)
            {
                Point endPoint;
                Point endPoint2;
                // The source is cast with "as" and used at once, so a source that is not a
                // processor throws a NullReferenceException here.
                if ((sourceItem as IOneLineProcessor).EnclosureType == EnclosureType.PROC_TWNVIEW)
                {
                    endPoint = new Point(startPoint.X + 0.75, startPoint.Y);
                    // The rise shrinks by 0.55 for each further link. Link 0 ends at Y - 1.738,
                    // and link 2 ends at Y - 1.738 + 1.1 = Y - 0.638.
                    endPoint2 = new Point(endPoint.X, endPoint.Y - 1.738 + (processorLinkIndexOfThisLink * nextHorizontalLinkPositionAdjustment));
                }
                else
                {
                    endPoint = new Point(startPoint.X + OneLineDrawingConstants.ProcessorNextPageStartPointXFactor, startPoint.Y);
                    // Other enclosures tell only link 0 apart from the rest, so links 1, 2 and
                    // later share one vertical factor.
                    if (processorLinkIndexOfThisLink == 0)
                    {
                        endPoint2 = new Point(endPoint.X, endPoint.Y - OneLineDrawingConstants.ProcessorNextPagePoint3YFactor);
                    }
                    else
                    {
                        endPoint2 = new Point(endPoint.X, endPoint.Y - OneLineDrawingConstants.ProcessorLinkBNextPagePoint3YFactor);
                    }
                }

                tempPoints.Add(startPoint);
                tempPoints.Add(endPoint);
                tempPoints.Add(endPoint2);

                // The last point runs one unit to the right at the height of the bend.
                var nextPageEndPoint = new Point(endPoint2.X + 1, endPoint2.Y);
                tempPoints.Add(nextPageEndPoint);

                // When this holds, the helper clears tempPoints and refills it with its own four
                // points, so the route built above is dropped and the decorator below wraps the
                // helper's points.
                if (destinationItem.IsFirstNonDefaultDeviceOnShadePowerLink)
                {
                    CalculatePointsForFirstLinkOfQP4(tempPoints, ref startPoint, ref processorLinkConnection, ref page, true);
                }
                // The page reference is attached before the decorator is built around the
                // connection that AddToPageReference returns.
                processorLinkConnection = AddToPageReference(pageList, processorLinkConnection);
                return new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, tempPoints.AsReadOnly(), ReferenceType.ProcessorLinkFrom, ConnectionLineType.UpRight);
            }
            else
            { 
                Point endPoint2;
                if (destinationItem is not null && destinationItem.OneLineItemType == OneLineItemType.ControlStation)
                {
                    var activeControlStationDevice = destinationItem.GetObjectOfType<IOneLineControlStation>();
                    var xOffset = activeControlStationDevice.ControlStationDevices.IndexOf(
                        activeControlStationDevice.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());
                    _ = OneLineDrawingConstants.GapBetweenControlStationDevice;
                }

                // The first link gets a stub of one unit; the other links use
                // ProcessorPoint2XFactor.
                if (processorLinkIndexOfThisLink == 0)
                {
                    endPoint2 = new Point(startPoint.X + 1, startPoint.Y);
                }
                else
                {
                    endPoint2 = new Point(startPoint.X + OneLineDrawingConstants.ProcessorPoint2XFactor, startPoint.Y);
                }

                tempPoints.Add(startPoint);
                tempPoints.Add(endPoint2);
                // The helper is called with isSecondDevice true here, which gives its four-point
                // shape in place of the two-point stub.
                if (destinationItem.IsSecondDeviceOnShadePowerLink)
                {
                    CalculatePointsForFirstLinkOfQP4(tempPoints, ref startPoint, ref processorLinkConnection, ref page, true);
                }

                // The connection is decorated first, so the reference and text replacements below
                // are set on the decorated object that is returned.
                processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, tempPoints.AsReadOnly(), ReferenceType.ProcessorLinkToNextPage, ConnectionLineType.Horizontal);

                // The end page is the first page whose grid columns include the destination
                // column. The non-TWNVIEW branch reads its PageNumber, so that branch needs such a
                // page to exist.
                var endPage = pageList.FirstOrDefault(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.ToCell.Value) >= 0);

                // The section reference is added before ReferenceNumber is read for the {P}
                // placeholder on the next line.
                AddToSectionReference(processorLinkConnection, "To Page ###", string.Empty);
                processorLinkConnection.AddGroupTextReplacement(1, "{P}", processorLinkConnection.ReferenceNumber.ToString());
                if ((sourceItem as IOneLineProcessor).EnclosureType == EnclosureType.PROC_TWNVIEW)
                {
                    // For TWNVIEW enclosures the second text group has its second line blanked and
                    // its first line replaced by ". ", so no page number is shown.
                    processorLinkConnection.AddGroupTextReplacement(2, "Text Line 2", string.Empty);
                    processorLinkConnection.AddGroupTextReplacement(2, "Text Line 1", ". ");
                }
                else
                {
                    // Both strings come from the localized resources; the end page's number is
                    // passed as the format argument of the second line.
                    processorLinkConnection.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineProcessorTo));
                    processorLinkConnection.AddGroupTextReplacement(2, "Text Line 2", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineProcessorToNextPage, endPage.PageNumber));
                }
            }

            return processorLinkConnection;
        }
        #endregion

        /// <summary>
        /// The method provides a point list for processor link to next section connection as defined in 53-994
        /// </summary>
        /// <param name="pageList">The List of pages used for rendering the DPage</param>
        /// <param name="page">The current page in rendering pipeline</param>
        /// <param name="processorLinkConnection">The processor link to next section connection</param>
        /// <returns>The processor link to next section connection</returns>
        private static IConnectionLine DecorateProcessorLinkToNextSection(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine processorLinkConnection)
        {
            //A        B    1     2     3          C
            //.________._____._____._____._________o__/--------¬
            //
            var tempPoints = new List<Point>();

            // Same index lookup as in the next-page method; the cell and section indexes drive
            // both the start point and the destination point below.
            var endPointIndexes = new ConnectionEndPointIndexes(page, processorLinkConnection);

            //Start point is always below the processor.
            var processorSection = page.Sections[endPointIndexes.SourceCellSectionIndexInPage];

            //Finding out the Processor link index..
            var source = processorLinkConnection.FromSource;
            var destination = processorLinkConnection.ToDestination;

            // Link index 0 selects the first-link factors and any other value the second-link
            // ones, just as in the next-page method.
            int processorLinkIndexOfThisLink = 0;
            if (destination is IOneLineDevice)
            {
                var dest = destination as IOneLineDevice;
                var link = dest.Link;
                var proc = (IOneLineProcessor)source;
                processorLinkIndexOfThisLink = proc.Links.IndexOf(link);

            }
            var curveGap = 0d;
            var startPoint = GetStartPoint(source, destination, endPointIndexes, processorLinkIndexOfThisLink);
            var verticalLoadWire = Convert.ToDouble(processorLinkIndexOfThisLink);

            if (source is IOneLineProcessor)
            {
                if (destination is IOneLineBallastZone || destination is IOneLineSwitchLeg || destination is OneLineInformationItem || destination is IOneLineBallastInterface)
                {
                    tempPoints.Add(startPoint);
                    processorLinkConnection = DecorateZonesConnectedToProcessorInSameSection(processorLinkConnection, page, pageList, curveGap, verticalLoadWire, tempPoints);
                    return processorLinkConnection;//returning early since DecorateZonesConnectedToProcessorInSameSection has impleneted theatglogic for all the processor link to zone with default link settings
                }
            }
            // A destination in the next column may sit in the same section or in another one; the
            // check below tells the two apart.
            if (processorLinkConnection.ToCell.Value == processorLinkConnection.FromCell.Value + 1)
            {
                Point endPoint, endPoint2, endPoint3;
                if ((source as IOneLineProcessor).EnclosureType == EnclosureType.PROC_TWNVIEW)
                {
                    endPoint = new Point(startPoint.X + 0.75, startPoint.Y);
                    // With a TWNVIEW enclosure, each further link rises 0.471 less. Link 1 ends at
                    // Y - 1.448 + 0.471 = Y - 0.977.
                    endPoint2 = new Point(endPoint.X, endPoint.Y - 1.448 + (processorLinkIndexOfThisLink * 0.471));
                }
                else
                {
                    endPoint = new Point(startPoint.X + OneLineDrawingConstants.ProcessorLinkAXFactor, startPoint.Y);

                    if (processorLinkIndexOfThisLink == 0)
                    {
                        endPoint2 = new Point(endPoint.X, endPoint.Y - OneLineDrawingConstants.ProcessorLinkAYFactor);
                    }
                    else
                    {
                        endPoint2 = new Point(endPoint.X, endPoint.Y - OneLineDrawingConstants.ProcessorLinkBYFactor);
                    }
                }
                tempPoints.Add(startPoint);
                tempPoints.Add(endPoint);
                tempPoints.Add(endPoint2);
                // When no section on this page holds both the source and the destination columns,
                // the wire leaves the section and follows the next-section frame.
                if (!page.Sections.Any(section => section.Value.ColumnIndexesFromGrid.Contains(processorLinkConnection.ToCell.Value)
                        && section.Value.ColumnIndexesFromGrid.Contains(processorLinkConnection.FromCell.Value)))
                {
                    IList<Point> nextSectionPointFrame = GetNextSectionPointsFrame();
                    foreach (Point point in nextSectionPointFrame)
                    {
                        // Point is a value type and a foreach variable can't be changed, so each
                        // frame point is copied and shifted on the copy. Its Y becomes the frame Y
                        // plus endPoint2.Y.
                        var offsetPoint = point;
                        offsetPoint.Offset(0, endPoint2.Y);
                        tempPoints.Add(offsetPoint);
                    }
                }
                else
                {
                    // The default horizontal offset is -1. A control station moves it by one
                    // device gap per index of its first active device, and a T-tap uses a fixed
                    // offset.
                    var xOffset = -1d;
                    if (destination.OneLineItemType == OneLineItemType.ControlStation)
                    {
                        var activeControlStationDevice = destination.GetObjectOfType<IOneLineControlStation>();
                        var activeControlStationDeviceIndex = activeControlStationDevice.ControlStationDevices.IndexOf(
                            activeControlStationDevice.ControlStationDevices.Where(device => device.IsActive).FirstOrDefault());
                        // For example, an active device at index 2 gives an offset of two device
                        // gaps.
                        xOffset = OneLineDrawingConstants.GapBetweenControlStationDevice * activeControlStationDeviceIndex;
                    }
                    else if (destination.OneLineItemType == OneLineItemType.TTap)
                    {
                        xOffset = OneLineDrawingConstants.HorizontalOffsetForTTap;
                    }
                    // Converts the destination's row, column and section into page coordinates,
                    // shifted by the offset chosen above, to get the point where the wire enters
                    // the destination.
                    endPoint3 = LetterSizeConnectionHelper.ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.DestinationCellRowIndexInPage,
                        endPointIndexes.DestinationCellColumnIndexInPage, xOffset, OneLineDrawingConstants.HorizontalLineVerticalFactor, endPointIndexes.DestinationCellSectionIndexInPage);
                    // The helper clears the list and leaves three points, because isSecondDevice
                    // is false; the destination point is then added as the fourth.
                    if (destination.IsFirstNonDefaultDeviceOnShadePowerLink)
                    {
                        CalculatePointsForFirstLinkOfQP4(tempPoints, ref startPoint, ref processorLinkConnection, ref page, false);
                        tempPoints.Add(endPoint3);
                    }
                    else
                    {
                        // The list is rebuilt so that the bend drops straight to the destination's
                        // height at the bend's X and then runs across to the destination point.
                        // The earlier bend end point is dropped.
                        tempPoints.Clear();
                        tempPoints.Add(startPoint);
                        tempPoints.Add(endPoint);
                        tempPoints.Add(new Point(endPoint2.X, endPoint3.Y));
                        tempPoints.Add(endPoint3);
                    }
                }
                
                // Both next-column cases, same section or next section, end up tagged
                // QSLinkByPower.
                processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, tempPoints.AsReadOnly(), ReferenceType.QSLinkByPower, ConnectionLineType.Horizontal);
            }
            else
            {
                Point endPoint2;
                if (processorLinkIndexOfThisLink == 0)
                {
                    endPoint2 = new Point(startPoint.X + 1, startPoint.Y);
                }
                else
                {
                    endPoint2 = new Point(startPoint.X + OneLineDrawingConstants.ProcessorPoint2XFactor, startPoint.Y);
                }

                tempPoints.Add(startPoint);
                tempPoints.Add(endPoint2);
                if (destination.IsSecondDeviceOnShadePowerLink)
                {
                    CalculatePointsForFirstLinkOfQP4(tempPoints, ref startPoint, ref processorLinkConnection, ref page, true);
                }

                processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, tempPoints.AsReadOnly(), ReferenceType.ProcessorLinkToNextPage, ConnectionLineType.Horizontal);

                // The key of the first section that holds the destination column. It is zero-based
                // and is shown one-based further down.
                var endSection = page.Sections.Where(currentSection => currentSection.Value.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.ToCell.Value) >= 0)
                    .FirstOrDefault().Key;

                AddToSectionReference(processorLinkConnection, "To Page ###", string.Empty);
                processorLinkConnection.AddGroupTextReplacement(1, "{P}", processorLinkConnection.ReferenceNumber.ToString());
                processorLinkConnection.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineProcessorTo));
                if ((source as IOneLineProcessor).EnclosureType == EnclosureType.PROC_TWNVIEW)
                {
                    processorLinkConnection.AddGroupTextReplacement(2, "Text Line 2", string.Empty);
                    processorLinkConnection.AddGroupTextReplacement(2, "To", ". ");
                }
                else
                {
                    processorLinkConnection.AddGroupTextReplacement(2, "Text Line 2", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineProcessorToNextSection, endSection + 1));
                }
            }

            return processorLinkConnection;
        }

        /// <summary>
        /// Method to get the load wire increment factor for a zone between Processor and Ecosystem Loop
        /// </summary>
        /// <param name="verticalLoadWire">The vertical load wire</param>
        /// <param name="horizontalLoadWire">The horizontal load wire</param>
        /// <param name="destinationLoad">The load under consideration</param>
        private static void GetFactorForQP2BalastZones(ref double verticalLoadWire, ref double horizontalLoadWire, IOneLineItem destinationLoad)
        {
            // Both ref values are overwritten without being read, so the values callers pass in
            // have no effect.
            verticalLoadWire = OneLineDrawingConstants.BaseVerticalLoadForProcessorZone;
            horizontalLoadWire = OneLineDrawingConstants.DefaultHorizontalFactorForProcessorZones;
            var zone = destinationLoad as IOneLineBallastZone;

            // The horizontal factor is the default plus the index of the ecosystem loop the zone
            // is assigned to. For example, loop index 2 gives the default plus 2.
            horizontalLoadWire = horizontalLoadWire + GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(zone);
        }

        /// <summary>
        /// Method to get the next section point irrespective of page type
        /// </summary>
        /// <param name="sectionHeight">The height of the section</param>
        /// <param name="verticalOffset">The vertical offset</param>
        /// <returns>The next section point frame</returns>
        private static List<Point> GetNextSectionPointsFrame(double sectionHeight, double verticalOffset)
        {
            // Unlike the overload without parameters, this frame has absolute Y values and only
            // three points. It runs from the given offset at the right margin, up or down to one
            // section height from the top cell, and across to the left margin.
            var points = new List<Point>();
            var pointForNextSection1 = new Point(OneLineDrawingConstants.QSLinkRightMarginX, verticalOffset);
            var pointForNextSection2 = new Point(OneLineDrawingConstants.QSLinkRightMarginX, OneLineDrawingConstants.DPageTopLeftCellPointY - sectionHeight + OneLineDrawingConstants.QSLinkRightVerticalOffset);
            var pointForNextSection3 = new Point(OneLineDrawingConstants.QSLinkLeftMargin, pointForNextSection2.Y);
            points.Add(pointForNextSection1);
            points.Add(pointForNextSection2);
            points.Add(pointForNextSection3);
            return points;

        }

        #region Decorate QS Link connetion
        /// <summary>
        /// This method calculates points for the first device on QP4 in case of QSLink.
        /// </summary>
        /// <param name="points">The points previously computed</param>
        /// <param name="startPoint">The point where the connection should start.</param>
        /// <param name="processorLinkConnection">The connection line</param>
        /// <param name="page">The page to which this connection belongs</param>
        /// <param name="isSecondDevice">Flag to indicate whether it is a second device on QS Link or it is first device</param>
        private static void CalculatePointsForFirstLinkOfQP4(List<Point> points, ref Point startPoint, ref IConnectionLine processorLinkConnection, ref IPage page, bool isSecondDevice)
        {
            // Clears the list the caller passed in, so any points the caller added before are lost
            // and the caller's list ends up holding only the points built here.
            points.Clear();
            if (isSecondDevice)
            {
                // The second-device shape starts left of and above the start point, runs right,
                // rises, and then runs right again to its end point.
                var startDevicePoint = new Point(startPoint.X - OneLineDrawingConstants.QP4FirstLinkHorizontalStartPointFactor, startPoint.Y - OneLineDrawingConstants.QP4FirstLinkVerticalStartPointFactor);
                var startDevicePoint2 = new Point(startDevicePoint.X + OneLineDrawingConstants.QP4FirstLinkIntermediatePoint2FactorX, startDevicePoint.Y);
                var startDevicePoint3 = new Point(startDevicePoint2.X, startDevicePoint2.Y - OneLineDrawingConstants.QP4FirstLinkIntermediatePoint3FactorY);
                var endPoint = new Point(startDevicePoint3.X + OneLineDrawingConstants.QP4FirstLinkEndPointFactorX, startDevicePoint3.Y);

                points.Add(startDevicePoint);
                points.Add(startDevicePoint2);
                points.Add(startDevicePoint3);
                points.Add(endPoint);
            }
            else
            {
                // The first-device shape starts left of the start point but shifted by a positive
                // Y factor. It runs right and then rises, and it has no end point; the caller
                // appends the destination point.
                var startDevicePoint = new Point(startPoint.X - OneLineDrawingConstants.QP4FirstLinkHorizontalStartPointFactor, startPoint.Y + OneLineDrawingConstants.QP4FirstLinkFirstDeviceStartPointX);
                var startDevicePoint2 = new Point(startDevicePoint.X + OneLineDrawingConstants.QP4FirstLinkFirstDevicePoint2HorizontalFac, startDevicePoint.Y);
                var startDevicePoint3 = new Point(startDevicePoint2.X, startDevicePoint2.Y - OneLineDrawingConstants.QP4FirstLinkFirstDevicePoint3VerticalFac);

                points.Add(startDevicePoint);
                points.Add(startDevicePoint2);
                points.Add(startDevicePoint3);
            }

            // Two connections are added to the page from the same points: one with a wire legend
            // and link info, and one with link info only.
            IConnectionLine qsLinkConnection = GetDecoratedConnectionLineWithWiredLegendAndLinkInfo(points, processorLinkConnection);
            page.AddConnection(qsLinkConnection);

            IConnectionLine processorLinkConnectionNew = GetDecoratedConnectionLineWithLinkInfo(points, processorLinkConnection);
            page.AddConnection(processorLinkConnectionNew);
        }

        /// <summary>
        /// This method decorates QS link to next section.
        /// </summary>
        /// <param name="page">The current page.</param>
        /// <param name="qsLinkConnection">The QSLink connection line.</param>
        /// <returns>The decorated connection line</returns>
        private static IConnectionLine DecorateQSLinkToNextSection(IPage page, IConnectionLine qsLinkConnection)
        {
            var tempPoints = new List<Point>();

            //Start point is always below the processor or control stations
            var endPointIndexes = new ConnectionEndPointIndexes(page, qsLinkConnection);
            // The default is the rightmost device load-wire position, and it is replaced below for
            // control stations and power supplies.
            double horizontalFactor = OneLineDrawingConstants.RightMostHorizontalLoadWireForDevice;
            var source = qsLinkConnection.FromSource;
            if (source.OneLineItemType == OneLineItemType.ControlStation)
            {
                var controlStation = source.GetObjectOfType<IOneLineControlStation>();
                // Index of the last device that has a position on the link (PositionOnLink not
                // -1). If no device has one, the index is -1 and, after the increment, the factor
                // becomes 0.
                int positionInDevicesList = controlStation.ControlStationDevices.IndexOf(controlStation.ControlStationDevices.Where(device => device.PositionOnLink != -1).LastOrDefault());

                positionInDevicesList++;
                // For example, if the last positioned device is at index 2, the factor is three
                // device gaps.
                horizontalFactor = (OneLineDrawingConstants.GapBetweenControlStationDevice) * positionInDevicesList;
            }
            // Power supplies override any value set above with the fixed QS-link insertion X.
            if (source.OneLineItemType == OneLineItemType.QSPowerSupply || source.OneLineItemType == OneLineItemType.QSLinkPowerSupply)
            {
                horizontalFactor = OneLineDrawingConstants.QSLinkLeftInsertionPointX;

            }

            var sourceSection = page.Sections[endPointIndexes.SourceCellSectionIndexInPage];
            var startPoint = GetStartPoint(source, qsLinkConnection.ToDestination, endPointIndexes, horizontalFactor);
            // The horizontal run ends at the device row in the last used column of the source
            // section, at the QS-link insertion offset within that column.
            var endPoint2 = LetterSizeConnectionHelper.ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex,
                sourceSection.IndexOfLastUsedColumn, OneLineDrawingConstants.QSLinkInsertionPointInColumn, OneLineDrawingConstants.HorizontalLineVerticalFactor,
                endPointIndexes.SourceCellSectionIndexInPage);

            tempPoints.Add(startPoint);
            tempPoints.Add(endPoint2);
            // The relative frame is shifted by endPoint2's Y and appended, which takes the wire
            // off the right margin and back in at the left.
            var nextSectionPoints = GetNextSectionPointsFrame();
            foreach (Point point in nextSectionPoints)
            {
                var offsetPoint = point;
                offsetPoint.Offset(0, endPoint2.Y);
                tempPoints.Add(offsetPoint);
            }
            // When the destination is exactly two sections ahead, a second copy of the frame is
            // added, offset from the last point placed. That chains the drop once more; any other
            // section distance gets a single frame.
            if (endPointIndexes.DestinationCellSectionIndexInPage - endPointIndexes.SourceCellSectionIndexInPage == 2)
            {
                var lastFramePoint = tempPoints[^1];
                foreach (Point point in nextSectionPoints)
                {
                    var offsetPoint = point;
                    offsetPoint.Offset(0, lastFramePoint.Y);
                    tempPoints.Add(offsetPoint);
                }
            }

            //position wired legend
            WireLegend wiredLegend = GetWireLegend(qsLinkConnection);
            // The legend sits halfway between the start point and endPoint2, the end of the
            // horizontal run, in every case.
            wiredLegend.Location = new Point(startPoint.X + (endPoint2.X - startPoint.X) / 2, startPoint.Y);
            // The source is cast with "as" and used at once, so it must be a device. If its Link
            // is not an IOneLineLink, the description is empty.
            wiredLegend.Description = (source as IOneLineDevice).Link is IOneLineLink sourceLink ? sourceLink.LinkNumber : string.Empty;

            if(qsLinkConnection.FromSource as IOneLineTLink != null)
            {
                if (qsLinkConnection.ToCell.Value != qsLinkConnection.FromCell.Value + 1)
                {
                   // A T-link source whose destination is not in the next column is decorated by
                   // DecorateTTapConnectionLine, and the wire legend placed above is not attached
                   // on that path.
                   return DecorateTTapConnectionLine(ReferenceType.QSLinkByPower , tempPoints , qsLinkConnection , page);
                }
            }
            return new ConnectionLinePhysicalPointsDecorator(qsLinkConnection, tempPoints.AsReadOnly(),
                ReferenceType.QSLinkByPower, ConnectionLineType.UpRight)
            { WireLegend = wiredLegend };
        }

        /// <summary>
        /// Returns a frame with a relative Y that callers shift by their wire's height. It goes
        /// down the right margin from the initial Y to QSLinkRightMarginY, across to the left
        /// margin, and then to minus one section height.
        /// </summary>
        private static IList<Point> GetNextSectionPointsFrame()
        {
            var points = new List<Point>();
            var pointForNextSection1 = new Point(OneLineDrawingConstants.QSLinkRightMarginX, OneLineDrawingConstants.QSLinkRightMarginInitialY);
            var pointForNextSection2 = new Point(OneLineDrawingConstants.QSLinkRightMarginX, OneLineDrawingConstants.QSLinkRightMarginY);
            var pointForNextSection3 = new Point(OneLineDrawingConstants.QSLinkLeftMargin, pointForNextSection2.Y);
            // The last point's Y is minus the section height, so after the shift the wire ends one
            // section height from the wire's own height. Chaining a second frame starts from
            // there.
            var pointForNextSection4 = new Point(OneLineDrawingConstants.QSLinkLeftMargin, -OneLineDrawingConstants.SectionHeight);
            points.Add(pointForNextSection1);
            points.Add(pointForNextSection2);
            points.Add(pointForNextSection3);
            points.Add(pointForNextSection4);
            return points;
        }


        #endregion

    }
}
