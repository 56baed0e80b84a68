/*
 * Keeps on-screen engraving text boxes in step with EngravingData. Typed, pasted or changed text
 * is normalized and written to the Text or Text2 slot. When the model's setter rejects it with a
 * PreValidationException of code ValidationRuleFailedDefault, characters are dropped and the write is retried until a
 * value is accepted or no text is left. Caret moves are queued on the dispatcher at Render priority so they land
 * after the TextBox finishes its own update. Paste is allowed only if the would-be text, measured
 * in inches with System.Drawing, fits the slot's WidthLeftRightJustified. Other helpers select the
 * engraving slot or text box of the list box's selected device, record the active slot tag on the
 * list box, and recolor the engraving icon brushes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Font = System.Drawing.Font;
using Color = System.Windows.Media.Color;
using Brush = System.Windows.Media.Brush;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Stateless; all state lives in the TextBox, EngravingData and RealisticControlStationListBox
    /// that callers pass in.
    /// </summary>
    public static class EngravingHelper
    {
        /// <summary>
        /// Slot 1 overload, the same as passing engravingSlotNumber 1, which writes Text.
        /// </summary>
        public static void ValidateEngravingTextLength(TextBox engravingTextBox, EngravingData engravingData)
        {
            ValidateEngravingTextLength(engravingTextBox, engravingData, 1);
        }
        /// <summary>
        /// The caret is set later through the dispatcher rather than at once, so the move happens
        /// after the current text change is processed. Dispatcher.CurrentDispatcher belongs to the
        /// calling thread, so this must be called on the UI thread that owns textBox.
        /// </summary>
        internal static void SetCaretIndex(TextBox textBox, int caretPosition)
        {
            //To address SelectionStart caused invalid UI Access
            UtilityFunctions.RunOnUIThreadAsync(System.Windows.Threading.Dispatcher.CurrentDispatcher, new Action(delegate
            {
                textBox.CaretIndex = caretPosition;
            }), System.Windows.Threading.DispatcherPriority.Render);
        }
        /// <summary>
        /// Does nothing unless the box has keyboard focus, so text that arrives without user focus
        /// is not reprocessed here. Slot number 2 maps to Text2; any other number, including 0,
        /// maps to Text.
        /// </summary>
        public static void ValidateEngravingTextLength(TextBox engravingTextBox, EngravingData engravingData, uint engravingSlotNumber)
        {
            if (engravingData != null && engravingTextBox.IsKeyboardFocused)
            {
                //when user enter and backspace then entered text may have more spaces it should be normalize 
                string text = EngravingData.GetNormalizedEngravingText(engravingTextBox.Text);
                //get existing text
                string beforeChangingText = engravingData.Text;
                if (engravingSlotNumber == 2)
                    beforeChangingText = engravingData.Text2;
                //check existing text is different from entered text
                if (!beforeChangingText.Equals(text))
                {
                    //check complete text is entered
                    if (text.Length == engravingTextBox.CaretIndex)
                    {
                        //when user enter blank at the end of string, TextBox view will remove the last space and entered text will become one letter less and validation will fail, this additional logic is to handle this
                        var flag = false;
                        // Caret at the end means the edit was at the tail. The setter is retried,
                        // cutting one trailing character after each ValidationRuleFailedDefault rejection, until a
                        // value is accepted; a rejection of another code, or of empty text, ends the
                        // loop and the model keeps its previous value. Example: "ABCDE" with caret 5 where only four
                        // characters fit is rejected once, then "ABCD" is stored and the caret
                        // goes to 4.
                        while (!flag)
                        {
                            try
                            {
                                if (engravingSlotNumber == 2)
                                {
                                    engravingData.Text2 = text;
                                }
                                else
                                {
                                    engravingData.Text = text;
                                }
                                flag = true;
                            }
                            catch (PreValidationException wpfExc)
                            {
                                if (wpfExc.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault && text.Length > 0)
                                {
                                    text = text.Substring(0, text.Length - 1);
                                }
                                else
                                    flag = true;
                            }
                        }
                        SetCaretIndex(engravingTextBox, text.Length);
                    }
                    else
                    {
                        try
                        {
                            // Mid-text edit: the caret is read before the write. If the setter
                            // accepts but the stored value differs from text, the caret steps back
                            // one; otherwise it stays put.
                            var caretPosition = engravingTextBox.CaretIndex;
                            if (engravingSlotNumber == 2)
                            {
                                engravingData.Text2 = text;
                                if (caretPosition > 0 && (engravingData.Text2 != text))
                                    SetCaretIndex(engravingTextBox, caretPosition - 1);
                                else
                                    SetCaretIndex(engravingTextBox, caretPosition);
                            }
                            else
                            {
                                engravingData.Text = text;
                                if (caretPosition > 0 && (engravingData.Text != text))
                                    SetCaretIndex(engravingTextBox, caretPosition - 1);
                                else
                                    SetCaretIndex(engravingTextBox, caretPosition);
                            }
                        }
                        catch (PreValidationException wpfExc)
                        {
                            if (wpfExc.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                            {
                                // On rejection the character just left of the caret is removed and
                                // the result is written back to the box. Example: "AB1C" with
                                // caret 3 removes index 2, giving "ABC" with caret 2. With caret
                                // 0, index 0 is removed and no caret move is queued.
                                var caretPosition = engravingTextBox.CaretIndex;
                                var startIndex = caretPosition == 0 ? 0 : caretPosition - 1;
                                //remove text from caretposition
                                text = text.Remove(startIndex, 1);
                                engravingTextBox.Text = text;
                                //move caret position to existing caret position
                                if (caretPosition > engravingTextBox.Text.Length)
                                {
                                    SetCaretIndex(engravingTextBox, engravingTextBox.Text.Length);
                                }
                                else
                                {
                                    if (startIndex > 0)
                                        SetCaretIndex(engravingTextBox, startIndex);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses which engraving control gets the selection for the list box's selected,
        /// non-deleted device. With button engraving, the first radio button whose EngravingData
        /// leads back to that device is checked, unless one is already checked. With faceplate
        /// engraving, a faceplate text box is focused. With neither, every checked radio button in
        /// the list box is unchecked.
        /// </summary>
        public static void SelectFaceplateEngravingSlot(RealisticControlStationListBox listBox)
        {
            if (listBox != null)
            {
                var device = listBox.SelectedItem as ControlStationDeviceModelView;
                if (device != null && !device.IsDeleted)
                {
                    if (device.IsButtonEngravingSupported)
                    {
                        // The query is deferred, so each Any and First call below walks the visual
                        // tree again.
                        var btnCollections = UtilityFunctions.FindVisualChildren<RadioButton>(listBox).Where(btn =>
                            btn.DataContext is EngravingData &&
                            ((EngravingData)btn.DataContext).EngravingPosition != null &&
                            device ==
                            ((EngravingData)btn.DataContext).EngravingPosition.GetAncestorObject(ObjectType.ControlStationDevice) as
                                ControlStationDeviceModelView);
                        //make sure one button is not already selected
                        if (btnCollections.Any())
                        {
                            if (!btnCollections.Any(btn => btn.IsChecked != null && btn.IsChecked.Value))
                            {
                                btnCollections.First().IsChecked = true;
                            }
                        }
                    }
                    else
                    {
                        //Grafiks T and PRJ
                        var buttons = UtilityFunctions.FindVisualChildren<RadioButton>(listBox);
                        if (device.IsFaceplateEngravingSupported)
                        {
                            //keeps the existing seeTouch faceplate engraving working
                            var faceplateEngravingSlotNumber = device.FaceplateEngravingsData[0].EngravingSlotNumber;
                            // The stored tag is used only if its first character matches the
                            // default slot's and this device has a slot with exactly that number.
                            // The tag is list-box-wide state that the click and focus handlers
                            // also set.
                            if (!string.IsNullOrEmpty(listBox.EngravingTextboxTag) &&
                                listBox.EngravingTextboxTag.Substring(0, 1)
                                .Equals(faceplateEngravingSlotNumber.Substring(0, 1)) &&
                                device.FaceplateEngravingsData.FirstOrDefault(fp => fp.EngravingSlotNumber.Equals(listBox.EngravingTextboxTag)) != null) //listBox.EngravingTextboxTag will not have valid data always
                            {
                                faceplateEngravingSlotNumber = listBox.EngravingTextboxTag;
                            }
                            SelectFaceplateEngravingTextBox(listBox, faceplateEngravingSlotNumber);
                        }
                        else
                        {
                            foreach (var rbtn in buttons.Where(rbtn => rbtn.IsChecked.GetValueOrDefault()))
                            {
                                rbtn.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the list selection, then selects all text in and focuses the first
        /// SpellHighlightingTextBox whose Tag equals the slot number and which is not already
        /// focused. Tag must be a string with the same characters to match. The tag is stored on
        /// the list box even when no box matched.
        /// </summary>
        public static void SelectFaceplateEngravingTextBox(RealisticControlStationListBox listBox, string faceplateEngravingSlotNumber)
        {
            listBox.UnselectAll();
            var textBoxCollections = UtilityFunctions.FindVisualChildren<SpellHighlightingTextBox>(listBox);
            foreach (var textBox in textBoxCollections)
            {
                // A box that already has focus is passed over, so its current caret and selection
                // are left as they are.
                if (!faceplateEngravingSlotNumber.Equals(textBox.Tag) || textBox.IsFocused)
                    continue;
                textBox.SelectAll();
                textBox.Focus();
                break;
            }
            listBox.EngravingTextboxTag = faceplateEngravingSlotNumber;
        }

        /// <summary>
        /// Stores the text box's Tag as the active slot on the enclosing list box and raises its
        /// engraving-selected event, passing true here and false in the faceplate variant. It does
        /// nothing if there is no list box, the list box is disabled or the Tag is null. The cast
        /// requires Tag to be a string.
        /// </summary>
        public static void SelectButtonEngravingSlot(TextBox textBox, RoutedEventArgs e)
        {
            if (textBox != null)
            {
                var listBox = UIHelper.FindVisualParent<RealisticControlStationListBox>(textBox);
                if (listBox != null && listBox.IsEnabled && textBox.Tag != null)
                {
                    listBox.EngravingTextboxTag = (string)textBox.Tag;
                    listBox.RaiseEngravingTextBoxSelected(textBox, e, true);
                }
            }
        }
        /// <summary>
        /// Does what SelectButtonEngravingSlot does, but also records which list item owns the box,
        /// using the DataContext of the nearest RealisticControlBase ancestor. IndexOf gives -1
        /// when that DataContext is not among Items.
        /// </summary>
        public static void SelectFaceplateEngravingSlot(TextBox textBox, RoutedEventArgs e)
        {
            if (textBox != null)
            {
                var listBox = UIHelper.FindVisualParent<RealisticControlStationListBox>(textBox);
                var rcb = UIHelper.FindVisualParent<RealisticControlBase>(textBox);
                if (listBox != null && listBox.IsEnabled && textBox.Tag != null)
                {
                    if (rcb != null)
                    {
                        listBox.IndexOfDeviceSelectedForFaceplateEngraving = listBox.Items.IndexOf(rcb.DataContext);
                    }

                    listBox.EngravingTextboxTag = (string)textBox.Tag;
                    listBox.RaiseEngravingTextBoxSelected(textBox, e, false);
                }
            }
        }

        /// <summary>
        /// Entry point for slot 2 text. It returns early when there is no data, when the text
        /// already equals Text2, or when the box lacks keyboard focus. Otherwise it branches on the
        /// caret: at the end the append path trims the text to fit, and inside the text the
        /// mid-text path runs. Callers in this class pass normalized text.
        /// </summary>
        public static void ChangeEngravingDataText2(TextBox engravingTextBox, EngravingData engravingData, string textString)
        {
            if (engravingData == null || engravingData.Text2.Equals(textString) || !engravingTextBox.IsKeyboardFocused)
                return;

            if (textString.Length == engravingTextBox.CaretIndex)
            {
                ProcessAppendedText(engravingTextBox, engravingData, textString, true);
            }
            else
            {
                ProcessMidTextChange(engravingTextBox, engravingData, textString, engravingTextBox.CaretIndex, true);
            }
        }

        /// <summary>
        /// Slot 1 counterpart of ChangeEngravingDataText2; it compares against and writes Text.
        /// </summary>
        public static void ChangeEngravingDataText(TextBox engravingTextBox, EngravingData engravingData, string textString)
        {
            if (engravingData == null || engravingData.Text.Equals(textString) || !engravingTextBox.IsKeyboardFocused)
                return;

            if (textString.Length == engravingTextBox.CaretIndex)
            {
                ProcessAppendedText(engravingTextBox, engravingData, textString, false);
            }
            else
            {
                ProcessMidTextChange(engravingTextBox, engravingData, textString, engravingTextBox.CaretIndex, false);
            }
        }

        /// <summary>
        /// Stores the longest accepted prefix via GetValidText and puts the caret at its end; the
        /// TextBox text itself is not rewritten here.
        /// </summary>
        private static void ProcessAppendedText(TextBox engravingTextBox, EngravingData engravingData, string textString,
            bool isText2)
        {
            var validText = GetValidText(engravingData, textString, isText2);
            SetCaretIndex(engravingTextBox, validText.Length);
        }

        /// <summary>
        /// Writes the whole edited string. If it is accepted, the caret is kept or stepped back
        /// one. If it is rejected with Failed, the text is shortened and the box is reloaded from
        /// the model. Rejections with other error codes are ignored.
        /// </summary>
        private static void ProcessMidTextChange(TextBox engravingTextBox, EngravingData engravingData, string textString,
            int caretPosition, bool isText2)
        {
            try
            {
                if (isText2)
                {
                    engravingData.Text2 = textString;
                }
                else
                {
                    engravingData.Text = textString;
                }

                AdjustCaretPosition(engravingTextBox, engravingData, textString, caretPosition, isText2);
            }
            catch (PreValidationException exception)
            {
                if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                {
                    HandleValidationFailure(engravingTextBox, engravingData, textString, caretPosition, isText2);
                }
            }
        }

        /// <summary>
        /// Retries the setter, dropping the last character after each Failed rejection. The loop
        /// stops when a value is accepted, when the remaining text is empty or whitespace, or on
        /// any other error code, so it always ends. It returns the last text tried, which was not
        /// stored if it ended by one of the last two exits. Example: for "KITCHEN" where five
        /// characters fit, "KITCHEN" and "KITCHE" are rejected and "KITCH" is returned.
        /// </summary>
        private static string GetValidText(EngravingData engravingData, string textString, bool isText2)
        {
            var flag = false;
            var text = textString;

            while (!flag)
            {
                try
                {
                    if (isText2)
                    {
                        engravingData.Text2 = text;
                    }
                    else
                    {
                        engravingData.Text = text;
                    }

                    flag = true;
                }
                catch (PreValidationException exception)
                {
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        flag = true;
                    }
                    else if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                    {
                        text = text.Substring(0, text.Length - 1);
                    }
                    else
                    {
                        flag = true;
                    }
                }
            }

            return text;
        }

        private static void AdjustCaretPosition(TextBox engravingTextBox, EngravingData engravingData, string textString,
            int caretPosition, bool isText2)
        {
            // Compares what the model kept with what was written. Example: caret 4 with a changed
            // stored value moves the caret to 3; an unchanged value, or caret 0, keeps the caret
            // where it is.
            var isTextChanged = (isText2 ? engravingData.Text2 : engravingData.Text) != textString;

            if (caretPosition > 0 && isTextChanged)
            {
                SetCaretIndex(engravingTextBox, caretPosition - 1);
            }
            else
            {
                SetCaretIndex(engravingTextBox, caretPosition);
            }
        }

        private static void HandleValidationFailure(TextBox engravingTextBox, EngravingData engravingData, string textString,
            int caretPosition, bool isText2)
        {
            // The last character of textString is dropped, and ChangeEngravingText keeps cutting
            // from the end until the setter accepts. Example: "ABCDEFG" rejected with caret 3
            // tries "ABCDEF" first.
            var startIndex = caretPosition == 0 ? 0 : caretPosition - 1;
            var newText = textString.Remove(textString.Length - 1, 1);

            ChangeEngravingText(engravingData, newText, startIndex, isText2 ? 2 : 1);
            // The box is reloaded from the model rather than from newText, because the accepted
            // value may be shorter. The caret is then clamped to the new length.
            engravingTextBox.Text = isText2 ? engravingData.Text2 : engravingData.Text;

            if (caretPosition > engravingTextBox.Text.Length)
            {
                SetCaretIndex(engravingTextBox, engravingTextBox.Text.Length);
            }
            else
            {
                SetCaretIndex(engravingTextBox, caretPosition);
            }
        }

        /// <summary>
        /// This function will change Engravings text with validation
        /// </summary>
        /// <param name="data"></param>
        /// <param name="text"></param>
        /// <param name="startIndex"></param>
        private static void ChangeEngravingText(EngravingData data, string text, int startIndex, int engravingSlot)
        {
            // Writes to slot 1 or 2; any other slot number writes nothing. On a
            // PreValidationException the handler below may retry with one character fewer.
            try
            {
                ApplyTextToEngravingData(data, text, engravingSlot);
            }
            catch (PreValidationException exception)
            {
                HandleEngravingTextValidationFailure(data, text, startIndex, engravingSlot, exception);
            }
        }

        private static void ApplyTextToEngravingData(EngravingData data, string text, int engravingSlot)
        {
            switch (engravingSlot)
            {
                case 1:
                    data.Text = text;
                    break;
                case 2:
                    data.Text2 = text;
                    break;
            }
        }

        private static void HandleEngravingTextValidationFailure(EngravingData data, string text, int startIndex,
            int engravingSlot, PreValidationException exception)
        {
            // Recursion continues only for Failed, non-empty text and a startIndex within 0 to
            // text.Length. startIndex falls by one per step and then holds at 0, so the text
            // length alone limits the depth. Other error codes end the attempt without rethrowing.
            if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault &&
                text.Length > 0 &&
                startIndex >= 0 &&
                startIndex <= text.Length)
            {
                startIndex = startIndex == 0 ? 0 : startIndex - 1;
                var newText = text.Remove(text.Length - 1, 1);
                ChangeEngravingText(data, newText, startIndex, engravingSlot);
            }
        }

        internal static void OnPaste(TextBox engravingTextBox, EngravingData engravingData)
        {
            if (engravingData != null && engravingTextBox != null && engravingTextBox.IsKeyboardFocused)
            {
                // Builds the post-paste string by putting the clipboard text in place of the
                // current selection in the normalized box text. It goes to slot 2 when Tag is "2"
                // and to slot 1 otherwise. Example: "HALL" with "AL" selected (start 1, length 2)
                // and clipboard "OO" gives "HOOL".
                string pasteData =
                    EngravingData.GetNormalizedEngravingText(engravingTextBox.Text);

                var tag = engravingTextBox.Tag as string;

                //Pasting data to Text property
                pasteData = pasteData.Substring(0, engravingTextBox.SelectionStart) +
                            BelridorWindowsClipboard.Instance.GetData() +
                            pasteData.Substring(engravingTextBox.SelectionStart + engravingTextBox.SelectionLength);

                if (tag != null && tag == "2")
                    ChangeEngravingDataText2(engravingTextBox, engravingData, pasteData);
                else
                    ChangeEngravingDataText(engravingTextBox, engravingData, pasteData);
            }
        }

        internal static void CanPaste(TextBox engravingTextBox, EngravingData engravingData,
            CanExecuteRoutedEventArgs e)
        {
            // Paste is enabled only when the combined text, set in the slot's FontSize in points,
            // measures narrower than WidthLeftRightJustified. While the box has focus the command
            // is always marked handled.
            if (engravingData != null && engravingTextBox != null && (engravingTextBox.IsFocused || engravingTextBox.IsKeyboardFocused))
            {
                //Framing the paste data into preexist data
                string pasteData = engravingTextBox.Text + BelridorWindowsClipboard.Instance.GetData();

                if (engravingTextBox.SelectionLength > 0)
                {
                    pasteData = pasteData.Remove(engravingTextBox.SelectionStart, engravingTextBox.SelectionLength);
                }
                // The 1x1 bitmap only supplies a Graphics for measuring; PageUnit Inch makes
                // MeasureString return inches.
                var drawingBitmap = new Bitmap(1, 1);
                using (var graphics = Graphics.FromImage(drawingBitmap))
                {
                    graphics.PageUnit = GraphicsUnit.Inch;
                    var stringMeasurements = graphics.MeasureString(pasteData, new Font(engravingTextBox.FontFamily.Source, (float)engravingData.FontSize, System.Drawing.FontStyle.Regular));
                    e.CanExecute = stringMeasurements.Width < engravingData.WidthLeftRightJustified;
                }
                e.Handled = true;
            }
        }

        internal static void OnEngravingTextChanged(TextBox engravingTextBox, EngravingData engravingData, bool isText2)
        {
            // Normalization needs data; with null data the change methods return at once anyway.
            if (engravingTextBox == null) return;
            var text = engravingTextBox.Text;
            if (engravingData != null)
            {
                text = EngravingData.GetNormalizedEngravingText(text);
            }
            if (isText2)
            {
                ChangeEngravingDataText2(engravingTextBox, engravingData, text);
            }
            else
            {
                ChangeEngravingDataText(engravingTextBox, engravingData, text);
            }
        }

        internal static void OnEngravingTextColorChanged(UserControl userControl, Brush engravingTextColor)
        {
            // The brush's ToString form is parsed back into a Color; for a SolidColorBrush this is
            // its color string.
            var convertFromString = TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(((object)engravingTextColor).ToString());
            if(convertFromString is not null && convertFromString is Color)
            {
                var newColor = (Color)convertFromString;
                // The three icon brushes are changed in place, so every element sharing these
                // resources takes the new color. FindResource throws on a missing key, and the
                // null checks only cover resources that are not SolidColorBrush. The brushes must
                // not be frozen.
                var borderColor = userControl.FindResource("EngravingIconsStrokeBrush") as SolidColorBrush;
                if (borderColor != null)
                    borderColor.Color = newColor;
                var nodeColor = userControl.FindResource("EngravingIconsNodeFillBrush") as SolidColorBrush;
                if (nodeColor != null)
                    nodeColor.Color = newColor;
                var nodeBorderColor = userControl.FindResource("EngravingIconsNodeStrokeBrush") as SolidColorBrush;
                if (nodeBorderColor != null)
                    nodeBorderColor.Color = newColor;
            }
        }

        /// <summary>
        /// Checks the paired radio button first, then records the text box's slot on the list box
        /// through SelectButtonEngravingSlot.
        /// </summary>
        internal static void OnEngravingTextBoxGotFocus(RadioButton radioButton, TextBox engravingTextBox, RoutedEventArgs e)
        {
            if (radioButton != null)
            {
                radioButton.IsChecked = true;
            }
            SelectButtonEngravingSlot(engravingTextBox, e);
        }
    }
}
