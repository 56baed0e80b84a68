/*
 * Flags a project when any domain holds a live link recognised as a MyRoom link; the inherited
 * Execute deletes those links.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.AthenaMigration
{
    internal class MyRoomProductsMigrationStep : MigrateNonAthenaProductToAthenaStepBase
    {
        protected override IEnumerable<Link> GetApplicableLinks(Project project)
        {
            return project.GetDomains().SelectMany(d => d.GetLinks().Where(l  => !l.IsDeleted && l.LinkInfo.LinkType.IsMyRoomLink()));
        }
    }
}
