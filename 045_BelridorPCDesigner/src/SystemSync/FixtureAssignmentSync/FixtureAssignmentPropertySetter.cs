/*
 * Copies staged fixture-assignment values onto a domain FixtureAssignment. The static SetAll
 * builds a throwaway instance holding the pair, then applies each property rule in turn. Currently
 * NumberOfFixtures is the only property, and it is applied only when staged.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.StagedDomainObjects;

namespace Belridor.PCDesigner.SystemSync.FixtureAssignmentSync
{
    internal sealed class FixtureAssignmentPropertySetter
    {
        private readonly FixtureAssignment fixtureAssignment;
        private readonly StagedFixtureAssignment stagedFixtureAssignment;
        /// <summary>
        /// The constructor is private so that the SetAll entry point is the only way to run the
        /// property rules.
        /// </summary>
        private FixtureAssignmentPropertySetter(FixtureAssignment fixtureAssignment, StagedFixtureAssignment stagedFixtureAssignment)
        {
            this.fixtureAssignment = fixtureAssignment;
            this.stagedFixtureAssignment = stagedFixtureAssignment;
        }

        public static void SetAll(FixtureAssignment fixtureAssignment, StagedFixtureAssignment stagedFixtureAssignment)
        {
            var instance = new FixtureAssignmentPropertySetter(fixtureAssignment, stagedFixtureAssignment);
            instance.SetProperties();
        }

        private void SetProperties()
        {
            SetNumberOfFixtures();
        }

        private void SetNumberOfFixtures()
        {
            // A null staged count leaves the assignment's current value unchanged. The property is
            // written by name through SetPropertyInternal.
            if (stagedFixtureAssignment.NumberOfFixtures.HasValue)
            {
                fixtureAssignment.SetPropertyInternal(nameof(fixtureAssignment.NumberOfFixtures), stagedFixtureAssignment.NumberOfFixtures.Value);
            }
        }
    }
}
