/*
 * Wraps a time clock domain object for the UI and derives views of its weekly events,
 * date-specific override events, day routines and per-date exception schedules. Event and routine
 * model views come from two lazily built collections over the domain object's observable lists.
 * The list properties build a new collection on every read, so screens stay current only through
 * the property-change names raised by the collection-changed handlers. Edits such as adding,
 * moving and pasting are forwarded to the domain object, and the resulting model view is looked up
 * afterwards. The where-programmed members sort events into weekly and override lists, report
 * upward to the parent, and later render those lists as tree nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Class that encapsulates the timeClock object
    /// </summary>
    public class TimeClockModelView : AssignableObjectModelViewBase, IParentModelViewType<DomainModelView, DomainObjects.Domain>, IParentModelViewType<ProcessorSystemModelView, DomainObjects.ProcessorSystem>
    {
        #region Constants
        /// <summary>
        /// Both constants are passed as the second argument to the domain add methods:
        /// NoonInMinutesAfterMidnight by the AddNew methods, and LastMinuteOfDay by
        /// AddTimeClockEventModelView.
        /// </summary>
        private const UInt32 NoonInMinutesAfterMidnight = 720;
        private const UInt32 LastMinuteOfDay = 1439;
        /// <summary>
        /// Value of the Year field used for all nonspecific year exception schedules 
        /// </summary>
        const int ALL_YEARS = 0;
        #endregion

        #region Public Properties

        public DomainObjects.TimeClock TimeClock
        {
            get { return (DomainObjects.TimeClock)DomainObject; }
        }

        public DomainObjects.Schedule Schedule
        {
            get { return TimeClock.Schedule; }
        }

        public TimeClockModeModelView DefaultTimeClockMode
        {
            get { return DomainModelView.TimeClockModeModelViewCollection.GetModelView(TimeClock.DefaultTimeClockMode); }
        }

        public DomainObjects.TimeClockType TimeClockType
        {
            get { return TimeClock.TimeClockType; }
        }
        public bool CatchUponPowerUp
        {
            get { return TimeClock.CatchUpOnPowerUp; }
            set { TimeClock.CatchUpOnPowerUp = value; }
        }
        /// <summary>
        ///  Make TimeClockEventModelViewCollection Read-only/ private and use only for TimeClockEvents
        /// </summary>
        private TimeClockEventModelViewCollection timeClockEventModelViewCollection;
        /// <summary>
        /// The collection is built on the first read that finds a time clock and is reused after
        /// that. Until then it returns null, so every list property below needs TimeClock to be
        /// set.
        /// </summary>
        public TimeClockEventModelViewCollection TimeClockEventModelViewCollection
        {
            get
            {
                if (timeClockEventModelViewCollection == null && TimeClock != null)
                {
                    timeClockEventModelViewCollection = new TimeClockEventModelViewCollection(TimeClock.ObservableTimeClockEvents, this);
                }
                return timeClockEventModelViewCollection;
            }
        }

        /// <summary>
        /// The date's DayOfWeek is mapped to the astronomic day type and then to WeekDays by
        /// parsing its name, so the two enums must share member names. An event is returned when it
        /// is weekly, is set for that weekday and its date range includes the date. Weekly events
        /// must carry a by-day schedule model view, because the cast result is used directly.
        /// </summary>
        public List<TimeClockEventModelView> GetWeeklyEventsOnADate(DateTime date)
        {
            DayOfWeekType astronomicWeekDay = AstronomicUtilities.GetAstronomicDayOfWeekType(date.DayOfWeek);
            WeekDays weekDay = (WeekDays)Enum.Parse(typeof(WeekDays), astronomicWeekDay.ToString());
            return TimeClockEventModelViewCollection.Where(tce => tce.IsWeeklyEvent &&
                                                                  tce.IsEventAssociatedWithDayOfWeek(weekDay) &&
                                                                  (tce.TimeclockEventScheduleModelView as TimeclockEventScheduleByDayModelView).IsDateIncludedInEventDuration(date)).ToList();
        }

        /// <summary>
        /// Non-weekly events decide for themselves whether they fall on the date, and weekly events
        /// are never returned here.
        /// </summary>
        public List<TimeClockEventModelView> GetByDateEventsOnADate(DateTime date)
        {
            return TimeClockEventModelViewCollection.Where(tce => tce.IsWeeklyEvent == false && tce.DoesEventOccurOnDate(date)).ToList();
        }

        /// <summary>
        /// Runtime view of the same time clock, used by DisableTimeClockIndefinitely.
        /// </summary>
        private DomainObjects.RuntimeDomainObjects.TimeClockRuntimeDomainObject TimeClockRuntimeDomainObject
        {
            get { return (DomainObjects.RuntimeDomainObjects.TimeClockRuntimeDomainObject)RuntimeDomainObject; }
        }

        /// <summary>
        /// Each weekday property reads the routine from that day's default schedule.
        /// AddCollectionChangeForAllWeeklyReusableRoutine subscribes to all seven.
        /// </summary>
        public DomainObjects.ReusableRoutine ReusableRoutineForSunday
        {
            get { return TimeClock.GetDefaultScheduleForDayOfWeek(DayOfWeekType.Sunday).AssociatedReusableRoutine; }
        }

        public DomainObjects.ReusableRoutine ReusableRoutineForMonday
        {
            get { return TimeClock.GetDefaultScheduleForDayOfWeek(DayOfWeekType.Monday).AssociatedReusableRoutine; }
        }

        public DomainObjects.ReusableRoutine ReusableRoutineForTuesday
        {
            get { return TimeClock.GetDefaultScheduleForDayOfWeek(DayOfWeekType.Tuesday).AssociatedReusableRoutine; }
        }

        public DomainObjects.ReusableRoutine ReusableRoutineForWednesday
        {
            get { return TimeClock.GetDefaultScheduleForDayOfWeek(DayOfWeekType.Wednesday).AssociatedReusableRoutine; }
        }

        public DomainObjects.ReusableRoutine ReusableRoutineForThursday
        {
            get { return TimeClock.GetDefaultScheduleForDayOfWeek(DayOfWeekType.Thursday).AssociatedReusableRoutine; }
        }

        public DomainObjects.ReusableRoutine ReusableRoutineForFriday
        {
            get { return TimeClock.GetDefaultScheduleForDayOfWeek(DayOfWeekType.Friday).AssociatedReusableRoutine; }
        }

        public DomainObjects.ReusableRoutine ReusableRoutineForSaturday
        {
            get { return TimeClock.GetDefaultScheduleForDayOfWeek(DayOfWeekType.Saturday).AssociatedReusableRoutine; }
        }

        /// <summary>
        /// AddChildToList fills this list with events that are not weekly, and
        /// ClearWhereProgrammedChildList empties it. Weekly events go to
        /// ChildItemsForWhereProgrammed instead.
        /// </summary>
        private List<TimeClockEventModelView> overrideTimeClockEvents = new List<TimeClockEventModelView>();

        private ReusableRoutineModelViewCollection reusableRoutineModelViewCollection;
        /// <summary>
        /// Uses the same lazy pattern as the event collection: it is created on the first read once
        /// TimeClock is set.
        /// </summary>
        public ReusableRoutineModelViewCollection ReusableRoutineModelViewCollection
        {
            get
            {
                if (reusableRoutineModelViewCollection == null && TimeClock != null)
                {
                    reusableRoutineModelViewCollection = new ReusableRoutineModelViewCollection(TimeClock.ObservableChildReusableRoutines, this);
                }
                return reusableRoutineModelViewCollection;
            }
        }

        /// <summary>
        /// A new collection is built on every read from the domain object's exception routines, so
        /// bindings see changes only after a property-change notification for this name.
        /// </summary>
        public ObservableCollection<ReusableRoutineModelView> OverrideReusableRoutines
        {
            get
            {
                ObservableCollection<ReusableRoutineModelView> overRideReusableRoutines = new ObservableCollection<ReusableRoutineModelView>();
                foreach (var exceptionSchedule in TimeClock.GetExceptionReusableRoutines())
                {
                    overRideReusableRoutines.Add(ReusableRoutineModelViewCollection.GetModelView(exceptionSchedule));
                }
                return overRideReusableRoutines;
            }
        }

        public ObservableCollection<TimeClockEventModelView> OverrideTimeClockEvents
        {
            get
            {
                // Also rebuilt on every read, holding every event that is not weekly, in
                // collection order.
                return new ObservableCollection<TimeClockEventModelView>(TimeClockEventModelViewCollection.Where(x => (x.IsWeeklyEvent == false)).ToList());
            }
        }
        /// <summary>
        /// Routines assigned to default schedules appear only once in total, because only the first
        /// one met is added. Every routine without a default schedule is added. For routines A and
        /// B on default schedules and C on none, in that order, the result is A and C.
        /// </summary>
        public ObservableCollection<ReusableRoutineModelView> ReusableRoutines
        {
            get
            {
                ObservableCollection<ReusableRoutineModelView> programmingReusableRoutines = new ObservableCollection<ReusableRoutineModelView>();
                Boolean hasAddedAReusableRoutine = false;

                foreach (var reusableRoutine in TimeClock.GetChildReusableRoutines())
                {
                    if (reusableRoutine.GetAssignedDefaultSchedules().Count > 0)
                    {
                        if (hasAddedAReusableRoutine == false)
                        {
                            programmingReusableRoutines.Add(ReusableRoutineModelViewCollection.GetModelView(reusableRoutine));
                            hasAddedAReusableRoutine = true;
                        }
                    }
                    else
                    {
                        programmingReusableRoutines.Add(ReusableRoutineModelViewCollection.GetModelView(reusableRoutine));
                    }
                }

                return programmingReusableRoutines;
            }
        }

        /// <summary>
        /// Weekly events keep collection order and are resorted by time of day only for the product
        /// types tested below. A new instance is returned on every read.
        /// </summary>
        public SortableObservableCollection<TimeClockEventModelView> WeeklyTimeClockEvents
        {
            get
            {
                SortableObservableCollection<TimeClockEventModelView> weeklyEvents = new SortableObservableCollection<TimeClockEventModelView>();
                foreach (var timeClockEvent in TimeClockEventModelViewCollection)
                {
                    if (timeClockEvent.IsWeeklyEvent)
                    {
                        weeklyEvents.Add(timeClockEvent);
                    }
                }

                if (TorlanorConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    weeklyEvents.Sort(item => item.TimeClockEvent.TimeOfDayForAllEventTypes);
                }

                return weeklyEvents;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The list properties are rebuilt on each read, so raising their names is what makes bound
        /// views query them again after events change.
        /// </summary>
        void TimeClockEventModelViewCollection_CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("WeeklyTimeClockEvents");
            OnPropertyChanged("OverrideTimeClockEvents");
        }
        /// <summary>
        /// Method to disable the timeClock indefinitely
        /// </summary>
        public void DisableTimeClockIndefinitely()
        {
            TimeClockRuntimeDomainObject.DisableIndefinitely();
        }

        /// <summary>
        /// Method to add a new TimeClockEventModelView to TimeClockModelView
        /// </summary>
        public TimeClockEventModelView AddTimeClockEventModelView(TimeclockEventScheduleType scheduleType)
        {
            // The domain object creates the event, and the event collection maps it to its model
            // view.
            return TimeClockEventModelViewCollection.GetModelView(TimeClock.AddTimeClockEvent(0, LastMinuteOfDay, scheduleType));
        }

        /// <summary>
        /// Method to add a new TimeClockEventModelView to TimeClockModelView
        /// </summary>
        public TimeClockEventModelView AddNewTimeClockEventModelView(TimeclockEventScheduleType scheduleType)
        {
            // Differs from AddTimeClockEventModelView only in the domain method called and in
            // passing NoonInMinutesAfterMidnight.
            return TimeClockEventModelViewCollection.GetModelView(TimeClock.AddNewTimeClockEvent(0, NoonInMinutesAfterMidnight, scheduleType));
        }
        /// <summary>
        /// Method to add a new TimeClockEventModelView associated with the routine
        /// </summary>
        public TimeClockEventModelView AddNewTimeClockEventModelViewAssociatedWithRoutine(ReusableRoutineModelView reusableRoutineModelView)
        {
            // A single domain call both creates the event and links it to the given routine.
            return TimeClockEventModelViewCollection.GetModelView(TimeClock.AddNewTimeClockEventAssociatedWithRoutine(reusableRoutineModelView.ReusableRoutine, 0, NoonInMinutesAfterMidnight));
        }

        /// <summary>
        /// Method to get the TimeClockEventModelViews associated with the routine
        /// </summary>
        public ObservableCollection<TimeClockEventModelView> GetAssociatedTimeClockEventsToRoutine(ReusableRoutineModelView reusableRoutineModelView)
        {
            ObservableCollection<TimeClockEventModelView> timeClockEvents = new ObservableCollection<TimeClockEventModelView>();
            // The routine is cast to DailyRoutine, so only daily routines may be passed. Each
            // routine-event association adds the event it is assigned to, in association order.
            foreach (var eventAssociation in ((DomainObjects.DailyRoutine)reusableRoutineModelView.ReusableRoutine).GetChildRoutineEventAssociations())
            {
                var timeClockEvent = eventAssociation.TimeClockEventAssignedTo;
                timeClockEvents.Add(TimeClockEventModelViewCollection.GetModelView(timeClockEvent));
            }
            return timeClockEvents;
        }

        /// <summary>
        /// Method to add a new reusUbleRoutineModelView to Time ClockModelView
        /// </summary>
        public ReusableRoutineModelView AddNewReusableRoutineModelView()
        {
            return ReusableRoutineModelViewCollection.GetModelView(TimeClock.AddNewReusableRoutine());
        }

        public ReusableRoutineModelView GetReusableRoutineOnASpecificDate(DateTime dateTime)
        {
            // The model view is resolved through the shared model view cache, not through this
            // time clock's routine collection.
            return ModelViewCache.GetModelView<ReusableRoutineModelView>(TimeClock.Schedule.GetDailyRoutineOnASpecificDate(dateTime));
        }

        /// <summary>
        /// Swaps the routine used on one date. A routine with no default-schedule assignment is
        /// treated as an exception routine, so if the current routine is one, its exception
        /// schedule for the date is removed first. A new exception schedule is added only when the
        /// new routine is non-null, differs by Id from the current one and has no default schedule,
        /// so choosing a default routine only removes the exception. A routine must resolve for the
        /// date, because the current routine is dereferenced.
        /// </summary>
        public void SetReusableRoutineOnSpecificDate(DateTime date, ReusableRoutineModelView reusableRoutine)
        {
            ReusableRoutineModelView oldReusableRoutine = GetReusableRoutineOnASpecificDate(date);
            if (oldReusableRoutine.ReusableRoutine.GetAssignedDefaultSchedules().Count == 0)
            {
                DeleteExceptionScheduleForRoutine(date, oldReusableRoutine);
            }

            if (reusableRoutine != null &&
                oldReusableRoutine.Id != reusableRoutine.ReusableRoutine.Id &&
                reusableRoutine.ReusableRoutine.GetAssignedDefaultSchedules().Count == 0)
            {
                AddNewExceptionScheduleForRoutine(date, reusableRoutine);
            }
        }

        public void MoveTimeClockEvent(Int32 index, TimeClockEventModelView child)
        {
            // Only the domain object's order changes here, and this method raises no property
            // change itself.
            TimeClock.MoveTimeClockEvent(index, child.TimeClockEvent);
        }

        public void PasteTimeClockEvent(TimeClockEventModelView source)
        {
            // The pasted copy is not returned; use the overload below to get its model view.
            source.TimeClockEvent.PasteObjectIn(DomainObject);
        }

        public TimeClockEventModelView PasteTimeClockEvent(TimeClockEventModelView source, ReusableRoutineModelView overrideReusableRoutine)
        {
            // The copy is pasted into this time clock and then linked to the override routine,
            // which must be a DailyRoutine.
            DomainObjects.TimeClockEvent newTimeClockEvent = source.TimeClockEvent.PasteObjectIn(DomainObject) as DomainObjects.TimeClockEvent;
            ((DomainObjects.DailyRoutine)overrideReusableRoutine.ReusableRoutine).AddNewRoutineEventAssociation(newTimeClockEvent);
            // Single needs exactly one model view with the new Id, so it throws if the event
            // collection has not yet picked up the pasted event.
            return TimeClockEventModelViewCollection.Single(val => val.DomainObject.Id == newTimeClockEvent.Id);
        }

        public void AddCollectionChangeForAllWeeklyReusableRoutine()
        {
            // Subscriptions are made only when the time clock has at least one routine, and
            // calling this again attaches the handler again. The notifications below are raised
            // either way.
            if (ReusableRoutineModelViewCollection.Count > 0)
            {
                //Sunday
                ReusableRoutineForSunday.ObservableRoutineEventAssociations.CollectionChanged += ObservableRoutineEventAssociations_CollectionChanged;
                //Monday
                ReusableRoutineForMonday.ObservableRoutineEventAssociations.CollectionChanged += ObservableRoutineEventAssociations_CollectionChanged;
                //Tuesday
                ReusableRoutineForTuesday.ObservableRoutineEventAssociations.CollectionChanged += ObservableRoutineEventAssociations_CollectionChanged;
                //Wednesday
                ReusableRoutineForWednesday.ObservableRoutineEventAssociations.CollectionChanged += ObservableRoutineEventAssociations_CollectionChanged;
                //Thursday
                ReusableRoutineForThursday.ObservableRoutineEventAssociations.CollectionChanged += ObservableRoutineEventAssociations_CollectionChanged;
                //Friday
                ReusableRoutineForFriday.ObservableRoutineEventAssociations.CollectionChanged += ObservableRoutineEventAssociations_CollectionChanged;
                //Saturday
                ReusableRoutineForSaturday.ObservableRoutineEventAssociations.CollectionChanged += ObservableRoutineEventAssociations_CollectionChanged;

            }

            OnPropertyChanged("WeeklyTimeClockEvents");
            OnPropertyChanged("OverrideTimeClockEvents");
        }

        /// <summary>
        /// Raises both routine list names so that bindings rebuild them after the child routine
        /// list changes.
        /// </summary>
        void ObservableChildReusableRoutines_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("OverrideReusableRoutines");
            OnPropertyChanged("ReusableRoutines");
        }

        /// <summary>
        /// Fired by the weekday routines hooked up in
        /// AddCollectionChangeForAllWeeklyReusableRoutine, because the events a routine holds
        /// affect both event lists.
        /// </summary>
        void ObservableRoutineEventAssociations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("OverrideTimeClockEvents");
            OnPropertyChanged("WeeklyTimeClockEvents");
        }

        public DomainObjects.ExceptionSchedule AddNewExceptionScheduleForRoutine(DateTime date, ReusableRoutineModelView reusableRoutine)
        {
            // The schedule is created on the time clock's schedule, assigned to the routine, and
            // then given the day and month of the date. Year gets date.Year only when the product
            // type test passes and the routine's exception type is not RepeatAnnually; in every
            // other case it gets ALL_YEARS.
            var exceptionSchedule = TimeClock.Schedule.AddNewExceptionSchedule();
            reusableRoutine.ReusableRoutine.AssignExceptionSchedule(exceptionSchedule);

            exceptionSchedule.SetProperty("DayOfMonth", date.Day);
            exceptionSchedule.SetProperty("Month", date.Month);
            if (TorlanorConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3() && reusableRoutine.ExceptionScheduleType != DomainObjects.ExceptionScheduleType.RepeatAnnually)
            {
                exceptionSchedule.SetProperty("Year", date.Year);
            }
            else
            {
                exceptionSchedule.SetProperty("Year", ALL_YEARS);
            }

            return exceptionSchedule;
        }

        private void DeleteExceptionScheduleForRoutine(DateTime date, ReusableRoutineModelView reusableRoutine)
        {
            // The schedule is found by date, and the routine argument is used only to unassign it.
            // Unassignment runs before Delete so that the routine drops its link while the
            // schedule still exists.
            DomainObjects.ExceptionSchedule Schedule2BeDeleted = TimeClock.Schedule.GetExceptionScheduleForDate(date);
            reusableRoutine.ReusableRoutine.UnassignExceptionSchedule(Schedule2BeDeleted);
            Schedule2BeDeleted.Delete();
        }

        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Sorts a where-programmed hit into one of two lists: weekly events go to
            // ChildItemsForWhereProgrammed, and any other event goes to overrideTimeClockEvents,
            // with repeats ignored. Only a first-time addition is reported to the parent, tagged
            // AudioTimeClock for audio time clocks and TimeClock otherwise, so repeated calls for
            // the same event do not reach the parent again.
            TimeClockEventModelView timeClockEvent = child as TimeClockEventModelView;
            Boolean itemAdded = false;
            //Check if the entry is in the weekly routines
            if (WeeklyTimeClockEvents.Contains(timeClockEvent))
            {
                //Collect all the weekly routine entries
                if (ChildItemsForWhereProgrammed.Contains(timeClockEvent) == false)
                {
                    ChildItemsForWhereProgrammed.Add(timeClockEvent);
                    itemAdded = true;
                }
            }
            else
            {
                //Collect all the override and other routine entries
                if (overrideTimeClockEvents.Contains(timeClockEvent) == false)
                {
                    overrideTimeClockEvents.Add(timeClockEvent);
                    itemAdded = true;
                }
            }

            if (itemAdded && ParentModelView != null)
            {
                // Check if it is an audio event in the timeclock
                WhereProgrammedDisplayObjectType updateType = (TimeClockType == TimeClockType.AudioTimeClock ? WhereProgrammedDisplayObjectType.AudioTimeClock : WhereProgrammedDisplayObjectType.Timeclocks);
                ParentModelView.AddChildToList(this, updateType);
            }

        }

        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            //Check if it is an vacation event in the timeclock
            if (displayObjectType == WhereProgrammedDisplayObjectType.VacationMode)
            {
                // Vacation mode renders one node titled with the times of the events at positions
                // 1 and 2, joined by the localized "To" text, and then lets event 0 add its
                // children. The collection therefore needs at least three events here.
                treeNode = treeNode.AddChildNode();
                //Set TimeClock Title as Start Time To End Time
                treeNode.DisplayText = string.Format("{0} {1} {2}",
                                                    TimeClockEventModelViewCollection[1].GetTimeClockTimeString(),
                                                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.To),
                                                    TimeClockEventModelViewCollection[2].GetTimeClockTimeString());

                TimeClockEventModelViewCollection[0].TraverseWhereProgrammedTree(treeNode, displayObjectType);
            }
            else
            {
                // A node named after this clock is added. When both the weekly and the override
                // lists hold events, they go under two labelled sub-nodes; otherwise the non-empty
                // kind is attached directly, and the override path is taken when both are empty.
                treeNode = treeNode.AddChildNode();
                treeNode.DisplayText = Name;

                if (ChildItemsForWhereProgrammed.Count > 0 && overrideTimeClockEvents.Count > 0)
                {
                    //Create the Default Routine node
                    WhereProgrammedDisplayObject childProgrammedTreeNode = treeNode.AddChildNode();
                    // Only the label text depends on the product type; the shape of the tree is
                    // the same.
                    if (TorlanorConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        childProgrammedTreeNode.DisplayText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WeeklySchedule);
                    }
                    else
                    {
                        childProgrammedTreeNode.DisplayText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultRoutine);
                    }
                    TraverseWeeklyTimeClockEvents(childProgrammedTreeNode, displayObjectType);

                    //Create the Override Routine node
                    WhereProgrammedDisplayObject childOverrideTreeNode = treeNode.AddChildNode();
                    if (TorlanorConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        childOverrideTreeNode.DisplayText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Override);
                    }
                    else
                    {
                        childOverrideTreeNode.DisplayText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OverrideTimeClockEvents);
                    }
                    TraverseOverrideTimeClockEvents(childOverrideTreeNode, displayObjectType);
                }
                else if (ChildItemsForWhereProgrammed.Count > 0)
                {
                    //Collect all the weekly routine entries
                    TraverseWeeklyTimeClockEvents(treeNode, displayObjectType);
                }
                else
                {
                    //Collect all the override routine entries
                    TraverseOverrideTimeClockEvents(treeNode, displayObjectType);
                }

            }
        }

        private void TraverseWeeklyTimeClockEvents(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Weekly events are ordered by Index before each one adds its own node.
            ChildItemsForWhereProgrammed.OrderBy(i => i.Index).ToList().ForEach(child =>
            {
                child.TraverseWhereProgrammedTree(treeNode, displayObjectType);
            });
        }

        private void TraverseOverrideTimeClockEvents(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Sort throughout all the override TC events
            if (TorlanorConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                foreach (TimeClockEventModelView childItem in overrideTimeClockEvents)
                {
                    childItem.TraverseForOverrideEvent(treeNode, displayObjectType);
                }
            }
            else //Need to Maintain the Pro6 /QD1/QD2/QD2X WhereProgramed Tree Structure
            {
                foreach (ReusableRoutineModelView reusableRoutine in OverrideReusableRoutines)
                {
                    IEnumerable<TimeClockEventModelView> routineEvents = reusableRoutine.AssociatedTimeClockEvents.Where<TimeClockEventModelView>(timeClockEvent => overrideTimeClockEvents.Contains(timeClockEvent));
                    foreach (TimeClockEventModelView routineChildItem in routineEvents)
                    {
                        routineChildItem.TraverseForOverrideEvent(treeNode, reusableRoutine.Name, displayObjectType);
                    }
                }
            }
        }

        public override void ClearWhereProgrammedChildList()
        {
            // The override list belongs to this class, so it is cleared here in addition to
            // whatever the base class clears.
            overrideTimeClockEvents.Clear();
            base.ClearWhereProgrammedChildList();
        }
        #endregion
    }
}
