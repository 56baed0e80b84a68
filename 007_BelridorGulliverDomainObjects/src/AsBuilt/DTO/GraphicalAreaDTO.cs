/*
 * Records a floor-plan area shape: its drawing data, its default flag, and the ids of its parent
 * and associated domain object rather than the objects themselves.
 */
using System;
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    [Serializable]
    public class GraphicalAreaDTO : AsBuiltDomainObjectsBaseDTO
    {
        public GraphicalAreaDTO() { }
        public GraphicalAreaDTO(GraphicalArea graphicalArea) : base (graphicalArea.ObjectType, graphicalArea.Id, graphicalArea.Name)
        {
            this.BelridorParentId = graphicalArea.BelridorParent.Id;
            this.IsDefaultGraphicalObject = graphicalArea.IsDefaultGraphicalObject;
            this.DrawingData = graphicalArea.DrawingData;
            this.Name = graphicalArea.Name;
            this.AssociatedDomainObjectId = graphicalArea.AssociatedDomainObject.Id;
            // The riser is reduced to the base DTO's type, id and name, so no riser-specific data
            // travels with the area.
            this.AssociatedRiser = new AsBuiltDomainObjectsBaseDTO(graphicalArea.AssociatedRiser.ObjectType, graphicalArea.AssociatedRiser.Id, graphicalArea.AssociatedRiser.Name);
        }

        public uint BelridorParentId { get; set; }
        public bool IsDefaultGraphicalObject { get; set; }
        public IShapeData DrawingData { get; set; }
        public uint AssociatedDomainObjectId { get; set; }
        public AsBuiltDomainObjectsBaseDTO AssociatedRiser { get; set; }
    }
}
