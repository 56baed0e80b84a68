/*
 * Builds the incoming processor-link wire for a destination whose source lies in an earlier
 * section of the same page or on an earlier page. The wire has two points: it starts at a
 * reference block beside the device in the column to the left and ends at the destination's Q
 * connection point. Reference-block text groups 3 to 5 are then filled with the origin message,
 * the reference number, the source name and the destination's link number. For single T-tap
 * destinations, the full line is added to the page here, and a one-point horizontal ResetTitle
 * decorator is returned in its place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

internal class ProcessorLinkPreviousPageOrSectionConnectionCreator : ConnectionLineCreatorBase
{
    internal IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine processorLinkConnection, bool isFromPreviousSection)
    {
        List<Point> list = new List<Point>();
        ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, processorLinkConnection);
        // The start is the insertion point of the first item on the device row in the column just
        // left of the destination, in the same section, so the destination column index must be at
        // least 1.
        Point relativePoint = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns[connectionEndPointIndexes.DestinationCellColumnIndexInPage - 1].GetFirstOrDefaultOneLineItem(OneLineDrawingConstants.DeviceRowIndex, OneLineItemType.None).InsertionPoint;
        // Shifts the start right by ReferenceBlockOffest so the wire begins at the reference block
        // rather than at the neighbouring device's insertion point.
        relativePoint.X += OneLineDrawingConstants.ReferenceBlockOffest;
        Point physicalPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, new ConnectionTypeData(DestinationType.Q));
        // isSource is false because the wire enters the destination from its left side.
        physicalPoint = DSizeConnectionHelper.GetCalculatedPointForConnectionLine(physicalPoint, isSource: false, processorLinkConnection.ToDestination);
        list.Add(relativePoint);
        list.Add(physicalPoint);
        processorLinkConnection = new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, list.AsReadOnly(), ReferenceType.ProcessorLink, ConnectionLineType.UpRight);
        string empty = string.Empty;
        if (processorLinkConnection.ToDestination is IOneLineDevice oneLineDevice)
        {
            empty = oneLineDevice.Link.LinkNumber;
        }

        // A wire from an earlier section gets the fixed previous-source message, while a wire from
        // another page gets a message carrying that page's number.
        if (isFromPreviousSection)
        {
            _ = page.Sections.Where((data) => data.Value.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.FromCell.Value) >= 0).FirstOrDefault().Key;
            processorLinkConnection.AddGroupTextReplacement(3, "Text Line 1", VisualIdManager.GetManager().GetString(StringKeys.PreviousPSource, ReportUtilities.ReportCultureInfo));
        }
        else
        {
            // Finds the page whose grid column list contains the source column; its PageNumber is
            // written into the message.
            IPage page2 = pageList.Where((data) => data.ColumnIndexesFromGrid.IndexOf(processorLinkConnection.FromCell.Value) >= 0).FirstOrDefault();
            processorLinkConnection.AddGroupTextReplacement(3, "Text Line 1", VisualIdManager.GetManager().GetString(StringKeys.ProcessorLinkMessage, ReportUtilities.ReportCultureInfo, page2.PageNumber));
        }

        DSizeConnectionHelper2.AddToSectionReference(processorLinkConnection, "From Page ###", "");
        processorLinkConnection.AddGroupTextReplacement(4, "{P}", processorLinkConnection.ReferenceNumber.ToString());
        processorLinkConnection.AddGroupTextReplacement(5, "Text Line 1", processorLinkConnection.FromSource.DisplayName);
        processorLinkConnection.AddGroupTextReplacement(5, "Text Line 2", empty);
        // The check runs on the already decorated line, which still exposes the original
        // destination.
        if (processorLinkConnection.ToDestination is IOneLineDevice device && device.IsSingleTTapDevice)
        {
            page.AddConnection(processorLinkConnection);
            List<Point> list2 = new List<Point>();
            // The cast holds because processorLinkConnection was replaced by a
            // ConnectionLinePhysicalPointsDecorator above; only its end point is kept for the
            // ResetTitle marker.
            Point item = (processorLinkConnection as ConnectionLinePhysicalPointsDecorator).Points.Last();
            list2.Add(item);
            return new ConnectionLinePhysicalPointsDecorator(processorLinkConnection, list2.AsReadOnly(), ReferenceType.ResetTitle, ConnectionLineType.Horizontal);
        }

        return processorLinkConnection;
    }
}
