/*
 * Models one scheduled clock event as a set of tweaked properties (name, offset, time of day,
 * parent) whose old values come from the project's domain object. Incoming changes arrive through
 * SetProperty or MergeValueTweak, and child programming models and event schedules are attached
 * through AddChildInternal. The expected order is ValidateState and ValidateChildObjects, which
 * decide IsValid and prune invalid children. Then SyncState and SyncChildObjectsState write the
 * surviving changes to the domain objects. PrepareDataForReports turns the same old/new pairs into
 * report lines, rendering fixed times as 12-hour clock text and sunrise or sunset events as
 * before/after phrases.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelridorDomainObject = Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    public class TimeclockEventMockObject : NamedMockObject
    {
        //i18n Values
        private const int AMStringId=1123;
        private const int PMStringId=1124;
        private const int AtSunriseString = 8913;
        private const int AtSunsetString = 8916;
        private const int BeforeSunriseString = 8039;
        private const int BeforeSunsetString = 8034;
        private const int AfterSunriseString = 8035;
        private const int AfterSunsetString = 8036;
        private const int AstronomicTimeString = 8179;
        /// <summary>
        /// Bounds for the sunrise/sunset offset in minutes: at most 12 hours either way, so the
        /// accepted range is -720 to 720 inclusive.
        /// </summary>
        private const int NoonInMinutesAfterMidnight = 12 * 60;
        private const int NoonInMinutesBeforeMidnight = -12 * 60;
        /// <summary>
        /// Minutes in a day (24 * 60); fixed times of day above this are accepted only when they
        /// equal the sunrise or sunset special values.
        /// </summary>
        private const int MaxTimeInMinutesForFixedTimeclockEvent = 1440;

        /// <summary>
        /// Created on first read by ParentObjectTypeList and then reused.
        /// </summary>
        private List<ObjectType>? parentObjectTypeList;

        public TweakedProperty Offset { get; set; }
        public TweakedProperty TimeOfDay { get; set; }

        private List<TweakedProperty>? childProgrammingModels;
        /// <summary>
        /// Created empty on first read, so callers never see null; each entry's NewValue is
        /// expected to hold a SingleActionProgrammingModelMockObject.
        /// </summary>
        public List<TweakedProperty> ChildProgrammingModels
        {
            get
            {
                if (childProgrammingModels == null)
                {
                    childProgrammingModels = new List<TweakedProperty>();
                }
                return childProgrammingModels;
            }
        }

        private List<TweakedProperty>? childTimeClockEventSchedules;
        /// <summary>
        /// Holds both schedule-container and by-date schedule tweaks; the private setter copies the
        /// incoming sequence into a new list so the validation manager's result is not shared.
        /// </summary>
        public List<TweakedProperty> ChildTimeClockEventSchedules
        {
            get
            {
                if (childTimeClockEventSchedules == null)
                {
                    childTimeClockEventSchedules = new List<TweakedProperty>();
                }
                return childTimeClockEventSchedules;
            }
            private set
            {
                childTimeClockEventSchedules = value.ToList();
            }
        }

        /// <summary>
        /// Fetched again on every access; it is null when no domain object exists for
        /// DomainObjectId, such as for an object that is not yet in the project.
        /// </summary>
        internal BelridorDomainObject.TimeClockEvent? UnderlyingDomainObject => BelridorDomainObject.TimeClockEvent.Fetch(DomainObjectId);

        public TimeclockEventMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType) :
            base(objectId, objectType, parentId, parentObjectType)
        {
            object? nameValue=null;
            object? offsetValue=null, timeOfDayValue=null;
            // Without a domain object every property starts with null old and new values, and
            // ValidateChildObjects later marks the event invalid unless it has programming models.
            if (UnderlyingDomainObject != null)
            {
                nameValue = UnderlyingDomainObject.Name;
                offsetValue = UnderlyingDomainObject.Offset;
                timeOfDayValue = UnderlyingDomainObject.TimeOfDay;
                // For any object type other than TimeClockEvent, the parent id passed in is
                // replaced by the domain object's actual parent.
                if (this.ObjectType != ObjectType.TimeClockEvent)
                {
                    var parentDomainObjectId = UnderlyingDomainObject.BelridorParent.Id;
                    ParentId = new TweakedProperty(TweakType.None, parentDomainObjectId, parentDomainObjectId);
                }
            }
            // Old and new values start equal with TweakType.None, so a property counts as changed
            // only after a later SetProperty or MergeValueTweak.
            Name = new TweakedProperty(TweakType.None, nameValue, nameValue);
            Offset = new TweakedProperty(TweakType.None, offsetValue, offsetValue);
            TimeOfDay = new TweakedProperty(TweakType.None, timeOfDayValue, timeOfDayValue);
        }

        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                if (parentObjectTypeList == null)
                {
                    // A time clock is the only allowed parent type.
                    parentObjectTypeList = new List<ObjectType>
                    {
                        ObjectType.TimeClock
                    };
                }
                return parentObjectTypeList;
            }
        }

        /// <summary>
        /// Property numbers 0, 1 and 2 map to name, offset and time of day; any other number is
        /// ignored. Offset is stored as short and time as ushort, which are the exact types
        /// SyncState unboxes.
        /// </summary>
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            switch (propertyNumber)
            {
                case 0:
                    Name.NewValue = propertyValue.ToString().Trim();
                    // The tweak type becomes Updated only when the property reports IsUpdated;
                    // otherwise it keeps its current value.
                    if (Name.IsUpdated) { Name.TweakType = TweakType.Updated; }
                    break;
                case 1:
                    Offset.NewValue = Convert.ToInt16(propertyValue);
                    if (Offset.IsUpdated) { Offset.TweakType = TweakType.Updated; }
                    break;
                case 2:
                    TimeOfDay.NewValue = Convert.ToUInt16(propertyValue);
                    if (TimeOfDay.IsUpdated) { TimeOfDay.TweakType = TweakType.Updated; }
                    break;
            }
        }

        #region Validation related methods

        /// <summary>
        /// Checks are ordered and the first failure returns. A null NewValue converts to 0, so a
        /// missing offset counts as zero.
        /// </summary>
        internal override void ValidateState()
        {
            IsValid = true;

            int offset = Convert.ToInt32(Offset.NewValue);
            uint timeOfDay = Convert.ToUInt32(TimeOfDay.NewValue);

            //ValidateOffset
            if (timeOfDay == (uint)AstronomicEventType.Sunrise ||
                timeOfDay == (uint)AstronomicEventType.Sunset)
            {
                //valid range is -720 to 720
                if (offset < NoonInMinutesBeforeMidnight || offset > NoonInMinutesAfterMidnight)
                {
                    IsValid = false;
                    return;
                }
            }

            // A fixed time from 1 to 1440 must have a zero offset; for example, time 480 with
            // offset 15 is invalid. A time of 0 is not covered by this check.
            if (timeOfDay > 0 && timeOfDay <= MaxTimeInMinutesForFixedTimeclockEvent && offset != 0)
            {
                IsValid = false;
                return;
            }

            //ValidateTimeOfDay
            if (timeOfDay < 0 || timeOfDay > MaxTimeInMinutesForFixedTimeclockEvent)
            {
                if (timeOfDay != (uint)AstronomicEventType.Sunrise &&
                    timeOfDay != (uint)AstronomicEventType.Sunset)
                {
                    IsValid = false;
                    return;
                }
            }

            // Moving the event to another time clock is rejected when the destination clock cannot
            // be fetched.
            if (ParentId.TweakType == TweakType.Updated &&
                BelridorDomainObject.TimeClock.Fetch((uint)ParentId.NewValue) == null)
            {
                IsValid = false;
                Log.LogInformation("TimeClockEventMockObject(Id: {ObjectId}) has been set to invalid " +
                    "as its destination time clock does not exist", Id);
            }
        }

        /// <summary>
        /// Passed to the validation manager as the validation callback for schedule tweaks.
        /// </summary>
        private void ValidateTimeClockEventSchedule(MockObject timeclockEventScheduleMockObject)
        {
            timeclockEventScheduleMockObject.ValidateState();
        }

        /// <summary>
        /// Sets IsValid from the surviving children and tweak state, replacing the value
        /// ValidateState left.
        /// </summary>
        internal override void ValidateChildObjects()
        {
            ChildProgrammingModels.ForEach(programmigModel => ((MockObject)programmigModel.NewValue).ValidateChildObjects());
            // Programming models that became invalid after their own child validation are dropped,
            // so later sync and report passes never see them.
            ChildProgrammingModels.RemoveAll(programmigModel => !((MockObject)programmigModel.NewValue).IsValid);

            // The manager's result replaces the schedule list through the private setter; null is
            // passed for the third callback.
            ChildTimeClockEventSchedules = MockObjectValidationManager.ValidateAndRearrangeMockObjectTweaks(
                ChildTimeClockEventSchedules, ValidateTimeClockEventSchedule,
                null, ValidateTimeClockEventSchedule);

            ChildTimeClockEventSchedules.ForEach(timeclockEventTweak =>
            {
                switch (timeclockEventTweak.TweakType)
                {
                    case TweakType.Added:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        {
                            ((MockObject)timeclockEventTweak.NewValue).ValidateChildObjects();
                        }
                        break;
                    case TweakType.Deleted:
                        {
                            // Ignore GUI triggered deleted event, deletion of timeclock event
                            // will be triggered only by app.
                            IsValid = true;
                        }
                        break;
                }
            });

            // Only schedules still marked valid survive to sync and reporting.
            ChildTimeClockEventSchedules.RemoveAll(eventSchedule => !((MockObject)eventSchedule.NewValue).IsValid);

            // An event with no programming models is dropped when nothing about it changed or it
            // has no domain object; with at least one programming model it is always valid.
            if (ChildProgrammingModels.Count == 0)
            {
                if ((ChildTimeClockEventSchedules.Count == 0 && ParentId.TweakType == TweakType.None &&
                    Name.TweakType == TweakType.None && Offset.TweakType == TweakType.None &&
                    TimeOfDay.TweakType == TweakType.None) ||
                   UnderlyingDomainObject == null)
                {
                    IsValid = false;
                    return;
                }
            }

            IsValid = true;
        }

        /// <summary>
        /// The null-forgiving casts require every child's NewValue to be of the expected mock type.
        /// </summary>
        internal override void ResetValidationState()
        {
            IsValid = false;
            ChildProgrammingModels.ForEach(mockObject => (mockObject.NewValue as SingleActionProgrammingModelMockObject)!.ResetValidationState());
            ChildTimeClockEventSchedules.ForEach(mockObject => (mockObject.NewValue as TimeClockEventScheduleMockObject)!.ResetValidationState());
        }

        #endregion Validation related methods

        #region Merge Sync

        /// <summary>
        /// Does the same work as SetProperty, keyed by configuration property numbers. The name is
        /// not trimmed here, and the parent id is unboxed, so UpdatedValue must be a boxed uint.
        /// </summary>
        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.TimeClockEventTime: // 2051
                    TimeOfDay.NewValue = Convert.ToUInt16(syncObject.UpdatedValue);
                    if (TimeOfDay.IsUpdated) { TimeOfDay.TweakType = TweakType.Updated; }
                    break;
                case ConfigurationPropertyNumberEnum.TimeclockEventTimeOffset: // 2059
                    Offset.NewValue = Convert.ToInt16(syncObject.UpdatedValue);
                    if (Offset.IsUpdated) { Offset.TweakType = TweakType.Updated; }
                    break;
                case ConfigurationPropertyNumberEnum.TimeclockEventName: // 2060
                    Name.NewValue = syncObject.UpdatedValue.ToString();
                    if (Name.IsUpdated) { Name.TweakType = TweakType.Updated; }
                    break;
                case ConfigurationPropertyNumberEnum.ParentID: //8
                    ParentId.NewValue = (uint)syncObject.UpdatedValue;
                    if (ParentId.IsUpdated) { ParentId.TweakType = TweakType.Updated; }
                    break;
            }
        }

        #endregion Merge Sync

        #region Sync Related Methods

        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            return base.AddMockObjectToTreeStructure(currentTreeType);
        }

        /// <summary>
        /// Values come from SetProperty or MergeValueTweak as short and ushort, which these
        /// unboxing casts need. A PreValidationException from the domain layer is logged, and
        /// base.SyncState still runs.
        /// </summary>
        internal override void SyncState()
        {
            try
            {
                UnderlyingDomainObject.Name = Name.NewValue.ToString()!;
                UnderlyingDomainObject.Offset = (short)Offset.NewValue;
                UnderlyingDomainObject.TimeOfDay = (ushort)TimeOfDay.NewValue;
                if (ParentId.TweakType == TweakType.Updated)
                {
                    var destTimeClock = BelridorDomainObject.TimeClock.Fetch((uint)ParentId.NewValue);
                    // The clashing event in the destination is renamed before the move, so the
                    // moved event keeps its own name.
                    HandleSameNameInTimeclockEvents(destTimeClock);
                    destTimeClock.MoveTimeClockEvent(UnderlyingDomainObject);
                }
            }
            catch (Infrastructure.BusinessRuleFramework.PreValidationException ex)
            {
                Log.LogError(ex);
            }
            base.SyncState();
        }

        /// <summary>
        /// Renames only the first event in the destination clock whose name matches this event's
        /// name, ignoring case, to the next generated child name.
        /// </summary>
        private void HandleSameNameInTimeclockEvents(BelridorDomainObject.TimeClock timeclock)
        {
            var tsksWhoseNameAreChanged = timeclock.ObservableTimeClockEvents.FirstOrDefault(
                tce => tce.Name.Equals(UnderlyingDomainObject.Name, StringComparison.InvariantCultureIgnoreCase));
            if (tsksWhoseNameAreChanged != null)
            {
                var newName = timeclock.GetNextChildObjectName(ObjectType.TimeClockEvent, tsksWhoseNameAreChanged.Name, 3);
                Log.LogInformation("Timeclock event {TimeClockEventName} (ID:{TimeClockEventId}) " +
                    "has been renamed to {NewName} to avoid conflicts with syncing timeclock events",
                    tsksWhoseNameAreChanged.Name, tsksWhoseNameAreChanged.Id, newName);
                tsksWhoseNameAreChanged.Name = newName;
            }
        }

        /// <summary>
        /// Programming models and schedules are handled per tweak type. Added items are bound to
        /// their mock ids before being synced, and deleted schedules are only logged.
        /// </summary>
        internal override void SyncChildObjectsState()
        {
            ChildProgrammingModels.ForEach(mockObject =>
            {
                var programmingModelMockObject = mockObject.NewValue as SingleActionProgrammingModelMockObject;
                switch (mockObject.TweakType)
                {
                    case TweakType.Added:
                        // programming model will not be added by factory in case of timeclock event. so manually invoke
                        var progModel = UnderlyingDomainObject.CreateProgrammingModel(ObjectType.ProgrammingModel);
                        progModel.UpdateDomainObject(programmingModelMockObject.Id, programmingModelMockObject.ExtendedObjectId.NewValue.ToString()!);
                        programmingModelMockObject.SyncState();
                        //as this model is added here, this won't occur in factory class. hence set the default lighting control type
                        progModel.LightingControlType = BelridorDomainObject.LightingControlType.Remote;
                        break;
                    case TweakType.Deleted:
                        // A deleted programming model with no domain object needs no action.
                        if (programmingModelMockObject.UnderlyingDomainObject != null)
                        {
                            programmingModelMockObject.UnderlyingDomainObject.Delete();
                        }
                        break;
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        programmingModelMockObject.SyncState();
                        break;
                }
            });

            ChildTimeClockEventSchedules.ForEach(mockObject =>
            {
                var timeclockEventScheduleMockObject = mockObject.NewValue as TimeClockEventScheduleMockObject;
                switch (mockObject.TweakType)
                {
                    // The container's schedule takes on the mock's id so the mock's SyncState
                    // writes to it.
                    case TweakType.Added:
                        UnderlyingDomainObject.TimeClockEventScheduleContainer.TimeClockEventSchedule
                            .UpdateDomainObjectId(timeclockEventScheduleMockObject.Id);
                        timeclockEventScheduleMockObject.SyncState();
                        break;
                    case TweakType.Deleted:
                        Log.LogInformation("App has deleted {ScheduleType} event schedule [object Id: {ObjectId}]," +
                            " however ignored by GUI", timeclockEventScheduleMockObject.ScheduleType,
                            timeclockEventScheduleMockObject.DomainObjectId);
                        break;
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        timeclockEventScheduleMockObject.SyncState();
                        break;
                }
            });
        }

        #endregion Sync Related Methods

        #region Report Generation related methods

        /// <summary>
        /// The event's own name, parent and time lines are added only when it is configured for
        /// reporting; child reports are gathered either way.
        /// </summary>
        internal override ReportInformation PrepareDataForReports()
        {
            if (IsConfiguredForReport)
            {
                SetEventNameInReportDetails();
                SetParentChangeInReportDetails();
                SetEventTimeInReportDetails();
            }

            ChildProgrammingModels.ForEach(mockObject =>
            {
                var programmingModelMockObject = mockObject.NewValue as SingleActionProgrammingModelMockObject;
                var programmingReport = programmingModelMockObject!.PrepareDataForReports();
                // A programming model that is not itself reported still passes up its children's
                // details.
                if (programmingModelMockObject.IsConfiguredForReport)
                {
                    ReportDetails.AddChildReportDetails(mockObject.TweakType, programmingReport);
                }
                else
                {
                    ReportDetails.AddChildReportDetails(programmingReport.ChildReportDetails);
                }
            });

            ChildTimeClockEventSchedules.ForEach(mockObject =>
            {
                var timeClockScheduleReport = (mockObject.NewValue as TimeClockEventScheduleMockObject)!.PrepareDataForReports();
                ReportDetails.AddChildReportDetails(mockObject.TweakType, timeClockScheduleReport);
            });
            return ReportDetails;
        }

        #endregion Report Generation related methods

        #region Other methods

        /// <summary>
        /// The null-forgiving operator assumes the domain object exists at this point.
        /// </summary>
        internal override BelridorDomainObject.ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject!;
        }

        /// <summary>
        /// Always returns the original time clock from the parent's old value, whatever the tree
        /// type.
        /// </summary>
        internal override BelridorDomainObject.DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            return BelridorDomainObject.TimeClock.Fetch((uint)ParentId.OldValue);
        }

        /// <summary>
        /// Both schedule types share one list; any other child type is ignored.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
            switch (childType)
            {
                case ObjectType.ProgrammingModel:
                    ChildProgrammingModels.Add(childValue);
                    break;
                case ObjectType.TimeClockEventScheduleContainer:
                case ObjectType.EventScheduleByDate:
                    ChildTimeClockEventSchedules.Add(childValue);
                    break;
            }
        }

        /// <summary>
        /// This object matches on DomainObjectId; otherwise programming models are searched first,
        /// then schedules.
        /// </summary>
        internal override MockObject? FindChildMockObject(uint mockObjectId)
        {
            MockObject? mockObject = null;
            if (mockObjectId.Equals(DomainObjectId))
            {
                mockObject = this;
            }
            else
            {
                mockObject = this.FindChildMockObjectInList(ChildProgrammingModels, mockObjectId);
                mockObject ??= this.FindChildMockObjectInList(ChildTimeClockEventSchedules, mockObjectId);
            }
            return mockObject;
        }

        /// <summary>
        /// Fixed times are rendered as clock text. Sunrise and sunset pick at, before or after text
        /// from the offset's sign and pass the absolute value; for example, sunset with offset -45
        /// gives the before-sunset text with 0 hours and 45 minutes.
        /// </summary>
        private string GetDisplayTime(ushort timeOfDay, short offset)
        {
            string result = string.Empty;
            if (timeOfDay != (ushort)AstronomicEventType.Sunrise && timeOfDay != (ushort)AstronomicEventType.Sunset)
            {
                result = GetTimeString(timeOfDay);
            }
            else
            {
                if (timeOfDay == (ushort)AstronomicEventType.Sunrise)
                {
                    if (offset == 0)
                    {
                        result = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)AtSunriseString);
                    }
                    else if (offset < 0)
                    {
                        result = GetDurationString(Math.Abs(offset), (I18NStringKey)BeforeSunriseString);
                    }
                    else
                    {
                        result = GetDurationString(Math.Abs(offset), (I18NStringKey)AfterSunriseString);
                    }
                }
                else if (timeOfDay == (ushort)AstronomicEventType.Sunset)
                {
                    if (offset == 0)
                    {
                        result = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)AtSunsetString);
                    }
                    else if (offset < 0)
                    {
                        result = GetDurationString(Math.Abs(offset), (I18NStringKey)BeforeSunsetString);
                    }
                    else
                    {
                        result = GetDurationString(Math.Abs(offset), (I18NStringKey)AfterSunsetString);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Converts minutes after midnight to 12-hour text. For example, 810 gives hours 13, shown
        /// as 1 with the PM text, and minutes 30, so "1:30 " plus PM. The value 0 gives "12:00"
        /// with AM, 720 gives 12 with PM, and 1440 gives hours 24, which also shows as 12 with PM.
        /// </summary>
        private static string GetTimeString(uint minutesAfterMidnight)
        {
            string timePeriodString;
            uint hours = minutesAfterMidnight / 60;
            if (hours > 12)
            {
                hours = hours - 12;
                timePeriodString = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)PMStringId);
            }
            else if (hours == 12)
            {
                timePeriodString = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)PMStringId);
            }
            else
            {
                timePeriodString = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)AMStringId);
                if (hours == 0)
                {
                    hours = 12;
                }
            }

            uint minutes = minutesAfterMidnight % 60;

            string hoursString = hours.ToString(I18NManager.CurrentCulture);
            string minutesString = string.Format(I18NManager.CurrentCulture, "{0:00}", minutes);
            return string.Concat([hoursString, ":", minutesString, " ", timePeriodString]);
        }

        /// <summary>
        /// Splits the minutes into hours and minutes for the astronomic-time text, then inserts
        /// that into the given before/after text and trims trailing line breaks. For example, 90
        /// becomes 1 hour and 30 minutes.
        /// </summary>
        private static string GetDurationString(int offset, I18NStringKey durationStringKey)
        {
            int hours = offset / 60;
            int minutes = offset % 60;

            var astronomicTime = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)AstronomicTimeString, hours, minutes);
            return BelridorI18NReader.GetReader().GetInstance().GetString(durationStringKey, astronomicTime).TrimEnd(new char[] { '\r', '\n' });
        }

        #endregion Other methods

        #region Report Generation Related Methods

        private void SetEventNameInReportDetails()
        {
            var nameChange = FormatDisplayName(Name.OldValue, Name.NewValue, (I18NStringKey)16131);
            ReportDetails.DisplayName = nameChange;
        }

        /// <summary>
        /// Any parent tweak reports the destination clock's name, fetched by the new parent id.
        /// </summary>
        private void SetParentChangeInReportDetails()
        {
            if (ParentId.TweakType != TweakType.None)
            {
                var timeclock = BelridorDomainObject.TimeClock.Fetch((uint)ParentId.NewValue);
                ReportDetails.AddPropertyDetails(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)34363, timeclock.Name));
            }
        }

        /// <summary>
        /// A time line is added only when the time or the offset was tweaked. When there is no old
        /// time, there is no old text, and a colon is put in front: ":" followed by a space and the
        /// formatted text.
        /// </summary>
        private void SetEventTimeInReportDetails()
        {
            string timeChanged = string.Empty;
            if (TimeOfDay.TweakType != TweakType.None || Offset.TweakType != TweakType.None)
            {
                string timeStringOld = null;
                string timeStringNew;
                if (TimeOfDay.OldValue != null)
                {
                    // The old offset is unboxed as short alongside the old time, so it must be set
                    // whenever TimeOfDay.OldValue is.
                    timeStringOld = GetDisplayTime((ushort)TimeOfDay.OldValue, (short)Offset.OldValue);
                }
                timeStringNew = GetDisplayTime((ushort)TimeOfDay.NewValue, (short)Offset.NewValue);

                timeChanged = string.Format(" {0}", FormatDisplayName(timeStringOld, timeStringNew));
                if (string.IsNullOrEmpty(timeStringOld))
                {
                    timeChanged = string.Format(":{0}", timeChanged);
                }
                ReportDetails.AddPropertyDetails(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)24353, timeChanged));
            }
        }

        #endregion Report Generation Related Methods

        /// <summary>
        /// Shared logger resolved through the BelridorLogging helper on each access.
        /// </summary>
        private static ILogger<TimeclockEventMockObject> Log => BelridorLogging<TimeclockEventMockObject>.Log;
    }
}
