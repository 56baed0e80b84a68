/*
 * Collects preset-assignment mock objects that must be deleted because a newly added assignment
 * breaks the parent preset's rule against programming an area and its zones together. Only
 * assignments with no domain object yet are checked. For a new area assignment, the preset's
 * existing assignments to that area's lighting zones are collected. For a new zone assignment, the
 * preset's existing assignment to the zone's parent area is collected. Assignments already present
 * among the available mock objects are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Factory;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ProjectSyncManager
{
    static internal class PresetAssignmentMockObjectFactory
    {
        /// <summary>
        /// Returns only the extra mock objects; the input list is never changed, and the result is
        /// empty when no new assignment conflicts.
        /// </summary>
        internal static List<MockObject> CreateDependentMockObjects(List<MockObject> availableMockObjects)
        {
            List<MockObject> depMockObjects = new List<MockObject>();
            availableMockObjects.OfType<PresetAssignmentMockObject>().ToList().ForEach(paMockObject =>
            {
                // A mock object that already has a domain assignment is skipped, so only
                // assignments being added are tested against the rule.
                if (paMockObject.UnderlyingDomainObject is null)
                {
                    // The parent is taken from the keypad-button tree; if it is not a Preset the
                    // cast gives null and the check below skips this mock object.
                    Preset parentPreset = paMockObject.GetParentDomainObjectForTreeType(MockObjectTreeType.KeypadButton) as Preset;
                    IAssignableObject assignableObject = DomainObjectFactory.GetAssignableObject(paMockObject.AssignableObjectType, paMockObject.AssignableObjectId);
                    if (parentPreset is not null && !parentPreset.CanProgramAreaAndZoneTogether(assignableObject))
                    {
                        if (assignableObject is Area area)
                        {
                            // Only lighting zones count; assignments to other zone types of the
                            // area are left in place.
                            area.GetZones().Where(z => z.ObjectType.IsLightingZone()).ForEach(z =>
                            {
                                PresetAssignment paToDelete = parentPreset.GetPresetAssignment(z);
                                // If the incoming changes already carry a mock object for this
                                // assignment, no second one is made for it.
                                if (paToDelete is not null && !availableMockObjects.Any(mo => mo.ObjectType == ObjectType.PresetAssignment &&
                                    mo.DomainObjectId == paToDelete.Id))
                                {
                                    depMockObjects.Add(MockObjectFactory.CreateMockObject(paToDelete.Id, ObjectType.PresetAssignment, paToDelete.Id, paToDelete.ObjectType));
                                }
                            });
                        }
                        else if (assignableObject is Zone zone)
                        {
                            // For a zone the conflict is the assignment to its parent area, the
                            // reverse of the area case above.
                            PresetAssignment paToDelete = parentPreset.GetPresetAssignment(zone.BelridorParent as Area);
                            if (paToDelete is not null && !availableMockObjects.Any(mo => mo.ObjectType == ObjectType.PresetAssignment &&
                                    mo.DomainObjectId == paToDelete.Id) && !depMockObjects.Any(mo => mo.DomainObjectId == paToDelete.Id))
                            {
                                depMockObjects.Add(MockObjectFactory.CreateMockObject(paToDelete.Id, ObjectType.PresetAssignment, paToDelete.Id, paToDelete.ObjectType));
                            }
                        }
                    }
                }
            });

            return depMockObjects;
        }
    }
}
