/*
 * Event handlers for the tree's inline editing and focus. An item returns to read-only when
 * keyboard focus leaves it and its children. Enter either commits a text box binding or refocuses
 * the item. Text boxes select all of their text on load and on the first click. The loaded tree
 * has ExpandCollapseTreeNodes(true) called on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for AssignableObjectTreeView.xaml
    /// </summary>
    public partial class AssignableObjectTreeView
    {
        #region Methods

        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Marks the mouse-up as handled, so routing of the event stops here.
            e.Handled = true;
        }

        private void TreeViewItem_LostFocus(object sender, RoutedEventArgs e)
        {
            var stretchingTreeViewItem = sender as StretchingTreeViewItem;
            // Tests focus within the item, so moving focus to a child such as its edit box keeps
            // the item editable. Only focus leaving the item entirely switches it to read-only.
            if (stretchingTreeViewItem.IsKeyboardFocusWithin == false)
            {
                stretchingTreeViewItem.Mode = ModelViewModes.ReadOnly;
            }
        }

        private void TreeViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Commit the change on Enter key and focus the Tree view item

            if (e.Key == Key.Enter)
            {
                var treeViewItem = sender as StretchingTreeViewItem;
                treeViewItem.Focus();
            }
        }

        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            var tvi = e.Source as TreeViewItem;
            if (tvi != null)
            {
                // Brings the item into view before it takes focus, so it is scrolled into sight.
                tvi.BringIntoView();
                tvi.Focus();
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txtBox = sender as TextBox;
                txtBox.SelectAll();
            }
        }

        private void AssignableObjectTree_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;

            if (treeView != null)
                treeView.ExpandCollapseTreeNodes(true);
        }

        private void SelectedItemTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = (TextBox)sender;
            // The first click on an unfocused box focuses it with its text selected and is marked
            // handled, so the click cannot move the caret and clear the selection. Later clicks
            // behave normally.
            if (!textBox.IsFocused)
            {
                textBox.FocusTextBoxWithSelection();
                e.Handled = true;
            }
        }

        private void SelectedItemTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && sender is TextBox)
            {
                // Pushes the typed text to the bound source at once on Enter instead of waiting
                // for the binding's usual update trigger. A box with no Text binding is skipped.
                BindingExpression be = (sender as TextBox).GetBindingExpression(TextBox.TextProperty);
                if (be != null)
                {
                    be.UpdateSource();
                }
            }
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // HACK: Close the dropdown of the level combobox if it is open.
            ComboBox levelCombo = this.FindChild<ComboBox>("LevelValueCombo");
            // Does nothing when no child combo box with that name is found.
            if (levelCombo != null) levelCombo.IsDropDownOpen = false;
        }
        #endregion
    }
}
