/*
 * Registers an attached boolean that defaults to false and inherits down the element tree, so
 * setting it on a container reaches every descendant that does not set its own value.
 */
using System.Windows;

namespace Belridor.Gulliver.FloorPlan
{
    public static class KeyboardShortcutAttachedProperty
    {
        // Using a DependencyProperty as the backing store for IsPanShortcutActive. This enables animation, styling, binding, etc…
        public static readonly DependencyProperty IsPanShortcutActiveProperty = DependencyProperty.RegisterAttached("IsPanShortcutActive", typeof(bool), typeof(KeyboardShortcutAttachedProperty), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// These are extension methods, so callers can write element.SetIsPanShortcutActive(true).
        /// </summary>
        public static void SetIsPanShortcutActive(this UIElement obj, bool value)
        {
            obj.SetValue(IsPanShortcutActiveProperty, value);
        }

        /// <summary>
        /// The cast cannot fail because the property is registered as bool.
        /// </summary>
        public static bool GetIsPanShortcutActive(this UIElement obj)
        {
            return (bool)obj.GetValue(IsPanShortcutActiveProperty);
        }
    }
}
