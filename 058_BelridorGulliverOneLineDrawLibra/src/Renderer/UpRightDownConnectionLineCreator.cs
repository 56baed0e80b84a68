/*
 * Routes a wire from a source along Y to a shared track, across to the destination's X, and along
 * Y again into the destination, as a four-point line of the vertical type. The track's Y comes
 * from the height reported above the destination's row, section and column. For control stations,
 * the device slot is mirrored among the active devices before the end point is computed. Only the
 * sensor-input-number companion line is added to the page; the main line is returned to the
 * caller.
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

	internal class UpRightDownConnectionLineCreator : ConnectionLineCreatorBase
	{
		internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
		{
			IOneLineItem destinationDevice = connectionLine.ToDestination;
			var referenceType = ReferenceType.HorizontalLine;
			var connectionLineType = ConnectionLineType.Vertical;
			List<Point> points = new List<Point>();
			ConnectionTypeData connectionTypeData = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(destinationDevice, connectionLine);
			// The source end always uses type T, whatever the wire calculator chose.
			connectionTypeData.destinationType = DestinationType.T;

			Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.SourceCellRowIndexInPage,
				connectionEndPointIndexes.SourceCellColumnIndexInPage,
				connectionEndPointIndexes.SourceCellSectionIndexInPage,
				page,
				connectionTypeData);

			var controlStation = destinationDevice as IOneLineControlStation;
			double heightAboveCurrentSection = DSizeConnectionHelper2
				.GetHeightAboveCurrentRowAndSection(connectionEndPointIndexes.DestinationCellRowIndexInPage, 
				connectionEndPointIndexes.DestinationCellSectionIndexInPage, 
				connectionEndPointIndexes.DestinationCellColumnIndexInPage, page, connectionLine);
			// The shared run sits at the page's top cell Y less the height the helper reports
			// above the destination's row, section and column.
			Point sourceExtendedPoint = new Point(sourcePoint.X, OneLineDrawingConstants.DPageTopLeftCellPointY - heightAboveCurrentSection);
			int ganagedIndex = connectionLine.ToGanagedIndex;
			if (controlStation != null)
			{
				// Control stations mirror the device slot among the active devices: the device at
				// ToGanagedIndex is found in the active list, and its slot becomes that of the
				// device at the same position counted from the end. With devices A B C D and
				// active A C D, slot 0 (A) maps to D at index 3, and slot 2 (C) stays 2. The
				// device at ToGanagedIndex must be active; otherwise -1 indexes the reversed list
				// and throws ArgumentOutOfRangeException.
				var index = controlStation.ActiveControlStationDevices.ToList().IndexOf(controlStation.ControlStationDevices[connectionLine.ToGanagedIndex]);
				ganagedIndex = controlStation.ControlStationDevices.IndexOf(controlStation.ActiveControlStationDevices.Reverse().ToList()[index]);

			}
			// The wire index is 1-based, so slot 3 asks for wire 4. Other destinations use
			// ToGanagedIndex unchanged.
			Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage,
				connectionEndPointIndexes.DestinationCellColumnIndexInPage, connectionEndPointIndexes.DestinationCellSectionIndexInPage, page,
				new ConnectionTypeData(DestinationType.T, ganagedIndex + 1));
			// Dashed lines into control stations end 0.22 further along Y than solid ones.
			if(controlStation != null && connectionLine.LineType == LineType.Dashed)
			{
				destinationPoint.Y = destinationPoint.Y + 0.22;
			}
			// The second bend takes the destination's X and the shared track's Y.
			Point destinationExtendedPoint = new Point(destinationPoint.X, sourceExtendedPoint.Y);

			points.Add(sourcePoint);
			points.Add(sourceExtendedPoint);
			points.Add(destinationExtendedPoint);
			points.Add(destinationPoint);
			var decoratedConnectionLine2 = DSizeConnectionHelper2.DecorateConnectionLineWithSensorInputNumber(connectionLine, points, -1, -1);
			page.AddConnection(decoratedConnectionLine2);
			return new ConnectionLinePhysicalPointsDecorator(connectionLine, points.AsReadOnly(), referenceType, connectionLineType);
		}
	}
}
