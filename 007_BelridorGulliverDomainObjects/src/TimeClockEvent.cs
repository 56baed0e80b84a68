/*
 * Models one clock event owned by a time clock: when it fires (a fixed time of day, or sunrise or
 * sunset plus an offset), which days or dates it runs on, and what it does through its programming
 * model and linked routine associations. Instances come from FetchInternal, which returns the
 * cached copy or loads a new one through InitializeFromDatabase, or from the private constructor
 * via Create for new events. Every property change goes through SetPropertyInternal after
 * business-rule pre-validation, raises a change notification and marks the object dirty;
 * WriteProperties then persists the state. Schedules, programming models, mode associations and
 * area trackers sit in containers that are created lazily on first access. Cloning runs in two
 * passes sharing ClipboardContext: CloneInternal creates and records the copy, and
 * CloneAssociations later relinks routine associations through that record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Group object whose members are RoutineEventAssociation items; it also owns mode
	/// associations, one schedule and one optional programming model, and can carry a BACnet id.
	/// </summary>
	public class TimeClockEvent : DomainObjectGroupBase<RoutineEventAssociation, TimeClockEvent>, IProgrammableItem, IAreaBasedProgrammingTracker, IBACNetAssignableObject
	{
		/// <summary>
		/// These names are shared by the public BACnet properties and the case labels in
		/// SetPropertyInternal, so a property setter and its handler always use the same key.
		/// </summary>
		private const string HasBACNetIdProperty = "HasBACNetId";
		private const string BACNetIdProperty = "BACNetId";
		private const string BACNetIdReferenceProperty = "BACNetIDReference";
		#region constants

		/// <summary>
		/// Max value on either side that can go for the timeclock event.
		/// </summary>
		public const int MaxOffset = 720;

		#endregion

		#region static constructor

		/// <summary>
		/// Registers the business rules checked by PreValidate in SetPropertyInternal: names must
		/// be unique, and Offset must stay within plus or minus MaxOffset.
		/// </summary>
		static TimeClockEvent()
		{
			UniqueName.Create(typeof(TimeClockEvent), "Name", I18NStringKey.Timeclock_event);
			// With MaxOffset at 720, an offset of 720 or -720 is allowed and 721 is refused before
			// the field changes.
			OffsetRangeValidationRule.Create(typeof (TimeClockEvent), "Offset", MaxOffset);
		}

		#endregion

		#region instance members

		/// <summary>
		/// Backing fields filled either by the creating constructor or by InitializeFromDatabase;
		/// the container and list fields stay null until their properties first touch them.
		/// </summary>
		private bool catchUpEnabled = false;
		/// <summary>
		/// Minutes before or after sunrise or sunset; it affects the computed time only when
		/// timeOfDay holds one of the astronomic values.
		/// </summary>
		private int offset;
		private uint timeOfDay;
		private Guid guid;
		private ProgrammingModelContainer programmingModelContainer;
		/// <summary>
		/// Null until Members is first read, which triggers FetchGroupMembers.
		/// </summary>
		private AssociationList<RoutineEventAssociation, TimeClockEvent> members;
		/// <summary>
		/// Defaults to true for new events; loaded events take the stored value.
		/// </summary>
		private bool doesEventUseSchedule = true;
		private TimeClockEventScheduleContainer timeClockEventScheduleContainer;

		private TimeClockEventModeAssociationList childTimeClockEventModeAssociations;

		/// <summary>
		/// Created on first read of RuntimeDomainObject and then reused for the object's lifetime.
		/// </summary>
		private IRuntimeDomainObject runtimeTimeclockEvent;

		#endregion

		#region constructors

		/// <summary>
		/// Used only by FetchInternal, which fills the empty object from the database right after
		/// creating it.
		/// </summary>
		private TimeClockEvent()
		{
			ObjectType = ObjectType.TimeClockEvent;
		}

		/// <summary>
		/// The default mode association is added before the time fields are set, and the schedule
		/// is created through a command, so a new event always starts with a schedule of the
		/// requested type.
		/// </summary>
		private TimeClockEvent(string name, int offset, uint timeOfDay, TimeClock belridorParent, bool isDefaultModeAssociated, TimeclockEventScheduleType scheduleType)
			: base(ObjectType.TimeClockEvent, name, belridorParent)
		{
			if (isDefaultModeAssociated)
			{
				AddDefaultTimeClockEventModeAssociation();
			}

			this.offset = offset;
			this.timeOfDay = timeOfDay;
			CreateTimeClockEventSchedule(scheduleType);

			// New events get a fresh Guid; loaded events take theirs from the Guid column instead.
			this.guid = GuidGenerator.NewGuid();
		}

		#endregion

		#region properties

		/// <summary>
		/// Start, end and weekday data live only on a by-day schedule, so these accessors cast the
		/// container's schedule and fall back on a by-date schedule.
		/// </summary>
		public CustomDate StartDate
		{
			get
			{
				CustomDate value = null;
				// On a by-date event the getter returns null rather than throwing.
				if (IsScheduledByDay)
				{
					value = ((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).StartDate;
				}
				return value;
			}
			set
			{
				if (IsScheduledByDay)
				{
					CustomDate selectedValue = ((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).StartDate;
					// Assigns only when the date differs, so setting the current value leaves the
					// schedule untouched.
					if (value != selectedValue)
					{
						((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).StartDate = value;
					}
				}
				else
				{
					// Unlike the getter, the setter refuses by-date events with an exception.
					throw new BelridorException("StartDate is available when scheduled by day.");
				}
			}
		}

		/// <summary>
		/// Same pattern as StartDate: null on read for by-date events, exception on write.
		/// </summary>
		public CustomDate EndDate
		{
			get
			{
				CustomDate value = null;
				if (IsScheduledByDay)
				{
					value = ((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).EndDate;
				}
				return value;
			}
			set
			{
				if (IsScheduledByDay)
				{
					CustomDate selectedValue = ((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).EndDate;
					if (value != selectedValue)
					{
						((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).EndDate = value;
					}
				}
				else
				{
					throw new BelridorException("EndDate is available when scheduled by day.");
				}
			}
		}

		/// <summary>
		/// Reads NONE on a by-date event; the setter quietly does nothing in that case instead of
		/// throwing.
		/// </summary>
		public WeekDays WeekDays
		{
			get
			{
				WeekDays weekDays = WeekDays.None;
				if (IsScheduledByDay)
				{
					weekDays = ((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).WeekDays;
				}
				return weekDays;
			}
			set
			{
				if (IsScheduledByDay)
				{
					((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).WeekDays = value;
				}
			}
		}

		/// <summary>
		/// Exception dates exist only on by-day schedules, so a by-date event returns null.
		/// </summary>
		public DateList ExceptionDateList
		{
			get
			{
				DateList exceptionDateList = null;
				if (IsScheduledByDay)
				{
					exceptionDateList = ((TimeClockEventScheduleByDay)TimeClockEventScheduleContainer.TimeClockEventSchedule).ExceptionDateList;
				}
				return exceptionDateList;
			}
		}

		/// <summary>
		/// Disable dates exist on both schedule kinds, so there is no type check here.
		/// </summary>
		public DateList DisableDateList
		{
			get
			{
				return TimeClockEventScheduleContainer.TimeClockEventSchedule.DisableDateList;
			}
		}

		/// <summary>
		/// The mirror of ExceptionDateList: only by-date schedules carry execution dates, so a
		/// by-day event returns null.
		/// </summary>
		public DateList ExecutionDateList
		{
			get
			{
				DateList executionDateList = null;
				if (!IsScheduledByDay)
				{
					executionDateList = ((TimeClockEventScheduleByDate)TimeClockEventScheduleContainer.TimeClockEventSchedule).ExecutionDateList;
				}
				return executionDateList;
			}
		}

		public bool DoesEventUseSchedule
		{
			get
			{
				return doesEventUseSchedule;
			}
			set
			{
				SetProperty("DoesEventUseSchedule", value);
			}
		}

		internal Guid Guid
		{
			get
			{
				return guid;
			}
		}

		/// <summary>
		/// Switching the kind replaces the whole schedule through a create command; assigning the
		/// current kind does nothing, so the existing dates are kept.
		/// </summary>
		public bool IsScheduledByDay
		{
			get
			{
				return TimeClockEventScheduleContainer.IsScheduledByDay;
			}
			set
			{
				if (TimeClockEventScheduleContainer.IsScheduledByDay != value)
				{
					if (value)
					{
						CreateTimeClockEventScheduleByDay();
					}
					else
					{
						CreateTimeClockEventScheduleByDate();
					}
				}
			}
		}

		/// <summary>
		/// Read-only observable view over Members, so reading it can trigger the lazy database load
		/// of associations.
		/// </summary>
		public BelridorObservableReadOnlyCollection<RoutineEventAssociation> RoutineEventAssociations
		{
			get { return Members.GetObservableContents(); }
		}

		/// <summary>
		/// Returns the RuntimeDomainObject of the TimeClockEvent
		/// </summary>
		/// <remarks >
		/// Needed for logging information as the child properties of timeclock events needs to be transferred and this can be done only by runtimedomainobjects
		/// </remarks>
		public override IRuntimeDomainObject RuntimeDomainObject
		{
			get
			{
				if (runtimeTimeclockEvent == null)
					runtimeTimeclockEvent = new TimeClockEventRuntimeDomainObject(this);

				return runtimeTimeclockEvent;
			}
		}

		/// <summary>
		/// True when any linked routine has at least one default schedule assigned; it stops at the
		/// first match. Each association's parent is cast to ReusableRoutine, so a parent of
		/// another type throws.
		/// </summary>
		public bool IsEventAssociatedWithDefaultSchedule
		{
			get
			{
				foreach (RoutineEventAssociation routineEventAssociation in RoutineEventAssociations)
				{
					ReusableRoutine reusableRoutine = (ReusableRoutine)routineEventAssociation.BelridorParent;
					List<DefaultSchedule> defaultScheduleList = reusableRoutine.GetAssignedDefaultSchedules().ToList();
					if (defaultScheduleList.Count > 0)
						return true;
				}
				return false;
			}
		}

		///<summary>
		///<para>CatchUpEnabled </para>
		///<para>Indicates whether the event should execute if it has been missed due to no power.</para>
		///<para>Type: <see cref ="Boolean">Boolean</see>. Writable: Yes.</para>
		///</summary>
		public bool CatchUpEnabled
		{
			// The setter is internal; outside code changes this value through
			// SetProperty("CatchUpEnabled"), whose handler calls this setter after pre-validation.
			get
			{
				return this.catchUpEnabled;
			}
			internal set
			{
				// Notifies and marks dirty only on a real change.
				if (this.catchUpEnabled != value)
				{
					this.catchUpEnabled = value;

					RaisePropertyChangeAndMarkDirty("CatchUpEnabled");
				}
			}
		}

		///<summary>
		///<para>Offset </para>
		///<para>Offset from sunrise or from sunset, depending on the event type. In minutes.</para>
		///<para>Type: <see cref ="Int32">Int32</see>. Writable: Yes.</para>
		///</summary>
		public int Offset
		{
			get
			{
				return this.offset;
			}
			set
			{
				SetProperty("Offset", value);
			}
		}

		///<summary>
		///<para>TimeOfDay </para>
		///<para>The time of day when the event is executed.</para>
		///<para>The special values 2000 and 2001 indicates sunrise and sunset, respectively. In these cases, the event's offset is also considered when determining the actual time of day.</para>
		///<para>Type: <see cref ="UInt32">UInt32</see>. Writable: Yes.</para>
		///</summary>
		public uint TimeOfDay
		{
			get
			{
				return this.timeOfDay;
			}
			set
			{
				SetProperty("TimeOfDay", value);
			}
		}

		/// <summary>
		/// Derived entirely from TimeOfDay: 2000 or 2001 gives ASTRONOMIC, any other value gives
		/// FixedTime. Nothing is stored.
		/// </summary>
		public TimeStandard TimeClockEventType
		{
			get
			{
				if (this.TimeOfDay == 2000 || this.TimeOfDay == 2001)
				{
					return TimeStandard.Astronomic;
				}
				else
				{
					return TimeStandard.FixedTime;
				}
			}
		}

		/// <summary>
		/// Time of day for all event types
		/// This property returns the time of day for all event types. 
		/// For standard type timeofday is returned as it is.
		/// For astronomic type the sunrise and sunset is calculated
		/// and offset is applied.
		/// </summary>
		public uint TimeOfDayForAllEventTypes
		{
			// Uses the current local date, so for an astronomic event the value changes from day
			// to day.
			get
			{
				return GetTimeOfDayForAllEventTypes(System.DateTime.Now);
			}
		}

		/// <summary>
		/// Created on first access, which is also how the constructor's schedule command reaches
		/// it.
		/// </summary>
		public TimeClockEventScheduleContainer TimeClockEventScheduleContainer
		{
			get
			{
				if (this.timeClockEventScheduleContainer == null)
				{
					this.timeClockEventScheduleContainer = new TimeClockEventScheduleContainer(this, "TimeClockEventSchedule");
				}
				return this.timeClockEventScheduleContainer;
			}
		}

		/// <summary>
		/// Lazily created holder for the event's optional programming model; ProgrammingModel reads
		/// through it and may return null.
		/// </summary>
		private ProgrammingModelContainer ProgrammingModelContainer
		{
			get
			{
				if (this.programmingModelContainer == null)
				{
					this.programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
				}
				return this.programmingModelContainer;
			}
		}

		public ProgrammingModel ProgrammingModel
		{
			get
			{
				return this.ProgrammingModelContainer.ProgrammingModel;
			}
			set
			{
				SetProperty("ProgrammingModel", value);
			}
		}

		/// <summary>
		/// Loads on first access; FetchGroupMembers assigns the members field before adding items
		/// to it, so the list exists from that point on.
		/// </summary>
		internal override AssociationList<RoutineEventAssociation, TimeClockEvent> Members
		{
			get
			{
				if (this.members == null)
				{
					this.FetchGroupMembers();
				}
				return this.members;
			}
		}

		/// <summary>
		/// On first access the list is created and immediately filled from the database, so callers
		/// always see the stored mode associations.
		/// </summary>
		private TimeClockEventModeAssociationList ChildTimeClockEventModeAssociations
		{
			get
			{
				if (this.childTimeClockEventModeAssociations == null)
				{
					this.childTimeClockEventModeAssociations = new TimeClockEventModeAssociationList(this, "ChildTimeClockEventModeAssociations");

					this.childTimeClockEventModeAssociations.Fetch();
				}
				return this.childTimeClockEventModeAssociations;
			}
		}

		public BelridorObservableReadOnlyCollection<TimeClockEventModeAssociation> ObservableTimeClockEventModeAssociations
		{
			get { return ChildTimeClockEventModeAssociations.GetObservableContents(); }
		}

		/// <summary>
		/// Cached in a nullable field: computed on first read of TestType and then returned
		/// unchanged, even if the programming model later changes.
		/// </summary>
		private LevelValuesForDaliEmergencyTesting? testType;
		public LevelValuesForDaliEmergencyTesting TestType
		{
			get
			{
				if (testType == null)
				{
					testType = GetTestTypeValue();
				}
				return testType.Value;
			}
		}

		/// <summary>
		/// For events under the domain's DALI emergency testing time clock, the level is read from
		/// the first preset assignment's test-level parameter. It assumes a single-action
		/// programming model with at least one assignment. Any other event gets the enum's default
		/// value.
		/// </summary>
		private LevelValuesForDaliEmergencyTesting GetTestTypeValue()
		{
			LevelValuesForDaliEmergencyTesting levelvalue = default(LevelValuesForDaliEmergencyTesting);
			if (BelridorParent == Domain.DaliEmergencyTestingSystemTimeclock)
			{
				levelvalue =
					(LevelValuesForDaliEmergencyTesting)
						((SingleActionProgrammingModel) ProgrammingModel).Preset.GetChildPresetAssignments()[0].
						                                                  GetAssignmentCommandParameter(
																AssignmentCommandParameterType.LEVEL_FOR_TEST_PARAMETER)
																  .ParameterValue;
			}
			return levelvalue;
		}
		#endregion

		#region factory methods

		/// <summary>
		/// Shared by Fetch and the bulk reader load. Events pending deletion return null. Otherwise
		/// the cached instance wins, and only a cache miss builds a new object, either by querying
		/// by id (reader null) or by reading the current row.
		/// </summary>
		static private TimeClockEvent FetchInternal(uint id, IBelridorDataReader reader)
		{
			if (DeleteManager.IsContained(ObjectType.TimeClockEvent, id))
				return null;

		    TimeClockEvent timeclockEvent = Cache.GetCache().Get(ObjectType.TimeClockEvent, id) as TimeClockEvent;
		    if (timeclockEvent == null)
		    {
		        timeclockEvent = new TimeClockEvent();
		        if (reader == null)
		        {
		            // InitializeFromDatabase, reached from either branch, also adds the new object
		            // to the cache, so a second fetch for the same id finds it there.
		            timeclockEvent.DBFetch(id);
		        }
		        else
		        {
		            timeclockEvent.InitializeFromDatabase(reader);
		        }
		    }

		    return ValidateAndReturn(timeclockEvent);
		}

		/// <summary>
		/// Reads the id from the current row, so the reader must already be positioned on a row by
		/// Read.
		/// </summary>
		internal static TimeClockEvent CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			uint id = GetTimeClockEventIdFromReader(reader);
			return FetchInternal(id, reader);
		}

		public static TimeClockEvent Fetch(uint id)
		{
			return FetchInternal(id, null);
		}
		#endregion

		#region internal methods

		/// <summary>
		/// Creates an empty list first; for a new, unsaved event no query runs and the list stays
		/// empty.
		/// </summary>
		protected override void FetchGroupMembers()
		{
			this.members = new AssociationList<RoutineEventAssociation, TimeClockEvent>(this, "RoutineEventAssociations");

			if (!IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RoutineEvtAssnForTmclkEvt"))
				{
					provider.Add("@InpTimeClockEventAssignedToID", (uint?) Id);
					IBelridorDataReader reader = provider.ExecuteReader();
					// Each row supplies only an association id; the association itself is fetched
					// by that id and loaded without raising assignment commands.
					while (reader.Read())
					{
						RoutineEventAssociation routineEventAssociation =
							RoutineEventAssociation.Fetch(reader.GetNotNullUInt32("RoutineEventAssociationID"));
						LoadItemInternal(routineEventAssociation);
					}
				}
			}
		}

		/// <summary>
		/// This overload always adds the default mode association.
		/// </summary>
		internal static TimeClockEvent Create(string name, int offset, uint timeOfDay, TimeClock belridorParent, TimeclockEventScheduleType scheduleType)
		{
			return new TimeClockEvent(name, offset, timeOfDay, belridorParent, true, scheduleType);
		}

		internal static TimeClockEvent Create(string name, int offset, uint timeOfDay, TimeClock belridorParent, bool isDefaultModeAssociated, TimeclockEventScheduleType scheduleType)
		{
			return new TimeClockEvent(name, offset, timeOfDay, belridorParent, isDefaultModeAssociated, scheduleType);
		}

		/// <summary>
		/// The column is read as a nullable value and cast, so a null id makes the cast throw.
		/// </summary>
		public static uint GetTimeClockEventIdFromReader(IBelridorDataReader reader)
		{
			return (uint)reader.GetUInt32("TimeClockEventID");
		}

		static private uint? FetchChildProgrammingModel(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ProgrammingModelInTmclkEvt"))
			{
				provider.Add("@TimeClockEventID", (uint?)id);
				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					return reader.GetNotNullUInt32("ProgrammingModelID");
				}

				return null;
			}
		}

		/// <summary>
		/// Walks every result set the reader returns (the do/while on NextResult), not just the
		/// first, and loads or reuses an event for each row.
		/// </summary>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)//timeclock event
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.DOMOBJ_ERR_DB_READER_MISSING, new object[] { "reader" });
			}

			do
			{
				while (reader.Read())
				{
					// Reading the property is enough to create and keep the runtime object; the
					// local variable is not used afterwards.
					TimeClockEvent timeclockEvent = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

					// If LoadRuntimeDomainObjects flag is set, create the runtimedomainobject so that it exists during operation
					if (timeclockEvent != null && Cache.GetCache().LoadRuntimeDomainObjects)
					{
						// Make sure the runtimedomainobject exists
						IRuntimeDomainObject runtimeTimeclockEvent = timeclockEvent.RuntimeDomainObject;
					}
				}
			} while (reader.NextResult());
		}

		/// <summary>
		/// Runs the add command, then returns the last item in the list, which relies on the
		/// command appending the new association at the end.
		/// </summary>
		public TimeClockEventModeAssociation AddTimeClockModeAssociation(TimeClockMode timeClockMode)
		{
			(new AddNewTimeClockEventModeAssociationCommand(this, timeClockMode)).Execute();
			return ChildTimeClockEventModeAssociations[ChildTimeClockEventModeAssociations.Count - 1];
		}

		public bool RemoveTimeClockModeAssociation(TimeClockMode timeClockMode)
		{
			return ChildTimeClockEventModeAssociations.RemoveMode(timeClockMode);
		}

		/// <summary>
		/// The command returns this event; its ProgrammingModel is the one created or kept by
		/// CreateProgrammingModelInternal.
		/// </summary>
		public ProgrammingModel CreateProgrammingModel(ObjectType objectType)
		{
			TimeClockEvent timeClockEvent = (TimeClockEvent)(new CreateProgrammingModelCommand(this, objectType)).Execute();
			return timeClockEvent.ProgrammingModel;
		}

		/// <summary>
		/// True when the schedule of the requested kind exists after the command runs.
		/// </summary>
		public bool CreateTimeClockEventScheduleByDay()
		{
			return CreateTimeClockEventSchedule(TimeclockEventScheduleType.ByDay) != null;
		}

		public bool CreateTimeClockEventScheduleByDate()
		{
			return CreateTimeClockEventSchedule(TimeclockEventScheduleType.ByDate) != null;
		}

		/// <summary>
		/// Both public create methods go through here, so schedule creation always runs as a
		/// command and ends in CreateTimeClockEventScheduleInternal.
		/// </summary>
		private TimeClockEventSchedule CreateTimeClockEventSchedule(TimeclockEventScheduleType scheduleType)
		{
			TimeClockEvent timeClockEvent = (TimeClockEvent)(new CreateTimeClockEventScheduleCommand(this, scheduleType)).Execute();
			return timeClockEvent.TimeClockEventScheduleContainer.TimeClockEventSchedule;
		}

		public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable associatedVariableObject)
		{
			TimeClockEvent timeClockEvent = (TimeClockEvent)(new CreateSimpleConditionalProgrammingModelCommand(this, associatedVariableObject)).Execute();
			return timeClockEvent.ProgrammingModel;
		}

		/// <summary>
		/// Returns the time of day of the event on the given day. For astronomic events
		/// the sunrise or sunset time of the project location is calculated and the offset applied.
		/// </summary>
		public uint GetTimeOfDayForAllEventTypes(DateTime selectedDay)
		{
			// For a normal event the stored value is returned as is, with no project lookup.
			if (TimeClockEventType != TimeStandard.Astronomic)
			{
				return TimeOfDay;
			}

			// The sunrise or sunset time depends on the owning project's location, time zone and
			// daylight saving settings, so the project ancestor must exist.
			Project project = (Project)GetAncestorObject(ObjectType.Project);
			// 2000 selects sunrise; the only other astronomic value, 2001, falls through to
			// sunset.
			AstronomicEventType astronomicEventType = TimeOfDay == 2000 ? AstronomicEventType.Sunrise : AstronomicEventType.Sunset;
			// The event's offset is passed along with the date; the project's latitude and
			// longitude are divided by ten before the call.
			return AstronomicUtilities.GetAstronomicTimeOfDay(
				project.Latitude / 10d,
				project.Longitude / 10d,
				project.HourOffsetFromGreenwichTime,
				selectedDay,
				astronomicEventType,
				offset,
				project.AdjustForDaylightSavingsTime,
				project.DaylightSavingsTimeStartMonthOfYear,
				project.DaylightSavingsTimeStartWeekOfMonth,
				project.DaylightSavingsTimeStartDayOfWeek,
				project.DaylightSavingsTimeStartTimeOfDay,
				project.DaylightSavingsTimeEndMonthOfYear,
				project.DaylightSavingsTimeEndWeekOfMonth,
				project.DaylightSavingsTimeEndDayOfWeek,
				project.DaylightSavingsTimeEndTimeOfDay,
				project.DaylightSavingsTimeChangeAmount);
		}

		/// <summary>
		/// Looks up the owning time clock's exception schedule for the date and returns the first
		/// linked association whose routine lists that exception schedule, or null when none does.
		/// </summary>
		public RoutineEventAssociation GetExceptionRoutineEventAssociationForDate(DateTime date)
		{
			RoutineEventAssociation exceptionRoutineEventAssociation = null;
			foreach (RoutineEventAssociation routineEventAssociation in RoutineEventAssociations)
			{
				ReadOnlyCollection<ExceptionSchedule> exceptionSchedules = ((ReusableRoutine)routineEventAssociation.BelridorParent).GetExceptionSchedules();
				ExceptionSchedule exceptionSchedule = ((TimeClock)BelridorParent).Schedule.GetExceptionScheduleForDate(date);
				if (exceptionSchedules.Contains(exceptionSchedule))
				{
					exceptionRoutineEventAssociation = routineEventAssociation;
					break;
				}
			}
			return exceptionRoutineEventAssociation;
		}

		/// <summary>
		/// The date add, remove and clear methods below all delegate to the schedule container,
		/// which decides how they apply to the current schedule kind.
		/// </summary>
		public void AddDisableDates(IList<CustomDate> dates)
		{
			TimeClockEventScheduleContainer.AddDisableDates(dates);
		}

		public void AddDisableDate(CustomDate date)
		{
			TimeClockEventScheduleContainer.AddDisableDate(date);
		}

		public void RemoveDisableDates(IList<CustomDate> dates)
		{
			TimeClockEventScheduleContainer.RemoveDisableDates(dates);
		}

		public void RemoveDisableDate(CustomDate date)
		{
			TimeClockEventScheduleContainer.RemoveDisableDate(date);
		}

		public void ClearAllDisableDates()
		{
			TimeClockEventScheduleContainer.ClearAllDisableDates();
		}

		public void AddExecutionDates(IList<CustomDate> dates)
		{
			TimeClockEventScheduleContainer.AddExecutionDates(dates);
		}

		public void AddExecutionDates(CustomDate date)
		{
			TimeClockEventScheduleContainer.AddExecutionDate(date);
		}

		public void RemoveExecutionDates(IList<CustomDate> dates)
		{
			TimeClockEventScheduleContainer.RemoveExecutionDates(dates);
		}

		public void RemoveExecutionDates(CustomDate date)
		{
			TimeClockEventScheduleContainer.RemoveExecutionDate(date);
		}

		public void ClearExecutionDates()
		{
			TimeClockEventScheduleContainer.ClearAllExecutionDates();
		}

		public void AddExceptionDates(IList<CustomDate> dates)
		{
			TimeClockEventScheduleContainer.AddExceptionDates(dates);
		}

		public void AddExceptionDates(CustomDate date)
		{
			TimeClockEventScheduleContainer.AddExceptionDate(date);
		}

		public void RemoveExceptionDates(IList<CustomDate> dates)
		{
			TimeClockEventScheduleContainer.RemoveExceptionDates(dates);
		}

		public void RemoveExceptionDates(CustomDate date)
		{
			TimeClockEventScheduleContainer.RemoveExceptionDate(date);
		}

		public void ClearExceptionDates()
		{
			TimeClockEventScheduleContainer.ClearAllExceptionDates();
		}

		/// <summary>
		/// Container operations that switch stored dates between recurring and fixed-year form; the
		/// year argument gives the fixed year.
		/// </summary>
		internal void MakeDatesRecurring()
		{
			TimeClockEventScheduleContainer.MakeDatesRecurring();
		}

		internal void MakeDatesNonRecurring(ushort year)
		{
			TimeClockEventScheduleContainer.MakeDatesNonRecurring(year);
		}

		/// <summary>
		/// Changes one day flag in the current weekday set and writes it back. On a by-date event
		/// the WeekDays setter ignores the value, but the change notification is still raised.
		/// </summary>
		public void SetWeekDay(WeekDays day, bool value)
		{
			// Example: WeekDays of Monday plus Friday, SetWeekDay(Friday, false), leaves Monday
			// only.
			WeekDays = WeekDaysExtensionMethods.Set(WeekDays, day, value);
			RaisePropertyChangeAndMarkDirty("WeekDays");
		}

		/// <summary>
		/// Called by the add-mode command; it adds to the list directly and raises no command of
		/// its own.
		/// </summary>
		internal void AddNewTimeClockEventModeAssociationInternal(TimeClockMode timeClockMode)
		{
			ChildTimeClockEventModeAssociations.AddNew(timeClockMode);
		}

		/// <summary>
		/// Replaces the model only when there is none or its type differs; asking again for the
		/// current type returns the existing model with its settings intact.
		/// </summary>
		internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType)
		{
			if (ProgrammingModel == null || ProgrammingModel.ObjectType != objectType)
			{
				ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
				RaisePropertyChangeAndMarkDirty("ProgrammingModel");
			}
			return ProgrammingModel;
		}

		/// <summary>
		/// Same rule as for the programming model: a schedule of the same kind is kept, and only a
		/// missing schedule or a kind change creates a new one.
		/// </summary>
		internal TimeClockEventSchedule CreateTimeClockEventScheduleInternal(TimeclockEventScheduleType scheduleType)
		{
			if (TimeClockEventScheduleContainer.TimeClockEventSchedule == null || TimeClockEventScheduleContainer.ScheduleType != scheduleType)
			{
				TimeClockEventScheduleContainer.CreateNewTimeClockEventSchedule(scheduleType);
				RaisePropertyChangeAndMarkDirty("TimeClockEventSchedule");
			}
			return TimeClockEventScheduleContainer.TimeClockEventSchedule;
		}

		/// <summary>
		/// Unlike CreateProgrammingModelInternal, this always creates a new conditional model, even
		/// when one already exists.
		/// </summary>
		internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variableObject)
		{
			ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject);
			RaisePropertyChangeAndMarkDirty("ProgrammingModel");
			return ProgrammingModel;
		}

		/// <summary>
		/// Assignment and unassignment go through commands; UnassignItemInternal below does the
		/// actual list removal.
		/// </summary>
		internal void AssignRoutineEventAssociation(RoutineEventAssociation routineEventAssociation)
		{
			AssignItemCommand assignItemCommand = new AssignItemCommand(this, routineEventAssociation);
			assignItemCommand.Execute();
		}

		internal void UnassignRoutineEventAssociation(RoutineEventAssociation routineEventAssociation)
		{
			UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, routineEventAssociation);
			unassignItemCommand.Execute();
		}

		/// <summary>
		/// Only mode associations are accepted as loaded children; any other type throws.
		/// </summary>
		internal override void LoadChildInternal(DomainObjectBase child)
		{
			if (child.ObjectType == ObjectType.TimeClockEventModeAssociation)
			{
				ChildTimeClockEventModeAssociations.LoadItem((TimeClockEventModeAssociation)child);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.DOMOBJ_ERR_INVALID_CHILD_TYPE, new object[] { typeof(TimeClockEvent).ToString() });
			}
		}

		/// <summary>
		/// Only routine event associations can be unassigned from this group; other member types
		/// throw.
		/// </summary>
		internal override void UnassignItemInternal(ProjectDomainObjectBase member)
		{
			if (member.ObjectType == ObjectType.RoutineEventAssociation)
			{
				Members.RemoveItem((RoutineEventAssociation)member);
				RaisePropertyChangeAndMarkDirty("RoutineEventAssociations");
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.DOMOBJ_ERR_INVALID_CHILD_TYPE, new object[] { typeof(TimeClockEvent).ToString() });
			}
		}

		/// <summary>
		/// Routes loaded items by type to the right list: routine associations to Members, mode
		/// associations to their own list.
		/// </summary>
		internal override void LoadItemInternal(DomainObjectBase child)
		{
			switch (child.ObjectType)
			{
				case ObjectType.RoutineEventAssociation:
					Members.LoadItem((RoutineEventAssociation)child);
					break;
				case ObjectType.TimeClockEventModeAssociation:
					ChildTimeClockEventModeAssociations.LoadItem((TimeClockEventModeAssociation)child);
					break;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.DOMOBJ_ERR_INVALID_CHILD_TYPE, new object[] { typeof(TimeClockEvent).ToString() });
			}
		}
		#endregion

		#region clone

		/// <summary>
		/// First clone pass: the copy is created through the target time clock under a free name,
		/// keeping the same schedule kind, offset and time of day.
		/// </summary>
		protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
		{
			TimeClock parentTimeClock = (TimeClock)parent;
			string newName = parentTimeClock.GetNextAvailableNameInList(ObjectType.TimeClockEvent, Name);
			TimeclockEventScheduleType scheduleType = TimeClockEventScheduleContainer.IsScheduledByDay ? TimeclockEventScheduleType.ByDay : TimeclockEventScheduleType.ByDate;
			TimeClockEvent clonedTimeClockEvent = parentTimeClock.AddNewTimeClockEvent(Offset, TimeOfDay, newName, scheduleType);
			// Records the source-to-copy pairing so CloneAssociations can find the copy later.
			ClipboardContext.Instance.Cache.Add(this, clonedTimeClockEvent);
			if (ProgrammingModel != null)
			{
				ProgrammingModel.PasteIn(clonedTimeClockEvent);
			}
			// Also copies the schedule contents, so dates and weekdays carry over to the new
			// event's schedule.
			CopySingleChildPropertyInternal(clonedTimeClockEvent);
			return clonedTimeClockEvent;
		}

		/// <summary>
		/// Second clone pass, run after objects exist: it relinks the programming model's
		/// associations and then pastes routine associations onto routines.
		/// </summary>
		internal override void CloneAssociations()
		{
			if (ProgrammingModel != null)
			{
				ProgrammingModel.CloneAssociations();
			}

			// Only events copied in the current clipboard operation are in the cache; for any
			// other event the routine associations are left as they are.
			if (ClipboardContext.Instance.Cache.ContainsKey(this))
			{
				TimeClockEvent clonedTimeClockEvent = (TimeClockEvent)ClipboardContext.Instance.Cache[this];
				foreach (RoutineEventAssociation routineEventAssociation in RoutineEventAssociations)
				{
					ReusableRoutine reusableRoutine = routineEventAssociation.BelridorParent as ReusableRoutine;
					// Only associations whose routine is used by a default schedule are pasted.
					// When the copy sits under a different time clock, the routine is replaced by
					// the one from that clock's default schedule for the matching weekday.
					if (reusableRoutine.GetAssignedDefaultSchedules().Count > 0)
					{
						if (clonedTimeClockEvent.BelridorParent != BelridorParent)
						{
							foreach (DefaultSchedule defaultSchedule in reusableRoutine.GetAssignedDefaultSchedules())
							{
								reusableRoutine = ((TimeClock)clonedTimeClockEvent.BelridorParent).GetDefaultScheduleForDayOfWeek(defaultSchedule.DayOfWeek).AssociatedReusableRoutine;
							}
						}
						routineEventAssociation.PasteIn(reusableRoutine);
					}
				}
			}
		}

		/// <summary>
		/// Copies time of day, offset and the schedule contents. The assignments go through the
		/// target's properties, so they are validated and mark the target dirty.
		/// </summary>
		protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
		{
			TimeClockEvent targetTimeClockEvent = target as TimeClockEvent;
			targetTimeClockEvent.TimeOfDay = TimeOfDay;
			targetTimeClockEvent.Offset = Offset;
			TimeClockEventScheduleContainer.TimeClockEventSchedule.CopySingleChildProperty(targetTimeClockEvent.TimeClockEventScheduleContainer.TimeClockEventSchedule);
		}

		/// <summary>
		/// Two events count as clones when time of day, offset and programming model match. The
		/// schedule and mode associations are not compared, and a null model on this side skips the
		/// model check.
		/// </summary>
		protected override bool IsCloneOfInternal(DomainObjectBase target)
		{
			TimeClockEvent targetTimeClockEvent = (TimeClockEvent)target;
			if ((ProgrammingModel != null && !ProgrammingModel.IsCloneOf(targetTimeClockEvent.ProgrammingModel))
				|| TimeOfDay != targetTimeClockEvent.TimeOfDay
				|| Offset != targetTimeClockEvent.Offset)
			{
				return false;
			}
			return true;
		}

		#endregion

		#region set property

		/// <summary>
		/// Central setter used by SetProperty. Pre-validation runs before any branch, so a value
		/// that breaks a rule such as the offset range is stopped before any field changes. The
		/// previous value is returned to the caller.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			object oldValue;
			switch (propertyName)
			{
				case "CatchUpEnabled":
					oldValue = CatchUpEnabled;
					CatchUpEnabled = (bool)propertyValue;
					break;
				case "Offset":
					oldValue = Offset;
					if (offset != (int)propertyValue)
					{
						offset = (int)propertyValue;
						RaisePropertyChangeAndMarkDirty("Offset");
					}
					break;
				case "TimeOfDay":
					oldValue = TimeOfDay;
					// Convert.ToUInt32 accepts any numeric boxed value, so callers may pass a
					// wider type than uint.
					uint newTimeOfDay = Convert.ToUInt32(propertyValue);
					if (timeOfDay != newTimeOfDay)
					{
						timeOfDay = newTimeOfDay;
						// When the new time is not 2000 or 2001 and the offset is positive, the
						// offset is reset through the Offset property. Example: TimeOfDay changes
						// from 2001 to another value with Offset 30, so Offset becomes 0 with its
						// own notification before TimeOfDay's.
						if (TimeClockEventType == TimeStandard.FixedTime && Offset > 0)
						{
							Offset = 0;
						}
						RaisePropertyChangeAndMarkDirty("TimeOfDay");
					}
					break;
				case "ProgrammingModel":
					oldValue = ProgrammingModel;
					ProgrammingModel newProgrammingModel = propertyValue as ProgrammingModel;
					// Compares by reference; assigning the model already held raises nothing.
					if (ProgrammingModelContainer.ProgrammingModel != newProgrammingModel)
					{
						ProgrammingModelContainer.ProgrammingModel = newProgrammingModel;
						RaisePropertyChangeAndMarkDirty("ProgrammingModel");
					}
					break;
				case "DoesEventUseSchedule":
					oldValue = doesEventUseSchedule;
					if (doesEventUseSchedule != (bool)propertyValue)
					{
						doesEventUseSchedule = (bool)propertyValue;
						RaisePropertyChangeAndMarkDirty("DoesEventUseSchedule");
					}
					break;
				case BACNetIdProperty:
					oldValue = BACNetId;
					// The manager decides whether old and new ids count as equal. When assignment
					// reports true, HasBACNetId is also announced, and BACNetId is announced
					// whenever the values differed.
					if (!BACNetIdManager.GetManager().AreBACNetIdValuesSame(BACNetId, (uint?)propertyValue))
					{
						if (BACNetIdManager.GetManager().AssignBACNetId(this, (uint?)propertyValue))
						{
							RaisePropertyChangeAndMarkDirty(HasBACNetIdProperty);
						}
						RaisePropertyChangeAndMarkDirty(BACNetIdProperty);
					}
					break;
				case HasBACNetIdProperty:
					oldValue = HasBACNetId;
					// HasBACNetId has no field of its own; the manager sets or clears the id, and
					// the getter reflects the result.
					if (HasBACNetId != (bool)propertyValue)
					{
						BACNetIdManager.GetManager().SetBACNetId(this, (bool)propertyValue);
					}
					break;
				case BACNetIdReferenceProperty:
					oldValue = BACNetIdReference;
					// The incoming value is not used; the manager is handed only this event.
					BACNetIdManager.GetManager().SetBACNetIdReference(this);
					break;
				default:
					// Unknown property names fall through to the base class.
					oldValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return oldValue;
		}

		#endregion

		#region processorInfo

		/// <summary>
		/// Compiles processors to transfer to information for ODBC transfer.
		/// </summary>		
		public override void CompileProcessorsToTransferTo()
		{
			// Without a programming model, a tweaker-created event goes to every assigned
			// processor, and any other event is recorded by id only.
			uint? masterProcessorId = null;
			List<uint> processorToTransferToIds = new List<uint>();
			if (ProgrammingModel != null)
			{
				CompileProcessorsToTransferTo(ProgrammingModel, ref masterProcessorId, processorToTransferToIds);
				return;
			}
			if (DomainObjectUtilities.IsTweakerCreated(Id))
			{
				BuiltObjectToProcessorMapForTweakerCreated(ref masterProcessorId);
			}
			else
			{
				ObjectToProcessorMap.Add(Id);
			}
		}

		private void BuiltObjectToProcessorMapForTweakerCreated(ref uint? masterProcessorId)
		{
			// Maps the event to all processors assigned in the domain, with the first as master,
			// so at least one processor must be assigned.
			List<uint> processorIDList = Domain.GetAllAssignedProcessors().Select(proc => proc.Id).ToList();
			masterProcessorId = processorIDList.First();
			ObjectToProcessorMap.Add(this, processorIDList, masterProcessorId);
		}

		#endregion

		#region protected and private methods

		/// <summary>
		/// Propagates the transfer flag to the owning time clock, every routine association and the
		/// schedule, but only when the parent is a TimeClock.
		/// </summary>
		protected override void OnNeedsTransferChanged()
		{
			base.OnNeedsTransferChanged();
			if (BelridorParent is TimeClock)
			{
				BelridorParent.NeedsTransfer = this.NeedsTransfer;
				foreach (RoutineEventAssociation routineEventAssociation in this.RoutineEventAssociations)
				{
					routineEventAssociation.NeedsTransfer = this.NeedsTransfer;
				}
				if (TimeClockEventScheduleContainer.TimeClockEventSchedule != null)
				{
					TimeClockEventScheduleContainer.TimeClockEventSchedule.NeedsTransfer = this.NeedsTransfer;
				}
			}
		}

		/// <summary>
		/// Fills fields directly rather than through properties, so no rules run and nothing is
		/// marked dirty; notifications are suppressed until MarkOld has flagged the object as
		/// existing.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			//Suppress events while initializing
			SuppressEvent = true;

			//Initialize all properties for existing objects
			id = GetTimeClockEventIdFromReader(reader);
			uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
			// The where-used id is applied straight after the id, before the other columns are
			// read.
			SetWhereUsed(whereUsedId);
			name = reader.GetNotNullString("Name");
			databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			sortOrder = reader.GetNotNullInt32("SortOrder");
			this.catchUpEnabled = reader.GetBool("CatchUpEnabled");
			this.offset = reader.GetNotNullInt32("Offset");
			this.timeOfDay = reader.GetNotNullUInt32("TimeOfDay");
			this.needsTransfer = reader.GetBool("NeedsTransfer");
			this.guid = reader.GetGuid("Guid");
			// The parent is stored as a lazy reference and resolved through TimeClock.Fetch only
			// when needed.
			SetParent(ObjectType.TC_TIME_CLOCK, reader.GetUInt32("ParentTimeClockID"));
			uint? programmingModelId = reader.GetUInt32("ProgrammingModelID");
			this.doesEventUseSchedule = reader.GetBool("DoesEventUseSchedule");

			// Mark this object as not new, it already exists
			MarkOld();

			// Make sure we don't raise events during initialization
			SuppressEvent = false;

			// Register this object in the cache
			Cache.GetCache().Add(this);

			// The programming model is fetched last, after the event is already in the cache, so
			// this fetch runs with the event registered.
			if (programmingModelId != null)
			{
				ProgrammingModelContainer.FetchProgrammingModel((uint)programmingModelId);
			}
		}

		/// <summary>
		/// Clears the owned containers (programming model, mode associations, schedule) when the
		/// event is deleted.
		/// </summary>
		protected override void DeleteDescendants()
		{
			this.ProgrammingModelContainer.Clear();
			this.ChildTimeClockEventModeAssociations.DeleteAll();
			this.TimeClockEventScheduleContainer.Clear();
		}

		/// <summary>
		/// Removes the event from its time clock's verification settings, deletes every routine
		/// association and releases any BACnet id before the base delete.
		/// </summary>
		protected override void DeleteInternal()
		{
			((TimeClock)BelridorParent).VerifyAndUnassignTimeClockVerificationSettings(this);
			// Works on a copy of the members, so deleting associations cannot change the
			// collection being enumerated.
			List<RoutineEventAssociation> listMembers = new List<RoutineEventAssociation>();
			listMembers.AddRange(GetMembers());
			foreach (RoutineEventAssociation asgnObj in listMembers)
			{
				asgnObj.Delete();
			}
			if (HasBACNetId)
			{
				BACNetIdManager.GetManager().RemoveBACNetAssignableObject(Id);
			}
			base.DeleteInternal();
		}

		#endregion //End of protected and private methods


		#region internal methods


		/// <summary>
		/// Id is always written; the descriptive fields only for an event that is not deleted.
		/// NeedsTransfer, Guid, the affected-area map and the BACnet id are written in both cases.
		/// </summary>
		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", Id);

			if (!IsDeleted)
			{
				writer.Write("WhereUsedId", GetWhereUsedId());
				writer.Write("ObjectType", (ushort)ObjectType);
				writer.Write("ParentId", BelridorParent.Id);
				writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
				writer.Write("DesignRevision", (ushort)1);
				writer.Write("DatabaseRevision", DatabaseRevision);
				writer.Write("SortOrder", SortOrder);
				writer.Write("Name", Name);
				writer.Write("CatchUpEnabled", (bool)this.catchUpEnabled);
				// Offset is stored as a short and TimeOfDay as a ushort, so both must fit those
				// ranges; 2000, 2001 and offsets up to 720 do.
				writer.Write("Offset", (short)this.Offset);
				writer.Write("TimeOfDay", (ushort)this.TimeOfDay);
				if (this.ProgrammingModel != null)
				{
					writer.Write("ProgrammingModelId", (uint)this.ProgrammingModel.Id);
				}
				else
				{
					// A null id is written when there is no programming model.
					writer.Write("ProgrammingModelId", (uint?)null);
				}
				writer.Write("DoesEventUseSchedule", (bool) DoesEventUseSchedule);
			}

			writer.Write("NeedsTransfer", this.NeedsTransfer);
			writer.Write("Guid", (Guid)this.Guid);
			// Reading AffectedAreas creates the tracker on first use, so the area map is always
			// written, even when it is empty.
			writer.Write("AreaTCEventMap", AffectedAreas.ToString());
			
			writer.Write(BACNetIdProperty, this.BACNetId);
		}

		#endregion

		#region protected methods

		/// <summary>
		/// Sets the IDomainObject Parent
		/// </summary>
		/// <param name="parentObjectType"></param>
		/// <param name="parentID"></param>
		protected override void SetParent(ObjectType parentObjectType, uint? parentID)
		{
			// A time clock is the only parent type allowed; any other type throws.
			if (parentObjectType == ObjectType.TC_TIME_CLOCK)
			{
				SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TimeClock.Fetch));
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.PCD_ERR_INCORRECT_PARENT, new object[] { parentObjectType, this.ObjectType });
			}
		}

		/// <summary>
		/// Queries a single event by id. If no row comes back, the object stays in its empty
		/// default state and is not cached.
		/// </summary>
		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TimeClockEvent"))
			{
				provider.Add("@InpTimeClockEventID", (uint?) id);
				IBelridorDataReader reader = provider.ExecuteReader();
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		#endregion

        /// <summary>
        /// Checks whether the timeclock event is scheduled on a date
        /// </summary>
        /// <param name= "dateTime">The date</param>
        /// <returns>Boolean value indicating whether the event is scheduled or not</returns>
        public bool IsScheduledOnDate(DateTime dateTime)
        {
            // True only when the date's exception schedule uses a routine with an association to
            // this event; regular weekday or date schedules are not consulted here.
            bool isScheduledOnDate = false;
            //Get the Exceptionschedule(if any) for the day
            var _exceptionSchedule = (this.BelridorParent as TimeClock).Schedule.GetExceptionScheduleForDate(dateTime);
            if (_exceptionSchedule != null && _exceptionSchedule.AssociatedReusableRoutine != null)
            {
                //Check whether the timeclock event is assigned to the same
                if (_exceptionSchedule.AssociatedReusableRoutine.GetChildRoutineEventAssociations().FirstOrDefault(x => x.TimeClockEventAssignedTo == this) != null)
                    isScheduledOnDate = true;
            }
            return isScheduledOnDate;
        }

        #region Timeclock Event Mode Association

        /// <summary>
        /// Adding Default Timeclock Event Mode Association while adding new time clock event.
        /// </summary>
        private void AddDefaultTimeClockEventModeAssociation()
        {
            // Adds the domain's default mode association through the same command used by
            // AddTimeClockModeAssociation.
            TimeClockMode timeClockMode = Domain.GetDefaultTimeClockMode();
            (new AddNewTimeClockEventModeAssociationCommand(this, timeClockMode)).Execute();
        }

        #endregion

        /// <summary>Compiles list of all Id of Processors to transfer to to minimize the Database transfer.</summary>
        /// <param name="programmingModel">The programming model to compile the processors for.</param>
        /// <param name="masterProcessorId">unsigned int value which holds the processor info for masterprocessor.</param>
        /// <param name="processorToTransferToIds">list of processors to transfer to</param>
        private void CompileProcessorsToTransferTo(ProgrammingModel programmingModel, ref uint? masterProcessorId, List<uint> processorToTransferToIds)
        {
            // Collects target processors and a master processor from the programming model, then
            // records them in ObjectToProcessorMap; the master and list are shared across the
            // recursive calls for conditional states.
            switch (programmingModel.ObjectType)
            {
                case ObjectType.SingleActionProgrammingModel:
                    {
                        var singleActionProgrammingModel = programmingModel as SingleActionProgrammingModel;
                        if (singleActionProgrammingModel.Preset != null)
                        {
                            var preset = singleActionProgrammingModel.Preset;
                            // Merges the preset's processors into the list and skips ids already
                            // present.
                            foreach (
                                var processorId in preset.GetProcessorsToTransferToForAllPresetAssignments())
                            {
                                if (!processorToTransferToIds.Contains(processorId))
                                {
                                    processorToTransferToIds.Add(processorId);
                                }
                            }

                            if (preset.GetChildPresetAssignments().Count > 0)
                            {
                                foreach (PresetAssignment presetAssignment in preset.GetChildPresetAssignments())
                                {
                                    // The master is set from the first assignment that has one,
                                    // and only if no master was found earlier.
                                    if (presetAssignment.MasterProcessorId != null &&
                                        masterProcessorId == null)
                                    {
                                        masterProcessorId = presetAssignment.MasterProcessorId;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (DomainObjectUtilities.IsTweakerCreated(Id))
                                {
                                    BuiltObjectToProcessorMapForTweakerCreated(ref masterProcessorId);
                                }
                            }
                        }
                        else
                        {
                            if (DomainObjectUtilities.IsTweakerCreated(Id))
                            {
                                BuiltObjectToProcessorMapForTweakerCreated(ref masterProcessorId);
                            }
                        }
                        break;
                    }
                // Walks each conditional state's own programming model through this same method,
                // with the same master and list.
                case ObjectType.SimpleConditionalProgrammingModel:
                    foreach (var conditionalState in (programmingModel as SimpleConditionalProgrammingModel).GetChildConditionalStates())
                    {
                        CompileProcessorsToTransferTo(conditionalState.ProgrammingModel, ref masterProcessorId, processorToTransferToIds);
                    }
                    break;
                // Day-type time clocks take the master and processor list from the time clock's
                // parent.
                case ObjectType.SWT_DAYTYPE_TIMECLOCK:
                    masterProcessorId = BelridorParent.BelridorParent.MasterProcessorId;
                    processorToTransferToIds = new List<uint>(BelridorParent.BelridorParent.ProcessorsToTransferToIds);
                    break;
            }
            // A full mapping needs both a master and at least one processor; otherwise only the
            // event id is recorded.
            if (masterProcessorId != null && masterProcessorId.HasValue && processorToTransferToIds.Count > 0)
            {
                ObjectToProcessorMap.Add(this, processorToTransferToIds, masterProcessorId);
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }

        #region Preset Assignment

        /// <summary>
        /// Checks whether the single-action preset already assigns the object with the given
        /// command type; an event without a programming model returns false.
        /// </summary>
        internal bool ContainsPresetAssignment(IAssignableObject assignableObject, AssignmentCommandType assignmentCommandType)
        {
            if (ProgrammingModel != null)
            {
                if (ProgrammingModel is SingleActionProgrammingModel)
                {
                    return ((SingleActionProgrammingModel)ProgrammingModel).Preset.ContainsAssignableObject(assignableObject, assignmentCommandType);
                }
                throw new NotImplementedException("Not implemented for other than SingleActionProgrammingModel");
            }
            return false;
        }

        #endregion

        #region IAreaBasedProgrammingTracker members

        /// <summary>
        /// Holds the tracker for areas affected by this event's programming; it is created on first
        /// use and loaded with the event's id.
        /// </summary>
        private IAreaBasedProgrammingTracker affectedAreas;//timeclockevent

        /// <summary>
        /// AffectedAreas
        /// </summary>
        private IAreaBasedProgrammingTracker AffectedAreas
        {
            get
            {
                if (affectedAreas == null)
                {
                    this.affectedAreas = new AreaBasedProgrammingTracker(this, "sel_AreaTCEventMapByTCEventID", "@InpTCEventID");
                }
                return affectedAreas;
            }
        }


        /// <summary>
        /// Get Affected Area list
        /// </summary>
        /// <returns>ReadOnlyCollection</returns>
        public ReadOnlyCollection<Area> GetAffectedAreas()
        {
            return AffectedAreas.GetAffectedAreas();
        }

        /// <summary>
        /// Each area change marks the event dirty, so the map written as AreaTCEventMap in
        /// WriteProperties is saved.
        /// </summary>
        void IAreaBasedProgrammingTracker.Add(Area affectedArea)
        {
            AffectedAreas.Add(affectedArea);
            RaisePropertyChangeAndMarkDirty("AffectedAreas");
        }

        void IAreaBasedProgrammingTracker.Remove(Area affectedArea)
        {
            AffectedAreas.Remove(affectedArea);
            RaisePropertyChangeAndMarkDirty("AffectedAreas");
        }

        void IAreaBasedProgrammingTracker.AddAssignableObject(IAreaBasedAssignableObject assignableObject)
        {
            AffectedAreas.AddAssignableObject(assignableObject);
            RaisePropertyChangeAndMarkDirty("AffectedAreas");
        }

        void IAreaBasedProgrammingTracker.RemoveAssignableObject(IAreaBasedAssignableObject assignableObject)
        {
            AffectedAreas.RemoveAssignableObject(assignableObject);
            RaisePropertyChangeAndMarkDirty("AffectedAreas");
        }
        #endregion

        #region IBACNetAssignableObject members

        /// <summary>
        /// Represents whether the TimeClockEvent has BACNet Id
        /// </summary>
        public bool HasBACNetId
        {
            get
            {
                // Derived from the manager's check of the current id rather than stored on the
                // event.
                return BACNetIdManager.GetManager().IsBACNetIdValid(BACNetId);
            }

            set
            {
                SetProperty(HasBACNetIdProperty, value);
            }
        }

        /// <summary>
        /// Denotes BACNet Id of TimeClockEvent
        /// </summary>
        public uint? BACNetId
        {
            get
            {
                // The id lives in the BACnet id manager, keyed by this object; the event itself
                // holds no copy.
                return BACNetIdManager.GetManager().GetBACNetId(this);
            }

            set
            {
                SetProperty(BACNetIdProperty, value);
            }
        }

        /// <summary>
        /// Id of TimeClockEvent
        /// </summary>
        uint IBACNetAssignableObject.Id
        {
            get
            {
                return Id;
            }
        }

        /// <summary>
        /// Object type of TimeClockEvent
        /// </summary>
        ObjectType IBACNetAssignableObject.ObjectType
        {
            get
            {
                return ObjectType;
            }
        }

        /// <summary>
        /// Represents the common IBACNetAssignableObject of TimeClockEvent
        /// </summary>
        public IBACNetAssignableObject BACNetIdReference
        {
            // Always resolves to the owning project, whatever value was last set.
            get
            {
                return GetAncestorObject(ObjectType.Project) as IBACNetAssignableObject;
            }

            set
            {
                SetProperty(BACNetIdReferenceProperty, value);
            }
        }

        /// <summary>
        /// Denotes list of IBACNetAssignableObject attached to TimeClockEvent
        /// </summary>
        public ReadOnlyCollection<ObjectType> RelatedBACNetAssignableObjects
        {
            get
            {
                // Returns a fresh list each time, holding only this event's own object type.
                return new List<ObjectType> { ObjectType.TimeClockEvent }.AsReadOnly();
            }
        }
        #endregion
    }
}
