/*
 * Sets one integer-valued assignment command parameter, chosen by its type, on a parameter list,
 * through the list's SetParameter. The command's target is the list's real owner rather than the
 * list. The command keeps the parameter type and value and reports them with the target as its
 * command parameters.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class SetAssignmentCommandParameterCommand<T> : CommandBase where T : ProjectDomainObjectBase, IAssignmentCommandParameterOwner
    {
        private AssignmentCommandParameterType parameterType;
        private int parameterValue;
        private AssignmentCommandParameterList<T> owner = null;

        /// <summary>
        /// owner.RealOwner is read in the base call before the body runs, so a null list fails at
        /// construction rather than at execution.
        /// </summary>
        public SetAssignmentCommandParameterCommand(AssignmentCommandParameterList<T> owner, AssignmentCommandParameterType parameterType, int parameterValue) : base(owner.RealOwner)
        {
            this.owner = owner;
            this.parameterType = parameterType;
            this.parameterValue = parameterValue;
        }

        protected override void ExecuteDo() { owner.SetParameter(parameterType, parameterValue); }

        protected override void UndoDo() { throw new System.NotImplementedException(); }

        protected override string GetName() { return "SetAssignmentCommandParameterCommand"; }

        public override object[] CommandParameters => new object[] { Target, parameterType, parameterValue };
    }
}
