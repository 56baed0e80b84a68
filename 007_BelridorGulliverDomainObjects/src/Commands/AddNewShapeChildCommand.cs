/*
 * Adds a child shape to a floor-plan drawing as a command. Each constructor fills only the fields
 * its kind of shape needs: a point list, a point plus an Area, or a single text location.
 * ExecuteDo switches on the child object type to pick the matching internal add method on the
 * target, so the constructor used must suit the type passed. Undo is empty.
 */
using System.Collections.Generic;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Description : Command for adding shapes in the shape container
    /// </summary>
    internal class AddNewShapeChildCommand : CommandBase
    {

        /// <summary>
        /// Used for selector shapes built from a point list. The list is stored by reference, so
        /// later changes by the caller reach the command.
        /// </summary>
        public AddNewShapeChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, List<Point> points)
            : base(parent)
        {
            this.points = points;
            this.childObjectType = childObjectType;
            this.parent = parent;
        }

        /// <summary>
        /// Used for AreaPointShape. The points field is left null by this constructor.
        /// </summary>
        public AddNewShapeChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, Point point, Area area)
            : base(parent)
        {
            pointForAreaPointShape = point;
            this.childObjectType = childObjectType;
            this.areaForAreaPointShape = area;
            this.parent = parent;
        }

        /// <summary>
        /// Used for TextTopLeftShape. ExecuteDo treats this parent as a Shape rather than a
        /// ShapeContainer.
        /// </summary>
        public AddNewShapeChildCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, Point point)
            : base(parent)
        {
            this.childObjectType = childObjectType;
            this.parent = parent;
            this.pointForTextLocation = point;
        }

        /// <summary>
        /// Each command gets its own reader at construction. It serves only to build the exception
        /// message in ExecuteDo.
        /// </summary>
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Adds the new child shape to the target, depending on the child object type
        /// </summary>
        protected override void ExecuteDo()
        {
            // Fields not set by the constructor that was used keep their defaults here: a null
            // list, an Area of null and Point.Empty.
            switch (childObjectType)
            {
                case ObjectType.AreaPointShape:
                    (Target as ShapeContainer).AddNewAreaPointShapeInternal(childObjectType, pointForAreaPointShape, areaForAreaPointShape);
                    break;
                // Both selector types take the same point-list path.
                case ObjectType.EngraveAsRadioButtonSelectorShape:
                    (Target as ShapeContainer).AddNewShapeInternal(childObjectType, points);
                    break;
                case ObjectType.ButtonSelectorShape:
                    (Target as ShapeContainer).AddNewShapeInternal(childObjectType, points);
                    break;
                // This is the only case that casts the target to Shape. With 'as', a target of the
                // wrong type gives null, and the call then throws NullReferenceException rather
                // than InvalidCastException.
                case ObjectType.TextTopLeftShape:
                    (Target as Shape).AddNewShapeInternal(childObjectType, pointForTextLocation);
                    break;
                default:
                    // Any type missing from the switch ends here. The localized message takes the
                    // type's name as its argument.
                    throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.ShapeMemberCommandNotFound, childObjectType.ToString()));
            }
        }

        /// <summary>
        /// Get the command name
        /// </summary>
        protected override string GetName()
        {
            return "AddNewShapeChildCommand";
        }

        protected override void UndoDo()
        {
        }

        /// <summary>
        /// Gets the Type property
        /// </summary>
        public ObjectType ChildObjectType
        {
            get
            {
                return childObjectType;
            }
        }

        /// <summary>
        /// Gets the enumerable list of points associated with the obejct
        /// </summary>
        public ReadOnlyCollection<Point> Points
        {
            get
            {
                // Returns a read-only view over the same list, not a copy. Only the point-list
                // constructor assigns points.
                return points.AsReadOnly();
            }
        }
        
        List<Point> points;
        ObjectType childObjectType;
        Point pointForAreaPointShape;
        Area areaForAreaPointShape;
        ProjectDomainObjectBase parent;
        Point pointForTextLocation;
    }
}
