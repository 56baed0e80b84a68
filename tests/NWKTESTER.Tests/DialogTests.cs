/*
 * Drives StepRunStopDialog and MaskValueDialog through their named child controls with
 * PerformClick. After each step, Application.DoEvents pumps the message loop so handlers and
 * visibility changes take effect before the asserts. Dialogs are opened modeless with Show, so the
 * test keeps running while they are up. The MaskValueDialog tests follow its two stages: OK shows
 * the converted value read-only and offers Yes and No, Yes accepts and disposes the dialog, No
 * returns to editing, and cancel disposes it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dialogs.MaskValueDialog;
using Xunit;

namespace NWKTESTER.Tests
{
    /// <summary>
    /// Drives the dialogs through their controls, as a user would; needs an X display.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// Searches the whole control tree by name. Single throws if the name is missing or used
        /// twice, so a renamed control fails the test.
        /// </summary>
        private static T Find<T>(Control form, string name) where T : Control
            => (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// DoEvents after the click lets any work the handler queued run before the caller checks
        /// the state.
        /// </summary>
        private static void Click(Control form, string button)
        {
            Find<Button>(form, button).PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void StepRunStopDialog_answers_and_hides_so_it_can_be_shown_again()
        {
            // After RUN the dialog is hidden but not disposed, and its title becomes "SINGLE
            // STEP". That lets the same instance be shown again for STOP.
            using (var dialog = new StepRunStopDialog())
            {
                dialog.Command = "SEND 01 02";
                dialog.Title = "LINE 7";
                dialog.Show();
                Application.DoEvents();
                Assert.Equal("SEND 01 02", Find<RichTextBox>(dialog, "CommandTextBox").Text);

                Click(dialog, "RunButton");
                Assert.Equal(StepRunStopDialog.STATUS.RUN, dialog.Status);
                Assert.False(dialog.Visible);
                Assert.Equal("SINGLE STEP", dialog.Title);

                dialog.Show();
                Application.DoEvents();
                Click(dialog, "StopButton");
                Assert.Equal(StepRunStopDialog.STATUS.STOP, dialog.Status);
                Assert.False(dialog.IsDisposed);
            }
        }

        /// <summary>
        /// Returns the dialog still open, with the mask format picked and the value typed but not
        /// yet submitted.
        /// </summary>
        private static MaskValueDialog ShowMaskValueDialog(string mask, string maskFormat, string value)
        {
            var dialog = new MaskValueDialog { Mask = mask, Hint = "replace bytes", Title = "REPLACE 1" };
            dialog.Show();
            Application.DoEvents();
            Find<RadioButton>(dialog, maskFormat).PerformClick();
            Find<MaskedTextBox>(dialog, "ValueTextBox").Text = value;
            return dialog;
        }

        [Fact]
        public void MaskValueDialog_pads_a_hex_value_to_the_mask_and_answers_yes()
        {
            // Mask FFFF is four hex digits, so "1f" becomes upper case and is left-padded with
            // zeros to "001F".
            var dialog = ShowMaskValueDialog("FFFF", "MaskHex", "1f");

            Click(dialog, "OkButton");
            Assert.Equal("001F", dialog.Value);
            // After OK, the value box is read-only and Yes is visible, so the dialog is waiting
            // for confirmation.
            Assert.True(Find<Button>(dialog, "YesButton").Visible);
            Assert.True(Find<MaskedTextBox>(dialog, "ValueTextBox").ReadOnly);

            Click(dialog, "YesButton");
            Assert.Equal(MaskValueDialog.STATUS.YES, dialog.Status);
            Assert.True(dialog.IsDisposed);
        }

        [Fact]
        public void MaskValueDialog_NO_restores_the_typed_value_and_CANCEL_closes()
        {
            // Leaving LITERAL for HEX makes the value HEX too; moving the mask on to DEC does not
            // change the value's format, so hex 1F is written as decimal 00031.
            var dialog = ShowMaskValueDialog("99999", "MaskHex", "1F");
            Find<RadioButton>(dialog, "MaskDec").PerformClick();

            Click(dialog, "OkButton");
            Assert.Equal("00031", dialog.Value);

            // No puts back the text as it was typed, "1F", and returns the dialog to editing with
            // OK visible and the box editable.
            Click(dialog, "NoButton");
            Assert.Equal(MaskValueDialog.STATUS.NO, dialog.Status);
            Assert.Equal("1F", dialog.Value);
            Assert.True(Find<Button>(dialog, "OkButton").Visible);
            Assert.False(Find<MaskedTextBox>(dialog, "ValueTextBox").ReadOnly);

            Click(dialog, "OkButton");
            // The cancel button's control name is "KancelButton". Pressing it from the
            // confirmation stage answers CANCEL and disposes the dialog.
            Click(dialog, "KancelButton");
            Assert.Equal(MaskValueDialog.STATUS.CANCEL, dialog.Status);
            Assert.True(dialog.IsDisposed);
        }

        // Coming to the front is no answer, so a dialog closed without a button answers cancel.
        [Fact]
        public void MaskValueDialog_closed_without_a_button_answers_cancel()
        {
            var dialog = new MaskValueDialog { Mask = "FF", Hint = "replace bytes", Title = "REPLACE 2" };
            dialog.Show();
            Application.DoEvents();
            // The virtual display has no window manager, so the form is brought to the front by hand.
            typeof(Form).GetMethod("OnActivated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { EventArgs.Empty });

            // Closing after activation, with no button pressed, is expected to report CANCEL.
            dialog.Close();
            Application.DoEvents();
            Assert.Equal(MaskValueDialog.STATUS.CANCEL, dialog.Status);
        }

        [Fact]
        public void MaskValueDialog_refuses_a_value_wider_than_the_mask()
        {
            var dialog = ShowMaskValueDialog("FF", "MaskHex", "123");
            string caption = null;
            // The refusal is a modal message box: a timer running inside its loop closes it.
            var timer = new Timer { Interval = 200 };
            // The message box is the first open form other than the dialog. Each tick returns
            // until the box appears, then records its caption and closes it, which lets the
            // blocked click return.
            timer.Tick += (sender, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != dialog);
                if (box == null)
                    return;
                caption = box.Text;
                timer.Stop();
                box.Close();
            };
            timer.Start();

            // PerformClick stays inside the message box's modal loop until the timer closes the
            // box.
            Click(dialog, "OkButton");
            Assert.Equal("REPLACE", caption);
            // Three hex digits are wider than mask FF's two, so the value stays "123" and the
            // dialog stays in editing with OK visible.
            Assert.Equal("123", dialog.Value);
            Assert.True(Find<Button>(dialog, "OkButton").Visible);
            // Closed by hand, because this test never reaches Yes or cancel.
            dialog.Close();
        }
    }
}
