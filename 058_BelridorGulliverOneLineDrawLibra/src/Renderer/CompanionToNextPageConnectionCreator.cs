/*
 * Builds the drawn form of a connection from a load to a device that continues on a following
 * page. It gets the wire data for the destination, finds the source cell on the page through
 * ConnectionEndPointIndexes, and asks ConnectionPointCalculator for the load's connection point.
 * The returned decorator wraps the original line with that point and two reference points, no page
 * reference and the UpRight line type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using System.Collections.ObjectModel;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class CompanionToNextPageConnectionCreator
    {
        internal IConnectionLine DecorateCompanionToNextPageReferences(ReadOnlyCollection<IPage> pageList, IPage page, IConnectionLine connectionLine, int numberOfCompanionConnections, bool firstComapnion, bool IsDeviceOnCurrentPage, bool isConnFromPreviousSection, int sectionNumber)
        {
            List<Point> connectionPoints = new List<Point>();
            // Wire index and destination data for this line, passed to the source symbol when its
            // attach point is computed.
            var attributeEssentials = HorizontalAndVerticalLoadWiresCalculator.GetEffectiveWireIndex(connectionLine.ToDestination, connectionLine);
            var endpointIndexes = new ConnectionEndPointIndexes(page, connectionLine);
            // The source cell's row, column and section locate the load symbol whose attach point
            // starts the line.
            var loadPoint = ConnectionPointCalculator.GetPhysicalPoint(endpointIndexes.SourceCellRowIndexInPage, endpointIndexes.SourceCellColumnIndexInPage, endpointIndexes.SourceCellSectionIndexInPage, page, attributeEssentials);
            connectionPoints.Add(loadPoint);
            //First reference tb.
            var reference1 = new Point(loadPoint.X, DSizeConnectionHelper.GetIntermediatePointLocation(endpointIndexes, attributeEssentials, page, false));
            //Last reference Tb.
            PageSection currentSection = page.Sections[endpointIndexes.SourceCellSectionIndexInPage];
            var reference2 = ConnectionPointCalculator.GetPhysicalPoint(
                OneLineDrawingConstants.DeviceRowIndex,
                DSizeConnectionHelper2.GetIndexForInsertionPoint(currentSection),
                endpointIndexes.SourceCellSectionIndexInPage,
                page);
            reference2.Y = reference1.Y;
            if (reference2.X < reference1.X)
            {
                reference2.X = reference1.X + OneLineDrawingConstants.SpaceBetweenTwoLoads;
            }
            reference2.X += attributeEssentials.connectionLineWireIndex * OneLineDrawingConstants.SpaceBetweenTwoLoads;
            connectionPoints.Add(reference1);
            connectionPoints.Add(reference2);
            ReferenceType currentPageReference = ReferenceType.NO_Reference;
            // The point list is wrapped read-only, so the decorator's points cannot be changed
            // after this call.
            return new ConnectionLinePhysicalPointsDecorator(connectionLine, connectionPoints.AsReadOnly(), currentPageReference, ConnectionLineType.UpRight);
        }
    }
}
