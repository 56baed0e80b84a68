/*
 * Edits a time of day held as minutes since midnight (0 to 1439) through an hour box, a minute box
 * and, when the culture's long time pattern uses a lowercase h, an AM/PM block created at runtime.
 * The Value dependency property is the public state: its change callback clamps it, copies it into
 * timeValue, redraws both boxes and raises TimeValueChanged. Typing goes the other way. The
 * TextChanged handlers keep the last accepted hours and minutes and revert anything out of range,
 * and LostFocus or an AM/PM change rebuilds Value from those fields. InitializeSettings must run
 * after InitializeComponent and before the first refresh, because it sets the hour range and
 * creates the AM/PM block that later code reads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for TimeClockTimeEditor.xaml
    /// </summary>
    public partial class TimeClockTimeEditor : UserControl
    {
        /// <summary>
        /// Value range in minutes since midnight: 1439 is 23 * 60 + 59, the last minute of the day.
        /// </summary>
        private const uint minimumValidValue = 0;
        private const uint maximumValidValue = 1439;
        private const uint maximumValidMinutes = 59;
        private const uint minimumValidMinutes = 0;

        /// <summary>
        /// Last accepted hour as shown on screen (1 to 12 in 12-hour mode, 0 to 23 otherwise).
        /// Out-of-range typing reverts to it, and CalculateCurrentTimeValue builds Value from it.
        /// </summary>
        private uint hours;
        /// <summary>
        /// Last accepted minute, 0 to 59, kept and used the same way as hours.
        /// </summary>
        private uint minutes;
        /// <summary>
        /// These defaults fit the 12-hour clock; InitializeSettings widens the range to 0 to 23
        /// when the culture's pattern uses H.
        /// </summary>
        private uint maximumValidHours = 12;
        private uint minimumValidHours = 1; 
        private const uint minutesInAnHour = 60;
        /// <summary>
        /// The designators are read once from the current culture when the control is built, and
        /// the AM/PM block's text is compared against them to decide the half of the day.
        /// </summary>
        private string amText = I18NManager.CurrentCulture.DateTimeFormat.AMDesignator;
        private string pmText = I18NManager.CurrentCulture.DateTimeFormat.PMDesignator;
        /// <summary>
        /// Caret positions are saved on KeyDown so that reformatting after a keystroke can put the
        /// caret back, capped at 2.
        /// </summary>
        private int hourTextBoxCursorPosition = 0;
        private int minuteTextBoxCursorPosition = 0;
        /// <summary>
        /// InitializeSettings replaces these with h, hh or HH and m or mm from the culture; only
        /// the two-letter forms get zero padding.
        /// </summary>
        private string hourFormat = "hh";
        private string minuteFormat = "mm";
        /// <summary>
        /// Minutes since midnight after clamping; RefreshTimeText splits this into hours, minutes
        /// and AM/PM.
        /// </summary>
        private uint timeValue = 0;
        /// <summary>
        /// True when the culture uses a 12-hour clock. textBlockAMPM exists only then, so every use
        /// of it is guarded by this flag.
        /// </summary>
        private bool isAMPMVisible = false;
        private TextBlock textBlockAMPM;


        public static DependencyProperty ValueProperty;

        /// <summary>
        /// Registers Value with a change callback, so every assignment, whether from code, a
        /// binding or the control's own focus handlers, passes through clamping and a redraw.
        /// </summary>
        static TimeClockTimeEditor()
        {
            PropertyMetadata valuePropetyMetaData = new PropertyMetadata(new PropertyChangedCallback(ValueChanged));
            ValueProperty = DependencyProperty.Register("Value", typeof(UInt32), typeof(TimeClockTimeEditor), valuePropetyMetaData);
        }

        public UInt32 Value
        {
            get 
            { 
                return (UInt32)GetValue(ValueProperty); 
            }
            set 
            { 
                SetValue(ValueProperty, value); 
            }
        }

        /// <summary>
        /// Writing the clamped value back changes nothing for in-range values; for 2000 it stores
        /// 1439, so Value never keeps an out-of-range number. The event is raised after the boxes
        /// are redrawn.
        /// </summary>
        private static void ValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TimeClockTimeEditor timeEditor = dependencyObject as TimeClockTimeEditor;
            UInt32 value = Convert.ToUInt32(args.NewValue);
            timeEditor.SanitizeValue(timeEditor.Value);
            timeEditor.Value = timeEditor.timeValue;
            timeEditor.RefreshTimeText();
            if (timeEditor.TimeValueChanged != null)
            {
                timeEditor.TimeValueChanged(timeEditor, timeEditor.Value);
            }
        }

        public delegate void TimeValueChangedEventHandler(object sender, UInt32 value);
        public event TimeValueChangedEventHandler TimeValueChanged;

        /// <summary>
        /// Clamps to at most 1439; for example 1500 becomes 1439 while 600 is kept.
        /// </summary>
        private void SanitizeValue(uint value)
        {
            if (value > maximumValidValue)
            {
                timeValue = maximumValidValue;
            }
            else if(value < minimumValidValue)
            {
                timeValue = minimumValidValue;
            }
            else
            {
                timeValue = value;
            }
        }

        /// <summary>
        /// timeValue starts at 0, so the boxes show midnight until Value is set.
        /// </summary>
        public TimeClockTimeEditor()
        {
            InitializeComponent();
            timeValue = 0;
            InitializeSettings();
            RefreshTimeText();
        }

        /// <summary>
        /// The fields are updated before the text is written, so the TextChanged handlers fired by
        /// these writes parse back the same numbers and accept them.
        /// </summary>
        private void RefreshTimeText()
        {
            uint minutes = GetMinutes(timeValue);
            uint hours = GetHours(timeValue);
            SetAMPMIfVisible(timeValue);
            this.hours = hours;
            this.minutes = minutes;
            this.txtMinutes.Text = this.minutes.ToString();
            this.txtHours.Text = this.hours.ToString();
            FormatMinutesText();
            FormatHoursText();
        }

        private uint GetMinutes(uint timeValue)
        {
            return timeValue % minutesInAnHour;
        }

        /// <summary>
        /// In 12-hour mode, hour 0 shows as 12 and afternoon hours drop by 12: 30 gives 12 (AM),
        /// and 780 gives 13, then 1. Hour 12 itself stays 12, so 750 shows as 12 PM.
        /// </summary>
        private uint GetHours(uint timeValue)
        {
            uint hours = 0;
            hours = timeValue / minutesInAnHour;
            if (isAMPMVisible)
            {
                if (hours == 0)
                {
                    hours = maximumValidHours;
                }
                //Issue #40337, %Continuous demand load chart is not showing data to 24 hours
                //if time is other than exactly 12.00 PM then it must crosses 12 in 12 hr format
                else if (hours > maximumValidHours)
                {
                    hours = hours - maximumValidHours;
                }
            }
            return hours;
        }

        private void SetAMPMIfVisible(uint timeValue)
        {
            if (isAMPMVisible)
            {
                string result = string.Empty;
                // Hours 12 to 23 are PM; for example 720 gives hour 12, which is above 11.
                if (timeValue / minutesInAnHour > (maximumValidHours - 1))
                {
                    result = pmText;
                }
                else
                {
                    result = amText;
                }
                this.textBlockAMPM.Text = result;
            }
        }

        /// <summary>
        /// Unhooks TextChanged so the padded text isn't validated again as typing. With mm, 5
        /// becomes 05.
        /// </summary>
        private void FormatMinutesText()
        {
            this.txtMinutes.TextChanged -= txtMinutes_TextChanged;
            if (string.Compare(this.minuteFormat, "mm") == 0)
            {
                this.txtMinutes.Text = string.Format("{0:D2}", this.minutes);
            }
            // The caret is capped at 2 because a valid minute has at most two digits.
            if (this.minuteTextBoxCursorPosition > 2)
            {
                this.txtMinutes.SelectionStart = 2;
            }
            else
            {
                this.txtMinutes.SelectionStart = this.minuteTextBoxCursorPosition;
            }
            this.txtMinutes.TextChanged += txtMinutes_TextChanged;
        }
        /// <summary>
        /// Same pattern as FormatMinutesText; hh and HH both pad, so 9 shows as 09.
        /// </summary>
        private void FormatHoursText()
        {
            this.txtHours.TextChanged -= txtHours_TextChanged;
            if (string.Compare(this.hourFormat, "hh") == 0 || string.Compare(this.hourFormat, "HH") == 0)
            {
                this.txtHours.Text = string.Format("{0:D2}", this.hours);
            }
            // In 12-hour mode a lone 0 left in the box is replaced by the current hours value.
            if (isAMPMVisible)
            {
                if (this.txtHours.Text.Trim().CompareTo("0") == 0)
                {
                    txtHours.Text = Convert.ToString(hours);
                }
            }
            if (this.hourTextBoxCursorPosition > 2)
            {
                this.txtHours.SelectionStart = 2;
            }
            else
            {
                this.txtHours.SelectionStart = this.hourTextBoxCursorPosition;
            }
            this.txtHours.TextChanged += txtHours_TextChanged;
        }
        /// <summary>
        /// Rebuilds minutes since midnight from the hours and minutes fields and the AM/PM text. 12
        /// AM maps to hour 0, and PM adds 720 except at 12. So 3:15 PM gives 3 * 60 + 15 + 720 =
        /// 915, 12:30 PM gives 750 and 12:30 AM gives 30. In 24-hour mode the result is hours * 60
        /// + minutes.
        /// </summary>
        private uint CalculateCurrentTimeValue()
        {
            uint timeValue = 0;
            if (isAMPMVisible)
            {
                uint hours;
                if (this.hours == maximumValidHours && string.Compare(textBlockAMPM.Text, amText) == 0)
                {
                    hours = 0;
                }
                else
                {
                    hours = this.hours;
                }
                timeValue = (hours * minutesInAnHour) + minutes;
                if (string.Compare(this.textBlockAMPM.Text, pmText) == 0 && hours != maximumValidHours)
                {
                    timeValue += (maximumValidHours * minutesInAnHour);
                }
            }
            else
            {
                uint hours = this.hours;
                timeValue = (hours * minutesInAnHour) + minutes;
            }
            return timeValue;

        }
        /// <summary>
        /// Selecting everything lets the first keystroke replace the shown hour.
        /// </summary>
        private void txtHours_GotFocus(object sender, RoutedEventArgs e)
        {
            this.txtHours.SelectAll();
        }

        /// <summary>
        /// Saved before the key changes the text, so FormatHoursText can restore it.
        /// </summary>
        private void txtHours_KeyDown(object sender, KeyEventArgs e)
        {
            this.hourTextBoxCursorPosition = this.txtHours.SelectionStart;
        }

        private void txtHours_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Returns early while the box is empty, or shows a single 0 in 12-hour mode, so a
            // partial entry such as the first digit of 05 isn't reverted. Because && binds tighter
            // than ||, the empty check applies in both modes.
            if (isAMPMVisible && string.Compare(txtHours.Text.Trim(), "0") == 0 || string.IsNullOrEmpty(txtHours.Text.Trim()))
            {
                return;
            }
            // Unhooked because the revert paths below write Text, which would otherwise re-enter
            // this handler.
            this.txtHours.TextChanged -= txtHours_TextChanged;
            // Three or more characters can't be a valid hour, so the text reverts to the last
            // accepted value.
            if (txtHours.Text.Trim().Length > 2)
            {
                this.txtHours.Text = this.hours.ToString();
                FormatHoursText();
            }
            else
            {
                uint hours;
                if (uint.TryParse(this.txtHours.Text, out hours))
                {
                    // The range follows the clock, either 1 to 12 or 0 to 23; in 12-hour mode,
                    // typing 13 reverts to the previous hour.
                    if (hours <= this.maximumValidHours && hours >= this.minimumValidHours)
                    {
                        this.hours = hours;
                    }
                    else
                    {
                        txtHours.Text = this.hours.ToString();
                        FormatHoursText();
                    }
                }
                else
                {
                    txtHours.Text = this.hours.ToString();
                    FormatHoursText();
                }
            }

            this.txtHours.TextChanged += txtHours_TextChanged;
        }

        /// <summary>
        /// Commits the edited hour to Value, which redraws through ValueChanged when the number
        /// changes. An empty box is filled back from timeValue; otherwise only the padding and
        /// caret are restored.
        /// </summary>
        private void txtHours_LostFocus(object sender, RoutedEventArgs e)
        {
            Value = CalculateCurrentTimeValue();
            if (string.IsNullOrEmpty(this.txtHours.Text.Trim()))
            {
                RefreshTimeText();
            }
            else
            {
                FormatHoursText();
            }
        }

        /// <summary>
        /// Selecting everything lets the first keystroke replace the shown minutes.
        /// </summary>
        private void txtMinutes_GotFocus(object sender, RoutedEventArgs e)
        {
            this.txtMinutes.SelectAll();
        }

        /// <summary>
        /// Saved before the key changes the text, so FormatMinutesText can restore it.
        /// </summary>
        private void txtMinutes_KeyDown(object sender, KeyEventArgs e)
        {
            this.minuteTextBoxCursorPosition = this.txtMinutes.SelectionStart;
        }
        private void txtMinutes_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text and a lone 0 are left alone so the user can type 05 one digit at a time.
            if (this.txtMinutes.Text.Trim() == "0" || this.txtMinutes.Text.Trim() == "")
            {
                if (this.txtMinutes.Text.Trim() == "0")
                {
                    this.minutes = 0;
                }
                return ;
            }
            this.txtMinutes.TextChanged -= txtMinutes_TextChanged;
            // Same rules as the hour box with a fixed range of 0 to 59; for example, 75 reverts to
            // the last accepted minute.
            if (this.txtMinutes.Text.Length > 2)
            {
                this.txtMinutes.Text = this.minutes.ToString();
                FormatMinutesText();
            }
            else
            {
                uint minutes;
                if (uint.TryParse(this.txtMinutes.Text, out minutes))
                {
                    if (minutes <= maximumValidMinutes && minutes >= minimumValidMinutes)
                    {
                        this.minutes = minutes;
                    }
                    else
                    {
                        this.txtMinutes.Text = this.minutes.ToString();
                        FormatMinutesText();
                    }
                }
                else
                {
                    this.txtMinutes.Text = this.minutes.ToString();
                    FormatMinutesText();
                }
            }
            this.txtMinutes.TextChanged += txtMinutes_TextChanged;
        }

        /// <summary>
        /// Mirrors txtHours_LostFocus for the minute box.
        /// </summary>
        private void txtMinutes_LostFocus(object sender, RoutedEventArgs e)
        {
            Value = CalculateCurrentTimeValue();
            if (string.IsNullOrEmpty(txtMinutes.Text.Trim()))
            {
                RefreshTimeText();
            }
            else
            {
                FormatMinutesText();
            }
        }

        /// <summary>
        /// A and P set the half of the day directly, Up and Down toggle it, and each change
        /// recomputes Value at once. Every key except Tab and Enter is marked handled, so only
        /// those two keep their usual behaviour.
        /// </summary>
        private void textBlockAMPM_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            if (e.Key == Key.A)
            {
                textBlock.Text = amText;
                Value = CalculateCurrentTimeValue();
            }
            else if (e.Key == Key.P)
            {
                textBlock.Text = pmText;
                Value = CalculateCurrentTimeValue();
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (string.Compare(textBlock.Text, amText) == 0)
                {
                    textBlock.Text = pmText;
                }
                else
                {
                    textBlock.Text = amText;
                }
                Value = CalculateCurrentTimeValue();
            }
            if (e.Key != Key.Tab && e.Key != Key.Enter)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focuses the block first so the highlight style shows, then toggles between AM and PM and
        /// commits the new Value.
        /// </summary>
        void textBlockAMPM_MouseUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = sender as TextBlock;
            textBlock.Focus();
            if (textBlock.Text.CompareTo(amText) == 0)
            {
                textBlock.Text = pmText;
            }
            else
            {
                textBlock.Text = amText;
            }
            uint timeValue = CalculateCurrentTimeValue();
            Value = timeValue;
        }
        /// <summary>
        /// Derives the clock style from the first h or H in the long time pattern. When one of them
        /// is missing, the pattern length stands in for its index so that Math.Min picks the other.
        /// For example, h:mm:ss tt finds h at index 0, giving a 12-hour clock with format h.
        /// HH:mm:ss gives H, format HH and an hour range of 0 to 23.
        /// </summary>
        private void InitializeSettings()
        {
            DateTimeFormatInfo info = I18NManager.CurrentCulture.DateTimeFormat;
            this.textBlockMinutesSeparator.Text = info.TimeSeparator;
            string longPattern = info.LongTimePattern;
            int hoursTokenIndex = Math.Min(longPattern.IndexOf('h') == -1 ? longPattern.Length : longPattern.IndexOf('h'),
                longPattern.IndexOf('H') == -1 ? longPattern.Length : longPattern.IndexOf('H'));   
            char hourToken = longPattern[hoursTokenIndex];
            isAMPMVisible = object.Equals(hourToken, 'h') ? true : false;
            this.hourFormat = GetFormatStringCheckingLeadingZero(longPattern, hourToken);
            this.minuteFormat = GetFormatStringCheckingLeadingZero(longPattern, 'm');
            if (!this.isAMPMVisible)
            {
                this.maximumValidHours = 23;
                this.minimumValidHours = 0;
            }
            ArrangeAMPMBlock();
        }
        /// <summary>
        /// Returns the token doubled when the next character repeats it, so hh gives hh and h:
        /// gives h; a token that is not in the pattern also comes back doubled.
        /// </summary>
        string GetFormatStringCheckingLeadingZero(string timeFormatString, char charToSearch)
        {
            string result = charToSearch.ToString();
            int index = timeFormatString.IndexOf(charToSearch);
            if (index < 0 || object.Equals(charToSearch, timeFormatString[index + 1]))
                result = result + charToSearch;
            return result;
        }

        /// <summary>
        /// Only a 12-hour clock gets the block, which must be created before it is placed and
        /// styled.
        /// </summary>
        private void ArrangeAMPMBlock()
        {
            if (isAMPMVisible)
            {
                CreateTextBlockForAMPM();
                MoveTextBlockForAMPM();
                AddTriggerToAMPMBlock();
            }
        }

        /// <summary>
        /// A TextBlock has no selection visuals, so this focus trigger switches to the system
        /// highlight colours to show that keyboard input goes to the block.
        /// </summary>
        private void AddTriggerToAMPMBlock()
        {
            Trigger focusTrigger = new Trigger();
            focusTrigger.Property = TextBlock.IsFocusedProperty;
            focusTrigger.Value = true;
            focusTrigger.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brushes.White));
            focusTrigger.Setters.Add(new Setter(TextBlock.BackgroundProperty, SystemColors.HighlightBrush));
            Style textEditStyle = new Style();
            textEditStyle.Triggers.Add(focusTrigger);
            textBlockAMPM.Style = textEditStyle;
        }

        /// <summary>
        /// Patterns that begin with tt put the designator before the hour box; all others append it
        /// after the minute box.
        /// </summary>
        private void MoveTextBlockForAMPM()
        {
            if (I18NManager.CurrentCulture.DateTimeFormat.LongTimePattern.Trim().IndexOf("tt") == 0)
            {
                //Add to the starting of the control for Arabic and hebrew.
                this.timePickControlPanel.Children.Insert(0, textBlockAMPM);
            }
            else
            {
                //Add to the last of the control for other other languages.
                this.timePickControlPanel.Children.Insert(this.timePickControlPanel.Children.Count, textBlockAMPM);
            }
        }

        /// <summary>
        /// Focusable is set because a TextBlock doesn't take keyboard focus by default, and the
        /// PreviewKeyDown handler needs focus to receive keys.
        /// </summary>
        private void CreateTextBlockForAMPM()
        {

            this.textBlockAMPM = new TextBlock();
            this.textBlockAMPM.MouseUp += new MouseButtonEventHandler(textBlockAMPM_MouseUp);
            this.textBlockAMPM.VerticalAlignment = VerticalAlignment.Center;
            this.textBlockAMPM.HorizontalAlignment = HorizontalAlignment.Center;
            this.textBlockAMPM.PreviewKeyDown += new KeyEventHandler(textBlockAMPM_PreviewKeyDown);
            this.textBlockAMPM.Focusable = true;
            this.textBlockAMPM.Padding = new Thickness(1, 1, 2, 1);
        }
    }
}
