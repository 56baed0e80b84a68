/*
 * Assigns any project domain object as a child of a parent by delegating to the parent's internal
 * assign method. The parent is both the command target and a stored field, and the child is
 * exposed to callers. A pre-validation flag is true unless the three-argument constructor says
 * otherwise, and ExecuteDo does not read it. Undo always throws the localized cannot-undo error.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// This command assigns any <see cref="ProjectDomainObjectBase"/> wherever applicable in the engraving tree.
    /// </summary>
    internal class AssignItemCommand: CommandBase 
    {
        private ProjectDomainObjectBase parent;
        private ProjectDomainObjectBase child;

        internal ProjectDomainObjectBase Child
        {
            get
            {
                return child;
            }
        }

        internal bool PreValidateAllRules
        {
            get { return this.preValidateAllRules; }
            set { this.preValidateAllRules = value; }
        }

        /// <summary>
        /// Defaults to true, so the two-argument constructor asks for full pre-validation.
        /// </summary>
        private bool preValidateAllRules = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignItemCommand"/> class.
        /// </summary>
        /// <param name="parent">Item to which the child has to be assigned</param>
        /// <param name="child">Item to be assigned</param>
        public AssignItemCommand(ProjectDomainObjectBase parent, ProjectDomainObjectBase child): base(parent)
        {
            this.parent = parent;
            this.child = child;
        }

        public AssignItemCommand(ProjectDomainObjectBase parent, ProjectDomainObjectBase child, bool prevalidateAllrules)
            : base(parent)
        {
            this.parent = parent;
            this.child = child;
            PreValidateAllRules = prevalidateAllrules;
        }

        /// <summary>
        /// Assigns the item to the target device
        /// </summary>
        protected override void ExecuteDo()
        {
            // Uses the parent field, which always holds the same object passed to the base as
            // target.
            parent.AssignItemInternal(child);
        }

        /// <summary>
        /// Undo is not supported for this command.
        /// </summary>
        protected override void UndoDo()
        {
            throw new BelridorException((I18NStringKey)LTXDS_ErrorCodes.CannotCallUndoDoInAssignLinkCommand);
        }

        /// <summary>     
        /// Returns the name of the Assign Item Command
        /// </summary> 
        protected override string GetName()
        {
            return "AssignItemCommand";    
        }

        /// <summary>
        /// Builds and returns the parameters to be passed to the protobuf with which the command will be created later.
        /// </summary>
        public override object[] CommandParameters 
        {
            get
            {
                // Lists the target and then the child, matching the order both constructors take.
                return new object[] { Target, child};
            }
        }

    }
}
