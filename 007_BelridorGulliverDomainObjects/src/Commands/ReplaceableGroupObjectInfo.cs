/*
 * Gathers the snapshots of objects chosen for replacement into one map keyed by the replaced
 * object. It also works out, from the mix of objects, which kind of replacement applies. Add
 * recomputes ReplacingType on each call by looking only at entries already present, so the result
 * depends on the order of calls. CanAddToCircuit checks whether a further snapshot can share one
 * zone with the entries already held.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Collections.Generic;
    using System.Linq;

    internal class ReplaceableGroupObjectInfo
    {
        /// <summary>
        /// Keyed by ReplacingObject, so Dictionary.Add throws if the same object is added twice.
        /// </summary>
        internal Dictionary<DomainObjectBase, ReplacingObjectInfo> ReplacingObjectInfoMapping { get; private set; }

        /// <summary>
        /// Holds the value set by the most recent Add. It stays at the enum default until an entry
        /// of one of the three handled object types is added.
        /// </summary>
        internal ReplacingType ReplacingType { get; private set; }

        internal ReplaceableGroupObjectInfo()
        {
            ReplacingObjectInfoMapping = new Dictionary<DomainObjectBase, ReplacingObjectInfo>();
        }

        internal void Add(ReplacingObjectInfo replacingObjectInfo)
        {
            // A fixture group gives SwitchLeg only while every earlier entry is also a fixture
            // group whose assigned group matches this one; any other entry gives Fixture. The
            // first fixture group added to an empty map gets SwitchLeg.
            if (replacingObjectInfo.ReplacingObject.ObjectType is ObjectType.FixtureGroup)
            {
                ReplacingType = ReplacingObjectInfoMapping.Any(obj => obj.Key.ObjectType != ObjectType.FixtureGroup || !FixtureGroupOfSameType(obj.Value.AssignedObject, replacingObjectInfo.AssignedObject))
                                    ? ReplacingType.Fixture
                                    : ReplacingType.SwitchLeg;
            }
            else if (replacingObjectInfo.ReplacingObject.ObjectType is ObjectType.SwitchLegGroup)
            {
                // A switch leg group gives SwitchLegGroup only while every earlier entry is also a
                // switch leg group.
                ReplacingType = ReplacingObjectInfoMapping.Any(obj => obj.Key.ObjectType != ObjectType.SwitchLegGroup) ? ReplacingType.Fixture : ReplacingType.SwitchLegGroup;
            }
            else if (replacingObjectInfo.ReplacingObject.ObjectType is ObjectType.SwitchLeg)
            {
                // A switch leg always sets SwitchLeg, whatever entries are already held.
                ReplacingType = ReplacingType.SwitchLeg;
            }

            // The type is worked out before the entry is added, so the new entry is never compared
            // with itself.
            ReplacingObjectInfoMapping.Add(replacingObjectInfo.ReplacingObject, replacingObjectInfo);
        }

        /// <summary>
        /// Two fixture groups match when they have the same number of assigned fixtures and the
        /// same IsSmartLoadFixture value at each position. For example, [smart, plain] against
        /// [plain, smart] does not match.
        /// </summary>
        private bool FixtureGroupOfSameType(DomainObjectBase firstAssignedObject, DomainObjectBase secondAssignedObject)
        {
            var firstFixtureGroup = firstAssignedObject as FixtureGroup;
            var secondFixtureGroup = secondAssignedObject as FixtureGroup;

            if (firstFixtureGroup.GetAssignedFixtures().Count == secondFixtureGroup.GetAssignedFixtures().Count)
            {
                for (int index = 0; index < firstFixtureGroup.GetAssignedFixtures().Count; index++)
                {
                    if (firstFixtureGroup.GetAssignedFixtures()[index].IsSmartLoadFixture !=
                        secondFixtureGroup.GetAssignedFixtures()[index].IsSmartLoadFixture)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the candidate can share one zone with the held entries; for any other
        /// object type it returns false.
        /// </summary>
        internal bool CanAddToCircuit(ReplacingObjectInfo obj)
        {
            var canInitWithOneZone = false;
            if (obj.ReplacingObject is SwitchLegGroup)
            {
                // Matches when a held entry has the same assigned object (by reference) and none
                // of its zone entries is missing from the candidate's. Key-value pairs are
                // compared, so the same zone under a different index counts as missing.
                if (ReplacingObjectInfoMapping.Any(info => ReferenceEquals(info.Value.AssignedObject, obj.AssignedObject) && info.Value.ZoneList.Except(obj.ZoneList).Count() == 0))
                {
                    canInitWithOneZone = true;
                }
                else
                {
                    // Otherwise it is enough that a held switch leg group shares at least one
                    // switch leg with the candidate.
                    canInitWithOneZone = ReplacingObjectInfoMapping.Select(info => info.Key).OfType<SwitchLegGroup>().Any(
                                            swlg => swlg.GetAssociatedSwitchLegs().Intersect(((SwitchLegGroup)obj.ReplacingObject).GetAssociatedSwitchLegs())
                                                     .Count() > 0);
                }
            }
            else if (obj.ReplacingObject is FixtureAssignment)
            {
                // When switch leg groups are held, the assignment fits only if its parent switch
                // leg belongs to one of them. Otherwise its parent must equal the parent of the
                // first held fixture assignment.
                var selectedObjects = ReplacingObjectInfoMapping.Select(info => info.Key).OfType<SwitchLegGroup>();
                if (selectedObjects.Count() > 0)
                {
                    canInitWithOneZone = selectedObjects.Any(swlg => swlg.GetAssociatedSwitchLegs().Contains(((FixtureAssignment)obj.ReplacingObject).BelridorParent));
                }
                else
                {
                    KeyValuePair<DomainObjectBase, ReplacingObjectInfo> selectedObject = ReplacingObjectInfoMapping.FirstOrDefault(info => info.Key is FixtureAssignment);
                    canInitWithOneZone = selectedObject.Key != null && obj.ReplacingObject.BelridorParent.Equals(selectedObject.Key.BelridorParent);
                }
            }
            else if (obj.ReplacingObject is SwitchLeg)
            {
                // A switch leg fits when some held entry's zone entries all appear in the
                // candidate's zone list.
                if (ReplacingObjectInfoMapping.Any(info => info.Value.ZoneList.Except(obj.ZoneList).Count() == 0))
                {
                    canInitWithOneZone = true;
                }
            }
            return canInitWithOneZone;
        }
    }
}
