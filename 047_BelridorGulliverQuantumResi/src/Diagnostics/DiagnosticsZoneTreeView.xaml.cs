/*
 * Keeps the UI context in the control's resources and handles the events wired in the markup, so
 * that every inline edit ends with focus back on its tree item. Enter in an editable ComboBox, or
 * a click on a parameter or reference choice, returns focus to the enclosing
 * StretchingTreeViewItem. Enter in a plain TextBox moves focus to the previous element instead.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public partial class DiagnosticsZoneTreeView : UserControl, Belridor.Gulliver.UIFramework.WpfCore.IView, Belridor.Gulliver.UIFramework.WpfCore.IUIContextAware
    {
        public DiagnosticsZoneTreeView(Belridor.Gulliver.UIFramework.WpfCore.UIContext uiContext)
        {
            // Set before InitializeComponent, so the context is already in the resources when the
            // markup is loaded.
            UIContext = uiContext;
            InitializeComponent();
        }

        public Belridor.Gulliver.UIFramework.WpfCore.UIContext UIContext
        {
            // The context lives in the resource dictionary under the key "UIContext", so this
            // returns null if the entry is missing or holds another type.
            get { return this.Resources["UIContext"] as Belridor.Gulliver.UIFramework.WpfCore.UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void stretchingAreaTreeView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TreeView t = sender as TreeView;
            if (t != null) UtilityFunctions.ExpandCollapseTreeNodes(t, true);
        }

        private void TreeViewItem_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            StretchingTreeViewItem s = sender as StretchingTreeViewItem;

            // LostFocus bubbles up from the item's own editors, so the item returns to read-only
            // only once keyboard focus has left it and all its children.
            if (!s.IsKeyboardFocusWithin)
                s.Mode = ModelViewModes.ReadOnlyMode;
        }
        private void FocusTreeViewItem(object sender, System.Windows.RoutedEventArgs e)
        {
            // Selected bubbles to ancestor items as well, so e.Source picks out the item that was
            // actually selected.
            TreeViewItem t = e.Source as TreeViewItem;
            if (t != null)
            {
                t.BringIntoView();
                t.Focus();
            }
        }
        private void TreeViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            var twi = sender as ComboBoxItem;
            if (twi != null)
            {
                // Now that the item has been selected, process combobox.
                ComboBox cb = ItemsControl.ItemsControlFromItemContainer(twi) as ComboBox;
                // The chosen display string is written straight into the editable text part, so it
                // shows at once when focus leaves the ComboBox.
                TextBox tb = (TextBox)cb.Template.FindName("PART_EditableTextBox", cb);
                var refOption = twi.Content as InfoObjects.ReferenceInfo.ParameterValueDisplayObject;

                if (tb != null && refOption != null)
                {
                    tb.Text = refOption.DisplayString;
                    StretchingTreeViewItem stretchingItem = UIHelper.FindVisualParent<StretchingTreeViewItem>(cb);
                    if (stretchingItem != null)
                    {
                        stretchingItem.Focus();
                    }

                }
            }
        }

        private void SelectedItemTextBox_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Enter)
            {
                if (sender is ComboBox)
                {
                    StretchingTreeViewItem stretchingItem = UIHelper.FindVisualParent<StretchingTreeViewItem>(sender as ComboBox);
                    if (stretchingItem != null)
                    {
                        stretchingItem.Focus();
                    }
                }
                else if (sender is TextBox)
                {
                    // A TextBox has no tree-item lookup, so focus steps back one element in the
                    // tab order.
                    var keyboardtraverseNext = new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Previous);
                    ((TextBox)sender).MoveFocus(keyboardtraverseNext);
                }
            }
        }
    }
}
