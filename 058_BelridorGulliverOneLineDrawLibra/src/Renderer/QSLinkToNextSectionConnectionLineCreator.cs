/*
 * Builds the outgoing QS link wire from a source to a destination in a later section of the same
 * page. Connect passes the line through unchanged, and DecorateQSLinkToNextSection does the
 * routing. It starts at the source's Q point and adds a frame of helper-supplied points at each
 * section boundary it crosses. When it skips a section, it also drops to the top of the next one.
 * It ends at the left margin at the destination's height. The wire legend carries the
 * destination's link number, and a non-adjacent T-link source is returned as a T-tap line holding
 * only the source point.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class QSLinkToNextSectionConnectionLineCreator : ConnectionLineCreatorBase
    {
        /// <summary>
        /// Returns the input untouched; routing happens only through DecorateQSLinkToNextSection.
        /// </summary>
        internal override IConnectionLine Connect(ReadOnlyCollection<Interfaces.IPage> pageList, Interfaces.IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            return connectionLine;
        }

        internal IConnectionLine DecorateQSLinkToNextSection(ReadOnlyCollection<Interfaces.IPage> pageList, Interfaces.IPage page, IConnectionLine qsLinkConnection)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, qsLinkConnection);

            IOneLineItem sourceOneLineItem = qsLinkConnection.FromSource;
            IOneLineItem destinationOneLine = qsLinkConnection.ToDestination;

            System.Windows.Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.Q));
            sourcePoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(sourcePoint, true, sourceOneLineItem);

            points.Add(sourcePoint);

            // The running total becomes the summed height of sections 0 through the source
            // section, the bottom edge of the source section; with heights 100, 120 and 80 and
            // source section 1, it is 220.
            double cumulativeTotalSectionHeight = 0;

            for (int i = 0; i <= connectionEndPointIndexes.SourceCellSectionIndexInPage; i++)
            {
                cumulativeTotalSectionHeight += page.Sections[i].SectionHeight;
            }

            // There is one iteration per boundary crossed, so source section 0 and destination
            // section 2 give iterations 0 and 1; if the destination section is not after the
            // source section, no frame points are added.
            for (int i = connectionEndPointIndexes.SourceCellSectionIndexInPage; i < connectionEndPointIndexes.DestinationCellSectionIndexInPage; i++)
            {
                // The helper receives the boundary height and the Y of the last point, so each
                // frame continues from wherever the wire currently is.
                List<System.Windows.Point> pointsForCurrentSection = DSizeConnectionHelper2.GetNextSectionPointsFrame(cumulativeTotalSectionHeight, points.Last().Y);
                pointsForCurrentSection.ForEach((point) =>
                {
                    points.Add(point);
                });

                //To Skip to Next Section
                if (i + 1 != connectionEndPointIndexes.DestinationCellSectionIndexInPage)
                {
                    cumulativeTotalSectionHeight += page.Sections[i + 1].SectionHeight;
                    // The point keeps the last X, so this segment is vertical; Y falls as the
                    // total grows, so lower sections have smaller Y.
                    System.Windows.Point fromSkipSectionPoint = new System.Windows.Point(points.Last().X, OneLineDrawingConstants.DPageTopLeftCellPointY - cumulativeTotalSectionHeight + OneLineDrawingConstants.QSLinkLeftVerticalOffset);
                    points.Add(fromSkipSectionPoint);
                }
            }

            System.Windows.Point toPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.Q));
            toPoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(toPoint, isSource: false, destinationOneLine);
            // Only the destination's Y is kept; the wire ends at the QS link left margin instead
            // of at the device.
            toPoint.X = OneLineDrawingConstants.QSLinkLeftMargin;
            points.Add(toPoint);

            //Adding Wire Legend
            WireLegend wireLegend = DSizeConnectionHelper2.GetWireLegend(qsLinkConnection);
            // points[1] is the first frame point, or the end point when no boundary was crossed.
            System.Windows.Point wireLegendLocation = DSizeConnectionHelper2.GetWireLegendLocationForLink(sourceOneLineItem, null, sourcePoint, points[1]);
            wireLegend.Location = wireLegendLocation;
            IOneLineLink destinationLink = (qsLinkConnection.ToDestination as IOneLineDevice).Link;
            // Unlike the next-page wire, this legend shows the destination device's link number.
            wireLegend.Description = destinationLink != null ? destinationLink.LinkNumber : String.Empty;

            if (qsLinkConnection.FromSource is IOneLineTLink && qsLinkConnection.ToCell.Value != qsLinkConnection.FromCell.Value + 1)
            {
                // Only the source point is passed to the T-tap decoration, so none of the
                // section-crossing route is drawn on that path.
                IConnectionLine tapConnection = DSizeConnectionHelper2.DecorateTTapConnectionLine(ReferenceType.QSLink, points.Take(1).ToList(), qsLinkConnection, page, string.Empty);
                DSizeConnectionHelper.AddEcoLinks(tapConnection);

                return tapConnection;
            }

            ConnectionLinePhysicalPointsDecorator connectionLinePhysicalPointsDecorator = new ConnectionLinePhysicalPointsDecorator(qsLinkConnection, points.AsReadOnly(), ReferenceType.QSLink, ConnectionLineType.UpRight);
            connectionLinePhysicalPointsDecorator.WireLegend = wireLegend;

            DSizeConnectionHelper.AddEcoLinks(connectionLinePhysicalPointsDecorator);

            return connectionLinePhysicalPointsDecorator;
        }


    }
}
