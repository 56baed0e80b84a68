/*
 * Lets a PasswordBox's password take part in data binding: Password is a plain CLR property, so
 * the attached BoundPassword property mirrors it and BindPassword switches the mirroring on. With
 * BindPassword true, typing raises PasswordChanged, and HandlePasswordChanged copies the text into
 * BoundPassword while UpdatingPassword is set. A new BoundPassword value from the source is
 * written into the box only when that flag is clear. The flag and the temporary unsubscribe keep
 * the two updates from feeding each other.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public static class PasswordHelper
    {
        /// <summary>
        /// Values set here while BindPassword is false are ignored by the callback and reach the
        /// box only on a later change.
        /// </summary>
        public static readonly DependencyProperty BoundPassword = DependencyProperty.RegisterAttached(
			name: "BoundPassword",
			propertyType: typeof(string),
			ownerType: typeof(PasswordHelper),
			defaultMetadata: new PropertyMetadata(defaultValue: string.Empty, propertyChangedCallback: new PropertyChangedCallback(OnBoundPasswordChanged)));
        
        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached(
			name: "BindPassword",
			propertyType: typeof(bool),
			ownerType: typeof(PasswordHelper),
			defaultMetadata: new PropertyMetadata(defaultValue: false, propertyChangedCallback: new PropertyChangedCallback(OnBindPasswordChanged)));
        
        /// <summary>
        /// Private guard flag stored per PasswordBox, true only while HandlePasswordChanged runs.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword = DependencyProperty.RegisterAttached(
			name: "UpdatingPassword",
			propertyType: typeof(bool),
			ownerType: typeof(PasswordHelper),
			defaultMetadata: new PropertyMetadata(defaultValue: false));
        
        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PasswordBox passwordBox || !GetBindPassword(d))
            {
                return;
            }

            // Unsubscribed while writing Password, so the programmatic change does not re-enter
            // HandlePasswordChanged.
            passwordBox.PasswordChanged -= HandlePasswordChanged;
			string newPassword = (string)e.NewValue;

            // Skipped when the change came from the box itself, which would otherwise write the
            // same text back into Password.
            if (!GetUpdatingPassword(passwordBox))
            {
                passwordBox.Password = newPassword;
            }

            passwordBox.PasswordChanged += HandlePasswordChanged;
        }
        
        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            if (dp is not PasswordBox passwordBox)
            {
				return;
			}

            // Removing before adding keeps at most one handler attached when the value is toggled.
            bool wasBound = (bool)e.OldValue;
            bool needToBind = (bool)e.NewValue;

            if (wasBound)
            {
                passwordBox.PasswordChanged -= HandlePasswordChanged;
            }

            if (needToBind)
            {
                passwordBox.PasswordChanged += HandlePasswordChanged;
            }
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            SetUpdatingPassword(passwordBox, true);
            SetBoundPassword(passwordBox, passwordBox.Password);
            SetUpdatingPassword(passwordBox, false);
        }
        
        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        public static string? GetBoundPassword(DependencyObject dp)
        {
            return (string?)dp.GetValue(BoundPassword);
        }

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }
}
