/*
 * A TextBox that shows a coordinate as a number followed by a localized direction text. It keeps
 * the number in timeValue as signed degrees and exposes Value in tenths, with south and west
 * negative. Gaining focus shows the bare signed number for editing. Losing focus parses it back
 * and redraws the number-plus-direction form. Direction only chooses which pair of direction texts
 * RefreshTimeText uses.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for TimeZoneControl.xaml
    /// </summary>
    public partial class TimeZoneControl : System.Windows.Controls.TextBox
    {
        /// <summary>
        /// Signed degrees, such as -45.5 for 45.5 south or west, which Value exposes as -455.
        /// </summary>
        private float timeValue = 0;
        private TimeZoneDirection direction;
        private IBelridorI18NReaderInstance stringManager;
        private string north;
        private string south;
        private string east;
        private string west;

        public TimeZoneControl()
        {
            InitializeComponent();
            LoadStrings();
            LostFocus += new RoutedEventHandler(TimeZoneControl_LostFocus);
            // Caps typed input at seven characters.
            base.MaxLength = 7;
        }

        /// <summary>
        /// Time is maintained negative time when it is S/W.
        /// </summary>
        public int Value
        {
            get
            {
                //Value is stored 10 time the time value.
                return Convert.ToInt32(timeValue * 10);
            }
            set
            {
                //Value has been stored as 10 time the actual value. This converts back to actual one.
                timeValue = ((float)value) / 10;
                // Redraws immediately so a Value set from code appears with its direction text.
                RefreshTimeText();
            }
        }

        public TimeZoneDirection Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Shows the plain signed number, such as -45.5, so the user edits the sign rather than
            // the direction text; the minus key is allowed for this.
            float textFieldValue = (float)this.Value / 10;
            Text = textFieldValue.ToString();
            SelectAll();
        }

        /// <summary>
        /// After the base TextBox has processed the key, marks it handled unless it is a digit,
        /// numpad digit, period, minus, space, Delete, left or right arrow, or Alt.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key < Key.D0 || e.Key > Key.D9)
            {

                if (e.Key < Key.NumPad0 || e.Key > Key.NumPad9)
                {
                    if (e.Key != Key.OemPeriod && e.Key != Key.Delete && e.Key != Key.OemMinus && e.Key != Key.Space &&
                        e.Key != Key.Right && e.Key != Key.Left && e.Key != Key.LeftAlt && e.Key != Key.RightAlt)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void LoadStrings()
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();
            north = stringManager.GetString(I18NStringKey.MODELVIEW_TEXTBOX_LATLONG_NORTH);
            south = stringManager.GetString(I18NStringKey.MODELVIEW_TEXTBOX_LATLONG_SOUTH);
            east = stringManager.GetString(I18NStringKey.MODELVIEW_TEXTBOX_LATLONG_EAST);
            west = stringManager.GetString(I18NStringKey.MODELVIEW_TEXTBOX_LATLONG_WEST);
        }
        /// <summary>
        /// Shows the absolute value followed by the direction text for the sign: -455 shows 45.5
        /// plus the south or west text, and 455 shows 45.5 plus the north or east text.
        /// </summary>
        private void RefreshTimeText()
        {
            if (timeValue < 0)
            {
                if (this.direction == TimeZoneDirection.NorthSouth)
                {
                    this.Text = Convert.ToString(this.Value / (float)10 * -1) + " " + this.south;
                }
                else
                {
                    this.Text = Convert.ToString(this.Value / (float)10 * -1) + " " + this.west;
                }
            }
            else
            {
                if (this.direction == TimeZoneDirection.NorthSouth)
                {
                    this.Text = Convert.ToString(this.Value / (float)10) + " " + this.north;
                }
                else
                {
                    this.Text = Convert.ToString(this.Value / (float)10) + " " + this.east;
                }
            }

        }

        /// <summary>
        /// Empty text keeps the previous value. Otherwise the first space-separated token is
        /// parsed. The last character of the trimmed text is compared case-insensitively with the
        /// south and west texts, so only one-character direction texts can negate the number; for
        /// example, 45.5, a space and that south character gives -45.5. An unparseable number
        /// leaves timeValue unchanged, and the text is redrawn in every case.
        /// </summary>
        private void TimeZoneControl_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.Text.Trim().Length != 0)
            {
                float floatValue = 0;
                string timeTobeconverted = this.Text.Trim(' ').Split(' ')[0];
                string direction = this.Text.Trim(' ');
                //Last char
                string directionPrefix = direction.Substring(direction.Length - 1);
                if (float.TryParse(timeTobeconverted, out floatValue))
                {
                    this.timeValue = float.Parse(timeTobeconverted);
                    if (string.Compare(directionPrefix, west, true) == 0 || string.Compare(directionPrefix, south, true) == 0)
                    {
                        this.timeValue = -this.timeValue;
                    }
                }
                
            }
            RefreshTimeText();
        }
    }
}
