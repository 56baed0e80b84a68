/*
 * Area domain object that groups its loads into zones by fixture and builds fixture groups and
 * their circuits. It also works out which time clock events and time clocks affect it, counts
 * emergency and normal loads per wiring control type, and loads its graphical objects from the
 * project database. Zoning requests enter through ZoneLoadsWithSameFixtureInternal, which picks a
 * per-type helper by object type. Each helper asks GetZoneWithSameFixture for a single matching
 * zone and otherwise may create a new zone that inherits the old zone's name and settings. When a
 * zone is left with no zonables, it is deleted. Time clock data comes from a lazily created
 * wrapper that AddAffectingProgrammingTracker and RemoveAffectingProgrammingTracker keep up to
 * date.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    ///  This is the implementation of the area domain object defined by DesignerGUI.
    /// </summary>
    public partial class Area : AssignableObjectBase
                            , ISelfRecursive
                            , IAssociationObject<Area, OccupancyGroup>
                            , IAssociationObject<Area, DaylightingGroup>
                            , IAssociationObject<Area, Processor>
                            , IAssociationObject<Area, NaturalLightOptimizer>
                            , IAssociationObject<Area, AreaTemplate>
                            , IComponent
                            , IAssociationObject<Area, GraphicalSheet>
                            , ILampSettingsContainerOwner
                            , IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>
                            , IHyperionOverrideSettingsOwner<HyperionShadowSettings>
                            , IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>
                            , IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>
                            , IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>
                            , IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>
                            , IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>
                            , IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>
                            , IAreaBasedAssignableObject
                            , ISpaceType
                            , IObjectActivationState
                            , ISharedSceneParent
                            , IGloballyUniquelyIdentifiable
                            , IBelridorCloudSyncable
                            , IMyProjectSyncable
                            , IInstanceDataProvider<AreaInstanceData>
    {
        #region Private members
        // Created on first read of AreaTimeClockEventWrapper and kept for the life of the area, so
        // every caller works with the same set of registered events.
        private IAreaTimeClockEventWrapper areaTimeClockEventWrapper;
        // Created on first use by AssignableObjectHelper; the area's association events and
        // notifications all go through this one instance.
        private AreaBasedAssignableObject assignableObjectHelper;
        #endregion

        #region Public properties
        // A root area has no parent. Only the root also collects time clock events that affect no
        // area, as well as the emergency testing system's events.
        public bool IsRoot { get { return ParentArea == null; } }

        /// <summary>
        /// Gets the child zones of the area.
        /// </summary>
        /// <value>The child zones of the area.</value>
        private ZoneList ChildZones { get { if (childZones == null) { childZones = new ZoneList(this, "ChildZones"); childZones.Fetch(); } return childZones; } }

        /// <summary>
        /// Gets the child switchleg groups.
        /// </summary>
        /// <value>The child switchleg groups.</value>
        private SwitchLegGroupList ChildSwitchLegGroups { get { if (childSwitchLegGroups == null) { childSwitchLegGroups = new SwitchLegGroupList(this, "ChildSwitchLegGroups"); childSwitchLegGroups.Fetch(); } return childSwitchLegGroups; } }

        /// <summary>
        /// Gets the area time clock event wrapper.
        /// </summary>
        /// <value>
        /// The area time clock event wrapper.
        /// </value>
        internal IAreaTimeClockEventWrapper AreaTimeClockEventWrapper
        {
            get
            {
                // Built on first access only, so the wrapper never exists for areas whose time
                // clock data is never touched.
                if (areaTimeClockEventWrapper == null)
                {
                    areaTimeClockEventWrapper = new AreaTimeClockEventWrapper(this);
                }
                return areaTimeClockEventWrapper;
            }
        }
        #endregion

        #region Protocol Classes
        internal void AddAffectingProgrammingTracker(IAreaBasedProgrammingTracker programmingTracker)
        {
            // Only time clock events are recorded. Any other kind of programming tracker is
            // ignored without error.
            if (programmingTracker is TimeClockEvent)
            {
                AreaTimeClockEventWrapper.Add(programmingTracker as TimeClockEvent);
            }
        }

        internal void RemoveAffectingProgrammingTracker(IAreaBasedProgrammingTracker programmingTracker)
        {
            // Mirrors the add: only time clock events are removed, and other trackers pass through
            // untouched.
            if (programmingTracker is TimeClockEvent)
            {
                AreaTimeClockEventWrapper.Remove(programmingTracker as TimeClockEvent);
            }
        }
        #endregion

        #region Affecting Timeclock Events
        /// <summary>
        /// Gets the affecting time clock events.
        /// Not to be called from RH panel.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<TimeClockEvent> GetAffectingTimeClockEvents()
        {
            // ToList gives a new list, so events can be appended below without changing the
            // wrapper's own collection.
            List<TimeClockEvent> timeClockEvents = AreaTimeClockEventWrapper.GetAffectingTimeClockEvents().ToList();
            // Events that name no affected area at all are treated as affecting the root. For
            // example, an event with zero affected areas shows up in the root area's list and in
            // no other area's list.
            if (IsRoot)
            {
                foreach (TimeClock tc in Domain.GetChildTimeclocks())
                {
                    foreach (TimeClockEvent tce in tc.GetChildTimeClockEvents())
                    {
                        if (tce.GetAffectedAreas().Count == 0)
                            timeClockEvents.Add(tce);
                    }
                }
            }
            // Callers get a read-only view of the combined list.
            return timeClockEvents.AsReadOnly();
        }

        /// <summary>
        /// Gets the affecting time clock events, including the events of the emergency testing system timeclock.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<TimeClockEvent> GetAllAffectingTimeClockEvents()
        {
            // Starts from the normal affecting events, so the root also keeps the unassigned
            // events added there.
            List<TimeClockEvent> allTimeClockEvents = GetAffectingTimeClockEvents().ToList();
            // Only the root gets the emergency testing timeclock's events. It gets all of them,
            // without checking their affected areas, and only when the domain has that timeclock.
            if (IsRoot && Domain.DaliEmergencyTestingSystemTimeclock != null)
            {
                foreach (TimeClockEvent tce in Domain.DaliEmergencyTestingSystemTimeclock.GetChildTimeClockEvents())
                {
                    allTimeClockEvents.Add(tce);
                }
            }
            return allTimeClockEvents.AsReadOnly();
        }
        #endregion

        #region Shade Switchlegs
        /// <summary>
        /// Gets the all shade switchlegs.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<SwitchLeg> GetAllShadeSwitchlegs()
        {
            // Filters this area's switchlegs down to ShadeSwitchLeg instances and gives back a
            // read-only snapshot.
            return GetSwitchLegs().Where(swg => swg is ShadeSwitchLeg).ToList().AsReadOnly();
        }
        #endregion

        #region Delete
        private void PopulateAffectedAreasListAtTimeClockEventBeforeDelete()
        {
            // Each GetAffectedAreas result is thrown away. The loop runs the call on each
            // affecting event before deletion; it does not collect a value.
            foreach (TimeClockEvent tce in GetAffectingTimeClockEvents())
            {
                tce.GetAffectedAreas();
            }
        }

        private void PopulateAffectedDaylightingGroupBeforeDelete()
        {
            // As with the time clock events, AssociatedMembers is called only for its effect on
            // the group before deletion, and only when the area is assigned to a daylighting
            // group.
            DaylightingGroup dg = DaylightingGroupAssignedTo;
            if (dg != null)
            {
                dg.AssociatedMembers();
            }
        }
        #endregion

        #region IAreaBasedAssignableObject Members
        /// <summary>
        /// Gets all associated areas.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            // An area's only associated area is itself, so this always returns a one-element list.
            return new List<Area> { this }.AsReadOnly();
        }

        private AreaBasedAssignableObject AssignableObjectHelper
        {
            get
            {
                // Lazily creates the helper that stores the association event handlers for this
                // area.
                if (assignableObjectHelper == null)
                {
                    assignableObjectHelper = new AreaBasedAssignableObject(this);
                }
                return assignableObjectHelper;
            }
        }

        event AreaAssociated IAreaBasedAssignableObject.AreaAssociatedEvent
        {
            // Explicit interface event: subscriptions are stored on the helper, so adding a
            // handler creates the helper if needed.
            add { AssignableObjectHelper.AreaAssociatedEvent += value; }
            remove { AssignableObjectHelper.AreaAssociatedEvent -= value; }
        }

        /// <summary>
        /// Occurs when [area un associated event].
        /// </summary>
        /// <exclude/>
        event AreaUnassociated IAreaBasedAssignableObject.AreaUnAssociatedEvent
        {
            // Same forwarding as the associated event, for removals from an area.
            add { AssignableObjectHelper.AreaUnAssociatedEvent += value; }
            remove { AssignableObjectHelper.AreaUnAssociatedEvent -= value; }
        }


        /// <summary>
        ///  This is performed when an AssignableObject successfully becomes associated with an area.
        /// </summary>
        public void OnAreaAssociated()
        {
            // The helper is handed this area so it can raise the association event with it.
            AssignableObjectHelper.OnAreaAssociated(this);
        }

        /// <summary>
        /// This is performed when an AssignableObject successfully becomes removed from an area.
        /// </summary>
        public void OnAreaUnAssociated()
        {
            // The helper raises the unassociated event on behalf of this area.
            AssignableObjectHelper.OnAreaUnAssociated(this);
        }

        #endregion

        /// <summary>
        /// Gets the same fixture zone.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <returns>Retrieves the zone with the same fixture</returns>
        public Zone GetZoneWithSameFixture(ProjectDomainObjectBase domainObject)
        {
            // Returns a zone only when exactly one zone of this area accepts the object. With no
            // match, or with two or more, it returns null, and callers then usually create a new
            // zone.
            Zone currentZone = null;

            // GetAvailableAreaRoot the possible zone and return the matching zone
            IEnumerable<Zone> retrievedZones = null;
            // Fixture types are grouped only when the fixture is a smart load, a Belridor smart
            // load, or a legacy KNET load type; any other fixture gives null. Emitters are always
            // matched. Any other object type throws NotSupportedException.
            switch (domainObject.ObjectType)
            {
                case ObjectType.Fixture:
                case ObjectType.SplitVoltage_SwitchLeg:
                case ObjectType.ShadeFixture:
                case ObjectType.SmartFixture:
                case ObjectType.FanFixture:
                case ObjectType.ReceptacleFixture:
                case ObjectType.OblaniaFixture:
                    {
                        // Every object type in this case group must be a Fixture instance, or the
                        // cast throws.
                        var fixture = (Fixture)domainObject;
                        if (
                            fixture.IsSmartLoadFixture
                            || fixture.IsBelridorSmartLoadFixture
                            || fixture.LoadType.IsLegacyKNET())
                        {
                            retrievedZones = GetZones().Where(z => z.CanGroupBasedOnFixture(fixture));
                        }
                        break;
                    }
                case ObjectType.SwitchLegGroup:
                    {
                        var switchLegGroup = (SwitchLegGroup)domainObject;
                        // A switchleg group is matched only if none of its switchlegs is a
                        // non-smart load. A group with no switchlegs therefore still gets matched.
                        if (!switchLegGroup.GetAssociatedSwitchLegs().Any(sw => !sw.IsSmartLoad))
                        {
                            retrievedZones = GetZones().Where(z => z.CanGroupBasedOnSwitchLegGroupFixture(switchLegGroup));
                        }
                        break;
                    }
                case ObjectType.SwitchLeg:
                    {
                        var switchLeg = (SwitchLeg)domainObject;
                        if (switchLeg.IsSmartLoad)
                        {
                            retrievedZones = GetZones().Where(z => z.CanGroupBasedOnSwitchLegFixture(switchLeg));
                        }
                        break;
                    }
                case ObjectType.Emitter:
                    {
                        retrievedZones = GetZones().Where(z => z.CanGroupBasedOnEmitterFixture((Emitter)domainObject));
                        break;
                    }
                default:
                    {
                        throw new NotSupportedException();
                    }
            }
            // The Where query is deferred, so Count and First each run the zone filter again over
            // GetZones.
            if (retrievedZones != null && retrievedZones.Count() == 1)
            {
                currentZone = retrievedZones.First();
            }
            return currentZone;
        }

        /// <summary>
        /// Internal method used to add the corresponding zone.
        /// </summary>
        /// <remarks>
        /// Here are some rules to determine if a new zone is created or not, when switchleg movement happens
        /// Rule 1) If a fixture switchleg is moved to a fixture area, then we GetAvailableAreaRoot a matching zone in that fixture area, else creates a new zone
        /// Rule 2) If no zone is found for a particular switchleg movement, if isIndividualLoadMovement is false, then, GetAvailableAreaRoot a matching fixture added zone. If a fixture added zone is not found add a new zone
        /// Rule 3) If a fixture switchleg is added between 2 similar fixtures, it is not considered a individual load movement
        /// Rule 4) A load can be moved between zones if there is a matching zone. In case of no mathcing zones, a new zone is created.
        /// Ruel 5) In a timeclock if area is added before zoning control UI => should not add PeakDemandZone
        /// </remarks>
        public void ZoneLoadsWithSameFixtureInternal(ProjectDomainObjectBase objectToGroup)
        {
            // Picks the zoning helper for the object's type. Single loads are moved as individual
            // movements, which may create new zones. Loads taken from a whole zone are moved with
            // individual movement off, so a load with no matching zone stays where it is.
            switch (objectToGroup.ObjectType)
            {
                case ObjectType.SwitchLeg:
                    {
                        SwitchLeg switchLegToMove = (SwitchLeg)objectToGroup;
                        ZoneLoadsWithSameFixtureForSwitchLeg(switchLegToMove, true);
                        break;
                    }
                case ObjectType.FixtureAssignment:
                    {
                        // A fixture assignment is zoned through its parent switchleg. That parent
                        // must be a SwitchLeg, or the cast throws.
                        SwitchLeg switchLegToMove = (SwitchLeg)objectToGroup.BelridorParent;
                        ZoneLoadsWithSameFixtureForFixtureAssignment(switchLegToMove, true);
                        break;
                    }
                case ObjectType.SwitchLegGroup:
                    {
                        SwitchLegGroup switchLegGroup = (SwitchLegGroup)objectToGroup;
                        ZoneLoadsWithSameFixtureForSwitchLegGroup(switchLegGroup, true);
                        break;
                    }
                case ObjectType.Zone:
                {
                    Zone zoneToPair = (Zone)objectToGroup;
                    // A zone is split up only if it has no zone control UIs and no address on the
                    // link; otherwise nothing happens.
                    if(zoneToPair.GetAssignedZoneControlUIs().Count == 0 && !zoneToPair.AddressOnLink.HasValue)
                    {
                        // Only switchlegs that are not part of any switchleg group are moved one
                        // by one here; grouped ones are handled through their groups in the next
                        // loop. ToList takes snapshots so the reassignments don't alter the
                        // collections being walked.
                        foreach (SwitchLeg swl in zoneToPair.GetAssignedSwitchLegs().Where(sw=>sw.ObservableAssignedSwitchLegGroupSwitchLegAssociations.Count == 0).ToList())
                        {
                            ZoneLoadsWithSameFixtureForSwitchLeg(swl, false);
                        }
                        foreach (SwitchLegGroup switchLegGroup in zoneToPair.GetAssignedSwitchLegGroups().ToList())
                        {
                            ZoneLoadsWithSameFixtureForSwitchLegGroup(switchLegGroup, false);
                        }
                    }
                    break;
                }
                case ObjectType.PeakDemandZone:
                case ObjectType.FutureDimmingZone:
                {
                    //Not called from programmming
                    //called from pair this.PairObject(Zone,Zone) this link
                    //If object is IFDZ/IPDZ, associated Switchlegs of new IFDZ to be created, and old IFDZ, hence rename and move switchlegs
                    //to a new IFDZ
                    Zone existingZone = (Zone)objectToGroup;
                    // The new zone has the same type as the existing zone and takes the next free
                    // name based on the existing one. All of the existing zone's switchlegs then
                    // move to the new zone.
                    Zone newZone = AddNewZone(existingZone.ObjectType, GetNextAvailableNameInList(existingZone.ObjectType, existingZone.Name));
                    foreach (SwitchLeg switchLeg in existingZone.GetAssignedSwitchLegs().ToList())
                    {   
                        newZone.AssignItemInternal(switchLeg);
                    }
                    // The old zone is deleted only if nothing at all is left in it. Zonables that
                    // are not switchlegs keep it alive.
                    if (!existingZone.GetAssignedZonables().Any())
                    {   
                        existingZone.Delete();
                    }
                    break;
                }
                case ObjectType.SmartLamp:
                {
                    SmartLamp smartlamp = (SmartLamp)objectToGroup;
                    // A smart lamp is zoned through its emitter as an individual movement.
                    ZoneLoadsWithSameFixtureForEmitter(smartlamp.Emitter, true);
                    break;
                }
                case ObjectType.Emitter:
                {
                    ZoneLoadsWithSameFixtureForEmitter((Emitter)objectToGroup, true);
                    break;
                }
                case ObjectType.ChromaZone:
                {
                    ChromaZone chromaZone = (ChromaZone)objectToGroup;
                    // A chroma zone with a link address is left alone. Otherwise each of its
                    // emitters is rezoned without creating new zones.
                    if(!chromaZone.AddressOnLink.HasValue)
                    {
                        foreach (Emitter emitter in chromaZone.GetAssignedZonables().OfType<Emitter>().ToList())
                        {
                            ZoneLoadsWithSameFixtureForEmitter(emitter, false);
                        }
                    }
                    break;
                }
                default:
                    {
                        // Unlisted object types are rejected with NotSupportedException.
                        throw new NotSupportedException();
                    }
            }
        }

        /// <summary>
        /// Zones the loads with same fixture for fixture assignment.
        /// </summary>
        /// <param name="switchLegToMove">The switch leg to move.</param>
        /// <param name="isIndividualLoadMovement">if set to <c>true</c> [is individual load movement].</param>
        private void ZoneLoadsWithSameFixtureForFixtureAssignment(SwitchLeg switchLegToMove, bool isIndividualLoadMovement)
        {
            // Acts only when the switchleg has no zone yet. If no single matching zone exists and
            // this is an individual movement, a new zone is created, but only for load types that
            // support zoning.
            if (switchLegToMove.AssociatedZone == null)
            {
                Zone currentZone = GetZoneWithSameFixture(switchLegToMove);

                if (currentZone == null &&
                    isIndividualLoadMovement)
                {
                    if (switchLegToMove.LoadType.DoesLoadTypeSupportZoning())
                    {
                        currentZone = AddNewZone();
                    }
                }
                // The switchleg joins the zone only when its load type supports zoning. Otherwise
                // it stays without a zone.
                if (switchLegToMove.LoadType.DoesLoadTypeSupportZoning())
                {
                    currentZone.AssignItemInternal(switchLegToMove);
                }
            }
        }

        /// <summary>
        /// Updates multiple zone fixture assignment.
        /// </summary>
        /// <param name="fixtureAssignmentsToUpdate">The fixture assignments to update.</param>
        /// <param name="switchLegGroupsToUpdate">The switch leg groups to update.</param>
        /// <param name="newFixtureObject">New Fixture Object.</param>
        public void UpdateMultipleZoneFixtureAssignment(List<FixtureAssignment> fixtureAssignmentsToUpdate,
                                                        List<SwitchLegGroup> switchLegGroupsToUpdate,
                                                        DomainObjectBase newFixtureObject)
        {
            // The update is done inside a command, and Execute runs it.
            var command = new UpdateMultiZoneFixtureAssignmentCommand(this, fixtureAssignmentsToUpdate, switchLegGroupsToUpdate, newFixtureObject);
            command.Execute();
        }

        /// <summary>
        /// Updates multiple zone fixture assignment.
        /// </summary>
        /// <param name="fixtureAssignmentsToUpdate">The fixture assignments to update.</param>
        /// <param name="switchLegGroupsToUpdate">The switch leg groups to update.</param>
        /// <param name="newFixtureObject">New Fixture Object.</param>
        /// <param name="controlTypeToZoneMapping">Control type to zone mapping.</param>
        public void UpdateMultipleZoneFixtureAssignment(List<FixtureAssignment> fixtureAssignmentsToUpdate,
                                                        List<SwitchLegGroup> switchLegGroupsToUpdate,
                                                        DomainObjectBase newFixtureObject,
                                                        Dictionary<ControlType, Zone> controlTypeToZoneMapping)
        {
            // Same as the other overload, except that the caller's control-type-to-zone mapping is
            // passed to the command.
            var command = new UpdateMultiZoneFixtureAssignmentCommand(this, fixtureAssignmentsToUpdate, switchLegGroupsToUpdate, newFixtureObject, controlTypeToZoneMapping);
            command.Execute();
        }

        /// <summary>
        /// Adds a new SwitchLegGroup container and fixtures, switchlegs and zones.
        /// </summary>
        /// <param name="fixtureGroup"></param>
        /// <param name="switchLegGroupToAppend"></param>
        /// <param name="switchLegGroupGraphicalItem"></param>
        /// <returns></returns>
        public SwitchLegGroup AddNewSwitchLegGroupChild(FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroupToAppend,
                                                   GraphicalDomainObjectBase switchLegGroupGraphicalItem = null)
        {
            // Runs the command, then returns the last child switchleg group. The result is correct
            // only if the command appended the new group at the end of ChildSwitchLegGroups.
            var tx = new AddNewSwitchLegGroupChildCommand(this, fixtureGroup, switchLegGroupToAppend, switchLegGroupGraphicalItem);
            tx.Execute();
            return ChildSwitchLegGroups.Last();
        }

        // The fixture group's first fixture decides the zone and the first switchleg, and First
        // throws if the group has no fixtures. Without a group to append to, a fresh switchleg and
        // group are built. With one, the new group reuses or copies that group's circuit layout.
        // Either way, an auto-associated controller is added at the end if required.
        internal SwitchLegGroup AddNewSwitchLegGroupChildInternal(FixtureGroup fixtureGroup, SwitchLegGroup switchLegGroupToAppend,
                                                   GraphicalDomainObjectBase switchLegGroupGraphicalItem = null)
        {
            SwitchLeg switchLeg;
            SwitchLegGroup newSwitchLegGroup = null;

            Fixture fixture = fixtureGroup.GetAssignedFixtures().First();
            Zone zone = null;

            if (switchLegGroupToAppend == null)
            {
                // May be null. AddSwitchLegToZone then creates a new zone for the first switchleg.
                zone = GetZoneWithSameFixture(fixture);
                switchLeg = AddSwitchLegToZone(this, fixture, zone);
                newSwitchLegGroup = AddNewSwitchLegGroupAndAssignSwitchLeg(switchLeg);
                if (switchLegGroupGraphicalItem != null)
                {
                    newSwitchLegGroup.AssignGraphicalObject(switchLegGroupGraphicalItem);
                }
                newSwitchLegGroup.AssignFixtureGroupInternal(fixtureGroup);
            }
            else
            {
                // A smart-load fixture gets a new switchleg in the zone of the appended group's
                // first switchleg. Any other fixture shares the appended group's first switchleg,
                // whose fixture count for this fixture is raised by one.
                if (fixture.IsSmartLoadFixture)
                {
                    switchLeg = AddSwitchLegToZone(this, fixture,
                                                   switchLegGroupToAppend.GetAssociatedSwitchLegs()[0].AssociatedZone);
                }
                else
                {
                    switchLeg = switchLegGroupToAppend.GetAssociatedSwitchLegs().First();
                    switchLeg = AddSwitchLegToZone(this, fixture, null, switchLeg);
                }

                newSwitchLegGroup = AddNewSwitchLegGroupAndAssignSwitchLeg(switchLeg);
                if (switchLegGroupGraphicalItem != null)
                {
                    newSwitchLegGroup.AssignGraphicalObject(switchLegGroupGraphicalItem);
                }
                // The group must be assigned to the fixture group first, because
                // AssignFixturesToSwitchLegs walks newSwitchLegGroup.AssociatedFixtureGroup.
                fixtureGroup.AssignSwitchLegGroup(newSwitchLegGroup);
                AssignFixturesToSwitchLegs(this, switchLegGroupToAppend, newSwitchLegGroup);                                
            }
            newSwitchLegGroup.AddAutoAssociatedControllerIfRequired();
            return newSwitchLegGroup;            
        }

        /// <summary>
        /// Assigns the fixtures to switch legs.
        /// </summary>
        /// <param name="parentArea"></param>
        /// <param name="switchLegGroupToAppend">The switch leg group to append.</param>
        /// <param name="newSwitchLegGroup">The new switch leg group.</param>
        private void AssignFixturesToSwitchLegs(Area parentArea, SwitchLegGroup switchLegGroupToAppend, SwitchLegGroup newSwitchLegGroup)
        {
            // Fixtures and switchleg associations are paired by position: fixture i goes with
            // association i. The zone and control type of the group's first switchleg are the
            // starting point for every fixture that needs a new switchleg.
            SwitchLeg switchLeg = newSwitchLegGroup.GetSwitchLegGroupSwitchLegAssociations()[0].AssociatedSwitchLeg;
            Zone zone = switchLeg.AssociatedZone;

            ControlType zoneType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(switchLeg.LoadType);

            // The zone variable is not reset on each pass. A zone picked for one fixture of a
            // different control type stays in use for the fixtures that follow.
            for (int i = 0; i < newSwitchLegGroup.AssociatedFixtureGroup.GetAssignedFixtures().Count; ++i)
            {
                SwitchLeg newSwitchLeg = null;
                Fixture fixture = newSwitchLegGroup.AssociatedFixtureGroup.GetAssignedFixtures()[i];
                // No association exists yet at this index, so one has to be built. For example,
                // with three fixtures and one association, fixtures 1 and 2 take this path.
                if (newSwitchLegGroup.GetSwitchLegGroupSwitchLegAssociations().Count <= i)
                {
                    //check if fixture belongs to a different control type
                    if (zoneType != LoadTypeReference.Instance.GetControlTypeForGivenLoadType(fixture.LoadType))
                    {
                        //may belong to a different WiringControlType. Get zone from the switchlegGroup being appended
                        zone = switchLegGroupToAppend.GetAssociatedSwitchLegs()[i].AssociatedZone;
                        // For a fixture of another control type, the zone comes from the appended
                        // group's switchleg at the same index, and GetCompatibleZoneForSwitchLeg
                        // may then narrow it to a compatible zone or to null.
                        zone = newSwitchLegGroup.GetCompatibleZoneForSwitchLeg(fixture, zone);  //null or a compatible zone                        
                    }

                    // Looks in the appended group for a switchleg that allows several fixtures and
                    // already holds this fixture. If one is found, its fixture count is raised and
                    // it is reused. If not, a new switchleg is created.
                    switchLeg = (switchLegGroupToAppend != null) ? switchLegGroupToAppend.GetAssociatedSwitchLegs().FirstOrDefault(swl => !swl.CanAllowSingleFixtureOnly && swl.GetFixtureAssignments().Any(fa => fa.AssignedFixture == fixture)) : null;
                    newSwitchLeg = AddSwitchLegToZone(parentArea, fixture, zone, switchLeg);
                    newSwitchLegGroup.AssignSwitchLeg(newSwitchLeg);
                }
                else
                {
                    // An association already exists at this index, and the group supplies its
                    // switchleg.
                    newSwitchLeg = newSwitchLegGroup.AddSwitchLegToExistingSwitchLegGroupAssociation(i);
                }
                // If the switchleg holds no assignment for this fixture, its first fixture
                // assignment is pointed at the fixture instead.
                if (!newSwitchLeg.ChildFixtureAssignments.Any(fa => fa.AssignedFixture == fixture))
                {
                    newSwitchLeg.GetFixtureAssignments()[0].SetProperty("AssignedFixture", fixture);
                }
                // Skipped when zone is null. Otherwise the switchleg is added to the zone only if
                // the zone doesn't already hold it, which avoids a duplicate assignment.
                if (zone != null && !zone.GetAssignedSwitchLegs().Contains(newSwitchLeg))
                {
                    zone.AssignZonable(newSwitchLeg);
                }
            }
        }

        // With no switchleg given, a new one is made with the fixture's load type in the given
        // zone, or in a new zone of parentArea when zone is null. With a switchleg given, that
        // switchleg is returned, and its fixture count is raised only if it already has an
        // assignment for this fixture.
        private SwitchLeg AddSwitchLegToZone(Area parentArea, Fixture fixture, Zone zone = null, SwitchLeg switchleg = null)
        {
            SwitchLeg addedSwitchLeg = null;
            if (switchleg == null)
            {
                zone = (zone == null) ? parentArea.AddNewZone() : zone;
                addedSwitchLeg = AddNewSwitchLegAndAssign(zone, fixture.LoadType, false);
            }
            else
            {
                FixtureAssignment assignment = switchleg.GetFixtureAssignments().FirstOrDefault(fa=>fa.AssignedFixture.Equals(fixture));
                if (assignment != null)
                {
                    // For example, an assignment holding 2 fixtures is set to 3. If no assignment
                    // matches, the switchleg is returned without changes.
                    uint numbefoFixture = assignment.NumberOfFixtures + 1;
                    assignment.SetProperty("NumberOfFixtures", numbefoFixture);
                }
                addedSwitchLeg = switchleg;
            }
            return addedSwitchLeg;
        }

        /// <summary>
        /// Zones the loads with same fixture for the emitter.
        /// </summary>
        /// <param name="emitterToMove">The emitter to move.</param>
        /// <param name="isIndividualLoadMovement">if set to <c>true</c> [is individual load movement].</param>
        private void ZoneLoadsWithSameFixtureForEmitter(Emitter emitterToMove, bool isIndividualLoadMovement)
        {
            // On an individual movement with no single matching zone, a new chroma zone is made.
            // It starts with an empty name and then takes the name and settings of the emitter's
            // current zone.
            Zone currentZone = GetZoneWithSameFixture(emitterToMove);

            if (currentZone == null &&
                isIndividualLoadMovement)
            {
                currentZone = AddNewZone(ObjectType.ChromaZone, string.Empty);
                RetainZoneInformation(emitterToMove.AssociatedZone, currentZone);
            }
            // Without a target zone, the emitter stays where it is. When it does move, the zone it
            // left is deleted once that zone holds no zonables. For example, an emitter that was
            // alone in its zone leaves that zone empty, so the zone is removed.
            if (currentZone != null)
            {
                Zone existingZone = emitterToMove.AssociatedZone;
                currentZone.AssignItemInternal(emitterToMove);
                if (existingZone != null && !existingZone.GetAssignedZonables().Any())
                {
                    existingZone.Delete();
                }
            }
        }

        /// <summary>
        /// Zones the loads with same fixture for switch leg.
        /// </summary>
        /// <param name="switchLegToMove">The switch leg to move.</param>
        /// <param name="isIndividualLoadMovement">if set to <c>true</c> [is individual load movement].</param>
        private void ZoneLoadsWithSameFixtureForSwitchLeg(SwitchLeg switchLegToMove, bool isIndividualLoadMovement)
        {
            // A new zone is created only for an individual movement of a load type that supports
            // zoning. It inherits the old zone's name and settings.
            Zone currentZone = GetZoneWithSameFixture(switchLegToMove);

            if (currentZone == null &&
                isIndividualLoadMovement && switchLegToMove.LoadType.DoesLoadTypeSupportZoning())
            {
                currentZone = AddNewZone();
                RetainZoneInformation(switchLegToMove.AssociatedZone, currentZone);
            }
            if (currentZone != null)
            {
                Zone existingZone = switchLegToMove.AssociatedZone;
                // The switchleg moves only if its load type supports zoning. The old zone is
                // checked for emptiness either way.
                if (switchLegToMove.LoadType.DoesLoadTypeSupportZoning())
                {
                    currentZone.AssignItemInternal(switchLegToMove);
                }
                if (existingZone != null && existingZone.GetAssignedZonables().Count == 0)
                {
                    existingZone.Delete();
                }
            }
        }

        // Does nothing for a load that had no zone. Otherwise the new zone takes the old zone's
        // name and a copy of its single-child property settings.
        internal void RetainZoneInformation(Zone existingZone, Zone newZone)
        {
            if (existingZone != null)
            {
                string newName = existingZone.Name;
                // The name comparison ignores case and uses the invariant culture. The old zone,
                // if it is a child of this area, counts as a clash, so its name is never reused as
                // is here.
                if (ChildZones.Any(child => string.Compare(child.Name, newName, true, I18NManager.InvariantCulture) == 0))
                {
                    newName = ChildZones.GetNextObjectNameBasedOf(newName);
                }
                newZone.Name = newName;
                existingZone.CopySingleChildProperty(newZone);
            }
                }

        /// <summary>
        /// Add Loads with same fixture for SwitchLeg Group.
        /// </summary>
        /// <param name="switchLegGroup">The switch leg group.</param>
        /// <param name="isIndividualLoadMovement">if set to <c>true</c> [is individual load movement].</param>
        private void ZoneLoadsWithSameFixtureForSwitchLegGroup(SwitchLegGroup switchLegGroup, bool isIndividualLoadMovement)
        {
            // Moves each switchleg of a group into a matching zone. Zones that come from another
            // area are replaced by new zones, and a map makes switchlegs that shared an old zone
            // share the new one too. During a paste, the source group's zone layout is copied by
            // position.
            Zone existingZone;
            Zone currentZone;

            SwitchLegGroup pastedSwitchLegGroup = null;            
            // During a paste, the clipboard cache maps source objects (keys) to pasted copies
            // (values). The key whose value is this group is the source group.
            if (ClipboardContext.Instance.IsPasteInProgress)
            {
                pastedSwitchLegGroup = ClipboardContext.Instance.Cache.FirstOrDefault(item => item.Value == switchLegGroup).Key as SwitchLegGroup;
            }

            List<Zone> sourceSwitchLegGroupZones = new List<Zone>();
            List<Zone> processedZones = new List<Zone>();
            if (pastedSwitchLegGroup != null)
            {
                // Kept parallel to the source group's switchlegs, one entry per switchleg.
                // Uncontrolled switchlegs contribute null entries.
                sourceSwitchLegGroupZones.AddRange(pastedSwitchLegGroup.GetAssociatedSwitchLegs().Select(swl => swl.AssociatedZone));
            }

            Dictionary<Zone, Zone> modifiedZones = new Dictionary<Zone, Zone>();

            var associatedSwitchLegs = switchLegGroup.GetAssociatedSwitchLegs();
            int index = 0;

            foreach (var switchLeg in associatedSwitchLegs)
            {                
                existingZone = switchLeg.AssociatedZone;

                // During a paste, switchlegs that already have a zone are skipped. Their zone is
                // still recorded and the index still moves forward, so positions stay aligned.
                if (pastedSwitchLegGroup != null && existingZone != null)
                {              
                    processedZones.Add(existingZone);
                    ++index;
                    continue;
                }
                currentZone = GetZoneWithSameFixture(switchLeg);

                if (currentZone == null &&
                    isIndividualLoadMovement)
                {
                    // A new zone is needed only when the switchleg has no zone or its zone belongs
                    // to another area. A zone already in this area is kept.
                    if (existingZone == null ||
                       !(existingZone.BelridorParent.Equals(this)))
                    {
                        // For example, two switchlegs from the same outside zone X both end up in
                        // the one new zone made for the first of them.
                        if (existingZone != null && modifiedZones.ContainsKey(existingZone))
                        {
                            currentZone = modifiedZones[existingZone];
                        }
                        else
                        {
                            // Because && binds tighter than ||, a new zone is made either when
                            // nothing is being pasted, or when this is the first position holding
                            // this source zone and no zone has yet been recorded for this
                            // position. For example, with source zones [A, A, B], positions 0 and
                            // 2 get new zones and position 1 reuses the zone from position 0.
                            if (pastedSwitchLegGroup == null || 
                                sourceSwitchLegGroupZones.IndexOf(sourceSwitchLegGroupZones[index]) == index && 
                                processedZones.Count() <= index) //not part of a copied project/option pack
                            {
                                currentZone = AddNewZone();
                            }
                            else
                            {
                                //Pasted project/option pack. In the structure copied, multiple switches were associated to a single zone
                                currentZone = processedZones[sourceSwitchLegGroupZones.IndexOf(sourceSwitchLegGroupZones[index])];
                            }                            
                            // The name and settings come from the switchleg's previous zone. For a
                            // switchleg with no zone, nothing is copied.
                            RetainZoneInformation(existingZone, currentZone);

                            if (existingZone != null) //uncontrolled zones have a null zone
                            {
                                modifiedZones.Add(existingZone, currentZone);
                            }
                        }
                    }
                }
                if (currentZone != null)
                {                    
                    // Unlike the single-switchleg path, this assigns through AssignZonable. After
                    // the move, the old zone is deleted once it is empty.
                    currentZone.AssignZonable(switchLeg);

                    if (existingZone != null && existingZone.GetAssignedZonables().Count == 0)
                    {
                        existingZone.Delete();
                    }                    
                }
                // Holds the zone the switchleg ended up in, which may be null. Later positions
                // read it by index to reuse the zone of an earlier switchleg that shared their
                // source zone.
                processedZones.Add(switchLeg.AssociatedZone); //preassociated objects may not be handled yet during paste. This is to determine if multiple switches were associated to a single zone in a copied project/option pack

                ++index;
            }
        }

        /// <summary>
        /// Method that retrieves a map of load count for both emergency and non-emergency groups keyed off of control types.
        /// </summary>
        /// <returns>Returns a dictionary with LoadCount object as a value and ControlType as the key.</returns>
        public IDictionary<WiringControlType, LoadCount> GetLoadCount()
        {
            // Every switchleg, smart lamp and emitter counts as one load, grouped under the wiring
            // control type of its load type. Wiring types with no loads get no entry, so an area
            // with no loads returns an empty dictionary. For example, three switchlegs of one
            // wiring type with one in emergency mode give Emergency 1 and NonEmergency 2.
            Dictionary<WiringControlType, LoadCount> shadeTypeControlTypeLoadCountMap = new Dictionary<WiringControlType, LoadCount>();
            var relevantSwitchLegs = GetAllSwitchLegs();

            foreach (var switchLeg in relevantSwitchLegs)
            {
                WiringControlType controlType =
                    LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(switchLeg.LoadType);
                if (!shadeTypeControlTypeLoadCountMap.ContainsKey(controlType))
                {
                    shadeTypeControlTypeLoadCountMap.Add(controlType, new LoadCount());
                }

                // A switchleg counts as emergency when its emergency mode type is an emergency
                // mode; otherwise it counts as normal.
                if (switchLeg.EmergencyModeType.IsEmergencyModeType())
                {
                    shadeTypeControlTypeLoadCountMap[controlType].Emergency += 1;
                }
                else
                {
                    shadeTypeControlTypeLoadCountMap[controlType].NonEmergency += 1;
                }
            }

            foreach (var smartLamp in GetAllSmartLamps())
            {
                // A smart lamp's wiring type comes from the load type of its assigned fixture.
                WiringControlType controlType = LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(smartLamp.AssignedFixture.LoadType);
                if (!shadeTypeControlTypeLoadCountMap.ContainsKey(controlType))
                {
                    shadeTypeControlTypeLoadCountMap.Add(controlType, new LoadCount());
                }
                if (smartLamp.IsEmergency)
                {
                    shadeTypeControlTypeLoadCountMap[controlType].Emergency += 1;
                }
                else
                {
                    shadeTypeControlTypeLoadCountMap[controlType].NonEmergency += 1;
                }
            }

            foreach (var emitter in GetAllEmitterLoads())
            {
                // An emitter's wiring type comes from its first associated fixture only. First
                // throws if the emitter has no fixtures.
                WiringControlType controlType = LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(emitter.GetAssociatedFixtures().First().LoadType);
                if (!shadeTypeControlTypeLoadCountMap.ContainsKey(controlType))
                {
                    shadeTypeControlTypeLoadCountMap.Add(controlType, new LoadCount());
                }
                if (emitter.IsEmergency)
                {
                    shadeTypeControlTypeLoadCountMap[controlType].Emergency += 1;
                }
                else
                {
                    shadeTypeControlTypeLoadCountMap[controlType].NonEmergency += 1;
                }
            }
            return shadeTypeControlTypeLoadCountMap;
        }

        /// <summary>
        /// Gets the affecting time-clocks.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        /// <returns>Retrieves all the timeclock affecting the given command type</returns>
        public ReadOnlyCollection<TimeClock> GetAffectingTimeClocks(AssignmentCommandType commandType)
        {
            // Only events that affect the area directly are considered. A time clock is listed
            // when at least one of its events has a preset assignment for this area with the given
            // command type. Each time clock appears once, in the order its first qualifying event
            // is found.
            List<TimeClock> timeClocks = new List<TimeClock>();
            foreach (TimeClockEvent timeClockEvent in AreaTimeClockEventWrapper.GetAffectingTimeClockEvents(AffectedByType.Direct))
            {
                // The event's parent must be a TimeClock, or the cast throws.
                TimeClock timeClock = (TimeClock)timeClockEvent.BelridorParent;
                if (timeClockEvent.ContainsPresetAssignment(this, commandType) && !timeClocks.Contains(timeClock))
                {
                    timeClocks.Add(timeClock);
                }
            }
            return timeClocks.AsReadOnly();
        }
        #region perAreaGraphicalFetch

        protected override void FetchAssignedGraphicalObjects()
        {
            // The first query is run with this area's Id. If it returns any rows, each row is
            // loaded as a graphical object and the method returns without running the fallback
            // query.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GrphiclObjctForDomainObjct"))
            {
                dbProvider.Add("@InpDomainObjectID", Id);
                IBelridorDataReader sqliteDataReader = dbProvider.ExecuteReader();
                if (sqliteDataReader.Read())
                {
                    // Read already moved to the first row, so a do-while processes that row before
                    // reading the next one.
                    do
                    {
                        FetchAssignedGraphicalObject(sqliteDataReader);
                    }
                    while (sqliteDataReader.Read());
                    return;
                }
                // The fallback query runs only when the first query returned no rows, and at most
                // one row of it is loaded. Both providers are disposed when the using blocks end.
                using (IDBProvider dbProvider1 = DataAccessManager.NewProjectProvider("sel_GrphiclFpForDomainObjct"))
                {
                    dbProvider1.Add("@InpDomainObjectID", Id);
                    sqliteDataReader = dbProvider1.ExecuteReader();
                    if (sqliteDataReader.Read())
                    {
                        FetchAssignedGraphicalObject(sqliteDataReader);
                    }
                    return;
                }
            }
        }
        #endregion
    }   
}
