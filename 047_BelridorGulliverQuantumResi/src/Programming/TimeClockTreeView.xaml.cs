/*
 * Code-behind for a WPF control that shows time clocks as a tree, where each clock item holds tabs
 * of event lists, and that passes UI events to the TimeClockTreeViewModel held in DataContext.
 * Tree selection, item collapse and tab switches each clear SelectedTimeClockEvent, then pick a
 * replacement from the visible list or from the clock's weekly or override collections, and set
 * IsWeekyTabSelected. Text box handlers refresh the text from the binding source and refocus the
 * box with its text selected. Key, mouse and focus handlers mark routed events handled so that
 * they stop bubbling. A composer class pairs the view with its view model and registers a calendar
 * popup.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class TimeClockTreeView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Explicit IView implementation forwards to the element's own DataContext, so callers
        /// using the interface and the XAML bindings see the same object.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        public TimeClockTreeView(UIContext uiContext)
        {
            // Stored before InitializeComponent so that markup which resolves the "UIContext"
            // resource while loading already finds it.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Kept in the Resources dictionary rather than in a field, so the getter returns null
            // if that entry is not a UIContext.
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        private void TimeClockTreeViewItem_Collapsed(object sender, System.Windows.RoutedEventArgs e)
        {
            var timeClockTreeViewItem = (StretchingTreeViewItem)sender;
            var timeClockTreeViewModel = this.DataContext as TimeClockTreeViewModel;

            // Collapsed bubbles up from nested items, so an ancestor can receive it while it is
            // still expanded; the event is cleared only when this item itself closed and it is the
            // selected clock, so collapsing another clock keeps the current event.
            if (!timeClockTreeViewItem.IsExpanded && timeClockTreeViewItem.DataContext == timeClockTreeViewModel.SelectedTimeClock)
                timeClockTreeViewModel.SelectedTimeClockEvent = null;
        }

        private void TextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }
        
        private async void TimeTextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Pushes the current source value into Text before the box is focused, so the selected
            // text matches the model.
            BindingExpression binding = BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty);
            binding.UpdateTarget();

            // If the binding is not attached yet, waits for it before focusing, then focuses
            // either way.
            if (binding.Status == BindingStatus.Unattached)
            {
                await WaitForBindingToAttach(binding);
            }

            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Polls at most 10 times at 50 ms, so for about 500 ms at most; it fetches the expression
        /// again on each pass because the one it holds may not be the one that becomes active, and
        /// it returns quietly if the binding never becomes active.
        /// </summary>
        private async Task WaitForBindingToAttach(BindingExpression bindingExpression)
        {
            int cnt = 0;
            while ((cnt++ < 10) && (bindingExpression.Status != BindingStatus.Active))
            {
                await Task.Delay(50);
                bindingExpression = BindingOperations.GetBindingExpression(bindingExpression.Target, TextBox.TextProperty);
            }
        }

        private void TimeClockList_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            StretchingTreeView treeView = sender as StretchingTreeView;
            // Expands the first clock on load and scrolls it into view; if the container for index
            // 0 is not generated yet, nothing happens.
            if (treeView != null && treeView.Items.Count > 0)
            {
                StretchingTreeViewItem timeClockItem = treeView.ItemContainerGenerator.ContainerFromIndex(0) as StretchingTreeViewItem;
                if (timeClockItem != null)
                {
                    timeClockItem.IsExpanded = true;
                    timeClockItem.BringIntoView();
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            BindingExpression binding = BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty);
            // Overwrites whatever the box shows with the value the binding source currently holds.
            binding.UpdateTarget();
        }

        /// <summary>
        /// Handles the traversing of the tree view nodes using down and up arrow keys.
        /// </summary>
        /// <param name="sender"> The sender.</param>
        /// <param name="e"> The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void TimeClockTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            // Passes false so the key event keeps bubbling from this tree.
            StretchingTreeViewKeyUp(sender, e, false);
        }

        private void ReusableRoutineTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            // Passes true so the reusable routine tree stops the key event here.
            StretchingTreeViewKeyUp(sender, e, true);
        }

        private void StretchingTreeViewKeyUp(object sender, KeyEventArgs e, bool isHandled)
        {
            // Down expands the selected item and Up collapses it, only when the key was raised by
            // the item itself; for example, Down on a selected clock opens it and brings it into
            // view.
            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                StretchingTreeViewItem item = null;

                if (e.OriginalSource is StretchingTreeViewItem)
                    item = e.OriginalSource as StretchingTreeViewItem;

                if (item != null && item.IsSelected)
                {
                    item.IsExpanded = (e.Key == Key.Down);
                    item.BringIntoView();
                }

                e.Handled = isHandled;
            }
        }

        /// <summary>
        /// Suppress the selection of listview item.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stops list selection changes from bubbling to ancestor selectors such as the
            // TabControl handler below.
            e.Handled = true;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles from nested selectors like lists and combo boxes, so the
            // handler acts only when the tab control itself raised it.
            if (e.OriginalSource is TabControl)
            {
                TabControl tabControl = sender as TabControl;
                TimeClockTreeViewModel timeClockTreeViewModel = this.DataContext as TimeClockTreeViewModel;

                if (tabControl != null && tabControl.SelectedItem != null)
                {
                    // Get the Tab for which index was changed
                    TabItem tabItem = tabControl.ItemContainerGenerator.ContainerFromItem(tabControl.SelectedItem) as TabItem;
                    
                    if (tabItem != null)
                    {
                        // Cleared first so that, if the new tab's list is empty, no event from the
                        // previous tab stays selected.
                        timeClockTreeViewModel.SelectedTimeClockEvent = null;

                        TimeClockModelView timeClockModelView = (tabItem.Content as ContentControl).Content as TimeClockModelView;

                        // Indexes 0 and 1 take the first weekly event and any higher index takes
                        // the first override event; for example, index 2 with three override
                        // events selects OverrideTimeClockEvents[0].
                        if (tabControl.SelectedIndex <= 1)
                        {
                            timeClockTreeViewModel.IsWeekyTabSelected = true;
                            if (timeClockModelView != null && timeClockModelView.WeeklyTimeClockEvents.Count > 0)
                                timeClockTreeViewModel.SelectedTimeClockEvent = timeClockModelView.WeeklyTimeClockEvents[0];
                        }
                        else
                        {
                            timeClockTreeViewModel.IsWeekyTabSelected = false;
                            if (timeClockModelView != null && timeClockModelView.OverrideTimeClockEvents.Count > 0)
                                timeClockTreeViewModel.SelectedTimeClockEvent = timeClockModelView.OverrideTimeClockEvents[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the SelectedItemChanged event of the time clock tree.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedPropertyChangedEventArgs{Object}"/> instance containing the event data.</param>
        private void TimeClockTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            StretchingTreeView treeView = sender as StretchingTreeView;
            TimeClockTreeViewModel timeClockTreeViewModel = this.DataContext as TimeClockTreeViewModel;

            StretchingTreeViewItem item = treeView.ItemContainerGenerator.ContainerFromItem(treeView.SelectedItem) as StretchingTreeViewItem;
            // The flag and the event are reset on every selection, and a collapsed item leaves the
            // event null; only an expanded item gets an event picked from the list it shows.
            timeClockTreeViewModel.IsWeekyTabSelected = false;

            if (item != null)
            {
                timeClockTreeViewModel.SelectedTimeClockEvent = null;

                if (item.IsExpanded == true)
                {
                    TabControl tabControl = UtilityFunctions.FindVisualChild<TabControl>(item, false);

                    if (tabControl != null)
                    {
                        // Get the Tab for which index was changed
                        TabItem tabItem = tabControl.ItemContainerGenerator.ContainerFromItem(tabControl.SelectedItem) as TabItem;

                        if (tabItem != null && (tabItem.Name == "WeeklyScheduleTab" || tabItem.Name == "ExceptionsTab"))
                            timeClockTreeViewModel.IsWeekyTabSelected = true;

                        // Picks from the visible ListView inside the selected tab rather than from
                        // model collections, so an existing row selection is respected.
                        if (tabItem != null)
                            SelectTimeClockEvent(UtilityFunctions.FindVisualChild<ListView>((tabItem.Content as ContentControl), false));
                    }
                    else
                    {
                        // Without a tab control, the first ListView anywhere under the item is
                        // used.
                        SelectTimeClockEvent(UtilityFunctions.FindVisualChild<ListView>(item, false));
                    }
                }
            }
        }

        /// <summary>
        /// Selects the time clock event.
        /// </summary>
        /// <param name="listView">The list view.</param>
        private void SelectTimeClockEvent(ListView listView)
        {
            // Prefers the list's selected row, falls back to the first row, and leaves the
            // caller's null when the list is empty; for example, SelectedIndex -1 with three rows
            // selects row 0.
            if (listView != null)
            {
                TimeClockTreeViewModel timeClockTreeViewModel = this.DataContext as TimeClockTreeViewModel;

                if (listView.SelectedIndex >= 0)
                {
                    timeClockTreeViewModel.SelectedTimeClockEvent = listView.Items[listView.SelectedIndex] as TimeClockEventModelView;
                    return;
                }

                if (listView.Items.Count > 0)
                    timeClockTreeViewModel.SelectedTimeClockEvent = listView.Items[0] as TimeClockEventModelView;
            }
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the listView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void listViewWeeklySchedule_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks inside combo box items, calendars, scroll bars or radio buttons are
            // always swallowed.
            if (UtilityFunctions.FindParent<ComboBoxItem>(e.OriginalSource as DependencyObject) != null
                || UtilityFunctions.FindParent<Calendar>(e.OriginalSource as DependencyObject) != null
                || UtilityFunctions.FindParent<ScrollBar>(e.OriginalSource as DependencyObject) != null
                || UtilityFunctions.FindParent<RadioButton>(e.OriginalSource as DependencyObject) != null
                )
            {
                e.Handled = true;
                return;
            }

            // Otherwise the double-click is swallowed only when the nearest ListBox ancestor's
            // data context is an event whose Mode is not ReadOnly, so double-clicks on read-only
            // rows keep bubbling.
            ListBox listBox = UtilityFunctions.FindParent<ListBox>(e.OriginalSource as DependencyObject);
            if (listBox != null && listBox.DataContext is TimeClockEventModelView
                && ((TimeClockEventModelView)listBox.DataContext).Mode != ModelViewModes.ReadOnly)
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Handles the mouse right click events as we need only a right click context menu.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void listView_MouseRightClick(object sender, MouseButtonEventArgs e)
        {
            // Marks right-clicks handled so they go no further up the tree.
            e.Handled = true;
        }

        //Don't exit to Read mode if the focus is with-in the control
        private void EditableControl_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus bubbles from child controls, so it is swallowed only while keyboard focus
            // is still somewhere inside the panel; moving between fields of one panel then never
            // reaches ancestor LostFocus handlers.
            Panel panel = sender as Panel;
            if (panel != null && panel.IsKeyboardFocusWithin)
                e.Handled = true;
        }

        private void TextBox_IsMouseCaptureWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs whenever mouse capture enters or leaves the box, refocusing it with its text
            // selected each time.
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        private void AddEditExceptionLink_Click(object sender, RoutedEventArgs e)
        {
            TabControl tabControl = UtilityFunctions.FindParent<TabControl>(e.OriginalSource as DependencyObject);

            // The link switches from tab 0 to tab 1 and does nothing on any other tab.
            if (tabControl != null && tabControl.SelectedIndex == 0)
            {
                tabControl.SelectedIndex = 1;
            }
        }

    }

    /// <summary>
    /// CompositeViewComposer for TimeClockTreeViewComposer.
    /// </summary>
    public class TimeClockTreeViewComposer : CompositeViewComposer<TimeClockTreeView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeClockTreeViewComposer"/> class.
        /// </summary>
        /// <param name="timeClockTreeViewModel">The time clock tree view model.</param>
        public TimeClockTreeViewComposer(TimeClockTreeViewModel timeClockTreeViewModel)
            : base(timeClockTreeViewModel)
        {
            // Register Popups
            RegisterViewAsPopUp<CalendarMainViewComposer>("HWQSCalendarViewKey", null, null);
        }
    }
}
