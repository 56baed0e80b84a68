/*
 * Draws an area, enclosure or sensor on a sheet and, in the same step, creates the matching domain
 * object under a parent area. AddGraphicalObjectAndAssignDomainObject first adds the graphical
 * child. It then builds the domain object through CreateAssociatedDomainObject, links the two
 * where needed and applies the name. The object type is derived from the item type once, in the
 * constructor. UndoDo deletes the graphical child kept in child, which NewChild also exposes.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalObjectAndAssociatedDomainObjectCommand : CommandBase
    {
        private GraphicalItemType childGraphicalItemType;
        private string childName;
        private GraphicalDomainObjectBase child;
        private IShapeData shapeData;
        private ProjectDomainObjectBase associatedDOBelridorParent;
        private DeviceTemplateReadOnly template;
        private ObjectType childObjectType;

        internal string ChildName
        {
            get { return childName; }
        }

        internal ObjectType ChildObjectType
        {
            get { return childObjectType; }
        }

        /// <summary>
        /// Throws NullReferenceException when no template was supplied, as with the constructors
        /// that take no template.
        /// </summary>
        internal ModelInfo ModelInfo
        {
            get { return template.ModelInfo; }
        }

        /// <summary>
        /// Always -1, meaning no insert position.
        /// </summary>
        internal int Index
        {
            get { return -1; }
        }

        internal ProjectDomainObjectBase ParentObject
        {
            get { return associatedDOBelridorParent; }
        }

        public GraphicalDomainObjectBase NewChild
        {
            get { return child; }
        }

        /// <summary>
        /// Passes null for shape data and for the parent area.
        /// </summary>
        public AddNewGraphicalObjectAndAssociatedDomainObjectCommand(
            ProjectDomainObjectBase parent, 
            GraphicalItemType graphicalItemType)
            : this(parent, graphicalItemType, string.Empty, null, null)
        {
        }

        public AddNewGraphicalObjectAndAssociatedDomainObjectCommand(
            ProjectDomainObjectBase parent,
            GraphicalItemType graphicalItemType,
            string name)
            : this(parent, graphicalItemType, name, null, null)
        {
        }

        public AddNewGraphicalObjectAndAssociatedDomainObjectCommand(
            ProjectDomainObjectBase parent,
            GraphicalItemType graphicalItemType,
            IShapeData shapeData,
            ProjectDomainObjectBase belridorParent)
            : this(parent, graphicalItemType, string.Empty, shapeData, belridorParent)
        {
        }

        public AddNewGraphicalObjectAndAssociatedDomainObjectCommand(
            ProjectDomainObjectBase parent,
            GraphicalItemType graphicalItemType,
            IShapeData shapeData,
            ProjectDomainObjectBase belridorParent,
            DeviceTemplateReadOnly template)
            : this(parent, graphicalItemType, string.Empty, shapeData, belridorParent, template)
        {
        }

        public AddNewGraphicalObjectAndAssociatedDomainObjectCommand(
            ProjectDomainObjectBase parent,
            GraphicalItemType graphicalItemType,
            string name,
            IShapeData shapeData,
            ProjectDomainObjectBase belridorParent)
            : this(parent, graphicalItemType, name, shapeData, belridorParent, null)
        {
        }


        /// <summary>
        /// Every overload ends here. Only the enclosure and sensor cases use the template.
        /// </summary>
        public AddNewGraphicalObjectAndAssociatedDomainObjectCommand(
            ProjectDomainObjectBase parent,
            GraphicalItemType graphicalItemType,
            string name,
            IShapeData shapeData,
            ProjectDomainObjectBase belridorParent,
            DeviceTemplateReadOnly template)
            : base(parent)
        {
            childGraphicalItemType = graphicalItemType;
            childName = name;
            this.shapeData = shapeData;
            associatedDOBelridorParent = belridorParent;
            this.template = template;
            // GetObjectType maps the item type once, and the result is stored for ChildObjectType.
            childObjectType = childGraphicalItemType.GetObjectType();
        }

        protected override void ExecuteDo()
        {
            AddGraphicalObjectAndAssignDomainObject();
        }

        private void AddGraphicalObjectAndAssignDomainObject()
        {
            GraphicalSheet target = (GraphicalSheet)Target;

            // Created first because the enclosure and sensor factories take the graphical child as
            // an argument.
            child = target.AddNewChildInternal(childGraphicalItemType, shapeData);

            ProjectDomainObjectBase associatedDomainObject;
            try
            {
                associatedDomainObject = CreateAssociatedDomainObject();
            }
            catch
            {
                child.Delete();
                throw;
            }
                
            // Only areas need an explicit link, because AddNewArea receives no graphical object,
            // unlike AddNewEnclosure and AddNewSensorBase.
            if (childGraphicalItemType == GraphicalItemType.Area)
            {
                associatedDomainObject.AssignGraphicalObject(child);
            }

            // Applied last, so a given name replaces whatever name the factory set. An empty name
            // leaves that name as it is.
            if (!string.IsNullOrEmpty(childName))
            {
                associatedDomainObject.Name = childName;
            }
        }

        private ProjectDomainObjectBase CreateAssociatedDomainObject()
        {
            ProjectDomainObjectBase associatedDomainObject = null;
            // Every supported case casts associatedDOBelridorParent to Area, so the parent object
            // must be an Area. Example: GraphicalItemType.Sensor calls AddNewSensorBase(template,
            // child) on that area.
            switch (childGraphicalItemType)
            {
                case GraphicalItemType.Area:
                    associatedDomainObject = ((Area)associatedDOBelridorParent).AddNewArea();
                    break;
                case GraphicalItemType.Enclosure:
                    associatedDomainObject = ((Area)associatedDOBelridorParent).AddNewEnclosure(template, child);
                    break;
                case GraphicalItemType.Sensor:
                    associatedDomainObject = ((Area)associatedDOBelridorParent).AddNewSensorBase(template, child);
                    break;
                // Any other item type throws NotSupportedException. The graphical child has
                // already been added to the sheet by that point.
                default:
                    throw new NotSupportedException("Not supported for this GraphicalItemType");
            }
            return associatedDomainObject;
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewGraphicalObjectAndAssociatedDomainObjectCommand";
        }

        /// <summary>
        /// Reports the sheet and the item type only.
        /// </summary>
        public override object[] CommandParameters
            => new object[] { Target, childGraphicalItemType};
    }
}
