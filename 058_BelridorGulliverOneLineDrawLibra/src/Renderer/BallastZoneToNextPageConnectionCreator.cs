/*
 * Turns a ballast-zone connection that leaves the page or section into a drawable wire path with a
 * page or section reference label. The route runs down from the source cell to a computed
 * intermediate height, then across to the section's insertion column, offset by the wire index.
 * Which reference is attached depends on whether the target is the next section, whether the zone
 * belongs to a loop, and whether this is the first connection. The zone's parent loop flag
 * IsReferencePlacedForLoop is shared state between calls: the first qualifying call sets it, so
 * later calls for the same loop get no loop label.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Class for calculating physical connection points between intermediate sections.
    /// </summary>
    public static class BallastZoneToNextPageConnectionCreator
    {
        /// <summary>
        /// Calculate physical connection points and return the connection object
        /// </summary>
        /// <param name="pageList">pages of report.</param>
        /// <param name="page">page under calculation</param>
        /// <param name="connectionLine">connection line</param>
        /// <param name="isFirstConnection">is first connection or not.</param>
        /// <param name="isConnToNextSection">is connection to next section or not.</param>
        /// <returns>connection line with physical points.</returns>
        internal static IConnectionLine DecorateBallastZoneToNextPageReferences(
            ReadOnlyCollection<IPage> pageList,
            IPage page,
            IConnectionLine connectionLine,
            bool isFirstConnection,
            bool isConnToNextSection)
        {
            // The path holds two or three points, depending on whether the source column belongs
            // to the page's grid.
            List<Point> connectionPath = new List<Point>();
            ConnectionEndPointIndexes indexes = new ConnectionEndPointIndexes(page, connectionLine);
            var zone = connectionLine.ToDestination.GetZoneInOneLineItem();
            var destinationRowIndex = OneLineDrawingConstants.DeviceRowIndex;

            //Get the effective wire index
            var connectionTypeData = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(connectionLine.ToDestination, connectionLine);
            // The destination type is always forced to T, whatever GetEffectiveWireIndex returned.
            connectionTypeData.destinationType = DestinationType.T;

            if (zone != null)
            {
                // When a zone exists, its ConnectionOwnerWireIndex replaces the computed wire
                // index, and that value sets the horizontal offset applied later.
                connectionTypeData.connectionLineWireIndex = zone.ConnectionOwnerWireIndex;
            }

            //*********** Calculation start for connection point before the switching/control device or protection device  ************//
            var sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(indexes.SourceCellRowIndexInPage, indexes.SourceCellColumnIndexInPage, indexes.SourceCellSectionIndexInPage, page, connectionTypeData);
            // The second point starts at the device row under the source column, but its Y is then
            // replaced by the intermediate height, so only its X comes from this call.
            var secondPoint = ConnectionPointCalculator.GetPhysicalPoint(destinationRowIndex, indexes.SourceCellColumnIndexInPage, indexes.SourceCellSectionIndexInPage, page);
            secondPoint.Y = DSizeConnectionHelper.GetIntermediatePointLocation(indexes, connectionTypeData, page, false);
            var section = page.Sections[indexes.SourceCellSectionIndexInPage];
            // The third point lies in the column returned for the section's insertion point and
            // shares the second point's Y, so the segment from second to third is horizontal.
            var thirdPoint = ConnectionPointCalculator.GetPhysicalPoint(destinationRowIndex, DSizeConnectionHelper2.GetIndexForInsertionPoint(section), indexes.SourceCellSectionIndexInPage, page);
            thirdPoint.Y = secondPoint.Y;
            //*********** Calculation end for connection point before the switching/control device or protection device  ************//


            if (page.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value))
            {
                //Adjust the point for power devices
                connectionPath.Add(sourcePoint);
                secondPoint.X = sourcePoint.X;
            }
            connectionPath.Add(secondPoint);

            // The end point must lie to the right of the bend. If it falls to the left, it is
            // moved to one load spacing past the second point before the wire offset is added.
            if (thirdPoint.X < secondPoint.X)
            {
                thirdPoint.X = secondPoint.X + OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }

            // Each wire index shifts the end one load spacing further right; for example, index 2
            // adds 2 × SpaceBetweenTwoLoads, so parallel wires do not overlap.
            thirdPoint.X += connectionTypeData.connectionLineWireIndex * OneLineDrawingConstants.SpaceBetweenTwoLoads;

            connectionPath.Add(thirdPoint);

            WireLegend wireLeg = new WireLegend();
            var sequenceno = string.Empty;

            if (zone == null)
            {
                // Without a zone, the legend is an ecosystem load and the sequence number is "1".
                wireLeg.WireLegendType = WireLegendType.EcoSystemLoad;
                sequenceno = "1";
            }
            else
            {
                wireLeg.WireLegendType =  WireLegendType.EcoSystemLoad;
                var devtype = zone.LoadType;

                // DALI or T-series loads switch the legend to the DALI type; every other load type
                // keeps the ecosystem load type.
                if (devtype.IsDaliOrTSeries())
                {
                    wireLeg.WireLegendType = WireLegendType.DaliLoad;
                }
                sequenceno = zone.ZoneSequenceNumber.GetZoneSequenceNumberString();
            }

            // The legend sits at the end of the path, but it is attached to the result only in the
            // control-page-reference branch below.
            wireLeg.Location = new Point(thirdPoint.X, thirdPoint.Y);

            if (isConnToNextSection)
            {
                if (zone != null && zone.parentLoop != null)
                {
                    // The loop label is shown only on the first connection and only if no
                    // reference has yet been placed for this loop. Both operands of & are
                    // evaluated, and the loop is then marked as referenced either way.
                    var receivedText = (!zone.parentLoop.IsReferencePlacedForLoop) & isFirstConnection ? VisualIdManager.GetManager().GetString(I18NStringKey.TextIOCalloutsLoop1, ReportUtilities.ReportCultureInfo) : string.Empty;


                    connectionLine = connectionLine.AddToSectionReference("To Page {###} for input {####}", receivedText);

                    zone.parentLoop.IsReferencePlacedForLoop = true;
                }
                else
                {
                    var receivedText = isFirstConnection ? VisualIdManager.GetManager().GetString(I18NStringKey.TextIOCalloutsLoop1, ReportUtilities.ReportCultureInfo) : string.Empty;

                    // Zones outside a loop get the loop label on every first connection, with no
                    // shared flag to limit it.
                    connectionLine = connectionLine.AddToSectionReference("To Page {###} for input {####}", receivedText);
                }

                return new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPath.AsReadOnly(), ReferenceType.OneLineReference, ConnectionLineType.UpRight);
            }
            else
            {
                // The first connection of a loop that has no reference yet gets a page reference
                // numbered by the zone's ballast loop index instead of a continuation note. Later
                // connections fall through to the continuation branch.
                if (zone != null && zone.parentLoop != null && (!zone.parentLoop.IsReferencePlacedForLoop) & isFirstConnection)
                {
                    sequenceno = zone.BallastLoopIndex.ToString();
                    connectionLine = DSizeConnectionHelper2.AddToPageReference(pageList, connectionLine, sequenceno);

                    zone.parentLoop.IsReferencePlacedForLoop = true;

                    return new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPath.AsReadOnly(), ReferenceType.ControlPageReference, ConnectionLineType.UpRight)
                    {
                        WireLegend = wireLeg
                    };
                }
                else
                {
                    // The continuation text names the next page as page.PageNumber + 1 and is
                    // shown only on the first connection. The cast throws if the connection line
                    // does not implement ITextReplacementContextAware.
                    var receivedText = isFirstConnection ? VisualIdManager.GetManager().GetString(I18NStringKey.TextOneLineContinuesToPageX, ReportUtilities.ReportCultureInfo, page.PageNumber + 1) : string.Empty;
                    ((ITextReplacementContextAware)connectionLine).AddTextReplacement("To Page {###}", receivedText);

                    return new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPath.AsReadOnly(), ReferenceType.ContinuesToPageXReference, ConnectionLineType.UpRight);
                }
            }
        }
    }
}
