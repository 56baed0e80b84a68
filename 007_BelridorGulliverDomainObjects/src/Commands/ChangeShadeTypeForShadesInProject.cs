/*
 * Brings every shade in the project into line with one shade type. Shade fixtures, and shade
 * switch legs whose first assigned fixture is not user-defined, get the new type only where their
 * current one cannot be mixed with it. Both passes run inside one validation-suspended block.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that changes the shade type of the shades in the project that cannot be mixed with it.
    /// </summary>
    public class ChangeShadeTypeForShadesInProject : CommandBase
    {
        #region datamembers

        /// <summary>
        /// The shade type applied by ExecuteDo; it is read when the command executes, not when it
        /// is built.
        /// </summary>
        private Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType;

        #endregion

        #region public properties

        /// <summary>
        /// The shade type to apply.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType ShadeType
        {
            get { return shadeType; }
            // The setter is public, so a change after construction but before execution alters
            // what ExecuteDo applies.
            set { shadeType = value; }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Constructor for ChangeShadeTypeForShadesInProject command.
        /// </summary>
        /// <param name="parent">Target of the command.</param>
        /// <param name="shadeType">The shade type to apply.</param>
        public ChangeShadeTypeForShadesInProject(Project parent, Belridor.Gulliver.InfoObjects.ModelInfo.ShadeType shadeType)
            : base(parent)
        {
            // Goes through the property rather than the field; both store the same value.
            ShadeType = shadeType;
        }

        #endregion

        #region overrides

        /// <summary>
        /// Base class override that must be implemented to do the actual processing.
        /// </summary>
        protected override void ExecuteDo()
        {
            // Business-rule validation stays suspended until this using block is disposed. This
            // covers both loops, so objects are not validated while the project is only partly
            // converted.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                // The fixtures come from Project.Fetch(), not from Target, so the Project passed
                // to the constructor is only the command's target. Compatible fixtures, where
                // CanShadeTypeBeMixed returns true, keep their current type.
                foreach (ShadeFixture shadeFixture in Project.Fetch().GetShadeFixtures().OfType<ShadeFixture>()
                    .Where(sf => !DomainObjectUtilities.CanShadeTypeBeMixed(sf, shadeType)))
                {
                    shadeFixture.ShadeType = shadeType;
                }

                // Walks every switch leg under the root area and checks only the first assigned
                // fixture of each shade switch leg; legs with no assigned fixture are skipped.
                // Legs whose first fixture is user-defined are skipped entirely. If that
                // fixture is not a ShadeFixture, the 'as' cast passes null to CanShadeTypeBeMixed.
                foreach (ShadeSwitchLeg shadeSwitchLeg in Project.Fetch().GetRootArea().GetAllSwitchLegs().OfType<ShadeSwitchLeg>()
                    .Where(swl => swl.AssignedFixture.Any()
                                  && !swl.AssignedFixture[0].IsUserDefined
                                  && !DomainObjectUtilities.CanShadeTypeBeMixed(swl.AssignedFixture[0] as ShadeFixture, shadeType)))
                {
                    // Sets the leg's own ShadeType; the fixtures assigned to it are changed only
                    // through the first loop.
                    shadeSwitchLeg.ShadeType = shadeType;
                }
            }
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "ChangeShadeTypeForShadesInProject";
        }

        /// <summary>
        /// Base class override for undoing the do.
        /// </summary>
        protected override void UndoDo()
        {
        }

        #endregion
    }
}
