/*
 * Splits a uint or character-string Value across a row of generated one-character TextBoxes, each
 * bound to its own Digit, and rebuilds Value whenever a Digit changes. Setting NumberOfDigits
 * creates the boxes, then pushes Value, the default value, the mask and stored highlights onto
 * them, so those steps only take effect once boxes exist. Typed text flows TextBox →
 * Digit.DigitValue → digit_PropertyChanged → Value, and a new Value flows back through
 * ValueChanged into the Digits. Handlers attached by the DigitStyle resource move focus between
 * boxes and select each box's content. Highlight brushes live in a static map keyed by box
 * position.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    public partial class DigitsTextBox : UserControl, IView, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every DigitsTextBox shares it: box position → background brush, written by
        /// HighLightAtIndexForDigit and read whenever highlights are painted.
        /// </summary>
        private static Dictionary<int, SolidColorBrush> indexToColorBrushMap = new Dictionary<int, SolidColorBrush>();

        /// <summary>
        /// Two-way by default, with source updates on LostFocus; every change rebuilds the boxes
        /// through NumberOfDigitsChanged.
        /// </summary>
        public static readonly DependencyProperty NumberOfDigitsProperty =
           DependencyProperty.Register("NumberOfDigits", typeof(int), typeof(DigitsTextBox),
           new FrameworkPropertyMetadata(default(int),
           FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
           FrameworkPropertyMetadataOptions.Journal,
           new PropertyChangedCallback(NumberOfDigitsChanged),
           null, true, System.Windows.Data.UpdateSourceTrigger.LostFocus)
           );

        public static readonly DependencyProperty MaskDigitsCountProperty =
            DependencyProperty.Register(nameof(MaskDigitsCount), typeof(int), typeof(DigitsTextBox),
            new PropertyMetadata(default(int), new PropertyChangedCallback(MaskDigitsCountChanged)));

        public static readonly DependencyProperty ValueProperty =
         DependencyProperty.Register("Value", typeof(object), typeof(DigitsTextBox),
         new FrameworkPropertyMetadata(default(object), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
           FrameworkPropertyMetadataOptions.Journal,
           new PropertyChangedCallback(ValueChanged),
           null, true, System.Windows.Data.UpdateSourceTrigger.LostFocus)
           );

        /// <summary>
        /// Only typeof(uint) and typeof(char) are handled; for any other type a digit edit sets
        /// Value to null and new Values are not shown.
        /// </summary>
        public static readonly DependencyProperty DataTypeProperty =
            DependencyProperty.Register("DataType", typeof(Type), typeof(DigitsTextBox),
          new PropertyMetadata(typeof(uint), new PropertyChangedCallback(DataTypePropertyChanged)));

        public static readonly DependencyProperty IsDigitHighlighControllerProperty =
           DependencyProperty.Register("IsDigitHighlighController", typeof(bool), typeof(DigitsTextBox),
         new PropertyMetadata(default(bool)));


        public static readonly DependencyProperty HighLightDigitIndexProperty =
           DependencyProperty.Register("HighLightDigitIndex", typeof(int?), typeof(DigitsTextBox),
         new PropertyMetadata(0, new PropertyChangedCallback(HighLightDigitIndexPropertyChanged)));


        public static readonly DependencyProperty DefaultDigitValueProperty =
        DependencyProperty.Register("DefaultDigitValue", typeof(string), typeof(DigitsTextBox),
        new PropertyMetadata(string.Empty, new PropertyChangedCallback(DigitDefaultValueChanged)));

        private List<Digit> digits;

        public DigitsTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Created on first use; entry i is the Digit bound to box i, because AddTextBox adds both
        /// together.
        /// </summary>
        public List<Digit> Digits
        {
            get
            {
                if (digits == null)
                {
                    digits = new List<Digit>();
                }

                return digits;
            }
        }

        public string DefaultDigitValue
        {
            get { return (string)GetValue(DefaultDigitValueProperty); }
            set
            {
                SetValue(DefaultDigitValueProperty, value);
            }
        }

        /// <summary>
        /// The IsDigitHighlighController check only guards this wrapper; a binding or SetValue on
        /// HighLightDigitIndexProperty goes around it.
        /// </summary>
        public int? HighLightDigitIndex
        {
            get { return (int?)GetValue(HighLightDigitIndexProperty); }
            set
            {
                if (IsDigitHighlighController)
                {
                    SetValue(HighLightDigitIndexProperty, value);
                }
            }
        }

        public bool IsDigitHighlighController
        {
            get { return (bool)GetValue(IsDigitHighlighControllerProperty); }
            set
            {
                SetValue(IsDigitHighlighControllerProperty, value);
            }
        }

        public int NumberOfDigits
        {
            get { return (int)GetValue(NumberOfDigitsProperty); }
            set { SetValue(NumberOfDigitsProperty, value); }
        }

        public int MaskDigitsCount
        {
            get { return (int)GetValue(MaskDigitsCountProperty); }
            set { SetValue(MaskDigitsCountProperty, value); }
        }


        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Type DataType
        {
            get { return (Type)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }

        private static void HighLightDigitIndexPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if(dependencyObject is DigitsTextBox digitsTextBox)
            {
                digitsTextBox.HighLightDigitBasedOnIndex(args.NewValue);
            }            
        }

        /// <summary>
        /// Any object whose ToString parses as an int is accepted; everything else is ignored.
        /// </summary>
        private void HighLightDigitBasedOnIndex(object highlightDigitIndex)
        {
            if (highlightDigitIndex == null)
            {
                return;
            }
            else
            {
                if (int.TryParse(highlightDigitIndex.ToString(), out int highlightIndex))
                {
                    HiglightDigitsAtIndex(highlightIndex);
                }
            }
        }

        /// <summary>
        /// Does nothing unless the index names an existing box and a brush is stored for it.
        /// </summary>
        private void HiglightDigitsAtIndex(int highlightDigitIndex)
        {
            if(DigitsTextBoxContainer.Children.Count > highlightDigitIndex)
            {
                if((DigitsTextBoxContainer.Children[highlightDigitIndex]) is TextBox textBox)
                {
                    if (indexToColorBrushMap.Keys.Contains(highlightDigitIndex))
                    {
                        textBox.Background = indexToColorBrushMap[highlightDigitIndex];
                    }
                }
            }
        }

        /// <summary>
        /// Spreads the index's binary bits over the boxes, most significant first: with 4 boxes, 5
        /// gives [0,1,0,1]; higher bits are dropped.
        /// </summary>
        private int[] GetHighligtedDigits(int highlightDigitIndex)
        {
            int[] highligtedDigits = new int[DigitsTextBoxContainer.Children.Count];
            for (int i = DigitsTextBoxContainer.Children.Count - 1; i >= 0; i--)
            {
                highligtedDigits[i] = highlightDigitIndex % 2;
                highlightDigitIndex /= 2;
            }

            return highligtedDigits;
        }

        private void ResetAllHighLightedDigits()
        {
            foreach (var digits in DigitsTextBoxContainer.Children)
            {
                (digits as TextBox).Background = new SolidColorBrush(Colors.White);
            }
        }

        /// <summary>
        /// Order matters: boxes and Digits must exist before bindings are adjusted, Value is split
        /// into them, leading boxes are disabled and stored highlights repainted.
        /// </summary>
        private static void NumberOfDigitsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            (dependencyObject as DigitsTextBox).NumberOfDigits = (int)args.NewValue;
            var digitsTextBox = dependencyObject as DigitsTextBox;
            digitsTextBox.AddControl();
            digitsTextBox.UpdateBindingOfEachDigit();
            digitsTextBox.UpdateDigitsForChangedValue(digitsTextBox.Value);
            digitsTextBox.UpdateTextBoxMask();
            digitsTextBox.HighlightDigits();
        }

        private static void ValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var digitsTextBox = dependencyObject as DigitsTextBox;

            // Skipping equal values ends the Digit → Value → Digit round trip once both sides
            // agree.
            if (!EqualityComparer<object>.Default.Equals(args.OldValue, args.NewValue))
                digitsTextBox.UpdateDigitsForChangedValue(digitsTextBox.Value);
        }

        private static void MaskDigitsCountChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            (dependencyObject as DigitsTextBox).UpdateTextBoxMask();
        }

        /// <summary>
        /// Re-splits the current Value under the new type; Value itself is not converted.
        /// </summary>
        private static void DataTypePropertyChanged(DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            (dependencyObject as DigitsTextBox).UpdateDigitsForChangedValue((dependencyObject as DigitsTextBox).Value);
        }

        /// <summary>
        /// With no boxes yet this has nothing to update; NumberOfDigitsChanged runs it again after
        /// creating them.
        /// </summary>
        private static void DigitDefaultValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            (dependencyObject as DigitsTextBox).UpdateBindingOfEachDigit();
        }

        private void UpdateBindingOfEachDigit()
        {
            // With an empty default the boxes keep their not-empty rule; otherwise the rule is
            // taken off each binding and the default is handed to
            // TextBoxBehavior.SetDefaultValueOnEmpty instead.
            if (!string.IsNullOrEmpty(DefaultDigitValue))
            {
                foreach (TextBox childControl in DigitsTextBoxContainer.Children)
                {
                    var binding = childControl.GetBindingExpression(TextBox.TextProperty).ParentBinding;
                    var notEmptyValidationRule = binding.ValidationRules.FirstOrDefault(rule => rule is NotEmptyValidationRule);
                    if (notEmptyValidationRule != null)
                    {
                        binding.ValidationRules.Remove(notEmptyValidationRule);
                    }

                    TextBoxBehavior.SetDefaultValueOnEmpty(childControl, DefaultDigitValue);
                }
            }
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            // The handler sits on the control, so sender is this DigitsTextBox; LostFocus bubbles,
            // so this also runs when any box loses focus, and UpdateTarget re-reads Value from its
            // bound source.
            var bindingExpression = BindingOperations.GetBindingExpression(sender as DependencyObject, DigitsTextBox.ValueProperty);
            if (bindingExpression != null)
            {
                bindingExpression.UpdateTarget();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Re-reads the box's text from its Digit so the box shows what the Digit holds; every
            // box from AddTextBox has this binding.
            BindingExpression be = BindingOperations.GetBindingExpression(sender as DependencyObject, TextBox.TextProperty);
            be.UpdateTarget();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.Changes.Count < 0)
                return;

            var firstChange = e.Changes.FirstOrDefault();
            var enteredTextBox = sender as TextBox;

            // Focus advances only when this control (not the box) has no validation error, the box
            // is focused so programmatic text updates don't move focus, exactly one character was
            // added, and the box isn't the last.
            if (!Validation.GetHasError(this) && enteredTextBox.IsFocused && firstChange.AddedLength == 1
                && DigitsTextBoxContainer.Children.IndexOf(sender as TextBox) < NumberOfDigits - 1)
            {
                (enteredTextBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // With everything selected, the next typed digit replaces the current one.
            if (sender is TextBox) (sender as TextBox).SelectAll();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        { 
            // Text that doesn't parse as an int is swallowed, so letters and signs never reach the
            // box.
            if ((sender is TextBox) && !int.TryParse(e.Text, out int number))
            {
                e.Handled = true;
            }
        }

        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // An unfocused box is passed to UtilityFunctions.FocusTextBoxWithSelection, and
            // marking the click handled keeps the TextBox's own mouse-down handling from running.
            if (sender!=null && !(sender as TextBox).IsFocused)
            {
                UtilityFunctions.FocusTextBoxWithSelection(sender as TextBox);
                e.Handled = true;
            }
        }

        private void TextBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // Arrow keys move through focus order and are marked handled so the caret doesn't
                // also move; Left on the first box and Right on the last fall through to normal
                // TextBox handling.
                if (e.Key == Key.Left)
                {
                    if (DigitsTextBoxContainer.Children.IndexOf(sender as TextBox) > 0)
                    {
                        (textBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Right)
                {
                    if (DigitsTextBoxContainer.Children.IndexOf(sender as TextBox) < NumberOfDigits - 1)
                    {
                        (textBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                }
            }
        }

        private void digit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var digitThatChanged = sender as Digit;

            // The Digit's list position equals its box position, which highlighting and
            // GetUpdatedValueOnDigitChange rely on.
            int index = Digits.IndexOf(digitThatChanged);

            if (IsDigitHighlighController)
                HighLightAtIndexForDigit(index, digitThatChanged);

            // Rebuilds Value from the current Value with only this position replaced; the
            // ValueChanged it fires writes digits back, and the equality checks stop the loop.
            var updatedValue = GetUpdatedValueOnDigitChange(index, Value);

            Value = updatedValue;
        }

        private void HighLightAtIndexForDigit(int indexOfChangesDigit, Digit digit)
        {
            // Clearing to null first makes the later assignment a real change, so the callback
            // fires even when the same index is set twice in a row.
            HighLightDigitIndex = default(int?);

            // A value that parses as an int stores yellow; an emptied or non-numeric one stores
            // white, undoing the highlight. Example: typing 7 in box 2 turns it yellow, clearing
            // it turns it white.
            var isNumber = int.TryParse(digit.DigitValue.ToString(), out int result);

            if (isNumber)
            {
                var brush = new SolidColorBrush(Colors.Yellow);
                if (!indexToColorBrushMap.Keys.Contains(indexOfChangesDigit))
                {
                    indexToColorBrushMap.Add(indexOfChangesDigit, brush);
                }
                else
                {
                    indexToColorBrushMap[indexOfChangesDigit] = brush;
                }            
            }
            else
            {
                var brush = new SolidColorBrush(Colors.White);
                if (!indexToColorBrushMap.Keys.Contains(indexOfChangesDigit))
                {
                    indexToColorBrushMap.Add(indexOfChangesDigit, brush);
                }
                else
                {
                    indexToColorBrushMap[indexOfChangesDigit] = brush;
                }    
            }            
            HighLightDigitIndex = indexOfChangesDigit;
        }
    
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        private void HighlightDigits()
        {
            // Repaints every stored brush, including ones stored by other instances since the map
            // is static; indexes past the last box are skipped.
            foreach (int index in indexToColorBrushMap.Keys)
            {
                HiglightDigitsAtIndex(index);
            }
        }

        private void UpdateTextBoxMask()
        {
            // A count of 0 re-enables every box; any other count only disables. Example: 6 boxes
            // and a count of 2 disable boxes 0 and 1; a count of 6 or more changes nothing.
            if (MaskDigitsCount == 0)
            {
                foreach (TextBox children in DigitsTextBoxContainer.Children)
                {
                    children.IsEnabled = true;
                }
            }
            else
            {
                if (DigitsTextBoxContainer.Children.Count > MaskDigitsCount)
                {
                    for (int i = 0; i < MaskDigitsCount; i++)
                    {
                        DigitsTextBoxContainer.Children[i].IsEnabled = false;
                    }
                }
            }
        }

        private object GetUpdatedValueOnDigitChange(int indexOfChangesDigit, object valueBeforeChange)
        {
            object updatedValue = null;

            if (DataType == typeof(uint))
            {
                updatedValue = GetUpdatedNumber(indexOfChangesDigit, valueBeforeChange);
            }
            else if (DataType == typeof(char))
            {
                updatedValue = GetUpdatedString(indexOfChangesDigit, valueBeforeChange, updatedValue);
            }
            return updatedValue;
        }

        private object GetUpdatedString(int indexOfChangesDigit, object valueBeforeChange, object updatedValue)
        {
            // The old string must reach the changed position. Example: "0420" with position 1
            // holding "7" gives "0720".
            char[] stringDigits = Convert.ToString(valueBeforeChange).PadRight(Digits.Count, '0').ToArray();
            var changedDigit = Convert.ToChar(Digits.ElementAt(indexOfChangesDigit).DigitValue);
            stringDigits[indexOfChangesDigit] = changedDigit;
            
                updatedValue = new string(stringDigits);
            return updatedValue;
        }

        private uint GetUpdatedNumber(int indexOfChangesDigit, object oldNumber)
        {
            var oldNumerUInt = Convert.ToUInt32(oldNumber);
            // Counts positions from the right, 1 for the last box. Example: 4 boxes, old 1234,
            // position 1 set to 7: divisor 1000, msb 1, mod 34, result (1*10+7)*100+34 = 1734;
            // digits above the box count stay in msb.
            var relativeOrderOfDigit = Digits.Count - indexOfChangesDigit;
            // Reminder first Digits is MSB and last one is LSB
            var divisor = (uint)Math.Pow(10, relativeOrderOfDigit);
            var msb = oldNumerUInt / divisor;
            var mod = oldNumerUInt % (uint)Math.Pow(10, relativeOrderOfDigit - 1);
            var change = Convert.ToUInt32(Digits.ElementAt(indexOfChangesDigit).DigitValue);

            return (msb * 10 + change) * (uint)Math.Pow(10, (relativeOrderOfDigit - 1)) + mod;
        }

        private void UpdateDigitsForChangedValue(object updatedValue)
        {
            if (updatedValue == null) return;

            if (DataType == typeof(uint))
            {
                var numberToBreak = Convert.ToUInt32(updatedValue);
                // Pushing low digits least significant first and popping fills box 0 with the most
                // significant. Example: 4 boxes and 56 push 6,5,0,0 and show 0,0,5,6; 12345 shows
                // 2345.
                Stack<uint> digitsOfPassedNumber = new Stack<uint>(Digits.Count);
                for (int i = 1; i <= Digits.Count; i++)
                {
                    digitsOfPassedNumber.Push(numberToBreak % 10);
                    numberToBreak = numberToBreak / 10;
                }

                for (int i = 0; i < Digits.Count; i++)
                {
                    Digits[i].DigitValue = digitsOfPassedNumber.Pop();
                }
            }
            else if (DataType == typeof(char))
            {
                // Needs at least one character per box; a position is written only when it
                // differs, to avoid extra notifications.
                var charDigits = Convert.ToString(updatedValue).ToArray();
                for (int i = 0; i < Digits.Count; i++)
                {
                    var updatedDigit = charDigits[i];
                    if (!EqualityComparer<object>.Default.Equals(Digits[i].DigitValue, updatedDigit))
                    {
                        Digits[i].DigitValue = charDigits[i];
                    }
                }
            }
        }

        private void AddControl()
        {
            foreach (Digit oldDigit in Digits)
            {
                oldDigit.PropertyChanged -= digit_PropertyChanged;
            }
            Digits.Clear();
            DigitsTextBoxContainer.Children.Clear();
            for (int i = 1; i <= NumberOfDigits; i++)
            {
                TextBox digits = AddTextBox();
                DigitsTextBoxContainer.Children.Add(digits);
            }
        }

        /// <summary>
        /// Appended after any existing boxes, each paired with a new Digit added to Digits at the
        /// same index.
        /// </summary>
        private TextBox AddTextBox()
        {
            TextBox textBox = new TextBox();
            textBox.DataContext = this;
            textBox.ContextMenu = null;
            textBox.AcceptsReturn = true;
            // DigitStyle attaches the focus, input and key handlers; without it a box gets no
            // navigation behaviour.
            textBox.Style = Resources["DigitStyle"] as Style;
            textBox.BorderThickness = new Thickness(0, 1, 0, 1);

            Digit digit = new Digit();
            digit.PropertyChanged += digit_PropertyChanged;
            
            Digits.Add(digit);
            ValidatableBinding valueBindingForDigit = new ValidatableBinding("DigitValue");
            valueBindingForDigit.RevertBackToOriginalValueOnException = false;
            // Removed later by UpdateBindingOfEachDigit once a DefaultDigitValue is set.
            valueBindingForDigit.ValidationRules.Add(new NotEmptyValidationRule());
            valueBindingForDigit.Source = digit;
            // Each typed character reaches the Digit, and so Value, immediately instead of on
            // LostFocus.
            valueBindingForDigit.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
            (textBox).SetBinding(TextBox.TextProperty, valueBindingForDigit);
            return textBox;
        }
    }
}
