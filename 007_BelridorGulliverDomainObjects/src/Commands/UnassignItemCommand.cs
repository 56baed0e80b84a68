/*
 * Command that detaches a child from a parent. The parent is the target, and on execute the
 * parent's UnassignInternal removes the child. Child is exposed so callers can see which object
 * the command removes.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class UnassignItemCommand : CommandBase
    {
        /// <summary>
        /// The same object as Target, kept with its domain type so UnassignInternal can be called
        /// without a cast.
        /// </summary>
        private ProjectDomainObjectBase parent;

        private ProjectDomainObjectBase child;

        internal ProjectDomainObjectBase Child { get { return this.child; } }

        public UnassignItemCommand(ProjectDomainObjectBase parent, ProjectDomainObjectBase child)
            : base(parent)
        {
            this.parent = parent;
            this.child = child;
        }

        protected override void ExecuteDo()
        {
            this.parent.UnassignInternal(this.child);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplemented);
        }

        protected override string GetName()
        {
            return "UnassignItemCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Target plus child identify the pair that was separated.
                return new object[] { this.Target, this.child };
            }
        }
    }
}
