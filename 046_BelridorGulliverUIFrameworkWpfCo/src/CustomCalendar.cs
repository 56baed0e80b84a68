/*
 * Turns the calendar's selection into click-to-toggle: a left click on a day button adds or
 * removes that date and leaves the other selected dates alone, and key presses on day buttons are
 * marked handled. A bindable OverridenSelectedDates collection is copied into SelectedDates
 * whenever a new collection is assigned. During that copy a static flag, shared by every instance,
 * suppresses the SelectedDatesChanged handling. The base handling also runs only while DataContext
 * is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    // Used to override the default Calendar control functionality.
    public class CustomCalendar : Calendar
    {
        /// <summary>
        /// Static, so while any CustomCalendar is reloading its dates, change handling is blocked
        /// for every CustomCalendar.
        /// </summary>
        private static bool canExecuteSelectedDatesChanged = true;
        public static readonly DependencyProperty OverridenSelectedDatesProperty = DependencyProperty.Register(nameof(OverridenSelectedDates),
                                                                               typeof(IEnumerable<DateTime>),
                                                                               typeof(CustomCalendar),
                                                                               new UIPropertyMetadata(null, OnSelectedDatesPropertyChanged));

        public IEnumerable<DateTime> OverridenSelectedDates 
        { 
            get { return ((IEnumerable<DateTime>)GetValue(OverridenSelectedDatesProperty)); } 
            set { SetValue(OverridenSelectedDatesProperty, value); } 
        }

        /// <summary>
        /// Runs only when a new non-null collection is assigned, so null leaves the current
        /// selection as it is. Changes made inside an already assigned collection are not seen,
        /// because only replacing the property calls this.
        /// </summary>
        private static void OnSelectedDatesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newSelectedDates = e.NewValue as IEnumerable<DateTime>;

            if (d is CustomCalendar customCalendar && newSelectedDates != null)
            {
                canExecuteSelectedDatesChanged = false;
                customCalendar.SelectedDates.Clear();
                foreach  (var date in newSelectedDates)
                {
                    customCalendar.SelectedDates.Add(date);
                }
                canExecuteSelectedDatesChanged = true;
            }
        }

        /// <summary>
        /// Skipping base means SelectedDatesChanged is not raised, so handlers never see the
        /// intermediate steps of a reload or changes made before a DataContext exists.
        /// </summary>
        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            if (DataContext != null && canExecuteSelectedDatesChanged)
            {
                base.OnSelectedDatesChanged(e);
            }
        }

        /// <summary>
        /// Marking the event handled before calling base keeps the base key processing, which
        /// checks Handled, from acting on day buttons.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.OriginalSource is CalendarDayButton)
            {
                e.Handled = true;    
            }
            
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The event is handled only when a day button was hit, so header and navigation clicks
        /// still reach the calendar. Base is not called, so the built-in click selection never sees
        /// day clicks.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var element = UtilityFunctions.FindParent<CalendarDayButton>(e.OriginalSource as DependencyObject);

            if (element != null)
            {
                // The day button's DataContext holds its date; the cast throws if it holds
                // anything else.
                DateTime dt = (DateTime)element.DataContext;

                if (SelectedDates.Contains(dt))
                {
                    SelectedDates.Remove(dt);
                }
                else
                {
                    SelectedDates.Add(dt);
                }

                e.Handled = true;
            }
        }
    }
}
