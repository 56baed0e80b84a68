/*
 * Asks for a replacement value that must have exactly as many characters as the mask, then asks
 * the user to confirm it. The caller sets Hint, Mask and Title, shows the form, and reads Status
 * and Value after it closes. OK converts and checks the typed value, then swaps in a YES/NO/CANCEL
 * row with the inputs locked. NO returns to editing with the typed text restored from oldvalue,
 * while YES and CANCEL close the form. Only the mask's length is used, never its characters.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dialogs.MaskValueDialog
{
    public partial class MaskValueDialog : Form
    {
        /// <summary>
        /// Holds the text as typed before OK converted it, so NO can put it back.
        /// </summary>
        string oldvalue = "";
        /// <summary>
        /// Starts at CANCEL, so closing the form without pressing a button reports cancel.
        /// </summary>
        STATUS status = STATUS.CANCEL;

        public MaskValueDialog()
        {
            InitializeComponent();
            MaskLiteral.Checked = true;
        }

        public string Hint
        {
            set { HintTextBox.Text = value.ToUpper(); }
        }

        public string Mask
        {
            set { MaskTextBox.Text = value; }
        }

        public STATUS Status
        {
            get { return status; }
        }

        public String Title
        {
            set { this.Text = value; }
        }

        public string Value
        {
            get { return ValueTextBox.Text; }
        }

        public enum STATUS
        {
            YES,
            NO,
            CANCEL
        };

        /// <summary>
        /// True shows the confirmation buttons and locks the value box and both format groups;
        /// false shows OK and unlocks them.
        /// </summary>
        private void YesNoCancelButtons(bool state)
        {
            YesButton.Visible = state;
            NoButton.Visible = state;
            KancelButton.Visible = state;
            OkButton.Visible = !state;
            MaskRadioPanel.Enabled = !state;
            ValueRadioPanel.Enabled = !state;
            ValueTextBox.ReadOnly = state;
        }

        private void YesButton_Click(object sender, EventArgs e)
        {
            status = STATUS.YES;
            this.Close();
        }

        private void NoButton_Click(object sender, EventArgs e)
        {
            status = STATUS.NO;
            YesNoCancelButtons(false);
            ValueTextBox.Text = oldvalue;
            ValueTextBox.Focus();
        }

        private void KancelButton_Click(object sender, EventArgs e)
        {
            status = STATUS.CANCEL;
            this.Close();
        }

        /// <summary>
        /// Runs the NO handler so the form is in edit mode, with focus on the value box, when it
        /// comes to the front. Coming to the front is no answer, so the status is kept.
        /// </summary>
        private void MaskValueDialog_Activated(object sender, EventArgs e)
        {
            STATUS keptStatus = status;
            NoButton.PerformClick();
            status = keptStatus;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (MaskTextBox.Text.Length == 0)
                    throw new Exception("<MASK> length cannot be zero");
                if (ValueTextBox.Text.Length == 0)
                    throw new Exception("<VALUE> length cannot be zero");
                oldvalue = ValueTextBox.Text;
                string value;
                int len = MaskTextBox.Text.Length;
                if (ValueLiteral.Checked)
                {
                    value = ValueTextBox.Text;
                }
                else
                {
                    long val;
                    if (ValueDec.Checked)
                        val = Convert.ToInt64(ValueTextBox.Text, 10);
                    else
                        val = Convert.ToInt64(ValueTextBox.Text, 16);

                    // A decimal or hex value is rewritten at the mask's width in the mask's base,
                    // zero-padded and with uppercase hex digits; e.g. mask length 4 with hex value
                    // 1F gives 001F, while hex 12345 stays five characters and fails the length
                    // check below.
                    if (MaskHex.Checked)
                    {
                        string format = String.Format("X{0}", len);
                        value = val.ToString(format);
                    }
                    else
                    {
                        string format = String.Format("D{0}", len);
                        value = val.ToString(format);
                    }
                }
                if (value.Length != len)
                    throw new Exception("<MASK> and <VALUE> lengths must match");
                value = value.Substring(value.Length - len, len);
                ValueTextBox.Text = value;
                YesNoCancelButtons(true);
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message,"REPLACE");
                ValueTextBox.Focus();
            }
        }

        /// <summary>
        /// Only LITERAL's change is wired here, so the value group copies the mask group only when
        /// LITERAL is entered or left, not when moving between HEX and DEC. This handler and the
        /// value-side one copy the same states back and forth, so their calls into each other
        /// settle.
        /// </summary>
        private void MaskLiteral_CheckedChanged(object sender, EventArgs e)
        {
            ValueHex.Checked = MaskHex.Checked;
            ValueDec.Checked = MaskDec.Checked;
            ValueLiteral.Checked = MaskLiteral.Checked;
            ValueTextBox.Focus();
        }

        private void ValueLiteral_CheckedChanged(object sender, EventArgs e)
        {
            MaskDec.Checked = ValueDec.Checked;
            MaskHex.Checked = ValueHex.Checked;
            MaskLiteral.Checked = ValueLiteral.Checked;
            ValueTextBox.Focus();
        }

        /// <summary>
        /// Each format change returns focus to the value box so typing can go on.
        /// </summary>
        private void MaskHex_CheckedChanged(object sender, EventArgs e)
        {
            ValueTextBox.Focus();
        }

        private void MaskDec_CheckedChanged(object sender, EventArgs e)
        {
            ValueTextBox.Focus();
        }

        private void ValueHex_CheckedChanged(object sender, EventArgs e)
        {
            ValueTextBox.Focus();
        }

        private void ValueDec_CheckedChanged(object sender, EventArgs e)
        {

            ValueTextBox.Focus();
        }
    }
}
