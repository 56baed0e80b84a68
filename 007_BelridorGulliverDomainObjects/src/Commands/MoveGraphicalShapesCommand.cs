/*
 * Hands a batch of shape moves, described by a MoveGraphicalShapesCommandParameter, to the
 * floor-plan sheet's MoveGraphicalShapesInternal. The parameter object is stored as given, so
 * changes made to it after construction are visible when the command executes. It is reported
 * together with the sheet as the command's parameters.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MoveGraphicalShapesCommand : CommandBase
    {
        private MoveGraphicalShapesCommandParameter moveGraphicalShapesCommandParameter;
        internal MoveGraphicalShapesCommandParameter MoveGraphicalShapesCommandParameter
        {
            get
            {
                return this.moveGraphicalShapesCommandParameter;
            }
        }

        /// <summary>
        /// The target is a GraphicalSheet, which ExecuteDo depends on when it casts Target back to
        /// that type.
        /// </summary>
        internal MoveGraphicalShapesCommand(GraphicalSheet floorPlan, MoveGraphicalShapesCommandParameter moveGraphicalShapesCommandParameter)
            : base(floorPlan)
        {
            this.moveGraphicalShapesCommandParameter = moveGraphicalShapesCommandParameter;
        }

        protected override void ExecuteDo()
        {
            ((GraphicalSheet)Target).MoveGraphicalShapesInternal(this.moveGraphicalShapesCommandParameter);
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "MoveGraphicalShapesCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, this.MoveGraphicalShapesCommandParameter };
            }
        }
    }
}
