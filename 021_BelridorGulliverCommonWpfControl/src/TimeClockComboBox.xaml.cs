/*
 * Editable drop-down for a duration in minutes, at most 240. It shows the value as hours and
 * minutes joined by the culture's time separator, and shows zero as the string read for
 * txtTimeAtSymbol. Value stores the minutes and rewrites the text at once. Typed text is parsed
 * only when focus leaves: valid text replaces Value, and invalid text is overwritten with the last
 * good Value. List entries come from the shared duration table through the same formatting, and a
 * visibility change resets Value to zero unless an entry after the first is selected.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for TimeClockComboBox.xaml
    /// </summary>
    public partial class TimeClockComboBox : ComboBox
    {
        private IBelridorI18NReaderInstance stringManager;
        private int timeValue=0;
        private const int MAX_HOURS = 4;
        /// <summary>
        /// Display text for a zero value; the same text is also accepted as input meaning zero.
        /// </summary>
        private string txtTimeAt;
        /// <summary>
        /// Read from the current culture at construction and used both to split input and to join
        /// hours and minutes.
        /// </summary>
        private string timeSeparator; 
        /// <summary>
        /// Registered in the static constructor; a change on it is forwarded to Value.
        /// </summary>
        public static DependencyProperty ValueProperty;

            
        public TimeClockComboBox()
        {
            InitializeComponent();

            stringManager = BelridorI18NReader.GetReader().GetInstance();
            txtTimeAt = stringManager.GetString(I18NStringKey.txtTimeAtSymbol);

            // FindResource throws when the key cannot be found. A resource that is not a Style
            // leaves Style null.
            this.Style = this.FindResource("DropDownListItemFontStyle") as Style;

            timeSeparator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;

            LostFocus += TimeClockComboBox_LostFocus;
            IsVisibleChanged += TimeClockComboBox_IsVisibleChanged;
        }

        static TimeClockComboBox()
        {
            PropertyMetadata propertyMetadata = new PropertyMetadata(new PropertyChangedCallback(ValueChanged));
            ValueProperty = DependencyProperty.Register("ValueProperty", typeof(int), typeof(TimeClockComboBox),
                                                        propertyMetadata);
        }

        public int Value
        {
            get
            {
                return timeValue;
            }

            set
            {
                // Stores the minutes without a range check and rewrites the text at once: 75 shows
                // as 01:15 where the separator is ':'.
                this.timeValue = value;
                RefreshTimeText(timeValue);
            }
        }

        ///<summary>
        /// This method should be called initially before assigning the Value to the control.
        ///</summary>
        public void LoadTimeValuesList()
        {
            // Clears the list before refilling it so repeated calls don't duplicate entries. Each
            // duration is formatted by GetTimeText, so a zero entry would show the txtTimeAtSymbol
            // text.
            this.Items.Clear();

            int [] timeDurations = TimeclockEventDurationValues.GetTimeDurations();

            for (int index = 0; index < timeDurations.Length; index++)
            {
                this.Items.Add( GetTimeText(timeDurations[index]) );
            }
        }

        private static void ValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TimeClockComboBox timeClockComboBox = dependencyObject as TimeClockComboBox;
            // Casts to int and routes the value through Value so the text follows the bound value.
            timeClockComboBox.Value = (int)args.NewValue;
        }

        private void TimeClockComboBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reset value when the visibility changes and no later entry is selected
            if (this.SelectedIndex <= 0)
            {
                this.Value = 0;
            }
        }

        private void RefreshTimeText(int timeValue)
        {
            this.Text = GetTimeText(timeValue);
        }

        #region TimeClockComboBoxEventHandlers
        private void TimeClockComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Validate();
        }
        #endregion

        private void Validate()
        {
            // Starts from the current value. If parsing fails the old value is kept, and the text
            // is rewritten from it, discarding what was typed.
            int validatedTimeValue = timeValue;

            if (IsValidTimeValue(this.Text, out validatedTimeValue))
            {
                timeValue = validatedTimeValue;
            }

            RefreshTimeText(timeValue);
        }

        private bool IsValidTimeValue(string timeText, out int timeValue)
        {
            timeValue = 0;
            // Blank or whitespace-only text is invalid.
            if (timeText.Trim().Length > 0)
            {
                timeValue = 0;

                //Check for incoming timeText matching to "at:" string
                //return with timeValue = 0 if True
                if (timeText.CompareTo(txtTimeAt) == 0)
                {
                    return true;
                }

                //Split with timeseparator and if timeText doesnot contain seconds part if ignore, otherwise return false
                string[] timeValues = timeText.Split(timeSeparator.ToCharArray());
                // Two or three parts pass. A third part is never parsed, so 01:30:xyz reads as 90
                // where the separator is ':'. Text without a separator gives one part and fails.
                if ( timeValues.Length == 1 || timeValues.Length > 3)
                {
                    return false;
                }

                int minutePart, hourPart; 
                // Hours 0 to 23 and minutes 0 to 59 are checked first; the 240-minute total
                // checked below is the tighter limit.
                if( int.TryParse( timeValues[0] , out hourPart ) == false || (hourPart < 0 || hourPart > 23 ) )
                {
                    return false;
                }

                if (int.TryParse(timeValues[1], out minutePart) == false || (minutePart < 0 || minutePart > 59))
                {
                    return false;
                }

                // Builds the total in minutes: 02:30 gives 120 + 30 = 150.
                if(hourPart > 0)
                {
                    timeValue = hourPart * 60;
                }

                if(minutePart > 0)
                {
                    timeValue = timeValue + minutePart;
                }

                // Anything above 240 minutes fails, e.g. 04:01 is 241.
                if (timeValue > 240)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Get time Text-HH:MM
        /// </summary>
        /// <returns></returns>
        private string GetTimeText(int timeValue)
        {
            // Zero maps to the txtTimeAtSymbol text. Any other value is split into two-digit hours
            // and minutes, so 135 becomes 02 and 15. Hours are not wrapped, so 1500 shows as 25
            // hours.
            int hour = 0, minute=0;
            string timeText= string.Empty;
            if (timeValue == 0)
            {
                timeText = txtTimeAt;
            }
            else
            {
                minute = timeValue % 60;
                hour = Convert.ToInt32 ( timeValue / 60 );
                timeText = string.Format("{0:D2}", hour) + timeSeparator + string.Format("{0:D2}", minute);
            }
            return timeText;
        }
    }
}
