/*
 * Declares the attached boolean SearchInDescendentVisuals, false by default, with Get and Set
 * accessors; no change callback is registered, so setting it only marks the element.
 */
using System.Windows;

using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class ItemsControlBehaviour : DependencyObject
    {

        /// <summary>
        /// The owner type given at registration is ItemsControl, while the accessors live on this
        /// class.
        /// </summary>
        public static readonly DependencyProperty SearchInDescendentVisualsProperty =
         DependencyProperty.RegisterAttached("SearchInDescendentVisuals",
             typeof(bool),
             typeof(ItemsControl),
             new UIPropertyMetadata(false));
        public static bool GetSearchInDescendentVisuals(DependencyObject obj)
        {
            return (bool)obj.GetValue(SearchInDescendentVisualsProperty);
        }

        public static void SetSearchInDescendentVisuals(DependencyObject obj, bool value)
        {
            obj.SetValue(SearchInDescendentVisualsProperty, value);
        }
    }
}
