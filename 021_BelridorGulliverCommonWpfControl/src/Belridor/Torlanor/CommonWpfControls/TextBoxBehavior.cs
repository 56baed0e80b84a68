/*
 * Adds opt-in TextBox behaviours through attached properties. Each property's change callback
 * subscribes a shared static handler to one TextBox event or removes it; WPF calls these callbacks
 * only when the value actually changes. Removal works with a new delegate instance, because
 * delegates to the same static method compare equal. Enter has two separate uses:
 * UpdateBindingOnKeyDown pushes the Text binding on key down, and LoseFocusOnEnter moves focus on
 * the following key up, so a box with both commits before it leaves. The only shared state is
 * keyDownTextBox, which pairs a key down with its key up across every box that uses
 * LoseFocusOnEnter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Provides attached properties to extend the functionality of the TextBox class.
    /// This class includes properties such as: IsTripleClickEnabled, LoseFocusOnEnter, 
    /// IsSelectAllTextOnFocus, SelectAllOnTextboxLoad, FocusWithSelectionOnPreviewMouseLeftButtonDown, 
    /// UpdateBindingOnKeyDown, DefaultValueOnEmpty.
    /// </summary>
    public class TextBoxBehavior
    {
        /// <summary>
        /// Gets a value indicating whether triple-click is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool GetIsTripleClickEnabled(TextBox textBox)
        {
            // The cast needs the stored value to be a bool; the registration's default of false
            // ensures this when the property is unset.
            return (bool)textBox.GetValue(IsTripleClickEnabledProperty);
        }

        /// <summary>
        /// Sets the value indicating whether triple-click is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public static void SetIsTripleClickEnabled(TextBox textBox, bool value)
        {
            textBox.SetValue(IsTripleClickEnabledProperty, value);
        }

        /// <summary>
        /// Event handler for when the IsTripleClickEnabled property on a text box changes.
        /// </summary>
        /// <param name="depObj">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnIsTripleClickEnabledChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // The property can be attached to any DependencyObject, so anything that is not a
            // TextBox is ignored.
            TextBox textBox = depObj as TextBox;
            if (textBox == null)
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }

            // Setting true adds the handler and false removes it. Because the callback fires only
            // on a real change, setting true twice does not add it twice.
            if ((bool)e.NewValue)
            {
                textBox.PreviewMouseDown += new MouseButtonEventHandler(OnPreviewMouseDown);
            }
            else
            {
                textBox.PreviewMouseDown -= new MouseButtonEventHandler(OnPreviewMouseDown);
            }
        }

        /// <summary>
        /// Event handler for handling mouse down events on a text box.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown fires for every mouse button, so a triple click with any button
            // selects all the text. The event is not marked handled, so the TextBox's own mouse
            // handling still runs.
            if (e.ClickCount == 3)
            {
                ((TextBox)sender).SelectAll();
            }
        }

        /// <summary>
        /// The IsTripleClickEnabled property.
        /// </summary>
        public static readonly DependencyProperty IsTripleClickEnabledProperty = DependencyProperty.RegisterAttached(
            "IsTripleClickEnabled", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnIsTripleClickEnabledChanged));

        /// <summary>
        /// Gets a value indicating whether lose focus on enter is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool GetLoseFocusOnEnter(TextBox textBox)
        {
            // Reads the flag value only; the key handlers attached by OnLoseFocusOnEnterChanged do
            // not consult it.
            return (bool)textBox.GetValue(LoseFocusOnEnterProperty);
        }

        /// <summary>
        /// Sets the value indicating whether lose focus on enter is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public static void SetLoseFocusOnEnter(TextBox textBox, bool value)
        {
            textBox.SetValue(LoseFocusOnEnterProperty, value);
        }

        /// <summary>
        /// Event handler for when the LoseFocusOnEnter property on a text box changes.
        /// </summary>
        /// <param name="depObj">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnLoseFocusOnEnterChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = depObj as TextBox;
            if (textBox == null)
            {
                return;
            }

            // Removing each handler first and adding it back only when the new value is true keeps
            // at most one copy attached, however many times the property changes.
            textBox.PreviewKeyDown -= new KeyEventHandler(textBoxItem_PreviewKeyDown);
            textBox.PreviewKeyUp -= new KeyEventHandler(textBoxItem_PreviewKeyUp);

            if (e.NewValue is bool && (bool)e.NewValue)
            {
                textBox.PreviewKeyDown += new KeyEventHandler(textBoxItem_PreviewKeyDown);
                textBox.PreviewKeyUp += new KeyEventHandler(textBoxItem_PreviewKeyUp);
            }
        }

        /// <summary>
        /// Event handler for handling preview key down events on a text box.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void textBoxItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Records which box received the key down. Tab presses do not change the record, so
            // Tab moving focus between boxes does not register a key down for the box it left.
            if (e.Key != Key.Tab)
            {
                keyDownTextBox = sender as TextBox;
            }
        }

        /// <summary>
        /// Event handler for handling preview key up events on a text box.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void textBoxItem_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Focus moves only when the same box saw both the Enter key down and its key up. An
            // Enter pressed elsewhere, whose key up lands here after focus arrived, is ignored.
            // Boxes with AcceptsReturn keep Enter for new lines.
            if (keyDownTextBox == textBox && e.Key == Key.Enter && !textBox.AcceptsReturn)
            {
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            // Cleared after every key up in any attached box, so a later key up cannot pair with
            // an earlier key down.
            keyDownTextBox = null;
        }

        /// <summary>
        /// The TextBox that was the last key down target.
        /// </summary>
        private static TextBox keyDownTextBox = null;

        /// <summary>
        /// The LoseFocusOnEnter property.
        /// </summary>
        public static readonly DependencyProperty LoseFocusOnEnterProperty = DependencyProperty.RegisterAttached(
            "LoseFocusOnEnter", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnLoseFocusOnEnterChanged));

        /// <summary>
        /// Gets a value indicating whether select all text on focus is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool GetIsSelectAllTextOnFocus(TextBox textBox)
        {
            // The property is registered as object, so this cast succeeds only when the stored
            // value is a bool.
            return (bool)textBox.GetValue(IsSelectAllTextOnFocusProperty);
        }

        /// <summary>
        /// Sets the value indicating whether select all text on focus is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public static void SetIsSelectAllTextOnFocus(TextBox textBox, bool value)
        {
            textBox.SetValue(IsSelectAllTextOnFocusProperty, value);
        }

        /// <summary>
        /// Event handler for when the IsSelectAllTextOnFocus property on a text box changes.
        /// </summary>
        /// <param name="depObj">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnIsSelectAllTextOnFocusChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Runs on any change of the value, true or false alike, and passes the box straight to
            // UtilityFunctions.FocusTextBoxWithSelection; the value itself is never inspected.
            if (depObj is TextBox)
            {
                UtilityFunctions.FocusTextBoxWithSelection(depObj as TextBox);
            }
        }

        /// <summary>
        /// The IsSelectAllTextOnFocus property.
        /// </summary>
        public static readonly DependencyProperty IsSelectAllTextOnFocusProperty = DependencyProperty.RegisterAttached(
            "IsSelectAllTextOnFocus", typeof(object), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnIsSelectAllTextOnFocusChanged));

        /// <summary>
        /// Gets a value indicating whether select all on text box load is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool GetSelectAllOnTextboxLoad(TextBox textBox)
        {
            return (bool)textBox.GetValue(SelectAllOnTextboxLoadProperty);
        }

        /// <summary>
        /// Sets the value indicating whether select all on text box load is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public static void SetSelectAllOnTextboxLoad(TextBox textBox, bool value)
        {
            textBox.SetValue(SelectAllOnTextboxLoadProperty, value);
        }

        /// <summary>
        /// Event handler for when the SelectAllOnTextboxLoad property on a text box changes.
        /// </summary>
        /// <param name="depObj">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnSelectAllOnTextboxLoadChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = depObj as TextBox;
            // Ignores anything that is not a TextBox and any value that is not a bool.
            if (textBox != null && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    // Loaded fires each time the box enters a visual tree, so the text is selected
                    // again on every load, not only the first.
                    textBox.Loaded += new RoutedEventHandler(OnTextBoxLoaded);
                }
                else
                {
                    textBox.Loaded -= new RoutedEventHandler(OnTextBoxLoaded);
                }
            }
        }

        /// <summary>
        /// Event handler for handling text box loaded events.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            // The type check leaves the handler harmless if it is ever attached to something other
            // than a TextBox.
            if (sender is TextBox)
            {
                ((TextBox)sender).SelectAll();
            }
        }

        /// <summary>
        /// The SelectAllOnTextboxLoad property.
        /// </summary>
        public static readonly DependencyProperty SelectAllOnTextboxLoadProperty = DependencyProperty.RegisterAttached(
            "SelectAllOnTextboxLoad", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnSelectAllOnTextboxLoadChanged));

        /// <summary>
        /// Gets a value indicating whether the text box gets focus with selection on preview mouse left button down.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool GetFocusWithSelectionOnPreviewMouseLeftButtonDown(TextBox textBox)
        {
            return (bool)textBox.GetValue(FocusWithSelectionOnPreviewMouseLeftButtonDownProperty);
        }

        /// <summary>
        /// Sets the value indicating whether the text box gets focus with selection on preview mouse left button down.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public static void SetFocusWithSelectionOnPreviewMouseLeftButtonDown(TextBox textBox, bool value)
        {
            textBox.SetValue(FocusWithSelectionOnPreviewMouseLeftButtonDownProperty, value);
        }

        /// <summary>
        /// Event handler for when the FocusWithSelectionOnPreviewMouseLeftButtonDown property on a text box changes.
        /// </summary>
        /// <param name="depObj">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnFocusWithSelectionOnPreviewMouseLeftButtonDownChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = depObj as TextBox;
            // True adds the click handler and false removes it; other values and non-TextBox
            // targets are ignored.
            if (textBox != null && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    textBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
                }
                else
                {
                    textBox.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
                }
            }
        }

        /// <summary>
        /// Event handler for handling preview mouse left button down events on a text box.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs only when the box does not yet have focus. The first click focuses it and
            // selects its text, and marking the event handled stops the TextBox from placing the
            // caret and clearing that selection. Once focused, later clicks behave normally.
            if (!((TextBox)sender).IsFocused)
            {
                UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The FocusWithSelectionOnPreviewMouseLeftButtonDown property.
        /// </summary>
        public static readonly DependencyProperty FocusWithSelectionOnPreviewMouseLeftButtonDownProperty = DependencyProperty.RegisterAttached(
            "FocusWithSelectionOnPreviewMouseLeftButtonDown", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnFocusWithSelectionOnPreviewMouseLeftButtonDownChanged));

        /// <summary>
        /// Gets a value indicating whether update binding on key down is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool GetUpdateBindingOnKeyDown(TextBox textBox)
        {
            return (bool)textBox.GetValue(UpdateBindingOnKeyDownProperty);
        }

        /// <summary>
        /// Sets the value indicating whether update binding on key down is enabled on the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public static void SetUpdateBindingOnKeyDown(TextBox textBox, bool value)
        {
            textBox.SetValue(UpdateBindingOnKeyDownProperty, value);
        }

        /// <summary>
        /// Event handler for when the UpdateBindingOnKeyDown property on a text box changes.
        /// </summary>
        /// <param name="depObj">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnUpdateBindingOnKeyDownChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = depObj as TextBox;
            if (textBox != null && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    // Uses the bubbling KeyDown rather than the preview event, so controls earlier
                    // in the route can still handle the key first.
                    textBox.KeyDown += new KeyEventHandler(OnKeyDown);
                }
                else
                {
                    textBox.KeyDown -= new KeyEventHandler(OnKeyDown);
                }
            }
        }

        /// <summary>
        /// Event handler for handling key down events on a text box.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers the update, and other keys pass through untouched.
            if (e.Key == Key.Enter && sender is TextBox)
            {
                // UpdateSource writes the current Text to the source regardless of the binding's
                // UpdateSourceTrigger. If the box has no Text binding, nothing happens.
                BindingExpression bindingExpression = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }
        }

        /// <summary>
        /// The UpdateBindingOnKeyDown property.
        /// </summary>
        public static readonly DependencyProperty UpdateBindingOnKeyDownProperty = DependencyProperty.RegisterAttached(
            "UpdateBindingOnKeyDown", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnUpdateBindingOnKeyDownChanged));

        /// <summary>
        /// Gets the default value on empty for the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetDefaultValueOnEmpty(TextBox textBox)
        {
            // Returns the string stored on the box; the handler below reads it again at each loss
            // of focus.
            return (string)textBox.GetValue(DefaultValueOnEmptyProperty);
        }

        /// <summary>
        /// Sets the default value on empty for the text box.
        /// </summary>
        /// <param name="textBox">
        /// The text box.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public static void SetDefaultValueOnEmpty(TextBox textBox, string value)
        {
            textBox.SetValue(DefaultValueOnEmptyProperty, value);
        }

        /// <summary>
        /// Event handler for when the DefaultValueOnEmpty property on a text box changes.
        /// </summary>
        /// <param name="depObj">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void OnDefaultValueOnEmptyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = depObj as TextBox;
            // Values that are not strings, including null, cause no change to the subscription.
            if (textBox != null && e.NewValue is string)
            {
                // A non-empty default adds the lost-focus handler, and an empty one removes it, so
                // the default of string.Empty leaves no handler attached.
                if (!string.IsNullOrEmpty(e.NewValue.ToString()))
                {
                    textBox.LostFocus += new RoutedEventHandler(item_LostFocus);
                }
                else
                {
                    textBox.LostFocus -= new RoutedEventHandler(item_LostFocus);
                }
            }
        }

        /// <summary>
        /// Event handler for handling lost focus events on a text box.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event args.
        /// </param>
        private static void item_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Only null or empty text is replaced, and whitespace counts as content. For example,
            // with a default of "0", clearing the box and tabbing away sets its text to "0".
            if (string.IsNullOrEmpty(tb.Text))
            {
                // The default is read at the moment focus is lost, so a changed default applies
                // from the next loss of focus without resubscribing.
                tb.Text = TextBoxBehavior.GetDefaultValueOnEmpty(tb);
            }
        }

        /// <summary>
        /// The DefaultValueOnEmpty property.
        /// </summary>
        public static readonly DependencyProperty DefaultValueOnEmptyProperty = DependencyProperty.RegisterAttached(
            "DefaultValueOnEmpty", typeof(string), typeof(TextBoxBehavior), new UIPropertyMetadata(string.Empty, OnDefaultValueOnEmptyChanged));
    }
}
