/*
 * Builds the points of a wire that runs between a control station and the sensor feeding one of
 * its devices, as a line of the UPLeftUpRight type with a horizontal-line reference. Connect fixes
 * the reference and line type, hands the geometry to
 * GetConnectionPointsForUpRightFromControlStation, and wraps the connection line and the points in
 * a ConnectionLinePhysicalPointsDecorator. Nothing is added to the page here; the caller receives
 * the decorator and decides what to do with it.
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

	
	public class UpLeftUpRightConnectionLineCreator : ConnectionLineCreatorBase
	{
		internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
		{
			ReferenceType referenceType = ReferenceType.HorizontalLine;
			ConnectionLineType connectionLineType = ConnectionLineType.UPLeftUpRight;
			var points = this.GetConnectionPointsForUpRightFromControlStation(connectionLine, page, connectionEndPointIndexes, multiGangIRSensors, connectionLine.ToGanagedIndex);

			return new ConnectionLinePhysicalPointsDecorator(connectionLine, points, referenceType, connectionLineType);
		}

		public ReadOnlyCollection<System.Windows.Point> GetConnectionPointsForUpRightFromControlStation(IConnectionLine connectionLine, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, Dictionary<IOneLineSensor, int> multiGangIRSensors, int toGanagedIndex)
		{
			List<Point> points = new List<Point>();
			IOneLineItem destinationDevice = connectionLine.ToDestination;
			IOneLineItem sourceDevice = connectionLine.FromSource;
			var controlStation = destinationDevice as IOneLineControlStation;
			// The destination must be a control station that holds a device whose sensor ID equals
			// the source ID. Otherwise controlStation is null, or First throws
			// InvalidOperationException. Only the first matching device is used, and its position
			// in the device list sets the horizontal slot.
			var controlStationDevice = controlStation.ControlStationDevices.Where((csd) => csd.OneLineSensor.ID == sourceDevice.ID).First();
			int controlStationDeviceIndexAdjusted = controlStation.ControlStationDevices.IndexOf(controlStationDevice);

			Point destinationPoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.DestinationCellRowIndexInPage,
				connectionEndPointIndexes.DestinationCellColumnIndexInPage,
				connectionEndPointIndexes.DestinationCellSectionIndexInPage,
				page,
				new ConnectionTypeData(DestinationType.T, 1));
			Point sourcePoint = ConnectionPointCalculator.GetPhysicalPoint(
				connectionEndPointIndexes.SourceCellRowIndexInPage,
				connectionEndPointIndexes.SourceCellColumnIndexInPage,
				connectionEndPointIndexes.SourceCellSectionIndexInPage,
				page,
				new ConnectionTypeData(DestinationType.D, 1));
			// Moves the destination into the matched device's slot. With device index 2, the end
			// point moves two control-station device widths along X.
			destinationPoint.X += controlStationDeviceIndexAdjusted * OneLineDrawingConstants.ControlStationDeviceWidth;

			// The first bend is offset in Y by one load spacing per source row plus one, plus the
			// RF text height. Source row 0 gives one spacing and row 3 gives four, so each source
			// row keeps its own horizontal track.
			Point legAPoint = new(destinationPoint.X,
				destinationPoint.Y + ((connectionEndPointIndexes.SourceCellRowIndexInPage + 1) * OneLineDrawingConstants.SpaceBetweenTwoLoads) + OneLineDrawingConstants.HeightOfRFTextInPicoWallControl);
			// The device-width shift is added and then removed, so legB sits at the unshifted
			// station X plus one load spacing per source row. For example, station X 10, device
			// index 2 and row 3 give 10 + 2W + 3S - 2W = 10 + 3S.
			Point legBPoint = new(destinationPoint.X + (connectionEndPointIndexes.SourceCellRowIndexInPage * OneLineDrawingConstants.SpaceBetweenTwoLoads) - (controlStationDeviceIndexAdjusted * OneLineDrawingConstants.ControlStationDeviceWidth),
				legAPoint.Y);
			Point legBAlignedXAsSourcePoint = new(
				legBPoint.X,
				sourcePoint.Y);
			// Points run from the destination to the source. The fourth point moves along Y in
			// legB's column to the source's Y, and the last segment runs across to the source
			// point.
			points.Add(destinationPoint);
			points.Add(legAPoint);
			points.Add(legBPoint);
			points.Add(legBAlignedXAsSourcePoint);

			points.Add(sourcePoint);

			return points.AsReadOnly();
		}
	}
}
