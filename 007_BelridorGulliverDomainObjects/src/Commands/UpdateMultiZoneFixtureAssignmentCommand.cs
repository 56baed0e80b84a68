/*
 * Replaces the fixture on a selected set of fixture assignments, across whichever zones their
 * switch legs belong to, with a single Fixture, a FixtureGroup, or nothing. The constructor
 * records the selected switch legs grouped by zone. For a FixtureGroup it also records the
 * placements, quantities and zones of everything being replaced. ExecuteDo then moves switch legs
 * into new zones where needed and branches on the type of NewFixtureObject to rebuild switch legs,
 * switch leg groups, graphical placements and emergency modes. The internal query methods rerun
 * the same decisions on the recorded data, without changing the model, to predict zone counts,
 * zone numbers and switch legs per zone.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// The prediction methods read the current zones and switch legs, which ExecuteDo rewrites, so
    /// their answers describe the change only while it has not yet run. StampInfoList exists only
    /// for a FixtureGroup, so the fixture-group paths that read it without a null check depend on
    /// NewFixtureObject being a FixtureGroup.
    /// </summary>
    internal class UpdateMultiZoneFixtureAssignmentCommand : CommandBase
    {
        /// <summary>
        /// Area that receives every zone and switch leg group this command creates. Its highest
        /// zone number is the base for predicted zone numbers.
        /// </summary>
        private Area parentArea;

        /// <summary>
        /// Cap on switch legs per zone. Execution opens a new zone when the tempZoneList zone would
        /// go past it, and predictions do the same in AddUpdateSwlCount; a single predicted batch
        /// is never split, so a predicted zone can exceed it.
        /// </summary>
        public const uint MaxSwitchLegsInZone = 99u;

        /// <summary>
        /// Each assignment's parent is cast to SwitchLeg throughout, so every entry must belong to
        /// a switch leg or the cast throws.
        /// </summary>
        internal List<FixtureAssignment> FixtureAssignmentsToUpdate { get; private set; }

        /// <summary>
        /// Read only when building stamping information for a FixtureGroup, where each group
        /// becomes a stamping item of its own.
        /// </summary>
        internal List<SwitchLegGroup> SwitchLegGroupsToUpdate { get; private set; }

        /// <summary>
        /// Built once in the constructor and materialised by ToList, so each key is the zone a
        /// switch leg had at construction, even after UpdateZoneBeforeReplacement moves the leg
        /// elsewhere. A key can be null for switch legs that had no zone.
        /// </summary>
        internal List<IGrouping<Zone, SwitchLeg>> ZoneToSwitchLegsMapping { get; private set; }

        /// <summary>
        /// Either a Fixture, a FixtureGroup or null; ExecuteDo and the prediction methods branch on
        /// which one it is, and any other type gets only the zone update.
        /// </summary>
        internal DomainObjectBase NewFixtureObject { get; private set; }

        /// <summary>
        /// Per control type, the zone most recently opened for switch legs that had no reusable
        /// zone. AssignFixtureGroupAndZones keeps filling it until adding a group's fixtures of
        /// that type would pass MaxSwitchLegsInZone, then replaces it with a fresh zone.
        /// GetExtraZonesWithSwlCount seeds its predictions from it.
        /// </summary>
        private Dictionary<ControlType, Zone> tempZoneList;

        /// <summary>
        /// Stamping entries for a FixtureGroup replacement, taken before any object is deleted so
        /// that drawing data, sheets, emergency flags, quantities and zones survive the rebuild.
        /// Null for a Fixture or no fixture, which UpdateZoneBeforeReplacement checks before
        /// rewriting zones.
        /// </summary>
        private List<ReplaceableGroupObjectInfo> StampInfoList { get; set; }

        /// <summary>
        /// Everything here is read from the model as it is now; ExecuteDo later deletes and
        /// rebuilds the same objects, so the grouping and stamping must exist before it runs.
        /// </summary>
        public UpdateMultiZoneFixtureAssignmentCommand(Area parent, List<FixtureAssignment> fixtureAssignmentToUpdate, List<SwitchLegGroup> switchLegGroupsToUpdate, DomainObjectBase newFixtureObject) : base(parent)
        {
            this.parentArea = parent;
            this.FixtureAssignmentsToUpdate = fixtureAssignmentToUpdate;
            this.SwitchLegGroupsToUpdate = switchLegGroupsToUpdate;
            this.NewFixtureObject = newFixtureObject;
            this.tempZoneList = new Dictionary<ControlType, Zone>();
            // Distinct collapses several selected assignments on one switch leg into one entry, so
            // each leg is processed once within its zone group.
            this.ZoneToSwitchLegsMapping = FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct().GroupBy(swl => swl.AssociatedZone).ToList();
            if (this.NewFixtureObject is FixtureGroup) //Switch legs updating for given fixture group
            {
                StampInfoList = GetSwitchLegStampingInfoList(this.FixtureAssignmentsToUpdate, this.SwitchLegGroupsToUpdate);
            }
        }

        /// <summary>
        /// The dictionary passed in is stored itself, not copied, so zones that
        /// AssignFixtureGroupAndZones opens are written back into the caller's dictionary, and the
        /// zones already in it are filled before new ones are opened.
        /// </summary>
        public UpdateMultiZoneFixtureAssignmentCommand(Area parent, List<FixtureAssignment> fixtureAssignmentToUpdate, List<SwitchLegGroup> switchLegGroupsToUpdate, DomainObjectBase newFixtureObject, Dictionary<ControlType, Zone> controlTypeToZoneMapping)
            : this(parent, fixtureAssignmentToUpdate, switchLegGroupsToUpdate, newFixtureObject)
        {
            this.tempZoneList = controlTypeToZoneMapping;
        }

        /// <summary>
        /// Zones are settled first: UpdateZoneBeforeReplacement moves legs into new zones and
        /// rewrites the stamping zone lists, and the fixture-group path then reads those lists to
        /// decide which zone each control type lands in.
        /// </summary>
        protected override void ExecuteDo()
        {
            UpdateZoneBeforeReplacement();
            if (NewFixtureObject is FixtureGroup) //Switch legs updating for given fixture group
            {
                UpdateStampingsForGivenFixtureGroup();
            }
            else if (NewFixtureObject is Fixture) //Switch legs updating for given fixture
            {
                UpdateSwitchLegsAndSwitchLegGroupForGivenFixture();
            }
            else if (NewFixtureObject == null) // For undefined fixtures
            {
                UpdateSwitchLegsAndSwitchLegGroupWithUnDefinedFixture();
            }
        }

        protected override void UndoDo()
        {

        }

        protected override string GetName()
        {
            return "UpdateMultiZoneFixtureAssignmentCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                return new object[] { Target, FixtureAssignmentsToUpdate, NewFixtureObject };
            }
        }

        #region Private methods

        /// <summary>
        /// Fixture path: each zone group's legs are handled by UpdateLoadsForAZoneWithGivenFixture,
        /// using the zone recorded at construction as the key; legs that had no zone are given the
        /// fixture by the static UpdateFixtureForGivenLoads.
        /// </summary>
        private void UpdateSwitchLegsAndSwitchLegGroupForGivenFixture()
        {
            foreach (IGrouping<Zone, SwitchLeg> zoneToSwlsMap in ZoneToSwitchLegsMapping)
            {
                Zone zone = zoneToSwlsMap.Key;
                // Switch legs that had no zone take the fixture without a zone's rebuild.
                if (zone == null)
                {
                    UpdateFixtureForGivenLoads((Fixture)NewFixtureObject, zoneToSwlsMap.ToList());
                }
                // Zone groups whose zone has been deleted or is a Timeclock zone are passed over,
                // leaving their switch legs as they were.
                else if (!zone.IsDeleted && zone.ControlType != ControlType.TimeClock)
                {
                    // The cast holds because ExecuteDo takes this path only when NewFixtureObject
                    // is a Fixture.
                    UpdateLoadsForAZoneWithGivenFixture(zone, zoneToSwlsMap.ToList(), (Fixture)NewFixtureObject);
                }
            }
        }

        /// <summary>
        /// A stairwell fixture always collapses the legs to one. Otherwise the legs are split by
        /// CanAllowSingleFixtureOnly and each half is handled on its own. A half is collapsed when
        /// the zone reports that a change from smart to non-smart needs it; otherwise it is rebuilt
        /// through the zone overload of UpdateFixtureForGivenLoads.
        /// </summary>
        private void UpdateLoadsForAZoneWithGivenFixture(Zone zone, List<SwitchLeg> switchLegsTobeUpdated, Fixture fixture)
        {
            if (fixture.IsStairwellFixture)
            {
                DeleteExtraSwitchlegsAndSetAssignedFixture(zone, fixture, switchLegsTobeUpdated);
                return;
            }

            // Group stamping is taken before the loop below deletes anything. It is taken only for
            // legs that are not single-fixture-only, matching the one branch that passes it on.
            Dictionary<SwitchLeg, Zone.FixtureStampingInfo> switchLegStampingInfo = GetSwitchLegGroupStampingInfo(switchLegsTobeUpdated.Where(swl => !swl.CanAllowSingleFixtureOnly).ToList());

            ////if there are dual relay switch legs, separate them and remaining single relay sws legs
            foreach (IGrouping<bool, SwitchLeg> switchLegsGroup in switchLegsTobeUpdated.GroupBy(swl => swl.CanAllowSingleFixtureOnly))
            {
                /////For Single relay switch legs with SWLG- fixtureQuantity = total number of switch legs + total number of switchleg groups      
                /////For Single relay switch legs without SWLG- fixtureQuantity = total number of switch legs + 0(number of switchleg groups)
                /////For Dual Relay switch legs  - fixtureQuantity = total number of switch legs
                uint fixtureQuantityToSet = (uint)switchLegsGroup.Where(swl => swl.GetAssociatedSwitchLegGroups().Count == 0).Sum(swl => swl.TotalFixtureQuantity);
                // Counts each distinct switch leg group once on top of the summed quantity of
                // ungrouped legs. Example: ungrouped legs with quantities 3 and 2, plus three
                // grouped legs spread over two groups, give 3 + 2 + 2 = 7.
                fixtureQuantityToSet += (uint)switchLegsGroup.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct().Count();

                // With one fixture or fewer there is nothing to collapse, so the zone's smart
                // check is not consulted.
                if (fixtureQuantityToSet > 1 && zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(switchLegsGroup, fixture))
                {
                    DeleteExtraSwitchlegsAndSetAssignedFixture(zone, fixture, switchLegsGroup.ToList());

                    // After the collapse, the total from above is written on every assignment of
                    // the group's first switch leg, so the fixture count of the deleted legs
                    // carries over. Example: a total of 7 gives NumberOfFixtures 7.
                    switchLegsGroup.First().GetFixtureAssignments().ToList().ForEach(fa => fa.SetProperty("NumberOfFixtures", (uint)fixtureQuantityToSet));
                }
                else if (!switchLegsGroup.Key)
                {
                    // Legs that can hold more than one fixture are rebuilt with the stamping of
                    // their switch leg groups as well.
                    UpdateFixtureForGivenLoads(zone, fixture, switchLegsGroup.ToList(), switchLegStampingInfo);
                }
                else
                {
                    // Single-fixture-only legs are rebuilt from the zone's stamping alone.
                    UpdateFixtureForGivenLoads(zone, fixture, switchLegsGroup.ToList(), null);
                }
            }
        }

        /// <summary>
        /// Reduces the legs to one surviving object: the first leg with no switch leg group, or
        /// failing that the first group reached. Every graphical placement of the legs is recorded,
        /// the other legs and groups are deleted, and the fixture is assigned. Except for stairwell
        /// fixtures, the recorded placements the survivor does not already own are then re-created
        /// on its first fixture assignment. The list must not be empty, since First would run on an
        /// empty sequence.
        /// </summary>
        private void DeleteExtraSwitchlegsAndSetAssignedFixture(Zone zone, Fixture fixture, List<SwitchLeg> switchLegs)
        {
            List<GraphicalDomainObjectBase> gdoObjectToBeRetained = new List<GraphicalDomainObjectBase>();
            SwitchLeg switchLegNotToBeDeleted = switchLegs.FirstOrDefault(swl => swl.GetAssociatedSwitchLegGroups().Count == 0);
            SwitchLegGroup switchLegGroupNotToBeDeleted = null;
            if (switchLegNotToBeDeleted == null)
            {
                // Reached only when every leg belongs to a group, so First finds one; that group's
                // own placements are the ones already kept.
                switchLegGroupNotToBeDeleted = switchLegs.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).First();
                gdoObjectToBeRetained.AddRange(switchLegGroupNotToBeDeleted.AssignedGraphicalObjectReadOnlyCollection);
            }
            else
            {
                gdoObjectToBeRetained.AddRange(switchLegNotToBeDeleted.GetAssignedGraphicalObjects());
            }

            List<Zone.FixtureGraphicalInfo> fixtureGraphicalInfosToRetain = new List<Zone.FixtureGraphicalInfo>();
            // Distinct keeps a placement reached through more than one leg from being recorded
            // twice. Both leg placements and group placements are recorded, together with the
            // sheet they sit on.
            foreach (IGraphicalDomainObject graphicalObject in switchLegs.SelectMany(swl => swl.GetAssignedGraphicalObjects()).Distinct().OfType<IGraphicalDomainObject>())
            {
                Zone.FixtureGraphicalInfo info = new Zone.FixtureGraphicalInfo();
                info.DrawingData = graphicalObject.GetDrawingData();
                info.GraphicalSheet = ((GraphicalDomainObjectBase)graphicalObject).BelridorParent as GraphicalSheet;
                // Only these two graphical types carry an emergency flag; any other type keeps the
                // default of the new info.
                if (graphicalObject is GraphicalSwitchLegGroup)
                {
                    info.IsSetAsEmergency = ((GraphicalSwitchLegGroup)graphicalObject).IsSetAsEmergency;
                }
                else if (graphicalObject is GraphicalFixtureAssignment)
                {
                    info.IsSetAsEmergency = ((GraphicalFixtureAssignment)graphicalObject).IsSetAsEmergency;
                }
                fixtureGraphicalInfosToRetain.Add(info);
            }

            // Ungrouped legs other than the survivor are deleted. The query is materialised first
            // so it is not re-run while deletions change the legs.
            foreach (SwitchLeg switchLeg in switchLegs.Where(swl => swl.GetAssociatedSwitchLegGroups().Count == 0 && swl != switchLegNotToBeDeleted).ToList())
            {
                switchLeg.Delete();
            }

            // A group can be reached through several legs and is not deduplicated, so IsDeleted
            // skips one already removed. Deleting a group also deletes its own associated legs.
            foreach (SwitchLegGroup switchLegGroup in switchLegs.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Where(swlg => swlg != switchLegGroupNotToBeDeleted).ToList())
            {
                if (!switchLegGroup.IsDeleted)
                {
                    switchLegGroup.DeleteSwitchLegGroupAndAssociatedSwitchLegs();
                }
            }

            // Runs after the deletions, so the static overload sees only the surviving leg or
            // group.
            UpdateFixtureForGivenLoads(fixture, switchLegs);

            // For a stairwell fixture the recorded placements are dropped and the survivor keeps
            // only the placements it already had.
            if (!fixture.IsStairwellFixture)
            {
                // The assignment at index 0 of the first leg still standing receives the
                // re-created placements; when the survivor is a group, that leg is one of its
                // members.
                FixtureAssignment fixtureAssignmentNotDeleted = switchLegs.First(swl => !swl.IsDeleted).ChildFixtureAssignments[0];
                // Placements the survivor still owns are removed from the list so they are not
                // duplicated. The match uses == on IDrawingData, an interface, so it compares
                // references, and a FirstOrDefault miss removes nothing.
                gdoObjectToBeRetained.Select(gdo => ((IGraphicalDomainObject)gdo).GetDrawingData()).ForEach(dd =>
                {
                    Zone.FixtureGraphicalInfo info = fixtureGraphicalInfosToRetain.FirstOrDefault(info => info.DrawingData == dd);
                    fixtureGraphicalInfosToRetain.Remove(info);
                });
                RetainGraphicalFixtureAssignments(fixtureAssignmentNotDeleted, fixtureGraphicalInfosToRetain);
            }
        }

        /// <summary>
        /// For each recorded placement, a new graphical item is added to the assignment and given
        /// the recorded sheet and drawing data. Emergency modes are then set in two batches,
        /// emergency and normal, but only when the parent switch leg allows mixed emergency
        /// fixtures; otherwise the recorded flags are not applied. Distinct drops repeated infos as
        /// FixtureGraphicalInfo's equality defines them.
        /// </summary>
        private static void RetainGraphicalFixtureAssignments(FixtureAssignment fixtureAssignmentNotDeleted, IList<Zone.FixtureGraphicalInfo> fixtureGraphicalInfosToRetain)
        {
            List<GraphicalDomainObjectBase> gdoToSetAsEmergency = new List<GraphicalDomainObjectBase>();
            List<GraphicalDomainObjectBase> gdoToSetAsNonEmergency = new List<GraphicalDomainObjectBase>();
            fixtureGraphicalInfosToRetain.Distinct().ForEach(graphicalInfo =>
            {
                fixtureAssignmentNotDeleted.AddGraphicalItem();
                // The last element is taken as the item AddGraphicalItem just added.
                GraphicalDomainObjectBase newGraphicalObject = fixtureAssignmentNotDeleted.AssignedGraphicalObjectReadOnlyCollection.Last();
                // The new item is moved only when its sheet differs from the recorded sheet, and
                // its drawing data is set after the move.
                if (!graphicalInfo.GraphicalSheet.Equals(newGraphicalObject.BelridorParent))
                {
                    graphicalInfo.GraphicalSheet.MoveChildInternal(newGraphicalObject);
                }
                if (graphicalInfo.IsSetAsEmergency)
                {
                    gdoToSetAsEmergency.Add(newGraphicalObject);
                }
                else
                {
                    gdoToSetAsNonEmergency.Add(newGraphicalObject);
                }
                newGraphicalObject.SetProperty("DrawingData", graphicalInfo.DrawingData);
            });

            SwitchLeg switchLeg = fixtureAssignmentNotDeleted.BelridorParent as SwitchLeg;
            if (switchLeg.CanHaveMixedEmergencyFixtures)
            {
                if (gdoToSetAsEmergency.Any())
                {
                    switchLeg.SetEmergencyForSWLAndGraphicalItem(EmergencyModeType.Emergency, gdoToSetAsEmergency.OfType<GraphicalObjectBase>().ToList());
                }
                if (gdoToSetAsNonEmergency.Any())
                {
                    switchLeg.SetEmergencyForSWLAndGraphicalItem(EmergencyModeType.Normal, gdoToSetAsNonEmergency.OfType<GraphicalObjectBase>().ToList());
                }
            }
        }

        /// <summary>
        /// Rebuilds legs that stay through the zone. The zone's stamping for the legs is taken
        /// first, before anything is deleted. Each leg then keeps only the first of its switch leg
        /// groups, the others are deleted with their legs, and the fixture is assigned. A fixture
        /// that cannot take multiple fixtures gets fresh switch legs and placements from the
        /// stamping; one that can gets the group placements and quantity folded onto each grouped
        /// leg's first assignment.
        /// </summary>
        private void UpdateFixtureForGivenLoads(Zone zone, Fixture fixture, List<SwitchLeg> switchLegs, Dictionary<SwitchLeg, Zone.FixtureStampingInfo> switchLegGroupStampInfo)
        {
            Dictionary<SwitchLeg, Zone.FixtureStampingInfo> switchLegStampingInfo = zone.GetSwitchLegToFixtureStampingInfo(switchLegs);

            // Example: a leg in groups G1 and G2 keeps G1, while G2 is deleted together with its
            // associated legs. Distinct stops a group shared by several legs from being listed
            // twice.
            List<SwitchLegGroup> switchLegGroupsToRetain = switchLegs.Select(swl => swl.GetAssociatedSwitchLegGroups().FirstOrDefault())
                                                                    .Distinct().Where(swlg => swlg != null).ToList();

            switchLegs.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Except(switchLegGroupsToRetain).ToList().ForEach(swlg =>
            {
                if (!swlg.IsDeleted)
                {
                    swlg.DeleteSwitchLegGroupAndAssociatedSwitchLegs();
                }
            });

            UpdateFixtureForGivenLoads(fixture, switchLegs);

            // Each stamping entry is turned back into switch legs by the zone, first for the legs'
            // own stamping and then, when given, for their group stamping.
            if (!fixture.CanAllowMultipleFixtures)
            {
                if (switchLegStampingInfo.Count > 0)
                {
                    zone.CreateSwitchLegsAndGraphicalObjects(switchLegStampingInfo, fixture);
                }
                if (switchLegGroupStampInfo != null && switchLegGroupStampInfo.Count > 0)
                {
                    zone.CreateSwitchLegsAndGraphicalObjects(switchLegGroupStampInfo, fixture);
                }
            }
            else
            {
                // Null stamping, passed for single-fixture-only legs, leaves this branch with
                // nothing to do.
                if (switchLegGroupStampInfo != null)
                {
                    foreach (KeyValuePair<SwitchLeg, Zone.FixtureStampingInfo> pair in switchLegGroupStampInfo)
                    {
                        FixtureAssignment fixtureAssignmentNotDeleted = pair.Key.ChildFixtureAssignments[0];

                        IList<IDrawingData> drawingDataToRemove = fixtureAssignmentNotDeleted.GetAssignedGraphicalObjects()
                                                                                             .Select(gobj => ((IGraphicalDomainObject)gobj).GetDrawingData()).ToList();
                        // Placements the assignment already has are left out, so only the recorded
                        // group placements it lacks are added.
                        IList<Zone.FixtureGraphicalInfo> fixtureGraphicalInfosToRetain = pair.Value.FixtureGraphicalInfos.Where(info => !drawingDataToRemove.Contains(info.DrawingData)).ToList();
                        RetainGraphicalFixtureAssignments(fixtureAssignmentNotDeleted, fixtureGraphicalInfosToRetain);

                        // TotalFixtureQty is the number of groups the leg was in, so a leg that
                        // sat in three groups ends with NumberOfFixtures 3.
                        uint fixtureQuantityToSet = pair.Value.TotalFixtureQty;
                        fixtureAssignmentNotDeleted.SetProperty("NumberOfFixtures", fixtureQuantityToSet);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the fixture on the legs that survive. For each leg's first switch leg group, a
        /// member leg whose load type differs and is not a colour temperature load makes the
        /// fixture change through that leg's first assignment; otherwise the group is assigned
        /// directly. Ungrouped, undeleted legs that carry a different fixture are merged, then
        /// either made compatible or given the fixture, depending on load type. Legs already
        /// carrying only the new fixture are left alone.
        /// </summary>
        internal static void UpdateFixtureForGivenLoads(Fixture fixture, List<SwitchLeg> switchLegs)
        {
            foreach (SwitchLegGroup switchLegGroup in switchLegs.Select(swl => swl.GetAssociatedSwitchLegGroups().FirstOrDefault()).Distinct())
            {
                // Legs with no group yield null from FirstOrDefault and are handled by the second
                // loop instead.
                if (switchLegGroup != null)
                {
                    // Colour temperature loads are ignored in this check, so a group whose only
                    // mismatches are colour temperature legs is assigned directly.
                    if (switchLegGroup.GetAssociatedSwitchLegs().Any(swl => swl.LoadType != fixture.LoadType && !swl.LoadType.IsColorTempLoad()))
                    {
                        switchLegGroup.GetAssociatedSwitchLegs().First(swl => swl.LoadType != fixture.LoadType && !swl.LoadType.IsColorTempLoad())
                                  .GetFixtureAssignments()[0].MakeFixtureChangeCompatible(fixture);
                    }
                    else
                    {
                        switchLegGroup.AssignFixtureGroupInternal(fixture);
                    }
                }
            }

            foreach (SwitchLeg switchLeg in switchLegs.Where(swl => !swl.IsDeleted && swl.GetAssociatedSwitchLegGroups().Count == 0))
            {
                // A leg with no assigned fixtures also fails Any and is left alone.
                if (switchLeg.AssignedFixture.Any(fix => fix != fixture))
                {
                    // The assignments are merged first, so the change below works on the
                    // assignment at index 0 after merging.
                    switchLeg.MergeFixtureAssignmentsOnReplaceFixture();
                    if (switchLeg.AssignedFixture.Any(fix => fix.LoadType != fixture.LoadType))
                    {
                        switchLeg.GetFixtureAssignments()[0].MakeFixtureChangeCompatible(fixture);
                    }
                    else
                    {
                        switchLeg.GetFixtureAssignments()[0].SetProperty("AssignedFixture", fixture);
                    }
                }
            }
        }

        /// <summary>
        /// Covers only legs that belong to at least one switch leg group, so a list with no grouped
        /// legs gives an empty dictionary. A group placement is recorded only when the group's
        /// graphical object is a GraphicalSwitchLegGroup.
        /// </summary>
        private Dictionary<SwitchLeg, Zone.FixtureStampingInfo> GetSwitchLegGroupStampingInfo(List<SwitchLeg> switchLegs)
        {
            Dictionary<SwitchLeg, Zone.FixtureStampingInfo> switchLegToFixtureStampInfo = new Dictionary<SwitchLeg, Zone.FixtureStampingInfo>();
            switchLegs.ForEach(switchLeg =>
            {
                if (switchLeg.GetAssociatedSwitchLegGroups().Count > 0)
                {
                    Zone.FixtureStampingInfo fixtureStampingInfoInfo = new Zone.FixtureStampingInfo();

                    ///For Switchlegs associated with switchlegGroups:
                    ///FixtureQty = number of switchlegsgroups
                    fixtureStampingInfoInfo.TotalFixtureQty = (uint)switchLeg.GetAssociatedSwitchLegGroups().Count;

                    fixtureStampingInfoInfo.FixtureGraphicalInfos = new List<Zone.FixtureGraphicalInfo>();

                    foreach (SwitchLegGroup switchLegGroup in switchLeg.GetAssociatedSwitchLegGroups())
                    {
                        GraphicalSwitchLegGroup graphicalSwitchLegGroup = switchLegGroup.GetAssignedGraphicalObject() as GraphicalSwitchLegGroup;
                        if (graphicalSwitchLegGroup != null)
                        {
                            Zone.FixtureGraphicalInfo graphicalInfo = new Zone.FixtureGraphicalInfo();
                            graphicalInfo.DrawingData = graphicalSwitchLegGroup.DrawingData;
                            // The direct cast expects the group's graphical object to sit on a
                            // GraphicalSheet, and throws otherwise.
                            graphicalInfo.GraphicalSheet = (GraphicalSheet)graphicalSwitchLegGroup.BelridorParent;
                            graphicalInfo.IsSetAsEmergency = graphicalSwitchLegGroup.IsSetAsEmergency;

                            fixtureStampingInfoInfo.FixtureGraphicalInfos.Add(graphicalInfo);
                        }
                    }
                    switchLegToFixtureStampInfo.Add(switchLeg, fixtureStampingInfoInfo);
                }
            });
            return switchLegToFixtureStampInfo;
        }

        /// <summary>
        /// Handles a null NewFixtureObject. Fixture counts are read before anything changes, and
        /// fixture groups are unassigned from every group the legs belong to. Colour temperature
        /// legs are deleted, and white-tune intensity legs have their fixtures' load type set back
        /// to the default. Ungrouped surviving legs drop user-defined fixtures and get their
        /// original counts back.
        /// </summary>
        private void UpdateSwitchLegsAndSwitchLegGroupWithUnDefinedFixture()
        {
            List<SwitchLeg> switchLegsToBeUpdated = ZoneToSwitchLegsMapping.SelectMany(map => map).ToList();
            // ToDictionary throws on a repeated key, so the selection must hold each assignment
            // only once.
            Dictionary<FixtureAssignment, uint> fixtureAssignmentVsNoOfFixturesMapping = FixtureAssignmentsToUpdate.ToDictionary(fa => fa, fa => fa.NumberOfFixtures);

            // Distinct unassigns a group shared by several legs only once.
            foreach (SwitchLegGroup switchLegGroup in switchLegsToBeUpdated.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct())
            {
                switchLegGroup.UnassignFixtureGroup();
            }

            switchLegsToBeUpdated.ForEach(swl =>
            {
                if (swl.LoadType.IsColorTempLoad())
                {
                    swl.Delete();
                }
                else if (swl.LoadType.IsIntensityLoadTypeOnlyForWhiteTune())
                {
                    // The load type is set on the Fixture objects assigned to the leg, not on the
                    // leg itself.
                    swl.AssignedFixture.ForEach(fix => fix.LoadType = ProductInfo.Instance.DefaultLoadType);
                }
            });

            foreach (SwitchLeg switchLeg in switchLegsToBeUpdated.Where(swl => !swl.IsDeleted && swl.GetAssociatedSwitchLegGroups().Count == 0))
            {
                foreach (FixtureAssignment fixtureAssignment in switchLeg.GetFixtureAssignments())
                {
                    // Only user-defined fixtures are cleared; other fixtures stay assigned, with
                    // their count restored.
                    if (fixtureAssignment.AssignedFixture.IsUserDefined)
                    {
                        fixtureAssignment.SetProperty("AssignedFixture", null);
                    }
                    fixtureAssignment.SetProperty("NumberOfFixtures", fixtureAssignmentVsNoOfFixturesMapping[fixtureAssignment]);
                }
            }
        }

        /// <summary>
        /// UpdateZoneBeforeReplacement()
        /// - For FixtureGroups:
        ///     -While replacing one group to another group, If a zone has mixed sw legs (dual-relay and single-relay), dual-relay will be kept in the existing zone and single relay will be unassigned from old zone and will assign to new zone
        ///     
        ///   For Fixtures:
        ///     -Non dual relay at the start of a zone and replacing with dual relay fixture and vice versa- Create new zone
        ///     -Dual relay at the start of a zone and replacing with single relay fixture and vice versa- Unassign switch legs in the same zone and assign one to new zone and others to old zone
        ///     -While replacing one group to another group, If a zone has mixed sw legs (non-dual relay and dualRelay), dualRelay will be kept in the existing zone and single relay will be unassigned from old zone and will assign to new zone
        /// </summary>
        private void UpdateZoneBeforeReplacement()
        {
            // Each original zone group is tested with the same rule the predictions use. When the
            // test passes, a fresh zone is added and every selected leg of the group is moved into
            // it. For a FixtureGroup, the stamping zone lists are then pointed at the new zone, so
            // the later fixture-group assignment follows the move.
            foreach (IGrouping<Zone, SwitchLeg> zoneToSwlsMap in ZoneToSwitchLegsMapping)
            {
                if (ShouldCreateNewZoneWhileReplaceFixture(zoneToSwlsMap, zoneToSwlsMap.Key))
                {
                    Zone zone = parentArea.AddNewZone();
                    if (zoneToSwlsMap.Key != null)
                    {
                        // All legs are unassigned from the old zone before any of them is assigned
                        // to the new one.
                        zoneToSwlsMap.ForEach(swl => zoneToSwlsMap.Key.UnassignZonable(swl));
                        zoneToSwlsMap.ToList().ForEach(swl => zone.AssignZonable(swl));

                        if (StampInfoList != null)
                        {
                            // Only stamping entries whose zone lists reference the old zone are
                            // rewritten.
                            UpdateStampingsWithNewZone(zoneToSwlsMap.Key, zone, FindReplaceableGroupObjectInfo(zoneToSwlsMap.Key));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every reference to oldZone in the zone lists of the given stamping entries. The
        /// matching pairs are copied to a list before any value is overwritten, so a zone list is
        /// not written to while it is being enumerated.
        /// </summary>
        private void UpdateStampingsWithNewZone(Zone oldZone, Zone newZone, IEnumerable<ReplaceableGroupObjectInfo> replaceableGroupObjInfos)
        {
            replaceableGroupObjInfos.ToList().ForEach(groupObj =>
            {
                groupObj.ReplacingObjectInfoMapping.Values.ForEach(obj =>
                {
                    obj.ZoneList.Where(mapZone => mapZone.Value == oldZone).ToList().ForEach(mapZone =>
                    {
                        if (mapZone.Value == oldZone)
                        {
                            obj.ZoneList[mapZone.Key] = newZone;
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Every leg must have a load type that supports zoning, or the answer is false. A null
        /// zone always asks for a new one. For a FixtureGroup, a new zone is needed only when part
        /// of the zone is selected and WillZoneBeDeletedPrivate reports the zone is kept; for a
        /// Fixture the zone decides; for null the answer is false. Example: a zone with 5 legs, 3
        /// selected, kept by the new group, gives true.
        /// </summary>
        internal bool ShouldCreateNewZoneWhileReplaceFixture(IEnumerable<SwitchLeg> switchLegsToUpdate, Zone zone)
        {
            bool shouldCreateZone = false;
            if (switchLegsToUpdate.All(swl => swl.LoadType.DoesLoadTypeSupportZoning()))
            {
                if (zone == null)
                {
                    shouldCreateZone = true;
                }
                else if (NewFixtureObject is FixtureGroup)
                {
                    if (switchLegsToUpdate.Count() < zone.GetAssignedSwitchLegs().Count() && !WillZoneBeDeletedPrivate(zone, FindReplaceableGroupObjectInfo(zone)))
                    {
                        shouldCreateZone = true;
                    }
                }
                else if (NewFixtureObject is Fixture)
                {
                    shouldCreateZone = zone.ShouldCreateNewZoneWhileReplaceFixture(switchLegsToUpdate, NewFixtureObject);
                }
            }
            return shouldCreateZone;
        }

        /// <summary>
        /// Builds the stamping entries for a FixtureGroup, and each selected switch leg group
        /// becomes an item. Selected assignments whose fixture belongs to no fixture group are
        /// grouped by switch leg. A leg in no group whose assignments are all selected is stamped
        /// as a whole; otherwise each assignment is stamped alone. Example: a leg with 3
        /// assignments, all selected, gives one leg item; with 2 selected it gives two assignment
        /// items.
        /// </summary>
        private List<ReplaceableGroupObjectInfo> GetSwitchLegStampingInfoList(List<FixtureAssignment> fixtureAssignmentsToUpdate, List<SwitchLegGroup> switchLegGroupToUpdate)
        {
            List<ReplaceableGroupObjectInfo> stampInfoList = new List<ReplaceableGroupObjectInfo>();
            foreach (SwitchLegGroup switchLegGroup in switchLegGroupToUpdate)
            {
                AddOrUpdateStamping(stampInfoList, ReplacingObjectInfo.Create(switchLegGroup));
            }

            foreach (IGrouping<SwitchLeg, FixtureAssignment> switchlegToFaMap in fixtureAssignmentsToUpdate.Where(fa => fa.AssignedFixture.AssociatedFixtureGroup == null).GroupBy(fa => (SwitchLeg)fa.BelridorParent))
            {
                if (switchlegToFaMap.Key.GetAssociatedSwitchLegGroups().Count == 0 && switchlegToFaMap.Key.ObservableFixtureAssignments
                                                                                                       .Count == switchlegToFaMap.Count())
                {
                    AddOrUpdateStamping(stampInfoList, ReplacingObjectInfo.Create(switchlegToFaMap.Key));
                }
                else
                {
                    foreach (FixtureAssignment fa in switchlegToFaMap)
                    {
                        AddOrUpdateStamping(stampInfoList, ReplacingObjectInfo.Create(fa));
                    }
                }
            }

            // OrderBy is stable, so entries of the same ReplacingType keep the order in which they
            // were added.
            return stampInfoList.OrderBy(s => s.ReplacingType).ToList();
        }

        /// <summary>
        /// Places the item in the first entry whose CanAddToCircuit accepts it, or opens a new
        /// entry. Which items share an entry therefore depends on the order in which they arrive.
        /// </summary>
        private static void AddOrUpdateStamping(List<ReplaceableGroupObjectInfo> stampingInfoList, ReplacingObjectInfo stampingInfo)
        {
            ReplaceableGroupObjectInfo replaceableObject = stampingInfoList.FirstOrDefault(s => s.CanAddToCircuit(stampingInfo));
            if (replaceableObject != null)
            {
                replaceableObject.Add(stampingInfo);
            }
            else
            {
                replaceableObject = new ReplaceableGroupObjectInfo();
                replaceableObject.Add(stampingInfo);
                stampingInfoList.Add(replaceableObject);
            }
        }


        /// <summary>
        /// Runs after UpdateZoneBeforeReplacement, so the zone lists inside StampInfoList already
        /// name any zones it created.
        /// </summary>
        private void UpdateStampingsForGivenFixtureGroup()
        {
            foreach (ReplaceableGroupObjectInfo stampingInfo in StampInfoList)
            {
                AssignFixtureGroup(stampingInfo, (FixtureGroup)NewFixtureObject);
            }
        }

        /// <summary>
        /// Any ReplacingType other than these two throws NotImplementedException.
        /// </summary>
        private void AssignFixtureGroup(ReplaceableGroupObjectInfo stampingInfo, FixtureGroup fixtureGroup)
        {
            if (stampingInfo.ReplacingType == ReplacingType.SwitchLegGroup)
            {
                UpdateSwitchLegGroupForGivenFixtureGroup(stampingInfo, fixtureGroup);
            }
            else if (stampingInfo.ReplacingType == ReplacingType.SwitchLeg)
            {
                UpdateSwitchLegsForGivenFixtureGroup(stampingInfo, fixtureGroup);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Compatibility is judged from the first group of the entry. When the new group is not
        /// compatible and the entry holds several groups, only the first is kept and assigned, and
        /// it becomes the parent for new groups stamped from the others. When the group is
        /// compatible, or there is only one, every group is reassigned where it stands.
        /// </summary>
        private void UpdateSwitchLegGroupForGivenFixtureGroup(ReplaceableGroupObjectInfo stampingInfo, FixtureGroup fixtureGroup)
        {
            List<SwitchLegGroup> switchLegGroupList = stampingInfo.ReplacingObjectInfoMapping.Keys.Cast<SwitchLegGroup>().ToList();
            if (CheckIfNewFixtureGroupIsNotCompatible(switchLegGroupList[0], fixtureGroup) && switchLegGroupList.Count > 1)
            {
                SwitchLegGroup switchLegGroupNotToDelete = switchLegGroupList.First();

                // Delete extra switch leg groups with associated switch leg groups
                switchLegGroupList.Where(swlg => swlg != switchLegGroupNotToDelete).ForEach(swlg => swlg.DeleteSwitchLegGroupAndAssociatedSwitchLegs());

                // The kept group's own stamping decides its zones.
                AssignFixtureGroupAndZones(fixtureGroup, switchLegGroupNotToDelete, stampingInfo.ReplacingObjectInfoMapping[switchLegGroupNotToDelete]);

                CreateSwitchLegGroupUsingStamping(stampingInfo, fixtureGroup, switchLegGroupNotToDelete);
            }
            else
            {
                foreach (SwitchLegGroup switchLegGroup in switchLegGroupList)
                {
                    AssignFixtureGroupAndZones(fixtureGroup, switchLegGroup, stampingInfo.ReplacingObjectInfoMapping[switchLegGroup]);
                }
            }
        }

        /// <summary>
        /// True when the new fixture group cannot reuse the existing legs as they are. That happens
        /// when a new fixture with no old counterpart can take multiple fixtures, or when a new
        /// fixture and its old counterpart differ in CanAllowMultipleFixtures. Example: an old
        /// fixture that cannot take multiple fixtures, paired with a new one that can, gives true.
        /// The loop stops at the first such pair.
        /// </summary>
        private bool CheckIfNewFixtureGroupIsNotCompatible(SwitchLegGroup switchLegGroup, FixtureGroup newFixtureGroup)
        {
            bool areDifferentFixtureAssigned = false;
            foreach (KeyValuePair<Fixture, Fixture> map in GetNewFixtureToOldFixtureMap(switchLegGroup, newFixtureGroup))
            {
                if (map.Value == null)
                {
                    //If old fixture is null but new fixture is multiple fixture, just delete the existing switch leg group and create new one
                    if (map.Key.CanAllowMultipleFixtures)
                    {
                        areDifferentFixtureAssigned = true;
                        break;
                    }
                }
                else if (map.Key.CanAllowMultipleFixtures != map.Value.CanAllowMultipleFixtures)
                {
                    areDifferentFixtureAssigned = true;
                    break;
                }
            }
            return areDifferentFixtureAssigned;
        }

        /// <summary>
        /// Pairs each new fixture with the old fixture of the leg it maps to, namely the fixture of
        /// the leg's first assignment that belongs to the group's current fixture group. A new
        /// fixture with no leg maps to null. First throws if the mapped leg has no such assignment.
        /// </summary>
        private Dictionary<Fixture, Fixture> GetNewFixtureToOldFixtureMap(SwitchLegGroup swlGroup, FixtureGroup fixtureGroup)
        {
            return swlGroup.GetCompatibleSwitchsLegMappingForFixtureGroup(fixtureGroup).ToDictionary(map => map.Key,
                              map => map.Value != null ?
                                 map.Value.GetFixtureAssignments().First(fa => swlGroup.AssociatedFixtureGroup.GetAssignedFixtures().Contains(fa.AssignedFixture)).AssignedFixture
                                 : null);
        }

        private void DeleteSwitchLegAndSwitchLegAssociations(List<SwitchLegGroup> switchLegGroupList, SwitchLegGroup switchLegGroupNotToDelete)
        {
            List<SwitchLeg> switchLegsNeedToDelete = switchLegGroupList.SelectMany(swlg => swlg.GetAssociatedSwitchLegs())
                                                                        .Where(swlc => !switchLegGroupNotToDelete.GetAssociatedSwitchLegs().Contains(swlc))
                                                                        .Distinct().ToList();

            //Delete the switch leg and switch leg Groups.
            switchLegGroupList.SelectMany(swlg => swlg.GetSwitchLegGroupSwitchLegAssociations())
            .Where(association => switchLegsNeedToDelete.Contains(association.AssociatedSwitchLeg)).Distinct().ToList()
            .ForEach(swlcAssociation => swlcAssociation.Delete());

            switchLegsNeedToDelete.ForEach(swlc => swlc.Delete());

            switchLegGroupList.Where(swlg => swlg != switchLegGroupNotToDelete).ToList().ForEach(swlg => swlg.Delete());

        }

        /// <summary>
        /// For every stamping item other than the kept group, a new child group of the kept one is
        /// added in the kept group's area. When the item recorded placements, the first one's
        /// drawing data goes on the new group's graphical object, and its emergency flag goes on
        /// every associated leg that is not a DALI emergency load.
        /// </summary>
        private void CreateSwitchLegGroupUsingStamping(ReplaceableGroupObjectInfo stampingInfo, FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroupNotToDelete)
        {
            foreach (KeyValuePair<DomainObjectBase, ReplacingObjectInfo> pair in stampingInfo.ReplacingObjectInfoMapping)
            {
                if (!pair.Key.Equals(switchLegGroupNotToDelete))
                {
                    SwitchLegGroup createdSwitchLegGroup = ((Area)switchLegGroupNotToDelete.BelridorParent).AddNewSwitchLegGroupChild(fixtureGroup, switchLegGroupNotToDelete);
                    if (pair.Value.FixtureGraphicalInfos.Any())
                    {
                        createdSwitchLegGroup.GetAssignedGraphicalObject().SetProperty("DrawingData", pair.Value.FixtureGraphicalInfos[0].DrawingData);

                        EmergencyModeType emergencyModeType = pair.Value.FixtureGraphicalInfos[0].IsSetAsEmergency ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
                        createdSwitchLegGroup.GetAssociatedSwitchLegs().Where(swl => !swl.LoadType.IsDALIEmergency()).ForEach(swl =>
                        {
                            swl.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, swl.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Works out a zone for each control type of the new group before assigning it. A reused
        /// zone whose control type differs and holds more than one leg keeps only the leg mapped to
        /// that control type. A control type with no reused zone takes the tempZoneList zone when
        /// its fixture count fits under MaxSwitchLegsInZone; otherwise it opens a new zone and
        /// records it there. Example: a tempZoneList zone with 97 legs plus 3 fixtures of that type
        /// gives 100, which is over 99, so a new zone is added.
        /// </summary>
        private void AssignFixtureGroupAndZones(FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroup, ReplacingObjectInfo objectInfo)
        {
            Dictionary<Fixture, SwitchLeg> fixtureVsSwitchLeg = switchLegGroup.GetCompatibleSwitchsLegMappingForFixtureGroup(fixtureGroup);
            Dictionary<ControlType, Zone> controlTypeToZoneMapping = GetNewControlTypeToZoneMapping(fixtureGroup, switchLegGroup, objectInfo);
            foreach (KeyValuePair<ControlType, List<Fixture>> pair in fixtureGroup.ControlTypeToFixtureListMap)
            {
                ControlType fixtureControlType = pair.Key;
                Zone zone = controlTypeToZoneMapping[fixtureControlType];
                if (zone != null)
                {
                    if (zone.ControlType != fixtureControlType && zone.GetAssignedSwitchLegs().Count() > 1)
                    {
                        // First expects some fixture of this control type to be mapped in the
                        // group.
                        SwitchLeg switchLegToRetain = fixtureVsSwitchLeg.First(map => LoadTypeReference.Instance.GetControlTypeForGivenLoadType(map.Key.LoadType) == fixtureControlType).Value;
                        zone.GetAssignedSwitchLegs().ToList().ForEach(swl =>
                        {
                            if (swl != switchLegToRetain)
                            {
                                zone.UnassignZonable(swl);
                            }
                        });
                    }
                }
                else if (!tempZoneList.ContainsKey(fixtureControlType) ||
                    (tempZoneList[fixtureControlType].GetAssignedSwitchLegs().Count() + pair.Value.Count) > MaxSwitchLegsInZone)
                {
                    controlTypeToZoneMapping[fixtureControlType] = parentArea.AddNewZone();
                    tempZoneList[fixtureControlType] = controlTypeToZoneMapping[fixtureControlType];
                }
                else
                {
                    controlTypeToZoneMapping[fixtureControlType] = tempZoneList[fixtureControlType];
                }
            }

            // The group is assigned only after every control type has a zone in the mapping.
            switchLegGroup.AssignFixtureGroupInternal(fixtureGroup, controlTypeToZoneMapping);
        }

        /// <summary>
        /// Decides which existing zone each control type of the new group reuses. Ordering by a
        /// boolean puts Timeclock fixtures last, because false sorts before true, so other control
        /// types claim zones first. The zone comes from the stamping zone list at the mapped leg's
        /// position within the group. A zone already claimed, or a fixture with no leg (IndexOf
        /// gives -1), gives null, meaning a new zone is needed. Example: legs [L0, L1], a fixture
        /// of type A on L0, Timeclock on L1, and zone list {0: Z1, 1: Z2} give {A: Z1, Timeclock:
        /// Z2}.
        /// </summary>
        private static Dictionary<ControlType, Zone> GetNewControlTypeToZoneMapping(FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroup, ReplacingObjectInfo objectInfo)
        {
            Dictionary<ControlType, Zone> controlTypeToZoneMapping = new Dictionary<ControlType, Zone>();
            foreach (KeyValuePair<Fixture, SwitchLeg> map in switchLegGroup.GetCompatibleSwitchsLegMappingForFixtureGroup(fixtureGroup)
                                      .OrderBy(map => LoadTypeReference.Instance.GetControlTypeForGivenLoadType(map.Key.LoadType) == ControlType.TimeClock))
            {
                ControlType fixtureControlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(map.Key.LoadType);
                // Only the first fixture of each control type picks the zone; later fixtures of
                // the same type share it.
                if (!controlTypeToZoneMapping.ContainsKey(fixtureControlType))
                {
                    Zone zoneToReplace;
                    if (objectInfo.ZoneList.TryGetValue(switchLegGroup.GetAssociatedSwitchLegs().IndexOf(map.Value), out zoneToReplace) && !controlTypeToZoneMapping.ContainsValue(zoneToReplace))
                    {
                        controlTypeToZoneMapping.Add(fixtureControlType, zoneToReplace);
                    }
                    else
                    {
                        controlTypeToZoneMapping.Add(fixtureControlType, null);
                    }
                }
            }
            return controlTypeToZoneMapping;
        }

        /// <summary>
        /// Two paths for leg entries. When no fixture in the group allows multiple fixtures, each
        /// leg is kept, wrapped in a new switch leg group, given the fixture group and zones, and
        /// followed by TotalQuantity - 1 sibling groups for the rest of its quantity. Otherwise
        /// only the first leg survives, with a count of 1, and its wrapped group becomes the parent
        /// of groups stamped from every item. In both paths the emergency mode comes from the first
        /// recorded placement, or from the leg when none was recorded.
        /// </summary>
        private void UpdateSwitchLegsForGivenFixtureGroup(ReplaceableGroupObjectInfo stampingInfo, FixtureGroup fixtureGroup)
        {
            List<SwitchLeg> switchLegList = stampingInfo.ReplacingObjectInfoMapping.Keys.Cast<SwitchLeg>().ToList();
            if (CanRetainOldSwitchLegs(fixtureGroup)) //Check if we can retain older object or not - if same switch leg quantity
            {
                //if same, Merge, update replace and create stampings
                foreach (SwitchLeg switchLeg in switchLegList)
                {
                    switchLeg.MergeFixtureAssignmentsOnReplaceFixture();
                    EmergencyModeType emergencyModeType = switchLeg.EmergencyModeType;
                    if (stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos.Any())
                    {
                        emergencyModeType = stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos.FirstOrDefault().IsSetAsEmergency ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
                    }
                    SwitchLegGroup createdSwitchLegGroup = CreateAndAssignFixtureGroupAndZones(fixtureGroup, switchLeg, stampingInfo.ReplacingObjectInfoMapping[switchLeg]);
                    createdSwitchLegGroup.GetAssociatedSwitchLegs().ForEach(swl =>
                    {
                        swl.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, swl.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                    });
                    // Placements already carried by the new group, matched by drawing data
                    // reference, are taken off the recorded list so the loop below does not place
                    // them again.
                    foreach (GraphicalDomainObjectBase graphicalObject in createdSwitchLegGroup.AssignedGraphicalObjectReadOnlyCollection)
                    {
                        IDrawingData dd = ((IGraphicalDomainObject)graphicalObject).GetDrawingData();
                        Zone.FixtureGraphicalInfo info = stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos.FirstOrDefault(info => info.DrawingData == dd);
                        stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos.Remove(info);
                    }
                    // The wrapped group already stands for one unit, hence TotalQuantity - 1. Each
                    // extra group takes the recorded placement at its index when there is one.
                    // Example: TotalQuantity 3 with two placements left adds two groups, each
                    // placed at its own recorded position.
                    for (int index = 0; index < stampingInfo.ReplacingObjectInfoMapping[switchLeg].TotalQuantity - 1; index++)
                    {
                        SwitchLegGroup switchLegGroup = parentArea.AddNewSwitchLegGroupChild(fixtureGroup, createdSwitchLegGroup);

                        // Groups beyond the recorded placements keep the placement and emergency
                        // mode they were created with.
                        if (stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos.Count > index)
                        {
                            GraphicalDomainObjectBase graphicalObject = switchLegGroup.GetAssignedGraphicalObject();
                            Zone.FixtureGraphicalInfo info = stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos[index];
                            if (!info.GraphicalSheet.Equals(graphicalObject.BelridorParent))
                            {
                                info.GraphicalSheet.MoveChildInternal(graphicalObject);
                            }
                            graphicalObject.SetProperty("DrawingData", info.DrawingData);

                            emergencyModeType = stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos[index].IsSetAsEmergency ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
                            switchLegGroup.GetAssociatedSwitchLegs().ForEach(swl =>
                            {
                                swl.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, swl.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                            });
                        }
                    }
                }
            }
            else
            {
                SwitchLeg switchLegNotToDelete = switchLegList.First();
                DeleteSwitchLegExceptOneAndMerge(switchLegList, switchLegNotToDelete);
                EmergencyModeType emergencyModeType = switchLegNotToDelete.EmergencyModeType;
                if (stampingInfo.ReplacingObjectInfoMapping[switchLegNotToDelete].FixtureGraphicalInfos.Any())
                {
                    emergencyModeType = stampingInfo.ReplacingObjectInfoMapping[switchLegNotToDelete].FixtureGraphicalInfos.FirstOrDefault().IsSetAsEmergency ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
                }
                SwitchLegGroup createdSwitchLegGroup = CreateAndAssignFixtureGroupAndZones(fixtureGroup, switchLegNotToDelete, stampingInfo.ReplacingObjectInfoMapping[switchLegNotToDelete]);
                createdSwitchLegGroup.GetAssociatedSwitchLegs().ForEach(swl =>
                {
                    swl.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, swl.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                });

                CreateSwitchLegGroupUsingSwitchLegStamping(stampingInfo, fixtureGroup, switchLegNotToDelete, createdSwitchLegGroup);
            }
        }

        /// <summary>
        /// Check if we can retain older switch leg or not
        /// </summary>
        private static bool CanRetainOldSwitchLegs(FixtureGroup fixtureGroup)
        {
            // True when none of the group's fixtures allows multiple fixtures, including when the
            // group has no fixtures. Both execution and GetNewFixture use it to choose between
            // keeping every leg and collapsing to one.
            return !fixtureGroup.GetAssignedFixtures().Any(f => f.CanAllowMultipleFixtures);
        }

        /// <summary>
        /// The new group is created in the leg's own area with the leg assigned, then receives the
        /// fixture group and zones through AssignFixtureGroupAndZones.
        /// </summary>
        private SwitchLegGroup CreateAndAssignFixtureGroupAndZones(FixtureGroup fixtureGroup, SwitchLeg switchLeg, ReplacingObjectInfo objectInfo)
        {
            SwitchLegGroup createdSwitchLegGroup = ((Area)switchLeg.BelridorParent).AddNewSwitchLegGroupAndAssignSwitchLeg(switchLeg);
            AssignFixtureGroupAndZones(fixtureGroup, createdSwitchLegGroup, objectInfo);
            return createdSwitchLegGroup;
        }

        /// <summary>
        /// Stamps the groups for a collapsed set of legs. Placements already carried by the kept
        /// group are removed from the survivor's record, matched by value with IsValueEqualTo,
        /// which needs the recorded drawing data to be IShapeData. The survivor's TotalQuantity is
        /// lowered by one for the group already made, and the item in StampInfoList keeps that
        /// lower value. Every item then adds TotalQuantity child groups. Example: survivor quantity
        /// 2 and another leg with quantity 3 give 1 + 3 = 4 new groups.
        /// </summary>
        private void CreateSwitchLegGroupUsingSwitchLegStamping(ReplaceableGroupObjectInfo stampingInfo, FixtureGroup fixtureGroup, SwitchLeg switchLeg, SwitchLegGroup switchLegGroupNotToDelete)
        {
            foreach (GraphicalDomainObjectBase graphicalObject in switchLegGroupNotToDelete.AssignedGraphicalObjectReadOnlyCollection)
            {
                IDrawingData dd = ((IGraphicalDomainObject)graphicalObject).GetDrawingData();
                Zone.FixtureGraphicalInfo info = stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos.FirstOrDefault(info => ((IShapeData)info.DrawingData).IsValueEqualTo(dd));
                stampingInfo.ReplacingObjectInfoMapping[switchLeg].FixtureGraphicalInfos.Remove(info);
            }

            stampingInfo.ReplacingObjectInfoMapping[switchLeg].TotalQuantity--;

            foreach (KeyValuePair<DomainObjectBase, ReplacingObjectInfo> pair in stampingInfo.ReplacingObjectInfoMapping)
            {
                for (int index = 0; index < pair.Value.TotalQuantity; index++)
                {
                    SwitchLegGroup switchLegGroup = ((Area)switchLegGroupNotToDelete.BelridorParent).AddNewSwitchLegGroupChild(fixtureGroup, switchLegGroupNotToDelete);

                    if (pair.Value.FixtureGraphicalInfos.Count > index)
                    {
                        GraphicalDomainObjectBase graphicalObject = switchLegGroup.GetAssignedGraphicalObject();
                        Zone.FixtureGraphicalInfo info = pair.Value.FixtureGraphicalInfos[index];
                        if (!info.GraphicalSheet.Equals(graphicalObject.BelridorParent))
                        {
                            info.GraphicalSheet.MoveChildInternal(graphicalObject);
                        }
                        graphicalObject.SetProperty("DrawingData", info.DrawingData);

                        EmergencyModeType emergencyModeType = info.IsSetAsEmergency ? EmergencyModeType.Emergency : EmergencyModeType.Normal;
                        switchLegGroup.GetAssociatedSwitchLegs().ForEach(swl =>
                        {
                            swl.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, swl.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Every other leg is deleted. The survivor's count is reset to 1 because the rest of its
        /// quantity is produced by the groups stamped afterwards.
        /// </summary>
        private void DeleteSwitchLegExceptOneAndMerge(List<SwitchLeg> switchLegList, SwitchLeg switchLegNotToDelete)
        {
            switchLegList.Where(swlg => swlg != switchLegNotToDelete).ToList().ForEach(swlg => swlg.Delete());
            switchLegNotToDelete.MergeFixtureAssignmentsOnReplaceFixture();
            switchLegNotToDelete.GetFixtureAssignments()[0].SetProperty("NumberOfFixtures", 1);
        }

        /// <summary>
        /// Predicts the load type a leg will have: the new fixture's when GetNewFixture finds one,
        /// otherwise the leg's current type. A white-tune intensity type instead falls back to the
        /// default, matching what the null-fixture path does to fixtures.
        /// </summary>
        internal LoadType? GetNewLoadType(SwitchLeg switchLeg)
        {
            LoadType? loadType = new LoadType?();
            Fixture fixtureToReplace = GetNewFixture(switchLeg);
            if (fixtureToReplace != null)
            {
                loadType = fixtureToReplace.LoadType;
            }
            else
            {
                loadType = switchLeg.LoadType.IsIntensityLoadTypeOnlyForWhiteTune() == false ? switchLeg.LoadType : ProductInfo.Instance.DefaultLoadType;
            }
            return loadType;
        }

        /// <summary>
        /// Predicts which fixture a leg will carry, or null when it will carry none or will be
        /// deleted.
        /// </summary>
        internal Fixture GetNewFixture(SwitchLeg switchLeg)
        {
            Fixture fixtureToReplace = null;
            if (NewFixtureObject is FixtureGroup)
            {
                // For a FixtureGroup, the leg must appear in some stamping entry, directly,
                // through a group or through an assignment; otherwise First throws.
                ReplaceableGroupObjectInfo groupObjInfo = FindReplaceableGroup(switchLeg);
                FixtureGroup fixtureGroup = (FixtureGroup)NewFixtureObject;
                Dictionary<ControlType, List<Fixture>> controlTypeToFixtureListMap = fixtureGroup.ControlTypeToFixtureListMap;
                // Entries of any other ReplacingType leave the result null.
                switch (groupObjInfo.ReplacingType)
                {
                    case ReplacingType.SwitchLegGroup:
                        SwitchLegGroup switchLegGroup = groupObjInfo.ReplacingObjectInfoMapping.Keys.OfType<SwitchLegGroup>().First();
                        // When compatible, each group is reassigned in place, so the group holding
                        // the leg is the one to ask; when not, the others are rebuilt from the
                        // first, so the first group's mapping applies.
                        if (!CheckIfNewFixtureGroupIsNotCompatible(switchLegGroup, fixtureGroup))
                        {
                            switchLegGroup = groupObjInfo.ReplacingObjectInfoMapping.Keys.OfType<SwitchLegGroup>().First(swlg => swlg.GetAssociatedSwitchLegs().Contains(switchLeg));
                        }
                        fixtureToReplace = switchLegGroup.GetCompatibleSwitchsLegMappingForFixtureGroup(fixtureGroup).Values.Contains(switchLeg) ?
                                switchLegGroup.GetCompatibleSwitchsLegMappingForFixtureGroup(fixtureGroup).First(map => switchLeg.Equals(map.Value)).Key
                                : null;
                        break;
                    case ReplacingType.SwitchLeg:
                        // With legs retained, every leg gets a fixture; otherwise only the first
                        // item survives the collapse. The fixture is the first one of the control
                        // type that the first item's leg will take, so every leg of the entry gets
                        // the same answer.
                        if (CanRetainOldSwitchLegs(fixtureGroup) || groupObjInfo.ReplacingObjectInfoMapping.Keys.First().Equals(switchLeg))
                        {
                            fixtureToReplace = controlTypeToFixtureListMap[GetNewControlType(controlTypeToFixtureListMap, (SwitchLeg)groupObjInfo.ReplacingObjectInfoMapping.Keys.First())][0];
                        }
                        else
                        {
                            fixtureToReplace = null;
                        }
                        break;
                }
            }
            else if (NewFixtureObject is Fixture && switchLeg.ControlType != ControlType.TimeClock)
            {
                // In a group, only the first non-Timeclock member leg reports the fixture, and the
                // other members report null. Timeclock legs always report null on this path.
                if (switchLeg.GetAssociatedSwitchLegGroups().Count > 0)
                {
                    if (switchLeg.GetAssociatedSwitchLegGroups()[0].GetAssociatedSwitchLegs().Where(swl => swl.ControlType != ControlType.TimeClock).ToList().IndexOf(switchLeg) == 0)
                    {
                        fixtureToReplace = (Fixture)NewFixtureObject;
                    }
                }
                else
                {
                    fixtureToReplace = (Fixture)NewFixtureObject;
                }
            }
            return fixtureToReplace;
        }

        internal bool WillZoneBeDeleted(Zone zone)
        {
            // Runs WillZoneBeDeletedPrivate over the stamping entries that reference the zone.
            return WillZoneBeDeletedPrivate(zone, FindReplaceableGroupObjectInfo(zone));
        }

        /// <summary>
        /// A zone counts as deleted unless something reuses it. Any leg entry among the given ones
        /// keeps it, as does a group entry whose control-type mapping assigns it. No entries at all
        /// gives true. Expects NewFixtureObject to be a FixtureGroup.
        /// </summary>
        private bool WillZoneBeDeletedPrivate(Zone zone, IEnumerable<ReplaceableGroupObjectInfo> replaceableGroupObjInfos)
        {
            bool willZoneBeDeleted = true;
            FixtureGroup fixtureGroup = (FixtureGroup)NewFixtureObject;

            //If zone is replaceable, checking for dual relay.
            // if single or dual replacement is there, ControlTypes of the zone will be retained
            if (replaceableGroupObjInfos.Any(groupObj => groupObj.ReplacingType == ReplacingType.SwitchLeg))
            {
                //If there is a switch leg in stamping, the zone will be retained.
                return false;
            }

            foreach (ReplaceableGroupObjectInfo groupObj in replaceableGroupObjInfos.Where(groupObj => groupObj.ReplacingType == ReplacingType.SwitchLegGroup))
            {
                SwitchLegGroup firstSwlGroup = groupObj.ReplacingObjectInfoMapping.Keys.First() as SwitchLegGroup;
                if (!CheckIfNewFixtureGroupIsNotCompatible(firstSwlGroup, fixtureGroup))
                {
                    // For a compatible group, the item whose zone list names this zone is used.
                    // The entries were chosen because one of their items does, so it is found.
                    firstSwlGroup = groupObj.ReplacingObjectInfoMapping.FirstOrDefault(map => map.Value.ZoneList.Values.Contains(zone)).Key as SwitchLegGroup;
                }
                Dictionary<ControlType, Zone> controlTypeToZoneMapping = GetNewControlTypeToZoneMapping(fixtureGroup, firstSwlGroup, groupObj.ReplacingObjectInfoMapping[firstSwlGroup]);
                if (controlTypeToZoneMapping.ContainsValue(zone))
                {
                    willZoneBeDeleted = false;
                    break;
                }
            }
            return willZoneBeDeleted;
        }

        /// <summary>
        /// Counts the zone groups that execution will split, using the same test. When the new
        /// group spans more than one control type, it adds the new zones GetExtraZonesWithSwlCount
        /// predicts. Example: one split group plus predicted zones {A: two zones, B: one zone}
        /// gives 1 + 3 = 4.
        /// </summary>
        internal uint GetNumberOfZonesWillBeCreated()
        {
            uint newZoneQuantity = 0;
            foreach (IGrouping<Zone, SwitchLeg> zoneToSwlsMap in ZoneToSwitchLegsMapping)
            {
                if (this.ShouldCreateNewZoneWhileReplaceFixture(zoneToSwlsMap, zoneToSwlsMap.Key))
                {
                    newZoneQuantity++;
                }
            }

            FixtureGroup fixtureGroup = this.NewFixtureObject as FixtureGroup;
            if (fixtureGroup != null && fixtureGroup.ControlTypeToFixtureListMap.Count > 1)
            {
                newZoneQuantity += (uint)GetExtraZonesWithSwlCount(fixtureGroup).Values.Sum(list => list.Count);
            }

            return newZoneQuantity;
        }

        /// <summary>
        /// Counts the distinct predicted zone numbers among the legs; legs with no prediction map
        /// to 0 and are not counted. Example: predictions 5, 5 and 7 plus one unmapped leg give 2.
        /// Always 0 unless NewFixtureObject is a FixtureGroup.
        /// </summary>
        internal int GetNumberOfDifferentZonesWillBeAssignedToSwitchlegs(IEnumerable<SwitchLeg> switchLegs)
        {
            int newZoneQuantity = 0;
            if (NewFixtureObject is FixtureGroup)
            {
                Dictionary<SwitchLeg, int> swlToZoneMapping = GetSwlToNewZoneMapping();
                newZoneQuantity = switchLegs.Select(swl => swlToZoneMapping.ContainsKey(swl) ? swlToZoneMapping[swl] : 0).Distinct().Count(zoneNumber => zoneNumber != 0);
            }
            return newZoneQuantity;
        }

        /// <summary>
        /// Like the count above, but a prediction equal to the leg's current zone number is
        /// dropped, so only zones the legs move into are counted. Example: a leg in zone 5
        /// predicted to stay in 5 adds nothing.
        /// </summary>
        internal int GetNumberOfNewZonesWillBeAssignedToSwitchlegs(IEnumerable<SwitchLeg> switchLegs)
        {
            int newZoneQuantity = 0;
            if (NewFixtureObject is FixtureGroup)
            {
                Dictionary<SwitchLeg, int> swlToZoneMapping = GetSwlToNewZoneMapping();
                newZoneQuantity = switchLegs.Select(swl =>
                {
                    if (swlToZoneMapping.ContainsKey(swl))
                    {
                        if (swl.AssociatedZone == null || swlToZoneMapping[swl] != swl.AssociatedZone.ZoneNumber)
                        {
                            return swlToZoneMapping[swl];
                        }
                    }
                    return 0;
                }).Distinct().Count(zoneNumber => zoneNumber != 0);
            }
            return newZoneQuantity;
        }


        /// <summary>
        /// Returns how many legs in the prediction share this leg's zone number, or null when the
        /// leg has no prediction. Only legs in the prediction are counted, and the whole prediction
        /// is rebuilt on each call.
        /// </summary>
        internal int? GetNumberOfSwitchLegInNewAssignedZone(SwitchLeg switchLeg)
        {
            int? numberOfSwlInNewZone = null;
            int zoneNumber;
            Dictionary<SwitchLeg, int> switchLegToNewZone = GetSwlToNewZoneMapping();
            if (switchLegToNewZone.TryGetValue(switchLeg, out zoneNumber))
            {
                numberOfSwlInNewZone = switchLegToNewZone.Count(map => map.Value == zoneNumber);
            }

            return numberOfSwlInNewZone;
        }

        /// <summary>
        /// Predicts a zone number for every affected leg without touching the model.
        /// controlTypeToZoneNumberListMap holds, per control type, the predicted new zone numbers
        /// in order with their leg counts, and it starts empty here. Group entries are mapped
        /// first, then leg entries, and finally the legs of zones that execution will split are
        /// moved to a fresh number. Returns an empty dictionary unless NewFixtureObject is a
        /// FixtureGroup.
        /// </summary>
        private Dictionary<SwitchLeg, int> GetSwlToNewZoneMapping()
        {
            Dictionary<SwitchLeg, int> switchLegToZoneMap = new Dictionary<SwitchLeg, int>();

            if (NewFixtureObject is FixtureGroup)
            {
                FixtureGroup newFixtureGroup = this.NewFixtureObject as FixtureGroup;
                Dictionary<ControlType, Dictionary<int, int>> controlTypeToZoneNumberListMap = new Dictionary<ControlType, Dictionary<int, int>>();

                //For new Fixture group being created, no. of switch legs in a group = no. of switch legs in db
                foreach (ReplaceableGroupObjectInfo replaceableGroupObj in this.StampInfoList.Where(groupObj => groupObj.ReplacingType == ReplacingType.SwitchLegGroup))
                {
                    SwitchLegGroup firstSwlGroup = replaceableGroupObj.ReplacingObjectInfoMapping.Keys.First() as SwitchLegGroup;
                    if (CheckIfNewFixtureGroupIsNotCompatible(firstSwlGroup, newFixtureGroup))
                    {
                        // An incompatible entry is rebuilt from its first group, so the quantities
                        // of all its items count toward that one group's fixtures.
                        int groupedObjectCount = (int)replaceableGroupObj.ReplacingObjectInfoMapping.Values.Sum(obj => obj.TotalQuantity);
                        AddMappingSwlToZone(switchLegToZoneMap, newFixtureGroup, controlTypeToZoneNumberListMap, replaceableGroupObj, firstSwlGroup, groupedObjectCount);
                    }
                    else
                    {
                        foreach (SwitchLegGroup switchLegGroup in replaceableGroupObj.ReplacingObjectInfoMapping.Keys.OfType<SwitchLegGroup>())
                        {
                            int groupedObjectCount = (int)replaceableGroupObj.ReplacingObjectInfoMapping[switchLegGroup].TotalQuantity;
                            AddMappingSwlToZone(switchLegToZoneMap, newFixtureGroup, controlTypeToZoneNumberListMap, replaceableGroupObj, switchLegGroup, groupedObjectCount);
                        }
                    }
                }

                foreach (ReplaceableGroupObjectInfo replaceableGroupObj in this.StampInfoList.Where(groupObj => groupObj.ReplacingType == ReplacingType.SwitchLeg))
                {
                    // When legs collapse, only the first leg of the entry survives, so only it is
                    // mapped, to the zone at position 0 of the entry's first zone list.
                    if (!CanRetainOldSwitchLegs(newFixtureGroup))
                    {
                        switchLegToZoneMap.Add(replaceableGroupObj.ReplacingObjectInfoMapping.Keys.First() as SwitchLeg, (int)replaceableGroupObj.ReplacingObjectInfoMapping.Values.First().ZoneList[0].ZoneNumber);
                    }
                    else
                    {
                        replaceableGroupObj.ReplacingObjectInfoMapping.ForEach(map =>
                        {
                            // A leg with a zone keeps that zone's number. One without a zone goes
                            // into the next predicted zone for the first non-Timeclock control
                            // type, one leg at a time.
                            if (map.Value.ZoneList.Count > 0 && map.Value.ZoneList[0] != null)
                            {
                                switchLegToZoneMap.Add(map.Key as SwitchLeg, (int)map.Value.ZoneList[0].ZoneNumber);
                            }
                            else
                            {
                                ControlType newControlType = newFixtureGroup.ControlTypeToFixtureListMap.First(mapx => mapx.Key != ControlType.TimeClock).Key;
                                AddUpdateSwlCount(controlTypeToZoneNumberListMap, 1, newControlType);
                                switchLegToZoneMap.Add(map.Key as SwitchLeg, controlTypeToZoneNumberListMap[newControlType].Last().Key);
                            }
                        });
                    }
                }

                foreach (IGrouping<Zone, SwitchLeg> zoneToSwlsMap in ZoneToSwitchLegsMapping)
                {
                    if (zoneToSwlsMap.Key != null && ShouldCreateNewZoneWhileReplaceFixture(zoneToSwlsMap, zoneToSwlsMap.Key))
                    {
                        // The fresh number is one past the highest of the predicted and existing
                        // numbers. Because renumbered legs join the map's values, a later split
                        // zone gets a higher number still. Example: highest predicted 12 and
                        // highest existing 10 give 13.
                        int newZoneNumber = Math.Max(switchLegToZoneMap.Values.Max(), (int)parentArea.GetZones().Max(z => z.ZoneNumber)) + 1;
                        foreach (KeyValuePair<SwitchLeg, int> map in switchLegToZoneMap.Where(map => map.Value == zoneToSwlsMap.Key.ZoneNumber).ToList())
                        {
                            switchLegToZoneMap[map.Key] = newZoneNumber;
                        }
                    }
                }

            }

            return switchLegToZoneMap;
        }

        /// <summary>
        /// For each control type of the group's mapping, a reused zone gives its own number.
        /// Otherwise the predicted leg count for that type is added first and its latest predicted
        /// zone number is used. A leg already in the map keeps its first number.
        /// </summary>
        private void AddMappingSwlToZone(Dictionary<SwitchLeg, int> switchLegToZoneMap, FixtureGroup newFixtureGroup, Dictionary<ControlType, Dictionary<int, int>> controlTypeToZoneNumberListMap, ReplaceableGroupObjectInfo replaceableGroupObj, SwitchLegGroup firstSwlGroup, int groupedObjectCount)
        {
            Dictionary<Fixture, SwitchLeg> fixtureToSwlMap = firstSwlGroup.GetCompatibleSwitchsLegMappingForFixtureGroup(newFixtureGroup);
            foreach (KeyValuePair<ControlType, Zone> controlTypeToZoneMap in GetNewControlTypeToZoneMapping(newFixtureGroup, firstSwlGroup, replaceableGroupObj.ReplacingObjectInfoMapping[firstSwlGroup]))
            {
                List<Fixture> fixtures = newFixtureGroup.ControlTypeToFixtureListMap[controlTypeToZoneMap.Key];
                if (controlTypeToZoneMap.Value != null)
                {
                    foreach (SwitchLeg switchleg in fixtureToSwlMap.Where(map => fixtures.Contains(map.Key) && map.Value != null).Select(map => map.Value))
                    {
                        if (!switchLegToZoneMap.ContainsKey(switchleg))
                        {
                            switchLegToZoneMap.Add(switchleg, (int)controlTypeToZoneMap.Value.ZoneNumber);
                        }
                    }
                }
                else
                {
                    GetAndUpdateSwlCount(fixtures, controlTypeToZoneNumberListMap, groupedObjectCount, controlTypeToZoneMap.Key);
                    foreach (SwitchLeg switchleg in fixtureToSwlMap.Where(map => fixtures.Contains(map.Key) && map.Value != null).Select(map => map.Value))
                    {
                        if (!switchLegToZoneMap.ContainsKey(switchleg))
                        {
                            switchLegToZoneMap.Add(switchleg, controlTypeToZoneNumberListMap[controlTypeToZoneMap.Key].Last().Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Predicts, per control type, the new zones a fixture-group change opens and how many legs
        /// each gets. Every tempZoneList zone is seeded with its current leg count so predictions
        /// fill it first, as execution does, and the seeds are removed at the end so only new zones
        /// remain. Group entries add legs for control types with no reused zone; leg entries add
        /// legs for every control type other than the one the leg keeps.
        /// </summary>
        private Dictionary<ControlType, Dictionary<int, int>> GetExtraZonesWithSwlCount(FixtureGroup newFixtureGroup)
        {
            Dictionary<ControlType, List<Fixture>> controlTypeToFixtureListMap = newFixtureGroup.ControlTypeToFixtureListMap;
            // Example: tempZoneList {A: a zone with 95 legs} and 6 more A legs give 101, which is
            // over 99, so a new zone is predicted; removing the seed leaves that one zone with 6.
            Dictionary<ControlType, Dictionary<int, int>> controlTypeToZoneAndSwlCountMapping = this.tempZoneList.ToDictionary(pair => pair.Key, pair => new Dictionary<int, int>() { { (int)pair.Value.ZoneNumber, pair.Value.GetAssignedSwitchLegs().Count() } });

            foreach (ReplaceableGroupObjectInfo replaceableGroupObj in this.StampInfoList)
            {
                if (replaceableGroupObj.ReplacingType == ReplacingType.SwitchLegGroup)
                {
                    SwitchLegGroup firstSwlGroup = replaceableGroupObj.ReplacingObjectInfoMapping.Keys.First(obj => obj.ObjectType == ObjectType.SwitchLegGroup) as SwitchLegGroup;
                    if (CheckIfNewFixtureGroupIsNotCompatible(firstSwlGroup, newFixtureGroup))
                    {
                        int groupedObjectCount = (int)replaceableGroupObj.ReplacingObjectInfoMapping.Values.Sum(obj => obj.TotalQuantity);
                        UpdateSwlCountInZone(newFixtureGroup, controlTypeToZoneAndSwlCountMapping, replaceableGroupObj, firstSwlGroup, groupedObjectCount);
                    }
                    else
                    {
                        foreach (SwitchLegGroup switchLegGroup in replaceableGroupObj.ReplacingObjectInfoMapping.Keys.OfType<SwitchLegGroup>())
                        {
                            int groupedObjectCount = (int)replaceableGroupObj.ReplacingObjectInfoMapping[switchLegGroup].TotalQuantity;
                            UpdateSwlCountInZone(newFixtureGroup, controlTypeToZoneAndSwlCountMapping, replaceableGroupObj, switchLegGroup, groupedObjectCount);
                        }
                    }
                }
                else
                {
                    // The leg itself keeps this control type, so only fixtures of the other
                    // control types need new legs.
                    ControlType switchLegControlTypeAfterReplace = GetNewControlType(controlTypeToFixtureListMap, (SwitchLeg)replaceableGroupObj.ReplacingObjectInfoMapping.Keys.First());
                    foreach (KeyValuePair<ControlType, List<Fixture>> map in controlTypeToFixtureListMap.Where(map => map.Key != switchLegControlTypeAfterReplace))
                    {
                        List<Fixture> fixtures = map.Value;
                        int groupedObjectCount = (int)replaceableGroupObj.ReplacingObjectInfoMapping.Values.Sum(obj => obj.TotalQuantity);
                        GetAndUpdateSwlCount(fixtures, controlTypeToZoneAndSwlCountMapping, groupedObjectCount, map.Key);
                    }
                }
            }

            foreach (KeyValuePair<ControlType, Zone> pair in this.tempZoneList)
            {
                controlTypeToZoneAndSwlCountMapping[pair.Key].Remove((int)pair.Value.ZoneNumber);
            }
            return controlTypeToZoneAndSwlCountMapping;
        }

        private static ControlType GetNewControlType(Dictionary<ControlType, List<Fixture>> controlTypeToFixtureListMap, SwitchLeg switchleg)
        {
            // Keeps the leg's control type when the new group has fixtures of it. Otherwise it
            // takes the first non-Timeclock type in the group's map, and First throws if there is
            // none.
            ControlType controlType = switchleg.ControlType;
            if (!controlTypeToFixtureListMap.ContainsKey(controlType))
            {
                controlType = controlTypeToFixtureListMap.First(map => map.Key != ControlType.TimeClock).Key;
            }

            return controlType;
        }

        private void UpdateSwlCountInZone(FixtureGroup newFixtureGroup, Dictionary<ControlType, Dictionary<int, int>> controlTypeToZoneAndSwlCountMapping, ReplaceableGroupObjectInfo replaceableGroupObj, SwitchLegGroup firstSwlGroup, int groupedObjectCount)
        {
            // Only control types with no reused zone add to the prediction; legs of a type with a
            // reused zone stay in that zone.
            foreach (KeyValuePair<ControlType, Zone> controlTypeToZoneMap in GetNewControlTypeToZoneMapping(newFixtureGroup, firstSwlGroup, replaceableGroupObj.ReplacingObjectInfoMapping[firstSwlGroup]))
            {
                if (controlTypeToZoneMap.Value == null)
                {
                    ///get number of switch legs/fixtures which doesnt have zone
                    List<Fixture> fixtures = newFixtureGroup.ControlTypeToFixtureListMap[controlTypeToZoneMap.Key];
                    GetAndUpdateSwlCount(fixtures, controlTypeToZoneAndSwlCountMapping, groupedObjectCount, controlTypeToZoneMap.Key);
                }
            }
        }

        private void GetAndUpdateSwlCount(List<Fixture> fixtures, Dictionary<ControlType, Dictionary<int, int>> controlTypeToZoneAndSwlCountMapping, int groupedObjects, ControlType controlType)
        {
            int numberOfSwitchLeg = GetNumberOfCreatedSwlInGroupObject(fixtures, groupedObjects);
            this.AddUpdateSwlCount(controlTypeToZoneAndSwlCountMapping, numberOfSwitchLeg, controlType);
        }

        private static int GetNumberOfCreatedSwlInGroupObject(List<Fixture> fixtures, int groupedObjects)
        {
            // Fixtures that cannot take multiple fixtures need one leg per grouped object, while
            // the others need one leg in all. Example: 2 of the first kind, 1 of the second and 4
            // grouped objects give 2 × 4 + 1 = 9.
            int count = 0;
            int singleRelayfixture = fixtures.Count(f => !f.CanAllowMultipleFixtures);
            int dualRelayFixture = fixtures.Count(f => f.CanAllowMultipleFixtures);
            count += singleRelayfixture * groupedObjects + dualRelayFixture;
            return count;
        }

        private void AddUpdateSwlCount(Dictionary<ControlType, Dictionary<int, int>> controlTypeToZoneAndSwlCountMapping, int numberOfSwitchLeg, ControlType controlType)
        {
            // New zone numbers follow the area's highest zone number, or 0 when it has none,
            // offset by how many zones the map already holds across all control types, so each new
            // zone gets a distinct number. A control type seen for the first time opens a zone.
            // Otherwise the legs go into its last zone, unless that would pass
            // MaxSwitchLegsInZone, in which case a new zone opens. Example: highest zone 8 and map
            // {A: {9: 50}}; adding 60 to A gives 110, so zone 8 + 1 + 1 = 10 opens with 60.
            int? maxZoneNumber = parentArea.GetZones().Any() ? (int?)parentArea.GetZones().Max(zone => zone.ZoneNumber) : 0;
            if (!controlTypeToZoneAndSwlCountMapping.ContainsKey(controlType))
            {
                controlTypeToZoneAndSwlCountMapping.Add(controlType, new Dictionary<int, int>() { { ((int)maxZoneNumber) + controlTypeToZoneAndSwlCountMapping.Sum(map => map.Value.Count) + 1, numberOfSwitchLeg } });
            }
            else
            {
                var lastZone = controlTypeToZoneAndSwlCountMapping[controlType].Last();
                if ((lastZone.Value + numberOfSwitchLeg) > MaxSwitchLegsInZone)
                {
                    controlTypeToZoneAndSwlCountMapping[controlType].Add(((int)maxZoneNumber) + controlTypeToZoneAndSwlCountMapping.Sum(map => map.Value.Count) + 1, numberOfSwitchLeg);
                }
                else
                {
                    controlTypeToZoneAndSwlCountMapping[controlType][lastZone.Key] = lastZone.Value + numberOfSwitchLeg;
                }
            }
        }

        internal bool CheckIfAnyZoneHavingMoreThanMaxSwitchLegs(int maxNumberOfSwlSupportedInZone)
        {
            // Checks the prediction against a limit the caller supplies. Each zone that currently
            // holds a selected assignment is tested with GetNumbeOfSwitchLegInZone. If none is
            // over the limit, a new group spanning more than one control type also has its
            // predicted new zones tested.
            bool isAnyZoneHavingMoreThanMaxSwlCount = false;
            foreach (IGrouping<Zone, FixtureAssignment> fixtureAssignmentsOfZoneMap in this.FixtureAssignmentsToUpdate.GroupBy(fa => ((SwitchLeg)fa.BelridorParent).AssociatedZone))
            {
                if (GetNumbeOfSwitchLegInZone(fixtureAssignmentsOfZoneMap.Key) > maxNumberOfSwlSupportedInZone)
                {
                    isAnyZoneHavingMoreThanMaxSwlCount = true;
                    break;
                }
            }

            FixtureGroup fixtureGroup = this.NewFixtureObject as FixtureGroup;
            if (!isAnyZoneHavingMoreThanMaxSwlCount && fixtureGroup != null && fixtureGroup.ControlTypeToFixtureListMap.Count > 1)
            {
                isAnyZoneHavingMoreThanMaxSwlCount = GetExtraZonesWithSwlCount(fixtureGroup).Values.Any(swlCountList => swlCountList.Any(swlCount => swlCount.Value > maxNumberOfSwlSupportedInZone));
            }
            return isAnyZoneHavingMoreThanMaxSwlCount;
        }

        internal int GetNumbeOfSwitchLegInZone(Zone zone)
        {
            // Predicts how many legs a zone will hold after the change. For a FixtureGroup, group
            // entries count the legs of the control type that reuses this zone, and leg entries
            // count legs for the control type the leg keeps. For a Fixture, no zone or a Timeclock
            // zone gives 0 and a fixture that allows multiple fixtures gives 1. Otherwise the
            // result is the summed count of ungrouped selected assignments in the zone plus the
            // distinct groups among the rest. Example: ungrouped counts 3 and 1 plus two
            // assignments in one group give 5.
            int numberOfSwitchlegInZone = 0;
            FixtureGroup newFixtureGroup = this.NewFixtureObject as FixtureGroup;
            if (newFixtureGroup != null)
            {
                IEnumerable<ReplaceableGroupObjectInfo> replaceableGroupObjInfos = FindReplaceableGroupObjectInfo(zone);
                foreach (ReplaceableGroupObjectInfo replaceableGroupObj in replaceableGroupObjInfos.Where(groupObj => groupObj.ReplacingType == ReplacingType.SwitchLegGroup))
                {
                    SwitchLegGroup firstSwlGroup = replaceableGroupObj.ReplacingObjectInfoMapping.Keys.First() as SwitchLegGroup;
                    if (CheckIfNewFixtureGroupIsNotCompatible(firstSwlGroup, newFixtureGroup))
                    {
                        int groupedObjectCount = (int)replaceableGroupObj.ReplacingObjectInfoMapping.Values.Sum(obj => obj.TotalQuantity);
                        numberOfSwitchlegInZone += AddOrUpdateNumberOfSwlInZone(zone, newFixtureGroup, replaceableGroupObj.ReplacingObjectInfoMapping[firstSwlGroup], firstSwlGroup, groupedObjectCount);
                    }
                    else
                    {
                        foreach (SwitchLegGroup switchLegGroup in replaceableGroupObj.ReplacingObjectInfoMapping.Keys.OfType<SwitchLegGroup>())
                        {
                            int groupedObjectCount = (int)replaceableGroupObj.ReplacingObjectInfoMapping[switchLegGroup].TotalQuantity;
                            numberOfSwitchlegInZone += AddOrUpdateNumberOfSwlInZone(zone, newFixtureGroup, replaceableGroupObj.ReplacingObjectInfoMapping[switchLegGroup], switchLegGroup, groupedObjectCount);
                        }
                    }
                }

                foreach (ReplaceableGroupObjectInfo replaceableGroupObj in replaceableGroupObjInfos.Where(groupObj => groupObj.ReplacingType == ReplacingType.SwitchLeg))
                {
                    List<Fixture> fixtures;
                    // The control type is read from the first item's replaced switch leg. A type
                    // the new group lacks falls back to the group's first non-Timeclock type, as
                    // GetNewControlType does.
                    if (!newFixtureGroup.ControlTypeToFixtureListMap.TryGetValue(((SwitchLeg)replaceableGroupObj.ReplacingObjectInfoMapping.Values.First().ReplacingObject).ControlType, out fixtures))
                    {
                        fixtures = newFixtureGroup.ControlTypeToFixtureListMap.First(map => map.Key != ControlType.TimeClock).Value;
                    }
                    int groupedObjectCount = (int)replaceableGroupObj.ReplacingObjectInfoMapping.Values.Sum(obj => obj.TotalQuantity);
                    numberOfSwitchlegInZone += GetNumberOfCreatedSwlInGroupObject(fixtures, groupedObjectCount);
                }
            }
            else if (NewFixtureObject is Fixture)
            {
                if (zone != null && zone.ControlType != ControlType.TimeClock)
                {
                    if (!((Fixture)NewFixtureObject).CanAllowMultipleFixtures)
                    {
                        IEnumerable<FixtureAssignment> selectedFixtureAssignments = FixtureAssignmentsToUpdate.Where(fa => ((SwitchLeg)fa.BelridorParent).AssociatedZone == zone);
                        numberOfSwitchlegInZone = (int)selectedFixtureAssignments.Where(fa => !fa.AssociatedSwitchLegGroups.Any()).Sum(fa => fa.NumberOfFixtures);
                        numberOfSwitchlegInZone += selectedFixtureAssignments.SelectMany(fa => fa.AssociatedSwitchLegGroups).Distinct().Count();
                    }
                    else
                    {
                        numberOfSwitchlegInZone = 1;
                    }
                }
            }
            else if (NewFixtureObject == null)
            {
                if (zone != null && zone.ControlType != ControlType.TimeClock)
                {
                    // GroupBy yields one group per zone, so for a null NewFixtureObject this is 1
                    // when the zone holds selected legs and 0 otherwise.
                    numberOfSwitchlegInZone = this.ZoneToSwitchLegsMapping.Count(map => map.Key == zone);
                }
            }
            return numberOfSwitchlegInZone;
        }

        private static int AddOrUpdateNumberOfSwlInZone(Zone zone, FixtureGroup newFixtureGroup, ReplacingObjectInfo replaceableObjInfo, SwitchLegGroup firstSwlGroup, int groupedObjects)
        {
            // Returns 0 when the group's mapping does not reuse the zone; otherwise it counts the
            // legs for the control type that reuses it. Both mapping calls read the same unchanged
            // objects, so they agree.
            if (GetNewControlTypeToZoneMapping(newFixtureGroup, firstSwlGroup, replaceableObjInfo).ContainsValue(zone))
            {
                ControlType controlType = GetNewControlTypeToZoneMapping(newFixtureGroup, firstSwlGroup, replaceableObjInfo).First(map => map.Value == zone).Key;
                return GetNumberOfCreatedSwlInGroupObject(newFixtureGroup.ControlTypeToFixtureListMap[controlType], groupedObjects);
            }
            return 0;
        }

        private IEnumerable<ReplaceableGroupObjectInfo> FindReplaceableGroupObjectInfo(Zone zone)
        {
            // The query is deferred, so it reads StampInfoList and the zone lists each time it is
            // enumerated rather than when this method is called.
            return StampInfoList.Where(groupObj => groupObj.ReplacingObjectInfoMapping.Values.Any(obj => obj.ZoneList.Values.Contains(zone)));
        }

        private ReplaceableGroupObjectInfo FindReplaceableGroup(DomainObjectBase obj)
        {
            // Finds the stamping entry that covers a switch leg: one that holds it as a key, holds
            // a group containing it, or holds one of its assignments. First throws when no entry
            // does, and any object that is not a switch leg gives null.
            ReplaceableGroupObjectInfo switchLegGroupInfo = null;
            if (obj.ObjectType == ObjectType.SwitchLeg)
            {
                switchLegGroupInfo = this.StampInfoList.First(groupObj => (groupObj.ReplacingObjectInfoMapping.Keys.Contains(obj) || groupObj.ReplacingObjectInfoMapping.Keys.OfType<SwitchLegGroup>().FirstOrDefault(swlg => swlg.GetAssociatedSwitchLegs().Contains((SwitchLeg)obj)) != null
                                                                                                              || groupObj.ReplacingObjectInfoMapping.Keys.OfType<FixtureAssignment>().FirstOrDefault(fa => fa.BelridorParent.Equals(obj)) != null));
            }

            return switchLegGroupInfo;
        }

        #endregion
    }
}
