/*
 * Builds, and later removes, the generated events of the vacation-mode time clock. The clock keeps
 * three base events: index 0 holds the template preset, index 1 is the start event and index 2 is
 * the end event. CreateVacationModeTimeClockEvents first calls DestroyVacationModeTimeClockEvents,
 * which deletes everything after index 2. It then reads the template assignments and splits their
 * areas into rotating groups with random per-area delays. Finally it adds one event per interval
 * between start and end; each event turns one group on and turns the group two places back off.
 * All methods share the static group list, template collection and clock reference, so runs must
 * not overlap.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public static class VacationModeTimeClockEventsAlgorithm
    {
        /// <summary>
        /// Filled by GroupAreasAndAssignPresetAssignments and read by CreateTimeClockEvents and
        /// AssignPresetAssignment. It is static and cleared at the start of every grouping pass, so
        /// it only holds the latest run.
        /// </summary>
        private static readonly List<VacationModeGroup> vacationModeGroupList = new List<VacationModeGroup>();

        /// <summary>
        /// Upper bound on groups opened for distinct areas; once it is reached, further areas are
        /// dealt round-robin into the existing groups. It is read from configuration once, when the
        /// type is initialised.
        /// </summary>
        private static readonly int MaxNumberOfGroups = GulliverConfiguration.Instance.NumberOfGroupsForVacationMode;

        /// <summary>
        /// Spacing between generated events. It is added to TimeOfDay for clock-time starts, or to
        /// the offset for sunrise and sunset starts, and it divides the start-to-end span in
        /// GetMaxNumberofTimeClockEvents, so it must not be zero.
        /// </summary>
        private static readonly uint VacationModeTImeClockEventsInterval = GulliverConfiguration.Instance.VacationModeTImeClockEventsInterval;

        /// <summary>
        /// Template assignments from the preset of event 0, leaving out commands of type
        /// PresetAssignment. Every generated preset is copied from these, and they persist between
        /// runs.
        /// </summary>
        private static ReadOnlyCollection<PresetAssignment> presetAssignmentCollection;

        /// <summary>
        /// Clock being edited. It is reassigned from the project's first domain at each entry
        /// point, except that DestroyVacationModeTimeClockEvents keeps the earlier reference when
        /// neither lookup finds time clocks.
        /// </summary>
        private static TimeClock vacationModeTimeClock;

        /// <summary>
        /// Highest event index to create. GetMaxNumberofTimeClockEvents overwrites it on every run,
        /// so 50 only applies before the first run.
        /// </summary>
        private static int MaxNumberofTimeClockEvents = 50;

        /// <summary>
        /// Fixed minute of day standing in for sunrise when the span is measured: 360 minutes is
        /// 06:00.
        /// </summary>
        private static uint SunRiseInMinute = 360;

        /// <summary>
        /// Fixed minute of day standing in for sunset: 1080 minutes is 18:00, exactly 720 minutes
        /// after the sunrise value.
        /// </summary>
        private static uint SunSetInMinute = 1080;

        /// <summary>
        /// Half a day in minutes. An offset that reaches it is re-expressed from the other sun
        /// event with offset 0.
        /// </summary>
        private static int TotalMinutesIn12Hours = 720;

        public static void CreateVacationModeTimeClockEvents(bool isPropertyChangeSuppressionRequired)
        {
            if (GulliverConfiguration.Instance.IsVacationModeTimeClockSupported())
            {
                // Destroying first returns the clock to its three base events, so repeated calls
                // never stack generated events or duplicate assignments.
                DestroyVacationModeTimeClockEvents(isPropertyChangeSuppressionRequired);
                CreateVacationModeGroups(isPropertyChangeSuppressionRequired);
            }
        }

        public static void DestroyVacationModeTimeClockEvents(bool isPropertyChangeSuppressionRequired)
        {
            const int startEventIndex = 1;
            const int endEventIndex = 2;
            const int lastCreatedTimeClockEventIndex = 2;

            if (GulliverConfiguration.Instance.IsVacationModeTimeClockSupported())
            {
                // Takes the clock from the first domain when that domain owns time clocks, and
                // otherwise from its first processor system.
                if (Project.Fetch().GetDomains()[0].GetChildTimeclocks().Count > 0)
                {
                    vacationModeTimeClock = Project.Fetch().GetDomains()[0].VacationModeTimeClock;
                }
                else if (Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].GetChildTimeclocks().Count > 0)
                {
                    vacationModeTimeClock = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].VacationModeTimeClock;
                }

                var timeClockEventCollection = vacationModeTimeClock.GetChildTimeClockEvents();
                // Walks backwards down to index 3, so deleting an event never shifts an index
                // still to be visited; indices 0 to 2 are kept.
                for (int timeClockEventIndex = timeClockEventCollection.Count - 1; timeClockEventIndex >= lastCreatedTimeClockEventIndex + 1; timeClockEventIndex--)
                {
                    TimeClockEvent timeClockEvent = timeClockEventCollection[timeClockEventIndex];

                    // Mutes notifications on both the event and its parent only while it is
                    // deleted; they are switched back on right after Delete.
                    if (isPropertyChangeSuppressionRequired)
                    {
                        timeClockEvent.BelridorParent.SuppressEvent = true;
                        timeClockEvent.BelridorParent.SuppressListChangedEvent = true;
                        timeClockEvent.SuppressEvent = true;
                        timeClockEvent.SuppressListChangedEvent = true;
                    }
                    
                    // Gathers references to every object under the event before Delete, so their
                    // NeedsTransfer flags can still be cleared afterwards. For a simple
                    // conditional model this includes each conditional state's model, presets and
                    // assignments.
                    var allProgrammingModels = new List<ProgrammingModel> { timeClockEvent.ProgrammingModel };
                    var allPresets = allProgrammingModels[0].ObservablePresets.ToList();
                    var allPresetAssignments = allPresets.SelectMany(p => p.ObservablePresetAssignments).ToList();
                    var allRoutineEventAssociations = timeClockEvent.RoutineEventAssociations.ToList();
                    var allTimeClockEventModeAssociations = timeClockEvent.ObservableTimeClockEventModeAssociations.ToList();
                    var allConditionalStates = new List<ConditionalState>();
                    if (allProgrammingModels[0] is SimpleConditionalProgrammingModel)
                    {
                        allConditionalStates = ((SimpleConditionalProgrammingModel)allProgrammingModels[0]).ObservableConditionalStates.ToList();
                        allProgrammingModels.AddRange(allConditionalStates.Select(cs => cs.ProgrammingModel));
                        allPresets.AddRange(allConditionalStates.SelectMany(cs => cs.ProgrammingModel.ObservablePresets));
                        allPresetAssignments.AddRange(allConditionalStates.SelectMany(cs => cs.ProgrammingModel.ObservablePresets, (cs, p) => p).SelectMany(p => p.ObservablePresetAssignments));
                    }

                    timeClockEvent.Delete();

                    if (isPropertyChangeSuppressionRequired)
                    {
                        timeClockEvent.BelridorParent.SuppressEvent = false;
                        timeClockEvent.BelridorParent.SuppressListChangedEvent = false;
                        timeClockEvent.SuppressEvent = false;
                        timeClockEvent.SuppressListChangedEvent = false;

                        // Clearing NeedsTransfer on the removed objects keeps the removal of the
                        // generated events from being flagged for transfer.
                        allProgrammingModels.ForEach(pm => pm.NeedsTransfer = false);
                        allPresets.ForEach(p => p.NeedsTransfer = false);
                        allPresetAssignments.ForEach(pa => pa.NeedsTransfer = false);
                        allRoutineEventAssociations.ForEach(r => r.NeedsTransfer = false);
                        allTimeClockEventModeAssociations.ForEach(t => t.NeedsTransfer = false);
                        allConditionalStates.ForEach(cs => cs.NeedsTransfer = false);
                    }                    
                }

                // Trims the preset of the event at index 2 down to its first assignment. The loop
                // stops before entry 0 and walks from the back, so later indices stay valid as
                // entries are removed.
                var startEventPreset = ((SingleActionProgrammingModel)vacationModeTimeClock.GetChildTimeClockEvents()[endEventIndex].ProgrammingModel).Preset;
                var startEventPresetAssignmentList = startEventPreset.GetChildPresetAssignments();
                for (int index = startEventPresetAssignmentList.Count - 1; index > 0; index--)
                {
                    // The assignment is looked up before removal so that its NeedsTransfer can be
                    // cleared once it is gone; a null lookup is skipped.
                    var presetAssignment = startEventPreset.GetPresetAssignment(startEventPresetAssignmentList[index].AssignableObject);
                    startEventPreset.RemovePresetAssignment(startEventPresetAssignmentList[index].AssignableObject);
                    if (presetAssignment != null)
                    {
                        presetAssignment.NeedsTransfer = false;
                    }
                }

                // Trims the event at index 1 in the same way. Its entry 0 must survive, because
                // AssignPresetAssignment reads the Variable from that entry to build every
                // generated conditional model.
                var endEventPreset = ((SingleActionProgrammingModel)vacationModeTimeClock.GetChildTimeClockEvents()[startEventIndex].ProgrammingModel).Preset;
                var startToEndEventPhysicalPresetAssignmentList = endEventPreset.GetChildPresetAssignments();
                for (int index = startToEndEventPhysicalPresetAssignmentList.Count - 1; index > 0; index--)
                {
                    var presetAssignment = endEventPreset.GetPresetAssignment(startToEndEventPhysicalPresetAssignmentList[index].AssignableObject);
                    endEventPreset.RemovePresetAssignment(startToEndEventPhysicalPresetAssignmentList[index].AssignableObject);
                    if (presetAssignment != null)
                    {
                        presetAssignment.NeedsTransfer = false;
                    }
                }
            }
        }

        /// <summary>
        /// Generate dummy TimeClockEvent for VacationMode TimeClock
        /// </summary>
        /// <returns>Returns dummy TimeClockEvent.</returns>
        public static TimeClockEvent GenerateDummyTimeClockEventForVacationModeTimeClock()
        {
            // Always reads the clock from the first domain, never from a processor system.
            vacationModeTimeClock = Project.Fetch().GetDomains()[0].VacationModeTimeClock;

            TimeClockEvent dummyTimeClockEvent;

            int timeClockEventsCount = vacationModeTimeClock.GetChildTimeClockEvents().Count;
            // A clock holding exactly 51 events gets no dummy, and null is returned.
            if (timeClockEventsCount == 51)
            {
                dummyTimeClockEvent = null;
            }
            else if (timeClockEventsCount == 2)
            {
                // With only two events, the dummy gets a new programming model and nothing is
                // copied into it.
                dummyTimeClockEvent = vacationModeTimeClock.AddNewTimeClockEvent(0, 0, 0, "PreBuiltVacationModeDummyTimeClockEvent001", TimeclockEventScheduleType.ByDay);
                dummyTimeClockEvent.CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
            }
            else
            {
                const int successorStartEventIndex = 3;
                // Skips the three base events. For each later event with a programming model, it
                // reads the preset of the first conditional state's single-action model and
                // flattens all of their assignments into one list.
                var vacationModePhysicalPresetAssignmentList = vacationModeTimeClock.GetChildTimeClockEvents().Skip(successorStartEventIndex).Where(p => p.ProgrammingModel != null).Select(p => ((SimpleConditionalProgrammingModel)p.ProgrammingModel).GetChildConditionalStates()[0].ProgrammingModel).Cast<SingleActionProgrammingModel>().Select(p => p.Preset).SelectMany(p => p.GetChildPresetAssignments()).ToList();
                // One entry per distinct assignable object, taken as a Zone; an object that is not
                // a Zone becomes null.
                var assignableZoneList = vacationModePhysicalPresetAssignmentList.Select(p => p.AssignableObject as Zone).Distinct().ToList();
                var physicalPresetAssignmentList = new List<PresetAssignment>();
                foreach (var zone in assignableZoneList)
                {
                    // Prefers this zone's first assignment with a LightLevel above 0, and falls
                    // back to its first assignment of any kind. For example, a zone with levels 0,
                    // 75 and 0 across events is represented by the 75 assignment.
                    var presetAssignment = vacationModePhysicalPresetAssignmentList.FirstOrDefault(p => p.GetAssignmentCommandParameter(AssignmentCommandParameterType.LightLevel) != null && p.GetAssignmentCommandParameter(AssignmentCommandParameterType.LightLevel).ParameterValue > 0 && p.AssignableObject == zone);
                    if (presetAssignment == null)
                    {
                        presetAssignment = vacationModePhysicalPresetAssignmentList.First(p => p.AssignableObject == zone);
                    }

                    physicalPresetAssignmentList.Add(presetAssignment);
                }

                // The dummy gets one cloned assignment per zone in its single-action preset.
                dummyTimeClockEvent = vacationModeTimeClock.AddNewTimeClockEvent(0, 0, 0, "PreBuiltVacationModeDummyTimeClockEvent001", TimeclockEventScheduleType.ByDay);
                dummyTimeClockEvent.CreateProgrammingModel(ObjectType.SingleActionProgrammingModel);
                var dummyTimeClockPreset = ((SingleActionProgrammingModel)dummyTimeClockEvent.ProgrammingModel).Preset;
                foreach (var physicalPresetAssignment in physicalPresetAssignmentList)
                {
                    physicalPresetAssignment.Clone(dummyTimeClockPreset);
                }
            }

            return dummyTimeClockEvent;
        }

        /// <summary>
        /// Create VacationModeGroups
        /// </summary>
        private static void CreateVacationModeGroups(bool isPropertyChangeSuppressionRequired)
        {
            if (Project.Fetch().GetDomains()[0].GetChildTimeclocks().Count > 0)
            {
                vacationModeTimeClock = Project.Fetch().GetDomains()[0].VacationModeTimeClock;
            }
            else if (Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].GetChildTimeclocks().Count > 0)
            {
                vacationModeTimeClock = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].VacationModeTimeClock;
            }

            var vacationModeTimeClockEvents = vacationModeTimeClock.GetChildTimeClockEvents();
            // If event 0 has no programming model, nothing is generated and the previous template
            // collection is left in place.
            if (vacationModeTimeClockEvents[0].ProgrammingModel != null)
            {
                // Commands of type PresetAssignment are dropped here, so they are never copied
                // into generated presets.
                presetAssignmentCollection = ((SingleActionProgrammingModel)vacationModeTimeClockEvents[0].ProgrammingModel).Preset.GetChildPresetAssignments().Where(p => p.AssignmentCommandType != AssignmentCommandType.PresetAssignment).ToList().AsReadOnly();
                // Reading the template must not leave event 0 marked for transfer.
                vacationModeTimeClockEvents[0].ProgrammingModel.NeedsTransfer = false;

                GroupAreasAndAssignPresetAssignments();

                // An empty template gives no groups, and so no generated events.
                if (vacationModeGroupList.Count > 0)
                {
                    // Pads to three groups because AssignPresetAssignment turns off the group two
                    // places back. With two groups that would be the group being turned on, and
                    // with one group there would be none. For example, two areas give groups 0 and
                    // 1 plus an empty group 2.
                    while (vacationModeGroupList.Count < 3)
                    {
                        vacationModeGroupList.Add(new VacationModeGroup());
                    }

                    CreateTimeClockEvents(isPropertyChangeSuppressionRequired);
                }
            }
        }

        /// <summary>
        /// Group all the Areas in vacationModeGroupList and assign them to correponding PresetAssignments in PresetAssignmentCollection
        /// </summary>
        private static void GroupAreasAndAssignPresetAssignments()
        {
            // Position of the group that takes the next new area; it stays at -1 until the first
            // group is opened.
            int index = -1;
            // A new Random per call, so the delays change every time the schedule is rebuilt.
            Random random = new Random();
            vacationModeGroupList.Clear();
            foreach (var presetAssignment in presetAssignmentCollection)
            {
                // Expects each assignable object to be a Zone whose parent is an Area; otherwise
                // the cast throws.
                Area area = (Area)((Zone)presetAssignment.AssignableObject).BelridorParent;
                // Areas are never split: a later assignment for an area already placed joins that
                // area's group.
                VacationModeGroup vacationModeGroup = vacationModeGroupList.SingleOrDefault(p => p.AreaCollection.Contains(area));
                if (vacationModeGroup != null)
                {
                    vacationModeGroup.PresetAssignmentCollection.Add(presetAssignment);
                }
                else
                {
                    // Distinct areas open new groups until MaxNumberOfGroups exist, then wrap
                    // round-robin. For example, with a maximum of 3 and areas A to E in order, A,
                    // B and C open groups 0 to 2, D goes to group 0 and E to group 1.
                    if (vacationModeGroupList.Count < MaxNumberOfGroups)
                    {
                        vacationModeGroupList.Add(new VacationModeGroup());
                        index++;
                    }
                    else
                    {
                        if (index == MaxNumberOfGroups - 1)
                        {
                            index = 0;
                        }
                        else
                        {
                            index++;
                        }
                    }

                    // The first area of a group has no delay. Each later area gets 60 to 179
                    // seconds (the upper bound of Next is exclusive), scaled by ConvertValue to
                    // 240 to 716. In the example above, D gets a random delay while A keeps 0.
                    if (vacationModeGroupList[index].AreaCollection.Count >= 1)
                    {
                        vacationModeGroupList[index].RandomTime.Add(area, ConvertValue(random.Next(60, 180)));
                    }
                    else
                    {
                        vacationModeGroupList[index].RandomTime.Add(area, 0);
                    }

                    vacationModeGroupList[index].AreaCollection.Add(area);
                    vacationModeGroupList[index].PresetAssignmentCollection.Add(presetAssignment);
                }
            }
        }

        /// <summary>
        /// Convert seconds to value (1 second = 4)
        /// </summary>
        public static int ConvertValue(int value)
        {
            // Four units per second, so 60 seconds becomes 240 and 179 seconds becomes 716.
            const int scalingValue = 4;
            return value * scalingValue;
        }

        /// <summary>
        /// Create middle events
        /// </summary>
        private static void CreateTimeClockEvents(bool isPropertyChangeSuppressionRequired)
        {
            // Generated events start at index 3, directly after the template, start and end
            // events.
            const int startEventIndex = 1;
            const int endEventIndex = 2;
            const int firstCreatedTimeClockEventIndex = 3;

            var startEvent = vacationModeTimeClock.GetChildTimeClockEvents()[startEventIndex];
            // Holds the start event's TimeOfDay. The loop advances it for clock-time starts, or
            // swaps it between sunrise and sunset for sun-based starts.
            uint vacationStartDay = startEvent.TimeOfDay;

            var endEvent = vacationModeTimeClock.GetChildTimeClockEvents()[endEventIndex];
            uint vacationEndDay = endEvent.TimeOfDay;

            // When start and end share both time and offset, the end event is emptied. Otherwise
            // it switches every template object to level 0, so the simulation ends with everything
            // off.
            if (startEvent.TimeOfDay == endEvent.TimeOfDay && startEvent.Offset == endEvent.Offset)
            {
                ((SingleActionProgrammingModel)endEvent.ProgrammingModel).Preset.RemoveAllPresetAssignments();
            }
            else
            {
                AssignAllPresetAssignmentsWithZeroLevel(endEvent);
            }

            int vacationStartOffset = 0;
            bool isTransitionOfSun = false;
            // A sunrise or sunset start is stepped by offset, beginning at the start event's own
            // offset. A clock-time start is stepped through TimeOfDay instead, and its offset
            // stays 0.
            if (vacationStartDay == (uint)AstronomicalTimeclockEventTime.SunRise || vacationStartDay == (uint)AstronomicalTimeclockEventTime.SunSet)
            {
                isTransitionOfSun = true;
                vacationStartOffset = startEvent.Offset;
            }

            int eventIndex = 0;
            // The loop runs i from 3 up to this value inclusive, which gives one generated event
            // per whole interval.
            MaxNumberofTimeClockEvents = GetMaxNumberofTimeClockEvents(startEvent, endEvent);
            for (int i = firstCreatedTimeClockEventIndex; i <= MaxNumberofTimeClockEvents; i++)
            {
                // Once the offset reaches 720 it is re-based on the other sun event with offset 0;
                // for example, sunset offset 660 plus an interval of 60 becomes sunrise offset 0.
                // Clock-time starts keep offset 0, so they never enter this branch.
                if (vacationStartOffset >= TotalMinutesIn12Hours)
                {
                    vacationStartOffset = 0;
                    vacationStartDay = vacationStartDay == (uint)AstronomicalTimeclockEventTime.SunRise ? (uint)AstronomicalTimeclockEventTime.SunSet : (uint)AstronomicalTimeclockEventTime.SunRise;
                }

                // The start event also receives the first group's assignments, so group 0 comes on
                // at vacation start; generated events instead use a conditional preset.
                if (i == firstCreatedTimeClockEventIndex)
                {
                    AssignPresetAssignment(startEvent, eventIndex, true);
                }

                TimeClockEvent newTimeClockEvent = null;
                // Between sunrise and sunset, in either direction, events in the second half are
                // anchored on the end's sun event with a negative offset. For example, sunset to
                // sunrise with an interval of 60 gives a maximum of 14. From i = 10, where i − 3 >
                // 6, the event at offset 420 becomes sunrise − 300.
                if ((vacationStartDay == (uint)AstronomicalTimeclockEventTime.SunRise && vacationEndDay == (uint)AstronomicalTimeclockEventTime.SunSet) || (vacationEndDay == (uint)AstronomicalTimeclockEventTime.SunRise && vacationStartDay == (uint)AstronomicalTimeclockEventTime.SunSet))
                {
                    if (i - firstCreatedTimeClockEventIndex > (MaxNumberofTimeClockEvents - 2) / 2)
                    {
                        if (isPropertyChangeSuppressionRequired)
                        {
                            // Clock notifications are muted only around each AddNewTimeClockEvent
                            // call.
                            vacationModeTimeClock.SuppressEvent = true;
                            vacationModeTimeClock.SuppressListChangedEvent = true;
                        }

                        newTimeClockEvent = vacationModeTimeClock.AddNewTimeClockEvent(i, -(TotalMinutesIn12Hours - vacationStartOffset), vacationEndDay, "PreBuiltVacationModeTimeClockTempEvent" + i, TimeclockEventScheduleType.ByDay);
                        if (isPropertyChangeSuppressionRequired)
                        {
                            vacationModeTimeClock.SuppressEvent = false;
                            vacationModeTimeClock.SuppressListChangedEvent = false;
                        }
                    }
                    else
                    {
                        if (isPropertyChangeSuppressionRequired)
                        {
                            vacationModeTimeClock.SuppressEvent = true;
                            vacationModeTimeClock.SuppressListChangedEvent = true;
                        }

                        newTimeClockEvent = vacationModeTimeClock.AddNewTimeClockEvent(i, vacationStartOffset, vacationStartDay, "PreBuiltVacationModeTimeClockTempEvent" + i, TimeclockEventScheduleType.ByDay);
                        if (isPropertyChangeSuppressionRequired)
                        {
                            vacationModeTimeClock.SuppressEvent = false;
                            vacationModeTimeClock.SuppressListChangedEvent = false;
                        }
                    }
                }
                else
                {
                    if (isPropertyChangeSuppressionRequired)
                    {
                        vacationModeTimeClock.SuppressEvent = true;
                        vacationModeTimeClock.SuppressListChangedEvent = true;
                    }

                    newTimeClockEvent = vacationModeTimeClock.AddNewTimeClockEvent(i, vacationStartOffset, vacationStartDay, "PreBuiltVacationModeTimeClockTempEvent" + i, TimeclockEventScheduleType.ByDay);
                    if (isPropertyChangeSuppressionRequired)
                    {
                        vacationModeTimeClock.SuppressEvent = false;
                        vacationModeTimeClock.SuppressListChangedEvent = false;
                    }
                }                

                AssignPresetAssignment(newTimeClockEvent, eventIndex, false);
                // Generated events run on all seven weekdays.
                newTimeClockEvent.WeekDays = WeekDays.Monday | WeekDays.Tuesday | WeekDays.Wednesday | WeekDays.Thursday | WeekDays.Friday | WeekDays.Saturday | WeekDays.Sunday;

                // Cycles through every group, including the padding groups, and wraps to 0 after
                // the last one.
                if (eventIndex + 1 == vacationModeGroupList.Count)
                {
                    eventIndex = 0;
                }
                else
                {
                    eventIndex++;
                }

                // Sun-based starts advance the offset, while clock-time starts add the interval
                // to TimeOfDay, wrapping past midnight.
                if (isTransitionOfSun)
                {
                    vacationStartOffset += (int)VacationModeTImeClockEventsInterval;
                }
                else
                {
                    vacationStartDay = (vacationStartDay + VacationModeTImeClockEventsInterval) % 1440;
                }
            }
        }

        /// <summary>
        /// Get max number of TimeclockEvents
        /// </summary>
        private static int GetMaxNumberofTimeClockEvents(TimeClockEvent vacationModeStartEvent, TimeClockEvent vacationModeEndEvent)
        {
            int numberofTimeClockEvents = 0;
            uint vacationModeStartEventTime = vacationModeStartEvent.TimeOfDay;
            uint vacationModeEndEventTime = vacationModeEndEvent.TimeOfDay;
            var endTime = (int)vacationModeEndEventTime;
            var startTime = (int)vacationModeStartEventTime;

            // Sun events are converted to minutes from the fixed 06:00 and 18:00 values plus their
            // offsets; clock times are used as they are.
            if (vacationModeEndEventTime == (uint)AstronomicalTimeclockEventTime.SunRise)
            {
                endTime = (int)SunRiseInMinute + vacationModeEndEvent.Offset;
            }
            else if (vacationModeEndEventTime == (uint)AstronomicalTimeclockEventTime.SunSet)
            {
                endTime = (int)SunSetInMinute + vacationModeEndEvent.Offset;
            }

            if (vacationModeStartEventTime == (uint)AstronomicalTimeclockEventTime.SunRise)
            {
                startTime = (int)SunRiseInMinute + vacationModeStartEvent.Offset;
            }
            else if (vacationModeStartEventTime == (uint)AstronomicalTimeclockEventTime.SunSet)
            {
                startTime = (int)SunSetInMinute + vacationModeStartEvent.Offset;
            }

            // An end no later than the start is treated as the next day by adding 1440, and equal
            // times count as a full day. For example, sunset 1080 to sunrise 360 with an interval
            // of 60 gives (360 + 1440 − 1080) / 60 = 12. Integer division drops a partial last
            // interval.
            if (endTime > startTime)
            {
                numberofTimeClockEvents = (int)((endTime - startTime) / VacationModeTImeClockEventsInterval);
            }
            else
            {
                numberofTimeClockEvents = (int)(((endTime + 1440) - startTime) / VacationModeTImeClockEventsInterval);
            }

            // Adds 2 because generated events begin at index 3. For example, 18:00 to 23:00 with
            // an interval of 30 gives 300 / 30 = 10, the limit becomes 12, and i runs from 3 to 12
            // for ten events.
            numberofTimeClockEvents = numberofTimeClockEvents + 2;
            return numberofTimeClockEvents;
        }

        /// <summary>
        /// Assign PhysicalPresets to TimeClockEvents created
        /// </summary>
        private static void AssignPresetAssignment(TimeClockEvent timeClockEvent, int index, bool isStartEvent)
        {
            // The group at index is switched on with its template settings plus a random delay,
            // and the group two places back in the rotation is switched to level 0.
            VacationModeGroup vacationModeGroup = vacationModeGroupList[index];
            // Finds the group two places back, wrapping around. With 3 groups, index 0 maps to 1,
            // index 1 to 2 and index 2 to 0, so each group stays on for two intervals and
            // neighbouring groups overlap.
            int prevGroupIndex = index - 2;
            if (index == 0)
            {
                prevGroupIndex = (vacationModeGroupList.Count - 1) - index - 1;
            }
            else if (index == 1)
            {
                prevGroupIndex = vacationModeGroupList.Count - index;
            }

            VacationModeGroup previousVacationModeGroup = null;
            // A negative result, as with a single group, leaves no group to switch off.
            if (prevGroupIndex >= 0)
            {
                previousVacationModeGroup = vacationModeGroupList[prevGroupIndex];
            }

            Preset timeClockPreset;
            // Generated events get a simple conditional model on the Variable held by the first
            // assignment of event 1, and their assignments go into the first conditional state's
            // preset. The start event keeps its own single-action preset.
            if (!isStartEvent)
            {
                Variable variable = (Variable)((SingleActionProgrammingModel)vacationModeTimeClock.GetChildTimeClockEvents()[1].ProgrammingModel).Preset.GetChildPresetAssignments()[0].AssignableObject;
                var simpleConditionalProgrammingModel = (SimpleConditionalProgrammingModel)timeClockEvent.CreateSimpleConditionalProgrammingModelInternal(variable);
                timeClockPreset = ((SingleActionProgrammingModel)simpleConditionalProgrammingModel.GetChildConditionalStates()[0].ProgrammingModel).Preset;
            }
            else
            {
                timeClockPreset = ((SingleActionProgrammingModel)timeClockEvent.ProgrammingModel).Preset;
            }

            foreach (PresetAssignment presetAssignment in presetAssignmentCollection)
            {
                if (vacationModeGroup.PresetAssignmentCollection.Contains(presetAssignment))
                {
                    Area area = (Area)((Zone)presetAssignment.AssignableObject).BelridorParent;
                    int timeHandle = vacationModeGroup.RandomTime[area];
                    // Removing any existing entry for the object first means it never appears
                    // twice in the preset.
                    timeClockPreset.RemovePresetAssignment(presetAssignment.AssignableObject);
                    PresetAssignment timeClockPresetAssignment = timeClockPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
                    AssignmentCommandParameterType paramType;
                    // Picks the parameter that carries the level: Variable or LightLevel for the
                    // listed lighting device types, Lift for SerenaCurrentStateTilt, and Tilt or
                    // RampRate otherwise. UpdateAssignmentCommandParameter repeats the same
                    // choice.
                    switch (presetAssignment.AssignableObject.ControlType)
                    {
                        case ControlType.BelridorRadioRA2LightingDevice:
                        case ControlType.BelridorRadioRA2EnvisionLightingDevice:
                        case ControlType.PowReLightingDevice:
                        case ControlType.LumariLightingDevice:
                        case ControlType.WiredEnvisionLightingDevice:
                            paramType = presetAssignment.AssignmentCommandType == AssignmentCommandType.VariableLevelOnly ? AssignmentCommandParameterType.Variable : AssignmentCommandParameterType.LightLevel;
                            break;
                        case ControlType.SerenaCurrentStateTilt:
                            paramType = AssignmentCommandParameterType.Lift;
                            break;
                        default:
                            paramType = presetAssignment.AssignmentCommandType == AssignmentCommandType.TiltOnly ? AssignmentCommandParameterType.Tilt : AssignmentCommandParameterType.RampRate;
                            break;
                    }

                    timeClockPresetAssignment.UpdateParameter(paramType, presetAssignment.GetAssignmentCommandParameter(paramType).ParameterValue);

                    // Fade time is copied for every command except VariableLevelOnly and TiltOnly.
                    if (presetAssignment.AssignmentCommandType != AssignmentCommandType.VariableLevelOnly && presetAssignment.AssignmentCommandType != AssignmentCommandType.TiltOnly)
                    {
                        timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.FadeTime, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.FadeTime).ParameterValue);
                    }

                    // Adds the area's random delay to the template delay; for example, a delay of
                    // 0 and a random value of 400 give 400. If that value is rejected with
                    // PreValidationException, the random delay is subtracted instead.
                    try
                    {
                        timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.DELAY_TIME, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DELAY_TIME).ParameterValue + timeHandle);
                    }
                    catch (PreValidationException)
                    {
                        timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.DELAY_TIME, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DELAY_TIME).ParameterValue - timeHandle);
                    }

                    // Scene recall copies colour settings. In the CCTOnly group only
                    // hue recall type, individual value and an optional vibrancy are copied;
                    // otherwise the full master and individual set is copied.
                    if (presetAssignment.AssignmentCommandType == AssignmentCommandType.GrafikEyeSceneRecall)
                    {
                        if (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.CCTOnly)
                        {
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.HueRecallType, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.HueRecallType).ParameterValue);
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.IndividualValue, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.IndividualValue).ParameterValue);

                            var vibrancyParameter = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Vibrancy);
                            if (vibrancyParameter != null)
                            {
                                timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.Vibrancy, vibrancyParameter.ParameterValue);
                            }
                        }
                        else
                        {
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.MasterColorRGB, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.MasterColorRGB).ParameterValue);
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.MasterContrastRatio, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.MasterContrastRatio).ParameterValue);
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.ContrastSynchronized, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.ContrastSynchronized).ParameterValue);
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.HueRecallType, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.HueRecallType).ParameterValue);
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.IndividualRGB, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.IndividualRGB).ParameterValue);
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.Vibrancy, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Vibrancy).ParameterValue);
                            timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.IndividualValue, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.IndividualValue).ParameterValue);
                        }
                    }
                    else if (presetAssignment.AssignmentCommandType == AssignmentCommandType.FanSpeedVariableLevelOnly)
                    {
                        // Fan speed commands also carry a second variable.
                        timeClockPresetAssignment.UpdateParameter(AssignmentCommandParameterType.Variable2, presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Variable2).ParameterValue);
                    }
                }
                else
                {
                    // Assignments of the group two places back get their level-0 command type and
                    // a level of 0, which turns that group off. Assignments of any other group are
                    // left out of this preset.
                    if (previousVacationModeGroup != null && previousVacationModeGroup.PresetAssignmentCollection.Contains(presetAssignment))
                    {
                        UpdateAssignmentCommandParameter(timeClockPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, presetAssignment.GetCommandTypeAccordingToLevelValue(0)), 0);
                    }
                }
            }
        }

        /// <summary>
        /// Assign All Assignments with ZeroLevel on End Time Event Preset
        /// </summary>
        private static void AssignAllPresetAssignmentsWithZeroLevel(TimeClockEvent timeClockEvent)
        {
            // Every template object goes into the end event's preset at level 0, using the command
            // type chosen for that level.
            var timeClockPreset = ((SingleActionProgrammingModel)timeClockEvent.ProgrammingModel).Preset;
            foreach (PresetAssignment presetAssignment in presetAssignmentCollection)
            {
                UpdateAssignmentCommandParameter(timeClockPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, presetAssignment.GetCommandTypeAccordingToLevelValue(0)), 0);
            }
        }

        /// <summary>
        /// UpdatingAssignmentCommand Parameter depending on Command type
        /// </summary>
        private static void UpdateAssignmentCommandParameter(PresetAssignment presetAssignment, int parameterValue)
        {
            AssignmentCommandParameterType paramType;
            // Uses the same parameter choice as AssignPresetAssignment, then writes the given
            // value into it.
            switch (presetAssignment.AssignableObject.ControlType)
            {
                case ControlType.BelridorRadioRA2LightingDevice:
                case ControlType.BelridorRadioRA2EnvisionLightingDevice:
                case ControlType.PowReLightingDevice:
                case ControlType.LumariLightingDevice:
                case ControlType.WiredEnvisionLightingDevice:
                    paramType = presetAssignment.AssignmentCommandType == AssignmentCommandType.VariableLevelOnly ? AssignmentCommandParameterType.Variable : AssignmentCommandParameterType.LightLevel;
                    break;
                case ControlType.SerenaCurrentStateTilt:
                    paramType = AssignmentCommandParameterType.Lift;
                    break;
                default:
                    paramType = presetAssignment.AssignmentCommandType == AssignmentCommandType.TiltOnly ? AssignmentCommandParameterType.Tilt : AssignmentCommandParameterType.RampRate;
                    break;
            }

            presetAssignment.UpdateParameter(paramType, parameterValue);
        }
    }

    /// <summary>
    /// Light Groups
    /// </summary>
    internal class VacationModeGroup
    {
        /// <summary>
        /// Per-area delay in ConvertValue units, added to each assignment's template delay; the
        /// first area placed in the group has 0.
        /// </summary>
        internal Dictionary<Area, int> RandomTime = new Dictionary<Area, int>();
        /// <summary>
        /// Areas owned by this group; GroupAreasAndAssignPresetAssignments places each area in
        /// exactly one group.
        /// </summary>
        internal List<Area> AreaCollection = new List<Area>();
        /// <summary>
        /// Template assignments whose zones belong to this group's areas.
        /// </summary>
        public List<PresetAssignment> PresetAssignmentCollection = new List<PresetAssignment>();
    }
}
