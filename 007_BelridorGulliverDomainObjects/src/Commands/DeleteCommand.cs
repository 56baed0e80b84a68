/*
 * Deletes the target and then revalidates its parent. After Delete(true), if the deleted object
 * was invalid, the parent's count of broken direct descendants is lowered by one. The parent is
 * then post-validated. User objects skip the parent step when User.NeedsParent is false.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command for deleting an object.<br/>
    /// </summary>
    internal class DeleteCommand : CommandBase
    {
        #region constructors

        /// <summary>
        /// Constructor for DeleteCommand command.
        /// </summary>
        /// <param name="target">The object to be deleted.</param>
        public DeleteCommand(DomainObjectBase target) : base(target)
        { }

        #endregion

        #region overrides

        /// <summary>
        /// Deletes the target and revalidates its parent.
        /// </summary>
        protected override void ExecuteDo()
        {
            // A hard cast: a target that is not a DomainObjectBase throws InvalidCastException.
            var target = (DomainObjectBase)Target;
            
            // Deletion runs first, and the target's type, parent and validation state are all read
            // from it afterwards.
            target.Delete(true);

            // A User that does not need a parent has no parent state to adjust, so the command
            // ends here.
            if (target.ObjectType == ObjectType.User && !User.NeedsParent)
            {
                return;
            }

            // The parent is read after deletion, so this relies on BelridorParent still being
            // available on the deleted object.
            DomainObjectBase parentObject = target.BelridorParent;
            if (parentObject != null)
            {
                // Only an invalid child counted toward the parent's broken-descendant total, so
                // only then is the total lowered.
                if (!target.ValidationState.IsValid)
                {
                    // Removes the deleted child's contribution. Example: a parent with 2 broken
                    // children, one of which is deleted, is left at 1.
                    target.BelridorParent.ValidationState.NumberOfBrokenDirectDescendants--;
                }
                // Revalidates the parent after the count has been corrected, so the validation
                // sees the updated total.
                BusinessRuleManager.GetInstance().PostValidate(parentObject, false);
            }
        }

        protected override void UndoDo()
        {
            // Deletion cannot be undone through this command; any undo attempt throws.
            throw new BelridorException(I18NStringKey.ERR_EXCEPTION_UNDO);
        }

        protected override string GetName()
        {
            return "DeleteCommand";
        }

        /// <summary>
        /// Gets the command parameters
        /// </summary>
        public override object[] CommandParameters
        {
            // Reports only the target; Delete(true) takes no caller-supplied arguments.
            get { return new object[] { Target }; }
        }
        #endregion
    }
}
