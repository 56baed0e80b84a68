/*
 * Describes a delete in one of two forms: a single shape with its children, or a map from shapes
 * to lists of shapes for a batch delete. Each constructor fills only its own set of properties and
 * leaves the other set null. ToString turns the map into a text trace with one line per live
 * shape, showing its domain object and that object's parent ids and types. ToString enumerates
 * only ChildParentMap, so a parameter from the single-shape constructor gives an empty trace.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;
    using System.Linq;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to delete shape handler.
    /// </summary>
    public class DeleteShapeCommandParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="shapeToDelete">The shape which is to be delted from canvas.</param>
        /// <param name="childShapes">List of child shapes of the given shape.</param>
        /// <param name="deleteDomainObjectAsWell">If set to true then the corresponding domain object is also deleted.</param>
        public DeleteShapeCommandParameter(IDrawableShape shapeToDelete, List<IDrawableShape> childShapes, bool deleteDomainObjectAsWell)
        {
            // The child list is stored by reference, not copied, so later edits to the caller's
            // list are visible through ChildrenShapes.
            this.CurrentShape = shapeToDelete;
            this.ChildrenShapes = childShapes;
            this.DeleteDomainObjectAsWell = deleteDomainObjectAsWell;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteShapeCommandParameter"/> class.
        /// </summary>
        /// <param name="childParentMap">
        ///  The childParentMap shape which is to be delted from canvas.
        /// </param>
        public DeleteShapeCommandParameter(Dictionary<IDrawableShape, List<IDrawableShape>> childParentMap)
            
        {
            // CurrentShape and ChildrenShapes stay null on this path. The map's keys are what
            // ToString walks.
            this.ChildParentMap = childParentMap;
            // The map form always starts with domain objects deleted as well. The public setter
            // can still turn this off afterwards.
            this.DeleteDomainObjectAsWell = true;
        }

        /// <summary>
        /// Gets the shape which is to be deleted from canvas.
        /// </summary>
        public IDrawableShape CurrentShape { get; private set; }

        /// <summary>
        /// Gets a collection of child shapes of the given shape.
        /// </summary>
        public List<IDrawableShape> ChildrenShapes { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to delete the corresponding domain object from database or not.
        /// </summary>
        public bool DeleteDomainObjectAsWell { get; set; }

        /// <summary>
        /// When set to not null then the command will delete all the shapes Mapped to the Parent otherwise it will delete shapes selcted in the drawing canvas.
        /// </summary>
        public Dictionary<IDrawableShape, List<IDrawableShape>> ChildParentMap { get; private set; }

        /// <summary>
        /// returns all the shapes & child shapes to be deleted in the format of ParentId: ShapeId1, ShapeId2 etc.
        /// </summary>
        public override string ToString()
        {
            // Lines are built by string concatenation. An empty map, or a map whose keys are all
            // disposed, yields no lines.
            string stackTraceString = "";

            // Only the keys are read. The shape lists stored as values never appear in the trace.
            foreach (IDrawableShape shape in this.ChildParentMap?.Keys ?? Enumerable.Empty<IDrawableShape>())
            {
                // Disposed shapes are skipped entirely, so they leave no line in the trace.
                if(!shape.IsDisposed) //Checking if the shape is Disposed or not.
                {
                    // A live shape with no domain object gets a fixed message line instead of the
                    // id line.
                    if(shape.UnderneathDomainObject == null)
                    {
                        stackTraceString += "The shape gas been disposed but shape.UnderneathDomainObject is null" + System.Environment.NewLine;
                    }
                    else
                    {
                        // The domain object is cast to BindableBase for its Id and ObjectType, and
                        // to DomainObjectBase to reach BelridorParent, which is itself cast to
                        // BindableBase for its own Id and ObjectType. For example, a shape whose
                        // domain object has Id 7 and whose parent has Id 3 produces one line
                        // listing 7, its type, 3 and the parent's type, ending with
                        // Environment.NewLine.
                        stackTraceString +=  $"shape.UnderneathDomainObject.Id = {((BindableBase)shape.UnderneathDomainObject).Id}, shape.UnderneathDomainObject.ObjectType = {((BindableBase)shape.UnderneathDomainObject).ObjectType}, shape.UnderneathDomainObject.BelridorParent.Id = {((BindableBase)((DomainObjectBase)shape.UnderneathDomainObject).BelridorParent).Id}, shape.UnderneathDomainObject.BelridorParent.ObjectType = {((BindableBase)((DomainObjectBase)shape.UnderneathDomainObject).BelridorParent).ObjectType}" + System.Environment.NewLine;
                    }
                }
            }

            return stackTraceString;
        }
    }
}
