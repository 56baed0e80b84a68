/*
 * Drives the left-hand panel of the time-clock calendar: it tracks the dates the user has picked,
 * the time clock being edited and the one-off (by-date) event currently selected. Selection events
 * from other views set the time clock or toggle a date in SelectedDates, and commands then add,
 * edit, update, delete or attach events to those dates. Every change to the dates an event runs on
 * ends in a TimeclockEventExecutionDatesUpdated message, so other calendar views can redraw.
 * Because SelectedDates is a plain list, each change to it is followed by hand-raised change
 * notifications and a CanExecute refresh of the association command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.QuantumResi.Programming.TimeClock;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.Programming;
public class CalendarLeftNavViewModel : ViewModelBase
{
    private ObservableCollection<BelridorTime> timeTypes;
    private TimeClockModelView timeClock;
    private TimeClockEventModelView selectedTimeClockEvent;
    private List<DateTime> selectedDates;
    private const uint NoonInHoursAfterMidnight = 12;
    private const string space = " ";
    private const string comma = ",";
    private const string monthFormat = "MMMM";
    private const string sperator = "-";
    private int numberOfEventsExecutedOnCurrentDate;

    public override void Initialize()
    {
        base.Initialize();
        // Exposes the two exception schedule kinds, holiday and weekend, for binding; the list is
        // rebuilt on each initialization.
        ExceptionScheduleTypes = new List<ExceptionScheduleType> { ExceptionScheduleType.Holiday, ExceptionScheduleType.Weekend };
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        AddNewTimeClockEventCommand = new DelegateCommand<object>(AddNewTimeClockEvent);
        EditTimeClockEventCommand = new DelegateCommand<TimeClockEventModelView>(EditTimeClockEvent);
        UpdateTimeClockEventCommand = new DelegateCommand<TimeClockEventModelView>(UpdateTimeClockEvent);
        DeleteTimeClockEventCommand = new DelegateCommand<TimeClockEventModelView>(DeleteTimeClockEvent);
        SelectedTimeTypeChangedCommand = new DelegateCommand<BelridorTime>(SelectedTimeTypeChanged);
        // The association command is enabled only while at least one date is selected;
        // SelectedDates is not observable, so any code that changes it must call
        // RaiseCanExecuteChanged itself.
        AddRemoveEventAssociationCommand = new DelegateCommand<object>(AddRemoveEventAssociation, x => SelectedDates.Count != 0);
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
        // Both subscriptions react only to messages whose UIContext is the time-clock calendar, so
        // paste and clear requests from other views are ignored.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPasteScheduleCompleted, (UICommunicationType)QuantumResiUICommunicationType.OnPasteSchedulesCompleted, x => x.UIContext == QuantumResiUIContext.TimeClockCalendar);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(ClearSelectedDates, (UICommunicationType)QuantumResiUICommunicationType.ClearSelectedDates, x => x.UIContext == QuantumResiUIContext.TimeClockCalendar);
    }

    #region Properties

    public TimeClockModelView TimeClock
    {
        get
        {
            return timeClock;
        }

        private set
        {
            timeClock = value;
            OnPropertyChanged("TimeClock");
            // The heading is built from the current selection each time it is read, so it is
            // re-announced whenever the time clock changes.
            OnPropertyChanged("ByDateEventsHeading");
        }
    }

    /// <summary>
    /// Gets or sets numberOfEventsExecutedOnCurrentDate
    /// </summary>
    public int NumberOfEventsExecutedOnCurrentDate
    {
        get { return this.numberOfEventsExecutedOnCurrentDate; }
        set
        {
            this.numberOfEventsExecutedOnCurrentDate = value;
            OnPropertyChanged("NumberOfEventsExecutedOnCurrentDate");
        }
    }

    public TimeClockEventModelView SelectedTimeClockEvent
    {
        get
        {
            return selectedTimeClockEvent;
        }

        set
        {
            // Setting the same event again does nothing; otherwise the old event loses its
            // selection flag in this UIContext and drops from Edit back to View, so at most one
            // event in this panel is selected and in edit mode.
            if (selectedTimeClockEvent != value)
            {
                if (selectedTimeClockEvent != null)
                {
                    SelectedTimeClockEvent.IsSelected[UIContext] = false;
                    if (selectedTimeClockEvent.Mode == ModelViewModes.Edit)
                        selectedTimeClockEvent.Mode = ModelViewModes.View;
                }

                selectedTimeClockEvent = value;

                if (selectedTimeClockEvent != null)
                    selectedTimeClockEvent.IsSelected[UIContext] = true;

                OnPropertyChanged("SelectedTimeClockEvent");
            }
        }
    }

    /// <summary>
    /// Created on first read and then changed in place, never replaced, so bindings learn of
    /// changes only through the explicit SelectedDates notifications.
    /// </summary>
    public List<DateTime> SelectedDates
    {
        get
        {
            if(selectedDates == null)
            {
                selectedDates = new List<DateTime>();
            }

            return selectedDates;
        }
    }

    public IEnumerable ExceptionScheduleTypes { get; private set; }

    public string ByDateEventsHeading
    {
        get
        {
            // Recomputed on every read: the localized prefix followed by the lowercased "for"
            // text, the month groups and the year; with no dates selected, only the prefix shows.
            return languageManager.GetString(I18NStringKey.OverrideEventsFor) + GetOverrideEventsHeadingString();
        }
    }

    public ObservableCollection<BelridorTime> TimeTypes
    {
        get
        {
            // Filled on first access from the grouped time types supplied by the shared
            // time-setting functions.
            if (timeTypes == null)
                FillTimeTypes();
            return timeTypes;
        }
    }

    public ICommand SelectedTimeTypeChangedCommand { get; private set; }
    public ICommand AddNewTimeClockEventCommand { get; private set; }
    public ICommand EditTimeClockEventCommand { get; private set; }
    public ICommand UpdateTimeClockEventCommand { get; private set; }
    public ICommand DeleteTimeClockEventCommand { get; private set; }
    public ICommand AddRemoveEventAssociationCommand { get; private set; }
    public ICommand ToggleRepeatEventsCommand { get; private set; }

    #endregion

    private void OnPasteScheduleCompleted(UICommunicationEventArgs eventArgs)
    {
        // The count itself is not changed here; raising the notification makes bindings re-read it
        // after a paste has altered schedules.
        OnPropertyChanged("NumberOfEventsExecutedOnCurrentDate");
    }

    private void ClearSelectedDates(UICommunicationEventArgs eventArgs)
    {
        // Does nothing if the list was never created; otherwise it empties the list in place, and
        // the CanExecute refresh disables the association command.
        if (selectedDates != null)
        {
            SelectedDates.Clear();
            OnPropertyChanged("SelectedDates");
            OnPropertyChanged("ByDateEventsHeading");
            ((DelegateCommand<object>)AddRemoveEventAssociationCommand).RaiseCanExecuteChanged();
        }
    }

    private void AddNewTimeClockEvent(object parameter)
    {
        TimeClockEventModelView newTimeClockEvent = null;
        //Add New Event
        newTimeClockEvent = TimeClock.AddTimeClockEventModelView(TimeclockEventScheduleType.ByDate);
        if (newTimeClockEvent != null && newTimeClockEvent.ProgrammingModelView == null)
        {
            // A new event that has no programming model gets a single-action model with latching LED logic by default.
            newTimeClockEvent.SetProgrammingModel(ProgrammingModelType.SingleActionProgrammingModel, Gulliver.InfoObjects.ReferenceInfo.LedLogicType.Latching);
        }
        newTimeClockEvent.TimeOfDay = 2001;

        // Selecting the new event first puts any previously edited event back into View mode
        // through the SelectedTimeClockEvent setter.
        SelectedTimeClockEvent = newTimeClockEvent;
        //Reset time types to hide un-wanted time types
        FillTimeTypes();
        newTimeClockEvent.LoadTimeClockEventTimeType(false);
        newTimeClockEvent.Mode = ModelViewModes.Edit;
        //Timeclock added with the new timeclock event. It makes DevEnv go dirty , we added this hook to notify devenv that project has something to save
        ((TimeClockModelView)newTimeClockEvent.ParentModelView).OnPropertyChanged("OverrideTimeClockEvents");
    }

    private void EditTimeClockEvent(TimeClockEventModelView timeClockEvent)
    {
        if (timeClockEvent != null)
        {
            // The previously selected event leaves Edit mode first, because the setter does this
            // only when the selection actually changes.
            SetTimeClockEventInViewMode();
            SelectedTimeClockEvent = timeClockEvent;
            timeClockEvent.Mode = ModelViewModes.Edit;
        }
    }

    private void SetTimeClockEventInViewMode()
    {
        if (SelectedTimeClockEvent != null && SelectedTimeClockEvent.Mode == ModelViewModes.Edit)
            SelectedTimeClockEvent.Mode = ModelViewModes.View;
    }

    private void UpdateTimeClockEvent(TimeClockEventModelView timeClockEvent)
    {
        if (timeClockEvent != null)
        {
            // Finishes editing by returning to View mode, then publishes the dates-updated message
            // with discardCutCopySelection set to false.
            timeClockEvent.Mode = ModelViewModes.View;
            PublishTimeclockEventExecutionDatesUpdatedEvent(false);
        }
    }

    private void DeleteTimeClockEvent(TimeClockEventModelView timeClockEvent)
    {
        ////Check here once again before allowing deleting time clock event
        if (timeClockEvent != null && CanDeletedTimeClockEvent(timeClockEvent))
        {
            // The neighbour is chosen before Delete runs, while the event is still in
            // OverrideTimeClockEvents and its index can still be found.
            if (SelectedTimeClockEvent == timeClockEvent && TimeClock != null)
            {
                //Select the next Time clock event in list
                SelectNextTimeClockEvent(timeClockEvent);
            }
            timeClockEvent.Delete();
            //Timeclock delted with the timeclock event. It makes DevEnv go dirty , we added this hook to notify devenv that project has something to save
            ((TimeClockModelView)timeClockEvent.ParentModelView).OnPropertyChanged("OverrideTimeClockEvents");
            //Refresh the dates' association with the timeclock event.
            PublishTimeclockEventExecutionDatesUpdatedEvent();
        }

    }

    private void SelectNextTimeClockEvent(TimeClockEventModelView timeClockEvent)
    {
        int currentTimeClockEventIndex = TimeClock.OverrideTimeClockEvents.IndexOf(timeClockEvent);

        // Prefers the event above. The first event moves to index 1 instead, which is the event
        // below, because the deleted event is still in the list. Example: with [A, B, C], deleting
        // B selects A and deleting A selects B; with only [A], index 1 is out of range, so the
        // selection becomes null. If the event is not found, IndexOf gives -1 and the increment
        // selects the first event.
        if (currentTimeClockEventIndex > 0)
        {
            currentTimeClockEventIndex--;
        }
        else
        {
            ////Select Down as Current Timeclock is removed
            currentTimeClockEventIndex++;
        }

        if (TimeClock.OverrideTimeClockEvents.Count() > currentTimeClockEventIndex)
        {
            SelectedTimeClockEvent = TimeClock.OverrideTimeClockEvents[currentTimeClockEventIndex];
        }
        else
        {
            SelectedTimeClockEvent = null;
        }
    }

    private void SelectedTimeTypeChanged(BelridorTime timeType)
    {
        if (SelectedTimeClockEvent != null)
        {
            // Only the selected event is changed; when nothing is selected, the chosen time type
            // is ignored.
            SelectedTimeClockEvent.TimeClockEventTimeType = timeType;
        }
    }

    private void AddRemoveEventAssociation(object param)
    {
        // The parameter must be a TimeClockEventModelView; any other value, or an empty date
        // selection, makes the command do nothing.
        TimeClockEventModelView timeClockEvent = param as TimeClockEventModelView;
        if (timeClockEvent != null && SelectedDates.Count != 0)
        {
            try
            {
                //Based on following criteria: 
                // 1. All actions involve ones selected dates are considered
                // 2. If all dates belong to current event, then they are all removed from that event: first usage case
                // 3. If atleast 1 date, out of the selected ones, does not belong to current evetn then they are all added: 2nd usage case
                bool? allDatesBelongsToTimeClockEvent = TimeClockCalendarUtility.AreAllDatesAssociatedWithTimeClockEvent(timeClockEvent, SelectedDates);

                // Dates are removed only when the utility returns exactly true; false or null
                // keeps dates that are already scheduled and adds the rest. Example: dates 3 and 5
                // are selected and the event runs on 3 only, so the result is not true, 3 stays
                // and 5 is added; if the event runs on both, both are removed.
                foreach (DateTime date in SelectedDates)
                {
                    CustomDate customDate = CustomDate.FromDateTime(date);
                    // The clicked event also becomes the selected one, which ends Edit mode on any
                    // other event through the setter.
                    SelectedTimeClockEvent = timeClockEvent;
                    if (SelectedTimeClockEvent.IsScheduledOnDate(customDate)) // if the event is executed on the date...
                    {
                        if (allDatesBelongsToTimeClockEvent == true)
                        {
                            SelectedTimeClockEvent.RemoveExecutionDate(customDate);
                        }
                    }
                    else
                    {
                        // Dates are added as recurring unless the by-date schedule says otherwise;
                        // an unset IsRecurring counts as recurring.
                        bool isRecurring = (SelectedTimeClockEvent.TimeclockEventScheduleModelView as TimeclockEventScheduleByDateModelView).IsRecurring.GetValueOrDefault(true);
                        SelectedTimeClockEvent.AddExecutionDate(customDate, isRecurring);
                    }
                }
            }
            finally
            {
                // Runs in finally, so other views learn of the dates already changed even if a
                // later date throws partway through the loop.
                PublishTimeclockEventExecutionDatesUpdatedEvent();
                OnPropertyChanged("NumberOfEventsExecutedOnCurrentDate");
            }
        }
    }

    private bool CanDeletedTimeClockEvent(TimeClockEventModelView timeClockEventModelView)
    {
        // Asks the user to confirm, showing the event's name in the localized message.
        CustomDialogResults result = MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.SureTodeleteTimeclockevent, timeClockEventModelView.Name), CustomDialogIcons.Question);
        if (result == CustomDialogResults.Yes) return true; else if (result == CustomDialogResults.No) return false;
        return true; //Do not show popup when there is no button clicked
    }

    /// <summary>
    /// The two checks are independent; a date pick is handled only when the event comes from the
    /// calendar context, and SetSelectedScheduleDate acts only when the event carries a DateTime.
    /// </summary>
    private void OnObjectSelected(UIEventArgs args)
    {
        //This event can be fired from either LED page in Entity control panel or from device control where a tiemclock is selected from browse project panel.
        if (args.Data is TimeClockModelView)
            SetCurrentTimeClock(args);

        //This event can be fired from Programming view
        if (args.UIContext == QuantumResiUIContext.TimeClockCalendar)
            SetSelectedScheduleDate(args);
    }

    private void SetCurrentTimeClock(UIEventArgs args)
    {
        if (args.Data is TimeClockModelView)
        {
            TimeClock = (TimeClockModelView)args.Data;
        }
    }

    private void SetSelectedScheduleDate(UIEventArgs args)
    {
        //Time clock selected date
        if (args.Data is System.DateTime)
        {
            DateTime selectedDate = (DateTime)args.Data;
            TimeClockCalendarUtility.ToggleDateTime(SelectedDates, selectedDate);
            // The list was changed in place, so SelectedDates, the command's CanExecute and the
            // heading are each announced by hand.
            OnPropertyChanged("SelectedDates");
            ((DelegateCommand<object>)AddRemoveEventAssociationCommand).RaiseCanExecuteChanged();

            OnPropertyChanged("ByDateEventsHeading");
            // Ends editing of the selected event and publishes a dates-updated message with
            // discardCutCopySelection set to false; nothing happens when no event is selected.
            UpdateTimeClockEvent(SelectedTimeClockEvent);
        }
    }

    private void PublishTimeclockEventExecutionDatesUpdatedEvent()
    {
        // The default overload passes discardCutCopySelection as true and is used after deletes
        // and date-association changes.
        PublishTimeclockEventExecutionDatesUpdatedEvent(true);
    }

    private void PublishTimeclockEventExecutionDatesUpdatedEvent(bool discardCutCopySelection)
    {
        // The message carries this panel's UIContext, so listeners can tell which view changed the
        // dates.
        UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.TimeclockEventExecutionDatesUpdated, discardCutCopySelection);
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
    }

    private string GetOverrideEventsHeadingString()
    {
        string heading = string.Empty;
        if (SelectedDates.Count > 0)
        {
            List<string> formattedDates = new();
            // Groups by month number only, ignoring the year; the groups come out in the order
            // their first date appears in SelectedDates.
            IEnumerable<IGrouping<int, DateTime>> datesGroupedByMonth = SelectedDates.GroupBy(date => date.Month);
            foreach (IGrouping<int, DateTime> dates in datesGroupedByMonth)
            {
                // Each month's dates are formatted together, and the number of month groups is
                // passed as well. For dates in March and April, GetDatesInMonth is called twice,
                // each time with a count of 2.
                string datesInMonth = TimeClockCalendarUtility.GetDatesInMonth(dates.ToList(), datesGroupedByMonth.Count());
                formattedDates.Add(datesInMonth);
            }

            string forString = languageManager.GetString(I18NStringKey.For).ToLower();
            // The result starts and ends with a space, so it joins the prefix and the year without
            // other separators. For example, two month groups give " for <first month part>,
            // <second month part> ", and the year follows.
            heading = string.Format(" {0} {1} ", forString, string.Join(", ", formattedDates.ToArray()));
            // The year is taken from the first selected date only and appended once at the end.
            heading += SelectedDates[0].Year.ToString();
        }
        return heading;
    }

    private void FillTimeTypes()
    {
        // Fills only while the collection is null, so later calls keep the existing collection.
        if (timeTypes == null)
            timeTypes = TimeSettingCommonFunctions.GetGroupedTimeTypes();
    }
}
