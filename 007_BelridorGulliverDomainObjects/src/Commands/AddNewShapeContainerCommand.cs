/*
 * Adds a named shape to an area as a command. ExecuteDo passes the stored name and list of points
 * to the area's AddNewChildInternal with ObjectType.ShapeContainer as the child type.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using System.Collections.Generic;
    using System.Drawing;

    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    class AddNewShapeContainerCommand : CommandBase
    {
        string name;
        ObjectType childType;
        /// <summary>
        /// The caller's list is stored by reference, so changes the caller makes to it after
        /// construction are visible to ExecuteDo.
        /// </summary>
        List<Point> points;

        public AddNewShapeContainerCommand(ProjectDomainObjectBase parent, ObjectType childObjectType, string name, List<Point> points)
            : base(parent)
        {
            this.childType = childObjectType;
            this.name = name;
            this.points = points;
        }       

        protected override void ExecuteDo()
        {
            ((Area)Target).AddNewChildInternal(name, ObjectType.ShapeContainer, points);
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "AddShapeContainerCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Returns the target together with the child type, name and points given at
                // construction.
                return new object[] { Target, childType, name, points };
            }
        }
    }
}
