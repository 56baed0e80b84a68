/*
 * Code-behind for the template assignment tree: it keeps the view's UIContext in its resource
 * dictionary and tunes focus, editing and key handling for tree items and their text boxes. Items
 * return to non-editable mode once focus leaves them, and Enter either focuses the item or pushes
 * the edited text to its binding.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class TemplateAssignmentTreeView : UserControl, IView
    {
        /// <summary>
        /// UIContext is stored before InitializeComponent so resource lookups made while the XAML
        /// loads can already find it.
        /// </summary>
        public TemplateAssignmentTreeView(UIContext uiContext)
        {
            UIContext = uiContext;
            InitializeComponent();
        }

        #region IView Implementation
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Marking the mouse-up handled stops it bubbling to ancestor controls.
        /// </summary>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void TreeViewItem_LostFocus(object sender, RoutedEventArgs e)
        {
            var item = sender as StretchingTreeViewItem;

            // LostFocus bubbles up from child elements, so editing ends only when focus has left
            // the item and all of its descendants.
            if (!item.IsKeyboardFocusWithin)
            {
                item.Mode = ModelViews.ModelViewModes.NonEditable;
            }
        }

        private void TreeViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                (sender as StretchingTreeViewItem).Focus();
            }
        }
        /// <summary>
        /// Uses e.Source, the item that raised the routed event, rather than the sender; it scrolls
        /// the item into view before focusing it.
        /// </summary>
        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = e.Source as TreeViewItem;

            if (item != null)
            {
                item.BringIntoView();
                item.Focus();
            }
        }

        #endregion

        #region TextBox UI Related Event Handlers
        /// <summary>
        /// Selecting all the text on load lets typing replace the current name at once.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox item = sender as TextBox;
            if (item != null)
                item.SelectAll();

        }

        private void AssignableObjectTree_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeView = sender as TreeView;
            if (treeView != null)
                treeView.ExpandCollapseTreeNodes(true);
        }

        private void SelectedItemTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // The first click only focuses the box with its text selected; marking it handled
            // stops that click from placing the caret and clearing the selection.
            if (!textBox.IsFocused)
            {
                textBox.FocusTextBoxWithSelection();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Enter writes the text to the bound source right away instead of waiting for the
        /// binding's own update trigger.
        /// </summary>
        private void SelectedItemTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox sourceObj = sender as TextBox;
                if (sourceObj != null)
                {
                    BindingExpression be = sourceObj.GetBindingExpression(TextBox.TextProperty);
                    if (be != null)
                        be.UpdateSource();
                }
            }
        }
        #endregion
    }
}
