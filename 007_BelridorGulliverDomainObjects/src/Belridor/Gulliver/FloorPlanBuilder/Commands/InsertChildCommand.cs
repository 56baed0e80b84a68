/*
 * Command that places an existing child at a given position under a floor-plan node. It stores the
 * child and the index, and ExecuteDo passes both to the index overload of MoveChildInternal, but
 * only when Target is a FloorPlanBase.
 */
#region Using Directives
using Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#endregion //Using Directives
namespace Belridor.Gulliver.FloorPlanBuilder.Commands
{
    /// <summary>
    /// Class to add child at the given index.
    /// </summary>
    internal class InsertChildCommand : CommandBase
    {
        /// <summary>
        /// Stored as given and passed on unchanged. Any range check is left to MoveChildInternal.
        /// </summary>
        private int index;
        private IDomainObject child;
        public InsertChildCommand(IDomainObject target, IDomainObject child, int index)
                : base(target)
        {
            this.child = child;
            this.index = index;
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
                ((FloorPlanBase)Target).MoveChildInternal((FloorPlanBase)child, index);
            }
        }
        /// <summary>
        /// Undoes the changes performed by the ExecuteDo.
        /// </summary>
        protected override void UndoDo()
        {
        }
        protected override string GetName()
        {
            return "InsertChildCommand";
        }
    }   // InsertChildCommand class
}   // Using namespace Commands
