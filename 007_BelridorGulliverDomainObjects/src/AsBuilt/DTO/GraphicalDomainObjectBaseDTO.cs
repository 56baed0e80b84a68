/*
 * Flattens a floor-plan graphical object into a serializable record. The parameterless constructor
 * is used for deserialization. The other constructor copies the type, id and name through the base
 * class, then reads the parent id, drawing data, item type, emergency flag and associated object
 * id from the source. Related objects are stored only by id, so the record holds no references
 * back into the domain model.
 */
using Belridor.Gulliver.DomainObjects;

namespace AsBuilt.DTO
{
    /// <summary>
    /// As-built data of a graphical floor plan object
    /// </summary>
    public class GraphicalDomainObjectBaseDTO : AsBuiltDomainObjectsBaseDTO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDomainObjectBaseDTO"/> class.
        /// </summary>
        public GraphicalDomainObjectBaseDTO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalDomainObjectBaseDTO"/> class.
        /// </summary>
        /// <param name="sourceSWLGraphicalObject">The source graphical object</param>
        public GraphicalDomainObjectBaseDTO(GraphicalDomainObjectBase sourceSWLGraphicalObject)
            : base(sourceSWLGraphicalObject.ObjectType, sourceSWLGraphicalObject.Id, sourceSWLGraphicalObject.Name)
        {
            // The parent is dereferenced directly, so the source must have a parent when this
            // constructor runs.
            BelridorParentId = sourceSWLGraphicalObject.BelridorParent.Id;
            // The casts to IGraphicalDomainObject throw InvalidCastException if the source does
            // not implement that interface, and the same holds for the associated-object lookup
            // below.
            DrawingData = ((IGraphicalDomainObject)sourceSWLGraphicalObject).GetDrawingData();
            GraphicalItemType = sourceSWLGraphicalObject.GraphicalItemType;
            IsSetAsEmergency = Belridor.Gulliver.DomainObjects.FloorPlan.GraphicalDomainObjectExtention.IsSetAsEmergengy(sourceSWLGraphicalObject);
            AssociatedDomainObjectId = ((IGraphicalDomainObject)sourceSWLGraphicalObject).GetAssociatedDomainObject().Id;
        }

        /// <summary>
        /// Id of the parent object
        /// </summary>
        public uint BelridorParentId { get; set; }

        /// <summary>
        /// Drawing data of the object
        /// </summary>
        public IDrawingData DrawingData { get; set; }

        /// <summary>
        /// True if the object is set as emergency
        /// </summary>
        public bool IsSetAsEmergency { get; set; }

        /// <summary>
        /// Graphical item type
        /// </summary>
        public GraphicalItemType GraphicalItemType { get; set; }

        /// <summary>
        /// Id of the associated domain object
        /// </summary>
        public uint AssociatedDomainObjectId { get; set; }
    }
}
