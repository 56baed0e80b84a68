/*
 * Code-behind for the BACnet id tree that keeps the UIContext in the control's resources for the
 * markup and supplies focus and keyboard handling for the tree. The tree expands its nodes once
 * loaded. F2 on a row moves focus to the first TextBox inside it. Enter in a TextBox commits the
 * typed text to its binding source and returns focus to the enclosing row. The two public helpers
 * walk the visual tree up and down to find those targets.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;


namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for BACnetView.xaml
    /// </summary>
    public sealed partial class BACnetView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes a new instance of the BACnetView class.
        /// </summary>
        /// <param name="uiContext">The UI context for the Service Views.</param>
        public BACnetView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// Gets the UI context
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Uses e.Source rather than sender, so a handler attached higher up focuses the
        /// TreeViewItem that raised the event; events from any other source are ignored.
        /// </summary>
        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            var item = e.Source as TreeViewItem;
            if (item != null)
            {
                item.Focus();
            }
        }

        private void BACnetIdAssignableObjectTree_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            if (treeView != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox textBox = sender as TextBox;
                // UpdateSource pushes the text at once; a TextBox Text binding by default waits
                // for focus loss, so without this Enter would not apply the value. A box with no
                // Text binding is skipped.
                BindingExpression bindingExpression = textBox != null ? textBox.GetBindingExpression(TextBox.TextProperty) : null;
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
                // The search starts at OriginalSource, the TextBox itself, and climbs to its
                // containing row; the key event is not marked handled.
                TreeViewItem parentItem = FindVisualParent(e.OriginalSource as UIElement);
                if (parentItem != null)
                {
                    parentItem.Focus();
                }
            }
        }

        /// <summary>
        /// Returns the element itself if it is a TreeViewItem, otherwise its nearest TreeViewItem
        /// ancestor. Returns null when the walk reaches the root or a parent that is not a
        /// UIElement.
        /// </summary>
        public static TreeViewItem FindVisualParent(UIElement element)
        {
            UIElement parent = element;
            while (parent != null)
            {
                TreeViewItem correctParent = parent as TreeViewItem;
                if (correctParent != null)
                {
                    return correctParent;
                }
                else
                {
                    parent = VisualTreeHelper.GetParent(parent) as UIElement;
                }
            }
            return null;
        }

        private void StretchingTreeViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                // Starting at OriginalSource, normally the focused row, this finds the first
                // TextBox nested beneath it.
                TextBox textBox = FindVisualChild(e.OriginalSource as DependencyObject);
                if (textBox != null)
                {
                    textBox.Focus();
                }
            }

        }
        /// <summary>
        /// Searches depth-first in child index order, descending into each non-TextBox child before
        /// moving to its next sibling. Returns the first match, or null when none exists.
        /// </summary>
        public TextBox FindVisualChild(DependencyObject parent)
        {
            TextBox foundChild = null;
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                TextBox textBox = child as TextBox;
                if (textBox == null)
                {
                    textBox = FindVisualChild(child);
                }
                if (textBox != null)
                {
                    foundChild = textBox;
                    break;
                }
            }

            return foundChild;
        }
    }
}
