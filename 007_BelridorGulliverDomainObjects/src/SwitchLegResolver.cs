/*
 * Carries the switch legs and zones of one source area into its mapped target area: a target item
 * is reused when it matches, and built otherwise, and fixtures and fixture groups are resolved the
 * same way along the path. Resolve is the entry point; it finds the target area through the shared
 * cache, runs the zone pass and then a pass over all the area's switch legs. Every lookup asks the
 * cache first and otherwise searches only target items that are not yet the target of any mapping,
 * so a target item is not claimed twice. Each match or creation is written back to the cache,
 * which later steps and other resolvers on the same source provider read. Finding a fixture or
 * fixture group can also change it, updating its ballast model or controller model.
 */
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Works on one source area per Resolve call. All of its state lives in the two providers and
    /// the shared cache, so the order of calls across areas only matters through what the cache
    /// already holds.
    /// </summary>
    [BelridorLogging]
    public class SwitchLegResolver : IResolver
    {
        /// <summary>
        /// Source-side provider that supplies DTOs for the lighting zones, switch legs, fixture
        /// lists and switch-leg-group members that the methods below walk.
        /// </summary>
        private ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;

        /// <summary>
        /// Target-side provider used to fetch live domain objects (areas, zones, switch legs,
        /// graphical sheets) by object type and the target id found in the cache.
        /// </summary>
        private IQuantumDomainObjectProvider targetProvider;

        /// <summary>
        /// Source-to-target id map keyed by object type. The constructor takes it from the
        /// singleton manager by the source provider's Guid, so every resolver built on the same
        /// source provider reads and writes the same mappings.
        /// </summary>
        private AsBuiltCache cache;

        /// <summary>
        /// Shared logger for this type. Here it only records PreValidationException failures, which
        /// are logged and then swallowed so that the remaining items still get resolved.
        /// </summary>
        private static ILogger<SwitchLegResolver> Log
        {
            get
            {
                return BelridorLogging<SwitchLegResolver>.Log;
            }
        }

        /// <summary>
        /// Both arguments must implement the specific provider interfaces; a direct cast throws
        /// InvalidCastException otherwise, so a wrong provider fails at construction rather than
        /// mid-resolve.
        /// </summary>
        public SwitchLegResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            this.ldPlusDomainObjectProvider = (ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;
            // The cache is chosen by the source provider's Guid, so two resolvers over the same
            // source share one set of mappings.
            cache = Singleton<AsBuiltCacheManager>.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }

        public void Resolve(uint sourceParentID)
        {
            // The source area must already have been mapped by an earlier step. A target id of 0
            // means no mapping, and then the area is skipped entirely.
            uint targetID = cache.GetTargetID(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area, sourceParentID);
            if (targetID > 0)
            {
                Area targetArea = (Area)this.targetProvider.FetchDomainObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area, targetID);
                // Zones go first. Switch legs created or matched inside the zone pass are cached
                // there, so when the second pass meets them again it finds them through the cache
                // instead of creating a second copy.
                this.PreserveConnectedZones(sourceParentID, targetArea);
                this.PreserveSwitchLegs(sourceParentID, targetArea);
            }
        }

        private void PreserveConnectedZones(uint sourceParentID, Area targetArea)
        {
            // Source zones of the given area, each carrying the switch legs that belong to it.
            List<ZoneDTO> txZones = ldPlusDomainObjectProvider.GetLightingZones(sourceParentID);
            foreach (ZoneDTO sourceZone in txZones)
            {
                // IsStandAlone is passed as canAddZone, so a missing zone is only created for
                // standalone source zones; any other zone is only matched against what already
                // exists in the target.
                Zone targetZone = CreateZoneIfNotPresentInTargetArea(targetArea, sourceZone, sourceZone.IsStandAlone);
                if (targetZone != null)
                {
                    // Switch legs of the zone are resolved with the matched zone passed in, so new
                    // switch legs are placed in it.
                    PreserveSwitchLegsOfMatchedZone(targetArea, sourceZone, targetZone);

                    // A target zone left with no zonables after its switch legs were processed is
                    // deleted. This includes a zone created just above when none of its switch
                    // legs could be matched or created.
                    if (targetZone.GetAssignedZonables().Count == 0)
                    {
                        targetZone.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the target zone for a source zone and creates one only when canAddZone is true and
        /// either nothing matched or isCreateNewZone forces a new zone. It returns the matched or
        /// created zone, or null when there is no match and creation is not allowed. Whatever it
        /// returns that is not null is recorded in the cache against the source zone id.
        /// </summary>
        private Zone CreateZoneIfNotPresentInTargetArea(Area targetArea, ZoneDTO zone, bool canAddZone, bool isCreateNewZone = false)
        {
            Zone targetZone = GetMatchingZoneInTargetArea(zone, targetArea);
            if ((isCreateNewZone || targetZone == null) && canAddZone)
            {
                try
                {
                    string newZoneName = zone.Name;
                    // If the area already has a zone with the source name, the area picks a
                    // default name instead, so the new zone does not duplicate an existing name.
                    // For example, a source "Lobby" in an area that already has a "Lobby" yields a
                    // zone with a generated name.
                    if (targetArea.GetZones().FirstOrDefault(z => z.Name == zone.Name) != null)
                    {
                        targetZone = targetArea.AddNewZone();
                    }
                    else
                    {
                        targetZone = targetArea.AddNewZone(newZoneName);
                    }

                    // Settings are copied right after creation, while the zone is still empty.
                    CopyZoneProperty(zone, targetZone);
                }
                catch (PreValidationException ex)
                {
                    Log.LogError(ex);
                }
            }

            if (targetZone != null)
            {
                // Matched zones are recorded as well as created ones, so later lookups for this
                // source zone take the cache path.
                cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Zone, zone.Id, targetZone.Id);
            }

            return targetZone;
        }

        /// <summary>
        /// Second pass over every switch leg of the source area. Those already mapped in the zone
        /// pass return from the cache and only go through the cache bookkeeping again.
        /// </summary>
        private void PreserveSwitchLegs(uint sourceParentID, Area targetArea)
        {
            List<SwitchLegDTO> switchlegsInLD = ldPlusDomainObjectProvider.GetLightingSwitchLegs(sourceParentID);
            foreach (SwitchLegDTO switchLeg in switchlegsInLD)
            {
                CreateSwitchLegIfNotPresentInTargetArea(targetArea, switchLeg);
            }
        }

        /// <summary>
        /// Resolves each switch leg listed under a source zone, passing the target zone so that
        /// newly created switch legs are put into it.
        /// </summary>
        private void PreserveSwitchLegsOfMatchedZone(Area targetArea, ZoneDTO zone, Zone matchedZoneInTarget)
        {
            foreach (SwitchLegDTO switchLegDTO in zone.SwitchLegs)
            {
                CreateSwitchLegIfNotPresentInTargetArea(targetArea, switchLegDTO, matchedZoneInTarget);
            }
        }

        /// <summary>
        /// Reuses a matching target switch leg, or builds one when the source has no zonable
        /// controller or its communications master device is standalone; any other unmatched switch
        /// leg is left unresolved and uncached. A built switch leg gets a zone, the source
        /// settings, one fixture assignment per source assignment with fixtures, drawing positions
        /// and emergency flags. Every switch leg found or built then has its device mappings and
        /// remaining fixture assignments recorded.
        /// </summary>
        private void CreateSwitchLegIfNotPresentInTargetArea(Area targetArea, SwitchLegDTO sourceSwitchLeg, Zone matchedZoneInTarget = null)
        {
            SwitchLeg targetSwitchLeg = GetMatchingSwitchLegInTargetArea(sourceSwitchLeg, targetArea);
            // Tells AddFixtureAssignmentsInCache that the assignments were already populated here,
            // so it must not copy their properties or emergency flags a second time.
            bool isNewlyCreated = false;
            if (targetSwitchLeg == null)
            {
                if (!sourceSwitchLeg.HasZonableControllerAssignedTo || sourceSwitchLeg.IsCommunicationsMasterDeviceStandAlone)
                {
                    try
                    {
                        isNewlyCreated = true;
                        // The name comes from GetNextAvailableNameInList, seeded with the source
                        // name, so it does not collide with a name already used in the area.
                        targetSwitchLeg = targetArea.AddNewSwitchLeg(targetArea.GetNextAvailableNameInList(sourceSwitchLeg.ObjectType, sourceSwitchLeg.Name), sourceSwitchLeg.LoadType, true);
                        // IsStairwellLoad is passed as isCreateNewZone, so a stairwell load always
                        // gets a fresh zone instead of joining the matched zone.
                        CreateOrAssignZone(targetArea, sourceSwitchLeg, matchedZoneInTarget, targetSwitchLeg, sourceSwitchLeg.IsStairwellLoad);

                        CopySwitchLegProperties(targetSwitchLeg, sourceSwitchLeg);

                        // The new switch leg already has one fixture assignment. The source
                        // assignment with SortOrder 0 reuses it and every other one adds a new
                        // one. For example, source sort orders 0, 1 and 2 reuse the first
                        // assignment and add two more.
                        foreach (FixtureAssignmentDTO sourceFixtureAssignment in sourceSwitchLeg.FixtureAssignmentsDTOs)
                        {
                            FixtureAssignment targetFixtureAssignment = targetSwitchLeg.GetFixtureAssignments().First();
                            if (sourceFixtureAssignment.SortOrder > 0)
                            {
                                targetFixtureAssignment = targetSwitchLeg.AddNewFixtureAssignment();
                            }

                            FixtureDTO sourceFixture = sourceFixtureAssignment.Fixture;
                            // Only user-defined fixtures are resolved to a separate target fixture
                            // or group. A standard fixture keeps the one its assignment was
                            // created with, and CopyFixtureAssignmentProperty below copies the
                            // source fixture's settings onto it.
                            if (sourceFixture.IsUserDefined)
                            {
                                FixtureGroupDTO sourceFixtureGroup = sourceFixture.FixtureGroup;
                                if (sourceFixtureGroup != null)
                                {
                                    // The match comes first, then a new group built from the
                                    // source group's fixture list. Either way the group is cached
                                    // against the source group.
                                    FixtureGroup matchedFixtureGroup = GetMatchingFixtureGroupInTarget(sourceFixtureGroup);

                                    if (matchedFixtureGroup == null)
                                    {
                                        matchedFixtureGroup = CreateMatchingFixtureGroup(sourceFixtureGroup.Id);
                                    }

                                    // Assigning the group creates a switch-leg group on the target
                                    // side, whose members are mapped on the next line.
                                    targetSwitchLeg.AssignFixtureGroup(matchedFixtureGroup, targetFixtureAssignment);
                                    // Maps every switch leg, fixture assignment and zone of that
                                    // switch-leg group to the source group's items.
                                    // FirstSwitchLegGroupId must have a value here, because .Value
                                    // throws otherwise.
                                    AddObjectsInCacheCreatedFromSwitchLegGroup(sourceSwitchLeg.FirstSwitchLegGroupId.Value, targetSwitchLeg.GetAssociatedSwitchLegGroups().First());
                                }
                                else
                                {
                                    // A user-defined fixture outside any group is matched among
                                    // unclaimed target fixtures, or created with the source's
                                    // settings.
                                    Fixture fixture = ResolveFixture(sourceFixture);
                                    targetFixtureAssignment.SetProperty(nameof(FixtureAssignment.AssignedFixture), fixture);
                                }
                            }

                            // Recording the assignment here makes AddFixtureAssignmentsInCache
                            // skip it, since that method only handles source assignments not yet
                            // present as a source id.
                            cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.FixtureAssignment, sourceFixtureAssignment.Id, targetFixtureAssignment.Id);
                            CopyGraphicalData(sourceFixtureAssignment, targetFixtureAssignment);

                            CopyFixtureAssignmentProperty(sourceFixtureAssignment, targetFixtureAssignment);
                            // Emergency flags come last because they override the per-graphic
                            // emergency state that the property copies may have set.
                            CopyIsEmergencyIfNeeded(sourceSwitchLeg, sourceFixtureAssignment, targetFixtureAssignment);
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        Log.LogError(ex);
                    }
                }
            }

            // Runs for both matched and newly created switch legs, so the bookkeeping below covers
            // every switch leg that has a target.
            if (targetSwitchLeg != null)
            {
                cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SwitchLeg, sourceSwitchLeg.Id, targetSwitchLeg.Id);
                // Assignments not mapped yet are paired here. For a matched existing switch leg
                // this is also where their emergency flags and, in the converted-load case,
                // properties and drawings are copied.
                AddFixtureAssignmentsInCache(sourceSwitchLeg, targetSwitchLeg, isNewlyCreated);

                // An integrated-control switch leg maps the source's communications master device
                // and its link node to the device and link node behind the target's zonable
                // controller. Both source ids must have values.
                if (targetSwitchLeg.IsIntegratedControlSwitchleg)
                {
                    cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.CommunicationsMasterDevice, sourceSwitchLeg.CommunicationsMasterDeviceId.Value, targetSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.Id);
                    cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.LinkNode, sourceSwitchLeg.LinkNodeToCommunicationsMasterDeviceId.Value, targetSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.LinkNodeToCommunicationsMasterDevice.Id);
                }
                else if (targetSwitchLeg.IsAssignedToLink && sourceSwitchLeg.IsAssignedToLink)
                {
                    cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.CommunicationsMasterDevice, sourceSwitchLeg.BallastDTO.Id, targetSwitchLeg.ZonableControllerAssignedTo.BelridorParent.Id);
                    cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.LinkSystem, sourceSwitchLeg.BallastDTO.ParentId, targetSwitchLeg.ZonableControllerAssignedTo.BelridorParent.BelridorParent.Id);
                    cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.LinkNode, sourceSwitchLeg.BallastDTO.LinkNodeId, targetSwitchLeg.SwitchLegControllerAssignedTo.GetCorrespondingBallastLinkNode().Id);
                }
            }
        }

        /// <summary>
        /// Puts a target switch leg into a zone. A supplied matched zone is used unless
        /// isCreateNewZone is true. Otherwise the source switch leg's own zone is matched or
        /// created, but only when its load type supports zoning; a load type without zoning is left
        /// with no zone.
        /// </summary>
        private void CreateOrAssignZone(Area targetArea, SwitchLegDTO switchLeg, Zone matchedZoneInTarget, SwitchLeg matchedSwlInTarget, bool isCreateNewZone = false)
        {
            if (!isCreateNewZone && matchedZoneInTarget != null)
            {
                // The comparison avoids assigning a switch leg again to the zone it already
                // belongs to.
                if (matchedSwlInTarget.AssociatedZone != matchedZoneInTarget)
                {
                    matchedZoneInTarget.AssignZonable(matchedSwlInTarget);
                }
            }
            else
            {
                if (switchLeg.LoadType.DoesLoadTypeSupportZoning())
                {
                    // canAddZone is always true here, so creation is allowed whatever the source
                    // zone's standalone flag is. With isCreateNewZone a new zone is made even when
                    // a match exists.
                    var targetZone = CreateZoneIfNotPresentInTargetArea(targetArea, switchLeg.AssociatedZone, true, isCreateNewZone);

                    if (matchedSwlInTarget.AssociatedZone != targetZone)
                    {
                        targetZone.AssignZonable(matchedSwlInTarget);
                    }
                }
            }
        }

        /// <summary>
        /// The cache comes first. Otherwise the result is the first unclaimed non-shade, non-HVAC,
        /// non-receptacle zone with the same name or the same zone number, and the same control
        /// type. For example, source "Lobby" number 3 matches an unclaimed target "Hall" number 3
        /// of equal control type.
        /// </summary>
        private Zone GetMatchingZoneInTargetArea(ZoneDTO zone, Area targetArea)
        {
            uint targetZoneId = cache.GetTargetID(zone.ObjectType, zone.Id);
            Zone matchedzone;
            if (targetZoneId > 0)
            {
                matchedzone = (Zone)targetProvider.FetchDomainObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Zone, targetZoneId);
            }
            else
            {
                // Excluding every id that is already the target of a zone mapping keeps one target
                // zone from being paired with two source zones through this search.
                matchedzone = targetArea.GetNonShadeNonHVACZones().Where(z => !z.LoadType.IsReceptacleLoad() && !cache.GetAllTargetIds(z.ObjectType).Contains(z.Id)).
                                                FirstOrDefault(z => (z.Name == zone.Name || z.ZoneNumber == zone.ZoneNumber) && z.ControlType == zone.ControlType);
            }
            return matchedzone;
        }

        /// <summary>
        /// Same two-step lookup as for zones: a cached target id first, else the first unclaimed
        /// non-shade, non-HVAC, non-receptacle switch leg that MatchSwitchLeg accepts.
        /// </summary>
        private SwitchLeg GetMatchingSwitchLegInTargetArea(SwitchLegDTO switchLeg, Area targetArea)
        {
            uint targetSwitchLegId = cache.GetTargetID(switchLeg.ObjectType, switchLeg.Id);
            SwitchLeg matchedSwitchLeg = null;

            if (targetSwitchLegId > 0)
            {
                matchedSwitchLeg = (SwitchLeg)targetProvider.FetchDomainObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SwitchLeg, targetSwitchLegId);
            }
            else
            {
                matchedSwitchLeg = targetArea.GetNonShadeNonHVACSwitchLegs().Where(swl => !swl.LoadType.IsReceptacleLoad()
                                                                                    && !cache.GetAllTargetIds(swl.ObjectType).Contains(swl.Id)).
                                                                            FirstOrDefault(swl => MatchSwitchLeg(swl, switchLeg));
            }
            return matchedSwitchLeg;
        }

        /// <summary>
        /// Decides whether a target switch leg stands for a source one. The name must match, or any
        /// drawing position must be equal. Load type and voltage must then match, and then the
        /// fixtures must correspond. A source with no assigned fixtures is decided by the first two
        /// checks alone.
        /// </summary>
        private bool MatchSwitchLeg(SwitchLeg targetSwitchLeg, SwitchLegDTO sourceSwitchLeg)
        {
            bool isMatch = targetSwitchLeg.Name == sourceSwitchLeg.Name;
            if (!isMatch)
            {
                // Assumes every graphical object's drawing data is a SinglePointData; the cast
                // throws for any other type. The projection is lazy and is evaluated again for
                // each source object.
                IEnumerable<SinglePointData> draDatas = targetSwitchLeg.GetAssignedGraphicalObjects().Select(gdo => (SinglePointData)((IGraphicalDomainObject)gdo).GetDrawingData());
                foreach (GraphicalDomainObjectBaseDTO sourceGDO in sourceSwitchLeg.GraphicalObjects)
                {
                    // One equal point is enough to treat differently named switch legs as the same
                    // one.
                    if (draDatas.Any(d => d.IsValueEqualTo((SinglePointData)sourceGDO.DrawingData)))
                    {
                        isMatch = true;
                        break;
                    }
                }
            }
            // Even a name or position match fails when load type or voltage differ.
            isMatch &= targetSwitchLeg.LoadType == sourceSwitchLeg.LoadType && targetSwitchLeg.Voltage == sourceSwitchLeg.Voltage;

            if (isMatch)
            {
                // With exactly one source fixture, the target must also have exactly one, and the
                // two must pass MatchFixtureOfSwitchLeg.
                if (sourceSwitchLeg.AssignedFixtures.Count == 1)
                {
                    FixtureDTO sourceFixture = sourceSwitchLeg.AssignedFixtures[0];
                    Fixture targetFixture = targetSwitchLeg.AssignedFixture[0];

                    isMatch = targetSwitchLeg.AssignedFixture.Count == 1 && MatchFixtureOfSwitchLeg(sourceFixture, targetFixture);
                }
                else if (sourceSwitchLeg.AssignedFixtures.Count > 1)
                {
                    // With several source fixtures, the counts must be equal, and every target
                    // fixture must match some source fixture. The exception is a target with a
                    // single fixture in the converted-load case, which matches regardless of
                    // count. Example: 3 source fixtures against 3 target fixtures runs the
                    // per-fixture check, while 3 against 1 converted fixture is accepted.
                    isMatch = (sourceSwitchLeg.AssignedFixtures.Count == targetSwitchLeg.AssignedFixture.Count);

                    if (targetSwitchLeg.AssignedFixture.Count == 1 && IsMultiFixtureCircuitLoadConvertedToUndefinedFixtureLoad(targetSwitchLeg.GetFixtureAssignments()[0], sourceSwitchLeg))
                    {
                        isMatch = true;
                    }
                    else if (isMatch)
                    {
                        isMatch = targetSwitchLeg.AssignedFixture.All(tf => sourceSwitchLeg.AssignedFixtures.Any(sf => MatchFixtureOfSwitchLeg(sf, tf)));
                    }
                }
            }
            return isMatch;
        }

        /// <summary>
        /// Compares one fixture pair under three rules: by group, by user-defined fixture, or by
        /// standard attributes. The first two go through the lookups below, which write to the
        /// cache and can change the target group or fixture, so calling this is not free of
        /// effects.
        /// </summary>
        private bool MatchFixtureOfSwitchLeg(FixtureDTO sourceFixture, Fixture targetFixture)
        {
            bool isMatch = false;
            if (sourceFixture.FixtureGroup != null)
            {
                // Grouped source fixture: the target fixture must belong to exactly the group that
                // the source group resolves to.
                isMatch = targetFixture.AssociatedFixtureGroup != null && targetFixture.AssociatedFixtureGroup == GetMatchingFixtureGroupInTarget(sourceFixture.FixtureGroup);
            }
            else if (sourceFixture.IsUserDefined)
            {
                // User-defined source fixture: the target must be user-defined and be the very
                // fixture that the source resolves to.
                isMatch = targetFixture.IsUserDefined && targetFixture == GetMatchingFixtureInTarget(sourceFixture);
            }
            else
            {
                // Standard fixture: both must be non-user-defined with equal load type and
                // wattage. Ballast ids are compared only when the target is a lighting fixture
                // with ballast info whose model has a driver limit, and the source ballast id is
                // not in the reverse-migration mapping; in every other case the ballast does not
                // matter.
                isMatch = !targetFixture.IsUserDefined && targetFixture.LoadType == sourceFixture.LoadType && targetFixture.FixtureWattage == sourceFixture.FixtureWattage && ((targetFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Lighting && targetFixture.BallastInfo != null
                         && !Singleton<ReverseMigrationManager>.Instance.IsModelInfoExistsInMapping(sourceFixture.BallastInfoId.Value) && targetFixture.BallastInfo.BallastInfo.HasDriverLimit) ? targetFixture.BallastInfo.Id == sourceFixture.BallastInfoId.Value : true);

                if (isMatch)
                {
                    // A matching standard fixture may take the source ballast model, as in the
                    // rules of UpdateFixtureBallastInfo.
                    UpdateFixtureBallastInfo(sourceFixture, targetFixture);
                }
            }

            return isMatch;
        }

        /// <summary>
        /// Resolves a user-defined source fixture to a target fixture outside any group. It returns
        /// the cached target when there is one. Otherwise it filters unclaimed project fixtures by
        /// type, load type, voltage, wattage and the ballast rule, picks one by name, and then
        /// checks the integrated controller. It returns null when nothing fits.
        /// </summary>
        private Fixture GetMatchingFixtureInTarget(FixtureDTO sourceFixture)
        {
            Fixture targetFixture = null;
            uint targetFixtureId = cache.GetTargetID(sourceFixture.ObjectType, sourceFixture.Id);

            if (targetFixtureId != 0)
            {
                // The cached id is looked up among all project fixtures, not just those of the
                // current area.
                targetFixture = Project.Fetch().ObservableFixtures.FirstOrDefault(f => f.Id == targetFixtureId);
            }
            else
            {
                IEnumerable<Fixture> fixturesInTarget = Project.Fetch().ObservableFixtures.Where(f =>
                f.AssociatedFixtureGroup == null &&
                f.ObjectType == sourceFixture.ObjectType &&
                !cache.GetAllTargetIds(f.ObjectType).Contains(f.Id) &&
                f.LoadType == sourceFixture.LoadType &&
                f.Voltage == sourceFixture.Voltage &&
                f.FixtureWattage == sourceFixture.FixtureWattage &&
                ((f.CurrentLoadTypePropertiesType.IsLighting() && f.BallastInfo != null
                 && !Singleton<ReverseMigrationManager>.Instance.IsModelInfoExistsInMapping(sourceFixture.BallastInfoId.Value) && f.BallastInfo.BallastInfo.HasDriverLimit) ? f.BallastInfo.Id == sourceFixture.BallastInfoId.Value : true));

                // Choosing among the candidates by the source name is left to the shared as-built
                // helper.
                targetFixture = AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt(sourceFixture.Name, fixturesInTarget);
                // A source with an integrated controller needs a target with the same controller
                // model. A target with no controller is upgraded only when
                // IsIntegratedControllerDroppedInMigration holds and every switch leg using the
                // fixture supports that controller; in any other case the candidate is dropped.
                if (targetFixture != null && sourceFixture.FixtureControllerModelInfoId != null)
                {
                    bool hasSameController = targetFixture.FixtureControllerModelInfo != null && sourceFixture.FixtureControllerModelInfoId == targetFixture.FixtureControllerModelInfo.Id;
                    if (!hasSameController)
                    {
                        if (targetFixture.FixtureControllerModelInfo == null && IsIntegratedControllerDroppedInMigration)
                        {
                            ModelInfo controllerModelInfo = ModelInfoController.GetController().GetModelInfo(sourceFixture.FixtureControllerModelInfoId.Value);
                            if (DoesFixtureSupportIntegratedController(targetFixture, controllerModelInfo.Id))
                            {
                                SetFixtureIntegratedControl(targetFixture, controllerModelInfo);
                            }
                            else
                            {
                                targetFixture = null;
                            }
                        }
                        else
                        {
                            targetFixture = null;
                        }
                    }
                }

                if (targetFixture != null)
                {
                    // Only a fixture found by search gets the ballast update and the cache entry;
                    // a fixture found through the cache is returned unchanged.
                    UpdateFixtureBallastInfo(sourceFixture, targetFixture);
                    cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Fixture, sourceFixture.Id, targetFixture.Id);
                }
            }

            return targetFixture;
        }

        /// <summary>
        /// Replaces the target's ballast with the source ballast model only when the source is a
        /// lighting fixture, has a ballast id, the project meets
        /// IsIntegratedControllerDroppedInMigration, and that id is in the reverse-migration
        /// mapping. In every other case the target keeps its ballast.
        /// </summary>
        private void UpdateFixtureBallastInfo(FixtureDTO sourceFixture, Fixture matchedFixture)
        {
            if (sourceFixture.LoadTypePropertiesBaseDTO.LoadTypePropertiesType.IsLighting() && sourceFixture.BallastInfoId.HasValue && IsIntegratedControllerDroppedInMigration)
            {
                if (Singleton<ReverseMigrationManager>.Instance.IsModelInfoExistsInMapping(sourceFixture.BallastInfoId.Value))
                {
                    ModelInfo ballastModelInfo = ModelInfoController.GetController().GetModelInfo(sourceFixture.BallastInfoId.Value);
                    matchedFixture.BallastInfo = ballastModelInfo;
                }
            }
        }

        /// <summary>
        /// Resolves a source fixture group. It tries the cache first, then searches unclaimed
        /// groups with the same fixture count in which every fixture's load type, voltage and
        /// wattage appear in the source group's sets. It then picks one by name, creates a
        /// white-tune group if nothing matched, checks integrated controllers, aligns ballasts, and
        /// caches the result.
        /// </summary>
        private FixtureGroup GetMatchingFixtureGroupInTarget(FixtureGroupDTO sourceFixtureGroup)
        {
            FixtureGroup matchedFixtureGroup = null;
            uint matchedFixtureGroupId = cache.GetTargetID(sourceFixtureGroup.ObjectType, sourceFixtureGroup.Id);

            if (matchedFixtureGroupId != 0)
            {
                matchedFixtureGroup = Project.Fetch().ObservableFixtureGroups.FirstOrDefault(fg => fg.Id == matchedFixtureGroupId);
            }
            else
            {
                // The attribute checks test membership in the source sets, not position. For
                // example, a source with load types {A, B} accepts a target whose fixtures are
                // both A, as long as the count is equal.
                List<FixtureGroup> fixtureGroupsInTarget = Project.Fetch().ObservableFixtureGroups.Where(fg => !cache.GetAllTargetIds(fg.ObjectType).Contains(fg.Id) &&
                 fg.GetAssignedFixtures().Count == sourceFixtureGroup.GetAssignedFixturesCount &&
                 fg.GetAssignedFixtures().Select(f => f.LoadType).All(l => sourceFixtureGroup.LoadTypes.Contains(l)) &&
                 fg.GetAssignedFixtures().Select(f => f.Voltage).All(v => sourceFixtureGroup.Voltages.Contains(v)) &&
                 fg.GetAssignedFixtures().Select(f => f.FixtureWattage).All(w => sourceFixtureGroup.Wattages.Contains(w))).ToList();

                matchedFixtureGroup = AsBuiltUtility.GetMatchedObjectWRTNameForAsbuilt(sourceFixtureGroup.Name, fixtureGroupsInTarget);
                // A white-tunable source with no match gets a new white-tune group, built from the
                // first colour-temperature load type and the first other load type in the source
                // set. Both must be present, or First throws.
                if (matchedFixtureGroup == null && sourceFixtureGroup.IsWhiteTunable)
                {
                    Project project = Project.Fetch();
                    var fixtureName = sourceFixtureGroup.Name;
                    // The source name is used unless a project fixture already has it, in which
                    // case the project's default new-fixture name is used.
                    if (project.ObservableFixtures.Any(fixture => fixture.Name == sourceFixtureGroup.Name))
                    {
                        fixtureName = project.GetDefaultNewFixtureName(string.Empty);
                    }           
                    matchedFixtureGroup = project.AddNewWhiteTuneFixtureGroup(ObjectType.Fixture, sourceFixtureGroup.LoadTypes.First(fa => fa.IsColorTempLoad()), sourceFixtureGroup.LoadTypes.First(fa => !fa.IsColorTempLoad()), fixtureName);

                }
                else if (matchedFixtureGroup != null)
                {
                    // The controller check applies only to a group found by search; a white-tune
                    // group created above skips it. A group without any controller is upgraded
                    // only for a qualifying project and when every switch-leg group supports the
                    // controller. A group whose first fixture with a controller uses another model
                    // is rejected.
                    if (sourceFixtureGroup.FixtureControllerModelInfoId != null)
                    {
                        Fixture firstFixtureWithIntegratedController = matchedFixtureGroup.GetAssignedFixtures().FirstOrDefault(fix => fix.FixtureControllerModelInfo != null);

                        if (firstFixtureWithIntegratedController == null && IsIntegratedControllerDroppedInMigration)
                        {
                            ModelInfo controllerModelInfo = ModelInfoController.GetController().GetModelInfo(sourceFixtureGroup.FixtureControllerModelInfoId.Value);

                            if (DoesFixtureGroupSupportIntegratedController(matchedFixtureGroup, controllerModelInfo.Id))
                            {
                                foreach (Fixture fixture in matchedFixtureGroup.GetAssignedFixtures())
                                {
                                    SetFixtureIntegratedControl(fixture, controllerModelInfo);
                                }
                            }
                            else
                            {
                                // A rejected group is left uncached, so the caller builds a new
                                // group from the source fixtures.
                                matchedFixtureGroup = null;
                            }
                        }
                        else if (firstFixtureWithIntegratedController != null && firstFixtureWithIntegratedController.FixtureControllerModelInfo.Id != sourceFixtureGroup.FixtureControllerModelInfoId.Value)
                        {
                            matchedFixtureGroup = null;
                        }
                    }
                }

                if (matchedFixtureGroup != null)
                {
                    if (IsIntegratedControllerDroppedInMigration)
                    {
                        // Target fixture i is paired with source ballast id i, walking from the
                        // last index down. The source list must have at least as many entries as
                        // the group has fixtures.
                        for (int i = matchedFixtureGroup.GetAssignedFixtures().Count - 1; i >= 0; i--)
                        {
                            Fixture fixture = matchedFixtureGroup.GetAssignedFixtures()[i];
                            uint? correspondingBallastId = sourceFixtureGroup.BallastInfoIds[i];
                            ModelInfo fixtureBallastInfo = fixture.CurrentLoadTypePropertiesType.IsLighting() ? fixture.BallastInfo : null;

                            // The ballast changes only when both ids exist, they differ, and the
                            // source id is in the reverse-migration mapping.
                            if (fixtureBallastInfo != null && correspondingBallastId != null && fixtureBallastInfo.Id != correspondingBallastId && Singleton<ReverseMigrationManager>.Instance.IsModelInfoExistsInMapping(correspondingBallastId.Value))
                            {
                                ModelInfo ballastModelInfo = ModelInfoController.GetController().GetModelInfo(correspondingBallastId.Value);
                                fixture.BallastInfo = ballastModelInfo;
                            }
                        }
                    }

                    // Matched groups and newly created white-tune groups are both recorded; null
                    // is not.
                    cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.FixtureGroup, sourceFixtureGroup.Id, matchedFixtureGroup.Id);
                }
            }

            return matchedFixtureGroup;
        }

        /// <summary>
        /// True when every switch leg holding one of the fixture's assignments supports the
        /// controller. Each is checked on its own, as a one-item list, and each assignment's parent
        /// must be a SwitchLeg or the cast throws.
        /// </summary>
        private bool DoesFixtureSupportIntegratedController(Fixture targetFixture, uint controllerModelInfoId)
        {
            return targetFixture.GetAllFixtureAssignments().
                    All(fa =>
                    {
                        List<SwitchLeg> switchLegs = new List<SwitchLeg> { (SwitchLeg)fa.BelridorParent };
                        return DoSwitchLegsSupportIntegratedController(controllerModelInfoId, switchLegs);
                    });
        }

        /// <summary>
        /// True when, for every switch-leg group of the fixture group, that group's switch legs
        /// together support the controller.
        /// </summary>
        private bool DoesFixtureGroupSupportIntegratedController(FixtureGroup targetFixtureGroup, uint controllerModelInfoId)
        {
            return targetFixtureGroup.GetAssignedSwitchLegGroups().
                     All(group =>
                     {
                         ReadOnlyCollection<SwitchLeg> switchLegs = group.GetAssociatedSwitchLegs();
                         return DoSwitchLegsSupportIntegratedController(controllerModelInfoId, switchLegs);
                     });
        }

        /// <summary>
        /// A switch leg with no zonable controller passes. One with a controller passes only when
        /// its device's model id equals the given id and every switch leg on that device is in the
        /// list. Example: a device driving L1 and L2 fails for [L1] and passes for [L1, L2]. An
        /// empty list yields true.
        /// </summary>
        private bool DoSwitchLegsSupportIntegratedController(uint controllerModelInfoId, IList<SwitchLeg> switchLegs)
        {
            return switchLegs.All(switchleg =>
            {
                if (switchleg.ZonableControllerAssignedTo != null)
                {
                    DomainDeviceBase domainDevice = switchleg.ZonableControllerAssignedTo.CommunicationsMasterDevice;

                    return domainDevice != null && domainDevice.ModelInfo.Id == controllerModelInfoId &&
                    !domainDevice.GetAssignedSwitchLegs().Except(switchLegs).Any();
                }

                return true;
            });
        }

        /// <summary>
        /// Gives the fixture the controller model and then makes the wiring consistent with it.
        /// </summary>
        private void SetFixtureIntegratedControl(Fixture fixture, ModelInfo controllerModelInfo)
        {
            // Writes the private field directly, so the FixtureControllerModelInfo setter never
            // runs. The name must match the field in Fixture: otherwise GetField returns null and
            // SetValue throws.
            FieldInfo fieldInfo = typeof(Fixture).GetField("fixtureControllerModelInfo", BindingFlags.Instance | BindingFlags.NonPublic);
            fieldInfo.SetValue(fixture, controllerModelInfo);

            // The setter was bypassed, so the change notification and dirty mark are raised here.
            fixture.RaisePropertyChangeAndMarkDirty(nameof(Fixture.FixtureControllerModelInfo));
            // For each switch-leg assignment: with no zonable controller, a device is added
            // automatically and the load assigned to it; with a controller, an enclosure that
            // holds its device and follows a template is released from that template.
            fixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>().ForEach(fa =>
            {
                ZonableControllerBase zonableController = ((SwitchLeg)fa.BelridorParent).ZonableControllerAssignedTo;
                if (zonableController == null)
                {
                    fa.AutoAddDeviceAndAssignLoad();
                }
                else
                {
                    var assignedEnclosure = zonableController.CommunicationsMasterDevice.BelridorParent as Enclosure;
                    if (assignedEnclosure?.AssociatedTemplate != null)
                    {
                        assignedEnclosure.AssociatedTemplate.UnassignTemplateUser(assignedEnclosure);
                    }
                }
            });
        }

        /// <summary>
        /// True when the source object's single point lies inside the target area on the given
        /// sheet.
        /// </summary>
        private bool CanCopySwitchlegInTargetGraphicalArea(Area targetArea, GraphicalDomainObjectBaseDTO ldGDO, GraphicalSheet correspondingQGraphicalSheet)
        {
            return DomainObjectUtilities.IsPointWithinTargetArea(targetArea, (SinglePointData)ldGDO.DrawingData, correspondingQGraphicalSheet);
        }

        /// <summary>
        /// Pairs source graphical objects, in order, with the target assignment's existing ones;
        /// each source consumes the first one still unpaired. Extra source objects create new ones
        /// on the mapped sheet. When the target assignment has no graphical objects at all, nothing
        /// is done, since the first one serves as the reference for new objects.
        /// </summary>
        private void CopyGraphicalData(FixtureAssignmentDTO sourceFixtureAssignment, FixtureAssignment targetFixtureAssignment)
        {
            List<GraphicalDomainObjectBase> originalGdos = targetFixtureAssignment.GetAssignedGraphicalObjects().ToList();

            if (originalGdos.Any())
            {
                GraphicalDomainObjectBase referenceGdo = originalGdos.First();

                foreach (GraphicalDomainObjectBaseDTO sourceGDO in sourceFixtureAssignment.GraphicalObjects)
                {
                    GraphicalDomainObjectBase gdo = originalGdos.FirstOrDefault();

                    // The source object's parent sheet is resolved through the cache. The fetched
                    // sheet is checked against null before it is used.
                    uint correspondingTargetId = cache.GetTargetID(ObjectType.GraphicalSheet, sourceGDO.BelridorParentId);
                    GraphicalSheet correspondingQGraphicalSheet = (GraphicalSheet)targetProvider.FetchDomainObject(ObjectType.GraphicalSheet, correspondingTargetId);

                    if (gdo != null)
                    {
                        if (correspondingQGraphicalSheet != null &&
                            CanCopySwitchlegInTargetGraphicalArea((Area)targetFixtureAssignment.GetAncestorObject(ObjectType.Area), sourceGDO, correspondingQGraphicalSheet))
                        {
                            // An object sitting on another sheet is moved to the mapped sheet. For
                            // a switch-leg-group graphic, the fixture group's per-floor count
                            // moves one unit from the old sheet to the new one.
                            if (!gdo.BelridorParent.Equals(correspondingQGraphicalSheet))
                            {
                                DomainObjectBase oldParent = gdo.BelridorParent;
                                correspondingQGraphicalSheet.MoveGraphicalitem(gdo);

                                if (gdo is GraphicalSwitchLegGroup)
                                {
                                    ((GraphicalSwitchLegGroup)gdo).AssociatedFixtureGroup.SwitchLegGroupCountOnFloors.Move(oldParent.Id, correspondingTargetId, 1);
                                }
                            }

                            // The position is copied only when it falls inside the target area.
                            // Otherwise the object keeps its place, but it is still consumed
                            // below.
                            gdo.SetProperty(nameof(GraphicalFixtureAssignment.DrawingData), sourceGDO.DrawingData);
                        }

                        // Removing the used object makes the next source object pair with the next
                        // target one.
                        originalGdos.Remove(gdo);
                    }
                    else if (correspondingQGraphicalSheet != null)
                    {
                        if (sourceGDO.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                        {
                            // The new graphic is attached to the same domain object as the
                            // reference graphic.
                            FixtureAssignment associatedDomainObject = ((GraphicalFixtureAssignment)referenceGdo).AssociatedDomainObject;
                            GraphicalDomainObjectBase newlyCreatedGDO = correspondingQGraphicalSheet.AddNewGraphicalObject(GraphicalItemType.FixtureAssignment, associatedDomainObject);
                            if (CanCopySwitchlegInTargetGraphicalArea((Area)targetFixtureAssignment.GetAncestorObject(ObjectType.Area), sourceGDO, correspondingQGraphicalSheet))
                            {
                                if (!newlyCreatedGDO.BelridorParent.Equals(correspondingQGraphicalSheet))
                                {
                                    correspondingQGraphicalSheet.MoveGraphicalitem(newlyCreatedGDO);
                                }

                                newlyCreatedGDO.SetProperty(nameof(GraphicalFixtureAssignment.DrawingData), sourceGDO.DrawingData);
                            }
                        }
                        else if (sourceGDO.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                        {
                            SwitchLegGroup associatedDomainObject = ((GraphicalSwitchLegGroup)referenceGdo).AssociatedDomainObject;
                            GraphicalSwitchLegGroup newSwitchLegGroup = (GraphicalSwitchLegGroup)correspondingQGraphicalSheet.AddNewGraphicalObject(GraphicalItemType.SwitchLegGroup, associatedDomainObject);

                            if (CanCopySwitchlegInTargetGraphicalArea((Area)targetFixtureAssignment.GetAncestorObject(ObjectType.Area), sourceGDO, correspondingQGraphicalSheet))
                            {
                                if (!newSwitchLegGroup.BelridorParent.Equals(correspondingQGraphicalSheet))
                                {
                                    DomainObjectBase oldParent = newSwitchLegGroup.BelridorParent;
                                    correspondingQGraphicalSheet.MoveGraphicalitem(newSwitchLegGroup);
                                    newSwitchLegGroup.AssociatedFixtureGroup.SwitchLegGroupCountOnFloors.Move(oldParent.Id, correspondingTargetId, 1);
                                }

                                newSwitchLegGroup.SetProperty(nameof(newSwitchLegGroup.DrawingData), sourceGDO.DrawingData);
                            }

                            // A new switch-leg-group graphic creates target objects, so they are
                            // mapped to the source switch-leg group's members.
                            AddObjectsInCacheCreatedFromSwitchLegGroup(sourceGDO.AssociatedDomainObjectId, newSwitchLegGroup.AssociatedDomainObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies per-graphic emergency flags only when the target version check holds. The first
        /// case: the source has mixed emergency fixtures, the target switch leg is in an emergency
        /// mode, and it has no controller or a controller that is not an emergency controller. The
        /// second case: the source is in an emergency mode, the target is not, and the connected
        /// device has loads with different emergency status; then the target mode is set first.
        /// </summary>
        private void CopyIsEmergencyIfNeeded(SwitchLegDTO switchLegDTO, FixtureAssignmentDTO fixtureAssignmentDTO, FixtureAssignment targetFA)
        {
            if (AsBuiltUtility.IsQuantumVersionLessThan3_4())//To copy 3.3 emergency fixture assignment as emergency fixture.
            {
                SwitchLeg targetSw = targetFA.BelridorParent as SwitchLeg;
                if (switchLegDTO.ContainsMixedEmergencyFixtures && targetSw.EmergencyModeType.IsEmergencyModeType())
                {
                    if (targetSw.ZonableControllerAssignedTo == null || !((DomainDeviceBase)targetSw.ZonableControllerAssignedTo.BelridorParent).IsEmergencyController)
                    {
                        CopyIsEmergency(fixtureAssignmentDTO, targetFA);
                        // Returning keeps the second case from also running for the same
                        // assignment.
                        return;
                    }
                }

                if (switchLegDTO.EmergencyModeType.IsEmergencyModeType() && !targetSw.EmergencyModeType.IsEmergencyModeType() && switchLegDTO.ConnectedDeviceHasLoadsWithDifferentEmergencyStatus)
                {
                    targetSw.EmergencyModeType = switchLegDTO.EmergencyModeType;
                    CopyIsEmergency(fixtureAssignmentDTO, targetFA);
                }
            }
        }

        /// <summary>
        /// Pairs source and target graphical objects in order, as CopyGraphicalData does, and
        /// copies only the emergency flag. Source objects beyond the target count are ignored.
        /// </summary>
        private void CopyIsEmergency(FixtureAssignmentDTO sourceFA, FixtureAssignment targetFA)
        {
            List<GraphicalDomainObjectBase> originalGdos = targetFA.GetAssignedGraphicalObjects().ToList();
            if (originalGdos.Any())
            {
                foreach (GraphicalDomainObjectBaseDTO sourceGDO in sourceFA.GraphicalObjects)
                {
                    GraphicalDomainObjectBase gdo = originalGdos.FirstOrDefault();
                    if (gdo != null)
                    {
                        gdo.SetProperty(nameof(GraphicalFixtureAssignment.IsSetAsEmergency), sourceGDO.IsSetAsEmergency);
                        originalGdos.Remove(gdo);
                    }
                }
            }
        }

        /// <summary>
        /// Maps source assignments not yet in the cache to target assignments with the same name
        /// and a matching fixture. In the converted-load case on an existing switch leg, it adds
        /// missing assignments and copies fixtures, drawings and properties. Validations are
        /// suspended until the using block ends.
        /// </summary>
        private void AddFixtureAssignmentsInCache(SwitchLegDTO sourceSwitchLeg, SwitchLeg targetSwitchLeg, bool isNewlyCreated)
        {
            // The converted-load case needs equal total fixture quantity, a single target fixture,
            // and the conditions of IsMultiFixtureCircuitLoadConvertedToUndefinedFixtureLoad.
            // Example: a source with two fixture types at quantity 3 each (total 6) against a
            // target holding one non-user-defined fixture at quantity 6.
            bool isMultiFixtureCircuitLoadConvertedToUndefinedFixtureLoad = sourceSwitchLeg.TotalFixtureQuantity == targetSwitchLeg.TotalFixtureQuantity &&
                                                                            targetSwitchLeg.AssignedFixture.Count == 1 &&
                                                                            IsMultiFixtureCircuitLoadConvertedToUndefinedFixtureLoad(targetSwitchLeg.GetFixtureAssignments()[0], sourceSwitchLeg);

            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                foreach (FixtureAssignmentDTO fixtureAssignment in sourceSwitchLeg.FixtureAssignmentsDTOs)
                {
                    // Assignments mapped during creation or through a switch-leg group are
                    // skipped.
                    if (!cache.GetAllSourceIds(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.FixtureAssignment).Contains(fixtureAssignment.Id))
                    {
                        FixtureAssignment targetFixtureAssignment = targetSwitchLeg.GetFixtureAssignments().FirstOrDefault(fa => CompareFixtureAssignments(fa, fixtureAssignment));
                        bool isFixtureAssignmentAdded = false;

                        // New assignments are added only to existing switch legs; a newly created
                        // one already received one per source assignment.
                        if (targetFixtureAssignment == null && isMultiFixtureCircuitLoadConvertedToUndefinedFixtureLoad && !isNewlyCreated)
                        {
                            targetFixtureAssignment = targetSwitchLeg.AddNewFixtureAssignment();
                            isFixtureAssignmentAdded = true;
                            CreateFixtureInTargetFromSource(sourceSwitchLeg, targetSwitchLeg, targetFixtureAssignment, fixtureAssignment.Fixture);
                        }

                        if (targetFixtureAssignment != null)
                        {
                            cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.FixtureAssignment, fixtureAssignment.Id, targetFixtureAssignment.Id);

                            // A newly created switch leg already had its properties, drawings and
                            // emergency flags copied in the creation loop.
                            if (!isNewlyCreated)
                            {
                                if (isMultiFixtureCircuitLoadConvertedToUndefinedFixtureLoad)
                                {
                                    if (!isFixtureAssignmentAdded)
                                    {
                                        CreateFixtureInTargetFromSource(sourceSwitchLeg, targetSwitchLeg, targetFixtureAssignment, fixtureAssignment.Fixture);
                                    }
                                    CopyGraphicalData(fixtureAssignment, targetFixtureAssignment);
                                    CopyFixtureAssignmentProperty(fixtureAssignment, targetFixtureAssignment);
                                }
                                CopyIsEmergencyIfNeeded(sourceSwitchLeg, fixtureAssignment, targetFixtureAssignment);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills a target assignment from a user-defined source fixture. A grouped fixture always
        /// gets a newly built group, with no search for a match. A standalone one is matched or
        /// created. Standard fixtures are left as they are.
        /// </summary>
        private void CreateFixtureInTargetFromSource(SwitchLegDTO sourceSwitchLeg, SwitchLeg targetSwitchLeg, FixtureAssignment targetFA, FixtureDTO sourceFixture)
        {
            if (sourceFixture.IsUserDefined)
            {
                if (sourceFixture.FixtureGroup != null)
                {
                    FixtureGroup matchedFixtureGroup = CreateMatchingFixtureGroup(sourceFixture.FixtureGroup.Id);

                    targetSwitchLeg.AssignFixtureGroup(matchedFixtureGroup, targetFA);
                    AddObjectsInCacheCreatedFromSwitchLegGroup(sourceSwitchLeg.FirstSwitchLegGroupId.Value, targetSwitchLeg.GetAssociatedSwitchLegGroups().First());
                }
                else
                {
                    Fixture fixture = ResolveFixture(sourceFixture);
                    targetFA.SetProperty(nameof(FixtureAssignment.AssignedFixture), fixture);
                }
            }
        }

        /// <summary>
        /// Returns the matched unclaimed target fixture, or a new one built from the source when
        /// nothing matches.
        /// </summary>
        private Fixture ResolveFixture(FixtureDTO sourceFixture)
        {
            Fixture fixture = GetMatchingFixtureInTarget(sourceFixture);
            if (fixture == null)
            {
                fixture = CreateMatchingFixture(sourceFixture);
            }
            return fixture;
        }

        /// <summary>
        /// Creates a project fixture of the source's object type under a name that does not clash,
        /// copies the source settings onto it and records the mapping.
        /// </summary>
        private Fixture CreateMatchingFixture(FixtureDTO sourceFixture)
        {
            Fixture targetFixture = Project.Fetch().CreateFixtureBasedOnLoadType(sourceFixture.ObjectType, GetMatchingFixtureName(sourceFixture));

            CopyFixtureProperties(sourceFixture, targetFixture);
            cache.Add( Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Fixture, sourceFixture.Id, targetFixture.Id);
            return targetFixture;
        }

        /// <summary>
        /// Keeps the source name unless some project fixture already uses it, in which case the
        /// project supplies its default new-fixture name.
        /// </summary>
        private static string GetMatchingFixtureName(FixtureDTO sourceFixture)
        {
            Project project = Project.Fetch();
            var fixtureName = sourceFixture.Name;
            if (project.ObservableFixtures.Any(fixture => fixture.Name == fixtureName))
            {
                fixtureName = project.GetDefaultNewFixtureName(System.String.Empty);
            }
            return fixtureName;
        }

        /// <summary>
        /// Builds a target group from the source group's fixture list. The first source fixture
        /// becomes a standalone fixture, the second turns it into a group and continues with the
        /// group's last fixture, and each later one is added at its index. Trace for F0, F1, F2: F0
        /// creates R; F1 groups R and fills the group's last fixture; F2 is added at index 2.
        /// </summary>
        private FixtureGroup CreateMatchingFixtureGroup(uint sourceFixtureGroupId)
        {
            Project project = Project.Fetch();
            FixtureGroup targetFixtureGroup = null;
            Fixture referenceFixture = null;
            FixtureDTO newFixture = null;

            List<FixtureDTO> sourceFixtureDTOs = ldPlusDomainObjectProvider.GetFixturesList(sourceFixtureGroupId);
            for (int i = 0; i < sourceFixtureDTOs.Count; i++)
            {
                newFixture = sourceFixtureDTOs[i];
                if (referenceFixture == null)
                {
                    referenceFixture = project.CreateFixtureBasedOnLoadType(newFixture.ObjectType, GetMatchingFixtureName(newFixture));
                }
                else if (targetFixtureGroup == null)
                {
                    targetFixtureGroup = project.AddNewFixtureGroupAndAssignFixture(referenceFixture);
                    referenceFixture = targetFixtureGroup.GetAssignedFixtures().LastOrDefault();
                }
                else
                {
                    referenceFixture = project.AddNewFixture(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Fixture, i, targetFixtureGroup);
                }

                CopyFixtureProperties(newFixture, referenceFixture);
                // Each target fixture gets the settings of its own source fixture and is mapped to
                // it.
                cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Fixture, newFixture.Id, referenceFixture.Id);
            }

            // The group mapping is written after all fixtures are in place.
            cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.FixtureGroup, sourceFixtureGroupId, targetFixtureGroup.Id);

            return targetFixtureGroup;
        }

        /// <summary>
        /// True when the target assignment's fixture is not user-defined, the source switch leg has
        /// more than one fixture, its wiring control type is not receptacle, contact closure output
        /// or undefined, and the project's original GUI version has major 3 and a minor below 3.
        /// </summary>
        private static bool IsMultiFixtureCircuitLoadConvertedToUndefinedFixtureLoad(FixtureAssignment targetFA, SwitchLegDTO sourceSWL)
        {
            return !(targetFA.AssignedFixture.IsUserDefined) &&
                    sourceSWL.AssignedFixtures.Count > 1 &&
                    sourceSWL.WiringControlType != WiringControlType.RecepTacleLoad &&
                    sourceSWL.WiringControlType != WiringControlType.ContactClosureOutput &&
                    sourceSWL.WiringControlType != WiringControlType.Undefined &&
                    DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MajorVersion == 3 &&
                    DatabaseVersionManager.CurrentProjectOriginalVersion.GUIVersion.MinorVersion < 3;
        }

        /// <summary>
        /// Names must be equal. The fixture check passes when the target fixture belongs to a
        /// group, or when it is the fixture that the source resolves to, a lookup that may write to
        /// the cache.
        /// </summary>
        private bool CompareFixtureAssignments(FixtureAssignment targetFixtureAssignment, FixtureAssignmentDTO sourceFixtureAssignment)
        {
            return targetFixtureAssignment.Name.Equals(sourceFixtureAssignment.Name) && (targetFixtureAssignment.AssignedFixture.AssociatedFixtureGroup != null || targetFixtureAssignment.AssignedFixture.Equals(GetMatchingFixtureInTarget(sourceFixtureAssignment.Fixture)));
        }

        /// <summary>
        /// Copies raise/lower configuration and description. The zone number is copied only when no
        /// zone in the parent area already uses it, and that includes this zone. Example: source
        /// number 5 in an area with zones 1, 2 and 5 leaves the number unchanged.
        /// </summary>
        private void CopyZoneProperty(ZoneDTO sourceZone, Zone targetZone)
        {
            targetZone.RaiseLowerConfiguration = sourceZone.RaiseLowerConfiguration;
            targetZone.ZoneDescription = sourceZone.ZoneDescription;

            if ((targetZone.BelridorParent as Area) is Area targetArea && !targetArea.GetZones().Any(zone => zone.ZoneNumber == sourceZone.ZoneNumber))
            {
                 targetZone.ZoneNumber = sourceZone.ZoneNumber;
            }
        }

        /// <summary>
        /// Standard fixtures get the source settings here. User-defined ones receive theirs when
        /// they are created. The fixture count on the assignment is always copied.
        /// </summary>
        private void CopyFixtureAssignmentProperty(FixtureAssignmentDTO sourceFixtureAssignment, FixtureAssignment targetFixtureAssignment)
        {
            if (!sourceFixtureAssignment.Fixture.IsUserDefined)
            {
                CopyFixtureProperties(sourceFixtureAssignment.Fixture, targetFixtureAssignment.AssignedFixture);
            }

            targetFixtureAssignment.SetProperty(nameof(FixtureAssignment.NumberOfFixtures), sourceFixtureAssignment.NumberOfFixtures);
        }

        /// <summary>
        /// Copies fixture settings onto a target fixture, handling type-specific fields first.
        /// Controller, ballast and ballast interface models are looked up only when the source id
        /// is present, so a missing id leaves the target's value unchanged.
        /// </summary>
        private void CopyFixtureProperties(FixtureDTO sourceFixture, Fixture targetFixture)
        {
            if (sourceFixture.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.BelridorFixture)
            {
                CopyBelridorFixtureProperties(sourceFixture, targetFixture as BelridorFixture);
            }

            targetFixture.FixtureWattage = sourceFixture.FixtureWattage;
            targetFixture.LoadType = sourceFixture.LoadType;
            targetFixture.ManufacturerModel = sourceFixture.ManufacturerModel;
            targetFixture.ManufacturerName = sourceFixture.ManufacturerName;
            targetFixture.Notes = sourceFixture.Notes;
            targetFixture.FixtureDescription = sourceFixture.FixtureDescription;
            targetFixture.Voltage = sourceFixture.Voltage;

            if (sourceFixture.FixtureControllerModelInfoId != null)
            {
                ModelInfo ModelInfo = ModelInfoController.GetController().GetModelInfo(sourceFixture.FixtureControllerModelInfoId.Value);
                targetFixture.FixtureControllerModelInfo = ModelInfo;
            }

            targetFixture.PhaseControl = sourceFixture.PhaseControl;

            if (sourceFixture.BallastInfoId != null)
            {
                ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(sourceFixture.BallastInfoId.Value);
                targetFixture.BallastInfo = modelInfo;
            }

            if (sourceFixture.BallastInterfaceId != null)
            {
                ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(sourceFixture.BallastInterfaceId.Value);
                targetFixture.BallastInterface = modelInfo;
            }

            // The load-type properties go last, onto the target's current properties object, which
            // must have the type that matches the source properties or the casts below throw.
            CopyLoadTypeProperties(sourceFixture.LoadTypePropertiesBaseDTO, targetFixture.CurrentLoadTypeProperties);
        }

        /// <summary>
        /// Copies load-type-specific settings, with the source DTO's properties type choosing the
        /// case. Types with no case copy nothing. The target object must be the matching concrete
        /// type, or the cast throws.
        /// </summary>
        private void CopyLoadTypeProperties(LoadTypePropertiesBaseDTO loadTypePropertiesBaseDTO, LoadTypePropertiesBase loadTypePropertiesBase)
        {
            switch (loadTypePropertiesBaseDTO.LoadTypePropertiesType)
            {
                case LoadTypePropertiesType.ContactClosureOutput:
                    var contactClosureOutputLoadTypePropertiesDTO = (ContactClosureOutputLoadTypePropertiesDTO)loadTypePropertiesBaseDTO;
                    ContactClosureOutputLoadTypeProperties contactClosureOutputLoadTypeProperties = (ContactClosureOutputLoadTypeProperties)loadTypePropertiesBase;

                    contactClosureOutputLoadTypeProperties.ContactClosureOutputType = contactClosureOutputLoadTypePropertiesDTO.ContactClosureOutputType;
                    contactClosureOutputLoadTypeProperties.DefaultPulseTime = contactClosureOutputLoadTypePropertiesDTO.DefaultPulseTime;
                    contactClosureOutputLoadTypeProperties.NormalState = contactClosureOutputLoadTypePropertiesDTO.NormalState;
                    break;
                case LoadTypePropertiesType.Fan:
                    var fanLoadTypePropertiesDTO = (FanLoadTypePropertiesDTO)loadTypePropertiesBaseDTO;
                    FanLoadTypeProperties fanLoadTypeProperties = (FanLoadTypeProperties)loadTypePropertiesBase;

                    fanLoadTypeProperties.HardStart = fanLoadTypePropertiesDTO.HardStart;

                    break;
                case LoadTypePropertiesType.HeatingVentilationAirConditioning:
                    var heatingVentilationAirConditioningLoadTypePropertiesDTO = (HeatingVentilationAirConditioningLoadTypePropertiesDTO)loadTypePropertiesBaseDTO;
                    HeatingVentilationAirConditioningLoadTypeProperties heatingVentilationAirConditioningLoadTypeProperties = (HeatingVentilationAirConditioningLoadTypeProperties)loadTypePropertiesBase;

                    heatingVentilationAirConditioningLoadTypeProperties.MaintenanceInterval = heatingVentilationAirConditioningLoadTypePropertiesDTO.MaintenanceInterval;
                    heatingVentilationAirConditioningLoadTypeProperties.FilterChangeInterval = heatingVentilationAirConditioningLoadTypePropertiesDTO.FilterChangeInterval;
                    heatingVentilationAirConditioningLoadTypeProperties.OperatingTemperatureOffset = heatingVentilationAirConditioningLoadTypePropertiesDTO.OperatingTemperatureOffset;
                    heatingVentilationAirConditioningLoadTypeProperties.EcoOffset = heatingVentilationAirConditioningLoadTypePropertiesDTO.EcoOffset;
                    heatingVentilationAirConditioningLoadTypeProperties.OperatingTemperatureOffset = heatingVentilationAirConditioningLoadTypePropertiesDTO.OperatingTemperatureOffset;
                    heatingVentilationAirConditioningLoadTypeProperties.OperatingTemperatureAnticipator = heatingVentilationAirConditioningLoadTypePropertiesDTO.OperatingTemperatureAnticipator;
                    heatingVentilationAirConditioningLoadTypeProperties.FilterChangeInterval = heatingVentilationAirConditioningLoadTypePropertiesDTO.FilterChangeInterval;
                    heatingVentilationAirConditioningLoadTypeProperties.MinimumOffTime = heatingVentilationAirConditioningLoadTypePropertiesDTO.MinimumOffTime;
                    heatingVentilationAirConditioningLoadTypeProperties.MinimumRunTime = heatingVentilationAirConditioningLoadTypePropertiesDTO.MinimumRunTime;
                    heatingVentilationAirConditioningLoadTypeProperties.NumberHeatStages = heatingVentilationAirConditioningLoadTypePropertiesDTO.NumberHeatStages;
                    heatingVentilationAirConditioningLoadTypeProperties.NumberCoolStages = heatingVentilationAirConditioningLoadTypePropertiesDTO.NumberCoolStages;
                    heatingVentilationAirConditioningLoadTypeProperties.NumberFanStages = heatingVentilationAirConditioningLoadTypePropertiesDTO.NumberFanStages;
                    heatingVentilationAirConditioningLoadTypeProperties.SystemType = heatingVentilationAirConditioningLoadTypePropertiesDTO.SystemType;
                    heatingVentilationAirConditioningLoadTypeProperties.FanType = heatingVentilationAirConditioningLoadTypePropertiesDTO.FanType;
                    heatingVentilationAirConditioningLoadTypeProperties.ChangeOverType = heatingVentilationAirConditioningLoadTypePropertiesDTO.ChangeOverType;
                    heatingVentilationAirConditioningLoadTypeProperties.SetPointHeatCoolDelta = heatingVentilationAirConditioningLoadTypePropertiesDTO.SetPointHeatCoolDelta;
                    heatingVentilationAirConditioningLoadTypeProperties.HeatDeltaStage1On = heatingVentilationAirConditioningLoadTypePropertiesDTO.HeatDeltaStage1On;
                    heatingVentilationAirConditioningLoadTypeProperties.HeatDeltaStage1Off = heatingVentilationAirConditioningLoadTypePropertiesDTO.HeatDeltaStage1Off;
                    heatingVentilationAirConditioningLoadTypeProperties.HeatDeltaStage2On = heatingVentilationAirConditioningLoadTypePropertiesDTO.HeatDeltaStage2On;
                    heatingVentilationAirConditioningLoadTypeProperties.HeatDeltaStage2Off = heatingVentilationAirConditioningLoadTypePropertiesDTO.HeatDeltaStage2Off;
                    heatingVentilationAirConditioningLoadTypeProperties.HeatDeltaStage3On = heatingVentilationAirConditioningLoadTypePropertiesDTO.HeatDeltaStage3On;
                    heatingVentilationAirConditioningLoadTypeProperties.CoolDeltaStage1On = heatingVentilationAirConditioningLoadTypePropertiesDTO.CoolDeltaStage1On;
                    heatingVentilationAirConditioningLoadTypeProperties.CoolDeltaStage1Off = heatingVentilationAirConditioningLoadTypePropertiesDTO.CoolDeltaStage1Off;
                    heatingVentilationAirConditioningLoadTypeProperties.CoolDeltaStage2On = heatingVentilationAirConditioningLoadTypePropertiesDTO.CoolDeltaStage2On;
                    heatingVentilationAirConditioningLoadTypeProperties.CoolDeltaStage2Off = heatingVentilationAirConditioningLoadTypePropertiesDTO.CoolDeltaStage2Off;
                    heatingVentilationAirConditioningLoadTypeProperties.MinCoolSetpoint = heatingVentilationAirConditioningLoadTypePropertiesDTO.MinCoolSetpoint;
                    heatingVentilationAirConditioningLoadTypeProperties.MaxCoolSetpoint = heatingVentilationAirConditioningLoadTypePropertiesDTO.MaxCoolSetpoint;
                    heatingVentilationAirConditioningLoadTypeProperties.MinHeatSetpoint = heatingVentilationAirConditioningLoadTypePropertiesDTO.MinHeatSetpoint;
                    heatingVentilationAirConditioningLoadTypeProperties.MaxHeatSetpoint = heatingVentilationAirConditioningLoadTypePropertiesDTO.MaxHeatSetpoint;
                    heatingVentilationAirConditioningLoadTypeProperties.TemperatureUnits = heatingVentilationAirConditioningLoadTypePropertiesDTO.TemperatureUnits;
                    heatingVentilationAirConditioningLoadTypeProperties.AvailableOperatingModes = heatingVentilationAirConditioningLoadTypePropertiesDTO.AvailableOperatingModes;
                    heatingVentilationAirConditioningLoadTypeProperties.AvailableFanSpeeds = heatingVentilationAirConditioningLoadTypePropertiesDTO.AvailableFanSpeeds;
                    heatingVentilationAirConditioningLoadTypeProperties.AvailableMiscModes = heatingVentilationAirConditioningLoadTypePropertiesDTO.AvailableMiscModes;

                    break;
                case LoadTypePropertiesType.HighVoltage3WireMotor:
                    var highVoltage3WireMotorLoadTypePropertiesDTO = (HighVoltage3WireMotorLoadTypePropertiesDTO)loadTypePropertiesBaseDTO;
                    HighVoltage3WireMotorLoadTypeProperties highVoltage3WireMotorLoadTypeProperties = (HighVoltage3WireMotorLoadTypeProperties)loadTypePropertiesBase;

                    highVoltage3WireMotorLoadTypeProperties.InterlockDelay = highVoltage3WireMotorLoadTypePropertiesDTO.InterlockDelay;
                    highVoltage3WireMotorLoadTypeProperties.JogTime = highVoltage3WireMotorLoadTypePropertiesDTO.JogTime;
                    highVoltage3WireMotorLoadTypeProperties.JogToLatchTime = highVoltage3WireMotorLoadTypePropertiesDTO.JogToLatchTime;
                    highVoltage3WireMotorLoadTypeProperties.TimeToOff = highVoltage3WireMotorLoadTypePropertiesDTO.TimeToOff;

                    break;
                case LoadTypePropertiesType.OblaniaLighting:
                    var oblaniaLightingLoadTypePropertiesDTO = (OblaniaLightingLoadTypePropertiesDTO)loadTypePropertiesBaseDTO;
                    OblaniaLightingLoadTypeProperties oblaniaLightingLoadTypeProperties = (OblaniaLightingLoadTypeProperties)loadTypePropertiesBase;

                    // The fixture type goes through SetPropertyInternal. The light-bar settings
                    // are then copied only if the target has a light-bar properties object after
                    // that assignment.
                    oblaniaLightingLoadTypeProperties.SetPropertyInternal(nameof(OblaniaLightingLoadTypeProperties.FixtureType), oblaniaLightingLoadTypePropertiesDTO.FixtureType);

                    if (oblaniaLightingLoadTypeProperties.OblaniaLightBarFixtureProperties != null)
                    {
                        oblaniaLightingLoadTypeProperties.OblaniaLightBarFixtureProperties.LensStyle = oblaniaLightingLoadTypePropertiesDTO.LensStyle;
                        oblaniaLightingLoadTypeProperties.OblaniaLightBarFixtureProperties.Trim = oblaniaLightingLoadTypePropertiesDTO.Trim;
                    }

                    break;
                case LoadTypePropertiesType.Lighting:
                    var lightingLoadTypePropertiesDTO = (LightingLoadTypePropertiesDTO)loadTypePropertiesBaseDTO;
                    LightingLoadTypeProperties lightingLoadTypeProperty = (LightingLoadTypeProperties)loadTypePropertiesBase;

                    lightingLoadTypeProperty.AbsoluteMinimumLevel = lightingLoadTypePropertiesDTO.AbsoluteMinimumLevel;
                    lightingLoadTypeProperty.Size = lightingLoadTypePropertiesDTO.Size;
                    lightingLoadTypeProperty.BallastFactor = lightingLoadTypePropertiesDTO.BallastFactor;
                    lightingLoadTypeProperty.BlankingPulse = lightingLoadTypePropertiesDTO.BlankingPulse;
                    lightingLoadTypeProperty.BlipTimeOffset = lightingLoadTypePropertiesDTO.BlipTimeOffset;
                    lightingLoadTypeProperty.BlipWidth = lightingLoadTypePropertiesDTO.BlipWidth;
                    lightingLoadTypeProperty.DimmingRange = lightingLoadTypePropertiesDTO.DimmingRange;
                    lightingLoadTypeProperty.ElectronicBypassTime = lightingLoadTypePropertiesDTO.ElectronicBypassTime;
                    lightingLoadTypeProperty.FixtureLampType = lightingLoadTypePropertiesDTO.FixtureLampType;
                    lightingLoadTypeProperty.FrequencyFiltering = lightingLoadTypePropertiesDTO.FrequencyFiltering;
                    lightingLoadTypeProperty.HighEnd = lightingLoadTypePropertiesDTO.HighEnd;
                    lightingLoadTypeProperty.PhysicalHighEnd = lightingLoadTypePropertiesDTO.PhysicalHighEnd;
                    lightingLoadTypeProperty.PhysicalLowEnd = lightingLoadTypePropertiesDTO.PhysicalLowEnd;
                    lightingLoadTypeProperty.LampQuantity = lightingLoadTypePropertiesDTO.LampQuantity;
                    lightingLoadTypeProperty.LampWattage = lightingLoadTypePropertiesDTO.LampWattage;
                    // The load interface is looked up by id on every call; this id is not optional
                    // in the DTO.
                    ModelInfo loadInterface = ModelInfoController.GetController().GetModelInfo(lightingLoadTypePropertiesDTO.LoadInterfaceId);
                    lightingLoadTypeProperty.LoadInterface = loadInterface;
                    lightingLoadTypeProperty.LoadInterfaceQuantity = lightingLoadTypePropertiesDTO.LoadInterfaceQuantity;
                    lightingLoadTypeProperty.LowEnd = lightingLoadTypePropertiesDTO.LowEnd;
                    lightingLoadTypeProperty.Slushing = lightingLoadTypePropertiesDTO.Slushing;
                    lightingLoadTypeProperty.SoftStart = lightingLoadTypePropertiesDTO.SoftStart;
                    lightingLoadTypeProperty.SoftwarePll = lightingLoadTypePropertiesDTO.SoftwarePll;
                    lightingLoadTypeProperty.VoltageCompensationAlgorithm = lightingLoadTypePropertiesDTO.VoltageCompensationAlgorithm;

                    break;
                case LoadTypePropertiesType.QedShade:
                    var qedShadeLoadTypePropertiesDTO = (QedShadeLoadTypePropertiesDTO)loadTypePropertiesBaseDTO;
                    QedShadeLoadTypeProperties qedShadeLoadTypeProperty = (QedShadeLoadTypeProperties)loadTypePropertiesBase;

                    qedShadeLoadTypeProperty.JogTime = qedShadeLoadTypePropertiesDTO.JogTime;
                    qedShadeLoadTypeProperty.JogTypeDistance = qedShadeLoadTypePropertiesDTO.JogTypeDistance;

                    break;
                case LoadTypePropertiesType.QSShade:
                    var qsShadeLoadTypePropertiesDTO = (QSShadeLoadTypePropertiesDTO)loadTypePropertiesBaseDTO;
                    QSShadeLoadTypeProperties qsShadeLoadTypeProperty = (QSShadeLoadTypeProperties)loadTypePropertiesBase;

                    qsShadeLoadTypeProperty.CurrentSpeed = qsShadeLoadTypePropertiesDTO.CurrentSpeed;
                    qsShadeLoadTypeProperty.DefaultSpeed = qsShadeLoadTypePropertiesDTO.DefaultSpeed;
                    qsShadeLoadTypeProperty.FabricThickness = qsShadeLoadTypePropertiesDTO.FabricThickness;
                    qsShadeLoadTypeProperty.ShadeCommunicationType = qsShadeLoadTypePropertiesDTO.ShadeCommunicationType;
                    qsShadeLoadTypeProperty.ShadeJogDistance = qsShadeLoadTypePropertiesDTO.ShadeJogDistance;
                    qsShadeLoadTypeProperty.ShadeJogTime = qsShadeLoadTypePropertiesDTO.ShadeJogTime;
                    qsShadeLoadTypeProperty.ShadeSize = qsShadeLoadTypePropertiesDTO.ShadeSize;
                    qsShadeLoadTypeProperty.TubeRadius = qsShadeLoadTypePropertiesDTO.TubeRadius;
                    qsShadeLoadTypeProperty.WindowHeight = qsShadeLoadTypePropertiesDTO.WindowHeight;
                    qsShadeLoadTypeProperty.WindowWidth = qsShadeLoadTypePropertiesDTO.WindowWidth;
                    qsShadeLoadTypeProperty.WindowCount = qsShadeLoadTypePropertiesDTO.WindowCount;
                    qsShadeLoadTypeProperty.DriveType = qsShadeLoadTypePropertiesDTO.DriveType;
                    qsShadeLoadTypeProperty.MountType = qsShadeLoadTypePropertiesDTO.MountType;
                    qsShadeLoadTypeProperty.OtherShadeDetails = qsShadeLoadTypePropertiesDTO.OtherShadeDetails;
                    qsShadeLoadTypeProperty.TopTreatment = qsShadeLoadTypePropertiesDTO.TopTreatment;
                    qsShadeLoadTypeProperty.SideChannels = qsShadeLoadTypePropertiesDTO.SideChannels;
                    qsShadeLoadTypeProperty.PowerType = qsShadeLoadTypePropertiesDTO.PowerType;
                    qsShadeLoadTypeProperty.DrawSide = qsShadeLoadTypePropertiesDTO.DrawSide;
                    qsShadeLoadTypeProperty.ClosureType = qsShadeLoadTypePropertiesDTO.ClosureType;
                    break;
            }
        }

        /// <summary>
        /// The family is rebuilt from the source's family code.
        /// </summary>
        private void CopyBelridorFixtureProperties(FixtureDTO sourceFixture, BelridorFixture targetFixture)
        {
            targetFixture.Family = FixtureFamily.FromCode(sourceFixture.FamilyCode);
        }

        /// <summary>
        /// Maps the target objects of a new switch-leg group to the source switch-leg group's
        /// members, pairing by index: switch legs, their fixture assignments, and zones. The source
        /// lists must be at least as long as the target ones, since they are indexed by the target
        /// count. Properties are copied along the way.
        /// </summary>
        private void AddObjectsInCacheCreatedFromSwitchLegGroup(uint sourceSwitchLegGroupId, SwitchLegGroup targetSwitchLegGroup)
        {
            cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SwitchLegGroup, sourceSwitchLegGroupId, targetSwitchLegGroup.Id);
            List<SwitchLegDTO> switchLegDTOs = ldPlusDomainObjectProvider.GetAssociatedSwitchLegs(sourceSwitchLegGroupId);

            for (int i = 0; i < targetSwitchLegGroup.GetAssociatedSwitchLegs().Count; i++)
            {
                SwitchLeg targetSwl = targetSwitchLegGroup.GetAssociatedSwitchLegs()[i];
                // The target switch leg takes the source name unless some switch leg in its area
                // already has it, itself included. Its parent must be an Area.
                if (!(targetSwl.BelridorParent as Area).GetSwitchLegs().Any(swl => swl.Name == switchLegDTOs[i].Name))
                {
                    targetSwl.Name = switchLegDTOs[i].Name;
                }
                cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SwitchLeg, switchLegDTOs[i].Id, targetSwl.Id);

                List<FixtureAssignmentDTO> fixtureAssignmentDTOs = switchLegDTOs[i].FixtureAssignmentsDTOs;
                for (var j = 0; j < targetSwl.GetFixtureAssignments().Count; j++)
                {
                    // Assignments are paired by position within each switch leg, and each gets the
                    // source's fixture settings and count.
                    cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.FixtureAssignment, fixtureAssignmentDTOs[j].Id, targetSwl.GetFixtureAssignments()[j].Id);
                    CopyFixtureAssignmentProperty(fixtureAssignmentDTOs[j], targetSwl.GetFixtureAssignments()[j]);
                }
                CopySwitchLegProperties(targetSwl, switchLegDTOs[i]);
            }

            List<ZoneDTO> zoneDTOs = ldPlusDomainObjectProvider.GetAssociatedZones(sourceSwitchLegGroupId);
            for (int i = 0; i < targetSwitchLegGroup.GetAssociatedZones().Skip(1).Count(); i++)
            {
                // Each visited zone is mapped, renamed to the source name without a duplicate
                // check, and given the source zone's settings.
                cache.Add(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Zone, zoneDTOs[i].Id, targetSwitchLegGroup.GetAssociatedZones()[i].Id);
                targetSwitchLegGroup.GetAssociatedZones()[i].Name = zoneDTOs[i].Name;
                CopyZoneProperty(zoneDTOs[i], targetSwitchLegGroup.GetAssociatedZones()[i]);
            }
        }

        /// <summary>
        /// True when the project's original GUI version is below 3.4. Example: major 3, minor 2
        /// gives true; major 3, minor 4 gives false.
        /// </summary>
        private bool IsIntegratedControllerDroppedInMigration
        {
            get
            {
                return AsBuiltUtility.IsQuantumVersionLessThan3_4();
            }
        }

        /// <summary>
        /// Copies switch-leg settings. The emergency mode is applied together with the switch leg's
        /// graphical objects, and only when the source mode is not an emergency mode or the target
        /// can be set as emergency; otherwise the target keeps its mode.
        /// </summary>
        private void CopySwitchLegProperties(SwitchLeg targetSwitchLeg, SwitchLegDTO switchLegDTO)
        {
            targetSwitchLeg.AbsoluteMaximumLevel = switchLegDTO.AbsoluteMaximumLevel;
            targetSwitchLeg.AbsoluteMinimumLevel = switchLegDTO.AbsoluteMinimumLevel;
            targetSwitchLeg.BurnInTime = switchLegDTO.BurnInTime;
            targetSwitchLeg.ElectronicBypassLevel = switchLegDTO.ElectronicBypassLevel;

            if (!switchLegDTO.EmergencyModeType.IsEmergencyModeType() || targetSwitchLeg.CanSetAsEmergency)
            {
                targetSwitchLeg.SetEmergencyForSWLAndGraphicalItem(switchLegDTO.EmergencyModeType, targetSwitchLeg.GetAssignedGraphicalObjects().OfType<GraphicalObjectBase>().ToList());
            }

            targetSwitchLeg.Feed = switchLegDTO.Feed;
            targetSwitchLeg.DaylightValueObject.Gain = switchLegDTO.Gain;
            targetSwitchLeg.InrushDelay = switchLegDTO.InrushDelay;
            targetSwitchLeg.IsNightLight = switchLegDTO.IsNightLight;
            targetSwitchLeg.LampRunHoursThreshold = switchLegDTO.LampRunHoursThreshold;
            targetSwitchLeg.ManualOverrideLevel = switchLegDTO.ManualOverrideLevel;
            targetSwitchLeg.ProgrammedOffLevel = switchLegDTO.ProgrammedOffLevel;
            // High end and low end are passed together in a single call rather than set one at a
            // time.
            targetSwitchLeg.SetHighEndAndLowEndValues(switchLegDTO.HighEnd, switchLegDTO.LowEnd);
            targetSwitchLeg.AFCI = switchLegDTO.AFCI;

            // The preset levels are updated only when both the source parameter and the target
            // preset assignment exist.
            if (switchLegDTO.EmergencyModePresetAssignmentLevelParameter != null && targetSwitchLeg.EmergencyModePresetAssignment != null)
            {
                targetSwitchLeg.EmergencyModePresetAssignment.UpdateParameter(switchLegDTO.EmergencyModePresetAssignmentLevelParameter);
            }
            if (switchLegDTO.NightlightPresetAssignmentLevelParameter != null && targetSwitchLeg.NightlightPresetAssignment != null)
            {
                targetSwitchLeg.NightlightPresetAssignment.UpdateParameter(switchLegDTO.NightlightPresetAssignmentLevelParameter);
            }
        }
    }
}
