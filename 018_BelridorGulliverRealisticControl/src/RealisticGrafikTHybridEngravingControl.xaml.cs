/*
 * Engraving editor with two lines of text that writes what the user types or pastes into the
 * EngravingData in DataContext: the first box feeds Text and the second, tagged "2", feeds Text2.
 * Each TextChanged or Paste normalizes the text, then hands it to ChangeEngravingDataText or
 * ChangeEngravingDataText2. When the model rejects a value with PreValidationException code
 * ValidationRuleFailedDefault, these retry with the last character dropped until it is accepted, and they
 * also keep the caret where the user expects it. CanPaste measures the text that would result and
 * allows the paste only if it fits the model's justified width. Changing EngravingTextColor
 * recolours the three icon brushes in the control's resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticGrafikTHybridEngravingControl : UserControl
    {
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(RealisticGrafikTHybridEngravingControl), new UIPropertyMetadata(false));

        public static readonly DependencyProperty AlwaysEditableProperty =
            DependencyProperty.Register("AlwaysEditable", typeof(bool), typeof(RealisticGrafikTHybridEngravingControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to true, so the XAML DataTrigger starts with EngravingPositionTemplate, which
        /// adds a margin of 2 around both boxes; false falls back to EngravingTemplate.
        /// </summary>
        public static readonly DependencyProperty UseEngravingPositionMarginsProperty =
            DependencyProperty.Register("UseEngravingPositionMargins", typeof(bool), typeof(RealisticGrafikTHybridEngravingControl), new UIPropertyMetadata(true));

        /// <summary>
        /// The default brush is a single metadata instance shared by every control of this type.
        /// The change callback runs only when the value changes, so the icon brushes keep their
        /// black XAML colour until a colour is set.
        /// </summary>
        public static readonly DependencyProperty EngravingTextColorProperty =
           DependencyProperty.Register("EngravingTextColor", typeof(System.Windows.Media.Brush), typeof(RealisticGrafikTHybridEngravingControl), new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black), EngravingTextColorChanged));

        /// <summary>
        /// Bound to the Height of both text boxes in either template.
        /// </summary>
        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(double), typeof(RealisticGrafikTHybridEngravingControl), new UIPropertyMetadata(20.0));

        /// <summary>
        /// A plain field behind Mode with no change notification; it starts at the enum's zero
        /// value.
        /// </summary>
        EngravingData.EngravingControlModes mode;

        public RealisticGrafikTHybridEngravingControl()
        {
            InitializeComponent();
        }

        public bool IsEditing
        {
            get { return (bool)GetValue(IsEditingProperty); }
            set { SetValue(IsEditingProperty, value); }
        }

        public bool AlwaysEditable
        {
            get { return (bool)GetValue(AlwaysEditableProperty); }
            set { SetValue(AlwaysEditableProperty, value); }
        }

        public bool UseEngravingPositionMargins
        {
            get { return (bool)GetValue(UseEngravingPositionMarginsProperty); }
            set { SetValue(UseEngravingPositionMarginsProperty, value); }
        }

        public System.Windows.Media.Brush EngravingTextColor
        {
            get { return (System.Windows.Media.Brush)GetValue(EngravingTextColorProperty); }
            set { SetValue(EngravingTextColorProperty, value); }
        }

        public double TextBoxHeight
        {
            get { return (double)GetValue(TextBoxHeightProperty); }
            set { SetValue(TextBoxHeightProperty, value); }
        }

        private static void EngravingTextColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this type only, so the cast cannot fail.
            RealisticGrafikTHybridEngravingControl control = (RealisticGrafikTHybridEngravingControl)d;
            control.UpdateIconsBrushes();
        }

        private void EngravingTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // When this control is part of a RadioButton's template, focusing either box checks
            // that button before the helper selects the engraving slot.
            if (TemplatedParent is RadioButton radioButton)
            {
                radioButton.IsChecked = true;
            }

            EngravingHelper.SelectButtonEngravingSlot(sender as TextBox, e);
        }

        private void EngravingTextBoxControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only View switches to Edit; a double-click in any other mode changes nothing.
            if (Mode == EngravingData.EngravingControlModes.View)
            {
                Mode = EngravingData.EngravingControlModes.Edit;
            }
        }

        /// <summary>
        /// Mutates the three SolidColorBrush resources in place rather than replacing them, so
        /// every element already using them picks up the new colour. The colour is obtained by
        /// converting the brush's string form back into a Color; for a SolidColorBrush that string
        /// is its colour value.
        /// </summary>
        public void UpdateIconsBrushes()
        {
            ((System.Windows.Media.SolidColorBrush)FindResource("EngravingIconsStrokeBrush")).Color = (System.Windows.Media.Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.Color)).ConvertFromString(EngravingTextColor.ToString());
            ((System.Windows.Media.SolidColorBrush)FindResource("EngravingIconsNodeFillBrush")).Color = (System.Windows.Media.Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.Color)).ConvertFromString(EngravingTextColor.ToString());
            ((System.Windows.Media.SolidColorBrush)FindResource("EngravingIconsNodeStrokeBrush")).Color = (System.Windows.Media.Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.Color)).ConvertFromString(EngravingTextColor.ToString());
        }

        private void EngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox engravingTextBox = sender as TextBox;
            string text = engravingTextBox.Text;
            // Text is normalized only when DataContext is an EngravingData; otherwise the raw text
            // goes on, and ChangeEngravingDataText ignores it because the data is null.
            EngravingData engravingData = DataContext as EngravingData;
            if (engravingData != null)
            {
                // Remove all spaces from start and end
                text = EngravingData.GetNormalizedEngravingText(engravingTextBox.Text);
            }

            ChangeEngravingDataText(engravingTextBox, engravingData, text);
        }

        private void SecondEngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox engravingTextBox = sender as TextBox;
            string text2 = engravingTextBox.Text;
            EngravingData engravingData = DataContext as EngravingData;
            if (engravingData != null)
            {
                // Remove all spaces from start and end
                text2 = EngravingData.GetNormalizedEngravingText(engravingTextBox.Text);
            }

            ChangeEngravingDataText2(engravingTextBox, engravingData, text2);
        }

        /// <summary>
        /// Same algorithm as ChangeEngravingDataText, applied to Text2 and slot 2. The Equals guard
        /// also stops the TextChanged raised when this method assigns engravingTextBox.Text,
        /// because the box then holds the model's own value.
        /// </summary>
        private static void ChangeEngravingDataText2(TextBox engravingTextBox, EngravingData engravingData, string textString)
        {
            // Need just to update and validate text changes from user interaction
            if (engravingData != null && !engravingData.Text2.Equals(textString) && engravingTextBox.IsKeyboardFocused)
            {
                // The caret is at the end of the text, so the edit was typed or pasted at the end,
                // and trimming from the end removes the newest characters.
                if (textString.Length == engravingTextBox.CaretIndex)
                {
                    bool isChanged = false;
                    // Example: if the model rejects "ABCD" with ValidationRuleFailedDefault but accepts
                    // "ABC", the first pass fails, the second stores "ABC", and the caret ends at
                    // 3.
                    while (!isChanged)
                    {
                        try
                        {
                            engravingData.Text2 = textString;
                            isChanged = true;
                        }
                        catch (PreValidationException ex)
                        {
                            // Empty text, or a rejection of another code, ends the loop even
                            // though the model refused it; the model then keeps its previous value.
                            if (string.IsNullOrEmpty(textString) || ex.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                            {
                                isChanged = true;
                            }
                            else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                            {
                                textString = textString.Substring(0, textString.Length - 1);
                            }
                        }
                    }

                    // Puts the caret after the last kept character.
                    EngravingHelper.SetCaretIndex(engravingTextBox, textString.Length);
                }
                else
                {
                    try
                    {
                        // The caret is read before the model is updated so it can be restored to
                        // the same spot afterwards.
                        int engravingCaretIndex = engravingTextBox.CaretIndex;
                        engravingData.Text2 = textString;

                        // Check if any of the not printable characters was typed
                        if (engravingCaretIndex > 0 && engravingData.Text2 != textString)
                        {
                            // The model stored something other than what was sent, so one
                            // character was dropped; stepping the caret back one keeps it after
                            // the same character.
                            EngravingHelper.SetCaretIndex(engravingTextBox, engravingCaretIndex - 1);
                        }
                        else
                        {
                            EngravingHelper.SetCaretIndex(engravingTextBox, engravingCaretIndex);
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                        {
                            int engravingCaretIndex = engravingTextBox.CaretIndex;
                            // Only passed on to ChangeEngravingText as a range guard; it does not
                            // choose which character is removed.
                            int textStringChangedCaretIndex = engravingCaretIndex == 0 ? 0 : engravingCaretIndex - 1;

                            // The character removed is the last one in the text, not the one at
                            // the caret.
                            textString = textString.Remove(textString.Length - 1, 1);
                            ChangeEngravingText(engravingData, textString, textStringChangedCaretIndex, 2);
                            // The box is overwritten with what the model finally kept, which may
                            // be shorter than what the user typed.
                            engravingTextBox.Text = engravingData.Text2;

                            // Clamps the caret: with the caret at 7 and 5 characters kept, it goes
                            // to 5.
                            if (engravingCaretIndex > engravingTextBox.Text.Length)
                            {
                                EngravingHelper.SetCaretIndex(engravingTextBox, engravingTextBox.Text.Length);
                            }
                            else
                            {
                                EngravingHelper.SetCaretIndex(engravingTextBox, engravingCaretIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the first line (Text, slot 1) in the same way as ChangeEngravingDataText2
        /// handles Text2.
        /// </summary>
        private static void ChangeEngravingDataText(TextBox engravingTextBox, EngravingData engravingData, string textString)
        {
            // Need just to update and validate text changes from user interaction
            if (engravingData != null && !engravingData.Text.Equals(textString) && engravingTextBox.IsKeyboardFocused)
            {
                if (textString.Length == engravingTextBox.CaretIndex)
                {
                    bool isChanged = false;
                    while (!isChanged)
                    {
                        try
                        {
                            engravingData.Text = textString;
                            isChanged = true;
                        }
                        catch (PreValidationException ex)
                        {
                            if (string.IsNullOrEmpty(textString) || ex.BusinessRulesErrorCodeEnum != BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                            {
                                isChanged = true;
                            }
                            else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                            {
                                textString = textString.Substring(0, textString.Length - 1);
                            }
                        }
                    }

                    EngravingHelper.SetCaretIndex(engravingTextBox, textString.Length);
                }
                else
                {
                    try
                    {
                        int engravingCaretIndex = engravingTextBox.CaretIndex;
                        engravingData.Text = textString;

                        // Check if any of the not printable characters was typed
                        if (engravingCaretIndex > 0 && engravingData.Text != textString)
                        {
                            EngravingHelper.SetCaretIndex(engravingTextBox, engravingCaretIndex - 1);
                        }
                        else
                        {
                            EngravingHelper.SetCaretIndex(engravingTextBox, engravingCaretIndex);
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                        {
                            int engravingCaretIndex = engravingTextBox.CaretIndex;
                            int textStringChangedCaretIndex = engravingCaretIndex == 0 ? 0 : engravingCaretIndex - 1;

                            textString = textString.Remove(textString.Length - 1, 1);
                            ChangeEngravingText(engravingData, textString, textStringChangedCaretIndex, 1);
                            engravingTextBox.Text = engravingData.Text;

                            if (engravingCaretIndex > engravingTextBox.Text.Length)
                            {
                                EngravingHelper.SetCaretIndex(engravingTextBox, engravingTextBox.Text.Length);
                            }
                            else
                            {
                                EngravingHelper.SetCaretIndex(engravingTextBox, engravingCaretIndex);
                            }
                        }
                    }
                }
            }
        }

        private static void ChangeEngravingText(EngravingData data, string text, int startIndex, int engravingSlot)
        {
            try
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
            catch (PreValidationException ex)
            {
                // Both startIndex and the length shrink by one per step, so a startIndex that
                // starts within 0..Length stays within it. Example: "ABCDE" with startIndex 3 is
                // retried as "ABCD" with 2, then "ABC" with 1.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault && text.Length > 0 && (startIndex >= 0 && startIndex <= text.Length))
                {
                    startIndex = startIndex == 0 ? 0 : startIndex - 1;
                    text = text.Remove(text.Length - 1, 1);
                    ChangeEngravingText(data, text, startIndex, engravingSlot);
                }
            }
        }

        /// <summary>
        /// Decides only when DataContext is set and the box has focus; otherwise CanExecute is left
        /// untouched and the query keeps routing.
        /// </summary>
        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            if (DataContext != null)
            {
                if (((TextBox)sender).IsFocused || ((TextBox)sender).IsKeyboardFocused)
                {
                    // The clipboard text is appended at the end rather than at the caret; only the
                    // total width of the result is measured.
                    string textToBeShown = ((TextBox)sender).Text + BelridorWindowsClipboard.Instance.GetData();
                    if (((TextBox)sender).SelectionLength > 0)
                    {
                        // The current text is a prefix of the candidate, so SelectionStart and
                        // SelectionLength still point at the selected characters, and removing
                        // them models the selection being replaced.
                        textToBeShown = textToBeShown.Remove(((TextBox)sender).SelectionStart, ((TextBox)sender).SelectionLength);
                    }

                    // A 1×1 bitmap only supplies a Graphics object for measuring; MeasureString
                    // returns the size in pixels because of PageUnit.
                    EngravingData engravingData = (EngravingData)DataContext;
                    using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
                    using (System.Drawing.Graphics objGraphics = System.Drawing.Graphics.FromImage(bitmap))
                    using (System.Drawing.Font font = new System.Drawing.Font(((TextBox)sender).FontFamily.Source, (float)engravingData.FontSize, System.Drawing.FontStyle.Regular))
                    {
                        objGraphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
                        System.Drawing.SizeF textSize = objGraphics.MeasureString(textToBeShown, font);
                        // Uses the model's FontSize. Example: a measured width of 118 against a
                        // WidthLeftRightJustified of 120 allows the paste; 120 or more blocks it.
                        e.CanExecute = textSize.Width < (double)engravingData.WidthLeftRightJustified;
                    }

                    // Added here to fix the text paste into engraving namebox
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Builds the text that pasting would produce and sends it through the same validation as
        /// typing, instead of letting the TextBox insert the clipboard text itself. Nothing happens
        /// unless the box has keyboard focus.
        /// </summary>
        private void Paste(object sender, ExecutedRoutedEventArgs e)
        {
            string text = string.Empty;
            TextBox engravingtextBox = sender as TextBox;
            if (DataContext != null && engravingtextBox.IsKeyboardFocused)
            {
                EngravingData engravingData = DataContext as EngravingData;
                text = engravingtextBox.Text;
                if (engravingData != null)
                {
                    // Remove all spaces from start and end
                    text = EngravingData.GetNormalizedEngravingText(text);
                }

                // Tag is "2" only on the second box, which sends the result to Text2.
                string engravingSlot = engravingtextBox.Tag as string;
                // Replaces the selection with the clipboard text. Example: in "ABCD" with "BC"
                // selected (start 1, length 2), pasting "xy" gives "AxyD".
                text = text.Substring(0, engravingtextBox.SelectionStart) + BelridorWindowsClipboard.Instance.GetData() + text.Substring(engravingtextBox.SelectionStart + engravingtextBox.SelectionLength);
                // 2 means line2 of engraving control. Only grafikt hybrid has two lines
                if (engravingSlot != null && engravingSlot == "2")
                {
                    ChangeEngravingDataText2(engravingtextBox, engravingData, text);
                }
                else
                {
                    ChangeEngravingDataText(engravingtextBox, engravingData, text);
                }
            }
        }

        /// <summary>
        /// Not a dependency property, so bindings are not notified when a double-click switches it
        /// to Edit.
        /// </summary>
        public EngravingData.EngravingControlModes Mode
        {
            get { return mode; }
            set { mode = value; }
        }
    }
}
