/*
 * Code-behind for the IR preset tree: it stores its UIContext as a resource before the markup
 * loads and handles the tree's focus, keyboard and mouse events for in-place editing. An item
 * returns to Read mode only when focus leaves it entirely. Enter commits a text box's binding and
 * refocuses the item. A first click into an unfocused text box focuses it with its text selected
 * instead of placing the caret.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for IRPresetTreeView.xaml
    /// </summary>
    public partial class IRPresetTreeView : UserControl, IView
    {
        public IRPresetTreeView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Marks mouse-up as handled so it stops bubbling beyond this grid.
            e.Handled = true;
        }

        private void TreeViewItem_LostFocus(object sender, RoutedEventArgs e)
        {
            StretchingTreeViewItem item = sender as StretchingTreeViewItem;
            // Treeview items do not lose focus when another node is selected.
            if (!item.IsKeyboardFocusWithin)
            {
                item.Mode = Belridor.Gulliver.ModelViews.ModelViewModes.Read;
            }
        }

        private void TreeViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                (sender as StretchingTreeViewItem).Focus();
            }
        }

        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            var item = e.Source as TreeViewItem;
            if (item != null)
            {
                item.BringIntoView();
                item.Focus();
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
            }
        }
        
        private void AssignableObjectTree_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView != null)
            {
                // Passing true expands every node when the tree first loads.
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }
        }
        
        private void SelectedItemTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (!textBox.IsFocused)
            {
                UtilityFunctions.FocusTextBoxWithSelection(textBox);
                // Handled so the default click handling does not then place the caret and drop the
                // selection.
                e.Handled = true;
            }
        }

        private void SelectedItemTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var textBox = sender as TextBox;
                // Pushes the typed text to the source at once, so Enter commits without waiting
                // for the binding's own update trigger.
                if (textBox != null) textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }
        }
    }
}
