/*
 * Removes a fixture from a graphical fixture assignment by handing the work to the assignment's
 * internal delete, as a command that cannot be undone.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class DeleteFixtureFromFixtureAssignmentCommand : CommandBase
    {
        public DeleteFixtureFromFixtureAssignmentCommand(DomainObjectBase target)
            : base(target)
        {
        }

        /// <summary>
        /// The constructor accepts any DomainObjectBase, so a target that is not a
        /// GraphicalFixtureAssignment fails here with InvalidCastException.
        /// </summary>
        protected override void ExecuteDo()
        {
            ((GraphicalFixtureAssignment)Target).DeleteFixtureFromFixtureAssignmentInternal();
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }

        protected override string GetName()
        {
            return GetType().ToString();
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target }; }
        }
    }
}
