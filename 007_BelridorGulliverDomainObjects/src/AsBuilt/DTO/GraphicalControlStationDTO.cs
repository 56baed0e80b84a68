/*
 * Records a control station's floor-plan symbol as single-point drawing data plus a
 * GraphicalSheetDTO for the sheet that is its parent.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    public class GraphicalControlStationDTO : AsBuiltDomainObjectsBaseDTO
    {
        public GraphicalControlStationDTO() { }
        public GraphicalControlStationDTO(GraphicalControlStation graphicalControlStation) : base(graphicalControlStation.ObjectType, graphicalControlStation.Id, graphicalControlStation.Name)
        {
            var graphicalSheet = graphicalControlStation.BelridorParent as GraphicalSheet;
            // The cast throws if the drawing data is not SinglePointData.
            DrawingData = (SinglePointData)graphicalControlStation.DrawingData;
            GraphicalSheet = new GraphicalSheetDTO(graphicalSheet);
        }

        public SinglePointData DrawingData { get; set; }
        public GraphicalSheetDTO GraphicalSheet { get; set; }
    }
}
