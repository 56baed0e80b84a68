/*
 * Code-behind for an area tree editor whose rows each hold a name box, a multiplier box and an OK
 * button, with a search box and a suggestion list above the tree. Once the search template loads,
 * the view keeps references to that text box and list box and moves the list's selection with the
 * arrow and Tab keys. Row edits are committed through the AreaTreeViewModel in DataContext: when
 * keyboard focus leaves a row's grid, UpdateAreaCommand receives the row's data, and Enter, Escape
 * or OK trigger that by moving focus out to the containing tree item. The UIContext given to the
 * constructor is kept in the control's resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;


namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for AreaTreeView.xaml
    /// </summary>

    public partial class AreaTreeView : UserControl, IView
    {
        #region Public Dependency Properties

        #endregion Public Dependency Properties

        #region Private Properties

        #endregion Private Properties

        #region Public Properties
       
        /// <summary>
        /// Kept under the resource key UIContext rather than in a field, so resource lookups by
        /// that key from this control or its children find it.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return (UIContext)Resources["UIContext"];
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Captured by ContentControl_Loaded from the search template; both stay null until then,
        /// and OnPreviewKeyUp does nothing while listBox is null.
        /// </summary>
        ListBox listBox;
        TextBox textBox;

        #endregion Public Properties

        #region Constructors

        public AreaTreeView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the resource is already in place when the
            // markup's elements are created.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        #endregion Constructors

        #region Event Handlers

        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.listBox = UtilityFunctions.FindChild<ListBox>(sender as DependencyObject, "AreaSuggestionListBox");
            this.textBox = UtilityFunctions.FindChild<TextBox>(sender as DependencyObject, "EditableControlTextBox");
        }

        /// <summary>
        /// Detects and implements up/down arrows to the ListBox control inside the templete of the combobox text box
        /// </summary>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);

            // This is the tunneling key-up for the whole view, so arrow keys released anywhere
            // inside it move the suggestion selection.
            if (listBox != null)
            {
                switch (e.Key)
                {
                    case Key.Up:
                        {
                            // Up from index 0 goes to -1, which clears the selection; at -1 the
                            // index stays unchanged.
                            if (listBox.SelectedIndex != -1)
                            {
                                listBox.SelectedIndex--;
                            }
                            UtilityFunctions.SetCursorIndex(this.textBox);
                            e.Handled = true;
                            break;
                        }
                    case Key.Down:
                        {
                            // Down wraps around: with three items the index runs -1, 0, 1, 2, then
                            // back to -1. With an empty list, Count - 1 is -1, so the index stays
                            // at -1.
                            if (listBox.SelectedIndex == (listBox.Items.Count - 1))
                            {
                                listBox.SelectedIndex = -1;
                            }
                            else
                            {
                                listBox.SelectedIndex++;
                            }
                            UtilityFunctions.SetCursorIndex(this.textBox);
                            e.Handled = true;
                            break;
                        }
                    case Key.Tab:
                        {
                            // Tab picks the first suggestion when none is selected; the event is
                            // not marked handled, so Tab still moves focus as usual.
                            if (listBox.SelectedIndex == -1)
                            {
                                listBox.SelectedIndex = 0;
                            }

                            UtilityFunctions.SetCursorIndex(this.textBox);
                            break;
                        }
                }
            }
        }

        private void RoomTextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var textBox = (ExtendedMultiLingualTextBox)sender;
            // Each name box takes focus with its text selected as it loads; when several rows load
            // together, focus ends in whichever loads last.
            UtilityFunctions.FocusTextBoxWithSelection(textBox);
        }

        private void btn_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marks double-clicks on the header buttons handled, so the bubbling double-click does
            // not reach handlers further up the route.
            e.Handled = true;
        }

        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            var treeViewItem = e.Source as TreeViewItem;
            if (treeViewItem != null)
            {
                (treeViewItem as UIElement).Focus();
                (treeViewItem as FrameworkElement).BringIntoView();
            }
        }

        private void ContentPresenter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var contentPresenter = sender as ContentPresenter;
            if (contentPresenter != null)
            {
                (contentPresenter as UIElement).Focus();
            }
        }

        private void StretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView != null)
            {
                // Acts only when the sender is a TreeView; in that case it expands all of the
                // tree's nodes.
                UtilityFunctions.ExpandCollapseTreeNodes(treeView, true);
            }            
        }

        private void RoomTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                // Moving focus to the tree item takes it out of the row's grid, which fires the
                // commit in EditableControl_IsKeyboardFocusWithinChanged. The handler then
                // detaches from this box, so later Enter or Escape presses in the same box do
                // nothing here.
                SetFocusOnParentListBoxTreeItem(sender);
                (sender as UIElement).PreviewKeyDown -= RoomTextBox_PreviewKeyDown;
            }
        }

        private void RoomEditButton_Click(object sender, RoutedEventArgs e)
        {
            // Same focus move as Enter; the button then drops this handler, so it acts only once
            // per button instance.
            SetFocusOnParentListBoxTreeItem(sender);
            (sender as Button).Click -= RoomEditButton_Click;
        }

        private void SetFocusOnParentListBoxTreeItem(object sender)
        {
            var treeItem = UtilityFunctions.FindParent<ExtendedListBoxTreeItem>(sender as DependencyObject);
            if (treeItem != null)
            {
                UtilityFunctions.Focus(treeItem);
            }
        }

        private void EditableControl_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var grid = sender as Grid;
            // Fires only when focus leaves the whole row; moving between the name box and the
            // multiplier box stays inside the grid and commits nothing.
            if (grid != null && grid.IsKeyboardFocusWithin == false)
            {
                var viewModel = DataContext as AreaTreeViewModel;
                // Passes the row's data item, not the grid, as the command parameter.
                viewModel.UpdateAreaCommand.Execute(grid.DataContext);
            }
        }

        private void MultiplierCount_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var viewModel = DataContext as AreaTreeViewModel;
            // Unlike the row commit, this passes the multiplier text box itself as the command
            // parameter.
            viewModel.UpdateMultiplierCountOnLostFocusCommand.Execute(sender);
        }

        #endregion Event Handlers
    }
}
