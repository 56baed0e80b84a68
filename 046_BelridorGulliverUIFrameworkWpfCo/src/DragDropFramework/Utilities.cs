/*
 * Static helpers for the drag-drop targets: they tell whether an items panel lays items out
 * vertically, whether a point lies in the first half of a container, whether a mouse move passes
 * the system drag threshold, and where the cursor is on screen. The GetItemContainer overloads
 * find the item container under a hit visual. They climb the visual tree with FindAncestor and,
 * when the ItemsControl turns on SearchInDescendentVisuals, also search downward with
 * GetLastVisualDescendent. Two overloads take the container type from a realized container of the
 * list; the third takes it from the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Windows.Controls.Primitives;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    using Belridor.Gulliver.UIFramework.WpfCore.Behaviours;

    public class Utilities
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        };
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pos);

        /// <summary>
        /// Looks only at the container's immediate visual parent. The answer is vertical for a null
        /// container and for any panel other than StackPanel, WrapPanel and TabPanel, which
        /// includes VirtualizingStackPanel, since it does not derive from StackPanel.
        /// </summary>
        public static bool HasVerticalOrientation(FrameworkElement itemContainer)
        {
            bool verticalOrientation = true;
            if (itemContainer != null)
            {
                var panel = VisualTreeHelper.GetParent(itemContainer) as Panel;
                if (panel is StackPanel stackPanel)
                {
                    verticalOrientation = stackPanel.Orientation == Orientation.Vertical;
                }
                else if (panel is WrapPanel wrapPanel)
                {
                    verticalOrientation = wrapPanel.Orientation == Orientation.Vertical;
                }
                else if (panel is TabPanel)
                {
                    //Horizontal orientation
                    verticalOrientation = false;
                }
            }
            return (verticalOrientation);
        }
        /// <summary>
        /// Splits the container across the middle of the axis that items run along. Example: with
        /// vertical layout and ActualHeight 40, Y 19 is in the first half, while Y 20 is not,
        /// because the test is strictly less than.
        /// </summary>
        public static bool IsInFirstHalf(
            FrameworkElement container,
            Point clickedPoint,
            bool hasVerticalOrientation)
        {
            if (hasVerticalOrientation)
            {
                return (clickedPoint.Y < container.ActualHeight / 2);
            }
            else
            {
                return (clickedPoint.X < container.ActualWidth / 2);
            }
        }

        /// <summary>
        /// Either axis is enough on its own. Example: with both thresholds at 4, a move of (3, 5)
        /// passes because Y alone reaches the threshold.
        /// </summary>
        public static bool IsMovementBigEnough(Point startPosition, Point currentPosition)
        {
            return
                (Math.Abs(currentPosition.X - startPosition.X) >= SystemParameters.MinimumHorizontalDragDistance) ||
                (Math.Abs(currentPosition.Y - startPosition.Y) >= SystemParameters.MinimumVerticalDragDistance);
        }

        /// <summary>
        /// Gives the cursor in screen coordinates, not relative to any element. The Win32 result is
        /// not checked, so the point is whatever the structure holds afterwards, and it starts at
        /// (0, 0).
        /// </summary>
        public static Point Win32GetCursorPos()
        {
            Win32Point w32Pos = new Win32Point();
            GetCursorPos(ref w32Pos);
            return new Point(w32Pos.X, w32Pos.Y);
        }

        /// <summary>
        /// Returns null for an empty list, a null visual or a null type. The visual and its
        /// ancestors are searched first, and the downward search runs only when nothing is found
        /// and the flag on the ItemsControl is true.
        /// </summary>
        public static FrameworkElement GetItemContainer(
            ItemsControl itemsControl,
            Visual bottomMostVisual,
            Type containerTypeExternal)
        {
            FrameworkElement itemContainer = null;
            if (itemsControl != null && bottomMostVisual != null &&
                itemsControl.Items.Count >= 1 && containerTypeExternal != null)
            {
                itemContainer = FindAncestor(containerTypeExternal, bottomMostVisual);
                if(itemContainer == null &&
                    (bool)(itemsControl.GetValue(ItemsControlBehaviour.SearchInDescendentVisualsProperty)))
                {
                    itemContainer = GetLastVisualDescendent(containerTypeExternal, bottomMostVisual) as FrameworkElement;
                }
            }
            return (itemContainer);
        }

        /// <summary>
        /// The container type is taken from a realized container, because containers differ between
        /// control types. When index 0 isn't realized, the index of the last generated item is
        /// tried instead.
        /// </summary>
        public static FrameworkElement GetItemContainer(ItemsControl itemsControl, Visual bottomMostVisual)
        {
            FrameworkElement itemContainer = null;
            if (itemsControl != null && bottomMostVisual != null &&
                itemsControl.Items.Count >= 1)
            {
                // Grab the first container, we'll need it to determine type
                DependencyObject container = itemsControl.ItemContainerGenerator.ContainerFromIndex(0);
                // A null here means item 0 has no generated container.
                if (container == null)
                {
                    int iLastGeneratedItem = GetLastGeneratedItemIndexInItemsControl(itemsControl);
                    container = itemsControl.ItemContainerGenerator.ContainerFromIndex(iLastGeneratedItem);
                }

                if (container != null)
                {
                    var containerType = container.GetType();
                    itemContainer = FindAncestor(containerType, bottomMostVisual);
                    if(itemContainer == null &&
                        (bool)(itemsControl.GetValue(ItemsControlBehaviour.SearchInDescendentVisualsProperty)))
                    {
                        itemContainer = GetLastVisualDescendent(containerType, bottomMostVisual) as FrameworkElement;
                    }
                }
            }
            return (itemContainer);
        }

        /// <summary>
        /// Works like the overload that infers the type, but climbs to the ancestor at the given
        /// level rather than stopping at the nearest match.
        /// </summary>
        public static FrameworkElement GetItemContainer(ItemsControl itemsControl, Visual bottomMostVisual, int ancestorlevel)
        {
            FrameworkElement itemContainer = null;
            if (itemsControl != null && bottomMostVisual != null &&
                itemsControl.Items.Count >= 1)
            {
                // Grab the first container, we'll need it to determine type
                DependencyObject container = itemsControl.ItemContainerGenerator.ContainerFromIndex(0);
                if (container == null)
                {
                    int iLastGeneratedItem = GetLastGeneratedItemIndexInItemsControl(itemsControl);
                    container = itemsControl.ItemContainerGenerator.ContainerFromIndex(iLastGeneratedItem);
                }

                if (container != null)
                {
                    var containerType = container.GetType();
                    itemContainer = FindAncestor(containerType, bottomMostVisual, ancestorlevel);
                    if (itemContainer == null &&
                        (bool)(itemsControl.GetValue(ItemsControlBehaviour.SearchInDescendentVisualsProperty)))
                    {
                        itemContainer = GetLastVisualDescendent(containerType, bottomMostVisual) as FrameworkElement;
                    }
                }
            }
            return (itemContainer);
        }

        /// <summary>
        /// Always returns 0 unless the panel template yields a VirtualizingStackPanel with
        /// virtualization on. In that case the index comes from a non-public instance field of the
        /// generator, read through reflection. When 0 comes back after ContainerFromIndex(0) has
        /// already given null, the caller gets null again and finds no container.
        /// </summary>
        private static int GetLastGeneratedItemIndexInItemsControl(ItemsControl itemsControl)
        {
            int index = 0;
            // LoadContent builds a fresh instance of the panel template, so the virtualization
            // flag is read from that new panel and not from the panel on screen.
            VirtualizingStackPanel vsp = itemsControl.ItemsPanel.LoadContent() as VirtualizingStackPanel;
            if (vsp != null)
            {
                //If Items are Virtualizing
                if (VirtualizingStackPanel.GetIsVirtualizing(vsp))
                {
                    //ItemContainer is pre-generated by Virtualizing. Get the last generated item index 
                    index = (int)itemsControl.ItemContainerGenerator.GetType().GetField("_startIndexForUIFromItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(itemsControl.ItemContainerGenerator);
                }
            }
            return index;
        }

        /// <summary>
        /// Tests the starting visual itself before walking up through its parents. Returns null
        /// when no match exists, or when the match is not a FrameworkElement.
        /// </summary>
        public static FrameworkElement FindAncestor(Type ancestorType, Visual visual)
        {
            while (visual != null && !(ancestorType.IsInstanceOfType(visual)))
            {
                visual = (Visual)VisualTreeHelper.GetParent(visual);
            }

            return visual as FrameworkElement;
        }

        /// <summary>
        /// The starting visual is never tested, because the walk moves to the parent first. Each
        /// match found on the way up raises count, and the loop stops at the match numbered
        /// ancestorLevel. Example: with ancestorLevel 2, the second matching ancestor is returned.
        /// An ancestorLevel of 0 or less returns the starting visual itself.
        /// </summary>
        public static FrameworkElement FindAncestor(Type ancestorType, Visual visual, int ancestorLevel)
        {
            int count = 0;
            Visual tmpVisual = null;
            while (visual != null && count < ancestorLevel)
            {
                visual = (Visual)VisualTreeHelper.GetParent(visual);
                if (ancestorType.IsInstanceOfType(visual))
                {
                    tmpVisual = visual;
                    count++;
                }
            }

            //If Item is not found, as per level, search uptill the nearest level.
            if (ancestorLevel > 1 && visual == null && tmpVisual != null)
                visual = tmpVisual;

            return visual as FrameworkElement;
        }

        /// <summary>
        /// Depth-first, in child index order. Each child is tested before its own subtree, and the
        /// first match found ends the whole search.
        /// </summary>
        public static DependencyObject GetFirstVisualDescendent(Type descendentType, DependencyObject dependencyObject)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
            DependencyObject returnValue = null;
            for (int iter = 0; iter < childCount; iter++)
            {
                // Retrieve child visual at specified index value.
                DependencyObject childVisual = VisualTreeHelper.GetChild(dependencyObject, iter);

                // Do processing of the child visual object.
                if (descendentType.IsInstanceOfType(childVisual))
                {
                    returnValue = childVisual;
                    break;
                }

                // Enumerate children of the child visual object.
                childVisual = GetFirstVisualDescendent(descendentType, childVisual);
                if (childVisual != null)
                {
                    returnValue = childVisual;
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// The same walk as GetFirstVisualDescendent, but it visits children from the last index
        /// down to the first. Each child is still tested before its subtree.
        /// </summary>
        public static DependencyObject GetLastVisualDescendent(Type descendentType, DependencyObject dependencyObject)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
            DependencyObject returnValue = null;
            for (int iter = childCount - 1; iter >= 0; iter--)
            {
                // Retrieve child visual at specified index value.
                DependencyObject childVisual = VisualTreeHelper.GetChild(dependencyObject, iter);

                // Do processing of the child visual object.
                if (descendentType.IsInstanceOfType(childVisual))
                {
                    returnValue = childVisual;
                    break;
                }

                // Enumerate children of the child visual object.
                childVisual = GetLastVisualDescendent(descendentType, childVisual);
                if (childVisual != null)
                {
                    returnValue = childVisual;
                    break;
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Finds a descendant of a given item on the visual tree that is
        /// marked as a width dependee element.
        /// </summary>
        /// <param name="descendentType">Type of item to find.</param>
        /// <param name="dependencyObject">The element whose visual
        /// descendants are searched.</param>
        /// <returns>The first visual object of the given type or null if not
        /// found.</returns>
        public static DependencyObject GetVisualChild(Type descendentType, DependencyObject dependencyObject)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(dependencyObject);
            DependencyObject returnValue = null;
            for (int iter = 0; iter < childCount; iter++)
            {
                // Retrieve child visual at specified index value.
                DependencyObject childVisual = VisualTreeHelper.GetChild(dependencyObject, iter);
                // The flag is read on every child, but it only counts for a child that is also of
                // the requested type.
                var isWidthDependee = (bool)(childVisual.GetValue(ExtendedFrameworkBehaviours.IsWidthDependeeElementProperty));
                // Do processing of the child visual object.
                if (descendentType.IsInstanceOfType(childVisual) && isWidthDependee)
                {
                    returnValue = childVisual;
                    break;
                }

                // Enumerate children of the child visual object.
                childVisual = GetVisualChild(descendentType, childVisual);
                if (childVisual != null)
                {
                    returnValue = childVisual;
                    break;
                }
            }

            return returnValue;
        }
    }
}
