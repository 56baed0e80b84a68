/*
 * Written here from the callers in Zone.LoadOperations.cs (UpdateAssignedFixtureInternal, AssignFixture, AssignFixtureGroup,
 * DeleteExtraSwitchlegsAndSetAssignedFixture): the zone puts a fixture or a fixture group on the given loads. The
 * fixture form hands the loads to UpdateMultiZoneFixtureAssignmentCommand's UpdateFixtureForGivenLoads, which does
 * that work; a null fixture clears the loads' fixture, as UpdateAssignedFixtureInternal documents.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone
    {
        /// <summary>
        /// Puts the fixture on the loads: a grouped load's switch leg group takes it (or its first
        /// incompatible leg changes compatibly), an ungrouped load carrying another fixture is merged
        /// and then changed compatibly or given the fixture. A null fixture clears the loads' fixture.
        /// </summary>
        internal void UpdateFixtureForGivenLoads(Fixture fixture, List<SwitchLeg> switchLegs)
        {
            if (fixture == null)
            {
                foreach (FixtureAssignment fixtureAssignment in switchLegs.Where(swl => !swl.IsDeleted).SelectMany(swl => swl.GetFixtureAssignments()))
                {
                    fixtureAssignment.SetProperty("AssignedFixture", null);
                }
                return;
            }

            UpdateMultiZoneFixtureAssignmentCommand.UpdateFixtureForGivenLoads(fixture, switchLegs);
        }

        /// <summary>
        /// Puts the fixture group on each load through the load's first fixture assignment; the load
        /// joins the switch leg group of that fixture group (a new one where it has none).
        /// </summary>
        internal void UpdateFixtureGroupForGivenLoads(FixtureGroup fixtureGroup, List<SwitchLeg> switchLegs)
        {
            foreach (SwitchLeg switchLeg in switchLegs.Where(swl => !swl.IsDeleted && swl.GetFixtureAssignments().Count > 0))
            {
                switchLeg.AssignFixtureGroupInternal(fixtureGroup, switchLeg.GetFixtureAssignments()[0]);
            }
        }
        /// <summary>
        /// Replaces the fixture on the switch legs of the given fixture assignments, as the switch-leg form does;
        /// returns the zone that ends up holding them.
        /// </summary>
        internal Zone UpdateAssignedFixtureInternal(IEnumerable<FixtureAssignment> fixtureAssignments, DomainObjectBase newFixtureObject)
        {
            return UpdateAssignedFixtureInternal(fixtureAssignments.Select(fa => fa.BelridorParent).OfType<SwitchLeg>().Distinct().ToList(), newFixtureObject);
        }

        /// <summary>
        /// Moves the switch legs of the given fixture assignments to the given zone and replaces their fixture there
        /// (as the switch-leg form does for the legs it moves to a new zone); returns that zone.
        /// </summary>
        internal Zone UpdateAssignedFixtureInternal(IEnumerable<FixtureAssignment> fixtureAssignments, DomainObjectBase newFixtureObject, Zone newZoneForSwitchLegsToUpdate)
        {
            List<SwitchLeg> switchLegsToMove = fixtureAssignments.Select(fa => fa.BelridorParent).OfType<SwitchLeg>().Distinct().ToList();
            switchLegsToMove.ForEach(swl => UnassignZonable(swl));
            switchLegsToMove.ForEach(swl => newZoneForSwitchLegsToUpdate.AssignZonable(swl));
            newZoneForSwitchLegsToUpdate.UpdateAssignedFixtureInternal(newFixtureObject, switchLegsToMove);
            return newZoneForSwitchLegsToUpdate;
        }
        /// <summary>
        /// Re-creates the fixtures of each stamped load as single-fixture loads of this zone: the load keeps one
        /// fixture at its first recorded placement, and each further fixture becomes a new load with the fixture,
        /// in this zone's area, drawn at its recorded placement (sheet, drawing data) and emergency setting.
        /// </summary>
        internal void CreateSwitchLegsAndGraphicalObjects(Dictionary<SwitchLeg, FixtureStampingInfo> switchLegStampingInfo, Fixture fixture)
        {
            Area area = (Area)GetAncestorObject(ObjectType.Area);
            foreach (KeyValuePair<SwitchLeg, FixtureStampingInfo> stamping in switchLegStampingInfo)
            {
                List<FixtureGraphicalInfo> graphicalInfos = stamping.Value.FixtureGraphicalInfos ?? new List<FixtureGraphicalInfo>();
                SwitchLeg switchLeg = stamping.Key;
                if (!switchLeg.IsDeleted)
                {
                    switchLeg.GetFixtureAssignments().ToList().ForEach(fixtureAssignment => fixtureAssignment.UpdateFixtureQty(1));
                    if (graphicalInfos.Count > 0)
                    {
                        PlaceGraphicalObject(switchLeg, graphicalInfos[0]);
                    }
                }

                for (int fixtureIndex = 1; fixtureIndex < stamping.Value.TotalFixtureQty; fixtureIndex++)
                {
                    SwitchLeg newSwitchLeg = area.AddNewSwitchLeg(fixture.LoadType, true);
                    foreach (FixtureAssignment fixtureAssignment in newSwitchLeg.ObservableFixtureAssignments)
                    {
                        fixtureAssignment.SetProperty("AssignedFixture", fixture);
                    }
                    AssignZonable(newSwitchLeg);
                    if (fixtureIndex < graphicalInfos.Count)
                    {
                        PlaceGraphicalObject(newSwitchLeg, graphicalInfos[fixtureIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the load's graphic onto the recorded sheet, applies the recorded drawing data and emergency setting.
        /// </summary>
        private static void PlaceGraphicalObject(SwitchLeg switchLeg, FixtureGraphicalInfo graphicalInfo)
        {
            GraphicalDomainObjectBase graphicalObject = switchLeg.GetDefaultGraphicalObject();
            if (graphicalObject == null)
            {
                return;
            }
            if (graphicalInfo.GraphicalSheet != null && !graphicalInfo.GraphicalSheet.Equals(graphicalObject.BelridorParent))
            {
                graphicalInfo.GraphicalSheet.MoveChildInternal(graphicalObject);
            }
            if (graphicalInfo.DrawingData != null)
            {
                graphicalObject.SetProperty("DrawingData", graphicalInfo.DrawingData);
            }
            DomainObjects.EmergencyModeType emergencyMode = graphicalInfo.IsSetAsEmergency ? DomainObjects.EmergencyModeType.Emergency : DomainObjects.EmergencyModeType.Normal;
            if (!graphicalInfo.IsSetAsEmergency || switchLeg.CanSetAsEmergency)
            {
                switchLeg.SetEmergencyForSWLAndGraphicalItem(emergencyMode, new List<GraphicalObjectBase> { graphicalObject });
            }
        }
    }
}
