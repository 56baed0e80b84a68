/*
 * Implements a templated numeric spin box whose decimal Value stays between Minimum and Maximum
 * and is rounded to DecimalPlaces. One coercion routine does this for the property system, the
 * Value setter and text parsing alike. OnApplyTemplate wires the template's text box, and a key
 * filter on it blocks non-numeric keys, extra separators, and digits past MaxLength or past the
 * allowed decimal places. The same filter turns Up, Down and Enter into stepping or committing.
 * Typed text becomes Value when the box loses focus, or on each edit when UpdateSourceTrigger is
 * TextChanged, and the text is then rewritten from Value. Every Value change raises the bubbling
 * ValueChanged routed event.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows.Documents;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.CommonWpfControls
{
    using Math = System.Math;

    public class NumericUpDownControl : System.Windows.Controls.Control
    {
        /// <summary>
        /// Created by InitializeCommands from the instance constructor rather than the static
        /// constructor, so IncreaseCommand and DecreaseCommand return null until a control has been
        /// constructed.
        /// </summary>
        private static RoutedCommand increaseCommand;

        private static RoutedCommand decreaseCommand;

        /// <summary>
        /// Backs DecimalPlaces and is zero by default, which rounds every value to a whole number
        /// and refuses the separator key.
        /// </summary>
        private ushort decimalPlaces;

        /// <summary>
        /// Read only in OnApplyTemplate, so a change takes effect the next time the template is
        /// applied.
        /// </summary>
        private bool isTextReadOnly;

        #region Value dependency property

        public static readonly DependencyProperty ValueProperty;

        public static readonly DependencyProperty IncrementProperty;

        public static readonly DependencyProperty MaximumProperty;

        public static readonly DependencyProperty UpdateSourceTriggerProperty;

        /// <summary>
        /// Message given to the invalid-value adorner; its default is a localized string read once,
        /// when the class is initialized.
        /// </summary>
        public static readonly DependencyProperty ValidationTextProperty;

        /// <summary>
        /// When true, every text edit is range-checked and flagged, even if Value is committed only
        /// on focus loss.
        /// </summary>
        public static readonly DependencyProperty ValidateInputDataProperty;

        /// <summary>
        /// When true, an out-of-range value is refused and Value keeps its current value instead of
        /// being clamped to the nearest bound.
        /// </summary>
        public static readonly DependencyProperty RetainLastValidValueProperty;

        public static readonly DependencyProperty MinimumProperty;

        /// <summary>
        /// Counted over all characters of the text, including the separator; zero, the default,
        /// means no limit, and once reached only digit keys are refused.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty;

        #endregion

        public bool ValidateInputData
        {
            get
            {
                return (bool)GetValue(NumericUpDownControl.ValidateInputDataProperty);
            }
            set
            {
                SetValue(NumericUpDownControl.ValidateInputDataProperty, value);
            }
        }

        public bool RetainLastValidValue
        {
            get
            {
                return (bool)GetValue(NumericUpDownControl.RetainLastValidValueProperty);
            }
            set
            {
                SetValue(NumericUpDownControl.RetainLastValidValueProperty, value);
            }
        }
        
        public string ValidationText
        {
            get
            {
                return (string)GetValue(NumericUpDownControl.ValidationTextProperty);
            }
            set
            {
                SetValue(NumericUpDownControl.ValidationTextProperty, value);
            }
        }

        public decimal Minimum
        {
            get
            {
                return (decimal)GetValue(NumericUpDownControl.MinimumProperty);
            }
            set
            {
                SetValue(NumericUpDownControl.MinimumProperty, value);
            }
        }

        public int MaxLength
        {
            get
            {
                return (int)GetValue(NumericUpDownControl.MaxLengthProperty);
            }
            set
            {
                SetValue(NumericUpDownControl.MaxLengthProperty, value);
            }
        }

        #region Protected Members

        /// <summary>
        /// Assigned in OnApplyTemplate, or by a derived class; null when the template holds no
        /// matching part.
        /// </summary>
        protected TextBox textBox;

        /// <summary>
        /// Replaced at construction by the decimal separator of I18NManager.CurrentCulture; later
        /// culture changes are not picked up.
        /// </summary>
        private string DECIMAL = ".";
        private List<Key> acceptableKeys;


        #endregion

        #region Constructors

        public NumericUpDownControl()
        {
            InitializeAcceptableKeys();
            // Runs on the first construction only, so the commands held by the static fields and
            // their class bindings are created once.
            if (increaseCommand == null)
                InitializeCommands();
        }
        #endregion

        #region Constructors

        static NumericUpDownControl()
        {
            // Value has CoerceValue as its coerce callback, so each set is rounded and clamped
            // before it is stored.
            NumericUpDownControl.ValueProperty =
                DependencyProperty.Register("Value", typeof(decimal), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(decimal.Zero, new PropertyChangedCallback(OnValueChanged),
                                              new CoerceValueCallback(NumericUpDownControl.CoerceValue)));

            NumericUpDownControl.IncrementProperty =
                DependencyProperty.Register("Increment", typeof(decimal), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(decimal.One));

            // Changing Maximum re-coerces Value, so with RetainLastValidValue false, lowering
            // Maximum to 50 while Value is 80 pulls Value down to 50.
            NumericUpDownControl.MaximumProperty =
                DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericUpDownControl),
                new FrameworkPropertyMetadata(new decimal(100), new PropertyChangedCallback(MaximumPropertyChangedCallback)));

            // Defaults to committing text on focus loss; TextChanged instead commits each in-range
            // edit as it is typed.
            NumericUpDownControl.UpdateSourceTriggerProperty =
                 DependencyProperty.Register("UpdateSourceTrigger", typeof(ValueUpdatedOn), typeof(NumericUpDownControl),
                 new FrameworkPropertyMetadata(ValueUpdatedOn.LostFocus));

            NumericUpDownControl.ValidationTextProperty =
                DependencyProperty.Register("ValidationText", typeof(string),
                typeof(NumericUpDownControl), new UIPropertyMetadata(BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.CWC_ERROR_INVALID_VALUE)));

            NumericUpDownControl.ValidateInputDataProperty =
                 DependencyProperty.Register("ValidateInputData", typeof(bool), typeof(NumericUpDownControl),
                 new UIPropertyMetadata(false));

            NumericUpDownControl.RetainLastValidValueProperty =
                 DependencyProperty.Register("RetainLastValidValue", typeof(bool), typeof(NumericUpDownControl),
                 new UIPropertyMetadata(false));

            NumericUpDownControl.MinimumProperty =
               DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericUpDownControl),
               new FrameworkPropertyMetadata(decimal.Zero, new PropertyChangedCallback(MaximumPropertyChangedCallback)));

            NumericUpDownControl.MaxLengthProperty =
              DependencyProperty.Register("MaxLength", typeof(int), typeof(NumericUpDownControl),
              new FrameworkPropertyMetadata(0));


            ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                                                      typeof(RoutedPropertyChangedEventHandler<decimal>),
                                                      typeof(NumericUpDownControl));

            // Points the default style key at this type, so the theme style that supplies
            // PART_EditableTextBox is looked up for it.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDownControl), new FrameworkPropertyMetadata(typeof(NumericUpDownControl)));
        }
        #endregion

        #region Properties

        public decimal Value
        {
            get
            {
                return (decimal)GetValue(ValueProperty);
            }
            set
            {
                // Coerced before storing: assigning 150 with Maximum 100 stores 100, or leaves the
                // old value when RetainLastValidValue is true.
                SetValue(ValueProperty, CoerceValue(this, value));
            }
        }

        public decimal Maximum
        {
            get
            {
                return (decimal)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);

            }
        }

        public decimal Increment
        {
            get
            {
                return (decimal)GetValue(IncrementProperty);
            }
            set
            {
                SetValue(IncrementProperty, value);
            }
        }

        public ValueUpdatedOn UpdateSourceTrigger
        {
            get
            {
                return (ValueUpdatedOn)GetValue(UpdateSourceTriggerProperty);
            }
            set
            {
                SetValue(UpdateSourceTriggerProperty, value);
            }
        }

        /// <summary>
        /// Plain field, not a dependency property, so it cannot be bound or styled, and changing it
        /// does not re-round the current Value.
        /// </summary>
        public ushort DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                if (decimalPlaces != value)
                {
                    decimalPlaces = value;
                }
            }
        }

        public bool IsTextReadOnly
        {
            get { return isTextReadOnly; }
            set {

                isTextReadOnly = value;

            }
        }
        #endregion

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            object textBoxTemp = Template.FindName("PART_EditableTextBox", this);
            // Handlers come off the previous text box before the field is replaced, so a reapplied
            // template leaves no discarded box wired to this control.
            DetachTextBoxEvents();

            if (textBoxTemp is TextBox)
            {
                textBox = (TextBox)textBoxTemp;
                AttachTextBoxEvents();

                textBox.IsReadOnly = IsTextReadOnly;
                // Read-only text also becomes unfocusable, so the key filter and focus-loss commit
                // do not run and stepping has to come from the commands.
                if (IsTextReadOnly)
                    textBox.Focusable = false;
            }
            else
            {
                textBox = null;
            }
        }

        private void AttachTextBoxEvents()
        {
            if (textBox == null)
            {
                return;
            }

            textBox.LostFocus += textBox_LostFocus;
            textBox.PreviewKeyDown += textBox_PreviewKeyDown;

            textBox.TextChanged += textBox_TextChanged;
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (ValidateInputData || UpdateSourceTrigger == ValueUpdatedOn.TextChanged)
            {
                // Text that does not parse leaves decValue at zero and is range-checked as zero,
                // so with Minimum 1 an empty box is flagged.
                decimal decValue = default(decimal);
                decimal.TryParse(textBox.Text, out decValue);

                if (decValue > this.Maximum || decValue < this.Minimum)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(textBox);
                    if (layer != null)
                    {
                        // A new adorner is created on every out-of-range edit; the in-range branch
                        // below removes all of them.
                        InvalidValueAdorner adModern = new InvalidValueAdorner(textBox, layer, new SolidColorBrush(Color.FromArgb(255, 255, 0, 0)));
                        adModern.MessageText = ValidationText;
                    }
                }
                else
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(textBox);
                    if (layer != null)
                    {
                        // Removes adorners one at a time, asking the layer again on each pass,
                        // until none are left on the text box.
                        while (true)
                        {
                            Adorner[] adorners = layer.GetAdorners(textBox);
                            if (adorners == null || adorners.Length == 0)
                            {
                                break;
                            }
                            layer.Remove(adorners[0]);
                        }
                    }

                    // Only in-range edits are committed here; out-of-range text stays uncommitted
                    // until focus loss or Enter.
                    if (UpdateSourceTrigger == ValueUpdatedOn.TextChanged)
                    {
                        Value = TextToValue(textBox.Text, Value);
                    }
                }
            }
        }

        private void DetachTextBoxEvents()
        {
            if (textBox == null)
            {
                return;
            }
            textBox.LostFocus -= textBox_LostFocus;
            textBox.PreviewKeyDown -= textBox_PreviewKeyDown;

            textBox.TextChanged -= textBox_TextChanged;
        }

        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            HandleLostFocus();
        }
        /// <summary>
        /// Parses the text, falling back to the current Value when it does not parse, then rewrites
        /// the text from the coerced Value. With DecimalPlaces 2, typing 12.345 stores and shows
        /// 12.34, since Math.Round rounds half to even. Typing -5 fails to parse because only a
        /// decimal point is allowed, so the old value is written back.
        /// </summary>
        private void HandleLostFocus()
        {
            Value = TextToValue(textBox.Text, Value);
            textBox.Text = Value.ToString(I18NManager.CurrentCulture);
        }

        private bool IsDecimalAlreadyThere()
        {

            if (textBox.Text.Contains(DECIMAL))
            {
                return true;
            }
            return false;
        }


        protected void InitializeAcceptableKeys()
        {
            // Letter keys are absent, so shortcuts such as Ctrl+V are swallowed too, and with no
            // minus key listed a negative number cannot be typed.
            acceptableKeys = new System.Collections.Generic.List<Key> { Key.NumPad0, Key.NumPad1, Key.NumPad2, Key.NumPad3, Key.NumPad4, Key.NumPad5, Key.NumPad6, Key.NumPad7, 
                Key.NumPad8, Key.NumPad9, Key.D0, Key.D1, Key.D2, Key.D3, Key.D4, Key.D5, Key.D6, Key.D7, Key.D8, Key.D9, Key.Up, Key.Down, Key.Right,Key.Left,Key.Home,Key.End,Key.Delete,Key.Tab,Key.Enter,Key.Escape,Key.Back };
            DECIMAL = I18NManager.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Only a period or comma separator gets keys, and with any other separator no decimal
            // key is accepted; the numeric keypad's decimal key is allowed only for the period.
            if (DECIMAL == ".")
            {
                acceptableKeys.Add(Key.OemPeriod);
                acceptableKeys.Add(Key.Decimal);
            }
            else if (DECIMAL == ",")
            {
                acceptableKeys.Add(Key.OemComma);
            }
        }

        /// <summary>
        /// Counts the characters after the first separator: for 12.345 the substring is .345, of
        /// length 4, giving 3; without a separator it returns 0.
        /// </summary>
        private int LengthOfStringAfterDecimal()
        {
            string strValue = textBox.Text;

            if (strValue.Contains(DECIMAL))
            {
                return (strValue.Substring(strValue.IndexOf(DECIMAL)).Length - 1);
            }
            return 0;
        }

        private bool IsNumericKey(Key key)
        {
            if ((key >= Key.NumPad0 && key <= Key.NumPad9) || (key >= Key.D0 && key <= Key.D9))
                return true;
            else return false;
        }

        protected void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            #region Default Keys Restriction
            // Any key not in the list is swallowed before the other checks run.
            if (!acceptableKeys.Contains(e.Key))
            {
                e.Handled = true;
                return;
            }

            // The typed text is committed first, so the step starts from what is shown rather than
            // from an older Value.
            if (e.Key == Key.Up)
            {
                Value = TextToValue(textBox.Text, Value);
                OnIncrease();
            }
            else if (e.Key == Key.Down)
            {
                Value = TextToValue(textBox.Text, Value);
                OnDecrease();
            }
            else if (e.Key == Key.Enter)
            {
                HandleLostFocus();
            }

            // A second separator, or any separator when DecimalPlaces is 0, is refused; this
            // branch does not return, so the later checks still run.
            if (e.Key == Key.Decimal || e.Key == Key.OemPeriod || e.Key == Key.OemComma)
            {
                if (IsDecimalAlreadyThere() || decimalPlaces == 0)
                {
                    e.Handled = true;
                }
            }
            #endregion

            //MaxLength of Text
            if (MaxLength != 0 && textBox.Text.Length >= MaxLength && IsNumericKey(e.Key))
            {
                e.Handled = true;
                return;
            }

            //dont allow typing after decimalPlaces of characters ,if decimalPlaces are set to 2 then do not 
            //allow after 2 charaters
            if (textBox.CaretIndex > textBox.Text.IndexOf(DECIMAL) && IsDecimalAlreadyThere() && IsNumericKey(e.Key)
                && (LengthOfStringAfterDecimal() >= decimalPlaces))
            {
                // With DecimalPlaces 2 and text 3.14, a digit typed after the separator is
                // refused, while one typed before it still goes into the whole part.
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Accepts only digits and one culture separator, with no sign, grouping or spaces. A
        /// parsed value comes back already rounded and clamped; any other text returns
        /// fallbackValue unchanged.
        /// </summary>
        protected virtual decimal TextToValue(string text, decimal fallbackValue)
        {
            decimal value;
            if (decimal.TryParse(text, NumberStyles.AllowDecimalPoint, I18NManager.CurrentCulture, out value))
            {
                return (decimal)CoerceValue(this, value);
            }

            return fallbackValue;
        }

        private static object CoerceValue(DependencyObject element, object value)
        {
            decimal newValue = (decimal)value;

            NumericUpDownControl control = (NumericUpDownControl)element;

            // With RetainLastValidValue, an out-of-range request keeps the current Value without
            // rounding; otherwise the value is rounded first and clamped second. For Minimum 0,
            // Maximum 100 and DecimalPlaces 1, the value 123.46 rounds to 123.5 and clamps to 100,
            // while 42.25 rounds to 42.2.
            if (control.RetainLastValidValue && (newValue < control.Minimum || newValue > control.Maximum))
            {
                newValue = control.Value;
            }
            else
            {
                newValue = Math.Round((decimal)newValue, (int)control.DecimalPlaces);
                newValue = Math.Max(control.Minimum, Math.Min(control.Maximum, (decimal)newValue));
            }

            return newValue;
        }

        private static void MaximumPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        /// <summary>
        /// Packs the old and new values into routed event arguments and passes them through the
        /// virtual OnValueChanged, so a subclass can act before the event bubbles.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            NumericUpDownControl control = (NumericUpDownControl)obj;
            RoutedPropertyChangedEventArgs<decimal> e = new RoutedPropertyChangedEventArgs<decimal>((decimal)args.OldValue, (decimal)args.NewValue, NumericUpDownControl.ValueChangedEvent);
            control.OnValueChanged(e);
        }

        public static readonly RoutedEvent ValueChangedEvent;

        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
        {
            add
            {
                AddHandler(ValueChangedEvent, value);
            }
            remove
            {
                RemoveHandler(ValueChangedEvent, value);
            }
        }

        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> args)
        {
            RaiseEvent(args);
        }

        #region IncreaseCommand Dependency Property

        public static RoutedCommand IncreaseCommand
        {
            get
            {
                return increaseCommand;
            }
        }

        #endregion

        #region DecreaseCommand

        public static RoutedCommand DecreaseCommand
        {
            get { return decreaseCommand; }
        }

        #endregion

        /// <summary>
        /// The class-level bindings make both commands execute on whichever NumericUpDownControl is
        /// their target, such as the one whose template buttons invoke them.
        /// </summary>
        private static void InitializeCommands()
        {
            NumericUpDownControl.increaseCommand = new RoutedCommand("IncreaseCommand", typeof(NumericUpDownControl));
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDownControl),
                                                       new CommandBinding(NumericUpDownControl.increaseCommand, OnIncreaseCommand));

            NumericUpDownControl.decreaseCommand = new RoutedCommand("DecreaseCommand", typeof(NumericUpDownControl));
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDownControl),
                                                       new CommandBinding(NumericUpDownControl.decreaseCommand, OnDecreaseCommand));
        }

        private static void OnIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDownControl upDown = sender as NumericUpDownControl;

            if (upDown != null)
            {
                upDown.OnIncrease();
            }
        }

        private static void OnDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDownControl upDown = sender as NumericUpDownControl;

            if (upDown != null)
            {
                upDown.OnDecrease();
            }
        }

        /// <summary>
        /// Steps through the Value setter, so coercion applies: Value 99.5 with Increment 1 and
        /// Maximum 100 becomes 100, or stays 99.5 when RetainLastValidValue is true.
        /// </summary>
        protected virtual void OnIncrease()
        {
            this.Value += Increment;
        }

        protected virtual void OnDecrease()
        {
            this.Value -= Increment;
        }
    }
}
