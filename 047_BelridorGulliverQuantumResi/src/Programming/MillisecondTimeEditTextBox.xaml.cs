/*
 * Edits a duration as hours, minutes, seconds and a quarter-second step, kept in step with Value,
 * a total in milliseconds held in a dependency property. The hour, minute and second setters check
 * the range, store the part, rebuild Value from all four parts and notify. A rejected entry only
 * shows a localized message. Any change of Value runs ValueChanged, which splits the total back
 * into the part fields and notifies all four. The millisecond box is bound one way, so its text is
 * read and snapped when it loses keyboard focus.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for MilliSecondTimeEditTextBox.xaml
    /// </summary>
    public partial class MilliSecondTimeEditTextBox : UserControl, INotifyPropertyChanged
    {
        #region Member Variables

        private int hours;
        private int minutes;
        private int seconds;
        private int milliSeconds;
        private const uint MaxValue = 86400000;
        /// <summary>
        /// Shared by all instances; supplies the localized texts for the range messages in the
        /// setters.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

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
                // Accepts 0 to 23; 24 or -1 leaves hours and Value as they were and only shows the
                // message.
                if (value < 24 && value >= 0)
                {
                    hours = value;
                    // Setting Value fires ValueChanged, which re-splits the new total into the
                    // same parts; for example 2 h 30 min with the rest zero gives 9,000,000.
                    Value = ConvertToMilliSeconds(hours, minutes, seconds, milliSeconds);
                    this.OnPropertyChanged("Hours");
                }
                else
                {
                    // The box keeps showing the rejected text until TextBox_LostFocus pulls the
                    // stored value back into it.
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ID_INVALID_TIME_ENTRY_INVALID_HOUR, null), null, false);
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
                    minutes = value;
                    Value = ConvertToMilliSeconds(hours, minutes, seconds, milliSeconds);
                    this.OnPropertyChanged("Minutes");
                }
                else
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ID_INVALID_TIME_ENTRY_INVALID_MINUTE, null), null, false);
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
                    seconds = value;
                    Value = ConvertToMilliSeconds(hours, minutes, seconds, milliSeconds);
                    this.OnPropertyChanged("Seconds");
                }
                else
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.ID_INVALID_TIME_ENTRY_INVALID_SECOND, null), null, false);
                }
            }
        }

        /// <summary>
        /// No setter: the part changes only through ValueChanged and
        /// TextBox_PreviewLostKeyboardFocus, and the XAML binds it one way.
        /// </summary>
        public int MilliSeconds
        {
            get
            {
                return milliSeconds;
            }
        }
        protected IMessageDialogService MessageDialogService
        {
            get
            {
                return Singleton<ServiceLocator>.Instance.GetMessageDialogService();
            }
        }

        public uint Value
        {
            get { return (uint)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        #endregion

        #region Constructor

        public MilliSecondTimeEditTextBox()
        {
            InitializeComponent();
        }

        #endregion

        #region ValueProperty

        public static DependencyProperty ValueProperty;

        static MilliSecondTimeEditTextBox()
        {
            PropertyMetadata metadata = new PropertyMetadata(new PropertyChangedCallback(MilliSecondTimeEditTextBox.ValueChanged));
            ValueProperty = DependencyProperty.Register("Value", typeof(uint), typeof(MilliSecondTimeEditTextBox), metadata);
        }

        /// <summary>
        /// Runs only when Value really changes, whether the change comes from outside or from the
        /// part setters. The metadata is registered for this type, so the cast yields an instance
        /// of it.
        /// </summary>
        private static void ValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            MilliSecondTimeEditTextBox control = dependencyObject as MilliSecondTimeEditTextBox;
            TimeSpan value = TimeSpan.FromMilliseconds(Convert.ToDouble(args.NewValue));
            // Fields are written directly, so no range message appears and Value is not set again
            // from inside its own callback. TimeSpan parts drop whole days, so 90,000,000 shows as
            // 1:00:00.000.
            control.hours = value.Hours;
            control.minutes = value.Minutes;
            control.seconds = value.Seconds;
            control.milliSeconds = value.Milliseconds;
            control.OnPropertyChanged("Hours");
            control.OnPropertyChanged("Minutes");
            control.OnPropertyChanged("Seconds");
            control.OnPropertyChanged("MilliSeconds");
        }

        #endregion

        /// <summary>
        /// Rewrites the text from the bound property, so text that was rejected or could not be
        /// converted is replaced by the value actually stored.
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
        /// Wired to GotFocus through the text box styles: refreshes the text from the property,
        /// then selects it all so typing replaces it.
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

        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied first, so a subscriber removed between the null check and the call
        /// cannot cause a null reference.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        #endregion

        private static uint ConvertToMilliSeconds(int hours, int minutes, int seconds, int milliSeconds)
        {
            // Example: 1 h, 2 min, 3 s and 500 ms give 3,600,000 + 120,000 + 3,000 + 500 =
            // 3,723,500. With parts in range the int sum peaks at 86,399,750.
            return Convert.ToUInt32((hours * 60 * 60 * 1000) + (minutes * 60 * 1000) + (seconds * 1000) + milliSeconds);
        }

        /// <summary>
        /// The millisecond box binds one way, so typed text never reaches a property; this handler
        /// reads it before focus leaves. Text that is not an integer is ignored and later replaced
        /// by TextBox_LostFocus.
        /// </summary>
        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBoxSender = sender as TextBox;
            int textBoxValue = 0;
            if (textBoxSender != null && Int32.TryParse(textBoxSender.Text, out textBoxValue))
            {
                // Typing 300 gives 500, 900 gives 750, and 0 or -5 gives 0.
                milliSeconds = GetCorrectMilliSecondValue(textBoxValue);
                Value = ConvertToMilliSeconds(hours, minutes, seconds, milliSeconds);
                // Raised even when Value is unchanged and ValueChanged does not run; typing 260
                // while 500 is stored leaves Value alone, but the text must still turn back into
                // 500.
                this.OnPropertyChanged("MilliSeconds");

            }
        }

        /// <summary>
        /// Rounds the entered milliseconds up to the nearest supported step (250, 500 or 750); zero or negative values give 0.
        /// </summary>
        private static int GetCorrectMilliSecondValue(int value)
        {
            int millisecondValueToApply = 0;

            // Anything above 500, even 1,500, becomes 750.
            if (value > 0)
            {
                if (value <= 250)
                {
                    millisecondValueToApply = 250;
                }
                else if (value <= 500)
                {
                    millisecondValueToApply = 500;
                }
                else
                {
                    millisecondValueToApply = 750;
                }
            }
            return millisecondValueToApply;
        }

        /// <summary>
        /// A first click on an unfocused box focuses it and selects all its text; marking the event
        /// handled keeps the text box from then placing the caret and dropping the selection.
        /// </summary>
        private void SelectedItemTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null && !((TextBox)sender).IsFocused)
            {
                UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
                e.Handled = true;
            }
        }
    }
}
