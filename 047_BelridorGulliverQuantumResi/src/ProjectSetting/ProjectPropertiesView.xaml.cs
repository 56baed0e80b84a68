/*
 * Code-behind for the project properties tab control. It keeps a visible tab selected when the
 * control loads or when the My Room tab is hidden, moves keyboard focus to the project name box,
 * and scrolls or focuses selected contact list entries. It also exposes its UIContext through the
 * control's resources. The handlers find their targets through the sender, the event source or a
 * name search in the visual tree, so the only state kept is the disposal flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Interaction logic for ProjectPropertiesView.xaml
    /// </summary>
    public partial class ProjectPropertiesView : UserControl, IView, IUIContextAware, IDisposable
    {
        #region Data Members 

        /// <summary>
        /// State of the object.
        /// </summary>
        private bool isDisposed = false;

        #endregion

        #region IView members

        /// <summary>
        /// Gets or sets the DataContext.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                // Forwards to the FrameworkElement DataContext, so a value set through IView is
                // the one the markup's bindings inherit.
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion
        /// <summary>
        /// Construct the ProjectPropertiesView.
        /// </summary>
        /// <param name="uiContext">The UIContext.</param>
        public ProjectPropertiesView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            // The context is put into Resources before InitializeComponent runs, so the resource
            // already exists when the markup is loaded.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the UIContext.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Returns null if the entry is missing or holds something other than a UIContext.
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        #region UI Event Handling Method

        /// <summary>
        /// Changes the selected tabitem based on Loaded property of TabControl.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Selects the first tab, in item order, whose IsVisible is true, and stops there. If
            // no tab is visible, the current selection is left unchanged. For example, with tab A
            // hidden and tabs B and C visible, B becomes selected.
            TabControl tabControl = sender as TabControl;
            if(tabControl != null)
            {
                foreach(TabItem item in tabControl.Items)
                {
                    if(item.IsVisible)
                    {
                        item.IsSelected = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the selected tabitem based on visibility property of MyRoom TabItem.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void MyRoomTabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TabItem myRoomTabItem = sender as TabItem;
            // Acts only when the tab's Visibility is Hidden. A tab that becomes Collapsed, or
            // visible again, leaves the selection alone.
            if(myRoomTabItem != null && myRoomTabItem.Visibility == Visibility.Hidden)
            {
                TabControl propertyTabControl = myRoomTabItem.Parent as TabControl;
                // The selection moves only when the tab being hidden is the selected one.
                if(propertyTabControl != null && myRoomTabItem.IsSelected)
                {
                    // Searches from the last tab backwards and selects the first visible one it
                    // finds. The hidden My Room tab itself is skipped because its IsVisible is now
                    // false. With tabs A, B, My Room and C, hiding a selected My Room selects C.
                    // With My Room as the last tab, B is selected.
                    for(Int32 i = propertyTabControl.Items.Count-1; i >= 0 ; i--)
                    {
                        TabItem item = propertyTabControl.Items[i] as TabItem;
                        if(item.IsVisible)
                        {
                            item.IsSelected = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets keyboard focus to first textBox.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void ProjectInformationTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Searches this control's tree for a TextBox named ProjectNameTextBox. If none is
            // found, focus is not changed.
            TextBox projectNameTextBox = UtilityFunctions.FindChild<TextBox>(this, "ProjectNameTextBox");
            if(projectNameTextBox != null)
            {
                UtilityFunctions.FocusTextBoxWithSelection(projectNameTextBox);
            }
        }

        /// <summary>
        /// Makes the selected item visible inside the Scrollviewer when the selection is changed.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void Contact_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only ListBox senders are scrolled. Other sources raising this event are ignored.
            if (sender is ListBox)
            {
                UtilityFunctions.ScrollSelectedItemIntoView(sender as ListBox);
            }
        }

        /// <summary>
        /// Sets focus to selected ListBoxItem on load.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void FocusListBoxItem(object sender, RoutedEventArgs e)
        {
            // Uses the routed event's Source rather than the sender, so it focuses the ListBoxItem
            // that raised the event even when the handler is attached higher up the tree.
            ListBoxItem focusedItem = e.Source as ListBoxItem;
            if (focusedItem != null)
            {
                focusedItem.Focus();
            }
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Releases all allocated resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        /// <summary>
        /// Releases all allocated resources.
        /// </summary>
        /// <param name="disposing">The flag to check whether to call Dispose or not.</param>
        private void Dispose(Boolean disposing)
        {
            // Work is done only on the first call, and only when called with disposing set to
            // true.
            if (!this.isDisposed && disposing)
            {
                // Detaches the Loaded handler that the markup attaches to the tab control.
                this.ProjectProperties.Loaded -= new RoutedEventHandler(this.TabControl_Loaded);
                this.isDisposed = true;
            }
        }
    }
}
