using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    /// <summary>
    /// Walks the WPF trees from a control: up to the nearest ancestor of a type, or down to its
    /// descendants (the visual walks through UtilityFunctions).
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// The nearest visual ancestor of type T, or null.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject element) where T : DependencyObject
        {
            return UtilityFunctions.FindParent<T>(element);
        }

        /// <summary>
        /// The nearest logical ancestor of type T, or null.
        /// </summary>
        public static T FindLogicalParent<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = element == null ? null : LogicalTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = LogicalTreeHelper.GetParent(parent);
            }
            return parent as T;
        }

        public static List<T> FindVisualChildren<T>(this DependencyObject element) where T : DependencyObject
        {
            return UtilityFunctions.FindVisualChildren<T>(element).ToList();
        }

        public static T FindVisualChild<T>(DependencyObject element) where T : DependencyObject
        {
            return UtilityFunctions.FindVisualChild<T>(element);
        }
    }
}
