/*
 * Deletes a fixture together with everything that depends on it. Each fixture assignment is
 * deleted itself or, when it cannot be deleted externally, through its parent switch leg or lamp
 * leg. The fixture's smart lamps are deleted next, and the fixture itself is deleted last, once
 * nothing refers to it.
 */
using System.Linq;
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
    /// Command that deletes a fixture and its associated load(s).<br/>
    /// </summary>
    internal class DeleteFixtureAndAssociatedLoadsCommand : CommandBase
    {
        #region constructors

        /// <summary>
        /// Constructor for DeleteFixtureAndAssociatedLoadsCommand command.<br/>
        /// </summary>
        /// <param name="fixture">The fixture that is to be deleted.</param>
        internal DeleteFixtureAndAssociatedLoadsCommand(Fixture fixture)
            : base(fixture)
        {
        }

        #endregion

        #region overrides

        /// <summary><filedoc><summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary></filedoc>
        protected override void ExecuteDo()
        {
            // A hard cast: the constructor only accepts a Fixture, so this matches the stored
            // target.
            var fixture = (Fixture)Target;
            foreach (var fixtureAssignment in fixture.GetAllFixtureAssignments())
            {
                // Decides whether the assignment can go on its own, or whether its parent leg must
                // be removed to get rid of it.
                if (fixtureAssignment.CanBeDeletedExternally())
                {
                    // Only the assignment is removed here, and its parent leg remains.
                    fixtureAssignment.Delete();
                }
                else
                {
                    //Delete the parent Sw Leg or Lamp Leg
                    fixtureAssignment.BelridorParent.Delete();
                }
            }

            // ToList takes a snapshot first, so deleting lamps does not alter the sequence while
            // it is being walked.
            foreach (var assignedSmartLamps in fixture.GetSmartLamps().ToList())
            {
                assignedSmartLamps.Delete();
            }

            // The fixture is deleted only after its assignments and lamps, so none of them are
            // left pointing at it.
            fixture.Delete();
        }

        /// <summary><filedoc><summary>
        /// Base class override for undoing the do.
        ///
        /// </summary></filedoc>
        protected override void UndoDo()
        {
            // Undo always throws, so the deletion cannot be reversed through this command.
            throw new BelridorException(I18NStringKey.ERR_EXCEPTION_UNDO);
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            // Uses the runtime type name, so it returns "DeleteFixtureAndAssociatedLoadsCommand"
            // here and follows any rename automatically.
            return GetType().Name;
        }

        public override object[] CommandParameters
        {
            // Reports only the fixture, because the assignments and lamps are found again at
            // execution.
            get { return new object[] { Target }; }
        }

        #endregion
    }
}
