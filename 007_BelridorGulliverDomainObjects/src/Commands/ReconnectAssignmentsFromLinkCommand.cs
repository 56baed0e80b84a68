/*
 * Moves link assignments from one link to another by delegating to
 * Domain.ReconnectAssignmentsFromLinkInternal on the target. It keeps the returned ReConnectResult
 * for callers to read after execution. Undo throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class ReconnectAssignmentsFromLinkCommand:CommandBase
    {
        internal Link LinkToMoveAssignmentsFrom { get; private set; }
        internal Link  LinkToMoveAssignmentsTo { get; private set; }
        /// <summary>
        /// Stays null until ExecuteDo runs on a Domain target.
        /// </summary>
        internal ReConnectResult ReConnectResult { get; private set; }

        public ReconnectAssignmentsFromLinkCommand(IDomainObject domainObject, Link linkToMoveAssignmentsFrom,Link linkToMoveAssignmentsTo)
            : base(domainObject)
        {
            LinkToMoveAssignmentsFrom=linkToMoveAssignmentsFrom;
            LinkToMoveAssignmentsTo = linkToMoveAssignmentsTo;

        }
        protected override void ExecuteDo()
        {
            // A target that is not a Domain makes execution a no-op and leaves the result unset.
            if (Target is Domain)
                ReConnectResult = ((Domain)Target).ReconnectAssignmentsFromLinkInternal(LinkToMoveAssignmentsFrom, LinkToMoveAssignmentsTo);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(BelridorException.ExceptionCode.ProjManNotImplementedExceptionCode);
        }
        protected override string GetName()
        {
            return "ReconnectAssignmentsFromLinkCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Lists the target, then the source link, then the destination link.
                return new object[] { Target, LinkToMoveAssignmentsFrom, LinkToMoveAssignmentsTo };
            }
        }
    }

}
