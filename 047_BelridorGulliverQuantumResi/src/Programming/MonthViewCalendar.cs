/*
 * Extends the WPF Calendar so each day chosen by mouse or arrow key is copied into
 * UserSelectedDate and announced by bubbling routed events: one after every choice, another when
 * the month changes. The month event carries the old and new dates so a containing view can hand
 * focus to the calendar that shows the new month. Paging keys, Shift, Ctrl and Ctrl chords never
 * reach the base Calendar.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class MonthViewCalendar : Calendar
    {
        public static DependencyProperty ShowScheduleProperty;
        public static DependencyProperty StartingMonthProperty;
        public static DependencyProperty UserSelectedDateProperty;
        public static readonly RoutedEvent UserSelectedDatesChangedEvent;
        public static readonly RoutedEvent UserSelectedMonthChangedEvent;

        public bool ShowSchedule { get => (bool)GetValue(ShowScheduleProperty); set => SetValue(ShowScheduleProperty, value); }
        public DateTime StartingMonth { get => (DateTime)GetValue(StartingMonthProperty); set => SetValue(StartingMonthProperty, value); }
        /// <summary>
        /// Read-only from outside; only the key and mouse handlers below write it, through
        /// SetValue.
        /// </summary>
        public DateTime UserSelectedDate => (DateTime)GetValue(UserSelectedDateProperty);
        public event RoutedEventHandler UserSelectedDatesChanged
        {
            add { AddHandler(UserSelectedDatesChangedEvent, value); }
            remove { RemoveHandler(UserSelectedDatesChangedEvent, value); }
        }

        public event RoutedEventHandler UserSelectedMonthChanged
        {
            add { AddHandler(UserSelectedMonthChangedEvent, value); }
            remove { RemoveHandler(UserSelectedMonthChangedEvent, value); }
        }
        static MonthViewCalendar()
        {
            ShowScheduleProperty = DependencyProperty.Register("ShowSchedule", typeof(bool), typeof(Calendar));
            // The DateTime.Now defaults are taken once, when the static constructor runs. The
            // callback fires only when the value changes, so a calendar whose StartingMonth is
            // never set keeps the base Calendar's DisplayDate.
            StartingMonthProperty = DependencyProperty.Register("StartingMonth", typeof(DateTime), typeof(Calendar), new PropertyMetadata(DateTime.Now, new PropertyChangedCallback(SetStartingMonth)));
            UserSelectedDateProperty = DependencyProperty.Register("UserSelectedDate", typeof(DateTime), typeof(Calendar), new PropertyMetadata(DateTime.Now));
            UserSelectedDatesChangedEvent = EventManager.RegisterRoutedEvent("UserSelectedDatesChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MonthViewCalendar));
            UserSelectedMonthChangedEvent = EventManager.RegisterRoutedEvent("UserSelectedMonthChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MonthViewCalendar));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MonthViewCalendar), new FrameworkPropertyMetadata(typeof(MonthViewCalendar)));
        }

        private static void SetStartingMonth(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            MonthViewCalendar calendar = (MonthViewCalendar)dependencyObject;
            if (args.NewValue is DateTime displayDate)
            {
                calendar.DisplayDate = displayDate;
            }
        }

        protected void OnUserSelectedDatesChanged(RoutedEventArgs e)
        {
            RaiseEvent(e);
        }

        private void OnUserSelectedMonthChanged(UserSelectedMonthChangedEventArgs e)
        {
            RaiseEvent((RoutedEventArgs)e);
        }
        /// <summary>
        /// Returns no peer, so this calendar exposes no automation element of its own.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            AutomationPeer peer = null;
            return peer;
        }

        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDatesChanged(e);
            // Taking and at once releasing mouse capture drops any capture the calendar kept after
            // selecting, so the next click elsewhere is not swallowed.
            CaptureMouse();
            ReleaseMouseCapture();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Handling these keys stops the base Calendar from paging months or extending the
            // selection with Shift or Ctrl.
            if (e.Key == Key.PageUp ||
                e.Key == Key.PageDown ||
                e.Key == Key.LeftCtrl ||
                e.Key == Key.LeftShift ||
                e.Key == Key.RightCtrl ||
                e.Key == Key.RightShift ||
                (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
            }
            else
            {
                // The selection from before the base handler moves it, kept to detect a month
                // change.
                DateTime? selectedDate = SelectedDate;
                base.OnKeyDown(e);
                if (e.Key == Key.Up ||
                    e.Key == Key.Down ||
                    e.Key == Key.Left ||
                    e.Key == Key.Right)
                {
                    SetValue(UserSelectedDateProperty, SelectedDate ?? UserSelectedDate);
                    OnUserSelectedDatesChanged(new RoutedEventArgs(UserSelectedDatesChangedEvent));
                    // Example: with the 31st selected, Right moves to the 1st of the next month;
                    // the months differ, so the month event carries both dates, and then
                    // UserSelectedDate is set back to the earlier date.
                    if (selectedDate != null)
                    {
                        if (selectedDate.Value.Month != UserSelectedDate.Month)
                        {
                            OnUserSelectedMonthChanged(new UserSelectedMonthChangedEventArgs(selectedDate.Value, UserSelectedDate, UserSelectedMonthChangedEvent));
                            SetValue(UserSelectedDateProperty, selectedDate.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// As a tunnelling handler this runs for any left click inside the calendar. With nothing
        /// selected, UserSelectedDate keeps its value; the dates event is raised every time, and
        /// the month event only when the month number changes.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            DateTime prevMonth = UserSelectedDate;
            if (SelectedDate.HasValue == false)
            {
                SetValue(UserSelectedDateProperty, UserSelectedDate);
            }
            else
            {
                SetValue(UserSelectedDateProperty, SelectedDate);
            }
            OnUserSelectedDatesChanged(new RoutedEventArgs(UserSelectedDatesChangedEvent));
            if (prevMonth.Month != UserSelectedDate.Month)
            {
                OnUserSelectedMonthChanged(new UserSelectedMonthChangedEventArgs(prevMonth, UserSelectedDate, UserSelectedMonthChangedEvent));
            }
        }
    }
}
