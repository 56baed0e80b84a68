/*
 * Command that attaches an existing child domain object to a floor-plan node through the command
 * framework. ExecuteDo acts only when Target is a FloorPlanBase, and then passes the child, cast
 * to HierarchyNode, to MoveChildInternal.
 */
#region Using Directives

using Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

#endregion //Using Directives

namespace Belridor.Gulliver.FloorPlanBuilder.Commands
{
    /// <summary>
    /// Class to add child 
    /// </summary>
    internal class AddChildCommand : CommandBase
    {
        private IDomainObject child;

        public AddChildCommand(IDomainObject target, IDomainObject child)
                : base(target)
        {
            this.child = child;
        }

        /// <summary>
        /// Executes the changes action to the given domainObject.
        /// </summary>
        protected override void ExecuteDo()
        {
            // Any other kind of target is ignored. A child that is not a HierarchyNode throws
            // InvalidCastException.
            if (Target is FloorPlanBase)
            {
                ((FloorPlanBase)Target).MoveChildInternal((HierarchyNode)child);
            }
        }

        /// <summary>
        /// Undoes the changes performed by the ExecuteDo.
        /// </summary>
        protected override void UndoDo()
        {
        }

        /// <summary>
        /// The name reported to the command framework, which differs from the class name.
        /// </summary>
        protected override string GetName()
        {
            return "AddProjectChildCommand";
        }

    }   // AddChildCommand class

}   // Using namespace Commands
