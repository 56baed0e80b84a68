/*
 * Selects every undeleted link in all domains whose LinkType is StandAlone for the shared
 * migration in MigrateNonAthenaProductToAthenaStepBase; only the selection is overridden here.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// Selects stand-alone links for migration
    /// </summary>
    internal class StandAloneLinksMigrationStep : MigrateNonAthenaProductToAthenaStepBase
    {
        protected override IEnumerable<Link> GetApplicableLinks(Project project)
        {
            return project.GetDomains()
                .SelectMany(d => d.GetLinks()
                .Where(l => !l.IsDeleted && l.LinkInfo.LinkType == LinkType.StandAloneQS));
        }
    }
}
