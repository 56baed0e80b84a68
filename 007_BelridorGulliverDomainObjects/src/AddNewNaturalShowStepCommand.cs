/*
 * Undoable command that adds a step with a requested step number to a NaturalShow target. It
 * remembers the created step so that UndoDo can delete it, and StepNumber exposes the requested
 * number.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class AddNewNaturalShowStepCommand : CommandBase
    {
        private NaturalShowStep child;
        private readonly byte stepNumber;


        internal AddNewNaturalShowStepCommand(ProjectDomainObjectBase parent, byte stepNumber)
            : base(parent)
        {
            this.stepNumber = stepNumber;
        }

        protected override void ExecuteDo()
        {
            // Target is cast to NaturalShow, so the constructor's parent must be one.
            child = ((NaturalShow)Target).AddNewNaturalShowStepInternal(stepNumber);
        }

        protected override void UndoDo()
        {
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewNaturalShowStepCommand";
        }

        internal byte StepNumber
        {
            get { return stepNumber; }
        }

        public override object[] CommandParameters
        {
            get
            {
                // Lists the target and then the requested step number.
                return new object[] { Target, stepNumber };
            }
        }
    }
}
