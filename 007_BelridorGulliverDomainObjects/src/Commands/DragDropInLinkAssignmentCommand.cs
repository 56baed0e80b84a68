/*
 * Carries a drag-and-drop request within a link assignment: the dragged source node, the node and
 * link it was dropped on, and the DragDropInLinkAssignmentRule set to validate against. Its state
 * is set once in the constructor and exposed read-only through internal properties and
 * CommandParameters; undo is refused with a localized not-supported error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.BusinessRules;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class DragDropInLinkAssignmentCommand : CommandBase
    {
        /// <summary>
        /// The source node is also passed to the base as Target.
        /// </summary>
        private TLinkNode tLinkNodeSorce = null;
        private TLinkNode tLinkNodeAtTarget = null;

        private TLink tLinkAtTarget = null;
        /// <summary>
        /// May hold any number of rules; the array reference is stored as given, not copied.
        /// </summary>
        private DragDropInLinkAssignmentRule[] rulesToValidate = null;
        internal TLinkNode TLinkNodeSorce
        {
            get { return tLinkNodeSorce; }
        }
        internal TLinkNode TLinkNodeAtTarget
        {
            get
            {
                return tLinkNodeAtTarget;
            }
        }

        internal TLink TLinkAtTarget
        {
            get
            {
                return tLinkAtTarget;
            }
        }
        internal DragDropInLinkAssignmentRule[] RulesToValidate
        {
            get
            {
                return rulesToValidate;
            }
        }
        public DragDropInLinkAssignmentCommand(TLinkNode tLinkNodeSorce, TLinkNode tLinkNodeAtTarget, TLink tLinkAtTarget, DragDropInLinkAssignmentRule[] rulesToValidate)
            : base(tLinkNodeSorce)
        {
            this.tLinkNodeSorce = tLinkNodeSorce;
            this.tLinkNodeAtTarget = tLinkNodeAtTarget;
            this.tLinkAtTarget = tLinkAtTarget;
            this.rulesToValidate = rulesToValidate;
        }

        protected override void ExecuteDo()
        {
            
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UNDO_NOT_SUPPORTED);
        }

        protected override string GetName()
        {
            return "DragDropInLinkAssignmentCommand";
        }

        public override object[] CommandParameters
        {
            // Also lists the target node and link, unlike the base Target, which is only the
            // source.
            get { return new object[] { tLinkNodeSorce, tLinkNodeAtTarget, tLinkAtTarget, rulesToValidate }; }
        }
    }
}
