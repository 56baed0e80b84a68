/*
 * Builds the incoming QS link wire for a destination whose source sits in an earlier section or on
 * an earlier page. The wire is a two-point horizontal segment at the destination's height. It
 * starts at the QS link left margin for a section crossing, or at the page-margin-adjusted
 * from-page insertion point for a page crossing, and it ends at the destination's Q point. A page
 * crossing to a device that has a link also gets from-page reference text and the Per1 reference
 * type. A T-link source that is not in the column right before the destination goes through T-tap
 * decoration with an origin message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

internal class QSLinkPreviousPageOrSectionConnectionCreator : ConnectionLineCreatorBase
{
    internal IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, bool isFromPreviousSection)
    {
        List<Point> list = new List<Point>();
        string text = string.Empty;
        ReferenceType referenceType = ReferenceType.QSLink;
        ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);
        Point physicalPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.Q));
        physicalPoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(physicalPoint, isSource: false, connectionLine.ToDestination);
        // Both possible start points take physicalPoint.Y, so the segment is always horizontal
        // whichever margin is chosen.
        Point item = (isFromPreviousSection ? new Point(OneLineDrawingConstants.QSLinkLeftMargin, physicalPoint.Y) : new Point(DSizeConnectionHelper2.OffsetWithPageMargin(OneLineDrawingConstants.FromPageInsertionPoint), physicalPoint.Y));
        list.Add(item);
        list.Add(physicalPoint);
        // Only page crossings get the from-page reference text; section crossings keep the QSLink
        // reference type.
        if (!isFromPreviousSection && (connectionLine.ToDestination as Belridor.Gulliver.DomainObjects.OneLine.IOneLineDevice).Link != null)
        {
            connectionLine = DSizeConnectionHelper2.GetFromPageReferenceText(pageList, connectionLine);
            referenceType = ReferenceType.Per1;
        }

        // Adjacency means the destination column is exactly one past the source column: From 4 to
        // 5 takes the plain path below, while From 4 to 7 takes the T-tap path.
        if (connectionLine.FromSource is IOneLineTLink && connectionLine.ToCell.Value != connectionLine.FromCell.Value + 1)
        {
            // For a page crossing, the message carries the number of the page whose grid columns
            // contain the source column; a section crossing uses the fixed previous-source text.
            text = ((!isFromPreviousSection) ? VisualIdManager.GetManager().GetString(StringKeys.ProcessorLinkMessage, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, pageList.Where((data) => data.ColumnIndexesFromGrid.IndexOf(connectionLine.FromCell.Value) >= 0).FirstOrDefault().PageNumber) : VisualIdManager.GetManager().GetString(StringKeys.PreviousPSource, Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
            return DSizeConnectionHelper2.DecorateTTapConnectionLine(ReferenceType.PreviousPSource, list, connectionLine, page, text);
        }

        // Every other case is a plain two-point UpRight line.
        return new ConnectionLinePhysicalPointsDecorator(connectionLine, list.AsReadOnly(), referenceType, ConnectionLineType.UpRight);
    }
}
