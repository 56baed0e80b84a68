/*
 * Lets the user pick a date and a time of day that together make one SelectedDateTime dependency
 * property, the only place the value is stored. SelectedDate and SelectedTime are views onto it:
 * reading one splits the value, and writing one replaces that half and keeps the other. Every
 * change to SelectedDateTime raises PropertyChanged for the date, the time and the display string,
 * so the inner controls, bound to this control, refresh. When focus leaves the whole control,
 * SelectedDateTime is read again from its binding source.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls.DateTimeControl
{ 
    public partial class DateTimeControl : UserControl, INotifyPropertyChanged
    { 
        DateTime selectedDate;
        TimeSpan selectedTime;

        public DateTimeControl() : base()
        {
            // The inner panel, not the control itself, gets this control as its data context. The
            // XAML bindings such as SelectedDate therefore resolve here, while the control's own
            // DataContext stays free for outer bindings.
            InitializeComponent();
            (this.Content as FrameworkElement).DataContext = this;
        }

        public static readonly DependencyProperty LabelProperty =
           DependencyProperty.Register("Label", typeof(string),
           typeof(DateTimeControl), new PropertyMetadata(""));

        /// <summary>
        /// Changes go through SelectedDateTimePropertyChanged, which announces the properties
        /// derived from this value.
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty =
           DependencyProperty.Register("SelectedDateTime", typeof(DateTime),
           typeof(DateTimeControl), new PropertyMetadata(new DateTime(2000,1,1), new PropertyChangedCallback(SelectedDateTimePropertyChanged)));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public DateTime SelectedDateTime
        {
            get { return (DateTime)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }

        private void SetValueDP(DependencyProperty property, Object value, [CallerMemberName] String p = null)
        {
            SetValue(property, value);

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }

        /// <summary>
        /// Sends only property-changed notices, because the derived properties are plain CLR
        /// properties computed from SelectedDateTime.
        /// </summary>
        private static void SelectedDateTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DateTimeControl).PropertyChanged?.Invoke(d, new PropertyChangedEventArgs("SelectedDate"));
            (d as DateTimeControl).PropertyChanged?.Invoke(d, new PropertyChangedEventArgs("SelectedTime"));
            (d as DateTimeControl).PropertyChanged?.Invoke(d, new PropertyChangedEventArgs("DateTimeString"));
        }

        public DateTime SelectedDate
        {
            get
            {
                return SelectedDateTime.Date;
            }
            // Keeps the current time of day: if the value is 10:30 on some day, setting another
            // date gives that date at 10:30.
            set
            {
                selectedDate = value;
                TimeSpan time = this.SelectedDateTime.TimeOfDay;
                SelectedDateTime = selectedDate.Add(time);
            }
        }

        public TimeSpan SelectedTime
        {
            get
            {
                return SelectedDateTime.TimeOfDay;
            }
            // Keeps the date and replaces the time: setting 08:15 gives the same date at 08:15.
            set
            {
                selectedTime = value;
                DateTime dt = this.SelectedDateTime.Date;
                SelectedDateTime = dt.Add(selectedTime);
            }
        }

        public string DateTimeString
        {
            get{
                // Gives the current culture's long date pattern, then a 24-hour time with seconds.
                return string.Format("{0:D} {1}", SelectedDateTime, SelectedDateTime.ToString("HH:mm:ss"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged; 

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs for both the control and the date picker. Only when focus has left the whole
        /// control does it read SelectedDateTime again from its binding source, and only if such a
        /// binding exists.
        /// </summary>
        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!this.IsKeyboardFocusWithin)
            {
                BindingExpression be = BindingOperations.GetBindingExpression(this, DateTimeControl.SelectedDateTimeProperty);
                if (be != null)
                {
                    be.UpdateTarget();
                }
            }
        }
    }

}
