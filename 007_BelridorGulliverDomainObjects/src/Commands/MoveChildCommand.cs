/*
 * Moves a child domain object under the command's target, optionally at a given position, and can
 * move it back on undo. The constructor records the child's current parent and sort order, so the
 * command must be built before the child is moved by anything else. ExecuteDo moves the child
 * through MoveChildInternal. If the child is invalid and has changed parent, it shifts the
 * broken-descendant count to the new parent. It then post-validates the old parent. UndoDo uses
 * the recorded parent and sort order to put the child back.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MoveChildCommand : CommandBase
    {
        private DomainObjectBase child;
        /// <summary>
        /// Requested position under the target; -1 means no position was given.
        /// </summary>
        private int index;
        private DomainObjectBase oldParent;
        /// <summary>
        /// Sort order the child had before the move, used by UndoDo to restore its place.
        /// </summary>
        private int oldIndex;

        internal DomainObjectBase Child
        {
            get
            {
                return child;
            }
        }

        internal int Index
        {
            get
            {
                return index;
            }
        }

        internal DomainObjectBase OldParent
        {
            get
            {
                return oldParent;
            }
        }

        /// <summary>
        /// Passes -1 as the index, which makes ExecuteDo use the MoveChildInternal overload that
        /// takes no position.
        /// </summary>
        internal MoveChildCommand(DomainObjectBase parent, DomainObjectBase child)
            : this(parent, child, -1)
        {
        }

        public MoveChildCommand(DomainObjectBase parent, DomainObjectBase child, int index)
            : base(parent)
        {
            // Captured at construction, not at execution, so oldParent and oldIndex describe the
            // child as it was when the command was created.
            this.oldParent = child.BelridorParent;
            this.oldIndex = child.SortOrder;
            this.child = child;
            this.index = index;
        }

        protected override void ExecuteDo()
        {
            if (index == -1)
            {
                ((DomainObjectBase)Target).MoveChildInternal(child);
            }
            else
            {
                ((DomainObjectBase)Target).MoveChildInternal(child, index);
            }

            // Example: an invalid child moves from area A to area B, so B's broken count goes up
            // by 1 and A's goes down by 1. Reordering under the same parent leaves both counts
            // unchanged.
            if (!this.child.ValidationState.IsValid)
            {
                // If the child moves from one parent to another, move brokenness too
                if (this.Target != this.oldParent)
                {
                    // Child now has to count brokeness in the rules of the new parent
                    this.Target.ValidationState.NumberOfBrokenDirectDescendants++;

                    this.oldParent.ValidationState.NumberOfBrokenDirectDescendants--;
                }
            }
            // Runs after the move in every case, so the old parent's rules are checked again
            // without the child.
            BusinessRuleManager.GetInstance().PostValidate(this.oldParent, false);
        }

        protected override void UndoDo()
        {
            // Puts the child back under the recorded parent at its recorded sort order.
            this.oldParent.MoveChildInternal(child, oldIndex);

            // Moves brokenness back to the old parent when the child had changed parent.
            if (!this.child.ValidationState.IsValid && this.Target != this.oldParent)
            {
                this.Target.ValidationState.NumberOfBrokenDirectDescendants--;
                this.oldParent.ValidationState.NumberOfBrokenDirectDescendants++;
            }
        }

        protected override string GetName()
        {
            return "MoveChildCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Reports the target, the child and the requested index, which is -1 when no
                // position was given.
                return new object[] { Target, this.child, this.index };
            }
        }
    }
}
