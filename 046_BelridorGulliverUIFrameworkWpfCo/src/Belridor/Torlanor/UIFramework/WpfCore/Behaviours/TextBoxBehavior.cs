/*
 * Supplies attached properties that XAML sets on TextBoxes to change how they select text, take
 * focus and push their value to a binding. Most follow one pattern: the change callback checks
 * that the target is a TextBox and the value has the right type, then subscribes a static handler
 * when the value is true and removes it when false. All boxes therefore share the same handlers.
 * The Enter-to-move-focus feature is the exception, because its key-down and key-up handlers share
 * one static field recording which box saw the key go down. A few properties act at the moment
 * their value changes instead of hooking an event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class TextBoxBehavior
    {
        #region Enables triple click to select text

        /// <summary>
        /// Default false; WPF calls the change callback only when the value really changes, so
        /// setting true twice adds the handler once.
        /// </summary>
        public static readonly DependencyProperty IsTripleClickEnabledProperty =
            DependencyProperty.RegisterAttached("IsTripleClickEnabled", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnIsTripleClickEnabledChanged));

        public static bool GetIsTripleClickEnabled(TextBox textBox)
        {
            return (bool)textBox.GetValue(IsTripleClickEnabledProperty);
        }

        public static void SetIsTripleClickEnabled(TextBox textBox, bool value)
        {
            textBox.SetValue(IsTripleClickEnabledProperty, value);
        }

        private static void OnIsTripleClickEnabledChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TextBox tBox))
                return;

            if (!(e.NewValue is bool))
                return;

            // Adding on true and removing on false keeps at most one handler per box while the
            // value alternates; removing a handler that was never added has no effect.
            if ((bool)e.NewValue)
                tBox.PreviewMouseDown += new MouseButtonEventHandler(OnPreviewMouseDown);
            else
                tBox.PreviewMouseDown -= new MouseButtonEventHandler(OnPreviewMouseDown);
        }

        /// <summary>
        /// PreviewMouseDown tunnels to the box before the TextBox's own mouse handling runs, and
        /// ClickCount counts rapid clicks of any button, so only the third click of a quick series
        /// selects the whole text.
        /// </summary>
        private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 3)
                ((TextBox)sender).SelectAll();
        }

        #endregion //Enables triple click to select text

        #region Enabled Lose Foucs on Enter

        public static readonly DependencyProperty LoseFocusOnEnterProperty =
            DependencyProperty.RegisterAttached("LoseFocusOnEnter", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnLoseFocusOnEnterChanged));

        public static bool GetLoseFocusOnEnter(TextBox textBox)
        {
            return (bool)textBox.GetValue(LoseFocusOnEnterProperty);
        }

        public static void SetLoseFocusOnEnter(TextBox textBox, bool value)
        {
            textBox.SetValue(LoseFocusOnEnterProperty, value);
        }

        private static void OnLoseFocusOnEnterChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TextBox tBox))
                return;

            // Both handlers are removed first, so the add below can never stack a second copy,
            // whatever the previous value was.
            tBox.PreviewKeyDown -= new KeyEventHandler(textBoxItem_PreviewKeyDown);
            tBox.PreviewKeyUp -= new KeyEventHandler(textBoxItem_PreviewKeyUp);

            if ((bool)e.NewValue)
            {
                tBox.PreviewKeyDown += new KeyEventHandler(textBoxItem_PreviewKeyDown);
                tBox.PreviewKeyUp += new KeyEventHandler(textBoxItem_PreviewKeyUp);
            }
        }

        /// <summary>
        /// Shared by every box that uses LoseFocusOnEnter; it holds the box that last saw a non-Tab
        /// key go down, so the key-up handler can tell whether the press began in the same box.
        /// </summary>
        static TextBox keyDownTextBox = null;
        private static void textBoxItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab is not recorded because Tab moves focus by itself.
            if (e.Key != Key.Tab)
                keyDownTextBox = sender as TextBox;
        }

        private static void textBoxItem_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            // Focus moves only when Enter went down and came up in this same box. For example, if
            // Enter on another control moved focus here during key-down, the key-up arrives here
            // while the field holds the other element or null, so focus does not jump a second
            // time.
            if (keyDownTextBox == textbox && e.Key == Key.Enter)
            {
                // A box that accepts Enter as a newline keeps the key for typing and is never
                // advanced.
                if (!textbox.AcceptsReturn)
                    textbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            // Cleared after every key-up, so a stale box cannot match a later release.
            keyDownTextBox = null;
        }

        #endregion //Enabled Lose Foucs on Enter

        #region Enabled Selected All text on focus
        // Using a DependencyProperty as the backing store for IsSelectAllTextOnFocus. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsSelectAllTextOnFocusProperty =
            DependencyProperty.RegisterAttached("IsSelectAllTextOnFocus", typeof(object), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnIsSelectAllTextOnFocusChanged));

        public static bool GetIsSelectAllTextOnFocus(TextBox textBox)
        {
            return (bool)textBox.GetValue(IsSelectAllTextOnFocusProperty);
        }

        public static void SetIsSelectAllTextOnFocus(TextBox textBox, bool value)
        {
            textBox.SetValue(IsSelectAllTextOnFocusProperty, value);
        }

        /// <summary>
        /// Acts once, at the moment the value changes, instead of hooking an event: the box is
        /// handed to UtilityFunctions.FocusTextBoxWithSelection for any new value.
        /// </summary>
        private static void OnIsSelectAllTextOnFocusChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (depObj is TextBox txtBox)
            {
                UtilityFunctions.FocusTextBoxWithSelection(txtBox);
            }
        }

        #endregion //Enabled Selected All text on focus

        #region Enable select all text when tab into  textbox (PG-366)

        public static readonly DependencyProperty SelectAllOnTextboxFocusProperty =
            DependencyProperty.RegisterAttached("SelectAllOnTextboxFocus", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnSelectAllOnTextboxFocusChanged));

        public static bool GetSelectAllOnTextboxFocus(TextBox textBox)
        {
            return (bool)textBox.GetValue(SelectAllOnTextboxFocusProperty);
        }

        public static void SetSelectAllOnTextboxFocus(TextBox textBox, bool value)
        {
            textBox.SetValue(SelectAllOnTextboxFocusProperty, value);
        }

        private static void OnSelectAllOnTextboxFocusChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TextBox tBox))
                return;

            if (!(e.NewValue is bool))
                return;

            // GotKeyboardFocus fires however focus arrives, whether by Tab, by click or from code,
            // so the text is selected on every focus gain.
            if ((bool)e.NewValue)
                tBox.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(OnTextBoxFocusChanged);
            else
                tBox.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(OnTextBoxFocusChanged);
        }

        private static void OnTextBoxFocusChanged(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
                ((TextBox)sender).SelectAll();
        }

        #endregion // Enable select al lext when tab into  textbox (PG-366)

        #region Enable select all text when textbox load  (PG-366)

        public static readonly DependencyProperty SelectAllOnTextboxLoadProperty =
            DependencyProperty.RegisterAttached("SelectAllOnTextboxLoad", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnSelectAllOnTextboxLoadChanged));

        public static bool GetSelectAllOnTextboxLoad(TextBox textBox)
        {
            return (bool)textBox.GetValue(SelectAllOnTextboxLoadProperty);
        }

        public static void SetSelectAllOnTextboxLoad(TextBox textBox, bool value)
        {
            textBox.SetValue(SelectAllOnTextboxLoadProperty, value);
        }

        private static void OnSelectAllOnTextboxLoadChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TextBox tBox))
                return;

            if (!(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
                tBox.Loaded += new RoutedEventHandler(OnTextBoxLoaded);
            else
                tBox.Loaded -= new RoutedEventHandler(OnTextBoxLoaded);
        }

        /// <summary>
        /// Runs on every Loaded event of the box. Focus comes before SelectAll so that the
        /// selection is made in the box that now holds keyboard focus.
        /// </summary>
        private static void OnTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txt = (TextBox)sender;
                txt.Focus();
                txt.SelectAll();
            }
        }

        #endregion //Enable select all text when textbox load  (PG-366)

        #region when textbox become visible, select all text

        public static readonly DependencyProperty SelectAllOnTextboxVisibleProperty =
           DependencyProperty.RegisterAttached("SelectAllOnTextboxVisible", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnSelectAllOnTextboxVisibleChanged));

        public static bool GetSelectAllOnTextboxVisible(TextBox textBox)
        {
            return (bool)textBox.GetValue(SelectAllOnTextboxVisibleProperty);
        }

        public static void SetSelectAllOnTextboxVisible(TextBox textBox, bool value)
        {
            textBox.SetValue(SelectAllOnTextboxVisibleProperty, value);
        }

        private static void OnSelectAllOnTextboxVisibleChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var textbox = depObj as TextBox;
            if (textbox == null || !(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
                textbox.IsVisibleChanged += new DependencyPropertyChangedEventHandler(Item_IsVisibleChanged);
            else
                textbox.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(Item_IsVisibleChanged);
        }

        /// <summary>
        /// IsVisibleChanged fires on both showing and hiding. The IsVisible check limits the action
        /// to the box becoming visible, for example when a panel switches from Collapsed to
        /// Visible.
        /// </summary>
        private static void Item_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null && textbox.IsVisible)
            {
                textbox.Focus();
                textbox.SelectAll();
            }
        }

        #endregion  //when textbox become visible, select all text

        #region select text and focus on textbox on preview mouse down

        public static readonly DependencyProperty FocusWithSelectionOnPreviewMouseLeftButtonDownProperty =
          DependencyProperty.RegisterAttached("FocusWithSelectionOnPreviewMouseLeftButtonDown", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnFocusWithSelectionOnPreviewMouseLeftButtonDownChanged));

        public static bool GetFocusWithSelectionOnPreviewMouseLeftButtonDown(TextBox textBox)
        {
            return (bool)textBox.GetValue(FocusWithSelectionOnPreviewMouseLeftButtonDownProperty);
        }

        public static void SetFocusWithSelectionOnPreviewMouseLeftButtonDown(TextBox textBox, bool value)
        {
            textBox.SetValue(FocusWithSelectionOnPreviewMouseLeftButtonDownProperty, value);
        }

        private static void OnFocusWithSelectionOnPreviewMouseLeftButtonDownChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TextBox tBox) || !(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
                tBox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
            else
                tBox.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
        }

        /// <summary>
        /// Acts only on the click that brings focus to the box. Marking the event handled stops the
        /// TextBox's own mouse-down handling, which would otherwise place the caret and drop the
        /// selection. Once the box is focused, clicks pass through so the caret can be placed
        /// normally.
        /// </summary>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!((TextBox)sender).IsFocused)
            {
                UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
                e.Handled = true;
            }
        }

        #endregion  //select text and focus on textbox on preview mouse down

        #region Enable binding update on key down (PG-366)

        public static readonly DependencyProperty UpdateBindingOnKeyDownProperty =
            DependencyProperty.RegisterAttached("UpdateBindingOnKeyDown", typeof(bool), typeof(TextBoxBehavior), new UIPropertyMetadata(false, OnUpdateBindingOnKeyDownChanged));

        public static bool GetUpdateBindingOnKeyDown(TextBox textBox)
        {
            return (bool)textBox.GetValue(UpdateBindingOnKeyDownProperty);
        }

        public static void SetUpdateBindingOnKeyDown(TextBox textBox, bool value)
        {
            textBox.SetValue(UpdateBindingOnKeyDownProperty, value);
        }

        private static void OnUpdateBindingOnKeyDownChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TextBox tBox))
                return;

            if (!(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
                tBox.KeyDown += new KeyEventHandler(OnKeyDown);
            else
                tBox.KeyDown -= new KeyEventHandler(OnKeyDown);
        }

        /// <summary>
        /// Enter pushes the current Text to the bound source at once, whatever UpdateSourceTrigger
        /// the binding uses. A box with no binding on Text is left as it is.
        /// </summary>
        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && sender is TextBox)
            {
                var txt = (TextBox)sender;
                var bindingExpression = txt.GetBindingExpression(TextBox.TextProperty);
                if (bindingExpression != null)
                    bindingExpression.UpdateSource();
            }
        }

        #endregion //Enable binding update on key down (PG-366)

        #region Textbox will display default value when string is null or empty

        /// <summary>
        /// The default is an empty string, which leaves the feature off.
        /// </summary>
        public static readonly DependencyProperty DefaultValueOnEmptyStringProperty =
            DependencyProperty.RegisterAttached("DefaultValueOnEmptyString", typeof(string), typeof(TextBoxBehavior), new UIPropertyMetadata(string.Empty, OnDefaultValueOnEmptyStringChanged));

        public static string GetDefaultValueOnEmptyString(TextBox textBox)
        {
            return (string)textBox.GetValue(DefaultValueOnEmptyStringProperty);
        }

        public static void SetDefaultValueOnEmptyString(TextBox textBox, string value)
        {
            textBox.SetValue(DefaultValueOnEmptyStringProperty, value);
        }

        private static void OnDefaultValueOnEmptyStringChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TextBox tBox))
                return;

            if (!(e.NewValue is string))
                return;

            // A non-empty default attaches the LostFocus handler and an empty string detaches it.
            // A null value fails the string check above and changes nothing.
            if (!string.IsNullOrEmpty(e.NewValue.ToString()))
                tBox.LostFocus += new RoutedEventHandler(item_LostFocus);
            else
                tBox.LostFocus -= new RoutedEventHandler(item_LostFocus);
        }

        /// <summary>
        /// Suppose the default is "0" and the user clears the field and tabs away. Text becomes "0"
        /// and is pushed to the source straight away, so the bound value matches what the box
        /// shows.
        /// </summary>
        private static void item_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox tBox))
                return;

            if (string.IsNullOrEmpty(tBox.Text))
            {
                tBox.Text = GetDefaultValueOnEmptyString(tBox);
                var bindingExpression = tBox.GetBindingExpression(TextBox.TextProperty);
                bindingExpression?.UpdateSource();
            }
        }

        #endregion //Textbox will display default value when string is null or empty

        #region Textbox will focus on textbox behavior (PG-366)

        /// <summary>
        /// The callback fires only on a change, so the value must go back to false before a second
        /// true can focus again; setting false does nothing by itself.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.RegisterAttached(
            "IsFocused",
            typeof(bool),
            typeof(TextBoxBehavior),
            new PropertyMetadata(false, IsFocusedPropertyChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        private static void IsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Precondition: this property is set only on a TextBox.
            var txtBox = (TextBox)d;
            if ((bool)e.NewValue)
                txtBox.Focus();
        }

        #endregion // Textbox will focus on textbox behavior (PG-366)

        #region Focus on TextBox Load Behavior

        /// <summary>
        /// True hooks Loaded so the box takes focus each time it loads; false removes the hook.
        /// </summary>
        public static readonly DependencyProperty IsFocusedOnTextboxLoadProperty = DependencyProperty.RegisterAttached(
            "IsFocusedOnTextboxLoad",
            typeof(bool),
            typeof(TextBoxBehavior),
            new PropertyMetadata(false, IsFocusedOnTextboxLoadPropertyChanged));

        /// <summary>
        /// Acts as a trigger: any change, from false to true or from true to false, focuses the
        /// box, so toggling the bound value refocuses it every time. Precondition: set only on a
        /// TextBox.
        /// </summary>
        public static readonly DependencyProperty TriggerFocusOnTextboxProperty = DependencyProperty.RegisterAttached(
            "TriggerFocusOnTextbox",
            typeof(bool),
            typeof(TextBoxBehavior),
            new PropertyMetadata(false, TriggerFocusOnTextboxPropertyChanged));

        public static bool GetIsFocusedOnTextboxLoad(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedOnTextboxLoadProperty);
        }

        public static void SetIsFocusedOnTextboxLoad(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedOnTextboxLoadProperty, value);
        }

        public static bool GetTriggerFocusOnTextbox(DependencyObject obj)
        {
            return (bool)obj.GetValue(TriggerFocusOnTextboxProperty);
        }

        public static void SetTriggerFocusOnTextbox(DependencyObject obj, bool value)
        {
            obj.SetValue(TriggerFocusOnTextboxProperty, value);
        }

        private static void IsFocusedOnTextboxLoadPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Attach event trigger when load Textbox control
            if (!(d is TextBox textBox) || !(e.NewValue is bool)) 
                return;

            if ((bool)e.NewValue)
                textBox.Loaded += new RoutedEventHandler(FocusOnTextBoxLoaded);
            else
                textBox.Loaded -= new RoutedEventHandler(FocusOnTextBoxLoaded);
        }

        private static void TriggerFocusOnTextboxPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var textBox = (TextBox)dependencyObject;
            textBox.Focus();
        }

        private static void FocusOnTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txt = (TextBox)sender;
                txt.Focus();
            }
        }

        #endregion // Focus on TextBox Load Behavior

        #region Index

        /// <summary>
        /// Stores one integer per element and has no change callback; AffectsRender makes any
        /// change invalidate the element's rendering.
        /// </summary>
        public static readonly DependencyProperty IndexProperty = DependencyProperty.RegisterAttached(
            "Index",
            typeof(int),
            typeof(TextBoxBehavior),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static int GetIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(IndexProperty);
        }

        public static void SetIndex(DependencyObject obj, int value)
        {
            obj.SetValue(IndexProperty, value);
        }
        #endregion Index
    }
}
