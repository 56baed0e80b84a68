/*
 * Exposes the date picker's blackout ranges as a bindable property: each time a new collection is
 * assigned, its ranges replace BlackoutDates wholesale.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class CustomDatePicker : DatePicker
    {
        public static readonly DependencyProperty OverridenBlackoutDatesProperty = DependencyProperty.Register(nameof(OverridenBlackoutDates),
                                                                               typeof(IEnumerable<CalendarDateRange>),
                                                                               typeof(CustomDatePicker),
                                                                               new UIPropertyMetadata(null, OnBlackoutDatesPropertyChanged));

        public IEnumerable<CalendarDateRange> OverridenBlackoutDates
        {
            get { return ((IEnumerable<CalendarDateRange>)GetValue(OverridenBlackoutDatesProperty)); }
            set { SetValue(OverridenBlackoutDatesProperty, value); }
        }


        /// <summary>
        /// Assigning null leaves the current blackout ranges in place, and edits inside an already
        /// assigned collection are not picked up, since only a new value triggers this. Adding a
        /// range that covers the currently selected date throws, because BlackoutDates does not
        /// allow it.
        /// </summary>
        private static void OnBlackoutDatesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as IEnumerable<CalendarDateRange>;

            if (d is CustomDatePicker customDatePicker && newValue != null)
            {
                customDatePicker.BlackoutDates.Clear();
                foreach (var date in newValue)
                {
                    customDatePicker.BlackoutDates.Add(date);
                }
            }
        }
    }
}
