/*
 * Undoable command that adds a child step assignment to a NaturalShowStep target. ExecuteDo
 * delegates to the step's internal add method and keeps the created assignment, and UndoDo deletes
 * that same object, so UndoDo depends on ExecuteDo having run first.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    internal class AddNewChildStepAssignmentCommand : CommandBase
    {
        /// <summary>
        /// Null until ExecuteDo runs; afterwards it holds the assignment that UndoDo removes.
        /// </summary>
        private NaturalShowStepAssignment child;
        private readonly AssignableObjectBase assignableObjectToAssign;
        private readonly NaturalShowAssignmentCommandType naturalShowAssignmentCommandType;

        internal NaturalShowStepAssignment Child
        {
            get { return child; }
        }

        internal AddNewChildStepAssignmentCommand(ProjectDomainObjectBase parent, AssignableObjectBase assignableObjectToAssign,
            NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
            : base(parent)
        {
            this.assignableObjectToAssign = assignableObjectToAssign;
            this.naturalShowAssignmentCommandType = naturalShowAssignmentCommandType;
        }

        protected override void ExecuteDo()
        {
            // Target is cast to NaturalShowStep, so the parent given to the constructor must be a
            // step or this cast throws.
            child = ((NaturalShowStep)Target).AddNewChildStepAssignmentInternal(assignableObjectToAssign, naturalShowAssignmentCommandType);
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewChildStepAssignmentCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // The parameters are listed in constructor order, with the target first.
                return new object[] { Target, assignableObjectToAssign, naturalShowAssignmentCommandType};
            }
        }
    }
}
