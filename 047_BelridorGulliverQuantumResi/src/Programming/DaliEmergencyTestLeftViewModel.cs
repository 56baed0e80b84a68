/*
 * Backs the left-hand panel of the emergency-lighting test screen, where a test group or schedule
 * is picked, a schedule is edited, and execution dates are added, removed, checked for clashes,
 * generated or cleared. Group and schedule selection are linked: picking a schedule also selects
 * its parent group, and every selection change first returns the previous group and schedule to
 * View mode. When a schedule leaves Edit mode, UpdateTestSchedule compares its dates with every
 * other duration-test schedule in all groups. The bulk commands walk every group's schedules, and
 * generated default dates are computed once per schedule and cached in
 * scheduleToDefaultExecutionDateMap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DaliEmergencyTestLeftViewModel : ViewModelBase
    {
        /// <summary>
        /// The schedule count at which the view shows its empty-list text; the view compares
        /// the Count of its schedule lists to it (an int, so the comparison needs no conversion).
        /// </summary>
        public const int ZeroInteger = 0;

        private DaliEmergencyTestGroupModelView selectedDaliEmergencyTestGroup;
        private DaliEmergencyTestScheduleModelView selectedTestSchedule;
        private ObservableCollection<BelridorTime> timeTypes;
        /// <summary>
        /// Cache of generated default dates per schedule, filled by
        /// PopulateScheduleToDefaultExecutionDateMap and read by GetDefaultDates; entries are never
        /// removed, so a schedule keeps the same defaults for the lifetime of this view model.
        /// </summary>
        private Dictionary<DaliEmergencyTestScheduleModelView, List<CustomDate>> scheduleToDefaultExecutionDateMap = new Dictionary<DaliEmergencyTestScheduleModelView, List<CustomDate>>();


        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Routes group picks through the property setter so deselect and select events and
            // edit-mode resets happen the same way as for any other selection.
            SelectDaliEmergencyTestGroupCommand = new DelegateCommand<DaliEmergencyTestGroupModelView>(daliEmergencyTestGroup =>
            {
                SelectedDaliEmergencyTestGroup = daliEmergencyTestGroup;
            });

            EditTestScheduleCommand = new DelegateCommand<DaliEmergencyTestScheduleModelView>(EditTestSchedule);
            UpdateTestScheduleCommand = new DelegateCommand<DaliEmergencyTestScheduleModelView>(UpdateTestSchedule);
            RemoveDateCommand = new DelegateCommand<string>(RemoveDate);
            UpdateDatesCommand = new DelegateCommand<IEnumerable<DateTime>>(UpdateDates);
            EditRecurringStatusCommand = new DelegateCommand<TimeclockEventScheduleByDateModelView>(EditRecurringStatus);
            AutoGenerateSchedulesCommand = new DelegateCommand<object>(AutoGenerateSchedules);
            ClearSchedulesCommand = new DelegateCommand<object>(ClearSchedules);
        }
        #region Initialize Method

        public override void Initialize()
        {
            base.Initialize();
            // Keeps the group already selected in the shared collection if there is one, otherwise
            // the first group; with an empty collection the selection stays null.
            SelectedDaliEmergencyTestGroup = DaliEmergencyTestGroups.SelectedItem ?? DaliEmergencyTestGroups.FirstOrDefault();
        }
        #endregion
        #region Public Interface
        /// <summary>
        /// Reads the group collection from the project-wide singleton, so selections and date edits
        /// made here act on shared project data rather than a copy.
        /// </summary>
        public DaliEmergencyTestGroupModelViewCollection DaliEmergencyTestGroups => ProjectModelView.GetInstance.DomainModelView.DaliEmergencyTestGroupModelViewCollection;

        public ObservableCollection<BelridorTime> TimeTypes
        {
            get
            {
                // Built on first read only, so the sort and group descriptions in FillTimeTypes
                // are added to the default view once.
                if (timeTypes == null)
                {
                    FillTimeTypes();
                }
                return timeTypes;
            }
        }

        public DaliEmergencyTestGroupModelView SelectedDaliEmergencyTestGroup
        {
            get { return selectedDaliEmergencyTestGroup; }

            set
            {
                // Ends any edit on the outgoing group and schedule before switching, so an
                // unfinished schedule edit is closed rather than carried over to another group.
                if (value != selectedDaliEmergencyTestGroup)
                {
                    SetDaliEmergencyTestGroupInViewMode();
                    if (selectedDaliEmergencyTestGroup != null)
                    {
                        var uiEvent = new UIEventArgs(UIContext, selectedDaliEmergencyTestGroup);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiEvent);

                        // Clears the flag for this UI context only; other contexts keep their own
                        // selection state.
                        SelectedDaliEmergencyTestGroup.IsSelected[UIContext] = false;
                    }

                    selectedDaliEmergencyTestGroup = value;

                    if (selectedDaliEmergencyTestGroup != null)
                    {
                        // Mirrors the choice into the shared collection's SelectedItem, which
                        // Initialize reads to restore the selection.
                        DaliEmergencyTestGroups.SelectedItem = value;
                        SelectedDaliEmergencyTestGroup.IsSelected[UIContext] = true;

                        var uiEvent = new UIEventArgs(UIContext, selectedDaliEmergencyTestGroup);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEvent);
                    }
                }
            }
        }

        public DaliEmergencyTestScheduleModelView SelectedTestSchedule
        {
            get { return selectedTestSchedule; }

            set
            {
                if (value != selectedTestSchedule)
                {
                    // Leaving a schedule in Edit mode runs the duration-date clash check;
                    // SelectedTestSchedule still refers to the outgoing schedule here, so any
                    // dates removed by that check come off the schedule being left.
                    if (selectedTestSchedule != null && selectedTestSchedule.Mode == ModelViewModes.Edit)
                    {
                        UpdateTestSchedule(selectedTestSchedule);
                    }

                    if (selectedTestSchedule != null)
                    {
                        SelectedTestSchedule.IsSelected[UIContext] = false;
                    }

                    selectedTestSchedule = value;
                    RaisePropertyChangedEvent(nameof(SelectedTestSchedule));

                    if (SelectedTestSchedule != null)
                    {
                        SelectedTestSchedule.IsSelected[UIContext] = true;
                        // Selecting a schedule also selects its owning group; if that group
                        // differs from the current one, the group setter resets the schedule now
                        // held in SelectedTestSchedule to View mode.
                        SelectedDaliEmergencyTestGroup = SelectedTestSchedule.ParentModelView as DaliEmergencyTestGroupModelView;
                    }
                }
            }
        }

        /// <summary>
        /// Both accessors dereference SelectedTestSchedule, so a schedule must be selected before
        /// the view reads or writes this value.
        /// </summary>
        public int Minutes
        {
            get
            {
                return SelectedTestSchedule.Minutes;
            }
            set
            {
                try
                {
                    if (value != SelectedTestSchedule.Minutes)
                    {
                        SelectedTestSchedule.Minutes = value;
                    }
                }
                catch (PreValidationException)
                {
                    // Any validation failure from the schedule is replaced by the empty-field
                    // error, so the view always shows the same message whatever the schedule
                    // rejected.
                    throw new PreValidationException(I18NStringKey.Empty_Field_Validation_Error, 12);
                }
            }
        }

        public int Hours
        {
            get
            {
                return SelectedTestSchedule.Hours;
            }
            set
            {
                try
                {
                    if (value != SelectedTestSchedule.Hours)
                    {
                        SelectedTestSchedule.Hours = value;
                    }
                }
                catch (PreValidationException)
                {
                    // Hours reports validation failures the same way Minutes does, with the same
                    // message key and argument.
                    throw new PreValidationException(I18NStringKey.Empty_Field_Validation_Error, 12);
                }
            }
        }
        public ICommand EditRecurringStatusCommand { get; private set; }

        public ICommand SelectDaliEmergencyTestGroupCommand { get; private set; }

        public ICommand EditTestScheduleCommand { get; private set; }

        public ICommand UpdateTestScheduleCommand { get; private set; }

        public ICommand RemoveDateCommand { get; private set; }

        public ICommand UpdateDatesCommand { get; private set; }

        public ICommand AutoGenerateSchedulesCommand { get; private set; }

        public ICommand ClearSchedulesCommand { get; private set; }

        #endregion

        #region Private Interface
        private void EditTestSchedule(DaliEmergencyTestScheduleModelView testSchedule)
        {
            // Closes any group or schedule edit first, so only the schedule chosen here ends up in
            // Edit mode.
            SetDaliEmergencyTestGroupInViewMode();

            if (testSchedule != null)
            {
                SelectedTestSchedule = testSchedule;
                // Edit mode is set after selecting, because the selection can change the group and
                // the group setter sets the selected schedule back to View.
                testSchedule.Mode = ModelViewModes.Edit;
            }
        }

        private void UpdateTestSchedule(DaliEmergencyTestScheduleModelView testSchedule)
        {
            if (testSchedule != null)
            {
                // Returns the schedule to View mode before the clash check, so the same schedule
                // is not run through this method again while the check is under way.
                testSchedule.Mode = ModelViewModes.View;
                var messageToShow = string.Empty;

                var commonDates = new List<CustomDate>();
                // Only duration tests are checked for clashes; schedules of other test types leave
                // edit mode without any date comparison.
                if (testSchedule.TestType == DaliEmergencyTestType.Duration)
                {
                    IEnumerable<CustomDate> datesSelectedForTestSchedule = testSchedule.EventScheduleModelView.ExecutionDateList;
                    DaliEmergencyTestGroups.SelectMany(testGroup => testGroup.DaliEmergencyTestSchedules.Where(schedule => schedule.TestType == DaliEmergencyTestType.Duration && schedule != testSchedule)).ForEach(durationTestSchedule =>
                    {
                        // Dates match on day and month only, so 3 March in one year clashes with 3
                        // March in any other year; this lazy query is evaluated once by Any and
                        // again by ToLongDateString and AddRange.
                        var matchingDates = durationTestSchedule.EventScheduleModelView.ExecutionDateList.Where(customDate => datesSelectedForTestSchedule.Any(date => date.DayOfMonth == customDate.DayOfMonth && date.MonthOfYear == customDate.MonthOfYear));
                        if (matchingDates.Any())
                        {
                            // Builds one warning line per clashing schedule, naming its parent
                            // group and listing the shared dates, so several clashes appear in one
                            // dialog.
                            messageToShow = messageToShow + languageManager.GetString(I18NStringKey.DualStateDialogMeesage_DaliEmergencyExecutionDateExists, durationTestSchedule.ParentModelView.Name, string.Join(", ", CustomDate.ToLongDateString(matchingDates.ToList(), false)))+ " " + Environment.NewLine;
                            commonDates.AddRange(matchingDates);
                        }
                    });
                    // The dialog is shown only when some clash exists; unless it returns No, the
                    // clashing dates are removed.
                    if (commonDates.Any() && MessageDialogService.ShowDualStateMessageBox(messageToShow + Environment.NewLine + languageManager.GetString(I18NStringKey.DualStateDialogMessage_DaliEmergencyExecutionDateMessage), languageManager.GetString(I18NStringKey.No), languageManager.GetString(I18NStringKey.Keep), languageManager.GetString(I18NStringKey.Warning), CustomDialogIcons.WarningOrError) != DualStateDialogResult.Button2)
                    {
                        // ToHashSet drops repeated dates before removal, since the same date can
                        // be collected once for each schedule it clashes with; the removal acts on
                        // SelectedTestSchedule rather than on the testSchedule argument.
                        commonDates.ToHashSet().ForEach(date =>
                        {
                            SelectedTestSchedule.EventScheduleModelView.RemoveExecutionDates(date);
                        });
                    }
                }
               
            }
        }

        private void RemoveDate(string date)
        {
            if (!string.IsNullOrEmpty(date))
            {
                // The date arrives as display text from the view; a null or empty string, or one
                // that parses to null, removes nothing.
                var dtDate = DateTimeHelper.ParseString(date);

                if (dtDate != null)
                {
                    var customDate = CustomDate.FromDateTime(dtDate);
                    SelectedTestSchedule.EventScheduleModelView.RemoveExecutionDates(customDate);
                }
            }
        }

        private void UpdateDates(IEnumerable<DateTime> selectedDates)
        {
            if (selectedDates != null)
            {
                // Converts the picker's DateTime values to CustomDate and passes the whole list in
                // one call; a null sequence is ignored, but an empty one is still passed on.
                var customDates = selectedDates.Select(date => CustomDate.FromDateTime(date)).ToList();
                SelectedTestSchedule.EventScheduleModelView.UpdateExecutionDates(customDates);
            }
        }

        private void EditRecurringStatus(TimeclockEventScheduleByDateModelView eventScheduleModelView)
        {
            try
            {
                // When IsRecurring already holds a value it is flipped without asking; when it is
                // null, the user must confirm with Ok before the change is applied.
                if (eventScheduleModelView.IsRecurring != null || MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.MsgBx_Text_TC_RecurringCheckbox), CustomDialogIcons.WarningOrError, null) == CustomDialogResults.OK)
                {
                    eventScheduleModelView.IsRecurring = !eventScheduleModelView.IsRecurring;
                }
                else
                {
                    // On cancel, re-raising the change notification makes bound controls read
                    // IsRecurring again, so a checkbox the user clicked goes back to the stored
                    // value.
                    eventScheduleModelView.OnPropertyChanged(nameof(eventScheduleModelView.IsRecurring));
                }
            }
            catch (PreValidationException ex)
            {
                // Validation errors raised while setting IsRecurring are shown as an error dialog
                // rather than propagated to the command caller.
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void AutoGenerateSchedules(object obj)
        {
            // Confirmation is requested only when some schedule already has dates to lose; with no
            // dates anywhere, defaults are generated straight away.
            if (IsExecutionDatesPresent())
            {
                if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ClearAndGenerateDefaultExecutionDatesConfirmationMessage), CustomDialogIcons.WarningOrError, languageManager.GetString(I18NStringKey.No), true) == CustomDialogResults.Yes)
                {
                    ClearAndUpdateDefaultExecutionDates();
                }
            }
            else
            {
                ClearAndUpdateDefaultExecutionDates();
            }
        }

        private void ClearSchedules(object obj)
        {
            // With no dates anywhere, no dialog is shown and nothing happens; otherwise every
            // schedule in every group is cleared after a Yes.
            if (IsExecutionDatesPresent() && MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ClearAllExecutionDatesForDaliEmergencyGenerateScheduleConfirmationMessage), CustomDialogIcons.WarningOrError, languageManager.GetString(I18NStringKey.No), true) == CustomDialogResults.Yes)
            {
                DaliEmergencyTestGroups.ForEach(testGroup =>
                {
                    testGroup.DaliEmergencyTestSchedules.ForEach(testSchedule =>
                    {
                        testSchedule.EventScheduleModelView.ClearAllDates();
                    });
                });
            }
        }

        private bool IsExecutionDatesPresent()
        {
            // True as soon as any schedule in any group has at least one execution date; false for
            // no groups or no schedules.
            return DaliEmergencyTestGroups.Any(group => group.DaliEmergencyTestSchedules.Any(schedule => schedule.EventScheduleModelView.ExecutionDateList.Any()));
        }

        private void ClearAndUpdateDefaultExecutionDates()
        {
            DaliEmergencyTestGroups.ForEach(testGroup =>
            {
                testGroup.DaliEmergencyTestSchedules.ForEach(schedule =>
                {
                    // Existing dates are cleared first, so each schedule ends up with exactly its
                    // default dates rather than defaults merged with old ones; recurrence is then
                    // switched on.
                    schedule.EventScheduleModelView.ClearAllDates();
                    schedule.EventScheduleModelView.UpdateExecutionDates(GetDefaultDates(schedule));
                    schedule.EventScheduleModelView.IsRecurring = true;
                });
            });
        }

        private IEnumerable<CustomDate> GetDefaultDates(DaliEmergencyTestScheduleModelView testSchedule)
        {
            // A single missing schedule triggers a rebuild that walks all groups and adds an entry
            // for every schedule it finds.
            if (!scheduleToDefaultExecutionDateMap.ContainsKey(testSchedule))
            {
                PopulateScheduleToDefaultExecutionDateMap();
            }

            return scheduleToDefaultExecutionDateMap[testSchedule];
        }

        private void FillTimeTypes()
        {
            if (timeTypes == null)
            {
                // Sorting by Order and grouping by TimeStandard are applied to the collection's
                // default view, which is the view WPF controls bound to this collection use.
                timeTypes = new ObservableCollection<BelridorTime>(BelridorTime.GetTimeValuesForDaliEmergencyTimeClocks());
                var dataView = CollectionViewSource.GetDefaultView(timeTypes);
                dataView.SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
                dataView.GroupDescriptions.Add(new PropertyGroupDescription("TimeStandard"));
            }
        }

        private void SetDaliEmergencyTestGroupInViewMode()
        {
            // Reads the backing field so the outgoing group is reset even while the setter is in
            // the middle of switching to a new one.
            if (selectedDaliEmergencyTestGroup != null && selectedDaliEmergencyTestGroup.Mode == ModelViewModes.Edit)
            {
                selectedDaliEmergencyTestGroup.Mode = ModelViewModes.View;
            }

            SetDaliEmergencyTestScheduleInViewMode();
        }

        private void SetDaliEmergencyTestScheduleInViewMode()
        {
            if (SelectedTestSchedule != null && SelectedTestSchedule.Mode == ModelViewModes.Edit)
            {
                SelectedTestSchedule.Mode = ModelViewModes.View;
            }
        }

        private void PopulateScheduleToDefaultExecutionDateMap()
        {
            // The default dates are all built in the year held in currentYear; the year stored in
            // each CustomDate does not matter to the clash check, which compares day and month
            // only.
            var currentYear = 2021;
            var fromDate = new DateTime(currentYear, 1, 1);
            var toDate = new DateTime(currentYear,12,31);
            // Duration tests start on 1 December of that year, and other tests start on 1 January.
            var fromDurationDate = new DateTime(currentYear, 12, 1);

            DaliEmergencyTestGroups.ForEach(testGroup =>
                 {
                     testGroup.DaliEmergencyTestSchedules.ForEach(testSchedule =>
                     {
                         var customDates = new List<CustomDate>();

                         // Each duration schedule gets one date, and each later one moves two days
                         // on: the first gets 1 December, the second 3 December, the third 5
                         // December.
                         if (testSchedule.TestType == DaliEmergencyTestType.Duration)
                         {
                             customDates.Add(CustomDate.FromDateTime(fromDurationDate));
                             fromDurationDate = fromDurationDate.AddDays(2);
                         }
                         else
                         {
                             // Each other schedule gets a weekly series from its start date to 31
                             // December: a start of 1 January gives 1, 8, 15 January and so on, 53
                             // dates up to 31 December.
                             var date = fromDate;
                             do
                             {
                                 customDates.Add(CustomDate.FromDateTime(date));
                                 date = date.AddDays(7);
                             } while (date <= toDate);

                             // The next non-duration schedule starts one day later, so the second
                             // gets 2, 9, 16 January and so on, which keeps weekly tests of
                             // different schedules on different weekdays.
                             fromDate = fromDate.AddDays(1);
                         }

                         // Add keys the list by schedule object, so the same schedule can be added
                         // to the map only once.
                         scheduleToDefaultExecutionDateMap.Add(testSchedule, customDates);
                     });
                 });
        }

        #endregion
    }
}
