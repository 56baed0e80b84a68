/*
 * Handles the view-side events for the emergency test panel, where test groups appear as a tree
 * and each group lists its functional and duration schedules. Selecting a tree item clears the
 * view model's selected schedule and then reselects one from the item's schedule list if the item
 * is expanded. Collapsing the selected group clears the group selection. Loading the tree expands
 * the first group. Left and Right keys collapse or expand the selected item. Schedule text boxes
 * reload their bound value and select their text when they gain focus or mouse capture. Double
 * clicks inside editable schedules are marked handled so they go no further.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DaliEmergencyTestLeftView.xaml
    /// </summary>
    public partial class DaliEmergencyTestLeftView : UserControl, IView
    {
        public DaliEmergencyTestLeftView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource already holds the context while
            // the markup loads.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        /// <summary>
        /// Backed by the "UIContext" entry in Resources. The getter returns null if that entry is
        /// not a UIContext.
        /// </summary>
        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }

            private set { this.Resources["UIContext"] = value; }
        }

        /// <summary>
        /// If no container has been generated for the selected item, nothing changes.
        /// </summary>
        private void TestGroupTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            StretchingTreeView stretchingTreeView = sender as StretchingTreeView;
            DaliEmergencyTestLeftViewModel daliEmergencyTestViewModel = this.DataContext as DaliEmergencyTestLeftViewModel;
            // Retrieve the tree item selected.
            StretchingTreeViewItem selectedStretchingTreeViewItem = stretchingTreeView.ItemContainerGenerator.ContainerFromItem(stretchingTreeView.SelectedItem) as StretchingTreeViewItem;
            if (selectedStretchingTreeViewItem != null)
            {
                // Cleared first so a schedule from the previously selected group does not stay
                // selected. If no schedule list is found, it stays null.
                daliEmergencyTestViewModel.SelectedTestSchedule = null;
                if (selectedStretchingTreeViewItem.IsExpanded)
                {
                    SelectTestSchedule(selectedStretchingTreeViewItem.FindVisualChild<ListView>(false));
                }
            }
        }

        /// <summary>
        /// Method to show on Nth(Defaults to ist) item in Test Schedules listView
        /// </summary>
        /// <param name="listView">Test Schedules ListView</param>
        private void SelectTestSchedule(ListView listView)
        {
            // Keeps the list's current selection when there is one, otherwise falls back to the
            // first schedule. An empty list leaves the selection as the caller set it.
            if (listView != null)
            {
                DaliEmergencyTestLeftViewModel daliEmergencyTestViewModel = this.DataContext as DaliEmergencyTestLeftViewModel;
                if (listView.SelectedIndex >= 0)
                {
                    daliEmergencyTestViewModel.SelectedTestSchedule = listView.Items[listView.SelectedIndex] as DaliEmergencyTestScheduleModelView;
                }
                else
                {
                    // Show first Daily Schedule on selecting new Test Groups
                    if (listView.Items.Count > 0)
                    {
                        daliEmergencyTestViewModel.SelectedTestSchedule = listView.Items[0] as DaliEmergencyTestScheduleModelView;
                    }
                }
            }
        }

        private void TestGroupTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            // Passing false leaves the key event unhandled, so it keeps routing after the expand
            // or collapse.
            StretchingTreeViewKeyUp(sender, e, false);
        }

        private void StretchingTreeViewKeyUp(object sender, KeyEventArgs e, bool isHandled)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                StretchingTreeViewItem treeViewItem = null;
                if (e.OriginalSource is StretchingTreeViewItem)
                {
                    treeViewItem = e.OriginalSource as StretchingTreeViewItem;
                }

                if (treeViewItem != null && treeViewItem.IsSelected)
                {
                    // Right expands and Left collapses, only for the selected item that raised the
                    // event.
                    treeViewItem.IsExpanded = e.Key == Key.Right;
                    treeViewItem.BringIntoView();
                }

                e.Handled = isHandled;
            }
        }
        private void TestGroupItem_Collapsed(object sender, RoutedEventArgs e)
        {
            StretchingTreeViewItem treeViewItemLevelGroup = (StretchingTreeViewItem)sender;
            DaliEmergencyTestLeftViewModel daliEmergencyTestViewModel = this.DataContext as DaliEmergencyTestLeftViewModel;
            // Clears the group only when the collapsed item is the view model's current group, so
            // collapsing another group keeps the selection.
            if (treeViewItemLevelGroup.IsExpanded == false
                && treeViewItemLevelGroup.DataContext == daliEmergencyTestViewModel.SelectedDaliEmergencyTestGroup)
            {
                daliEmergencyTestViewModel.SelectedDaliEmergencyTestGroup = null;
            }
        }
        private void listViewWeeklySchedule_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks on combo box items, calendars, scroll bars or radio buttons are always
            // marked handled.
            if (UtilityFunctions.FindParent<ComboBoxItem>(e.OriginalSource as DependencyObject) != null
                || UtilityFunctions.FindParent<Calendar>(e.OriginalSource as DependencyObject) != null
                || UtilityFunctions.FindParent<ScrollBar>(e.OriginalSource as DependencyObject) != null
                || UtilityFunctions.FindParent<RadioButton>(e.OriginalSource as DependencyObject) != null)
                e.Handled = true;
            else
            {
                // ListView derives from ListBox, so this finds the enclosing schedule list. The
                // event is handled only when that list's schedule is not read-only.
                var lv = UtilityFunctions.FindParent<ListBox>(e.OriginalSource as DependencyObject);
                if (lv != null && (lv.DataContext is DaliEmergencyTestScheduleModelView) && ((DaliEmergencyTestScheduleModelView)lv.DataContext).Mode != ModelViewModes.ReadOnly)
                {
                    e.Handled = true;
                }
            }
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //prevent the stack over flow exception occured due loaded changes in the test group content for 2509 multimode support
            //refer 25.09_Multimode_Support.docx doc in PLM
            e.Handled = true;
        }

        /// <summary>
        /// Selects the box's text when it gains focus.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).FocusTextBoxWithSelection();
        }

        /// <summary>
        /// Reloads the text from the bound value before selecting it, so unsaved typing is replaced
        /// by the stored time.
        /// </summary>
        private void TimeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty)).UpdateTarget();
            ((TextBox)sender).FocusTextBoxWithSelection();
        }

        private void TestGroupList_Loaded(object sender, RoutedEventArgs e)
        {
            // When loaded select first item and expand it.
            StretchingTreeView stretchingTreeView = sender as StretchingTreeView;
            // The first container may not be generated yet, in which case nothing is expanded.
            if (stretchingTreeView != null && stretchingTreeView.Items.Count > 0)
            {
                // Retrieve the tree item selected.
                StretchingTreeViewItem selectedStretchingTreeViewItem = stretchingTreeView.ItemContainerGenerator.ContainerFromIndex(0) as StretchingTreeViewItem;
                if (selectedStretchingTreeViewItem != null)
                {
                    selectedStretchingTreeViewItem.IsExpanded = true;
                    selectedStretchingTreeViewItem.BringIntoView();
                }
            }
        }
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty)).UpdateTarget();
        }

        private void TextBox_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((TextBox)sender).FocusTextBoxWithSelection();
        }
        private void EditableControl_LostFocus(object sender, RoutedEventArgs e)
        {
            UIElement panel = sender as Panel;
            // While keyboard focus is still inside the panel, moving between its children is
            // marked handled so it is not treated as leaving the panel.
            if (panel != null && panel.IsKeyboardFocusWithin)
            {
                e.Handled = true;
            }
        }
    }
}
