/*
 * Lets a view take its first keyboard focus without code-behind: setting the attached property to
 * true hooks the element's Loaded event, and a shared handler then asks WPF keyboard navigation
 * for the first focusable element.
 */
using System.Windows;
using System.Windows.Input;

namespace Belridor.Torlanor.UIFramework.WpfCore.Behaviours
{
    public class UserControlBehavior
    {
        #region Focus the first control on the view when the view has been loaded
        public static readonly DependencyProperty FocusFirstControlOnLoadProperty =
            DependencyProperty.RegisterAttached("FocusFirstControlOnLoad", typeof(bool), typeof(UserControlBehavior), new UIPropertyMetadata(false, FocusFirstControlOnLoadChanged));

        public static bool GetFocusFirstControlOnLoad(FrameworkElement element)
        {
            return (bool)element.GetValue(FocusFirstControlOnLoadProperty);
        }

        public static void SetFocusFirstControlOnLoad(FrameworkElement element, bool value)
        {
            element.SetValue(FocusFirstControlOnLoadProperty, value);
        }

        private static void FocusFirstControlOnLoadChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // A non-bool value is ignored; false removes the hook, so later loads leave focus
            // alone.
            if (obj is FrameworkElement element && e.NewValue is bool)
            {

                if ((bool)e.NewValue)
                    element.Loaded += new RoutedEventHandler(FocusOnControlLoaded);
                else
                    element.Loaded -= new RoutedEventHandler(FocusOnControlLoaded);
            }
        }

        private static void FocusOnControlLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement frameControl)
            {
                // Runs on each load of the element, so focus goes to the first focusable element
                // and the user can type at once.
                frameControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
        }
        #endregion
    }
}
