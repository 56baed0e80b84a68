/*
 * Replaces the fixture or fixture group assigned to some of a zone's fixture assignments and then
 * tries to keep each switch leg's circuit order and cable settings. The constructors settle which
 * assignments are affected. They use one of three sources: every assignment that points at an old
 * fixture, the assignments under an old fixture group, or an explicit or graphical selection
 * widened to whole switch leg groups. ExecuteDo first records the circuit order and cable info of
 * each switch leg, hands the change to the zone, and then restores those records wherever a leg
 * ends up with the same set of graphical assignments. Undo is not supported.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class UpdateAssignedFixtureCommand : CommandBase
    {
        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "UpdateAssignedFixtureCommand";
        /// <summary>
        /// Fixture or fixture group being replaced; null for the constructors that take a
        /// selection, which sends the private constructor into its selection branch.
        /// </summary>
        private DomainObjectBase oldFixtureObject;
        private DomainObjectBase newFixtureObject;
        /// <summary>
        /// Zone passed on to the zone's update when switch legs are to end up there; null keeps
        /// them in the target zone.
        /// </summary>
        private Zone zoneForSwitchLegsToUpdate;
        /// <summary>
        /// Set only by the graphical path of ExecuteDo and null until then.
        /// </summary>
        private Zone newZoneCreated;

        public UpdateAssignedFixtureCommand(Zone zone, DomainObjectBase oldFixtureObject)
            : this(zone, null, oldFixtureObject, (DomainObjectBase)null)
        {
        }

        public UpdateAssignedFixtureCommand(Zone zone, DomainObjectBase oldFixtureObject, DomainObjectBase newFixtureObject)
            : this(zone, null, oldFixtureObject, newFixtureObject)
        {
        }

        public UpdateAssignedFixtureCommand(Zone zone, List<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase newFixtureObject)
            : this(zone, fixtureAssignmentsToUpdate, null, newFixtureObject)
        {
        }

        /// <summary>
        /// Selection path with a destination zone: the private constructor widens the selection
        /// first, and only then is the zone stored.
        /// </summary>
        public UpdateAssignedFixtureCommand(Zone zone, List<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase newFixtureObject, Zone newZoneForSwitchLegsToUpdate)
            : this(zone, fixtureAssignmentsToUpdate, null, newFixtureObject)
        {
            zoneForSwitchLegsToUpdate = newZoneForSwitchLegsToUpdate;
        }

        /// <summary>
        /// Field initializers run only in the constructors that call base directly, so the private
        /// constructor and the graphical one both start with empty lists.
        /// </summary>
        private List<FixtureAssignment> fixtureAssignmentsToUpdate = new List<FixtureAssignment>();

        /// <summary>
        /// Stays empty for every non-graphical constructor, and that sends ExecuteDo to the
        /// assignment-based update.
        /// </summary>
        private List<GraphicalDomainObjectBase> graphicalObjectsToUpdate = new List<GraphicalDomainObjectBase>();

        public UpdateAssignedFixtureCommand(Zone zone, List<GraphicalDomainObjectBase> graphicalFixturesToUpdate, DomainObjectBase newFixtureObject)
            : this(zone, newFixtureObject, null, graphicalFixturesToUpdate)
        {
        }

        /// <summary>
        /// The graphical list must be non-null because it is read at once to derive the
        /// assignments; the old fixture object stays null here.
        /// </summary>
        public UpdateAssignedFixtureCommand(Zone zone, DomainObjectBase newFixtureObject, Zone newZoneForSwitchLegsToUpdate, List<GraphicalDomainObjectBase> graphicalFixturesToUpdate)
            : base(zone)
        {
            zoneForSwitchLegsToUpdate = newZoneForSwitchLegsToUpdate;
            this.newFixtureObject = newFixtureObject;
            graphicalObjectsToUpdate = graphicalFixturesToUpdate;
            fixtureAssignmentsToUpdate = GetFixtureAssignments(graphicalFixturesToUpdate);
        }

        /// <summary>
        /// For a Fixture or FixtureGroup the passed list is ignored and the set is rebuilt from the
        /// zone; otherwise the list must be non-null because it is enumerated.
        /// </summary>
        private UpdateAssignedFixtureCommand(Zone zone, List<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase oldFixtureObject, DomainObjectBase newFixtureObject)
            : base(zone)
        {
            this.oldFixtureObject = oldFixtureObject;
            this.newFixtureObject = newFixtureObject;
            if (oldFixtureObject is Fixture)
            {
                // Gathers every assignment on any of the zone's switch legs whose assigned fixture
                // equals the old fixture.
                this.fixtureAssignmentsToUpdate = new List<FixtureAssignment>(
                    zone.GetAssignedSwitchLegs().SelectMany(swl => swl.ObservableFixtureAssignments).Where(fa => fa.AssignedFixture.Equals(oldFixtureObject)));
            }
            else if (oldFixtureObject is FixtureGroup)
            {
                // Keeps only switch leg groups tied to the old group and, within their legs,
                // assignments whose fixture's group is that same instance (reference comparison).
                this.fixtureAssignmentsToUpdate = new List<FixtureAssignment>(
                    zone.GetAssignedSwitchLegGroups().Where(swlg => swlg.AssociatedFixtureGroup.Equals(oldFixtureObject)).SelectMany(
                        swlg => swlg.GetAssociatedSwitchLegs().SelectMany(swl => swl.ObservableFixtureAssignments.Where(fa => fa.AssignedFixture.AssociatedFixtureGroup == oldFixtureObject))));
            }
            else
            {
                this.fixtureAssignmentsToUpdate = new List<FixtureAssignment>();
                foreach (var fa in fixtureAssignmentsToUpdate)
                {
                    // Skips assignments already pulled in by an earlier group expansion, so one
                    // group is not expanded twice for each of its members.
                    if (!this.fixtureAssignmentsToUpdate.Contains(fa))
                    {
                        SwitchLeg swl = fa.BelridorParent as SwitchLeg;
                        // The assignment's parent must be a SwitchLeg; a leg with no groups
                        // contributes just the chosen assignment.
                        if (swl.GetAssociatedSwitchLegGroups().Count == 0)
                        {
                            this.fixtureAssignmentsToUpdate.Add(fa);
                        }
                        else
                        {
                            // Picking one assignment on a grouped leg brings in every assignment
                            // on every leg of those groups, so grouped legs are always replaced
                            // together.
                            this.fixtureAssignmentsToUpdate.AddRange(swl.GetAssociatedSwitchLegGroups().SelectMany(
                                swlg => swlg.GetAssociatedSwitchLegs().SelectMany(swl => swl.ObservableFixtureAssignments)));
                        }
                    }
                }
            }
        }

        protected override void ExecuteDo()
        {
            Zone zoneToUpdate = Target as Zone;
            // Snapshot taken before the change: each leg's graphical fixture assignments in their
            // current sorted order, used later to restore circuit order.
            Dictionary<SwitchLeg, List<GraphicalFixtureAssignment>> switchlegToOldOrderedGDOs = new Dictionary<SwitchLeg, List<GraphicalFixtureAssignment>>();
            // Cable info keyed by graphical assignment; a graphical assignment that appears in two
            // cable entries would make Add throw.
            Dictionary<GraphicalFixtureAssignment, Gulliver.InfoObjects.ModelInfo.OblaniaCableInfo> oldCableData = new Dictionary<GraphicalFixtureAssignment, Gulliver.InfoObjects.ModelInfo.OblaniaCableInfo>();
            zoneToUpdate.GetAssignedSwitchLegs().ForEach(swl =>
            {
                if (swl.GraphicalData != null)
                {
                    switchlegToOldOrderedGDOs.Add(swl, swl.GraphicalData.GetSortedGraphicalObjects().OfType<GraphicalFixtureAssignment>().ToList());
                    swl.GraphicalData.GetGraphicalData<IList<OblaniaCableData>>().ForEach(data =>
                    {
                        oldCableData.Add(data.AssociatedGraphicalDomainObject, data.OblaniaCableInfo);
                    });
                }
            });

            if (graphicalObjectsToUpdate.Any())
            {
                // Graphical selection takes priority, and only this path reports a newly created
                // zone.
                newZoneCreated = zoneToUpdate.UpdateAssignedFixtureInternal(graphicalObjectsToUpdate, newFixtureObject, zoneForSwitchLegsToUpdate);
            }
            else if (zoneForSwitchLegsToUpdate != null)
            {
                zoneToUpdate.UpdateAssignedFixtureInternal(fixtureAssignmentsToUpdate, newFixtureObject, zoneForSwitchLegsToUpdate);
            }
            else
            {
                zoneToUpdate.UpdateAssignedFixtureInternal(fixtureAssignmentsToUpdate, newFixtureObject);
            }

            switchlegToOldOrderedGDOs.ForEach(map =>
            {
                // Reads the leg's graphical fixture assignments after the update to compare them
                // with the snapshot.
                IEnumerable<GraphicalFixtureAssignment> newOrderedGFAs = map.Key.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>();
                // Order is restored only when the set is non-empty and equal to the snapshot in
                // both directions. For example, old [A,B,C] and new {C,A,B} qualify, but new {A,B}
                // does not.
                if (newOrderedGFAs.Any() && !newOrderedGFAs.Except(map.Value).Any() && !map.Value.Except(newOrderedGFAs).Any())
                {
                    // Maps each graphical assignment to its old index, e.g. [A,B,C] becomes A:0,
                    // B:1, C:2.
                    map.Key.UpdateCircuitOrder(map.Value.ToDictionary(a => a, b => (ushort)map.Value.IndexOf(b)));

                    var data = map.Key.GraphicalData;
                    if (data != null)
                    {
                        var oblaniaCableData = data.GetGraphicalData<IList<OblaniaCableData>>();
                        foreach (var gfa in map.Value)
                        {
                            if (oldCableData.ContainsKey(gfa))
                            {
                                var cableData = oldCableData[gfa];
                                // A leg that had no cable info before keeps whatever the update
                                // produced.
                                if (cableData != null)
                                {
                                    var newCableData = oblaniaCableData.FirstOrDefault(x => x.AssociatedGraphicalDomainObject == gfa);
                                    // Old cable info is put back only when the new entry exists
                                    // and has the same cable type, so a changed cable type keeps
                                    // its new settings.
                                    if (newCableData != null && newCableData.OblaniaCableInfo != null && newCableData.OblaniaCableInfo.CableType == cableData.CableType)
                                    {
                                        newCableData.OblaniaCableInfo = cableData;
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        protected override void UndoDo()
        {
            throw new System.NotSupportedException();
        }

        protected override string GetName()
        {
            return CommandName;
        }

        /// <summary>
        /// Exposes the read-only assignment set rather than the graphical selection.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target, FixtureAssignmentsToUpdate, NewFixtureObject };

        /// <summary>
        /// Graphical fixture assignments give their own assignment and graphical switch leg groups
        /// give all of theirs; other graphical objects are ignored. Distinct drops the duplicates
        /// that arise when a group and one of its members are both selected.
        /// </summary>
        private List<FixtureAssignment> GetFixtureAssignments(List<GraphicalDomainObjectBase> graphicalFixturesToUpdate)
        {
            List<FixtureAssignment> fixtureAssignments = new List<FixtureAssignment>();
            graphicalFixturesToUpdate.ForEach(gDO =>
            {
                if (gDO is GraphicalFixtureAssignment)
                {
                    fixtureAssignments.Add(((GraphicalFixtureAssignment)gDO).AssociatedDomainObject);
                }
                else if (gDO is GraphicalSwitchLegGroup)
                {
                    fixtureAssignments.AddRange(((GraphicalSwitchLegGroup)gDO).AssociatedDomainObject.GetAssociatedFixtureAssignments());
                }
            });
            return fixtureAssignments.Distinct().ToList();
        }

        internal DomainObjectBase NewFixtureObject => newFixtureObject;

        internal IReadOnlyCollection<FixtureAssignment> FixtureAssignmentsToUpdate => fixtureAssignmentsToUpdate.AsReadOnly();

        internal List<GraphicalDomainObjectBase> GraphicalObjectsToUpdate => this.graphicalObjectsToUpdate;

        internal Zone NewZoneForSwitchLegsToUpdate => zoneForSwitchLegsToUpdate;

        /// <summary>
        /// True only when the update set covers every assignment in the zone and, if a graphical
        /// selection exists, every graphical object of those assignments; a zone with no
        /// assignments yields true.
        /// </summary>
        internal bool IsCompleteZoneSelectedForReplacement
        {
            get
            {
                IEnumerable<FixtureAssignment> fixtureAssignments = (Target as Zone).GetAssignedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments());
                foreach (FixtureAssignment fixtureAssignment in fixtureAssignments)
                {
                    if (!FixtureAssignmentsToUpdate.Contains(fixtureAssignment))
                    {
                        return false;
                    }
                }
                if (GraphicalObjectsToUpdate.Any() && fixtureAssignments.SelectMany(fa => fa.GetAssignedGraphicalObjects()).Any(gDO => !GraphicalObjectsToUpdate.Contains(gDO)))
                {
                    return false;
                }
                return true;
            }
        }

        internal Zone NewZoneCreated
        {
            get
            {
                return newZoneCreated;
            }
        }
    }
}
