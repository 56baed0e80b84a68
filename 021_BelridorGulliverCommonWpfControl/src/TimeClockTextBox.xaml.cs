/*
 * Text box holding a value in minutes, shown as zero-padded hours and minutes joined by the
 * culture's time separator, with hours capped by MaxHours. Setting Value clamps it to the range
 * from 0 to MaxHours:59 and rewrites the text. Typed text is parsed only when focus leaves: a
 * valid entry replaces the value, and an invalid one is overwritten by the text of the last value.
 * Changes on ValueProperty are routed through Value, so they are clamped the same way.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Globalization;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for TimeClockTextBox.xaml
    /// </summary>
    public partial class TimeClockTextBox : TextBox
    {        
        int timeValue=0;
        public static DependencyProperty ValueProperty;        
        /// <summary>
        /// Upper hour limit for both clamping and parsing. The default of 23 allows up to 23:59,
        /// which is 1439 minutes.
        /// </summary>
        private int maxHours = 23;
        private string timeSeparator;

        public TimeClockTextBox()
        {
            InitializeComponent();
            timeSeparator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
            LostFocus += TimeClockTextBox_LostFocus;
        }

        static TimeClockTextBox()
        {
            PropertyMetadata propertyMetadata = new PropertyMetadata(new PropertyChangedCallback(ValueChanged));
            ValueProperty = DependencyProperty.Register("ValueProperty", typeof(uint), typeof(TimeClockTextBox),
                                                        propertyMetadata);
        }

        /// <summary>
        /// Sets Max Hour for the TimeText
        /// Default is MaxHour = 23.
        /// </summary>
        public int MaxHours
        {
            get
            {
                return this.maxHours;
            }
            set
            {
                // The current value is not rechecked here; the new limit applies on the next Value
                // set or loss of focus.
                this.maxHours = value;
            }
        }

        public int Value
        {
            get
            {
                return timeValue;
            }

            set
            {
                // Calls the private clamping overload below, not the dependency-property SetValue.
                this.SetValue(value);
                RefreshTimeText(timeValue);
            }
        }

        private static void ValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TimeClockTextBox timeClockTextBox = dependencyObject as TimeClockTextBox;
            // Converts the boxed new value with Convert.ToInt32 before routing it through Value.
            timeClockTextBox.Value = Convert.ToInt32( (System.Object)args.NewValue);
        }

        /// <summary>
        /// Sets the timeValue.
        /// Sets to maximumValue if it crosses the maximumValue
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(int value)
        {
            // With MaxHours 23 the ceiling is 23*60+59 = 1439, so 1500 becomes 1439 and -5 becomes
            // 0.
            if (value > (this.maxHours * 60) + 59)
            {
                timeValue = (this.maxHours * 60) + 59;
            }
            else
            {
                if (value < 0)
                {
                    timeValue = 0;
                    return;
                }

                timeValue = value;
            }
        }

        private void RefreshTimeText(int timeValue)
        {
            this.Text = GetTimeText(timeValue);
        }
        
        #region TimeClockTextBoxEventHandlers

        private void TimeClockTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Validate();
        }
        #endregion

        private void Validate()
        {
            // Typed text that fails parsing is replaced by the text of the last good value.
            int validatedTimeValue = timeValue;

            if (this.IsValidTimeValue(this.Text, out validatedTimeValue))
            {
                timeValue = validatedTimeValue;
                this.SetCurrentValue(ValueProperty, (uint)timeValue);
            }

            this.RefreshTimeText(timeValue);
        }

        private bool IsValidTimeValue(string timeText, out int timeValue)
        {
            timeValue = 0;
            // Blank input is invalid. There is no special text for zero, so zero must be typed in
            // hours-and-minutes form such as 00:00.
            if (timeText.Trim().Length > 0)
            {
                timeValue = 0;

                //Split with timeseparator and if timeText doesnot contain seconds part if ignore, otherwise return false
                string[] timeValues = timeText.Split(timeSeparator.ToCharArray());
                // Two or three parts pass, and any third part is ignored.
                if (timeValues.Length == 1 || timeValues.Length > 3)
                {
                    return false;
                }

                int minutePart, hourPart;
                // Hours are checked against MaxHours: with MaxHours 8, 09:00 fails while 08:59
                // gives 539.
                if (int.TryParse(timeValues[0], out hourPart) == false || (hourPart < 0 || hourPart > this.MaxHours))
                {
                    return false;
                }

                if (int.TryParse(timeValues[1], out minutePart) == false || (minutePart < 0 || minutePart > 59))
                {
                    return false;
                }

                if (hourPart > 0)
                {
                    timeValue = hourPart * 60;
                }

                if (minutePart > 0)
                {
                    timeValue = timeValue + minutePart;
                }

                if (timeValue > (this.MaxHours * 60) + 59)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        private string GetTimeText(int timeValue)
        {
            int hour = 0, minute = 0;
            string timeText = string.Empty;
            
            // Always formats the value, including zero as 00:00 where the separator is ':'; 90
            // becomes 01:30.
            minute = timeValue % 60;
            hour = Convert.ToInt32(timeValue / 60);
            timeText = String.Format("{0:D2}", hour) + this.timeSeparator + String.Format("{0:D2}", minute);

            return timeText;
        }
    }
}
