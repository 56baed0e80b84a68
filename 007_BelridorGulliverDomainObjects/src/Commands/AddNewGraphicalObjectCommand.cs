/*
 * Adds a graphical child of a given item type to a sheet, links it to an existing domain object
 * and deletes it on undo. ExecuteDo picks one of four AddNewChildInternal overloads according to
 * whether shape data and a name were supplied.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalObjectCommand : CommandBase
    {
        private GraphicalItemType childGraphicalItemType;
        private string childName;
        private DomainObjectBase child;
        private ProjectDomainObjectBase associatedDomainObject;
        /// <summary>
        /// Null means the child is added without explicit shape data.
        /// </summary>
        IShapeData shapeData;

        public AddNewGraphicalObjectCommand(ProjectDomainObjectBase parent, GraphicalItemType graphicalItemType, IShapeData shapeData, ProjectDomainObjectBase associatedDomainObject)
            : this(parent, graphicalItemType, string.Empty, shapeData, associatedDomainObject)
        {
        }

        public AddNewGraphicalObjectCommand(ProjectDomainObjectBase parent, GraphicalItemType graphicalItemType, string name, ProjectDomainObjectBase associatedDomainObject)
            : this(parent, graphicalItemType, name, null, associatedDomainObject)
        {
        }

        public AddNewGraphicalObjectCommand(ProjectDomainObjectBase parent, GraphicalItemType graphicalItemType, ProjectDomainObjectBase associatedDomainObject)
            : this(parent, graphicalItemType, string.Empty, null, associatedDomainObject)
        {
        }

        /// <summary>
        /// Constructors without a name pass string.Empty, and those without a shape pass null.
        /// </summary>
        public AddNewGraphicalObjectCommand(ProjectDomainObjectBase parent, GraphicalItemType graphicalItemType, string name, IShapeData shapeData, ProjectDomainObjectBase associatedDomainObject)
            : base(parent)
        {
            this.childGraphicalItemType = graphicalItemType;
            this.childName = name;
            this.shapeData = shapeData;
            this.associatedDomainObject = associatedDomainObject;
        }

        protected override void ExecuteDo()
        {
            // The Target must be a GraphicalSheet even though the constructors accept any
            // ProjectDomainObjectBase. Any other type makes the cast throw InvalidCastException.
            GraphicalSheet target = (GraphicalSheet)Target;
            // Example: shape data with name "Lobby" calls the overload taking a name and a shape,
            // while null shape data with an empty name calls the two-argument overload. The
            // branches cover every case, so child is always set.
            if (shapeData != null)
            {
                if (string.IsNullOrEmpty(childName))
                {
                    child = target.AddNewChildInternal(childGraphicalItemType, associatedDomainObject, shapeData);
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    child = target.AddNewChildInternal(childGraphicalItemType, childName, associatedDomainObject, shapeData);
                }
            }
            else 
            {
                if (string.IsNullOrEmpty(childName))
                {
                    child = target.AddNewChildInternal(childGraphicalItemType, associatedDomainObject);
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    child = target.AddNewChildInternal(childGraphicalItemType, childName, associatedDomainObject);
                }
            }
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewGraphicalObjectCommand";
        }

        /// <summary>
        /// Reports the sheet and item type, not the child.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target, childGraphicalItemType };
    }
}
