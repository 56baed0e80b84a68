/*
 * Shows one engraving line as a text box and writes what the user types or pastes back into the
 * EngravingData data context, whose Text setter rejects text that is too long with a
 * PreValidationException. TextChanged normalizes the box text and hands it to
 * ChangeEngravingDataText, which cuts characters from the end until the setter accepts the value
 * and then puts the caret back. Paste splices clipboard text into the selection and follows the
 * same path. CanPaste measures the resulting text with GDI+ and allows the paste only when it fits
 * the label width. Changing EngravingTextColor recolours three shared icon brushes kept in the
 * resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.EngravingData;
using Belridor.Gulliver.UIFramework.WpfCore;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticEngravingControl.xaml
    /// </summary>
    public partial class RealisticEngravingControl : UserControl
    {
        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(RealisticEngravingControl),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty AlwaysEditableProperty =
            DependencyProperty.Register("AlwaysEditable", typeof(bool), typeof(RealisticEngravingControl),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty UseEngravingPositionMarginsProperty =
            DependencyProperty.Register("UseEngravingPositionMargins", typeof(bool), typeof(RealisticEngravingControl),
                new UIPropertyMetadata(true));

        /// <summary>
        /// The black default matches the initial colour of the three icon brushes in the resources,
        /// so the icons and the text start in step before any change fires the callback.
        /// </summary>
        public static readonly DependencyProperty EngravingTextColorProperty =
            DependencyProperty.Register("EngravingTextColor", typeof(Brush), typeof(RealisticEngravingControl),
                new UIPropertyMetadata(new SolidColorBrush(Colors.Black), EngravingTextColorChanged));

        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(double), typeof(RealisticEngravingControl),
                new UIPropertyMetadata(20.0));

        public static readonly DependencyProperty IsDKPIconProperty =
            DependencyProperty.Register(
                "IsDKPIcon",
                typeof(bool),
                typeof(RealisticEngravingControl),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsImageSupportedProperty =
            DependencyProperty.Register(
                "IsImageSupported",
                typeof(bool),
                typeof(RealisticEngravingControl),
                new UIPropertyMetadata(false));

        /// <summary>
        /// This is the backing field for Mode, a plain property with no change notification.
        /// </summary>
        private EngravingControlModes mode;

        public RealisticEngravingControl()
        {
            InitializeComponent();
        }

        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);

            set => SetValue(IsEditingProperty, value);
        }

        /// <summary>
        /// A new Arial family is returned on each read. The template binds the text box FontFamily
        /// to this property, and CanPaste measures with that text box font, so an override changes
        /// both the display and the paste width check.
        /// </summary>
        public virtual FontFamily EngravingFontFamily => new("Arial");

        public bool AlwaysEditable
        {
            get => (bool)GetValue(AlwaysEditableProperty);

            set => SetValue(AlwaysEditableProperty, value);
        }

        public bool UseEngravingPositionMargins
        {
            get => (bool)GetValue(UseEngravingPositionMarginsProperty);

            set => SetValue(UseEngravingPositionMarginsProperty, value);
        }

        public Brush EngravingTextColor
        {
            get => (Brush)GetValue(EngravingTextColorProperty);

            set => SetValue(EngravingTextColorProperty, value);
        }

        public double TextBoxHeight
        {
            get => (double)GetValue(TextBoxHeightProperty);

            set => SetValue(TextBoxHeightProperty, value);
        }

        private static void EngravingTextColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var engravingControl = (RealisticEngravingControl)d;
            engravingControl.UpdateIconsBrushes();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is DKP icon.
        /// </summary>
        /// <value><c>true</c> if this instance is DKP icon; otherwise, <c>false</c>.</value>
        public bool IsDKPIcon
        {
            get => (bool)GetValue(IsDKPIconProperty);

            set => SetValue(IsDKPIconProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is image supported.
        /// </summary>
        /// <value><c>true</c> if this instance is image supported; otherwise, <c>false</c>.</value>
        public bool IsImageSupported
        {
            get => (bool)GetValue(IsImageSupportedProperty);

            set => SetValue(IsImageSupportedProperty, value);
        }

        private void EngravingTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the text box checks the RadioButton whose template holds this control,
            // which selects that button. Outside a RadioButton nothing happens.
            if (TemplatedParent is RadioButton radioButton)
            {
                radioButton.IsChecked = true;
            }
        }

        private void EngravingTextBoxControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.Mode == EngravingControlModes.View)
            {
                this.Mode = EngravingControlModes.Edit;
            }
        }

        /// <summary>
        /// Sets the Color of the three brushes declared in this control's resources in place, so
        /// every element using them is recoloured without rebinding. The colour is read from the
        /// brush's string form, which for a SolidColorBrush is its hex colour, and parsed back
        /// through the Color type converter. For example, Colors.Red yields "#FFFF0000".
        /// </summary>
        public void UpdateIconsBrushes()
        {
            ((SolidColorBrush)this.FindResource("EngravingIconsStrokeBrush")).Color =
                (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(EngravingTextColor.ToString());
            ((SolidColorBrush)this.FindResource("EngravingIconsNodeFillBrush")).Color =
                (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(EngravingTextColor.ToString());
            ((SolidColorBrush)this.FindResource("EngravingIconsNodeStrokeBrush")).Color =
                (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromString(EngravingTextColor.ToString());
        }

        private void EngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox engravingTextBox = sender as TextBox;
            string textString = engravingTextBox.Text;

            EngravingData engravingData = this.DataContext as EngravingData;

            // Without an EngravingData context the raw text goes on unnormalized, and
            // ChangeEngravingDataText then does nothing because its guard needs the data.
            if (engravingData != null)
            {
                textString = EngravingData.GetNormalizedEngravingText(engravingTextBox.Text);
            }

            ChangeEngravingDataText(engravingTextBox, engravingData, textString);
        }

        private static void ChangeEngravingDataText(TextBox engravingTextBox, EngravingData engravingData, string textString)
        {
            // Only keyboard-focused edits that differ from the stored text are written. Updates
            // from the OneWay binding, and the write-back below, therefore do not loop back into
            // the data.
            if (engravingData != null &&
                !engravingData.Text.Equals(textString) && engravingTextBox.IsKeyboardFocused)
            {
                // A caret at the end means the new characters were appended, so cutting from the
                // end removes exactly what was just typed.
                if (textString.Length == engravingTextBox.CaretIndex)
                {
                    bool isChanged = false;

                    // Each rejection (ValidationRuleFailedDefault) drops the last character and tries again. For
                    // example, "ABCDE" is rejected, "ABCD" is accepted, and the caret is set to 4. A
                    // rejection of another code, or of empty text, ends the loop; the model keeps its value.
                    while (!isChanged)
                    {
                        try
                        {
                            engravingData.Text = textString;
                            isChanged = true;
                        }
                        catch (PreValidationException ex)
                        {
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault && textString.Length > 0)
                            {
                                textString = textString.Substring(0, textString.Length - 1);
                            }
                            else
                            {
                                isChanged = true;
                            }
                        }
                    }

                    EngravingHelper.SetCaretIndex(engravingTextBox, textString.Length);
                }
                else
                {
                    // The edit is inside the text. The caret is read before the write so it can be
                    // restored afterwards.
                    try
                    {
                        int caretIndex = engravingTextBox.CaretIndex;
                        engravingData.Text = textString;

                        // The setter may store text that differs from what was given. In that case
                        // the caret moves back one, for example from 3 to 2, but never below 0.
                        if (caretIndex > 0 && engravingData.Text != textString)
                        {
                            EngravingHelper.SetCaretIndex(engravingTextBox, caretIndex - 1);
                        }
                        else
                        {
                            EngravingHelper.SetCaretIndex(engravingTextBox, caretIndex);
                        }
                    }
                    catch (PreValidationException ex)
                    {
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault)
                        {
                            int caretIndex = engravingTextBox.CaretIndex;
                            // One position before the caret, never below 0. This is the start
                            // index passed to the recursive trim.
                            int changeCaretIndex = caretIndex == 0 ? 0 : caretIndex - 1;
                            //Removing the pasted string as it is exceeding the limit of engraving data
                            textString = textString.Remove(textString.Length - 1, 1);
                            ChangeEngravingText(engravingData, textString, changeCaretIndex);
                            // Copies the accepted text back into the box, which raises TextChanged
                            // again. The stored and normalized texts are now equal, so the
                            // equality check at the top of this method stops that nested call.
                            engravingTextBox.Text = engravingData.Text;

                            // The caret is kept where it was unless the text became shorter. For
                            // example, a caret at 9 with 8 accepted characters lands at 8.
                            if (caretIndex > engravingTextBox.Text.Length)
                            {
                                EngravingHelper.SetCaretIndex(engravingTextBox, engravingTextBox.Text.Length);
                            }
                            else
                            {
                                EngravingHelper.SetCaretIndex(engravingTextBox, caretIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes text to data.Text and, on each rejection (ValidationRuleFailedDefault), drops the last
        /// character, lowers startIndex by one (not below 0) and calls itself again. For example,
        /// "ABCDEFG" with startIndex 3 is retried as "ABCDEF" with 2, and so on. Recursion ends
        /// when the setter accepts the text or the guard below fails.
        /// </summary>
        private static void ChangeEngravingText(EngravingData data, string text, int startIndex)
        {
            try
            {
                data.Text = text;
            }
            catch (PreValidationException ex)
            {
                // Any other PreValidationException, or a startIndex outside 0 to text.Length, is
                // swallowed and ends the recursion.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ValidationRuleFailedDefault && startIndex >= 0 && startIndex <= text.Length)
                {
                    startIndex = startIndex == 0 ? 0 : startIndex - 1;
                    text = text.Remove(text.Length - 1, 1);
                    ChangeEngravingText(data, text, startIndex);
                }
            }
        }

        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // When there is no data context, CanExecute keeps its default and the event is left
            // unhandled.
            if (this.DataContext != null)
            {
                //Selecting only the textbox which is in focus
                if (((TextBox)sender).IsFocused || ((TextBox)sender).IsKeyboardFocused)
                {
                    //getting the current text of textbox and appending the clipboard text
                    string str = ((TextBox)sender).Text + BelridorWindowsClipboard.Instance.GetData();

                    // The clipboard text is appended after the current text, so the selection
                    // indexes still point into the original prefix. For example, "AB" plus "CD"
                    // with the first character selected gives "ABCD", then "BCD".
                    if (((TextBox)sender).SelectionLength > 0)
                    {
                        //if string is getting replaced from the textbox by using highlight selection
                        str = str.Remove(((TextBox)sender).SelectionStart, ((TextBox)sender).SelectionLength);
                    }

                    using (Bitmap bitmap = new Bitmap(1, 1))
                    using (Graphics G = Graphics.FromImage(bitmap))
                    {
                        // With the page unit set to inches, the measured width comes back in
                        // inches.
                        G.PageUnit = GraphicsUnit.Inch;

                        //Get Width of Clipboard text with font family and size along with current text of the textbox
                        //Gulliver not getting the text which is selected for cut or copy, so using WPF control property FontFamily here to get the right font family text under mouse so that width will be calculated correctly here irrespective 
                        //of font family text under mouse
                        EngravingData engravingData = (EngravingData)this.DataContext;
                        // The Font size argument is in points, taken from the engraving data's
                        // FontSize.
                        SizeF textSize;
                        using (Font font = new Font(((TextBox)sender).FontFamily.Source, (float)engravingData.FontSize))
                        {
                            textSize = G.MeasureString(str, font);
                        }
                        // The paste is allowed only when the measured width is strictly less than
                        // WidthLeftRightJustified. Equal width is refused.
                        e.CanExecute = textSize.Width < engravingData.WidthLeftRightJustified;
                    }

                    // Marked handled only for the focused box, so an unfocused box leaves routing
                    // to continue.
                    e.Handled = true;
                }
            }
        }

        private void Paste(object sender, ExecutedRoutedEventArgs e)
        {
            string updatedText = string.Empty;

            TextBox textbox = sender as TextBox;
            if (this.DataContext != null && textbox.IsKeyboardFocused)
            {
                EngravingData engravingData = this.DataContext as EngravingData;
                updatedText = textbox.Text;
                if (engravingData != null)
                {
                    // Normalization is applied before splicing, and the box's SelectionStart and
                    // SelectionLength are then used as indexes into this normalized text.
                    updatedText = EngravingData.GetNormalizedEngravingText(updatedText);
                }

                //Concatenating the currently selected text with the Clipboard data
                updatedText =
                    updatedText.Substring(0, textbox.SelectionStart) + BelridorWindowsClipboard.Instance.GetData() +
                    updatedText.Substring(textbox.SelectionStart + textbox.SelectionLength);

                // The selection is replaced by the clipboard text. For example, "HELLO" with "ELL"
                // selected and "AY" on the clipboard becomes "HAYO". The result then goes through
                // the same trimming and caret rules as typed text.
                ChangeEngravingDataText(textbox, engravingData, updatedText);
            }
        }

        public EngravingControlModes Mode
        {
            get => this.mode;

            set => this.mode = value;
        }
    }
}
