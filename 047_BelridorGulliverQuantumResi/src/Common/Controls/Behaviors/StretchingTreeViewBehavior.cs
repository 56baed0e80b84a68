/*
 * Two attached properties for StretchingTreeView that expand or collapse all nodes through
 * UtilityFunctions.ExpandCollapseTreeNodes. ExpandTreeNodesOnLoad subscribes to Loaded, so every
 * load expands the tree. ToggleExpandCollapse is a one-shot trigger: setting it true or false
 * expands or collapses the tree once, and the property then resets itself to null.
 */
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common.Controls.Behaviors
{
    public class StretchingTreeViewBehavior
    {
        #region ExpandTreeNodes

        public static readonly DependencyProperty ExpandTreeNodesOnLoadProperty =
                DependencyProperty.RegisterAttached(
                            "ExpandTreeNodesOnLoad",
                            typeof(bool),
                            typeof(StretchingTreeViewBehavior),
                            new UIPropertyMetadata(false, OnExpandTreeNodesOnLoadChanged)
                );

        private static void OnExpandTreeNodesOnLoadChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var treeView = depObj as StretchingTreeView;

            // Only a real change fires this callback, so setting true twice never subscribes
            // twice, and non-StretchingTreeView targets are ignored.
            if (treeView is not null && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    // Loaded can fire more than once, for instance when the tree is removed and
                    // added to the visual tree again, and each time the nodes are expanded again.
                    treeView.Loaded += OnLoad;
                }
                else
                {
                    treeView.Loaded -= OnLoad;
                }
            }

        }

        private static void OnLoad(object sender, RoutedEventArgs e)
        {
            var treeView = sender as StretchingTreeView;

            if (treeView is not null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }

        }

        public static bool GetExpandTreeNodesOnLoad(StretchingTreeView treeView)
        {
            return (bool)treeView.GetValue(ExpandTreeNodesOnLoadProperty);
        }

        public static void SetExpandTreeNodesOnLoad(StretchingTreeView treeView, bool value)
        {
            treeView.SetValue(ExpandTreeNodesOnLoadProperty, value);
        }

        #endregion // ExpandTreeNodes

        #region ToggleExpandCollapse

        /// <summary>
        /// Typed bool? with a null default, so null can mean no pending request.
        /// </summary>
        public static readonly DependencyProperty ToggleExpandCollapseProperty =
            DependencyProperty.RegisterAttached("ToggleExpandCollapse", typeof(bool?), typeof(StretchingTreeViewBehavior), new UIPropertyMetadata(null, OnToggleExpandCollapse));
        private static void OnToggleExpandCollapse(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {

            var treeView = depObj as StretchingTreeView;

            if (treeView is not null && e.NewValue is bool)
            {
                var expand = (bool)e.NewValue;
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, expand);
                // Resetting to null makes the next set a real change: after true and then the
                // reset to null, setting true again fires the callback and expands again, whereas
                // without the reset a second true would be ignored. The reset re-enters this
                // callback with null, which the is bool check rejects, so it does not recurse.
                treeView.SetCurrentValue(ToggleExpandCollapseProperty, null);
            }

        }

        public static bool GetToggleExpandCollapse(DependencyObject treeView)
        {
            return (bool?)treeView.GetValue(ToggleExpandCollapseProperty) ?? false;
        }

        /// <summary>
        /// Takes a non-nullable bool, so callers can only request true or false; only the callback
        /// sets null.
        /// </summary>
        public static void SetToggleExpandCollapse(DependencyObject treeView, bool value)
        {
            treeView.SetValue(ToggleExpandCollapseProperty, value);
        }

        #endregion // ToggleExpandCollapse
    }
}
