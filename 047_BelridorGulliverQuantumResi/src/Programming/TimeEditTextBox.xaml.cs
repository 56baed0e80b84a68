/*
 * Edits a duration as hours, minutes and seconds, kept in step with Value, a total in seconds held
 * in a dependency property. Each part setter builds the total the new part would give and checks
 * it against the optional minimum. Only then does it store the part and set Value. A minimum
 * breach throws, and the XAML bindings use ValidatesOnExceptions, so the exception message shows
 * as a validation error on the box. Setting Value runs ValueChanged, which stores the split-out
 * parts directly and announces them, without checking them against the minimum.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for TimeEditTextBox.xaml
    /// </summary>
    public partial class TimeEditTextBox : UserControl, INotifyPropertyChanged
    {
        #region Member Variables

        private int hours;
        private int minutes;
        private int seconds;
        private const uint MaxValue = 86400;

        #endregion

        #region Public Properties

        public int Hours
        {
            get
            {
                return hours;
            }
            set
            {
                // Out-of-range values are dropped without any message; TextBox_LostFocus later
                // restores the stored text.
                if (value < 24 && value >= 0)
                {
                    // Example: 2 h with 30 min and 15 s stored gives 7,200 + 1,800 + 15 = 9,015.
                    uint totalSeconds = Convert.ToUInt32((value * 60 * 60) + (minutes * 60) + seconds);
                    // Runs before anything is stored, so when it throws the part and Value keep
                    // their old values.
                    ValidateMinimumValue(totalSeconds);
                    hours = value;
                    Value = totalSeconds;
                    this.OnPropertyChanged("Hours");
                }
            }
        }

        public int Minutes
        {
            get
            {
                return minutes;
            }
            set
            {
                if (value < 60 && value >= 0)
                {
                    uint totalSeconds = Convert.ToUInt32((hours * 60 * 60) + (value * 60) + seconds);
                    ValidateMinimumValue(totalSeconds);
                    minutes = value;
                    Value = totalSeconds;
                    this.OnPropertyChanged("Minutes");
                }
            }
        }

        public int Seconds
        {
            get
            {
                return seconds;
            }
            set
            {
                if (value < 60 && value >= 0)
                {
                    uint totalSeconds = Convert.ToUInt32((hours * 60 * 60) + (minutes * 60) + value);
                    ValidateMinimumValue(totalSeconds);
                    seconds = value;
                    Value = totalSeconds;
                    this.OnPropertyChanged("Seconds");
                }
            }
        }

        /// <summary>
        /// Text of the thrown exception; when null or empty the minimum is not enforced.
        /// </summary>
        public string MimimumValueErrorMessage
        {
            get { return (string)GetValue(MimimumValueErrorMessageProperty); }
            set { SetValue(MimimumValueErrorMessageProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so it defaults to false and the minimum check is off until
        /// it is set.
        /// </summary>
        public bool CanValidateMinimumValue
        {
            get { return (bool)GetValue(CanValidateMinimumValueProperty); }
            set { SetValue(CanValidateMinimumValueProperty, value); }
        }

        /// <summary>
        /// Defaults to null, which also switches the check off.
        /// </summary>
        public uint? MinimumValue
        {
            get { return (uint?)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        public uint Value
        {
            get { return (uint)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion

        #region Constructor

        public TimeEditTextBox()
        {
            InitializeComponent();
        }

        #endregion

        #region ValueProperty

        public static DependencyProperty MimimumValueErrorMessageProperty;
        public static DependencyProperty CanValidateMinimumValueProperty;
        public static DependencyProperty MinimumValueProperty;
        public static DependencyProperty ValueProperty;

        static TimeEditTextBox()
        {
            PropertyMetadata metadata = new PropertyMetadata(new PropertyChangedCallback(TimeEditTextBox.ValueChanged));            
            ValueProperty = DependencyProperty.Register("Value", typeof (uint), typeof (TimeEditTextBox), metadata);
            MinimumValueProperty = DependencyProperty.Register("MinimumValue", typeof(uint?), typeof(TimeEditTextBox));
            MimimumValueErrorMessageProperty = DependencyProperty.Register("MimimumValueErrorMessage", typeof(string), typeof(TimeEditTextBox));
            CanValidateMinimumValueProperty = DependencyProperty.Register("CanValidateMinimumValue", typeof(bool), typeof(TimeEditTextBox));
        }

        private static void ValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            TimeEditTextBox control = dependencyObject as TimeEditTextBox;
            
            // TimeSpan parts drop whole days, so totals of 86,400 or more wrap around in the
            // parts.
            TimeSpan value = TimeSpan.FromSeconds(Convert.ToDouble(args.NewValue));

            // The parts are stored directly, so Value is not written again and no partial total
            // is checked against the minimum.
            control.hours = value.Hours;
            control.minutes = value.Minutes;
            control.seconds = value.Seconds;
            control.OnPropertyChanged("Hours");
            control.OnPropertyChanged("Minutes");
            control.OnPropertyChanged("Seconds");
        }

        #endregion

        /// <summary>
        /// Rewrites the text from the stored property, replacing rejected, out-of-range or
        /// unconvertible entries.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BindingExpression expression = System.Windows.Data.BindingOperations.GetBindingExpression((TextBox)sender, TextBox.TextProperty);
            if (expression != null)
            {
                expression.UpdateTarget();
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                ((TextBox)sender).SelectAll();
            }
        }

        /// <summary>
        /// Hooked to GotFocus by the styles: refreshes the text, then selects it all so typing
        /// replaces it.
        /// </summary>
        private void TimeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                BindingExpression expression = System.Windows.Data.BindingOperations.GetBindingExpression((TextBox)sender, TextBox.TextProperty);
                if (expression != null)
                {
                    expression.UpdateTarget();
                }
                ((TextBox)sender).SelectAll();
            }
        }

        private void SelectedItemTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null && !((TextBox)sender).IsFocused)
            {
                UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
                // Marking the first click handled keeps the text box from placing the caret over
                // the fresh selection.
                e.Handled = true;
            }
        }

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot cause a null reference.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        #endregion

        /// <summary>
        /// Throws only when checking is on, a minimum is set, the message is non-empty and the
        /// total is below the minimum; with a minimum of 5 and the other parts zero, setting
        /// seconds to 3 throws.
        /// </summary>
        private void ValidateMinimumValue(uint value) 
        {
            if (CanValidateMinimumValue)
            {
                if (MinimumValue.HasValue)
                {
                    if (value < MinimumValue.Value && !string.IsNullOrEmpty(MimimumValueErrorMessage))
                    {
                        throw new Exception(MimimumValueErrorMessage);
                    }
                }
            }
        }
    }
}
