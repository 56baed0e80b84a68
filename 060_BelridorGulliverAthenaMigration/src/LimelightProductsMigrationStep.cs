/*
 * Flags a project for this step when any domain has a live Limelight link or the project has
 * Limelight fixtures; the inherited Execute deletes those links.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    internal class LimelightProductsMigrationStep : MigrateNonAthenaProductToAthenaStepBase
    {
        protected override IEnumerable<Link> GetApplicableLinks(Project project)
        {
            return project.GetDomains().SelectMany(d => d.GetLinks().Where(l=> !l.IsDeleted && l.LinkInfo.LinkType == InfoObjects.ModelInfo.LinkType.Limelight));
        }
        protected override IEnumerable<Fixture> GetApplicableFixtures(Project project)
        {
            // Fixtures only make the step applicable, since the inherited Execute deletes links
            // alone.
            return project.GetFixtures().Where(fixture => FixtureHelper.IsLimelightFixture(fixture));
        }
    }
}
