/*
 * Attached bool that switches a VirtualizingStackPanel between pixel-based and item-based
 * scrolling. It does this by setting the panel's non-public IsPixelBased property to the new value
 * through reflection. Targets other than a VirtualizingStackPanel are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace Belridor.Gulliver.QuantumResi.Common.Controls.Behaviors
{
    public static class PixelBasedScrollingBehavior
    {
        public static readonly DependencyProperty IsEnabledProperty
            = DependencyProperty.RegisterAttached(
                "IsEnabled",
                typeof(bool),
                typeof(PixelBasedScrollingBehavior),
                new UIPropertyMetadata(false, HandleIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        private static void HandleIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as VirtualizingStackPanel;

            // Hack to automatically switch the stack panel to Pixel-based scrolling.
            if (element is not null)
            {
                // The property is looked up by name on every change; if the running WPF has no
                // such property, the lookup returns null and the setting has no effect.
                var property = typeof(VirtualizingStackPanel).GetProperty("IsPixelBased", BindingFlags.Instance | BindingFlags.NonPublic);
                if (property is not null)
                {
                    if ((bool)e.NewValue)
                    {
                        // The empty index array marks IsPixelBased as a non-indexed property; both
                        // branches simply pass the new value through.
                        property.SetValue(element, true, new object[0]);
                    }
                    else
                    {
                        property.SetValue(element, false, new object[0]);
                    }
                }
            }
        }
    }
}
