/*
 * A ListBox that lists one DateTime per month of DisplayYear, so its item template can show twelve
 * month calendars. Changing DisplayYear either builds the twelve first-of-month dates or moves the
 * existing items to the new year in place, keeping their order so index 0 is January. The
 * automation peer is created only when the configuration requires automation.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class YearViewCalender : ListBox
    {
        public static DependencyProperty DisplayYearProperty;
        public int DisplayYear { get => (int)GetValue(DisplayYearProperty); set => SetValue(DisplayYearProperty, value); }
        static YearViewCalender()
        {
            // The callback does not run for the default of 1, so items appear only once
            // DisplayYear is set to another year.
            DisplayYearProperty = DependencyProperty.Register("DisplayYear", typeof(int), typeof(YearViewCalender), new PropertyMetadata(1, new PropertyChangedCallback(SetDisplayYear)));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(YearViewCalender), new FrameworkPropertyMetadata(typeof(YearViewCalender)));
        }
        private static void SetDisplayYear(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            YearViewCalender calendar = (YearViewCalender)dependencyObject;
            calendar.DisplayYear = (args.NewValue as int?).Value;
            // ItemsSource must be null or an ObservableCollection<DateTime>; any other type makes
            // the cast throw.
            var items = (ObservableCollection<DateTime>)calendar.ItemsSource;
            if (items != null && items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    // Replacing each item by index, rather than building a new collection, raises
                    // Replace notifications. Example: an item two years behind DisplayYear gets
                    // AddYears(2) and keeps its month and day.
                    var YearDifference=calendar.DisplayYear - items[i].Year;
                    items[i] = items[i].AddYears(YearDifference);
                }
                return;
            }
            items = new ObservableCollection<DateTime>();
            items.Add(new DateTime(calendar.DisplayYear, 1, 1));
            items.Add(new DateTime(calendar.DisplayYear, 2, 1));
            items.Add(new DateTime(calendar.DisplayYear, 3, 1));
            items.Add(new DateTime(calendar.DisplayYear, 4, 1));
            items.Add(new DateTime(calendar.DisplayYear, 5, 1));
            items.Add(new DateTime(calendar.DisplayYear, 6, 1));
            items.Add(new DateTime(calendar.DisplayYear, 7, 1));
            items.Add(new DateTime(calendar.DisplayYear, 8, 1));
            items.Add(new DateTime(calendar.DisplayYear, 9, 1));
            items.Add(new DateTime(calendar.DisplayYear, 10, 1));
            items.Add(new DateTime(calendar.DisplayYear, 11, 1));
            items.Add(new DateTime(calendar.DisplayYear, 12, 1));
            calendar.ItemsSource = items;
        }
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            AutomationPeer calenderAutomationPeer = null;
            if (GulliverConfiguration.Instance.IsAutomationRequired)
            {
                calenderAutomationPeer = base.OnCreateAutomationPeer();
            }
            return calenderAutomationPeer;
        }
    }
}
