/*
 * Edits a latitude or longitude as a positive number plus a direction chosen in a combo box, and
 * exposes it as Value in tenths of a degree with south and west negative. Direction must be set
 * before Value, because it rebuilds the combo items that the Value setter selects. The direction
 * texts are read once from the I18N reader at construction, and the same strings drive both the
 * getter's sign check and the setter's selection. When the box loses keyboard focus, its text is
 * checked against 0 to 90 or 0 to 180, then either rounded to one decimal or rejected with a
 * warning.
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
    /// Interaction logic for LatLongEditor.xaml
    /// </summary>
    public partial class LatLongEditor : UserControl
    {
        /// <summary>
        /// Also supplies the validation warning's message and caption.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        private readonly string northDirection = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIMEZONE_DIRECTION_NORTH);
        private readonly string southDirection = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIMEZONE_DIRECTION_SOUTH);
        private readonly string eastDirection = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIMEZONE_DIRECTION_EAST);
        private readonly string westDirection = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TIMEZONE_DIRECTION_WEST);

        /// <summary>
        /// Decides whether the combo offers north and south or east and west, and which range the
        /// focus check applies.
        /// </summary>
        private TimeZoneDirection direction;

        public LatLongEditor()
        {
            InitializeComponent();
            this.txtValue.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(txtValue_LostKeyboardFocus);
        }

        public TimeZoneDirection Direction
        {
            get
            {
                return direction;
            }

            set
            {
                direction = value;
                // Clearing the items also drops the current selection, so Value must be set again
                // after Direction changes.
                this.cboDirection.Items.Clear();
                if (direction == TimeZoneDirection.NorthSouth)
                {
                    cboDirection.Items.Add(northDirection);
                    cboDirection.Items.Add(southDirection);
                }
                else
                {
                    cboDirection.Items.Add(eastDirection);
                    cboDirection.Items.Add(westDirection);
                }
            }
        }

        public int Value
        {
            get
            {
                // Tenths of a degree: 45.5 with the south text selected gives 455, negated to
                // -455. The cast truncates, so 12.34 gives 123.
                float result;
                if (!float.TryParse(this.txtValue.Text, out result))
                    result = 0;
                result *= 10;
                if ((string)this.cboDirection.SelectedItem == southDirection ||
                    (string)this.cboDirection.SelectedItem == westDirection)
                {
                    result *= -1;
                }
                return (int)result;
            }
            set
            {
                // The sign picks the direction and the box shows the absolute value; for example,
                // -455 shows 45.5 with south or west selected.
                float val = (value) / (float)10;     //Value has been stored as 10 time the actual value. This converts back to actual one.
                if (val < 0)
                {
                    if (direction == TimeZoneDirection.NorthSouth)
                    {
                        txtValue.Text = Convert.ToString(val * -1);
                        this.cboDirection.SelectedItem = southDirection;
                    }
                    else
                    {
                        txtValue.Text = Convert.ToString(val * -1);
                        this.cboDirection.SelectedItem = westDirection;
                    }
                }
                else
                {
                    if (direction == TimeZoneDirection.NorthSouth)
                    {
                        txtValue.Text = Convert.ToString(val);
                        this.cboDirection.SelectedItem = northDirection;
                    }
                    else
                    {
                        txtValue.Text = Convert.ToString(val);
                        this.cboDirection.SelectedItem = eastDirection;
                    }
                }
            }
        }

        /// <summary>
        /// The flag stays true only for a number from 0 up to 90 (north/south) or 180 (east/west).
        /// Otherwise a warning is shown, the event is marked handled and focus goes back to the
        /// box. Valid input is rounded to one decimal, so 12.34 becomes 12.3.
        /// </summary>
        void txtValue_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            bool doesValueExeedsMaximum = true;

            float floatValue;
            if (!float.TryParse(this.txtValue.Text, out floatValue))
                doesValueExeedsMaximum = false;
            else if (floatValue < 0)
                doesValueExeedsMaximum = false;
            else if (direction == TimeZoneDirection.NorthSouth && floatValue > 90)
                doesValueExeedsMaximum = false;
            else if (direction == TimeZoneDirection.EastWest && floatValue > 180)
                doesValueExeedsMaximum = false;

            if (!doesValueExeedsMaximum)
            {
                MessageBox.Show(stringManager.GetString(I18NStringKey.GENERALSTRINGS_LATLONG_VALIDATION_ERROR), stringManager.GetString(I18NStringKey.MESSAGEDIALOG_DEFAULT_CAPTION), MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Handled = true;
                this.txtValue.Focus();
            }
            else
                this.txtValue.Text = Math.Round(floatValue,1).ToString("0.0");
        }
    }
}
