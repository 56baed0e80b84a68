/*
 * Moves a child item to just before or just after a reference child under a target parent, which
 * may be a different parent. The constructor records the child's original parent and sort order,
 * so UndoDo can put the child back through the old parent's MoveChildInternal. After the move,
 * ExecuteDo moves the broken-descendant count when an invalid child changes parent, and then
 * post-validates the old parent.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MoveBeforeOrAfterChildCommand : CommandBase
    {
        #region Internal Properties
        
        internal DomainObjectBase Child 
        { 
            get { return child; } 
        }

        internal DomainObjectBase RefChild 
        { 
            get { return refChild; } 
        }

        internal bool MoveBefore 
        { 
            get { return moveBefore; } 
        }

        internal DomainObjectBase OldParent 
        { 
            get { return oldParent; } 
        }

        #endregion Internal Properties

        #region Constructor

        /// <summary>
        /// The old parent and SortOrder are captured here, before any move, because ExecuteDo
        /// changes both and UndoDo needs the originals.
        /// </summary>
        internal MoveBeforeOrAfterChildCommand(DomainObjectBase parent, DomainObjectBase childToMove, DomainObjectBase refChild, bool moveBefore) : base( parent )
        {
            this.oldParent = childToMove.BelridorParent;
            this.oldIndex = childToMove.SortOrder;
            this.child = childToMove;
            this.refChild = refChild;
            this.moveBefore = moveBefore;
        }

        #endregion Constructor

        #region CommandBase Implementation
        
        protected override void ExecuteDo()
        {
            // The new parent does the reordering, placing child next to refChild on the side
            // chosen by moveBefore.
            if (moveBefore)
            {
                ((DomainObjectBase)Target).MoveBeforeInternal(child, refChild);
            }
            else
            {
                ((DomainObjectBase)Target).MoveAfterInternal(child, refChild);
            }
            //Moving a child with failed validation from one parent to another one aquires for postValidation on both parent and child
            if (!child.ValidationState.IsValid && Target != oldParent)
            {
                Target.ValidationState.NumberOfBrokenDirectDescendants++;
                oldParent.ValidationState.NumberOfBrokenDirectDescendants--;
            }
            // The old parent is post-validated after every move, because losing or reordering a
            // child can change its own validity.
            BusinessRuleManager.GetInstance().PostValidate(oldParent);
        }

        protected override void UndoDo()
        {
            // The child goes back to its recorded sort order under the old parent.
            oldParent.MoveChildInternal(child, oldIndex);

            // Moves brokenness back to the old parent when the child had changed parent.
            if (!child.ValidationState.IsValid && Target != oldParent)
            {
                Target.ValidationState.NumberOfBrokenDirectDescendants--;
                oldParent.ValidationState.NumberOfBrokenDirectDescendants++;
            }
        }

        protected override string GetName()
        {
            return "MoveBeforeOrAfterChildCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, child, refChild }; }
        }

        #endregion CommandBase Implementation

        #region Private Class Data Members

        private DomainObjectBase child;
        private DomainObjectBase refChild;
        private bool moveBefore;
        private DomainObjectBase oldParent;
        /// <summary>
        /// The child's SortOrder from before the move, used only by UndoDo.
        /// </summary>
        private int oldIndex;

        #endregion Private Class Data Members
    }
}
