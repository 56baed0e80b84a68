/*
 * Code-behind for the calendar detail view: it exposes its UIContext as a resource and, when a
 * month calendar inside a year view reports a month change, moves display, focus and selection to
 * the calendar of the new month.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class CalendarDetailView : UserControl, IView, IUIContextAware
    {

        public CalendarDetailView(UIContext uiContext)
        {
            // Stored before InitializeComponent so markup that refers to the UIContext resource
            // finds it while the XAML loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        private void MonthViewCalendar_UserSelectedMonthChanged(object sender, RoutedEventArgs e)
        {
            YearViewCalender yearViewCalender =  UtilityFunctions.FindParent<YearViewCalender>(sender as UIElement);
            UserSelectedMonthChangedEventArgs selectedMonth = e as UserSelectedMonthChangedEventArgs;
            if (yearViewCalender != null && selectedMonth != null)
            {
                // Month - 1 maps to the item index because the year view lists January to December
                // in order.
                DependencyObject oldMonthContainer = yearViewCalender.ItemContainerGenerator.ContainerFromIndex(selectedMonth.OldMonth.Month - 1);
                DependencyObject newMonthContainer = yearViewCalender.ItemContainerGenerator.ContainerFromIndex(selectedMonth.NewMonth.Month - 1);
                MonthViewCalendar oldMonthView = UtilityFunctions.FindVisualChild<MonthViewCalendar>(oldMonthContainer);
                MonthViewCalendar newMonthView = UtilityFunctions.FindVisualChild<MonthViewCalendar>(newMonthContainer);

                if (oldMonthView != null && newMonthView != null)
                {
                    // Resets the old calendar to the first of its own month, so it no longer shows
                    // the neighbouring month the arrow key paged into.
                    oldMonthView.DisplayDate = new DateTime(selectedMonth.NewMonth.Year, selectedMonth.OldMonth.Month, 1);
                    var buttons = UtilityFunctions.FindVisualChildren<CalendarDayButton>(newMonthView);
                    if (buttons != null)
                    {
                        foreach (CalendarDayButton button in buttons)
                        {
                            // Day buttons carry the day number as text, so the match is on the
                            // string; the first matching button in visual order is focused and
                            // selected, and the loop stops.
                            if (button.Content.Equals(selectedMonth.NewMonth.Day.ToString()))
                            {
                                Keyboard.Focus(button);
                                newMonthView.SelectedDate = selectedMonth.NewMonth;
                                break;
                            }
                        }
                    }
                }
            }

        }
    }
}
