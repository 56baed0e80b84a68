/*
 * Attached properties for StretchingTreeView. One expands every node each time the tree loads; the
 * other expands or collapses all nodes once per assignment. Both hand the work to
 * UtilityFunctions.ExpandCollapseTreeNodes.
 */
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class StretchingTreeViewBehavior
    {
        #region Expand Tree nodes on load

        /// <summary>
        /// WPF calls the change callback only when the value actually changes, so setting true
        /// twice subscribes the handler only once.
        /// </summary>
        public static readonly DependencyProperty ExpandTreeNodesOnLoadProperty =
            DependencyProperty.RegisterAttached(
                "ExpandTreeNodesOnLoad",
                typeof(bool),
                typeof(StretchingTreeViewBehavior),
                new UIPropertyMetadata(false, OnExpandTreeNodesOnLoadChanged));

        public static bool GetExpandTreeNodesOnLoad(StretchingTreeView treeView)
        {
            return (bool)treeView.GetValue(ExpandTreeNodesOnLoadProperty);
        }

        public static void SetExpandTreeNodesOnLoad(StretchingTreeView treeView, bool value)
        {
            treeView.SetValue(ExpandTreeNodesOnLoadProperty, value);
        }

        private static void OnExpandTreeNodesOnLoadChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            if (depObj is StretchingTreeView treeView && e.NewValue is bool newValue)
            {
                if (newValue)
                {
                    // Loaded can fire more than once, for example when the tree is added to a
                    // visual tree again, and all nodes are expanded each time.
                    treeView.Loaded += OnLoad;
                }
                else
                {
                    // OnLoad is a static method, so the delegate removed here equals the one added
                    // above.
                    treeView.Loaded -= OnLoad;
                }
            }
        }

        private static void OnLoad(object sender, RoutedEventArgs e)
        {
            StretchingTreeView treeView = sender as StretchingTreeView;
            if (treeView != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }

        #endregion

        #region Toggle expand collapse

        /// <summary>
        /// Typed bool? with a null default so the callback can reset it, which lets the same value
        /// trigger again.
        /// </summary>
        public static readonly DependencyProperty ToggleExpandCollapseProperty =
            DependencyProperty.RegisterAttached(
                "ToggleExpandCollapse",
                typeof(bool?),
                typeof(StretchingTreeViewBehavior),
                new UIPropertyMetadata(null, OnToggleExpandCollapse));

        public static bool GetToggleExpandCollapse(DependencyObject treeView)
        {
            return (bool?)treeView.GetValue(ToggleExpandCollapseProperty) ?? false;
        }

        public static void SetToggleExpandCollapse(DependencyObject treeView, bool value)
        {
            treeView.SetValue(ToggleExpandCollapseProperty, value);
        }

        private static void OnToggleExpandCollapse(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Setting true expands all nodes and setting false collapses them.
            if (depObj is StretchingTreeView treeView && e.NewValue is bool)
            {
                bool isExpandAllTreeNodes = (bool)e.NewValue;

                UtilityFunctions.ExpandCollapseTreeNodes(treeView, isExpandAllTreeNodes);

                // Resetting to null makes the next assignment of the same value count as a change.
                // The callback raised by this reset has a null NewValue, which the bool check
                // ignores.
                treeView.SetCurrentValue(ToggleExpandCollapseProperty, null);
            }
        }

        #endregion
    }
}
