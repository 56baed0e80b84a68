/*
 * Builds a straight vertical connection by taking all of its points from
 * GetConnectionPointsForVertical, which works from the source, destination, page and endpoint
 * indexes. The line is then wrapped with the VerticalConnection reference type and the Vertical
 * line type. No reference text is added here, and the page list and the sensor dictionary do not
 * affect the result.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

internal class VerticalConnectionLineCreator : ConnectionLineCreatorBase
{
	internal override IConnectionLine Connect(ReadOnlyCollection<IPage> pageList, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
	{
		IOneLineItem toDestination = connectionLine.ToDestination;
		IOneLineItem fromSource = connectionLine.FromSource;
		ReferenceType referenceType = ReferenceType.VerticalConnection;
		ConnectionLineType connectionLineType = ConnectionLineType.Vertical;
		ReadOnlyCollection<Point> connectionPointsForVertical = DSizeConnectionHelper2.GetConnectionPointsForVertical(fromSource, toDestination, page, connectionEndPointIndexes, connectionLine);
		return new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPointsForVertical, referenceType, connectionLineType);
	}
}
