/*
 * Attached properties that add keyboard and mouse navigation to engraving text boxes.
 * AdvancedNavigation, set to a RadioButton, makes a text box read-only until F2, typing or a
 * double-click on the radio button makes it editable; Escape or losing focus returns it to
 * read-only, and arrow keys move focus between boxes. AdvancedEngravingNavigation hooks Tab and
 * Return so focus walks through a device's button boxes and then jumps to the first engraving box
 * of the next device in the RealisticControlStationListBox. The text box handlers are removed
 * before being added, so repeated property changes leave a single subscription.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.RealisticControls
{
    public static class RealisticControlButtonSelector
    {
        #region EngravingTextbox Functions

        /// <summary>
        /// The change handler wires the box only when the new value is a RadioButton; any other
        /// value does nothing.
        /// </summary>
        public static readonly DependencyProperty AdvancedNavigationProperty = DependencyProperty.RegisterAttached(
                "AdvancedNavigation", typeof(RadioButton), typeof(RealisticControlButtonSelector), new UIPropertyMetadata(PropertyChangedHandler));

        public static RadioButton GetAdvancedNavigation(TextBox txt)
        {
            return (RadioButton)txt.GetValue(AdvancedNavigationProperty);
        }

        public static void SetAdvancedNavigation(TextBox txt, RadioButton radioButton)
        {
            txt.SetValue(AdvancedNavigationProperty, radioButton);
        }

        #region AdvancedEngravingNavigation

        /// <summary>
        /// The handler ignores the value itself, so any change on a TextBox attaches
        /// HandleReturnAndTab.
        /// </summary>
        public static readonly DependencyProperty AdvancedEngravingNavigationProperty = DependencyProperty.RegisterAttached(
            "AdvancedEngravingNavigation", typeof(object), typeof(RealisticControlButtonSelector), new UIPropertyMetadata(EngravingPropertyChangedHandler));

        public static TextBox GetAdvancedEngravingNavigation(TextBox txt)
        {
            return txt.GetValue(AdvancedEngravingNavigationProperty) as TextBox;
        }

        public static void SetAdvancedEngravingNavigation(TextBox txt, object radioButton)
        {
            txt.SetValue(AdvancedEngravingNavigationProperty, radioButton);
        }

        private static void EngravingPropertyChangedHandler(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            if (depObj is TextBox)
            {
                var textBoxDevice = depObj as TextBox;
                textBoxDevice.PreviewKeyDown -= HandleReturnAndTab;
                textBoxDevice.PreviewKeyDown += HandleReturnAndTab;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// For a non-null RadioButton, the box starts read-only with an arrow cursor and gets the
        /// lost-focus, key and text-input handlers. A null value or a target that is not a TextBox
        /// is ignored.
        /// </summary>
        private static void PropertyChangedHandler(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            if(depObj is TextBox)
            {
                var textBox = depObj as TextBox;
                var newValue = args.NewValue as RadioButton;
                if(newValue != null)
                {
                    // Double-clicking the radio button makes its first TextBox descendant editable
                    // through parent_Click.
                    newValue.PreviewMouseDoubleClick += parent_Click;
                    textBox.IsReadOnly = true;
                    textBox.SetValue(FrameworkElement.CursorProperty, Cursors.Arrow);
                    textBox.LostFocus -= textBox_LostFocus;
                    textBox.LostFocus += textBox_LostFocus;
                    textBox.PreviewKeyDown -= textBox_KeyDown;
                    textBox.PreviewKeyDown += textBox_KeyDown;
                    textBox.TextInput -= textBox_TextInput;
                    textBox.TextInput += textBox_TextInput;
                }
            }
        }

        /// <summary>
        /// Handles only Tab and Return and ignores all other keys. Exceptions are swallowed, so a
        /// failure before the key is marked handled lets the key's default handling run.
        /// </summary>
        private static void HandleReturnAndTab(object sender, KeyEventArgs e)
        {
            var txtBox = sender as TextBox;

            if (txtBox == null)
                return;

            switch (e.Key)
            {
                case Key.Tab:
                case Key.Return:
                    try
                    {
                        // Without Shift, the box either moves within its device or crosses to the
                        // next device. Shift+Return moves nothing but is still marked handled.
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                        {
                            if (IsLastButtonSelectedInDevice(txtBox))
                            {
                                // If the box has no device model behind it or the list is empty,
                                // focus stays put while the key is still consumed.
                                var listBox = txtBox.FindVisualParent<RealisticControlStationListBox>();
                                var listBoxItem = ((FrameworkElement)txtBox.FindVisualParent<ListBoxItem>()).DataContext as ControlStationDeviceModelView;
                                if (listBoxItem != null && listBox.Items.Count > 0)
                                {
                                    ControlStationDeviceModelView nextItem = null;
                                    var currentIndex = listBox.Items.IndexOf(listBoxItem);
                                    // For example, with 3 devices and the current one at index 1,
                                    // the next item is index 2. At index 2 there is no next item,
                                    // and focus moves in normal tab order.
                                    if (currentIndex < (listBox.Items.Count - 1))
                                    {
                                        nextItem = listBox.Items[currentIndex + 1] as ControlStationDeviceModelView;
                                    }

                                    if (nextItem != null)
                                    {
                                        // Matches the SpellHighlightingTextBox whose Tag string
                                        // equals the next device's first engraving slot number. A
                                        // device with no engravings never matches, so focus falls
                                        // back to normal tab order.
                                        var nextTextBox = listBox.FindVisualChildren<SpellHighlightingTextBox>().Find(
                                            x => nextItem.FaceplateEngravingsData.Count > 0 && ((FrameworkElement)x).Tag as String == nextItem.FaceplateEngravingsData[0].EngravingSlotNumber);
                                        if (nextTextBox != null)
                                        {
                                            nextTextBox.Focus();
                                        }
                                        else
                                        {
                                            txtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                        }
                                    }
                                    else
                                    {
                                        txtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                    }
                                }
                            }
                            else
                            {
                                // The box is not the last in its device: Tab moves Down from a
                                // faceplate engraving box and Next from other boxes, and Return
                                // always moves Down.
                                if ((e.Key == Key.Tab))
                                {
                                    txtBox.MoveFocus(new TraversalRequest(IsFaceplateEngravingTextBox(txtBox) ? FocusNavigationDirection.Down : FocusNavigationDirection.Next));
                                }
                                else
                                {
                                    txtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                                }
                            }
                        }
                        else
                        {
                            //If Shift+Tab
                            if ((e.Key == Key.Tab))
                            {
                                txtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                            }
                        }
                        // Set in every Tab and Return branch so the TextBox's own handling of
                        // these keys never runs.
                        e.Handled = true;
                    }
                    catch
                    {
                    }

            break;
            }
        }

        /// <summary>
        /// Up and Down always move focus. Left and Right move focus only while the box is
        /// read-only, so in edit mode they move the caret.
        /// </summary>
        private static void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if(textBox != null)
            {
                switch (e.Key)
                {
                    case Key.Up:
                        textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
                        e.Handled = true;
                        break;
                    case Key.Down:
                        textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                        e.Handled = true;
                        break;
                    case Key.Left:
                        if (textBox.IsReadOnly)
                        {
                            textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Left));
                            e.Handled = true;
                        }
                        break;
                    case Key.Right:
                        if (textBox.IsReadOnly)
                        {
                            textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                            e.Handled = true;
                        }
                        break;
                    // Switches to editing but leaves the key unhandled.
                    case Key.F2:
                        SetTextBoxEditable(textBox);
                        break;
                    // Focus passes to the radio button, if there is one, and straight back to the
                    // box, leaving focus on the box now in read-only mode.
                    case Key.Escape:
                    {
                        if(!textBox.IsReadOnly)
                        {
                            SetTextBoxAsViewOnly(textBox);
                            var returnRadioBtn = textBox.GetValue(AdvancedNavigationProperty) as RadioButton;
                            returnRadioBtn?.Focus();
                            textBox.Focus();
                            e.Handled = true;
                        }
                        break;
                    }
                    // Ctrl+Delete or Ctrl+A on a read-only box sends focus to its radio button and
                    // leaves the key unhandled. Only Control on its own matches; Ctrl+Shift does
                    // not.
                    case Key.Delete:
                    case Key.A:
                        if (textBox.IsReadOnly && (Keyboard.Modifiers == ModifierKeys.Control))
                        {
                            var radioBtn = textBox.GetValue(AdvancedNavigationProperty) as RadioButton;
                            if (radioBtn != null)
                            {
                                radioBtn.Focus();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// A SpellHighlightingTextBox with no RadioButton ancestor counts as a faceplate engraving.
        /// Any other TextBox, or one inside a radio button, does not.
        /// </summary>
        private static bool IsFaceplateEngravingTextBox(TextBox textBox)
        {
            var isFaceplateEngraving = false;
            if (textBox is SpellHighlightingTextBox && textBox.FindVisualParent<RadioButton>() == null)
            {
                isFaceplateEngraving = true;
            }
            return isFaceplateEngraving;
        }

        /// <summary>
        /// True only for a button box, not a faceplate engraving, that is the last
        /// SpellHighlightingTextBox under its ListBoxItem in FindVisualChildren order.
        /// </summary>
        private static bool IsLastButtonSelectedInDevice(TextBox textBox)
        {
            var isLastbutton = false;
            if (!IsFaceplateEngravingTextBox(textBox))
            {
                var lastTextBox = textBox.FindVisualParent<ListBoxItem>().FindVisualChildren<SpellHighlightingTextBox>().LastOrDefault() as TextBox;
                if (lastTextBox != null && textBox == lastTextBox)
                {
                    isLastbutton = true;
                }
            }
            return isLastbutton;
        }

        private static void SetTextBoxEditable(TextBox textBox)
        {
            textBox.IsReadOnly = false;
            // The caret goes to the end and the whole text is then selected, so the first typed
            // character replaces the old text.
            textBox.CaretIndex = int.MaxValue;
            textBox.SelectAll();
            textBox.SetValue(FrameworkElement.CursorProperty, Cursors.IBeam);
        }

        private static void SetTextBoxAsViewOnly(TextBox textBox)
        {
            textBox.IsReadOnly = true;
            textBox.SetValue(FrameworkElement.CursorProperty, Cursors.Arrow);
        }

        /// <summary>
        /// The first character typed into a read-only box switches it to editing and re-raises the
        /// same event so the character is not lost. The re-raised event returns early because the
        /// box is now editable, so there is no loop. Alt or Ctrl combinations pass through
        /// unchanged.
        /// </summary>
        private static void textBox_TextInput(object sender, TextCompositionEventArgs e)
        {
            var txtBox = sender as TextBox;
            if (txtBox == null || (((Keyboard.Modifiers & ModifierKeys.Alt) > 0) || ((Keyboard.Modifiers & ModifierKeys.Control) > 0)) || !txtBox.IsReadOnly)
                return;
            SetTextBoxEditable(txtBox);
            txtBox.RaiseEvent(e);

        }

        /// <summary>
        /// Losing focus always ends editing, whichever way focus leaves the box.
        /// </summary>
        private static void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if(textBox != null)
            {
                SetTextBoxAsViewOnly(textBox);
            }
        }

        /// <summary>
        /// The sender is the double-clicked RadioButton. Unlike F2, this path leaves the cursor and
        /// selection unchanged.
        /// </summary>
        private static void parent_Click(object sender, RoutedEventArgs e)
        {
            var textBox = UtilityFunctions.FindVisualChild<TextBox>(sender as DependencyObject);
            if (textBox != null)
            {
                textBox.IsReadOnly = false;
                textBox.Focus();
            }
        }
    }
}
