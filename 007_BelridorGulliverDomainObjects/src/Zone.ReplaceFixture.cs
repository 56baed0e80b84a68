/*
 * Replaces, counts and regroups the fixtures of one zone of an area. It also keeps area scenes in
 * step when the zone's ancestor area changes, gathers the zone's links, and hands integrity repair
 * to a resolver. The ShouldCreateNew predicates form a chain: graphical objects are grouped into
 * fixture assignments, fixture assignments into switch legs, and each level passes the items that
 * are wholly selected down to the next level. UpdateAssignedFixtureInternal uses the switch-leg
 * check to decide whether the switch legs carrying user-defined fixtures must move into a new zone
 * of the parent area. Fixture quantity changes add or delete whole switch legs, or whole switch
 * leg groups, so that their count matches the requested quantity. Every new zone, switch leg and
 * switch leg group comes from the parent, which is cast to Area, so the zone's BelridorParent must
 * be an Area.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone
    {
        /// <summary>
        /// Assigns all the graphical fixture assignments that shares the fixture logically connected to switchLeg 
        /// </summary>
        /// <param name="fixtureAssignment"></param>
        /// <param name="graphicalFixtureAssignments"></param>
        private void AssignGraphicalFixtureAssignments(FixtureAssignment fixtureAssignment, IEnumerable<GraphicalFixtureAssignment> graphicalFixtureAssignments)
        {
            // The quantity starts from the current NumberOfFixtures and grows by one for each
            // graphical object that is not yet assigned. For example, a quantity of 2 and three
            // objects, one of them already assigned, gives 4.
            uint newFixQty = fixtureAssignment.NumberOfFixtures;
            graphicalFixtureAssignments.ForEach(gfa =>
            {
                // Objects already assigned to this fixture assignment are skipped, so they are not
                // counted again.
                if (!fixtureAssignment.GetAssignedGraphicalObjects().Contains(gfa))
                {
                    fixtureAssignment.AssignItemInternal(gfa);
                    newFixQty++;
                }
            });
            // The property is written once, after all assignments are done.
            fixtureAssignment.SetProperty("NumberOfFixtures", newFixQty);
        }

        /// <summary>
        /// Chooses the overload by whether a destination zone was given, and returns the zone that
        /// the chosen overload returns.
        /// </summary>
        private Zone ReplaceFixtureforFixtureAssignments(DomainObjectBase newFixtureObject, Zone newZoneForSwitchLegsToUpdate, IEnumerable<FixtureAssignment> fixtureAssignments)
        {
            if (newZoneForSwitchLegsToUpdate != null)
            {
                return UpdateAssignedFixtureInternal(fixtureAssignments, newFixtureObject, newZoneForSwitchLegsToUpdate);
            }
            return UpdateAssignedFixtureInternal(fixtureAssignments, newFixtureObject);
        }
        private void UpdateAssignFixtureDirectlyInSameSwl(IEnumerable<FixtureAssignment> fixtureAssignments, DomainObjectBase newFixtureObject)
        {
            // When there are multiple fixtures in same SWL and if any of them is replaced, we need to update the fixture directly instead of creating amother SWL and assigning to that instead
            // related JIRA DEVVIII-405
            foreach (IGrouping<SwitchLeg, FixtureAssignment> switchLegGroup in fixtureAssignments.GroupBy(fa => (SwitchLeg)fa.BelridorParent))
            {
                // The group key is the parent of each fixture assignment, cast to SwitchLeg. The
                // search covers every fixture assignment on that switch leg, not only the grouped
                // ones. If one already holds the new fixture, it becomes the merge target.
                SwitchLegFixtureAssignment sourceFixtureAssignment = switchLegGroup.Key.ObservableFixtureAssignments
                    .FirstOrDefault(fa => fa.AssignedFixture == newFixtureObject) as SwitchLegFixtureAssignment;

                // When none holds the new fixture, the first assignment of the group is retargeted
                // to it and serves as the merge target.
                if (sourceFixtureAssignment == null)
                {
                    sourceFixtureAssignment = switchLegGroup.First() as SwitchLegFixtureAssignment;
                    sourceFixtureAssignment.SetProperty("AssignedFixture", newFixtureObject);
                }
                // Merge FA into first
                foreach (SwitchLegFixtureAssignment fa in switchLegGroup.OfType<SwitchLegFixtureAssignment>())
                {
                    // The other switch-leg fixture assignments of the group are merged into the
                    // target one at a time, and the target is never merged into itself.
                    if (!sourceFixtureAssignment.Equals(fa))
                    {
                        sourceFixtureAssignment.MergeFixtureCircuitInternal(fa);
                    }
                }
            }
        }
        private bool CanFixtureAssignmentsBeUpdated(IEnumerable<FixtureAssignment> fixtureAssignmentsToUpdate)
        {
            // This is a deferred query, so it is evaluated again on each Contains call below.
            IEnumerable<FixtureAssignment> allFixtureAssignmentInZone = GetAssignedSwitchLegs().SelectMany(swl => swl.ObservableFixtureAssignments);

            // If every assignment already belongs to this zone, the method returns true without
            // checking fixture groups.
            if (fixtureAssignmentsToUpdate.Any(fa => !allFixtureAssignmentInZone.Contains(fa)))
            {
                FixtureGroup fixtureGroup = null;
                foreach (FixtureAssignment fixtureAssignment in fixtureAssignmentsToUpdate)
                {
                    // An assignment from outside the zone needs a fixture that belongs to a
                    // fixture group, and that group must equal the first non-null group seen so
                    // far. For example, outside assignments in groups G and then H set the
                    // reference to G and then return false on H.
                    FixtureGroup currentLoopFixtureGroup = fixtureAssignment.AssignedFixture.AssociatedFixtureGroup;
                    // Incase of the fixtureassignment already exists in zone, we need not check the fixture group restrictions also
                    // for all the fixtureassignments passed should all fixture belonging to one fixture group only
                    if (!allFixtureAssignmentInZone.Contains(fixtureAssignment) && (currentLoopFixtureGroup == null || fixtureGroup != null && fixtureGroup != currentLoopFixtureGroup))
                    {
                        return false;
                    }

                    // The reference group is taken from the first assignment that has one, even
                    // one already in the zone, so an outside assignment must also match it.
                    if (currentLoopFixtureGroup != null && fixtureGroup == null)
                    {
                        fixtureGroup = currentLoopFixtureGroup;
                    }
                }
            }

            return true;
        }

        private bool CanFixtureAssignmentsBeUpdated(List<GraphicalDomainObjectBase> graphicalObjectsToUpdate)
        {
            var fixtureAssignments = new List<FixtureAssignment>();
            // The list must hold only GraphicalFixtureAssignment or GraphicalSwitchLegGroup items.
            // Any other type fails the cast. A switch leg group adds all of its fixture
            // assignments.
            graphicalObjectsToUpdate.ForEach(gDO =>
            {
                if (gDO is GraphicalFixtureAssignment)
                {
                    fixtureAssignments.Add(((GraphicalFixtureAssignment)gDO).AssociatedDomainObject);
                }
                else
                {
                    fixtureAssignments.AddRange(((GraphicalSwitchLegGroup)gDO).AssociatedDomainObject.GetAssociatedFixtureAssignments());
                }
            });

            return CanFixtureAssignmentsBeUpdated(fixtureAssignments);

        }
        /// <summary>
        /// Returns the zone that ends up holding the updated user-defined switch legs, which is
        /// either this zone or a new one.
        /// </summary>
        private Zone UpdateAssignedFixtureInternal(IEnumerable<SwitchLeg> switchLegsToUpdate, DomainObjectBase newFixtureObject)
        {
            Zone zone = this;
            // When no split is needed, all the switch legs are updated in place in this zone.
            if (!(ShouldCreateNewZoneWhileReplaceFixture(switchLegsToUpdate, newFixtureObject)))
            {
                UpdateAssignedFixtureInternal(newFixtureObject, switchLegsToUpdate);
            }
            else
            {
                var undefinedFixtureSWLs = new List<SwitchLeg>();
                var userDefinedFixtureSWLs = new List<SwitchLeg>();

                switchLegsToUpdate.ToList().ForEach(swl =>
                {
                    // A switch leg stays here if any of its fixtures is not user-defined. Only
                    // switch legs whose fixtures are all user-defined move to the new zone.
                    if (swl.AssignedFixture.Any(fix => !fix.IsUserDefined))
                    {
                        undefinedFixtureSWLs.Add(swl);
                    }
                    else
                    {
                        userDefinedFixtureSWLs.Add(swl);
                    }
                });

                if (userDefinedFixtureSWLs.Count > 0)
                {
                    // The new zone is created in the parent area, which is cast to Area.
                    zone = ((Area)BelridorParent).AddNewZone();

                    userDefinedFixtureSWLs.ForEach(swl =>
                    {
                        // All the moving switch legs are unassigned from this zone in one pass
                        // before any is assigned to the new zone.
                        UnassignZonable(swl);
                    });

                    userDefinedFixtureSWLs.ForEach(swl =>
                    {
                        zone.AssignZonable(swl);
                    });

                    // The replacement runs on the new zone, against the switch legs that now
                    // belong to it.
                    zone.UpdateAssignedFixtureInternal(newFixtureObject, userDefinedFixtureSWLs);
                }

                if (undefinedFixtureSWLs.Count > 0)
                {
                    // The remaining switch legs are updated in this zone.
                    UpdateAssignedFixtureInternal(newFixtureObject, undefinedFixtureSWLs);
                }
            }
            // When both lists were filled, the caller gets the new zone, although this zone was
            // updated too.
            return zone;
        }

        internal bool ShouldCreateNewZoneWhileReplaceFixture(IEnumerable<SwitchLeg> switchLegsToUpdate, DomainObjectBase newFixtureObject)
        {
            // A new zone is needed only when there is a replacement fixture, only part of the
            // zone's switch legs are updated, and at least one updated fixture is user-defined.
            // For example, updating 2 of 3 switch legs with one user-defined fixture gives true,
            // while updating all 3 gives false.
            if (newFixtureObject != null && (switchLegsToUpdate.Count() < GetAssignedSwitchLegs().Count()))
            {
                return switchLegsToUpdate.SelectMany(swl => swl.AssignedFixture).Any(fix => fix.IsUserDefined);
            }
            return false;
        }

        internal bool ShouldCreateNewSwlWhileReplaceFixture(SwitchLeg switchleg, IEnumerable<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase newFixtureObject)
        {
            // We need to create new SWL when all the FAs of SWL needs to be updated and at least when the fixture isn't compatible
            bool shouldCreateNewSwlWhileReplaceFixture = false;
            // Without a replacement fixture the result is always false.
            if (newFixtureObject != null)
            {
                // Incase of all object of switchleg getting updated only one object will be associated with fixtureassignments
                if (fixtureAssignmentsToUpdate.Count() < switchleg.ObservableFixtureAssignments.Count
                    && fixtureAssignmentsToUpdate.Any(fa => !fa.CanMergeWithFixture(newFixtureObject)))
                {
                    shouldCreateNewSwlWhileReplaceFixture = true;
                }
            }
            return shouldCreateNewSwlWhileReplaceFixture;
        }

        internal bool ShouldCreateNewZoneWhileReplaceFixture(IEnumerable<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase newFixtureObject)
        {
            bool shouldCreateNewZoneWhileReplaceFixture = false;
            // An empty input returns false.
            if (fixtureAssignmentsToUpdate.Any())
            {
                var switchlegsWithUnmodifiedFAs = new List<SwitchLeg>();
                // The assignments are grouped by their parent switch leg, cast to SwitchLeg.
                foreach (IGrouping<SwitchLeg, FixtureAssignment> fixtureAssignmentsGroupedBySwl in fixtureAssignmentsToUpdate.GroupBy(fa => (SwitchLeg)fa.BelridorParent))
                {
                    int fixtureAssignmentCountInCurrentSwlForWhichWeNeedtoCheckTheZoneNeed = fixtureAssignmentsGroupedBySwl.Count();
                    // When every fixture assignment of a switch leg is selected, the switch leg is
                    // collected for the switch-leg-level check at the end.
                    if (fixtureAssignmentsGroupedBySwl.Key.ObservableFixtureAssignments.Count == fixtureAssignmentCountInCurrentSwlForWhichWeNeedtoCheckTheZoneNeed)
                    {
                        switchlegsWithUnmodifiedFAs.Add(fixtureAssignmentsGroupedBySwl.Key);
                    }
                    else if (ShouldCreateNewSwlWhileReplaceFixture(fixtureAssignmentsGroupedBySwl.Key, fixtureAssignmentsGroupedBySwl, newFixtureObject))
                    {
                        // A partial selection that needs a new switch leg forces a new zone only
                        // if one of its fixtures is user-defined. The first such case stops the
                        // loop.
                        if (fixtureAssignmentsGroupedBySwl.Select(fa => fa.AssignedFixture).Any(fix => fix.IsUserDefined))
                        {
                            shouldCreateNewZoneWhileReplaceFixture = true;
                            break;
                        }
                    }
                }
                if (!shouldCreateNewZoneWhileReplaceFixture)
                {
                    // The switch legs that are wholly selected then go through the
                    // switch-leg-level rule.
                    shouldCreateNewZoneWhileReplaceFixture = ShouldCreateNewZoneWhileReplaceFixture(switchlegsWithUnmodifiedFAs, newFixtureObject);
                }
            }
            return shouldCreateNewZoneWhileReplaceFixture;
        }

        internal bool ShouldCreateNewZoneWhileReplaceFixture(IEnumerable<GraphicalDomainObjectBase> graphicalObjects, DomainObjectBase newFixtureObject)
        {
            bool shouldCreateNewZoneWhileReplaceFixture = false;
            // An empty input returns false. Only GraphicalFixtureAssignment items are grouped, and
            // other graphical objects are ignored.
            if (graphicalObjects.Any())
            {
                var fixtureAssignmentsWithUnmodifiedGdOs = new List<FixtureAssignment>();
                foreach (IGrouping<FixtureAssignment, GraphicalFixtureAssignment> gDOsGroupedByDO in graphicalObjects.OfType<GraphicalFixtureAssignment>().GroupBy(g => g.AssociatedDomainObject))
                {
                    // check from the actual FA if all the GDOs need to be updated
                    if ((gDOsGroupedByDO.Key).GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>().All(gdo => gDOsGroupedByDO.Contains(gdo)))
                    {
                        fixtureAssignmentsWithUnmodifiedGdOs.Add(gDOsGroupedByDO.Key);
                    }
                    else if (!gDOsGroupedByDO.Key.CanMergeWithFixture(newFixtureObject))
                    {
                        shouldCreateNewZoneWhileReplaceFixture = true;
                        break;
                    }
                }
                // The short-circuit skips the deeper check once a new zone is already known to be
                // needed.
                shouldCreateNewZoneWhileReplaceFixture = shouldCreateNewZoneWhileReplaceFixture || ShouldCreateNewZoneWhileReplaceFixture(fixtureAssignmentsWithUnmodifiedGdOs, newFixtureObject);
            }
            return shouldCreateNewZoneWhileReplaceFixture;
        }

        public void UpdateFixtureQuantity(DomainObjectBase fixture, uint newFixtureQty)
        {
            // The public entry point builds a command from this zone, the fixture and the
            // quantity, and runs it at once.
            var updateFixtureQuantityCommand = new UpdateFixtureQuantityCommand(this, fixture, newFixtureQty);
            updateFixtureQuantityCommand.Execute();
        }

        internal void UpdateFixtureQuantityInternal(DomainObjectBase fixtureObject, uint newFixtureQuantity)
        {
            // Fixture groups are counted in switch leg groups and single fixtures in switch legs.
            // Any other object type throws an invalid-argument exception.
            switch (fixtureObject.ObjectType)
            {
                case ObjectType.FixtureGroup:
                    FixtureGroup fixtureGroup = (FixtureGroup)fixtureObject;
                    // The current quantity of a group is the number of this zone's switch leg
                    // groups tied to that fixture group.
                    IEnumerable<SwitchLegGroup> associatedSwitchLegGroups = GetAssignedSwitchLegGroups().Where(swlg => swlg.AssociatedFixtureGroup.Equals(fixtureGroup));
                    if (fixtureGroup.FixtureGroupType == FixtureGroupType.Smart)
                    {
                        UpdateSmartSwitchLegGroupFixtureQuantity(fixtureGroup, newFixtureQuantity, associatedSwitchLegGroups);
                    }
                    else
                    {
                        UpdateNonSmartOrMixedSwitchLegGroupFixtureQuantity(fixtureGroup, newFixtureQuantity, associatedSwitchLegGroups);
                    }
                    break;
                case ObjectType.FactoryFixture:
                case ObjectType.FullyCustomFixture:
                case ObjectType.RelayFixture:
                case ObjectType.PartiallyCustomFixture:
                case ObjectType.IlluminatedPushButtonFixture:
                case ObjectType.NetworkLightFixture:
                case ObjectType.RowSwitchFixture:
                    Fixture fixture = (Fixture)fixtureObject;
                    IEnumerable<SwitchLeg> fixtureBasedSwitchLegs = null;
                    // A user-defined fixture counts the switch legs that hold it. Other fixtures
                    // count, as one pool, every switch leg whose first fixture is not user-defined
                    // and whose load type matches. Reading the first fixture assignment requires
                    // each switch leg to have at least one.
                    if (fixture.IsUserDefined)
                    {
                        fixtureBasedSwitchLegs = GetAssignedSwitchLegs().Where(swl => swl.ObservableFixtureAssignments.Any(fa => fa.AssignedFixture.Equals(fixture)));
                    }
                    else
                    {
                        fixtureBasedSwitchLegs = GetAssignedSwitchLegs().Where(swl => !swl.ObservableFixtureAssignments[0].AssignedFixture.IsUserDefined && swl.LoadType == fixture.LoadType);
                    }
                    if (fixtureBasedSwitchLegs != null)
                    {
                        // Modify the fixture quantity only if all the assigned switchlegs allow single fixture only
                        // This will never be false in our current case, still we need the check for future checks
                        if (fixtureBasedSwitchLegs.All(swl => swl.CanAllowSingleFixtureOnly))
                        {
                            // Each switch leg holds a single fixture, so the current quantity is
                            // the number of switch legs.
                            int fixtureBasedSwitchLegQty = fixtureBasedSwitchLegs.Count();
                            // To grow, the method adds the missing number of switch legs, so 2
                            // switch legs and a quantity of 5 add 3. To shrink, it keeps the first
                            // newFixtureQuantity switch legs and deletes the rest, so 5 switch
                            // legs and a quantity of 2 delete indexes 2 to 4. The list is copied
                            // with ToList before deleting, because deletion changes the set that
                            // the query reads.
                            if (newFixtureQuantity > fixtureBasedSwitchLegQty)
                            {
                                // Add new switchlegs if the new fixture quantity is bigger
                                for (int i = 0; i < newFixtureQuantity - fixtureBasedSwitchLegQty; i++)
                                {
                                    // Each new switch leg is created in the parent area and
                                    // assigned to this zone with the fixture's load type.
                                    SwitchLeg newSwl = ((Area)BelridorParent).AddNewSwitchLegAndAssign(this,
                                        fixture.LoadType,
                                        true);

                                    if (fixture != null && fixture.IsUserDefined)
                                    {
                                        // Only user-defined fixtures are set on the new switch
                                        // leg's first fixture assignment. Other fixtures keep
                                        // whatever the new switch leg starts with.
                                        newSwl.ObservableFixtureAssignments[0].SetProperty("AssignedFixture", fixture);
                                    }
                                }
                            }
                            else if (newFixtureQuantity < fixtureBasedSwitchLegQty)
                            {
                                // Delete all the extra switchlegs
                                fixtureBasedSwitchLegs.SkipWhile((switchLeg, index) => index < newFixtureQuantity).ToList().ForEach(switchLeg => switchLeg.Delete());
                            }
                        }
                    }
                    break;

                default:
                    // The exception names this type as its context.
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentsException, typeof(Zone).ToString());
            }
        }

        private void UpdateSmartSwitchLegGroupFixtureQuantity(FixtureGroup fixtureGroup, uint newFixtureQuantity, IEnumerable<SwitchLegGroup> associatedSwitchLegGroups)
        {
            var associatedSwitchLegGroupsQty = associatedSwitchLegGroups.Count();
            // The load type comes from the group's first fixture, so the group must hold at least
            // one fixture.
            LoadType loadType = fixtureGroup.GetAssignedFixtures().First().LoadType;
            if (newFixtureQuantity > associatedSwitchLegGroupsQty)
            {
                // Each missing unit gets one new switch leg in this zone, and the fixture group is
                // assigned to it through that switch leg's first fixture assignment.
                for (int i = 0; i < newFixtureQuantity - associatedSwitchLegGroupsQty; i++)
                {
                    SwitchLeg newSwl = ((Area)BelridorParent).AddNewSwitchLegAndAssign(this,
                            loadType,
                            true);
                    newSwl.AssignFixtureGroup(fixtureGroup, newSwl.ObservableFixtureAssignments[0]);
                }
            }
            else if (newFixtureQuantity < associatedSwitchLegGroupsQty)
            {
                // Groups past the first newFixtureQuantity are removed by deleting all of their
                // switch legs. The lists are copied before deleting.
                associatedSwitchLegGroups.SkipWhile((swlg, index) => index < newFixtureQuantity).ToList().ForEach(swlg =>
                {
                    swlg.GetAssociatedSwitchLegs().ToList().ForEach(swl => swl.Delete());
                }
                );
            }
        }

        private void UpdateNonSmartOrMixedSwitchLegGroupFixtureQuantity(FixtureGroup fixtureGroup, uint newFixtureQuantity, IEnumerable<SwitchLegGroup> associatedSwitchLegGroups)
        {
            int associatedSwitchLegGroupsQty = associatedSwitchLegGroups.Count();
            // The template assignments come from the first associated switch leg group, so the
            // zone must already hold one. They are filtered to fixtures of this fixture group. The
            // query is deferred and is read again on each pass of the loop below.
            IEnumerable<FixtureAssignment> fixtureAssignments = associatedSwitchLegGroups.First().GetAssociatedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).Where(fa => fa.AssignedFixture.AssociatedFixtureGroup == fixtureGroup);

            if (newFixtureQuantity > associatedSwitchLegGroupsQty)
            {
                for (int i = 0; i < newFixtureQuantity - associatedSwitchLegGroupsQty; i++)
                {
                    // Each missing unit adds one whole switch leg group that mirrors the template
                    // assignments.
                    AddNewSwitchLegGroupOnFixtureQuantityUpdate(fixtureAssignments, fixtureGroup);
                }
            }
            else if (newFixtureQuantity < associatedSwitchLegGroupsQty)
            {
                // Each extra group is removed together with its switch legs, while the first
                // newFixtureQuantity groups are kept.
                associatedSwitchLegGroups.SkipWhile((swlg, index) => index < newFixtureQuantity).ToList().ForEach(swlg => swlg.DeleteSwitchLegGroupAndAssociatedSwitchLegs());
            }
        }

        private void AddNewSwitchLegGroupOnFixtureQuantityUpdate(IEnumerable<FixtureAssignment> fixtureAssignments, FixtureGroup fixtureGroup)
        {
            // Builds a single new switch leg group from the template assignments.
            var currentArea = ((Area)BelridorParent);
            var newSwlg = currentArea.AddNewSwitchLegGroup();
            foreach (var currentFixtureAssignment in fixtureAssignments)
            {
                // A smart-load fixture gets a fresh switch leg in the same zone as the template's
                // switch leg, with the same load type.
                if (currentFixtureAssignment.AssignedFixture.IsSmartLoadFixture)
                {
                    var currentFixtureAssignmentSwl = (SwitchLeg)currentFixtureAssignment.BelridorParent;
                    var newSwl = currentArea.AddNewSwitchLegAndAssign(currentFixtureAssignmentSwl.AssociatedZone,
                                                                        currentFixtureAssignment.AssignedFixture.LoadType,
                                                                        true);
                    newSwlg.AssignSwitchLeg(newSwl);
                }
                else
                {
                    var swl = (SwitchLeg)currentFixtureAssignment.BelridorParent;
                    // A non-smart fixture shares its existing switch leg. That switch leg's
                    // fixture count rises by one, and the switch leg is also assigned to the new
                    // group.
                    currentFixtureAssignment.SetProperty("NumberOfFixtures", currentFixtureAssignment.NumberOfFixtures + 1);
                    newSwlg.AssignSwitchLeg(swl);
                }
            }
            // The fixture group is set only after all the switch legs are assigned.
            newSwlg.SetProperty("AssociatedFixtureGroup", fixtureGroup);
        }

        /// <summary>
        /// Gets Links assigned to it or it's children
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            List<Link> links = [];
            // Each zone control UI contributes every link of its parent device, which is cast to
            // DomainDeviceBase, and not only the links of the UI itself.
            links.AddRange(GetAllAssignedZoneControlUIs().SelectMany(zCUI => ((DomainDeviceBase)zCUI.BelridorParent).GetLinksAssignedTo()));
            links.AddRange(GetAssignedSwitchLegs().SelectMany(swlg => swlg.GetLinksAssignedTo()));
            // Distinct removes links reached through both paths.
            return links.Distinct();
        }

        internal void OnAncestorAreaUpdated(Area oldParentArea, Area newParentArea)
        {
            // Only zones whose control type is one of the area-scene control types are moved
            // between area scenes.
            if (Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes().Contains(AssignmentControlType))
            {
                if (oldParentArea.SceneController != null)
                {
                    // The zone is removed from the old area's scenes only if that area has a scene
                    // controller.
                    oldParentArea.SceneController.RemoveAssignableObjectFromScenes(this);
                }
                if (newParentArea.SceneController != null)
                {
                    // Companion Scene is not Added for Occupancy in above scenario to avoid Duplicate reporting in CI Report
                    // Also the Association already exists in Kaskada, hence Assignment generation will skip self assignment
                    // Hence this check is applied. Check DEVVII-4420 for details
                    if (this.AssignmentControlType != ControlType.Occupancy
                        || ObjectType == ObjectType.TimeclockOccupancy)
                    {
                        // Removal has no control-type exclusion, so an Occupancy zone leaves the
                        // old area's scenes but joins the new area's scenes only when the object
                        // type is TimeclockOccupancy.
                        newParentArea.SceneController.AddZoneToScenes(this);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the Zone integrity and attempts to fix it
        /// </summary>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // The association resolver does the check and repair and returns the issues it found.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }
    }
}
