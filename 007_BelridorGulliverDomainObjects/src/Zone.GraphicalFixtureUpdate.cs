/*
 * Written here from the callers in Commands/UpdateAssignedFixtureCommand.cs (the graphical form of
 * UpdateAssignedFixtureInternal) and four business rules (CanAddLoadsToExistingZone), over Zone.ReplaceFixture.cs's helpers.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone
    {
        /// <summary>
        /// Replaces the fixture on the fixture assignments behind the selected graphical objects (a graphical switch leg
        /// group stands for all of its fixture assignments), moving them to the given zone when one is given; returns the
        /// zone that ends up holding them, or null when the selection mixes outside loads of different fixture groups.
        /// </summary>
        internal Zone UpdateAssignedFixtureInternal(IEnumerable<GraphicalDomainObjectBase> graphicalObjectsToUpdate, DomainObjectBase newFixtureObject, Zone newZoneForSwitchLegsToUpdate)
        {
            List<GraphicalDomainObjectBase> graphicalObjects = graphicalObjectsToUpdate.ToList();
            if (!CanFixtureAssignmentsBeUpdated(graphicalObjects))
            {
                return null;
            }
            List<FixtureAssignment> fixtureAssignments = graphicalObjects.OfType<GraphicalFixtureAssignment>().Select(gfa => gfa.AssociatedDomainObject)
                .Concat(graphicalObjects.OfType<GraphicalSwitchLegGroup>().SelectMany(gswlg => gswlg.AssociatedDomainObject.GetAssociatedFixtureAssignments()))
                .Distinct().ToList();
            return ReplaceFixtureforFixtureAssignments(newFixtureObject, newZoneForSwitchLegsToUpdate, fixtureAssignments);
        }

        /// <summary>
        /// True when the loads of the given fixture assignments can be updated without a new zone: each one is in this
        /// zone or all outside ones share one fixture group, and the new fixture calls for no new zone.
        /// </summary>
        internal bool CanAddLoadsToExistingZone(IEnumerable<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase newFixtureObject)
        {
            return CanFixtureAssignmentsBeUpdated(fixtureAssignmentsToUpdate)
                && !ShouldCreateNewZoneWhileReplaceFixture(fixtureAssignmentsToUpdate, newFixtureObject);
        }
    }
}
