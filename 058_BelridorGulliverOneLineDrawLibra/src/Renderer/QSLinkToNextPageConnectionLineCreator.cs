/*
 * Builds the outgoing QS link wire from a source to a destination on a later page. Connect passes
 * the line through unchanged, so only DecorateQSLinkToNextPageReferences does the work. It draws a
 * horizontal segment from the source's Q point to just inside the right margin. It then labels the
 * wire with "To Page" text, either built inline or supplied by the shared helper. It also builds a
 * wire legend carrying the source's link number and adds eco links to the returned line. A T-link
 * source that is not directly left of its destination is returned as a T-tap line without the
 * legend.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class QSLinkToNextPageConnectionLineCreator : ConnectionLineCreatorBase
    {
        /// <summary>
        /// Returns the input untouched; decoration happens only through
        /// DecorateQSLinkToNextPageReferences.
        /// </summary>
        internal override IConnectionLine Connect(ReadOnlyCollection<Interfaces.IPage> pageList, Interfaces.IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            return connectionLine;
        }

        /// <summary>
        /// Decorate the Page To Reference
        /// </summary>
        /// <param name="pageList">List of Pages</param>
        /// <param name="page">Current Page</param>
        /// <param name="qsLinkConnection">Current QS Link Connection</param>
        /// <param name="numberOfSensorConnections">Number of Sensor Connections</param>
        public IConnectionLine DecorateQSLinkToNextPageReferences(ReadOnlyCollection<Interfaces.IPage> pageList, Interfaces.IPage page, IConnectionLine qsLinkConnection, int numberOfSensorConnections)
        {
            List<Point> points = new List<Point>();

            ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, qsLinkConnection);

            //Source and Device of the OneLine Connection
            IOneLineItem sourceOneLineItem = qsLinkConnection.FromSource;
            IOneLineItem oneLineDeviceDestinationLoad = qsLinkConnection.ToDestination;
            OneLineItemType sourceOneLineItemType = OneLineItemType.None;


            if (sourceOneLineItem != null)
            {
                sourceOneLineItemType = sourceOneLineItem.OneLineItemType;
            }

            Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.Q));
            // isSource is true on the source side, the opposite of the destination-side
            // adjustment used for incoming wires.
            sourcePoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(sourcePoint, isSource: true, sourceOneLineItem);

            // The second point keeps the source Y and moves to QSLinkRightMarginX less
            // QSLinkFromPageRightFactor, so the wire runs horizontally to where the to-page label
            // sits.
            Point newSourcePoint = new Point(OneLineDrawingConstants.QSLinkRightMarginX - OneLineDrawingConstants.QSLinkFromPageRightFactor, sourcePoint.Y);

            points.Add(sourcePoint);
            points.Add(newSourcePoint);

            IOneLineDevice oneLineDeviceToDestination = qsLinkConnection.ToDestination as IOneLineDevice;

            // Finds the page whose grid columns contain the destination column; its PageNumber
            // goes into the inline label.
            var pageOneLineDestinationBelongsTo = pageList.Where((data) => data.ColumnIndexesFromGrid.IndexOf(qsLinkConnection.ToCell.Value) >= 0).FirstOrDefault();

            string pageAndLink = string.Empty;
            // A device number is appended only when it is non-empty, non-null and not "#0"; for
            // example, DeviceNumber "5" gives the suffix "(5)".
            if (((IOneLineItem)(oneLineDeviceToDestination)).DeviceNumber != string.Empty && ((IOneLineItem)(oneLineDeviceToDestination)).DeviceNumber != null && !((IOneLineItem)(oneLineDeviceToDestination)).DeviceNumber.Equals("#0"))
            {
                pageAndLink = string.Format("({0})", ((IOneLineItem)(oneLineDeviceToDestination)).DeviceNumber);
            }

            // Inline text is used only when the destination has a link and either its parent is a
            // OneLine with a HighSpeed or HighSpeed247 link or its parent is a Cabinet, and the
            // destination is not a T-link. The && binds before the ||, so the Cabinet case applies
            // for any link type. Every other case falls back to AddToPageReference.
            if (oneLineDeviceToDestination.Link != null)
            {
                if (oneLineDeviceToDestination.Link.Parent.OneLineItemType == OneLineItemType.OneLine &&
                    (oneLineDeviceToDestination.Link.LinkType == LinkType.HighSpeed || oneLineDeviceToDestination.Link.LinkType == LinkType.HighSpeed247) ||
                    oneLineDeviceToDestination.Link.Parent.OneLineItemType == OneLineItemType.Cabinet)
                {
                    if (!(oneLineDeviceToDestination is IOneLineTLink))
                    {
                        // The label is two lines: the localized to-page message with the page
                        // number, then "area-name(number)", for example "A-Keypad(5)".
                        string pageNumberString = VisualIdManager.GetManager().GetString(StringKeys.ToPageMessage, ReportUtilities.ReportCultureInfo, pageOneLineDestinationBelongsTo.PageNumber) + Environment.NewLine + string.Format("{0}-{1}{2}", (object)oneLineDeviceToDestination.AreaName, (object)((IOneLineItem)oneLineDeviceToDestination).DisplayName, (object)pageAndLink);
                        ((ITextReplacementContextAware)qsLinkConnection).AddTextReplacement("To Page ###", pageNumberString);
                    }
                    else
                    {
                        qsLinkConnection = DSizeConnectionHelper2.AddToPageReference(pageList, qsLinkConnection);
                    }
                }
                else
                {
                    qsLinkConnection = DSizeConnectionHelper2.AddToPageReference(pageList, qsLinkConnection);
                }
            }
            else
            {
                qsLinkConnection = DSizeConnectionHelper2.AddToPageReference(pageList, qsLinkConnection);
            }


            WireLegend wireLegend = DSizeConnectionHelper2.GetWireLegend(qsLinkConnection);

            // The legend is placed using the source item and the two points of the horizontal run.
            Point wireLegendLocation = DSizeConnectionHelper2.GetWireLegendLocationForLink(sourceOneLineItem, null, sourcePoint, newSourcePoint);

            wireLegend.Location = wireLegendLocation;
            IOneLineLink sourceLink = (sourceOneLineItem as IOneLineDevice).Link;
            // The legend shows the source device's link number, or nothing when the source has no
            // link.
            wireLegend.Description = sourceLink != null ? sourceLink.LinkNumber : String.Empty;

            // For a non-adjacent T-link source, the legend built above is not attached to the
            // returned tap line.
            if (qsLinkConnection.FromSource is IOneLineTLink && qsLinkConnection.ToCell.Value != qsLinkConnection.FromCell.Value + 1)
            {
                IConnectionLine tapConnection = DSizeConnectionHelper2.DecorateTTapConnectionLine(ReferenceType.QSLink, points, qsLinkConnection, page, string.Empty);
                DSizeConnectionHelper.AddEcoLinks(tapConnection);

                return tapConnection;
            }

            ConnectionLinePhysicalPointsDecorator connectionLinePhysicalPointsDecorator = new ConnectionLinePhysicalPointsDecorator(qsLinkConnection, points.AsReadOnly(), ReferenceType.QSToNextPage, ConnectionLineType.UpRight);
            connectionLinePhysicalPointsDecorator.WireLegend = wireLegend;

            // Eco links are added to whichever line is returned, on both paths.
            DSizeConnectionHelper.AddEcoLinks(connectionLinePhysicalPointsDecorator);
            

            return connectionLinePhysicalPointsDecorator;
        }

    }
}
