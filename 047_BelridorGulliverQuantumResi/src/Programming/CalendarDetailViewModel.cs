/*
 * Keeps the calendar state for the selected time clock: a displayed year and zero-based month, a
 * list of selected dates, and at most one pending cut or copy source date. Navigation commands go
 * through the Year and Month setters, which rebuild CurrentDate as day 1 of the displayed month.
 * Picked dates arrive through ApplySelectedDateCommand, which updates the selection, follows the
 * date's month and re-queries the edit commands. Cut and copy only remember a date. Paste clears
 * the target and then adds it as an execution date to each source event. Changes reach views by
 * reassigning IsTimeclockEventExecutionDatesUpdated and by publishing UI communication events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Linq;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi.Programming.TimeClock;

namespace Belridor.Gulliver.QuantumResi.Programming
{
/// <summary>
    /// Class that represents CalendarDetailViewModel
    /// </summary>
    public class CalendarDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Clock whose events are shown and edited; it stays null until an ObjectSelectedEvent
        /// carrying a TimeClockModelView arrives, and the members that query events rely on one
        /// having been selected.
        /// </summary>
        private TimeClockModelView timeClock;
        private DateTime currentDate;
        /// <summary>
        /// Displayed year, kept within DateTime's year range by the Year setter.
        /// </summary>
        private int currentYear;
        /// <summary>
        /// Displayed month, zero-based (0 is January), so every DateTime built from it adds 1.
        /// </summary>
        private int currentMonth;
        /// <summary>
        /// Source date of a pending cut; at most one of this and dateToCopyEventsFrom is non-null,
        /// because cut and copy each clear the other.
        /// </summary>
        private DateTime? dateToCutEventsFrom;
        private DateTime? dateToCopyEventsFrom;

        /// <summary>
        /// Backing list for SelectedDates, created on first access and then changed in place rather
        /// than replaced.
        /// </summary>
        private List<DateTime> selectedDates;

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            IncreaseYearCommand = new DelegateCommand<object>(IncreaseYear, CanIncreaseYear);
            IncreaseMonthCommand = new DelegateCommand<object>(IncreaseMonth, CanIncreaseMonth);
            DecreaseYearCommand = new DelegateCommand<object>(DecreaseYear, CanDecreaseYear);
            DecreaseMonthCommand = new DelegateCommand<object>(DecreaseMonth, CanDecreaseMonth);
            // Takes the picked date as its parameter and has no can-execute check. The four edit
            // commands below must stay DelegateCommand<object>, because
            // RaiseCanExecuteChanedForCommands casts them to that type.
            ApplySelectedDateCommand = new DelegateCommand<DateTime>(ApplySelectedDate);
            // Cut and copy share one predicate, so both are enabled under the same condition:
            // exactly one selected date that has events.
            CutEventsOnSelectedDateCommand = new DelegateCommand<object>(CutEventsOnSelectedDate, CanPerformCutCopyOperation);
            CopyEventsOnSelectedDateCommand = new DelegateCommand<object>(CopyEventsOnSelectedDate, CanPerformCutCopyOperation);
            PasteEventsOnSelectedDateCommand = new DelegateCommand<object>(PasteEventsOnSelectedDate, CanPasteEvents);
            DeleteEventsOnSelectedDateCommand = new DelegateCommand<object>(DeleteEventsOnSelectedDate, CanPerformClearOperation);
        }

        /// <summary>
        /// Initialize the instance
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The fields are written directly, bypassing the Year and Month setters, so
            // CurrentDate keeps the current time of day here instead of day 1 of the month; the
            // first navigation resets it to day 1.
            currentMonth = DateTime.Now.Month - 1;
            currentYear = DateTime.Now.Year;
            CurrentDate = DateTime.Now;
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter passes only clock selections; the ObjectSelectedEvent this class
            // publishes for a picked date carries a DateTime and so never comes back into
            // SetCurrentTimeClock.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(SetCurrentTimeClock,
                        args => args.Data is TimeClockModelView);

            // Reference equality on UIContext limits the reaction to notifications from this
            // calendar's own context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(SetIsTimeclockEventExecutionDatesUpdated,
                        (UICommunicationType)QuantumResiUICommunicationType.TimeclockEventExecutionDatesUpdated,
                        args => ReferenceEquals(args.UIContext, this.UIContext));
        }

        /// <summary>
        /// Sets the IsTimeclockEventExecutionDatesUpdated flag
        /// </summary>
        /// <param name="args">The UIEventArgs</param>
        private void SetIsTimeclockEventExecutionDatesUpdated(UIEventArgs args)
        {
            // Any such notification makes the bound views re-read the schedule state.
            IsTimeclockEventExecutionDatesUpdated = true;
            //If the update has happened due to clear we need to reset the copy and cut date times.
            if ((bool)args.Data)
            {
                // Data must hold a boxed bool, because the unboxing cast throws for null or any
                // other type. When it is true, both pending sources are dropped, which disables
                // paste.
                dateToCopyEventsFrom = null;
                dateToCutEventsFrom = null;
            }
        }

        /// <summary>
        /// Returns a list of DateTime holding the currently selected dates in the UI
        /// </summary>
        public List<DateTime> SelectedDates
        {
            get
            {
                // Lazy creation means callers never see null. Changing the list does not notify on
                // its own, so code that changes it raises the SelectedDates property change
                // itself.
                if (selectedDates == null)
                {
                    selectedDates = new List<DateTime>();
                }

                return selectedDates;
            }
        }

        /// <summary>
        /// Gets or sets the current date.
        /// The current date property is set on calendar navigation changing it to start of the month of the current year.
        /// </summary>
        /// <value>The current date.</value>
        public DateTime CurrentDate
        {
            get { return currentDate; }
            set
            {
                // The equality check suppresses the notification when navigation lands on the date
                // already shown.
                if (currentDate != value)
                {
                    currentDate = value;
                    OnPropertyChanged("CurrentDate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the current year.
        /// </summary>
        /// <value>The current year.</value>
        public int Year
        {
            get { return currentYear; }
            set
            {
                if (currentYear != value)
                {
                    // Years outside 1 to 9999 would make the DateTime constructor below throw, so
                    // they are refused.
                    if (value >= DateTime.MinValue.Year && value <= DateTime.MaxValue.Year)
                    {
                        currentYear = value;
                        // Rebuilds CurrentDate as day 1 of the displayed month in the new year;
                        // for example, month index 5 gives calendar month 6, day 1.
                        this.CurrentDate = new DateTime(currentYear, currentMonth + 1, 1);

                        RaisePropertyChangedEvent("Year");
                    }
                    else
                    {
                        // The rejected value is not stored. Re-raising Year at Render priority,
                        // after the current binding update, lets a bound editor read back the
                        // unchanged year instead of keeping the out-of-range input.
                        RaisePropertyChangedEventAsync("Year", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the current month.
        /// </summary>
        /// <value>The current month.</value>
        public int Month
        {
            get { return currentMonth; }
            set
            {
                if (currentMonth != value)
                {
                    currentMonth = value;
                    // Values must be 0 to 11. Anything else makes the DateTime constructor throw
                    // after currentMonth has already been written.
                    this.CurrentDate = new DateTime(currentYear, currentMonth + 1, 1);

                    // A month move can reach or leave the first or last allowed month, so the
                    // month commands re-query their can-execute here.
                    RaisePropertyChangedEvent("Month");
                    ((DelegateCommand<object>)IncreaseMonthCommand).RaiseCanExecuteChanged();
                    ((DelegateCommand<object>)DecreaseMonthCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsTimeclockEventExecutionDatesUpdated
        /// </summary>
        public bool IsTimeclockEventExecutionDatesUpdated
        {
            get
            {
                // The getter always returns true and the setter ignores its value; the property
                // only signals, and each assignment raises PropertyChanged so bindings
                // re-evaluate.
                return true;
            }

            private set
            {
                OnPropertyChanged("IsTimeclockEventExecutionDatesUpdated");
            }
        }

        /// <summary>
        /// Gets or sets the time clocks.
        /// </summary>
        /// <value>The time clocks.</value>
        public TimeClockModelView TimeClock
        {
            get { return timeClock; }

            private set
            {
                if (timeClock != value)
                {
                    this.timeClock = value;
                    OnPropertyChanged("TimeClock");
                }

                // Clearing runs even when the same clock is assigned again; the null check avoids
                // creating a list just to empty it.
                if (selectedDates != null)
                {
                    SelectedDates.Clear();
                    OnPropertyChanged("SelectedDates");
                }

                //Notification is sent to calendar view control to clear selected dates and highlight dates
                //which has events scheduled on them.
                UICommunicationEventArgs clearSelectedDatesArgs = new UICommunicationEventArgs(this.UIContext,
                    (UICommunicationType)QuantumResiUICommunicationType.ClearSelectedDates);

                // Published on every assignment, whether or not the clock changed.
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(clearSelectedDatesArgs);

                //Time ClockEvents scheduled on a date feature
                dateToCutEventsFrom = null;
                // Pending cut or copy sources point at the previous clock's events, so they are
                // discarded on every assignment.
                dateToCopyEventsFrom = null;
            }
        }

        /// <summary>
        /// Gets the IncreaseYearCommand
        /// </summary>
        public ICommand IncreaseYearCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the IncreaseMonthCommand
        /// </summary>
        public ICommand IncreaseMonthCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the DecreaseYearCommand
        /// </summary>
        public ICommand DecreaseYearCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the DecreaseMonthCommand
        /// </summary>
        public ICommand DecreaseMonthCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the ApplySelectedDateCommand
        /// </summary>
        public ICommand ApplySelectedDateCommand
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the CutEventsOnSelectedDateCommand
        /// </summary>
        public ICommand CutEventsOnSelectedDateCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the CopyEventsOnSelectedDateCommand
        /// </summary>
        public ICommand CopyEventsOnSelectedDateCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the PasteEventsOnSelectedDateCommand
        /// </summary>
        public ICommand PasteEventsOnSelectedDateCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the DeleteEventsOnSelectedDateCommand
        /// </summary>
        public ICommand DeleteEventsOnSelectedDateCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns reusable routine that is scheduled for specified DateTime
        /// </summary>
        /// <param name="dateTime">The DateTime</param>
        /// <returns>The reusableRoutineModelView on a specific DateTime</returns>
        public ReusableRoutineModelView GetReusableRoutineOnASpecificDate(DateTime dateTime)
        {
            // Needs a selected clock; while timeClock is null this call throws
            // NullReferenceException.
            return timeClock.GetReusableRoutineOnASpecificDate(dateTime);
        }

        /// <summary>
        /// Increase current year. CurrentDate property is set to(currentyear,currentmonth,1);
        /// </summary>
        private void IncreaseYear(object parameter)
        {
            DateTime dateTime = CurrentDate;
            dateTime = dateTime.AddYears(1);
            // AddYears keeps the month, so only the year changes; the Year setter then rebuilds
            // CurrentDate as day 1 of the displayed month. In year 9999 AddYears would throw, and
            // CanIncreaseYear prevents that.
            Year = dateTime.Year;
        }

        /// <summary>
        /// Increase current Month. Current Date property is set to (currentyear,currentmonth,1);
        /// </summary>
        private void IncreaseMonth(object parameter)
        {
            // Example: from month index 11 (December) of year Y this gives January of Y+1. Year is
            // assigned first, so CurrentDate briefly becomes December 1 of Y+1; then Month = 0
            // lands on January 1. This order keeps every intermediate DateTime valid.
            DateTime date = CurrentDate.AddMonths(1);
            Year = date.Year;
            Month = date.Month - 1;
        }

        /// <summary>
        /// Check if maximum  month reached. Command subscriber uses this method to know command execution status.
        /// </summary>
        private bool CanIncreaseMonth(object parameter)
        {
            bool isMinAllowable = true;
            // False only in December of year 9999, where AddMonths(1) would pass DateTime's upper
            // bound.
            if (CurrentDate.Year == DateTime.MaxValue.Year)
            {
                if (CurrentDate.Month == DateTime.MaxValue.Month)
                {
                    isMinAllowable = false;
                }
            }

            return isMinAllowable;
        }

        /// <summary>
        /// Check if maximum year reached. Command subscriber uses this method to know command execution status.
        /// </summary>
        private bool CanIncreaseYear(object parameter)
        {
            bool isMaxAllowable = true;

            // Disabled for all of year 9999, since AddYears(1) there would pass DateTime.MaxValue.
            if (CurrentDate.Year == DateTime.MaxValue.Year)
            {
                isMaxAllowable = false;
            }

            return isMaxAllowable;
        }

        /// <summary>
        /// Check if minimum year reached. Command subscriber uses this method to know command execution status.
        /// </summary>
        private bool CanDecreaseYear(object parameter)
        {
            bool isMinAllowable = true;

            // Year 1 is DateTime's first year, and AddYears(-1) from it would throw.
            if (CurrentDate.Year == DateTime.MinValue.Year)
            {
                return false;
            }

            return isMinAllowable;
        }

        /// <summary>
        /// Decrease current year. Current Date property is set to (currentyear,currentmonth,1);
        /// </summary>
        private void DecreaseYear(object parameter)
        {
            // CurrentDate is moved first, which notifies once. The Year setter then resets it to
            // day 1 of the displayed month and notifies again.
            CurrentDate = CurrentDate.AddYears(-1);
            Year = CurrentDate.Year;
        }

        /// <summary>
        /// Check if minimum  month reached. Command subscriber uses this method to know command execution status.
        /// </summary>
        private bool CanDecreaseMonth(object parameter)
        {
            bool isMinAllowable = true;
            // False only in January of year 1, the one month AddMonths(-1) cannot leave.
            if (CurrentDate.Year == DateTime.MinValue.Year)
            {
                if (CurrentDate.Month == DateTime.MinValue.Month)
                {
                    return false;
                }
            }

            return isMinAllowable;
        }

        /// <summary>
        /// Decrease current Month. CurrentDate property is set to (currentyear,currentmonth,1);
        /// </summary>
        private void DecreaseMonth(object parameter)
        {
            // Mirror of IncreaseMonth: from month index 0 of year Y this gives December of Y-1,
            // with Year set first and then Month = 11.
            DateTime date = CurrentDate.AddMonths(-1);
            Year = date.Year;
            Month = date.Month - 1;
        }

        /// <summary>
        /// Apply user selected date in the ui.Applied specified date to INumerable of selected date(s) property.
        /// It raises property changed event on selecteddates.
        /// </summary>
        /// <param name="selectedDate">The selected datetime</param>
        private void ApplySelectedDate(DateTime selectedDate)
        {
            // The utility changes the selection list in place, which is why the SelectedDates
            // property change is raised explicitly further down.
            TimeClockCalendarUtility.ToggleDateTime(SelectedDates, selectedDate);
            UIEventArgs args = new UIEventArgs(UIContext, selectedDate);
            // Publishes the picked date; the DateTime payload is filtered out by this class's own
            // clock-selection subscription.
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            // Picking a date outside the displayed month switches the display to that date's
            // month.
            ChangeCurrentDate(selectedDate);
            OnPropertyChanged("SelectedDates");
            IsTimeclockEventExecutionDatesUpdated = true;
            // Cut, copy, paste and clear depend on how many dates are selected and which ones, so
            // all four re-query after each pick.
            RaiseCanExecuteChanedForCommands();
        }

        /// <summary>
        /// Changes the current date.
        /// </summary>
        /// <param name="selectedDate">The selected date.</param>
        /// <remarks>the current date does not need to change if different months are present</remarks>
        private void ChangeCurrentDate(DateTime selectedDate)
        {
            if (currentYear != selectedDate.Year)
            {
                // The year field is written directly so that no intermediate CurrentDate is built
                // from the old month; when the month differs, the Month setter below rebuilds
                // CurrentDate from the new year and month.
                currentYear = selectedDate.Year;
                OnPropertyChanged("Year");
                if (currentMonth == selectedDate.Month - 1)
                {
                    this.CurrentDate = new DateTime(currentYear, currentMonth + 1, 1);
                }
            }

            if (currentMonth != selectedDate.Month - 1)
            {
                Month = selectedDate.Month - 1;
            }
        }

        /// <summary>
        /// Cut Events scheduled on selected date
        /// </summary>
        /// <param name="parameter">Not used</param>
        private void CutEventsOnSelectedDate(object parameter)
        {
            dateToCopyEventsFrom = null;
            // Only the first selected date is used; the command is enabled only when exactly one
            // date is selected. Clearing the copy source first makes paste treat this as a move.
            dateToCutEventsFrom = SelectedDates[0];
        }

        /// <summary>
        /// Copy Events scheduled on selected date
        /// </summary>
        /// <param name="parameter">Not used</param>
        private void CopyEventsOnSelectedDate(object parameter)
        {
            dateToCutEventsFrom = null;
            // Clearing the cut source first makes paste leave the source date's events in place.
            dateToCopyEventsFrom = SelectedDates[0];
        }

        /// <summary>
        /// Paste Events scheduled on selected date
        /// </summary>
        /// <param name="parameter">Not used</param>
        private void PasteEventsOnSelectedDate(object parameter)
        {
            // The target's existing events lose that execution date first, with no prompt, so a
            // paste replaces rather than merges. Paste is enabled only for a single selected date,
            // so only that date is cleared.
            DeleteEventsScheduledOnSelectedDate(false);

            //If cut operation was performed earlier move the Events scheduled on stored date to selected date.
            if (dateToCutEventsFrom != null)
            {
                // A cut is used once: MoveEventsToSelectedDate clears its source, which disables
                // paste until the next cut or copy. A copy source stays set and can be pasted
                // repeatedly.
                MoveEventsToSelectedDate();
            }

            //If copy operation was performed earlier then copy the Events scheduled on stored date to selected date.
            else if (dateToCopyEventsFrom != null)
            {
                CopyEventsToSelectedDate();
            }

            // Publishes OnPasteSchedulesCompleted; a confirmed clear uses the same path.
            RefreshTimeclockEventState();
        }

        /// <summary>
        /// RefreshTimeclockEventState
        /// </summary>
        private void RefreshTimeclockEventState()
        {
            IsTimeclockEventExecutionDatesUpdated = true;

            UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(this.UIContext,
                                                           (UICommunicationType)QuantumResiUICommunicationType.OnPasteSchedulesCompleted);

            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
        }

        /// <summary>
        /// Deletes the events scheduled on selected dates
        /// </summary>
        /// <param name="parameter">Not used</param>
        private void DeleteEventsOnSelectedDate(object parameter)
        {
            //Delete only if any dates are selected. If no dates are selected there is no need to check whether the events
            //needs to be deleted which is expensive opeartion.

            if (SelectedDates.Count > 0 && DeleteEventsScheduledOnSelectedDate(true))
            {
                // Views refresh only when events were actually removed. If the user declines the
                // prompt, or no selected date has events, state stays as it was and nothing is
                // published.
                RefreshTimeclockEventState();
            }
        }

        /// <summary>
        /// Indicates whether the paste command can be executed.Can execute if cut or copy operation was performed earlier and the
        /// stored date is different from the selected date.
        /// </summary>
        /// <param name="parameter"> not used.</param>
        /// <returns>True if the paste is allowed,false otherwise.</returns>
        private bool CanPasteEvents(object parameter)
        {
            bool result = false;

            // Paste needs exactly one target date.
            if (SelectedDates.Count == 1)
            {
                //Copy or cut operation should performed prior to this.
                DateTime? dateTime = dateToCopyEventsFrom != null ? dateToCopyEventsFrom : dateToCutEventsFrom;
                // A source equal to the target is refused, because clearing the target first would
                // remove the very events that were meant to be pasted.
                if (dateTime != null && SelectedDates.Count > 0 && dateTime != SelectedDates[0])
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Indicates whether the cut/copy command can be executed.
        /// Cut/copy operation can be performed only if at least one event is scheduled on the SelectedDate.
        /// </summary>
        /// <param name="parameter"> not used.</param>
        /// <returns>True if the cut/copy is allowed,false otherwise.</returns>
        private bool CanPerformCutCopyOperation(object parameter)
        {
            bool result = false;

            if (SelectedDates.Count == 1)
            {
                // Needs a selected clock; enabled only when the single selected date has at least
                // one event.
                result = TimeClock.GetByDateEventsOnADate(SelectedDates[0]).Any();
            }

            return result;
        }

        /// <summary>
        /// Indicates whether the clear command can be executed.
        /// Clear operation can be performed only if at least one event is scheduled on the selected date.
        /// </summary>
        /// <param name="parameter"> not used.</param>
        /// <returns>True if the cut/copy is allowed,false otherwise.</returns>
        private bool CanPerformClearOperation(object parameter)
        {
            // Unlike cut and copy, clear accepts any number of selected dates; the utility checks
            // whether an event falls on any of them.
            return TimeClockCalendarUtility.IsEventAssociatedWithAnyDate(SelectedDates, TimeClock);
        }

        /// <summary>
        /// Raise can execute change for the commands
        /// </summary>
        private void RaiseCanExecuteChanedForCommands()
        {
            ((DelegateCommand<object>)CutEventsOnSelectedDateCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)CopyEventsOnSelectedDateCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)PasteEventsOnSelectedDateCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)DeleteEventsOnSelectedDateCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Copy events scheduled on all the executiondates(space) stored in the dateToCopyEventsFrom field to selected date
        /// </summary>
        private void CopyEventsToSelectedDate()
        {
            // Uses the single paste target that CanPasteEvents requires.
            DateTime selectedDate = SelectedDates[0];

            if (dateToCopyEventsFrom != null)
            {
                foreach (var timeClockEvent in TimeClock.GetByDateEventsOnADate(dateToCopyEventsFrom.Value))
                {
                    // Each source event keeps its own dates and gains the target date, with its
                    // IsRecurring flag passed through unchanged.
                    timeClockEvent.AddExecutionDate(CustomDate.FromDateTime(selectedDate), timeClockEvent.IsRecurring);
                }
            }
        }

        /// <summary>
        /// Move events scheduled on all the executiondates(space) stored in the dateToCutEventsFrom field to selected date
        /// </summary>
        private void MoveEventsToSelectedDate()
        {
            DateTime selectedDate = SelectedDates[0];

            // Expects dateToCutEventsFrom to be set, which PasteEventsOnSelectedDate checks before
            // calling; otherwise Value throws.
            foreach (var timeClockEvent in TimeClock.GetByDateEventsOnADate(dateToCutEventsFrom.Value))
            {
                // Add selected date to ClockEvents scheduled on specific date
                timeClockEvent.AddExecutionDate(CustomDate.FromDateTime(selectedDate), timeClockEvent.IsRecurring);

                // Remove date from ClockEvents scheduled on specific date
                timeClockEvent.RemoveExecutionDate(CustomDate.FromDateTime(dateToCutEventsFrom));
            }

            // Clearing the source makes the cut usable only once.
            dateToCutEventsFrom = null;
        }

        /// <summary>
        /// Removes the scheduled events on selected date(s).
        /// </summary>
        /// <param name="confirmationRequired">if true, user confirmation should be asked before deleting the events;false otherwise</param>
        /// <returns></returns>
        private bool DeleteEventsScheduledOnSelectedDate(bool confirmationRequired)
        {
            // Also the return value: it becomes true once a date with events is reached and is not
            // declined, whether or not confirmation was required.
            bool dateDeleteConfirmationReceived = false;

            for (int i = 0; i < SelectedDates.Count; i++)
            {
                List<TimeClockEventModelView> timeClockEvents = TimeClock.GetByDateEventsOnADate(SelectedDates[i]);

                //If any event is scheduled on the selected date ask for confirmation if required
                //then remove the events
                if (timeClockEvents.Any())
                {
                    //If confirmation is not yet received prompt the message and take the user confirmation.
                    if (!dateDeleteConfirmationReceived)
                    {
                        // The prompt appears at most once, at the first selected date that has
                        // events, and covers all later dates. Example: with dates A (no events), B
                        // and C (both with events), the prompt shows at B, and Yes clears both B
                        // and C.
                        if (confirmationRequired && MessageDialogService.ShowYesNo(
                                languageManager.GetString(I18NStringKey.DeleteClockEventOnMultipleDatesPrompt), CustomDialogIcons.Question)
                            == CustomDialogResults.No)
                        {
                            // Declining ends the loop before anything is removed, because the
                            // prompt comes before the first removal; no date changes and false is
                            // returned.
                            break;
                        }

                        dateDeleteConfirmationReceived = true;
                    }

                    foreach (var timeClockEvent in timeClockEvents)
                    {
                        // Removes only this date from each event's execution dates; the events
                        // keep their other dates.
                        timeClockEvent.RemoveExecutionDate(CustomDate.FromDateTime(SelectedDates[i]));
                    }
                }
            }

            return dateDeleteConfirmationReceived;
        }

        /// <summary>
        /// Sets the current timeclock.
        /// </summary>
        /// <param name="args">The UIEventArgs</param>
        private void SetCurrentTimeClock(UIEventArgs args)
        {
            if (args.Data is TimeClockModelView)
            {
                // Assigning TimeClock clears the selection and any pending cut or copy, and tells
                // the calendar to clear its highlights, before the flag below makes views read the
                // new clock's dates.
                this.TimeClock = (TimeClockModelView)args.Data;

                IsTimeclockEventExecutionDatesUpdated = true;
                TimeClockCalendarUtility.ClearShiftSelectedDate();
            }
        }
    }
}
