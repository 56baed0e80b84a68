/*
 * Routes wires that leave the source along Y to the destination's height and then run along X into
 * the destination. Connect handles every source except spacers: it builds three points, adds four
 * decorated companion lines to the page, and returns the main line. Spacer sources, and
 * processor-to-zone wiring in general, go through GetConnectionPointsForUpRight. That method picks
 * one branch by destination kind; it may reroute the points onto a shared processor track through
 * DecorateUpRightPointForProcessor and may draw a separate zone-side reference through
 * DecorateZoneToProcessorReferenceConnectionLine. Every method here adds lines to the page's
 * connection list as it goes, in the order the AddConnection calls run.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
	using System.Collections.ObjectModel;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using Belridor.Gulliver.Infrastructure.I18N;
	using Belridor.Gulliver.DomainObjects.OneLine;
	using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
	using Belridor.Gulliver.OneLineDrawLibrary.Report;
	using Belridor.Gulliver.DomainObjects.Reports;

	
	public class UpRightConnectionLineCreator : ConnectionLineCreatorBase
	{
		internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
		{
			List<Point> points = new List<Point>();
			IOneLineItem destinationDevice = connectionLine.ToDestination;
			IOneLineItem sourceDevice = connectionLine.FromSource;
			ReferenceType referenceType = ReferenceType.HorizontalLine;
			ConnectionLineType connectionLineType = ConnectionLineType.UpRight;
			// The source point and all four companion decorations below use this wire data. The
			// spacer branch ignores it and computes its own copy.
			ConnectionTypeData connectionTypeData = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(destinationDevice, connectionLine);
			// Spacer sources return early. They get none of the four decorations below, only what
			// GetConnectionPointsForUpRight adds to the page.
			if (sourceDevice.OneLineItemType == OneLineItemType.Spacer)
			{
				return new ConnectionLinePhysicalPointsDecorator(connectionLine, GetConnectionPointsForUpRight(pageList, page, connectionEndPointIndexes, connectionLine),
					referenceType, connectionLineType);
			}
			// Only processor sources keep the destination type chosen by the wire calculator.
			// Every other source is forced to T before the source point is computed, and the
			// decorators below receive the changed value.
			if (sourceDevice.OneLineItemType != OneLineItemType.Processor)
			{
				connectionTypeData.destinationType = DestinationType.T;
			}

			Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.SourceCellRowIndexInPage,
				connectionEndPointIndexes.SourceCellColumnIndexInPage,
				connectionEndPointIndexes.SourceCellSectionIndexInPage,
				page,
				connectionTypeData);
			var destinationSection = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage];
			var column = destinationSection.Columns[connectionEndPointIndexes.DestinationCellColumnIndexInPage];
			// The destination point is measured against the first item of the destination's own
			// type found in that row of the destination column. This item is passed to the point
			// calculator.
			var oneLineItem = column.GetFirstOrDefaultOneLineItem(connectionEndPointIndexes.DestinationCellRowIndexInPage, destinationDevice.OneLineItemType);
			
			Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.DestinationCellRowIndexInPage,
				connectionEndPointIndexes.DestinationCellColumnIndexInPage,
				connectionEndPointIndexes.DestinationCellSectionIndexInPage,
				page,
				new ConnectionTypeData(DestinationType.D, 1), 
				oneLineItem);
			// A power supply that is assigned elsewhere is not reached at its own connection
			// point. The end is pulled to 0.35 past the source X at the destination's Y, so the
			// horizontal run is 0.35 long; a source X of 12 gives an end X of 12.35.
			if (destinationDevice.OneLineItemType == OneLineItemType.PowerSupply && destinationDevice.PowerSupplyAssignedTo != null)
			{
				destinationPoint = new Point(sourcePoint.X + .35, destinationPoint.Y);
			}

			// The single bend takes the source's X and the destination's Y, so the wire has two
			// straight segments.
			Point sourceDestinationAlignedPoint = new(
				sourcePoint.X,
				destinationPoint.Y);

			points.Add(sourcePoint);
			points.Add(sourceDestinationAlignedPoint);
			points.Add(destinationPoint);
			// The four companion lines are built from the same three points and added in this
			// order. Each one is a separate connection on the page besides the main line returned
			// below.
			var decoratedConnectionLine = DSizeConnectionHelper2.DecorateConnectionLineForDVTV(page, connectionEndPointIndexes, connectionLine, destinationDevice, connectionTypeData);
			page.AddConnection(decoratedConnectionLine);
			var groupBallastConnectionLine = DSizeConnectionHelper2.DecorateConnectionLineForGroupBallastDriver(page, connectionEndPointIndexes, connectionLine, destinationDevice, connectionTypeData, points);
			page.AddConnection(groupBallastConnectionLine);

			var decoratedConnectionLine2 = DSizeConnectionHelper2.DecorateConnectionLineWithSensorInputNumber(connectionLine, points, -1, -1);
			page.AddConnection(decoratedConnectionLine2);

			var decoratedConnectionLine3 = DSizeConnectionHelper2.GetDecoratedConnectionLineWithWireLegend(points, connectionLine);
			page.AddConnection(decoratedConnectionLine3);

			return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), referenceType, connectionLineType);
		}

		/// <summary>
		/// Builds the source, bend and destination points for a processor or spacer wire, then
		/// reroutes, trims or shifts them by destination kind, adds the matching companion lines to
		/// the page, and returns the final points. Passing false for drawZoneToProcessorReference
		/// skips the extra zone-side reference line.
		/// </summary>
		internal ReadOnlyCollection<System.Windows.Point> GetConnectionPointsForUpRight(
			ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, bool drawZoneToProcessorReference = true)
		{
			var points = new List<Point>();
			var toGanagedIndex = connectionLine.ToGanagedIndex;
			var source = connectionLine.FromSource;
			var destination = connectionLine.ToDestination;
			var ballastZoneToPlace = DSizeConnectionHelper2.GetZoneInOneLineItem(destination);
			// The horizontal slot defaults to the line's reference number. For a processor feeding
			// a zone, it becomes the position of that zone's parent loop in the processor's loop
			// list.
			var ecosystemIndex = connectionLine.ReferenceNumber;
			ConnectionTypeData connectionTypeData2 = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(destination, connectionLine);
			if (source is IOneLineProcessor && ballastZoneToPlace != null)
			{
				var processor = source as OneLineProcessor;
				var ecosystem = ballastZoneToPlace.parentLoop;
				ecosystemIndex = processor.EcosystemLoops.IndexOf(ecosystem);
			}

			Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.SourceCellRowIndexInPage,
				connectionEndPointIndexes.SourceCellColumnIndexInPage,
				connectionEndPointIndexes.SourceCellSectionIndexInPage,
				page,
				connectionTypeData2);
			// Each slot moves the source one load spacing along X, so parallel loops from one
			// processor get separate verticals. Slot 2 shifts the source by 2 ×
			// SpaceBetweenTwoLoads.
			sourcePoint.X += OneLineDrawingConstants.SpaceBetweenTwoLoads * ecosystemIndex;
			Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.DestinationCellRowIndexInPage,
				connectionEndPointIndexes.DestinationCellColumnIndexInPage,
				connectionEndPointIndexes.DestinationCellSectionIndexInPage,
				page,
				connectionTypeData2);

			Point sourceDestinationAlignedPoint = new(
				sourcePoint.X,
				destinationPoint.Y);

			points.Add(sourcePoint);
			points.Add(sourceDestinationAlignedPoint);
			points.Add(destinationPoint);
			IConnectionLine decorateConntectionLine = null;
			var destinationItem = connectionLine.ToDestination as IOneLineZone;
			// Only one of the following branches runs, and they are tested in order. A destination
			// that matches an earlier branch never gets the column or remote-zone adjustments of
			// the later ones.
			if ((ballastZoneToPlace != null || HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(destination)) && source is IOneLineProcessor)
			{
				// Only the first zone of the device, when it is not a hidden reference item, gets
				// the full processor route and the labels. Other zones go to the else branch.
				if (DSizeConnectionHelper2.IsFirstZoneInDBIDevice(destination) && !HorizontalAndVerticalLoadWiresCalculator.IsHiddenBallastReferenceItem(destination))
				{
					points = DecorateUpRightPointForProcessor(connectionLine, points, page, pageList);

					decorateConntectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.HorizontalLineTopDottedAndBottomPlainLine, ConnectionLineType.Horizontal);
					page.AddConnection(decorateConntectionLine);
					// The line's first text group gets the reference number as {P}, and {Text} is
					// filled in below.
					connectionLine.AddGroupTextReplacement(1, "{P}", connectionLine.ReferenceNumber.ToString());
					// {Text} names the processor directly when the page holding the source column
					// is this page. Otherwise it carries the 1-based loop number and this page's
					// number. First throws if no page contains the source column.
					if (pageList.First((pg) => pg.ColumnIndexesFromGrid.Contains(connectionLine.FromCell.Value)).PageNumber == page.PageNumber)
					{
						connectionLine.AddGroupTextReplacement(1, "{Text}", VisualIdManager.GetManager().GetString(I18NStringKey.EcosystemControllerProcessor, ReportUtilities.ReportCultureInfo));
					}
					else
					{
						int ecoNumber = HorizontalAndVerticalLoadWiresCalculator.GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(ballastZoneToPlace) + 1;
						connectionLine.AddGroupTextReplacement(1, "{Text}", 
							VisualIdManager.GetManager().GetString(I18NStringKey.MultiPageEcosystemConnectionLine, ReportUtilities.ReportCultureInfo, new object[]{ecoNumber.ToString(), page.PageNumber}));
					}
				}
				else
				{
					// Later zones of the same device collapse both bends onto the source point, so
					// all three points are the same spot and no visible wire is drawn. The zone is
					// reached through the reference line drawn below instead.
					points[1] = new Point(points[0].X, points[0].Y);
					points[2] = new Point(points[0].X, points[0].Y);
				}
				if (drawZoneToProcessorReference)
				{
					DecorateZoneToProcessorReferenceConnectionLine(connectionLine, page, pageList);
				}
			}
			else if (destination is OneLineInformationItem && source is IOneLineProcessor)
			{
				// Information items fed by a processor are also moved onto the shared processor
				// track, with the _v2 dotted reference style and no zone labels.
				points = DecorateUpRightPointForProcessor(connectionLine, points, page, pageList);

				decorateConntectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.HorizontalLineTopDottedAndBottomPlainLine_v2, ConnectionLineType.Horizontal);
				page.AddConnection(decorateConntectionLine);
			}
			else if (DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage) > 0)
			{
				var prevColumn = page.Sections[connectionEndPointIndexes.DestinationCellSectionIndexInPage].Columns[connectionEndPointIndexes.DestinationCellColumnIndexInPage - 1];
				var wDiff = prevColumn.Width - prevColumn.CalculatedWidth();
				// LastIndexOf of the last element always gives Count - 1, so only the end point
				// moves. It moves back along X by the unused width of the previous column; for
				// example, width 5 and calculated width 3.5 move it back 1.5.
				var endPointIndex = points.LastIndexOf(points.Last());
				points[endPointIndex] = new Point(points[endPointIndex].X - wDiff, points[endPointIndex].Y);
			}
			else if (destinationItem != null && destinationItem.PlaceAsRemoteZone)
			{
				// A zone placed as remote ends DeviceWireLegendStart further along X. It gets no
				// sensor-input or wire-legend decoration.
				points[points.Count - 1] = new Point(points[points.Count - 1].X + OneLineDrawingConstants.DeviceWireLegendStart, points[points.Count - 1].Y);
			}
			else
			{
				// Plain wires get the sensor input number and wire legend lines, both built from
				// the unmodified three points.
				var decoratedConnectionLine2 = DSizeConnectionHelper2.DecorateConnectionLineWithSensorInputNumber(connectionLine, points, -1, -1);
				page.AddConnection(decoratedConnectionLine2);

				decorateConntectionLine = DSizeConnectionHelper2.GetDecoratedConnectionLineWithWireLegend(points, connectionLine);
				page.AddConnection(decorateConntectionLine);
			}

			var destinationBallastZone = connectionLine.ToDestination as IOneLineBallastZone;
			var pointsCount = points.Count;
			// A dashed copy is added for a remotely assigned ballast zone on a parent of the
			// checked type, unless every ballast zone on that parent is remote. It uses the points
			// as they stand after the branch above.
			if (destinationBallastZone != null && !destinationBallastZone.IsAllBallastZoneOnParentAreRemote &&
				destinationBallastZone.Parent is IOneLineGrafikEye && destinationBallastZone.IsZoneRemotelyAssigned && pointsCount >= 2)
			{
				decorateConntectionLine = DSizeConnectionHelper2.GetDottedConnectionLineForRemoteZones(destinationBallastZone, points, connectionLine, LineType.Dashed);
				page.AddConnection(decorateConntectionLine);
			}

			// Ganged destinations past index 0 get their points replaced by the helper's adjusted
			// list. Index 0 keeps them as they are.
			if (toGanagedIndex > 0)
			{
				points = DSizeConnectionHelper2.AdjustConnectionLineForGangedItems(points).ToList();
			}

			return points.AsReadOnly();
		}

		/// <summary>
		/// Draws the connection from source to the above bent line for Processors
		/// </summary>
		/// <param name="points">Points Pased from IDevice to Processor</param>
		internal static List<Point> DecorateUpRightPointForProcessor(IConnectionLine connectionLine, List<Point> points, IPage page, ReadOnlyCollection<IPage> pageList)
		{
			List<Point> topProcessorLinePoints = new List<Point>();
			var source = connectionLine.FromSource;
			var ballastZoneToPlace = DSizeConnectionHelper2.GetZoneInOneLineItem(connectionLine.ToDestination);
			// End-point indexes are rebuilt here from the page and the line rather than taken from
			// the caller.
			ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);
			var ecosystemIndex = connectionLine.ReferenceNumber;
			// Uses the same slot rule as GetConnectionPointsForUpRight: the position of the zone's
			// parent loop among the processor's loops, or else the reference number.
			if (source is IOneLineProcessor && ballastZoneToPlace != null)
			{
				var processor = source as IOneLineProcessor;
				var ecosystem = ballastZoneToPlace.parentLoop;
				ecosystemIndex = processor.EcosystemLoops.IndexOf(ecosystem);
			}

			
			// The processor's own point is recomputed with type T and wire 1, without the slot
			// shift the caller applied to points[0]. Only its X is used.
			Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.SourceCellRowIndexInPage,
				connectionEndPointIndexes.SourceCellColumnIndexInPage,
				connectionEndPointIndexes.SourceCellSectionIndexInPage,
				page,
				new ConnectionTypeData(DestinationType.T, 1));
			
			topProcessorLinePoints.Add(points.First());
			// PT lies ten load spacings past the processor's X. Its Y starts from the first point,
			// subtracts the reference offset, then adds (8 - slot) separations, so slot 0 adds
			// eight separations and slot 8 adds none; this gives each loop its own track.
			Point PT = new Point(sourcePoint.X+10* OneLineDrawingConstants.SpaceBetweenTwoLoads,
				topProcessorLinePoints[0].Y - OneLineDrawingConstants.VerticalSeperationOffsetForReferenceOfQP2 + ((8 - ecosystemIndex) * OneLineDrawingConstants.VerticalSeperationBetweenProcessorReference));
			Point PL = new Point(topProcessorLinePoints[0].X,
				PT.Y);

			topProcessorLinePoints.Add(PL);
			topProcessorLinePoints.Add(PT);

			// The caller's list is changed in place and returned, so it must hold at least three
			// points. Point 1 becomes the corner at the first point's X, and point 2, the old
			// destination, becomes PT, so the wire now ends on the shared track rather than at the
			// zone.
			points[1] = new Point(topProcessorLinePoints[1].X,
					topProcessorLinePoints[1].Y);
			points[2] = new Point(topProcessorLinePoints[2].X,
					topProcessorLinePoints[1].Y);
			return points;
		}

		/// <summary>
		/// Draw line from Zone to Processor as reference when it is placed from any other processor
		/// </summary>
		private void DecorateZoneToProcessorReferenceConnectionLine(IConnectionLine connectionLine, IPage page, ReadOnlyCollection<IPage> pageList)
		{
			List<Point> points = new List<Point>();
			var destination = connectionLine.ToDestination;
			var ballastZoneToPlace = DSizeConnectionHelper2.GetZoneInOneLineItem(destination);
			ConnectionEndPointIndexes connectionEndPointIndexes = new ConnectionEndPointIndexes(page, connectionLine);
			IConnectionLine decorateConntectionLine = null;
			Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(
					connectionEndPointIndexes.DestinationCellRowIndexInPage,
					connectionEndPointIndexes.DestinationCellColumnIndexInPage,
					connectionEndPointIndexes.DestinationCellSectionIndexInPage,
					page,
					new ConnectionTypeData(DestinationType.D, 1));
			// Column offsets count only real columns: extra columns placed for interface or ELCD
			// devices before the destination are subtracted. With destination column 5 and two
			// extra columns, the reference starts from column 3.
			int columnIndex = connectionEndPointIndexes.DestinationCellColumnIndexInPage;
			int extraColumnsForInterfaceOrELCD =
				DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage);
			columnIndex -= extraColumnsForInterfaceOrELCD;
			// The X comes from the source row, the destination section and the adjusted column.
			// Null type data is passed, and the Y is replaced below.
			Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.SourceCellRowIndexInPage,
				columnIndex,
				connectionEndPointIndexes.DestinationCellSectionIndexInPage,
				page,
				null);

			double heightAboveCurrentSection = DSizeConnectionHelper2.GetHeightAboveCurrentSection(connectionEndPointIndexes.DestinationCellSectionIndexInPage, page, connectionLine);

			// The start Y is the page's top cell Y less the height the helper reports above the
			// destination section.
			sourcePoint.Y = (OneLineDrawingConstants.DPageTopLeftCellPointY) - heightAboveCurrentSection;
			// The route is: the start, a step of DBILoadConnectionReferencePoint along X, a run
			// along Y to the destination's height, then across into the destination.
			Point sourcePointExtended = new Point(sourcePoint.X + OneLineDrawingConstants.DBILoadConnectionReferencePoint,
				sourcePoint.Y);
			Point destinationExtendedPoint = new Point(sourcePointExtended.X,
				destinationPoint.Y);
			// Only a destination in row 0 draws the full four-point reference with labels and a
			// continuation. Later rows draw just the last segment from the extended point.
			if (connectionEndPointIndexes.DestinationCellRowIndexInPage == 0)
			{
				// The loop is the first of the parent processor's loops that contains the zone.
				// When no zone is found, it is the destination's parent as a loop. First throws if
				// no loop contains the zone.
				var destinationLoop = ballastZoneToPlace != null ? ((ballastZoneToPlace.Parent as IOneLineProcessor).EcosystemLoops.First((ecos) => ecos.Zones.Contains(ballastZoneToPlace))) 
					: destination.Parent as IOneLineLoop;
				// Integer division gives 0 for every index below MaxLoadsInColumn. So zones within
				// the first column's worth of their loop get the dotted style, and later ones get
				// the plain horizontal line.
				var referenceType = destinationLoop.Zones.IndexOf(ballastZoneToPlace) / DSizeConnectionHelper2.MaxLoadsInColumn == 0 ?
					ReferenceType.HorizontalLineTopDottedAndBottomThickDottedLine : ReferenceType.HorizontalLine;
				// A zone that is not the first of its device, and whose previous column holds a
				// zone of the same loop, starts one real column earlier. That step also skips
				// extra interface or ELCD columns before that column, and always uses the plain
				// style.
				if (!DSizeConnectionHelper2.IsFirstZoneInDBIDevice(destination) && DSizeConnectionHelper.CheckIfPreviousColumnZoneIsFromSameLoop(destination, connectionEndPointIndexes, columnIndex, page))
				{
					columnIndex--;
					columnIndex -= DSizeConnectionHelper2.NumberOfExtraColumnsPlacedForInterfaceOrELCDBeforeCurrentColumn(page, connectionEndPointIndexes.DestinationCellSectionIndexInPage, columnIndex);
					sourcePoint.X = ConnectionPointCalculator.GetPhysicalPoint(
						connectionEndPointIndexes.SourceCellRowIndexInPage,
						columnIndex,
						connectionEndPointIndexes.DestinationCellSectionIndexInPage,
						page,
						null).X;
					referenceType = ReferenceType.HorizontalLine;
				}
				points.Add(sourcePoint);
				points.Add(sourcePointExtended);
				points.Add(destinationExtendedPoint);
				points.Add(destinationPoint);
				// The points and the loop go to the helper that continues the connection into the
				// next section or page, before the line's labels are set.
				DSizeConnectionHelper2.AddConnectionToNextSectionOrPage(connectionLine, page, null, destinationLoop, points, pageList, true);

				// Group 1 gets the reference number, group 2 a localized assignment text, and
				// group 3 the source's display name with an empty second line.
				connectionLine.AddGroupTextReplacement(1, "{P}", connectionLine.ReferenceNumber.ToString());
				connectionLine.AddGroupTextReplacement(2, "Text Line 1", VisualIdManager.GetManager().GetString(I18NStringKey.DBAssignment, ReportUtilities.ReportCultureInfo));
				connectionLine.AddGroupTextReplacement(3, "Text Line 1", connectionLine.FromSource.DisplayName);
				connectionLine.AddGroupTextReplacement(3, "Text Line 2", string.Empty);

				decorateConntectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), referenceType, ConnectionLineType.Horizontal);
				page.AddConnection(decorateConntectionLine);
				return;
			}
			else
			{
				// Destinations below row 0 draw only the last segment, along X from the extended
				// point, in the plain style and without labels.
				points.Add(destinationExtendedPoint);
				points.Add(destinationPoint);
				decorateConntectionLine = new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), ReferenceType.HorizontalLine, ConnectionLineType.Horizontal);
				page.AddConnection(decorateConntectionLine);
			}
		}
	}
}
