/*
 * Written here from its one caller, Fixture.SetProperty.cs's controller change: the devices of the group, the
 * controllers added automatically for its fixtures' loads (inferred from FixtureAssignment.AutoAssociatedController).
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class FixtureGroup
    {
        /// <summary>
        /// The automatic controllers of the assignments of the group's fixtures; empty when there are none.
        /// </summary>
        public List<DomainObjectBase> GetDevices()
        {
            return GetAssignedFixtures().SelectMany(fixture => fixture.GetAllFixtureAssignments())
                                        .Select(fixtureAssignment => fixtureAssignment.AutoAssociatedController)
                                        .Where(controller => controller != null).Distinct().ToList();
        }
    }
}
