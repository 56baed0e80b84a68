/*
 * Undoable command that adds a curve guide for an assignable object to a NaturalShow target.
 * ExecuteDo keeps the created guide so that UndoDo can delete exactly that object.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class AddNewNaturalShowCurveGuideCommand : CommandBase
    {
        private NaturalShowCurveGuide child;
        private readonly AssignableObjectBase assignableObjectToAssign;


        internal AddNewNaturalShowCurveGuideCommand(ProjectDomainObjectBase parent, AssignableObjectBase assignableObjectToAssign)
            : base(parent)
        {
            this.assignableObjectToAssign = assignableObjectToAssign;
        }

        protected override void ExecuteDo()
        {
            // Target must be a NaturalShow; the cast throws for any other parent type.
            child = ((NaturalShow)Target).AddNewNaturalShowCurveGuideInternal(assignableObjectToAssign);
        }

        protected override void UndoDo()
        {
            // Relies on ExecuteDo having stored the guide it created.
            child.Delete();
        }

        protected override string GetName()
        {
            return "AddNewNaturalShowCurveGuideCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, assignableObjectToAssign };
            }
            
        }
    }
}
