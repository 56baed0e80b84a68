/*
 * Checks whether a chain of cable segments on the floor plan forms a valid circuit. Validate sorts
 * the cable data by SortOrder and walks it from the object that the first fixture is connected to.
 * It turns each segment into a OblaniaCable and collects the fixture sizes alongside. Both lists go
 * to OblaniaCircuitValidator, and its verdict becomes the result. GetOblaniaCable gives each segment a
 * length, either from stored cable info or measured from the drawing.
 */
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CyteMex;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class OblaniaTotalCableLengthValidator : IGraphicalDataValidator
    {
        public GraphicalDataValidationResult Validate(IGraphicalData graphicalData)
        {
            GraphicalDataValidationResult graphicalDataValidationResult = new GraphicalDataValidationResult();
            // OrderBy is deferred, so Any, First and the loop each sort the list again. SortOrder
            // gives the order of the segments from the start of the chain.
            var orderedCables = graphicalData.GetGraphicalData<IList<OblaniaCableData>>().OrderBy(data => data.SortOrder);
            var oblaniaCables = new List<OblaniaCable>();
            List<uint> fixtureSizes = new List<uint>();
            // With no cables, the result is returned as it was constructed, because IsValid and
            // ErrorCode are never set here.
            if (orderedCables.Any())
            {
                GraphicalDomainObjectBase previousGraphicalObject = null;
                // The chain starts at whatever the first fixture is connected to. With no
                // connection, the first segment has no previous object to measure from.
                IConnection startConnectionToStart = orderedCables.First().AssociatedGraphicalDomainObject.AssociatedDomainObject.ConnectedTo().FirstOrDefault();
                if (startConnectionToStart != null)
                {
                    previousGraphicalObject = startConnectionToStart.ConnectionOwner.GetAssignedGraphicalObject();
                }

                foreach (OblaniaCableData currentCable in orderedCables)
                {
                    // A chain that crosses floors fails at once with the length-exceeded code,
                    // before the rule engine sees any segment.
                    if (previousGraphicalObject != null && previousGraphicalObject.DefaultParentFloor != currentCable.AssociatedGraphicalDomainObject.DefaultParentFloor)
                    {
                        graphicalDataValidationResult.IsValid = false;
                        graphicalDataValidationResult.ErrorCode = GraphicalDataErrorCode.FixtureCircuitLengthExceeded;
                        return graphicalDataValidationResult;
                    }
                    // The two lists stay index-aligned, one entry per cable. The previous object
                    // then moves on, so the next segment is measured from this fixture.
                    oblaniaCables.Add(GetOblaniaCable(currentCable, previousGraphicalObject));
                    fixtureSizes.Add((uint)currentCable.AssociatedGraphicalDomainObject.AssociatedDomainObject.AssignedFixture.FixtureSize);
                    previousGraphicalObject = currentCable.AssociatedGraphicalDomainObject;
                }

                OblaniaCircuitValidationResult oblaniaCircuitValidationResult = OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(oblaniaCables, fixtureSizes));
                graphicalDataValidationResult.IsValid = oblaniaCircuitValidationResult.IsValid;
                graphicalDataValidationResult.ErrorCode = oblaniaCircuitValidationResult.IsValid ? GraphicalDataErrorCode.NotApplicable : GraphicalDataErrorCode.FixtureCircuitLengthExceeded;
            }
            return graphicalDataValidationResult;
        }

        private OblaniaCable GetOblaniaCable(OblaniaCableData cableData, GraphicalDomainObjectBase previousGraphicalObject)
        {
            uint cableLength = 0;
            OblaniaCableType cableType = OblaniaCableType.None;
            if (cableData.OblaniaCableInfo !=null)
            {
                cableLength = cableData.OblaniaCableInfo.CableLength;
                cableType = cableData.OblaniaCableInfo.CableType;
            }
            else if(previousGraphicalObject!=null)
            {
                var previousAnchorPoint = (previousGraphicalObject.GetDrawingData() as IShapeData).GetAnchorPoint();
                var currentAnchorPoint = cableData.AssociatedGraphicalDomainObject.DrawingData.GetAnchorPoint();
                // Without stored cable info, the anchor distance is divided by the floor scale
                // factor, truncated and multiplied by 12. For example, anchors 250 units apart at
                // factor 10 give 25, then 300. With neither stored info nor a previous object, the
                // length stays 0 and the type stays None.
                cableLength = ((uint)(System.Windows.Point.Subtract(previousAnchorPoint,currentAnchorPoint).Length / DomainObjectUtilities.GetFloorScaleFactor(cableData.AssociatedGraphicalDomainObject.DefaultParentFloor))) * 12u;
            }
            return new OblaniaCable()
            {
                CableLength = cableLength,
                CableType = cableType
            };
        }

    }
}
