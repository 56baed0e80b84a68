/*
 * Command that removes a child from a floor-plan node. ExecuteDo runs only for a FloorPlanBase
 * target and passes the child, cast to FloorPlanBase, to RemoveChild.
 */
#region Using Directives
using Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#endregion //Using Directives
namespace Belridor.Gulliver.FloorPlanBuilder.Commands
{
    /// <summary>
    /// Class to delete child 
    /// </summary>
    internal class DeleteChildCommand : CommandBase
    {
        private IDomainObject child;
        public DeleteChildCommand(IDomainObject target, IDomainObject child)
                : base(target)
        {
            this.child = child;
        }
        /// <summary>
        /// Executes the changes action to the given domainObject.
        /// </summary>
        protected override void ExecuteDo()
        {
            // Any other kind of target is ignored. A child that is not a FloorPlanBase throws
            // InvalidCastException.
            if (Target is FloorPlanBase)
            {
                ((FloorPlanBase)Target).RemoveChild((FloorPlanBase)child);
            }
        }
        /// <summary>
        /// Undoes the changes performed by the ExecuteDo.
        /// </summary>
        protected override void UndoDo()
        {
        }
        /// <summary>
        /// The name reported to the command framework.
        /// </summary>
        protected override string GetName()
        {
            return "DeleteHierarchyChildCommand";
        }
    }   // DeleteChildCommand class
}   // Using namespace Commands
