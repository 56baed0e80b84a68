/*
 * Supplies condition operand choices, applies named property changes with business-rule
 * pre-validation and change notification, and recreates link wiring between pasted devices. Pasted
 * links are matched to their copies through the clipboard cache, and paste failures are recorded
 * in the clipboard context against a cloned device's graphic. Property changes cascade into child
 * areas, DALI emergency switch legs and the emergency-testing timeclock, where turning a test
 * recurrence off removes the scheduled events that ran that test. Cached emergency controllers are
 * loaded before use and spread round-robin across the test groups after those groups are sorted in
 * descending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Cache=Belridor.Gulliver.Infrastructure.CachingFramework.Cache;
using MonthOfYear=Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.MonthOfYear;
using DayOfWeekType=Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.DayOfWeekType;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Domain : ConditionDomainObjectBase, IRootAreaParent, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IInstanceDataProvider<DomainInstanceData>
    {
        #region Overriden Methods

        /// <summary>
        /// Month-of-year and day-of-week conditions get an enum operand built from every value of
        /// their enum except Any, so Any is never offered as a choice; every other property falls
        /// through to the base implementation.
        /// </summary>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType)
        {
            switch (propertyEnum)
            {
                case RuntimePropertyNumberEnum.MonthOfYear:
                    {
                        List<object> monthOfYearValueList = Enum.GetValues(typeof(MonthOfYear)).OfType<object>().ToList();
                        monthOfYearValueList.Remove(MonthOfYear.Any);
                        return new EnumBasedConditionOperand(monthOfYearValueList);
                    }
                case RuntimePropertyNumberEnum.DayOfWeekType:
                    {
                        List<object> dayOfWeekValueList = Enum.GetValues(typeof(DayOfWeekType)).OfType<object>().ToList();
                        dayOfWeekValueList.Remove(DayOfWeekType.Any);
                        return new EnumBasedConditionOperand(dayOfWeekValueList);
                    }

                default:
                    return base.GetConditionOperandValue(propertyEnum, conditionType);
            }
        }

        /// <summary>
        /// Each copied link goes to the Pegasus path, which counts assigned link nodes, or to the
        /// general path, which counts devices on the link; both recreate the link only when every
        /// member was copied.
        /// </summary>
        internal void CloneLinkConnections(IList<Link> connections)
        {
            if (connections.Any())
            {
                foreach (Link sourceLink in connections)
                {
                    if (sourceLink is PegasusLink)
                    {
                        ClonePegasusLinkConnection(sourceLink);
                    }
                    else
                    {
                        CloneLinkConnection(sourceLink);
                    }
                }
            }
        }

        /// <summary>
        /// The link is pasted only when every device on it is a key in the clipboard cache. For
        /// example, if 3 devices sit on the link and only 2 were copied, the counts differ and the
        /// else branch runs instead.
        /// </summary>
        private void CloneLinkConnection(Link sourceLink)
        {
            var devicesOnLink = sourceLink.DevicesOnLink;
            if (devicesOnLink.Count > 0 && sourceLink.LinkInfo.LinkType.IsCanvasConnectionSupported())
            {
                var linkAssignableObjects = devicesOnLink.Where(d => ClipboardContext.Instance.Cache.ContainsKey(d)).ToList();
                if (devicesOnLink.Count == linkAssignableObjects.Count)
                {
                    // If the link already has a clone holding as many devices as were copied, its
                    // wiring is already complete and pasting again is skipped.
                    if(ClipboardContext.Instance.Cache.ContainsKey(sourceLink))
                    {
                        var newLink = (Link)ClipboardContext.Instance.Cache[sourceLink];
                        if (linkAssignableObjects.Count == newLink.DevicesOnLink.Count)
                        {
                            return;
                        }
                    }

                    try
                    {
                        // A pre-validation failure does not stop the rest of the paste; it is
                        // recorded against the first copied device's clone so the remaining links
                        // are still processed.
                        sourceLink.PasteIn(sourceLink.BelridorParent);
                    }
                    catch (PreValidationException ex)
                    {
                        HandleCopyPasteExceptionForFirstClonedDevice(ex, linkAssignableObjects.OfType<ProjectDomainObjectBase>().ToList());
                    }
                }
                else if (!sourceLink.LinkInfo.LinkType.IsWirelessLinkConnection()) // copy/paste all link members
                {
                    // A partly copied non-wireless link is not pasted; this error key is recorded
                    // instead, and nothing is recorded when none of its devices were copied,
                    // because the helper then finds no first device.
                    HandleCopyPasteExceptionForFirstClonedDevice(new PreValidationException(I18NStringKey.MSG_E_WIRELESS_SWITCH_AND_GANG_REPEATER_CANNOT_BE_COPIED_WITHOUT_BACKBONE), linkAssignableObjects.OfType<ProjectDomainObjectBase>().ToList());
                }
            }
        }

        /// <summary>
        /// Link members are the parents of the assigned link nodes. Unlike the general path, a
        /// partly copied Pegasus link is skipped without recording any error.
        /// </summary>
        private void ClonePegasusLinkConnection(Link sourceLink)
        {
            var linkNodes = sourceLink.GetAssignedLinkNodes();
            if (linkNodes.Count > 0 && sourceLink.LinkInfo.LinkType.IsCanvasConnectionSupported())
            {
                var linkAssignableObjects = linkNodes.Select(linkNode => linkNode.BelridorParent)
                    .Where(d => ClipboardContext.Instance.Cache.ContainsKey(d)).ToList();
                if (linkNodes.Count == linkAssignableObjects.Count)
                {
                    if (ClipboardContext.Instance.Cache.ContainsKey(sourceLink))
                    {
                        var newLink = (Link)ClipboardContext.Instance.Cache[sourceLink];
                        if (linkAssignableObjects.Count == newLink.GetAssignedLinkNodes().Count)
                        {
                            return;
                        }
                    }

                    try
                    {
                        sourceLink.PasteIn(sourceLink.BelridorParent);
                    }
                    catch (PreValidationException ex)
                    {
                        HandleCopyPasteExceptionForFirstClonedDevice(ex, linkAssignableObjects.OfType<ProjectDomainObjectBase>().ToList());
                    }
                }
            }
        }

        /// <summary>
        /// The first source device is mapped through the clipboard cache to its clone, and the
        /// error is attached to that clone's default graphical object. An empty list records
        /// nothing.
        /// </summary>
        private void HandleCopyPasteExceptionForFirstClonedDevice(PreValidationException ex, List<ProjectDomainObjectBase> devicesToAssign)
        {
            ProjectDomainObjectBase projectDomainObjectBase = devicesToAssign.FirstOrDefault();
            if (projectDomainObjectBase != null)
            {
                projectDomainObjectBase = ((ProjectDomainObjectBase)ClipboardContext.Instance.Cache[projectDomainObjectBase]).DefaultAssignedGraphicalObject;
                HandleCopyPasteExceptions(ex, projectDomainObjectBase);
            }
        }

        /// <summary>
        /// With a target object every occurrence is added; without one, only the first exception
        /// for a given error code is kept.
        /// </summary>
        private void HandleCopyPasteExceptions(PreValidationException ex, ProjectDomainObjectBase projectDomainObject = null)
        {
            if (projectDomainObject != null)
            {
                ClipboardContext.Instance.CopyPasteExceptions.Add(ex.BusinessRulesErrorCodeEnum, ex, projectDomainObject);
            }
            else
            {
                if (!ClipboardContext.Instance.CopyPasteExceptions.ContainsKey(ex.BusinessRulesErrorCodeEnum))
                {
                    ClipboardContext.Instance.CopyPasteExceptions.Add(ex.BusinessRulesErrorCodeEnum, ex);
                }
            }
        }

        /// <summary>
        /// Applies one named property and returns its value from before the change, which lets the
        /// caller undo it. Pre-validation runs before any field is touched. Cases that assign
        /// through a property setter rely on that setter's own change handling; the other cases
        /// write the backing field and raise change notification and the dirty mark only when the
        /// value really differs.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            //Call any pre-validate method here
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object returnValue = null;
            
            switch (propertyName)
            {
                case "SetPointsInSync":
                    returnValue = SetPointsInSync;
                    SetPointsInSync = (bool)propertyValue;
                    break;
                case "OccupiedLevel":
                    returnValue = OccupiedLevel;
                    OccupiedLevel = (int)propertyValue;
                    break;
                case "UnoccupiedLevel":
                    returnValue = UnoccupiedLevel;
                    UnoccupiedLevel = (int)propertyValue;
                    break;
                case "GracePeriod":
                    returnValue = GracePeriod;
                    if (gracePeriod != (bool)propertyValue)
                    {
                        gracePeriod = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("GracePeriod");
                    }
                    break;
                case "PreCondition":
                    returnValue = PreCondition;
                    if (preCondition != (bool)propertyValue)
                    {
                        preCondition = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("PreCondition");
                    }
                    break;
                case "SensorTimeout":
                    returnValue = SensorTimeout;
                    SensorTimeout = (int)propertyValue;
                    break;
                case "AllOccupancyGroupsHaveGlobalValue":
                    returnValue = AllOccupancyGroupsHaveGlobalValue;
                    AllOccupancyGroupsHaveGlobalValue = (bool)propertyValue;
                    break;
                case "AfterHoursTimeout":
                    returnValue = AfterHoursTimeout;
                    AfterHoursTimeout = (int)propertyValue;
                    break;
                case "WarningLevelTimeout":
                    returnValue = WarningLevelTimeout;
                    WarningLevelTimeout = (int)propertyValue;
                    break;
                case "StopQSShadesIfMoving":
                    returnValue = StopQSShadesIfMoving;
                    if ((bool)returnValue != (bool)propertyValue)
                    {
                        stopQSShadesIfMoving = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("StopQSShadesIfMoving");
                    }
                    break;
                case "EcoSystemLimitedRestrike":
                    returnValue = EcoSystemLimitedRestrike;
                    if ((bool)returnValue != (bool)propertyValue)
                    {
                        ecoSystemLimitedRestrike = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("EcoSystemLimitedRestrike");
                    }
                    break;
                case "FailureNotificationDelay":
                    returnValue = FailureNotificationDelay;
                    // Convert.ToByte throws OverflowException for numeric values outside 0 to 255,
                    // so an out-of-range delay leaves the field unchanged.
                    if (failureNotificationDelay != Convert.ToByte(propertyValue))
                    {
                        failureNotificationDelay = Convert.ToByte(propertyValue);
                        RaisePropertyChangeAndMarkDirty("FailureNotificationDelay");
                    }
                    break;
                case "DaylightingAlwaysEnabled":
                    returnValue = DaylightingAlwaysEnabled;
                    if ((bool)returnValue != (bool)propertyValue)
                    {
                        daylightingAlwaysEnabled = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DaylightingAlwaysEnabled");
                    }
                    // Child areas are updated even when the value did not change, so re-applying
                    // the same value still pushes it down to them.
                    SetDaylightingFlagsForChildAreas(propertyName);
                    break;
                case "DaylightingToOff":
                    returnValue = DaylightingToOff;
                    if ((bool)returnValue != (bool)propertyValue)
                    {
                        daylightingToOff = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DaylightingToOff");
                    }
                    SetDaylightingFlagsForChildAreas(propertyName);
                    break;

                case "DaylightingPropertiesDefinitionLevel":
                    returnValue = DaylightingPropertiesDefinitionLevel;
                    // Changing the definition level also resets daylighting to always enabled and
                    // not-to-off through the property setters, so those defaults are applied after
                    // this change.
                    if ((DaylightingDefinitionLevel)returnValue != (DaylightingDefinitionLevel)propertyValue)
                    {
                        daylightingPropertiesDefinitionLevel = (DaylightingDefinitionLevel)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DaylightingPropertiesDefinitionLevel");
                        DaylightingAlwaysEnabled = true;
                        DaylightingToOff = false;
                    }
                    break;
                case "BaseAddress":
                    // The old value comes from the backing field here rather than from the
                    // property, unlike most other cases.
                    returnValue = baseAddress;
                    if ((int)returnValue != (int)propertyValue)
                    {
                        baseAddress = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty("BaseAddress");
                    }
                    break;
                case "IsBACNetSettingEnabled":
                    returnValue = isBACNetSettingEnabled;
                    if ((bool)returnValue != (bool)propertyValue)
                    {
                        isBACNetSettingEnabled = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("IsBACNetSettingEnabled");
                    }
                    break;
                case "IsEmergencyGroupDefinitionAutomatic":
                    returnValue = IsEmergencyGroupDefinitionAutomatic;
                    if ((bool)returnValue != (bool)propertyValue)
                    {
                        isEmergencyGroupDefinitionAutomatic = (bool)propertyValue;
                        // The field is already updated, so this reads the new value; switching to
                        // automatic empties every test group and then redistributes all eligible
                        // DALI emergency switch legs, while switching to manual keeps the existing
                        // groups.
                        if (IsEmergencyGroupDefinitionAutomatic)
                        {
                            ClearAllDaliEmergencyTestGroups();
                            DistributeDALIEmergencySwitchLegControllersAmongTestGroups();
                        }
                        RaisePropertyChangeAndMarkDirty("IsEmergencyGroupDefinitionAutomatic");
                    }
                    break;
                case "FunctionTestRecurrence":
                    returnValue = FunctionTestRecurrence;
                    if ((EmergencyTestRecurrence)returnValue != (EmergencyTestRecurrence)propertyValue)
                    {
                        functionTestRecurrence = (EmergencyTestRecurrence)propertyValue;
                        // The new recurrence is stored before the handler runs, and notification
                        // follows the timeclock cleanup, so listeners see the finished state.
                        OnFunctionTestRecurrenceChanged(functionTestRecurrence);
                        RaisePropertyChangeAndMarkDirty("FunctionTestRecurrence");
                    }
                    break;
                case "DurationTestRecurrence":
                    returnValue = DurationTestRecurrence;
                    if ((EmergencyTestRecurrence)returnValue != (EmergencyTestRecurrence)propertyValue)
                    {
                        durationTestRecurrence = (EmergencyTestRecurrence)propertyValue;
                        OnDurationTestRecurrenceChanged(durationTestRecurrence);
                        RaisePropertyChangeAndMarkDirty("DurationTestRecurrence");
                    }
                    break;
                case "DaliEmergencyProlongTime":
                    returnValue = DaliEmergencyProlongTime;
                    if ((EmergencyProlongTimeEnum)returnValue != (EmergencyProlongTimeEnum)propertyValue)
                    {
                        daliEmergencyProlongTime = (EmergencyProlongTimeEnum)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DaliEmergencyProlongTime");
                        // Besides this object, every DALI emergency switch leg controller is
                        // notified under the ProlongTime name, so each one is marked dirty too.
                        RaisePropertyChangeEventForAllDaliEmergencySwitchLegs("ProlongTime");
                    }
                    break;
                case "DaliEmergencyDurationTestTimeout":
                    returnValue = DaliEmergencyDurationTestTimeout;
                    if ((ushort)returnValue != (ushort)propertyValue)
                    {
                        daliEmergencyDurationTestTimeout = (ushort)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DaliEmergencyDurationTestTimeout");
                    }
                    break;
                case "DaliEmergencyFunctionTestTimeout":
                    returnValue = DaliEmergencyFunctionTestTimeout;
                    if ((ushort)returnValue != (ushort)propertyValue)
                    {
                        daliEmergencyFunctionTestTimeout = (ushort)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DaliEmergencyFunctionTestTimeout");
                    }
                    break;
                case "SeenzaCompatibilityMode":
                    returnValue = SeenzaCompatibilityMode;
                    if (seenzaCompatibilityMode != (bool)propertyValue)
                    {
                        seenzaCompatibilityMode = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("SeenzaCompatibilityMode");
                    }
                    break;
                case "GCUCount":
                    returnValue = GCUCount;
                    // Both sides are nullable uint, so a change between null and a number also
                    // counts as a change and is stored.
                    if (GCUCount != (uint?)propertyValue)
                    {
                        gcuCount = (uint?)propertyValue;
                        RaisePropertyChangeAndMarkDirty("GCUCount");
                    }
                    break;
                default:
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Marks every cached DALI emergency switch leg controller dirty under the given property
        /// name.
        /// </summary>
        private void RaisePropertyChangeEventForAllDaliEmergencySwitchLegs(string propertyName)
        {
            // The loader's result is thrown away; the call is made only for its effect before the
            // cache is enumerated.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.DaliEmergencySwitchLegController);
            foreach (IDomainObject domainObject in Cache.GetCache().GetAll(ObjectType.DaliEmergencySwitchLegController))
            {
                ((DaliEmergencySwitchLegController)domainObject).RaisePropertyChangeAndMarkDirty(propertyName);
            }
        }

        /// <summary>
        /// Routes a function-test recurrence change into the shared timeclock cleanup for that test
        /// type.
        /// </summary>
        private void OnFunctionTestRecurrenceChanged(EmergencyTestRecurrence propertyValue)
        {
            OnTestRecurrenceChanged(LevelValuesForDaliEmergencyTesting.Function, propertyValue);
        }

        /// <summary>
        /// Routes a duration-test recurrence change into the shared timeclock cleanup for that test
        /// type.
        /// </summary>
        private void OnDurationTestRecurrenceChanged(EmergencyTestRecurrence propertyValue)
        {
            OnTestRecurrenceChanged(LevelValuesForDaliEmergencyTesting.Duration, propertyValue);            
        }

        /// <summary>
        /// Only Manual does anything: other recurrence values leave the timeclock events untouched.
        /// </summary>
        private void OnTestRecurrenceChanged(LevelValuesForDaliEmergencyTesting testType, EmergencyTestRecurrence testRecurrence)
        {
            if (testRecurrence == EmergencyTestRecurrence.Manual)
            {
                var allTimeClockEvents = DaliEmergencyTestingSystemTimeclock.GetChildTimeClockEvents();
                // Events, assignments, routine links and schedules are all walked from the end, so
                // the indices still to visit remain valid if deleting an item shrinks its list.
                for (int positionIndex = allTimeClockEvents.Count; positionIndex > 0; positionIndex--)
                {
                    TimeClockEvent timeClockEvent = allTimeClockEvents[positionIndex - 1];

                    var presetAssignments = ((SingleActionProgrammingModel)timeClockEvent.ProgrammingModel).Preset.GetChildPresetAssignments();
                    var presetValue = 0;
                    for (int assignmentPositionIndex = presetAssignments.Count; assignmentPositionIndex > 0; assignmentPositionIndex--)
                    {
                        PresetAssignment presetAssignment = presetAssignments[assignmentPositionIndex - 1];
                        // The preset parameter is read for every assignment, but only DALI
                        // emergency test assignments whose preset equals this test type's numeric
                        // value are deleted, so the other test type's assignments survive.
                        presetValue = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Preset).ParameterValue;
                        if (presetAssignment.AssignmentCommandType == AssignmentCommandType.DALIEmergencyTest
                            && presetValue == (int)testType)
                        {
                            presetAssignment.Delete();
                        }
                    }

                    // An event is removed only when its assignment list is empty after the
                    // deletions; an event that still drives other presets stays with its remaining
                    // assignments.
                    if (presetAssignments.Count == 0)
                    {
                        var routineEventAssociations = timeClockEvent.RoutineEventAssociations;
                        for (int routineEventAssociationsPositionIndex = routineEventAssociations.Count; routineEventAssociationsPositionIndex > 0; routineEventAssociationsPositionIndex--)
                        {
                            ReusableRoutine reusableRoutine = routineEventAssociations[routineEventAssociationsPositionIndex - 1].BelridorParent as ReusableRoutine;

                            // A routine tied only to this event is deleted along with its
                            // recurring exception schedules, which are unassigned before being
                            // deleted; routines shared with other events are kept.
                            if (reusableRoutine.GetChildRoutineEventAssociations().Count == 1)
                            {
                                var recurringExceptionSchedules = reusableRoutine.GetAssignedRecurringExceptionSchedules();
                                for (int scheduleIndex = recurringExceptionSchedules.Count; scheduleIndex > 0; scheduleIndex--)
                                {
                                    RecurringExceptionSchedule recurringExceptionSchedule = recurringExceptionSchedules[scheduleIndex - 1];
                                    reusableRoutine.UnassignRecurringExceptionSchedule(recurringExceptionSchedule);
                                    recurringExceptionSchedule.Delete();
                                }

                                reusableRoutine.Delete();
                            }
                        }

                        timeClockEvent.Delete();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the child areas found under the root area with the root appended last, so the
        /// root is always the final item.
        /// </summary>
        public List<Area> GetAllAreas()
        {
            var allAreas = RootArea.GetAllChildAreas(false);
            allAreas.Add(RootArea);
            return allAreas;
        }

        /// <summary>
        /// Processor systems in any state other than Activated are left out.
        /// </summary>
        public List<ProcessorSystem> GetAllActivatedProcessorSystems()
        {
            return ObservableProcessorSystems.Where(processorSystem =>
                processorSystem.ObjectActivationState == ObjectActivationState.Activated).ToList();
        }

        /// <summary>
        /// Built on the full area list, so the root area is included when it is activated.
        /// </summary>
        public List<Area> GetAllActivatedAreas()
        {
            return GetAllAreas().Where(area =>
                area.ObjectActivationState == ObjectActivationState.Activated).ToList();
        }

        /// <summary>
        /// Round-robin assignment of the unassigned DALI emergency switch legs, starting from the
        /// first group after a descending sort and ignoring how many loads each group already
        /// holds. For example, 5 controllers and 2 groups give group 0 the 1st, 3rd and 5th
        /// controllers and group 1 the 2nd and 4th.
        /// </summary>
        public void DistributeDALIEmergencySwitchLegControllersAmongTestGroups()
        {
            List<DaliEmergencySwitchLegController> daliEmergencySwitchLegControllers = GetUnassignedDaliEmergencySwitchLegControllers();
            if(daliEmergencySwitchLegControllers.Count != 0)
            {
                daliEmergencySwitchLegControllers.Sort(new SwitchLegComparer());
                // The permanent descending sort changes the stored order of the child test groups,
                // not just the order used by this loop.
                ChildDaliEmergencyTestGroups.PermanentSort(new DaliEmergencyTestGroupComparer(), isAscending: false);
                var testGroupsCounter = 0;
                foreach (DaliEmergencySwitchLegController daliEmergencySwitchLegController in daliEmergencySwitchLegControllers)
                {
                    ChildDaliEmergencyTestGroups[testGroupsCounter].AssignDaliEmergencySwitchLegController(daliEmergencySwitchLegController);
                    // After the last group the counter wraps back to index 0.
                    if (testGroupsCounter == ChildDaliEmergencyTestGroups.Count - 1)
                    {
                        testGroupsCounter = 0;
                    }
                    else
                    {
                        testGroupsCounter++;
                    }
                }
            }
        }

        /// <summary>
        /// Switch legs are placed before emitters; each pass balances only its own kind of load
        /// across the groups.
        /// </summary>
        public void AutoAssigningEmergencyLoadsToDaliGroups()
        {
            AutoAssigningEmergencySwitchLegs();
            AutoAssigningEmergencyEmitters();
        }

        /// <summary>
        /// Eligible controllers are emergency switch leg controllers whose assigned switch leg has
        /// a load type that supports DALI emergency testing; only those not yet in a test group are
        /// placed.
        /// </summary>
        private void AutoAssigningEmergencySwitchLegs()
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.EmergencySwitchLegController);
            IEnumerable<IDomainObject> emergencySwitchLegControllers = Cache.GetCache().GetAll(ObjectType.EmergencySwitchLegController).Where(controller =>
                ((SwitchLegController)controller).AssignedSwitchLeg != null && ((SwitchLegController)controller).AssignedSwitchLeg.LoadType.IsLoadTypeSupportDaliEmergencyTest());
            List<SwitchLegController> unassignedEmergencySwitchLegControllers = emergencySwitchLegControllers
                .Where(controller => ((SwitchLegController)controller).DaliEmergencyTestGroupAssignedTo == null).OfType<SwitchLegController>().ToList();
            if (unassignedEmergencySwitchLegControllers.Count() != 0)
            {
                unassignedEmergencySwitchLegControllers.Sort(new SwitchLegComparer());
                ChildDaliEmergencyTestGroups.PermanentSort(new DaliEmergencyTestGroupComparer(), isAscending: false);
                var testGroupsCounter = 0;
                // The per-group limit is the integer share of all eligible controllers, assigned
                // and unassigned alike, counted before any assignment is made. For example, 7
                // controllers over 3 groups gives 7 / 3 = 2.
                var switchLegMaximumNumberPerGroup = emergencySwitchLegControllers.Count() / ChildDaliEmergencyTestGroups.Count;
                foreach (SwitchLegController switchLegController in unassignedEmergencySwitchLegControllers)
                {
                    // Groups holding more than the limit are skipped, so a group at exactly the
                    // limit still accepts one more. With a limit of 2, a group holding 3 is passed
                    // over while a group holding 2 takes the next controller.
                    while (ChildDaliEmergencyTestGroups[testGroupsCounter].GetAssignedSwitchLegControllers().Count > switchLegMaximumNumberPerGroup)
                    {
                        if(testGroupsCounter == ChildDaliEmergencyTestGroups.Count - 1)
                        {
                            testGroupsCounter = 0;
                        }
                        else
                        {
                            testGroupsCounter++;
                        }
                    }
                    ChildDaliEmergencyTestGroups[testGroupsCounter].AssignSwitchLegController(switchLegController);
                    // The counter moves on after each assignment, so successive controllers go to
                    // different groups even when the current group is still under the limit.
                    testGroupsCounter = testGroupsCounter == ChildDaliEmergencyTestGroups.Count - 1 ? 0 : testGroupsCounter + 1;
                }
            }
        }

        /// <summary>
        /// Same balancing as for switch legs, applied to emitter controllers whose assigned zonable
        /// has a load type that supports DALI emergency testing.
        /// </summary>
        private void AutoAssigningEmergencyEmitters()
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.EmitterController);
            IEnumerable<IDomainObject> emitterControllers = Cache.GetCache().GetAll(ObjectType.EmitterController).Where(controller =>
                ((EmitterController)controller).AssignedZonable != null && ((EmitterController)controller).AssignedZonable.GetLoadType().IsLoadTypeSupportDaliEmergencyTest());
            List<EmitterController> unassignedEmergencyEmitters = emitterControllers
                .Where(controller => ((EmitterController)controller).DaliEmergencyTestGroupAssignedTo == null).OfType<EmitterController>().ToList();
            if (unassignedEmergencyEmitters.Any())
            {
                unassignedEmergencyEmitters.Sort(new EmitterComparer());
                ChildDaliEmergencyTestGroups.PermanentSort(new DaliEmergencyTestGroupComparer(), isAscending: false);
                var testGroupsCounter = 0;
                // The limit is computed from all eligible emitters, counted once before the loop,
                // divided by the number of groups with integer division.
                var emitterMaximumNumberPerGroup = emitterControllers.Count() / ChildDaliEmergencyTestGroups.Count;
                foreach (EmitterController emitterController in unassignedEmergencyEmitters)
                {
                    // The loop skips only groups that already exceed the emitter limit; a group at
                    // exactly the limit still takes the next emitter.
                    while (ChildDaliEmergencyTestGroups[testGroupsCounter].GetAssignedEmitterControllers().Count > emitterMaximumNumberPerGroup)
                    {
                        if (testGroupsCounter == ChildDaliEmergencyTestGroups.Count - 1)
                        {
                            testGroupsCounter = 0;
                        }
                        else
                        {
                            testGroupsCounter++;
                        }
                    }
                    // After each emitter is placed, the counter advances and wraps to index 0
                    // after the last group.
                    ChildDaliEmergencyTestGroups[testGroupsCounter].AssignEmitterController(emitterController);
                    testGroupsCounter = testGroupsCounter == ChildDaliEmergencyTestGroups.Count - 1 ? 0 : testGroupsCounter + 1;
                }
            }
        }

        /// <summary>
        /// Returns cached DALI emergency switch leg controllers whose assigned switch leg has a
        /// DALI emergency load type and that are in no test group; a controller with no switch leg
        /// is never returned.
        /// </summary>
        public static List<DaliEmergencySwitchLegController> GetUnassignedDaliEmergencySwitchLegControllers()
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.DaliEmergencySwitchLegController);
            var allDaliEmergencySwitchLegControllers = Cache.GetCache().GetAll(ObjectType.DaliEmergencySwitchLegController);
            var result = new List<DaliEmergencySwitchLegController>();
            foreach (DaliEmergencySwitchLegController daliSwitchLegController in allDaliEmergencySwitchLegControllers)
            {
                if (daliSwitchLegController.AssignedSwitchLeg != null && daliSwitchLegController.DaliEmergencyTestGroupAssignedTo == null
                    && daliSwitchLegController.AssignedSwitchLeg.LoadType.IsDALIEmergency())
                {
                    result.Add(daliSwitchLegController);
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike the unassigned variant, test group membership is not checked: every controller
        /// with a switch leg of DALI emergency load type is returned, grouped or not.
        /// </summary>
        public static List<DaliEmergencySwitchLegController> GetAssignedDaliEmergencySwitchLegControllers()
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.DaliEmergencySwitchLegController);
            var allDaliEmergencySwitchLegControllers = Cache.GetCache().GetAll(ObjectType.DaliEmergencySwitchLegController);
            var result = new List<DaliEmergencySwitchLegController>();
            foreach (DaliEmergencySwitchLegController daliSwitchLegController in allDaliEmergencySwitchLegControllers)
            {
                if (daliSwitchLegController.AssignedSwitchLeg != null && daliSwitchLegController.AssignedSwitchLeg.LoadType.IsDALIEmergency())
                {
                    result.Add(daliSwitchLegController);
                }
            }
            return result;
        }
        #endregion
    }
}
