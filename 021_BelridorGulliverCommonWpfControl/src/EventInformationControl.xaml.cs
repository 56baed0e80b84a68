/*
 * Edits a time clock event: the setter of TimeClockEvent attaches one-way bindings that copy the
 * event's name, type, offset, time of day and weekdays into the child controls, and the read-only
 * properties (EventName, TimeClockEventType, TimeOfDay, Offset, SelectedWeekdays) read the user's
 * current choices back out of those controls rather than out of the event object. Selection, text
 * and check handlers set a shared isDirty flag, which the TimeClockEvent setter and the Loaded
 * handler clear after their own programmatic changes have fired those handlers. Changing the event
 * type shows or hides the sunrise/sunset panel and resets or defaults its fields. In the zh-CN
 * culture the sunrise/sunset panel's children are reordered once at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for EventInformationControl.xaml
    /// </summary>
    public partial class EventInformationControl : UserControl
    {
        #region Private Fields
        /// <summary>
        /// Null until a caller assigns TimeClockEvent; the getter returns this reference, never a
        /// copy built from the controls.
        /// </summary>
        private TimeClockEvent timeClockEvent = null;
        /// <summary>
        /// Starts true to match the star-sized weekday row declared in the XAML, so the
        /// DisplayWeekdays setter only changes the layout when the value actually differs.
        /// </summary>
        private bool displayWeekdays = true;
        /// <summary>
        /// Set by every change handler and cleared only by the TimeClockEvent setter and the Loaded
        /// handler.
        /// </summary>
        private bool isDirty = false;
        #endregion Private Fields

        #region Constructor
        public EventInformationControl()
        {
            // The population calls below select index 0 in each combo box, which fires the
            // SelectionChanged handlers wired in the XAML and so sets isDirty; the Loaded handler
            // clears it afterwards.
            InitializeComponent();
            PopulateEventTypeComboBox();
            PopulateOffsetComboBox();
            PopulateOffsetTypeCombobox();
            PopulateAstronomicEventTypeComboBox();
            this.Loaded += new RoutedEventHandler(EventInformationControl_Loaded);
            // Must run after InitializeComponent, because it moves children of
            // stackPanelAstronomicSelection by position and relies on the XAML order of offset,
            // offset type, sunrise/sunset.
            ReShuffleAstronomicControlIfRequired();
        }
        #endregion Constructor

        #region Public Properties

        public TimeClockEvent TimeClockEvent
        {
            get
            {
                return timeClockEvent;
            }
            set
            {
                timeClockEvent = value;
                // Attaching the bindings pushes the event's values into the controls, which raises
                // their change handlers and sets isDirty; that is why isDirty is reset only after
                // this call.
                BindControlToTimeClockEvent(timeClockEvent);
                if (timeClockEvent == null)
                {
                    // With no event there is nothing astronomic to show, so the panel is hidden
                    // whatever the current type selection is.
                    stackPanelAstronomicSelection.Visibility = System.Windows.Visibility.Hidden;
                }
                isDirty = false;
            }
        }

        public string EventName
        {
            get
            {
                return textBoxEventName.Text;
            }
            set
            {
                textBoxEventName.Text = value;
            }
        }

        public TimeStandard TimeClockEventType
        {
            get
            {
                object selectedValue = comboBoxEventType.SelectedValue;
                if (selectedValue != null)
                {
                    return (TimeStandard)selectedValue;
                }
                // When nothing is selected the control reports the fixed-time standard, so Offset
                // then returns 0 and TimeOfDay reads the fixed time editor.
                return TimeStandard.FixedTime;
            }
        }

        public uint TimeOfDay
        {
            get
            {
                // For astronomic events the time of day holds the numeric value of the selected
                // sunrise/sunset enum, not a clock time.
                if (TimeClockEventType == TimeStandard.Astronomic)
                {
                    return (uint)((AstronomicEventType)comboBoxSunriseSunset.SelectedValue);
                }
                else
                {
                    // Otherwise the value comes from the fixed time editor.
                    return Convert.ToUInt32(textBoxFixedTime.Value);
                }

            }

        }

        public int Offset
        {
            get
            {
                // Fixed-time events never carry an offset, whatever the offset boxes still show.
                if (TimeClockEventType == TimeStandard.FixedTime)
                {
                    return 0;
                }
                return CalculateOffset();
            }
        }

        public List<DayOfWeekType> SelectedWeekdays
        {
            get
            {
                // A new list is built on every read, so changes to the returned list do not affect
                // the check boxes.
                return GetSelectedWeekdays();
            }
        }

        public bool DisplayWeekdays
        {
            get
            {
                return displayWeekdays;
            }
            set
            {
                if (displayWeekdays != value)
                {
                    displayWeekdays = value;
                    // Only the row height changes; the check boxes keep their state and
                    // SelectedWeekdays still reads them while the row is collapsed.
                    ShowHideWeekdays(displayWeekdays);
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return (isDirty);
            }
        }

        #endregion Public Properties

        #region Event Handlers
        private void EventInformationControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the flag set by the selection changes made during construction, so a freshly
            // shown control reports no unsaved edits.
            isDirty = false;
            this.Loaded -= EventInformationControl_Loaded;
        }
        #endregion Event Handlers
        #region Private Methods

        private void PopulateOffsetComboBox()
        {
            // Fills the offset list first so that index 0 exists to select; CalculateOffset and
            // comboBoxOffset_SelectionChanged treat index 0 as no offset.
            this.comboBoxOffset.LoadTimeValuesList();
            this.comboBoxOffset.SelectedIndex = 0;
        }

        private void PopulateAstronomicEventTypeComboBox()
        {
            Utilities.PopulateComboBox(comboBoxSunriseSunset, typeof(AstronomicEventType));
            comboBoxSunriseSunset.SelectedIndex = 0;

        }

        private void PopulateOffsetTypeCombobox()
        {
            // The third argument passes the enum's default value to PopulateComboBox alongside the
            // type.
            Utilities.PopulateComboBox(comboBoxOffsetType, typeof(TimeClockOffSetType), default(TimeClockOffSetType));
            comboBoxOffsetType.SelectedIndex = 0;
        }

        private void PopulateEventTypeComboBox()
        {
            Utilities.PopulateComboBox(comboBoxEventType, typeof(TimeStandard));
            comboBoxEventType.SelectedIndex = 0;
        }
        private void ShowHideWeekdays(bool show)
        {
            if (show)
            {
                // Restores the same 25* star height declared for row 3 in the XAML.
                layoutGrid.RowDefinitions[3].Height = new GridLength(25.0, GridUnitType.Star);
            }
            else
            {
                // A zero height collapses the weekday row without removing its check boxes.
                layoutGrid.RowDefinitions[3].Height = new GridLength(0.0);
            }
        }

        private List<DayOfWeekType> GetSelectedWeekdays()
        {
            // Days are added in the fixed order Sunday to Saturday; if no box is checked the list
            // is empty.
            List<DayOfWeekType> selectedEvents = new List<DayOfWeekType>();

            if (checkBoxSun.IsChecked.Value)
            {
                selectedEvents.Add(DayOfWeekType.Sunday);
            }
            if (checkBoxMon.IsChecked.Value)
            {
                selectedEvents.Add(DayOfWeekType.Monday);
            }
            if (checkBoxTues.IsChecked.Value)
            {
                selectedEvents.Add(DayOfWeekType.Tuesday);
            }
            if (checkBoxWed.IsChecked.Value)
            {
                selectedEvents.Add(DayOfWeekType.Wednesday);
            }
            if (checkBoxThur.IsChecked.Value)
            {
                selectedEvents.Add(DayOfWeekType.Thursday);
            }
            if (checkBoxFri.IsChecked.Value)
            {
                selectedEvents.Add(DayOfWeekType.Friday);
            }
            if (checkBoxSat.IsChecked.Value)
            {
                selectedEvents.Add(DayOfWeekType.Saturday);
            }
            return selectedEvents;
        }

        private int CalculateOffset()
        {
            // Worked example: an offset value of 30 with Before selected yields -30, with any
            // other offset type it stays 30; a value of 0 is returned unchanged without reading
            // the offset type box.
            int offset = this.comboBoxOffset.Value;

            if (offset != 0 && (TimeClockOffSetType)(comboBoxOffsetType.SelectedValue) == TimeClockOffSetType.Before)
            {
                offset *= -1;
            }

            return offset;
        }



        #endregion Private Methods


        #region Control to TimeClockEvent Association

        /// <summary>
        /// Every binding is OneWay, so edits in the controls never write back to the event; callers
        /// must read the public properties to collect the user's input.
        /// </summary>
        private void BindControlToTimeClockEvent(TimeClockEvent timeClockEvent)
        {
            //Event Name Binding
            Binding nameBind = new Binding("Name")
            {
                Source = timeClockEvent,
                Mode = BindingMode.OneWay,
            };
            // Setting this binding replaces any binding from an earlier event, so assigning a new
            // event rebinds every control in place.
            textBoxEventName.SetBinding(TextBox.TextProperty, nameBind);

            //Event Type Binding
            Binding eventTypeBind = new Binding("TimeClockEventType")
            {
                Source = timeClockEvent,
                Mode = BindingMode.OneWay,
            };
            comboBoxEventType.SetBinding(ComboBox.SelectedValueProperty, eventTypeBind);
            // External Offset Binding
            Binding offsetBind = new Binding("Offset")
            {
                Source = timeClockEvent,
                Converter = new NegativeOffsetToPositiveOffsetConverter(),
                Mode = BindingMode.OneWay,
            };
            // The event's single Offset property feeds two controls through two different
            // converters, this one for the amount box and the next for the before/after box;
            // CalculateOffset recombines them when reading.
            comboBoxOffset.SetBinding(TimeClockComboBox.ValueProperty, offsetBind);

            //Offset Type

            Binding offsetTypeBind = new Binding("Offset")
            {
                Source = timeClockEvent,
                Converter = new OffsetToOffsetTypeConverter(),
                Mode = BindingMode.OneWay,
            };
            comboBoxOffsetType.SetBinding(ComboBox.SelectedValueProperty, offsetTypeBind);


            //Fixed Time Binding
            Binding fixedTimeBind = new Binding("TimeOfDay")
            {
                Source = timeClockEvent,
                Mode = BindingMode.OneWay,
            };
            textBoxFixedTime.SetBinding(TimeClockTimeEditor.ValueProperty, fixedTimeBind);

            //Sunrisr Sunset Binding
            Binding sunriseSunsetBind = new Binding("TimeOfDay")
            {
                Source = timeClockEvent,
                Converter = new TimeOfDayToAstronomicEventTypeConverter(),
                Mode = BindingMode.OneWay,
            };
            // The same TimeOfDay property also feeds the fixed time editor above; which of the two
            // controls is shown depends on the event type.
            comboBoxSunriseSunset.SetBinding(ComboBox.SelectedValueProperty, sunriseSunsetBind);

            //Weekday Bindings
            Binding sundayBind = new Binding("RoutineEventAssociations")
            {
                Source = timeClockEvent,
                Converter = new WeeklyEventToWeekDayConverter(),
                ConverterParameter = DayOfWeekType.Sunday,
                Mode = BindingMode.OneWay,
            };
            // Each weekday box binds to the same RoutineEventAssociations collection, with the
            // converter parameter choosing which day the box reflects.
            checkBoxSun.SetBinding(CheckBox.IsCheckedProperty, sundayBind);

            Binding mondayBind = new Binding("RoutineEventAssociations")
            {
                Source = timeClockEvent,
                Converter = new WeeklyEventToWeekDayConverter(),
                ConverterParameter = DayOfWeekType.Monday,
                Mode = BindingMode.OneWay,
            };
            checkBoxMon.SetBinding(CheckBox.IsCheckedProperty, mondayBind);

            Binding tuesdayBind = new Binding("RoutineEventAssociations")
            {
                Source = timeClockEvent,
                Converter = new WeeklyEventToWeekDayConverter(),
                ConverterParameter = DayOfWeekType.Tuesday,
                Mode = BindingMode.OneWay,
            };
            checkBoxTues.SetBinding(CheckBox.IsCheckedProperty, tuesdayBind);

            Binding wednesdayBind = new Binding("RoutineEventAssociations")
            {
                Source = timeClockEvent,
                Converter = new WeeklyEventToWeekDayConverter(),
                ConverterParameter = DayOfWeekType.Wednesday,
                Mode = BindingMode.OneWay,
            };
            checkBoxWed.SetBinding(CheckBox.IsCheckedProperty, wednesdayBind);

            Binding thursdayBind = new Binding("RoutineEventAssociations")
            {
                Source = timeClockEvent,
                Converter = new WeeklyEventToWeekDayConverter(),
                ConverterParameter = DayOfWeekType.Thursday,
                Mode = BindingMode.OneWay,
            };
            checkBoxThur.SetBinding(CheckBox.IsCheckedProperty, thursdayBind);

            Binding fridayBind = new Binding("RoutineEventAssociations")
            {
                Source = timeClockEvent,
                Converter = new WeeklyEventToWeekDayConverter(),
                ConverterParameter = DayOfWeekType.Friday,
                Mode = BindingMode.OneWay,
            };
            checkBoxFri.SetBinding(CheckBox.IsCheckedProperty, fridayBind);

            Binding saturdayBind = new Binding("RoutineEventAssociations")
            {
                Source = timeClockEvent,
                Converter = new WeeklyEventToWeekDayConverter(),
                ConverterParameter = DayOfWeekType.Saturday,
                Mode = BindingMode.OneWay,
            };
            checkBoxSat.SetBinding(CheckBox.IsCheckedProperty, saturdayBind);
        }
        #endregion Control to TimeClockEvent Association
        /// <summary>
        /// Keeps the visible inputs consistent with the chosen time standard, filling defaults when
        /// switching to astronomic.
        /// </summary>
        private void comboBoxEventType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxEventType.SelectedValue != null)
            {

                if ((TimeStandard)comboBoxEventType.SelectedValue == TimeStandard.FixedTime)
                {
                    // Switching to fixed time hides the astronomic panel and clears its
                    // selections, so returning to astronomic later goes through the
                    // default-filling branch below.
                    stackPanelAstronomicSelection.Visibility = System.Windows.Visibility.Hidden;
                    comboBoxOffsetType.SelectedValue = null;
                    comboBoxSunriseSunset.SelectedValue = null;
                    comboBoxOffset.SelectedValue = null;
                }
                else if ((TimeStandard)comboBoxEventType.SelectedValue == TimeStandard.Astronomic)
                {
                    stackPanelAstronomicSelection.Visibility = System.Windows.Visibility.Visible;
                    // An offset box with nothing selected goes back to index 0 and its offset type
                    // is cleared.
                    if (comboBoxOffset.SelectedValue == null)
                    {
                        comboBoxOffset.SelectedIndex = 0;
                        comboBoxOffsetType.SelectedValue = null;
                    }
                    if (comboBoxSunriseSunset.SelectedValue == null)
                    {
                        comboBoxSunriseSunset.SelectedValue = AstronomicEventType.Sunrise;
                    }
                    // A nonzero offset index with no direction selected defaults to Before.
                    if (comboBoxOffsetType.SelectedValue == null && comboBoxOffset.SelectedIndex != 0)
                    {
                        comboBoxOffsetType.SelectedValue = TimeClockOffSetType.Before;
                    }
                }
                isDirty = true;
            }
            else
            {
                // Assigning a value here raises this handler again when that value is among the
                // items, which then runs the fixed-time branch and sets isDirty.
                comboBoxEventType.SelectedValue = TimeStandard.FixedTime;
                comboBoxOffset.SelectedIndex = 0;
                comboBoxOffsetType.SelectedValue = null;
                comboBoxSunriseSunset.SelectedIndex = 0;

            }
        }

        private void comboBoxOffset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 means no offset, so the before/after choice is disabled and cleared; any
            // other index enables it and defaults it to Before when empty.
            if (comboBoxOffset.SelectedIndex == 0)
            {
                comboBoxOffsetType.IsEnabled = false;
                comboBoxOffsetType.SelectedValue = null;
            }
            else
            {
                comboBoxOffsetType.IsEnabled = true;

                if (comboBoxOffsetType.SelectedValue == null)
                {
                    comboBoxOffsetType.SelectedValue = TimeClockOffSetType.Before;
                }
            }
            isDirty = true;

        }

        private void comboBoxOffsetType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            isDirty = true;
        }

        private void comboBoxSunriseSunset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            isDirty = true;
        }

        private void CheckBoxCheckedChanged(object sender, RoutedEventArgs e)
        {
            isDirty = true;
        }

        private void textBoxEventName_TextChanged(object sender, TextChangedEventArgs e)
        {
            isDirty = true;
        }

        private void textBoxFixedTime_TimeValueChanged(object sender, uint value)
        {
            isDirty = true;
        }
        private void ReShuffleAstronomicControlIfRequired()
        {
            // The culture name is compared case-insensitively, so "ZH-cn" also triggers the
            // reorder.
            if (I18NManager.CurrentCulture.Name.Equals("zh-CN", StringComparison.OrdinalIgnoreCase))
            {
                //we need to remove offset time and offset type and add the same after sunrise sunset combobox
                UIElement offsetTimeFrame = stackPanelAstronomicSelection.Children[0];
                UIElement offsetTimeType = stackPanelAstronomicSelection.Children[1];
                // Worked trace: children start as [offset, offset type, sunrise/sunset]; removing
                // the first two leaves [sunrise/sunset], and the two inserts give [sunrise/sunset,
                // offset type, offset].
                stackPanelAstronomicSelection.Children.RemoveRange(0, 2);
                stackPanelAstronomicSelection.Children.Insert(1, offsetTimeType);
                stackPanelAstronomicSelection.Children.Insert(2, offsetTimeFrame);

            }
        }
    }


}
