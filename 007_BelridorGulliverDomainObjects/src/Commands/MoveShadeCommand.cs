/*
 * Moves a shade zone into the target area, optionally at a given position. The constructor records
 * the shade's current parent area and sort order. ExecuteDo moves the shade through
 * MoveShadeInternal. If the shade is invalid and has changed area, it shifts the broken-descendant
 * count to the new area. It then post-validates the old parent.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	internal class MoveShadeCommand : CommandBase
    {
        private ShadeZone child;
        private int index;
		/// <summary>
		/// Comes from casting the shade's parent with "as", so it is null when that parent is not
		/// an Area.
		/// </summary>
		private Area oldParent;
        private int oldIndex;

        internal ShadeZone Child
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
        /// Passes -1 as the index, which makes ExecuteDo call MoveShadeInternal with the false flag
        /// instead of a position.
        /// </summary>
        internal MoveShadeCommand(Area parent, ShadeZone child)
            : this(parent, child, -1)
        {
        }

        public MoveShadeCommand(Area parent, ShadeZone child, int index)
            : base(parent)
        {
            this.oldParent = child.BelridorParent as Area;
            // Recorded along with the parent when the command is constructed.
            this.oldIndex = child.SortOrder;
            this.child = child;
            this.index = index;
        }

        protected override void ExecuteDo()
        {
            if (index == -1)
            {
                ((Area)Target).MoveShadeInternal(child, false);
            }
            else
            {
                ((Area)Target).MoveShadeInternal(child, index);
            }

            // Example: an invalid shade moves from area A to area B, so B's count goes up by 1 and
            // A's goes down by 1. Reordering inside the same area leaves both counts unchanged.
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
            // Runs after every execution, so the old area's rules are checked again once the shade
            // has left.
            BusinessRuleManager.GetInstance().PostValidate(this.oldParent, false);
        }

		protected override void UndoDo()
		{
			
		}

        protected override string GetName()
        {
            return "MoveShadeCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Reports the target, the shade and the requested index, which is -1 when no
                // position was given.
                return new object[] { Target, this.child, this.index };
            }
        }
    }
}
