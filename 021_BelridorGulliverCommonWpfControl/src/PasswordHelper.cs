/*
 * Lets XAML bind a PasswordBox's text through the attached Password property, because
 * PasswordBox.Password is not a dependency property. Setting Attach to true hooks PasswordChanged,
 * which copies the box text into Password. A bound change to Password is written into the box by
 * OnPasswordPropertyChanged. The private IsUpdating flag, set around the copy, stops that write
 * from feeding the box's own text back into it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public static class PasswordHelper
    {
        public static readonly DependencyProperty PasswordProperty =
        DependencyProperty.RegisterAttached("Password",
            typeof(string), typeof(PasswordHelper),
        new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        /// <summary>
        /// Setting this to true on a PasswordBox starts copying user edits into Password, and
        /// setting it back to false unhooks the handler.
        /// </summary>
        public static readonly DependencyProperty AttachProperty =
          DependencyProperty.RegisterAttached("Attach",
              typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, Attach));

        private static readonly DependencyProperty IsUpdatingProperty =
          DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordHelper));

        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }
        public static bool GetAttach(DependencyObject dp)
        {
            return (bool)dp.GetValue(AttachProperty);
        }

        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }


        private static void OnPasswordPropertyChanged(
             DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // Removing the handler before adding it keeps at most one PasswordChanged
            // subscription. The handler is hooked after any Password change, even when Attach is
            // false.
            passwordBox.PasswordChanged -= PasswordChanged;

            // While PasswordChanged is copying the box text, IsUpdating is true and the box is not
            // rewritten.
            if (!(bool)GetIsUpdating(passwordBox))
            {
                passwordBox.Password = (string)e.NewValue;
            }
            passwordBox.PasswordChanged += PasswordChanged;
        }

        private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a PasswordBox are ignored.
            if (!(sender is PasswordBox passwordBox))
                return;

            // Only handle this event when the property is attached to a PasswordBox  
            // and when the Attach attached property has been set to true
            if ((bool)e.OldValue)
            {
                passwordBox.PasswordChanged -= PasswordChanged;
            }

            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        // Change the property whenever the password is changed  
        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // The flag is raised only for the duration of SetPassword, so
            // OnPasswordPropertyChanged sees it set during that call.
            SetIsUpdating(passwordBox, true);
            SetPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }

        /// <summary>
        /// Attached hint text that defaults to empty; within this class it is only stored and read
        /// back through its accessors.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
             DependencyProperty.RegisterAttached("Watermark",
             typeof(string),
             typeof(PasswordHelper),
             new UIPropertyMetadata(string.Empty));

        public static string GetWatermark(DependencyObject obj)
        {
            return (string)obj.GetValue(WatermarkProperty);
        }

        public static void SetWatermark(DependencyObject obj, string value)
        {
            obj.SetValue(WatermarkProperty, value);
        }

    }
}
