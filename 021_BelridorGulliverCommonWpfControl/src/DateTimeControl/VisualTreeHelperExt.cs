/*
 * Walks up from an element to its parents. Where one exists it uses the logical parent, otherwise
 * the visual parent, so content elements without a visual parent can be traced upward as well.
 */
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls.DateTimeControl
{
    public static class VisualTreeHelperExt
    {
        /// <summary>
        /// Climbs one parent at a time and returns the nearest ancestor of type T, or null once the
        /// top of the tree is reached.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = GetParentObject(child);
            if (parentObject == null)
            {
                return default(T);
            }

            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            return TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// Content elements use their content parent or, if none, their logical Parent, and get
        /// null if they have neither. Framework elements prefer their logical Parent. Everything
        /// else, and any framework element without a logical parent, falls back to the visual tree.
        /// </summary>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                {
                    return parent;
                }

                FrameworkContentElement frameworkContentElement = contentElement as FrameworkContentElement;
                if (frameworkContentElement == null)
                {
                    return null;
                }
                return frameworkContentElement.Parent;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null)
                {
                    return parent;
                }
            }

            return VisualTreeHelper.GetParent(child);
        }
    }
}
