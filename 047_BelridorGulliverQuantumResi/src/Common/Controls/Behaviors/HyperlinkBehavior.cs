/*
 * Attached bool for a Hyperlink that gives the link keyboard focus and lets the Return key run its
 * command. Setting it true subscribes to KeyDown and focuses the link. Setting it false only
 * unsubscribes and leaves focus where it is. Targets other than a Hyperlink are ignored.
 */
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Common.Controls.Behaviors
{
    public class HyperlinkBehavior
    {
        #region IsFocused

        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(HyperlinkBehavior), new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        private static void OnIsFocusedPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (depObj is System.Windows.Documents.Hyperlink)
            {
                System.Windows.Documents.Hyperlink hyperlink = (System.Windows.Documents.Hyperlink)depObj;

                if ((bool)e.NewValue)
                {
                    hyperlink.KeyDown += OnHyperlinkKeyDown;
                    // The callback runs only on a change, so setting true again after focus has
                    // moved away does not refocus the link; the value must go false first.
                    Keyboard.Focus(hyperlink);
                }
                else
                {
                    hyperlink.KeyDown -= OnHyperlinkKeyDown;
                }
            }
        }

        private static void OnHyperlinkKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && sender is System.Windows.Documents.Hyperlink)
            {
                System.Windows.Documents.Hyperlink? hyperlink = sender as System.Windows.Documents.Hyperlink;

                // Return executes the link's Command with its CommandParameter, and a link without
                // a command does nothing; e.Handled is never set, so the key still routes onward.
                hyperlink!.Command?.Execute(hyperlink.CommandParameter);
            }
        }

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        #endregion // IsFocused
    }
}
