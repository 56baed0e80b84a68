/*
 * Computes the corner points of horizontal connection lines and wraps them in
 * ConnectionLinePhysicalPointsDecorator objects, each carrying a reference type and sometimes a
 * wire legend. Connect picks a route by endpoint type. Shade power supply lines go to
 * GetConnectionLineForHorizontalShadePowerSupply. Processor sources go to
 * GetConnectionPointsForHorizontalProcessorLink, which may first add a previous-cell link and then
 * calls DecorateProcessorLinkToNextSection. All other pairs are routed inline. Some paths add
 * extra connections straight to the page, while the main line is returned to the caller.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Horizontal variant of ConnectionLineCreatorBase, used through the overridden Connect.
    /// </summary>
    public class HorizontalConnectionLineCreator : ConnectionLineCreatorBase
    {
        /// <summary>
        /// Returns the decorated line for one logical connection. Before returning, it may already
        /// have added a connection to the page, either for a processor's previous-cell link or for
        /// a single-TTap destination. multiGangIRSensors is only passed through to the shade power
        /// supply route.
        /// </summary>
        internal override IConnectionLine Connect(
          ReadOnlyCollection<IPage> pageList,
          IPage page,
          ConnectionEndPointIndexes connectionEndPointIndexes,
          IConnectionLine connectionLine,
          Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            var connectionPoints = new List<Point>();
            IConnectionLine returnConnection = null;
            // Stays true except for processor links whose destination column is more than two
            // columns after the source column; the single-TTap step at EXITOUT runs only while
            // this is true.
            var isProcessorLinkPreviousCellHandled = true;
            var destinationLoad = connectionLine.ToDestination;
            var sourceDevice = connectionLine.FromSource;
            // Default reference and line type for the inline route; the other routes choose their
            // own.
            var referenceType = ReferenceType.Straight;
            var connectionLineType = ConnectionLineType.Horizontal;
            if (sourceDevice.OneLineItemType == OneLineItemType.ShadePowerSupply || destinationLoad.OneLineItemType == OneLineItemType.ShadePowerSupply)
            {
                returnConnection = GetConnectionLineForHorizontalShadePowerSupply(pageList, page, connectionEndPointIndexes, connectionLine, multiGangIRSensors);
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.Processor)
            {
                returnConnection = GetConnectionPointsForHorizontalProcessorLink(sourceDevice, destinationLoad, pageList, page, connectionEndPointIndexes, connectionLine);
                // Example: source column 3 and destination column 6 give 6 - 3 = 3 > 2, so the
                // single-TTap step is skipped for this processor link.
                if (((connectionEndPointIndexes.DestinationCellColumnIndexInGrid - connectionEndPointIndexes.SourceCellColumnIndexInGrid) > 2))
                    isProcessorLinkPreviousCellHandled = false;
            }
            else
            {
                // Both ends use connection type Q with index 1, computed from the in-page row,
                // column and section indexes.
                var sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.Q, 1));
                var destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.Q, 1));
                // Only the destination end is adjusted for the load here; the source end is
                // adjusted later, and only in the non-programming-jack branch.
                destinationPoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(destinationPoint, false, destinationLoad);
                // Pushbutton configuration tool sources get a four-point path instead of a
                // straight line.
                if ((sourceDevice.OneLineItemType == OneLineItemType.PushbuttonConfigurationTool))
                {
                    connectionPoints.Add(sourcePoint);
                    // Step right by the starting factor, then up by the vertical factor; in WPF, Y
                    // grows downward, so subtracting raises the point.
                    var sourcePointBase = new Point(sourcePoint.X + OneLineDrawingConstants.ProgrammingJackConnectionLineStartingFactor, sourcePoint.Y);
                    var sourcePointIntermediate = new Point(sourcePointBase.X, sourcePointBase.Y - OneLineDrawingConstants.ProgrammingJackConnectionLineVerticalFactor);
                    // The destination drops to the raised height so the last segment is
                    // horizontal. Example: source (10,20), factors a and b give (10,20),
                    // (10+a,20), (10+a,20-b), (destX,20-b).
                    destinationPoint.Y = sourcePointIntermediate.Y;
                    // The raised corner replaces the source point, so the wire legend placement
                    // further down is measured from it rather than from the device pin.
                    sourcePoint = sourcePointIntermediate;
                    connectionPoints.Add(sourcePointBase);
                    connectionPoints.Add(sourcePointIntermediate);
                    connectionPoints.Add(destinationPoint);
                }
                else
                {
                    sourcePoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(sourcePoint, true, sourceDevice);
                    // Forcing the destination onto the adjusted source height keeps this two-point
                    // line exactly horizontal.
                    destinationPoint.Y = sourcePoint.Y;
                    connectionPoints.Add(sourcePoint);
                    connectionPoints.Add(destinationPoint);
                }
                // Wire legends are built only when both ends are devices; any other pair gets a
                // plain decorator without one.
                if (sourceDevice is IOneLineDevice && destinationLoad is IOneLineDevice)
                {

                    // Decoration Connection for TTaps pushbutton
                    if (sourceDevice is IOneLineTLink)
                    {
                        //  this code will work for Source -> TTap -> Models(Destination) connections , otherwise we continue with the reguler Connection process for Horizontal
                        if ((connectionLine.ToCell.Value != (connectionLine.FromCell.Value + 1)))
                        {
                            returnConnection = DSizeConnectionHelper2.DecorateTTapConnectionLine(ReferenceType.SmallCircle , connectionPoints, connectionLine, page, string.Empty);
                            goto EXITOUT;
                        }
                    }

                    // The legend is placed from the possibly raised source point and the aligned
                    // destination point, and labelled with the source device's link number.
                    WireLegend wireLegend = DSizeConnectionHelper2.GetWireLegend(connectionLine);
                    wireLegend.Location = DSizeConnectionHelper2.GetWireLegendLocationForLink(sourceDevice, destinationLoad, sourcePoint, destinationPoint);
                    wireLegend.Description = ((IOneLineDevice)sourceDevice).Link.LinkNumber;

                    returnConnection = new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPoints.AsReadOnly(), referenceType, connectionLineType) { WireLegend = wireLegend };
                }
                else
                {
                    returnConnection = new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPoints.AsReadOnly(), referenceType, connectionLineType);
                }
            }

        // Every branch of Connect ends here, including the TTap jump.
        EXITOUT:
            if (returnConnection != null && returnConnection.ToDestination is IOneLineDevice && (returnConnection.ToDestination as IOneLineDevice).IsSingleTTapDevice && isProcessorLinkPreviousCellHandled)
            {
                page.AddConnection(returnConnection);
                returnConnection = new ConnectionLinePhysicalPointsDecorator(returnConnection, (returnConnection as ConnectionLinePhysicalPointsDecorator).Points, ReferenceType.Load, ConnectionLineType.Horizontal);
            }
            
            return returnConnection as ConnectionLinePhysicalPointsDecorator;
        }

        /// <summary>
        /// Returns a line only when the destination's power supply output feeds a shade power
        /// supply and the destination is that output's last drawing item; in every other case it
        /// returns null.
        /// </summary>
        private IConnectionLine GetConnectionLineForHorizontalShadePowerSupply(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            // The source and destination ends are found by which page's grid columns contain
            // FromCell and ToCell; First throws if no page holds the column.
            var powerSupplyContainingPage = pageList.First(p => p.ColumnIndexesFromGrid.Contains(connectionLine.ToCell.Value));
            var powerSupplyOutputConnectedPage = pageList.First(p => p.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value));
            // The indexes are built against the page holding the source column and are used for
            // both endpoints below, though the destination point is placed on the page holding
            // ToCell.
            var powerConnectionIndexes = new ConnectionEndPointIndexes(powerSupplyOutputConnectedPage, connectionLine);
            IOneLinePowerSupplyOutput assignedPowerSupplyOutput = null;
            var controlStation = connectionLine.ToDestination as IOneLineControlStation;
            // The destination's own assignment wins; otherwise, for a control station, the first
            // active station device that has an output assigned supplies it.
            if (connectionLine.ToDestination.PowerSupplyOutputAssignedTo != null)
            {
                assignedPowerSupplyOutput = connectionLine.ToDestination.PowerSupplyOutputAssignedTo;
            }
            else if (controlStation != null)
            {
                var assignedControlStationDevice = controlStation.ControlStationDevices.FirstOrDefault(csd => csd.IsActive && csd.PowerSupplyOutputAssignedTo != null);
                if (assignedControlStationDevice != null)
                {
                    assignedPowerSupplyOutput = assignedControlStationDevice.PowerSupplyOutputAssignedTo;
                }
            }

            if (assignedPowerSupplyOutput != null)
            {
                if ((assignedPowerSupplyOutput.OneLinePowerDrawingItems.Any((item) => item.OneLineItemType == OneLineItemType.ShadePowerSupply) &&
                    connectionLine.ToDestination == assignedPowerSupplyOutput.OneLinePowerDrawingItems.LastOrDefault()))
                {
                    // The output counts as multi-horizontal as soon as any one of its items cannot
                    // be placed directly over the power supply.
                    var isMultiHorizontalDeviceSupplyOutput = assignedPowerSupplyOutput.OneLinePowerDrawingItems.Any((item) => !DSizeDrawingHelper.CanPlaceItemDirectlyOverPowerSupply(item));
                    // By default the source uses type R and the destination type D. In the
                    // multi-horizontal case, whichever end is not the shade power supply switches
                    // to Q.
                    var sourceDestinationType = DestinationType.R;
                    var andDestinationType = DestinationType.D;
                    if (isMultiHorizontalDeviceSupplyOutput)
                    {
                        if (connectionLine.FromSource.OneLineItemType == OneLineItemType.ShadePowerSupply)
                        {
                            andDestinationType = DestinationType.Q;
                        }
                        else if (connectionLine.ToDestination.OneLineItemType == OneLineItemType.ShadePowerSupply)
                        {
                            sourceDestinationType = DestinationType.Q;
                        }
                    }

                    var sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(powerConnectionIndexes.SourceCellRowIndexInPage, powerConnectionIndexes.SourceCellColumnIndexInPage, powerConnectionIndexes.SourceCellSectionIndexInPage, powerSupplyOutputConnectedPage, new ConnectionTypeData(sourceDestinationType, 1));
                    var destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(powerConnectionIndexes.DestinationCellRowIndexInPage, powerConnectionIndexes.DestinationCellColumnIndexInPage, powerConnectionIndexes.DestinationCellSectionIndexInPage, powerSupplyContainingPage, new ConnectionTypeData(andDestinationType, 1));

                    // The power-supply end takes the other end's height. When the destination is
                    // the supply and the output is multi-horizontal, the source is adjusted for
                    // its device instead and keeps its own height.
                    if (connectionLine.FromSource.OneLineItemType == OneLineItemType.ShadePowerSupply)
                    {
                        if (isMultiHorizontalDeviceSupplyOutput)
                        {
                            destinationPoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(destinationPoint, false, connectionLine.ToDestination);
                        }

                        sourcePoint.Y = destinationPoint.Y;
                    }
                    else if (connectionLine.ToDestination.OneLineItemType == OneLineItemType.ShadePowerSupply)
                    {
                        if (isMultiHorizontalDeviceSupplyOutput)
                        {
                            sourcePoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(sourcePoint, true, connectionLine.FromSource);
                        }
                        else
                        {
                            sourcePoint.Y = destinationPoint.Y;
                        }
                    }

                    WireLegend wireLegend = null;
                    // A powered-link legend is added only for control station destinations on a
                    // multi-horizontal output; its location is computed without a destination
                    // item.
                    if (controlStation != null && isMultiHorizontalDeviceSupplyOutput)
                    {
                        wireLegend = new WireLegend();
                        wireLegend.WireLegendType = WireLegendType.PoweredLink;
                        var wireLegendLocation = DSizeConnectionHelper2.GetWireLegendLocationForLink(connectionLine.FromSource, null, sourcePoint, destinationPoint);
                        wireLegend.Location = wireLegendLocation;
                    }

                    var connectionPoints = new List<Point> { sourcePoint, destinationPoint };
                    return new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPoints.AsReadOnly(), ReferenceType.Straight, ConnectionLineType.Horizontal) { WireLegend = wireLegend };
                }
            }

            return null;
        }

        private IConnectionLine GetConnectionPointsForHorizontalProcessorLink(IOneLineItem sourceDevice, IOneLineItem destinationLoad, ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine)
        {
            // Unless the destination sits in the column right after the processor, or is the
            // processor's first device, a separate link from the previous page or section is built
            // and added to the page first.
            if ((connectionLine.ToCell.Value != (connectionLine.FromCell.Value + 1)) && !(DSizeConnectionHelper2.IsDestinationLoadFirstDeviceOnProcessor(sourceDevice, destinationLoad)))
            {
                var processorPreviousCellLinker = new ProcessorLinkPreviousPageOrSectionConnectionCreator();
                var processorPreviousCellLink = processorPreviousCellLinker.Connect(pageList, page, connectionLine, true);
                page.AddConnection(processorPreviousCellLink);
            }
           // Runs in every case; the two cases split again inside
           // DecorateProcessorLinkToNextSection using the same test.
           return DecorateProcessorLinkToNextSection(pageList, page, connectionLine);
        }
       
        /// <summary>
        /// Callers must pass a processor as the source; the cast below depends on it, and Connect
        /// reaches this path only for processor sources.
        /// </summary>
        internal IConnectionLine DecorateProcessorLinkToNextSection(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine processorLinkConnection)
        {
            var connectionPoints = new List<Point>();
            var connectionEndPointIndexes = new ConnectionEndPointIndexes(page, processorLinkConnection);
            var destinationLoad = processorLinkConnection.ToDestination;
            var sourceDevice = processorLinkConnection.FromSource;
            // The source point uses type P, indexed by the destination's link position in the
            // processor plus one. Example: the processor's first link gives index 1, and a
            // non-device destination also gives 1.
            var linkNumber = 0;
            if (destinationLoad is IOneLineDevice)
            {
                var link = ((IOneLineDevice)destinationLoad).Link;
                linkNumber = ((IOneLineProcessor)sourceDevice).Links.IndexOf(link);
            }

            var sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.P, (linkNumber + 1)));
            connectionPoints.Add(sourcePoint);

            // Same test as the one for the previous-cell link: an adjacent column or the
            // processor's first device gets a drawn route, and anything else gets a reference
            // marker.
            if ((processorLinkConnection.ToCell.Value == (processorLinkConnection.FromCell.Value + 1)) || (DSizeConnectionHelper2.IsDestinationLoadFirstDeviceOnProcessor(sourceDevice, destinationLoad)))
            {
                var destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.Q, 1));
                destinationPoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(destinationPoint, false, destinationLoad);
                // The route steps a fixed 1.1 right of the processor point, turns to the
                // destination height, and then runs across, giving three segments.
                var ShiftedPointNextToIR = new Point(sourcePoint.X + 1.1, sourcePoint.Y);
                var newShadowShiftedBetweenFirstDeviceAndProcessor = new Point(ShiftedPointNextToIR.X, destinationPoint.Y);
                connectionPoints.Add(ShiftedPointNextToIR);
                connectionPoints.Add(newShadowShiftedBetweenFirstDeviceAndProcessor);
                connectionPoints.Add(destinationPoint);
                processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, connectionPoints.AsReadOnly(), ReferenceType.Straight, ConnectionLineType.Horizontal);
            }
            else
            {
                // Here the line keeps only its source point and ends in a ToMorePages reference
                // instead of reaching the destination.
                processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, connectionPoints.AsReadOnly(), ReferenceType.ToMorePages, ConnectionLineType.Horizontal);
                // The page whose grid columns contain the destination column supplies the page
                // number shown in the reference text.
                var CurrentPageInPageList = pageList.Where(currentPage => currentPage.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.ToCell.Value) >= 0).FirstOrDefault();
                // adds to section reference
                DSizeConnectionHelper2.AddToSectionReference(processorLinkConnection, "To Page ###", string.Empty);
                // Group 1 swaps the {P} token for the line's reference number, and group 2 swaps
                // the placeholder line for the localized to-connector text built with the
                // destination page number in the report culture.
                processorLinkConnection.AddGroupTextReplacement(1, "{P}",processorLinkConnection.ReferenceNumber.ToString());
                processorLinkConnection.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.ToConnector, ReportUtilities.ReportCultureInfo, CurrentPageInPageList.PageNumber));
            }

            return processorLinkConnection;
        }
    }
}
