/*
 * Keeps an editable copy of an ITimeProvider's time type and minute offset and exposes it to the
 * view as Hours, Minutes, TimeString and a FixedTime object. Edits made through TimeType, Hours,
 * Minutes or the FixedTime callback all flow into UpdateAndSetLocalTimeProperties, which sets
 * TimeOffSet and raises change notifications. When the provider is a DayNightSettings whose stored
 * value differs, SetTimePropertiesCommand saves the offset and type back to it together. Change
 * events from the provider reload the local copy without saving. A validation failure on save
 * shows the message and reloads, and a deleted provider triggers Dispose, which unsubscribes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// View Model for Handling Time Settings
    /// </summary>
    public class TimeSetupViewModel : NotifiableDependencyObjectBase, IDisposable
    {
        /// <summary>
        /// Largest offset in minutes (60 * 12 = 720); TimeType wraps offsets with it and treats an
        /// offset of exactly this value like zero.
        /// </summary>
        private const int MaxOffset = 60 * 12;
        /// <summary>
        /// Upper bound the Hours setter accepts for offset types; the fixed type accepts up to 24
        /// instead.
        /// </summary>
        private const int HoursInHalfDay = 12;

        /// <summary>
        /// Set only in the constructor, which subscribes to its PropertyChanged; Dispose
        /// unsubscribes.
        /// </summary>
        private readonly ITimeProvider timeProvider;
        /// <summary>
        /// Built once by FillTimeTypes; the combo box binds to it through TimeTypes.
        /// </summary>
        private ICollection<BelridorTime> timeTypes;
        private BelridorTime timeType;
        /// <summary>
        /// Default collection view over timeTypes, which is the view a bound ItemsControl displays,
        /// so the sorting and grouping set on it shape the drop-down.
        /// </summary>
        private ICollectionView timeTypesCollectionView;
        /// <summary>
        /// Signed offset in minutes; for the fixed type it also carries the clock value, since
        /// FixedTime is built from it and its callback writes back into it.
        /// </summary>
        private int timeOffset;
        /// <summary>
        /// Guards Dispose so the handler is detached only once.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// The fixed time.
        /// </summary>
        private FixedTime fixedTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeSetupViewModel" /> class.
        /// </summary>
        /// <param name="timeProvider">The time provider.</param>
        public TimeSetupViewModel(ITimeProvider timeProvider)
        {
            // With a null provider no list, type, offset or subscription is set up; only the
            // commands are created.
            if (timeProvider != null)
            {
                this.timeProvider = timeProvider;
                this.timeProvider.PropertyChanged += TimeProvider_PropertyChanged;
                this.FillTimeTypes();
                // Copies the provider's offset and type straight into the fields, so construction
                // never writes back to the provider.
                this.SetLocalTimeProperties(timeProvider);
            }

            // Created in every case, because the TimeOffSet and TimeType setters execute
            // SetTimePropertiesCommand and it must exist before any edit.
            this.SelectedTimeTypeChangedCommand =
                new DelegateCommand<BelridorTime>(this.SelectedTimeTypeChanged);
            this.SetTimePropertiesCommand = new DelegateCommand<object>(this.SetTimeProvidersProperties);
            this.ChangeTimeStandardCommand = new DelegateCommand<TimeStandard>(this.ChangeTimeStandard);
        }

        /// <summary>
        /// Gets or sets the time offset.
        /// </summary>
        /// <value>
        /// The time offset.
        /// </value>
        public int TimeOffSet
        {
            get
            {
                return this.timeOffset;
            }

            set
            {
                // Equal values are ignored, so re-entering the same offset never triggers a save.
                if (value != this.timeOffset)
                {
                    this.timeOffset = value;
                    // Only a DayNightSettings provider is saved automatically, and only when its
                    // stored offset differs; for other providers the new offset stays local. No
                    // notification is raised here, which is why callers use
                    // UpdateAndSetLocalTimeProperties.
                    var dayNightSettings = this.TimeProvider as DayNightSettings;
                    if (dayNightSettings != null && dayNightSettings.TimeOffset != this.timeOffset)
                    {
                        this.SetTimePropertiesCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the time provider.
        /// </summary>
        /// <value>
        /// The time provider.
        /// </value>
        public ITimeProvider TimeProvider
        {
            get
            {
                return this.timeProvider;
            }
        }

        /// <summary>
        /// Gets or sets the selected time type changed command.
        /// </summary>
        /// <value>
        /// The selected time type changed command.
        /// </value>
        public ICommand SelectedTimeTypeChangedCommand { get; set; }

        /// <summary>
        /// Gets or sets the set time properties command.
        /// </summary>
        /// <value>
        /// The set time properties command.
        /// </value>
        public ICommand SetTimePropertiesCommand { get; set; }

        /// <summary>
        /// Gets or sets the change time standard command.
        /// </summary>
        /// <value>
        /// The change time standard command.
        /// </value>
        public ICommand ChangeTimeStandardCommand { get; set; }

        /// <summary>
        /// Gets the time types.
        /// </summary>
        /// <value>
        /// The time types.
        /// </value>
        public ICollection<BelridorTime> TimeTypes
        {
            get
            {
                if (this.timeTypes == null)
                {
                    this.FillTimeTypes();
                }

                return this.timeTypes;
            }
        }

        /// <summary>
        /// Gets or sets the fixed time.
        /// </summary>
        /// <value>
        /// The fixed time.
        /// </value>
        public FixedTime FixedTime
        {
            get
            {
                return this.fixedTime;
            }

            set
            {
                this.fixedTime = value;
                this.OnPropertyChanged(nameof(this.FixedTime));
            }
        }

        /// <summary>
        /// Gets or sets the hours.
        /// </summary>
        /// <value>
        /// The hours.
        /// </value>
        public int Hours
        {
            get
            {
                // Integer division truncates toward zero, so an offset of 150 gives 2 and -90
                // gives -1.
                int hour = this.timeOffset / 60;

                if (this.TimeType == BelridorTime.FixedTime)
                {
                    // For the fixed type the hour comes from the FixedTime object rather than from
                    // the offset.
                    hour = this.FixedTime.Hours;
                }

                return hour;
            }
            set
            {
                int newTime = value;

                // Fixed times accept hours up to 24, offset types up to 12; values above the limit
                // are dropped and no notification is raised.
                if ((this.TimeType == BelridorTime.FixedTime) && newTime <= 24)
                {
                    this.FixedTime.Hours = newTime;
                }
                else if ((this.TimeType != BelridorTime.FixedTime) && newTime <= HoursInHalfDay)
                {
                    // Keeps the current minutes: with an offset of 90 (1:30), entering 3 gives 3 *
                    // 60 + 30 = 210.
                    int newOffSet = (newTime * 60) + this.Minutes;
                    this.UpdateAndSetLocalTimeProperties(newOffSet);
                }
            }
        }

        /// <summary>
        /// Gets or sets the minutes.
        /// </summary>
        /// <value>
        /// The minutes.
        /// </value>
        public int Minutes
        {
            get
            {
                // The remainder keeps the offset's sign: 150 gives 30, -90 gives -30.
                return this.timeOffset % 60;
            }
            set
            {
                // Values outside 0 to 59 are ignored and no notification is raised.
                if (value >= 0 && value < 60)
                {
                    int newTime = value;
                    int currentTime = this.Minutes;

                    // Swaps the old minute part for the new one: with offset 150 (2:30), entering
                    // 15 gives 150 + 15 - 30 = 135, which reads as 2:15.
                    this.UpdateAndSetLocalTimeProperties(this.timeOffset - currentTime + (this.timeOffset < 0 ? -newTime : newTime));
                }
            }
        }

        /// <summary>
        /// Gets the time string.
        /// </summary>
        /// <value>
        /// The time string.
        /// </value>
        public string TimeString
        {
            get
            {
                // Only the fixed type's text includes an AM/PM designator, taken from FixedTime.
                if (this.TimeType == BelridorTime.FixedTime)
                {
                    return this.TimeType.GetTimeString(this.Hours, this.Minutes, this.FixedTime.AMPM);
                }
                else
                {
                    return this.TimeType.GetTimeString(this.Hours, this.Minutes, null);
                }
            }
        }

        /// <summary>
        /// Gets or sets the time type.
        /// </summary>
        /// <value>
        /// The time type.
        /// </value>
        public BelridorTime TimeType
        {
            get
            {
                return this.timeType;
            }

            set
            {
                // Null and unchanged selections are ignored, so re-selecting the current type
                // keeps the offset.
                if (this.timeType != value && value != null)
                {
                    // The field is set before the switch, so any save triggered by the offset
                    // update below already carries the new type.
                    this.timeType = value;
                    switch (value.Id)
                    {
                        // Id 0 is the case that builds a FixedTime editor. The provider's standard
                        // is switched first, and ChangeTimeStandard reloads offset and type from
                        // the provider when the standard really changes, so the FixedTime is built
                        // from that reloaded offset.
                        case 0:
                            this.ChangeTimeStandard(TimeStandard.FixedTime);
                            this.FixedTime = new FixedTime(this.timeOffset, (x) => this.UpdateAndSetLocalTimeProperties(x));
                            break;
                        // Ids 2 and 5 reset the offset to 0 and drop the fixed-time editor.
                        case 2:
                        case 5:
                            this.UpdateAndSetLocalTimeProperties(0);
                            this.FixedTime = null;
                            break;
                        // Ids 1, 3, 4 and 6 keep an offset under 12 hours in size. An offset of 0
                        // or 720 becomes 60, and 800 becomes 800 % 720 = 80.
                        case 1:
                        case 3:
                        case 4:
                        case 6:
                            this.UpdateAndSetLocalTimeProperties((this.timeOffset == 0 || this.timeOffset == MaxOffset)
                                ? 60 : this.timeOffset % MaxOffset);
                            this.FixedTime = null;
                            break;
                    }

                    // Saves when the provider still holds a different type, which covers the case
                    // where the offset did not change and so triggered no save above.
                    var dayNightSettings = this.TimeProvider as DayNightSettings;
                    if (dayNightSettings != null && dayNightSettings.TimeType != this.timeType)
                    {
                        this.SetTimePropertiesCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Selecteds the time type changed.
        /// </summary>
        /// <param name="timeType">Type of the time.</param>
        private void SelectedTimeTypeChanged(BelridorTime timeType)
        {
            // Command handler for the combo selection; all of the work happens in the TimeType
            // setter.
            this.TimeType = timeType;
        }

        /// <summary>
        /// Changes the time standard.
        /// </summary>
        /// <param name="timeClockEventType">Type of the time clock event.</param>
        private void ChangeTimeStandard(TimeStandard timeClockEventType)
        {
            // Nothing happens when the provider already uses the requested standard.
            if (this.timeProvider.TimeType.TimeStandard != timeClockEventType)
            {
                this.timeProvider.ChangeTimeStandard(timeClockEventType);
                // Reloads type and offset from the provider after the change and refreshes the
                // bindings, replacing any local value set just before.
                this.SetLocalTimeProperties(this.timeProvider);
                this.UpdateLocalProperties();
            }
        }

        // Display time type properties, time string
        private void UpdateLocalProperties()
        {
            // Raised together because Hours, Minutes and TimeString all derive from the same
            // offset, type and FixedTime.
            this.OnPropertyChanged(nameof(this.Hours));
            this.OnPropertyChanged(nameof(this.Minutes));
            this.OnPropertyChanged("AMPM");
            this.OnPropertyChanged(nameof(this.TimeString));
            this.OnPropertyChanged(nameof(this.TimeType));
        }
        private void UpdateAndSetLocalTimeProperties(int offset)
        {
            // Goes through the TimeOffSet setter so the save rule applies, then refreshes the view
            // even when the offset did not change.
            this.TimeOffSet = offset;
            this.UpdateLocalProperties();
        }

        // Save time
        private void SetTimeProvidersProperties(object parameter)
        {
            try
            {
                // Pushes the local offset and type to the provider in one call; the command
                // parameter is not used.
                this.timeProvider.SetTimeProperties(this.timeOffset, this.TimeType);
            }
            catch (PreValidationException ex)
            {
                // On a validation failure the message is shown and the local copy is reloaded from
                // the provider, so the view returns to the last accepted value. Other exceptions
                // propagate.
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                this.SetLocalTimeProperties(this.timeProvider);
                this.UpdateLocalProperties();
            }
        }

        private void SetLocalTimeProperties(ITimeProvider timeProvider)
        {
            // Writes the fields directly, bypassing the TimeOffSet and TimeType setters, so a
            // reload never triggers a save.
            this.timeOffset = timeProvider.TimeOffset;
            this.timeType = timeProvider.TimeType;

            if (this.timeType == BelridorTime.FixedTime)
            {
                // The callback routes values from FixedTime through
                // UpdateAndSetLocalTimeProperties, so they are saved and shown like any other
                // edit.
                this.FixedTime = new FixedTime(this.timeOffset, (x) => this.UpdateAndSetLocalTimeProperties(x));
            }
            else
            {
                // Setting null raises FixedTime's change, which in TimeSetupView hides the
                // fixed-time editor and shows the offset boxes.
                this.FixedTime = null;
            }
        }

        // Populates the time type drop down list
        protected virtual void FillTimeTypes()
        {
            // Runs once; later calls keep the first list even if the provider's supported types
            // change.
            if (this.timeTypes == null)
            {
                this.timeTypes = this.timeProvider.GetSupportedTimeTypes().ToList();
                // Sorting by Order and grouping by TimeStandard on this view set the drop-down's
                // item order and the bold group headers in the XAML.
                this.timeTypesCollectionView = CollectionViewSource.GetDefaultView(this.timeTypes);
                this.timeTypesCollectionView.SortDescriptions.Clear();
                this.timeTypesCollectionView.GroupDescriptions.Clear();
                this.timeTypesCollectionView.SortDescriptions.Add(new SortDescription(nameof(BelridorTime.Order), ListSortDirection.Ascending));
                this.timeTypesCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(BelridorTime.TimeStandard)));
            }
        }

        // Listens to property changed events to keep in sync
        private void TimeProvider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Type or offset changes made elsewhere reload the local copy without saving.
            if (e.PropertyName == nameof(ITimeProvider.TimeType) || e.PropertyName == nameof(ITimeProvider.TimeOffset))
            {
                this.SetLocalTimeProperties((ITimeProvider)sender);
                this.UpdateLocalProperties();
            }
            else if (e.PropertyName == nameof(DomainObjectBase.IsDeleted))
            {
                // A deleted provider makes the view model unsubscribe, after which it no longer
                // follows the provider.
                this.Dispose();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting
        /// unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            // Repeated Dispose calls do nothing.
            if (!this.isDisposed)
            {
                if (isDisposing)
                {
                    if (this.timeProvider != null)
                    {
                        // Detaching the handler stops the provider from holding a reference to
                        // this view model through its event.
                        this.timeProvider.PropertyChanged -= TimeProvider_PropertyChanged;
                    }
                }

                this.isDisposed = true;
            }
        }
    }
}
