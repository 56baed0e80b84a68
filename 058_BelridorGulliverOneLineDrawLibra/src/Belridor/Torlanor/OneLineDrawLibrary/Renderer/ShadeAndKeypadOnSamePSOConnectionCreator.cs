/*
 * Draws the wires of a powered shade link whose shades and keypads share a power supply but are
 * split across pages or sections. Incoming wires run from the left margin to the destination, and
 * outgoing wires run from the source to a fixed point near the right margin. Wires between
 * sections of one page trace down through each section boundary with help from
 * DSizeConnectionHelper2. Shades connect at their D or R points, while other devices connect at Q
 * and are adjusted by DSizeConnectionHelper for their type and direction. Each result gets a
 * powered-link legend whenever its destination device has a link.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    class ShadeAndKeypadOnSamePSOConnectionCreator: ConnectionLineCreatorBase
    {
        #region Internal Methods
        /// <summary>
        /// Returns a two-point line from the left edge to the destination, ordered left to right.
        /// </summary>
        internal IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine,
                                                                                                                    bool isFromPreviousSection)
        {
            List<Point> pointList = new List<Point>();
            string label = string.Empty;
            ReferenceType referenceType = ReferenceType.None;

            ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);

            Point point1;

            // Shades are entered at D. Any other destination uses Q, adjusted as an incoming end
            // (flag false).
            if (connectionLine.ToDestination is IOneLineShade)
            {
                point1 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                    connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                    connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                    page,
                    new ConnectionTypeData(DestinationType.D, 1));
            }
            else
            {
                point1 = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
                        connectionEndPointIndexes.DestinationCellColumnIndexInPage,
                        connectionEndPointIndexes.DestinationCellSectionIndexInPage,
                        page,
                        new ConnectionTypeData(DestinationType.Q, 1));
                point1 = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(point1, false, connectionLine.ToDestination);
            }

            // Within the same page the line starts at the QS link left margin. From another page
            // it starts at the from-page insertion point offset by the page margin.
            Point point2 = isFromPreviousSection ? new Point(OneLineDrawingConstants.QSLinkLeftMargin, point1.Y) : 
                new Point(DSizeConnectionHelper2.OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), point1.Y);



            pointList.Add(point2);
            pointList.Add(point1);

            // Only a line arriving from another page gets the from-page text and the
            // PowerpackFromOtherPage type. A line from a previous section keeps ReferenceType
            // None.
            if (!isFromPreviousSection)
            {
                connectionLine = DSizeConnectionHelper2.AddFromPageReference(pageList, connectionLine, false);
                referenceType = ReferenceType.PowerpackFromOtherPage;
            }

            WireLegend wireLegend = this.GetWireLegend(connectionLine, point2, point1);

            ConnectionLinePhysicalPointsDecorator connectionLinePhysicalPointsDecorator = new ConnectionLinePhysicalPointsDecorator(connectionLine,
                                                            pointList.AsReadOnly(), referenceType, ConnectionLineType.UpRight)
            {
                WireLegend = wireLegend
            };

            return connectionLinePhysicalPointsDecorator;
        }

        /// <summary>
        /// Builds the outgoing counterpart: a two-point horizontal line from the source to the
        /// right margin, always typed ShadeTo and given a to-page reference.
        /// </summary>
        public IConnectionLine DecorateShadePSOToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine shadeConnection)
        {
            List<Point> points = new List<Point>();
            ConnectionEndPointIndexes sourceRowColumns = new ConnectionEndPointIndexes(page, shadeConnection);
            IOneLineItem itemConnectedFrom = shadeConnection.FromSource;
            Point point1;
            // A shade source leaves from R. Other sources leave from Q, adjusted as an outgoing
            // end (flag true).
            if (itemConnectedFrom is IOneLineShade)
            {
                point1 = ConnectionPointCalculator.GetPhysicalPoint(sourceRowColumns.SourceCellRowIndexInPage,
                sourceRowColumns.SourceCellColumnIndexInPage, sourceRowColumns.SourceCellSectionIndexInPage, page,
                new ConnectionTypeData(DestinationType.R, 1));
            }
            else
            {
                point1 = ConnectionPointCalculator.GetPhysicalPoint(sourceRowColumns.SourceCellRowIndexInPage,
                        sourceRowColumns.SourceCellColumnIndexInPage, sourceRowColumns.SourceCellSectionIndexInPage, page,
                        new ConnectionTypeData(DestinationType.Q, 1));
                point1 = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(point1, true, itemConnectedFrom);
            }

            // The end stops QSLinkFromPageRightFactor short of the right margin, level with the
            // source.
            Point point2 = new Point(OneLineDrawingConstants.QSLinkRightMarginX - OneLineDrawingConstants.QSLinkFromPageRightFactor, point1.Y);
            points.Add(point1);
            points.Add(point2);

            shadeConnection = DSizeConnectionHelper2.AddToPageReference(pageList, shadeConnection);
            WireLegend wireLegend = this.GetWireLegend(shadeConnection, point1, point2);
            ConnectionLinePhysicalPointsDecorator connectionLinePhysicalPointsDecorator = new ConnectionLinePhysicalPointsDecorator(shadeConnection,
                points.AsReadOnly(), ReferenceType.ShadeTo, ConnectionLineType.UpRight)
            {
                WireLegend = wireLegend
            };
            return connectionLinePhysicalPointsDecorator;
        }

        /// <summary>
        /// Routes a link from a source section down to a later section on the same page. The
        /// destination section index must not be smaller than the source's, otherwise the loop adds
        /// nothing and the line runs straight to the left margin.
        /// </summary>
        internal IConnectionLine DecorateQSLinkToNextSection(ReadOnlyCollection<IPage> pageList,
            IPage page,
            IConnectionLine shadeConnection)
        {
            List<Point> points = new List<Point>();
            ConnectionEndPointIndexes endPointIndexes = new ConnectionEndPointIndexes(page, shadeConnection);
            IOneLineItem itemConnectedFrom = shadeConnection.FromSource;
            IOneLineItem itemConnectedTo = shadeConnection.ToDestination;
            Point point1;

            if (itemConnectedFrom is IOneLineShade)
            {
                point1 = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.SourceCellRowIndexInPage,
                endPointIndexes.SourceCellColumnIndexInPage, endPointIndexes.SourceCellSectionIndexInPage, page,
                new ConnectionTypeData(DestinationType.R, 1));
            }
            else
            {
                point1 = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.SourceCellRowIndexInPage,
                    endPointIndexes.SourceCellColumnIndexInPage, endPointIndexes.SourceCellSectionIndexInPage, page,
                    new ConnectionTypeData(DestinationType.Q, 1));
                point1 = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(point1, true, itemConnectedFrom);
            }

            points.Add(point1);
            double heightAboveSecondSection = 0;

            // Sums the heights of all sections up to and including the source section, giving the
            // distance from the page top to the first boundary the line must cross.
            for (int i = 0; i <= endPointIndexes.SourceCellSectionIndexInPage; i++)
            {
                heightAboveSecondSection += page.Sections[i].SectionHeight;
            }

            // With source section 0 and destination section 2, the height starts as h0. In pass 0
            // the frame points are added, then h1 is added and a point is placed just inside the
            // top of section 2. In pass 1 the frame points use h0 + h1, and no extra point is
            // added because section 2 is the destination.
            for (int currentSectionIndex = endPointIndexes.SourceCellSectionIndexInPage;
                currentSectionIndex < endPointIndexes.DestinationCellSectionIndexInPage; currentSectionIndex++)
            {
                var nextSectionPointsFrame = DSizeConnectionHelper2.GetNextSectionPointsFrame(heightAboveSecondSection,
                    points.Last().Y);
                nextSectionPointsFrame.ForEach(point=> points.Add(point));

                if (currentSectionIndex + 1 != endPointIndexes.DestinationCellSectionIndexInPage)
                {
                    heightAboveSecondSection += page.Sections[currentSectionIndex + 1].SectionHeight;
                    Point endPoint = new Point(points.Last().X, OneLineDrawingConstants.DPageTopLeftCellPointY -
                        heightAboveSecondSection + OneLineDrawingConstants.QSLinkLeftVerticalOffset);
                    points.Add(endPoint);
                }
            }

            Point point = new Point();

            if (itemConnectedTo is IOneLineShade)
            {
                point = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.DestinationCellRowIndexInPage,
                endPointIndexes.DestinationCellColumnIndexInPage, endPointIndexes.DestinationCellSectionIndexInPage, page,
                new ConnectionTypeData(DestinationType.D, 1));
            }
            else
            {
                point = ConnectionPointCalculator.GetPhysicalPoint(endPointIndexes.DestinationCellRowIndexInPage,
                    endPointIndexes.DestinationCellColumnIndexInPage, endPointIndexes.DestinationCellSectionIndexInPage, page,
                    new ConnectionTypeData(DestinationType.Q, 1));
                point = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(point, false, itemConnectedTo);
            }

            // The destination point keeps its own Y but is moved to the left margin, so the last
            // segment enters the destination section from the left edge.
            point.X = OneLineDrawingConstants.QSLinkLeftMargin;
            points.Add(point);

            // The legend is placed on the first segment, between the source point and the first
            // frame point.
            WireLegend wireLegend = this.GetWireLegend(shadeConnection, point1, points[1]);
            ConnectionLinePhysicalPointsDecorator connectionLinePhysicalPointsDecorator =

                new ConnectionLinePhysicalPointsDecorator(shadeConnection, points.AsReadOnly(),
                ReferenceType.None, ConnectionLineType.UpRight)
                {
                    WireLegend = wireLegend
                };
            return connectionLinePhysicalPointsDecorator;
        }

        /// <summary>
        /// Returns null unless the destination is an IOneLineDevice with a non-null Link. The
        /// location comes from the source item and the two segment ends given by the caller.
        /// </summary>
        private WireLegend GetWireLegend(IConnectionLine connectionLine, Point startPoint, Point endPoint)
        {
            WireLegend wireLegend = null;
            if (((connectionLine.ToDestination as IOneLineDevice)?.Link) != null)
            {
                wireLegend = new WireLegend();
                wireLegend.WireLegendType = WireLegendType.PoweredLink;

                Point location = DSizeConnectionHelper2.GetWireLegendLocationForLink(connectionLine.FromSource, null, startPoint, endPoint);
                wireLegend.Location = location;
            }

            return wireLegend;
        }
        #endregion // Internal Methods
    }
}
