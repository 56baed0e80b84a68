/*
 * Backs a popup that lists every time clock event, grouped by owning clock and event kind, beside
 * a year that can be stepped within the years DateTime can hold. An ObjectSelectedEvent for the
 * TimeClockEventOccurence context drops the cached event list, which is rebuilt on its next read
 * from the current project. The selection then becomes the sent event if it is in the list,
 * otherwise the first entry, otherwise null. Selecting an event sets its IsSelected flag for this
 * view's UI context and clears the flag on the previous selection. The static brushes supply
 * calendar day backgrounds.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TimeClockEventOccurenceViewModel : ViewModelBase
    {
        #region Member varaibles

        /// <summary>
        /// Cached grouped list. Null means TimeClockEventsWithGroup rebuilds it on the next read,
        /// and SetSelectedTimeClock resets it to null for that reason.
        /// </summary>
        private List<GroupedComboBoxItemType<TimeClockEventModelView, string>>
               timeClockEventsWithGroup;

        private TimeClockEventModelView
            selectedTimeClockEvent;

        /// <summary>
        /// Taken once, when the view model is constructed.
        /// </summary>
        private int currentYear = DateTime.Now.Year;

        #endregion

        #region Overriden Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The can-execute checks stop the buttons at DateTime.MinValue.Year and
            // DateTime.MaxValue.Year, so stepping never reaches the out-of-range branch of the
            // Year setter.
            this.IncreaseYearCommand = new DelegateCommand<object>(this.IncreaseYear, this.CanIncreaseYear);
            this.DecreaseYearCommand = new DelegateCommand<object>(this.DecreaseYear, this.CanDecreaseYear);
            this.CloseWindowCommand = new DelegateCommand<object>(this.CloseWindow);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter limits handling to selections raised for this popup's context, so
            // selections in other views never rebuild this list.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.SetSelectedTimeClock,
                                                                        eventargs => eventargs.UIContext == QuantumResiUIContext.TimeClockEventOccurence);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks every time clock except vacation-mode ones, adding each clock's weekly events and
        /// then its override events. The list therefore runs clock by clock, weekly before
        /// override, and the first entry is the fallback selection.
        /// </summary>
        private List<GroupedComboBoxItemType<TimeClockEventModelView, string>> GetTimeClockEventsWithGroup()
        {
            var timeClockEventsWithGroup = new List<GroupedComboBoxItemType<TimeClockEventModelView, string>>();
            foreach (var timeClock in ProjectModelView.GetInstance.DomainModelView.TimeClockModelViewCollectionWithoutVacationMode)
            {
                foreach (var eachWeeklyEvent in timeClock.WeeklyTimeClockEvents)
                {
                    timeClockEventsWithGroup.Add(new GroupedComboBoxItemType<TimeClockEventModelView, string>(eachWeeklyEvent, this.GetGroupNameOfTimeClockEvent(eachWeeklyEvent)));
                }

                foreach (var eachOverrideEvent in timeClock.OverrideTimeClockEvents)
                {
                    timeClockEventsWithGroup.Add(new GroupedComboBoxItemType<TimeClockEventModelView, string>(eachOverrideEvent, this.GetGroupNameOfTimeClockEvent(eachOverrideEvent)));
                }
            }
            return timeClockEventsWithGroup;
        }

        #endregion

        #region Public  Properties

        public List<GroupedComboBoxItemType<TimeClockEventModelView, string>> TimeClockEventsWithGroup
        {
            get
            {
                // A new list instance gets its own default collection view, so the group
                // description has to be applied again on every rebuild. Clearing first prevents a
                // second, duplicate grouping level.
                if (this.timeClockEventsWithGroup == null)
                {
                    this.timeClockEventsWithGroup = this.GetTimeClockEventsWithGroup();
                    var cVs = CollectionViewSource.GetDefaultView(this.timeClockEventsWithGroup);
                    cVs.GroupDescriptions.Clear();
                    cVs.GroupDescriptions.Add(new PropertyGroupDescription("ItemHeader"));
                }

                return this.timeClockEventsWithGroup;
            }
        }

        public int Year
        {
            get
            {
                return this.currentYear;
            }

            set
            {
                if (this.currentYear != value)
                {
                    // A rejected value is not stored, but a change notification is still raised
                    // asynchronously at Render priority. Bindings then re-read the unchanged year,
                    // for example restoring 2024 after 10000 was typed.
                    if ((value >= DateTime.MinValue.Year) && (value <= DateTime.MaxValue.Year))
                    {
                        this.currentYear = value;
                        this.RaisePropertyChangedEvent("Year");
                    }
                    else
                    {
                        this.RaisePropertyChangedEventAsync("Year", DispatcherPriority.Render);
                    }
                }
            }
        }

        public TimeClockEventModelView SelectedTimeClockEvent
        {
            get
            {
                return this.selectedTimeClockEvent;
            }

            set
            {
                if (this.selectedTimeClockEvent != value)
                {
                    // IsSelected is indexed by UI context, so the flag only affects this view. The
                    // old event is cleared before the field changes, so at most one event is
                    // flagged in this context.
                    if (this.selectedTimeClockEvent != null)
                    {
                        this.SelectedTimeClockEvent.IsSelected[UIContext] = false;
                    }
                    this.selectedTimeClockEvent = value;
                    if (this.selectedTimeClockEvent != null)
                    {
                        this.selectedTimeClockEvent.IsSelected[UIContext] = true;
                    }
                    this.OnPropertyChanged("SelectedTimeClockEvent");
                }
            }
        }

        /// <summary>
        /// Looked up from application resources on every read. FindResource throws if the key is
        /// missing, and the as cast yields null if the resource is not a SolidColorBrush.
        /// </summary>
        public static Brush DefaultBackground
        {
            get
            {
                return System.Windows.Application.Current.FindResource("CalenderDayBackgroundBrush") as SolidColorBrush; ;
            }
        }

        public static Brush RepeatEventBackground
        {
            get { return Brushes.MediumAquamarine; }
        }

        public static Brush NonRepeatEventBackground
        {
            get { return Brushes.LightGreen; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For a Default clock named Hall, a weekly event gets "Hall &gt; " followed by the
        /// localized weekly label. Events on other clock types, and a null event, get an empty
        /// string.
        /// </summary>
        private string GetGroupNameOfTimeClockEvent(TimeClockEventModelView timeClockEvent)
        {
            var groupName = string.Empty;

            if (timeClockEvent != null)
            {
                var timeClock = timeClockEvent.ParentModelView as TimeClockModelView;

                if (timeClock.TimeClockType == TimeClockType.Default)
                {
                    if (timeClockEvent.IsWeeklyEvent)
                    {
                        groupName = string.Format(
                            "{0} > {1}",
                            timeClock.Name,
                            languageManager.GetString(I18NStringKey.WeeklyTimeClockEvent));
                    }
                    else
                    {
                        groupName = string.Format(
                            "{0} > {1}",
                            timeClock.Name,
                            languageManager.GetString(I18NStringKey.OverrideTimeClockEvent));
                    }
                }
            }

            return groupName;
        }

        #endregion

        #region Commands

        public ICommand IncreaseYearCommand { get; private set; }
        public ICommand DecreaseYearCommand { get; private set; }
        public ICommand CloseWindowCommand { get; private set; }

        private void IncreaseYear(object parameter)
        {
            this.Year++;
        }

        private bool CanIncreaseYear(object parameter)
        {
            // An equality test is enough because the Year setter never stores a value above
            // DateTime.MaxValue.Year.
            var canIncreaseDay = true;
            if (this.Year == DateTime.MaxValue.Year)
            {
                canIncreaseDay = false;
            }

            return canIncreaseDay;
        }

        private bool CanDecreaseYear(object parameter)
        {
            var canDecreaseDay = true;
            if (this.Year == DateTime.MinValue.Year)
            {
                return false;
            }

            return canDecreaseDay;
        }

        private void DecreaseYear(object parameter)
        {
            this.Year--;
        }

        private void CloseWindow(object parameter)
        {
            // The popup is closed by view name, so this string must match the name the view was
            // opened under.
            this.ClosePopupView("TimeClockEventOccurenceView");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The order matters: the cache is reset and announced first, so the reads below rebuild
        /// the list from the current project before the selection is chosen. A null payload, or an
        /// event not in the list such as one on a vacation-mode clock, falls back to the first
        /// entry.
        /// </summary>
        private void SetSelectedTimeClock(UIEventArgs args)
        {
            this.timeClockEventsWithGroup = null;
            this.OnPropertyChanged("TimeClockEventsWithGroup");

            var timeClockEvent = args.Data as TimeClockEventModelView;

            if (TimeClockEventsWithGroup.Count > 0)
            {
                if (timeClockEvent != null && TimeClockEventsWithGroup.FirstOrDefault(x => x.ItemValue == timeClockEvent) != null)
                {
                    this.SelectedTimeClockEvent = timeClockEvent;
                }
                else
                {
                    this.SelectedTimeClockEvent = TimeClockEventsWithGroup.ElementAt(0).ItemValue;
                }
            }
            else
            {
                this.SelectedTimeClockEvent = null;
            }
        }

        #endregion
    }
}
