/*
 * Code-behind for the left panel view: it turns keyboard, mouse and focus events into
 * FloorPlanLeftViewModel commands and moves focus to the right inline editor. A right-click on a
 * sheet or floor label records editingMode, and the shared context-menu Rename handler reads it to
 * choose between editing a sheet name in place and starting a floor edit session through the view
 * model. Floor edits end through CommitAndExitFloorEditingSessionCommand, called with false on
 * Escape and with true on Enter or when focus leaves the view. _commitedOnEscape links the Escape
 * handlers to the focus-loss handler, so an Escape is not followed by a commit.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Data.SqlClient;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities = Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework.Utilities;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for FloorPlanLeftView.xaml
    /// </summary>
    public partial class FloorPlanLeftView : UserControl, IView, IDisposable, IUIContextAware
    {
        /// <summary>
        /// Time of the previous mouse move; it is null until the first move, which is treated as
        /// one second after it.
        /// </summary>
        private DateTime? lastMouseMoveTimestamp;
        /// <summary>
        /// Threshold in milliseconds; moves that arrive closer together than this are not forwarded
        /// to the view model.
        /// </summary>
        private const double timeintervalToUpdateMouseMove = 0.01;
        /// <summary>
        /// Set when Escape has just ended an edit, so the focus loss that follows does not run the
        /// commit with true; it is cleared on each key press and after each focus loss.
        /// </summary>
        private bool _commitedOnEscape = false;

        public FloorPlanLeftView(UIContext uiContext)
        {
            InitializeComponent();

            UIContext = uiContext;
            // Listening for visibilty changed in FloorNameText FileTextBox
            FloorNameText.IsVisibleChanged += FloorNameText_IsVisibleChanged;
            // On losing keyboard focus, right click menu should be closed gracefully.
            this.LostKeyboardFocus += FloorPlanLeftView_LostKeyboardFocus;
        }

        /// <summary>
        /// When the box is shown it takes focus and its whole text is selected, so typing replaces
        /// the old name.
        /// </summary>
        private void FloorNameText_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var item = (TextBox)sender;
            if (item.IsVisible)
            {
                item.Focus();
            }
            Keyboard.Focus(item);
            item.SelectAll();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            DateTime now = DateTime.Now;

            // Example: moves 50,000 ticks apart give 5 ms, which is above the 0.01 ms threshold,
            // so the command runs; the first move counts as 1000 ms.
            var ellapsed = lastMouseMoveTimestamp is null
                ? TimeSpan.FromSeconds(1)
                : TimeSpan.FromTicks((now - (DateTime)lastMouseMoveTimestamp).Ticks);

            // Stamped on every move, including moves that are not forwarded, so the interval is
            // always measured from the last move.
            lastMouseMoveTimestamp = DateTime.Now;

            if (ellapsed.TotalMilliseconds > timeintervalToUpdateMouseMove)
            {
                if (DataContext is FloorPlanLeftViewModel viewModel)
                {
                    viewModel.HandleMouseMoveCommand.Execute(e);
                }
            }
        }

        public UIContext UIContext
        {
            get
            {
                // Stored in the control's resource dictionary under the key "UIContext" rather
                // than in a field; the getter returns null if that entry is missing or holds
                // another type.
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        object IView.DataContext
        {
            get
            {
                // The explicit IView member only forwards to the FrameworkElement DataContext, so
                // both views of the property always agree.
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        private void EditingControlTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
            {
                // Mouse input is routed to this box while it is being edited, its text is
                // preselected, and its context menu is removed so a right-click does not open one
                // inside the editor.
                tb.CaptureMouse();
                tb.SelectAll();
                tb.ContextMenu = null;
            }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            if (scrollViewer.IsMouseOver)
            {
                // Scrolls by the raw wheel delta; one notch forward (Delta +120) lowers the offset
                // by 120 and moves the view up.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                // we handle the event so it is not handled anymore by child controls.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Scrolls top the selected item 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FloorPlanLeftTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Added items are scrolled into view from last to first, so the first added item is
            // scrolled last and is the one left visible.
            for (int i = e.AddedItems.Count - 1; i >= 0; i--)
            {
                if (i < e.AddedItems.Count)
                {
                    FloorPlanLeftTreeView.ScrollIntoView(e.AddedItems[i]);
                }
            }
        }

        /// <summary>
        /// Called when the keyboard focus leaves the view and commits any inline floor editing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FloorPlanLeftView_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Commits only while a floor edit is active and the floor-name search popup is closed,
            // because focus moving into that popup must not end the edit.
            if (DataContext is FloorPlanLeftViewModel viewModel && viewModel.IsInEditingMode && !viewModel.IsFloorNameSearchPopupOpen)
            {
                // FindParent returns null when the new focus lies outside this view, so moving
                // focus between controls inside the panel keeps the edit open.
                if (UtilityFunctions.FindParent<FloorPlanLeftView>(e.NewFocus as DependencyObject) == null && !_commitedOnEscape)
                {
                    viewModel.CommitAndExitFloorEditingSessionCommand.Execute(true);
                }
            }
            // Cleared after every focus loss, so the Escape flag suppresses at most one commit.
            _commitedOnEscape = false;
        }

        private void FloorPlanLeftTreeView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _commitedOnEscape = false;
            //Check for up, down, escape or enter key press
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Marking the arrow keys handled in the preview stage stops the list box from
                // moving the selection while the user edits.
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Escape)
            {
                if (DataContext is FloorPlanLeftViewModel viewModel && viewModel.IsInEditingMode)
                {
                    // Escape passes false and marks the key handled; the flag then tells the
                    // focus-loss handler not to commit with true.
                    viewModel.CommitAndExitFloorEditingSessionCommand.Execute(false);
                    e.Handled = true;
                    _commitedOnEscape = true;
                }
                return;
            }

            // Key.System is what WPF reports for Alt combinations and F10, so those keys also end
            // the edit with true.
            if (e.Key == Key.Enter || e.Key == Key.System)
            {
                if (DataContext is FloorPlanLeftViewModel viewModel && viewModel.IsInEditingMode)
                {
                    viewModel.CommitAndExitFloorEditingSessionCommand.Execute(true);
                }
            }
        }

        /// <summary>
        /// Event handler for triggering rename in inline editing from the context menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RenameFloorPlan(object sender, RoutedEventArgs e)
        {
            // editingMode was set by the right-click that opened the menu, so it tells which kind
            // of label this Rename belongs to.
            if (editingMode == EditingMode.Sheet)
            {
                var menuitem = (MenuItem)sender;
                var contextMenu = (ContextMenu)menuitem.Parent;
                // The shared context menu's PlacementTarget is the list item that was
                // right-clicked; the first EditableContentControl inside it is switched to edit
                // mode, and nothing happens if none is found.
                var item = (ListBoxItem)contextMenu.PlacementTarget;
                var tbl = Utilities.GetFirstVisualDescendent(typeof(EditableContentControl), item) as EditableContentControl;
                if (tbl != null)
                {
                    tbl.IsEditing = true;
                }
            }
            else if (editingMode == EditingMode.Floor)
            {
                if (DataContext is FloorPlanLeftViewModel viewModel)
                {
                    viewModel.ToggleEditSessionCommand.Execute(e);
                }
            }
        }

        
        private void FocusListBoxItem(object sender, RoutedEventArgs e)
        {
            if (e.Source is ListBoxItem item)
            {
                // Deferred at Background priority so that focus and scrolling run after the
                // pending higher-priority dispatcher work, such as layout, for the newly selected
                // item.
                item.Dispatcher.BeginInvoke(new Action(() =>
                {
                    item.Focus();
                    item.BringIntoView();
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Removes triggers and drag-and-drop references from the tree view and all of
                    // its child elements, and unhooks the key handler, only when called from
                    // Dispose() and only the first time.
                    UtilityFunctions.RemoveTriggersAndDragDropReferencesFromElementAndChildElements(FloorPlanLeftTreeView);
                    this.PreviewKeyDown -= FloorPlanLeftTreeView_PreviewKeyDown;
                }
            }
            disposed = true;
        }
        #region FloorPlanWorkFlow

        /// <summary>
        /// Event handler for Escape Key on Import Floor Plan On Boarding Content control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImportFloorPlanOnBoardingPopUp_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is ContentControl contentControl)
            {
                if (e.Key == Key.Escape)
                {
                    // Escape only hides the onboarding bubble; the key is not marked handled.
                    contentControl.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Set by right-clicks on sheet or floor labels and by the floors header toggle, and read
        /// by RenameFloorPlan; until one of these runs it holds the enum's default value.
        /// </summary>
        private EditingMode editingMode;

        //this method is used for handling floor creation on tab key.
        private void SearchableTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            _commitedOnEscape = false;
            if (sender is SearchableTextBox searchableTextBox)
            {
                // Tab and back-tab only attach SearchableTextBox_TabKeyDown to the box's KeyDown,
                // which performs the move and detaches itself after handling a Tab; no commit
                // happens on this path.
                if (e.Key == Key.Tab || e.Key == Key.OemBackTab)
                {
                    searchableTextBox.KeyDown += SearchableTextBox_TabKeyDown;
                    return;
                }
            }

            // Unlike the tree view's handler, this path does not mark Escape or Enter as handled.
            if (e.Key == Key.Escape)
            {
                if (DataContext is FloorPlanLeftViewModel viewModel)
                {
                    viewModel.CommitAndExitFloorEditingSessionCommand.Execute(false);
                    _commitedOnEscape = true;
                }
            }
            else if (e.Key == Key.Enter || e.Key == Key.System)
            {
                if (DataContext is FloorPlanLeftViewModel viewModel)
                {
                    viewModel.CommitAndExitFloorEditingSessionCommand.Execute(true);
                }
            }
        }

        /// <summary>
        /// This is fired on tab key was used in searchablebox, so that focus will be on next box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchableTextBox_TabKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is SearchableTextBox textBox)
            {
                if (e.Key == Key.Tab)
                {
                    var searchTextBoxParent = (Grid)textBox.Parent;
                    var floorListViewItem = UtilityFunctions.FindParent<ListBoxItem>(textBox);
                    if (floorListViewItem != null)
                    {
                        var parentItemsControl = UtilityFunctions.FindParent<ListBox>(floorListViewItem);
                        var floorListViewItems = UtilityFunctions.FindVisualChildList<ListBoxItem>(parentItemsControl, false);

                        ListBoxItem targetFloorListViewItem = null;
                        // Example: with four floor rows and the box in row 2, Tab targets row 3
                        // and Shift+Tab targets row 1; Tab in row 3 or Shift+Tab in row 0 leaves
                        // the target null. If the row is not found, IndexOf returns -1 and a plain
                        // Tab goes to row 0.
                        int textBoxIndex = floorListViewItems.IndexOf(floorListViewItem);

                        if (textBoxIndex > 0 && Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            targetFloorListViewItem = floorListViewItems[textBoxIndex - 1];
                        }
                        else if (textBoxIndex < floorListViewItems.Count - 1 && Keyboard.Modifiers != ModifierKeys.Shift)
                        {
                            targetFloorListViewItem = floorListViewItems[textBoxIndex + 1];
                        }

                        if (targetFloorListViewItem != null)
                        {
                            var targetTextBox = UtilityFunctions.FindVisualChild<SearchableTextBox>(targetFloorListViewItem, false);
                            if (targetTextBox != null)
                            {
                                SetFocusOnTexBox(targetTextBox, true);
                            }
                        }
                    }
                    // Detached on every Tab, whether or not a target was found, so each Tab press
                    // attaches the handler again.
                    textBox.KeyDown -= SearchableTextBox_TabKeyDown;
                }
            }
        }

        /// <summary>
        /// This event is fired when the searchablebox visibility is toggled to focus on it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchableTextBox_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var searchTextBox = (SearchableTextBox)sender;
            if (searchTextBox.IsVisible)
            {
                var parentList = UtilityFunctions.FindParent<System.Windows.Controls.ListBox>(searchTextBox);
                if (parentList != null)
                {
                    // When several rows show their box at once, only the row bound to the list's
                    // selected item takes focus.
                    if (parentList.SelectedItem == searchTextBox.DataContext)
                    {
                        SetFocusOnTexBox(searchTextBox, true);
                    }
                }
            }
        }

        private void SetFocusOnTexBox(SearchableTextBox textBox, bool selectAllText = false)
        {
            // Queued at ContextIdle so focus moves after the box and its template have finished
            // loading and rendering; TextBoxPart is the inner text box that receives the caret.
            textBox.Dispatcher.BeginInvoke(new Action(() =>
            {
                textBox.TextBoxPart.Focus();
                Keyboard.Focus(textBox.TextBoxPart);
                if (selectAllText == false)
                {
                    // set the cursor to end of text
                    textBox.TextBoxPart.SelectionStart = int.MaxValue;
                }
                else
                {
                    // Select the text in step with tabbing between the textbox
                    textBox.TextBoxPart.SelectAll();
                }
                
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void AddFloorButton_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            editingMode = EditingMode.Floor;
        }

        /// <summary>
        /// When floor header button is pressed hide the floors and
        /// it is necessary to show all floors when the sheet is selected again
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowFloorsHeaderButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is FloorPlanLeftViewModel viewModel)
            {
                viewModel.ShowHideFloorCommand.Execute(e);
                // After the view model toggles floor visibility, a later Rename targets floors
                // while they are shown and sheets while they are hidden.
                editingMode = viewModel.ShowFloor ? EditingMode.Floor : EditingMode.Sheet;
            }
        }

        private void FloorPlanTextBlock_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            editingMode = EditingMode.Sheet;
        }

        #endregion
    }
}
