/*
 * Shows a value as a read-only label that turns into a text box in the same grid cell for editing,
 * and writes the typed text back to Value when editing ends. Value feeds the label through a
 * binding, and IsEditing drives both parts' visibility through VisibilityConverter, so exactly one
 * part shows at a time. Editing starts on double-click, F2 or most other keys while not editing,
 * and ends on Enter, Escape or when the text box loses keyboard focus. Focus changes drive
 * Selected, which sets the highlight colors, while the events report selection, edit start, Tab
 * and text commit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for EditBox.xaml
    /// </summary>
    public partial class EditBox : UserControl
    {
        #region private data

        /// <summary>
        /// Backing field for Selected, written only after the setter has applied colors and raised
        /// its event.
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// Value is untyped, but after any edit it holds a string, because ending an edit assigns
        /// the text box text.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(EditBox), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Defaults to false, so a new control starts with the label visible and the text box
        /// hidden.
        /// </summary>
        public static DependencyProperty IsEditingProperty = DependencyProperty.Register("IsEditing", typeof(bool), typeof(EditBox), new FrameworkPropertyMetadata(false));

        #endregion

        #region constructors

        public EditBox()
            : base()
        {
            InitializeComponent();
            // Lets the control itself take focus, so the Focus calls in OnMouseDown and Selected
            // can select it and key presses reach OnKeyDown before any editing begins.
            this.Focusable = true;

            // Source is the control itself, so the label follows Value whatever the inherited
            // DataContext is.
            System.Windows.Data.Binding valueBinding = new System.Windows.Data.Binding("Value");
            valueBinding.Source = this;
            valueBinding.Mode = BindingMode.TwoWay;
            this.PART_LabelPart.SetBinding(System.Windows.Controls.TextBlock.TextProperty, valueBinding);

            // set visibility settings for label and textbox parts
            System.Windows.Data.Binding labelVisibility = new System.Windows.Data.Binding("IsEditing");
            labelVisibility.Source = this;
            labelVisibility.Converter = new VisibilityConverter();
            // The parameter tells VisibilityConverter which part is being resolved; both bindings
            // read the same IsEditing, so the label and text box always swap together.
            labelVisibility.ConverterParameter = "Label";
            this.PART_LabelPart.SetBinding(System.Windows.Controls.TextBlock.VisibilityProperty, labelVisibility);

            System.Windows.Data.Binding textBoxVisibility = new System.Windows.Data.Binding("IsEditing");
            textBoxVisibility.Source = this;
            textBoxVisibility.Converter = new VisibilityConverter();
            textBoxVisibility.ConverterParameter = "TextBox";
            this.PART_TextBoxPart.SetBinding(System.Windows.Controls.TextBlock.VisibilityProperty, textBoxVisibility);
        }

        #endregion

        #region public properties

        /// <summary>
        /// All four events carry empty arguments; handlers identify the control only through
        /// sender.
        /// </summary>
        public event EventHandler<TabPressedEventArgs> TabPressed;
        public event EventHandler<ControlSelectedEventArgs> ControlSelected;
        public event EventHandler<ControlEditingEventArgs> ControlEditing;
        /// <summary>
        /// Raised only when the text box loses keyboard focus, after Value is updated, not on each
        /// keystroke.
        /// </summary>
        public event EventHandler<ControlEditingEventArgs> TextChanged;

        public object Value
        {
            get { return (object)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsEditing
        {
            get { return (bool)this.GetValue(IsEditingProperty); }
            set
            {
                // Assigning the current value does nothing: no copy into Value, no refocus and no
                // repeated ControlEditing.
                if (this.IsEditing != value)
                {
                    // Set first so the visibility bindings show the text box before Focus is
                    // called on it.
                    this.SetValue(IsEditingProperty, value);

                    // stop editing so save changes
                    if (!value)
                        this.Value = PART_TextBoxPart.Text;
                    else // start editing hence get ready for editing
                    {
                        // Seeds the text box from the label's displayed string, then selects it
                        // all so the first typed character replaces the whole text.
                        PART_TextBoxPart.Text = PART_LabelPart.Text;
                        this.PART_TextBoxPart.Focus();
                        this.PART_TextBoxPart.SelectAll();

                        if (ControlEditing != null)
                        {
                            ControlEditing(this, new ControlEditingEventArgs());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// gets or sets the text allignment
        /// </summary>
        public TextAlignment TextAllignment
        {
            get { return this.PART_LabelPart.TextAlignment; }
            set
            {
                PART_LabelPart.TextAlignment = value;
                PART_TextBoxPart.TextAlignment = value;
            }
        }

        #endregion

        #region event methods

        public bool Selected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Deselecting restores the system text color and a transparent background, and
                // raises no event.
                if (!value)
                {
                    this.PART_LabelPart.Foreground = System.Windows.SystemColors.ControlTextBrush;
                    this.Background = System.Windows.Media.Brushes.Transparent;
                }
                else
                {
                    // Selecting has no change guard like IsEditing, so ControlSelected is raised
                    // on every assignment of true, including repeats.
                    this.Background = System.Windows.SystemColors.HighlightBrush;
                    this.PART_LabelPart.Foreground = System.Windows.SystemColors.HighlightTextBrush;
                    this.Focus();

                    if (ControlSelected != null)
                    {
                        ControlSelected(this, new ControlSelectedEventArgs());
                    }
                }
                isSelected = value;
            }
        }

        protected override void OnGotFocus(System.Windows.RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Gaining focus selects the control and losing it deselects it, so the highlight
            // follows focus.
            if (!this.IsEditing)
                this.Selected = true;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // A click focuses the control, which selects it through OnGotFocus.
            this.Focus();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            this.Selected = false;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // mouse double click make this control to go in editing mode
            IsEditing = true;
            base.OnMouseDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Tab is checked first and returns early, so it never starts editing; TabPressed is
            // raised only while editing, and both cases deselect.
            base.OnKeyDown(e);

            // handle Tab key
            if (e.Key == Key.Tab)
            {
                Selected = false;
                if (TabPressed != null && this.IsEditing)
                {
                    TabPressed(this, new TabPressedEventArgs());
                }
                return;
            }

            // Only while not editing: Enter, arrows, Delete and modifier keys leave display mode
            // unchanged; F2 and any other key, such as a letter, switch into editing.
            if (IsEditing == false)
            {
                switch (e.Key)
                {
                    case Key.Return:
                    case Key.Right:
                    case Key.Left:
                    case Key.Up:
                    case Key.Down:
                    case Key.Delete:
                    case Key.LeftShift:
                    case Key.RightShift:
                    case Key.LeftCtrl:
                    case Key.RightCtrl:
                    case Key.LeftAlt:
                    case Key.RightAlt:
                        break;
                    case Key.F2:
                        IsEditing = true;
                        break;
                    case Key.Tab:
                        // go to next control in the forward direction
                        this.Selected = false;
                        break;
                    default:
                        IsEditing = true;
                        break;
                }
            }
        }

        #endregion

        #region routed event handler methods

        /// <summary>
        /// text box part key up event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_TextBoxPart_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter and Escape both end editing the same way, copying the typed text into Value,
            // and then reselect the control so it stays highlighted.
            switch (e.Key)
            {
                case Key.Return:
                case Key.Escape:
                    IsEditing = false;
                    this.Selected = true;
                    break;
                case Key.Delete:
                    // Marked handled so Delete pressed inside the text box goes no further up the
                    // tree.
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// textbox part lost keyboard focus handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_TextBoxPart_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Commits any pending edit; TextChanged then fires on every focus loss, even when the
            // text is unchanged or editing had already ended.
            IsEditing = false;

            if (TextChanged != null)
            {
                TextChanged(this, new ControlEditingEventArgs());
            }
        }

        /// <summary>
        /// label part lost focus handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_LabelPart_LostFocus(object sender, RoutedEventArgs e)
        {
            // Label focus mirrors the control's own focus overrides: gaining it selects, losing it
            // deselects.
            this.Selected = false;
        }

        /// <summary>
        /// label part got focus focus handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_LabelPart_GotFocus(object sender, RoutedEventArgs e)
        {
            this.Selected = true;
        }

        #endregion
    }

    public class TabPressedEventArgs : EventArgs
    {
    }

    public class ControlEditingEventArgs : EventArgs
    {

    }

    public class ControlSelectedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// class represents visibility converter
    /// </summary>
    class VisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// converts input visibility as per the desired visibility
        /// </summary>
        /// <param name="value">input visibility</param>
        /// <param name="parameter">desired visibility of control</param>
        /// <returns>desired visibility</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects a bool value and a string parameter; any other types make these casts throw.
            string desiredControl = (string)parameter;
            bool isEditing = (bool)value;

            // Hidden rather than Collapsed keeps the hidden part's layout space, so the grid does
            // not resize on each swap; for example, IsEditing true with "Label" gives Hidden. An
            // unknown parameter collapses the element.
            switch (desiredControl)
            {
                case "TextBox":
                    return isEditing ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                case "Label":
                    return isEditing ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
                default:
                    return System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// back converter
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The visibility bindings only flow from IsEditing to the parts, so EditBox never
            // calls this direction.
            throw new NotImplementedException();
        }
    }
}
