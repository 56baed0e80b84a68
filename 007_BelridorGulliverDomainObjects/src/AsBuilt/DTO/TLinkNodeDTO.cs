/*
 * Records a link node by identity, by the id and type of its device when it has one (null
 * otherwise), and by whether a default graphical object is assigned to it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace AsBuilt.DTO
{
    public class TLinkNodeDTO : AsBuiltDomainObjectsBaseDTO
    {
        public TLinkNodeDTO() { }
        public TLinkNodeDTO(TLinkNode tLinkNode) : base(tLinkNode.ObjectType, tLinkNode.Id, tLinkNode.Name)
        {
            if (tLinkNode.Device != null)
            {
                Device = new DomainObjectInfo { DomainObjectID = tLinkNode.Device.Id, ObjectType = tLinkNode.Device.ObjectType };
            }
            HasGraphicalObject = tLinkNode.DefaultAssignedGraphicalObject != null;
        }

        public DomainObjectInfo Device { get; set; }
        public bool HasGraphicalObject { get; set; }
    }
}
