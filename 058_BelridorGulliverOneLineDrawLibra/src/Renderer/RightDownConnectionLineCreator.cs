/*
 * Routes a load wire that goes right and then down, from a source cell to a destination input
 * point in the same section. The route is three points: a start offset from the source cell, a
 * point at a horizontal wire offset chosen by the source row, and the destination point at that
 * same offset. Connect wraps these points as a RightDown line with a load reference block. While
 * building the points, the method also adds from-page reference text to the connection. That text
 * uses a stored value for sources found in multiGangIRSensors and the page list otherwise. Ganged
 * destinations get their points adjusted at the end.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal class RightDownConnectionLineCreator : ConnectionLineCreatorBase
    {
        internal override IConnectionLine Connect(ReadOnlyCollection<Interfaces.IPage> pageList, Interfaces.IPage page, ConnectionEndPointIndexes connectionEndPointIndexes, IConnectionLine connectionLine, Dictionary<IOneLineSensor, int> multiGangIRSensors)
        {
            IOneLineItem oneLineItemDevice = connectionLine.ToDestination as IOneLineItem;
            IOneLineItem sourceOneLineItem = connectionLine.FromSource as IOneLineItem;

            ReadOnlyCollection<Point> points = GetConnectionPointsForRightDown(sourceOneLineItem, oneLineItemDevice, pageList, page, connectionLine, connectionEndPointIndexes, multiGangIRSensors, connectionLine.ToGanagedIndex);
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, points, ReferenceType.LoadConnectionWithReferenceBlock, ConnectionLineType.RightDown);
        }

        public ReadOnlyCollection<Point> GetConnectionPointsForRightDown(IOneLineItem sourceDevice, IOneLineItem destinationLoad, ReadOnlyCollection<Interfaces.IPage> pageList, Interfaces.IPage page, IConnectionLine connectionLine, ConnectionEndPointIndexes connectionEndPointIndexes, Dictionary<IOneLineSensor, int> multiGangIRSensors, int toGanagedIndex)
        {
            List<Point> points = new List<Point>();

            // 1. Calculate the column and the sensor input index offset for the points
            // We will use sensor input index as an index to index into a array and find offset
            int currentSensorInput = connectionEndPointIndexes.SourceCellRowIndexInPage - 1;
            // Each input gets its own horizontal offset so parallel wires do not overlap; row 3
            // gives SensorIndexOne plus 2 times GapBetweenControlStationDevice.
            double horizontalSensorWireIndex = OneLineDrawingConstants.SensorIndexOne + (currentSensorInput * OneLineDrawingConstants.GapBetweenControlStationDevice);

            // 2. Calculate points on the base
            //Get the starting load point
            Point playbackSlidePoint = ConnectionPointCalculator.GetPhysicalPoint(OneLineDrawingConstants.DeviceRowIndex - connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalSensorWireIndex, OneLineDrawingConstants.MiddleLoadWire, connectionEndPointIndexes.SourceCellSectionIndexInPage, page);

            //Get thr ending sensor point
            // IR starting point receiter index hard coded only will work for IR receivers
            Point irDeviceStartPoint = ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.DestinationCellRowIndexInPage, connectionEndPointIndexes.DestinationCellColumnIndexInPage, horizontalSensorWireIndex, OneLineDrawingConstants.ControlStationSensorVerticalLoadFactor, connectionEndPointIndexes.SourceCellSectionIndexInPage, page);

            // 3. Calculate the points close to left load and right IR
            // Get the physical point for screen drawing

            Point loadPoint = DSizeDrawingHelper.GetPhysicalPointForCell(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, Interfaces.PageSizeType.D, page, connectionEndPointIndexes.SourceCellSectionIndexInPage);

            // The start takes the second point's Y so the first segment is horizontal, and it is
            // pushed right from the cell origin by FromConnectionStartX.
            loadPoint.Y = playbackSlidePoint.Y;
            loadPoint.X += OneLineDrawingConstants.FromConnectionStartX;
            points.Add(loadPoint);
            points.Add(playbackSlidePoint);
            points.Add(irDeviceStartPoint);

            // Sources found in multiGangIRSensors take their reference from the stored number; all
            // others compute it from the page list.
            if (connectionLine.FromSource is IOneLineSensor && multiGangIRSensors.ContainsKey(connectionLine.FromSource as IOneLineSensor))
            {
                DSizeConnectionHelper2.AddFromPageReference(multiGangIRSensors[connectionLine.FromSource as IOneLineSensor], connectionLine);
            }
            else
            {
                DSizeConnectionHelper2.AddFromPageReference(pageList, connectionLine);
            }

            // A destination ganged index of 0 keeps the points as built; any higher index runs
            // them through the ganged-item adjustment.
            if (toGanagedIndex > 0)
            {
                points = DSizeConnectionHelper2.AdjustConnectionLineForGangedItems(points).ToList();
            }

            return points.AsReadOnly();
        }
    }
}
