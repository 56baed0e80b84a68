/*
 * Places an HVAC fixture-assignment symbol of a given load type for an area on a sheet, and
 * deletes it on undo. The sheet's AddNewGraphicalHVACFixtureAssignmentInternal creates the symbol,
 * and the command keeps the result for UndoDo and AddedGraphicalObject.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewGraphicalHVACFixtureAssignmentCommand : CommandBase
    {
        private readonly Area parentArea;
        private readonly LoadType loadType;
        private readonly IShapeData shapeData;
        private GraphicalDomainObjectBase child;

        /// <summary>
        /// Null until ExecuteDo has run.
        /// </summary>
        internal GraphicalDomainObjectBase AddedGraphicalObject
        {
            get { return child; }
        }

        public AddNewGraphicalHVACFixtureAssignmentCommand(
            GraphicalSheet parent,
            IShapeData shapeData,
            Area parentArea,
            LoadType loadType)
            : base(parent)
        {
            this.shapeData = shapeData;
            this.parentArea = parentArea;
            this.loadType = loadType;
        }

        protected override void ExecuteDo()
        {
            GraphicalSheet target = (GraphicalSheet)Target;
            child = target.AddNewGraphicalHVACFixtureAssignmentInternal(parentArea, loadType, shapeData);
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewGraphicalHVACFixtureAssignmentCommand";
        }

        /// <summary>
        /// Reports the inputs, not the created child.
        /// </summary>
        public override object[] CommandParameters
            => new object[] { Target, parentArea, loadType };
    }
}
