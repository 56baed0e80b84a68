/*
 * Attaches three opt-in behaviours to StretchingTreeViewItem through bool attached properties.
 * Losing keyboard focus returns the item to View mode, being selected scrolls the item into view
 * and focuses it, and pressing Enter focuses it. Each property's change callback subscribes its
 * event handler when the value becomes true and unsubscribes it when the value becomes false, so
 * the XAML setter is the only switch. The callbacks ignore items of any other type and values that
 * are not bool, so setting a property on such an element has no effect.
 */
using System.Windows;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common.Controls.Behaviors
{
    /// <summary>
    /// Holds the behavior classes for STV item
    /// </summary>
    public class StretchingTreeViewItemBehavior
    {
        /// <summary>
        /// ChangeViewModeOnLostFocus attached DP
        /// </summary>
        public static readonly DependencyProperty ChangeViewModeOnLostFocusProperty = DependencyProperty.RegisterAttached(
            "ChangeViewModeOnLostFocus", typeof(bool), typeof(StretchingTreeViewItemBehavior), new UIPropertyMetadata(false,
            OnChangeViewModeOnLostFocusChanged));

        /// <summary>
        /// BringToFocusOnSelection attached DP
        /// </summary>
        public static readonly DependencyProperty BringToFocusOnSelectionProperty = DependencyProperty.RegisterAttached(
            "BringToFocusOnSelection", typeof(bool), typeof(StretchingTreeViewItemBehavior), new UIPropertyMetadata(false,
            OnTreeViewItemSelectionChanged));

        /// <summary>
        /// BringToFocusOnPreviewKeyDown attached DP
        /// </summary>
        public static readonly DependencyProperty BringToFocusOnPreviewKeyDownProperty = DependencyProperty.RegisterAttached(
            "BringToFocusOnPreviewKeyDown", typeof(bool), typeof(StretchingTreeViewItemBehavior), new UIPropertyMetadata(false,
            OnBringToFocusOnPreviewKeyDownChanged));

        /// <summary>
        /// Gets the change view mode on lost focus.
        /// </summary>
        /// <param name="treeViewItem">The tree view item.</param>
        /// <returns></returns>
        public static bool GetChangeViewModeOnLostFocus(StretchingTreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(ChangeViewModeOnLostFocusProperty);
        }

        /// <summary>
        /// Sets the change view const type on lost focus.
        /// </summary>
        /// <param name="treeViewItem">The tree view item.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetChangeViewModeOnLostFocus(StretchingTreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(ChangeViewModeOnLostFocusProperty, value);
        }

        /// <summary>
        /// Called when [change view mode on lost focus changed].
        /// </summary>
        /// <param name="depObj">The dep obj.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnChangeViewModeOnLostFocusChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            StretchingTreeViewItem treeViewItem = depObj as StretchingTreeViewItem;
            if (treeViewItem != null && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    // The handler is static, so the subscription holds no reference to a behaviour
                    // instance. The item keeps the handler until the property is set back to
                    // false.
                    treeViewItem.LostFocus += OnChangeViewModeOnLostFocus;
                }
                else
                {
                    treeViewItem.LostFocus -= OnChangeViewModeOnLostFocus;
                }
            }
        }

        /// <summary>
        /// Called when [change view mode on lost focus].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private static void OnChangeViewModeOnLostFocus(object sender, RoutedEventArgs e)
        {
            StretchingTreeViewItem stretchingTreeViewItem = sender as StretchingTreeViewItem;
            // LostFocus is routed and bubbles up from child elements, so it also fires when focus
            // moves between controls inside the item. The IsKeyboardFocusWithin check keeps the
            // current mode in that case and switches to View only once focus has left the item and
            // all its descendants.
            if (!stretchingTreeViewItem.IsKeyboardFocusWithin)
            {
                stretchingTreeViewItem.Mode = ModelViewModes.View;
            }
        }

        /// <summary>
        /// Gets the change view const type on selection.
        /// </summary>
        /// <param name="treeViewItem">The tree view item.</param>
        /// <returns></returns>
        public static bool GetBringToFocusOnSelection(StretchingTreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(BringToFocusOnSelectionProperty);
        }

        /// <summary>
        /// Sets the change view const type on selection.
        /// </summary>
        /// <param name="treeViewItem">The tree view item.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetBringToFocusOnSelection(StretchingTreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(BringToFocusOnSelectionProperty, value);
        }

        /// <summary>
        /// Called when [tree view item selection changed].
        /// </summary>
        /// <param name="depObj">The dep obj.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnTreeViewItemSelectionChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            StretchingTreeViewItem treeViewItem = depObj as StretchingTreeViewItem;
            // Clearing the property resets it to its default of false, which also arrives here as
            // a bool and removes the handler.
            if (treeViewItem != null && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    treeViewItem.Selected += OnBringToFocusOnSelection;
                }
                else
                {
                    treeViewItem.Selected -= OnBringToFocusOnSelection;
                }
            }
        }

        /// <summary>
        /// Called when [change view const type on selection].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private static void OnBringToFocusOnSelection(object sender, RoutedEventArgs e)
        {
            // This uses e.Source rather than sender because Selected bubbles. When a nested item
            // is selected, every ancestor with the behaviour receives the event, and this way the
            // selected item itself, not the ancestor, is scrolled to and focused.
            StretchingTreeViewItem treeViewItem = e.Source as StretchingTreeViewItem;
            if (treeViewItem == null)
            {
                return;
            }

            // Scrolls the item into the visible area of its scrolling parent and then gives it
            // keyboard focus. The result of Focus is ignored, so the scroll still happens even if
            // focusing fails.
            treeViewItem.BringIntoView();
            treeViewItem.Focus();
        }

        /// <summary>
        /// Gets the change view const type on selection.
        /// </summary>
        /// <param name="treeViewItem">The tree view item.</param>
        /// <returns></returns>
        public static bool GetBringToFocusOnPreviewKeyDown(StretchingTreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(BringToFocusOnPreviewKeyDownProperty);
        }

        /// <summary>
        /// Sets the change view const type on selection.
        /// </summary>
        /// <param name="treeViewItem">The tree view item.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetBringToFocusOnPreviewKeyDown(StretchingTreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(BringToFocusOnPreviewKeyDownProperty, value);
        }

        /// <summary>
        /// Called when [bring to focus on preview key down changed].
        /// </summary>
        /// <param name="depObj">The dep obj.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnBringToFocusOnPreviewKeyDownChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            StretchingTreeViewItem treeViewItem = depObj as StretchingTreeViewItem;
            if (treeViewItem != null && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    // PreviewKeyDown tunnels from the root down, so this handler sees Enter before
                    // any child control inside the item that might otherwise consume it.
                    treeViewItem.PreviewKeyDown += OnBringToFocusOnPreviewKeyDown;
                }
                else
                {
                    treeViewItem.PreviewKeyDown -= OnBringToFocusOnPreviewKeyDown;
                }
            }
        }

        /// <summary>
        /// Called when [bring to focus on preview key down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private static void OnBringToFocusOnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter is acted on, and the event is not marked handled, so it continues its
            // route to its original target after focus moves to the item.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                (sender as StretchingTreeViewItem).Focus();
            }
        }
    }
}
