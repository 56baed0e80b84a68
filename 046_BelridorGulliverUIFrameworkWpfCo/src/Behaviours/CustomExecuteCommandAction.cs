/*
 * Extends ExecuteCommandAction so that a mouse-button event whose original source has IsRestricted
 * true runs no command. IsRestricted inherits down the element tree, so marking a container
 * restricts everything inside it; other arguments go straight to the base action.
 */
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class CustomExecuteCommandAction : ExecuteCommandAction
    {
        public static readonly DependencyProperty IsRestrictedProperty =
            DependencyProperty.RegisterAttached("IsRestricted", typeof(bool), typeof(CustomExecuteCommandAction),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetIsRestricted(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsRestrictedProperty);
        }

        public static void SetIsRestricted(DependencyObject obj, bool value)
        {
            obj.SetValue(IsRestrictedProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            if (parameter is not MouseButtonEventArgs eventArgs)
            {
                base.Invoke(parameter);
                return;
            }

            var originalSource = eventArgs.OriginalSource as DependencyObject;
            // A null original source, or one that is not a DependencyObject, counts as
            // unrestricted.
            if (null == originalSource || !(bool)originalSource.GetValue(IsRestrictedProperty))
                base.Invoke(parameter);
        }
    }
}
