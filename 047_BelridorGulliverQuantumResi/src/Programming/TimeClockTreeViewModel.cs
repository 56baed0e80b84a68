/*
 * Drives the time clock tree of the programming screen. It tracks which time clock, weekly event
 * and override event are selected, switches them between viewing and editing, and turns tree
 * commands into calls on the project's domain model views. Selection flows from an event up to its
 * parent clock. Every selection setter clears the blank-space flag and re-queries the paste
 * commands, because paste availability depends on the selection, the active tab and the shared
 * clipboard singleton. Copy puts a model view on that clipboard tagged with this view's UIContext,
 * and paste reads it back only for the same context. Time types of all events load after
 * Initialize and again, forced, when tweaks are synced.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View model for Quantum Resi TimeClockTreeView.
    /// </summary>
    [BelridorLogging]
    public class TimeClockTreeViewModel : WhereProgrammedAwareViewModelBase
    {
        #region Private fields

        /// <summary>
        /// Filled lazily by FillTimeTypes, either on the first read of TimeTypes or when an event
        /// is added or loaded; once assigned it is never replaced, so the same collection instance
        /// stays bound for the life of this view model.
        /// </summary>
        private ObservableCollection<BelridorTime>? timeTypes;

        /// <summary>
        /// Backing field for SelectedTimeClockEvent; the setter's helper methods read this field to
        /// reach the outgoing event before it is overwritten, and read it again afterwards to reach
        /// the incoming one.
        /// </summary>
        private TimeClockEventModelView? selectedTimeClockEventModel;

        /// <summary>
        /// Backing field for SelectedTimeClock; whenever it becomes non-null the same value is
        /// written into the domain collection's SelectedItem, which Initialize reads back.
        /// </summary>
        private TimeClockModelView? selectedTimeClock;

        /// <summary>
        /// Backing field for SelectedOverrideEvent; SetOverrideEventInViewMode reaches it through
        /// the property when the edit cascade runs.
        /// </summary>
        private TimeClockEventModelView? selectedOverrideEvent;

        /// <summary>
        /// True only while the modal calendar call inside OpenCalendar is running; the private
        /// setter notifies the view on each change.
        /// </summary>
        private bool isCalendarOpen;

        /// <summary>
        /// Passed as the message argument of the time validation error that the Minutes and Hours
        /// setters throw.
        /// </summary>
        private const uint NOON_IN_HOURS_AFTER_MIDNIGHT = 12;

        /// <summary>
        /// To check whether the previously selected timeclock event was in blank space
        /// </summary>
        public bool isFocusInBlankSpace = false;

        /// <summary>
        /// Chooses between the weekly and override sides: it decides the schedule type of a new
        /// event, whether RemoveDate and UpdateDates act on exception or execution dates, and which
        /// copied events may be pasted.
        /// </summary>
        private bool isWeekyTabSelected;

        #endregion

        #region Public Properties
        /// <summary>
        /// Gives the simple runtime type name of whatever object is on the shared clipboard, or
        /// null when it is empty; it raises no notification of its own, so the copy commands raise
        /// it after they put something on the clipboard.
        /// </summary>
        public string? CurrentCopiedObjectType
        {
            get
            {
                string? str = null;
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null)
                {
                    str = Singleton<Clipboard>.Instance.CurrentClipboardObject.GetType().Name;
                }
                return str;
            }
        }

        /// <summary>
        /// Gets/Sets whether the Weekly Tab is selected or not
        /// </summary>
        public bool IsWeekyTabSelected 
        {
            get => isWeekyTabSelected;
            set
            {
                // Only a real change re-queries the event paste command, because
                // CanExecutePasteTimeClockEvent allows weekly events on the weekly tab only and
                // override events only off it.
                if(isWeekyTabSelected != value)
                {
                    isWeekyTabSelected = value;
                    (PasteTimeClockEventCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Configures all of the commands to be used within the MV/VM.
        /// <para />
        /// <Invariants>ProjectViewModel will always be initialized using given parent</Invariants>
        /// </summary>
        protected override void ConfigureCommands()
        {
            // Inherited commands are configured first; the commands below are then created in
            // place, replacing any earlier instances of these properties.
            base.ConfigureCommands();

            AddNewTimeClockCommand = new DelegateCommand<object>(AddNewTimeClock);
            EditTimeClockCommand = new DelegateCommand<TimeClockModelView>(EditTimeClock);
            // Delete and copy of a clock share one CanExecute that only requires a selected clock,
            // so the SelectedTimeClock setter re-queries both whenever the selection changes.
            DeleteTimeClockCommand = new DelegateCommand<object>(DeleteTimeClock, CanExecuteCopyOrDeleteTimeClock);
            UpdateTimeClockCommand = new DelegateCommand<TimeClockModelView>(UpdateTimeClock);
            SelectTimeClockCommand = new DelegateCommand<TimeClockModelView>(SelectTimeClock);

            AddNewTimeClockEventCommand = new DelegateCommand<object>(AddNewTimeClockEvent);
            EditTimeClockEventCommand = new DelegateCommand<TimeClockEventModelView>(EditTimeClockEvent);
            UpdateTimeClockEventCommand = new DelegateCommand<TimeClockEventModelView>(UpdateTimeClockEvent);
            DeleteTimeClockEventCommand = new DelegateCommand<TimeClockEventModelView>(DeleteTimeClockEvent);
            CopyTimeClockEventCommand = new DelegateCommand<object>(CopyTimeClockEvent);
            // Event paste depends on the clipboard contents and context, the tab, blank-space
            // focus and the selected clock's type, so many setters re-query it.
            PasteTimeClockEventCommand = new DelegateCommand<object>(PasteTimeClockEvent, CanExecutePasteTimeClockEvent);
            SelectedTimeTypeChangedCommand = new DelegateCommand<BelridorTime>(SelectedTimeTypeChanged);
            OpenCalendarCommand = new DelegateCommand<object>(OpenCalendar);
            AddRemoveWeekDayCommand = new DelegateCommand<string>(AddRemoveWeekDay);
            SetDefaultAstronomicTimeTypeCommand = new DelegateCommand<object>(SetDefaultAstronomicTimeType);

            CopyTimeClockCommand = new DelegateCommand<object>(CopyTimeClock, CanExecuteCopyOrDeleteTimeClock);
            PasteTimeClockCommand = new DelegateCommand<object>(PasteTimeClock, CanExecutePasteTimeClock);
            // Uses the same execute method as PasteTimeClockCommand but a wider CanExecute that
            // also accepts a copied event, so one keyboard shortcut can paste either kind;
            // PasteTimeClock then routes by what is on the clipboard.
            PasteTimeClockWithKeyCommand= new DelegateCommand<object>(PasteTimeClock, CanExecutePasteTimeClockWithKey);
            GotFocusOnTimeClockTreeBlankSpaceCommand = new DelegateCommand<object>(GotFocusOnTimeClockTreeBlankSpace);
            RemoveDateCommand = new DelegateCommand<string>(RemoveDate);
            UpdateDatesCommand = new DelegateCommand<IEnumerable<DateTime>>(UpdateDates);
            EditRecurringStatusCommand = new DelegateCommand<TimeclockEventScheduleModelView>(EditRecurringStatus);
            // When tweaks are synced, the time type of every event is reloaded with forcing turned
            // on, through HandleTweaksSynced.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(HandleTweaksSynced, (UICommunicationType)QuantumResiUICommunicationType.TweaksSynced);
        }

        /// <summary>
        /// Configure event subscriptions required by this view model.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter lets only a switch to ProgramTimeclocks reach the handler, which empties
            // the shared clipboard.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
            OnProgramActionChanged, args => args.Data == ProgramAction.ProgramTimeclocks);
            // To handle the Clear clipboard from Common, when switch bet ween Programming tabs
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear, UICommunicationType.ClearClipboard, args => args.UIContext == UIContext);
        }
        #endregion

        /// <summary>
        /// handle action when user switching between the programming tabs
        /// </summary>
        /// <param name="eventArgs"
        /// ></param>
        private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Clears the clipboard singleton, so nothing that was copied before the switch to this
            // tab stays pasteable here.
            Singleton<Clipboard>.Instance.ClearClipboard();
        }

        /// <summary>
        /// Called on UICommunicationType.ClearClipboard event and ClearClipboard from Common
        /// </summary>
        /// <param name="parameter"></param>
        private void OnClipboardClear(object parameter)
        {
            // Nothing is cleared here; both paste commands are only re-queried so their enabled
            // state follows the now empty clipboard. The null checks cover a call made before
            // ConfigureCommands has created them.
            if (PasteTimeClockCommand != null)
            {
                (PasteTimeClockCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            }
            if (PasteTimeClockEventCommand != null)
            {
                (PasteTimeClockEventCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Initializes the ViewModel.
        /// <para />
        /// <Invariants>Always called when the data context of the ViewModel becomes non-null.</Invariants>
        /// <para />
        /// <Invariants>Derived classes should not call base.Initialize() if this method is overridden.</Invariants>
        /// <para />
        /// <Invariants>Programming Model will always be initialized using this method.</Invariants>
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Restores the clock remembered in the domain collection's SelectedItem, which the
            // SelectedTimeClock setter writes; with no remembered item it falls back to the first
            // value of TimeClocks, or to null when TimeClocks is null.
            if (ProjectModelView.DomainModelView.TimeClockModelViewCollection.Count > 0)
            {
                TimeClockModelView? timeClockModelView = ProjectModelView.DomainModelView.TimeClockModelViewCollection.SelectedItem;

                if (timeClockModelView == null)
                {
                    timeClockModelView = TimeClocks?.Values[0];
                }
                SelectedTimeClock = timeClockModelView;
            }
            // Runs even when there are no clocks; without forcing, each event loads its time type
            // while its LoadedFromDB flag is set.
            LoadTimeClockEventTimeTypeForAllTimeClocks(false);
        }

        #region Public Properties

        /// <summary>
        /// Gets whether timeclock calendar window is open or not.
        /// </summary>
        public bool IsCalendarOpen
        {
            get => isCalendarOpen;

            private set
            {
                // PropertyChanged is raised only on a real change, so setting the same value twice
                // in a row notifies once.
                if (value != isCalendarOpen)
                {
                    isCalendarOpen = value;

                    OnPropertyChanged(nameof(IsCalendarOpen));
                }
            }
        }

        /// <summary>
        /// Gets/sets the project model view, returns projectModelView.
        /// </summary>
        private ProjectModelView ProjectModelView
        {
            // Every access reads ProjectModelView.GetInstance again; no reference is kept in this
            // class.
            get { return ProjectModelView.GetInstance; }
        }

        /// <summary>
        /// Gets the time types supported in the project model.
        /// </summary>
        public ObservableCollection<BelridorTime> TimeTypes
        {
            get
            {
                // The null-forgiving return relies on FillTimeTypes having assigned the field just
                // before.
                if (timeTypes == null)
                {
                    FillTimeTypes();
                }

                return timeTypes!;
            }
        }

        /// <summary>
        /// Gets the dictionary of Time Clocks mapped to sorted names.
        /// </summary>
        public FilteredCollection<TimeClockModelView>? TimeClocks
        {
            get
            {
                FilteredCollection<TimeClockModelView>? timeClocks = null;

                // Returns null when the project has no domain model view; CanDeletedTimeClock and
                // LoadTimeClockEventTimeTypeForAllTimeClocks then skip their work.
                if (ProjectModelView.DomainModelView != null)
                {
                    timeClocks = ProjectModelView.DomainModelView.DefaultTimeClockModelViewCollection;
                }

                return timeClocks;
            }
        }

        /// <summary>
        /// Gets or sets the selected TimeClock
        /// </summary>
        public TimeClockModelView? SelectedTimeClock
        {
            get => selectedTimeClock;

            private set
            {
                if (value != selectedTimeClock)
                {
                    // Leaving a clock that is being edited runs SetTimeClockInViewMode, which
                    // returns that clock, the selected override event and the selected event to
                    // viewing before the old clock is deselected.
                    if (selectedTimeClock != null && selectedTimeClock.Mode == ModelViewModes.Edit)
                    {
                        SetTimeClockInViewMode();
                    }

                    if (selectedTimeClock != null)
                        selectedTimeClock.IsSelected[UIContext] = false;

                    selectedTimeClock = value;
                    // CanOpenWhereProgrammedWindow requires a selected clock, so the
                    // where-programmed command is re-queried as soon as the field changes.
                    RaiseCanExecuteChanged<object>(OpenWhereProgrammedWindowCommand);

                    if (selectedTimeClock != null)
                    {
                        // Remembers the choice in the domain collection, which is where Initialize
                        // looks when it restores the selection.
                        ProjectModelView.DomainModelView.TimeClockModelViewCollection.SelectedItem = value;
                        selectedTimeClock.IsSelected[UIContext] = true;
                    }
                    // This added to cover scenario of copying a TimeclockEvent to the blank space under a timeclock tree.
                    isFocusInBlankSpace = false;
                    (CopyTimeClockCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                    (DeleteTimeClockCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                    (PasteTimeClockEventCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Selected TimeClockEvent
        /// </summary>
        public TimeClockEventModelView? SelectedTimeClockEvent
        {
            get => selectedTimeClockEventModel;

            set
            {
                // Re-selecting the same event returns at once, with no deselect or select events
                // published and no change notification.
                if (value == selectedTimeClockEventModel)
                {
                    return;
                }

                // Order matters: the outgoing event leaves edit mode and is deselected while the
                // field still holds it; only then is the field replaced, the new event given a
                // programming model, and its selection published.
                RevertPreviousSelection();
                DeselectPreviousSelection();

                selectedTimeClockEventModel = value;

                InitializeNewSelection();
                isFocusInBlankSpace = false;

                // Notifies before SelectNewTimeClockEvent, which can also change SelectedTimeClock
                // to the new event's parent and so re-query the clock commands.
                this.RaisePropertyChangedEvent(nameof(SelectedTimeClockEvent));
                SelectNewTimeClockEvent();
            }
        }

        /// <summary>
        /// Puts the outgoing event back into viewing mode and has the selected clock re-raise
        /// WeeklyTimeClockEvents so bound lists refresh; with no selected clock it only writes an
        /// information log entry.
        /// </summary>
        private void RevertPreviousSelection()
        {
            if (selectedTimeClockEventModel != null && selectedTimeClockEventModel.Mode == ModelViewModes.Edit)
            {
                selectedTimeClockEventModel.Mode = ModelViewModes.View;
                if (SelectedTimeClock == null)
                {
                    Log.LogInformation("Selected timeclock is coming null");
                }
                else
                {
                    SelectedTimeClock.OnPropertyChanged(nameof(SelectedTimeClock.WeeklyTimeClockEvents));
                }
            }
        }

        private void DeselectPreviousSelection()
        {
            // Both checks read the same backing field here, so this runs whenever an event was
            // selected: it publishes ObjectDeSelectedEvent for it and clears its selection flag
            // for this UIContext.
            if (selectedTimeClockEventModel != null && SelectedTimeClockEvent != null)
            {
                UIEventArgs args = new(UIContext, selectedTimeClockEventModel);
                EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
                SelectedTimeClockEvent.IsSelected[UIContext] = false;
            }
        }

        private void InitializeNewSelection()
        {
            // An event with no programming model gets a single-action model (LED logic ProgramTimeclocks) before
            // it is marked selected and published.
            if (selectedTimeClockEventModel != null && selectedTimeClockEventModel.ProgrammingModelView == null)
            {
                selectedTimeClockEventModel.SetProgrammingModel(ProgrammingModelType.SingleActionProgrammingModel, LedLogicType.ProgramTimeclocks);
            }
        }

        private void SelectNewTimeClockEvent()
        {
            if (selectedTimeClockEventModel != null && SelectedTimeClockEvent != null)
            {
                SelectedTimeClockEvent.IsSelected[UIContext] = true;
                // Selecting an event also selects its parent clock, so the clock-level commands
                // follow the event; a parent that isn't a TimeClockModelView sets the selected
                // clock to null.
                SelectedTimeClock = selectedTimeClockEventModel.ParentModelView as TimeClockModelView;
                UIEventArgs args = new(UIContext, selectedTimeClockEventModel);
                // ObjectSelectedEvent carries this UIContext together with the newly selected
                // event.
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
            }
        }

        /// <summary>
        /// Gets or sets the Selected Override TimeClockEvent
        /// </summary>
        public TimeClockEventModelView? SelectedOverrideEvent
        {
            get => selectedOverrideEvent;

            private set
            {
                // Follows the same steps as SelectedTimeClock: leave editing, clear the old
                // selection flag, then store the new event, select its parent clock and mark it
                // selected.
                if (value != selectedOverrideEvent)
                {
                    if (selectedOverrideEvent != null && selectedOverrideEvent.Mode == ModelViewModes.Edit)
                    {
                        selectedOverrideEvent.Mode = ModelViewModes.View;
                    }

                    if (selectedOverrideEvent != null)
                        selectedOverrideEvent.IsSelected[UIContext] = false;

                    selectedOverrideEvent = value;

                    if (selectedOverrideEvent != null)
                    {
                        SelectedTimeClock = selectedOverrideEvent.ParentModelView as TimeClockModelView;
                        selectedOverrideEvent.IsSelected[UIContext] = true;
                    }
                }
                // Runs even when the value is unchanged, so assigning the same override event
                // again still clears the blank-space flag and re-queries event paste.
                isFocusInBlankSpace = false;
                (PasteTimeClockEventCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Sets/Gets the minutes portion on the time clock event time
        /// Must bind the value such that the property is notified when the value changes
        /// </summary>
        public int Minutes
        {
            get
            {
                // Reads through to the selected event and reports 0 when no event is selected.
                return SelectedTimeClockEvent?.Minutes ?? 0;
            }

            set
            {
                try
                {
                    // Skips the write when nothing changed, so the model's validation runs only
                    // for real edits; with no selected event the value is dropped.
                    if (SelectedTimeClockEvent != null && value != SelectedTimeClockEvent.Minutes)
                    {
                        SelectedTimeClockEvent.Minutes = value;
                    }
                }
                catch (PreValidationException)
                {
                    // Any pre-validation failure from the model is replaced with the time clock
                    // event time message, with NOON_IN_HOURS_AFTER_MIDNIGHT as its argument; the
                    // original message is not kept.
                    throw new PreValidationException(BelridorStringKey.ERRMSG_TimeClockEventTime, NOON_IN_HOURS_AFTER_MIDNIGHT);
                }
            }
        }

        /// <summary>
        /// Sets/Gets the hours portion on the time clock event time
        /// Must bind the value such that the property is notified when the value changes
        /// </summary>
        public int Hours
        {
            get
            {
                // Reads through to the selected event and reports 0 when no event is selected.
                return SelectedTimeClockEvent?.Hours ?? 0;
            }

            set
            {
                try
                {
                    if (SelectedTimeClockEvent != null && value != SelectedTimeClockEvent.Hours)
                    {
                        // As with Minutes, the write only happens for a selected event and a
                        // changed value.
                        SelectedTimeClockEvent.Hours = value;
                    }
                }
                catch (PreValidationException)
                {
                    // Same replacement of the validation message as in Minutes.
                    throw new PreValidationException(BelridorStringKey.ERRMSG_TimeClockEventTime, NOON_IN_HOURS_AFTER_MIDNIGHT);
                }
            }
        }
        #endregion

        #region Public Commands

        /// <summary>
        /// Gets or sets the command the view may fire to Add New Time Clock.
        /// </summary>
        public ICommand AddNewTimeClockCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to edit recurring status of schedule.
        /// </summary>
        public ICommand EditRecurringStatusCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Edit time clock.
        /// </summary>
        public ICommand EditTimeClockCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to select time clock.
        /// </summary>
        public ICommand SelectTimeClockCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Delete time clock.
        /// </summary>
        public ICommand DeleteTimeClockCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Update time clock.
        /// </summary>
        public ICommand UpdateTimeClockCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Add New Time Clock Event.
        /// </summary>
        public ICommand AddNewTimeClockEventCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Edit time clock event.
        /// </summary>
        public ICommand EditTimeClockEventCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Update time clock event.
        /// </summary>
        public ICommand UpdateTimeClockEventCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Copy Time ClockEvent.
        /// </summary>
        public ICommand CopyTimeClockEventCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Paste Time ClockEvent.
        /// </summary>
        public ICommand PasteTimeClockEventCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Delete time clock event.
        /// </summary>
        public ICommand DeleteTimeClockEventCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire when time type changed.
        /// </summary>
        public ICommand SelectedTimeTypeChangedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire when a timeclock calendar view is opened/closed.
        /// </summary>
        public ICommand OpenCalendarCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to add or remove selected week day.
        /// </summary>
        public ICommand AddRemoveWeekDayCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to set timeclock time type with default astronomic time type.
        /// </summary>
        public ICommand SetDefaultAstronomicTimeTypeCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to Copy TimeClock.
        /// </summary>
        public ICommand CopyTimeClockCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire to paste TimeClock.
        /// </summary>
        public ICommand PasteTimeClockCommand { get; private set; }

        /// <summary>
        /// Gets or sets the paste command to be called with Ctrl +v
        /// </summary>
        public ICommand PasteTimeClockWithKeyCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command the view may fire when the blank space of the timeclock tree gets focus.
        /// </summary>
        public ICommand GotFocusOnTimeClockTreeBlankSpaceCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to remove a date from the selected timeclock event.
        /// </summary>
        public ICommand RemoveDateCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to update override exceptin dates of selected timeclock event.
        /// </summary>
        public ICommand UpdateDatesCommand { get; private set; }

        #endregion

        #region Command Methods

        /// <summary>
        /// Command method for Adding New Timeclock.
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void AddNewTimeClock(object? parameter)
        {
            // The new clock comes from the domain model view, becomes the selection (which ends
            // any editing of the previous one), is expanded in this UIContext and is then opened
            // for editing.
            TimeClockModelView timeClockModelView = ProjectModelView.DomainModelView.AddNewTimeClock();
            SelectedTimeClock = timeClockModelView;
            timeClockModelView.IsExpanded[UIContext] = true;
            timeClockModelView.Mode = ModelViewModes.Edit;
        }

        /// <summary>
        /// Command method for Editing Timeclock.
        /// </summary>
        /// <param name="timeClock">timeclock which is selected to be edited</param>
        private void EditTimeClock(TimeClockModelView? timeClock)
        {
            if (timeClock != null)
            {
                // Ends editing of the current clock, override event and event before the new clock
                // is selected and enters edit mode.
                SetTimeClockInViewMode();

                SelectedTimeClock = timeClock;

                timeClock.Mode = ModelViewModes.Edit;
            }
        }

        /// <summary>
        /// Command method for selecting timeclock.
        /// </summary>
        /// <param name="timeClock">timeclock which is selected to be edited</param>
        private void SelectTimeClock(TimeClockModelView timeClock)
        {
            SelectedTimeClock = timeClock;
        }

        /// <summary>
        /// Command method for Updating Timeclock.
        /// </summary>
        /// <param name="timeClock">timeclock on which update event is related</param>
        private void UpdateTimeClock(TimeClockModelView? timeClock)
        {
            if (timeClock != null)
            {
                // Only the mode changes here; the clock stays selected.
                timeClock.Mode = ModelViewModes.View;
            }
        }

        /// <summary>
        /// Command method for Deleting Timeclock.
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void DeleteTimeClock(object parameter)
        {
            try
            {
                // CanDeletedTimeClock may show a dialog, so it runs after the type test and before
                // any selection change.
                if (parameter is TimeClockModelView timeClockModelView && CanDeletedTimeClock(timeClockModelView))
                {
                    // Clearing the clock and the event selection first means the setters deselect
                    // and publish for the old objects while they still exist; the deletion comes
                    // afterwards.
                    if (SelectedTimeClock == timeClockModelView)
                    {
                        SelectedTimeClock = null;
                        SelectedTimeClockEvent = null;
                    }
                    timeClockModelView.Delete();
                }
            }
            catch (PreValidationException ex)
            {
                // A PreValidationException from the deletion or from clearing the selection is
                // shown as an error dialog; other exceptions pass on.
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Command method for Adding New Timeclock Event.
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void AddNewTimeClockEvent(object parameter)
        {
            TimeClockEventModelView? timeClockEventModelView = null;
            // Without a selected clock the command does nothing.
            if (SelectedTimeClock != null)
            {
                // The weekly tab adds a by-day event; any other tab adds a by-date (override) event.
                TimeclockEventScheduleType eventScheduleType = IsWeekyTabSelected ? TimeclockEventScheduleType.ByDay : TimeclockEventScheduleType.ByDate;
                timeClockEventModelView = SelectedTimeClock.AddTimeClockEventModelView(eventScheduleType);
                // The parent is re-read from the new event, so the selected clock follows the
                // clock that actually received it.
                SelectedTimeClock = timeClockEventModelView.ParentModelView as TimeClockModelView;
                if (IsWeekyTabSelected && timeClockEventModelView.TimeclockEventScheduleModelView is TimeclockEventScheduleByDayModelView scheduleByDayModelView)
                {
                    // New weekly events start on every day of the week, which keeps the
                    // at-least-one-day rule of AddRemoveWeekDay satisfied from the start.
                    scheduleByDayModelView.WeekDays = WeekDays.All;
                }
                timeClockEventModelView.TimeOfDay = 2001;

                // Selecting the event also selects its parent; time types are filled and loaded
                // without forcing, and edit mode is set last, once the event is fully prepared.
                SelectedTimeClockEvent = timeClockEventModelView;
                FillTimeTypes();
                timeClockEventModelView.LoadTimeClockEventTimeType(false);
                timeClockEventModelView.Mode = ModelViewModes.Edit;
            }
        }

        /// <summary>
        /// Command method for Editing Timeclock event.
        /// </summary>
        /// <param name="timeClockEvent">timeclock event which is selected to be edited</param>
        private void EditTimeClockEvent(TimeClockEventModelView? timeClockEvent)
        {
            // Runs even with a null argument, so any editing in progress ends whether or not a new
            // event gets selected.
            SetTimeClockInViewMode();
            if (timeClockEvent != null)
            {
                SelectedTimeClockEvent = timeClockEvent;

                timeClockEvent.Mode = ModelViewModes.Edit;
            }
        }

        /// <summary>
        /// Command method for Updating Timeclock event.
        /// </summary>
        /// <param name="timeClockEvent">timeclock event on which update event is related</param>
        private void UpdateTimeClockEvent(TimeClockEventModelView? timeClockEvent)
        {
            if (timeClockEvent != null)
            {
                timeClockEvent.Mode = ModelViewModes.View;
                // Re-raises the weekly event list on the selected clock so bound views refresh
                // after editing ends.
                SelectedTimeClock?.OnPropertyChanged(nameof(SelectedTimeClock.WeeklyTimeClockEvents));
            }
        }

        /// <summary>
        /// Command method for Deleting Timeclock Event.
        /// </summary>
        /// <param name="timeClockEvent">TimeClockEventModelView</param>
        private void DeleteTimeClockEvent(TimeClockEventModelView? timeClockEvent)
        {
            if (timeClockEvent != null && CanDeletedTimeClockEvent(timeClockEvent))
            {
                // When the event being deleted is the selected one, the selection first moves to a
                // neighbour in the same list, chosen by SelectNextTimeClockEvent.
                if (SelectedTimeClockEvent == timeClockEvent && SelectedTimeClock != null)
                {
                    // The weekly list is tried first; an event not found there is looked up among
                    // the override events.
                    if (SelectedTimeClock.WeeklyTimeClockEvents.Contains(timeClockEvent))
                    {
                        SelectNextTimeClockEvent(SelectedTimeClock.WeeklyTimeClockEvents.ToList(), timeClockEvent);
                    }
                    else
                    {
                        SelectNextTimeClockEvent(SelectedTimeClock.OverrideTimeClockEvents.ToList(), timeClockEvent);
                    }
                }
                // Deletion follows the selection move so the setters never act on a deleted event;
                // the override list is re-raised afterwards so bound views refresh.
                timeClockEvent.Delete();
                SelectedTimeClock?.OnPropertyChanged(nameof(SelectedTimeClock.OverrideTimeClockEvents));
            }
        }

        /// <summary>
        /// Select the next Time clock event
        /// </summary>
        /// <param name="timeClockList"></param>
        /// <param name="timeClockEvent"></param>
        private void SelectNextTimeClockEvent(List<TimeClockEventModelView> timeClockList, TimeClockEventModelView timeClockEvent)
        {
            // Prefers the previous item and takes the next one only when the first is removed.
            // With three items, removing index 2 selects index 1 and removing index 0 selects
            // index 1; with one item the index becomes 1, which is not below Count 1, so the
            // selection becomes null. An event not in the list gives -1, which becomes 0.
            int eventIndex = timeClockList.IndexOf(timeClockEvent);
            if (eventIndex > 0)
            {
                eventIndex--;
            }
            else
            {
                eventIndex++;
            }
            if (timeClockList.Count > eventIndex)
            {
                SelectedTimeClockEvent = timeClockList[eventIndex];
            }
            else
            {
                SelectedTimeClockEvent = null;
            }
        }

        /// <summary>
        /// Command method for Copy Timeclock Event.
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void CopyTimeClockEvent(object parameter)
        {
            // Only an event in viewing mode is copied; copying one that is being edited does
            // nothing.
            if (parameter is TimeClockEventModelView timeConstraint &&
                timeConstraint.Mode == ModelViewModes.View)
            {
                // The clipboard stores this UIContext with the event, and every paste check here
                // compares it with the current UIContext.
                Singleton<Clipboard>.Instance.SetData(timeConstraint, UIContext);
                (PasteTimeClockEventCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                RaisePropertyChangedEvent(nameof(CurrentCopiedObjectType));
            }
        }

        /// <summary>
        /// Command method for pasting timeclock events.
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void PasteTimeClockEvent(object parameter)
        {
            try
            {
                // The flag stays set for the whole paste and is cleared in finally, even when the
                // paste throws.
                ProjectModelView.PasteCommandInProgress = true;
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is TimeClockEventModelView)
                {
                    // The parent clock of the copied event is read here, but the paste target is
                    // chosen below.
                    TimeClockEventModelView? clipboardTimeClockEventModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as TimeClockEventModelView;
                    TimeClockModelView? parentTimeClockModelView = clipboardTimeClockEventModelView?.ParentModelView as TimeClockModelView;
                    // A null parameter first creates and selects a new clock, so the event is
                    // pasted into that clock.
                    if (parameter == null)
                    {
                        AddNewTimeClock(null);
                    }
                    // The paste always goes into the selected clock, whatever clock the copied
                    // event came from.
                    if (parentTimeClockModelView != SelectedTimeClock)
                    {
                        parentTimeClockModelView = SelectedTimeClock;
                    }
                    parentTimeClockModelView?.PasteTimeClockEvent(clipboardTimeClockEventModelView);
                    // The pasted copy is taken to be the last item of the target clock's event
                    // collection.
                    TimeClockEventModelView? copiedTimeClockEventModelView = parentTimeClockModelView?.TimeClockEventModelViewCollection[parentTimeClockModelView.TimeClockEventModelViewCollection.Count - 1];
                    if (copiedTimeClockEventModelView != null)
                    {
                        // The time type loads while LoadedFromDB is set, and the flag is cleared
                        // right after, in the same way as in
                        // LoadTimeClockEventTimeTypeForAllTimeClocks.
                        copiedTimeClockEventModelView.LoadedFromDB = true;
                        copiedTimeClockEventModelView.LoadTimeClockEventTimeType(false);
                        copiedTimeClockEventModelView.LoadedFromDB = false;
                    }
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Command method called when the TimeType of selected object is changed.
        /// </summary>
        /// <param name="timeType">timeType of the selected obj</param>
        public void SelectedTimeTypeChanged(BelridorTime timeType)
        {
            // With no selected event the new time type is ignored.
            if (SelectedTimeClockEvent != null)
            {
                SelectedTimeClockEvent.TimeClockEventTimeType = timeType;

                // Hours is re-raised so the bound hour field reads SelectedTimeClockEvent.Hours
                // again after the time type has changed.
                OnPropertyChanged("Hours");
            }
        }

        /// <summary>
        /// Command method for Opening the Timeclock calender.
        /// </summary>
        /// <param name="param">parameter on which event is triggered</param>
        private void OpenCalendar(object param)
        {
            // Without a selected clock there is no calendar to show.
            if (SelectedTimeClock != null)
            {
                // The dialog is prepared from its view key, and the selected clock is then
                // published as selected for this UIContext before the dialog opens.
                DialogHandle handle = PrepareDialog("HWQSCalendarViewKey");

                UIEventArgs args = new(UIContext, SelectedTimeClock);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);

                // IsCalendarOpen is true for as long as the dialog call runs and is set back to
                // false once it returns; the clock's name goes into the window title.
                IsCalendarOpen = true;
                ShowViewAsModalDialog(handle, languageManager.GetString(BelridorStringKey.WSI_TimeClockViewKey_Calendar_Window_Title, SelectedTimeClock.Name), false);
                IsCalendarOpen = false;
            }
        }

        /// <summary>
        /// Command method for setting to execute the timeclock on selected day.
        /// </summary>
        /// <param name="propertyName">week day</param>
        private void AddRemoveWeekDay(string? propertyName)
        {
            // Only exact WeekDays member names pass this check; any other text is ignored.
            if (Enum.IsDefined(typeof(WeekDays), propertyName!))
            {
                // The text is turned into its WeekDays member, and that one day is then added or
                // removed.
                var dayOfWeek = (WeekDays)Enum.Parse(typeof(WeekDays), propertyName!);
                bool isAssosiatedWithDayOfWeek = SelectedTimeClockEvent?.IsEventAssociatedWithDayOfWeek(dayOfWeek) ?? false;
                // Adding a day is always allowed, but removing one only when the event has more
                // than one assigned day. AssignedWeekdaysCount also counts WeekDays.None, so two
                // days give 3 and one is removed, one day gives 2 and the warning is shown and
                // nothing changes. With no selected event nothing happens.
                if (!isAssosiatedWithDayOfWeek || SelectedTimeClockEvent?.AssignedWeekdaysCount > 2)
                {
                    SelectedTimeClockEvent?.SetEventAssociationWithDayOfWeek(dayOfWeek, !isAssosiatedWithDayOfWeek);
                }
                else
                {
                    MessageDialogService.ShowWarning(languageManager.GetString(BelridorStringKey.WSI_TimeClockViewKey_WSI_TimeClockEvent_View_At_least_One_WeekDay_Must_Be_Selected));
                }
            }
        }

        /// <summary>
        /// Command method for Setting default Astronomical TimeType for selected timetype
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void SetDefaultAstronomicTimeType(object parameter)
        {
            // Only a FixedTime event switches, and it switches to BeforeSunrise; any other time
            // type stays as it is.
            if (SelectedTimeClockEvent?.TimeClockEventTimeType == BelridorTime.FixedTime)
            {
                SelectedTimeClockEvent.TimeClockEventTimeType = BelridorTime.BeforeSunrise;
            }
        }

        /// <summary>
        /// Command method for Copy Timeclock.
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void CopyTimeClock(object parameter)
        {
            // Same rule as for events: a clock that is being edited is not copied.
            if (parameter is TimeClockModelView timeClockModelView &&
                timeClockModelView.Mode == ModelViewModes.View)
            {
                Singleton<Clipboard>.Instance.SetData(timeClockModelView, UIContext);
                (PasteTimeClockCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
                RaisePropertyChangedEvent(nameof(CurrentCopiedObjectType));
            }
        }

        /// <summary>
        /// Command method for pasting Timeclock.
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void PasteTimeClock(object parameter)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null)
                {
                    if (Singleton<Clipboard>.Instance.CurrentClipboardObject is TimeClockModelView sourceTimeClock)
                    {
                        // The copy is made by the source clock's parent DomainModelView; the cast
                        // throws when that parent is of another type.
                        TimeClockModelView timeClockModelView = ((DomainModelView)sourceTimeClock.ParentModelView).PasteTimeClock(sourceTimeClock);
                        // The new clock gets change tracking for its weekly reusable routines, and
                        // each of its events loads its time type with LoadedFromDB set.
                        timeClockModelView.AddCollectionChangeForAllWeeklyReusableRoutine();
                        foreach (var timeClockEvent in timeClockModelView.TimeClockEventModelViewCollection)
                        {
                            timeClockEvent.LoadedFromDB = true;
                            timeClockEvent.LoadTimeClockEventTimeType(false);
                            timeClockEvent.LoadedFromDB = false;
                        }
                        // The pasted clock becomes selected, expanded and editable, just like a
                        // newly added one.
                        SelectedTimeClock = timeClockModelView;
                        timeClockModelView.IsExpanded[UIContext] = true;
                        timeClockModelView.Mode = ModelViewModes.Edit;
                        // The flag is cleared here and again in finally.
                        ProjectModelView.PasteCommandInProgress = false;
                    }
                    else if (Singleton<Clipboard>.Instance.CurrentClipboardObject is TimeClockEventModelView && CanExecutePasteTimeClockEvent(parameter))
                    {
                        TimeClockEventModelView? timeClockEventModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as TimeClockEventModelView;
                        if(timeClockEventModelView != null)
                        {
                            // An event on the clipboard is pasted only if
                            // CanExecutePasteTimeClockEvent allows it; passing it as a non-null
                            // parameter makes PasteTimeClockEvent paste into the selected clock
                            // instead of creating a new clock.
                            PasteTimeClockEvent(timeClockEventModelView);
                        }
                    }
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// Command method set to invoke when the blank space of the tree gets focus.
        /// </summary>
        /// <param name="parameter">parameter on which event is triggered</param>
        private void GotFocusOnTimeClockTreeBlankSpace(object parameter)
        {
            // The parameter's text must parse as a boolean, such as "True" or "False"; event paste
            // is then re-queried, since blank-space focus allows any copied event.
            isFocusInBlankSpace = bool.Parse(parameter.ToString() ?? "false");
            (PasteTimeClockEventCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// CanExecute method for Copying and Deleting Timeclock command
        /// </summary>
        /// <param name="sender">Instance of the class to which this method belongs</param>
        /// <returns>if can execute return true, otherwise returns false</returns>
        private bool CanExecuteCopyOrDeleteTimeClock(object sender)
        {
            // Shared by copy and delete: a selected clock is enough.
            return SelectedTimeClock != null;
        }

        /// <summary>
        /// Specific to paste command on Timeclock scope.
        /// </summary>
        /// <param name="sender">Instance of the class to which this method belongs</param>
        /// <returns></returns>
        private bool CanExecutePasteTimeClock(object sender)
        {
            // Needs a clock on the clipboard that was copied in this UIContext.
            if ((Singleton<Clipboard>.Instance.CurrentClipboardObject is TimeClockModelView) &&
                Singleton<Clipboard>.Instance.CurrentUIContext == UIContext)
            {
                return true;
            }

            return false;
        }

        private bool CanExecutePasteTimeClockWithKey(object sender)
        {
            // The keyboard variant accepts a clock or an event from this UIContext; in
            // PasteTimeClock the event case still has to pass CanExecutePasteTimeClockEvent.
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext &&
                (Singleton<Clipboard>.Instance.CurrentClipboardObject is TimeClockModelView ||
                Singleton<Clipboard>.Instance.CurrentClipboardObject is TimeClockEventModelView))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CanExecute method for Pasting command on Timeclock event
        /// </summary>
        /// <param name="sender">Instance of the class to which this method belongs</param>
        /// <returns>if can execute return true, otherwise returns false</returns>
        private bool CanExecutePasteTimeClockEvent(object sender)
        {
            bool isPasteEnabled = false;
            if ((Singleton<Clipboard>.Instance.CurrentUIContext == UIContext) &&
                 (Singleton<Clipboard>.Instance.CurrentClipboardObject is TimeClockEventModelView))
            {
                TimeClockEventModelView? clipboardTimeClockEventData = Singleton<Clipboard>.Instance.CurrentClipboardObject as TimeClockEventModelView;
                TimeClockModelView? parentTimeClockModelView = clipboardTimeClockEventData?.ParentModelView as TimeClockModelView;
                // With the focus on blank space any event copied in this context may be pasted,
                // whatever tab is active.
                if (isFocusInBlankSpace)
                {
                    isPasteEnabled = true;
                }
                else if (parentTimeClockModelView != null)
                {
                    // Membership is checked in the copied event's own clock: a weekly event pastes
                    // only on the weekly tab.
                    if (parentTimeClockModelView.WeeklyTimeClockEvents.Contains(clipboardTimeClockEventData))
                    {
                        if (IsWeekyTabSelected)
                        {
                            isPasteEnabled = true;
                        }
                    }
                    else
                    {
                        //Override Events can be copied only to Emergency timeclock type.
                        if (!IsWeekyTabSelected && SelectedTimeClock?.TimeClockType == TimeClockType.Emergency)
                        {
                            isPasteEnabled = true;
                        }
                    }
                }
            }
            // Stays false unless one of the cases above matched, which includes a copied event
            // with no parent clock.
            return isPasteEnabled;
        }

        /// <summary>
        /// Determines whether [can open where programmed window] [the specified parameter].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        protected override bool CanOpenWhereProgrammedWindow(object parameter)
        {
            // Needs a selected clock as well as the base conditions.
            return SelectedTimeClock != null && base.CanOpenWhereProgrammedWindow(parameter);
        }

        /// <summary>
        /// Opens the where programmed window.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected override void OpenWhereProgrammedWindow(object parameter)
        {
            if (SelectedTimeClock != null)
            {
                // Passes the selected clock to the base method instead of the command parameter.
                base.OpenWhereProgrammedWindow(SelectedTimeClock);
            }
        }

        /// <summary>
        /// Removes the date from exceptions/execution list of selected timeclock event.
        /// </summary>
        /// <param name="date">The date to be removed.</param>
        private void RemoveDate(string? date)
        {
            if (!string.IsNullOrEmpty(date))
            {
                // Text that DateTimeHelper can't parse is ignored.
                DateTime? parsedDate = DateTimeHelper.ParseString(date);
                if (parsedDate.HasValue)
                {
                    // The weekly tab removes the date from the exceptions of a by-day schedule,
                    // and any other tab removes it from the executions of a by-date schedule; when
                    // the schedule is of the other kind the cast gives null and nothing happens.
                    CustomDate removingCustomDate = CustomDate.FromDateTime(parsedDate);
                    if (IsWeekyTabSelected)
                    {
                        (SelectedTimeClockEvent?.TimeclockEventScheduleModelView as TimeclockEventScheduleByDayModelView)?.RemoveExceptionDates(removingCustomDate);
                    }
                    else
                    {
                        (SelectedTimeClockEvent?.TimeclockEventScheduleModelView as TimeclockEventScheduleByDateModelView)?.RemoveExecutionDates(removingCustomDate);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the dates list in selected timeclock event.
        /// </summary>
        /// <param name="selectedDates">List of selected dates.</param>
        private void UpdateDates(IEnumerable<DateTime>? selectedDates)
        {
            if (selectedDates != null)
            {
                // Each DateTime becomes a CustomDate, and the whole set is passed in one call: as
                // exception dates on the weekly tab, as execution dates otherwise, and ignored
                // when the schedule is of the other kind.
                List<CustomDate> selectedCustomDates = selectedDates.Select(d => CustomDate.FromDateTime(d)).ToList();
                if (IsWeekyTabSelected)
                {
                    (SelectedTimeClockEvent?.TimeclockEventScheduleModelView as TimeclockEventScheduleByDayModelView)?.UpdateExceptionDates(selectedCustomDates);
                }
                else
                {
                    (SelectedTimeClockEvent?.TimeclockEventScheduleModelView as TimeclockEventScheduleByDateModelView)?.UpdateExecutionDates(selectedCustomDates);
                }
            }
        }

        /// <summary>
        /// Edits recurring status
        /// </summary>
        /// <param name="timeclockEventScheduleModelView">timeclock event schedule</param>
        private void EditRecurringStatus(TimeclockEventScheduleModelView? timeclockEventScheduleModelView)
        {
            try
            {
                if (timeclockEventScheduleModelView is TimeclockEventScheduleByDayModelView exceptionEvents)
                {
                    // The warning dialog appears only when IsExceptionRecurring has no value; when
                    // it has one, the flag is flipped without asking.
                    if (exceptionEvents.IsExceptionRecurring.HasValue ||
                        MessageDialogService.ShowOkCancel(languageManager.GetString(BelridorStringKey.WSI_TimeClockViewKey_Recurring_Warning), CustomDialogIcons.Warning) == CustomDialogResults.OK)
                    {
                        exceptionEvents.IsExceptionRecurring = !exceptionEvents.IsExceptionRecurring;
                    }
                    else
                    {
                        // On cancel the unchanged value is announced again, so a bound toggle goes
                        // back to the stored state.
                        exceptionEvents.OnPropertyChanged(nameof(exceptionEvents.IsExceptionRecurring));
                    }
                }
                else if (timeclockEventScheduleModelView is TimeclockEventScheduleByDateModelView specificDateOccurrence)
                {
                    // The same rule for by-date schedules and their IsRecurring flag.
                    if (specificDateOccurrence.IsRecurring.HasValue ||
                        MessageDialogService.ShowOkCancel(languageManager.GetString(BelridorStringKey.WSI_TimeClockViewKey_Recurring_Warning), CustomDialogIcons.Warning) == CustomDialogResults.OK)
                    {
                        specificDateOccurrence.IsRecurring = !specificDateOccurrence.IsRecurring;
                    }
                    else
                    {
                        specificDateOccurrence.OnPropertyChanged(nameof(specificDateOccurrence.IsRecurring));
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // Validation errors raised while setting either flag are shown as an error dialog.
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Can Delete selected timeclock or not
        /// </summary>
        /// <param name="timeClockModelView">selected timeclock</param>
        /// <returns>whether that timeclock can be deleted or not</returns>
        private bool CanDeletedTimeClock(TimeClockModelView timeClockModelView)
        {
            bool canTimeClockDelete = true;

            // The last remaining clock in TimeClocks can't be deleted: an error is shown and no
            // confirmation is asked.
            if (TimeClocks != null && TimeClocks.Count == 1)
            {
                canTimeClockDelete = false;

                MessageDialogService.ShowError(languageManager.GetString(BelridorStringKey.WSI_TimeClockViewKey_TimeClock_Delete_Check_MenuItem_Header));
            }
            else
            {
                // Asks for confirmation with the clock's name: Yes allows the deletion, No refuses
                // it, and any other result keeps the initial true.
                CustomDialogResults dialogResult = MessageDialogService.ShowYesNo(languageManager.GetString(BelridorStringKey.USCC_ProjectViewKey_AreYouSure_DeleteItem_Message, timeClockModelView.Name), CustomDialogIcons.Question);

                switch (dialogResult)
                {
                    case CustomDialogResults.Yes:
                        canTimeClockDelete = true;
                        break;
                    case CustomDialogResults.No:
                        canTimeClockDelete = false;
                        break;
                }
            }

            return canTimeClockDelete;
        }

        /// <summary>
        /// Can Delete selected timeclock event or not
        /// </summary>
        /// <param name="timeClockEventModelView">selected timeclock</param>
        /// <returns>whether that timeclock event can be deleted or not</returns>
        private bool CanDeletedTimeClockEvent(TimeClockEventModelView timeClockEventModelView)
        {
            // Asks with the event's name; only No refuses, and Yes or any other dialog result
            // allows the deletion.
            CustomDialogResults dialogResult = MessageDialogService.ShowYesNo(languageManager.GetString(BelridorStringKey.WSI_TimeClockViewKey_Timeclock_Event_Delete, timeClockEventModelView.Name), CustomDialogIcons.Question);

            switch (dialogResult)
            {
                case CustomDialogResults.Yes:
                    return true;
                case CustomDialogResults.No:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Set timeclock view mode
        /// </summary>
        private void SetTimeClockInViewMode()
        {
            // Both branches end in SetOverrideEventInViewMode, so the cascade from clock to
            // override event to event always runs, and each level is switched only if it is being
            // edited.
            if (SelectedTimeClock != null && SelectedTimeClock.Mode == ModelViewModes.Edit)
            {
                SelectedTimeClock.Mode = ModelViewModes.View;
                SetOverrideEventInViewMode();
            }
            else
            {
                SetOverrideEventInViewMode();
            }
        }

        /// <summary>
        /// Set Override event view mode
        /// </summary>
        private void SetOverrideEventInViewMode()
        {
            if (SelectedOverrideEvent != null && SelectedOverrideEvent.Mode == ModelViewModes.Edit)
            {
                SelectedOverrideEvent.Mode = ModelViewModes.View;
                SetTimeClockEventInViewMode();
            }
            else
            {
                SetTimeClockEventInViewMode();
            }
        }

        /// <summary>
        /// Set Timeclokc event view mode
        /// </summary>
        private void SetTimeClockEventInViewMode()
        {
            if (SelectedTimeClockEvent != null && SelectedTimeClockEvent.Mode == ModelViewModes.Edit)
            {
                SelectedTimeClockEvent.Mode = ModelViewModes.View;
            }
        }

        /// <summary>
        /// to check if timeclock time types are filled
        /// </summary>
        private void FillTimeTypes()
        {
            // Loaded once; later calls keep the same collection, so bindings to TimeTypes stay
            // attached to it.
            if (timeTypes == null)
            {
                timeTypes = TimeSettingCommonFunctions.GetGroupedTimeTypes();
            }
        }

        /// <summary>
        /// Load timeclock event type
        /// </summary>
        /// <param name="forceReload">True if force to update TimeClockEvent, otherwise false.</param>
        private void LoadTimeClockEventTimeTypeForAllTimeClocks(bool forceReload)
        {            
            // A null TimeClocks means there is no domain model view, so nothing is loaded.
            if (TimeClocks != null)
            {
                FillTimeTypes();
                // Walks TimeClockModelViewCollectionWithoutVacationMode rather than TimeClocks,
                // visiting every event of each clock there.
                foreach (TimeClockModelView timeClockModelView in ProjectModelView.DomainModelView.TimeClockModelViewCollectionWithoutVacationMode)
                {
                    foreach (TimeClockEventModelView timeClockEventModelview in timeClockModelView.TimeClockEventModelViewCollection)
                    {
                        // Each load runs while LoadedFromDB is set, and the flag is cleared right
                        // after, so it is not left set on the event.
                        timeClockEventModelview.LoadedFromDB = true;
                        timeClockEventModelview.LoadTimeClockEventTimeType(forceReload);
                        timeClockEventModelview.LoadedFromDB = false;
                    }
                }
            }
        }

        private void HandleTweaksSynced(UICommunicationEventArgs data)
        {
            // Forces the reload for every event once the tweaks have been synced.
            LoadTimeClockEventTimeTypeForAllTimeClocks(true);
        }

        /// <summary>
        /// Gets the log object.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        private static ILogger<TimeClockTreeViewModel> Log { get { return BelridorLogging<TimeClockTreeViewModel>.Log; } }

        #endregion
    }
}
