/*
 * Picks out the Vive links and Vive fixtures of a project for the shared base step that migrates
 * non-Athena products. Links are gathered from every domain of the project, and fixtures are
 * chosen by a helper test. Both results are lazy LINQ queries that run when the base step
 * enumerates them.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    internal class ViveProductsMigrationStep : MigrateNonAthenaProductToAthenaStepBase
    {
        protected override IEnumerable<Belridor.Gulliver.DomainObjects.Link> GetApplicableLinks(Project project)
        {
            // Deleted links are filtered out before the base step receives them.
            var viveLinks = project.GetDomains().SelectMany(d => d.GetLinks().Where(l => !l.IsDeleted && l.LinkInfo.LinkType == LinkType.Vive));
            return viveLinks;
        }

        protected override IEnumerable<Belridor.Gulliver.DomainObjects.Fixture> GetApplicableFixtures(Project project)
        {
            var viveFixtures = project.GetFixtures().Where((Belridor.Gulliver.DomainObjects.Fixture fixture) => FixtureHelper.IsViveFixture(fixture));
            return viveFixtures;
        }
    }
}
