/*
 * Builds the route for a connection whose destination is reached up and to the right on another
 * page or section, and attaches the reference text the drawing prints for it. The route has three
 * points: the source endpoint, an intermediate point at the same X, and a horizontal end point
 * near the section's insertion column. The end point is pushed right by the wire index so that
 * parallel wires stay apart. The reference text depends on whether the destination is a triac
 * zone, whether the line comes from a previous section, and whether this is the first connection.
 * The result is wrapped in a decorator that carries the points, reference type and line type.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

public class UpRightNextPageOrSectionConnectionCreator
{
	internal static IConnectionLine DecorateUpRightNextPageOrSectionReferences(
		ReadOnlyCollection<IPage> pageList,
		IPage page,
		IConnectionLine connectionLine,
		bool isFirstConnection,
		bool isConnFromPreviousSection,
		int sectionNumber)
	{
		// Filled in path order (source, intermediate, end), so the decorator receives the segments
		// in drawing sequence.
		List<Point> list = [];
		ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);
		// Power boosters are replaced by their parent zone here, so the wire-index lookup and the
		// triac-zone test below both see the zone.
		IOneLineItem destinationOnelineItem = GetDestinationOnelineItem(connectionLine);
		ConnectionTypeData effectiveWireIndex = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(destinationOnelineItem, connectionLine);
		_ = connectionLine.FromSource;
		_ = OneLineDrawingConstants.DeviceRowIndex;
		// Setting the destination type on the shared wire data affects both the source point and
		// the intermediate point computed next, since both calls receive it.
		effectiveWireIndex.destinationType = DestinationType.T;
		Point point = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, connectionEndPointIndexes.SourceCellSectionIndexInPage, page, effectiveWireIndex);
		Point point2 = new Point(point.X, DSizeConnectionHelper.GetIntermediatePointLocation(connectionEndPointIndexes, effectiveWireIndex, page, false));
		PageSection pageSection = page.Sections[connectionEndPointIndexes.SourceCellSectionIndexInPage];
		// The end point starts at the device row in the source section's insertion column and gets
		// no wire data. Its Y is then overwritten with the intermediate Y so the last segment is
		// horizontal.
		Point physicalPoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex, DSizeConnectionHelper2.GetIndexForInsertionPoint(pageSection), connectionEndPointIndexes.SourceCellSectionIndexInPage, page, null);
		physicalPoint.Y = point2.Y;
		// If the insertion column lies left of the vertical segment, the end point is moved one
		// load spacing to its right, so the horizontal run always goes rightward.
		if (physicalPoint.X < point2.X)
		{
			physicalPoint.X = point2.X + OneLineDrawingConstants.SpaceBetweenTwoLoads;
		}
		// For example, wire index 2 shifts the end point right by 2 × SpaceBetweenToNextTriacZone,
		// while index 0 leaves it unchanged.
		physicalPoint.X += (double)effectiveWireIndex.connectionLineWireIndex * OneLineDrawingConstants.SpaceBetweenToNextTriacZone;
		list.Add(point);
		list.Add(point2);
		list.Add(physicalPoint);
		if (destinationOnelineItem is IOneLineTriacZone triacZone)
		{
			WireLegend wireLegend = new WireLegend();
			wireLegend.WireLegendType = WireLegendType.TriacLoad;
			wireLegend.Location = new Point(physicalPoint.X + OneLineDrawingConstants.HorizontalOffsetForTraicZoneLegend, physicalPoint.Y);
			// Because && binds tighter than ||, a section reference is used in two cases. One is a
			// line from a previous section on a multi-section page whose source is not in the last
			// section. The other is a DIN rail panel source on any connection after the first.
			if (isConnFromPreviousSection && page.Sections.Count > 1 && connectionEndPointIndexes.SourceCellSectionIndexInPage < page.Sections.Count - 1 || (connectionLine.FromSource.IsDinRailPanel() && !isFirstConnection))
			{
				// Only the first connection gets the localized bullet text; later connections have
				// the placeholder replaced by an empty string.
				string sectionReference = (isFirstConnection ? VisualIdManager.GetManager().GetString(VisualIdRes.To_Page_Section_Bullet_Reference, ReportUtilities.ReportCultureInfo) : string.Empty);
				connectionLine = DSizeConnectionHelper2.AddToSectionReference(connectionLine, "To Page {###}", sectionReference);
			}
			else if (isFirstConnection)
			{
				// The first connection outside the section case gets a page reference built from
				// the page list and the zone's sequence number.
				connectionLine = DSizeConnectionHelper2.AddToPageReference(pageList, connectionLine, triacZone.ZoneSequenceNumber.GetZoneSequenceNumberString());
			}
			else
			{
				connectionLine = DSizeConnectionHelper2.AddToSectionReference(connectionLine, "To Page {###}", string.Empty);
			}
			return new ConnectionLinePhysicalPointsDecorator(connectionLine, list.AsReadOnly(), ReferenceType.SectionSlashPage, ConnectionLineType.UpRight)
			{
				WireLegend = wireLegend
			};
		}
		if (isConnFromPreviousSection)
		{
			// Non-triac destinations arriving from a previous section use the longer placeholder,
			// which also names the input, and the FirstSectionDevice reference type.
			string sectionReference2 = (isFirstConnection ? VisualIdManager.GetManager().GetString(VisualIdRes.To_Page_Section_Bullet_Reference, ReportUtilities.ReportCultureInfo) : string.Empty);
			connectionLine = DSizeConnectionHelper2.AddToSectionReference(connectionLine, "To Page {###} for input {####}", sectionReference2);
			return new ConnectionLinePhysicalPointsDecorator(connectionLine, list.AsReadOnly(), ReferenceType.FirstSectionDevice, ConnectionLineType.UpRight);
		}
		// The localized page reference is formatted with PageNumber + 1, pointing to the following
		// page; later connections again get empty text.
		string sectionReference3 = (isFirstConnection ? VisualIdManager.GetManager().GetString(VisualIdRes.To_Page_References, ReportUtilities.ReportCultureInfo, page.PageNumber + 1) : string.Empty);
		connectionLine.AddTextReplacement("To Page {###}", sectionReference3);
		return new ConnectionLinePhysicalPointsDecorator(connectionLine, list.AsReadOnly(), ReferenceType.SectionSlashPage, ConnectionLineType.UpRight);
	}

	private static IOneLineItem GetDestinationOnelineItem(IConnectionLine connectionLine)
	{
		IOneLineItem toDestination = connectionLine.ToDestination;
		if (connectionLine.ToDestination is IOneLinePowerBooster oneLinePowerBooster)
		{
			toDestination = oneLinePowerBooster.ParentZone;
		}
		return toDestination;
	}
}
