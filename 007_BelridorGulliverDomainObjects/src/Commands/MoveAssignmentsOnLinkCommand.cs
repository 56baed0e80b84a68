/*
 * Moves every assignment from one link onto the target link through the target's
 * MoveAssignmentsOnLinkInternal, and reports whether T-tap business rules apply to the pair.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class MoveAssignmentsOnLinkCommand : CommandBase
    {
        #region Internal Properties

        internal Link LinkToMoveAssignmentsFrom { get; private set; }
        internal bool CanExecuteBusinessRuleOfTTap { get; private set; }
        #endregion Internal Properties

        #region Constructor
        
        public MoveAssignmentsOnLinkCommand(IDomainObject domainObject, Link linkToMoveAssignmentsFrom)
            :base(domainObject)
        {
            LinkToMoveAssignmentsFrom = linkToMoveAssignmentsFrom;
            // Casts Target with as, so Target must be a Link here; the flag is true only when both
            // links require T-tap linking.
            CanExecuteBusinessRuleOfTTap = linkToMoveAssignmentsFrom.RequiresTTapLink && (Target as Link).RequiresTTapLink;
        }

        #endregion Constructor

        #region CommandBase Implementation

        protected override void ExecuteDo()
        {
            // Any other Target type makes ExecuteDo do nothing.
            if (Target is Link)
                ((Link)Target).MoveAssignmentsOnLinkInternal(LinkToMoveAssignmentsFrom);
        }

        protected override void UndoDo()
        {
            // Undo raises an exception with the Generic_Unexpected_Condition key instead of moving
            // the assignments back.
            throw new BelridorException(I18NStringKey.Generic_Unexpected_Condition);
        }

        protected override string GetName()
        {
            return "MoveAssignmentsOnLinkCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, LinkToMoveAssignmentsFrom, CanExecuteBusinessRuleOfTTap }; }
        }
        
        #endregion CommandBase Implementation
    }
}
